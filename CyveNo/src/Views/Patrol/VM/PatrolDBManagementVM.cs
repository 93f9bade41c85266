/*
 * Drives a paged list of AI-enabled devices for picture-anomaly patrol, and opens per-device
 * status, report and detail views. Window_Loaded registers event listeners, picks the tree type
 * from the user's role and runs the first search. GetAIdeviceByPage posts a page request, and
 * CallBackGetAIdeviceByPage turns the response into rows and paging values. The three View*Excute
 * handlers run a background task that calls GetRegionDevicesStatus, which waits for
 * OnGetDeviceRelevantState to fill a shared cache slot and then updates the row on the UI thread.
 * A lock lets only one status query use that slot at a time.
 */
using HandyControl.Controls;
using HandyControl.Data;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AI;
using CyveNo;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.Models.DataModel.Patrol;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.MoreAppPage;
using IModelDataHandle;
using NetData = IModelDataHandle.NetData;
using DrareTra.Event;
using CyveNo.ViewModels;
using CyveNo.VM;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.Patrol.VM
{
    /// <summary>
    /// View model behind the picture-anomaly patrol device list; its commands and handlers are
    /// reached through the bound properties and the EventMgr listeners added in Window_Loaded.
    /// </summary>
    public class PatrolDBManagementVM : ViewModelBase
    {
        /// <summary>
        /// 总页数
        /// </summary>
       private int _pageCount;

        /// <summary>
        /// 数据总数
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// Label that goes with _pageSize's default of 10; ResetQueryandMsgList restores both
        /// together.
        /// </summary>
        private string _pageSizeText = "每页10条";
        /// <summary>
        /// Cleared when the window-closing event reaches WindowCloing.
        /// </summary>
        private string m_GroupId = string.Empty;   //点击树位置的组织id

        /// <summary>
        /// The same string is the request id in GetRegionDevicesStatus and the listener id for
        /// OnGetDeviceRelevantState, so a status response is routed into this cache slot.
        /// </summary>
        string _cacheQueryStatusKey =>
        NetData.CloudEyes.S_GetDeviceRelevantState._ID
            + "PatrolSearchVM";
        /// <summary>
        /// Initial and maximum count of 1, so GetRegionDevicesStatus calls run one after another
        /// and never overwrite each other's pending result in the shared slot.
        /// </summary>
        private readonly SemaphoreSlim _statusQueryLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// 数据列表
        /// </summary>
        private ObservableCollection<PatrolDBManagementModel> _patrolDBManagementDataList = new ObservableCollection<PatrolDBManagementModel>();
        /// <summary>
        /// CallBackGetAIdeviceByPage replaces the whole collection on each page response instead of
        /// editing it in place.
        /// </summary>
        public ObservableCollection<PatrolDBManagementModel> PatrolDBManagementDataList
        {
            get { return _patrolDBManagementDataList; }
            set
            {
                _patrolDBManagementDataList = value;
                this.OnPropertyChanged(() => PatrolDBManagementDataList);
            }
        }

        /// <summary>
        /// 等待加载图标是否隐藏
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// Set to Visible when a page request is sent and to Collapsed when the page response
        /// arrives, including error responses.
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                this.OnPropertyChanged(() => LoadingVisiable);
            }
        }

        #region 树操作项

        /// <summary>
        /// 组织列表
        /// </summary>
        private Visibility _orgVisibility = Visibility.Collapsed;
        /// <summary>
        /// Made visible in Window_Loaded for role types 2 and 4.
        /// </summary>
        public Visibility OrgVisibility
        {
            get { return _orgVisibility; }
            set
            {
                _orgVisibility = value;
                this.OnPropertyChanged(() => OrgVisibility);

            }
        }
        /// <summary>
        /// 设备列表
        /// </summary>
        private Visibility _deviceVisibility = Visibility.Collapsed;
        /// <summary>
        /// Made visible in Window_Loaded for every role type except 4.
        /// </summary>
        public Visibility DeviceVisibility
        {
            get { return _deviceVisibility; }
            set
            {
                _deviceVisibility = value;
                this.OnPropertyChanged(() => DeviceVisibility);

            }
        }
        #endregion

        

        #region 查询条件

        /// <summary>
        /// 当前页号
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// Paging commands pass the target page as an argument; this property changes only when the
        /// response's pageNo is copied in, or on a reset.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                this.OnPropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// 数据总数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                this.OnPropertyChanged(() => TotalCount);
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                this.OnPropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 当前页显示的条数
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Overwritten by the pageSize the server returns, so it follows the response rather than
        /// the request.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.OnPropertyChanged(() => PageSize);
            }
        }
        /// <summary>
        /// 当前页显示的条数
        /// </summary>
        public string PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                this.OnPropertyChanged(() => PageSizeText);
            }
        }


        /// <summary>
        /// 设备名称（支持模糊查询）
        /// </summary>
        private string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                this.OnPropertyChanged(() => DeviceName);
            }
        }

        /// <summary>
        /// 设备编号（支持模糊查询）
        /// </summary>
        private string _deviceCode = "";
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                this.OnPropertyChanged(() => DeviceCode);
            }
        }

        /// <summary>
        /// 查询类型（1设备树，2组织树）
        /// </summary>
        private int _type = 2;
        /// <summary>
        /// Sent as treeType with both the page query and the device status query.
        /// </summary>
        public int Type
        {
            get { return _type; }
            set
            {
                _type = value;
                this.OnPropertyChanged(() => Type);
            }

        }
        #endregion

        
        #region 绑定命令

        /// <summary>
        /// 加载窗体的执行项
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }

        /// <summary>
        /// 关闭窗体的执行项
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 上一页绑定命令
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页绑定命令
        /// </summary>
        public CommandBase NextPageCmd { get; set; }

      
        /// <summary>
        /// 查询消息绑定命令
        /// </summary>
        public CommandBase SearchPatrolMsgDataCommand { get; set; }

      

        /// <summary>
        /// 组织树点击命令
        /// </summary>
        public CommandBase OrgListCmd { get; set; }

        /// <summary>
        /// 设备树点击命令
        /// </summary>
        public CommandBase DeviceListCmd { get; set; }
        #endregion


        /// <summary>
        /// Only wires the commands; event listeners are added in Window_Loaded and removed in
        /// RemoveListen and WindowCloing.
        /// </summary>
        public PatrolDBManagementVM()
        {
            Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            Window_ClosingCommand = new CommandBase(RemoveListen, null);

            PreviousPageCmd = new CommandBase(PreviousPage, null);
            NextPageCmd = new CommandBase(NextPage, null);
            SearchPatrolMsgDataCommand = new CommandBase(SearchPatrolMsgData, null);

            OrgListCmd = new CommandBase(OrgList, null);
            DeviceListCmd = new CommandBase(DeviceList, null);
        }
        /// <summary>
        /// Runs once per window close, because it removes its own listener.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            m_GroupId = string.Empty;
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }
        /// <summary>
        /// 加载窗口内设备列表
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Loaded(object obj)
        {
            //注册切换至巡检列表的消息
            EventMgr.RemoveListener(EventId.NotifySwitchPatrolListMsg, ShowAlarmMessageCallBack);
            // Removing first keeps a single registration of this handler when the window is loaded
            // more than once.
            EventMgr.AddListener(EventId.NotifySwitchPatrolListMsg, ShowAlarmMessageCallBack);
            //监听窗口关闭通知
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            // Page responses posted under this id in GetAIdeviceByPage come back through this
            // listener.
            EventMgr.AddListener(NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, CallBackGetAIdeviceByPage);
            EventMgr.AddListener(EventId.NotifyBackToMenu, RefreshData);
            // Status responses requested by GetRegionDevicesStatus come back here and are stored
            // in the cache slot.
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceRelevantState._ID
                    + "PatrolSearchVM", OnGetDeviceRelevantState);
            
            // Role picks the visible trees and the query type, and the second check wins: role 4
            // shows only the organisation tree with Type 2, role 2 shows both trees and ends with
            // Type 2, any other role shows only the device tree with Type 1.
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
            // The first search starts on page 1 with the role-based Type.
            SearchPatrolMsgDataCommand.Execute(null);
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveListen(object obj)
        {
            // Removes the listeners added in Window_Loaded other than NotifySwitchPatrolListMsg.
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, CallBackGetAIdeviceByPage);
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, RefreshData);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceRelevantState._ID
                + "PatrolSearchVM", OnGetDeviceRelevantState);
        }

        /// <summary>
        /// 切换至画面异常巡检菜单(画面异常巡检查询列表)
        /// </summary>
        /// <param name="obj"></param>
        public void ShowAlarmMessageCallBack(object obj)
        {
            //打开画面异常巡检菜单
            MainWindowVM mvm = ((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM;
            // The main window's view model holds the selected main tab and patrol sub-tab.
            var commonBase = mvm?.CommonBase;

            if (commonBase.SelectedTab != 6)
                commonBase.SelectedTab = 6;

            // PatrolVM.NotifySwitchTabCallBack handles this event and selects the sub-tab given as
            // the argument.
            if (commonBase.SelectedPatrolTab != (int)CommonBase.EPatrolManagementWorkSpaceTab.PatrolDBManagementWorkSpaceTab)
                EventMgr.TriggerEvent(EventId.NotifySwitchPatrolDBMsg, (int)CommonBase.EPatrolManagementWorkSpaceTab.PatrolDBManagementWorkSpaceTab);

            // RefreshData reacts only to this exact string, resetting the query and searching
            // again.
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu,"画面异常巡检");
        }

        #region 查询翻页操作

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // The parameters of GetAIdeviceByPage shadow the properties, so PageIndex here still
            // holds the current page until the response sets it to the returned pageNo.
            if (PageIndex == 1)
                return;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex - 1, PageSize, Type);
         }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // No next page when on the last page or when there are zero or one pages; for example
            // PageIndex 3 with PageCount 3 returns without a request.
            if (PageIndex == PageCount || PageCount == 0 || PageCount == 1)
                return;

            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex + 1, PageSize, Type);
        }

     

        /// <summary>
        /// 查询消息
        /// </summary>
        /// <param name="obj"></param>
        private void SearchPatrolMsgData(object obj)
        {
            // A new search always restarts at page 1 with the current filters.
            if (LoadingVisiable != Visibility.Visible)
                LoadingVisiable = Visibility.Visible;

            PageIndex = 1;
            //调用按页查询接口
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);

            //埋点统计
            TalleViaLogHelper.AddTalleViaLog(null, "151000", "", "pc_AIcenter_pictureAbnormalCheck_query");

        }

        /// <summary>
        /// 切换到组织列表
        /// </summary>
        /// <param name="obj"></param>
        private void OrgList(object obj)
        {
            // PageCount is set to 1 so NextPage stays blocked until the response supplies the real
            // count.
            Type = 2;
            PageCount = 1;
            PageIndex = 1;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }
        /// <summary>
        /// 切换到设备列表
        /// </summary>
        /// <param name="obj"></param>
        private void DeviceList(object obj)
        {
            Type = 1;
            PageCount = 1;
            PageIndex = 1;
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }
        #endregion


        #region 标签设置项

        /// <summary>
        /// 回到第一页并刷新列表
        /// </summary>
        /// <param name="obj"></param>
        public void RefreshOpenNode(object obj)
        {
            // Does nothing while the list is empty; otherwise it reloads page 1 with the current
            // filters.
            if (TotalCount == 0)
                return;

            PageIndex = 1;
            RefreshPageSetting();
        }
        #endregion


        #region 网络回调方法

        /// <summary>
        /// 按页获取设备网络回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackGetAIdeviceByPage(object obj)
        {    
            // Hidden before any checks, so the spinner also goes away on null, wrong-type or
            // failed responses.
            if(LoadingVisiable!= Visibility.Collapsed)
                LoadingVisiable = Visibility.Collapsed;

            if (obj == null)
                return;
            NetData.CloudEyes.S_GetOpenAiPackageDevicePage getPage = obj as NetData.CloudEyes.S_GetOpenAiPackageDevicePage;
            if (getPage == null)
                return;

            // A non-zero code is shown to the user through the shared network message helper, and
            // the current list stays as it is.
            if (getPage.code != 0)
            {
                NetDataCommon.ShowNetMsg(obj);
                return;
            }

            #region DeviceBaseDto转换PatrolDBManagementModel
            // A null list leaves the previous rows and paging values unchanged.
            if (null == getPage.data.list)
                return;
            ObservableCollection<PatrolDBManagementModel> ChangedCollection = new ObservableCollection<PatrolDBManagementModel>();
            foreach (IModelDataHandle.ResponseModel.AI.DeviceBaseDto lostItem in getPage.data.list)
            {
                // Status columns start as placeholder text, which updateStatus replaces once a
                // status query for that row succeeds.
                PatrolDBManagementModel model = new PatrolDBManagementModel();
                model.DeviceName = lostItem.deviceName;
                model.UID = lostItem.deviceCode;
                model.OnLineStatusText = "查看";
                model.CloudStatusText = "查看";
                model.AISwitchStatusText = "查看";
                model.OperateStatus = "查看巡检报表";
                ChangedCollection.Add(model);
            }

            PatrolDBManagementDataList = ChangedCollection;//赋值以调用通知界面
            // The setter already raises this notification, so the list change is announced twice.
            OnPropertyChanged(() => PatrolDBManagementDataList);
            #endregion

            //转换翻页组件的分页数
            if (getPage.data.pageSize != 0)
                PageCount = Convert.ToInt32(Math.Ceiling((double)getPage.data.totalCount / getPage.data.pageSize));

            // The page count above is ceil(totalCount / pageSize) and is skipped when pageSize is
            // 0, so there is no division by zero; 23 rows at 10 per page give ceil(2.3) = 3. The
            // server's pageSize, pageNo and total then replace the local values.
            PageSize = getPage.data.pageSize;
            PageIndex = getPage.data.pageNo;
             TotalCount = getPage.data.totalCount;
        }

        #endregion

        #region 软件客户端通讯API封装方法
        /// <summary>
        /// 按页查询设备分类设备
        /// </summary>
        private void GetAIdeviceByPage(string DeviceCode,string DeviceName,int PageIndex,int PageSize,int Type)
        {
            // Shows the loading indicator, which stays up until CallBackGetAIdeviceByPage runs.
            if (LoadingVisiable != Visibility.Visible)
                LoadingVisiable = Visibility.Visible;

            // Filters are sent as they are, so empty strings (the default) are sent as empty
            // values.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", DeviceCode);
            dic.Add("deviceName", DeviceName);
            dic.Add("pageNo", PageIndex.ToString());
            dic.Add("pageSize", PageSize.ToString());
            dic.Add("treeType", Type.ToString());

            // The response is delivered to CallBackGetAIdeviceByPage, which is registered under
            // the same id.
            HttpMgr.SendPost(NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, NetData.CloudEyes.S_GetOpenAiPackageDevicePage._URL, dic);
        }

        /// <summary>
        /// 重新刷新分页
        /// </summary>
        private void RefreshPageSetting()
        {
            // Reloads the current PageIndex with the current filters and tree type.
            GetAIdeviceByPage(DeviceCode, DeviceName, PageIndex, PageSize, Type);
        }
        #endregion

        /// <summary>
        /// 查看巡检
        /// </summary>
        /// <param name="obj"></param>
        public void ViewDailyExcute(object obj)
        {

            // The command argument must be the DataGrid, and its selected row is the device to act
            // on; with no selection nothing happens.
            if (obj is System.Windows.Controls.DataGrid dataGrid)
            {
                var msgItemVM = dataGrid.SelectedItem as PatrolDBManagementModel;
                if (msgItemVM != null)
                {
                    AsyncExecuteHelper.CreateTask("画面异常巡检状态列表网络回调", () =>
                    {
                        // Blocks this task body until the status query returns; a null result ends
                        // the task without any message.
                        var s_GetDeviceState = GetRegionDevicesStatus(msgItemVM.UID).Result;
                        //失败弹出信息
                        if (s_GetDeviceState != null)
                        {
                            // A non-zero code shows the server message and skips the report.
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }

                            //查询成功，刷新UI页面状态
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("画面异常巡检查看报表", 
                                () =>
                            {
                                updateStatus(msgItemVM, 
                                s_GetDeviceState);
                                // Only aiSwitchStatus 1 opens the report, while updateStatus also
                                // shows 2 as switched on, so a row can read as on and still get
                                // the "AI功能未打开" message.
                                if(s_GetDeviceState.data.aiSwitchStatus == 1)
                                {
                                    
                                        //埋点记录
                                        TalleViaLogHelper.AddTalleViaLog(null, "151000", "", "pc_AIcenter_pictureAbnormalCheck_checkReport");
                                        //打开画面异常巡检报表
                                        DailyCtrl dailyWindow = new DailyCtrl(msgItemVM);
                                        // Modal, so the UI invoke does not return until the report
                                        // window closes.
                                        dailyWindow.ShowDialog();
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
        /// 点击功能状态栏
        /// </summary>
        /// <param name="obj"></param>
        public void ViewStatusExcute(object obj)
        {
            // Refreshes only the three status columns of the selected row from a fresh status
            // query.
            if (obj is DataGrid dataGrid)
            {
                var msgItemVM = dataGrid.SelectedItem as PatrolDBManagementModel;
                if (msgItemVM != null)
                {

                    AsyncExecuteHelper.CreateTask("画面异常巡检状态列表网络回调", () =>
                    {
                        // Null means no usable response arrived, and the row keeps its placeholder
                        // text.
                        var s_GetDeviceState = GetRegionDevicesStatus(msgItemVM.UID).Result;
                        if (s_GetDeviceState == null)
                            return;
                        //失败弹出信息
                        if (s_GetDeviceState.code != 0)
                        {
                            NetDataCommon.ShowNetMsg(s_GetDeviceState);
                            return;
                        }

                        //查询成功，刷新UI页面状态
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置画面异常巡检UI页面状态", () =>
                        {
                            updateStatus(msgItemVM, s_GetDeviceState);
                        });
                        
                    });

                }
            }
        }

        /// <summary>
        /// 查看设备详细信息
        /// </summary>
        public void ViewDeviceDetailExcute(object obj)
        {
            // Opens device details for the selected row, fetching status and the organisation path
            // first unless a path is already stored on the row.
            if (obj is DataGrid dataGrid)
            {
                var msgItemVM = dataGrid.SelectedItem as PatrolDBManagementModel;
                if (msgItemVM != null)
                {
                    // With no stored route, a status query builds the route; later clicks take the
                    // else branch and use the stored route and online flag.
                    if (msgItemVM.DeviceRoute == null || msgItemVM.DeviceRoute == string.Empty)
                    {
                        AsyncExecuteHelper.CreateTask("画面异常巡检列表网络回调", () =>
                        {
                            var s_GetDeviceState = GetRegionDevicesStatus(msgItemVM.UID).Result;
                            if (s_GetDeviceState == null)
                                return;
                            //失败弹出信息
                            if (s_GetDeviceState.code != 0)
                            {
                                NetDataCommon.ShowNetMsg(s_GetDeviceState);
                                return;
                            }

                            //查询成功，刷新UI页面状态
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置画面异常巡检UI页面云存状态",  () =>
                            {
                                updateStatus(msgItemVM, s_GetDeviceState);
                                if (s_GetDeviceState.data.fullNameList?.Count > 0)
                                {
                                    // Builds the organisation path by walking the id/pid links in
                                    // fullNameList from the top down.
                                    var pathGroups = new List<NetDataGroupInfo>();
                                    var remainingSteps = s_GetDeviceState.data.fullNameList.Count;
                                    var searchId = "";
                                    foreach (var note in s_GetDeviceState.data.fullNameList)
                                    {
                                        // A node whose pid matches no id in the list sits below a
                                        // group outside the list; its pid becomes the starting
                                        // point, and if several nodes qualify the last one wins.
                                        var parentGroup = s_GetDeviceState.data.fullNameList.Find(t => t.id == note.pid);
                                        if (parentGroup == null)
                                        {
                                            searchId = note.pid;
                                        }

                                    }
                                    // Each pass follows the child whose pid is searchId, once per
                                    // list entry. Example: A(pid X), B(pid A), C(pid B) start from
                                    // X and collect A, B, C, giving "A > B > C"; a broken link
                                    // only burns the remaining passes.
                                    do
                                    {
                                        var childGroup = s_GetDeviceState.data.fullNameList.Find(t => t.pid == searchId);
                                        if (childGroup != null)
                                        {
                                            searchId = childGroup.id;
                                            pathGroups.Add(childGroup);
                                        }
                                        remainingSteps--;
                                    } while (remainingSteps > 0);
                                    var deviceRoute = string.Join(" > ", pathGroups.Select(t => t.name));
                                    // An empty path stores null, so the next click queries again
                                    // instead of using an empty route.
                                    if (deviceRoute != null && deviceRoute != "")
                                    {
                                        msgItemVM.DeviceRoute = deviceRoute;
                                    }
                                    else
                                    {
                                        msgItemVM.DeviceRoute = null;
                                    }

                                }
                                else
                                {
                                    msgItemVM.DeviceRoute = null;
                                }
                                // The online value is the raw status code from the response, where
                                // 1 means online.
                                DeviceDetailWin deviceDetailWin = new DeviceDetailWin(msgItemVM.DeviceName, msgItemVM.UID, msgItemVM.DeviceRoute, s_GetDeviceState.data.onlineStatus);
                                deviceDetailWin.ShowDialog();
                            });

                        });

                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置画面异常巡检UI页面云存状态", () =>
                         {

                             // The stored bool is turned back into the 1/0 code that
                             // DeviceDetailWin takes.
                             DeviceDetailWin deviceDetailWin = new DeviceDetailWin(msgItemVM.DeviceName, msgItemVM.UID, msgItemVM.DeviceRoute, msgItemVM.OnLineStatus == true ? 1 : 0);
                             deviceDetailWin.ShowDialog();

                         });
                    }


                }
            }
        }

        /// <summary>
        /// 设置画面异常巡检UI页面状态数据
        /// </summary>
        private void updateStatus(PatrolDBManagementModel msgItemVM, NetData.CloudEyes.S_GetDeviceRelevantState s_GetDeviceState)
        {
            // AI status 1 or 2 reads as on and any other value as off; online only when
            // onlineStatus is 1; cloud storage follows the bool.
            msgItemVM.AISwitchStatusText = (s_GetDeviceState.data.aiSwitchStatus == 1
                || s_GetDeviceState.data.aiSwitchStatus == 2) ? "已打开" : "已关闭";
            msgItemVM.OnLineStatusText = s_GetDeviceState.data.onlineStatus == 1 ? "在线" : "离线";
            msgItemVM.CloudStatusText = s_GetDeviceState.data.cloudStatus ? "已开通" : "未开通";
        }

        /// <summary>
        /// 获取区域下设备的在线，云存，巡检状态
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        private async Task<NetData.CloudEyes.S_GetDeviceRelevantState> GetRegionDevicesStatus(string deviceCode)
        {
            // Only one status query uses the shared cache slot at a time.
            await _statusQueryLock.WaitAsync();
            // The finally block releases the lock even if sending or waiting throws, so later
            // queries are not blocked.
            try
            {
                // Clears the slot first, so the wait below cannot end on an older response.
                CodingHelper.SetCache(_cacheQueryStatusKey, 
                    null);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("deviceCode", deviceCode);
                dic.Add("treeType", Type.ToString());
                dic.Add("aiType", "11");

                // The id suffix sends the response to OnGetDeviceRelevantState rather than to
                // other listeners of the plain id.
                HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceRelevantState._ID
                        + "PatrolSearchVM", NetData.CloudEyes.S_GetDeviceRelevantState._URL, dic);
                // Polls until OnGetDeviceRelevantState fills the slot, giving up after 20 seconds;
                // callers treat a null result as no answer and return.
                await CodingHelper.WaitForTrue(
                    () => CodingHelper.GetCache(_cacheQueryStatusKey) != null, waitTimeoutSeconds: 20);
                return CodingHelper.PopCache(_cacheQueryStatusKey)
                    as NetData.CloudEyes.S_GetDeviceRelevantState;
            }
            finally
            {
                // Released only after the slot has been read, so the next query cannot clear it
                // first.
                _statusQueryLock.Release();
            }
        }

        /// <summary>
        /// 返回菜单时重置并刷新列表
        /// </summary>
        private void RefreshData(object obj)
        {
            // Reacts only to the menu name sent by ShowAlarmMessageCallBack; other
            // NotifyBackToMenu arguments are ignored.
            if (obj as string == "画面异常巡检")
            {
                ResetQueryandMsgList();
                SearchPatrolMsgDataCommand.Execute(null);

            }
        }

        /// <summary>
        /// 重设查询条件与消息列表
        /// </summary>
        private void ResetQueryandMsgList()
        {
            // The reset is queued on the UI thread because it changes bound properties and the
            // bound collection.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(
                "AI中心画面异常巡检重设查询条件与列表数据",
                    () =>
                    {
                       


                        //查询条件重置
                        DeviceCode = "";
                        DeviceName = "";

                        //分页项重置               
                        PageIndex = 1;
                        // PageCount 0 keeps NextPage blocked until a new response arrives.
                        PageCount = 0;
                        TotalCount = 0;
                        PageSize = 10;
                        PageSizeText = "每页10条";
                        //列表数据重置
                        PatrolDBManagementDataList.Clear();

                    });
        }


        /// <summary>
        /// Stores each routed status response in the cache slot, which ends the wait in
        /// GetRegionDevicesStatus.
        /// </summary>
        private void OnGetDeviceRelevantState(
            object pArg)
        {
            // A null argument leaves the slot empty, so the waiting query runs on until its
            // timeout.
            if (pArg == null)
                return;
            try
            {
                var data = pArg as NetData.CloudEyes.S_GetDeviceRelevantState;
                CodingHelper.SetCache(_cacheQueryStatusKey,
                    data);
            }
            catch (Exception)
            {
                // If storing throws, an empty response object is stored instead, so the waiter
                // still wakes rather than timing out.
                CodingHelper.SetCache(_cacheQueryStatusKey,
                    new NetData.CloudEyes.S_GetDeviceRelevantState());
            }
        }
    }
}
