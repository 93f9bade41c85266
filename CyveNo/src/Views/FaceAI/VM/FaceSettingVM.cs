/*
 * Shows a paged list of AI camera devices for one region and lets the user query a device's online
 * status or open its face-control configuration dialog. A region id arrives through an event or a
 * command and lands in GetGroupIdExcute, which resets to page 1 and posts a paged device request.
 * The reply comes back through the event manager to CallBackGetAIdeviceByPage, which rebuilds the
 * row list on the UI thread and copies the paging values from the server. The previous and next
 * commands request the adjacent page, but PageIndex only moves when that reply arrives.
 * LoadingVisiable is shown before each request and collapsed by the reply callbacks, and the
 * WindowCloing event removes every listener the constructor added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceAI.VM
{
    public class FaceSettingVM : ViewModelBase
    {
        /// <summary>
        /// Region id sent as "regionId" in every page request; it stays empty until
        /// GetGroupIdExcute stores a non-empty value and is cleared again by WindowCloing.
        /// </summary>
        private string m_GroupId = string.Empty;
        private List<FaceSettingModel> _faceSettingDataList = new List<FaceSettingModel>();
        private Visibility _loadingVisiable = Visibility.Collapsed;
        private int _totalPage;
        /// <summary>
        /// Paging state is overwritten from each successful page reply, so these initial values
        /// only matter before the first reply arrives.
        /// </summary>
        private int _pageIndex = 1;
        private int _totalCount = 1;
        private int _pageSize = 10;
        /// <summary>
        /// Display text for the page size; setting PageSize does not update it, and nothing in this
        /// class changes it.
        /// </summary>
        private string _pageSizeText = "每页10条";

        public List<FaceSettingModel> FaceSettingDataList
        {
            get => _faceSettingDataList; set
            {
                // The callback always assigns a new list rather than mutating this one, so the
                // change notification raised here is what makes the bound grid show the new rows.
                _faceSettingDataList = value;
                OnPropertyChanged(() => FaceSettingDataList);
            }
        }

        public Visibility LoadingVisiable
        {
            get => _loadingVisiable; set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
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
                // Setting the page index only notifies the view; it does not fetch data.
                // GetAIdeviceByPage reads it when building the request.
                _pageIndex = value;
                OnPropertyChanged(() => PageIndex);
            }
        }

        public int TotalPage
        {
            // NextPage reads this to decide whether a further page exists; it is 0 until the first
            // reply, so NextPage does nothing before then.
            get { return _totalPage; }
            set
            {
                _totalPage = value;
                OnPropertyChanged(() => TotalPage);
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged(() => TotalCount);
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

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
        /// 加载人脸布控设置信息示例页码
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        public CommandBase NextPageCmd { get; set; }

        public CommandBase SwitchCheckAllCmd { get; set; }

        public CommandBase SetMonitorCmd { get; set; }

        /// <summary>
        /// Runs the same handler as the NotifyFaceControlGroupIdMsg event, so a region id can come
        /// either from a bound command parameter or from the event.
        /// </summary>
        public CommandBase NotifyFaceControlGroupIdMsgCmd { get; set; }

        /// <summary>
        /// AI设备列表实例化
        /// </summary>
        public FaceSettingVM()
        {
            // Both setters raise change notifications so the view shows the initial paging values
            // before any data loads.
            PageIndex = 1;
            PageSize = 10;
            PreviousPageCmd = new CommandBase(PreviousPage, null);
            NextPageCmd = new CommandBase(NextPage, null);

            NotifyFaceControlGroupIdMsgCmd = new CommandBase(GetGroupIdExcute, null);

            //界面AI设备列表的回调
            EventMgr.AddListener(Event.EventId.NotifyAIdeviceByPageMsg, CallBackGetAIdeviceByPage);
            //界面事件相关的 设备行切换状态
            EventMgr.AddListener(Event.EventId.DeviceLineState, CallBackOnDeviceLineState);
            //界面事件相关的 获取人脸布控状态回调
            EventMgr.AddListener(Event.EventId.NotifyFaceControlGetFaceControlListMsg, CallBackGetFaceControlList);

            // Every AddListener in this constructor has a matching RemoveListener in WindowCloing;
            // a listener added here without one would keep this instance receiving events after
            // the window closes.
            EventMgr.AddListener(Event.EventId.WindowCloing, WindowCloing);

            EventMgr.AddListener(Event.EventId.NotifyFaceControlGroupIdMsg, GetGroupIdExcute);
        }

        /// <summary>
        /// Unsubscribes all five handlers, including itself, so this instance reacts to no later
        /// events; the cleared region id is the value any later page request would send.
        /// </summary>
        private void WindowCloing(object pArgs)
        {
            m_GroupId = string.Empty;

            EventMgr.RemoveListener(Event.EventId.NotifyAIdeviceByPageMsg, CallBackGetAIdeviceByPage);
            EventMgr.RemoveListener(Event.EventId.DeviceLineState, CallBackOnDeviceLineState);
            EventMgr.RemoveListener(Event.EventId.NotifyFaceControlGetFaceControlListMsg, CallBackGetFaceControlList);

            EventMgr.RemoveListener(Event.EventId.WindowCloing, WindowCloing);
            EventMgr.RemoveListener(Event.EventId.NotifyFaceControlGroupIdMsg, GetGroupIdExcute);
        }

        /// <summary>
        /// Expects the DataGrid as the command parameter and queries the selected row's online
        /// status. CallBackOnDeviceLineState acts only on an object[] whose second element matches
        /// a row's UID and whose third converts to 2, the same UID and "2" passed here. Nothing
        /// happens without a grid or a selected FaceSettingModel.
        /// </summary>
        public void ViewOnLineStatusExcute(object obj)
        {
            DataGrid dataGrid = obj as DataGrid;
            if (dataGrid != null)
            {
                FaceSettingModel model = dataGrid.SelectedItem as FaceSettingModel;
                if (model == null)
                    return;
                //获取设备在线状态
                Dictionary<string, string> paras = new Dictionary<string, string>();
                paras.Add("deviceCode", model.UID);
                paras.Add("type", "1");
                // The request id is S_GetDeviceStatus._ID with "FaceSettingVM" appended, so it
                // differs from the plain id.
                HttpMgr.SendPost(S_GetDeviceStatus._ID + "FaceSettingVM", S_GetDeviceStatus._URL, paras, model.UID, "2");
            }
        }

        /// <summary>
        /// Fetches the face-control settings of the selected device; CallBackGetFaceControlList
        /// later hides the loader and opens the configuration dialog with the reply payload.
        /// </summary>
        public void ViewFaceConfigExcute(object obj)
        {
            DataGrid dataGrid = obj as DataGrid;
            if (dataGrid != null)
            {
                FaceSettingModel model = dataGrid.SelectedItem as FaceSettingModel;
                if (model == null)
                    return;
                // Collapsed again only by CallBackGetFaceControlList, so the loader stays visible
                // until that event fires.
                LoadingVisiable = Visibility.Visible;
                //配置设置按钮 人脸布控设置配置数据
                Dictionary<string, string> paras = new Dictionary<string, string>
                {
                    { "deviceCode", model.UID },
                };
                TalleViaLogHelper.AddTalleViaLog(null, "155000", "", "pc_AIcenter_faceControl_controlSetting_configButton", "", null);
                HttpMgr.SendPost(S_GetFaceControlList._ID, S_GetFaceControlList._URL, paras, model.UID);
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="obj"></param>
        private void PreviousPage(object obj)
        {
            // Page 1 has no predecessor, so nothing is sent. Otherwise, for example, PageIndex 3
            // requests pageNo 2, and PageIndex becomes 2 only when CallBackGetAIdeviceByPage
            // copies pageNo from the reply.
            if (PageIndex == 1)
            {
                return;
            }
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("regionId", m_GroupId);
            paras.Add("pageNo", (PageIndex - 1).ToString());
            paras.Add("pageSize", PageSize.ToString());
            // The same deviceCapability value "2" is sent by all three paged requests, so every
            // page is drawn from the same device set.
            paras.Add("deviceCapability", "2");
            HttpMgr.SendPost(S_GetAIdeviceByPage._ID, S_GetAIdeviceByPage._URL, paras);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void NextPage(object obj)
        {
            // No request on the last page or when there are 0 or 1 pages. For example, with
            // TotalPage 5, PageIndex 5 returns here while PageIndex 4 requests pageNo 5.
            if (PageIndex == TotalPage || TotalPage == 0 || TotalPage == 1)
            {
                return;
            }
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("regionId", m_GroupId);
            paras.Add("pageNo", (PageIndex + 1).ToString());
            paras.Add("pageSize", PageSize.ToString());
            paras.Add("deviceCapability", "2");
            HttpMgr.SendPost(S_GetAIdeviceByPage._ID, S_GetAIdeviceByPage._URL, paras);
        }

        //刷新AI设备列表
        public void RefreshOpenNode(object obj)
        {
            //人脸布控点击刷新按钮就刷新列表即可
            if (FaceSettingDataList.Count <= 0)
                return;
            // Re-requests the page last reported by the server; the empty-list check above skips
            // this when no devices have been loaded yet or the region had none.
            RefreshPageSetting();
        }

        #region 网络请求回调函数

        /// <summary>
        /// Handles replies to every paged device request. The loader is hidden first so that error
        /// and empty replies also stop it; a null or wrong-typed payload is ignored, a non-zero
        /// code shows the server message and keeps the current rows, and null data is only logged.
        /// </summary>
        private void CallBackGetAIdeviceByPage(object obj)
        {
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
            if (obj == null)
            {
                return;
            }

            S_GetAIdeviceByPage dataModel = obj as S_GetAIdeviceByPage;
            if (dataModel == null)
            {
                return;
            }
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(obj);
                return;
            }
            if (dataModel.data == null)
            {
                LogHelper.WriteLog("获取AI智能监控摄像头列表回调数据为空");
                return;
            }

            // All bound properties are set inside this UI-thread invoke because the reply can
            // arrive on another thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸布控数据回调", () =>
            {
                PageIndex = dataModel.data.pageNo;
                PageSize = dataModel.data.pageSize;
                TotalPage = dataModel.data.totalPage;
                TotalCount = dataModel.data.totalCount;
                List<FaceSettingModel> list = new List<FaceSettingModel>();
                if (dataModel.data.devices != null && dataModel.data.devices.Count > 0)
                {
                    foreach (var item in dataModel.data.devices)
                    {
                        FaceSettingModel model = new FaceSettingModel
                        {
                            DeviceName = item.deviceName,
                            UID = item.deviceCode,
                            OnLineStatusText = "查看",
                            FaceConfigBtnText = item.status == 0 ? "人脸未配置" : "人脸已配置",
                        };
                        list.Add(model);
                    }
                }
                // A reply with null or empty devices still replaces the list, so the grid is
                // cleared rather than left showing the previous page.
                FaceSettingDataList = list;
                OnPropertyChanged(() => FaceSettingDataList);
            });
        }

        /// <summary>
        /// 设备行事件状态
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackOnDeviceLineState(object pArg)
        {
            // DeviceLineState carries different payloads: a DeviceItem is ignored, and only an
            // object[] of at least three elements holding an S_GetDeviceStatus, a device code and
            // the marker 2 is handled.
            if (pArg == null)
            {
                return;
            }
            if (pArg is DeviceItem)
            {
                return;
            }
            var pArgs = pArg as object[];
            if (pArgs != null && pArgs.Length > 2)
            {
                S_GetDeviceStatus dataModel = pArgs[0] as S_GetDeviceStatus;
                string deviceCode = pArgs[1] as string;
                // The marker passed by ViewOnLineStatusExcute is the string "2", which converts to
                // 2; a non-numeric value would make Convert.ToInt32 throw a FormatException.
                int pros = System.Convert.ToInt32(pArgs[2]);
                if (dataModel != null && pros == 2)
                {
                    // Only the first row with a matching UID is updated; a device that is no
                    // longer on the current page is ignored.
                    var model = FaceSettingDataList.Where(t => t.UID == deviceCode).FirstOrDefault();
                    if (model == null)
                    {
                        return;
                    }
                    // The text is written before the response code is checked, so it comes from
                    // onlineStatus whatever the code is; a non-zero code then also shows the
                    // message and logs the serialized reply.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置人脸设备状态", () =>
                    {
                        model.OnLineStatusText = dataModel.onlineStatus ? "在线" : "离线";
                    });
                    if (dataModel.code != 0)
                    {
                        NetDataCommon.ShowNetMsg(dataModel);
                        LogHelper.WriteLog("S_GetDeviceStatus接口请求异常！" + JsonHelper.JsonSerializerByObj(dataModel, false), LogType.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 获取人脸布控信息回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetFaceControlList(object pArg)
        {
            // Hides the loader shown by ViewFaceConfigExcute, then opens the configuration window
            // on the UI thread with the raw payload. ShowDialog is modal, so the invoked action
            // does not finish until that window closes.
            if (LoadingVisiable != Visibility.Collapsed)
            {
                LoadingVisiable = Visibility.Collapsed;
            }
            if (pArg == null)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸布控设置弹窗", () =>
            {
                fmFaceConfig fm = new fmFaceConfig(pArg);
                fm.ShowDialog();
            });
        }

        /// <summary>
        /// 获取群id
        /// </summary>
        /// <param name="pArg"></param>
        private void GetGroupIdExcute(object pArg)
        {
            // Ignores null and empty ids, so an empty id does not clear the current list. A new id
            // always restarts at page 1 before fetching.
            if (pArg == null)
            {
                return;
            }
            m_GroupId = pArg.ToString();
            if (string.IsNullOrEmpty(m_GroupId))
            {
                return;
            }
            PageIndex = 1;
            GetAIdeviceByPage();
        }

        //获取AI设备列表
        private void GetAIdeviceByPage()
        {
            // Requests the page held in PageIndex; because only GetGroupIdExcute resets it, a
            // refresh fetches the page the server last reported.
            if (LoadingVisiable != Visibility.Visible)
            {
                LoadingVisiable = Visibility.Visible;
            }
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("regionId", m_GroupId);
            paras.Add("pageNo", PageIndex.ToString());
            paras.Add("pageSize", PageSize.ToString());
            paras.Add("deviceCapability", "2");
            HttpMgr.SendPost(S_GetAIdeviceByPage._ID, S_GetAIdeviceByPage._URL, paras);
        }
        #endregion 
        //刷新当前页面
        private void RefreshPageSetting()
        {
            // Refresh is a plain re-request of the current page; the reply replaces all rows.
            GetAIdeviceByPage();
        }
    }
}
