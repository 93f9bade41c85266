/*
 * Drives a paged device list for region intrusion, plus per-device status lookups, subscription
 * toggles and dialogs opened from the selected grid row. A list search shows the main loading
 * indicator, registers a one-shot EventMgr listener and sends a GET through HttpMgr; the listener
 * refills MessageList on the UI thread and recomputes the paging state. Status and subscription
 * requests work another way: a background task clears a CodingHelper cache slot, posts the
 * request, polls the slot with WaitForTrue and pops the value. The permanent EventMgr callbacks
 * registered in the constructor fill those slots. The class is held as a single instance created
 * through GetInstance, and its constructor runs the first search.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models;
using System.Collections.Concurrent;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// Keeps paging state (PageIndex, PageCount, TotalPage, m_isHasNextPage) that the list callback
    /// updates and the page commands read, so paging only moves once a server reply has arrived.
    /// </summary>
    public class RegionSearchVM : ViewModelBase
    {
        /// <summary>
        /// Holds the device-code filter after the setter has removed any characters that fail
        /// ValidateTxtNumBerOrEnglish.
        /// </summary>
        private string _quaryDeviceCode;
        private string _quaryDeviceName;
        private ObservableCollection<RegionalInvasionItem> _messageList;
        private int _pageIndex;
        private int _pageCount;
        private int _pageSize;
        /// <summary>
        /// Display text only; PageSize is set on its own, and ResetQueryandMsgList restores both to
        /// the same pair of values.
        /// </summary>
        private string _pageSizeText = "每页10条";
        private bool _isCheckMsgOrder;
        private bool _isShowNoneMsg = true;
        /// <summary>
        /// Set at the end of each list callback to PageIndex &lt; TotalPage; NextPageExcute
        /// requests nothing while it is false.
        /// </summary>
        private bool m_isHasNextPage;
        /// <summary>
        /// Ceiling of the server's totalCount divided by its pageSize, computed in
        /// CallBackGetRegionalInvasionDevices.
        /// </summary>
        private int _totalPage;
        /// <summary>
        /// Set to 2 by InitMember and CasTypeExcute and to 1 by DeviceTypeExcute; sent as treeType
        /// in both the list query and the status query.
        /// </summary>
        private int _type;              //筛选框类型
        private bool _isCasEnabled;     //资产类是否可用
        private bool _isDeviceEnabled;  //SaaS类是否可用
        /// <summary>
        /// Only the value 2 lets CasTypeCommand and DeviceTypeCommand execute, through
        /// IsServiceObject.
        /// </summary>
        private int serviceObject;      //服务对象类型（政府大脑整体方案客户、政府大脑服务中心）

        /// <summary>
        /// GetRegionDevicesStatus appends the device code to this prefix, so lookups for different
        /// devices wait on separate cache slots.
        /// </summary>
        private string _cacheQueryStatusKey => S_GetDeviceRelevantState._ID + nameof(RegionSearchVM);
        /// <summary>
        /// Has no device suffix, so every subscription request uses this one cache slot.
        /// </summary>
        private string _cachesetNewsSubscriptionKey => S_SetNewsSubscription._ID + nameof(RegionSearchVM);
        public string QuaryDeviceCode
        {
            get
            {
                return _quaryDeviceCode;
            }
            set
            {
                _quaryDeviceCode = value;
                try
                {
                    // Filtering runs only when the text is not blank and fails the check as a
                    // whole; each character is then tested on its own and kept only if it passes.
                    if (!string.IsNullOrWhiteSpace(_quaryDeviceCode) && !NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode))
                    {
                        string filteredCode = "";
                        for (int i = 0; i < _quaryDeviceCode.Length; i++)
                        {
                            if (NetDataCommon.ValidateTxtNumBerOrEnglish(_quaryDeviceCode[i].ToString()))
                                filteredCode += _quaryDeviceCode[i].ToString();
                        }
                        _quaryDeviceCode = filteredCode;
                    }
                }
                catch
                {
                    // Any exception during filtering clears the code entirely rather than leaving
                    // a partly filtered value.
                    _quaryDeviceCode = "";
                }
                // Raised after filtering, so a binding reads back the cleaned value instead of
                // what was typed.
                OnPropertyChanged(() => this.QuaryDeviceCode); ;
            }
        }
        public string QuaryDeviceName
        {
            get
            {
                return _quaryDeviceName;
            }
            set
            {
                _quaryDeviceName = value;
                OnPropertyChanged(() => this.QuaryDeviceName); ;
            }
        }

        /// <summary>
        /// The callback clears and refills this collection in place, so the grid keeps the same
        /// collection instance between pages.
        /// </summary>
        public ObservableCollection<RegionalInvasionItem> MessageList
        {
            get { return _messageList; }
            set
            {
                _messageList = value;
                OnPropertyChanged(() => this.MessageList);
            }
        }
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => this.PageIndex);
            }
        }
        /// <summary>
        /// Receives the server's totalCount (number of records), not a page count; a value of 0
        /// makes PageChangeExcute do nothing.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => this.PageCount);
            }
        }

        public int TotalPage
        {
            get { return _totalPage; }
            set
            {
                _totalPage = value;
                OnPropertyChanged(() => this.TotalPage);
            }
        }
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => this.PageSize);
            }
        }
        public string PageSizeText
        {
            get
            {
                return _pageSizeText;
            }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => this.PageSizeText);
            }
        }
        public bool IsShowNoneMsg
        {
            get { return _isShowNoneMsg; }
            set { _isShowNoneMsg = value; OnPropertyChanged(() => this.IsShowNoneMsg); }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged(() => this.Type); }
        }
        public bool IsCasEnabled
        {
            get { return _isCasEnabled; }
            set { _isCasEnabled = value; OnPropertyChanged(() => this.IsCasEnabled); }
        }
        public bool IsDeviceEnabled
        {
            get { return _isDeviceEnabled; }
            set { _isDeviceEnabled = value; OnPropertyChanged(() => this.IsDeviceEnabled); }
        }
        /// <summary>
        /// CasTypeCommand and DeviceTypeCommand get IsServiceObject as their can-execute check; the
        /// other commands have none.
        /// </summary>
        public CommandBase SearchDataCommand { get; set; }
        public CommandBase PrePageCommand { get; set; }
        public CommandBase NextPageCommand { get; set; }
        public CommandBase ViewDeviceStatusCommand { get; set; }
        public CommandBase ViewDeviceDetailCommand { get; set; }
        public CommandBase MsgCheckedOrderCommand { get; set; }
        public CommandBase RegionSettingCommand { get; set; }
        public CommandBase CasTypeCommand { get; set; }        // 切换筛选框
        public CommandBase DeviceTypeCommand { get; set; }     // 切换筛选框

        /// <summary>
        /// Shared instance, created lazily under padlock by GetInstance.
        /// </summary>
        private static RegionSearchVM instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// RoleType matters only on the first call; later calls return the existing instance,
        /// whatever RoleType they pass.
        /// </summary>
        public static RegionSearchVM GetInstance(int RoleType)
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new RegionSearchVM(RoleType);
                }

                return instance;
            }
        }

        /// <summary>
        /// Runs without padlock; after it, the next GetInstance builds a new instance, which
        /// registers its listeners again and runs a new first search.
        /// </summary>
        public static void DisposeInstance()
        {
            if (instance == null)
                return;
            instance.Dispose();
            instance = null;
        }

        /// <summary>
        /// The order matters: BindCommand must run before SearchDataCommand.Execute, which would
        /// otherwise be null, and InitMember must run first so the first query uses PageSize 10,
        /// page 1 and Type 2.
        /// </summary>
        public RegionSearchVM(int RoleType)
        {
            serviceObject = RoleType;   //赋值服务对象类型
            InitMember();
            BindListener();
            BindCommand();
            SearchDataCommand.Execute(null);
        }

        /// <summary>
        /// Detaches the four listeners registered in BindListener.
        /// </summary>
        ~RegionSearchVM()
        {
            RemoveListener();
        }

        /// <summary>
        /// Type 2 with IsCasEnabled false and IsDeviceEnabled true is the same state that
        /// CasTypeExcute sets.
        /// </summary>
        private void InitMember()
        {
             PageIndex= 1;
             PageSize = 10;
             Type = 2;              //读取设备类型
            IsCasEnabled = false;
            IsDeviceEnabled = true;
            MessageList = new ObservableCollection<RegionalInvasionItem>(); //时光缩影消息集合
        }


        /// <summary>
        /// The status listener's ID carries the class-name suffix that GetRegionDevicesStatus
        /// passes to SendPost, while the subscription listener uses the plain ID, as
        /// SetNewsSubscription does. The list-reply listener is not registered here but once per
        /// search.
        /// </summary>
        private void BindListener()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(S_GetDeviceRelevantState._ID + nameof(RegionSearchVM), OnGetRegionDevicesStatusCallBack);
            EventMgr.AddListener(S_SetNewsSubscription._ID, OnSetNewsSubscriptionCallBack);


            EventMgr.AddListener(EventId.NotifyBackToMenu, RefreshData);

        }

        /// <summary>
        /// Mirrors BindListener with the same IDs and handlers, so each registration is undone.
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(S_GetDeviceRelevantState._ID + nameof(RegionSearchVM), OnGetRegionDevicesStatusCallBack);
            EventMgr.RemoveListener(S_SetNewsSubscription._ID, OnSetNewsSubscriptionCallBack);


            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
        }

        private void BindCommand()
        {
            this.SearchDataCommand = new CommandBase(SearchData_Excute);
            this.PrePageCommand = new CommandBase(PrePageExcute);
            this.NextPageCommand = new CommandBase(NextPageExcute);
            this.ViewDeviceStatusCommand = new CommandBase(ViewDeviceStatusExcute);
            this.ViewDeviceDetailCommand = new CommandBase(ViewDeviceDetailExcute);
            this.MsgCheckedOrderCommand = new CommandBase(MsgCheckedOrderExcute);
            this.RegionSettingCommand = new CommandBase(RegionSettingExcute);
            this.CasTypeCommand = new CommandBase(CasTypeExcute, IsServiceObject);
            this.DeviceTypeCommand = new CommandBase(DeviceTypeExcute, IsServiceObject);


        }


        /// <summary>
        /// True only when the role passed at construction was 2.
        /// </summary>
        private bool IsServiceObject(object Obj)
        {
            if (serviceObject != 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 选择资产类
        /// </summary>
        /// <param name="obj"></param>
        private void CasTypeExcute(object obj)
        {
            Type = 2;//资产类切换
            IsCasEnabled = false;
            IsDeviceEnabled = true;
            // Returns paging to the first page before the query for the new type; the reply then
            // overwrites PageCount with the real total.
            PageCount = 1;
            PageIndex = 1;
            SearchRegionDevices(QuaryDeviceName, QuaryDeviceCode, Type, this.PageSize, this.PageIndex);
        }

        /// <summary>
        /// 选择SaaS类
        /// </summary>
        /// <param name="obj"></param>
        private void DeviceTypeExcute(object obj)
        {
            Type = 1;//SaaS类切换
            IsCasEnabled = true;
            IsDeviceEnabled = false;
            PageCount = 1;
            PageIndex = 1;
            SearchRegionDevices(QuaryDeviceName, QuaryDeviceCode, Type, this.PageSize, this.PageIndex);
        }

        /// <summary>
        /// Always restarts at page 1 with the current filters and records a log entry through
        /// AddTalleViaLog before querying.
        /// </summary>
        private void SearchData_Excute(object obj)
        {
            PageIndex = 1;
            DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "153000", "", "pc_AIcenter_regionIntrusion_query");
            SearchRegionDevices(QuaryDeviceName, QuaryDeviceCode, Type, this.PageSize, this.PageIndex);
        }

        /// <summary>
        /// Handles a list reply. It removes itself first, which pairs with the AddListener in
        /// SearchRegionDevices, so the listener stays registered only between a request and its
        /// reply.
        /// </summary>
        private void CallBackGetRegionalInvasionDevices(object pArg)
        {
            try
            {
                EventMgr.RemoveListener(S_GetOpenAiPackageDevicePage._ID, CallBackGetRegionalInvasionDevices);
                // A null reply hides the loading indicator and leaves the list and paging
                // unchanged.
                if (pArg == null)
                {
                    EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                    return;
                }

                // The list and paging properties are bound to the view, so the updates go through
                // the UI invoke helper.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域入侵设备列表数据", () =>
                {
                    S_GetOpenAiPackageDevicePage response = pArg as S_GetOpenAiPackageDevicePage;
                    if (response == null)
                        return;

                    if (response.code != 0)
                    {
                        EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                        NetDataCommon.ShowNetMsg(response);
                        return;
                    }

                    // Reset before filling, so an empty result leaves PageCount at 0; TotalPage
                    // keeps its earlier value in that case.
                    PageCount = 0;
                    //清空列表
                    MessageList?.Clear();
                    if (null != response.data && null != response.data.list && response.data.list.Count > 0)
                    {
                        IsShowNoneMsg = false;
                        PageCount = response.data.totalCount;
                        if (PageCount != 0)
                        {
                            // Ceiling division: totalCount 23 with pageSize 10 gives remainder 3,
                            // so 1 is added to 23/10=2, and TotalPage is 3.
                            int remainderPage = (response.data.totalCount % response.data.pageSize) > 0 ? 1 : 0;
                            TotalPage = (response.data.totalCount / response.data.pageSize) + remainderPage;
                        }
                        for (int i = 0; i < response.data.list.Count; i++)
                        {
                            // Index restarts at 1 on every page. The three status columns show
                            // placeholder text until a status lookup replaces it for that row.
                            RegionalInvasionItem item = new RegionalInvasionItem()
                            {
                                Index = i + 1,
                                DeviceStatus = "查看",
                                CloudStatus = "查看",
                                AISwitch = "查看",
                                DeviceName = response.data.list[i].deviceName,
                                DeviceCode = response.data.list[i].deviceCode,
                            };
                            MessageList.Add(item);
                        }
                        // PageIndex follows the server's pageNo, so Prev/Next move the page only
                        // when a reply arrives, not when they are clicked.
                        PageIndex = response.data.pageNo;
                    }
                    else
                        IsShowNoneMsg = true;
                    // For example, PageIndex 3 with TotalPage 3 gives false, and Next then does
                    // nothing.
                    m_isHasNextPage =  PageIndex < TotalPage;
                });
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);

            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.MainWindowLoading, false);
                MessageBox_Ext.Show("区域入侵数据异常！" + ex.Message);
            }
        }

        /// <summary>
        /// Detaches only the close and back-to-menu handlers; the status and subscription listeners
        /// stay registered until RemoveListener runs.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        //绑定列表，分页显示
        public void PageChangeExcute(object obj)
        {
            if (PageCount == 0)
                return;
            SearchData_Excute(null);
        }
        private void PrePageExcute(object obj)
        {
            // Page 1 has no previous page; otherwise it asks for PageIndex-1, and PageIndex
            // changes only when the reply sets it.
            if (PageIndex == 1)
                return;
            SearchRegionDevices(QuaryDeviceName, QuaryDeviceCode, Type, this.PageSize, this.PageIndex - 1);
        }
        private void NextPageExcute(object obj)
        {
            // Blocks Next when there are 0 or 1 pages or the last reply was already on the final
            // page.
            if (TotalPage == 0 || TotalPage == 1 || !m_isHasNextPage)
                return;
            SearchRegionDevices(QuaryDeviceName, QuaryDeviceCode, Type, this.PageSize, this.PageIndex + 1);
        }

        /// <summary>
        /// Every parameter is sent as a string; the reply arrives through the event ID
        /// S_GetOpenAiPackageDevicePage._ID, which CallBackGetRegionalInvasionDevices handles.
        /// </summary>
        private void SearchRegionDevices(string deviceName, string deviceCode, int type, int pageSize, int pageIndex)
        {
            // 出现主窗口Loading
            EventMgr.TriggerEvent(EventId.MainWindowLoading, true);
            // Registered before the request is sent, so a reply cannot arrive before anyone is
            // listening.
            EventMgr.AddListener(S_GetOpenAiPackageDevicePage._ID, CallBackGetRegionalInvasionDevices);

            var sources = new Dictionary<string, string>();
            sources.Add("deviceName", deviceName);
            sources.Add("deviceCode", deviceCode);
            sources.Add("treeType", type.ToString());
            sources.Add("pageNo", pageIndex.ToString());
            sources.Add("pageSize", pageSize.ToString());
            HttpMgr.SendGet(S_GetOpenAiPackageDevicePage._ID, S_GetOpenAiPackageDevicePage._URL, sources);
        }

        /// <summary>
        /// 异步等待“查看”某个设备的状态, 查看云存，AI
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        private async Task<S_GetDeviceRelevantState> GetRegionDevicesStatus(string deviceCode)
        {
            string cacheKey = _cacheQueryStatusKey + deviceCode;
            // Clearing the slot first keeps an earlier reply for the same device from ending this
            // wait at once.
            CodingHelper.SetCache(cacheKey, null);
            var sources = new Dictionary<string, string>();

            sources.Add("deviceCode", deviceCode);//设备id/国标意
            sources.Add("treeType", Type.ToString());
            sources.Add("aiType", "1"); //App查询时，传一个参数 1：区域异侵 2：周界守护
            // The device code is passed as the extra argument; the callback reads it back at index
            // 1 to build the same cache key.
            HttpMgr.SendPost(S_GetDeviceRelevantState._ID + nameof(RegionSearchVM), S_GetDeviceRelevantState._URL, sources, new object[] { deviceCode });
            await DrareTra.Helpers.CodingHelper.WaitForTrue(() => CodingHelper.GetCache(cacheKey) != null, 20);
            return CodingHelper.PopCache(cacheKey) as S_GetDeviceRelevantState;
        }

        /// <summary>
        /// Stores the reply under prefix plus device code. An argument that is not an object array,
        /// or whose first element is not the expected type, stores nothing, so the waiter runs on
        /// until WaitForTrue's limit.
        /// </summary>
        private void OnGetRegionDevicesStatusCallBack(object pArg)
        {
            if (pArg == null)
                return;
            string deviceCode = null;
            try
            {
                object[] objects = pArg as object[];
                if (objects == null)
                    return;

                S_GetDeviceRelevantState jsonModel = objects[0] as S_GetDeviceRelevantState;
                if (jsonModel == null)
                    return;
                deviceCode = objects[1].ToString();
                CodingHelper.SetCache(_cacheQueryStatusKey + deviceCode, jsonModel);
            }
            catch (Exception e)
            {
                // Stores a non-null placeholder so that a poll on this key can stop.
                CodingHelper.SetCache(_cacheQueryStatusKey + deviceCode, new S_GetDeviceStatus());

            }
        }

        //消息选项：查看按钮
        private void ViewDeviceStatusExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (null != dg)
            {
                RegionalInvasionItem item = dg.SelectedItem as RegionalInvasionItem;
                if (null != item)
                {
                    Task.Run(() =>
                    {
                        var s_GetDeviceState = GetRegionDevicesStatus(item.DeviceCode).Result;
                        if (s_GetDeviceState == null)
                            return;
                        //检查查询设备列表异步调用栈处理结果
                        if (s_GetDeviceState.code != 0)
                        {
                            NetDataCommon.ShowNetMsg(s_GetDeviceState);
                            return;
                        }
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                        {
                            item.CloudStatus = s_GetDeviceState.data.cloudStatus ? "已开通" : "未开通";
                            item.DeviceStatus = s_GetDeviceState.data.onlineStatus == 1 ? "在线" : "离线";
                            item.AISwitch = s_GetDeviceState.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                            if (s_GetDeviceState.data.fullNameList?.Count > 0)
                            {

                                //根据顺序列表计算出父节点与子节点的关系，拼装成字符串:省  >  市  >  传输节点 > 域  >  组  >  OpenPTZ-M
                                List<NetDataGroupInfo> fullNameList = new List<NetDataGroupInfo>();
                                string parentId = "";
                                int count = s_GetDeviceState.data.fullNameList.Count;    //数量
                                foreach (var note in s_GetDeviceState.data.fullNameList)
                                {
                                    var parentNote = s_GetDeviceState.data.fullNameList.Find(t => t.id == note.pid);
                                    if (parentNote == null)
                                        parentId = note.pid;

                                }
                                do
                                {
                                    var note = s_GetDeviceState.data.fullNameList.Find(t => t.pid == parentId);
                                    if (note != null)
                                    {
                                        parentId = note.id;
                                        fullNameList.Add(note);
                                    }
                                    // Decrements even when no child is found, so the loop makes
                                    // exactly Count passes and appends at most Count nodes.
                                    count--;
                                } while (count > 0);
                                string fullName = string.Join(" > ", fullNameList.Select(t => t.name));
                              
                                // An empty route is stored as null, so ViewDeviceDetailExcute
                                // treats the row as having no route and fetches the status again.
                                if (fullName != null && fullName != "")
                                {
                                    item.DeviceRoute = fullName;

                                }
                                else
                                {
                                    item.DeviceRoute = null;
                                }
                            }
                            else
                            {
                                item.DeviceRoute = null;
                            }
                        });
                    });
                }
            }
        }

        /// <summary>
        /// With a known route, opens the detail dialog from the row's own values. Otherwise it
        /// first fetches the status, fills the row and route in the same way as
        /// ViewDeviceStatusExcute, and then opens the dialog with the server's values.
        /// </summary>
        private void ViewDeviceDetailExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (null != dg)
            {
                RegionalInvasionItem item = dg.SelectedItem as RegionalInvasionItem;
                if (null != item)
                {
                    if (item.DeviceRoute == null || item.DeviceRoute == string.Empty)
                    {
                        AsyncExecuteHelper.CreateTask("时光缩影列表网络回调", () =>
                        {
                            var s_GetDeviceState = GetRegionDevicesStatus(item.DeviceCode).Result;
                            if (s_GetDeviceState == null)
                                return;
                            //检查查询设备列表异步调用栈处理结果
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                            {
                                item.CloudStatus = s_GetDeviceState.data.cloudStatus ? "已开通" : "未开通";
                                item.DeviceStatus = s_GetDeviceState.data.onlineStatus == 1 ? "在线" : "离线";
                                item.AISwitch = s_GetDeviceState.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                                if (s_GetDeviceState.data.fullNameList?.Count > 0)
                                {

                                    //根据顺序列表计算出父节点与子节点的关系，拼装成字符串:省  >  市  >  传输节点 > 域  >  组  >  OpenPTZ-M
                                    List<NetDataGroupInfo> fullNameList = new List<NetDataGroupInfo>();
                                    string parentId = "";
                                    int count = s_GetDeviceState.data.fullNameList.Count;    //数量
                                    foreach (var note in s_GetDeviceState.data.fullNameList)
                                    {
                                        var parentNote = s_GetDeviceState.data.fullNameList.Find(t => t.id == note.pid);
                                        if (parentNote == null)
                                            parentId = note.pid;

                                    }
                                    do
                                    {
                                        var note = s_GetDeviceState.data.fullNameList.Find(t => t.pid == parentId);
                                        if (note != null)
                                        {
                                            parentId = note.id;
                                            fullNameList.Add(note);
                                        }
                                        count--;
                                    } while (count > 0);

                                    string fullName = string.Join(" > ", fullNameList.Select(t => t.name));
                                    if (fullName != null && fullName != "")
                                    {
                                        item.DeviceRoute = fullName;
                                    }
                                    else
                                    {
                                        item.DeviceRoute = null;
                                    }
                                }
                                else
                                {
                                    item.DeviceRoute = null;
                                }
                                // Opened modally inside the UI invoke, after the row fields have
                                // been updated.
                                CyveNo.Views.MoreAppPage.DeviceDetailWin win = new Views.MoreAppPage.DeviceDetailWin(s_GetDeviceState.data.deviceName, s_GetDeviceState.data.deviceCode, item.DeviceRoute, s_GetDeviceState.data.onlineStatus);
                                win.ShowDialog();
                            });
                        });
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置时光缩影UI页面云存状态", () =>
                        {
                            // The online flag passed to the dialog is 1 only when the row's
                            // DeviceStatus text equals the online label written by a status
                            // lookup.
                            CyveNo.Views.MoreAppPage.DeviceDetailWin win = new Views.MoreAppPage.DeviceDetailWin(item.DeviceName, item.DeviceCode, item.DeviceRoute, item.DeviceStatus == "在线" ? 1 : 0);
                            win.ShowDialog();
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Sends the row's current IsMsgOrder state to the server on a background task; a failed
        /// reply only shows the server message and leaves IsMsgOrder as it is.
        /// </summary>
        private void MsgCheckedOrderExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            if (null != dg)
            {
                RegionalInvasionItem item = dg.SelectedItem as RegionalInvasionItem;
                if (null != item)
                {
                    Task.Run(() =>
                    {

                        // The server expects 1 to subscribe and 2 to unsubscribe.
                        var s_SetNewsSubscription = SetNewsSubscription(item.DeviceCode, item.IsMsgOrder ? 1 : 2).Result;
                        //检查查询设备列表异步调用栈处理结果
                        if (s_SetNewsSubscription.code != 0)
                        {
                            NetDataCommon.ShowNetMsg(s_SetNewsSubscription);
                            return;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same cache-wait pattern as GetRegionDevicesStatus but with one key for all devices, so
        /// overlapping requests share a slot and the first stored reply ends whichever wait is
        /// polling.
        /// </summary>
        private async Task<S_SetNewsSubscription> SetNewsSubscription(string deviceCode, int onOff)
        {
            CodingHelper.SetCache(_cachesetNewsSubscriptionKey, null);
            var sources = new Dictionary<string, string>();

            sources.Add("deviceCode", deviceCode);//设备id/国标意
            sources.Add("newsSubscription", onOff.ToString()); //值：1开启 2关闭

            HttpMgr.SendPost(S_SetNewsSubscription._ID, S_SetNewsSubscription._URL, sources, new object[] { deviceCode });
            await DrareTra.Helpers.CodingHelper.WaitForTrue(() => CodingHelper.GetCache(_cachesetNewsSubscriptionKey) != null, 20);
            return CodingHelper.PopCache(_cachesetNewsSubscriptionKey) as S_SetNewsSubscription;
        }

        /// <summary>
        /// Stores objects[0] under the shared key without looking at the device code; any
        /// exception, such as an argument that is not an array, stores an empty
        /// S_SetNewsSubscription so the wait can end.
        /// </summary>
        private void OnSetNewsSubscriptionCallBack(object pArg)
        {
            if (pArg == null)
                return;
            try
            {
                object[] objects = pArg as object[];
                S_SetNewsSubscription AudioRecordJson = objects[0] as S_SetNewsSubscription;
                string deviceCode = objects[1].ToString();
                CodingHelper.SetCache(_cachesetNewsSubscriptionKey, AudioRecordJson);
            }
            catch (Exception e)
            {
                CodingHelper.SetCache(_cachesetNewsSubscriptionKey, new S_SetNewsSubscription());
            }
        }


        /// <summary>
        /// Logs the click even when no row is selected. It fetches the status, writes the three
        /// status columns from the worker task, and only on the UI thread opens RegionSettingWindow
        /// when aiSwitchStatus is 1, or shows a message otherwise.
        /// </summary>
        private void RegionSettingExcute(object obj)
        {
            DataGrid dg = obj as DataGrid;
            DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "153000", "", "pc_AIcenter_regionIntrusion_setting");
            if (null != dg)
            {
                RegionalInvasionItem item = dg.SelectedItem as RegionalInvasionItem;
                if (null != item)
                {
                   
                    AsyncExecuteHelper.CreateTask("区域入侵状态列表网络回调", () =>
                    {

                        var s_GetDeviceState = GetRegionDevicesStatus(item.DeviceCode).Result;
                       
                        if (s_GetDeviceState != null)
                        {
                            //检查查询设备列表异步调用栈处理结果
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }
                            item.CloudStatus = s_GetDeviceState.data.cloudStatus ? "已开通" : "未开通";
                            item.DeviceStatus = s_GetDeviceState.data.onlineStatus == 1 ? "在线" : "离线";
                            item.AISwitch = s_GetDeviceState.data.aiSwitchStatus == 1 ? "已打开" : "已关闭";
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵查看报表", () =>
                            {
                                if (s_GetDeviceState.data.aiSwitchStatus == 1)//已打开AI
                                {
                                    CyveNo.Views.RegionSettingWindow win = new Views.RegionSettingWindow(item.DeviceCode);
                                    win.ShowDialog();
                                }
                                else
                                {
                                    MessageBox_Ext.Show("AI功能未打开，无法查看区域入侵");
                                }
                               
                            });
                        }
                       
                    });

                }
            }
        }

        /// <summary>
        /// Replaces the list content with the given items and raises
        /// NotifyBindRegionSearchMessageMsg with the same collection.
        /// </summary>
        private void BindPageData(List<RegionalInvasionItem> result)
        {
            MessageList?.Clear();
            foreach (var item in result)
            {
                MessageList?.Add(item);
            }
            EventMgr.TriggerEvent(EventId.NotifyBindRegionSearchMessageMsg, MessageList);
        }

        /// <summary>
        /// Reacts to NotifyBackToMenu only when the argument is that exact string: it resets the
        /// filters and list, then runs a fresh search.
        /// </summary>
        private void RefreshData(object obj)
        {
            if (obj as string == "区域入侵")
            {
                ResetQueryandMsgList();
                SearchDataCommand.Execute(null);
            }
        }

        /// <summary>
        /// Restores the filter and paging defaults on the UI thread; Type is not reset, so the
        /// selected filter tab is kept. Setting QuaryDeviceCode to "" skips the setter's filtering
        /// because the value is blank.
        /// </summary>
        private void ResetQueryandMsgList()
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI中心区域入侵重设查询条件与列表数据", () =>
            {
                QuaryDeviceCode = "";
                QuaryDeviceName = "";
                PageIndex = 1;
                PageCount = 0;
                TotalPage = 0;
                PageSize = 10;
                PageSizeText = "每页10条";
                MessageList?.Clear();
            });
        }
    }
}
