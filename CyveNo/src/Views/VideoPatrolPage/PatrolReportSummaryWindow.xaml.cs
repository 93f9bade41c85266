/*
 * Lists patrol report summaries through a PatrolReportSummaryVM bound as the window's data
 * context, and opens a detail report for the record a row button belongs to. The row handler
 * builds a PatrolModeData from the record's times and square count. It turns the record's entries
 * in PatrolMgr.PatrolItemDictionary into numbered PatrolDeviceItem rows and creates the
 * PatrolReportWindow. It then publishes the rows through EventMgr before showing that window
 * modally. The window can be dragged by its grid while the left button is held.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Device;
using static CyveNo.Device.PatrolMgr;
using CyveNo.Styles.Controls;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.VideoPatrolPage
{
    /// <summary>
    /// PatrolReportSummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolReportSummaryWindow : Window
    {
        /// <summary>
        /// 绑定ViewModels
        /// </summary>
        public PatrolReportSummaryVM VM
        {
            // Because of the as cast, this returns null when the data context is not a
            // PatrolReportSummaryVM.
            get { return this.DataContext as PatrolReportSummaryVM; }
            set { this.DataContext = value; }
        }

        public PatrolReportSummaryWindow()
        {
            InitializeComponent();
            //实例化VM
            this.VM = new PatrolReportSummaryVM(this);
        }

        /// <summary>
        /// 查看巡查记录
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's PatrolItem. The direct cast throws if
            // it is any other type, and the member access throws if the sender is not a Button.
            var pItem = (PatrolItem)(sender as Button).DataContext;

            PatrolModeData modeData = new PatrolModeData();
            // StartTime must be a parseable date string or DateTime.Parse throws. EndTime is
            // parsed only when it is present, so a record without one leaves endTime unset.
            modeData.startTime = DateTime.Parse(pItem.StartTime);
            if (!string.IsNullOrWhiteSpace(pItem.EndTime))
                modeData.endTime = DateTime.Parse(pItem.EndTime);
            modeData.m_SquaredNum = pItem.SquareCount;

            // The indexer throws KeyNotFoundException when no detail list is stored under this
            // record's Id.
            ObservableCollection<PatrolDetailItem> patrolItemList = PatrolMgr.PatrolItemDictionary[pItem.Id];

            var patrolReportList = new ObservableCollection<PatrolDeviceItem> { };
            int index = 1;
            foreach (var item in patrolItemList)
            {
                var model = new PatrolDeviceItem();
                // Numbering starts at 1 and follows the stored list's order, so three entries get
                // 1, 2 and 3.
                model.Number = index++;
                model.DeviceCode = item.DeviceCode;
                model.DeviceName = item.DeviceName;
                model.GroupId = item.GroupId;
                model.GroupName = item.GroupName;
                model.PatrolTimes = item.PatrolTimes;

                patrolReportList.Add(model);
            }

            PatrolReportWindow patrolReportWindow = new PatrolReportWindow(modeData, pItem.PatrolTimes);

            // The rows are published after the report window is constructed and before ShowDialog
            // blocks, so the window already exists when the event fires.
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, patrolReportList);

            patrolReportWindow.ShowDialog();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is down, which this check ensures.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
