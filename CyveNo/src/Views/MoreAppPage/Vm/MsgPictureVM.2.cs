/*
 * Backs a window that shows a message's picture for one device and lets the user zoom, save the
 * image, or jump to playback or live preview. The constructor copies display fields from the
 * message model and seeds a CameraItemVM with the device code and name. On load it subscribes to
 * three response events and posts device-info and device-ability requests. The device-info
 * callback fills the camera item and then sends a GET for the device's folder path, whose callback
 * builds the breadcrumb shown in DevicePath. Closing removes those subscriptions and, for messages
 * flagged IsMsgBar, raises NotifyMsgDeleteChange with the message model.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;

namespace CyveNo.Views.MoreAppPage.Vm
{
    public class MsgPictureVM : ViewModelBase
    {

        /// <summary>
        /// Message this window was opened for; the constructor replaces it with its argument, and
        /// Window_Closing passes it unchanged in NotifyMsgDeleteChange.
        /// </summary>
        MsgMoveModel detailModel = new MsgMoveModel();
        /// <summary>
        /// Net number of zoom-in steps taken. ZoomOut returns without touching the scale when this
        /// is 0, so zooming out can only undo earlier ZoomIn calls.
        /// </summary>
        int zoomfactor = 0;
        /// <summary>
        /// Owning window: the zoom commands change its grdMap transforms, OnDeviceAbility changes
        /// its Width, and Playback and Preview close it.
        /// </summary>
        private MsgPictureWindow win;

        public MsgPictureVM(MsgPictureWindow window, System.Windows.Media.ImageSource img, MsgMoveModel m_detailModel)
        {
            win = window;
            VideoImage = img;
            detailModel = m_detailModel;

            DeviceName = m_detailModel.DeviceName;
            DeviceCode = m_detailModel.DeviceCode;
            MsgTypeName = m_detailModel.MsgTypeName;
            IsMsgBar = m_detailModel.IsMsgBar;

            CreateDateTime = m_detailModel.createTime;
            // Playback and Preview hand this camera item to AlarmMessageMgr, so it carries the
            // device code as its id; CallBackDeviceInfo later adds status and tree fields to it.
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;

            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PlaybackCommand = new CommandBase(Playback);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom);
            PreviewCommand = new CommandBase(Preview);
            ZoomInCommand = new CommandBase(ZoomIn);
            ZoomOutCommand = new CommandBase(ZoomOut);
            DownloadCommand = new CommandBase(Download);

            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated);
        }
        #region 属性命令绑定
        /// <summary>
        /// One camera descriptor lives for the whole view model and is shared by the navigation
        /// commands and the device-info callback.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();
        /// <summary>
        /// Breadcrumb of the device's folder chain, built in OnDeviceFullPath; set to null when the
        /// server returns no folders or the joined text is empty.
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
        /// 视频图
        /// </summary>
        public ImageSource VideoImage
        {
            get
            {
                return _VideoImagee;
            }
            set
            {
                _VideoImagee = value;
                OnPropertyChanged(() => VideoImage);
            }
        }
        private ImageSource _VideoImagee;



        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 视频加载视图
        /// </summary>
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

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
        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase Window_DeactivatedCmd { get; set; }

        public CommandBase PreviewCommand { get; set; }

        public CommandBase VoiceIntercomCommand { get; set; }

        public CommandBase PlaybackCommand { get; set; }

        public CommandBase ZoomInCommand { get; set; }

        public CommandBase ZoomOutCommand { get; set; }

        public CommandBase DownloadCommand { get; set; }

        #endregion
        #region 方法


        /// <summary>
        /// Listeners are registered before the requests go out, so a response raised under these
        /// ids reaches this view model. Both requests carry only the device code.
        /// </summary>
        private void Window_Load(object obj)
        {
            EventMgr.AddListener(S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);

            Dictionary<string, string> nParam = new Dictionary<string, string>();
            nParam.Add("deviceCode", DeviceCode);
            HttpMgr.SendPost(S_GetDeviceInfoInMessage._ID, S_GetDeviceInfoInMessage._URL, nParam);
            HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, nParam);
        }

        /// <summary>
        /// Detaches the three callbacks added in Window_Load, using the same handler methods. The
        /// delete notification is raised only for messages opened with IsMsgBar set.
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
            EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        /// <summary>
        /// Clearing Topmost lets other windows cover this one once it loses activation.
        /// </summary>
        void RalleRel_Deactivated(object sender)
        {
            win.Topmost = false;
        }

        /// <summary>
        /// Passes the camera item, with whatever device info has been filled in so far, to playback
        /// and then closes this window.
        /// </summary>
        private void Playback(object obj)
        {
            //启动回放
            AlarmMessageMgr.GotoPlayBack(cameraItem);
            win.Close();
        }



        private void VoiceIntercom(object obj)
        {

        }

        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            win.Close();
        }

        /// <summary>
        /// Each step adds 0.125 to both ScaleX and ScaleY, so from a scale of 1.0 two ZoomIn calls
        /// give 1.25. grdMap's RenderTransform must be a TransformGroup holding a ScaleTransform at
        /// index 0 and a TranslateTransform at index 1, or the casts return null. The step counter
        /// is raised before the minimum-scale check.
        /// </summary>
        private void ZoomIn(object obj)
        {
            zoomfactor++;
            double X = 0.125;

            TransformGroup transformGroup = win.grdMap.RenderTransform as TransformGroup;
            ScaleTransform scaleTransform = transformGroup.Children[0] as ScaleTransform;
            if (scaleTransform.ScaleX + X < 0.1)
            {
                return;
            }
            scaleTransform.ScaleX = scaleTransform.ScaleX + X;
            scaleTransform.ScaleY = scaleTransform.ScaleY + X;

            // Any pan offset is reset to zero after each scale change.
            TranslateTransform translateTransform = transformGroup.Children[1] as TranslateTransform;
            translateTransform.Y = 0;
            translateTransform.X = 0;
        }

        /// <summary>
        /// Mirrors ZoomIn with a step of -0.125: from 1.25, one call gives 1.125. The counter is
        /// lowered before the 0.1 lower bound is checked, so a call refused by that bound still
        /// uses up one counted step.
        /// </summary>
        private void ZoomOut(object obj)
        {
            if (zoomfactor == 0)
            {
                return;
            }
            zoomfactor--;
            double X = -0.125;

            TransformGroup transformGroup = win.grdMap.RenderTransform as TransformGroup;
            ScaleTransform scaleTransform = transformGroup.Children[0] as ScaleTransform;
            if (scaleTransform.ScaleX + X < 0.1)
            {
                return;
            }
            scaleTransform.ScaleX = scaleTransform.ScaleX + X;
            scaleTransform.ScaleY = scaleTransform.ScaleY + X;

            TranslateTransform translateTransform = transformGroup.Children[1] as TranslateTransform;
            translateTransform.Y = 0;
            translateTransform.X = 0;
        }

        /// <summary>
        /// Does nothing when there is no image or the dialog is cancelled.
        /// </summary>
        private void Download(object obj)
        {
            if (VideoImage == null) return;
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "（*.jpg）|*.jpg";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.Imaging.PngBitmapEncoder bitmapEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                // The explicit cast needs VideoImage to be a BitmapSource; any other ImageSource
                // throws InvalidCastException here. The frame is written with a PNG encoder,
                // whatever extension the chosen file name has.
                bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create((System.Windows.Media.Imaging.BitmapSource)VideoImage));
                // FileMode.Create overwrites an existing file of that name.
                using (System.IO.FileStream stream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create))
                {
                    bitmapEncoder.Save(stream);
                }
            }
        }

        //反馈文件目录回调路由地址
        private void OnDeviceFullPath(object pArg)
        {
            // Handles the folder-path response requested from CallBackDeviceInfo. Non-success
            // codes go to ShowNetMsg and leave DevicePath as it was.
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

            // The data is a flat list of folders linked by id and pid; the code below rebuilds the
            // chain from the top folder down.
            if (dataModel.data?.Count > 0)
            {
                List<NetDataGroupInfo> netData = new List<NetDataGroupInfo>();
                string previousParentId = "";
                int num = dataModel.data.Count;
                // Finds the top folder, which is an item whose pid matches no id in the list. If
                // several items qualify, the last one's pid wins.
                foreach (var item in dataModel.data)
                {
                    var pt = dataModel.data.Find(t => t.id == item.pid);
                    if(pt==null)
                    {
                        previousParentId = item.pid;
                    }
                }
                // Walks down the chain: each pass takes the first item whose pid is the current id
                // and moves on to that item's id. The loop ends after Count passes even if the ids
                // form a cycle. Example: A(id 1, pid 0), B(id 2, pid 1) and C(id 3, pid 2) start
                // at pid 0, collect A, B, C, and give "A > B > C".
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
                // With no folders, the path is hidden by setting it to null.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    DevicePath = null;
                    return;
                }
                );
            }


        }

        /// <summary>
        /// Handles the ability response. Any device entry with channelAbility 1 widens the window
        /// to 1240, and one log entry is written per device entry. The device list is read before
        /// the response code is checked; only an Exception code leads to the error message and log
        /// write.
        /// </summary>
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetDeviceAbility dataModel = pArg as S_GetDeviceAbility;
            if (dataModel == null)
            {
                return;
            }
            if (dataModel.deviceList != null && dataModel.deviceList.Count > 0)
            {
                foreach (var pt in dataModel.deviceList)
                {
                    if (pt.channelAbility == 1)
                    {
                        win.Width = 1240;
                    }

                    TalleViaLogHelper.AddTalleViaLog(dataModel, "30001", S_GetDeviceAbility._URL, "", DeviceCode, null);
                }
            }
            if (dataModel.code == (int)ResponseCodeType.Exception)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(dataModel, false),
                    LogType.CHECK, "", "");
                return;
            }

        }



        //接收deviceinfo 事件回调
        private void CallBackDeviceInfo(object pArg)
        {
            // Handles the device-info response. On a failure code ShowNetMsg shows it, nothing is
            // copied, and no folder-path request is sent.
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
                // Copies status and tree fields from the response onto the shared camera item used
                // by Playback and Preview.
                cameraItem.fwVersion = dataModel.data.fwVersion;
                cameraItem.cloudStatus = dataModel.data.cloudStatus;
                cameraItem.deviceSource = dataModel.data.deviceSource;
                cameraItem.onlineStatus = dataModel.data.onlineStatus;
                cameraItem.SourceTypeFlag = dataModel.data.sourceTypeFlag;
                cameraItem.treeType = dataModel.data.treeType.ToString();
            }
            );

            // Chains the next request: the folder-path GET needs the device code and
            // cameraItem.treeType, the field the block above assigns.
            Dictionary<string, string> nParam = new Dictionary<string, string>();
            nParam.Add("deviceCode", DeviceCode);
            nParam.Add("type", cameraItem.treeType);
            HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, nParam);
        }

        #endregion
    }
}
