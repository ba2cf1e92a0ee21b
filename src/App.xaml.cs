/*
 * Sets up and starts the WPF application. The constructor hooks two unhandled-exception handlers
 * and copies nine named entries from the executable's configuration file into static fields of
 * Common. OnStartup lets only one process run by holding a named mutex. UI-thread exceptions are
 * logged and marked handled so the app keeps running, while AppDomain-level exceptions are only
 * logged; both handlers raise a shared error counter.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.Core.Loggers;

namespace OffLineStation
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        Lierda.WPFHelper.LierdaCracker cracker = new Lierda.WPFHelper.LierdaCracker();

        /// <summary>
        /// Static so the mutex stays referenced for the whole process lifetime; its creation
        /// decides whether this instance is the first.
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// Raised by both exception handlers and never reset.
        /// </summary>
        private int _errorCount = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            InitializeComponent();
            // Captures the current dispatcher for later marshalling to the UI thread, so it has to
            // run here on the UI thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
            // With false, a TextBox is not forced to redraw from its Text property whenever a
            // binding changes that value.
            System.Windows.FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
            Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
 
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // The indexer returns null for a missing name, so any absent entry makes the
            // .ConnectionString access throw here and stops startup. Printer, PLC, SAP and server
            // settings are stored as connection strings too.
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Common.SqlBaseConnStr = cfa.ConnectionStrings.ConnectionStrings["BaseDb"].ConnectionString.ToString();
            Common.SqlOrderConnStr = cfa.ConnectionStrings.ConnectionStrings["OrderDb"].ConnectionString.ToString();
            Common.SqlAndonConnStr = cfa.ConnectionStrings.ConnectionStrings["Andon"].ConnectionString.ToString();
            Common.SqlQdataConnStr= cfa.ConnectionStrings.ConnectionStrings["Qdata"].ConnectionString.ToString();
            Common.PrintIP = cfa.ConnectionStrings.ConnectionStrings["PrintIP"].ConnectionString.ToString();
            Common.PlcIP = cfa.ConnectionStrings.ConnectionStrings["PlcIP"].ConnectionString.ToString();
            Common.SapUser = cfa.ConnectionStrings.ConnectionStrings["SapUser"].ConnectionString.ToString();
            Common.SapPwd = cfa.ConnectionStrings.ConnectionStrings["SapPwd"].ConnectionString.ToString();
            Common.ServerPath= cfa.ConnectionStrings.ConnectionStrings["ServerIP"].ConnectionString.ToString();
        }

        /// <summary>
        /// 写入系统异常日志
        /// </summary>
        /// <param name="context"></param>
        void WriteErrorLog(string context)
        {
            // Logged at info level like WriteInfoLog; the two methods differ only in the label
            // before the yyyy/MM/dd HH:mm:ss timestamp.
            LogHelper.WriteInfoLog(this.GetType(), context + string.Format(" \r\n event error log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now));
        }

        /// <summary>
        /// 写入系统信息日志
        /// </summary>
        /// <param name="context"></param>
        void WriteInfoLog(string context)
        {
            LogHelper.WriteInfoLog(this.GetType(), context + string.Format(" \r\n event into log time：[{0:yyyy/MM/dd HH:mm:ss}]", DateTime.Now));
        }

        /// <summary>
        /// 软件启动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            bool isOnly;
            // With initiallyOwned true, isOnly comes back true only when this call created the
            // mutex named "OffLineStation". A second launch gets false, shows a message and exits
            // with code 0.
            mutex = new Mutex(true, "OffLineStation", out isOnly);
            if (isOnly)
            {
                // Switches the whole process to software rendering before the base startup runs.
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                base.OnStartup(e);
            }
            else
            {
                System.Windows.MessageBox.Show("App has start,can not start again！");
                Environment.Exit(0);
            }
			cracker.Cracker(30);
        }

        /// <summary>
        /// 捕获全局异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The inner exception is logged when there is one, otherwise the exception itself.
            Exception exception = e.Exception.InnerException ?? e.Exception;
            LogHelper.WriteErrorLog(this.GetType(), exception.StackTrace + "\r\n" + exception.Message);
            _errorCount++;
            // Marking the exception handled stops WPF from shutting the application down, so the
            // dispatcher keeps processing.
            e.Handled = true;
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Both branches log ExceptionObject.ToString(), which for an Exception includes its
            // type, message and stack trace, and then raise the counter.
            if (_errorCount < 1)
            {
                LogHelper.WriteErrorLog(this.GetType(), e.ExceptionObject.ToString());
                _errorCount++;
            }
            else
            {
                LogHelper.WriteErrorLog(this.GetType(), e.ExceptionObject.ToString());
                _errorCount++;
            }

        }
    }
}
