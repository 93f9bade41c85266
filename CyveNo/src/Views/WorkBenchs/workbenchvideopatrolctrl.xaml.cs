/*
 * A WPF workbench panel that lists the user's patrol groups and their most recent patrol records.
 * Its buttons open modal windows to start a patrol, add a group, manage a group's devices and view
 * reports. Group data arrives through an event listener registered in the constructor. The handler
 * rebuilds myGroupModelItemList and queues the list binding and layout changes through
 * AsyncExecuteAppUIInvoke. Patrol records are read from PatrolMgr.PatrolLists when the control
 * loads. The start-patrol button only opens its window once a group notification has filled the
 * group list, and most buttons first log an action code chosen by the role prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Views.VideoPatrolPage;
using CyveNo.Event;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchVideoPatrolCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchVideoPatrolCtrl : UserControl
    {
        #region 分组model

        /// <summary>
        /// Rebuilt on every group notification and bound as lstMenu's ItemsSource;
        /// btnStartVideoPatrol_Click also checks its count to decide whether any group exists.
        /// </summary>
        List<MyGroupModelItem> myGroupModelItemList = new List<MyGroupModelItem>();

        #endregion

        #region 我的轮巡model

        /// <summary>
        /// Holds at most five report entries, built in UserControl_Loaded; its count is compared
        /// with PatrolMgr.PatrolLists to decide whether to rebuild.
        /// </summary>
        List<VideoPatrolModelItem> videoPatrolModelItemList = new List<VideoPatrolModelItem>();

        #endregion

        #region 构造函数  UserControl_Loaded

        /// <summary>
        /// constructor
        /// </summary>
        public WorkBenchVideoPatrolCtrl()
        {
            this.InitializeComponent();

            // Group data reaches this control through this event, and the handler below is the
            // only place in this file that fills myGroupModelItemList.
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, new EventCallBack(CallBackLoadMyGroupData));
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadMyGroupData(object pArgs)
        {
            // A null payload leaves the previous list and layout untouched. A non-null payload of
            // another type clears the list and shows the empty layout, because the as-cast then
            // yields null.
            if (pArgs == null)
                return;

            myGroupModelItemList.Clear();

            Dictionary<string, MyGroupItem> myGroupData = pArgs as Dictionary<string, MyGroupItem>;

            if (myGroupData != null && myGroupData.Count > 0)
            {
                int index = 1;
                // sortNum counts from 1 in the dictionary's enumeration order, so three groups get
                // 1, 2 and 3; ToList takes a snapshot of the values before iterating.
                foreach (var item in myGroupData.Values.ToList())
                {
                    MyGroupModelItem child = new MyGroupModelItem();
                    child.sortNum = index++;
                    child.groupId = item.groupId;
                    child.groupName = item.groupName;
                    child.hasChildren = item.hasChildren;
                    child.hasExpand = item.hasExpand;
                    child.deviceCount = item.deviceCount;

                    myGroupModelItemList.Add(child);
                }

                // With groups present, the list is shown and the add button sits at the bottom
                // with a 10-unit top margin. With none, the list collapses and the button moves to
                // the top with a 50-unit top margin.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("调整轮巡分组-添加分组样式", () =>
                {
                    svlstMenu.Visibility = Visibility.Visible;
                    btnAddGroup.Margin = new Thickness(24, 10, 24, 6);
                    btnAddGroup.VerticalAlignment = VerticalAlignment.Bottom;
                });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("调整轮巡分组-添加分组样式", () =>
                {
                    svlstMenu.Visibility = Visibility.Collapsed;
                    btnAddGroup.Margin = new Thickness(24, 50, 24, 6);
                    btnAddGroup.VerticalAlignment = VerticalAlignment.Top;
                });
            }

            // ItemsSource is set to null first because the same List instance is assigned again; a
            // plain List raises no change notifications, so assigning the same reference alone
            // would not refresh the rows.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("绑定工作台分组列表数据", () =>
            {
                //Items数据模版加载
                lstMenu.ItemsSource = null;
                lstMenu.ItemsSource = myGroupModelItemList;
            });
        }

        /// <summary>
        /// Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds report rows only when records exist; otherwise the no-data panel replaces the
            // list.
            if (PatrolMgr.PatrolLists != null && PatrolMgr.PatrolLists.Count > 0)
            {
                // The skip compares counts only. The list is capped at five, so with six or more
                // records the counts never match and the list is rebuilt on every Loaded. With one
                // to five records, an equal count skips the rebuild.
                if (videoPatrolModelItemList.Count == PatrolMgr.PatrolLists.Count)
                {
                    return;
                }

                gdVideoPatrolReportList.Visibility = Visibility.Visible;
                gdVideoPatrolReportNoData.Visibility = Visibility.Hidden;

                videoPatrolModelItemList.Clear();
                foreach (var item in PatrolMgr.PatrolLists)
                {
                    VideoPatrolModelItem child = new VideoPatrolModelItem();
                    if (!string.IsNullOrWhiteSpace(item.EndTime))
                    {
                        // EndTime is parsed with Convert.ToDateTime under the current culture, and
                        // month and day are not zero-padded. Without an EndTime the title is only
                        // "-轮巡记录", because += on a null string concatenates onto an empty one.
                        child.patrolTitle = Convert.ToDateTime(item.EndTime).Year.ToString() + "年" + Convert.ToDateTime(item.EndTime).Month.ToString() + "月" + Convert.ToDateTime(item.EndTime).Day.ToString() + "日";
                    }
                    child.patrolTitle += "-轮巡记录";
                    child.deviceCodeNum = item.DeviceCount;
                    child.patrolNum = item.PatrolTimes;
                    child.Id = item.Id;
                    child.squareNum = item.SquareCount;
                    child.StartTime = item.StartTime;
                    child.EndTime = item.EndTime;
                    videoPatrolModelItemList.Add(child);

                    // Stops after five entries, taken in PatrolMgr.PatrolLists order.
                    if (videoPatrolModelItemList.Count >= 5)
                        break;
                }

                // Reset to null for the same reason as lstMenu: the same List instance is rebound.
                lstReportMenu.ItemsSource = null;
                lstReportMenu.ItemsSource = videoPatrolModelItemList;
            }
            else
            {
                gdVideoPatrolReportList.Visibility = Visibility.Hidden;
                gdVideoPatrolReportNoData.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region 发起轮巡

        private void btnStartVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            // Each role prefix maps to its own action code; any prefix other than these three logs
            // nothing.
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0110", "工作台_发起轮巡");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0106", "工作台_发起轮巡");
                    break;
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0105", "工作台_发起轮巡");
                    break;
            }

            // Before the first group notification this list is empty, so the user is told to add a
            // group and no window opens.
            if (myGroupModelItemList.Count == 0)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("请先添加分组");
                return;
            }

            PatrolModeWindow win = new PatrolModeWindow(true);
            win.ShowDialog();
        }

        #endregion

        #region 添加分组

        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0112", "工作台_添加分组");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0108", "工作台_添加分组");
                    break;
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0106", "工作台_添加分组");
                    break;
            }

            // Opened modally. The group list is not refreshed here, so any updated list has to
            // arrive through the NotifyMyGroupDataToCtl event.
            AddGroupCtrl ctrl = new AddGroupCtrl() { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            //设置为模态化窗口
            ctrl.ShowDialog();
        }

        #endregion

        #region 去轮巡

        private void btnGotoVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            // Only the "01" and "02" prefixes log this action.
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0111", "工作台_去轮巡");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0107", "工作台_去轮巡");
                    break;
            }

            // The button's DataContext is the MyGroupModelItem of its list row.
            MyGroupModelItem group = (sender as Button).DataContext as MyGroupModelItem;

            PatrolModeWindow win = new PatrolModeWindow(true);
            CyveNo.ViewModels.PatrolModeWindowVM patrolModeVM = win.DataContext as CyveNo.ViewModels.PatrolModeWindowVM;
            // The view model gets its window before NextPageExcute so it can reach
            // uc_PatrolGroupPage. The page is advanced and the group preselected before
            // ShowDialog, because ShowDialog blocks until the window closes.
            patrolModeVM.m_PatrolModeWindow = win;

            patrolModeVM.NextPageExcute(null);
            CyveNo.ViewModels.PatrolGroupPageVM vm = patrolModeVM.m_PatrolModeWindow.uc_PatrolGroupPage.DataContext as CyveNo.ViewModels.PatrolGroupPageVM;
            vm.SelectGroupGotoVideoPatrol(group.groupId);

            win.ShowDialog();
        }

        #endregion

        #region 轮巡报告

        private void btnGotoAllVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            CyveNo.Views.VideoPatrolPage.PatrolReportSummaryWindow win = new PatrolReportSummaryWindow();
            win.ShowDialog();
        }


        private void MenuBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;

            VideoPatrolModelItem item = border.DataContext as VideoPatrolModelItem;
            ViewModels.PatrolModeData data = new ViewModels.PatrolModeData();
            // StartTime must be a string that DateTime.Parse accepts; EndTime is optional and is
            // only parsed when present.
            data.startTime = DateTime.Parse(item.StartTime);
            if (!string.IsNullOrWhiteSpace(item.EndTime))
                data.endTime = DateTime.Parse(item.EndTime);
            data.m_SquaredNum = item.squareNum;

            // Detail rows are looked up by record Id; the dictionary indexer throws
            // KeyNotFoundException if the Id has no entry.
            ObservableCollection<PatrolMgr.PatrolDetailItem> PatrolList = PatrolMgr.PatrolItemDictionary[item.Id];
            ObservableCollection<ViewModels.PatrolDeviceItem> searchPatrolList = new ObservableCollection<ViewModels.PatrolDeviceItem>();
            // Report rows are numbered from 1 in the detail collection's order.
            int index = 1;
            foreach (var p in PatrolList)
            {
                ViewModels.PatrolDeviceItem reportItem = new ViewModels.PatrolDeviceItem();
                reportItem.Number = index++;
                reportItem.DeviceCode = p.DeviceCode;
                reportItem.DeviceName = p.DeviceName;
                reportItem.GroupId = p.GroupId;
                reportItem.GroupName = p.GroupName;
                reportItem.PatrolTimes = p.PatrolTimes;
                searchPatrolList.Add(reportItem);
            }

            PatrolReportWindow win = new PatrolReportWindow(data, item.patrolNum);
            // The event fires after the report window is constructed and before the modal
            // ShowDialog call blocks.
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, searchPatrolList, false);
            win.ShowDialog();
        }

        #endregion

        #region 鼠标事件

        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Raising a new MouseWheel event on the list itself lets it bubble to the list's
            // ancestors, such as an enclosing scroll viewer. e.Handled is left unset.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = ListBox.MouseWheelEvent;
            eventArg.Source = sender;
            lstMenu.RaiseEvent(eventArg);
        }

        private void lstReportMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same forwarding as for lstMenu, so wheel input over the report list also reaches its
            // ancestors.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = ListBox.MouseWheelEvent;
            eventArg.Source = sender;
            lstReportMenu.RaiseEvent(eventArg);
        }

        #endregion

        #region 添加删除设备

        private void btnGotoDeviceAdmin_Click(object sender, RoutedEventArgs e)
        {
            // The group id comes from the clicked row's MyGroupModelItem.
            AddGroupDeviceCtrl ctrl = new AddGroupDeviceCtrl(((sender as Button).DataContext as MyGroupModelItem).groupId, "添加/删除设备") { Width = 810, Height = 490, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            //设置为模态化窗口
            ctrl.ShowDialog();
        }
        #endregion
    }

    /// <summary>
    /// Row model for one group in lstMenu, copied field by field from a MyGroupItem; sortNum starts
    /// at 1.
    /// </summary>
    public class MyGroupModelItem
    {
        /// <summary>
        /// 排列
        /// </summary>
        public int sortNum { get; set; }
        public string regionCode { get; set; }

        public string groupId { get; set; }

        public string groupName { get; set; }

        public int deviceCount { get; set; }

        public bool hasChildren { set; get; }

        public bool hasExpand { set; get; }
    }

    /// <summary>
    /// Row model for one patrol record in lstReportMenu. StartTime and EndTime stay strings and are
    /// only parsed when a row is clicked.
    /// </summary>
    public class VideoPatrolModelItem
    {
        public int Id { get; set; }

        public string patrolTitle { get; set; }

        public string patrolData { get; set; }

        /// <summary>
        /// 设备数量
        /// </summary>
        public int deviceCodeNum { get; set; }

        /// <summary>
        /// 轮巡数量
        /// </summary>
        public int patrolNum { get; set; }

        /// <summary>
        /// Passed on as PatrolModeData.m_SquaredNum for the report window.
        /// </summary>
        public int squareNum { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
