/*
 * Backs a window for a device message that has no captured picture and shows a fixed background
 * image chosen by message type instead. The constructor copies the message's fields, seeds a
 * CameraItemVM with the device code and name, and picks the image. On load it subscribes to two
 * response events and posts a device-info request. That request's callback fills the camera item
 * and sends a GET for the device's folder path, whose callback sets the DevicePath breadcrumb. The
 * commands open playback, preview or a report dialog; closing removes the subscriptions and, for
 * IsMsgBar messages, raises NotifyMsgDeleteChange.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Models.DataModel.Patrol;
using CyveNo.Models.DataModel.PassengerStatistics;
using CyveNo.ViewModels;
using CyveNo.Views.Patrol;
using CyveNo.Views.PassengerStatistics;

namespace CyveNo.Views.MoreAppPage.Vm
{
    public class NoPictureMsgVM : ViewModelBase
    {
        private NoPictureMsgWindow win;
        /// <summary>
        /// Playback and Preview hand this camera descriptor to AlarmMessageMgr; CallBackDeviceInfo
        /// fills in its status and tree fields.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();
        public ImageSource VideoImage
        {
            get
            {
                return _videoImage;
            }
            set
            {
                _videoImage = value;
                OnPropertyChanged(() => VideoImage);
            }
        }
        private ImageSource _videoImage;
        public string CreateDateTime
        {
            get
            {
                return _createDateTime;
            }
            set
            {
                _createDateTime = value;
                OnPropertyChanged(() => CreateDateTime);
            }
        }
        private string _createDateTime = "";
        /// <summary>
        /// Folder breadcrumb built by OnDeviceFullPath, or null when none is returned.
        /// </summary>
        public string DevicePath
        {
            get
            {
                return _devicePath;
            }
            set
            {
                _devicePath = value;
                OnPropertyChanged(() => DevicePath);
            }
        }
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        public string DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }
        private string _devicePath = "";
        private string _deviceName = "";
        private string _deviceCode = "";
        public string MsgTypeName
        {
            get
            {
                return _MsgTypeName;
            }
            set
            {
                _MsgTypeName = value;
                OnPropertyChanged(() => MsgTypeName);
            }
        }
        private string _MsgTypeName = "";
        /// <summary>
        /// 是否是设备列表双击打开
        /// </summary>
        public bool IsMsgBar
        {
            get
            {
                return _IsMsgBar;
            }
            set
            {
                _IsMsgBar = value;
                OnPropertyChanged(() => IsMsgBar);
            }
        }
        // 是否是设备列表双击打开
        private bool _IsMsgBar = false;
        /// <summary>
        /// Message this window shows: Report sets its IsDetailEnable, and Window_Closing passes it
        /// in NotifyMsgDeleteChange.
        /// </summary>
        MsgMoveModel detailModel = new MsgMoveModel();

        public NoPictureMsgVM(NoPictureMsgWindow window, MsgMoveModel m_detailModel)
        {
            CreateDateTime = m_detailModel.createTime;
            MsgTypeName = m_detailModel.MsgTypeName;
            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;
            win = window;
            IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            // Until the device-info response arrives, id, DisplayName and TreeNodeType 3 are the
            // only fields set on the camera item.
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PlaybackCommand = new CommandBase(Playback);
            ReportCommand = new CommandBase(Report);
            PreviewCommand = new CommandBase(Preview);

            // Offline, online, passenger-call and duty-abnormal messages get a background from
            // application resources. Any other type leaves VideoImage null, and so does a resource
            // that is not an ImageSource.
            switch (detailModel.msgType)
            {
                case MsgCenterEnum.MessageType.DeviceOffline:
                    VideoImage = System.Windows.Application.Current.Resources["OfflineSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.DeviceOnline:
                    VideoImage = System.Windows.Application.Current.Resources["OnlineSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.PassengerCall:
                    VideoImage = System.Windows.Application.Current.Resources["PassengerSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.DutyAbnormal:
                    VideoImage = System.Windows.Application.Current.Resources["PictureAbnormalSmallBackground"] as ImageSource;
                    break;
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase ReportCommand { get; set; }

        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }

        /// <summary>
        /// Only two listeners are needed here, for device info and folder path; they are added
        /// before the request is posted.
        /// </summary>
        private void Window_Load(object obj)
        {
            //请求设备信息
            EventMgr.AddListener(S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);

            Dictionary<string, string> nParam = new Dictionary<string, string>();
            nParam.Add("deviceCode", DeviceCode);
            HttpMgr.SendPost(S_GetDeviceInfoInMessage._ID, S_GetDeviceInfoInMessage._URL, nParam);
        }

        /// <summary>
        /// Removes the two callbacks added in Window_Load. The delete notification fires only when
        /// IsMsgBar is set.
        /// </summary>
        private void Window_Closing(object obj)
        {
            //关闭
            if (IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
            }
            EventMgr.RemoveListener(S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }

        private void Playback(object obj)
        {
            //启动回放
            AlarmMessageMgr.GotoPlayBack(cameraItem);
            win.Close();
        }

        /// <summary>
        /// Closes this window before any dialog opens. Duty-abnormal messages open DailyCtrl with
        /// the device name and the device code as UID. Passenger-call messages open ChartCtrl with
        /// the same pair plus the message DateTime as the search date. Both dialogs are modal, so
        /// IsDetailEnable is set on the shared message only after the dialog returns; other types
        /// just close.
        /// </summary>
        private void Report(object obj)
        {
            win.Close();
            switch (detailModel.msgType)
            {
                case MsgCenterEnum.MessageType.DutyAbnormal:
                    PatrolDBManagementModel m_detailInfo = new PatrolDBManagementModel();
                    m_detailInfo.DeviceName = detailModel.DeviceName;
                    m_detailInfo.UID = detailModel.DeviceCode;
                    // This local win shadows the field for the rest of the case; the field's
                    // window was already closed above.
                    DailyCtrl win = new DailyCtrl(m_detailInfo);
                    win.ShowDialog();
                    detailModel.IsDetailEnable = true;
                    break;
                case MsgCenterEnum.MessageType.PassengerCall:
                    PassengerStatisticsSearchModel statisticsSearchModel = new PassengerStatisticsSearchModel();
                    statisticsSearchModel.DeviceName = detailModel.DeviceName;
                    statisticsSearchModel.UID = detailModel.DeviceCode;
                    statisticsSearchModel.SearchDate = detailModel.DateTime;
                    ChartCtrl report = new ChartCtrl(statisticsSearchModel);
                    report.ShowDialog();
                    detailModel.IsDetailEnable = true;
                    break;
            }
        }
        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            win.Close();
        }
        //反馈文件目录回调路由地址
        private void OnDeviceFullPath(object pArg)
        {
            // Handles the folder-path response. Non-success codes are shown via ShowNetMsg and
            // DevicePath is left unchanged.
            if (pArg == null)
            {
                return;
            }
            S_GetDeviceFullPath dataModel = pArg as S_GetDeviceFullPath;
            if (dataModel == null)
            {
                return;
            }

            if (dataModel.code != (int)ResponseCodeType.Success)
            {
                NetDataCommon.ShowNetMsg(pArg);
                return;
            }

            if (dataModel.data?.Count > 0)
            {
                List<NetDataGroupInfo> netData = new List<NetDataGroupInfo>();
                string previousParentId = "";
                int num = dataModel.data.Count;
                // The top folder is one whose pid is not any item's id, and its pid seeds the
                // walk. When several items qualify, the last one is used.
                foreach (var item in dataModel.data)
                {
                    NetDataGroupInfo pt = dataModel.data.Find(t => t.id == item.pid);
                    if (pt == null)
                    {
                        previousParentId = item.pid;
                    }
                }
                // Each pass picks the first item whose pid equals the current id, appends it and
                // steps to its id, for at most Count passes. Example: X(id 5, pid 9) and Y(id 6,
                // pid 5) start at pid 9, collect X then Y, and give "X > Y". A pass with no match
                // adds nothing.
                do
                {
                    NetDataGroupInfo parentItem = dataModel.data.Find(t => t.pid == previousParentId);
                    if (parentItem != null)
                    {
                        previousParentId = parentItem.id;
                        netData.Add(parentItem);
                    }
                    num--;
                } while (num > 0);
                string directory = string.Join(" > ", netData.Select(t => t.name));
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                {
                    if (directory != null && directory != "")
                    {
                        DevicePath = directory;
                    }
                    else
                    {
                        DevicePath = null;
                    }

                    return;
                }
                );

            }
            else
            {
                // An empty or missing folder list hides the path.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    DevicePath = null;
                    return;
                }
                );
            }
        }

        //接收deviceinfo 事件回调
        void CallBackDeviceInfo(object pArg)
        {
            // Handles the device-info response. On a failure code nothing is copied and the
            // folder-path request is not sent.
            if (pArg == null)
            {
                return;
            }

            S_GetDeviceInfoInMessage dataModel = pArg as S_GetDeviceInfoInMessage;
            if (dataModel == null)
            {
                return;
            }

            if (dataModel.code != (int)ResponseCodeType.Success)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            //根据消息体中的设备提供设备相关信息
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("根据消息体中的设备提供设备相关信息", async () =>
            {
                // Fills the camera item that Playback and Preview pass on.
                cameraItem.fwVersion = dataModel.data.fwVersion;
                cameraItem.cloudStatus = dataModel.data.cloudStatus;
                cameraItem.deviceSource = dataModel.data.deviceSource;
                cameraItem.onlineStatus = dataModel.data.onlineStatus;
                cameraItem.SourceTypeFlag = dataModel.data.sourceTypeFlag;
                cameraItem.treeType = dataModel.data.treeType.ToString();
            }
            );

            // The folder-path GET sends the device code and cameraItem.treeType, the tree type
            // assigned in the block above.
            Dictionary<string, string> nParam = new Dictionary<string, string>();
            nParam.Add("deviceCode", DeviceCode);
            nParam.Add("type", cameraItem.treeType);
            HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, nParam);
        }
    }
}
