/*
 * Runs a paged device search: the filter text and a tree type go out as a GET request, and the
 * reply callback rebuilds the MessageList rows and the paging values. Each search adds a one-shot
 * listener under the request ID, and the callback removes it as its first step. Row commands ask
 * for one device's state with a POST and then wait on a cache entry keyed by that request ID plus
 * the device code. OnGetDeviceRelevantState fills that entry and GetRegionDevicesStatus reads it
 * back. One instance is shared through GetInstance, and the constructor must run InitMember and
 * BindCommand before it fires the first search.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Views;
using CyveNo.Views.MoreAppPage;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// View model behind the search grid. Its three listeners stay tied to this object until
    /// RemoveListener runs from the finalizer.
    /// </summary>
    public class EpitomeTimeSearchVM : ViewModelBase
    {
        /// <summary>
        /// 静态单例实例
        /// </summary>
        private static EpitomeTimeSearchVM instance = null;

        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object padlock = new object();

        #region 构造函数与析构函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public EpitomeTimeSearchVM(int RoleType)
        {
            // RoleType is kept only for IsServiceObject, which gates the two type-switch commands.
            // Any value other than 2 leaves them unable to execute.
            this.serviceObject = RoleType;
            // InitMember must run before the first search, because the search sends Type, PageSize
            // and PageIndex. The callback also adds to MessageList without a null check, and that
            // list is only created here.
            InitMember();
            BindListener();
            // SearchDataCommand is only created in BindCommand, so swapping these calls would make
            // the Execute below act on a null command. As written, the screen opens already loaded
            // with page 1 of type 2.
            BindCommand();
            SearchDataCommand.Execute(null);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~EpitomeTimeSearchVM()
        {
            // This is the only place the device-state listener from BindListener is removed,
            // because WindowCloing drops only the other two listeners.
            RemoveListener();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitMember()
        {
            // These defaults match the page 1 and size 10 that ResetQueryandMsgList restores. Type
            // 2 goes with IsCasEnabled false and IsDeviceEnabled true, the same pairing
            // CasTypeExcute sets.
            PageIndex = 1;
            PageSize = 10;
            Type = 2;
            IsCasEnabled = false;
            IsDeviceEnabled = true;
            MessageList = new ObservableCollection<EpitomeTimeItem>();
        }

        /// <summary>
        /// 绑定事件监听器
        /// </summary>
        private void BindListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            // The ID gets the class name appended so that this handler and the POST in
            // GetRegionDevicesStatus share a key distinct from the bare
            // S_GetDeviceRelevantState._ID. The same string is the prefix of _cacheQueryStatusKey.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState._ID + "EpitomeTimeSearchVM", OnGetDeviceRelevantState);
            // RefreshData acts only when the argument is this screen's own name string, so returns
            // to the menu from elsewhere are ignored.
            EventMgr.AddListener(EventId.NotifyBackToMenu, RefreshData);
        }

        /// <summary>
        /// 移除事件监听器
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState._ID + "EpitomeTimeSearchVM", OnGetDeviceRelevantState);
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
        }

        /// <summary>
        /// 绑定命令
        /// </summary>
        private void BindCommand()
        {
            SearchDataCommand = new CommandBase(SearchData_Excute, null);
            PrePageCommand = new CommandBase(PrePageExcute, null);
            NextPageCommand = new CommandBase(NextPageExcute, null);
            ViewDeviceStatusCommand = new CommandBase(ViewDeviceStatusExcute, null);
            ViewDeviceDetailCommand = new CommandBase(ViewDeviceDetailExcute, null);
            ViewCloudVideoCommand = new CommandBase(ViewCloudVideoExcute, null);
            // Only these two commands have a can-execute check. IsServiceObject reads
            // serviceObject, so they depend on the RoleType given to the constructor.
            CasTypeCommand = new CommandBase(CasTypeExcute, IsServiceObject);
            DeviceTypeCommand = new CommandBase(DeviceTypeExcute, IsServiceObject);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 搜索设备编码
        /// </summary>
        public string QuaryDeviceCode
        {
            get { return _quaryDeviceCode; }
            set
            {
                // The raw value is stored first and then filtered in place. Null, empty or
                // whitespace-only input skips the filter and is kept as given.
                _quaryDeviceCode = value;
                try
                {
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode) &&
                        !NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
                    {
                        // When the whole string fails the check, each character is tested on its
                        // own and only the accepted characters are kept, in their original order.
                        // A string that passes as a whole is never split.
                        string filteredCode = "";
                        for (int i = 0; i < _quaryDeviceCode.Length; i++)
                        {
                            if (NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString()))
                            {
                                filteredCode += _quaryDeviceCode[i].ToString();
                            }
                        }
                        _quaryDeviceCode = filteredCode;
                    }
                }
                catch
                {
                    // Any exception while filtering leaves the field empty rather than half
                    // filtered.
                    _quaryDeviceCode = "";
                }
                // The notification fires after filtering, so a bound text box shows the cleaned
                // value rather than what was typed.
                OnPropertyChanged(() => QuaryDeviceCode);
            }
        }

        /// <summary>
        /// 搜索设备名称
        /// </summary>
        public string QuaryDeviceName
        {
            get { return _quaryDeviceName; }
            set
            {
                _quaryDeviceName = value;
                OnPropertyChanged(() => QuaryDeviceName);
            }
        }

        public ObservableCollection<EpitomeTimeItem> MessageList
        {
            // The collection is created once in InitMember. Searches then clear and refill this
            // same collection, so bindings keep pointing at one object.
            get { return _messageList; }
            set
            {
                _messageList = value;
                OnPropertyChanged(() => MessageList);
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 一共数据量
        /// </summary>
        public int PageCount
        {
            // Despite its name, this holds the server's totalCount of items, not a number of
            // pages. The callback resets it to 0 before each fill, so 0 means the last reply had
            // no rows, and PageChangeExcute tests for that.
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        public int TotalPage
        {
            // This is the ceiling of totalCount divided by the reply's pageSize, worked out in the
            // callback. For example, 23 items at 10 per page give 23 / 10 = 2, plus 1 for the
            // remainder of 3, so 3 pages; 20 items give exactly 2.
            get { return _totalPage; }
            set
            {
                _totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }

        /// <summary>
        /// 每页数据量
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        /// <summary>
        /// This display text is kept in step with PageSize only by ResetQueryandMsgList, which
        /// writes both back to 10.
        /// </summary>
        private string _pageSizeText = "每页10条";

        public string PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }

        /// <summary>
        /// It starts true so the empty-list hint shows before the first reply. The callback sets it
        /// false only when a reply carries at least one row.
        /// </summary>
        private bool _isShowNoneMsg = true;

        public bool IsShowNoneMsg
        {
            get { return _isShowNoneMsg; }
            set
            {
                _isShowNoneMsg = value;
                OnPropertyChanged(() => IsShowNoneMsg);
            }
        }

        public int Type
        {
            // Type is sent as treeType with both the list request and the device-state request. It
            // is 2 after InitMember or CasTypeExcute, and 1 after DeviceTypeExcute.
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged(() => Type);
            }
        }

        public bool IsCasEnabled
        {
            // IsCasEnabled and IsDeviceEnabled are always set together as opposites, which leaves
            // the button for the currently chosen type disabled.
            get { return _isCasEnabled; }
            set
            {
                _isCasEnabled = value;
                OnPropertyChanged(() => IsCasEnabled);
            }
        }

        public bool IsDeviceEnabled
        {
            get { return _isDeviceEnabled; }
            set
            {
                _isDeviceEnabled = value;
                OnPropertyChanged(() => IsDeviceEnabled);
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public CommandBase SearchDataCommand { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PrePageCommand { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCommand { get; set; }

        // <summary>
        /// 查看
        /// </summary>
        public CommandBase ViewDeviceStatusCommand { get; set; }

        // <summary>
        /// 查看
        /// </summary>
        public CommandBase ViewDeviceDetailCommand { get; set; }

        /// <summary>
        /// 查看
        /// </summary>
        public CommandBase ViewCloudVideoCommand { get; set; }

        public CommandBase CasTypeCommand { get; set; }

        public CommandBase DeviceTypeCommand { get; set; }
        #endregion

        #region Command
        private void CasTypeExcute(object obj)
        {
            // This switches to tree type 2 and searches again from page 1, because page numbers
            // don't carry over between types. PageCount 1 is only a placeholder until the callback
            // overwrites it with the reply's totalCount.
            Type = 2;
            IsCasEnabled = false;
            IsDeviceEnabled = true;
            PageCount = 1;
            PageIndex = 1;
            SearchEpitomeTimeDevices(QuaryDeviceName, QuaryDeviceCode, Type, PageSize, PageIndex);
        }

        private void DeviceTypeExcute(object obj)
        {
            // This mirrors CasTypeExcute for tree type 1, with the two enable flags swapped.
            Type = 1;
            IsCasEnabled = true;
            IsDeviceEnabled = false;
            PageCount = 1;
            PageIndex = 1;
            SearchEpitomeTimeDevices(QuaryDeviceName, QuaryDeviceCode, Type, PageSize, PageIndex);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="obj"></param>
        private void SearchData_Excute(object obj)
        {
            // A new search always starts at page 1, which is also how PageChangeExcute restarts
            // paging. The log call records each query before the request goes out.
            PageIndex = 1;
            TalleViaLogHelper.AddTalleViaLog(null, "152000", "", "pc_AIcenter_timeCompress_query");
            SearchEpitomeTimeDevices(QuaryDeviceName, QuaryDeviceCode, Type, PageSize, PageIndex);
        }

        private void SearchEpitomeTimeDevices(string deviceName, string deviceCode, int type, int pageSize, int pageIndex)
        {
            // The loading indicator turned on here is turned off by the callback on each of its
            // paths, including a null reply and the exception handler.
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // One listener is added per request, and the callback removes it before doing anything
            // else. Repeated searches therefore don't pile up handlers, as long as each request
            // gets a reply.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, CallBackQueryTimePhotoDeviceByPage);
            Dictionary<string, string> pNetParam = new Dictionary<string, string>();
            pNetParam.Add("deviceName", deviceName);
            pNetParam.Add("deviceCode", deviceCode);
            // Numbers are turned into strings with + "". pageNo is 1-based, matching PageIndex,
            // which starts at 1.
            pNetParam.Add("treeType", type + "");
            pNetParam.Add("pageSize", pageSize + "");
            pNetParam.Add("pageNo", pageIndex + "");
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID,
                IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage._URL, pNetParam);
        }

        private void CallBackQueryTimePhotoDeviceByPage(object pArg)
        {
            // Handles the list reply: it takes down its own listener and then, inside a UI-thread
            // invoke, replaces the rows and paging values. The invoke is needed because
            // MessageList is bound to the view.
            try
            {
                EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, CallBackQueryTimePhotoDeviceByPage);
                if (pArg == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载时光缩影设备列表数据", () =>
                {
                    IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage pageDeviceByCasTypeData = pArg as IModelDataHandle.NetData.CloudEyes.S_GetOpenAiPackageDevicePage;
                    // A reply of another type returns quietly from the invoke. The loading flag is
                    // still cleared by the trigger that runs after the invoke.
                    if (pageDeviceByCasTypeData == null)
                    {
                        return;
                    }
                    if (pageDeviceByCasTypeData.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        NetDataCommon.ShowNetMsg(pageDeviceByCasTypeData);
                        return;
                    }
                    // PageCount and the rows are cleared before the check. A successful reply with
                    // no rows therefore leaves an empty table, PageCount 0 and the empty hint
                    // showing.
                    PageCount = 0;
                    MessageList?.Clear();
                    if (pageDeviceByCasTypeData.data != null && pageDeviceByCasTypeData.data.list != null && pageDeviceByCasTypeData.data.list.Count > 0)
                    {
                        IsShowNoneMsg = false;
                        PageCount = pageDeviceByCasTypeData.data.totalCount;

                        // The guard keeps a zero totalCount from touching TotalPage. The division
                        // uses the reply's own pageSize, which must be non-zero here.
                        if (PageCount != 0)
                        {
                            int iRemainder = pageDeviceByCasTypeData.data.totalCount % pageDeviceByCasTypeData.data.pageSize > 0 ? 1 : 0;
                            TotalPage = pageDeviceByCasTypeData.data.totalCount / pageDeviceByCasTypeData.data.pageSize + iRemainder;
                        }

                        // Index restarts at 1 on each page, so it numbers rows within the page,
                        // not across the whole result.
                        for (int i = 0; i < pageDeviceByCasTypeData.data.list.Count; i++)
                        {
                            EpitomeTimeItem item = new EpitomeTimeItem()
                            {
                                Index = i + 1,
                                DeviceStatus = "查看",
                                CloudStatus = "查看",
                                AISwitch = "查看",
                                DeviceName = pageDeviceByCasTypeData.data.list[i].deviceName,
                                DeviceCode = pageDeviceByCasTypeData.data.list[i].deviceCode
                            };
                            MessageList.Add(item);
                        }
                        // PageIndex follows the server's pageNo rather than the requested number.
                        // That is why PrePageExcute and NextPageExcute pass PageIndex ± 1 without
                        // changing PageIndex themselves.
                        PageIndex = pageDeviceByCasTypeData.data.pageNo;
                    }
                    else
                    {
                        IsShowNoneMsg = true;
                    }
                    // This is cached for NextPageExcute. With PageIndex 2 and TotalPage 3 it is
                    // true; on page 3 of 3 it is false.
                    this.m_isHasNextPage = PageIndex < TotalPage;
                });
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
            }
            catch (Exception er)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                // Any exception in the handler clears the loading flag and is then shown to the
                // user with its message.
                MessageBox_Ext.Show($"时光缩影数据异常！{er.Message}");
            }
        }

        /// <summary>
        /// Drops the menu-return and closing listeners when the window closes. The device-state
        /// listener stays registered until RemoveListener runs.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// Public entry point the view uses for paging changes. Nothing happens while PageCount is
        /// 0; otherwise the search restarts from page 1 through SearchData_Excute.
        /// </summary>
        public void PageChangeExcute(object obj)
        {
            if (this.PageCount == 0)
            {
                return;
            }
            SearchData_Excute(null);
        }

        private void PrePageExcute(object obj)
        {
            // Page 1 has nothing before it. Otherwise the previous page is requested, and
            // PageIndex changes only when the reply arrives.
            if (PageIndex == 1)
            {
                return;
            }
            SearchEpitomeTimeDevices(QuaryDeviceName, QuaryDeviceCode, Type, PageSize, PageIndex - 1);
        }

        private void NextPageExcute(object obj)
        {
            // With zero or one page there is no next page to ask for. For larger results,
            // m_isHasNextPage, set from the last reply, decides.
            if (TotalPage == 0 || TotalPage == 1)
            {
                return;
            }
            if (!this.m_isHasNextPage)
            {
                return;
            }
            SearchEpitomeTimeDevices(QuaryDeviceName, QuaryDeviceCode, Type, PageSize, PageIndex + 1);
        }

        // <summary>
        /// 查看设备状态
        /// </summary>
        /// <param name="obj"></param>
        private void ViewDeviceStatusExcute(object obj)
        {
            // The command parameter must be the DataGrid itself. A selection that isn't an
            // EpitomeTimeItem does nothing.
            if (obj is System.Windows.Controls.DataGrid dataGrid)
            {
                if (dataGrid.SelectedItem is EpitomeTimeItem regionalInvasionItem)
                {
                    // The request and its wait run off the UI thread. Only the row updates are
                    // marshalled back, because the row's setters raise change notifications to the
                    // grid.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        var result = await GetRegionDevicesStatus(regionalInvasionItem.DeviceCode);
                        // result is null when the wait times out.
                        if (result == null)
                            return;
                        if (result.code != 0)
                        {
                            NetDataCommon.ShowNetMsg(result);
                            return;
                        }
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                        {
                            // Three display strings are derived from the reply. cloudStatus true,
                            // onlineStatus 1 and aiSwitchStatus 1 each give the positive text; any
                            // other value gives the negative text.
                            regionalInvasionItem.CloudStatus = result.data.cloudStatus ? "已开通" : "未开通";
                            regionalInvasionItem.DeviceStatus = result.data.onlineStatus == 1 ? "在线" : "离线";
                            regionalInvasionItem.AISwitch = result.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                            if (result.data.fullNameList?.Count > 0)
                            {
                                List<NetDataGroupInfo> group = new List<NetDataGroupInfo>();
                                string secondNode = "";
                                int count = result.data.fullNameList.Count;
                                // This finds where the route starts. A node whose pid matches no
                                // id in the list hangs from outside it, and that pid is kept; if
                                // several nodes qualify, the last one wins.
                                foreach (var item in result.data.fullNameList)
                                {
                                    if (result.data.fullNameList.Find(t => t.id == item.pid) == null)
                                    {
                                        secondNode = item.pid;
                                    }
                                }
                                // Walks down from that parent, each step taking the first node
                                // whose pid is the current id, for as many steps as there are
                                // nodes. With A(id 1, pid 0), B(id 2, pid 1) and C(id 3, pid 2),
                                // the start is 0 and the walk yields A, B, C, giving the route "A
                                // > B > C".
                                do
                                {
                                    var root = result.data.fullNameList.Find(t => t.pid == secondNode);
                                    if (root != null)
                                    {
                                        secondNode = root.id;
                                        group.Add(root);
                                    }
                                    count--;
                                } while (count > 0);

                                var deviceRoute = string.Join(" > ", group.Select(t => t.name));
                                // An empty join, which happens when no node was found, is stored
                                // as null so that ViewDeviceDetailExcute treats the route as
                                // unknown.
                                if (deviceRoute != null && deviceRoute != "")
                                {
                                    regionalInvasionItem.DeviceRoute = deviceRoute;
                                    return;
                                }
                                regionalInvasionItem.DeviceRoute = null;
                                return;
                            }
                            // When the reply has no name list, DeviceRoute is likewise left null.
                            regionalInvasionItem.DeviceRoute = null;
                        });
                    });
                }
            }
        }

        // <summary>
        /// 查看设备状态详情页面
        /// </summary>
        /// <param name="obj"></param>
        private void ViewDeviceDetailExcute(object obj)
        {
            if (obj is DataGrid dataGrid)
            {
                if (dataGrid.SelectedItem is EpitomeTimeItem regionalInvasionItem)
                {
                    //如果DeviceRoute为空，再次调取接口获取信息
                    if (regionalInvasionItem.DeviceRoute == null || regionalInvasionItem.DeviceRoute == string.Empty)
                    {
                        // A missing route means this row's state hasn't been fetched yet. So the
                        // state is fetched first, and the detail window is built from the reply's
                        // name, code and online status.
                        AsyncExecuteHelper.CreateTask("时光缩影列表网络回调", () =>
                        {
                            // .Result blocks this worker task until GetRegionDevicesStatus
                            // returns, which happens once the cache entry appears or the wait
                            // ends.
                            var result = GetRegionDevicesStatus(regionalInvasionItem.DeviceCode).Result;
                            if (result == null)
                                return;
                            if (result.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(result);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                            {
                                regionalInvasionItem.CloudStatus = result.data.cloudStatus ? "已开通" : "未开通";
                                regionalInvasionItem.DeviceStatus = result.data.onlineStatus == 1 ? "在线" : "离线";
                                regionalInvasionItem.AISwitch = result.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                                if (result.data.fullNameList?.Count > 0)
                                {
                                    List<NetDataGroupInfo> group = new List<NetDataGroupInfo>();
                                    string secondNode = "";
                                    int count = result.data.fullNameList.Count;
                                    foreach (var item in result.data.fullNameList)
                                    {
                                        if (result.data.fullNameList.Find(t => t.id == item.pid) == null)
                                        {
                                            secondNode = item.pid;
                                        }
                                    }
                                    do
                                    {
                                        var root = result.data.fullNameList.Find(t => t.pid == secondNode);
                                        if (root != null)
                                        {
                                            secondNode = root.id;
                                            group.Add(root);
                                        }
                                        count--;
                                    } while (count > 0);

                                    var deviceRoute = string.Join(" > ", group.Select(t => t.name));
                                    if (deviceRoute != null && deviceRoute != "")
                                    {
                                        regionalInvasionItem.DeviceRoute = deviceRoute;
                                    }
                                    else
                                    {
                                        regionalInvasionItem.DeviceRoute = null;
                                    }
                                }
                                else
                                {
                                    regionalInvasionItem.DeviceRoute = null;
                                }
                                // The dialog opens inside the UI invoke after the row has been
                                // updated, so the route passed in is the one just built.
                                DeviceDetailWin deviceWin = new DeviceDetailWin(result.data.deviceName, result.data.deviceCode, regionalInvasionItem.DeviceRoute, result.data.onlineStatus);
                                deviceWin.ShowDialog();
                            });
                        });
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                     {
                         // When a route is already known, no request is made. The online flag is
                         // rebuilt from the row text: 1 only when DeviceStatus is exactly 在线,
                         // otherwise 0.
                         DeviceDetailWin deviceWin = new DeviceDetailWin(regionalInvasionItem.DeviceName, regionalInvasionItem.DeviceCode, regionalInvasionItem.DeviceRoute, regionalInvasionItem.DeviceStatus == "在线" ? 1 : 0);
                         deviceWin.ShowDialog();
                     });
                    }
                }
            }
        }
        private async Task<S_GetDeviceRelevantState> GetRegionDevicesStatus(string deviceCode)
        {
            // Turns the event-based POST into an awaitable call. It clears the cache slot, sends
            // the request with the device code as an extra argument, polls until
            // OnGetDeviceRelevantState fills the slot, then takes the value out. Clearing first
            // keeps a value left from an earlier query from ending the wait at once.
            string cacheKey = _cacheQueryStatusKey + deviceCode;
            CodingHelper.SetCache(cacheKey, null);
            Dictionary<string, string> pNetParam = new Dictionary<string, string>();
            pNetParam.Add("deviceCode", deviceCode);
            // treeType uses the current Type, so the state is looked up in the same tree the row
            // was listed under.
            pNetParam.Add("treeType", Type + "");
            pNetParam.Add("aiType", "8");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState._ID + "EpitomeTimeSearchVM",
                IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState._URL, pNetParam, new object[] { deviceCode });
            await CodingHelper.WaitForTrue(() => { return CodingHelper.GetCache(cacheKey) != null; }, 20);
            // The as cast turns a missing value, or a value of any other type, into null, which
            // each caller treats as no result.
            return CodingHelper.PopCache(cacheKey) as S_GetDeviceRelevantState;
        }

        private void OnGetDevicesStatusCallBack(object pArg)
        {
            // Stores an S_GetDeviceStatus taken from the first slot of the argument array under
            // the bare _cacheQueryStatusKey, without a device code. If that throws, it stores an
            // empty S_GetDeviceStatus instead.
            if (pArg == null)
            {
                return;
            }
            try
            {
                object[] objList = pArg as object[];
                S_GetDeviceStatus result = objList[0] as S_GetDeviceStatus;
                string queryCode = objList[1].ToString();
                CodingHelper.SetCache(_cacheQueryStatusKey, result);
            }
            catch (Exception er)
            {
                CodingHelper.SetCache(_cacheQueryStatusKey, new S_GetDeviceStatus());
            }
        }

        private void OnGetDeviceRelevantState(object pArg)
        {
            // Listener for the suffixed device-state ID. It expects an object array holding the
            // reply first and the device code second, and stores the reply under
            // _cacheQueryStatusKey plus that code. Null input, a non-array or a reply of another
            // type stores nothing.
            if (pArg == null)
            {
                return;
            }
            string queryCode = null;
            try
            {
                object[] objList = pArg as object[];
                if (objList == null)
                {
                    return;
                }
                S_GetDeviceRelevantState result = objList[0] as S_GetDeviceRelevantState;
                if (result == null)
                {
                    return;
                }
                // This code must equal the deviceCode the waiting call used; otherwise the wait
                // for that device never sees the entry.
                queryCode = objList[1].ToString();
                CodingHelper.SetCache(_cacheQueryStatusKey + queryCode, result);
            }
            catch (Exception er)
            {
                CodingHelper.SetCache(_cacheQueryStatusKey + queryCode, new S_GetDeviceStatus());
            }
        }


        /// <summary>
        /// 查看报表
        /// </summary>
        /// <param name="obj"></param>
        private void ViewCloudVideoExcute(object obj)
        {
            // The device state is always fetched again before deciding, so the AI switch check
            // uses current data rather than the row's text.
            if (obj is System.Windows.Controls.DataGrid dataGrid)
            {
                if (dataGrid.SelectedItem is EpitomeTimeItem regionalInvasionItem)
                {
                    AsyncExecuteHelper.CreateTask("时光缩影状态列表网络回调", () =>
                    {
                        var result = GetRegionDevicesStatus(regionalInvasionItem.DeviceCode).Result;
                        if (result != null)
                        {
                            if (result.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(result);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("时光缩影查看报表", () =>
                            {
                                regionalInvasionItem.CloudStatus = result.data.cloudStatus ? "已开通" : "未开通";
                                regionalInvasionItem.DeviceStatus = result.data.onlineStatus == 1 ? "在线" : "离线";
                                regionalInvasionItem.AISwitch = result.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                                // The video window opens only when aiSwitchStatus is 1, and only
                                // that path writes the log entry. Otherwise a message box is shown
                                // instead.
                                if (result.data.aiSwitchStatus == 1)
                                {
                                    EpitomeTimeVideoWindow epitomeTimeVideoWindow = new EpitomeTimeVideoWindow(regionalInvasionItem);
                                    TalleViaLogHelper.AddTalleViaLog(null, "152000", "", "pc_AIcenter_timeCompress_checkVideo");
                                    epitomeTimeVideoWindow.ShowDialog();
                                }
                                else
                                {
                                    MessageBox_Ext.Show("AI功能未打开，无法查看时光缩影");
                                }
                            });
                        }
                    });
                }
            }
        }

        private void BindPageData(List<EpitomeTimeItem> result)
        {
            // Replaces the rows in place with the given list, then raises
            // NotifyBindEpitomeTimeSearchMessageMsg carrying the same collection.
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }
            EventMgr.TriggerEvent(EventId.NotifyBindEpitomeTimeSearchMessageMsg, MessageList);
        }

        private void RefreshData(object obj)
        {
            // The argument is compared as a string. A non-string argument becomes null through the
            // as cast and is ignored.
            if (obj as string == "时光缩影")
            {
                // Filters and paging are reset before the search, so returning to this screen
                // shows page 1 of the unfiltered list for the current Type, which is not reset.
                ResetQueryandMsgList();
                SearchDataCommand.Execute(null);
            }
        }

        private void ResetQueryandMsgList()
        {
            // The reset runs on the UI thread through a synchronous Invoke, so it is done before
            // the search that follows reads the filters.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI中心时光缩影重设查询条件与列表数据", () =>
            {
                // Setting QuaryDeviceCode to an empty string goes through its setter, where the
                // whitespace check skips filtering.
                QuaryDeviceCode = "";
                QuaryDeviceName = "";
                PageIndex = 1;
                PageCount = 0;
                TotalPage = 0;
                PageSize = 10;
                PageSizeText = "每页10条";
                MessageList?.Clear();
                mSum_MessageList?.Clear();
            });
        }
        #endregion Command

        /// <summary>
        /// The cache key is the same string as the event ID used in BindListener and
        /// GetRegionDevicesStatus. The request, the handler and the waiting task all meet on this
        /// key followed by the device code.
        /// </summary>
        private string _cacheQueryStatusKey { get { return S_GetDeviceRelevantState._ID + "EpitomeTimeSearchVM"; } }

        private string _quaryDeviceCode;
        private string _quaryDeviceName;
        private ObservableCollection<EpitomeTimeItem> _messageList;
        private int _pageIndex;
        private int _pageCount;
        private int _pageSize;
        private bool _isCheckMsgOrder;
        private bool m_isHasNextPage;
        private int _totalPage;
        private int _type;
        private bool _isCasEnabled;
        private bool _isDeviceEnabled;
        private int serviceObject;
        private bool IsServiceObject(object Obj)
        {
            // Can-execute check for the two type commands: it returns true only when the
            // constructor was given role type 2.
            if (serviceObject != 2)
            {
                return false;
            }
            return true;
        }
        public static bool _IsSearchStateRunning = false;

        private List<EpitomeTimeItem> mSum_MessageList = new List<EpitomeTimeItem>();

        /// <summary>
        /// 获取静态实例
        /// </summary>
        /// <param name="RoleType">角色类型</param>
        /// <returns></returns>
        public static EpitomeTimeSearchVM GetInstance(int RoleType)
        {
            // The lock makes the null check and the creation a single step, so concurrent callers
            // get the same instance. RoleType matters only on the call that creates it.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new EpitomeTimeSearchVM(RoleType);
                }
                return instance;
            }
        }

        /// <summary>
        /// 释放静态实例
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
            {
                return;
            }
            // After Dispose the field is cleared, so the next GetInstance builds a fresh instance
            // with whatever RoleType that call passes.
            instance.Dispose();
            instance = null;
        }
    }

    /// <summary>
    /// 时光缩影表格
    /// </summary>
    public class EpitomeTimeItem : ViewModelBase
    {
        /// <summary>
        /// Backing fields for one grid row. The status texts start as placeholders and are
        /// overwritten by the view commands. DeviceRoute stays null until a device-state reply
        /// supplies a route.
        /// </summary>
        private int _index;
        private string _DeviceName;
        private string _DeviceCode;
        private string _DeviceStatus;
        private string _CloudStatus;
        private string _AISwitch;
        private string _deviceRoute;
        private int _OperationType;

        public int Index
        {
            // 1-based position within the current page, set by the list callback.
            get { return _index; }
            set
            {
                _index = value;
                OnPropertyChanged(() => Index);
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                _DeviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }

        /// <summary>
        /// 设施编号
        /// </summary>
        public string DeviceCode
        {
            get { return _DeviceCode; }
            set
            {
                _DeviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public string DeviceStatus
        {
            get { return _DeviceStatus; }
            set
            {
                _DeviceStatus = value;
                OnPropertyChanged(() => DeviceStatus);
            }
        }

        /// <summary>
        /// 云存状态
        /// </summary>
        public string CloudStatus
        {
            get { return _CloudStatus; }
            set
            {
                _CloudStatus = value;
                OnPropertyChanged(() => CloudStatus);
            }
        }

        /// <summary>
        /// AI识别开关
        /// </summary>
        public string AISwitch
        {
            get { return _AISwitch; }
            set
            {
                _AISwitch = value;
                OnPropertyChanged(() => AISwitch);
            }
        }

        /// <summary>
        /// 设备线路
        /// </summary>
        public string DeviceRoute
        {
            // Null or empty means the route is not yet known, and ViewDeviceDetailExcute fetches
            // the device state again in that case.
            get { return _deviceRoute; }
            set { _deviceRoute = value; OnPropertyChanged(() => DeviceRoute); }
        }

        public int OperationType
        {
            get { return _OperationType; }
            set
            {
                _OperationType = value;
                OnPropertyChanged(() => OperationType);
            }
        }
    }
}
