/*
 * Builds and maintains a single shared cascade device tree that loads piece by piece, in response
 * to events sent after data requests. Init attaches event listeners, requests the tree from
 * CusDeviceMgr and posts a device-count request, and the answers come back through the EventMgr
 * callbacks. For top-level and sub-level data, the old nodes are first cleared on a worker through
 * AsyncExecuteHelper, and then the nodes are rebuilt on the UI thread through TreeDataManager,
 * which is also asked for statistics and online counts. Device pages are appended with one queued
 * UI operation per device, and m_watingDeviceData blocks further "load more" requests until the
 * page is finished. Other handlers update online state, playing state, coordinates and loading
 * placeholders in place.
 */
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.RunData;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.SaveData;
using CyveNo.Views.CascadeTreeView.Vms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace CyveNo.ViewModels
{
    public class CascadeListVM : ListVMAbstract
    {
        /// <summary>
        /// 刷新DeviceTree异步过程中，清空数据操作
        /// </summary>
        DispatcherOperation mDispatcherOperation = null;

        /// <summary>
        /// Created on the first GetInstance call while padlock is held, and set back to null by
        /// DisposeInstance, so the next GetInstance builds a new instance whose constructor runs
        /// Init and subscribes again.
        /// </summary>
        private static CascadeListVM instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// 正在等待设备信息击中时，限制出发查看更多
        /// </summary>
        private bool m_watingDeviceData = false;

        /// <summary>
        /// 获得单例
        /// </summary>
        /// <returns>单例</returns>
        public static CascadeListVM GetInstance()
        {
            // The lock stops two threads that call at the same time from each building an
            // instance, since each instance adds its own set of listeners in Init.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new CascadeListVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// 释放单例
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            // After Dispose the field is cleared, so a later GetInstance call creates a new view
            // model instead of returning the disposed one.
            instance.Dispose();
            instance = null;
        }

        private Visibility _noDataViewVisiable = Visibility.Visible;
        /// <summary>
        /// Starts Visible, is set Collapsed when top-level data with at least one entry arrives,
        /// and is set Visible again when that data is null or empty.
        /// </summary>
        public Visibility NoDataViewVisiable
        {
            get
            {
                return _noDataViewVisiable;
            }
            set
            {
                _noDataViewVisiable = value;
                OnPropertyChanged(()=>this.NoDataViewVisiable);
            }
        }

        private Visibility _searchTipsVisiable = Visibility.Collapsed;
        public Visibility SearchTipsVisiable
        {
            get
            {
                return _searchTipsVisiable;
            }
            set
            {
                _searchTipsVisiable = value;
                OnPropertyChanged(()=>this.SearchTipsVisiable);
            }
        }

        /// <summary>
        /// Default empty-tree message, which RefreshTreeView writes back on every full refresh.
        /// </summary>
        private string _noDataTips = "您暂无级联管理";
        public string NoDataTips
        {
            get
            {
                return _noDataTips;
            }
            set
            {
                _noDataTips = value;
                OnPropertyChanged(()=>this.NoDataTips);
            }
        }

        private Visibility _searchMoreVisiable = Visibility.Collapsed;
        public Visibility SearchMoreVisiable
        {
            get
            {
                return _searchMoreVisiable;
            }
            set
            {
                _searchMoreVisiable = value;
                OnPropertyChanged(()=>this.SearchMoreVisiable);
            }
        }

        /// <summary>
        /// The search type and content last accepted; a full refresh or a blank search replaces it
        /// with a new SearchTreeModel, and a valid search replaces it with the event's Info.
        /// </summary>
        private SearchTreeModel m_searchTreeModel;


        /// <summary>

        /// 记录搜索框当前的搜索类型和内容

        /// </summary>

        public void UpdateCurrentSearchMadel(SearchTreeModel searchTreeModel)

        {

            m_searchTreeModel = searchTreeModel;

        }

        /// <summary>
        /// 右侧按钮command，刷新整个树
        /// </summary>
        public CommandBase RightBtnClickCmd { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CascadeListVM()
        {
            // Because Init runs here, the tree request and the count request are sent as soon as
            // the instance is built.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            NoDataViewVisiable = Visibility.Visible;

            // Listeners are attached before GetCusDeviceTree is called, so the callbacks that
            // carry its result are registered when they fire.
            AddListener();
            CusDeviceMgr.GetCusDeviceTree();
            // Passes null because the count refresh ignores its argument; the answer arrives later
            // through OnCheckDeviceCount.
            HandleCheckDeviceCountToRefresh(null);
            // The right-hand button runs a full tree refresh through RightBtnExcute.
            RightBtnClickCmd = new CommandBase(RightBtnExcute);
        }

        private void RightBtnExcute(object obj)
        {
            this.RefreshTreeView(null, null);
        }

        /// <summary>
        /// 刷新整个树
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // Aborts the most recently queued device insertion from CallBackDeviceList if it is
            // still pending or running, so that device is not added to a tree that is about to be
            // cleared.
            if (mDispatcherOperation != null)
            {
                if (mDispatcherOperation.Status == DispatcherOperationStatus.Executing
                    || mDispatcherOperation.Status == DispatcherOperationStatus.Pending)
                {
                    mDispatcherOperation.Abort();
                }
            }

            // Resets every overlay to hidden and the tip text to its default before reloading.
            NoDataTips = "您暂无级联管理";
            NoDataViewVisiable = Visibility.Collapsed;
            SearchTipsVisiable = Visibility.Collapsed;
            SearchMoreVisiable = Visibility.Collapsed;
            m_searchTreeModel = new SearchTreeModel();
            // Broadcasting an empty SearchTreeModel tells listeners to drop the current search
            // before the tree is fetched again.
            EventMgr.TriggerEvent(EventId.NotifyMyCascadeListToSearch, m_searchTreeModel);
            CusDeviceMgr.ClearCusDeviceTree();
            CusDeviceMgr.GetCusDeviceTree();
            // After the tree is cleared and requested again, the cached device states are dropped
            // and the map gets an empty device dictionary, so it does not show devices from the
            // old tree.
            TreeDataManager.Instance().requestClearAllDeviceStatusCache();
            //更新地图设备数据
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, new Dictionary<string, DeviceItem>());
            HandleCheckDeviceCountToRefresh(null);
        }

        /// <summary>
        /// 刷新选定的节点
        /// </summary>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // GB28181 device nodes are never refreshed, and nothing is refreshed while
            // CusDeviceMgr.m_LocalDeviceTreeDict holds any entry; SelectItem must not be null.
            if (SelectItem.TreeNodeType == (int) ETreeNodeType.gb28181DeviceType)
            {
                return;
            }

            if (CusDeviceMgr.m_LocalDeviceTreeDict.Count > 0)
                return;

            // hiDevice nodes are skipped; for group nodes the paging state of the matching
            // organization is cleared first, so expanding again starts from the first page.
            if (SelectItem.TreeNodeType != (int) ETreeNodeType.hiDevice)
            {
                LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName));

                if (SelectItem.TreeNodeType == (int) ETreeNodeType.group)
                {
                    CusDeviceMgr.ClearPage(CusDeviceMgr.GetOrganizationDeviceItem(SelectItem.id, -1, CusDeviceMgr.GetAllOrganizationCusDevice()));
                }

                if (mDispatcherOperation != null)
                {
                    if (mDispatcherOperation.Status == DispatcherOperationStatus.Executing
                        || mDispatcherOperation.Status == DispatcherOperationStatus.Pending)
                    {
                        mDispatcherOperation.Abort();
                    }
                }

                // Setting IsExpand and calling TreeViemItemExpanded(true) makes the node ask for
                // its children again, and the answers come back through the callbacks below.
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 加载设备下一页数据
        /// </summary>
        /// <param name="SelectItem">选定的节点</param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // Returns without a request when the node shows no load-more entry, or while an
            // earlier page is still awaited.
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }

            if (m_watingDeviceData)
            {
                return;
            }

            // The flag is set before the request is sent; CallBackDeviceList and
            // CallBackDeviceListNetError clear it on every path they finish, so exactly one page
            // request can be in flight.
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        /// <summary>
        /// 增加监听
        /// </summary>
        private void AddListener()
        {
            // The top-level event and the all-regions event share
            // CallBackTopReginWithGroupDataList, so both rebuild the whole tree.
            SquaredAction.NotifyLeftListToExpandTreeHandler += NotifyLeftListToExpandTree;
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListForCus, new EventCallBack(CallBackTopReginWithGroupDataList));
            EventMgr.AddListener(EventId.NotifyGetAllReginWithGroupListForCus, new EventCallBack(CallBackTopReginWithGroupDataList));
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, new EventCallBack(CallBackReginWithGroupDataList));
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, new EventCallBack(CallBackDeviceList));
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, new EventCallBack(CallBackDeviceListNetError));
            EventMgr.AddListener(EventId.DeviceLineState, new EventCallBack(CallDeviceState));
            EventMgr.AddListener(S_CheckDeviceCount._ID, new EventCallBack(OnCheckDeviceCount));
            EventMgr.AddListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
            EventMgr.AddListener(EventId.NotifyLoadingDevices, new EventCallBack(CallBackLoadingDevices));
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, new EventCallBack(CallBackDevicePlayingStatus));
            EventMgr.AddListener(EventId.NotifyMyCascadeListToRefresh, HandleMyCascadeListToRefresh);
            EventMgr.AddListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 去掉监听
        /// </summary>
        private void RemoveListener()
        {
            // New delegate instances can be passed to RemoveListener because .NET delegates
            // compare equal when they have the same target and method.
            SquaredAction.NotifyLeftListToExpandTreeHandler -= NotifyLeftListToExpandTree;
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListForCus, new EventCallBack(CallBackTopReginWithGroupDataList));
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForCus, new EventCallBack(CallBackTopReginWithGroupDataList));
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, new EventCallBack(CallBackReginWithGroupDataList));
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, new EventCallBack(CallBackDeviceList));
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, new EventCallBack(CallBackDeviceListNetError));
            EventMgr.RemoveListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
            EventMgr.RemoveListener(EventId.DeviceLineState, new EventCallBack(CallDeviceState));
            EventMgr.RemoveListener(S_CheckDeviceCount._ID, new EventCallBack(OnCheckDeviceCount));
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, new EventCallBack(CallBackLoadingDevices));
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, new EventCallBack(CallBackDevicePlayingStatus));
            EventMgr.RemoveListener(EventId.NotifyMyCascadeListToRefresh, HandleMyCascadeListToRefresh);
            EventMgr.RemoveListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 收到通知，左侧列表展开树
        /// </summary>
        /// <param name="deviceCode"></param>
        void NotifyLeftListToExpandTree(string deviceCode)
        {
            // A deviceCode absent from the tree is only expanded, not highlighted or scrolled to.
            CameraItemVM preItem = SearchDeviceTree(CameraItemCusDeviceTree, deviceCode);
            if (preItem != null)
            {
                preItem.IsHighlight = true;
                preItem.IsSelected = true;

                ScrollToItemActions?.ForEach(a => a.Invoke(preItem));
            }

            // ExpandTree runs whether or not the device was found in the loaded tree.
            this.ExpandTree(deviceCode, "2");
        }

        /// <summary>
        /// 收到顶级数据
        /// </summary>
        /// <param name="pArgs">回调参数</param>
        void CallBackTopReginWithGroupDataList(object pArgs)
        {
            // Any payload that is not this dictionary type becomes null, and the UI step then
            // shows the no-data view.
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            // The first delegate runs on a worker thread and clears the old tree; the second runs
            // after it and hands the rebuild to the UI thread.
            AsyncExecuteHelper.AsyncExecuteContinueWith("顶级节点-逐步清空业务树数据",
            () =>
            {
                //清空 CameraItemCusDeviceTree 数据
                DateTime startTime = DateTime.Now;
                // Removes the top-level items one by one, matched by IsFirstLevel, and the time
                // taken is written to the console and the debug log.
                treeThreadHelper.RemoveDataOneByOne(CameraItemCusDeviceTree, treeThreadHelper.IsFirstLevel);

                Console.WriteLine(string.Format("清空业务树耗时：{0} 秒", DateTime.Now.Subtract(startTime).TotalSeconds));
                LogHelper.WriteLog(string.Format("清空业务树耗时：{0} 秒", DateTime.Now.Subtract(startTime).TotalSeconds), LogType.DEBUG);

                //等待 CameraItemCusDeviceTree 数据清空操作完成
                while (CameraItemCusDeviceTree.Count > 0)
                {
                    // Checks every 5 ms until the collection is empty, so the rebuild in the
                    // continuation never starts on a tree that is only partly cleared.
                    System.Threading.Tasks.Task.Delay(5).Wait();
                    LogHelper.WriteLog("等待监控目录的所有数据清空", LogType.DEBUG);
                }
                return true;
            },
            () =>
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("加载监控目录顶级节点数据",
                () =>
                {
                    // Cleared once more on the UI thread as a guard before the new list is bound.
                    CameraItemCusDeviceTree.Clear();
                    if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                    {
                        this.NoDataViewVisiable = Visibility.Collapsed;
                        ObservableCollection<CameraItemVM> currentList = new ObservableCollection<CameraItemVM>();
                        // Each entry becomes a region node; entries flagged hasChildren are also
                        // registered with TreeDataManager through SetReginWithGroupDataList.
                        foreach (var item in deviceTreeDict)
                        {
                            OrganizationDeviceItem organizationDeviceItem = item.Value;
                            var cameraItemVM = TreeDataManager.Instance().CreatRegionNode(organizationDeviceItem);
                            currentList.Add(cameraItemVM);

                            if (organizationDeviceItem.hasChildren)
                            {
                                TreeDataManager.Instance().SetReginWithGroupDataList(organizationDeviceItem);
                            }
                        }

                        DateTime bindStart = DateTime.Now;

                        // The nodes are collected in a local collection and assigned in one step
                        // instead of being added one by one to the bound tree.
                        CameraItemCusDeviceTree = currentList;

                        // Statistics and online counts are requested for the new top-level nodes
                        // with an empty region code; their answers update these nodes later.
                        TreeDataManager.Instance().requestRegionWithStatisticListNew("2", "", currentList);
                        TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", "", currentList);

                        LogHelper.WriteLog(string.Format("绑定业务树耗时：{0} 秒", DateTime.Now.Subtract(bindStart).TotalSeconds), LogType.DEBUG);
                    }
                    else
                    {
                        this.NoDataViewVisiable = Visibility.Visible;
                    }

                    // Loading is reported finished in both branches, whether or not any data came
                    // back.
                    EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                });
            });
        }

        /// <summary>
        /// 收到下级数据
        /// </summary>
        /// <param name="pArgs">回调参数</param>
        void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            // Search-result nodes are not bound into this tree, and nothing is done when the
            // matching parent node is not loaded.
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }

            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            CameraItemVM pItem = CameraItemCusDeviceTree.GetCurrentCameraItem(organizationDeviceItem);
            if (pItem == null)
                return;

            AsyncExecuteHelper.AsyncExecuteContinueWith("下级节点-逐步清空业务树数据",
            () =>
            {
                //清空 pItem 下级节点数据
                treeThreadHelper.RemoveDataOneByOne(pItem.Children, treeThreadHelper.IsContrainRegionType, false);

                return true;
            },
            () =>
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("绑定业务树下级节点数据",
                () =>
                {
                    if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                    {
                        var OrganizationItemVMList = new ObservableCollection<CameraItemVM>();
                        foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                        {
                            OrganizationDeviceItem tmpitem = item.Value;

                            //首次创建的时候应该为不选中
                            CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatRegionNode(tmpitem);

                            // A node keeps its earlier expanded state only if it already holds
                            // devices or sub-organizations; for example, a node with 3 cached
                            // devices and hasExpand true stays open, and an empty one is
                            // collapsed.
                            if (tmpitem.deviceModelList != null && tmpitem.deviceModelList.Count > 0
                                || tmpitem.organizationDeviceModelListDict != null && tmpitem.organizationDeviceModelListDict.Count > 0)
                            {
                                cameraItemVM.IsExpand = tmpitem.hasExpand;
                            }
                            else
                            {
                                cameraItemVM.IsExpand = false;
                            }

                            OrganizationItemVMList.Add(cameraItemVM);

                            //递归绑定数据
                            CameraItemCusDeviceTree = CameraItemCusDeviceTree.BindReginWithGroupDataList(cameraItemVM);

                            if (tmpitem.hasChildren)
                            {
                                TreeDataManager.Instance().SetReginWithGroupDataList(tmpitem);
                            }
                        }

                        // Statistics and online counts for the new children are requested under
                        // the parent's realRegionCode.
                        TreeDataManager.Instance().requestRegionWithStatisticListNew("2", organizationDeviceItem.realRegionCode, OrganizationItemVMList);
                        TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", organizationDeviceItem.realRegionCode, OrganizationItemVMList);
                    }
                });
            });
        }

        /// <summary>
        /// 收到设备列表数据回调
        /// </summary>
        /// <param name="pArgs">回调参数</param>
        void CallBackDeviceList(object pArgs)
        {
            // A string payload is a device code with no page attached: its loading placeholder is
            // removed and the page lock is released.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调",
                () =>
                {
                    string deviceCode = pArgs.ToString();
                    var item = CameraItemCusDeviceTree.GetCurrentCameraItem(deviceCode);
                    if (item != null)
                        item.Children.RemoveLoadingItem();
                });

                this.m_watingDeviceData = false;
                return;
            }

            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;

            // Search-result pages are ignored here, but the lock still has to be released, or
            // GetNextPage would stay blocked.
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                this.m_watingDeviceData = false;
                return;
            }

            CameraItemVM m_currentItem = null;
            TreeThreadHelper treeThreadHelper = new TreeThreadHelper();

            AsyncExecuteHelper.AsyncExecuteContinueWith("设备列表-逐步清空业务树数据",
            () =>
            {
                // With NeedRefresh the parent is found from the organization item and its device
                // children are cleared first; otherwise the page is appended under the parent of
                // the first device, so deviceModelList must not be empty.
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = CameraItemCusDeviceTree.GetCurrentCameraItem(organizationDeviceItem);

                    if (m_currentItem != null)
                    {
                        treeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, treeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else 
                {
                    m_currentItem = CameraItemCusDeviceTree.GetCurrentCameraItem(organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }

                if (m_currentItem != null && organizationDeviceItem.onlineDeviceCount != null
                    && organizationDeviceItem.deviceCount != null)
                {
                    // Shows online over total devices; for example, onlineDeviceCount 3 and
                    // deviceCount 10 give "(3/10)".
                    m_currentItem.DeviceCountFormat = string.Format("({0}/{1})", organizationDeviceItem.onlineDeviceCount, organizationDeviceItem.deviceCount);
                }
                return true;

            },
            () =>
            { 
                // This continuation runs off the UI thread; if no parent node was found, the lock
                // is released and nothing is added.
                if (m_currentItem == null)
                {
                    this.m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device is queued as its own UI operation at ContextIdle priority, so
                    // the UI keeps handling input between inserts, and mDispatcherOperation keeps
                    // the newest one so a refresh can abort it.
                    mDispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据",
                    () =>
                    {
                        bool isPlaying = SetIsPlaying(item);
                        CameraItemVM cameraItemVM = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying);

                        m_currentItem.Children.Add(cameraItemVM);

                    }, DispatcherPriority.ContextIdle);

                    if (mDispatcherOperation != null)
                    {
                        operations.Add(mDispatcherOperation);
                        // After an operation is aborted, no further devices are queued for this
                        // page.
                        if (mDispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                }

                // Blocks this worker thread until every queued UI insertion has run, failed or
                // been aborted.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }

                // Once every insertion has finished, the load-more entry is moved to the end if
                // more pages remain, or removed if this was the last page.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调",
                () =>
                {
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        m_currentItem.Children.SetLoadingLast();
                    }
                    else
                    {
                        m_currentItem.Children.RemoveLoadingItem();
                    }

                }, DispatcherPriority.Background);

                // The lock is released only after every insertion has been waited on, so a new
                // page cannot overlap this one.
                this.m_watingDeviceData = false;
            });
        }

        /// <summary>
        /// 收到服务器无响应回调
        /// </summary>
        /// <param name="pArgs"></param>
        void CallBackDeviceListNetError(object pArgs)
        {
            // For a device code, the placeholder is switched to a retry state with LoadAgain and
            // the lock is released; other payloads are ignored.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调",
                () =>
                {
                    var deviceCode = pArgs.ToString();
                    var item = CameraItemCusDeviceTree.GetCurrentCameraItem(deviceCode);

                    if (item != null)
                    {
                        item.Children.LoadAgain();
                    }
                });

                this.m_watingDeviceData = false;
                return;
            }

        }

        /// <summary>
        /// 检查设备是否正在播放中
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool SetIsPlaying(DeviceItem item)
        {
            bool isPlaying = false; 
            // The answer depends on the current page: preview checks the set of playing devices,
            // playback compares with the single g_playBackDevice, and any other page, or a null
            // MyBase, gives false.
            switch (this.MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                    break;
                default:
                    break;
            }

            return isPlaying;
        }

        /// <summary>
        /// 收到通知 设备的在线状态发生变化
        /// </summary>
        /// <param name="pArgs"></param>
        void CallDeviceState(object pArgs)
        {
            var cdItem = pArgs as DeviceItem;
            if (cdItem == null)
            {
                return;
            }

            // Only the top-level items are checked, and the first item whose id matches has its
            // onlineStatus updated.
            foreach (var cameraItem in CameraItemCusDeviceTree)
            {
                if (cameraItem.id == cdItem.deviceCode)
                {
                    cameraItem.onlineStatus = cdItem.onlineStatus;
                    break;
                }
            }
        }

        void OnCheckDeviceCount(object pArgs)
        {
            // A null response is logged as an error; otherwise convergeNum is stored in RunDataMgr
            // for other code to read.
            if (pArgs == null)
            {
                LogHelper.WriteLog("接口名称：" + S_CheckDeviceCount._ID + "  返回参数：NULL",LogType.ERROR);
                return;
            }
            S_CheckDeviceCount res = pArgs as S_CheckDeviceCount;
            if (res != null && res.data != null)
            {
                RunDataMgr.convergeNum = res.data.convergeNum;
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="pArgs"></param>
        void WindowCloing(object pArgs)
        {
            // Detaches every listener that AddListener attached.
            UnloadExcute(true);
        }

        void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }

            CameraItemVM pItem = CameraItemCusDeviceTree.GetCurrentCameraItem(organizationDeviceItem);

            if (pItem == null)
                return;

            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("设置加载中",
            () =>
            {
                // The first child that shows load-more is turned into a "加载中" entry with the
                // animated loading image.
                var loadingItem = pItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (loadingItem != null)
                {
                    loadingItem.DisplayName = "加载中";
                    loadingItem.IsLoadingImgGif = true;
                }
            });
        }

        void CallBackDevicePlayingStatus(object obj)
        {
            // The payload is [action, deviceCode, optional page]; "0" marks the device as playing
            // and any other value clears it. For example, {"0","D1","PreViewCtl"} marks D1 only
            // while the current page is PreViewCtl.
            string[] pArgs = obj as string[];
            bool isAdd = (pArgs[0] == "0");
            string deviceCode = pArgs[1];
            string currentPage = this.MyBase?.CurrentPage;

            if (pArgs.Count() > 2)
            {
                currentPage = pArgs[2];
            }

            if (currentPage != this.MyBase?.CurrentPage)
            {
                return;
            }

            // Runs synchronously on the UI thread, because IsPlaying belongs to bound tree items.
            Application.Current.Dispatcher.Invoke(
            () =>
            {
                switch (this.MyBase?.CurrentPage)
                {
                    // On the map and playback pages, the item returned by SearchDeviceTree(...,
                    // true) has IsPlaying cleared before the target device is set.
                    case "ElectronicMapPage":
                    case "PlayBackCtl":
                        SearchDeviceTree(CameraItemCusDeviceTree, true).IsPlaying = false;
                        break;
                    default:
                        break;
                }

                var treeItem = SearchDeviceTree(CameraItemCusDeviceTree, deviceCode);

                // A deviceCode absent from the tree, or an item with an empty name, is left
                // unchanged.
                if (treeItem != null && !string.IsNullOrEmpty(treeItem.DisplayName))
                {
                    treeItem.IsPlaying = isAdd;
                }
            });
        }

        public void SearchChangedEvent(object sender, RoutedEventArgs e)
        {
            HandyControl.Data.FunctionEventArgs<SearchTreeModel> SearchArgs = e as HandyControl.Data.FunctionEventArgs<SearchTreeModel>;

            // A search with text must be at least 2 characters and contain no special characters;
            // for example, "a" is rejected with a message and nothing is broadcast.
            if (SearchArgs != null && SearchArgs.Info != null && !string.IsNullOrWhiteSpace(SearchArgs.Info.searchContent))
            {
                m_searchTreeModel = SearchArgs.Info;
                if (m_searchTreeModel.searchContent.Length < 2)
                {
                    MessageBox_Ext.Show("搜索字符数需大于等于2");
                    return;
                }
                if (m_searchTreeModel.searchContent.IsContainsSpecailWord())
                {
                    MessageBox_Ext.Show("搜索内容不能包含特殊字符");
                    return;
                }
                // The current selection is cleared before the search is broadcast to the search
                // view.
                if (this.SelectItem != null)
                    this.SelectItem.IsSelected = false;
                EventMgr.TriggerEvent(EventId.NotifyMyCascadeListToSearch, m_searchTreeModel);
            }
            else
            {
                // Empty or whitespace input broadcasts a new SearchTreeModel, which clears the
                // search.
                m_searchTreeModel = new SearchTreeModel();
                EventMgr.TriggerEvent(EventId.NotifyMyCascadeListToSearch, m_searchTreeModel);
            }
        }

        private void UnloadExcute(object obj)
        {
            RemoveListener();
        }

        private void HandleMyCascadeListToRefresh(object obj)
        {
            this.RefreshTreeView(null, null);
        }

        /// <summary>
        /// 级联监控点点数刷新
        /// </summary>
        /// <param name="obj"></param>
        private void HandleCheckDeviceCountToRefresh(object obj)
        {
            // Only sends the request; the result is handled by OnCheckDeviceCount through the
            // S_CheckDeviceCount._ID listener.
            HttpMgr.SendPost(S_CheckDeviceCount._ID, S_CheckDeviceCount._URL);
        }

        void CallBackTreeUpdateDeviceLocationData(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var newDevice = pArg as DeviceItem;
            // Only Domain-tree devices are applied to this tree, and the new coordinates are
            // written on the UI thread at Background priority when the device is found.
            if (newDevice == null || newDevice.treeType != TreeType.Domain)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新我的设备里对应设备的坐标",
            () => 
            {
                var cameraItem = SearchDeviceTree(CameraItemCusDeviceTree, newDevice.deviceCode);
                if (cameraItem != null)
                {
                    cameraItem.Latitude = newDevice.latitude;
                    cameraItem.Longitude = newDevice.longitude;
                }
            }, DispatcherPriority.Background);
        }
    }
}
