/*
 * Drives a paged device list for the passenger-flow statistics page and the status, report and
 * detail actions on each row. Search, paging and tree-type commands all go through
 * GetAIdeviceByPage, which only posts a request. The reply arrives later as an
 * S_GetOpenAiPackageDevicePage event, and CallBackGetAIdeviceByPage rebuilds the list and the
 * paging fields from it. Row actions run GetRegionDevicesStatus on a background task, which posts
 * a status request and waits on a shared cache entry that OnGetDeviceRelevantState fills when the
 * reply event fires. The results are then applied on the UI thread. The event listeners are added
 * in Window_Loaded, so the replies are handled only after that call.
 */
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.PassengerStatistics;
using CyveNo.VM;
using CyveNo.ViewModels;
using CyveNo.Views.MoreAppPage;


namespace CyveNo.Views.PassengerStatistics.VM
{
    public class PassengerStatisticsSearchVM : ViewModelBase
    {
        /// <summary>
        /// Set only from a page reply or a reset; RefreshOpenNode uses 0 to mean nothing has been
        /// loaded.
        /// </summary>
        private int _totalCount = 0;
        /// <summary>
        /// 0 or 1 blocks NextPage. OrgList and DeviceList set it to 1 until the next reply arrives.
        /// </summary>
        private int _pageCount = 0;
        /// <summary>
        /// Uses the same suffix as the event id that HttpMgr.SendPost gets in
        /// GetRegionDevicesStatus, so the request, its reply handler and the cache all share one
        /// key per S_GetDeviceRelevantState._ID.
        /// </summary>
        private string _cacheQueryStatusKey => S_GetDeviceRelevantState._ID + "PassengerSearchVM";
        /// <summary>
        /// Holds the count at 1, so status queries run one after another; each one clears, waits on
        /// and pops the single cache entry under _cacheQueryStatusKey.
        /// </summary>
        private readonly SemaphoreSlim _statusQueryLock = new SemaphoreSlim(1, 1);
        public ObservableCollection<PassengerStatisticsSearchModel> PassengerDBManagementDataList
        {
            set
            {
                _passengerDBManagementDataList = value;
                OnPropertyChanged(() => PassengerDBManagementDataList);
            }
            get { return _passengerDBManagementDataList; }
        }
        public Visibility LoadingVisiable
        {
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
            get { return _loadingVisiable; }
        }
        /// <summary>
        /// 机构树可见
        /// </summary>
        public Visibility OrgVisibility
        {
            set
            {
                _orgVisibility = value;
                OnPropertyChanged(() => OrgVisibility);
            }
            get { return _orgVisibility; }
        }
        /// <summary>
        /// 设备树可见
        /// </summary>
        public Visibility DeviceVisibility
        {
            set
            {
                _deviceVisibility = value;
                OnPropertyChanged(() => DeviceVisibility);
            }
            get { return _deviceVisibility; }
        }
        public int PageIndex
        {
            set
            {
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
            get { return _pageIndex; }
        }
        public int TotalCount
        {
            set
            {
                _totalCount = value;
                OnPropertyChanged(() => TotalCount);
            }
            get { return _totalCount; }
        }
        public int PageCount
        {
            set
            {
                _pageCount = value;
                OnPropertyChanged(() => PageCount);
            }
            get { return _pageCount; }
        }
        public int PageSize
        {
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
            get { return _pageSize; }
        }
        public string PageSizeText
        {
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
            get
            {
                return _pageSizeText;
            }
        }
        public string DeviceName
        {
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
            get { return _deviceName; }
        }
        public string DeviceCode
        {
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
            get { return _deviceCode; }
        }
        /// <summary>
        /// Sent as the request's treeType. OrgList and Window_Loaded set 2 and DeviceList sets 1;
        /// the default 2 matches the organisation tree.
        /// </summary>
        public int Type
        {
            set
            {
                _type = value;
                OnPropertyChanged(() => Type);
            }
            get { return _type; }
        }
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        public CommandBase SearchPassengerMsgDataCommand { get; set; }
        public CommandBase OrgListCmd { get; set; }
        public CommandBase DeviceListCmd { get; set; }
        private string _pageSizeText = "每页10条";
        /// <summary>
        /// Only cleared, in WindowCloing; nothing shown here reads it.
        /// </summary>
        private string m_GroupId = string.Empty;

        private ObservableCollection<PassengerStatisticsSearchModel> _passengerDBManagementDataList = new ObservableCollection<PassengerStatisticsSearchModel>();
        private Visibility _loadingVisiable = Visibility.Collapsed;
        private Visibility _orgVisibility = Visibility.Collapsed;
        private Visibility _deviceVisibility = Visibility.Collapsed;
        private int _pageIndex = 1;
        private int _pageSize = 10;
        private string _deviceName = "";
        private string _deviceCode = "";
        private int _type = 2;

        /// <summary>
        /// The commands are bound to the page; RemoveListen is the closing counterpart of
        /// Window_Loaded.
        /// </summary>
        public PassengerStatisticsSearchVM()
        {
            Window_LoadedCommand = new CommandBase(Window_Loaded);
            Window_ClosingCommand = new CommandBase(RemoveListen);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SearchPassengerMsgDataCommand = new CommandBase(SearchPassengerlMsgData);
            OrgListCmd = new CommandBase(OrgList);
            DeviceListCmd = new CommandBase(DeviceList);
        }

        /// <summary>
        /// Runs once on the app-wide close event and then unregisters itself.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            m_GroupId = string.Empty;
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }
        /// <summary>
        /// 界面载入时候触发
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Loaded(object obj)
        {
            // Assumes the main window is a RalleRel with a MainWindowVM context; commonBase is
            // dereferenced without a null check right after.
            MainWindowVM mainWindowVM = (Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
            CommonBase commonBase = mainWindowVM?.CommonBase;
            // Does nothing unless the passenger statistics tab inside the patrol workspace is the
            // active one, so no listeners are added and no search runs when the view loads on an
            // inactive tab.
            if (commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.PatrolManagementWorkSpace && commonBase.SelectedPatrolTab == (int)CommonBase.EPatrolManagementWorkSpaceTab.PassengerStatisticsWorkSpaceTab)
            {

                // Removing before adding keeps this listener from being registered twice when the
                // view loads again.
                EventMgr.RemoveListener(EventId.NotifySwitchPassengerListMsg, ShowAlarmMessageCallBack);
                EventMgr.AddListener(EventId.NotifySwitchPassengerListMsg, ShowAlarmMessageCallBack);
                EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
                EventMgr.AddListener(S_GetOpenAiPackageDevicePage._ID, CallBackGetAIdeviceByPage);
                EventMgr.AddListener(EventId.NotifyBackToMenu, RefreshData);
                EventMgr.AddListener(S_GetDeviceRelevantState._ID + "PassengerSearchVM", OnGetDeviceRelevantState);
                // Role 4 hides the device tree. For role 2 both blocks run, so both trees show and
                // Type ends at 2. For role 4 only the organisation tree shows, with Type 2. Any
                // other role shows only the device tree, with Type 1.
                if (LoginUserModel.roleType != 4)
                {
                    DeviceVisibility = Visibility.Visible;
                    Type = 1;
                }
                else
                {
                    DeviceVisibility = Visibility.Collapsed;
                }
                if (LoginUserModel.roleType == 2 || LoginUserModel.roleType == 4)
                {
                    OrgVisibility = Visibility.Visible;
                    Type = 2;
                }
                else
                {
                    OrgVisibility = Visibility.Collapsed;
                }
                // The first page loads with whatever DeviceCode and DeviceName hold, which start
                // empty.
                SearchPassengerMsgDataCommand.Execute(null);
            }
        }
        /// <summary>
        /// 界面离开的时候触发
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveListen(object obj)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(S_GetOpenAiPackageDevicePage._ID, CallBackGetAIdeviceByPage);
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
            EventMgr.RemoveListener(S_GetDeviceRelevantState._ID + "PassengerSearchVM", OnGetDeviceRelevantState);
        }


