/*
 * Drives an unloading station window that polls a PLC, copies a pallet's process data buffer when
 * the PLC requests it, decodes it into object, unit, DMC, job, AFO status and quality records, and
 * stores them in a database and a text dump. A background task reads handshake bits every 500 ms
 * into a change monitor whose events start StoreData or reset the handshake. All decoders read one
 * 65534-byte array at fixed offsets, in StoreData's order, since later ones use fields set by
 * earlier ones. At start, ReStoreData moves saved dumps to the server and re-imports failed ones;
 * readFinish and storeLock allow one collection at a time.
 */
using Microsoft.Win32;
using OffLineStation.Tools;
using OffLineStation.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;
using RALDATIA_SmartM.Services.Mes;
using RALDATIA_SmartM.UiModels.VwModels;

namespace OffLineStation
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region  属性
        /// <summary>
        /// Shared PLC connection taken from the singleton Instance. A res of -1 is treated as
        /// disconnected by the polling, heartbeat and auto-print code, and the heartbeat methods
        /// read Instance again in that case to pick up a new connection.
        /// </summary>
        private SiemensPLC plc;
        /// <summary>
        /// Database service created in MainWindow_Load. The AFO list, the engine duplicate lookups,
        /// the OffLineComfim save and the DMC check all go through it, so none of the collection
        /// code can run before the window has loaded.
        /// </summary>
        private IOffLineStationServices Iservice;
        /// <summary>
        /// Separate service used only by RemoveFromWip to list and delete WIP rows for the engine
        /// being unloaded.
        /// </summary>
        private ISCADAServices services = new SCADAServices();  
        /// <summary>
        /// Copy of PLC bit 0.0, refreshed by GetLogicSignals. RefreshUI shows the connection lamps
        /// green only while this bit is on and res is 0, so it reflects the PLC's own heartbeat.
        /// </summary>
        private bool isHeartBeat = false;
        /// <summary>
        /// PLC bit 0.1, used only by RefreshUI for the pallet lamp.
        /// </summary>
        private bool isPalletPresent = false;
        /// <summary>
        /// PLC bit 0.6. While it is on, RefreshUI writes bit 4.4 every second, and the monitor's
        /// hot-test event latches isHotTestFlag.
        /// </summary>
        private bool isHotTest = false;
        /// <summary>
        /// Latched hot-test marker. It chooses the HotTest folder tree in SaveTxt and forces
        /// IsHotTest = 1 in ReadObjectsFromTxt. ValueChange_HotTest sets it; SaveTxt clears it
        /// after writing a non-empty dump, and a live ReadObjectsFromTxt overwrites it from byte 11
        /// bit 0 when it is not already set.
        /// </summary>
        private bool isHotTestFlag = false;
        /// <summary>
        /// PLC bit 0.2, the collect request. ValueChange_Request starts StoreData only while this
        /// reads true.
        /// </summary>
        private bool isPlcRequest = false;
        /// <summary>
        /// PLC bit 0.4. When it changes to true, ValueChange_Released clears the acknowledge bits
        /// and the error byte for the next pallet.
        /// </summary>
        private bool isPalletReleased = false;
        /// <summary>
        /// PLC bit 0.5, used only for the block-out lamp.
        /// </summary>
        private bool isPalletBlockOut = false;
        /// <summary>
        /// Toggle state that TestHeartBeats writes to bit 0.0.
        /// </summary>
        private bool isTestHeartPc = false;
        /// <summary>
        /// Toggle state that HeartBeats writes to bit 4.0, flipped on every tick so the PLC sees a
        /// changing bit.
        /// </summary>
        private bool isHeartPc = false;
        /// <summary>
        /// Set false by the heartbeat methods when res is -1 and true otherwise.
        /// </summary>
        private bool isPlcConnect = true;
        /// <summary>
        /// Result of the last DbConnectStatus probe. It starts true, so readers see a connected
        /// database until the first probe finishes. When false, StoreData goes straight to the fail
        /// branch of SaveTxt and ReStoreData skips the re-import.
        /// </summary>
        private bool isDbConnect = true;
        /// <summary>
        /// Auto-print switch flipped by the checkbox handler. SaveTxt prints labels after an OK DMC
        /// check only while it is true, and PLC bit 8.3 mirrors it.
        /// </summary>
        private bool isAutoPrint = false;
        /// <summary>
        /// Busy flag despite its name: true from the moment a collect request is accepted until
        /// SaveTxt's finally, an early return in StoreData, a pallet release or a polling exception
        /// clears it. While true, new requests are refused and the Stop and Exit buttons do
        /// nothing.
        /// </summary>
        private bool readFinish = false;
        /// <summary>
        /// Serializes StoreData and the startup ReStoreData, which both write the shared decoder
        /// fields (recObjects, afos, the result lists) that the decoders read back.
        /// </summary>
        private object storeLock = new object();
        private bool isCollecting = false;
        /// <summary>
        /// Error code of the live collection. StoreData resets it to 0, the decoders' catch blocks
        /// set it (38 marks empty data), and SaveTxt uses it to choose MobySuccessWithError and to
        /// write PLC byte 5.
        /// </summary>
        private byte errorByte = 0;
        /// <summary>
        /// Counterpart of errorByte for ReStoreData. The decoders write here when isReStore is
        /// true, so a restore run does not change the live code, and it picks the success folder of
        /// a re-imported file.
        /// </summary>
        private byte reErrorByte = 0 ;
        private int errorOffset = 0;
        private bool isWorkenable = false;
        /// <summary>
        /// Shift matched by GetCurrShift. ReadObjectsFromTxt sets it to null first, so an empty
        /// list or a parse failure leaves null and the midnight rule applies.
        /// </summary>
        private Manu_Shift currShift = new Manu_Shift();
        /// <summary>
        /// Year that belongs to the last GetWeekNumber result. It moves back one year when that
        /// week counts as the previous year's last week, and GetEngineModuleLabel reads it after
        /// calling GetWeekNumber.
        /// </summary>
        private static int barCodeYear = DateTime.Now.Year;
        private ArrayList enginerList = new ArrayList();
        /// <summary>
        /// One collection that backs both the operating list and the alarm list; BindSingleSource
        /// appends to it on the UI thread.
        /// </summary>
        private ObservableCollection<OperatingLog> _OperatingLogs = new ObservableCollection<OperatingLog>();
        /// <summary>
        /// Raw chunks from the last PLC read. SaveTxt and SaveLocalTxt take the dump file name from
        /// bytes 50 to 59 of the first chunk, so they need a StoreData run first.
        /// </summary>
        private List<byte[]> lstArr;
        /// <summary>
        /// Object record built by the last ReadObjectsFromTxt call. The other decoders copy its
        /// ObjectID and SaveTxt takes its UnLoadingTimestamp, so ReadObjectsFromTxt has to succeed
        /// before them.
        /// </summary>
        private tblRecObjects recObjects;
        /// <summary>
        /// Job records from ReadSpecDataWorkDataFromTxt. ReadAfoAndJobStatusDataFromTxt looks up
        /// each AFO's jobs here, so the spec reader has to run first.
        /// </summary>
        private List<tblRecSpecDataWorkJob> lstStationData;   
        private List<tblRecDMCData> lstRecDMCData;
        private List<tblRecDMCTargetData> lstRecTarDmcData;
        /// <summary>
        /// AFO status rows from the last status read; OilData copies the completion time of the row
        /// with AfoId 62 from here.
        /// </summary>
        private List<tblRecAfoStatusData> lstRecAfoStationDatas;
        private List<tblRecJobStatusData> lstJobStatusData;
        private List<tblRecScrewDriverResultData> lstScrewDatas;
        private List<tblRecLeakTestData> lstLeakTestDatas;
        private List<tblRecPressingData> lstRecPressDatas;
        private List<tblRecOilData> lstRecOilDatas;
        private List<tblRecDisplaceData> lstResDisplaceDatas;
        private List<tblRecFrictionTestData> lstRecFrictionDatas;
        /// <summary>
        /// AFO master list, fetched again by StoreData, ReStoreData and
        /// ReadAfoAndJobStatusDataFromTxt. ReadSpecDataWorkDataFromTxt indexes it by position 0 to
        /// 127, and the DMC checks look up station names in it.
        /// </summary>
        private List<tblAFOList> afos;
        /// <summary>
        /// Trimmed engine number from bytes 50 to 58, set by ReadObjectsFromTxt and read by
        /// RemoveFromWip in the same call.
        /// </summary>
        private string engineNumber;
        private DispatcherTimer timerGetCurrentTime = new DispatcherTimer();  //刷新时间定时器
        private DispatcherTimer timerTestHeart = new DispatcherTimer();
        /// <summary>
        /// 3.5 s timer for HeartBeats.
        /// </summary>
        private DispatcherTimer timerHeart = new DispatcherTimer();
        /// <summary>
        /// 10 s timer that writes the week number to the PLC.
        /// </summary>
        private DispatcherTimer timerWeek = new DispatcherTimer();
        /// <summary>
        /// 5 s timer for the database probe.
        /// </summary>
        private DispatcherTimer timerDbConnect = new DispatcherTimer();
        private DispatcherTimer timerIsAutoPrint = new DispatcherTimer();

        //根节点路径
        private string strRomotePath = Common.ServerPath;
        /// <summary>
        /// Local root for the HotTest and NotHotTest trees. SaveTxt writes here when the server
        /// does not answer a ping, and ReStoreData moves these files to the server at the next
        /// start.
        /// </summary>
        private string strRootPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Tree names appended to a root. Each tree holds MobySuccess and MobySuccessWithError,
        /// both split by year and month, and a flat MobyFail folder.
        /// </summary>
        private string strHotPath ="\\HotTest";
        private string strNotHotPath = "\\NotHotTest";
        private string romotePath = "";
        /// <summary>
        /// Host name that is pinged before the server share is used; MainWindow_Load derives it
        /// from Common.ServerPath.
        /// </summary>
        private string strRomoteIp = string.Empty;
 
        //检测内部存储监控信号
        private OffLineStation.Tools.MonitorValueChange monitorChange = new OffLineStation.Tools.MonitorValueChange();
        #endregion

        /// <summary>
        /// Only builds the XAML. Services, the PLC, timers and background tasks are set up in
        /// MainWindow_Load.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
            //获取当前应用程序名称
            var exeName = Process.GetCurrentProcess().MainModule.ModuleName;

            //获取当前应用程序的名称（不包含扩展名）
            var name = System.IO.Path.GetFileNameWithoutExtension(exeName);

            //获取当前应用程序打开实例的对象
            var processList = Process.GetProcessesByName(name);

            //判断是否打开实例
            if (processList.Length > 1)
            {
                // Another process with the same module name is already running, so this one shuts
                // down before any PLC, timer or task setup.
                MessageBox.Show("This program can only run one instance at a time!", "warn");
                Application.Current.Shutdown();
            }
            else
            {
                try
                {

                    // Service and PLC are created before the timers start, since the first ticks
                    // use both.
                    Iservice = new OffLineStationServices();
                    plc = SiemensPLC.Instance;

                    // Clock, lamps and buttons refresh every second; RefreshUI also writes bit 4.4
                    // while hot test is on.
                    timerGetCurrentTime.Tick += new EventHandler(RefreshUI);
                    timerGetCurrentTime.Interval = new TimeSpan(0, 0, 0, 1);
                    timerGetCurrentTime.Start();

                    // Heartbeat: toggles bit 4.0 and re-acquires the PLC when it is marked down.
                    timerHeart.Tick += new EventHandler(HeartBeats);
                    timerHeart.Interval = new TimeSpan(0, 0, 0, 3, 500);
                    timerHeart.Start();

                    // Writes the week number to the PLC word at offset 6.
                    timerWeek.Tick += new EventHandler(WriteWeekNumberToPlc);
                    timerWeek.Interval = new TimeSpan(0, 0, 0, 10);
                    timerWeek.Start();

                    timerDbConnect.Tick += new EventHandler(DbConnectStatus);
                    timerDbConnect.Interval = new TimeSpan(0, 0, 0, 5);
                    timerDbConnect.Start();
                    // The probe also runs once now so the lamp and isDbConnect are set before the
                    // first 5 s tick. It runs on the thread pool, so ReStoreData started below can
                    // still see the initial true.
                    DbConnectStatus(null, null);

                   
                   
                    // Handlers are registered before the polling task starts feeding the monitor,
                    // so no change is missed.
                    InitMonitors(); //初始化监控值内存
                    romotePath = "Z:";

                    // Strips every backslash and the words RawData and RowData from the share path
                    // to get the host to ping; a path of the form \\host\RawData yields host.
                    strRomoteIp = strRomotePath.Replace("\\","").Replace("RawData","").Replace("RowData","");
                    //开启线程获取逻辑量
                    new Task(() =>
                    {
                        // After a short delay the auto-print state is sent once, then the loop
                        // reads the handshake bits every 500 ms for the life of the process.
                        Thread.Sleep(500);
                        SendAutoPrintStatusToPlc();
                        while (true)
                        {
                            Thread.Sleep(500);
                            try
                            {
                                GetLogicSignals();
                            }
                            catch (Exception ex)
                            {
                                // A failed poll clears readFinish so a collection that broke off
                                // does not block the next request.
                                readFinish = false;
                                WriteErrorLog("Get Logic Signals fail,because :【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
                            }
                        }

                    }).Start();

                    //开启线程重新采集异常数据
                    Task.Factory.StartNew(() =>
                    {
                        // The startup restore runs once in the background while holding storeLock,
                        // so a collect request arriving meanwhile waits in ValueChange_Request
                        // until it ends.
                        lock (storeLock)
                        {
                            ReStoreData();
                        }
                    });


                }
                catch (Exception ex)
                {
                    WriteErrorLog("System Start fail,because :【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\n event log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
                }

            }
        }

        #region  界面监控类 初始化注册
        /// <summary>
        ///  初始化界面监控类，注册事件方法
        /// </summary>
        private void InitMonitors()
        {
            // Each watched value is reset to false and paired with its handler; GetLogicSignals
            // then feeds the polled bits to these same four properties.
            monitorChange.IsRequest = false;
            monitorChange.OnRequestValueChanged += ValueChange_Request;//采集请求值监控器
            monitorChange.IsWorkEnable = false;
            monitorChange.OnWorkEnableValueChanged += ValueChange_WorkEnable;//开启运行监控器
            monitorChange.IsHotTest = false;
            monitorChange.OnHotTestValueChanged += ValueChange_HotTest;//热试车监控器
            monitorChange.IsPalletReleased = false;
            monitorChange.OnPalletReleasedValueChanged += ValueChange_Released;//工装板开锁监控器
        }
        #region  值变化 触发方法
        /// <summary>
        ///  采集请求监控 触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChange_Request(object sender, EventArgs e)
        {
            // Only a true request acts; the event raised when the request drops back to false does
            // nothing.
            if (isPlcRequest)//请求采集数据
            {
                // Requests are refused unless bit 4.1, the work-enable bit set by Start, reads
                // true.
                if (!isWorkenable)
                {
                    WriteInfoLog("Can not require Collect Data,Now it's stop mode", 2, false);
                    return;
                }

                WriteInfoLog("Start Store TagData ", 1, true);
                // readFinish blocks a second collection for the same pallet. It is set before
                // taking the lock, so a repeated event is rejected even while StoreData waits on
                // storeLock.
                if (readFinish)
                {
                    WriteInfoLog("Work in process,Can not start again!", 2, false);
                    return;
                }
                readFinish = true;
                lock (storeLock)
                {
                    // StoreData runs on the calling thread under storeLock; the dump write and DMC
                    // check it starts continue on another task.
                    StoreData(); //采集数据储存数据库和txt文件
                }

            }

        }
        /// <summary>
        ///  开启运行监控 触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChange_WorkEnable(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///  热试车 触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChange_HotTest(object sender, EventArgs e)
        {
            // Only the change to true matters: the latch stays set after the PLC bit drops and is
            // cleared later by SaveTxt.
            if (isHotTest)
            {
                isHotTestFlag = true;
            }
        }
        /// <summary>
        ///  工装板开锁 触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChange_Released(object sender, EventArgs e)
        {
            // Pallet release clears acknowledge bits 4.7, 4.2, 4.3 and 4.4 and error byte 5 so the
            // PLC starts the next pallet from a clean state, and frees readFinish.
            if (isPalletReleased)
            {
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 7, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 2, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 3, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 4, false);
                plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 0);              
                readFinish = false;
                WriteInfoLog("Pallet Realse Signal  ON!", 2, true);
            }
        }
        #endregion
        #endregion

        #region  页面事件
        /// <summary>
        /// This overload closes the window with Close; the RoutedEventArgs overload further down
        /// ends the process with Environment.Exit. Both refuse in work mode.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            try
            {
                if (isWorkenable)
                {
                    WriteInfoLog("Now is in work mode,Can not exit!", 2, false);
                    return;
                }
                // While a collection is in progress the click is ignored without any message.
                if (!readFinish)
                {
                    WndQuestion hint = new WndQuestion("Do you want to Exit？");
                    hint.ShowDialog();
                    if (!hint.isAllow)
                    {
                        return;
                    }
                    Close();
                }

            }
            catch (Exception)
            {
                WriteErrorLog("Program exiting in error! ", 2, false);
            }
        }

        /// <summary>
        /// Start only asks the PLC: it sets bit 4.1, and isWorkenable follows once the next poll
        /// reads that bit back.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            WndQuestion hint = new WndQuestion("Do you want to Start Work？");
            hint.ShowDialog();
            if (!hint.isAllow)
            {
                return;
            }
            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 1, true);
            WriteInfoLog("System Start Work! ", 1, true);
        }

        /// <summary>
        /// Stop is ignored while a collection runs; otherwise it clears work enable and the
        /// acknowledge bits after confirmation.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {

            if (!readFinish)
            {
                WndQuestion hint = new WndQuestion("Do you want to Stop Work？");
                hint.ShowDialog();
                if (!hint.isAllow)
                {
                    return;
                }

                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 1, false);
                //接收请求采集的logo复位
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 7, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 2, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 3, false);
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 4, false);
                WriteInfoLog("System Stop Work! ", 1, true);

            }
        }

        private void btnRelogin_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region   自动刷新界面
        /// <summary>
        /// Parses a fixed-named dump file from the base directory the same way ReStoreData does,
        /// keeping the value column of each 'index   value' line.
        /// </summary>
        private void test_Click()
        {

            string txtPath = AppDomain.CurrentDomain.BaseDirectory + "\\DTB096141-2022-11-17\u00A0124744.txt";


            string str = File.ReadAllText(txtPath);

            
            string str1 = str.Replace("\r\n", "   ");
           
            string[] strArray = str1.Split(' ');
            List<string> strArr = strArray.AsQueryable().Where(w => w.Length > 0).ToList();



            List<string> lst = new List<string>();
            for (int i = 0; i < strArr.Count; i++)
            {
                if (i % 2 == 1)
                {
                    lst.Add(strArr[i]);
                }
            }
        }


        /// <summary>
        /// Opens and closes a SQL connection on the thread pool to test the database; the lamp
        /// colour is set back on the UI thread through the Dispatcher.
        /// </summary>
        private void DbConnectStatus(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                var conn = ConfigurationManager.ConnectionStrings["Qdata"].ToString();

                // The timeout clause is appended directly, so the configured Qdata connection
                // string must end with a semicolon for the result to parse.
                SqlConnection cn = new SqlConnection(conn + "Connect Timeout=2;");
                try
                {
                    cn.Open();
                    cn.Close();
                    cn.Dispose();
                    // Written from a pool thread and read by StoreData, ReStoreData and the save
                    // result check.
                    isDbConnect = true;

                    Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        DbConnection.Background = new SolidColorBrush(Colors.Lime);

                    }));
                }
                catch (Exception ex)
                {
                    cn.Dispose();
                    isDbConnect = false;
                    Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        DbConnection.Background = new SolidColorBrush(Colors.Red);

                    }));
                    WriteErrorLog("Database connect fail!\r\n" + ex.Message, 1, false);
                }
            });
        }

        /// <summary>
        /// Same reconnection check as HeartBeats, but toggles bit 0.0, the bit that GetLogicSignals
        /// reads back as isHeartBeat.
        /// </summary>
        private void TestHeartBeats(object sender, EventArgs e)
        {
            if (plc?.res == -1)
            {
                this.isPlcConnect = false;
                plc = SiemensPLC.Instance;
                return;
            }
            else
            {
                this.isPlcConnect = true;

                isTestHeartPc = !isTestHeartPc;
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 0, isTestHeartPc);
            }
        }

        /// <summary>
        /// When res is -1 the connection is marked down and Instance is read again, and no bit is
        /// written on that tick.
        /// </summary>
        private void HeartBeats(object sender, EventArgs e)
        {
            if (plc?.res == -1)
            {
                this.isPlcConnect = false;
                plc = SiemensPLC.Instance;
                return;
            }
            else
            {
                this.isPlcConnect = true;

                // Flipping the bit on each 3.5 s tick gives the PLC a signal that changes state
                // every 3.5 s, a full period of 7 s.
                isHeartPc = !isHeartPc;
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 0, isHeartPc);
            }
        }

        /// <summary>
        /// Builds the weekday text on the pool, then queues the clock, lamp and button updates on
        /// the UI thread at background priority.
        /// </summary>
        public void RefreshUI(object sender, EventArgs e)
        {
            try
            {

                Task.Run(() =>
                {
                    // Indexed by DayOfWeek, where Sunday is 0.
                    var week = new[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" }[
                            (int)DateTime.Now.DayOfWeek];

                    Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        TxtDate.Text = DateTime.Now.ToString("yyyy/MM/dd");
                        TxtTime.Text = DateTime.Now.ToString("HH:mm:ss");
                        TxtWeek.Text = week;
                        btnStart.Background = isWorkenable ? Brushes.LimeGreen : Brushes.Gray;
                        lightTrayExists.Background = isPalletPresent ? new SolidColorBrush(Colors.Lime) : new SolidColorBrush(Colors.Gray);
                        PalletBlockOut.Background = isPalletBlockOut ? new SolidColorBrush(Colors.Lime) : new SolidColorBrush(Colors.Gray);

                        // Bit 4.4 is rewritten as true every second while hot test is on;
                        // ValueChange_Released and Stop clear it.
                        if (isHotTest)
                        {
                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 4, true);
                        }
                        if (isPalletReleased)
                        {
                            PalletReleased.Background = new SolidColorBrush(Colors.Lime);
                        }
                        else
                        {
                            PalletReleased.Background = new SolidColorBrush(Colors.Gray);
                        }

                        // Any res other than 0 shows red. With res 0 the lamps mirror the PLC
                        // heartbeat bit, so a PLC heartbeat that stops in the off state shows
                        // gray.
                        if (plc?.res != 0)
                        {
                            btnHeartbeat.Background = Brushes.Red;
                            PLCconnection.Background = new SolidColorBrush(Colors.Red);
                        }
                        else
                        {
                            if (isHeartBeat)
                            {
                                PLCconnection.Background = new SolidColorBrush(Colors.Lime);
                                btnHeartbeat.Background = new SolidColorBrush(Colors.Lime);
                            }
                            else
                            {
                                PLCconnection.Background = new SolidColorBrush(Colors.Gray);
                                btnHeartbeat.Background = new SolidColorBrush(Colors.Gray);
                            }
                        }

                    }));

                });
            }
            catch (Exception ex)
            {
                WriteInfoLog("RefreshUI Fail! " + ex.Message, 1, true);
            }
        }


        #endregion

        #region  更新界面内容
        /// <summary>
        /// Finds the shift whose window contains the current time; the first match in list order
        /// wins.
        /// </summary>
        private void GetCurrShift()
        {
            try
            {

                var list = Iservice.GetShiftList();

                // An empty or null list returns without touching currShift; ReadObjectsFromTxt has
                // already set it to null.
                if (list == null || list.Count == 0)
                {
                    return;
                }
                currShift = null;

                DateTime now = DateTime.Now;
                var str = now.ToShortDateString();

                foreach (var item in list)
                {
                    // Start and end are parsed on today's date written in the current culture's
                    // short date format.
                    DateTime dateTimeStart = DateTime.Parse(str + " " + item.StartTime);
                    DateTime dateTimeEnd1 = DateTime.Now.Date.AddDays(1);
                    DateTime dateTimeStart1 = DateTime.Now.Date;
                    DateTime dateTimeEnd = DateTime.Parse(str + " " + item.EndTime);
                    // Start after end means the shift crosses midnight. For 22:00 to 06:00, 23:00
                    // matches the first test (start up to the next midnight) and 02:00 the second
                    // (today's midnight up to end).
                    if (dateTimeStart > dateTimeEnd)
                    {
                        if (now >= dateTimeStart && now < dateTimeEnd1)
                        {
                            currShift = item;
                            break;
                        }
                        else
                        {
                            if (now >= dateTimeStart1 && now < dateTimeEnd)
                            {
                                currShift = item;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Ordinary shift: start inclusive and end exclusive, so a time equal to
                        // one shift's end belongs to the next shift.
                        if (now >= dateTimeStart && now < dateTimeEnd)
                        {
                            currShift = item;
                            break;
                        }
                    }
                }

            }
            catch (Exception)
            {
                // A parse failure also leaves currShift null.
                currShift = null;
            }

        }

        #endregion


        #region   采集plc数据

        /// <summary>
        ///  获取PLC逻辑内存
        /// </summary>
        private void GetLogicSignals()
        {

            // Nothing is read while the PLC is marked disconnected, so the flags keep their last
            // values.
            if (plc?.res == -1)
            {
                return;
            }
            // The byte 0 bits come from the PLC; byte 4 bit 1 is the work-enable bit this program
            // writes in Start and Stop.
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 0, ref isHeartBeat);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 1, ref isPalletPresent);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 2, ref isPlcRequest);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 4, ref isPalletReleased);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 5, ref isPalletBlockOut);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 1, ref isWorkenable);
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 6, ref isHotTest);



            // Pushing the values into the monitor is what triggers the change handlers.
            monitorChange.IsRequest = isPlcRequest;
            monitorChange.IsHotTest = isHotTest;
            monitorChange.IsWorkEnable = isWorkenable;
            monitorChange.IsPalletReleased = isPalletReleased;
        }

        /// <summary>
        ///  采集工序数据
        /// </summary>
        private void StoreData()
        {
            // Decodes one pallet: copies the PLC buffer, runs the decoders in a fixed order,
            // checks for empty data and saves to the database and a dump. Every early return
            // clears readFinish; on the normal path SaveTxt clears it.
            BindSingleSource(1, "Start", true);


            // One array holds the whole buffer, and every decoder offset is a byte position in it.
            byte[] values = new byte[65534];
            lstArr = new List<byte[]>();
            //拷贝数据
            for (int i = 0; i < 258; i++)
            {
                var datas = new byte[] { };
                // Chunk i covers buffer bytes i * 255 to i * 255 + 254. A null chunk is skipped,
                // leaving zeros at that place in values and no entry in lstArr.
                plc?.ReadByteData(CalrilioTagStationPlc.TagAddr.reqReadBuf, i * 255, 255, ref datas);
                if (datas == null)
                {
                    continue;
                }
                datas.CopyTo(values, i * 255);
                lstArr.Add(datas);
            }
            // Bit 4.2 tells the PLC the buffer has been read, before any decoding.
            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 2, true);

            //从数据库获取 Afo信息
            afos = Iservice.GetAfoListDatas();

            // Reset here so a code from the previous pallet does not reach the folder choice or
            // PLC byte 5.
            errorByte = 0;
            //读取对象数据
            WriteInfoLog("Store Objects Data Start", 1, true);
            // Order matters: objects first (sets recObjects and engineNumber and deletes WIP
            // rows), spec jobs before AFO status (needs lstStationData), and AFO status before
            // quality (oil rows read lstRecAfoStationDatas).
            var objectResult = ReadObjectsFromTxt(values);
            if (!objectResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store Objects Data Complete", 1, true);


            //读取通用区数据
            WriteInfoLog("Store RecUnitData Data Start", 1, true);
            var unitDataResult = ReadGeneralAreaDataFromTxt(values);
            if (!unitDataResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store RecUnitData Data Complete", 1, true);

            //读取DMC数据
            WriteInfoLog("Store DMC Data Start", 1, true);
            // The DMC, target, spec, status and quality readers catch their own per-block errors
            // and return true, so their Item1 checks never stop the run; their failures only set
            // errorByte.
            var DmcResult = ReadDMCDataFromTxt(values);
            if (!DmcResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store DMC Data Complete", 1, true);


            //读取DMC标准数据
            WriteInfoLog("Store TargetDMC Data Start", 1, true);
            var targetDmcResult = ReadStandDmcDataFromTxt(values);
            if (!targetDmcResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store TargetDMC Data Complete", 1, true);
            //读取工序操作记录
            WriteInfoLog("Start ReadSpecDataWorkData Data", 1, true);
            var specResult = ReadSpecDataWorkDataFromTxt(values);
            if (!specResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store ReadSpecDataWorkData Data Complete", 1, true);

            //读取AFOID 状态记录
            WriteInfoLog("Start AfoAndJobStatus Data", 1, true);
            var afoResult = ReadAfoAndJobStatusDataFromTxt(values);
            if (!afoResult.Item1)
            {
                readFinish = false;
                return;
            }
            WriteInfoLog("Store AfoAndJobStatus Data complete", 1, true);


            //读取工序质量数据
            WriteInfoLog("Start Quality Data", 1, true);
            var qualityDataResult = ReadStationJobDataFromTxt(values);
            if (!qualityDataResult.Item1)
            {
                readFinish = false;
                WriteInfoLog("Read Station Job Data From Text Fail.", 1, false);
                return;
            }
            // Code 38 is written when any of the DMC, target, spec, AFO status or job status lists
            // came back empty.
            if (DmcResult.Item2.Count == 0 || targetDmcResult.Item2.Count == 0 || specResult.Item2.Count == 0 || afoResult.Item2.Count == 0 || afoResult.Item3.Count == 0)
            {
                readFinish = false;
                errorByte = 38;
                plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, errorByte);
                WriteInfoLog("Quality Data is Empty,Please check address 31774.", 1, false);
                return;
            }

            // All six quality lists empty is treated the same way, with code 38.
            if (qualityDataResult.Item2.Count == 0 && qualityDataResult.Item3.Count == 0 && qualityDataResult.Item4.Count == 0 && qualityDataResult.Item5.Count == 0 && qualityDataResult.Item6.Count == 0 && qualityDataResult.Item7.Count == 0)
            {
                readFinish = false;
                errorByte = 38;
                plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, errorByte);
                WriteInfoLog("Quality Data is Empty,Please check address 31774.", 1, false);
                return;
            }

            //写数据数据库
            if (!isDbConnect)
            {
                WriteInfoLog(" Store TagData failed,Database connect faile.", 1, false);
                Task.Factory.StartNew(() =>
                {
                    SaveTxt(values, objectResult.Item2, false);
                }, TaskCreationOptions.LongRunning);
                return;
            }

            // Item3 of the save result is the object passed to SaveTxt for the DMC check; on
            // failure the unsaved recObjects is passed instead.
            var saveResult = Iservice.OffLineComfim(objectResult.Item2,
                    unitDataResult.Item2,
                    DmcResult.Item2,
                    targetDmcResult.Item2,
                    specResult.Item2,
                    afoResult.Item2,
                    afoResult.Item3,
                    qualityDataResult.Item2,
                    qualityDataResult.Item3,
                    qualityDataResult.Item4,
                    qualityDataResult.Item5,
                    qualityDataResult.Item6,
                    qualityDataResult.Item7);
            // isDbConnect is read again in case the probe changed it during the save.
            if (saveResult.Item1 && isDbConnect)
            {
                WriteInfoLog(" Store TagData complete", 1, true);
                // 写文件
                Task.Factory.StartNew(() =>
                {
                    SaveTxt(values, saveResult.Item3, true);

                }, TaskCreationOptions.LongRunning);

            }

            else
            {
                WriteInfoLog(" Store TagData failed,Database connect faile.", 1, false);
                Task.Factory.StartNew(() =>
                {
                    SaveTxt(values, objectResult.Item2, false);
                }, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        ///  重新采集之前采集过程中异常的数据
        /// </summary>
        private void ReStoreData()
        {
            // Runs once at start: nothing is moved or re-imported unless the server host answers a
            // ping.
            if (!Common.PingIpAddress(strRomoteIp))
            {
                WriteInfoLog("romore folder is not access ", 1, false);
                return;
            }
            else
            {
                WriteInfoLog("romore folder is  access ", 1, true);
                // Cases 0 to 3 cover the success and success-with-error folders of both the
                // non-hot-test and hot-test trees; the local fail folders follow so they are
                // reprocessed below.
                for (int i = 0; i < 4; i++)
                {
                    MoveFilesFromRomote(i);
                }
                // The move loops run even when the database is down; only the re-import below
                // needs it.
                for (int i = 0; i < 2; i++)
                {
                    MoveFailFilesFromRomote(i);
                }

                if (!isDbConnect)
                {
                    WriteInfoLog("Database Connect Fail,Stop Handle 'RowData ModyFail File'", 1, false);
                    return;
                }
                for (int k = 0; k < 2; k++)
                {
                    string rootPath = "";
                    // k = 0 reads the NotHotTest tree and k = 1 the HotTest tree; objects
                    // re-imported from the latter get IsHotTest = 1.
                    rootPath = strRomotePath + (k == 0 ? strNotHotPath : strHotPath) + "\\MobyFail";
                    DirectoryInfo diBackUp = new DirectoryInfo(rootPath);
                    if (!diBackUp.Exists)
                    {
                        continue;
                    }
                    FileInfo[] files = diBackUp.GetFiles();
                    if (files == null || files.Length == 0)
                    {
                        continue;
                    }
                    foreach (var item in files)
                    {
                        reErrorByte = 0;
                        var filePath = item.FullName;
                        // Only names containing .txt are read; any other file stays in the folder.
                        if (!filePath.Contains(".txt"))
                        {
                            continue;
                        }

                        string txtstr = File.ReadAllText(filePath);
                        // Rebuilds the byte array from the dump SaveTxt writes: for '0   12\r\n1
                        // 7\r\n' the tokens are 0, 12, 1, 7, the odd positions give 12 and 7, and
                        // values becomes 12, 7 followed by zeros.
                        string str1 = txtstr.Replace("\r\n", "   ");
                        string[] strArrDate = str1.Split(' ');
                        List<string> strArrDateStr = strArrDate.AsQueryable().Where(w => w.Length > 0).ToList();
                        List<string> str2 = new List<string>();
                        for (int j = 0; j < strArrDateStr.Count; j++)
                        {
                            if (j % 2 == 1)
                            {
                                str2.Add(strArrDateStr[j]);
                            }
                        }
                        byte[] values = new byte[65534];
                        for (int strI = 0; strI < str2.Count; strI++)
                        {
                            // Each value token is converted with ToInt16 and then narrowed to a
                            // byte.
                            values[strI] = (byte)str2[strI].ToInt16();
                        }
                        // An empty AFO list returns from the whole method, leaving this and all
                        // later files for the next start.
                        afos = Iservice.GetAfoListDatas();
                        if (afos == null || afos.Count == 0)
                        {
                            return;
                        }

                        WriteInfoLog("ReStore Objects Data Start", 1, true);
                        // The restore flag keeps the decoders from writing to the PLC and sends
                        // their error codes to reErrorByte.
                        var objectResult = ReadObjectsFromTxt(values, true);
                        if (!objectResult.Item1)
                        {
                            // A failed object or unit read leaves the file in MobyFail to be tried
                            // again at the next start.
                            continue;
                        }
                        if (k == 1)
                        {
                            objectResult.Item2.IsHotTest = 1;
                        }
                        WriteInfoLog("ReStore Objects Data Complete", 1, true);

                        WriteInfoLog("Store RecUnitData Data Start", 1, true);
                        var unitDataResult = ReadGeneralAreaDataFromTxt(values, true);
                        if (!unitDataResult.Item1)
                        {
                            continue;
                        }

                        WriteInfoLog("ReStore RecUnitData Data Complete", 1, true);

                        //读取DMC数据

                        WriteInfoLog("ReStore DMC Data Start", 1, true);
                        // The remaining readers' results are used without a check, since they
                        // return true.
                        var DmcResult = ReadDMCDataFromTxt(values, true);
                        WriteInfoLog("ReStore DMC Data Complete", 1, true);


                        //读取DMC标准数据
                        WriteInfoLog("ReStore TargetDMC Data Start", 1, true);
                        var targetDmcResult = ReadStandDmcDataFromTxt(values, true);
                        WriteInfoLog("ReStore TargetDMC Data Complete", 1, true);

                        //读取工序操作记录
                        WriteInfoLog("ReStore ReadSpecDataWorkData Data Start", 1, true);
                        var specResult = ReadSpecDataWorkDataFromTxt(values, true);
                        WriteInfoLog("ReStore ReadSpecDataWorkData Data Complete", 1, true);

                        //读取AFOID 状态记录
                        WriteInfoLog("ReStore AfoAndJobStatus Data Start", 1, true);
                        var afoResult = ReadAfoAndJobStatusDataFromTxt(values, true);
                        WriteInfoLog("ReStore AfoAndJobStatus Data complete", 1, true);


                        //读取工序质量数据
                        WriteInfoLog("ReStore Quality Data Start", 1, true);
                        var qualityDataResult = ReadStationJobDataFromTxt(values, true);
                        //写数据数据库

                        var saveResult = Iservice.OffLineComfim(objectResult.Item2,
                            unitDataResult.Item2,
                            DmcResult.Item2,
                            targetDmcResult.Item2,
                            specResult.Item2,
                            afoResult.Item2,
                            afoResult.Item3,
                            qualityDataResult.Item2,
                            qualityDataResult.Item3,
                            qualityDataResult.Item4,
                            qualityDataResult.Item5,
                            qualityDataResult.Item6,
                            qualityDataResult.Item7);
                        // On success the file moves to MobySuccess, or to MobySuccessWithError
                        // when reErrorByte is set, under the current year and month.
                        if (saveResult.Item1)
                        {
                            string successPath = strRomotePath + (k == 0 ? strNotHotPath : strHotPath) + (reErrorByte == 0 ? "\\MobySuccess\\" : "\\MobySuccessWithError\\") + DateTime.Now.Year.ToString() + "\\" + DateTime.Now.Month.ToString();
                            if (!Directory.Exists(successPath))
                            {
                                Directory.CreateDirectory(successPath);
                            }
                            var toFile = successPath + "\\" + item.Name;
                            File.Move(item.FullName, toFile);
                            WriteInfoLog(" ReStore TagData Complete", 1, true);
                            reErrorByte = 0;

                            if (saveResult.Item3 is null)
                            {
                                continue;
                            }
                            // The DMC check repeats SaveTxt's rules without any PLC writes.
                            var recipeDmcList = Iservice.DmcDataChecks(saveResult.Item3.ObjectID);
                            foreach (var targetDmc in recipeDmcList.Item1)
                            {
                                // Targets of the pallet pick-up AFO, and targets whose three
                                // values are all empty, need no matching scan.
                                if (targetDmc.AfoId == (int)EmAfoId.PickUpPallet)//拉取工装板工位不核对DMC数值
                                {
                                    continue;
                                }
                                if (targetDmc.Alt1Value.IsNullOrEmpty() && targetDmc.Alt2Value.IsNullOrEmpty() && targetDmc.StdValue.IsNullOrEmpty())
                                {
                                    continue;
                                }
                                var checkDmcDatas = recipeDmcList.Item2.Where(w => w.AfoId == targetDmc.AfoId && w.JobNo == targetDmc.JobNo).ToList();
                                if (checkDmcDatas == null || checkDmcDatas.Count == 0)
                                {
                                    var afo = afos.FirstOrDefault(w => w.AFOID == targetDmc.AfoId);
                                    saveResult.Item3.AllDMC = "NOK";
                                    saveResult.Item3.Remark = $" can not find DMCData from AFO [{afo.AFOStation}] and JobNo[{targetDmc.JobNo}]";
                                    Iservice.UpdateCheckDmcData(saveResult.Item3);
                                    // Each NOK branch stores the result and returns from
                                    // ReStoreData, which also ends processing of the remaining
                                    // files in this run.
                                    return;
                                }
                            }
                            foreach (var dmc in recipeDmcList.Item2)
                            {
                                var targetDmc = recipeDmcList.Item1.FirstOrDefault(w => w.AfoId == dmc.AfoId && w.JobNo == dmc.JobNo);
                                var afo = afos.FirstOrDefault(w => w.AFOID == dmc.AfoId);
                                string errMsg = "";
                                if (targetDmc == null)
                                {
                                    saveResult.Item3.AllDMC = "NOK";
                                    errMsg = $"[{dmc.DMCResult}] can not find targetDMC from AFO [{afo.AFOStation}] and JobNo[{dmc.JobNo}]";
                                    saveResult.Item3.Remark = errMsg;
                                    Iservice.UpdateCheckDmcData(saveResult.Item3);
                                    return;
                                }
                                var dmcValue = dmc.DMCResult;
                                // A target matches when the scanned value contains it with every
                                // '*' removed: target AB*12 becomes AB12, which XXAB12YY contains.
                                // Standard, Alt1 and Alt2 are tried in that order, and blank ones
                                // are skipped.
                                if (targetDmc.StdValue.Trim() != "" && dmcValue.Contains(targetDmc.StdValue.Replace("*", "")))
                                {
                                    continue;
                                }
                                if (targetDmc.Alt1Value.Trim() != "" && dmcValue.Contains(targetDmc.Alt1Value.Replace("*", "")))
                                {
                                    continue;
                                }
                                if (targetDmc.Alt2Value.Trim() != "" && dmcValue.Contains(targetDmc.Alt2Value.Replace("*", "")))
                                {
                                    continue;
                                }
                                saveResult.Item3.AllDMC = "NOK";
                                errMsg = $"[{dmc.DMCResult}] can not match all tadgetDMC  on AFO [{afo.AFOStation}] and JobNo[{dmc.JobNo}]";
                                saveResult.Item3.Remark = errMsg;
                                Iservice.UpdateCheckDmcData(saveResult.Item3);
                                return;
                            }
                            // Reached only when every scanned DMC matched a target.
                            saveResult.Item3.AllDMC = "OK";
                            Iservice.UpdateCheckDmcData(saveResult.Item3);
                        }
                        else
                        {
                            // A failed save leaves the file in MobyFail.
                            WriteInfoLog(" ReStore TagData failed", 1, false);
                            continue;
                        }
                    }



                }
            }

        }
        /// <summary>
        ///  移动对象文件夹file
        /// </summary>
        /// <param name="i"></param>
        private void MoveFilesFromRomote(int i)
        {
            // Moves every file from the local year and month subfolders, two levels below the
            // chosen success folder, to the same relative path on the server, creating folders as
            // needed. i from 0 to 3 selects the folder; any other i leaves both paths empty, and
            // the DirectoryInfo call then lands in the catch.
            try
            {
                string folderPath = string.Empty;
                string romotefolderPath = String.Empty;
                switch (i)
                {
                    case 0:
                        folderPath = strRootPath + this.strNotHotPath + "\\MobySuccess\\";
                        romotefolderPath = strRomotePath + this.strNotHotPath + "\\MobySuccess\\"; break;//无CO 状态
                    case 1:
                        folderPath = strRootPath + this.strNotHotPath + "\\MobySuccessWithError\\";
                        romotefolderPath = strRomotePath + this.strNotHotPath + "\\MobySuccessWithError\\"; break;//无CO 异常状态
                    case 2:
                        folderPath = strRootPath + strHotPath + "\\MobySuccess\\";
                        romotefolderPath = strRomotePath + strHotPath + "\\MobySuccess\\"; break;//有CO 状态
                    case 3:
                        folderPath = strRootPath + strHotPath + "\\MobySuccessWithError\\";
                        romotefolderPath = strRomotePath + strHotPath + "\\MobySuccessWithError\\"; break;//有CO 异常状态
                    default:
                        break;
                }

                DirectoryInfo directorys = new DirectoryInfo(folderPath);

                // A missing local folder means nothing to move.
                if (!directorys.Exists)
                {
                    return;
                }
                //获取文件夹下所有文件
                DirectoryInfo[] brandFolders = directorys.GetDirectories();
                if (brandFolders == null || brandFolders.Length == 0)
                {
                    return;
                }
                foreach (var brandFolder in brandFolders)
                {
                    DirectoryInfo[] monthFolders = brandFolder.GetDirectories();
                    foreach (var monthFolder in monthFolders)
                    {
                        FileInfo[] files = monthFolder.GetFiles();
                        if (files == null || files.Length == 0)
                        {
                            continue;
                        }
                        foreach (var item in files)
                        {
                            var rootTo = romotefolderPath + brandFolder.Name + "\\" + monthFolder.Name;
                            if (!Directory.Exists(rootTo))
                            {
                                Directory.CreateDirectory(rootTo);
                            }
                            var toFile = rootTo + "\\" + item.Name;
                            // File.Move throws if the target already exists, and the catch then
                            // ends this call.
                            File.Move(item.FullName, toFile);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                WriteErrorLog("Move File Fail:【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
            }

        }

        private void MoveFailFilesFromRomote(int i)
        {
            // Moves the flat MobyFail folder of one tree (i = 0 NotHotTest, i = 1 HotTest) to the
            // server, with no year or month levels.
            try
            {
                string folderPath = string.Empty;
                string romotefolderPath = String.Empty;
                switch (i)
                {
                    case 0:
                        folderPath = strRootPath + this.strNotHotPath + "\\MobyFail";
                        romotefolderPath = strRomotePath + this.strNotHotPath + "\\MobyFail";
                        break;//无CO Fail 状态
                    case 1:
                        folderPath = strRootPath + strHotPath + "\\MobyFail";
                        romotefolderPath = strRomotePath + strHotPath + "\\MobyFail";
                        break;//有CO Fail 状态
                    default:
                        break;
                }

                DirectoryInfo directorys = new DirectoryInfo(folderPath);

                if (!directorys.Exists)
                {
                    return;
                }
                //获取文件夹下所有文件
                var fileNames = directorys.GetFiles();
                if (fileNames == null || fileNames.Length == 0)
                {
                    return;
                }
                foreach (var item in fileNames)
                {

                    var rootTo = romotefolderPath;
                    if (!Directory.Exists(rootTo))
                    {
                        Directory.CreateDirectory(rootTo);
                    }
                    var toFile = rootTo + "\\" + item.Name;
                    // The file keeps its name, and an existing file of that name on the server
                    // makes the move throw into the catch.
                    File.Move(item.FullName, toFile);

                }
            }
            catch (Exception ex)
            {
                WriteErrorLog("Move File Fail:【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
            }

        }

        #region   读取对象信息


        /// <summary>
        /// 读取对象信息
        /// </summary>
        public (bool, tblRecObjects) ReadObjectsFromTxt(byte[] values, bool isReStore = false)
        {
            // Builds the object header from bytes 0 to 435 of the buffer and rejects the pallet
            // when the engine number is empty or already recorded.
            try
            {
                recObjects = new tblRecObjects();
                /*序列号Sn*/
                string SortNr = "";
                string Time_TimeOnEngineLoading = "";

                //获取SN
                byte[] barSn = GetBytesByLength(values, 38, 5);
                // Bytes 38 to 42 hold SortNr. Strings are decoded with the system default code
                // page, and NUL padding is removed later.
                SortNr = Encoding.Default.GetString(barSn);

                byte[] barEngineNumber = GetBytesByLength(values, 50, 9);
                // Engine number from bytes 50 to 58 with NULs removed and trimmed; it drives the
                // WIP removal and both duplicate checks.
                engineNumber = Encoding.Default.GetString(barEngineNumber).Replace("\0", "").Trim();

                WriteInfoLog($"engineNumber[{engineNumber}]\r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 1, true);
                string orderNo = "";
                // Order number from bytes 370 to 381; when blank it is rebuilt further down from
                // bytes 28 to 37 and 60 to 61.
                byte[] orderNorCode = GetBytesByLength(values, 370, 12);
                orderNo = Encoding.Default.GetString(orderNorCode).Replace("\0", "").Trim();
                // Without an engine number no record can be matched. Code 99 is sent to the PLC
                // (as 23, 25 and 24 below, only on a live run, not for a restored file), and the
                // whole store stops because the caller checks Item1.
                if (engineNumber == "")
                {
                    if (!isReStore) { plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 99); }
                    return (false, null);
                }

                //移除wip数据 
                RemoveFromWip();

                // WIP rows for this engine are already deleted at this point, even if one of the
                // checks below rejects the pallet.
                var lastData = Iservice.GetRecObject(engineNumber);

                // The stored number is trimmed and the decoded one is already trimmed, so padding
                // alone does not hide a duplicate.
                if (lastData is not null && lastData.EngineNumber.Trim() == engineNumber)
                {
                    WriteInfoLog($"engineNumber[{engineNumber}] was the same with last one,Can not unloading again!\r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 1, false);
                    if (!isReStore) { plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 23); }
                    return (false, null);
                }

                var tblRecObjectData = Iservice.GetEngineInfo(engineNumber);

                if (tblRecObjectData is not null && tblRecObjectData.EngineNumber.Trim() == engineNumber)
                {
                    WriteInfoLog($"engineNumber[{engineNumber}]has Unloaded before,Can not unloading again!\r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 1, false);
                    if (!isReStore) { plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 25); }
                    return (false, null);
                }
                byte bytVehicleData = 0;
                // Byte 11 holds the vehicle flags: bit 0 hot test, bits 1 to 3 schedule type, bit
                // 5 operation type, bit 6 engine mark.
                bytVehicleData = GetBytesByLength(values, 11, 1)[0];

                byte[] Bartime = GetBytesByLength(values, 14, 14);
                Time_TimeOnEngineLoading = Encoding.Default.GetString(Bartime);

                bool byteFlag = false;
                byteFlag = plc.ByteToBool(bytVehicleData, 1);
                // The schedule bits are tested in order and a later set bit overwrites an earlier
                // one: with bits 1 and 3 set ScheduleType ends as 3, and with none set it keeps
                // its default.
                if (byteFlag) { recObjects.ScheduleType = 1; }//MP=1
                byteFlag = plc.ByteToBool(bytVehicleData, 2);
                if (byteFlag) { recObjects.ScheduleType = 2; }//N=2
                byteFlag = plc.ByteToBool(bytVehicleData, 3);
                if (byteFlag) { recObjects.ScheduleType = 3; }//1/2=3


                bool bV05PPF_FirstPart = false;
                bV05PPF_FirstPart = plc.ByteToBool(bytVehicleData, 5);
                // Bit 5 set gives OperationType 2; otherwise 1.
                if (bV05PPF_FirstPart)
                {
                    recObjects.OperationType = 2;
                }
                else
                {
                    recObjects.OperationType = 1;
                }
                bool bIsEngineMark = plc.ByteToBool(bytVehicleData, 6);
                recObjects.IsEngineMark = bIsEngineMark ? 1 : 0;


                // The shift is looked up again for every pallet.
                currShift = null;
                GetCurrShift();
                string MiddleBarcode = "";
                // Middle barcode from bytes 382 to 401; the long barcode follows at 402 to 435.
                byte[] barMiddleBarcode = GetBytesByLength(values, 382, 20); //offset 382
                MiddleBarcode = Encoding.Default.GetString(barMiddleBarcode);

                string LongBarcode = "";

                byte[] barLongBarcode = GetBytesByLength(values, 402, 34);
                LongBarcode = Encoding.Default.GetString(barLongBarcode);

                recObjects.SortNr = SortNr.Trim().Replace("\0", "");
                recObjects.EngineNumber = engineNumber.Trim().Replace("\0", "");
                recObjects.OrderNumber = orderNo.Trim().Replace("\0", "");

                // Fallback order number: the text of bytes 28 to 37 followed by bytes 60 to 61,
                // each trimmed. If both are blank code 24 is written, but the pallet is still
                // accepted.
                if (recObjects.OrderNumber is null || recObjects.OrderNumber == "")
                {
                    byte[] bOrderDataArry = GetBytesByLength(values, 28, 10);
                    byte[] bOrderTimeArry = GetBytesByLength(values, 60, 2);
                    string strOrderDate = Encoding.Default.GetString(bOrderDataArry).Trim().Replace("\0", "");
                    string strOrderTime = Encoding.Default.GetString(bOrderTimeArry).Trim().Replace("\0", "");
                    string orderNumber = (strOrderDate + strOrderTime).Trim();
                    recObjects.OrderNumber = orderNumber;
                    if (orderNumber == "")
                    {
                        if (!isReStore) { plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 24); }
                    }
                }
                // No shift matched: the half hours either side of midnight get ShiftId 3, and any
                // other unmatched time leaves ShiftId at its default.
                if (currShift is not null)
                {
                    recObjects.ShiftId = currShift.ShiftId;
                }
                else//判断是否为两个班次的中间时间段 
                {
                    var now = System.DateTime.Now;
                    if (now >= DateTime.Now.Date && now < DateTime.Now.Date.AddMinutes(30))
                    {
                        recObjects.ShiftId = 3;
                    }
                    else if (now >= DateTime.Now.Date.AddHours(23).AddMinutes(30) && now < DateTime.Now.Date.AddDays(1))
                    {
                        recObjects.ShiftId = 3;
                    }
                }

                // Rework count: big-endian 16-bit value at offset 70.
                recObjects.ReworkTimes = GetIntFromByte(values, 70);


                // Byte 10 bit 1 is WorkDoneOK; bit 0 of the same byte is read as PalletOccupied by
                // the unit-data reader.
                recObjects.WorkDoneOK = values[10].ByteToBool(1);
                recObjects.IsHotTest = values[11].ByteToBool(0) ? 1 : 0;
                // isHotTestFlag is sticky. Once set by the PLC signal or by bit 0 of byte 11, it
                // marks this and later pallets as hot test until SaveTxt clears it after a
                // successful file write. A restore run neither reads nor sets it.
                if (isHotTestFlag && !isReStore)
                {
                    recObjects.IsHotTest = 1;
                }
                else if (!isReStore)
                {
                    isHotTestFlag = values[11].ByteToBool(0);
                }
                recObjects.DataSource = 1;
                recObjects.TLCheck = "N";
                recObjects.AllDMC = "";

                recObjects.MiddleBarcode = MiddleBarcode.Trim().Replace("\0", "");
                recObjects.LongBarcode = LongBarcode.Trim().Replace("\0", "");



                string strTimeOnEngineLoading = string.Empty;
                // The 14 loading-time bytes (14 to 27) are reformatted and parsed. For
                // 12345678901234 the text becomes 1234-56-78 90:12:34, which does not parse, so
                // LoadingTimestamp falls back to the current time.
                if (Time_TimeOnEngineLoading != null)
                {
                    char[] arrDate = Time_TimeOnEngineLoading.ToCharArray();
                    if (arrDate != null && arrDate.Length >= 14)
                    {
                        strTimeOnEngineLoading = GetStrFromCharArray(arrDate);
                    }
                }
                WriteInfoLog($"Loading Time[{Time_TimeOnEngineLoading}]\r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 1, true);

                var tim = IsDateTime(strTimeOnEngineLoading);
                if (tim is null)
                {
                    recObjects.LoadingTimestamp = DateTime.Now;
                }
                else
                {
                    recObjects.LoadingTimestamp = tim.Value;
                }
                // Unloading time is the decoding time, which SaveTxt also puts in the dump file
                // name.
                recObjects.UnLoadingTimestamp = DateTime.Now;
                return (true, recObjects);

            }
            catch (Exception ex)
            {
                // Code 37 on any exception; the caller stops because Item1 is false.
                if (isReStore)
                {
                    reErrorByte = 37;
                }
                else
                {
                    errorByte = 37;
                }
                WriteErrorLog("Collect tblRecObjects Data tblRecObjects fail,because :【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
                return (false, null);
            }

        }
        #endregion
        #region   读取工序AFO-JOb数据
        public (bool, List<tblRecAfoStatusData>, List<tblRecJobStatusData>) ReadAfoAndJobStatusDataFromTxt(byte[] values, bool isReStore = false)
        {

            // Per AFO, reads an 18-byte status block and a 40-byte operator block. Needs
            // lstStationData from the spec reader and recObjects for the ObjectID.
            lstRecAfoStationDatas = new List<tblRecAfoStatusData>();
            lstJobStatusData = new List<tblRecJobStatusData>();

            // Fetches the AFO list again into the shared afos field.
            afos = Iservice.GetAfoListDatas();

            int AfoBlockStart = 12800;
            int OperatorBlockStart = 26654;
            int statusOffset = AfoBlockStart;
            int operatorOffset = OperatorBlockStart;
            foreach (var afo in afos)
            {

                try
                {

                    // AFOs of type R, and AFOs without any spec job whose OperationType is above
                    // 0, get no rows.
                    if (afo == null || afo.AFOType == EnumAfoStatus.R.ToString())
                    {
                        continue;
                    }

                    afo.AfoStatus = new List<bool>();
                    afo.AfoJobStatus = new List<bool>();

                    // Status block at 12800 + (AFOID - 1) * 18, so AFOID 3 starts at 12836.
                    statusOffset = AfoBlockStart + (afo.AFOID - 1) * 18;
                    var jobDatas = lstStationData.FindAll(w => w.AfoId == afo.AFOID && w.OperationType > 0);
                    if (jobDatas == null || jobDatas.Count == 0)
                    {
                        continue;
                    }

                    // Operator block at 26654 + (AFOID - 1) * 40: a 20-byte operator ID, 14 time
                    // characters at +24 and a 16-bit cycle time at +38. AFOID 3 starts at 26734.
                    operatorOffset = OperatorBlockStart + (afo.AFOID - 1) * 40;


                    string strOperatorID = GetStringFromByte(values, operatorOffset, 20);
                    string completedTimeText = GetStringFromByte(values, operatorOffset + 24, 14);
                    int cycleTime = GetIntFromByte(values, operatorOffset + 38);

                    string strDate = string.Empty;
                    if (completedTimeText != null)
                    {
                        char[] arrDate = completedTimeText.ToCharArray();
                        if (arrDate != null && arrDate.Length >= 14)
                        {
                            strDate = GetStrFromCharArray(arrDate);
                        }
                    }


                    tblRecAfoStatusData tblRecAfoStatusData = new tblRecAfoStatusData();

                    byte bytAfoStatus = GetBytesByLength(values, statusOffset, 1)[0];

                    // Bits 0 to 3 of the status byte are OK, NOK, OKset and NOKset, the same
                    // layout as each job byte.
                    bool bOK = plc.ByteToBool(bytAfoStatus, 0);
                    bool bNOK = plc.ByteToBool(bytAfoStatus, 1);
                    bool bOKset = plc.ByteToBool(bytAfoStatus, 2);
                    bool bNOKset = plc.ByteToBool(bytAfoStatus, 3);


                    // A completion time that does not parse leaves CompletedTime null.
                    var currTime = IsDateTime(strDate);

                    tblRecAfoStatusData.CompletedTime = currTime;

                    tblRecAfoStatusData.Offset = statusOffset;
                    tblRecAfoStatusData.OperatorID = strOperatorID.Replace("\0", "");
                    tblRecAfoStatusData.CycleTime = cycleTime;
                    tblRecAfoStatusData.AfoId = afo.AFOID;
                    tblRecAfoStatusData.OK = bOK;
                    tblRecAfoStatusData.NOK = bNOK;
                    tblRecAfoStatusData.OKset = bOKset;
                    tblRecAfoStatusData.NOKset = bNOKset;


                    lstRecAfoStationDatas.Add(tblRecAfoStatusData);
                    // Job i's status byte sits at block start + 2 * i: for AFOID 3, job 1 at 12838
                    // and job 8 at 12852. The offset advances even for skipped jobs, so later jobs
                    // keep their positions.
                    for (int i = 1; i <= 8; i++)
                    {
                        // Only job numbers that have a spec record produce a job status row.
                        var job = jobDatas.Find(w => w.JobNo == i);
                        statusOffset = statusOffset + 2;
                        if (job is null)
                        {
                            continue;
                        }
                        bytAfoStatus = GetBytesByLength(values, statusOffset, 1)[0];
                        bOK = plc.ByteToBool(bytAfoStatus, 0);
                        bNOK = plc.ByteToBool(bytAfoStatus, 1);
                        bOKset = plc.ByteToBool(bytAfoStatus, 2);
                        bNOKset = plc.ByteToBool(bytAfoStatus, 3);
                        tblRecJobStatusData tblRecJobStatusData = new tblRecJobStatusData();
                        tblRecJobStatusData.Offset = statusOffset;
                        tblRecJobStatusData.JobNo = i;
                        tblRecJobStatusData.OK = bOK;
                        tblRecJobStatusData.NOK = bNOK;
                        tblRecJobStatusData.OKset = bOKset;
                        tblRecJobStatusData.NOKset = bNOKset;

                        tblRecJobStatusData.AfoId = tblRecAfoStatusData.AfoId;

                        lstJobStatusData.Add(tblRecJobStatusData);

                    }

                    tblRecAfoStatusData.ObjectID = recObjects.ObjectID;

                }
                catch (Exception ex)
                {
                    // Code 35; this AFO is dropped and the loop goes on with the next one.
                    if (isReStore)
                    {
                        reErrorByte = 35;
                    }
                    else
                    {
                        errorByte = 35;
                    }
                    WriteErrorLog($"Collcet tblRecAfoStatusData Data error,offset[{statusOffset}] :"
                        + $"【{ex.StackTrace}】【{ex.Message}】\r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 2, false);
                }

            }


            // Item1 is always true; failures show only through the error byte.
            return (true, lstRecAfoStationDatas, lstJobStatusData);
        }

        #endregion
        #region 读取通用区数据
        /// <summary>
        /// 读取通用区数据
        /// </summary>
        public (bool, tblRecUnitData) ReadGeneralAreaDataFromTxt(byte[] values, bool isReStore = false)
        {
            // Reads the unit header fields at fixed offsets. 16-bit values are big-endian through
            // GetIntFromByte, and strings use the default code page with NULs removed.
            try
            {
                bool bytAreaFlag = false;

                byte byteFlag = 0;
                byteFlag = GetBytesByLength(values, 10, 1)[0];
                bytAreaFlag = plc.ByteToBool(byteFlag, 0);

                int batchNr = 0;
                int batchSize = 0;
                int batchCounter = 0;

                int stackPointerQData = 0;
                int stackPointerDMCData = 0;
                int stackPinterNaData = 0;
                int palletNr = 0;
                int rotationServo = 0;

                string mainBearing1 = "";
                string mainBearing2 = "";



                string infoText = "";

                string palletType = "";
                string CamCylinder1 = "";
                string CamCylinder2 = "";
                string CamCylinder3 = "";
                string CamCylinder4 = "";
                string IntakeSensorWheel = "";
                string ExhaustSensorWheel = "";
                string CrankShaftSensor = "";

                // batchNr reads bytes 28 and 29, the same bytes that start the fallback order date
                // in ReadObjectsFromTxt.
                batchNr = GetIntFromByte(values, 28);
                batchSize = GetIntFromByte(values, 64);
                batchCounter = GetIntFromByte(values, 66);
                mainBearing1 = GetStringFromByte(values, 78, 6);
                mainBearing2 = GetStringFromByte(values, 84, 6);
                infoText = GetStringFromByte(values, 190, 60);
                // Stack pointers at 260, 262 and 264, rotation servo at 266.
                stackPointerQData = GetIntFromByte(values, 260);
                stackPointerDMCData = GetIntFromByte(values, 262);
                stackPinterNaData = GetIntFromByte(values, 264);
                rotationServo = GetIntFromByte(values, 266);
                // Pallet number from offset 0, pallet type from bytes 6 and 7.
                palletNr = GetIntFromByte(values, 0);

                palletType = GetStringFromByte(values, 6, 2);
                // Seven 14-byte part strings follow each other from offset 90 to 187.
                CamCylinder1 = GetStringFromByte(values, 90, 14);
                CamCylinder2 = GetStringFromByte(values, 104, 14);
                CamCylinder3 = GetStringFromByte(values, 118, 14);
                CamCylinder4 = GetStringFromByte(values, 132, 14);
                IntakeSensorWheel = GetStringFromByte(values, 146, 14);
                ExhaustSensorWheel = GetStringFromByte(values, 160, 14);
                CrankShaftSensor = GetStringFromByte(values, 174, 14);

                var tblRecData = new tblRecUnitData();


                // ObjectID comes from recObjects, so ReadObjectsFromTxt must have run.
                tblRecData.ObjectID = recObjects.ObjectID;

                tblRecData.PalletOccupied = bytAreaFlag;

                tblRecData.BatchNr = batchNr;
                tblRecData.BatchSize = batchSize;
                tblRecData.BatchCounter = batchCounter;

                tblRecData.MainBearing1 = mainBearing1.Trim().Replace("\0", "");
                tblRecData.MainBearing2 = mainBearing2.Trim().Replace("\0", "");

                tblRecData.RotationServo = rotationServo;


                tblRecData.InfoText = infoText.Trim().Replace("\0", "");

                tblRecData.StackPointerDMCData = stackPointerDMCData;

                tblRecData.StackPointerNAData = stackPinterNaData;

                tblRecData.StackPointerQData = stackPointerQData;

                tblRecData.PalletNr = palletNr;

                tblRecData.PalletType = palletType.Trim().Replace("\0", "");

                tblRecData.CamCylinder1 = CamCylinder1.Trim().Replace("\0", "");

                tblRecData.CamCylinder2 = CamCylinder2.Trim().Replace("\0", "");

                tblRecData.CamCylinder3 = CamCylinder3.Trim().Replace("\0", "");

                tblRecData.CamCylinder4 = CamCylinder4.Trim().Replace("\0", "");
                tblRecData.IntakeSensorWheel = IntakeSensorWheel.Trim().Replace("\0", "");
                tblRecData.ExhaustSensorWheel = ExhaustSensorWheel.Trim().Replace("\0", "");
                tblRecData.CrankShaftSensor = CrankShaftSensor.Trim().Replace("\0", "");



                return (true, tblRecData);


            }
            catch (Exception ex)
            {
                // Code 34. Unlike the list readers this one returns false, which stops StoreData.
                if (isReStore)
                {
                    reErrorByte = 34;
                }
                else
                {
                    errorByte = 34;
                }
                WriteErrorLog("Collect tblRecUnitData Data fail,because :【" + ex.StackTrace + "】【" + ex.Message + "】" + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 2, false);
                return (false, null);
            }


        }
        #endregion
        #region   读取工序数据  
        /// <summary>
        ///  读取工序数据
        /// </summary>
        public (bool, List<tblRecSpecDataWorkJob>) ReadSpecDataWorkDataFromTxt(byte[] values, bool isReStore = false)
        {

            // Reads 128 AFO blocks of 96 bytes from offset 512, each holding eight 12-byte job
            // entries; the area ends at 12800, where the AFO status blocks begin.
            bool bSocket1 = false;
            bool bSocket2 = false;
            bool bWayOfSocketCheck = false;
            bool bWayOfSocketCheck2 = false;
            bool bDataStorage = false;
            bool bextSensor = false;
            bool brlsButton = false;


            int program = 0;
            byte program7B1 = 0;
            byte numIterations = 0;
            byte byteFlag = 0;
            int textIdentifier = 0;
            int operationType = 0;
            int checkStation = 0;
            int checkJob = 0;

            int operatingOffset = 512;
            int oneBlockOffset = 512;
            int opValue = 0;

            lstStationData = new List<tblRecSpecDataWorkJob>();

            // afos is indexed by position and position i is stored as AfoId i + 1 whatever
            // afos[i].AFOID holds. The list needs at least 128 entries, since this index access
            // throws out of the method otherwise.
            for (int i = 0; i < 128; i++)//128
            {
                if (afos[i] is null || afos[i].AFOType == EnumAfoStatus.R.ToString())
                {
                    continue;
                }
                oneBlockOffset = operatingOffset + i * 96;
                for (int j = 0; j < 8; j++)//8
                {


                    try
                    {
                        // Job entry at 512 + i * 96 + j * 12: AFO index 1, job index 2 starts at
                        // 632, and Offset stores that minus 2, which is 630.
                        oneBlockOffset = operatingOffset + i * 96 + j * 12;
                        opValue = GetBytesByLength(values, oneBlockOffset + 2, 1)[0];
                        textIdentifier = GetIntFromByte(values, oneBlockOffset);

                        // An entry whose operation byte (+2) and 16-bit text identifier (+0) are
                        // both zero is empty and skipped.
                        if (opValue == 0 && textIdentifier == 0)
                        {
                            continue;
                        }

                        // Program is the 16-bit value at +3 for operation type 3 and the single
                        // byte at +3 otherwise; iterations at +5, check station at +8, check job
                        // at +10.
                        program = GetIntFromByte(values, oneBlockOffset + 3);
                        program7B1 = GetBytesByLength(values, oneBlockOffset + 3, 1)[0];
                        operationType = GetBytesByLength(values, oneBlockOffset + 2, 1)[0];

                        numIterations = GetBytesByLength(values, oneBlockOffset + 5, 1)[0];
                        bDataStorage = plc.ByteToBool(byteFlag, 5);
                        bextSensor = plc.ByteToBool(byteFlag, 6);
                        brlsButton = plc.ByteToBool(byteFlag, 7);
                        checkStation = GetIntFromByte(values, oneBlockOffset + 8);
                        checkJob = GetBytesByLength(values, oneBlockOffset + 10, 1)[0];

                        if (operationType == 2 || operationType == 8)
                        {
                            bSocket1 = plc.ByteToBool(byteFlag, 0);
                            bSocket2 = plc.ByteToBool(byteFlag, 1);
                            bWayOfSocketCheck = plc.ByteToBool(byteFlag, 2);
                            bWayOfSocketCheck2 = plc.ByteToBool(byteFlag, 3);
                        }


                        tblRecSpecDataWorkJob tblRecSpecData = new tblRecSpecDataWorkJob();
                        tblRecSpecData.ObjectID = recObjects.ObjectID;
                        tblRecSpecData.AfoId = i + 1;
                        tblRecSpecData.JobNo = j + 1;
                        tblRecSpecData.Offset = oneBlockOffset - 2;

                        if (operationType == 3)
                        {
                            tblRecSpecData.Program = program;
                        }
                        else
                        {
                            tblRecSpecData.Program = program7B1;
                        }

                        tblRecSpecData.TextIdentifier = textIdentifier;


                        tblRecSpecData.OperationType = operationType;


                        tblRecSpecData.Socket1 = bSocket1;
                        tblRecSpecData.Socket2 = bSocket2;

                        tblRecSpecData.Socket3 = bWayOfSocketCheck;
                        tblRecSpecData.Socket4 = bWayOfSocketCheck2;

                        tblRecSpecData.NumIterations = numIterations;

                        tblRecSpecData.DataStorage = bDataStorage;

                        tblRecSpecData.ExtSensor = bextSensor;
                        tblRecSpecData.RlsButton = brlsButton;

                        tblRecSpecData.CheckJob = checkJob;
                        tblRecSpecData.CheckStation = checkStation;


                        lstStationData.Add(tblRecSpecData);

                    }
                    catch (Exception ex)
                    {
                        // Code 22; this entry is skipped and reading continues.
                        if (isReStore)
                        {
                            reErrorByte = 22;
                        }
                        else
                        {
                            errorByte = 22;
                        }
                        WriteErrorLog($"Collcet ReadSpecDataWorkData error,offset[{oneBlockOffset - 2}] :【{ex.StackTrace}】[{ex.Message}] \r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 2, false);
                    }


                }
            }
            return (true, lstStationData);
        }
        #endregion
        #region   读取工序DMC数据
        /// <summary>
        ///  读取工序DMC数据
        /// </summary>
        public (bool, List<tblRecDMCData>) ReadDMCDataFromTxt(byte[] values, bool isReStore = false)
        {

            // Reads 75 DMC scan blocks of 54 bytes from 22604, ending at 26654 where the operator
            // blocks start.
            byte afoID = 0;
            byte JobNo = 0;
            int textIdentifier = 0;
            byte operationType = 0;
            byte repairTimeInStation = 0;
            byte repairTimeInRepairCenter = 0;
            int scanCounter = 0;

            int dmcBlockStart = 22604;
            int oneBlockOffset = 22604;

            lstRecDMCData = new List<tblRecDMCData>();




            for (int i = 0; i < 75; i++)//
            {
                try
                {
                    // Block i starts at 22604 + 54 * i, so block 2 starts at 22712. Layout: +0
                    // operation type, +1 job number, +2 text identifier, +4 AFO ID, +5 and +6
                    // repair counts, +7 scan counter, +8 a 46-byte DMC string.
                    oneBlockOffset = dmcBlockStart + i * 54;

                    afoID = GetBytesByLength(values, oneBlockOffset + 4, 1)[0];
                    JobNo = GetBytesByLength(values, oneBlockOffset + 1, 1)[0];
                    textIdentifier = GetIntFromByte(values, oneBlockOffset + 2);
                    operationType = GetBytesByLength(values, oneBlockOffset, 1)[0];
                    repairTimeInStation = GetBytesByLength(values, oneBlockOffset + 5, 1)[0];
                    repairTimeInRepairCenter = GetBytesByLength(values, oneBlockOffset + 6, 1)[0];
                    scanCounter = GetBytesByLength(values, oneBlockOffset + 7, 1)[0];
                    var DMCResult = GetStringFromByte(values, oneBlockOffset + 8, 46);
                    // Only operation type 3 with a non-zero AFO ID is kept.
                    if (operationType != 3)
                    {
                        continue;
                    }

                    tblRecDMCData recDMCData = new tblRecDMCData();
                    recDMCData.AfoId = afoID;
                    recDMCData.Offset = oneBlockOffset;
                    recDMCData.JobNo = JobNo;
                    recDMCData.TextIdentifier = textIdentifier;
                    recDMCData.OperationType = operationType;
                    recDMCData.ScanCounter = scanCounter;
                    recDMCData.RepairTimesInRepairCenter = repairTimeInRepairCenter;
                    recDMCData.RepairTimesInStation = repairTimeInStation;
                    recDMCData.DMCResult = DMCResult.Trim().Replace("\0", "");
                    if (afoID == 0)
                    {
                        continue;
                    }
                    lstRecDMCData.Add(recDMCData);
                }
                catch (Exception ex)
                {
                    // Code 33; this block is skipped.
                    if (isReStore)
                    {
                        reErrorByte = 33;
                    }
                    else
                    {
                        errorByte = 33;
                    }
                    WriteErrorLog($"Collect ReadDMCData Data error,offset[{oneBlockOffset}] :"
                        + $"【{ex.StackTrace}】【{ex.Message}】 \r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 2, false);
                }


            }

            return (true, lstRecDMCData);
        }
        #endregion
        #region   读取DMC标准数据
        /// <summary>
        ///  读取DMC标准数据
        /// </summary>
        public (bool, List<tblRecDMCTargetData>) ReadStandDmcDataFromTxt(byte[] values, bool isReStore = false)
        {
            // Reads 50 target DMC blocks of 150 bytes from 15104, ending at 22604 where the scan
            // blocks start. Every block is kept, even with all values blank.
            lstRecTarDmcData = new List<tblRecDMCTargetData>();

            int targetDmcBlockStart = 15104;
            int oneBlockOffset = 15104;

            for (int i = 0; i < 50; i++)
            {
                try
                {
                    tblRecDMCTargetData tblRecTarDmc = new tblRecDMCTargetData();

                    // Block i holds the standard value at +0, alternative 1 at +50 and alternative
                    // 2 at +100, each 48 bytes followed by a 16-bit length; block 1 starts at
                    // 15254.
                    oneBlockOffset = targetDmcBlockStart + 150 * i;

                    tblRecTarDmc.Offset = oneBlockOffset;
                    string stdValue = GetStringFromByte(values, oneBlockOffset, 48);
                    int stdValueLen = GetIntFromByte(values, oneBlockOffset + 48);

                    string alt1Value = GetStringFromByte(values, oneBlockOffset + 50, 48);
                    int alt1valueLen = GetIntFromByte(values, oneBlockOffset + 98);

                    string alt2Value = GetStringFromByte(values, oneBlockOffset + 100, 48);
                    int alt2valueLen = GetIntFromByte(values, oneBlockOffset + 148);
                    tblRecTarDmc.StdValue = stdValue.Trim().Replace("\0", "");
                    tblRecTarDmc.StdValueLen = stdValueLen;
                    tblRecTarDmc.Alt1Value = alt1Value.Trim().Replace("\0", "");
                    tblRecTarDmc.Alt1ValueLen = alt1valueLen;
                    tblRecTarDmc.Alt2Value = alt2Value.Trim().Replace("\0", "");
                    tblRecTarDmc.Alt2valueLen = alt2valueLen;

                    lstRecTarDmcData.Add(tblRecTarDmc);
                }
                catch (Exception ex)
                {
                    // Code 21; this block is skipped.
                    if (isReStore)
                    {
                        reErrorByte = 21;
                    }
                    else
                    {
                        errorByte = 21;
                    }
                    WriteErrorLog($"Collect ReadStandDmc Data error,offset[{oneBlockOffset}] :【{ex.StackTrace}】【{ex.Message}】 \r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 2, false);
                }
            }
            return (true, lstRecTarDmcData);
        }
        #endregion
        #region  读取检测站设备数据
        /// <summary>
        ///  读取检测站设备数据
        /// </summary>
        public (bool, List<tblRecScrewDriverResultData>, List<tblRecLeakTestData>, List<tblRecPressingData>, List<tblRecOilData>, List<tblRecFrictionTestData>, List<tblRecDisplaceData>) ReadStationJobDataFromTxt(byte[] values, bool isReStore = false)
        {
            // Scans the quality area from 31774 for records of seven kinds. Each record starts
            // with a two-byte marker followed by the kind byte, so the scan position lands on the
            // kind byte and each handler steps back two bytes to the marker.
            lstScrewDatas = new List<tblRecScrewDriverResultData>();
            lstLeakTestDatas = new List<tblRecLeakTestData>();
            lstRecPressDatas = new List<tblRecPressingData>();
            lstRecOilDatas = new List<tblRecOilData>();
            lstResDisplaceDatas = new List<tblRecDisplaceData>();
            lstRecFrictionDatas = new List<tblRecFrictionTestData>();
            int oneBlockOffset = 31774;

            int loop = 0;
            byte OpValue = 0;

            // oneBlockOffset is the read position; j is set to it after each step and then the
            // loop's j++ runs, so the scan stops once the position reaches 65533.
            for (int j = oneBlockOffset; j < 65534; j++)
            {
                try
                {
                    ///标识类型 2：拧紧结果、3:数据矩阵载码识别、5：气密标识结果、7:压装标识结果
                    OpValue = values[oneBlockOffset];
                    // loop counts bytes stepped over since the last handler call, and more than
                    // 10000 ends the scan with the lists so far. Handlers reset it through their
                    // out argument, to 0 after a record and 1 after a rejected marker.
                    if (loop > 10000)
                    {
                        return (true, lstScrewDatas, lstLeakTestDatas, lstRecPressDatas, lstRecOilDatas, lstRecFrictionDatas, lstResDisplaceDatas);
                    }



                    // Bytes that are none of the seven kind values are stepped over one at a time.
                    if (OpValue != (int)EmIdentify.ScrewDriver && OpValue != (int)EmIdentify.QdataDmc && OpValue != (int)EmIdentify.leakTest && OpValue != (int)EmIdentify.PressTest && OpValue != (int)EmIdentify.OilTest && OpValue != (int)EmIdentify.FrictionTest && OpValue != (int)EmIdentify.DisplaceTest)
                    {
                        loop += 1;
                        oneBlockOffset += 1;
                        j = oneBlockOffset;
                        continue;
                    }



                    if (OpValue == (int)EmIdentify.ScrewDriver)
                    {

                        ScrewDriver(values, OpValue, out loop, ref oneBlockOffset);
                    }
                    else if (OpValue == (int)EmIdentify.QdataDmc)
                    {

                        QdataDmcData(values, out loop, ref oneBlockOffset);
                    }
                    else if (OpValue == (int)EmIdentify.leakTest)
                    {

                        LeakTest(values, OpValue, out loop, ref oneBlockOffset);
                    }
                    else if (OpValue == (int)EmIdentify.PressTest)
                    {

                        PressingData(values, OpValue, out loop, ref oneBlockOffset);
                    }
                    else if (OpValue == (int)EmIdentify.OilTest)
                    {

                        OilData(values, OpValue, out loop, ref oneBlockOffset);
                    }
                    else if (OpValue == (int)EmIdentify.FrictionTest)
                    {

                        FrictionTestData(values, OpValue, out loop, ref oneBlockOffset);

                    }
                    else if (OpValue == (int)EmIdentify.DisplaceTest)
                    {
                        DisplaceData(values, OpValue, out loop, ref oneBlockOffset);
                    }
                    j = oneBlockOffset;


                }
                catch (Exception ex)
                {
                    if (isReStore)
                    {
                        reErrorByte = 36;
                    }
                    else
                    {
                        errorByte = 36;
                    }
                    // Code 36 on an exception.
                    WriteErrorLog($"Collect Quality Data error,offset[{oneBlockOffset}]because :【{ex.StackTrace}】【{ex.Message}】 \r\nevent log time：[{DateTime.Now:yyyy/MM/dd HH:mm:ss}]", 2, false);
                }



            }
            return (true, lstScrewDatas, lstLeakTestDatas, lstRecPressDatas, lstRecOilDatas, lstRecFrictionDatas, lstResDisplaceDatas);
        }

        /// <summary>
        /// 读取位移质量
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void DisplaceData(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // A record is accepted only when the two bytes before the kind byte are 0x46 and 0x45;
            // otherwise the position moves one byte on and finishFlag is 1. The 22-byte record has
            // job +3, text identifier +4, AFO +6, repair counts +7 and +8, count +9, then min, max
            // and actual as big-endian floats at +10, +14 and +18.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                // From here qualityAdress points at the marker, which is also stored as the row's
                // Offset.
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            byte Count = values[qualityAdress + 9];
            float MinDisplacement = GetFloatFromByte(values, qualityAdress + 10);
            float MaxDisplacement = GetFloatFromByte(values, qualityAdress + 14);
            float ActualDisplacement = GetFloatFromByte(values, qualityAdress + 18);


            tblRecDisplaceData tblRecDisplaceData = new tblRecDisplaceData();
            tblRecDisplaceData.AfoId = AfoId;
            tblRecDisplaceData.Offset = qualityAdress;
            tblRecDisplaceData.JobNo = JobNo;
            tblRecDisplaceData.TextIdentifier = TextIdentifier;
            tblRecDisplaceData.OperationType = OperatingId;
            tblRecDisplaceData.Count = Count;
            tblRecDisplaceData.DisplaceActual = ActualDisplacement;
            tblRecDisplaceData.DisplaceMin = MinDisplacement;
            tblRecDisplaceData.DisplaceMax = MaxDisplacement;
            tblRecDisplaceData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            tblRecDisplaceData.RepairTimesInStation = RepairTimesInStation;



            lstResDisplaceDatas.Add(tblRecDisplaceData);
            // Adding the record length puts the position on the byte after the record.
            qualityAdress = qualityAdress + 22;

        }
        /// <summary>
        /// 读取摩擦质量
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void FrictionTestData(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule; the 20-byte record has channel +9 and five big-endian 16-bit
            // values at +10 to +18: breakaway torque, final angle, torque min, max and actual.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            byte Channel = values[qualityAdress + 9];
            int TorqueBreakaway = GetIntFromByte(values, qualityAdress + 10);
            int AngleFinal = GetIntFromByte(values, qualityAdress + 12);
            int TorqueMin = GetIntFromByte(values, qualityAdress + 14);
            int TorqueMax = GetIntFromByte(values, qualityAdress + 16);
            int TorqueActual = GetIntFromByte(values, qualityAdress + 18);


            tblRecFrictionTestData tblRecFrictionTestData = new tblRecFrictionTestData();
            tblRecFrictionTestData.AfoId = AfoId;
            tblRecFrictionTestData.Offset = qualityAdress;
            tblRecFrictionTestData.JobNo = JobNo;
            tblRecFrictionTestData.TextIdentifier = TextIdentifier;
            tblRecFrictionTestData.OperationType = OperatingId;
            tblRecFrictionTestData.TorqueBreakaway = TorqueBreakaway;
            tblRecFrictionTestData.AngleFinal = AngleFinal;
            tblRecFrictionTestData.TorqueMin = TorqueMin;
            tblRecFrictionTestData.TorqueActual = TorqueActual;
            tblRecFrictionTestData.TorqueMax = TorqueMax;
            tblRecFrictionTestData.Channel = Channel;
            tblRecFrictionTestData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            tblRecFrictionTestData.RepairTimesInStation = RepairTimesInStation;



            lstRecFrictionDatas.Add(tblRecFrictionTestData);
            // Next position: marker + 20.
            qualityAdress = qualityAdress + 20;

        }

        /// <summary>
        /// 四步法阀门油压压力
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void OilData(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule; 22-byte record. The floats are read as max at +10, actual at +14
            // and min at +18, and the minimum is stored as decimal.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            float OilMax = GetFloatFromByte(values, qualityAdress + 10);
            float OilMin = GetFloatFromByte(values, qualityAdress + 18);

            float OilActual = GetFloatFromByte(values, qualityAdress + 14);
            tblRecOilData tblRecOilData = new tblRecOilData();
            tblRecOilData.AfoId = AfoId;
            tblRecOilData.Offset = qualityAdress;
            tblRecOilData.JobNo = JobNo;
            tblRecOilData.TextIdentifier = TextIdentifier;
            tblRecOilData.OperationType = OperatingId;
            tblRecOilData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            tblRecOilData.RepairTimesInStation = RepairTimesInStation;
            tblRecOilData.OilActual = OilActual;
            tblRecOilData.OilMax = OilMax;
            tblRecOilData.OilMin = (decimal)OilMin;
            // The oil date is the completion time of AFO 62 from the status rows, so
            // ReadAfoAndJobStatusDataFromTxt must run before the quality scan; without that row
            // OilDate is not set.
            var afomodel = lstRecAfoStationDatas?.FirstOrDefault(w => w.AfoId == 62);
            if (afomodel is not null)
            {
                //启动工位 【oil】工位作业完成时间
                tblRecOilData.OilDate = afomodel.CompletedTime;
            }

            lstRecOilDatas.Add(tblRecOilData);
            qualityAdress = qualityAdress + 22;

        }

        /// <summary>
        /// DMC数据矩阵扫描载码
        /// </summary>
        /// <param name="values"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void QdataDmcData(byte[] values, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule, but the 54-byte record is only skipped; scanned DMC values come
            // from ReadDMCDataFromTxt, which uses 54-byte blocks as well.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            finishFlag = 0;
            qualityAdress = qualityAdress + 54;

        }

        /// <summary>
        /// 压装质量
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void PressingData(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule; the 22-byte record has channel +9 and min, max and actual press
            // values as big-endian floats at +10, +14 and +18.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }


            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            byte Channel = values[qualityAdress + 9];
            float PressMin = GetFloatFromByte(values, qualityAdress + 10);
            float PressMax = GetFloatFromByte(values, qualityAdress + 14);
            float PressActual = GetFloatFromByte(values, qualityAdress + 18);


            tblRecPressingData tblRecPressingData = new tblRecPressingData();
            tblRecPressingData.AfoId = AfoId;
            tblRecPressingData.Offset = qualityAdress;
            tblRecPressingData.JobNo = JobNo;
            tblRecPressingData.TextIdentifier = TextIdentifier;
            tblRecPressingData.OperationType = OperatingId;
            tblRecPressingData.Channel = Channel;

            tblRecPressingData.PressActual = PressActual;
            tblRecPressingData.PressMax = PressMax;
            tblRecPressingData.PressMin = PressMin;
            tblRecPressingData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            tblRecPressingData.RepairTimesInStation = RepairTimesInStation;



            lstRecPressDatas.Add(tblRecPressingData);
            qualityAdress = qualityAdress + 22;


        }

        /// <summary>
        /// 泄漏测试质量
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void LeakTest(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule; the 26-byte record has channel +9, then rate min, max and actual
            // and the test pressure as big-endian floats at +10, +14, +18 and +22.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            finishFlag = 0;

            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            byte Channel = values[qualityAdress + 9];
            float RateMin = GetFloatFromByte(values, qualityAdress + 10);
            float RateMax = GetFloatFromByte(values, qualityAdress + 14);
            float RateActual = GetFloatFromByte(values, qualityAdress + 18);
            float TestPressure = GetFloatFromByte(values, qualityAdress + 22);


            tblRecLeakTestData tblRecLeakTestData = new tblRecLeakTestData();
            tblRecLeakTestData.AfoId = AfoId;
            tblRecLeakTestData.Offset = qualityAdress;
            tblRecLeakTestData.JobNo = JobNo;
            tblRecLeakTestData.TextIdentifier = TextIdentifier;
            tblRecLeakTestData.OperationType = OperatingId;
            tblRecLeakTestData.Channel = Channel;
            tblRecLeakTestData.RateActual = RateActual;
            tblRecLeakTestData.RateMax = RateMax;
            tblRecLeakTestData.RateMin = RateMin;
            tblRecLeakTestData.TestPressure = TestPressure;
            tblRecLeakTestData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            tblRecLeakTestData.RepairTimesInStation = RepairTimesInStation;


            lstLeakTestDatas.Add(tblRecLeakTestData);
            qualityAdress = qualityAdress + 26;

        }

        /// <summary>
        /// 拧紧质量
        /// </summary>
        /// <param name="values"></param>
        /// <param name="OperatingId"></param>
        /// <param name="finishFlag"></param>
        /// <param name="qualityAdress"></param>
        /// <param name="isReStore"></param>
        private void ScrewDriver(byte[] values, byte OperatingId, out int finishFlag, ref int qualityAdress, bool isReStore = false)
        {
            // Same marker rule; the 24-byte record has channel +9, location +10, quality code +11,
            // then 16-bit torque min +12, max +14, actual +16 and angle min +18, max +20, actual
            // +22.
            finishFlag = 0;
            byte marker1 = values[qualityAdress - 2];
            byte marker2 = values[qualityAdress - 1];
            if (marker1 == 0x46 && marker2 == 0x45)
            {
                qualityAdress = qualityAdress - 2;
            }
            else
            {
                finishFlag = finishFlag + 1;
                qualityAdress = qualityAdress + 1;
                return;
            }

            byte JobNo = values[qualityAdress + 3];
            int TextIdentifier = GetIntFromByte(values, qualityAdress + 4);
            byte AfoId = values[qualityAdress + 6];
            byte RepairTimesInStation = values[qualityAdress + 7];
            byte RepairTimesInRepairCenter = values[qualityAdress + 8];
            byte Channel = values[qualityAdress + 9];
            byte Location = values[qualityAdress + 10];
            byte byteQualityCode = values[qualityAdress + 11];
            int torqueMin = GetIntFromByte(values, qualityAdress + 12);
            int torqueActual = GetIntFromByte(values, qualityAdress + 16);
            int torqueMax = GetIntFromByte(values, qualityAdress + 14);
            int angleMin = GetIntFromByte(values, qualityAdress + 18);
            int angleActual = GetIntFromByte(values, qualityAdress + 22);
            int angleMax = GetIntFromByte(values, qualityAdress + 20);

            tblRecScrewDriverResultData tblRecscrewDriverResultData = new tblRecScrewDriverResultData();
            tblRecscrewDriverResultData.AfoId = AfoId;
            tblRecscrewDriverResultData.Offset = qualityAdress;
            tblRecscrewDriverResultData.JobNo = JobNo;
            tblRecscrewDriverResultData.TextIdentifier = TextIdentifier;
            tblRecscrewDriverResultData.OperationType = OperatingId;
            tblRecscrewDriverResultData.Channel = Channel;
            tblRecscrewDriverResultData.Location = Location;
            tblRecscrewDriverResultData.QualityCode = byteQualityCode;
            // Torque is stored in tenths: a raw 125 becomes 12.5. Angles are stored as read.
            tblRecscrewDriverResultData.TorqueActual = torqueActual / 10f;
            tblRecscrewDriverResultData.TorqueMax = torqueMax / 10f;
            tblRecscrewDriverResultData.TorqueMin = torqueMin / 10f;
            tblRecscrewDriverResultData.AngleActual = angleActual;
            tblRecscrewDriverResultData.AngleMax = angleMax;
            tblRecscrewDriverResultData.AngleMin = angleMin;
            tblRecscrewDriverResultData.RepairTimesInStation = RepairTimesInStation;
            tblRecscrewDriverResultData.RepairTimesInRepairCenter = RepairTimesInRepairCenter;
            lstScrewDatas.Add(tblRecscrewDriverResultData);
            qualityAdress = qualityAdress + 24;

        }

        #endregion

        #region  写数据
        private string GetStrFromCharArray(char[] arrDate)
        {
            // Blank characters become '0', then the first 14 characters are grouped 4-2-2 2-2-2
            // into a date-time text: 12345678  1234 becomes 1234-56-78 00:12:34. Callers check
            // that at least 14 characters exist.
            try
            {
                string strDate = "";
                for (int i = 0; i < arrDate.Length; i++)
                {
                    if (arrDate[i].ToString().Trim() == "")
                    {
                        arrDate[i] = '0';
                    }
                }

                strDate = arrDate[0].ToString() + arrDate[1] + arrDate[2] + arrDate[3] + "-"
                + arrDate[4] + arrDate[5] + "-" + arrDate[6] + arrDate[7] + " " + arrDate[8] + arrDate[9] + ":"
                + arrDate[10] + arrDate[11] + ":" + arrDate[12] + arrDate[13];

                return strDate;
            }
            catch (Exception ex)
            {
                WriteInfoLog("get data str error:" + ex.Message + String.Format(" \r\nevent log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now), 1, true);
                return null;
            }

        }
        /// <summary>
        /// 从数组中获取指定长度的新数组
        /// </summary>
        /// <param name="sourceBytes">原始数组</param>
        /// <param name="startIndex">开始下标</param>
        /// <param name="len">长度</param>
        /// <returns>新数组</returns>
        private byte[] GetBytesByLength(byte[] sourceBytes, int startIndex, int len)
        {
            // Copies len bytes starting at startIndex; reading past the end of the source throws,
            // and the decoders' catch blocks turn that into error codes.
            byte[] newBytes = new byte[len];
            for (int i = 0; i < len; i++)
            {
                newBytes[i] = sourceBytes[startIndex + i];
            }

            return newBytes;
        }
        private string GetStringFromByte(byte[] values, int startAddr, int len)
        {
            // Decoded with the system default code page; NULs are kept and stripped by the
            // callers.
            byte[] bytes = GetBytesByLength(values, startAddr, len);
            return Encoding.Default.GetString(bytes);
        }
        private int GetIntFromByte(byte[] values, int startAddr)
        {
            // Reads two bytes as a big-endian signed 16-bit value by reversing them for
            // BitConverter on a little-endian machine: 0x01 0x2C gives 300 and 0xFF 0xFE gives -2.
            byte[] bytes = GetBytesByLength(values, startAddr, 2);
            var reversed = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                reversed[i] = bytes[bytes.Length - i - 1];

            }
            return BitConverter.ToInt16(reversed, 0);
        }

        private float GetFloatFromByte(byte[] values, int startAddr)
        {
            // Same byte reversal for a 4-byte IEEE single: 0x3F 0x80 0x00 0x00 gives 1.0.
            byte[] bytes = GetBytesByLength(values, startAddr, 4);
            var reversed = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {

                reversed[i] = bytes[bytes.Length - i - 1];
            }

            return BitConverter.ToSingle(reversed, 0);
        }
        /// <summary>
        /// Returns null instead of throwing for any text DateTime.Parse rejects, including null.
        /// Parsing follows the thread's current culture.
        /// </summary>
        private DateTime? IsDateTime(string str)
        {
            try
            {
                return DateTime.Parse(str);
            }
            catch (Exception)
            {
                return null;

            }

        }
        /// <summary>
        ///  采集数据保存txt文件
        /// </summary>
        /// <param name="datas"></param>
        private void SaveTxt(byte[] values, tblRecObjects objData, bool isSuccess = true)
        {
            // Writes the decoded array as a text dump, reports completion to the PLC, then checks
            // scanned DMCs against targets for objData and may print labels. It runs on a task
            // started by StoreData, and its finally clears readFinish.
            try
            {
                WriteInfoLog("Start Save TagData File", 1, true);
                StringBuilder s = new StringBuilder();
                for (int i = 0; i < values.Length; i++)
                {
                    s.Append(i + "   " + values[i] + "\r\n");
                }

                //获取SN
                string SortNr = string.Empty;
                // File name: bytes 50 to 59 of the first raw chunk, then the unloading time as
                // yyyy-MM-dd HHmmss; lstArr and recObjects are the fields set by the last
                // StoreData.
                byte[] barSn = GetBytesByLength(lstArr[0], 50, 10);
                SortNr = Encoding.Default.GetString(barSn).Trim().Replace("\0", "");
                var unloadTime = recObjects.UnLoadingTimestamp.Value;

                string path = string.Empty;
                string fileName = SortNr;
                var fileTitle = fileName + "-" + unloadTime.ToString("yyyy-MM-dd HHmmss");
                string folderName = string.Empty;

                string year = DateTime.Now.Year.ToString();
                string month = DateTime.Now.Month.ToString();
                string rootPath = AppDomain.CurrentDomain.BaseDirectory;

                romotePath = "Z:";

                // The server root is used when its host answers a ping, otherwise the local base
                // directory; a local dump is moved to the server by ReStoreData at the next start.
                if (Common.PingIpAddress(strRomoteIp))
                {
                    rootPath = strRomotePath;
                }
                else
                {
                    rootPath = strRootPath;
                }

                // Folder: HotTest or NotHotTest by isHotTestFlag, then MobySuccess\year\month when
                // errorByte is 0, MobySuccessWithError\year\month otherwise, or the flat MobyFail
                // folder when isSuccess is false.
                if (isHotTestFlag)
                {
                    if (isSuccess)
                    {
                        folderName = rootPath + strHotPath + (errorByte == 0 ? "\\MobySuccess\\" : "\\MobySuccessWithError\\") + year + "\\" + month;
                    }
                    else
                    {
                        folderName = rootPath + "\\HotTest\\MobyFail";
                    }
                }
                else
                {
                    if (isSuccess)
                    {
                        folderName = rootPath + strNotHotPath + (errorByte == 0 ? "\\MobySuccess\\" : "\\MobySuccessWithError\\") + year + "\\" + month;
                    }
                    else
                    {
                        folderName = rootPath + "\\NotHotTest\\MobyFail";
                    }
                }

                path = folderName + "\\" + fileTitle + ".txt";

                byte[] vs = Encoding.ASCII.GetBytes(s.ToString());

                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }
                // FileMode.Create replaces a file of the same name.
                using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                {

                    fileStream.Write(vs, 0, vs.Length);
                }

                // vs is empty only when values is; otherwise the PLC handshake below runs.
                if (vs.Length == 0)
                {
                    WriteInfoLog(" Save TagData File Failed [data is empty!check it is connected PLC]", 1, false);
                }
                else
                {
                    isHotTestFlag = false;
                    // Bit 4.3 tells the PLC the dump is saved, and the hot-test latch is cleared
                    // for the next pallet.
                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 3, true);
                    WriteInfoLog(" MES send  i.e 4.3!", 1, true);
                    // On a successful save the code goes to byte 5 as it is; on the fail path it
                    // becomes 30 plus its last digit, so 37 stays 37 and 22 becomes 32. Nothing is
                    // written when errorByte is 0.
                    if (errorByte > 0)
                    {
                        if (isSuccess)
                        {
                            plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, errorByte);
                        }
                        else
                        {
                            //未采全的数值为： 30+errorByte%10
                            byte numErrorByte = (byte)(errorByte % 10 + 30);
                            plc?.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, numErrorByte);

                        }

                    }
                    WriteInfoLog(" Save TagData File Complete", 1, true);





                    //写数据库数据标准配置匹配成果标记
                    {
                        // DMC check: bit 4.5 true with 4.6 false means all OK, the reverse means
                        // NOK, and the result is stored through UpdateCheckDmcData. Each NOK case
                        // returns at once.
                        if (objData is not null)
                        {
                            var recipeDmcResult = Iservice.DmcDataChecks(objData.ObjectID);
                            // No targets or no scans at all counts as NOK.
                            if (recipeDmcResult.Item1.Count == 0 || recipeDmcResult.Item2.Count == 0)
                            {
                                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 5, false);
                                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 6, true);
                                objData.AllDMC = "NOK";
                                objData.Remark = "Parts data is Empty";
                                Iservice.UpdateCheckDmcData(objData);
                                return;
                            }
                            // First pass: each target, except those of the pallet pick-up AFO and
                            // fully blank ones, needs at least one scan with the same AFO and job
                            // number.
                            foreach (var targetDmc in recipeDmcResult.Item1)
                            {
                                if (targetDmc.AfoId == (int)EmAfoId.PickUpPallet)//拉取工装板工位不核对DMC数值
                                {
                                    continue;
                                }
                                if (targetDmc.Alt1Value.Trim() == "" && targetDmc.Alt2Value.Trim() == "" && targetDmc.StdValue.Trim() == "")
                                {
                                    continue;
                                }
                                var checkDmcDatas = recipeDmcResult.Item2.Where(w => w.AfoId == targetDmc.AfoId && w.JobNo == targetDmc.JobNo).ToList();
                                if (checkDmcDatas == null || checkDmcDatas.Count == 0)
                                {
                                    var afo = afos.FirstOrDefault(w => w.AFOID == targetDmc.AfoId);
                                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 5, false);
                                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 6, true);
                                    objData.AllDMC = "NOK";
                                    objData.Remark = $" can not find DMCData from AFO [{afo.AFOStation}] and JobNo[{targetDmc.JobNo}]";
                                    Iservice.UpdateCheckDmcData(objData);
                                    return;
                                }

                            }
                            // Second pass: each scan needs a target with the same AFO and job
                            // number and must contain one of its values with '*' removed, as in
                            // ReStoreData.
                            foreach (var dmc in recipeDmcResult.Item2)
                            {
                                var targetDmc = recipeDmcResult.Item1.FirstOrDefault(w => w.AfoId == dmc.AfoId && w.JobNo == dmc.JobNo);
                                var afo = afos.FirstOrDefault(w => w.AFOID == dmc.AfoId);
                                string errMsg = "";
                                if (targetDmc == null)
                                {
                                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 5, false);
                                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 6, true);
                                    objData.AllDMC = "NOK";
                                    errMsg = $"[{dmc.DMCResult}] can not find targetDMC from AFO [{afo.AFOStation}] and JobNo[{dmc.JobNo}]";
                                    objData.Remark = errMsg;
                                    Iservice.UpdateCheckDmcData(objData);
                                    return;
                                }
                                var dmcValue = dmc.DMCResult;
                                if (targetDmc.StdValue.Trim() != "" && dmcValue.Contains(targetDmc.StdValue.Replace("*", "")))
                                {
                                    continue;
                                }
                                if (targetDmc.Alt1Value.Trim() != "" && dmcValue.Contains(targetDmc.Alt1Value.Replace("*", "")))
                                {
                                    continue;
                                }
                                if (targetDmc.Alt2Value.Trim() != "" && dmcValue.Contains(targetDmc.Alt2Value.Replace("*", "")))
                                {
                                    continue;
                                }
                                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 5, false);
                                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 6, true);
                                WriteInfoLog(" write AllDmcCheck Nok To PLC", 1, true);
                                objData.AllDMC = "NOK";
                                errMsg = $"[{dmc.DMCResult}] can not match all tadgetDMC  on AFO [{afo.AFOStation}] and JobNo[{dmc.JobNo}]";
                                objData.Remark = errMsg;
                                var errReturn = Iservice.UpdateCheckDmcData(objData);
                                if (errReturn.Item1)
                                {
                                    WriteInfoLog(" Update AllDMCCheck success", 1, true);
                                }
                                else
                                {
                                    WriteInfoLog(" Update AllDMCCheck false:" + errReturn.Item2, 1, false);
                                }
                                return;
                            }
                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 5, true);
                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 4, 6, false);
                            WriteInfoLog(" write AllDmcCheck ok To PLC", 1, true);
                            objData.AllDMC = "OK";
                            var errReturnFlag = Iservice.UpdateCheckDmcData(objData);
                            if (!errReturnFlag.Item1)
                            {
                                WriteInfoLog(" write AllDmcCheck  fail" + errReturnFlag.Item2, 1, false);
                            }
                            else
                            {
                                WriteInfoLog(" write AllDmcCheck ok To database", 1, true);
                            }
                            // Labels print only after an OK DMC check. Bit 8.0 marks the attempt,
                            // 8.1 success and 8.2 failure.
                            if (isAutoPrint)
                            {
                                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 0, true);
                                var printData = Iservice.GetPrintDataByEngineNumber(objData);
                                if (printData.Item1)
                                {
                                    // SortNrGroup 2 sends three labels, including the offset data
                                    // label; any other group sends two.
                                    if (printData.Item2.SortNrGroup == 2)//判断车型
                                    {
                                        string strOffsetDataLable = CommonServices.GetOffsetDataLable(printData.Item3, printData.Item4);
                                        string strTimingCoverLable = CommonServices.GetTimingCoverLableType2(printData.Item3, printData.Item4);
                                        string strEngineModuleLabel = CommonServices.GetEngineModuleLabel(printData.Item3);
                                        var printFlag = CommonServices.CallPrintServer(strEngineModuleLabel, strTimingCoverLable, strOffsetDataLable);
                                        if (printFlag)
                                        {
                                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 1, true);
                                            WriteInfoLog("1.5L Label Auto Print Success", 1, true);
                                        }
                                        else
                                        {
                                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                                            WriteInfoLog("1.5L Label Auto Print Fail", 1, false);
                                        }
                                    }
                                    else
                                    {
                                        string strTimingCoverLable = CommonServices.GetTimingCoverLable(printData.Item3);
                                        string strEngineModuleLabel = CommonServices.GetEngineModuleLabel(printData.Item3);
                                        var printFlag = CommonServices.CallPrintServer(strEngineModuleLabel, strTimingCoverLable);
                                        if (printFlag)
                                        {
                                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 1, true);
                                            WriteInfoLog("1.0L Label Auto Print Success", 1, true);
                                        }
                                        else
                                        {
                                            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                                            WriteInfoLog("1.0L Label Auto Print Fail", 1, false);
                                        }
                                    }

                                }
                                else
                                {
                                    plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                                    WriteInfoLog("Label Auto print fail,database data null.", 1, false);
                                }
                            }

                        }
                        else
                        {
                            WriteInfoLog("Update AllDMCCheck false,ObjectData is null", 1, false);

                        }

                    }


                }

            }
            catch (Exception ex)
            {
                WriteInfoLog(" Save TagData File Fail!" + ex.Message, 1, false);
            }
            finally
            {
                // Clearing readFinish allows the next collect request, also after the early
                // returns of a NOK DMC check. The pallet-release signal clears it as well.
                readFinish = false;
            }

        }

        private void SaveLocalTxt(byte[] values, tblRecObjects objData, bool isSuccess = true)
        {
            // Writes the same dump as SaveTxt with the same folder rules, but always under the
            // local root and with no PLC handshake, DMC check or printing; only its catch clears
            // readFinish.
            try
            {
                WriteInfoLog("Start Save TagData localFile", 1, true);
                StringBuilder s = new StringBuilder();
                for (int i = 0; i < values.Length; i++)
                {
                    s.Append(i + "   " + values[i] + "\r\n");
                }

                //获取SN
                string SortNr = string.Empty;
                byte[] barSn = GetBytesByLength(lstArr[0], 50, 10);
                SortNr = Encoding.Default.GetString(barSn).Trim().Replace("\0", "");
                var unloadTime = recObjects.UnLoadingTimestamp.Value;

                string path = string.Empty;
                string fileName = SortNr;
                var fileTitle = fileName + "-" + unloadTime.ToString("yyyy-MM-dd HHmmss");
                string folderName = string.Empty;

                string year = DateTime.Now.Year.ToString();
                string month = DateTime.Now.Month.ToString();
                string rootPath = "";
                romotePath = "Z:";
                rootPath = strRootPath;
                if (isHotTestFlag)
                {
                    if (isSuccess)
                    {
                        folderName = rootPath + strHotPath + (errorByte == 0 ? "\\MobySuccess\\" : "\\MobySuccessWithError\\") + year + "\\" + month;
                    }
                    else
                    {
                        folderName = strRootPath + "\\HotTest\\MobyFail";
                    }
                }
                else
                {
                    if (isSuccess)
                    {
                        folderName = rootPath + strNotHotPath + (errorByte == 0 ? "\\MobySuccess\\" : "\\MobySuccessWithError\\") + year + "\\" + month;
                    }
                    else
                    {
                        folderName = strRootPath + "\\NotHotTest\\MobyFail";
                    }
                }
                path = folderName + "\\" + fileTitle + ".txt";

                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }
                byte[] vs = Encoding.ASCII.GetBytes(s.ToString());

                using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {

                    fileStream.Write(vs, 0, vs.Length);
                }

            }
            catch (Exception ex)
            {
                readFinish = false;
                WriteInfoLog(" Save TagData File Fail!" + ex.Message, 1, false);
            }
        }




        #endregion
        #region  日志记录

        /// <summary>
        ///  记录错误日志
        /// </summary>
        /// <param name="context"></param>
        /// <param name="type"></param>
        /// <param name="isSuccess"></param>
        private void WriteErrorLog(string context, int type, bool isSuccess)
        {
            // Writes to the error log with a timestamp and shows the entry as an alarm through
            // BindSingleSource type 2.
            RALDATIA_SmartM.Core.Loggers.LogHelper.WriteErrorLog(this.GetType(), context + String.Format(" \r\n Event log error  time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now));
            BindSingleSource(2, context, isSuccess);

        }
        /// <summary>
        /// 记录操作日志文本
        /// </summary>
        /// <param name="context">消息</param>
        /// <param name="type">消息类型</param>
        /// <param name="isSuccess">是否成功</param>
        private void WriteInfoLog(string context, int type, bool isSuccess)
        {
            // Writes to the info log with a timestamp and shows the entry in the operating list
            // through BindSingleSource type 1, with isSuccess as given.
            RALDATIA_SmartM.Core.Loggers.LogHelper.WriteInfoLog(this.GetType(), context + String.Format(" \r\n Event info log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now));
            BindSingleSource(1, context, isSuccess);

        }
        /// <summary>
        ///  界面展示日志
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="context">消息</param>
        /// <param name="isSuccess">是否成功</param>
        private void BindSingleSource(int type, string context, bool isSuccess)
        {
            // Callable from the background tasks because the list change is queued through the
            // Dispatcher at background priority.
            if (type == 1)
            {
                Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    var log = new OperatingLog() { Context = context, IsSuccess = isSuccess, Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                    // Both branches use the same collection. Above 100 entries the one at index 1
                    // is removed before adding, so the count stops at 101 and the first entry
                    // stays.
                    if (_OperatingLogs.Count > 100)
                    {
                        _OperatingLogs.RemoveAt(1);
                    }
                    _OperatingLogs.Add(log);
                    ListViewOperatingLog.ItemsSource = _OperatingLogs;
                    ScrollViewerOperatingLog?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ScrollViewerOperatingLog.ScrollToEnd();
                    }));
                }));
            }
            else if (type == 2)
            {
                Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // Alarm entries always show as not successful.
                    var log = new OperatingLog() { Context = context, IsSuccess = false, Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                    if (_OperatingLogs.Count > 100)
                    {
                        _OperatingLogs.RemoveAt(1);
                    }
                    _OperatingLogs.Add(log);
                    ListViewAlarmLog.ItemsSource = _OperatingLogs;
                    ScrollViewerAlarmLog?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ScrollViewerAlarmLog.ScrollToEnd();
                    }));
                }));
            }

        }
        #endregion

        #region PLC和DB连接监控

        /// <summary>
        ///  向plc写周号
        /// </summary>
        private void WriteWeekNumberToPlc(object sender, EventArgs e)
        {
            // A week of 0 or below is not written; GetWeekNumber replaces 0 with the previous
            // year's last week, so a value is normally written on every tick.
            var week = GetWeekNumber(DateTime.Now);
            if (week > 0)
            {
                plc?.WriteInt(CalrilioTagStationPlc.TagAddr.orderComlete, 6, week);
            }

        }
        /// <summary>
        ///  获取周号
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private int GetWeekNumber(DateTime date)
        {
            // barCodeYear is reset to the current year on every call and moved back one year only
            // with the fallback; the fallback year comes from DateTime.Now, not from date.
            barCodeYear = DateTime.Now.Year;
            int WeekOfYear = GetWeekOfYear(date);
            if (WeekOfYear == 0)
            {
                WeekOfYear = GetLastWeekOfYear(DateTime.Now.Year - 1);
                barCodeYear = DateTime.Now.Year - 1;
            }
            return WeekOfYear;
        }
        /// <summary>
        ///  获取周号（可能为 0 ）
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private int GetWeekOfYear(DateTime date)
        {
            // Reads the week rule of a zh-CN CultureInfo of its own; the thread's culture, and so
            // DateTime.Parse and ToString on it, stay as they are.
            int year = date.Year;
            // If 1 January and 5 January fall in the same week under the culture's rule, week
            // numbers are used as they are; otherwise 1 is subtracted. With 1 January in week 1
            // and 5 January in week 2, 1 January gives 0 and 5 January gives 1.
            DateTime firstOfYear = new DateTime(year, 1, 1);

            CultureInfo culture = new CultureInfo("zh-CN");
            Calendar cal = culture.Calendar;
            CalendarWeekRule rule = culture.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;


            int firstWeek = cal.GetWeekOfYear(firstOfYear, rule, firstDayOfWeek);
            DateTime fifthDay = firstOfYear.AddDays(4);
            int fifthDayWeek = cal.GetWeekOfYear(fifthDay, rule, firstDayOfWeek);
            bool isFirstWeekOfYear = (firstWeek == fifthDayWeek);
            int weekOfYear = cal.GetWeekOfYear(date, rule, firstDayOfWeek);
            return (isFirstWeekOfYear ? weekOfYear : weekOfYear - 1);
        }
        /// <summary>
        /// 获取第几周
        /// </summary> 
        /// <param name="year"></param> 
        /// <returns></returns> 
        private int GetLastWeekOfYear(int year)
        {
            // Week number of 31 December under the same zh-CN rule, without the first-week
            // adjustment that GetWeekOfYear makes.
            DateTime dt = new DateTime(year, 12, 31);
            CultureInfo culture = new CultureInfo("zh-CN");
            Calendar cal = culture.Calendar;
            CalendarWeekRule rule = culture.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            int weekOfYear = cal.GetWeekOfYear(dt, rule, firstDayOfWeek);
            return weekOfYear;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Same checks as the EventArgs overload, but ends the process with
                // Environment.Exit(0), which also ends the polling and save tasks.
                if (isWorkenable)//是否处于运行状态
                {
                    WriteInfoLog("Now is in work mode,Can not exit!", 2, false);
                    return;
                }
                if (!readFinish)
                {
                    WndQuestion hint = new WndQuestion("Do you want to Exit？");
                    hint.ShowDialog();
                    if (!hint.isAllow)
                    {
                        return;
                    }
                    System.Environment.Exit(0);
                }

            }
            catch (Exception)
            {
                WriteErrorLog("Program exiting in error! ", 2, false);
            }
        }

        #endregion

        #region  产品标签打印以及控制

        /// <summary>
        ///  获取EngineModuleLabel数据
        /// </summary>
        /// <param name="tblRecObject"></param>
        private void GetEngineModuleLabel(tblRecObjects tblRecObject)
        {
            //排气量标号                                 
            string DisplacementNumebr = tblRecObject.EndEngineNumber.Substring(0, 3);//P15
            // Label text: '*005', the first three characters of EndEngineNumber and a space, then
            // the rest of the number, 'II', year, week, weekday, a check character and a closing
            // '*'. Replace removes every occurrence of those three characters, not only the
            // leading ones.
            var prefix = "*005" + DisplacementNumebr + " ";
            //发动机序列号
            var LastEngineNumber = tblRecObject.EndEngineNumber.Replace(DisplacementNumebr, "");
            //周号
            string week = GetWeekNumber(tblRecObject.UnLoadingTimestamp.Value).ToString().PadLeft(2);

            //年份
            var year = (barCodeYear % 100).ToString();//19
            //星期
            int dth = (int)tblRecObject.UnLoadingTimestamp.Value.DayOfWeek;//星期几
            // DayOfWeek gives Sunday as 0, which is mapped to 7, so weekdays run 1 to 7 from
            // Monday.
            var dthN = (dth == 0 ? 7 : dth).ToString();//星期几  1-7
            // The week was padded with PadLeft(2), which uses a space, so week 5 appears as ' 5';
            // a year whose last two digits are below 10 gives one digit.
            string tempStr = LastEngineNumber + "II" + year + week + dthN;

            // The check character covers only tempStr; the prefix and closing star are added
            // afterwards.
            var verificationCode = ValidateRules(tempStr);

            string EngLAble = prefix + tempStr + verificationCode + "*";
        }

        /// <summary>
        ///  计算校验位
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ValidateRules(string str)
        {
            //字符串验证和
            int f = 0;
            // Sums character values (digits 0 to 9, A to Z 10 to 35, the symbols - . space $ / + %
            // 36 to 42) and maps the sum modulo 43 back to a character, the Code 39 check scheme:
            // 'A1 ' gives 10 + 1 + 38 = 49, 49 mod 43 = 6, check character '6'. A lowercase letter
            // throws.
            for (int i = 0; i < str.Length; i++)
            {
                char chr = str[i];
                int num = 0;
                if (!char.IsNumber(chr))
                {
                    num = MatchingStringEncoding(chr);
                }
                else num = int.Parse(chr.ToString());
                f += num;
            }
            int f2 = f % 43;
            //求余数，计算校验位
            string OutStr = MatchingStringDecoding(f2).ToString();
            return OutStr;
        }

        /// <summary>
        ///  译码
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private int MatchingStringEncoding(char _value)
        {
            // Maps a digit, an uppercase letter or one of seven symbols to 0 to 42; the initial 38
            // is always replaced, or the method throws.
            int _result = 38;
            if (_value >= 48 && _value < 58)
                _result = _value - 48;
            else if (_value >= 65 && _value < 91)
                _result = _value - 55;
            else
            {
                switch (_value)
                {
                    case '-':
                        _result = 36;
                        break;
                    case '.':
                        _result = 37;
                        break;
                    case ' ':
                        _result = 38;
                        break;
                    case '$':
                        _result = 39;
                        break;
                    case '/':
                        _result = 40;
                        break;
                    case '+':
                        _result = 41;
                        break;
                    case '%':
                        _result = 42;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("MatchingStringEncoding: Value " + _value.ToString() + " is not in the legal range!");
                }
            }
            return _result;
        }

        /// <summary>
        ///  编码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private char MatchingStringDecoding(int value)
        {
            // Inverse of MatchingStringEncoding for 0 to 42; the remainder ValidateRules passes in
            // always lies in that range.
            char c = 'A';
            if (value >= 0 && value <= 9)
            {
                c = (char)(value + 48);
            }
            else if (value >= 10 && value <= 35)
            {
                c = (char)(value + 55);
            }
            else
            {
                switch (value)
                {
                    case 36:
                        c = '-';
                        break;
                    case 37:
                        c = '.';
                        break;
                    case 38:
                        c = ' ';
                        break;
                    case 39:
                        c = '$';
                        break;
                    case 40:
                        c = '/';
                        break;
                    case 41:
                        c = '+';
                        break;
                    case 42:
                        c = '%';
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("MatchingStringDecoding: Value " + value.ToString() + " is not in the legal range!");
                }
            }
            return c;
        }

        /// <summary>
        ///  获取OffsetDataLable数据
        /// </summary>
        /// <param name="recUnitData"></param>
        private void GetOffsetDataLable(tblRecUnitData recUnitData)
        {

        }

        /// <summary>
        ///  获取TimingCoverLable数据
        /// </summary>
        private void GetTimingCoverLable()
        {


        }
        /// <summary>
        ///  标签手动打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

            // Manual printing is refused in work mode and needs PLC bit 0.7, which is read
            // directly here rather than by the poll.
            if (isWorkenable)//是否处于运行状态
            {
                WriteInfoLog("Now is in work mode,Can not Manual Print!", 2, false);
                return;
            }

            bool isAllowPrint = false;
            plc?.ReadBit(CalrilioTagStationPlc.TagAddr.orderComlete, 0, 7, ref isAllowPrint);
            if (isAllowPrint)
            {
                WndLabelPrinter wndLabelPrinter = new WndLabelPrinter();
                wndLabelPrinter.ShowDialog();
            }
            else
            {
                MessageBox.Show("PLC not allow manual print");
            }
        }
        /// <summary>
        ///  自动打印允许选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckAutoPrint_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The checkbox never toggles by itself: e.Handled stops the click, and the state flips
            // only after confirmation, together with isAutoPrint and PLC bit 8.3. isAutoPrint is
            // first resynced from the checkbox so the flip starts from what is shown.
            Application.Current.Dispatcher.Invoke(() =>
            {
                isAutoPrint = ckAutoPrint.IsChecked.Value;
            });
            WndQuestion hint = new WndQuestion("Do you want to Start auto print？");
            hint.ShowDialog();
            if (hint.isAllow)
            {
                ckAutoPrint.IsChecked = !isAutoPrint;
                isAutoPrint = !isAutoPrint;
                SendAutoPrintStatusToPlc();
            }
            e.Handled = true;
        }
        /// <summary>
        ///  写入自动打印允许标志给PLC
        /// </summary>
        private void SendAutoPrintStatusToPlc()
        {
            // Skipped while the PLC is marked disconnected; the polling task also sends the state
            // once when it starts.
            if (plc?.res == -1)
            {
                return;
            }

            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 3, isAutoPrint);
        }

        #endregion
        #region  删除wip数据
        private void RemoveFromWip()
        {
            // Deletes every WIP row whose trimmed engine number contains the current engineNumber
            // as a substring, so ABC12 also matches XABC123.
            var allDatas = services.GetWipDatas();

            var removeDatas = allDatas.Where(w => w.EngineNumber.Trim().Contains(engineNumber)).ToList();
            services.DeleteWipData(removeDatas);
        }
        #endregion
        #endregion





    }
}
