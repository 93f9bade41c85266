/*
 * Lists the user's groups as tree nodes and loads each group's devices on demand. It collects the
 * patrol settings and, on start, validates the selection and publishes a PatrolModeData. Group
 * data arrives through two EventMgr events that the constructor registers and the closing command
 * removes: RefreshMyGroupData rebuilds the whole list, while BindMyGroupData fills in the devices
 * of one group. Checking a group node that has no children sends a device-list request and shows
 * the waiting spinner, which BindMyGroupData hides again once the devices are bound. The loaded
 * command must run before a patrol starts, because it stores the page used to find and close the
 * host window, and m_PatrolType decides how many groups the validation accepts.
 */
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Net;
using TELNERIO.VLCPlayerForm;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class PatrolGroupPageVM : ViewModelBase
    {
        #region 公共属性

        /// <summary>
        /// Patrol mode: 0 is a single group, 1 is several groups in parallel and 2 is several
        /// groups in serial, as the messages in CheckMyGroupDataIsRight state. It is copied into
        /// PatrolModeData on start.
        /// </summary>
        public int m_PatrolType = 0;
        /// <summary>
        /// Group to pre-check the next time the list is rebuilt, set by SelectGroupGotoVideoPatrol;
        /// an empty value means no group is pre-checked.
        /// </summary>
        private string m_GroupId = string.Empty;

        public CommandBase PatrolGroupPage_LoadedCmd { get; set; }
        public CommandBase PatrolGroupPage_ClosingCmd { get; set; }
        public CommandBase BeginPatrolCmd { get; set; }
        public CommandBase PrePageCmd { get; set; }
        public CommandBase SquaredNumSelectionChangedCmd { get; set; }
        public CommandBase DefinitionCheckedCmd { get; set; }
        public CommandBase PatrolIntervalSelectionChangedCmd { get; set; }
        public CommandBase PatrolTimesSelectionChangedCmd { get; set; }
        public CommandBase AddGroupCmd { get; set; }
        /// <summary>
        /// Page passed in by the loaded command. BeginPatrolExcute closes this page's window, so
        /// the loaded command must have run before that.
        /// </summary>
        private PatrolGroupPage uc_PatrolGroupPage = null;
        public bool IsShownWaitingGif
        {
            get { return _isShownWaitingGif; }
            set
            {
                _isShownWaitingGif = value;
                this.OnPropertyChanged(() => this.IsShownWaitingGif);
            }
        }

        /// <summary>
        /// Shows the add-group button only while there are no groups; InitBindMyGroupData and the
        /// collection-changed handler keep it in step with the list.
        /// </summary>
        public Visibility NoDataAddGroupBtnVisiable
        {
            get { return _noDataAddGroupBtnVisiable; }
            set
            {
                _noDataAddGroupBtnVisiable = value;
                this.OnPropertyChanged(() => this.NoDataAddGroupBtnVisiable);
            }
        }
        #endregion
        public PatrolGroupPageVM()
        {
            // Subscriptions are made at construction and removed only by the closing command, so
            // the instance handles group events until that command runs.
            EventMgr.AddListener(EventId.NotifyPatrolMyGroupData, BindMyGroupData);
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, RefreshMyGroupData);
            this.PatrolGroupPage_LoadedCmd = new CommandBase(PatrolGroupPage_Loaded, null);
            this.PatrolGroupPage_ClosingCmd = new CommandBase(PatrolGroupPage_Closing, null);
            this.BeginPatrolCmd = new CommandBase(BeginPatrolExcute, null);
            this.PrePageCmd = new CommandBase(PrePageExcute, null);
            this.SquaredNumSelectionChangedCmd = new CommandBase(SquaredNumSelectionChanged, null);
            this.DefinitionCheckedCmd = new CommandBase(DefinitionChecked, null);
            this.PatrolIntervalSelectionChangedCmd = new CommandBase(PatrolIntervalSelectionChangedExcute, null);
            this.PatrolTimesSelectionChangedCmd = new CommandBase(PatrolTimesSelectionChangedExcute, null);
            this.AddGroupCmd = new CommandBase(AddGroupExcute, null);

            #region 绑定添加分组/设备变化
            // Follows adds and removes so the empty-list button tracks the list after it has been
            // built.
            MyGroupDataList.CollectionChanged += CameraItemCollection_CollectionChanged;
            #endregion
        }

        /// <summary>
        /// Restores the saved interval, count and limit flag, maps each saved text to its combo box
        /// index, forces standard definition and 4 screens, then rebuilds the group list.
        /// </summary>
        private void PatrolGroupPage_Loaded(object obj)
        {
            uc_PatrolGroupPage = obj as PatrolGroupPage;

            #region 上次设置的数据

            PatrolInterval = SaveSettingData.PatrolInterval;
            // Saved text must match exactly; anything else, including null, selects index 0. For
            // example "25秒" gives index 0 while PatrolInterval keeps the text "25秒".
            switch (PatrolInterval)
            {
                case "10秒":
                    PatrolIntervalIndex = 0;
                    break;
                case "20秒":
                    PatrolIntervalIndex = 1;
                    break;
                case "30秒":
                    PatrolIntervalIndex = 2;
                    break;
                case "40秒":
                    PatrolIntervalIndex = 3;
                    break;
                case "50秒":
                    PatrolIntervalIndex = 4;
                    break;
                case "60秒":
                    PatrolIntervalIndex = 5;
                    break;
                default:
                    PatrolIntervalIndex = 0;
                    break;
            }
            PatrolTimes = SaveSettingData.PatrolTimes;
            // "无限次" (unlimited) is index 0, and unknown or null text also falls back to 0.
            switch (PatrolTimes)
            {
                case "无限次":
                    PatrolTimesIndex = 0;
                    break;
                case "20次":
                    PatrolTimesIndex = 1;
                    break;
                case "30次":
                    PatrolTimesIndex = 2;
                    break;
                case "50次":
                    PatrolTimesIndex = 3;
                    break;
                case "100次":
                    PatrolTimesIndex = 4;
                    break;
                default:
                    PatrolTimesIndex = 0;
                    break;
            }
            IsPatrolTimesLimit = SaveSettingData.IsPatrolTimesLimit;
            // Definition and screen count are not restored, so every load starts at standard
            // definition on 4 screens.
            IsStandardDefinition = true;
            IsHighDefinition = false;
            SquaredNum = "4分屏";

            #endregion

            // Builds the list straight from GroupDataMgr instead of waiting for an event.
            RefreshMyGroupData(null);
        }
        /// <summary>
        /// Only stores the id; the group becomes checked the next time InitBindMyGroupData runs, so
        /// call this before the list is built or refreshed.
        /// </summary>
        public void SelectGroupGotoVideoPatrol(string groupId)
        {
            m_GroupId = groupId;
        }
        /// <summary>
        /// Reverses the constructor's subscriptions; until this runs, the event manager keeps
        /// calling into this instance.
        /// </summary>
        private void PatrolGroupPage_Closing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyPatrolMyGroupData, BindMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDataToCtl, RefreshMyGroupData);
            MyGroupDataList.CollectionChanged -= CameraItemCollection_CollectionChanged;
        }

        #region 绑定数据

        /// <summary>
        /// Rebuilds MyGroupDataList on the UI thread from a dictionary of groups. Each group
        /// becomes a collapsed node whose checkbox is enabled only when deviceCount is above 0, and
        /// BindDeviceData adds the devices the group item already carries.
        /// </summary>
        void InitBindMyGroupData(object obj)
        {
            Dictionary<string, MyGroupItem> myGroupDataDic = obj as Dictionary<string, MyGroupItem>;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化绑定轮巡分组数据", () =>
            {
                DateTime start = DateTime.Now;
                // ObservableCollection.Clear raises a Reset notification, which the
                // collection-changed handler ignores, so the empty-list button is set explicitly
                // after the loop.
                MyGroupDataList.Clear();
                foreach (var myGroupItem in myGroupDataDic.Values)
                {
                    CameraItemVM pItem = TreeDataManager.Instance().CreatGroupRegionNode(myGroupItem, Models.TreeViewArea.MainWindowLeft);
                    if (myGroupItem.deviceCount > 0)
                    {
                        pItem.IsCheckBoxEnable = true;
                    }
                    else
                    {
                        pItem.IsCheckBoxEnable = false;
                    }
                    pItem.IsExpand = false;
                    // The handler is attached before IsChecked is set below, while Children is
                    // still empty because BindDeviceData runs afterwards. So if setting IsChecked
                    // raises PropertyChanged, pre-checking a group goes through the lazy device
                    // request in CItem_PropertyChanged.
                    pItem.PropertyChanged += CItem_PropertyChanged;
                    if (!string.IsNullOrWhiteSpace(m_GroupId) && pItem.id == m_GroupId)
                    {
                        pItem.IsChecked = true;
                    }
                    BindDeviceData(myGroupItem, pItem);
                    MyGroupDataList.Add(pItem);
                }

                // Reset to collapsed first, then made visible only when the rebuilt list has no
                // groups.
                NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                if (MyGroupDataList.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
                // Measures the rebuild time and writes it to the console.
                DateTime end = DateTime.Now;
                TimeSpan ts = end.Subtract(start);
                Console.WriteLine("绑定轮巡-我的分组数据耗时：" + ts);
            });
        }

        /// <summary>
        /// 刷新我的分组数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void RefreshMyGroupData(object pArgs)
        {
            // Reads every group from GroupDataMgr and rebuilds the list. This is also the
            // NotifyMyGroupDataToCtl handler, which ignores its argument.
            Dictionary<string, MyGroupItem> myGroupDataDic = GroupDataMgr.GetAllMyGroupDataList();
            InitBindMyGroupData(myGroupDataDic);
        }

        /// <summary>
        /// 河道轮巡获取已绑定的数据
        /// </summary>
        /// <param name="obj"></param>
        private void BindMyGroupData(object pArgs)
        {
            #region 获取资源空间下的分组为空的时候，执行
            // Handles NotifyPatrolMyGroupData, which carries one group with its devices; a null
            // argument only stops the spinner.
            if (pArgs == null)
            {
                IsShownWaitingGif = false;
                return;
            }
            #endregion

            MyGroupItem myGroupItem = pArgs as MyGroupItem;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("绑定轮巡分组设备数据", () =>
            {
                // Finds the group in the current list by id. Ids must be unique because
                // SingleOrDefault throws when more than one matches, and a group that is no longer
                // listed is ignored.
                CameraItemVM pItem = MyGroupDataList.SingleOrDefault(t => t.id == myGroupItem.groupId);
                if (pItem == null)
                {
                    return;
                }
                // Existing device nodes are replaced, not merged, so repeated responses for the
                // same group do not duplicate devices.
                pItem.Children.Clear();
                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    bool isExpandItem = pItem.IsExpand || pItem.Children.Count < 1;
                    pItem.HasChildren = myGroupItem.hasChildren;
                    #region 异步优化
                    // With more than 100 devices, each node is queued as its own dispatcher call
                    // at ContextIdle priority so input can be handled between additions. For
                    // example, 150 devices give 150 queued calls, and the spinner is hidden by the
                    // call whose device is the last element of the list.
                    if (myGroupItem.myGroupDeviceModelList.Count() > 100)
                    {
                        foreach (var item in myGroupItem.myGroupDeviceModelList)
                        {
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步绑定轮巡分组设备数据", () =>
                            {
                                CameraItemVM cItem = TreeDataManager.Instance()
                                .CreatGroupDeviceNode(item, myGroupItem.groupId, false);
                                pItem.Children.Add(cItem);
                                if (item == myGroupItem.myGroupDeviceModelList.Last())
                                {
                                    IsShownWaitingGif = false;
                                }
                            }, DispatcherPriority.ContextIdle);
                        }
                    }
                    #endregion
                    else
                    {
                        #region 正常绑定
                        // Up to 100 devices are added in one pass, and the spinner is hidden right
                        // after the pass.
                        foreach (var item in myGroupItem.myGroupDeviceModelList)
                        {
                            CameraItemVM cItem = TreeDataManager.Instance()
                                .CreatGroupDeviceNode(item, myGroupItem.groupId, false);

                            pItem.Children.Add(cItem);
                            pItem.IsExpand = isExpandItem;
                        }
                        IsShownWaitingGif = false;
                        #endregion
                    }
                    // Detaching the handler once the devices are bound stops later check toggles
                    // on this group from sending another device-list request.
                    pItem.PropertyChanged -= CItem_PropertyChanged;
                }
                else
                {
                    // An empty or missing device list also ends the wait.
                    IsShownWaitingGif = false;
                }
            });

        }
        /// <summary>
        /// 防止多次刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only when a node becomes checked while it has no children; this is the lazy
            // load of a group's devices.
            if (e.PropertyName == "IsChecked")
            {
                CameraItemVM cItem = sender as CameraItemVM;
                if (cItem != null && cItem.IsChecked)
                {
                    if (cItem.Children.Count < 1)
                    {
                        #region 启动绑定加载动画
                        Dictionary<string, string> paraDic = new Dictionary<string, string>();
                        paraDic.Add("groupId", cItem.id);
                        // Posts the group id to the device-list service, with the group id and
                        // "PatrolGroup" as the extra arguments. The spinner turned on next is
                        // turned off in BindMyGroupData.
                        HttpMgr.SendPost(CloudEyes.S_MyGroupDeviceList._ID, CloudEyes.S_MyGroupDeviceList._URL, paraDic, cItem.id, "PatrolGroup");
                        IsShownWaitingGif = true;
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// 绑定设备数据
        /// </summary>
        /// <param name="myGroupItem"></param>
        /// <param name="pItem"></param>
        private void BindDeviceData(MyGroupItem myGroupItem, CameraItemVM pItem)
        {
            // Adds only the devices already carried by the group item; groups without any stay
            // childless until they are checked.
            if (myGroupItem.myGroupDeviceModelList != null &&
                myGroupItem.myGroupDeviceModelList.Count > 0)
            {
                foreach (var item in myGroupItem.myGroupDeviceModelList)
                {
                    CameraItemVM cItem = TreeDataManager.Instance()
                        .CreatGroupDeviceNode(item, myGroupItem.groupId, false);
                    pItem.Children.Add(cItem);
                }
            }
        }

        #endregion

        #region ...Command事件...

        /// <summary>
        /// 轮巡分组/设备页面-上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)
        {
            // Hides this page in place and restores the mode-selection title on the host
            // PatrolModeWindow. Nothing is closed, so the page's selections remain when it is
            // shown again.
            PatrolGroupPage patrolGroupPage = obj as PatrolGroupPage;
            if (patrolGroupPage != null)
            {
                patrolGroupPage.Visibility = Visibility.Collapsed;
                PatrolModeWindow parentWin = Window.GetWindow(patrolGroupPage) as PatrolModeWindow;
                if (parentWin != null)
                {
                    #region 标题栏
                    parentWin.txtTitle.Content = "选择轮巡模式";
                    #endregion
                }
            }
        }

        /// <summary>
        /// 开始轮巡
        /// </summary>
        /// <param name="obj"></param>
        private void BeginPatrolExcute(object obj)
        {
            // The validation shows its own message box, so a false result simply stops here.
            if (!CheckMyGroupDataIsRight())
            {
                return;
            }
            // Only checked groups that have device children are passed on.
            ObservableCollection<CameraItemVM> checkedGroupList = GetMyGroupDataByCheck();
            PatrolModeData patrolModeData = new PatrolModeData();
            patrolModeData.MyGroupDataList = checkedGroupList;
            // 1 means high definition and 0 means standard.
            patrolModeData.m_Definition = IsHighDefinition ? 1 : 0;
            // The unit character is stripped before parsing, so "30秒" becomes "30" and then 30.
            // Text that still fails to parse gives 0.
            patrolModeData.m_PatrolInterval = PatrolInterval.Contains("秒")
                ? ConvertToInt32(PatrolInterval.Substring(0, PatrolInterval.Length - 1))
                : ConvertToInt32(PatrolInterval);
            // IsPatrolTimesLimit is set true when "无限次" is picked, so both tests mean unlimited,
            // stored as -1. Otherwise, for example, "50次" gives 50.
            if (IsPatrolTimesLimit || PatrolTimes == "无限次")
            {
                patrolModeData.m_PatrolTimes = -1;
            }
            else
            {
                patrolModeData.m_PatrolTimes = PatrolTimes.Contains("次")
                    ? ConvertToInt32(PatrolTimes.Substring(0, PatrolTimes.Length - 1))
                    : ConvertToInt32(PatrolTimes);
            }
            patrolModeData.m_PatrolType = m_PatrolType;
            patrolModeData.m_SquaredNum = ConvertSquaredNumToInt();
            // Listeners receive the settings before the window closes, and the preview-control
            // unlock is sent last.
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrol, patrolModeData);
            Window.GetWindow(uc_PatrolGroupPage).Close();
            EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, false);
        }

        /// <summary>
        /// 字符串转整数，失败返回0
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int ConvertToInt32(string str)
        {
            // Convert.ToInt32 returns 0 for null and throws for empty, non-numeric or out-of-range
            // text. Every failure is caught here and also gives 0.
            int result = 0;
            try
            {
                result = Convert.ToInt32(str);
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 分屏数转整数
        /// </summary>
        /// <returns></returns>
        private int ConvertSquaredNumToInt()
        {
            // Unlisted text maps to 0, which makes the parallel-mode check in
            // CheckMyGroupDataIsRight reject any selection of two or more groups.
            int squaredNum = 0;
            switch (SquaredNum)
            {
                case "1分屏":
                    squaredNum = 1;
                    break;
                case "4分屏":
                    squaredNum = 4;
                    break;
                case "5分屏":
                    squaredNum = 5;
                    break;
                case "6分屏":
                    squaredNum = 6;
                    break;
                case "8分屏":
                    squaredNum = 8;
                    break;
                case "9分屏":
                    squaredNum = 9;
                    break;
                case "16分屏":
                    squaredNum = 16;
                    break;
            }
            return squaredNum;
        }

        /// <summary>
        /// SelectedValue must be a ComboBoxItem whose Content is the text, such as "9分屏". Any
        /// change of screen count falls back to standard definition. 16 screens hide the
        /// high-definition option and raise the screen-count tip, while other counts clear both
        /// tips.
        /// </summary>
        void SquaredNumSelectionChanged(object obj)
        {
            ComboBox comboBox = obj as ComboBox;
            SquaredNum = (comboBox.SelectedValue as ComboBoxItem).Content.ToString();
            IsHighDefinition = false;
            IsStandardDefinition = true;
            if (SquaredNum == "16分屏")
            {
                IsTipChooseSqaredNum = true;
                IsHideHignDefinition = Visibility.Hidden;
            }
            else
            {
                IsTipChooseSqaredNum = false;
                IsTipChooseDefinition = false;
                IsHideHignDefinition = Visibility.Visible;
            }
        }
        /// <summary>
        /// Stores the selected text, for example "20秒", without parsing it; BeginPatrolExcute
        /// converts it later.
        /// </summary>
        private void PatrolIntervalSelectionChangedExcute(object obj)
        {
            ComboBox comboBox = obj as ComboBox;

            PatrolInterval = (comboBox.SelectedValue as ComboBoxItem).Content.ToString();
        }
        private void PatrolTimesSelectionChangedExcute(object obj)
        {
            ComboBox comboBox = obj as ComboBox;
            PatrolTimes = (comboBox.SelectedValue as ComboBoxItem).Content.ToString();
            // True only for "无限次", which BeginPatrolExcute turns into -1.
            IsPatrolTimesLimit = (PatrolTimes == "无限次" ? true : false);
        }
        /// <summary>
        /// Makes the standard and high-definition checkboxes act as one choice, told apart by their
        /// text content. Unchecking one selects the other. High definition is refused while 16
        /// screens are chosen, which forces standard and raises the definition tip.
        /// </summary>
        private void DefinitionChecked(object obj)
        {
            CheckBox checkBox = obj as CheckBox;
            string txt = checkBox.Content as string;
            if (!string.IsNullOrWhiteSpace(txt))
            {
                switch (txt)
                {
                    case "标清":
                        if (checkBox.IsChecked.Value)
                        {
                            IsStandardDefinition = true;
                            IsHighDefinition = false;
                            IsTipChooseDefinition = false;
                        }
                        else
                        {
                            IsStandardDefinition = false;
                            IsHighDefinition = true;
                            if (SquaredNum == "16分屏")
                            {
                                IsStandardDefinition = true;
                                IsHighDefinition = false;
                                IsTipChooseDefinition = true;
                            }
                            else
                            {
                                IsTipChooseDefinition = false;
                            }
                        }
                        break;
                    case "高清":
                        if (checkBox.IsChecked.Value)
                        {
                            IsStandardDefinition = false;
                            IsHighDefinition = true;
                            if (SquaredNum == "16分屏")
                            {
                                IsStandardDefinition = true;
                                IsHighDefinition = false;
                                IsTipChooseDefinition = true;
                            }
                            else
                            {
                                IsTipChooseDefinition = false;
                            }
                        }
                        else
                        {
                            IsStandardDefinition = true;
                            IsHighDefinition = false;
                            IsTipChooseDefinition = false;
                        }
                        break;
                }
            }
        }

        #endregion

        #region ...分组树...

        /// <summary>
        /// 分组树-item双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // The sender must be a TreeView. Double-clicking a node whose TreeNodeType is not 3
            // expands it, shows the spinner and calls TreeViemItemExpanded(true) on it.
            CameraItemVM cItem = (sender as TreeView).SelectedValue as CameraItemVM;
            if (cItem != null)
            {
                if (cItem.TreeNodeType != 3)
                {
                    cItem.IsExpand = true;
                    IsShownWaitingGif = true;
                    cItem.TreeViemItemExpanded(true);
                }
            }
        }

        /// <summary>
        /// 校验当前轮巡数据是否正确
        /// </summary>
        private bool CheckMyGroupDataIsRight()
        {
            #region 校验合理性
            // Counts the checked groups and fails at the first checked group without devices. It
            // then applies the rule for the patrol type: type 0 needs exactly one group, type 1
            // needs two or more but no more than the screen count, and type 2 needs two or more.
            // For example, 5 groups on "4分屏" fail type 1, and other types skip the count rules.
            int checkCount = 0;
            foreach (var item in MyGroupDataList)
            {
                if (item.IsChecked)
                {
                    if (item.Children == null || item.Children.Count == 0)
                    {
                        MessageBox_Ext.Show(item.DisplayName + "不存在设备，请重新选择！");
                        return false;
                    }
                    checkCount++;
                }
            }
            switch (m_PatrolType)
            {
                case 0:
                    {
                        if (checkCount > 1)
                        {
                            MessageBox_Ext.Show("单组平铺模式只允许选择一个分组，请重新选择！");
                            return false;
                        }
                        if (checkCount < 1)
                        {
                            MessageBox_Ext.Show("单组平铺模式需要选择一个分组，请选择！");
                            return false;
                        }
                    }
                    break;
                case 1:
                    {
                        if (checkCount < 2)
                        {
                            MessageBox_Ext.Show("多组并行模式至少选择两个分组，请重新选择！");
                            return false;
                        }
                        if (checkCount > ConvertSquaredNumToInt())
                        {
                            MessageBox_Ext.Show("选择的分组数量大于播放分屏数量，请重新选择！");
                            return false;
                        }
                    }
                    break;
                case 2:
                    {
                        if (checkCount < 2)
                        {
                            MessageBox_Ext.Show("多组串行模式至少选择两个分组，请重新选择！");
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 获取选择分组数据
        /// </summary>
        /// <returns></returns>
        ObservableCollection<CameraItemVM> GetMyGroupDataByCheck()
        {
            // Uses the same filter as the validation, so after a successful check this holds
            // exactly the counted groups, in list order.
            ObservableCollection<CameraItemVM> myGroupDataList = new ObservableCollection<CameraItemVM>();
            foreach (var item in MyGroupDataList)
            {
                if (item.IsChecked && item.Children != null && item.Children.Count > 0)
                {
                    myGroupDataList.Add(item);
                }
            }
            return myGroupDataList;
        }

        #endregion

        #region ...属性

        /// <summary>
        /// 我的分组数据
        /// </summary>
        private ObservableCollection<CameraItemVM> _MyGroupDataList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// Assigning a new collection does not move the constructor's CollectionChanged
        /// subscription to it; that subscription stays on the instance it was made on.
        /// </summary>
        public ObservableCollection<CameraItemVM> MyGroupDataList
        {
            get
            {
                return _MyGroupDataList;
            }
            set
            {
                _MyGroupDataList = value;
                this.OnPropertyChanged(() => this.MyGroupDataList);
            }
        }

        /// <summary>
        /// MyGroupDataList改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CameraItemCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; a Reset raised by Clear and a Replace leave the
            // button unchanged.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)//添加
            {
                if (NoDataAddGroupBtnVisiable == Visibility.Visible)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)//移除
            {
                if (NoDataAddGroupBtnVisiable == Visibility.Collapsed && MyGroupDataList.Count < 1)
                {
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Command form of AddGroup_Click, passing no event args.
        /// </summary>
        private void AddGroupExcute(object obj)
        {
            AddGroup_Click(obj, null);
        }
        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="obj"></param>
        public void AddGroup_Click(object obj, RoutedEventArgs e)
        {
            // Opens the add-group dialog modally through the UI-thread helper, sized 580 by 260
            // and centred on the screen.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组弹窗", () =>
            {
                var pAddGroup = new AddGroupCtrl() { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                pAddGroup.ShowDialog();
            });
        }

        /// <summary>
        /// Selected interval text with its unit, such as "10秒".
        /// </summary>
        private string _PatrolInterval;
        public string PatrolInterval
        {
            get
            {
                return _PatrolInterval;
            }
            set
            {
                _PatrolInterval = value;
                this.OnPropertyChanged(() => this.PatrolInterval);
            }
        }

        private int _PatrolIntervalIndex;
        public int PatrolIntervalIndex
        {
            get
            {
                return _PatrolIntervalIndex;
            }
            set
            {
                _PatrolIntervalIndex = value;
                this.OnPropertyChanged(() => this.PatrolIntervalIndex);
            }
        }

        /// <summary>
        /// Selected count text with its unit, or "无限次".
        /// </summary>
        private string _PatrolTimes;
        public string PatrolTimes
        {
            get
            {
                return _PatrolTimes;
            }
            set
            {
                _PatrolTimes = value;
                this.OnPropertyChanged(() => this.PatrolTimes);
            }
        }

        private int _PatrolTimesIndex;
        public int PatrolTimesIndex
        {
            get
            {
                return _PatrolTimesIndex;
            }
            set
            {
                _PatrolTimesIndex = value;
                this.OnPropertyChanged(() => this.PatrolTimesIndex);
            }
        }
        /// <summary>
        /// Set true when the unlimited entry is chosen, as PatrolTimesSelectionChangedExcute sets
        /// it; BeginPatrolExcute then sends -1.
        /// </summary>
        private bool _PatrolTimesLimit = false;
        public bool IsPatrolTimesLimit
        {
            get
            {
                return _PatrolTimesLimit;
            }
            set
            {
                _PatrolTimesLimit = value;
                this.OnPropertyChanged(() => this.IsPatrolTimesLimit);
            }
        }

        /// <summary>
        /// DefinitionChecked and the reset paths keep this the inverse of IsHighDefinition.
        /// </summary>
        bool _StandardDefinition;
        public bool IsStandardDefinition
        {
            get
            {
                return _StandardDefinition;
            }
            set
            {
                _StandardDefinition = value;
                this.OnPropertyChanged(() => this.IsStandardDefinition);
            }
        }

        bool _HighDefinition;
        public bool IsHighDefinition
        {
            get
            {
                return _HighDefinition;
            }
            set
            {
                _HighDefinition = value;
                this.OnPropertyChanged(() => this.IsHighDefinition);
            }
        }

        /// <summary>
        /// Hidden while 16 screens are chosen and Visible otherwise; before any selection it holds
        /// default(Visibility), which is Visible.
        /// </summary>
        private Visibility _IsHideHignDefinition;
        public Visibility IsHideHignDefinition
        {
            get
            {
                return _IsHideHignDefinition;
            }
            set
            {
                _IsHideHignDefinition = value;
                this.OnPropertyChanged(() => this.IsHideHignDefinition);
            }
        }

        /// <summary>
        /// Screen-count text such as "4分屏"; ConvertSquaredNumToInt turns it into the number of
        /// screens.
        /// </summary>
        string _squaredNum;
        public string SquaredNum
        {
            get
            {
                return _squaredNum;
            }
            set
            {
                _squaredNum = value;
                this.OnPropertyChanged(() => this.SquaredNum);
            }
        }

        /// <summary>
        /// Raised when 16 screens are chosen.
        /// </summary>
        private bool _isTipChooseSqaredNum;
        public bool IsTipChooseSqaredNum
        {
            get
            {
                return _isTipChooseSqaredNum;
            }
            set
            {
                _isTipChooseSqaredNum = value;
                this.OnPropertyChanged(() => this.IsTipChooseSqaredNum);
            }
        }

        /// <summary>
        /// Raised when high definition is refused because 16 screens are chosen.
        /// </summary>
        private bool _isTipChooseDefinition;
        public bool IsTipChooseDefinition
        {
            get
            {
                return _isTipChooseDefinition;
            }
            set
            {
                _isTipChooseDefinition = value;
                this.OnPropertyChanged(() => this.IsTipChooseDefinition);
            }
        }

        private bool _isShownWaitingGif;
        private Visibility _noDataAddGroupBtnVisiable;
        #endregion
    }

    /// <summary>
    /// 轮巡播放数据
    /// </summary>
    public class PatrolModeData
    {
        /// <summary>
        /// Patrol mode 0, 1 or 2, copied from the page.
        /// </summary>
        public int m_PatrolType;
        /// <summary>
        /// Screen count 1, 4, 5, 6, 8, 9 or 16, or 0 for unrecognised text.
        /// </summary>
        public int m_SquaredNum;
        /// <summary>
        /// 1 for high definition, 0 for standard.
        /// </summary>
        public int m_Definition;
        /// <summary>
        /// Seconds between switches, or 0 when the text fails to parse.
        /// </summary>
        public int m_PatrolInterval;
        /// <summary>
        /// Number of rounds, or -1 for unlimited.
        /// </summary>
        public int m_PatrolTimes;
        /// <summary>
        /// Replaced by BeginPatrolExcute with the checked groups that have devices.
        /// </summary>
        public ObservableCollection<CameraItemVM> MyGroupDataList = new ObservableCollection<CameraItemVM>();
        public ObservableCollection<PatrolDeviceItem> MyGroupPatrolDevice = new ObservableCollection<PatrolDeviceItem>();

        public DateTime startTime;
        public DateTime endTime;
    }
}
