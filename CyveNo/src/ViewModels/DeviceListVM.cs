/*
 * Drives the "my devices" tree: a shared instance subscribes to EventMgr events in Init, asks
 * CusDeviceMgr for the tree, and rebuilds CameraItemCollection as top-level nodes, child region
 * nodes and device pages arrive through callbacks. Top-level data replaces the whole collection.
 * Child region data is bound under the matching node. Device pages are appended to the found
 * node's Children after any refresh clearing has finished. GetNextPage sets m_watingDeviceData,
 * and the device-list and string network-error callbacks clear it, so only one page request is
 * outstanding at a time. Refresh, search and window close reset the search model, request the data
 * again or unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CyveNo.Event;
using CyveNo.Device;
using CyveNo.Models;
using CyveNo.Views.CascadeTreeView.Vms;
using DrareTra.Helpers;
using CyveNo.Function;
using HandyControl.Data;
using DrareTra.Event;
using CyveNo.Views.CloudVideoPlay;
using CyveNo.SaveData;
using DrareTra.Actions;

namespace CyveNo.ViewModels
{
    public class DeviceListVM : ListVMAbstract
    {
        #region 变量
        /// <summary>
        /// Shared instance returned by GetInstance; the constructor is public, and each
        /// construction runs Init and subscribes its own set of handlers.
        /// </summary>
        static DeviceListVM instance = null;
        static readonly object padlock = new object();
        /// <summary>
        /// Overwritten for each device queued in CallBackDeviceList's loop and read right after, to
        /// collect the operation and check whether it was aborted.
        /// </summary>
        private DispatcherOperation m_DispatcherOperation = null;   //用于线程优化
        /// <summary>
        /// Current search type and text; replaced by an empty SearchTreeModel on refresh and on a
        /// blank search, and sent with NotifyMyDeviceListToSearch.
        /// </summary>
        private SearchTreeModel m_searchTreeModel;

        /// <summary>
        /// 记录搜索框当前的搜索类型和内容
        /// </summary>
        public void UpdateCurrentSearchMadel(SearchTreeModel searchTreeModel)
        {
            m_searchTreeModel = searchTreeModel;
        }
        #endregion

        #region 瞬态对象
        /// <summary>
        /// Creates the instance on the first call, under padlock so concurrent callers get one
        /// object; later calls return the same object until DisposeInstance clears it.
        /// </summary>
        public static DeviceListVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new DeviceListVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// Disposes the shared instance and forgets it, so the next GetInstance builds a fresh one
        /// that runs Init again; does nothing when no instance exists.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            instance.Dispose();
            instance = null;
        }
        #endregion

        #region 属性
        /// <summary>
        /// True from the moment GetNextPage requests a page until a device-list or string
        /// network-error reply clears it; GetNextPage refuses to start another request while it is
        /// set.
        /// </summary>
        private bool m_watingDeviceData = false;    //响应数据标志位

        private Visibility _noDataViewVisiable;
        public Visibility NoDataViewVisiable
        {
            get
            {
                return _noDataViewVisiable;
            }
            set
            {
                _noDataViewVisiable = value;
                OnPropertyChanged(() => NoDataViewVisiable);
            }
        }
        private string _noDataTips = "暂未添加我的设备";
        public string NoDataTips
        {
            get
            {
                return _noDataTips;
            }
            set
            {
                _noDataTips = value;
                OnPropertyChanged(() => NoDataTips);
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
                OnPropertyChanged(() => SearchMoreVisiable);
            }
        }

        private string _searchInfo = "";
        public string SearchInfo
        {
            get
            {
                return _searchInfo;
            }
            set
            {
                _searchInfo = value;
                OnPropertyChanged(() => SearchInfo);
            }
        }
        #endregion

        #region 绑定

        public CommandBase RightBtnClickCmd
        {
            get; set;
        }
        #endregion

        #region 初始化
        public DeviceListVM()
        {
            Init();
        }
        /// <summary>
        /// Shows the empty-data view until top-level nodes arrive, and subscribes before calling
        /// GetDeviceTree so the handlers are registered before any tree data is published.
        /// </summary>
        public override void Init()
        {
            NoDataViewVisiable = Visibility.Visible;
            AddListener();
            CusDeviceMgr.GetDeviceTree();
            RightBtnClickCmd = new CommandBase(RightBtnExcute);
        }
        #endregion

        #region 资源释放
        /// <summary>
        /// Handler of RightBtnClickCmd; ignores the command parameter and runs a full refresh.
        /// </summary>
        private void RightBtnExcute(object obj)
        {
            RefreshTreeView();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshTreeView(object sender = null, RoutedEventArgs e = null)
        {
            // Resets search text, tips and panel visibility, then broadcasts an empty search model
            // so search listeners leave search mode before the tree is cleared and requested
            // again.
            SearchInfo = "";
            NoDataTips = "暂未添加我的设备";
            NoDataViewVisiable = Visibility.Collapsed;
            SearchMoreVisiable = Visibility.Collapsed;
            m_searchTreeModel = new SearchTreeModel();

            EventMgr.TriggerEvent(EventId.NotifyMyDeviceListToSearch, m_searchTreeModel);
            // The manager's tree is cleared before it is fetched again; the handler for
            // NotifyGetTopReginWithGroupListForList is what rebuilds CameraItemCollection.
            CusDeviceMgr.ClearDeviceTree();
            CusDeviceMgr.GetDeviceTree();
            EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, new Dictionary<string, DeviceItem>());
        }

        /// <summary>
        /// 刷新当前节点目录树
        /// </summary>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            if (SelectItem.TreeNodeType == 99)  //搜索时搜索结果不访问接口
            {
                return;
            }
            // Any entry in m_LocalDeviceTreeDict ends the refresh here, so a node is only
            // re-expanded while the local tree dictionary is empty.
            if (CusDeviceMgr.m_LocalDeviceTreeDict.Count > 0)
            {
                return;
            }
           
            if (SelectItem.TreeNodeType != 3)  //不是设备才执行刷新
            {
                LogHelper.WriteLog($"请求展开节点：{SelectItem.DisplayName}");
                if (SelectItem.TreeNodeType == 2)  //对于组织节点进行
                {
                    CusDeviceMgr.ClearPage(CusDeviceMgr.GetOrganizationDeviceItem(SelectItem.id, -1, CusDeviceMgr.GetAllOrganizationDevice()));  // 有变化的话，要清空页面
                }
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
            }
        }

        /// <summary>
        /// 获取下一页数据
        /// </summary>
        /// <param name="SelectItem"></param>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // The parameter named SelectItem hides the inherited SelectItem, so every check here
            // uses the passed node. The method returns early when that node has no load-more entry
            // or a page is already outstanding; otherwise it sets the flag and asks the node to
            // load more under its parentId at its TreeNodeLevel.
            if (!SelectItem.IsShowLoadMore)
            {
                return;
            }
            if (m_watingDeviceData)
            {
                return;
            }
            m_watingDeviceData = true;
            SelectItem.TreeViemItemLoadMore(SelectItem.parentId, SelectItem.TreeNodeLevel);
        }

        /// <summary>
        /// 监听事件订阅
        /// </summary>
        private void AddListener()
        {
            // Each subscription here has a matching removal in RemoveListener; a new handler needs
            // a removal there as well, or it stays attached after the window closes.
            SquaredAction.NotifyLeftListToExpandTreeHandler += NotifyLeftListToExpandTree;
            EventMgr.AddListener(EventId.NotifyGetTopReginWithGroupListForList, CallBackTopReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
            EventMgr.AddListener(EventId.NotifyMyDeviceListToRefresh, HandleMyDeviceListToRefresh);
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.AddListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 监听事件移除
        /// </summary>
        private void RemoveListener()
        {
            SquaredAction.NotifyLeftListToExpandTreeHandler -= NotifyLeftListToExpandTree;
            EventMgr.RemoveListener(EventId.NotifyGetTopReginWithGroupListForList, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetAllReginWithGroupListForList, CallBackTopReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceList, CallBackDeviceListNetError);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
            EventMgr.RemoveListener(EventId.NotifyMyDeviceListToRefresh, HandleMyDeviceListToRefresh);
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.RemoveListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// 将左侧的树形列表展开到当前节点
        /// </summary>
        /// <param name="deviceCode"></param>
        private void NotifyLeftListToExpandTree(string deviceCode)
        {
            // A device already present in the loaded tree is highlighted, selected and passed to
            // each registered scroll action; ExpandTree is called with "1" whether or not the
            // device was found.
            CameraItemVM preItem = SearchDeviceTree(CameraItemCollection, deviceCode);
            if (preItem != null)
            {
                preItem.IsHighlight = true;  //高亮选中状态
                preItem.IsSelected = true;
                ScrollToItemActions?.ForEach(a =>
                {
                    a.Invoke(preItem);
                });
            }
            ExpandTree(deviceCode, "1");
        }

        /// <summary>
        /// 请求层级目录树成功2，渲染目录树顶级节点
        /// </summary>
        private void CallBackTopReginWithGroupDataList(object pArgs)
        {
            // A payload that is not a Dictionary<string, OrganizationDeviceItem> becomes null and
            // is handled like an empty result: the collection is cleared and the no-data view
            // shown.
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = pArgs as Dictionary<string, OrganizationDeviceItem>;
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("加载我的设备顶级节点数据", () =>
            {
                CameraItemCollection.Clear();
                if (deviceTreeDict != null && deviceTreeDict.Count > 0)
                {
                    NoDataViewVisiable = Visibility.Collapsed;
                    // Nodes are gathered in a new collection and assigned in one step, so the
                    // bound view receives a single replacement rather than one change per node.
                    ObservableCollection<CameraItemVM> items = new ObservableCollection<CameraItemVM>();
                    foreach (var item in deviceTreeDict)
                    {
                        OrganizationDeviceItem organizationItem = item.Value;
                        CameraItemVM topCameraItem = TreeDataManager.Instance().CreatRegionNode(organizationItem, false, TreeViewArea.MainWindowLeft);
                        items.Add(topCameraItem);
                        // Only organizations that report children get their child data set up
                        // through SetReginWithGroupDataList.
                        if (organizationItem.hasChildren)
                        {
                            TreeDataManager.Instance().SetReginWithGroupDataList(organizationItem);
                        }
                    }
                    CameraItemCollection = items;
                    TreeDataManager.Instance().getRegionWithStatisticList(CameraItemCollection, 0);
                }
                else
                {
                    NoDataViewVisiable = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// 请求下级节点目录树或者设备列表后回调
        /// </summary>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            //pArgs具体类型：层级目录树对象，list属性中包含层级目录树和设备列表
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Results flagged isSearchNode are left to the search tree and not bound into this
            // list.
            if(organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }
            CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);//层级目录树中可能会有"搜索获取到的","直接获取的"两组树同时执行ui绑定
            if (currentItem != null)
            {
                // The matching node's existing children are cleared on the UI thread before the
                // new child nodes are bound.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"清空当前层级({currentItem.DisplayName})下的子节点数据", () =>
                {
                    currentItem.Children.Clear();
                });
            }                
            if (organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
            {
                foreach (var item in organizationDeviceItem.organizationDeviceModelListDict)
                {
                    // Each child node is created here, but binding is queued at Background
                    // priority as one dispatcher call per child; BindReginWithGroupDataList
                    // returns the collection that then replaces CameraItemCollection.
                    CameraItemVM cItem = TreeDataManager.Instance().CreatRegionNode(item.Value, false, TreeViewArea.MainWindowLeft);
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"异步绑定下级层级节点（{cItem.DisplayName}）数据", () =>
                        {
                            CameraItemCollection = DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCollection, cItem);
                        },DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// 设备列表返回
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // A string payload is the parent node's id and means no more devices: the flag is
            // released and the loading placeholder is removed from that node's children.
            if (pArgs is string)  //没有设备数据了
            {
                m_watingDeviceData = false;
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    string parentId = pArgs.ToString();
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, parentId);
                    if (item != null)
                    {
                        DeviceTreeFunction.RemoveLoadingItem(item.Children);
                    }
                });
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            string parentId1 = organizationDeviceItem.id;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                // Search-tree pages only release the flag; they are never added to this list.
                m_watingDeviceData = false;
                return;
            }
            CameraItemVM m_currentItem = null;
            //清空之前执行线程中还需执行的工作线程
            TreeThreadHelper threadHelper = new TreeThreadHelper();
            // The first delegate finds the target node and, when NeedRefresh is set, strips its
            // existing device children one by one; the second adds the new page. The local
            // m_currentItem carries the node from the first delegate to the second.
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空目录树数据后，再操作设备列表加载", () =>
            {
                if (organizationDeviceItem.NeedRefresh)   //刷新节点后的数据，替换掉之前的数据
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                    if (m_currentItem != null)
                    {
                        threadHelper.RemoveDataOneByOne(m_currentItem.Children, threadHelper.IsContrainDeviceType);
                    }
                }
                else
                {
                    // For a normal page the node is found by the first device's parentId, so the
                    // page has to contain at least one device.
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }
                return true;
            }, () =>
            {
                // With no matching node, the flag is released and nothing is added.
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                // Counts items actually added on the UI thread.
                int i = 0;  //所有的线程执行完
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (DeviceItem item in organizationDeviceItem.deviceModelList)
                {
                    // Each device node is built and added in its own ContextIdle dispatcher call,
                    // so other UI work can run between adds; the playing state is worked out from
                    // the current page when the call runs.
                    m_DispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"异步加载业务树设备列表数据（{item.deviceName}）", () =>
                    {
                        bool playing = SetIsPlaying(item);
                        CameraItemVM cItem = TreeDataManager.Instance().CreatDeviceNode(item, playing, false);
                        m_currentItem.Children.Add(cItem);
                        i++;
                    }, DispatcherPriority.ContextIdle);
                    if (m_DispatcherOperation != null)
                    {
                        operations.Add(m_DispatcherOperation);
                        // An aborted operation stops queueing the remaining devices; the
                        // operations already collected are still waited on below.
                        if (m_DispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                }
                // Blocks this worker thread until every queued UI add has run, failed or been
                // aborted.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }
                // Queued only after the waits, so the load-more item is kept or removed once every
                // device node of this page has been added.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, false);//设置加载项，待所有项目绑定完之后在绑定
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, DispatcherPriority.Background);
                // The flag is released right after the trailing update is queued, not after it
                // runs, so a new GetNextPage can start while that update is still pending.
                m_watingDeviceData = false;
            });
        }

        /// <summary>
        /// 设备列表请求失败回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            // For a string payload, the parent node's children get LoadAgain and the flag is
            // released; any other payload changes nothing and leaves the flag set.
            if (pArgs is string)  //暂时用字符串表示没有设备数据了
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调，没有更多数据了", () =>
                {
                    string parentId = pArgs.ToString();
                    CameraItemVM item = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, parentId);
                    if (item != null)
                    {
                        DeviceTreeFunction.LoadAgain(item.Children);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
           
        }


        #region 处理列表中状态变量
        /// <summary>
        /// 设置每个Item的播放状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool SetIsPlaying(DeviceItem item)
        {
            bool isPlaying = false;
            // On the preview page a device counts as playing when SaveDataPlayDevice contains its
            // code. On the playback page it counts only if it matches the single g_playBackDevice.
            // Any other page, or a null MyBase, gives false. Example: on "PlayBackCtl" with
            // g_playBackDevice "A", device "A" gives true and "B" gives false.
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveDataPlayDevice.g_playBackDevice;
                    break;
            }
            return isPlaying;
        }

        /// <summary>
        /// 窗口关闭时触发
        /// </summary>
        /// <param name="pArgs"></param>
        private void WindowCloing(object pArgs)
        {
            // Passes true to UnloadExcute, which ignores it and removes every listener.
            UnloadExcute(true);
        }

        /// <summary>
        /// 设备是否在播放状态
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // args holds a flag ("0" means started, anything else stopped), the device code and,
            // optionally, the page name; a request naming another page is dropped. Example:
            // {"0","X","PreViewCtl"} while PreViewCtl is current marks X as playing.
            string[] args = obj as string[];
            bool isAdd = args[0] == "0" ? true : false;
            string deviceCode = args[1];
            string curPageName = MyBase?.CurrentPage; //判断来自哪个页面的切换请求
            if (args.Count() > 2)
            {
                curPageName = args[2];
            }
            if (curPageName != MyBase?.CurrentPage)
            {
                return;
            }
            // Runs synchronously on the UI thread. On the map and playback pages, the item that
            // SearchDeviceTree returns for true is set to not playing before the target device is
            // updated.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //处理电子地图那边切换设备列表 打开单个设备预览 取消选择框中勾选问题

                switch (MyBase?.CurrentPage)
                {
                    case "ElectronicMapPage":
                    case "PlayBackCtl":
                        CameraItemVM tempCameraPrePlayItem = SearchDeviceTree(CameraItemCollection, true);
                        tempCameraPrePlayItem.IsPlaying = false;
                        break;
                }

                CameraItemVM tempCameraItem = SearchDeviceTree(CameraItemCollection, deviceCode);
                // Found nodes without a DisplayName are left unchanged.
                if (tempCameraItem != null && !string.IsNullOrEmpty(tempCameraItem.DisplayName))
                {
                    tempCameraItem.IsPlaying = isAdd;
                }


            });
        }
        #endregion

        #region 搜索处理
        public void SearchChangedEvent(object sender, RoutedEventArgs e)
        {
            // Non-blank text must be at least 2 characters and free of special characters. A
            // rejected search shows a message and is not broadcast, although m_searchTreeModel
            // already holds it. Blank or missing text broadcasts an empty model instead. Example:
            // "a" is refused, while "ab" deselects the current node and is broadcast.
            if (e is FunctionEventArgs<SearchTreeModel> info && info.Info != null && !string.IsNullOrWhiteSpace(info.Info.searchContent))
            {
                m_searchTreeModel = info.Info;
                if (m_searchTreeModel.searchContent.Length < 2)
                {
                    MessageBox_Ext.Show($"搜索字符数需大于等于2");
                    return;
                }
                if (DeviceTreeFunction.IsContainsSpecailWord(m_searchTreeModel.searchContent))  //包含特殊字符
                {
                    MessageBox_Ext.Show($"搜索内容不能包含特殊字符");
                    return;
                }
                if (SelectItem != null)  //选中的节点进入被搜索状态中
                {
                    SelectItem.IsSelected = false;
                }
                EventMgr.TriggerEvent(EventId.NotifyMyDeviceListToSearch, m_searchTreeModel);
            }
            else
            {
                m_searchTreeModel = new SearchTreeModel();
                EventMgr.TriggerEvent(EventId.NotifyMyDeviceListToSearch, m_searchTreeModel);
            }

        }
        #endregion

        /// <summary>
        /// 资源释放
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadExcute(object obj)
        {
            // Removes all event subscriptions made in AddListener.
            RemoveListener();
        }

        /// <summary>
        /// 收到外界添加设备响应时刷新
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMyDeviceListToRefresh(object obj)
        {
            // Runs the same full reset and reload as the refresh button.
            RefreshTreeView();
        }

        /// <summary>
        /// 收到外界要求在指定节点刷新“加载中”状态
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackLoadingDevices(object pArgs)
        {
            // The first child with IsShowLoadMore set becomes a "加载中" entry with the loading
            // animation on the UI thread; search nodes and nodes not found in this tree are
            // ignored.
            if (pArgs == null)
            {
                return;
            }
            OrganizationDeviceItem organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && organizationDeviceItem.isSearchNode)
            {
                return;
            }
            CameraItemVM currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);//层级目录树中可能会有"搜索获取到的","直接获取的"两组树同时执行ui绑定
            if(currentItem == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置加载中",()=>
            {
                CameraItemVM showItem = currentItem.Children?.Where(t => t.IsShowLoadMore).FirstOrDefault();
                if (showItem != null)
                {
                    showItem.DisplayName = "加载中";
                    showItem.IsLoadingImgGif = true;
                }
            });
        }

        /// <summary>
        /// 接收到来自地图服务类型的地图更新坐标信息后
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackTreeUpdateDeviceLocationData(object pArg)
        {
            // Only DeviceItems from the personal tree are applied; their coordinates are copied
            // onto the matching node at Background priority, and an unknown device code is
            // ignored.
            if(pArg == null)
            {
                return;
            }
            DeviceItem deviceItem = pArg as DeviceItem;
            if(deviceItem == null || deviceItem.treeType != TreeType.Personal)//目前只接收1：我的设备
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新我的设备里对应设备的坐标", () =>
            {
                CameraItemVM station = SearchDeviceTree(CameraItemCollection, deviceItem.deviceCode);
                if (station != null)
                {
                    station.Latitude = deviceItem.latitude;
                    station.Longitude = deviceItem.longitude;
                }
            }, DispatcherPriority.Background);
        }
        #endregion
    }
}
