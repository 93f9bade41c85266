/*
 * Backs the searchable "my devices" tree in the main window's left panel. One shared instance is
 * reached through GetInstance. Its constructor subscribes every handler to EventMgr, and a
 * window-closing event unsubscribes them. A search starts in HandleMyDeviceListToSearch, runs
 * SearchDataList on a worker task, and sends an HTTP GET through one of the GetQuery methods. That
 * method then waits until the matching OnQuery callback puts the response in the CodingHelper
 * cache under the request ID, and BindQueryData turns the response into tree nodes on the UI
 * dispatcher. Paging relies on two pieces of shared state: m_sortArr is the cursor for the
 * search-more command, and m_watingDeviceData keeps GetNextPage from sending a second child-page
 * request while one is still loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IModelDataHandle;
using NetData = IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Views;
using CyveNo.Views.CascadeTreeView.Vms;


namespace CyveNo.ViewModels
{
    public class Sh_DeviceListVM : ListVMAbstract
    {
        #region 字段
        /// <summary>
        /// Lazily created shared instance, guarded by padlock in GetInstance.
        /// </summary>
        private static Sh_DeviceListVM instance = null;
        private static readonly object padlock = new object();
        private Visibility _searchTipsVisiable = Visibility.Collapsed;
        private Visibility _searchPanelVisiable = Visibility.Collapsed;
        private Visibility _noDataViewVisiable;
        private string _noDataTips = "暂未添加我的设备";
        private Visibility _searchMoreVisiable = Visibility.Collapsed;
        /// <summary>
        /// Paging cursor taken from the sortArr of the last region or device that BindQueryData
        /// bound. Null or blank means the next bound result is a first page, so the tree is cleared
        /// first.
        /// </summary>
        private object m_sortArr;
        /// <summary>
        /// Page size sent as "size" in both list queries. A page with fewer items than this is
        /// treated as the last one and hides the search-more button.
        /// </summary>
        private int m_pageSize = 20;

        /// <summary>
        /// 获取区域列表回调
        /// </summary>
        private string _cacheQueryRegionKey => NetData.CloudEyes.S_QueryRegionList._ID;

        /// <summary>
        /// 获取设备列表回调
        /// </summary>
        private string _cacheQueryDeviceKey => NetData.CloudEyes.S_QueryDeviceList._ID;

        /// <summary>
        /// Holds the most recent dispatcher operation queued by CallBackDeviceList. It is
        /// overwritten for each device and checked there for Aborted.
        /// </summary>
        private DispatcherOperation mDispatcherOperation;
        /// <summary>
        /// Search text copied onto every search-result node so the view can highlight matches. It
        /// is reset to empty when the tree is refreshed or the search is cleared.
        /// </summary>
        private string m_highLightContent = "";

        /// <summary>
        /// Set by GetNextPage when it requests another page of child devices. Cleared by the
        /// device-list, loading and net-error callbacks, so only one page request is in flight at a
        /// time.
        /// </summary>
        private bool m_watingDeviceData = false;
        /// <summary>
        /// Last search request, kept so SearchMoreExcute can repeat the same search type and text
        /// with the cursor.
        /// </summary>
        private SearchTreeModel m_searchTreeModel;
        #endregion

        #region 方法

        /// <summary>
        /// Init runs before the command is created, so every listener is registered as soon as the
        /// instance exists.
        /// </summary>
        public Sh_DeviceListVM()
        {
            Init();
            SearchMoreCmd = new CommandBase(SearchMoreExcute, null);
        }

        /// <summary>
        /// Creation happens inside the lock, so concurrent first calls get the same object.
        /// </summary>
        public static Sh_DeviceListVM GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new Sh_DeviceListVM();
                }

                return instance;
            }
        }

        /// <summary>
        /// Calls Dispose on the current instance and clears the field, so the next GetInstance
        /// builds a fresh one.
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

        public Visibility NoDataViewVisiable
        {
            get => _noDataViewVisiable;
            set
            {
                _noDataViewVisiable = value;
                OnPropertyChanged(() => NoDataViewVisiable);
            }
        }

        public Visibility SearchTipsVisiable
        {
            get => _searchTipsVisiable;
            set
            {
                _searchTipsVisiable = value;
                OnPropertyChanged(() => SearchTipsVisiable);
            }
        }


        public Visibility SearchPanelVisiable
        {
            get => _searchPanelVisiable;
            set
            {
                _searchPanelVisiable = value;
                OnPropertyChanged(() => SearchPanelVisiable);
            }
        }

        public string NoDataTips
        {
            get => _noDataTips;
            set
            {
                _noDataTips = value;
                OnPropertyChanged(() => NoDataTips);
            }
        }

        public Visibility SearchMoreVisiable
        {
            get => _searchMoreVisiable;
            set
            {
                _searchMoreVisiable = value;
                OnPropertyChanged(() => SearchMoreVisiable);
            }
        }

        public CommandBase SearchMoreCmd { get; set; }


        /// <summary>
        /// Called from the constructor: it shows the empty-tree view and registers all event
        /// handlers.
        /// </summary>
        public override void Init()
        {
            NoDataViewVisiable = Visibility.Visible;
            AddListener();
        }

        //刷新树
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // Clears any search state: the highlight text, the tip and panel visibility, and the
            // saved search model. It then raises NotifyMyDeviceListToRefresh so the tree is
            // reloaded from the top.
            m_highLightContent = "";
            NoDataTips = "暂未添加我的设备";
            NoDataViewVisiable = Visibility.Collapsed;
            SearchTipsVisiable = Visibility.Collapsed;
            SearchMoreVisiable = Visibility.Collapsed;
            SearchPanelVisiable = Visibility.Collapsed;
            m_searchTreeModel = new SearchTreeModel();
            EventMgr.TriggerEvent(EventId.NotifyMyDeviceListToRefresh, null);
        }
        //手动刷新刷新当前节点树
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // Manual expansion is skipped in three cases: the selection is a loading placeholder,
            // the local device-tree dictionary already has entries, or the selection is a device
            // leaf. Any other node is marked expanded and asked to load its children.
            if (SelectItem.TreeNodeType == (int)DeviceTreeNodeType.Loading)
            {
                return;
            }
            if (CusDeviceMgr.m_LocalDeviceTreeDict.Count > 0)
            {
                return;
            }
            if (SelectItem.TreeNodeType == (int)DeviceTreeNodeType.Device)
            {
                return;
            }
            LogHelper.WriteLog($"请求展开节点：{SelectItem.DisplayName}");
            SelectItem.IsExpand = true;
            SelectItem.TreeViemItemExpanded(true);
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        private void AddListener()
        {
            // Each subscription here must have a matching removal in RemoveListener. The same
            // method groups are passed to both, so the removals match the registrations.
            SquaredAction.NotifyLeftListToExpandTreeHandler += NotifyLeftListToExpandTree;
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);

            // for NotifyMyDeviceListToSearch
            EventMgr.AddListener(NetData.CloudEyes.S_QueryRegionList._ID, OnQueryRegionListCallBack);
            // The three query-response subscriptions complete the request/wait pattern used by the
            // GetQuery methods. Without them, those methods never see a cached response.
            EventMgr.AddListener(NetData.CloudEyes.S_QueryDeviceList._ID, OnQueryDeviceListCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_QuerySingleDevice._ID, OnQuerySingleDeviceCallBack);

            EventMgr.AddListener(EventId.NotifyMyDeviceListToSearch, HandleMyDeviceListToSearch);
            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetError);
            
            EventMgr.AddListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveListener()
        {
            // Reached through UnloadExcute when the window-closing event fires. After that, the
            // view model no longer reacts to tree or search events.
            SquaredAction.NotifyLeftListToExpandTreeHandler -= NotifyLeftListToExpandTree;
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForList, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForList, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);

            // for NotifyMyDeviceListToSearch
            EventMgr.RemoveListener(NetData.CloudEyes.S_QueryRegionList._ID, OnQueryRegionListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_QueryDeviceList._ID, OnQueryDeviceListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_QuerySingleDevice._ID, OnQuerySingleDeviceCallBack);
            EventMgr.RemoveListener(EventId.NotifyMyDeviceListToSearch, HandleMyDeviceListToSearch);
            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetError);
            EventMgr.RemoveListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 通知左侧树展开
        /// </summary>
        private void NotifyLeftListToExpandTree(string deviceCode)
        {
            // The device may be absent from the current tree; it is then only expanded, not
            // highlighted or scrolled to.
            var preItem = SearchDeviceTree(CameraItemCollection, deviceCode);

            if (preItem != null)
            {
                preItem.IsHighlight = true;
                preItem.IsSelected = true;
                // Each registered scroll action receives the matched item so the view can bring it
                // into view.
                ScrollToItemActions?.ForEach(a => {a(preItem);});
            }
            ExpandTree(deviceCode, "1"); //展开树
        }

        /// <summary>
        /// 获取组织区域列表回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            // The parent lookup and the clearing of its children run synchronously on the UI
            // thread. The new child nodes are added only after the old ones are gone.
            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            CameraItemVM pItem = null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                pItem?.Children.Clear();
            }));

            // If no node in the current tree matches the incoming organization item, the response
            // is dropped.
            if (pItem == null)
            {
                return;
            }

            if (organizationDeviceItem?.organizationDeviceModelListDict != null &&
                organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                foreach (var dict in organizationDeviceItem.organizationDeviceModelListDict)
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var tmpOrgItem = dict.Value;
                        // One dispatcher Invoke per child region. Each call creates a region node
                        // that inherits the parent's search flag and binds it into the collection.
                        // Binding returns a collection that replaces CameraItemCollection.
                        var cItem = TreeDataManager.Instance().CreatRegionNode(tmpOrgItem, pItem.isSearchInfo, TreeViewArea.MainWindowLeft);
                        CameraItemCollection = DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCollection, cItem);
                    }));
        }

        /// <summary>
        /// 获取设备列表回调
        /// </summary>
        private void CallBackDeviceList(object pArgs)
        {
            // A string payload carries only a node id. It marks the end of loading for that node:
            // the loading placeholder is removed and the page-wait flag is released.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    var cInfo = pArgs.ToString();
                    var cItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, cInfo);
                    if (cItem == null)
                        return;
                    DeviceTreeFunction.RemoveLoadingItem(cItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }

            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem == null)
            {
                m_watingDeviceData = false;
                return;
            }

            // Non-search nodes are ignored here and m_watingDeviceData is left unchanged.
            if (!organizationDeviceItem.isSearchNode)
            {
                return;
            }

            CameraItemVM m_currentItem = null;

            var helper = new TreeThreadHelper();
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空搜索树数据", () =>
            {
                // On refresh, the existing device children are removed one at a time before new
                // ones are added. Otherwise the target node is found through the parentId of the
                // first device, so an empty device list yields no node and the callback ends at
                // the null check below.
                if (organizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem);
                    if(m_currentItem != null)
                        helper.RemoveDataOneByOne(m_currentItem.Children, helper.IsContrainDeviceType, false);
                }
                else
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection,
                        organizationDeviceItem.deviceModelList.FirstOrDefault()?.parentId);
                }
                return true;
            }, () =>
            {
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var item in organizationDeviceItem.deviceModelList)
                {
                    // Each device node is queued separately at ContextIdle priority. The UI can
                    // therefore stay responsive while a long page is added.
                    mDispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {

                        var isPlaying = SetIsPlaying(item);

                        var cItem = TreeDataManager.Instance().CreatDeviceNode(item, isPlaying, false);
                        cItem.isSearchInfo = true;
                        m_currentItem.Children.Add(cItem);
                    }, DispatcherPriority.ContextIdle);

                    // Once an operation is reported as aborted, no further devices are queued. The
                    // operations already collected are still waited on.
                    if (mDispatcherOperation != null && mDispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (mDispatcherOperation != null)
                    {
                        operations.Add(mDispatcherOperation);
                    }
                }

                // Waits until every queued UI add has run, failed or been aborted. The
                // loading-more item below must be set after the last device node exists.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }

                // After all device nodes exist, the bottom load-more item is set if the server
                // reports more data, or removed if it does not.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    //刷新最后是否设置底部正在加载动态图
                    if (organizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, false);
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, DispatcherPriority.Background);
                m_watingDeviceData = false;
            });
        }

        /// <summary>
        /// Switches the load-more placeholder of a search node to its "loading" text and animated
        /// image while the next page is fetched. Items that are not search nodes are left to other
        /// handlers.
        /// </summary>
        private void CallBackLoadingDevices(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            var organizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (organizationDeviceItem != null && !organizationDeviceItem.isSearchNode)
            {
                return;
            }

            var pItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, organizationDeviceItem?.id);
            if (pItem == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged IsShowLoadMore is updated.
                var cItem = pItem.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (cItem != null)
                {
                    cItem.DisplayName = "加载中";
                    cItem.IsLoadingImgGif = true;
                }
            });
        }

        /// <summary>
        /// 获取设备列表网络异常回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            // The string payload is the id of the node whose page request failed. Its children get
            // the retry placeholder, and the page-wait flag is released so GetNextPage can run
            // again.
            if (pArgs is string)
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var cInfo = pArgs.ToString();
                    var item = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection, cInfo);
                    if (item != null)
                    {
                        DeviceTreeFunction.LoadAgain(item.Children, false);
                    }
                });
                m_watingDeviceData = false;
            }
        }

        /// <summary>
        /// 设置是否有在播放
        /// </summary>
        /// <param name="item"></param>
        private bool SetIsPlaying(DeviceItem item)
        {
            // The result depends on the page shown. On PreViewCtl it is true when the device is in
            // the set of devices being previewed. On PlayBackCtl it is true only for the single
            // playback device. On any other page, or with no MyBase, it is false.
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveData.SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = item.deviceCode == SaveData.SaveDataPlayDevice.g_playBackDevice;
                    break;
            }

            return isPlaying;
        }

        private void WindowCloing(object pArgs)
        {
            // Closing the window unsubscribes every handler registered in AddListener.
            UnloadExcute(true);
        }

        /// <summary>
        /// 设备树节点预览中回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // The payload is a string array. Element 0 equal to "0" means the device started
            // playing, and any other value means it stopped. Element 1 is the device code, and an
            // optional element 2 names the page the event belongs to.
            var args = obj as string[];
            var isAdd = args[0] == "0";
            var deviceCode = args[1];
            var currentPage = MyBase?.CurrentPage;
            if (args.Count() > 2)
            {
                currentPage = args[2];
            }

            // Events addressed to a page other than the current one are ignored.
            if (currentPage != MyBase?.CurrentPage)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CameraItemVM item;
                // On these two pages, the node returned by SearchDeviceTree with true has
                // IsPlaying cleared before the target device is updated.
                if (MyBase?.CurrentPage == "ElectronicMapPage" || MyBase?.CurrentPage == "PlayBackCtl")
                {
                    var preItem = SearchDeviceTree(CameraItemCollection, true);
                    preItem.IsPlaying = false;
                }
                item = SearchDeviceTree(CameraItemCollection, deviceCode);
                // Nodes without a display name are not updated.
                if (item != null && !string.IsNullOrEmpty(item.DisplayName))
                {
                    item.IsPlaying = isAdd;
                }
                
            }));
        }

        private void HandleMyDeviceListToSearch(object obj)
        {
            var tempModel = obj as SearchTreeModel;
            if (tempModel == null)
            {
                return;
            }

            m_searchTreeModel = tempModel;
            // A non-blank search must be at least two characters and pass the special-character
            // check. Only then is the tree cleared and a first-page search started with an empty
            // cursor.
            if (tempModel != null && !string.IsNullOrWhiteSpace(tempModel.searchContent))
            {
                // The highlight text is stored before validation, so it keeps the rejected input
                // when a check fails.
                m_highLightContent = m_searchTreeModel.searchContent;
                if (m_searchTreeModel.searchContent.Length < 2)
                {
                    MessageBox_Ext.Show("搜索字符数需大于等于2");
                    return;
                }

                if (DeviceTreeFunction.IsContainsSpecailWord(m_searchTreeModel.searchContent))
                {
                    MessageBox_Ext.Show("搜索内容不能包含特殊字符");
                    return;
                }

                // Resetting the cursor makes BindQueryData treat the coming response as a first
                // page.
                m_sortArr = null;
                CameraItemCollection.Clear();
                SearchPanelVisiable = Visibility.Visible;
                SearchTipsVisiable = Visibility.Visible;

                Console.WriteLine(m_searchTreeModel.searchContent);
                SearchDataList(m_searchTreeModel, "");
            }
            else
            {
                // A blank search clears the tree and shows the "no results" tips instead of
                // querying.
                m_sortArr = null;
                m_highLightContent = "";
                SearchMoreVisiable = Visibility.Collapsed;
                NoDataViewVisiable = Visibility.Visible;
                SearchPanelVisiable = Visibility.Collapsed;
                NoDataTips = "暂无搜索结果";
                CameraItemCollection.Clear();
            }

            if (SelectItem != null)
            {
                SelectItem.IsSelected = false;
            }
        }

        //调用业务层接口 --------------------
        private void SearchDataList(SearchTreeModel searchTreeModel, string sortArr)
        {
            // Stays true unless the chosen query returns data. It decides which result branch runs
            // below.
            var isBothNull = true;
            Task.Run(() =>
            {
                // Everything below runs on a thread-pool task, so the blocking .Result calls on
                // the GetQuery tasks do not hold the UI thread. Every UI property change is
                // marshalled through the dispatcher.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                var regionList = new NetData.CloudEyes.S_QueryRegionList();
                var deviceList = new NetData.CloudEyes.S_QueryDeviceList();
                var device = new NetData.CloudEyes.S_QuerySingleDevice();
                // The search type selects one query: "目录" searches regions, "设备" searches devices,
                // and "设备码" looks up one device by code. Any other type goes straight to the
                // no-result tips, and isBothNull stays true.
                switch (searchTreeModel.searchType)
                {
                    case "目录":
                        regionList = GetQueryRegionList(searchTreeModel.searchContent, sortArr).Result ?? new NetData.CloudEyes.S_QueryRegionList();
                        if (regionList.data != null && regionList.data.Count > 0)
                        {
                            isBothNull = false;
                        }

                        break;
                    case "设备":
                        deviceList = GetQueryDeviceList(searchTreeModel.searchContent, sortArr).Result ?? new NetData.CloudEyes.S_QueryDeviceList();
                        if (deviceList.data != null && deviceList.data.Count > 0)
                        {
                            isBothNull = false;
                        }

                        break;
                    case "设备码":
                        device = GetQuerySingleDevice(searchTreeModel.searchContent).Result ?? new NetData.CloudEyes.S_QuerySingleDevice();
                        if (device.data != null)
                        {
                            isBothNull = false;
                        }

                        break;
                    default:
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            SearchMoreVisiable = Visibility.Collapsed;
                            NoDataViewVisiable = Visibility.Visible;
                            NoDataTips = "\"" + searchTreeModel.searchContent + "\"暂无搜索结果";
                        });
                        break;
                }

                // The no-result handling runs only for a first page, when sortArr is empty.
                // Example: a search-more request that returns nothing skips this branch and
                // reaches BindQueryData with null lists. With m_sortArr set, BindQueryData does
                // not clear the tree, so the existing results stay visible.
                if (isBothNull && string.IsNullOrWhiteSpace(sortArr) && searchTreeModel.searchType != "设备码")
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                        NoDataViewVisiable = Visibility.Visible;
                        NoDataTips = "\"" + searchTreeModel.searchContent + "\"暂无搜索结果";
                    });

                    // Response code 20027 on either list query ends loading and shows the message
                    // box below. Code 10002 is passed to NetDataCommon.ShowNetMsg and the response
                    // is logged.
                    if (regionList.code == 20027 ||
                        deviceList.code == 20027)
                    {
                        EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                        MessageBox_Ext.Show("搜索内容包含敏感词汇，请重新输入");
                    }
                    else if (regionList.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(regionList);
                        LogHelper.WriteLog(
                            "s_QueryRegionList接口请求异常！" + JsonHelper.JsonSerializerByObj(regionList, false),
                            LogType.Error);
                    }
                    else if (deviceList.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(deviceList);
                        LogHelper.WriteLog(
                            "s_QueryDeviceList接口请求异常！" + JsonHelper.JsonSerializerByObj(deviceList, false),
                            LogType.Error);
                    }
                }
                else if (isBothNull && searchTreeModel.searchType == "设备码")
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                        NoDataViewVisiable = Visibility.Visible;
                        NoDataTips = "\"" + searchTreeModel.searchContent + "\"暂无搜索结果";
                    });

                    if (device.code == 20027)
                    {
                        EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                        MessageBox_Ext.Show("搜索内容包含敏感词汇，请重新输入");
                    }
                    else if (device.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(device);
                        LogHelper.WriteLog(
                            "s_QuerySingleDevice接口请求异常！" + JsonHelper.JsonSerializerByObj(device, false),
                            LogType.Error);
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NoDataViewVisiable = Visibility.Collapsed;
                        NoDataTips = "暂未添加我的设备";
                    });
                    // At most one of the three arguments holds data, since only one query ran. The
                    // others are null.
                    BindQueryData(regionList.data, deviceList.data, device.data);
                }

                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            });
        }

        #region 获取区域列表

        /// <summary>
        /// 调用业务层函数
        /// </summary>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QueryRegionList> GetQueryRegionList(string searchWord, string sort)
        {
            // Clears the slot first, so a stale response from an earlier search cannot satisfy the
            // wait below.
            CodingHelper.SetCache(_cacheQueryRegionKey, null);
            var parmDict = new Dictionary<string, string>();
            parmDict.Add("word", searchWord);
            parmDict.Add("size", m_pageSize.ToString());
            parmDict.Add("sortArr", sort);
            parmDict.Add("queryRange", "0");
            // The trailing "0" is the identifier that OnQueryRegionListCallBack checks before it
            // caches the response.
            HttpMgr.SendGet(NetData.CloudEyes.S_QueryRegionList._ID, NetData.CloudEyes.S_QueryRegionList._URL,
                parmDict, "0");
            bool Func() => CodingHelper.GetCache(_cacheQueryRegionKey) != null;
            // Polls until the callback fills the cache. PopCache then returns and removes the
            // entry, and SearchDataList replaces a null result with an empty response.
            await CodingHelper.WaitForTrue(Func, 20);
            return CodingHelper.PopCache(_cacheQueryRegionKey) as S_QueryRegionList;
        }

        /// <summary>
        /// 获取区域列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private void OnQueryRegionListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The payload is an object array holding the response and the request identifier. Only
            // responses tagged "0", the value this view model sends, are cached. Responses to
            // other requests are ignored.
            var args = pArg as object[];
            var retData = args[0] as NetData.CloudEyes.S_QueryRegionList;
            var identifier = args[1].ToString();
           
            if (identifier != "0")
            {
                return;
            }

            CodingHelper.SetCache(_cacheQueryRegionKey, retData);
        }

        #endregion

        #region 获取设备列表

        /// <summary>
        /// 调用业务层函数
        /// </summary>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QueryDeviceList> GetQueryDeviceList(string searchWord, string sort)
        {
            // Resets the device-list slot before sending, as the region query does with its own
            // key.
            CodingHelper.SetCache(_cacheQueryDeviceKey, null);
            var parmDict = new Dictionary<string, string>();
            parmDict.Add("word", searchWord);
            parmDict.Add("size", m_pageSize.ToString());
            parmDict.Add("sortArr", sort);
            parmDict.Add("queryRange", "0");
            HttpMgr.SendGet(NetData.CloudEyes.S_QueryDeviceList._ID, NetData.CloudEyes.S_QueryDeviceList._URL,
                parmDict, "0");
            bool Func() => CodingHelper.GetCache(_cacheQueryDeviceKey) != null;
            // Waits for OnQueryDeviceListCallBack to store a non-null response, then pops it.
            await CodingHelper.WaitForTrue(Func, 20);
            return CodingHelper.PopCache(_cacheQueryDeviceKey) as S_QueryDeviceList;
        }

        /// <summary>
        /// 获取设备列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private void OnQueryDeviceListCallBack(object pArg)
        {
            // Same contract as the region callback. Storing the response here is what releases the
            // wait in GetQueryDeviceList.
            if (pArg == null)
            {
                return;
            }

            var args = pArg as object[];
            var retData = args[0] as NetData.CloudEyes.S_QueryDeviceList;
            var identifier = args[1].ToString();
            if (identifier != "0")
            {
                return;
            }

            CodingHelper.SetCache(_cacheQueryDeviceKey, retData);
        }

        #endregion

        #region 获取设备列表 --指定设备码

        /// <summary>
        /// 调用业务层函数
        /// </summary>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QuerySingleDevice> GetQuerySingleDevice(string deviceCode)
        {
            // The single-device lookup uses the device-list cache key. OnQuerySingleDeviceCallBack
            // writes to the same key, which ends this wait.
            CodingHelper.SetCache(_cacheQueryDeviceKey, null);
            var parmDict = new Dictionary<string, string>();
            // Besides the device code, the request sends treeType "1", the same tree type given to
            // the nodes built from search results.
            parmDict.Add("treeType", "1");
            parmDict.Add("deviceCode", deviceCode);
            HttpMgr.SendGet(NetData.CloudEyes.S_QuerySingleDevice._ID, NetData.CloudEyes.S_QuerySingleDevice._URL,
                parmDict, "0");
            bool Func() => CodingHelper.GetCache(_cacheQueryDeviceKey) != null;
            await CodingHelper.WaitForTrue(Func, 20);
            // The `as` cast yields null if the cached value is not a single-device response.
            return CodingHelper.PopCache(_cacheQueryDeviceKey) as S_QuerySingleDevice;
        }

        /// <summary>
        /// 获取设备列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private void OnQuerySingleDeviceCallBack(object pArg)
        {
            // Caches the single-device response under the shared device-list key when it carries
            // identifier "0".
            if (pArg == null)
            {
                return;
            }

            var args = pArg as object[];
            var retData = args[0] as NetData.CloudEyes.S_QuerySingleDevice;
            var identifier = args[1].ToString();
            if (identifier != "0")
            {
                return;
            }

            CodingHelper.SetCache(_cacheQueryDeviceKey, retData);
        }

        #endregion

        /// <summary>
        /// 绑定搜索返回的数据
        /// </summary>
        /// <param name="netDataQueryRegionLists"></param>
        /// <param name="netDataQueryDeviceLists"></param>
        /// <param name="device"></param>
        private void BindQueryData(List<NetDataQueryRegionList> netDataQueryRegionLists,
            List<NetDataQueryDeviceList> netDataQueryDeviceLists, SingleDevice device)
        {
            // A first page of list results, with an empty cursor and no single device, clears the
            // tree and shows search-more. The page-size checks below may hide it again.
            if (m_sortArr == null || string.IsNullOrWhiteSpace(m_sortArr.ToString()))
            {
                //清空节点
                if (device == null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CameraItemCollection.Clear();
                        SearchMoreVisiable = Visibility.Visible;
                    });
                }
            }

            if (netDataQueryRegionLists != null && netDataQueryRegionLists.Count > 0)
            {
                foreach (var item in netDataQueryRegionLists)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The cursor is overwritten for each item, so after the loop it holds the
                        // sortArr of the last region. That value is sent as the next page's start.
                        m_sortArr = item.sortArr;
                        CameraItemVM cItem = TreeDataManager.Instance().CreatSearchRegionNode(item, m_highLightContent, "1");
                        // Regions whose id is already in the tree are skipped, so overlapping
                        // pages do not add duplicate region nodes.
                        if (CameraItemCollection.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CameraItemCollection.Add(cItem);
                        }
                    });
                }

                // Example: 15 regions on a page of 20 means no further page, so search-more is
                // hidden.
                if (netDataQueryRegionLists.Count < m_pageSize)
                {
                    Application.Current.Dispatcher.Invoke(() => { SearchMoreVisiable = Visibility.Collapsed; });
                }
            }

            if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0)
            {
                foreach (var item in netDataQueryDeviceLists)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Each result becomes a level-1 device node. deviceType falls back to 0
                        // when blank, and the online and cloud status values go through
                        // Convert.ToBoolean.
                        var deviceItem = new DeviceItem()
                        {
                            deviceCode = item.deviceCode,
                            deviceName = item.deviceName,
                            treeNodeType = 3,
                            treeNodeLevel = 1,
                            deviceType =
                                    !string.IsNullOrWhiteSpace(item.deviceType)
                                        ? Convert.ToInt32(item.deviceType)
                                        : 0,
                            onlineStatus = Convert.ToBoolean(item.onlineStatus),
                            cloudStatus = Convert.ToBoolean(item.cloudStatus),
                            picCloudStatus = item.picCloudStatus,
                            deviceSource = item.deviceSource,
                            fwVersion = item.fwVersion,
                            sortArr = item.sortArr,
                            sourceTypeFlag = item.sourceTypeFlag,
                            treeType = "1",
                            longitude = item.longitude,
                            latitude = item.latitude,
                            TopIdPathName = item.deviceName
                        };
                        m_sortArr = item.sortArr;
                        // The item is registered with CusDeviceMgr before its node is created. The
                        // electronic-map notification below reads these items back.
                        CusDeviceMgr.AddDeviceItem(deviceItem, "1");

                        var isPlaying = SetIsPlaying(deviceItem);
                        CameraItemVM cameraItemVMTemp = TreeDataManager.Instance().CreatDeviceNode(deviceItem,isPlaying, true);
                        cameraItemVMTemp.HighLightContent = m_highLightContent;
                        cameraItemVMTemp.isSearchInfo = true;
                        CameraItemCollection.Add(cameraItemVMTemp);
                    });
                }
            }

            if (device != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // A device-code lookup always replaces the tree with this one device node.
                    CameraItemCollection.Clear();
                    var deviceItem = new DeviceItem()
                    {
                        deviceCode = device.deviceCode,
                        deviceName = device.deviceName,

                        treeNodeType = 3,
                        treeNodeLevel = 1,
                        deviceType =
                                    !string.IsNullOrWhiteSpace(device.deviceType)
                                        ? Convert.ToInt32(device.deviceType)
                                        : 0,
                        onlineStatus = Convert.ToBoolean(device.onlineStatus),
                        cloudStatus = Convert.ToBoolean(device.cloudStatus),
                        picCloudStatus = device.picCloudStatus,
                        deviceSource = device.deviceSource,
                        bandStatus = device.bandStatus,
                        factoryId = device.factoryId,
                        fwVersion = device.fwVersion,

                        sourceTypeFlag = device.sourceTypeFlag,
                        treeType = "1",
                        longitude = device.longitude,
                        latitude = device.latitude,
                        TopIdPathName = device.deviceName
                    };
                    CusDeviceMgr.AddCusDeviceItem(deviceItem, "1");

                    var isPlaying = SetIsPlaying(deviceItem);
                    CameraItemVM cameraItemVMTemp = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                    cameraItemVMTemp.HighLightContent = m_highLightContent;
                    cameraItemVMTemp.isSearchInfo = true;

                    CameraItemCollection.Add(cameraItemVMTemp);
                });
            }

            if ((netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0)
                || device != null)
            {
                // Runs on a separate task. It sends the map page every device item CusDeviceMgr
                // holds, and only when that set is non-empty.
                AsyncExecuteHelper.CreateTask("通知电子地图，搜索我的设备-设备列表数据发生改变", () =>
                {
                    var tempDict = CusDeviceMgr.GetAllDeviceItem();
                    if (tempDict != null && tempDict.Count > 0)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, tempDict);//通知电子地图，搜索我的设备-设备列表数据发生改变
                    }
                });

                // For a single-device result the list is null, so search-more stays as already
                // set.
                if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count < m_pageSize)
                {
                    Application.Current.Dispatcher.Invoke(() => { SearchMoreVisiable = Visibility.Collapsed; });
                }
            }
        }

        #endregion

        private void SearchMoreExcute(object obj)
        {
            // A blank or missing cursor means there is no further page, and the command does
            // nothing.
            if (m_sortArr != null && !string.IsNullOrWhiteSpace(m_sortArr.ToString()))
            {
                // Strips braces, brackets, spaces, line breaks and quotes from the cursor before
                // sending it. Example: ["a", 3] becomes a,3.
                m_sortArr = m_sortArr.ToString().Replace("{", "");
                m_sortArr = m_sortArr.ToString().Replace("}", "");
                m_sortArr = m_sortArr.ToString().Replace("[", "");
                m_sortArr = m_sortArr.ToString().Replace("]", "");
                m_sortArr = m_sortArr.ToString().Replace(" ", "");
                m_sortArr = m_sortArr.ToString().Replace("\r\n", "");
                m_sortArr = m_sortArr.ToString().Replace("\"", "");
                SearchDataList(m_searchTreeModel, m_sortArr.ToString());
            }
        }

        private void UnloadExcute(object obj)
        {
            // Parameter unused. This only unsubscribes all event handlers.
            RemoveListener();
        }

        /// <summary>
        /// 迭代设置区域对象
        /// </summary>
        /// <param name="organizationDeviceItem">当前层级父对象</param>
        private void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // ReSharper disable once InconsistentlySynchronizedField
            lock (organizationDeviceItem)
            {
                // Walks an organization tree depth-first. Region nodes (type 1) rebuild their
                // child regions, and group nodes (type 2) with devices load their device list.
                // Each region that has children is then visited recursively.
                if (organizationDeviceItem.treeNodeType == 1)
                {
                    CallBackReginWithGroupDataList(organizationDeviceItem);
                }
                else if (organizationDeviceItem.treeNodeType == 2 &&
                         organizationDeviceItem.deviceModelList != null &&
                         organizationDeviceItem.deviceModelList.Count > 0)
                {
                    // CallBackDeviceList returns at once unless the item is a search node.
                    CallBackDeviceList(organizationDeviceItem);
                }

                if (organizationDeviceItem.hasChildren &&
                    organizationDeviceItem.treeNodeType == 1 &&
                    organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var item in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(item);
                    }
                }
            }
        }

        public void GetNextPage(CameraItemVM SelectItem)
        {
            // Only a load-more placeholder can start a page request, and only when no other page
            // request is pending.
            if(!SelectItem.IsShowLoadMore)
                return;
            if (m_watingDeviceData)
                return;
            var node = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCollection,SelectItem.parentId);
            if(node == null)
                return;
            // Counts the device children of the parent node and divides by 50 in integer
            // arithmetic before Ceiling is applied. Example: 120 devices gives 120/50 = 2, so the
            // page number is 3. 40 devices gives 0, so the page number is 1.
            var pageNum = Math.Ceiling(Convert.ToDecimal((node.Children.Count(t=>t.TreeNodeType == (int)DeviceTreeNodeType.Device) / 50)))+1;
            // The flag is set before the request, and the device-list callbacks clear it.
            m_watingDeviceData = true;
            SelectItem.TreeViemSearchItemLoadMore(SelectItem.parentId,node.regionCode,Convert.ToInt32(pageNum));
        }

        /// <summary>
        /// 我的设备树更新坐标
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackTreeUpdateDeviceLocationData(object pArg)
        {
            //我的设备树更新设备的坐标
            if (pArg == null)
            {
                return;
            }
            var deviceItem = pArg as DeviceItem;
            // Only devices from the personal tree update coordinates here. Other tree types are
            // ignored.
            if (deviceItem == null || deviceItem.treeType != TreeType.Personal)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新我的设备里对应设备的坐标", () =>
            {
                // The coordinates are applied at Background priority to the matching node, if it
                // is still in the tree.
                var cItem = SearchDeviceTree(CameraItemCollection, deviceItem.deviceCode);
                if (cItem != null)
                {
                    cItem.Latitude = deviceItem.latitude;
                    cItem.Longitude = deviceItem.longitude;
                }
            }, DispatcherPriority.Background);
        }
    }
}
