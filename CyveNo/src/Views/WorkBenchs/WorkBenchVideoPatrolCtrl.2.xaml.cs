/*
 * A workbench panel that shows the user's patrol groups and the latest patrol records, and opens
 * the patrol, group and report dialogs. Group data arrives through the NotifyMyGroupDataToCtl
 * event registered in the constructor. The callback copies it into myGroupModelItemList and
 * rebinds lstMenu through the UI helper. On load, up to five records from PatrolMgr.PatrolLists
 * become cards bound to lstReportMenu. Clicking a card builds PatrolModeData and numbered device
 * rows, publishes the rows through NotifyMyGroupShowPatrolDetail, then opens PatrolReportWindow
 * modally. The launch button depends on myGroupModelItemList having been filled by the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using static CyveNo.Device.PatrolMgr;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.VideoPatrolPage;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchVideoPatrolCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchVideoPatrolCtrl : UserControl
    {
        /// <summary>
        /// 我的分组数据
        /// </summary>
        private List<MyGroupModelItem> myGroupModelItemList = new List<MyGroupModelItem>();

        #region 轮巡记录

        /// <summary>
        /// Holds at most five cards built in UserControl_Loaded. Its count is compared with the
        /// source count to decide whether to rebuild.
        /// </summary>
        private List<VideoPatrolModelItem> videoPatrolModelItemList = new List<VideoPatrolModelItem>();
        #endregion

        public WorkBenchVideoPatrolCtrl()
        {
            InitializeComponent();

            // Each constructed control registers its own listener. The callback routes every
            // control change through AsyncExecuteUIHelper rather than touching controls directly.
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, new EventCallBack(CallBackLoadMyGroupData));
        }

        private void CallBackLoadMyGroupData(object pArgs)
        {
            // A null argument returns before the list is cleared, so the groups already shown stay
            // on screen.
            if (pArgs == null)
            {

                return;
            }

            // The list is cleared before the type check. A payload that is empty or is not a
            // Dictionary<string, MyGroupItem> therefore leaves no groups and takes the collapsed
            // layout branch.
            myGroupModelItemList.Clear();

            Dictionary<string, MyGroupItem> ts_DataList = pArgs as Dictionary<string, MyGroupItem>;

            if (ts_DataList != null && ts_DataList.Count > 0)
            {
                int index = 1;
                // sortNum follows the dictionary's enumeration order starting at 1, so two groups
                // get 1 and 2.
                foreach (var item in ts_DataList.Values)
                {
                    MyGroupModelItem myGroupModelItem = new MyGroupModelItem();
                    myGroupModelItem.sortNum = index++;
                    myGroupModelItem.groupId = item.groupId;
                    myGroupModelItem.groupName = item.groupName;
                    myGroupModelItem.hasChildren = item.hasChildren;
                    myGroupModelItem.hasExpand = item.hasExpand;
                    myGroupModelItem.deviceCount = item.deviceCount;
                    myGroupModelItemList.Add(myGroupModelItem);
                }
                // With groups, the list is shown and the add button sits at the bottom with a top
                // margin of 10.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("调整轮巡分组-添加分组样式", delegate
                {
                    this.svlstMenu.Visibility = Visibility.Visible;
                    this.btnAddGroup.Margin = new Thickness(24, 10, 24, 6);
                    this.btnAddGroup.VerticalAlignment = VerticalAlignment.Bottom;
                });
            }
            else
            {
                // Without groups, the list collapses and the add button moves to the top with a
                // top margin of 50, so it does not sit below empty space.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("调整轮巡分组-添加分组样式", delegate
                {
                    this.svlstMenu.Visibility = Visibility.Collapsed;
                    this.btnAddGroup.Margin = new Thickness(24, 50, 24, 6);
                    this.btnAddGroup.VerticalAlignment = VerticalAlignment.Top;
                });
            }

            // myGroupModelItemList is the same List instance every time. Assigning the same
            // reference to ItemsSource changes nothing, so it is cleared to null first to force
            // the ListBox to re-read the items.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("绑定工作台分组列表数据", delegate
            {
                lstMenu.ItemsSource = null;
                lstMenu.ItemsSource = this.myGroupModelItemList;
            });
        }

        #region UserControl页面加载/关闭

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A null or empty PatrolLists shows the no-data panel instead of the list.
            if (PatrolMgr.PatrolLists != null && PatrolMgr.PatrolLists.Count > 0)
            {
                //本地轮巡记录没有变化直接返回
                if (videoPatrolModelItemList.Count == PatrolMgr.PatrolLists.Count)
                {
                    return;
                }
                this.gdVideoPatrolReportList.Visibility = Visibility.Visible;
                this.gdVideoPatrolReportNoData.Visibility = Visibility.Hidden;

                videoPatrolModelItemList.Clear();

                foreach (var item in PatrolMgr.PatrolLists)
                {
                    VideoPatrolModelItem videoPatrolModelItem = new VideoPatrolModelItem();
                    // A record without an EndTime gets a title that holds only the suffix.
                    if (!string.IsNullOrWhiteSpace(item.EndTime))
                    {
                        // The title is built from EndTime's year, month and day without zero
                        // padding, so month 3 shows as 3, not 03. Convert.ToDateTime throws if
                        // EndTime is not a date.
                        videoPatrolModelItem.patrolTitle = Convert.ToDateTime(item.EndTime).Year.ToString() + "年" + Convert.ToDateTime(item.EndTime).Month.ToString() + "月" + Convert.ToDateTime(item.EndTime).Day.ToString() + "日";
                    }

                    // This is appended in both cases. Appending to a null title yields just the
                    // suffix.
                    videoPatrolModelItem.patrolTitle += "-轮巡记录";

                    videoPatrolModelItem.deviceCodeNum = item.DeviceCount;
                    videoPatrolModelItem.patrolNum = item.PatrolTimes;
                    videoPatrolModelItem.Id = item.Id;
                    videoPatrolModelItem.squareNum = item.SquareCount;
                    videoPatrolModelItem.StartTime = item.StartTime;
                    videoPatrolModelItem.EndTime = item.EndTime;
                    videoPatrolModelItemList.Add(videoPatrolModelItem);

                    //只取前5条记录
                    if (videoPatrolModelItemList.Count >= 5)
                    {
                        break;
                    }
                }

                // Same reset as for lstMenu, because videoPatrolModelItemList is also reused.
                lstReportMenu.ItemsSource = null;
                lstReportMenu.ItemsSource = this.videoPatrolModelItemList;
            }
            else
            {
                this.gdVideoPatrolReportList.Visibility = Visibility.Hidden;
                this.gdVideoPatrolReportNoData.Visibility = Visibility.Visible;
            }
        }


        #endregion

        /// <summary>
        /// 发起巡查
        /// </summary>
        private void btnStartVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            // 点击发起巡查，转到视频巡查->风格模式界面
            TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench_launchPatrol");

            // This relies on the list filled by CallBackLoadMyGroupData. Until a group event with
            // data arrives, the count is 0 and the user is asked to add a group.
            if (myGroupModelItemList.Count == 0)
            {
                ViewModels.MessageBox_Ext.Show("请先添加分组");
                return;
            }

            PatrolModeWindow frmPatrolMode = new PatrolModeWindow();
            frmPatrolMode.ShowDialog();
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            // The group dialog opens modally at a fixed 580 by 260 size, centred on the screen.
            AddGroupCtrl frmMyGroup = new AddGroupCtrl();
            frmMyGroup.Width = 580;
            frmMyGroup.Height = 260;
            frmMyGroup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            frmMyGroup.ShowDialog();
        }

        /// <summary>
        /// 开始巡查
        /// </summary>
        private void btnGotoVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench_launchPatrol");

            // The button's DataContext is a group row from lstMenu. pStyleModel is null if it is
            // not a MyGroupModelItem, and reading groupId below then throws.
            MyGroupModelItem pStyleModel = (sender as Button).DataContext as MyGroupModelItem;

            PatrolModeWindow frmPatrolMode = new PatrolModeWindow();

            // The as cast gives null when the window's data context is not a PatrolModeWindowVM.
            PatrolModeWindowVM patrolMode = frmPatrolMode.DataContext as PatrolModeWindowVM;
            // The back-reference is set before NextPageExcute, so the page step and the page
            // lookup below both go through this window instance.
            patrolMode.m_PatrolModeWindow = frmPatrolMode;
            patrolMode.NextPageExcute(null);//这里强制轮巡组页面初始化对象

            // Read only after the page step has run. The group page's data context must be a
            // PatrolGroupPageVM for the call below to work.
            PatrolGroupPageVM patrolGroupPage = patrolMode.m_PatrolModeWindow.uc_PatrolGroupPage.DataContext as PatrolGroupPageVM;

            // The clicked group is selected before the dialog is shown, so the dialog opens with
            // that group already chosen.
            patrolGroupPage.SelectGroupGotoVideoPatrol(pStyleModel.groupId);

            frmPatrolMode.ShowDialog();
        }

        /// <summary>
        /// 查看更多记录
        /// </summary>
        private void btnGotoAllVideoPatrol_Click(object sender, RoutedEventArgs e)
        {
            // Opens the full record list modally. Its own row buttons open the same report window
            // as the cards here.
            PatrolReportSummaryWindow patrolReportSummary = new PatrolReportSummaryWindow();

            patrolReportSummary.ShowDialog();
        }

        #region 查看轮巡单条记录详情

        private void MenuBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler does nothing when the sender is not a Border.
            Border Border = sender as Border;
            if (Border == null)
            {
                return;
            }

            // This is null if the border's data context is not a record card, and the property
            // reads below then throw.
            VideoPatrolModelItem videoPatrolModelItem = Border.DataContext as VideoPatrolModelItem;

            PatrolModeData modeData = new PatrolModeData();
            // StartTime must be a parseable date string. Otherwise DateTime.Parse
            // throws. EndTime is parsed only when it is present.
            modeData.startTime = DateTime.Parse(videoPatrolModelItem.StartTime);
            if (!string.IsNullOrWhiteSpace(videoPatrolModelItem.EndTime))
            {
                modeData.endTime = DateTime.Parse(videoPatrolModelItem.EndTime);
            }
            modeData.m_SquaredNum = videoPatrolModelItem.squareNum;

            // The card's Id is the dictionary key. The indexer throws KeyNotFoundException when no
            // details are stored for it.
            ObservableCollection<PatrolDetailItem> patrolItemList = CyveNo.Device.PatrolMgr.PatrolItemDictionary[videoPatrolModelItem.Id];

            var patrolReportList = new ObservableCollection<PatrolDeviceItem> { };
            int index = 1;
            // Rows are numbered from 1 in the stored order and copy only the device and group
            // fields plus the per-device patrol count.
            foreach (var item in patrolItemList)
            {
                var model = new PatrolDeviceItem();
                model.Number = index++;
                model.DeviceCode = item.DeviceCode;
                model.DeviceName = item.DeviceName;
                model.GroupId = item.GroupId;
                model.GroupName = item.GroupName;
                model.PatrolTimes = item.PatrolTimes;

                patrolReportList.Add(model);
            }

            // The window is created before the event is raised, so it exists when the rows are
            // published and before ShowDialog blocks.
            PatrolReportWindow patrolReportWindow = new PatrolReportWindow(modeData, videoPatrolModelItem.patrolNum);

            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, patrolReportList);

            patrolReportWindow.ShowDialog();
        }
        #endregion

        #region 鼠标选中数据行之后的滚动条
        /// <summary>
        /// 巡查点列表滚动条
        /// </summary>
        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy with the same device, timestamp and delta is raised as a MouseWheel event
            // starting at lstMenu, so the list's ancestors also receive the wheel turn. The
            // original preview event is not marked handled.
            MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArgs.RoutedEvent = MouseWheelEvent;
            mouseWheelEventArgs.Source = sender;
            this.lstMenu.RaiseEvent(mouseWheelEventArgs);
        }

        /// <summary>
        /// 查看巡查记录滚动条
        /// </summary>
        private void lstReportMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same forwarding as for lstMenu, but raised from lstReportMenu.
            MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArgs.RoutedEvent = MouseWheelEvent;
            mouseWheelEventArgs.Source = sender;
            this.lstReportMenu.RaiseEvent(mouseWheelEventArgs);
        }
        #endregion

        /// <summary>
        /// 设置分组
        /// </summary>
        private void btnGotoDeviceAdmin_Click(object sender, RoutedEventArgs e)
        {

            Button btn = sender as Button;

            // The button's DataContext is a group row. A non-group context makes pMyGroupModel
            // null, and reading groupId then throws.
            MyGroupModelItem pMyGroupModel = btn.DataContext as MyGroupModelItem;

            // The device editing dialog receives the group's Id and its window title, then opens
            // modally at 800 by 480, centred on the screen.
            AddGroupDeviceCtrl frmMyGroup = new AddGroupDeviceCtrl(pMyGroupModel.groupId, "添加/删除设备");

            frmMyGroup.Width = 800;
            frmMyGroup.Height = 480;
            frmMyGroup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            frmMyGroup.ShowDialog();
        }
    }

    #region 数据模型

    /// <summary>
    /// 数据模型
    /// </summary>
    public class MyGroupModelItem
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int sortNum { get; set; }

        /// <summary>
        /// 地区码
        /// </summary>
        public string regionCode { get; set; }

        /// <summary>
        /// 分组Id
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 分组下设备总数
        /// </summary>
        public int deviceCount { get; set; }

        /// <summary>
        /// 是否有子菜单
        /// </summary>
        public bool hasChildren { get; set; }

        /// <summary>
        /// 是否展开了
        /// </summary>
        public bool hasExpand { get; set; }
    }

    /// <summary>
    /// Card data for one patrol record, filled in UserControl_Loaded from a PatrolMgr.PatrolLists
    /// entry. Id is the key into PatrolMgr.PatrolItemDictionary, and StartTime and EndTime stay
    /// strings until a card is clicked and they are parsed.
    /// </summary>
    public class VideoPatrolModelItem
    {
        /// <summary>
        /// 巡查记录 Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 巡查数据标题
        /// </summary>
        public string patrolTitle { get; set; }

        /// <summary>
        /// 巡查数据时间
        /// </summary>
        public string patrolData { get; set; }

        /// <summary>
        /// 巡查设备数量
        /// </summary>
        public int deviceCodeNum { get; set; }

        /// <summary>
        /// 巡查次数
        /// </summary>
        public int patrolNum { get; set; }

        /// <summary>
        /// 宫格数
        /// </summary>
        public int squareNum { get; set; }

        /// <summary>
        /// 轮巡开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 轮巡结束时间
        /// </summary>
        public string EndTime { get; set; }
    }
    #endregion
}
