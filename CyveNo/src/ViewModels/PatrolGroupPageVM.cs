/*
 * Drives the page where the user picks groups and settings before a video patrol starts. On load
 * it restores the saved interval and times, resets the other options, fills the window-ID list and
 * rebuilds MyGroupDataList from GroupDataMgr as one CameraItemVM node per group. Checking a group
 * that has no device children sends a device-list request and shows the wait indicator;
 * BindMyGroupData, registered for NotifyPatrolMyGroupData, later fills that group's children and
 * hides the indicator. Starting a patrol checks the selection against PatrolType, packs the
 * settings into a PatrolModeData, raises NotifyMyGroupShowPatrol and closes the host window. The
 * load command must run first, because it stores the page that BeginPatrolExcute closes.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RequestModel;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views;
using CyveNo.Views.DecodingOnWall;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 轮巡分组
    /// </summary>
    public class PatrolGroupPageVM : ViewModelBase
    {
        /// <summary>
        /// Read by CheckMyGroupDataIsRight only to choose the mode name in its messages, and copied
        /// as is into PatrolModeData.m_PatrolOrigin.
        /// </summary>
        private int m_PatrolOrigin;
        /// <summary>
        /// 来自：0.多窗轮巡，1从设备树来
        /// </summary>
        public int PatrolOrigin
        {
            get { return m_PatrolOrigin; }
            set
            {
                m_PatrolOrigin = value;
                this.OnPropertyChanged(() => PatrolOrigin);
            }
        }

        /// <summary>
        /// The code also handles a value of 2. CheckMyGroupDataIsRight requires at least two groups
        /// for it, and on the TV wall page its split count comes from the window's free blocks.
        /// </summary>
        private int m_PatrolType;
        /// <summary>
        /// 轮巡方式：0.单组平铺，1.多组并行
        /// </summary>
        public int PatrolType
        {
            get { return m_PatrolType; }
            set
            {
                m_PatrolType = value;
                this.OnPropertyChanged(() => PatrolType);
            }
        }

        /// <summary>
        /// Set by SelectGroupGotoVideoPatrol and never cleared. Each rebuild in InitBindMyGroupData
        /// checks the group whose id matches it.
        /// </summary>
        private string m_GroupId;

        /// <summary>
        /// Stored by PatrolGroupPage_Loaded from the command parameter. BeginPatrolExcute finds and
        /// closes the host window through it.
        /// </summary>
        private PatrolGroupPage uc_PatrolGroupPage;

        public PatrolGroupPageVM()
        {
            // These three listeners connect the page to data that arrives from outside: device
            // lists for one group, a full group refresh, and patrol device state.
            EventMgr.AddListener(EventId.NotifyPatrolMyGroupData, BindMyGroupData);
            EventMgr.AddListener(EventId.NotifyMyGroupDataToCtl, RefreshMyGroupData);
            //播放轮巡设备，更新缓存最新状态值
            EventMgr.AddListener(EventId.NotifyPatrolGroupDevice, PatrolGroupDevice);
            PatrolGroupPage_LoadedCmd = new CommandBase(PatrolGroupPage_Loaded, null);
            PatrolGroupPage_ClosingCmd = new CommandBase(PatrolGroupPage_Closing, null);
            BeginPatrolCmd = new CommandBase(BeginPatrolExcute, null);
            PrePageCmd = new CommandBase(PrePageExcute, null);
            SquaredNumSelectionChangedCmd = new CommandBase(SquaredNumSelectionChanged, null);
            DefinitionCheckedCmd = new CommandBase(DefinitionChecked, null);
            PatrolIntervalSelectionChangedCmd = new CommandBase(PatrolIntervalSelectionChangedExcute, null);
            PatrolTimesSelectionChangedCmd = new CommandBase(PatrolTimesSelectionChangedExcute, null);
            AddGroupCmd = new CommandBase(AddGroupExcute, null);
            PullFlowCheckedCmd = new CommandBase(PullFlowChecked, null);

            // Toggles the no-data button when single items are added or removed. The Clear in
            // InitBindMyGroupData raises Reset, which the handler ignores.
            MyGroupDataList.CollectionChanged += CameraItemCollection_CollectionChanged;
        }

        public CommandBase PatrolGroupPage_LoadedCmd { get; set; }
        public CommandBase PatrolGroupPage_ClosingCmd { get; set; }
        /// <summary>
        /// 开始轮询指令
        /// </summary>
        public CommandBase BeginPatrolCmd { get; set; }
        /// <summary>
        /// 上一页指令
        /// </summary>
        public CommandBase PrePageCmd { get; set; }
        /// <summary>
        /// 分屏数选择改变指令
        /// </summary>
        public CommandBase SquaredNumSelectionChangedCmd { get; set; }
        /// <summary>
        /// 清晰度选择改变指令
        /// </summary>
        public CommandBase DefinitionCheckedCmd { get; set; }
        /// <summary>
        /// 轮巡间隔选择改变指令
        /// </summary>
        public CommandBase PatrolIntervalSelectionChangedCmd { get; set; }
        /// <summary>
        /// 轮巡次数选择改变指令
        /// </summary>
        public CommandBase PatrolTimesSelectionChangedCmd { get; set; }
        /// <summary>
        /// 选择轮询拉流方式指令
        /// </summary>
        public CommandBase PullFlowCheckedCmd { get; set; }

        /// <summary>
        /// 添加分组指令
        /// </summary>
        public CommandBase AddGroupCmd { get; set; }

        #region 属性
        /// <summary>
        /// wait展示状态
        /// </summary>
        private bool _isShownWaitingGif;
        /// <summary>
        /// wait展示状态
        /// </summary>
        public bool IsShownWaitingGif
        {
            get { return _isShownWaitingGif; }
            set
            {
                _isShownWaitingGif = value;
                this.OnPropertyChanged(() => IsShownWaitingGif);
            }
        }

        /// <summary>
        /// Starts collapsed. It is shown only when the group list ends up empty after a rebuild or
        /// after a removal.
        /// </summary>
        private Visibility _noDataAddGroupBtnVisiable = Visibility.Collapsed;
        /// <summary>
        /// 网络加载数据失败按钮显示状态
        /// </summary>
        public Visibility NoDataAddGroupBtnVisiable
        {
            get { return _noDataAddGroupBtnVisiable; }

            set
            {
                _noDataAddGroupBtnVisiable = value;
                this.OnPropertyChanged(() => NoDataAddGroupBtnVisiable);
            }
        }

        /// <summary>
        /// The top level holds one node per group, and each node's Children holds that group's
        /// device nodes. Validation and GetMyGroupDataByCheck work from the IsChecked and Children
        /// of these nodes.
        /// </summary>
        private ObservableCollection<CameraItemVM> _MyGroupDataList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 我的分组数据
        /// </summary>
        public ObservableCollection<CameraItemVM> MyGroupDataList
        {
            get { return _MyGroupDataList; }

            set
            {
                _MyGroupDataList = value;
                this.OnPropertyChanged(() => MyGroupDataList);
            }
        }

        /// <summary>
        /// 轮巡窗口ID
        /// </summary>
        public ObservableCollection<int> PatrolWinIdList { get; set; }

        private int _PatrolWinId;
        /// <summary>
        /// 轮巡窗口Id
        /// </summary>
        public int PatrolWinId
        {
            get { return _PatrolWinId; }

            set
            {
                _PatrolWinId = value;
                this.OnPropertyChanged(() => PatrolWinId);
            }
        }

        /// <summary>
        /// Holds the combo text, such as "30秒" or "2分". BeginPatrolExcute turns it into seconds.
        /// </summary>
        private string _PatrolInterval;
        /// <summary>
        /// 轮巡间隔
        /// </summary>
        public string PatrolInterval
        {
            get { return _PatrolInterval; }

            set
            {
                _PatrolInterval = value;
                this.OnPropertyChanged(() => PatrolInterval);
            }
        }

        /// <summary>
        /// Set only from the saved setting on load; the switch in PatrolGroupPage_Loaded maps each
        /// known text to its index.
        /// </summary>
        private int _PatrolIntervalIndex;
        /// <summary>
        /// 轮巡间隔索引
        /// </summary>
        public int PatrolIntervalIndex
        {
            get { return _PatrolIntervalIndex; }

            set
            {
                _PatrolIntervalIndex = value;
                this.OnPropertyChanged(() => PatrolIntervalIndex);
            }
        }

        private int _SquaredNumIndex = 1;
        /// <summary>
        /// 分屏数选择索引
        /// </summary>
        public int SquaredNumIndex
        {
            get { return _SquaredNumIndex; }

            set
            {
                _SquaredNumIndex = value;
                this.OnPropertyChanged(() => SquaredNumIndex);
            }
        }

        /// <summary>
        /// Holds the combo text, such as "50次" or "无限次". BeginPatrolExcute parses the number out of
        /// it.
        /// </summary>
        private string _PatrolTimes;
        /// <summary>
        /// 轮巡次数
        /// </summary>
        public string PatrolTimes
        {
            get { return _PatrolTimes; }

            set
            {
                _PatrolTimes = value;
                this.OnPropertyChanged(() => PatrolTimes);
            }
        }

        private int _PatrolTimesIndex;
        /// <summary>
        /// 轮巡次数索引
        /// </summary>
        public int PatrolTimesIndex
        {
            get { return _PatrolTimesIndex; }

            set
            {
                _PatrolTimesIndex = value;
                this.OnPropertyChanged(() => PatrolTimesIndex);
            }
        }

        /// <summary>
        /// When true, BeginPatrolExcute sends -1 (no limit) whatever PatrolTimes holds. The times
        /// selection handler sets it true only for "无限次".
        /// </summary>
        private bool _PatrolTimesLimit;
        /// <summary>
        /// 轮巡次数限制
        /// </summary>
        public bool IsPatrolTimesLimit
        {
            get { return _PatrolTimesLimit; }

            set
            {
                _PatrolTimesLimit = value;
                this.OnPropertyChanged(() => IsPatrolTimesLimit);
            }
        }

        private bool _StandardDefinition;
        /// <summary>
        /// 标清
        /// </summary>
        public bool IsStandardDefinition
        {
            get { return _StandardDefinition; }

            set
            {
                _StandardDefinition = value;
                this.OnPropertyChanged(() => IsStandardDefinition);
            }
        }

        private bool _HighDefinition;
        /// <summary>
        /// 高清
        /// </summary>
        public bool IsHighDefinition
        {
            get { return _HighDefinition; }

            set
            {
                _HighDefinition = value;
                this.OnPropertyChanged(() => IsHighDefinition);
            }
        }

        /// <summary>
        /// Hidden while the split is 12 or 16 and Visible for other splits. It is left at its
        /// default on load.
        /// </summary>
        private Visibility _IsHideHignDefinition;
        /// <summary>
        /// 隐藏高清
        /// </summary>
        public Visibility IsHideHignDefinition
        {
            get { return _IsHideHignDefinition; }

            set
            {
                _IsHideHignDefinition = value;
                this.OnPropertyChanged(() => IsHideHignDefinition);
            }
        }

        /// <summary>
        /// Holds the combo text, such as "4分屏". ConvertSquaredNumToInt maps it to a count.
        /// </summary>
        private string _squaredNum;
        /// <summary>
        /// 分屏数
        /// </summary>
        public string SquaredNum
        {
            get { return _squaredNum; }
            set
            {
                _squaredNum = value;
                this.OnPropertyChanged(() => SquaredNum);
            }
        }
        /// <summary>
        /// Set true when the 12 or 16 split is chosen, and false when any other split is chosen.
        /// </summary>
        private bool _isTipChooseSqaredNum;
        /// <summary>
        /// 提示选择分屏数
        /// </summary>
        public bool IsTipChooseSqaredNum
        {
            get { return _isTipChooseSqaredNum; }
            set
            {
                _isTipChooseSqaredNum = value;
                this.OnPropertyChanged(() => IsTipChooseSqaredNum);
            }
        }

        /// <summary>
        /// Set true when high definition is asked for while the split is 12 or 16 and is refused.
        /// </summary>
        private bool _isTipChooseDefinition;
        /// <summary>
        /// 提示选择选择清晰度
        /// </summary>
        public bool IsTipChooseDefinition
        {
            get { return _isTipChooseDefinition; }
            set
            {
                _isTipChooseDefinition = value;
                this.OnPropertyChanged(() => IsTipChooseDefinition);
            }
        }

        /// <summary>
        /// This and IsStepbyStepOnScreen are kept opposite by PullFlowChecked. BeginPatrolExcute
        /// sends 0 for multi-screen and 1 for step by step.
        /// </summary>
        private bool _MultiScreen;
        /// <summary>
        /// 多屏同时拉流
        /// </summary>
        public bool IsMultiScreen
        {
            get { return _MultiScreen; }

            set
            {
                _MultiScreen = value;
                this.OnPropertyChanged(() => IsMultiScreen);
            }
        }

        private bool _StepbyStepOnScreen;
        /// <summary>
        /// 逐屏逐步拉流
        /// </summary>
        public bool IsStepbyStepOnScreen
        {
            get { return _StepbyStepOnScreen; }

            set
            {
                _StepbyStepOnScreen = value;
                this.OnPropertyChanged(() => IsStepbyStepOnScreen);
            }
        }

        /// <summary>
        /// Starts true and is reset to true on every load. BeginPatrolExcute copies it into
        /// m_IsOnlyOnline.
        /// </summary>
        private bool _IsOnlyOnline = true;
        /// <summary>
        /// 仅在线设备
        /// </summary>
        public bool IsOnlyOnline
        {
            get { return _IsOnlyOnline; }

            set
            {
                _IsOnlyOnline = value;
                this.OnPropertyChanged(() => IsOnlyOnline);
            }
        }

        #endregion
        /// <summary>
        /// Runs on the page's Loaded command. It must run before BeginPatrolExcute, which closes
        /// the window found through the page stored here.
        /// </summary>
        private void PatrolGroupPage_Loaded(object obj)
        {
            uc_PatrolGroupPage = obj as PatrolGroupPage;

            PatrolInterval = SaveSettingData.PatrolInterval;
            // Turns the saved interval text into its index, for example "2分" gives 6. Text not
            // listed gives 1, the same as "20秒", while PatrolInterval keeps the unlisted text.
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
                case "2分":
                    PatrolIntervalIndex = 6;
                    break;
                case "3分":
                    PatrolIntervalIndex = 7;
                    break;
                case "4分":
                    PatrolIntervalIndex = 8;
                    break;
                case "5分":
                    PatrolIntervalIndex = 9;
                    break;
                case "10分":
                    PatrolIntervalIndex = 10;
                    break;
                case "15分":
                    PatrolIntervalIndex = 11;
                    break;
                case "20分":
                    PatrolIntervalIndex = 12;
                    break;
                default:
                    PatrolIntervalIndex = 1;
                    break;
            }

            PatrolTimes = SaveSettingData.PatrolTimes;
            // Turns the saved times text into its index. Text not listed gives 0, the same as
            // "无限次", while PatrolTimes keeps the unlisted text.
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
            // Comes from its own saved setting rather than from PatrolTimes, so the two can
            // disagree until the times selection changes.
            IsPatrolTimesLimit = SaveSettingData.IsPatrolTimesLimit;
            // Definition, pull mode and the online-only filter are not restored. Every load resets
            // them to standard, multi-screen and online only.
            IsStandardDefinition = true;
            IsHighDefinition = false;
            IsMultiScreen = true;
            IsStepbyStepOnScreen = false;
            IsOnlyOnline = true;

            // The split is reset to four screens on every load. IsHideHignDefinition is not
            // touched, so the high-definition option keeps its current visibility.
            SquaredNum = "4分屏";
            // Builds a new collection of window IDs from the TV wall manager and selects the first
            // ID when there is one. The explicit notification is needed because the property
            // raises none itself.
            PatrolWinIdList = new ObservableCollection<int>(MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllWinId());
            if (PatrolWinIdList?.Count() > 0)
            {
                PatrolWinId = PatrolWinIdList[0];
            }
            this.OnPropertyChanged(() => PatrolWinIdList);

            //绑定我的分组数据 
            RefreshMyGroupData(null);
        }

        /// <summary>
        /// Removes the group-data and group-refresh listeners and the collection handler. The
        /// patrol-device listener added in the constructor stays registered.
        /// </summary>
        private void PatrolGroupPage_Closing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyPatrolMyGroupData, BindMyGroupData);
            EventMgr.RemoveListener(EventId.NotifyMyGroupDataToCtl, RefreshMyGroupData);

            MyGroupDataList.CollectionChanged -= CameraItemCollection_CollectionChanged;
        }

        //绑定我的分组数据
        private void InitBindMyGroupData(object obj)
        {
            // Expects the dictionary returned by GroupDataMgr.GetAllMyGroupDataList. The whole
            // list is rebuilt in one synchronous UI call.
            var myGroupDataDic = obj as Dictionary<string, MyGroupItem>;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化绑定轮巡分组数据", () =>
            {
                DateTime beginTime = DateTime.Now;

                MyGroupDataList.Clear();
                foreach (var gd in myGroupDataDic.Values)
                {
                    // Groups whose deviceCount is 0 get a disabled check box, so they cannot be
                    // checked from the tree.
                    var item = TreeDataManager.Instance().CreatGroupRegionNode(gd, TreeViewArea.MainWindowLeft);

                    if (gd.deviceCount > 0)
                    {
                        item.IsCheckBoxEnable = true;
                    }
                    else
                    {
                        item.IsCheckBoxEnable = false;
                    }

                    item.IsExpand = false;


                    // Checking this node later sends a device-list request while the node has no
                    // children. BindMyGroupData detaches the handler once devices arrive.
                    item.PropertyChanged += CItem_PropertyChanged;

                    // The handler is attached before IsChecked is set and BindDeviceData runs
                    // after. If setting IsChecked raises PropertyChanged, the check sees Children
                    // as CreatGroupRegionNode left it and sends a request when that is empty.
                    if (!string.IsNullOrWhiteSpace(m_GroupId) && item.id == m_GroupId)
                    {
                        item.IsChecked = true;
                    }
                    //绑定当前组下面的设备列表
                    BindDeviceData(gd, item);
                    MyGroupDataList.Add(item);
                }

                // Clear raises a Reset that CameraItemCollection_CollectionChanged ignores, so the
                // button state is set here directly: collapsed first, then shown when no group was
                // added.
                NoDataAddGroupBtnVisiable = Visibility.Collapsed;
                if (MyGroupDataList.Count < 1 && NoDataAddGroupBtnVisiable != Visibility.Visible)
                {
                    //如果加载失败，显示按钮
                    NoDataAddGroupBtnVisiable = Visibility.Visible;
                }

                // Elapsed time for the rebuild is written to the console only.
                var endTime = DateTime.Now;
                TimeSpan elapsed = endTime.Subtract(beginTime);
                Console.WriteLine("绑定轮巡-我的分组数据耗时：" + elapsed.ToString());
            });
        }

        /// <summary>
        /// 登录用户信息页面跳转到刷新我的分组页面后，选中分组并进入轮巡方式界面
        /// </summary>
        /// <param name="groupId"></param>
        public void SelectGroupGotoVideoPatrol(string groupId)
        {
            // Only stores the id. The group is checked on the next InitBindMyGroupData run, from a
            // load or a NotifyMyGroupDataToCtl event.
            m_GroupId = groupId;
        }

        private void RefreshMyGroupData(object pArgs)
        {
            // The event argument is ignored. Group data is always read again from GroupDataMgr.
            var myGroupData = GroupDataMgr.GetAllMyGroupDataList();
            InitBindMyGroupData(myGroupData);
        }

        private void PatrolGroupDevice(object pArgs)
        {
            // Queued at Background priority. It copies treeType from the event's item onto the
            // device with the same id, searching only under the first checked group. It returns
            // silently when the id is null, no group is checked or the device is not found.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
            {
                CameraItemVM cItem = pArgs as CameraItemVM;
                if (cItem.id == null)
                {
                    return;
                }
                CameraItemVM myGroupItem = MyGroupDataList.FirstOrDefault(p => p.IsChecked);
                if (myGroupItem == null)
                {
                    return;
                }
                CameraItemVM deviceItem = myGroupItem.Children.FirstOrDefault(p => p.id == cItem.id);
                if (deviceItem == null)
                {
                    return;
                }
                deviceItem.treeType = cItem.treeType;
            }, DispatcherPriority.Background);
        }

        //绑定轮巡分组数据
        public void BindMyGroupData(object pArgs)
        {
            // A null argument only hides the wait indicator, so a request that yields no data does
            // not leave the indicator spinning.
            if (pArgs == null)
            {
                IsShownWaitingGif = false;
                return;
            }
            var myGroupItem = pArgs as MyGroupItem;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("绑定轮巡分组设备数据", () =>
            {
                // SingleOrDefault needs at most one group with this id. A response for a group
                // that is no longer listed is dropped.
                var pItem = MyGroupDataList.SingleOrDefault(t => t.id == myGroupItem.groupId);
                if (pItem == null)
                {
                    return;
                }
                // Clearing first means a repeated response replaces the children instead of adding
                // copies.
                pItem.Children.Clear();

                if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
                {
                    // This runs after the Clear above, so Children.Count is 0 here and the value
                    // is true.
                    bool isExpand = pItem.IsExpand || pItem.Children.Count < 1;
                    pItem.HasChildren = myGroupItem.hasChildren;
                    //刷新异步
                    if (myGroupItem.myGroupDeviceModelList.Count() > 100)
                    {
                        foreach (var item in myGroupItem.myGroupDeviceModelList)
                        {
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步绑定轮巡分组设备数据", () =>
                            {
                                var groupItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, false);
                                pItem.Children.Add(groupItem);
                                if (item == myGroupItem.myGroupDeviceModelList.Last())
                                {
                                    IsShownWaitingGif = false;
                                }
                            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                        }
                    }
                    else
                    {
                        // With 100 or fewer devices, all nodes are added in this call and the
                        // indicator is hidden straight away.
                        foreach (var item in myGroupItem.myGroupDeviceModelList)
                        {
                            var groupItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, false);
                            pItem.Children.Add(groupItem);
                            pItem.IsExpand = isExpand;
                        }
                        IsShownWaitingGif = false;
                    }

                    // Once devices are bound, checking this group no longer sends a request. This
                    // happens in both branches, even while queued adds are still pending.
                    pItem.PropertyChanged -= CItem_PropertyChanged;
                    return;
                }

                // Reached when the response has no devices. The handler stays attached, so
                // checking the group again sends a new request.
                IsShownWaitingGif = false;
            });
        }

        /// <summary>
        /// Only a change to IsChecked matters, and only when the node became checked and has no
        /// children. Unchecking sends nothing.
        /// </summary>
        private void CItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                var citem = sender as CameraItemVM;
                if (citem != null && citem.IsChecked && citem.Children.Count < 1)
                {
                    // Asks for page 1 with size 9999, so one response is meant to carry the
                    // group's whole device list. The state array carries the group id and the
                    // "PatrolGroup" tag along with the request.
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("groupId", citem.id);
                    dic.Add("pageNo", "1");
                    dic.Add("pageSize", "9999");
                    HttpMgr.SendPost(S_MyGroupDeviceList._ID, S_MyGroupDeviceList._URL, dic, new object[] { citem.id, "PatrolGroup" });
                    IsShownWaitingGif = true;
                }
            }
        }

        //绑定设备数据
        private void BindDeviceData(MyGroupItem myGroupItem, CameraItemVM pItem)
        {
            // Builds device nodes from data already in the group model and skips null entries.
            // Unlike BindMyGroupData, it neither clears existing children nor detaches the
            // IsChecked handler.
            if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
            {
                foreach (var item in myGroupItem.myGroupDeviceModelList)
                {
                    if (item != null)
                    {
                        var groupItem = TreeDataManager.Instance().CreatGroupDeviceNode(item, myGroupItem.groupId, false, false);
                        pItem.Children.Add(groupItem);
                    }
                }
            }
        }

        /// <summary>
        /// 回到UC_VideoPatrol页面 
        /// </summary>
        /// <param name="obj"></param>
        private void PrePageExcute(object obj)
        {
            // Logs the back action before the page is hidden.
            TalleViaLogHelper.AddTalleViaLogByAction("01100406", "工作台_发起轮巡_下一步_返回");

            // Hides this page and clears IsShowPatrolGroupPage on the host window's view model. It
            // also puts the three mode rectangles back at top 160 and left 217, 400 and 582, and
            // restores the title for choosing a patrol mode.
            var page = obj as PatrolGroupPage;
            if (page != null)
            {
                page.Visibility = Visibility.Hidden;
                var win = Window.GetWindow(page) as PatrolModeWindow;
                var vm = win.DataContext as PatrolModeWindowVM;
                vm.IsShowPatrolGroupPage = false;

                vm.m_PatrolModeWindow.rec1.Margin = new Thickness(217, 160, 0, 0);
                vm.m_PatrolModeWindow.rec2.Margin = new Thickness(400, 160, 0, 0);
                vm.m_PatrolModeWindow.rec3.Margin = new Thickness(582, 160, 0, 0);
                if (win != null)
                {
                    win.txtTitle.Content = "选择轮巡方式";
                }
            }
        }
        /// <summary>
        /// 开始轮询
        /// </summary>
        /// <param name="obj"></param>
        private async void BeginPatrolExcute(object obj)
        {
            // Order matters: validate the selection, collect the checked groups, convert each
            // setting, adjust for the TV wall, then notify and close.
            TalleViaLogHelper.AddTalleViaLogByAction("01100407", "工作台_发起轮巡_下一步_开始轮巡");

            if (!CheckMyGroupDataIsRight())
            {
                return;
            }
            ObservableCollection<CameraItemVM> groupSource = GetMyGroupDataByCheck();

            PatrolModeData patrolModeData = new PatrolModeData();
            patrolModeData.MyGroupDataList = groupSource;
            patrolModeData.m_Definition = IsHighDefinition ? 1 : 0;
            patrolModeData.m_PullFlowType = IsMultiScreen ? 0 : 1;
            // "分" is tested first and the last character is cut off. "2分" gives 2 × 60 = 120
            // seconds, and "30秒" gives 30. Text with neither unit is parsed whole, and any text
            // that fails to parse gives 0.
            if (PatrolInterval.Contains("分"))
            {
                patrolModeData.m_PatrolInterval = ConvertToInt32(PatrolInterval.Substring(0, PatrolInterval.Length - 1)) * 60;
            }
            else if (PatrolInterval.Contains("秒"))
            {
                patrolModeData.m_PatrolInterval = ConvertToInt32(PatrolInterval.Substring(0, PatrolInterval.Length - 1));
            }
            else
            {
                patrolModeData.m_PatrolInterval = ConvertToInt32(PatrolInterval);
            }
            // "50次" gives 50. Either the limit flag or the "无限次" text gives -1.
            if (IsPatrolTimesLimit || PatrolTimes == "无限次")
            {
                patrolModeData.m_PatrolTimes = -1;
            }
            else
            {
                if (PatrolTimes.Contains("次"))
                {
                    patrolModeData.m_PatrolTimes = ConvertToInt32(PatrolTimes.Substring(0, PatrolTimes.Length - 1));
                }
                else
                {
                    patrolModeData.m_PatrolTimes = ConvertToInt32(PatrolTimes);
                }
            }
            patrolModeData.m_PatrolType = PatrolType;
            patrolModeData.m_PatrolOrigin = PatrolOrigin;
            patrolModeData.m_WinId = PatrolWinId;
            // The split comes from the chosen combo text. On the TV wall page it may be replaced
            // just below.
            patrolModeData.m_SquaredNum = ConvertSquaredNumToInt();
            // On the TV wall page, the abilities of the current TV are released and then applied
            // again, each awaited in turn, before the window's free block count is read.
            // PatrolType 1 keeps the chosen split.
            if (PageHelper.IsPage("TvWallCtrl"))
            {
                await TvManagerRemoteService.Instance.BatchReleaseAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);
                await TvManagerRemoteService.Instance.BatchApplyAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);
                if (PatrolType == 0)
                {
                    patrolModeData.m_SquaredNum = MultiTvWallManager<IBlockGridItemSelector>.Instance.AvailableBlockCountByWinId(PatrolWinId);
                }
                else if (PatrolType == 2)
                {
                    //多组模式计算分屏数
                    patrolModeData.m_SquaredNum = MultiTvWallManager<IBlockGridItemSelector>.Instance.AvailableBlockCountByWinId(PatrolWinId);
                    // In mode 2, a window with no free blocks stops the start with a message. The
                    // window stays open so another window can be picked.
                    if (patrolModeData.m_SquaredNum == 0)
                    {
                        MessageBox_Ext.Show($"窗口{PatrolWinId}不可用，请选择其他窗口！");
                        return;
                    }
                }
            }

            patrolModeData.m_IsOnlyOnline = IsOnlyOnline;

            //发送消息到VideoPatrolVM轮巡
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrol, patrolModeData, false);
            Window.GetWindow(uc_PatrolGroupPage).Close();
            //发送消息锁定预览控制面板，防止开始画面上墙时，处于解锁状态
            EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, false, false);
        }

        /// <summary>
        /// Any conversion failure gives 0. Convert.ToInt32 also returns 0 for a null string, so
        /// null text gives 0 as well.
        /// </summary>
        private int ConvertToInt32(string str)
        {
            int i = 0;
            try
            {
                i = Convert.ToInt32(str);
            }
            catch
            {
                i = 0;
            }
            return i;
        }

        private int ConvertSquaredNumToInt()
        {
            int squaredNumInt = 0;
            // Text not listed gives 0. In multi-group mode that fails the check, since at least
            // two groups must fit into the split count.
            switch (SquaredNum)
            {
                case "1分屏":
                    squaredNumInt = 1;
                    break;
                case "4分屏":
                    squaredNumInt = 4;
                    break;
                case "5分屏":
                    squaredNumInt = 5;
                    break;
                case "6分屏":
                    squaredNumInt = 6;
                    break;
                case "8分屏":
                    squaredNumInt = 8;
                    break;
                case "9分屏":
                    squaredNumInt = 9;
                    break;
                case "16分屏":
                    squaredNumInt = 16;
                    break;
                case "12分屏":
                    squaredNumInt = 12;
                    break;
                default:
                    break;
            }
            return squaredNumInt;
        }
        /// <summary>
        /// 分屏数选择改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void SquaredNumSelectionChanged(object obj)
        {
            // Logs the action, then reads the chosen ComboBoxItem text as the new split.
            TalleViaLogHelper.AddTalleViaLogByAction("01100401", "工作台_发起轮巡_下一步_分屏数量");
            ComboBox select = obj as ComboBox;
            SquaredNum = (select.SelectedValue as ComboBoxItem).Content.ToString();

            // Any split change resets definition to standard. The 12 and 16 splits then show the
            // tip and hide high definition, and any other split clears both tips and shows high
            // definition again.
            IsHighDefinition = false;
            IsStandardDefinition = true;
            if (SquaredNum == "16分屏" || SquaredNum == "12分屏")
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
        /// 轮巡间隔选择改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolIntervalSelectionChangedExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("01100404", "工作台_发起轮巡_下一步_轮巡间隔");

            // Logs the action, then reads the chosen ComboBoxItem text as the new interval.
            ComboBox select = obj as ComboBox;
            PatrolInterval = (select.SelectedValue as ComboBoxItem).Content.ToString();
        }
        /// <summary>
        /// 轮巡次数选择改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolTimesSelectionChangedExcute(object obj)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("01100405", "工作台_发起轮巡_下一步_轮巡次数");

            // Logs the action, then reads the chosen ComboBoxItem text as the new times setting.
            ComboBox select = obj as ComboBox;
            PatrolTimes = (select.SelectedValue as ComboBoxItem).Content.ToString();
            // Only "无限次" sets the flag, which then makes BeginPatrolExcute send -1.
            IsPatrolTimesLimit = PatrolTimes == "无限次" ? true : false;
        }
        /// <summary>
        /// 清晰度选择改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void DefinitionChecked(object obj)
        {
            CheckBox select = obj as CheckBox;
            string content = select.Content as string;
            // The two checkboxes act as an exclusive pair: unchecking one selects the other, except
            // that the 12 and 16 split counts keep standard definition selected. Only
            // "标清" and "高清" contents are handled.
            switch (content)
            {
                case "标清":
                    {
                        TalleViaLogHelper.AddTalleViaLogByAction("01100402", "工作台_发起轮巡_下一步_标清");
                        if (select.IsChecked.Value)
                        {
                            IsStandardDefinition = true;
                            IsHighDefinition = false;
                            IsTipChooseDefinition = false;
                        }
                        else
                        {
                            IsStandardDefinition = false;
                            IsHighDefinition = true;
                            // Example: with "16分屏", unchecking 标清 would switch to high definition,
                            // so standard is put back and the definition tip is shown.
                            if (SquaredNum == "16分屏" || SquaredNum == "12分屏")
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
                    }
                case "高清":
                    {
                        TalleViaLogHelper.AddTalleViaLogByAction("01100403", "工作台_发起轮巡_下一步_高清");
                        if (select.IsChecked.Value)
                        {
                            IsStandardDefinition = false;
                            IsHighDefinition = true;
                            // Checking 高清 while the split is 12 or 16 is refused the same way:
                            // standard stays selected and the tip is shown.
                            if (SquaredNum == "16分屏" || SquaredNum == "12分屏")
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
        /// <summary>
        /// 拉流方式选择改变事件
        /// </summary>
        /// <param name="obj"></param>
        private void PullFlowChecked(object obj)
        {
            // Keeps the two pull checkboxes exclusive the same way as the definition pair, with no
            // split exception. Any other checkbox text is ignored.
            CheckBox select = obj as CheckBox;
            string content = select.Content as string;
            switch (content)
            {
                case "多屏同时拉流":
                    {
                        if (select.IsChecked.Value)
                        {
                            IsMultiScreen = true;
                            IsStepbyStepOnScreen = false;
                        }
                        else
                        {
                            IsMultiScreen = false;
                            IsStepbyStepOnScreen = true;
                        }
                        break;
                    }
                case "逐屏分步拉流":
                    {
                        if (select.IsChecked.Value)
                        {
                            IsMultiScreen = false;
                            IsStepbyStepOnScreen = true;
                        }
                        else
                        {
                            IsMultiScreen = true;
                            IsStepbyStepOnScreen = false;
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// 选择展开项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            // Only non-camera nodes react. The node is expanded, the wait indicator is shown and
            // PatrolTreeViemItemExpanded(true) is called on it.
            CameraItemVM citem = (sender as TreeView).SelectedValue as CameraItemVM;
            if (citem == null)
            {
                return;
            }

            if (citem.TreeNodeType != TreeNodeType.Camera)
            {
                citem.IsExpand = true;

                IsShownWaitingGif = true;
                citem.PatrolTreeViemItemExpanded(true);
            }
        }
        /// <summary>
        /// 检查选择的数据是否合理
        /// </summary>
        /// <returns></returns>
        private bool CheckMyGroupDataIsRight()
        {
            // A checked group with no children fails at once, naming that group. Otherwise only
            // checked groups are counted.
            int CheckCount = 0;
            foreach (var citem in MyGroupDataList)
            {
                if (citem.IsChecked)
                {
                    if (citem.Children == null || citem.Children.Count == 0)
                    {
                        MessageBox_Ext.Show(citem.DisplayName + "不存在设备，请重新选择！");
                        return false;
                    }
                    else
                    {
                        CheckCount++;
                    }
                }
            }
            string patrolType = "单组平铺模式";
            // Mode 0 needs exactly one group. Mode 1 needs at least two and no more than the split
            // count, so five groups with "4分屏" fail. Mode 2 needs at least two. Any other
            // PatrolType passes without a count check.
            switch (PatrolType)
            {
                case 0:
                    patrolType = PatrolOrigin == 0 ? "单组平铺模式" : "单组多窗模式";
                    if (CheckCount > 1)
                    {
                        MessageBox_Ext.Show(patrolType + "只允许选择一个分组，请重新选择！");
                        return false;
                    }
                    if (CheckCount < 1)
                    {
                        MessageBox_Ext.Show(patrolType + "需要选择一个分组，请选择！");
                        return false;
                    }
                    break;
                case 1:
                    patrolType = "多组并行模式";
                    if (CheckCount < 2)
                    {
                        MessageBox_Ext.Show(patrolType + "至少选择两个分组，请重新选择！");
                        return false;
                    }
                    if (CheckCount > ConvertSquaredNumToInt())
                    {
                        MessageBox_Ext.Show("选择的分组数量大于播放分屏数量，请重新选择！");
                        return false;
                    }
                    break;
                case 2:
                    patrolType = PatrolOrigin == 0 ? "多组串行模式" : "多组单窗模式";
                    if (CheckCount < 2)
                    {
                        MessageBox_Ext.Show(patrolType + "至少选择两个分组，请重新选择！");
                        return false;
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// 获取选择的分组数据
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<CameraItemVM> GetMyGroupDataByCheck()
        {
            // Uses the same filter as the validation and keeps the list order. It returns a new
            // collection holding the same node objects.
            ObservableCollection<CameraItemVM> ActiveGroupDataList = new ObservableCollection<CameraItemVM>();
            foreach (var citem in MyGroupDataList)
            {
                if (citem.IsChecked && citem.Children != null && citem.Children.Count > 0)
                {
                    ActiveGroupDataList.Add(citem);
                }
            }
            return ActiveGroupDataList;
        }

        /// <summary>
        /// An Add hides the no-data button. A Remove shows it when the list becomes empty.
        /// </summary>
        private void CameraItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && NoDataAddGroupBtnVisiable == Visibility.Visible)
            {
                NoDataAddGroupBtnVisiable = Visibility.Collapsed;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && NoDataAddGroupBtnVisiable == Visibility.Collapsed && MyGroupDataList.Count < 1)
            {
                NoDataAddGroupBtnVisiable = Visibility.Visible;
            }
        }

        /// <summary>
        /// MyGroupDataNoDataUserControl页面添加分组指令
        /// </summary>
        /// <param name="obj"></param>
        private void AddGroupExcute(object obj)
        {
            // AddGroup_Click ignores both of its arguments, so a null RoutedEventArgs is enough.
            AddGroup_Click(obj, null);
        }

        public void AddGroup_Click(object obj, RoutedEventArgs e)
        {
            // Opens a modal add-group dialog, 580 by 260 and centered on the screen. The group
            // list is not refreshed here; RefreshMyGroupData runs only on load or when
            // NotifyMyGroupDataToCtl is raised.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的分组添加分组弹窗", () =>
            {
                AddGroupCtrl addGroupWindow = new AddGroupCtrl();
                addGroupWindow.Width = 580.0;
                addGroupWindow.Height = 260.0;
                addGroupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                addGroupWindow.ShowDialog();
            });
        }
    }
}
