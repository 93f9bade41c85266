/*
 * View model for the snapshot detail window. Construction starts a background download of the
 * snapshot image and copies the message's time, type and device fields for binding. Loading the
 * window registers three response listeners and requests device info and device abilities. The
 * device-info response fills cameraItem and then sends the device-path request, whose reply
 * becomes an "A > B > C" path, while the ability reply may widen the window. Commands jump to
 * playback or live preview, open the recorded video according to the stored result code, zoom the
 * image through the window's transforms, and save it to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

using CALVOTEC.Views.Controls;

using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;

using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;

using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using System.Windows.Media.Effects;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle;
using IModelDataHandle.ResponseModel;

namespace CyveNo.Views.MoreAppPage.RegionalInvasion.Vm
{
    public class VideoCapturePictureVM : ViewModelBase
    {
        /// <summary>
        /// Counts ZoomIn steps not yet undone. ZoomOut stops at zero, so the commands never shrink
        /// the image below the scale it started at.
        /// </summary>
        private int zoomfactor = 0;
        /// <summary>
        /// Pixel size of the decoded snapshot, set on the UI thread once the download finishes.
        /// Both stay 0 if the image never loads.
        /// </summary>
        public double width = 0;
        public double height = 0;
        private ImageSource _videoImage;
        public ImageSource VideoImage
        {
            get { return this._videoImage; }
            set
            {
                _videoImage = value;
                OnPropertyChanged(() => this.VideoImage);
            }
        }

        private string _createDateTime = "";
        public string CreateDateTime
        {
            get { return this._createDateTime; }
            set
            {
                _createDateTime = value;
                OnPropertyChanged(() => this.CreateDateTime);

            }
        }




        private string _devicePath = "";
        public string DevicePath
        {
            get { return this._devicePath; }
            set
            {
                _devicePath = value;
                OnPropertyChanged(() => this.DevicePath);

            }
        }



        private string _deviceName = "";
        public string DeviceName
        {
            get { return this._deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => this.DeviceName);

            }
        }

        private string _deviceCode = "";
        public string DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => this.DeviceCode);
            }
        }

        private string _MsgTypeName = "";
        public string MsgTypeName
        {
            get { return this._MsgTypeName; }
            set
            {
                _MsgTypeName = value;
                OnPropertyChanged(() => this.MsgTypeName);

            }
        }

        private bool _IsMsgBar;
        public bool IsMsgBar
        {
            get { return this._IsMsgBar; }
            set
            {
                this._IsMsgBar = value;
                OnPropertyChanged(() => this.IsMsgBar);
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }
        public CommandBase VoiceIntercomCommand { get; set; }
        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }
        public CommandBase LookCommand { get; set; }
        public CommandBase ZoomInCommand { get; set; }
        public CommandBase ZoomOutCommand { get; set; }
        public CommandBase DownloadCommand { get; set; }

        private VideoCapturePictureWindow win;

        /// <summary>
        /// Camera description handed to the playback and preview jumps. Its id, name and node type
        /// come from the message, and the remaining fields come from the device-info response.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();
        /// <summary>
        /// Result code supplied by the caller for the snapshot request. Look branches on it to
        /// decide whether the video can be opened.
        /// </summary>
        private int code = -1;
        private MsgMoveModel detailModel = new MsgMoveModel();
        private string sortArrStr = "";
        private S_GetSnapImgV3 dataModel = new S_GetSnapImgV3();
        public VideoCapturePictureVM(VideoCapturePictureWindow window, MsgMoveModel m_detailModel, string m_sortArrStr, int m_code, S_GetSnapImgV3 m_dataModel)
        {
            // Starts the image download before anything else. It completes asynchronously, so
            // VideoImage is still null when the constructor returns.
            getPicture(m_dataModel.data);
            CreateDateTime = m_detailModel.createTime;
            MsgTypeName = m_detailModel.MsgTypeName;
            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;

            win = window;
            sortArrStr = m_sortArrStr;
            code = m_code;
            dataModel = m_dataModel;
            detailModel = m_detailModel;

            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = (int)TreeNodeType.camera;

            IsMsgBar = m_detailModel.IsMsgBar;
            Window_LoadedCommand = new CommandBase(Window_Load, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);
            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            LookCommand = new CommandBase(Look, null);
            ZoomInCommand = new CommandBase(ZoomIn, null);
            ZoomOutCommand = new CommandBase(ZoomOut, null);
            DownloadCommand = new CommandBase(Download, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
        }

        #region 窗口加载关闭
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Load(object obj)
        {
            // Listeners are added before the requests go out so the responses reach these
            // handlers. Window_Closing removes the same three.
            EventMgr.AddListener(S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", this.DeviceCode);

            HttpMgr.SendPost(S_GetDeviceInfoInMessage._ID, S_GetDeviceInfoInMessage._URL, param);
            // The full-path request is not sent here because it carries the tree type that only
            // the device-info response supplies.
            HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, param);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            // When the window was opened from the message bar, closing it raises a delete-change
            // event carrying this message.
            if (IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
            }
            EventMgr.RemoveListener(S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
        }




        #endregion

        #region 功能函数

        private void RalleRel_Deactivated(object sender)
        {
            // Drops the always-on-top flag once the window loses activation, so other windows can
            // cover it.
            win.Topmost = false;
        }
        /// <summary>
        /// 跳转播放回放
        /// </summary>
        /// <param name="obj"></param>
        private void Playback(object obj)
        {
            // cameraItem carries the device id and name plus whatever the device-info response
            // filled in.
            AlarmMessageMgr.GotoPlayBack(cameraItem);
            win.Close();
        }

        /// <summary>
        /// 语音对讲
        /// </summary>
        /// <param name="obj"></param>
        private void VoiceIntercom(object obj)
        {
        }

        /// <summary>
        /// 跳转播放实预览
        /// </summary>
        /// <param name="obj"></param>
        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            win.Close();
        }

        /// <summary>
        /// 查看视频
        /// </summary>
        /// <param name="obj"></param>
        private void Look(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区域入侵获取视频", () =>
            {

                // 10163 and 20001 show the same notice with a guide button and leave this window
                // open. 0, 10161 and 10162 close this window and open RegionVideoWindow modally,
                // titled with the message type name or a fixed default when that is blank. Any
                // other code shows the network message from the snapshot response.
                switch (code)
                {
                    case 10163:
                        MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
                        break;
                    case 20001:
                        MessageBox_Ext.Show("设备尚未开通绑定云存套餐，无法查看对应时间点的视频", "无法查看回放视频", MessageBox_ExtButton.JmmpToGuide);
                        break;
                    case 0:
                    case 10161:
                    case 10162:
                        win.DialogResult = false;
                        win.Close();
                        RegionVideoWindow regionVideoWindow = new RegionVideoWindow(detailModel, sortArrStr, string.IsNullOrWhiteSpace(detailModel.MsgTypeName) ? "区域入侵" : detailModel.MsgTypeName);
                        regionVideoWindow.ShowDialog();
                        break;
                    default:
                        NetDataCommon.ShowNetMsg(dataModel);
                        break;
                }
            });
        }

        /// <summary>
        /// 图片放大
        /// </summary>
        /// <param name="obj"></param>
        private void ZoomIn(object obj)
        {
            // Each step adds 0.125 to both scale axes, so three presses from scale 1 give 1.375.
            // The counter goes up first so ZoomOut can undo exactly as many steps.
            zoomfactor++;
            double step = 0.125;
            TransformGroup transGroup = win.grdMap.RenderTransform as TransformGroup;
            ScaleTransform st = transGroup.Children[0] as ScaleTransform;
            if ((st.ScaleX + step) < 0.1) return;
            st.ScaleX += step;
            st.ScaleY += step;

            TranslateTransform translateTransform = transGroup.Children[1] as TranslateTransform;

            // The pan offset is reset so the rescaled image starts from its untranslated position.
            // The window's drag limits then apply to the new size.
            translateTransform.Y = 0;
            translateTransform.X = 0;
        }

        /// <summary>
        /// 图片缩小
        /// </summary>
        /// <param name="obj"></param>
        private void ZoomOut(object obj)
        {
            // Undoes at most as many steps as ZoomIn applied. After two ZoomIn calls, the third
            // ZoomOut returns here with no change.
            if (zoomfactor == 0) return;
            zoomfactor--;
            double step = -0.125;

            TransformGroup transGroup = win.grdMap.RenderTransform as TransformGroup;
            ScaleTransform st = transGroup.Children[0] as ScaleTransform;

            // A step that would take the scale under 0.1 is skipped.
            if ((st.ScaleX + step) < 0.1) return;

            st.ScaleX += step;
            st.ScaleY += step;

            TranslateTransform translateTransform = transGroup.Children[1] as TranslateTransform;

            translateTransform.Y = 0;
            translateTransform.X = 0;
        }

        private void Download(object obj)
        {
            // There is nothing to save until the background download has produced an image.
            if (VideoImage == null) return;
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "（*.jpg）|*.jpg";//设置格式
            save.FilterIndex = 1;
            save.RestoreDirectory = true;
            DialogResult result = save.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The bitmap is written with a PNG encoder into the file the user picked, and
                // FileMode.Create overwrites any existing file.
                PngBitmapEncoder pngbitmapencoder = new PngBitmapEncoder();
                pngbitmapencoder.Frames.Add(BitmapFrame.Create((BitmapSource)VideoImage));
                using (var fileStream = new FileStream(save.FileName, FileMode.Create))
                {
                    pngbitmapencoder.Save(fileStream);
                }
            }
        }
        #endregion


        #region 获取消息推荐来的url地址
        /// <summary>
        /// Downloads the snapshot on a thread-pool task, turning any download exception into null.
        /// A continuation then decodes the bytes on the UI thread into VideoImage and records its
        /// size. A null url or a null result leaves VideoImage unset. Unsupported image data is
        /// logged instead of thrown.
        /// </summary>
        private void getPicture(string url)
        {

            try
            {
                if (url != null)
                {
                    var taskbgImageUrl = Task.Run<byte[]>(() =>
                    {
                        try
                        {
                            return HttpMgr.GetImageFromResponse(url);
                        }
                        catch
                        {
                            return null;
                        }
                    });

                    // Result does not block here because the task has finished. It cannot throw,
                    // since the task's lambda catches its own exceptions.
                    taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                    {
                        if (taskbgImageUrl.Result != null)
                        {
                            MemoryStream ms = new MemoryStream(taskbgImageUrl.Result);
                            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置区域入侵详情的背景图片", () =>
                            {
                                try
                                {
                                    // The MemoryStream is not disposed, and with the default cache
                                    // option the decoder may keep reading from it after creation.
                                    VideoImage = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                                    width = VideoImage.Width;
                                    height = VideoImage.Height;
                                }
                                catch (NotSupportedException ex)
                                {
                                    LogHelper.WriteLog("设置区域入侵详情的背景图片失败：" + ex.Message, LogType.Info, "", "");
                                }
                            });
                        }
                    });
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 根据消息体中的设备获取设备路径
        /// <summary>
        /// 根据消息体中的设备获取设备路径
        /// </summary>
        /// <param name="pArg"></param>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetDeviceFullPath dataModel = pArg as S_GetDeviceFullPath;

            if (dataModel == null)
            {
                return;
            }

            if (dataModel.code != 0)
            {

                NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            // A null or empty list hides the path instead of building one.
            if (dataModel.data?.Count > 0)
            {
                List<NetDataGroupInfo> sortArr = new List<NetDataGroupInfo>();
                var tempId = "";
                var tempCount = dataModel.data.Count;
                // Finds the root, meaning an item whose pid matches no id in the list. If several
                // items qualify, the last one in list order wins.
                foreach (var item in dataModel.data)
                {
                    if (dataModel.data.Find(t => t.id == item.pid) == null)
                    {
                        tempId = item.pid;
                    }
                }
                // Walks down from the root, each pass taking the item whose pid equals the
                // previous id, for data.Count passes. Example: {1, pid 0, A}, {2, pid 1, B}, {3,
                // pid 2, C} give root pid 0, passes pick A, B, C, and the path is "A > B > C".
                // Find returns the first match, so with siblings only one branch is followed. A
                // pass that finds nothing still uses up a count.
                do
                {
                    var tempData = dataModel.data.Find(t => t.pid == tempId);
                    if (tempData != null)
                    {
                        tempId = tempData.id;
                        sortArr.Add(tempData);
                    }
                    tempCount--;
                }
                while (tempCount > 0);
                string path = string.Join(" > ", sortArr.Select(t => t.name));
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                 {
                     // If nothing chained from the root, the join is empty and the path is cleared
                     // rather than shown blank.
                     if (path != null && path != "")
                     {
                         DevicePath = path;
                     }
                     else
                     {
                         DevicePath = null;
                     }
                 });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    DevicePath = null;
                });
                return;

            }
        }
        #endregion

        #region 根据消息体中的设备获取设备支持的功能（APP设置分辨率）
        /// <summary>
        /// 根据消息体中的设备获取设备支持的功能
        /// 获取通道是否支持设置分辨率网络接口
        /// 确定最大抓拍图分辨率
        /// </summary>
        /// <param name="pArg"></param>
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
            //网络数据获取成功
            if (dataModel.deviceList != null && dataModel.deviceList.Count > 0)
            {
                // Any listed device with channelAbility 1 widens the window to 1240, and nothing
                // here narrows it again. A log entry is added for every device in the list.
                foreach (var item in dataModel.deviceList)
                {
                    if (item.channelAbility == 1)
                    {
                        win.Width = 1240;
                    }
                    TalleViaLogHelper.AddTalleViaLog(dataModel, "30001", S_GetDeviceAbility._URL, "", this.DeviceCode);
                }
            }

            //网络问题视为请求失败
            if (dataModel.code == 10002)
            {
                // Code 10002 is reported to the user and logged as an error. This check runs after
                // the device list has already been applied.
                NetDataCommon.ShowNetMsg(dataModel);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(dataModel), LogType.Error, "", "");
                return;
            }
        }
        #endregion

        #region 根据消息体中的设备提供设备相关信息
        /// <summary>
        /// 根据消息体中的设备提供设备相关信息
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetDeviceInfoInMessage dataModel = pArg as S_GetDeviceInfoInMessage;

            if (dataModel == null)
            {
                return;
            }

            // A non-zero code shows the server message and stops, so the device-path request is
            // not sent.
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("根据消息体中的设备提供设备相关信息", async () =>
            {
                // These fields complete cameraItem for the later playback and preview jumps. They
                // are written through the UI dispatcher helper.
                cameraItem.fwVersion = dataModel.data.fwVersion;
                cameraItem.cloudStatus = dataModel.data.cloudStatus;
                cameraItem.deviceSource = dataModel.data.deviceSource;
                cameraItem.onlineStatus = dataModel.data.onlineStatus;
                cameraItem.SourceTypeFlag = dataModel.data.sourceTypeFlag;
                cameraItem.treeType = dataModel.data.treeType.ToString();
            });

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", this.DeviceCode);
            param.Add("type", cameraItem.treeType);
            // OnDeviceFullPath receives the reply and turns it into DevicePath.
            HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, param);
        }
        #endregion
    }
}
