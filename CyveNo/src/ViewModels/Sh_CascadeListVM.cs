/*
 * Drives a singleton WPF view model for the cascade device tree's search view. It keeps the
 * inherited CameraItemCusDeviceTree collection and several visibility flags in step with event-bus
 * traffic: tree-loading callbacks, search requests, play-state and online-state pushes, and
 * location updates. A search enters through HandleMyCascadeListToSearch, which validates the text,
 * clears the tree and calls SearchDataList. On a pool thread, SearchDataList sends one of three
 * HTTP queries and blocks until the matching On…CallBack fills a shared cache slot. BindQueryData
 * then adds nodes on the UI thread and keeps the last item's sortArr as the paging cursor that
 * SearchMoreExcute sends back. Listeners are registered in Init and removed only when the
 * window-closing event arrives.
 */
namespace CyveNo.ViewModels
{
    using IModelDataHandle.NetData.CloudEyes;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Threading.Tasks;
    using DrareTra.Actions;
    using DrareTra.Event;
    using DrareTra.Helpers;
    using DrareTra.Net;
    using CyveNo.Device;
    using CyveNo.Views.CascadeTreeView.Vms;
    using CyveNo.Function;
    using CyveNo.Event;
    using CyveNo.Models;
    using IModelDataHandle;
    using NetData = IModelDataHandle.NetData;
    using CyveNo.SaveData;
    using System.Windows.Threading;
    using DrareTra;
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    /// 云视通Pro业务中间逻辑
    /// </summary>
    public class Sh_CascadeListVM : ListVMAbstract
    {
        #region 成员变量

        /// <summary>
        /// Single shared instance. GetInstance creates it on first use and DisposeInstance clears
        /// it.
        /// </summary>
        private static Sh_CascadeListVM instance = null;

        /// <summary>
        /// Lock taken by GetInstance around the null check and the construction, so concurrent
        /// first calls build only one instance.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// The region-query response ID doubles as the key of the cache slot that
        /// GetQueryRegionList polls and OnQueryRegionListCallBack fills.
        /// </summary>
        private string _cacheQueryRegionKey { get { return NetData.CloudEyes.S_QueryRegionList._ID; } }

        /// <summary>
        /// Key of one cache slot shared by the device-list query and the single-device (device
        /// code) query.
        /// </summary>
        private string _cacheQueryDeviceKey { get { return NetData.CloudEyes.S_QueryDeviceList._ID; } }

        /// <summary>
        /// Paging gate for device lists. GetNextPage sets it before asking for a page and returns
        /// early while it is true. The device-list callbacks and the net-error callback clear it.
        /// </summary>
        private bool m_watingDeviceData = false;

        /// <summary>
        /// Holds the most recent UI operation queued by CallBackDeviceList; its status is checked
        /// for Aborted to stop queuing further devices.
        /// </summary>
        private DispatcherOperation mDispatcherOperation = null;

        /// <summary>
        /// Starts visible, so the empty-state view shows before any data has been loaded.
        /// </summary>
        private Visibility _noDataViewVisiable = Visibility.Visible;

        private Visibility _searchTipsVisiable = Visibility.Collapsed;

        private Visibility _searchPanelVisiable = Visibility.Collapsed;

        /// <summary>
        /// Default empty-state text. RefreshTreeView and a successful search restore it; failed
        /// searches replace it with a "no results" message.
        /// </summary>
        private string _noDataTips = "您暂无级联管理";

        /// <summary>
        /// Paging cursor for search results. BindQueryData overwrites it with the sortArr of each
        /// region or device it binds, so it ends as the last item's value. It is reset to null at
        /// every new search, and SearchMoreExcute turns it into the sortArr request parameter.
        /// </summary>
        private object m_sortArr = null;

        /// <summary>
        /// Criteria of the current search. SearchMoreExcute reuses it to fetch the next page with
        /// the same type and text.
        /// </summary>
        private SearchTreeModel m_searchTreeModel = null;

        /// <summary>
        /// Search text that is copied onto result nodes as HighLightContent; empty when no search
        /// is active.
        /// </summary>
        private string m_highLightContent = "";

        private Visibility _searchMoreVisiable = Visibility.Collapsed;

        /// <summary>
        /// Sent as "size" on region and device queries. BindQueryData hides "view more" when a page
        /// returns fewer items than this, e.g. 7 results &lt; 20 means the last page.
        /// </summary>
        private int m_pageSize = 20;

        #endregion 成员变量

        #region Constructor

        /// <summary>
        /// Each construction runs Init, which subscribes this instance to the event bus; the
        /// subscriptions stay until RemoveListener runs on window closing.
        /// </summary>
        public Sh_CascadeListVM()
        {
            Init();
        }

        #endregion Constructor

        #region Singleton(单例模式)

