/*
 * Window for searching engine records and reprinting their labels by hand. On load it takes the
 * PLC singleton and a new service instance and preselects the last seven days. Search passes the
 * engine number text and both date picker texts to the service and shows the records in the grid.
 * Print loads label data for the selected record, builds two or three labels by sort number group,
 * and sends them as one print job. It reports the outcome through PLC bits and a message box.
 */
using OffLineStation.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;
using RALDATIA_SmartM.Services.Mes;

namespace OffLineStation.Views
{
    /// <summary>
    /// WndLabelPrinter.xaml 的交互逻辑
    /// </summary>
    public partial class WndLabelPrinter : Window
    {
        ObservableCollection<tblRepairCentre> repairrecords = new ObservableCollection<tblRepairCentre>();
        ObservableCollection<tblSortNr> sortnrs = new ObservableCollection<tblSortNr>();
        SiemensPLC plc;
        IOffLineStationServices Iservice;
        public WndLabelPrinter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// plc and Iservice are set here, not in the constructor, so search and print depend on the
        /// Loaded event having run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            plc = SiemensPLC.Instance;
            Iservice = new OffLineStationServices();
            dtStart.SelectedDate = DateTime.Now.AddDays(-7);
            dtEnd.SelectedDate = DateTime.Now;
        }

        private void BtnExit_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An empty engine number is passed on as it is; only missing dates stop the search.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            var engineNo = txtEngineNo.Text;
            var startTime = dtStart.Text;
            var endTime = dtEnd.Text;
            if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
            {
                MessageBox.Show("Please select StartDate and EndDate");
                return;
            }

            List<tblRecObjects> recObjectses = Iservice.GetTblRecObjects(engineNo, startTime, endTime);
            DgOrder.ItemsSource = recObjectses;
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (DgOrder.SelectedItem == null)
            {
                MessageBox.Show("Please select item for Print");
                return;
            }

            // Sets bit 8.0 (print started), then bit 8.1 on success or bit 8.2 on failure, the
            // same bits as the automatic print.
            plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 0, true);
            var recObject = DgOrder.SelectedItem as tblRecObjects;
            // When isOk is false nothing is printed and failure bit 8.2 is set.
            var (isOk, sortNr, tblRecObject, recUnitData) = Iservice.GetPrintDataByEngineNumber(recObject);
            if (isOk)
            {
                // Group 2 sends the module, timing cover and offset labels in that order; other
                // groups send the module and timing cover labels, all in one print job.
                if (sortNr.SortNrGroup == 2)
                {
                    // An exception while building labels leaves bit 8.0 set with neither 8.1 nor
                    // 8.2 written.
                    string offsetDataLable = CommonServices.GetOffsetDataLable(tblRecObject, recUnitData);
                    string timingCoverLable = CommonServices.GetTimingCoverLableType2(tblRecObject, recUnitData);
                    var engineModuleLabel = CommonServices.GetEngineModuleLabel(tblRecObject);
                    // A label that came back null because its template file is missing is dropped
                    // by the concatenation, and the print can still report success.
                    bool flag = CommonServices.CallPrintServer(engineModuleLabel, timingCoverLable, offsetDataLable);
                    if (flag)
                    {
                        plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 1, true);
                        MessageBox.Show("Print success");
                    }
                    else
                    {
                        plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                        MessageBox.Show("Print fail");
                    }
                }
                else
                {
                    string timingCoverLable = CommonServices.GetTimingCoverLable(tblRecObject);
                    var engineModuleLabel = CommonServices.GetEngineModuleLabel(tblRecObject);
                    bool flag = CommonServices.CallPrintServer(engineModuleLabel, timingCoverLable);
                    if (flag)
                    {
                        plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 1, true);
                        MessageBox.Show("Print success");
                    }
                    else
                    {
                        plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                        MessageBox.Show("Print fail");
                    }
                }
            }
            else
            {
                plc?.WriteBit(CalrilioTagStationPlc.TagAddr.orderComlete, 8, 2, true);
                MessageBox.Show("Print fail");
            }


        }
        private void DgOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