        /// <summary>
        /// Brings the UI to this page from elsewhere. It switches the workspace tab directly and
        /// asks PassengerStatisticsVM to switch the inner tab through NotifySwitchPassengerDBMsg.
        /// It then sends "客流统计", which RefreshData answers by resetting the query and searching
        /// again.
        /// </summary>
        public void ShowAlarmMessageCallBack(object obj)
        {
            MainWindowVM mainWindowVM = (Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
            CommonBase commonBase = mainWindowVM?.CommonBase;
            if (commonBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PatrolManagementWorkSpace)
            {
                commonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PatrolManagementWorkSpace;
            }
            if (commonBase.SelectedPatrolTab != (int)CommonBase.EPatrolManagementWorkSpaceTab.PassengerStatisticsWorkSpaceTab)
            {
                EventMgr.TriggerEvent(EventId.NotifySwitchPassengerDBMsg, (int)CommonBase.EPatrolManagementWorkSpaceTab.PassengerStatisticsWorkSpaceTab);
            }
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "客流统计");
        }
        /// <summary>
        /// 分页上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // PageIndex is not changed here; it only moves when the reply sets it from pageNo.
            // Repeated clicks before a reply therefore ask for the same page.
            if (PageIndex == 1)
            {
                return;
            }

            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex - 1, PageSize, Type);
        }

        /// <summary>
        /// 分页下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // With PageCount 0 or 1 there is no next page. The check is equality only, so an index
            // past PageCount is still allowed through.
            if (PageIndex == PageCount || PageCount == 0||PageCount == 1)
            {
                return;
            }

            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex + 1, PageSize, Type);
        }

        /// <summary>
        /// Always restarts at page 1 with the current filters and records a usage log entry after
        /// posting the request.
        /// </summary>
        private void SearchPassengerlMsgData(object obj)
        {
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            PageIndex = 1;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
            TalleViaLogHelper.AddTalleViaLog(null, "154000", "", "pc_AIcenter_flowStatistics_query");
        }

        /// <summary>
        /// Switches to the organisation tree and starts at page 1. PageCount 1 blocks NextPage
        /// until the new reply gives the real count.
        /// </summary>
        private void OrgList(object obj)
        {
            Type = 2;
            PageCount = 1;
            PageIndex = 1;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }

        /// <summary>
        /// Same as OrgList but for the device tree (treeType 1).
        /// </summary>
        private void DeviceList(object obj)
        {
            Type = 1;
            PageCount = 1;
            PageIndex = 1;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }
        /// <summary>
        /// Reloads page 1 with the current filters, but only if a previous reply reported at least
        /// one device.
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            if (TotalCount == 0)
            {
                return;
            }
            PageIndex = 1;
            RefreshPageSetting();
        }

        /// <summary>
        /// 获取openai-设备分页(业务模块使用)网络回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackGetAIdeviceByPage(object obj)
        {
            // The spinner hides before any checks, so it also clears on a null, failed or empty
            // reply.
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
            if (obj == null)
            {
                return;
            }

            if (obj is S_GetOpenAiPackageDevicePage RetData)
            {
                // A non-zero code shows the server message and keeps the previous list and paging
                // values.
                if (RetData.code != 0)
                {
                    NetDataCommon.ShowNetMsg(obj);
                    return;
                }

                if (RetData.data.list == null)
                {
                    return;
                }

                // Rows start with placeholder "查看" texts; updateStatus replaces them once a row's
                // status is fetched.
                ObservableCollection<PassengerStatisticsSearchModel> passengerDBManagementData = new ObservableCollection<PassengerStatisticsSearchModel>();
                // The rows are built in a new collection and swapped in whole, rather than edited
                // in place.
                foreach (IModelDataHandle.ResponseModel.AI.DeviceBaseDto item in RetData.data.list)
                {
                    var passengerDBManagementModel = new PassengerStatisticsSearchModel
                    {
                        DeviceName = item.deviceName,
                        UID = item.deviceCode,
                        OnLineStatusText = "查看",
                        CloudStatusText = "查看",
                        AISwitchStatusText = "查看",
                        OperateStatus = "查看统计报表",
                        Status = true,
                    };
                    passengerDBManagementData.Add(passengerDBManagementModel);
                }
                PassengerDBManagementDataList = passengerDBManagementData;
                OnPropertyChanged(() => PassengerDBManagementDataList);
                // PageCount is the reply's totalCount divided by its pageSize, rounded up. For
                // example, 23 devices at 10 per page gives ceil(2.3) = 3.
                if (PageSize != 0)
                {
                    PageCount = Convert.ToInt32(Math.Ceiling((double)RetData.data.totalCount / RetData.data.pageSize));
                }
                // The server's pageNo, pageSize and totalCount replace the local values, so the
                // paging state follows what the server returned rather than what was asked for.
                PageSize = RetData.data.pageSize;
                PageIndex = RetData.data.pageNo;
                TotalCount = RetData.data.totalCount;

            }
            
        }

        /// <summary>
        /// 请求分页列表接口
        /// </summary>
        /// <param name="DeviceCode"></param>
        /// <param name="DeviceName"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="Type"></param>
        private void GetAIdeviceByPage(string DeviceCode, string DeviceName, int PageIndex, int PageSize, int Type)
        {
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            var dictPara = new Dictionary<string, string>();

            dictPara.Add("deviceCode", DeviceCode);
            dictPara.Add("deviceName", DeviceName);
            dictPara.Add("pageNo", PageIndex.ToString());
            dictPara.Add("pageSize", PageSize.ToString());
            dictPara.Add("treeType", Type.ToString());
            // Fire-and-forget: nothing is returned here. The list changes only when
            // CallBackGetAIdeviceByPage handles the reply event.
            DrareTra.Net.HttpMgr.SendPost(S_GetOpenAiPackageDevicePage._ID, S_GetOpenAiPackageDevicePage._URL, dictPara);

        }

        /// <summary>
        /// Requests the current page again with the current filters and tree type.
        /// </summary>
        private void RefreshPageSetting()
        {
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }
        /// <summary>
        /// 查看报表
        /// </summary>
        /// <param name="obj"></param>
        public void ViewDailyExcute(object obj)
        {
            PassengerStatisticsSearchModel item;
            if ((obj as DataGrid) != null)
            {

                item = (obj as DataGrid).SelectedItem as PassengerStatisticsSearchModel;
                if (item != null)
                {
                    AsyncExecuteHelper.CreateTask("客流统计状态列表网络回调", () =>
                    {
                        // Blocks the background task on .Result until the status query finishes,
                        // which keeps the UI thread free.
                        IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState s_GetDeviceState = GetRegionDevicesStatus(item.UID).Result;
                        if (s_GetDeviceState != null)
                        {
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("客流统计查看报表", () =>
                            {
                                updateStatus(item, s_GetDeviceState);
                                // The report opens only when aiSwitchStatus is exactly 1.
                                // updateStatus also shows 2 as "已打开", so a row can read as opened
                                // and still get the "AI功能未打开" message.
                                if (s_GetDeviceState.data.aiSwitchStatus == 1)
                                {
                                    TalleViaLogHelper.AddTalleViaLog(null, "154000", "", "pc_AIcenter_flowStatistics_checkReport");
                                    ChartCtrl chartCtrl = new ChartCtrl(item);
                                    chartCtrl.ShowDialog();
                                }
                                else
                                {
                                    MessageBox_Ext.Show("AI功能未打开，无法查看报表");
                                }
                                
                            });
                        }
                    });
                    
                }
            }
        }
        /// <summary>
        /// Fetches one row's status and only refreshes its three status texts; it opens no window.
        /// </summary>
        public void ViewStatusExcute(object obj)
        {
            PassengerStatisticsSearchModel item;
            if ((obj as DataGrid) != null)
            {

                item = (obj as DataGrid).SelectedItem as PassengerStatisticsSearchModel;
                
                if (item != null)
                {
                    AsyncExecuteHelper.CreateTask("客流统计状态列表网络回调", () =>
                    {
                        IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState s_GetDeviceState = GetRegionDevicesStatus(item.UID).Result;
                        if (s_GetDeviceState != null)
                        {
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置客流统计UI页面状态", () =>
                            {
                                updateStatus(item, s_GetDeviceState);
                            });
                        }
                    });
                }

            }
         }
        /// <summary>
        /// Opens the device detail dialog. The org route is built once from the status reply and
        /// stored on the row; later calls reuse it and skip the network request.
        /// </summary>
        public void ViewDeviceDetailExcute(object obj)
        {
            PassengerStatisticsSearchModel item;
            if ((obj as DataGrid) != null)
            {

                item = (obj as DataGrid).SelectedItem as PassengerStatisticsSearchModel;
                if (item != null)
                {
                    if (item.DeviceRoute == null||item.DeviceRoute==string.Empty)
                    {
                        AsyncExecuteHelper.CreateTask("客流统计列表网络回调", () =>
                        {
                            S_GetDeviceRelevantState s_GetDeviceState = GetRegionDevicesStatus(item.UID).Result;

                            if (s_GetDeviceState == null)
                            {
                                return;
                            }
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置客流统计UI页面云存状态", () =>
                            {
                                updateStatus(item, s_GetDeviceState);
                                string deviceRoute = string.Empty;
                                // fullNameList is a flat list of groups linked by id and pid. The
                                // code turns it into one path from the top group down to the
                                // device's group.
                                if (s_GetDeviceState.data.fullNameList?.Count > 0)
                                {
                                    List<NetDataGroupInfo> netDataGroupInfoList = new List<NetDataGroupInfo>();
                                    string searchId = "";
                                    int num = s_GetDeviceState.data.fullNameList.Count;

                                    // A group whose pid matches no id in the list is a top group,
                                    // and its pid becomes the start key. If several match, the
                                    // last one wins.
                                    foreach (var note in s_GetDeviceState.data.fullNameList)
                                    {
                                        if (s_GetDeviceState.data.fullNameList.Find(t => t.id == note.pid) == null)
                                        {
                                            searchId = note.pid;
                                        }
                                    }
                                    // Walks down the tree: each pass takes the first group whose
                                    // pid is searchId and moves to its id. The pass count is
                                    // capped at the list size. For example, A(id 1, pid 0), B(id
                                    // 2, pid 1) and C(id 3, pid 2) start at "0" and give "A > B >
                                    // C".
                                    do
                                    {
                                        NetDataGroupInfo childGroup = s_GetDeviceState.data.fullNameList.Find(t => t.pid == searchId);
                                        if (childGroup != null)
                                        {
                                            searchId = childGroup.id;
                                            netDataGroupInfoList.Add(childGroup);
                                        }

                                        num--;
                                    }
                                    while (num > 0);
                                    deviceRoute = string.Join(" > ", netDataGroupInfoList.Select(t => t.name));

                                    // An empty joined path is stored as null, so the next call
                                    // fetches the route again.
                                    if (deviceRoute != null && deviceRoute != "")
                                    {
                                        item.DeviceRoute = deviceRoute;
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
                                DeviceDetailWin deviceDetailWin = new DeviceDetailWin(item.DeviceName, item.UID, item.DeviceRoute, s_GetDeviceState.data.onlineStatus);
                                deviceDetailWin.ShowDialog();
                            });
                        });

                    }
                    else
                    {
                        // Cached-route path: no status request is made, and the online value comes
                        // from the row's OnLineStatus flag mapped to 1 or 0.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置客流统计UI页面云存状态", () =>
                        {
                            DeviceDetailWin deviceDetailWin = new DeviceDetailWin(item.DeviceName, item.UID, item.DeviceRoute, item.OnLineStatus ? 1 : 0);
                            deviceDetailWin.ShowDialog();
                        });
                    }
                }

            }
        }

        /// <summary>
        /// Turns the reply codes into row texts: aiSwitchStatus 1 or 2 means opened, onlineStatus 1
        /// means online, and cloudStatus true means the cloud service is activated.
        /// </summary>
        private void updateStatus(PassengerStatisticsSearchModel item, IModelDataHandle.NetData.CloudEyes.S_GetDeviceRelevantState s_GetDeviceState)
        {
            item.AISwitchStatusText = (s_GetDeviceState.data.aiSwitchStatus == 1 || s_GetDeviceState.data.aiSwitchStatus == 2) ? "已打开" : "已关闭";
            item.OnLineStatusText = s_GetDeviceState.data.onlineStatus == 1 ? "在线" : "离线";
            item.CloudStatusText = s_GetDeviceState.data.cloudStatus ? "已开通" : "未开通";
        }
        /// <summary>
        /// 传入行数据的设备ID查询对应的状态-这里是设备详情状态
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        private async Task<S_GetDeviceRelevantState> GetRegionDevicesStatus(string deviceCode)
        {
            // Only one status query uses the shared cache key at a time.
            await _statusQueryLock.WaitAsync();
            try
            {
                // Clearing the cache first keeps a reply left over from an earlier query from
                // passing the wait straight away.
                CodingHelper.SetCache(_cacheQueryStatusKey, null);

                Dictionary<string, string> dictPara = new Dictionary<string, string>();
                dictPara.Add("deviceCode", deviceCode);
                // Uses the page's current tree type, so the status query matches the tree the row
                // was listed from.
                dictPara.Add("treeType", Type.ToString());
                dictPara.Add("aiType", "2");
                HttpMgr.SendPost(S_GetDeviceRelevantState._ID + "PassengerSearchVM", S_GetDeviceRelevantState._URL, dictPara);

                // Waits until OnGetDeviceRelevantState puts a non-null value under the key; the
                // second argument bounds how long it waits. PopCache then takes the value and
                // clears the entry for the next query.
                await CodingHelper.WaitForTrue(() => CodingHelper.GetCache(_cacheQueryStatusKey) != null, 20);
                return CodingHelper.PopCache(_cacheQueryStatusKey) as S_GetDeviceRelevantState;
            }
            finally
            {
                _statusQueryLock.Release();
            }
        }
        /// <summary>
        /// 统一保持数据刷新
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshData(object obj)
        {
            if (obj as string == "客流统计")
            {
                // The reset clears DeviceCode, DeviceName and the list before the search runs, so
                // the new search is unfiltered and starts at page 1.
                ResetQueryandMsgList();
                SearchPassengerMsgDataCommand.Execute(null);
            }

        }
        /// <summary>
        /// 重设查询条件与列表数据
        /// </summary>
        private void ResetQueryandMsgList()
        {
            // The reset runs synchronously on the UI thread (Dispatcher.Invoke), so the search
            // after it uses the reset query fields.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI中心客流统计重设查询条件与列表数据", () =>
            {
                DeviceCode = "";
                DeviceName = "";
                PageIndex = 1;
                PageCount = 0;
                TotalCount = 0;
                // Must agree with PageSizeText below; both go back to 10 per page.
                PageSize = 10;
                PageSizeText = "每页10条";
                PassengerDBManagementDataList.Clear();
            });
        }

        /// <summary>
        /// Reply handler for the status request in GetRegionDevicesStatus. Putting the reply in the
        /// cache is what ends that method's wait.
        /// </summary>
        private void OnGetDeviceRelevantState(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            try
            {
                var retdata = pArg as S_GetDeviceRelevantState;
                // If pArg is not an S_GetDeviceRelevantState, the cast gives null, the cache stays
                // empty and the waiting query runs until its limit.
                CodingHelper.SetCache(_cacheQueryStatusKey, retdata);
            }
            catch (Exception)
            {
                // On an exception an empty response object is stored instead, which still ends the
                // waiting query.
                CodingHelper.SetCache(_cacheQueryStatusKey, new S_GetDeviceRelevantState());
            }
        }
    }
}