        /// <summary>
        /// 获取唯一的 Sh_CascadeListVM 实例
        ///
        /// 延时加载(懒加载) (线程不安全，用lock锁定同步，而且是指令锁，不用双判NULL)
        ///     针对(懒汉式：用到的时候才加载)
        /// </summary>
        /// <returns></returns>
        public static Sh_CascadeListVM GetInstance()
        {
            // The whole check-and-create runs under padlock, so no double null check is needed.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new Sh_CascadeListVM();
                }
                return instance;
            }
        }

        /// <summary>
        /// 释放单例对象
        /// </summary>
        public static void DisposeInstance()
        {
            // Calling it before any instance exists does nothing.
            if (instance == null) return;
            instance.Dispose();
            // Dropping the reference makes the next GetInstance build a new instance, which
            // registers its own listeners through the constructor.
            instance = null;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 无数据暂无设备
        /// </summary>
        public Visibility NoDataViewVisiable
        {
            get { return _noDataViewVisiable; }
            // Each setter in this region raises the change notification on every assignment, even
            // when the value is unchanged.
            set
            {
                _noDataViewVisiable = value;
                this.OnPropertyChanged(() => NoDataViewVisiable);
            }
        }

        /// <summary>
        /// 搜索提示
        /// </summary>
        public Visibility SearchTipsVisiable
        {
            get { return _searchTipsVisiable; }
            set
            {
                _searchTipsVisiable = value;
                this.OnPropertyChanged(() => SearchTipsVisiable);
            }
        }

        /// <summary>
        /// 搜索面板
        /// </summary>
        public Visibility SearchPanelVisiable
        {
            get { return _searchPanelVisiable; }
            set
            {
                _searchPanelVisiable = value;
                this.OnPropertyChanged(() => SearchPanelVisiable);
            }
        }

        /// <summary>
        /// 空数据提示
        /// </summary>
        public string NoDataTips
        {
            get { return _noDataTips; }
            set
            {
                _noDataTips = value;
                this.OnPropertyChanged(() => NoDataTips);
            }
        }

        /// <summary>
        /// 查看更多
        /// </summary>
        public Visibility SearchMoreVisiable
        {
            get { return _searchMoreVisiable; }
            set
            {
                _searchMoreVisiable = value;
                this.OnPropertyChanged(() => SearchMoreVisiable);
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 查看更多
        /// </summary>
        public CommandBase SearchMoreCmd { get; set; }

        #endregion

        #region 命令执行体

        public override void Init()
        {
            // Shows the empty-state view until a search or refresh hides it.
            NoDataViewVisiable = System.Windows.Visibility.Visible;
            // The "view more" command pages the current search through SearchMoreExcute.
            this.SearchMoreCmd = new CommandBase(this.SearchMoreExcute);
            this.AddListener();
        }

        /// <summary>
        /// 刷新树数据
        /// </summary>
        public void RefreshTreeView(object sender, RoutedEventArgs e)
        {
            // Clears all search state and hides every panel, including the empty view, before
            // asking the cascade list to reload.
            m_highLightContent = "";
            NoDataTips = "您暂无级联管理";
            NoDataViewVisiable = System.Windows.Visibility.Collapsed;
            SearchTipsVisiable = System.Windows.Visibility.Collapsed;
            SearchMoreVisiable = System.Windows.Visibility.Collapsed;
            SearchPanelVisiable = System.Windows.Visibility.Collapsed;
            // A fresh empty model drops the previous search's type and text.
            m_searchTreeModel = new SearchTreeModel();
            // Device status cached in TreeDataManager is cleared first, so the reload does not
            // show stale online states.
            TreeDataManager.Instance().requestClearAllDeviceStatusCache();
            //只发送MyCascadeList再重新刷新数据
            EventMgr.TriggerEvent(EventId.NotifyMyCascadeListToRefresh, null);

        }
        /// <summary>
        /// 刷新当前节点
        /// </summary>
        public void RefreshCurrentNode(object sender, RoutedEventArgs e)
        {
            // SelectItem comes from the base class; loading placeholders are never re-expanded.
            if (SelectItem.TreeNodeType == (int)DeviceTreeNodeType.Loading) return;
            // Skips the refresh whenever the local device-tree dictionary in CusDeviceMgr holds
            // any entries.
            if (CyveNo.Device.CusDeviceMgr.m_LocalDeviceTreeDict.Count > 0) return;
            // Only non-device nodes are expanded. Setting IsExpand and calling
            // TreeViemItemExpanded(true) asks the node to load its children again; device leaves
            // are left as they are.
            if (SelectItem.TreeNodeType != (int)DeviceTreeNodeType.Device)
            {
                LogHelper.WriteLog(string.Format("请求展开节点：{0}", SelectItem.DisplayName), LogType.Warn);
                SelectItem.IsExpand = true;
                SelectItem.TreeViemItemExpanded(true);
            }
        }

        #region 事件监听注册和移除

        /// <summary>
        /// 添加事件监听
        /// </summary>
        private void AddListener()
        {
            // Every subscription here has a matching removal in RemoveListener; new handlers must
            // be added to both so none outlive the window.
            SquaredAction.NotifyLeftListToExpandTreeHandler += NotifyLeftListToExpandTree;
            EventMgr.AddListener(EventId.NotifyGetReginWithGroupListForCus, CallBackReginWithGroupDataList);
            EventMgr.AddListener(EventId.NotifyGetDeviceListForCus, CallBackDeviceList);
            EventMgr.AddListener(EventId.DeviceLineState, CallDeviceState);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);

            // Network responses arrive by response-type ID. These three callbacks only put the
            // response into a cache slot that the matching GetQuery… method is polling.
            EventMgr.AddListener(NetData.CloudEyes.S_QueryRegionList._ID, OnQueryRegionListCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_QueryDeviceList._ID, OnQueryDeviceListCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_QuerySingleDevice._ID, OnQuerySingleDeviceCallBack);
            EventMgr.AddListener(EventId.NotifyMyCascadeListToSearch, HandleMyCascadeListToSearch);

            EventMgr.AddListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.AddListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetError); // 获取设备列表失败，手动重试
            EventMgr.AddListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        private void RemoveListener()
        {
            // Reached only through UnloadExcute, which runs when the window-closing event arrives.
            SquaredAction.NotifyLeftListToExpandTreeHandler -= NotifyLeftListToExpandTree;
            EventMgr.RemoveListener(EventId.NotifyGetReginWithGroupListForCus, CallBackReginWithGroupDataList);
            EventMgr.RemoveListener(EventId.NotifyGetDeviceListForCus, CallBackDeviceList);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(EventId.DeviceLineState, CallDeviceState);
            EventMgr.RemoveListener(EventId.NotifyDeviceTreeDevicePlaying, CallBackDevicePlayingStatus);
            EventMgr.RemoveListener(NetData.CloudEyes.S_QueryRegionList._ID, OnQueryRegionListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_QueryDeviceList._ID, OnQueryDeviceListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_QuerySingleDevice._ID, OnQuerySingleDeviceCallBack);
            EventMgr.RemoveListener(EventId.NotifyMyCascadeListToSearch, HandleMyCascadeListToSearch);

            EventMgr.RemoveListener(EventId.NotifyLoadingDevices, CallBackLoadingDevices);
            EventMgr.RemoveListener(EventId.NotifyNetErrorWhenGetDeviceListForCus, CallBackDeviceListNetError); // 获取设备列表失败，手动重试
            EventMgr.RemoveListener(EventId.NotifyTreeUpdateDeviceLocationData, CallBackTreeUpdateDeviceLocationData);
        }
        #endregion

        /// <summary>
        /// 左侧树展开
        /// </summary>
        /// <param name="deviceCode"></param>
        private void NotifyLeftListToExpandTree(string deviceCode)
        {
            // Finds the node for the device code anywhere in the tree, then highlights it, selects
            // it and passes it to every registered scroll action so the view brings it into sight.
            var preItem = SearchDeviceTree(CameraItemCusDeviceTree, deviceCode);
            if (preItem != null)
            {
                preItem.IsHighlight = true;
                preItem.IsSelected = true;
                ScrollToItemActions?.ForEach(a => a.Invoke(preItem));
            }
            // Expansion is requested with tree type "2" whether or not the node was found, the
            // same tree-type value this class uses for all its requests.
            ExpandTree(deviceCode, "2");
        }

        /// <summary>
        /// 获取下一层级回调（搜索访问的大目录）
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackReginWithGroupDataList(object pArgs)
        {
            OrganizationDeviceItem mOrganizationDeviceItem = pArgs as OrganizationDeviceItem;
            // Payloads that are not OrganizationDeviceItem are ignored, and so are items not
            // flagged as search nodes.
            if (mOrganizationDeviceItem == null) return;
            if (!mOrganizationDeviceItem.isSearchNode) return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("搜索业务树，获取下一层级节点，并加载子节点数据", () =>
            {
                // Locates the parent node the children belong to; if it is no longer in the tree,
                // the callback returns without changes.
                var preIetm = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, mOrganizationDeviceItem);

                if (preIetm != null)
                {
                    // Placeholders (loading, no information, load more) are collected first and
                    // removed afterwards, because removing from Children while enumerating it
                    // would throw InvalidOperationException.
                    var needRemoveList = new List<CameraItemVM>();
                    foreach (var item in preIetm.Children)
                    {
                        if (item.TreeNodeType == (int)DeviceTreeNodeType.Loading ||
                            item.TreeNodeType == (int)DeviceTreeNodeType.NoInformation || item.TreeNodeType == (int)DeviceTreeNodeType.LoadMore)
                        {
                            needRemoveList.Add(item);
                        }
                    }
                    foreach (var item in needRemoveList)
                    {
                        preIetm.Children.Remove(item);
                    }
                }
                else
                {
                    return;
                }

                // Children are built only when the item carries at least one sub-region.
                if (mOrganizationDeviceItem.organizationDeviceModelListDict != null && mOrganizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    var preRegionList = new ObservableCollection<CameraItemVM>();

                    //把每层目录全部统计数据分开发两次请求，先请求本层的本层目录统计数据
                    foreach (KeyValuePair<string, OrganizationDeviceItem> kvItem in mOrganizationDeviceItem.organizationDeviceModelListDict)
                    {
                        OrganizationDeviceItem devVM = kvItem.Value;

                        // Each child region node inherits the parent's isSearchInfo flag.
                        var cItem = TreeDataManager.Instance().CreatRegionNode(devVM, preIetm.isSearchInfo, TreeViewArea.MainWindowLeft);
                        // A child keeps its stored expanded state only if it has devices or
                        // sub-regions. An empty region is always created collapsed.
                        if ((devVM.deviceModelList != null && devVM.deviceModelList.Count > 0) || (devVM.organizationDeviceModelListDict != null && devVM.organizationDeviceModelListDict.Count > 0))
                        {
                            cItem.IsExpand = devVM.hasExpand;
                        }
                        else
                        {
                            cItem.IsExpand = false;
                        }
                        preRegionList.Add(cItem);
                        // BindReginWithGroupDataList returns the collection, so the result is
                        // assigned back to CameraItemCusDeviceTree.
                        CameraItemCusDeviceTree = DeviceTreeFunction.BindReginWithGroupDataList(CameraItemCusDeviceTree, cItem);


                        // Children of a parent that is not search info are also stored in
                        // TreeDataManager.
                        if (!preIetm.isSearchInfo)
                        {
                            TreeDataManager.Instance().SetReginWithGroupDataList(devVM);
                        }
                    }
                    //只在搜索里面需要调用（我的设备本身就调用的当前层级目录，不需要调用本层目录）
                    TreeDataManager.Instance().requestRegionWithStatisticListNew("2", mOrganizationDeviceItem.realRegionCode, preRegionList);
                    TreeDataManager.Instance().requestGetRegionOnlineDeviceCount("2", mOrganizationDeviceItem.realRegionCode, preRegionList);
                }
            });
        }

        /// <summary>
        /// 获取设备列表回调（搜索节点访问设备列表）
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceList(object pArgs)
        {
            // A string payload is the id of a node whose request failed. Its loading placeholder
            // is removed and the paging gate is reopened.
            if (pArgs is string)
            {
                // 接口失败后直接清空加载框
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                {
                    var id = pArgs.ToString();
                    var m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, id);
                    if (m_currentItem == null)
                        return;
                    DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                });
                m_watingDeviceData = false;
                return;
            }
            // Any other non-item payload also reopens the paging gate.
            OrganizationDeviceItem mOrganizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (mOrganizationDeviceItem == null)
            {
                m_watingDeviceData = false;
                return;
            }
            // Non-search items return here and leave m_watingDeviceData unchanged.
            if (!mOrganizationDeviceItem.isSearchNode) return;
            CameraItemVM m_currentItem = null;
            var m_TreeThreadHelper = new TreeThreadHelper();
            // Runs in two stages: the first delegate finds the target node and sets its counter,
            // and the continuation adds the devices.
            AsyncExecuteHelper.AsyncExecuteContinueWith("逐步清空搜索树数据", () =>
            {
                // On a refresh, the existing children of the matched node are removed one by one,
                // using the helper's device-type filter.
                if (mOrganizationDeviceItem.NeedRefresh)
                {
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, mOrganizationDeviceItem);
                    if (m_currentItem != null)
                    {
                        m_TreeThreadHelper.RemoveDataOneByOne(m_currentItem.Children, m_TreeThreadHelper.IsContrainDeviceType, false);
                    }
                }
                else
                {
                    // Without a refresh, the page is appended to the node named by the parentId of
                    // the first device in the list.
                    m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, mOrganizationDeviceItem.deviceModelList.FirstOrDefault().parentId);
                }
                // Shows the counts as "(online/total)"; e.g. 3 online of 10 gives "(3/10)".
                if (m_currentItem != null && mOrganizationDeviceItem.onlineDeviceCount != null && mOrganizationDeviceItem.deviceCount != null)
                {
                    m_currentItem.DeviceCountFormat = $"({mOrganizationDeviceItem.onlineDeviceCount}/{mOrganizationDeviceItem.deviceCount})";
                }
                return true;
            }, () =>
            {
                // With no target node, nothing is added and the paging gate is reopened.
                if (m_currentItem == null)
                {
                    m_watingDeviceData = false;
                    return;
                }
                // Each device is added through its own UI operation at ContextIdle priority, so
                // the UI can handle input between additions.
                List<DispatcherOperation> operations = new List<DispatcherOperation>();
                foreach (var device in mOrganizationDeviceItem.deviceModelList)
                {
                    mDispatcherOperation = AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载业务树设备列表数据", () =>
                    {
                        //播放图标
                        bool isPlaying = this.SetIsPlaying(device);
                        var cItem = TreeDataManager.Instance().CreatDeviceNode(device, isPlaying);
                        cItem.isSearchInfo = true;
                        m_currentItem.Children.Add(cItem);
                    }, DispatcherPriority.ContextIdle);
                    // Stops queuing once an operation reports Aborted; the devices already queued
                    // are still awaited.
                    if (mDispatcherOperation != null && mDispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                    {
                        break;
                    }
                    if (mDispatcherOperation != null)
                    {
                        operations.Add(mDispatcherOperation);
                    }
                }
                // Waits for every queued addition, so the tail step below runs after all devices
                // are in Children.
                foreach (DispatcherOperation operation in operations)
                {
                    operation.Wait();
                }
                // Afterwards the trailing placeholder either becomes a "load more" entry, when the
                // server reports more pages, or is removed.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取设备列表数据回调", () =>
                {
                    if (mOrganizationDeviceItem.IsShowLoadMore)
                    {
                        DeviceTreeFunction.SetLoadingLast(m_currentItem.Children, false);
                    }
                    else
                    {
                        DeviceTreeFunction.RemoveLoadingItem(m_currentItem.Children);
                    }
                }, DispatcherPriority.Background);
                // The gate is cleared once the tail step is queued, so the next page can be
                // requested.
                m_watingDeviceData = false;
            });
        }

        /// <summary>
        /// 加载更多设备
        /// </summary>
        private void CallBackLoadingDevices(object pArgs)
        {
            // Changes the "load more" entry of the matching search node to a loading text with a
            // spinner while the next page is fetched.
            if (pArgs == null)
                return;
            var pOrganizationDeviceItem = pArgs as OrganizationDeviceItem;
            if (pOrganizationDeviceItem == null || !pOrganizationDeviceItem.isSearchNode)
                return;
            var m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, pOrganizationDeviceItem.id);
            if (m_currentItem == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载中", () =>
            {
                // Only the first child flagged IsShowLoadMore is updated.
                var loadMore = m_currentItem?.Children?.Where(t => t.IsShowLoadMore)?.FirstOrDefault();
                if (loadMore != null)
                {
                    loadMore.DisplayName = "加载中";
                    loadMore.IsLoadingImgGif = true;
                }
            });
        }

        /// <summary>
        /// 获取设备列表失败之后置为展开节点
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceListNetError(object pArgs)
        {
            // Only string payloads (a node id) are handled. That node's children get LoadAgain so
            // the user can retry, and the paging gate is reopened. Other payloads are ignored.
            if (pArgs is string)
            {
                // 接口失败后直接清空加载框
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取设备列表数据回调", () =>
                {
                    var id = pArgs.ToString();
                    var m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, id);
                    if (m_currentItem != null)
                    {
                        DeviceTreeFunction.LoadAgain(m_currentItem.Children, false);
                    }
                });
                m_watingDeviceData = false;
                return;
            }
        }

        /// <summary>
        /// 获取下一页
        /// </summary>
        public void GetNextPage(CameraItemVM SelectItem)
        {
            // Only "load more" entries page, and only when no page request is already pending.
            var isCanLoad = SelectItem.IsShowLoadMore;
            if (!isCanLoad)
                return;
            if (m_watingDeviceData)
                return;
            // The page is fetched for the parent of the "load more" entry.
            var m_currentItem = DeviceTreeFunction.GetCurrentCameraItem(CameraItemCusDeviceTree, SelectItem.parentId);
            if (m_currentItem == null)
                return;
            // The device count is divided by 50 as integers before the conversion, so the quotient
            // is already truncated, then 1 is added. E.g. 49 devices gives 0 + 1 = page 1, 50
            // gives page 2, 120 gives 2 + 1 = page 3.
            decimal number = Math.Ceiling(Convert.ToDecimal(m_currentItem.Children.Count(t => t.TreeNodeType == (int)DeviceTreeNodeType.Device) / 50)) + 1;
            // Closing the gate before the request drops repeated triggers until a device-list or
            // net-error callback reopens it.
            m_watingDeviceData = true;
            SelectItem.TreeViemSearchItemLoadMore(SelectItem.parentId, m_currentItem.regionCode, Convert.ToInt32(number));
        }


        /// <summary>
        /// 设置播放中设备
        /// </summary>
        /// <returns></returns>
        public bool SetIsPlaying(DeviceItem item)
        {
            // On the preview page, a device counts as playing if its code is in
            // SaveDataPlayDevice. On the playback page, it counts only if it is the single
            // g_playBackDevice. Any other page, or a null MyBase, gives false.
            bool isPlaying = false;
            switch (MyBase?.CurrentPage)
            {
                case "PreViewCtl":
                    isPlaying = SaveDataPlayDevice.Contains(item.deviceCode);
                    break;
                case "PlayBackCtl":
                    isPlaying = (item.deviceCode == SaveDataPlayDevice.g_playBackDevice);
                    break;
            }
            return isPlaying;
        }

        /// <summary>
        /// 设备上下线通知托盘改变状态
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallDeviceState(object pArgs)
        {
            DeviceItem model = pArgs as DeviceItem;
            if (model == null) return;

            // Only top-level nodes are checked, and only the first node whose id equals the device
            // code is updated.
            foreach (var item in CameraItemCusDeviceTree)
            {
                if (item.id == model.deviceCode)
                {
                    item.onlineStatus = model.onlineStatus;
                    return;
                }
            }
        }
        /// <summary>
        /// 窗口关闭后回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void WindowCloing(object pArgs)
        {
            // The argument is ignored by UnloadExcute; closing just removes every listener.
            UnloadExcute(true);
        }
        /// <summary>
        /// 设备播放状态通知
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackDevicePlayingStatus(object obj)
        {
            // Expects a string array: [0] is "0" to mark playing and any other value to clear it,
            // [1] is the device code, and an optional [2] names the page the change is for.
            var args = obj as string[];//第三个参数目前用不到，死参数mainWindow
            bool isAdd = args[0] == "0" ? true : false;
            string deviceCode = args[1];
            string currentPage = MyBase?.CurrentPage;
            if (args.Count() > 2)
            {
                currentPage = args[2];
            }
            // A change addressed to another page is ignored. Without a third element, currentPage
            // equals the current page and the check passes.
            if (currentPage != MyBase?.CurrentPage)
            {
                return;
            }
            // Dispatcher.Invoke runs the tree update on the UI thread and blocks the caller until
            // it finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                // On the map and playback pages, the node returned by the SearchDeviceTree(…,
                // true) overload has IsPlaying reset before the target device is set.
                switch (MyBase?.CurrentPage)
                {
                    case "ElectronicMapPage":
                    case "PlayBackCtl":
                        SearchDeviceTree(this.CameraItemCusDeviceTree, true).IsPlaying = false;
                        break;
                }
                var itemdata = SearchDeviceTree(this.CameraItemCusDeviceTree, deviceCode);
                // Nodes without a display name are left unchanged.
                if (itemdata != null && !string.IsNullOrEmpty(itemdata.DisplayName))
                {
                    itemdata.IsPlaying = isAdd;
                }
            }));
        }
        /// <summary>
        /// 处理我的级联搜索
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMyCascadeListToSearch(object obj)
        {
            SearchTreeModel searchModel = obj as SearchTreeModel;
            // A null or non-model payload does nothing.
            if (searchModel == null) return;
            if (obj is SearchTreeModel && !string.IsNullOrWhiteSpace(searchModel.searchContent))
            {
                // The model and highlight text are stored before validation, so even a rejected
                // search replaces them.
                m_searchTreeModel = searchModel;
                m_highLightContent = m_searchTreeModel.searchContent;
                // Search text shorter than 2 characters, e.g. "a", is rejected with a message and
                // the tree is not cleared.
                if(m_searchTreeModel.searchContent.Length < 2)
                {
                    MessageBox_Ext.Show("搜索字符数需大于等于2");
                    return;
                }            
                if (DeviceTreeFunction.IsContainsSpecailWord(m_searchTreeModel.searchContent))
                {
                    MessageBox_Ext.Show("搜索内容不能包含特殊字符");
                    return;
                }
                // Clearing the cursor makes BindQueryData treat the results as a first page.
                m_sortArr = null;
                CameraItemCusDeviceTree.Clear();
                SearchTipsVisiable = Visibility.Visible;
                SearchPanelVisiable = Visibility.Visible;
                Console.WriteLine(searchModel.searchContent);
                // An empty sortArr requests the first page.
                SearchDataList(searchModel, "");
            }
            else
            {
                // Blank search text clears the results and shows the "no results" empty state
                // instead of querying.
                m_sortArr = null;
                m_highLightContent = "";
                m_searchTreeModel = new SearchTreeModel();
                SearchMoreVisiable = Visibility.Collapsed;
                NoDataViewVisiable = Visibility.Visible;
                SearchPanelVisiable = Visibility.Collapsed;
                NoDataTips = "暂无搜索结果";
                CameraItemCusDeviceTree.Clear();
            }
            // Whatever branch ran, the previously selected node is deselected.
            if (SelectItem != null)
            {
                SelectItem.IsSelected = false;
            }
        }
        /// <summary>
        /// 搜索文字变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SearchChangedEvent(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 查询树数据
        /// </summary>
        private void SearchDataList(SearchTreeModel searchTreeModel, string sortArr)
        {
            // Stays true unless the chosen query returns data; it selects one of the three result
            // branches below.
            bool isBothNull = true;

            // All network waits run on a pool thread; UI properties are changed only through
            // Dispatcher.Invoke.
            Task.Run(() =>
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                Task.Delay(50);
                // All three results start as empty objects, so reading .code or .data of the
                // queries that were not sent cannot throw a NullReferenceException.
                NetData.CloudEyes.S_QueryRegionList netDataRegionList = new NetData.CloudEyes.S_QueryRegionList();

                NetData.CloudEyes.S_QueryDeviceList netDataDeviceList = new NetData.CloudEyes.S_QueryDeviceList();
                NetData.CloudEyes.S_QuerySingleDevice netDataSingleDevice = new NetData.CloudEyes.S_QuerySingleDevice();

                // searchType picks the region, device or device-code query. Any other type just
                // shows the "no results" text.
                switch (searchTreeModel.searchType)
                {
                    case "目录":
                        // .Result blocks this pool thread until the polling ends. A null result
                        // (nothing cached) is replaced by an empty object.
                        netDataRegionList = GetQueryRegionList(searchTreeModel.searchContent, sortArr).Result ?? new NetData.CloudEyes.S_QueryRegionList();
                        if (netDataRegionList.data != null && netDataRegionList.data.Count > 0)
                        {
                            isBothNull = false;
                        }
                        break;
                    case "设备":
                        netDataDeviceList = GetQueryDeviceList(searchTreeModel.searchContent, sortArr).Result ?? new NetData.CloudEyes.S_QueryDeviceList();

                        if (netDataDeviceList.data != null && netDataDeviceList.data.Count > 0)
                        {
                            isBothNull = false;
                        }
                        break;
                    case "设备码":
                        netDataSingleDevice = GetQuerySingleDevice(searchTreeModel.searchContent).Result ?? new NetData.CloudEyes.S_QuerySingleDevice();
                        if (netDataSingleDevice.data != null)
                        {
                            isBothNull = false;
                        }
                        break;
                    default:
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                        {
                            SearchMoreVisiable = Visibility.Collapsed;
                            NoDataViewVisiable = Visibility.Visible;
                            this.NoDataTips = $@"""{ searchTreeModel.searchContent}""" + "暂无搜索结果";
                        }));
                        break;
                }
                // An empty first page of a region or device search shows "no results". A later
                // page that comes back empty falls through to the last branch, so earlier results
                // stay on screen.
                if (isBothNull && string.IsNullOrWhiteSpace(sortArr) && searchTreeModel.searchType != "设备码")//其他为一个一个的错误判断
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                        NoDataViewVisiable = Visibility.Visible;
                        this.NoDataTips = $@"""{ searchTreeModel.searchContent}""" + "暂无搜索结果";
                    }));

                    // Code 20027 hides the loading state first and then shows the sensitive-words
                    // message. Code 10002 is shown through ShowNetMsg and logged with the
                    // serialized response.
                    if (netDataRegionList.code == 20027 || netDataDeviceList.code == 20027)
                    {
                        EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                        MessageBox_Ext.Show("搜索内容包含敏感词汇，请重新输入");
                    }
                    else if (netDataRegionList.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(netDataRegionList);
                        LogHelper.WriteLog("s_QueryRegionList接口请求异常！" + JsonHelper.JsonSerializerByObj(netDataRegionList), LogType.Error);
                    }
                    else if (netDataDeviceList.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(netDataDeviceList);
                        LogHelper.WriteLog("s_QueryDeviceList接口请求异常！" + JsonHelper.JsonSerializerByObj(netDataDeviceList), LogType.Error);
                    }
                }
                else if (isBothNull && searchTreeModel.searchType == "设备码")
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                        NoDataViewVisiable = Visibility.Visible;
                        this.NoDataTips = $@"""{ searchTreeModel.searchContent}""" + "暂无搜索结果";
                    }));
                    if (netDataSingleDevice.code == 20027)
                    {
                        EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                        MessageBox_Ext.Show("搜索内容包含敏感词汇，请重新输入");
                    }
                    else if (netDataSingleDevice.code == 10002)
                    {
                        NetDataCommon.ShowNetMsg(netDataSingleDevice);
                        LogHelper.WriteLog("s_QuerySingleDevice接口请求异常！" + JsonHelper.JsonSerializerByObj(netDataSingleDevice), LogType.Error);
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        NoDataViewVisiable = Visibility.Collapsed;
                        this.NoDataTips = "您暂无级联管理";
                    }));
                    BindQueryData(netDataRegionList.data, netDataDeviceList.data, netDataSingleDevice.data);
                }
                // The loading indicator is switched off at the end of every branch.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            });
        }

        /// <summary>
        /// 区域查询
        /// </summary>
        /// <param name="searchWord"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QueryRegionList> GetQueryRegionList(string searchWord, string sort)
        {
            // The slot is cleared before sending, so a response left over from an earlier search
            // cannot satisfy the wait.
            CodingHelper.SetCache(_cacheQueryRegionKey, null);
            var parameList = new Dictionary<string, string>();
            parameList.Add("word", searchWord);
            parameList.Add("size", m_pageSize.ToString());
            parameList.Add("sortArr", sort);
            parameList.Add("queryRange", "1");
            // The last argument is "1", the value OnQueryRegionListCallBack requires in
            // netMessages[1] before it caches a response.
            HttpMgr.SendGet(NetData.CloudEyes.S_QueryRegionList._ID, NetData.CloudEyes.S_QueryRegionList._URL, parameList, "1");
            // Polls until the callback fills the slot, with 20 passed as WaitForTrue's limit.
            await CodingHelper.WaitForTrue(() => { return CodingHelper.GetCache(_cacheQueryRegionKey) != null; }, 20);
            // PopCache takes the value out of the slot. The result is null if nothing arrived or
            // the object has another type.
            return CodingHelper.PopCache(_cacheQueryRegionKey) as NetData.CloudEyes.S_QueryRegionList;
        }
        private void OnQueryRegionListCallBack(object pArg)
        {
            // The payload is an object array holding the parsed response at [0] and the request
            // tag at [1]. Responses with a tag other than "1" are not cached.
            if (pArg == null) return;
            object[] netMessages = pArg as object[];
            var devVM = netMessages[0] as NetData.CloudEyes.S_QueryRegionList;
            if (netMessages[1].ToString() != "1")
            {
                return;
            }
            CodingHelper.SetCache(_cacheQueryRegionKey, devVM);
        }

        /// <summary>
        /// 设备查询
        /// </summary>
        /// <param name="searchWord"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QueryDeviceList> GetQueryDeviceList(string searchWord, string sort)
        {
            // Same slot protocol as the region query, using the device key.
            CodingHelper.SetCache(_cacheQueryDeviceKey, null);
            var parameList = new Dictionary<string, string>();
            parameList.Add("word", searchWord);
            parameList.Add("size", m_pageSize.ToString());
            parameList.Add("sortArr", sort);
            parameList.Add("queryRange", "1");
            HttpMgr.SendGet(NetData.CloudEyes.S_QueryDeviceList._ID, NetData.CloudEyes.S_QueryDeviceList._URL, parameList, "1");
            await CodingHelper.WaitForTrue(() => { return CodingHelper.GetCache(_cacheQueryDeviceKey) != null; }, 20);
            return CodingHelper.PopCache(_cacheQueryDeviceKey) as NetData.CloudEyes.S_QueryDeviceList;
        }
        private void OnQueryDeviceListCallBack(object pArg)
        {
            // Same payload layout as the region callback; only tag "1" responses are stored, in
            // the device slot.
            if (pArg == null) return;
            object[] netMessages = pArg as object[];
            var devVM = netMessages[0] as NetData.CloudEyes.S_QueryDeviceList;
            if (netMessages[1].ToString() != "1")
            {
                return;
            }
            CodingHelper.SetCache(_cacheQueryDeviceKey, devVM);
        }

        /// <summary>
        /// 单个设备查询(设备码)
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_QuerySingleDevice> GetQuerySingleDevice(string deviceCode)
        {
            // Uses the same slot as the device-list query; the final as cast yields null if the
            // slot holds a device-list response.
            CodingHelper.SetCache(_cacheQueryDeviceKey, null);
            var parameList = new Dictionary<string, string>();
            // Looks up one device by code in tree type "2", without paging parameters.
            parameList.Add("treeType", "2");
            parameList.Add("deviceCode", deviceCode);
            HttpMgr.SendGet(NetData.CloudEyes.S_QuerySingleDevice._ID, NetData.CloudEyes.S_QuerySingleDevice._URL, parameList, "1");
            await CodingHelper.WaitForTrue(() => { return CodingHelper.GetCache(_cacheQueryDeviceKey) != null; }, 20);
            return CodingHelper.PopCache(_cacheQueryDeviceKey) as NetData.CloudEyes.S_QuerySingleDevice;
        }
        private void OnQuerySingleDeviceCallBack(object pArg)
        {
            // Fills the device slot that GetQuerySingleDevice polls.
            if (pArg == null) return;
            object[] netMessages = pArg as object[];
            var devVM = netMessages[0] as NetData.CloudEyes.S_QuerySingleDevice;
            if (netMessages[1].ToString() != "1")
            {
                return;
            }
            CodingHelper.SetCache(_cacheQueryDeviceKey, devVM);
        }

        /// <summary>
        /// 绑定查询的数据
        /// </summary>
        private void BindQueryData(List<NetData.CloudEyes.NetDataQueryRegionList> netDataQueryRegionLists, List<NetData.CloudEyes.NetDataQueryDeviceList> netDataQueryDeviceLists, NetData.CloudEyes.SingleDevice device)
        {
            // With no cursor, the results are a first page. Unless a device-code result is
            // present, the tree is cleared and "view more" is shown, to be hidden below if the
            // page turns out short.
            if (m_sortArr == null || string.IsNullOrWhiteSpace(m_sortArr.ToString()))
            {
                if (device == null)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        CameraItemCusDeviceTree.Clear();
                        SearchMoreVisiable = Visibility.Visible;
                    }));
                }
            }
            if (netDataQueryRegionLists != null && netDataQueryRegionLists.Count > 0)
            {
                // Each region is added through a separate UI invocation. The cursor moves to every
                // item's sortArr, so it ends on the last one.
                foreach (var item in netDataQueryRegionLists)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        this.m_sortArr = item.sortArr;
                        var cItem = TreeDataManager.Instance().CreatSearchRegionNode(item, m_highLightContent, "2");
                        // Regions whose id is already a top-level node are skipped. Devices below
                        // are added without this check.
                        if (CameraItemCusDeviceTree.Where(t => t.id == cItem.id).ToList().Count == 0)
                        {
                            CameraItemCusDeviceTree.Add(cItem);
                        }
                    }));
                }
                // A short page, e.g. 12 regions < 20, means no further page, so "view more" is
                // hidden.
                if (netDataQueryRegionLists.Count < m_pageSize)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                    }));
                }
            }
            if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0)
            {
                foreach (var item in netDataQueryDeviceLists)
                {
                    // Each device row becomes a level-1 device node in tree type "2". A blank
                    // deviceType becomes 0, and both status fields go through Convert.ToBoolean.
                    var deviceItem = new DeviceItem()
                    {
                        deviceCode = item.deviceCode,
                        deviceName = item.deviceName,
                        treeNodeType = (int)DeviceTreeNodeType.Device,
                        treeNodeLevel = 1,
                        deviceType = !string.IsNullOrWhiteSpace(item.deviceType) ? Convert.ToInt32(item.deviceType) : 0,
                        onlineStatus = Convert.ToBoolean(item.onlineStatus),
                        cloudStatus = Convert.ToBoolean(item.cloudStatus),
                        picCloudStatus = item.picCloudStatus,
                        deviceSource = item.deviceSource,
                        fwVersion = item.fwVersion,
                        sortArr = item.sortArr,
                        sourceTypeFlag = item.sourceTypeFlag,
                        treeType = "2",
                        longitude = item.longitude,
                        latitude = item.latitude,
                        TopIdPathName = item.deviceName
                    };
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        // Device pages move the cursor the same way, and each device is also
                        // registered with CusDeviceMgr before its node is created.
                        m_sortArr = item.sortArr;
                        CusDeviceMgr.AddCusDeviceItem(deviceItem, "2");
                        bool isPlaying = this.SetIsPlaying(deviceItem);
                        var cItem = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                        cItem.HighLightContent = m_highLightContent;
                        cItem.isSearchInfo = true;
                        CameraItemCusDeviceTree.Add(cItem);
                    }));
                }

            }
            // A device-code result replaces the whole tree with that single device node.
            if (device != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    CameraItemCusDeviceTree.Clear();
                    var deviceItem = new DeviceItem()
                    {
                        deviceCode = device.deviceCode,
                        deviceName = device.deviceName,
                        treeNodeType = (int)DeviceTreeNodeType.Device,
                        treeNodeLevel = 1,
                        deviceType = !string.IsNullOrWhiteSpace(device.deviceType) ? Convert.ToInt32(device.deviceType) : 0,
                        onlineStatus = Convert.ToBoolean(device.onlineStatus),
                        cloudStatus = Convert.ToBoolean(device.cloudStatus),
                        picCloudStatus = device.picCloudStatus,
                        deviceSource = device.deviceSource,
                        bandStatus = device.bandStatus,
                        factoryId = device.factoryId,
                        fwVersion = device.fwVersion,
                        sourceTypeFlag = device.sourceTypeFlag,
                        treeType = "2",
                        longitude = device.longitude,
                        latitude = device.latitude,
                        TopIdPathName = device.deviceName
                    };
                    CusDeviceMgr.AddCusDeviceItem(deviceItem, "2");
                    bool isPlaying = this.SetIsPlaying(deviceItem);
                    var cItem = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                    cItem.HighLightContent = m_highLightContent;
                    cItem.isSearchInfo = true;
                    CameraItemCusDeviceTree.Add(cItem);
                }));
            }
            // When devices changed, a background task sends every device known to CusDeviceMgr to
            // the map page, but only if that set is not empty.
            if ((netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0) || device != null)
            {
                AsyncExecuteHelper.CreateTask("通知电子地图，搜索监控目录-设备列表数据发生改变", () =>
                {
                    var allCusDevices = CusDeviceMgr.GetAllCusDeviceItem();
                    if (allCusDevices != null && allCusDevices.Count > 0)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, allCusDevices);
                    }
                });
                // As with regions, a device page shorter than m_pageSize hides "view more".
                if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count < m_pageSize)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        SearchMoreVisiable = Visibility.Collapsed;
                    }));
                }
            }
        }

        /// <summary>
        /// 查看更多(从左侧树搜索)
        /// </summary>
        /// <param name="obj"></param>
        private void SearchMoreExcute(object obj)
        {
            // Runs only when a cursor exists, and strips JSON punctuation from its string form.
            // E.g. "[\r\n  \"a\",\r\n  12\r\n]" loses brackets, spaces, line breaks and quotes to
            // become "a,12", which is sent as sortArr with the last search model.
            if (m_sortArr != null && !string.IsNullOrWhiteSpace(m_sortArr.ToString()))
            {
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

        /// <summary>
        /// 页面卸载（专属方法）
        /// </summary>
        private void UnloadExcute(object obj)
        {
            // The argument is not used; unloading only removes the event listeners.
            this.RemoveListener();
        }

        /// <summary>
        /// 收到推送回调更新设备位置信息
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackTreeUpdateDeviceLocationData(object pArg)
        {
            if (pArg == null) return;
            var param = pArg as DeviceItem;
            // Only devices of the Domain tree type update this tree.
            if (param == null || param.treeType != TreeType.Domain)
                return;
            //查询树的更新经纬度逻辑放缓一点时间执行，防止卡顿
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新我的设备里对应设备的坐标", () =>
            {
                // Searches the whole tree, not just the top level, and changes nothing if the
                // device is not shown.
                var node = ListVMAbstract.SearchDeviceTree(CameraItemCusDeviceTree, param.deviceCode);
                if (node != null)
                {
                    node.Latitude = param.latitude;
                    node.Longitude = param.longitude;
                }
            }, DispatcherPriority.Background);
        }
        #endregion 命令执行体
    }
}
