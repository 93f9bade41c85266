/*
 * Backs a window that shows one alert message's picture with its device name, code, message type
 * and time, and offers zoom, download, preview, playback, error feedback and stepping to the
 * previous or next message. On load it registers listeners and posts device state and device
 * ability requests. A successful state reply then leads to a device path request, and that reply
 * is turned into a group path string. Replies arrive through EventMgr as object arrays: the first
 * item is the response and the later items are the extra arguments given to HttpMgr. Each handler
 * uses those items to skip replies meant for another device or view model.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views.MoreAppPage.Vm
{
    /// <summary>
    /// 消息中心Vm
    /// </summary>
    public class MsgPictureVM : ViewModelBase
    {
        /// <summary>
        /// Net count of zoom-in steps minus zoom-out steps; ZoomOut stops at 0, so the picture
        /// cannot shrink below its starting scale.
        /// </summary>
        int zoomfactor = 0;
        /// <summary>
        /// Message list that Pre and Next search by Index; it stays empty unless the constructor
        /// that takes a list is used.
        /// </summary>
        ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

        #region 属性

        /// <summary>
        /// Set from the device path reply, or set to null when the reply has no groups or yields an
        /// empty path.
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
        private string _devicePath = "";

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        private string _deviceName = "";

        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }
        private string _deviceCode = "";

        public string MsgTypeName
        {
            get { return _MsgTypeName; }
            set
            {
                _MsgTypeName = value;
                OnPropertyChanged(() => MsgTypeName);
            }
        }
        private string _MsgTypeName = "";

        public string CreateDateTime
        {
            get { return _createDateTime; }
            set
            {
                _createDateTime = value;
                OnPropertyChanged(() => CreateDateTime);
            }
        }
        private string _createDateTime = "";

        /// <summary>
        /// 图片
        /// </summary>
        public ImageSource VideoImage
        {
            get { return _VideoImagee; }
            set
            {
                _VideoImagee = value;
                OnPropertyChanged(() => VideoImage);
            }
        }
        private ImageSource _VideoImagee;

        /// <summary>
        ///  loading图标的Visibility属性
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 是否是消息
        /// </summary>
        public bool IsMsgBar
        {
            // When true, closing the window raises NotifyMsgDeleteChange for the shown message.
            get { return _IsMsgBar; }
            set
            {
                _IsMsgBar = value;
                OnPropertyChanged(() => IsMsgBar);
            }
        }
        private bool _IsMsgBar = false;

        /// <summary>
        /// Set to false while Next runs and back to true after the detail request for the next
        /// message is posted.
        /// </summary>
        public bool NextCommandEnabled
        {
            get { return _NextCommandEnabled; }
            set
            {
                _NextCommandEnabled = value;
                OnPropertyChanged(() => NextCommandEnabled);
            }
        }
        private bool _NextCommandEnabled = true;

        #endregion

        #region 命令

        /// <summary>
        /// 窗体载入完成 命令
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        /// <summary>
        /// 窗体关闭 命令
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// 置顶功能
        /// </summary>
        public CommandBase Window_DeactivatedCmd { get; set; }
        /// <summary>
        ///  预览命令
        /// </summary>
        public CommandBase PreviewCommand
        {
            get; set;
        }
        /// <summary>
        /// 对讲命令
        /// </summary>
        public CommandBase VoiceIntercomCommand
        {
            get; set;
        }
        /// <summary>
        /// 回放命令
        /// </summary>
        public CommandBase PlaybackCommand
        {
            get; set;
        }
        /// <summary>
        /// 放大图片
        /// </summary>
        public CommandBase ZoomInCommand
        {
            get; set;
        }
        /// <summary>
        /// 缩小图片
        /// </summary>
        public CommandBase ZoomOutCommand
        {
            get; set;
        }
        public CommandBase DownloadCommand { get; set; }
        /// <summary>
        /// 错误上报命令
        /// </summary>
        public CommandBase FeedbackCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 上一个
        /// </summary>
        public CommandBase PreCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 下一个
        /// </summary>
        public CommandBase NextCommand
        {
            get;
            set;
        }
        #endregion

        #region 变量

        /// <summary>
        /// Message currently shown; its msgId and Index locate it in the list for Pre and Next, and
        /// Feedback and Playback use it.
        /// </summary>
        private MsgMoveModel detailModel = new MsgMoveModel();

        /// <summary>
        /// Camera node built from the message's device; Preview passes it on, and the device info
        /// handler fills it before the path request reads its treeType.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();

        /// <summary>
        /// Owning window; the code reaches into it for the tip label, the zoom transforms, Topmost
        /// and Width, and closes it.
        /// </summary>
        private MsgPictureWindow win;

        #endregion

        #region 构造函数

        /// <summary>
        /// Copies the message fields into the bound properties, builds the camera node for preview,
        /// keeps objList for navigation, and wires every command, including feedback and
        /// navigation.
        /// </summary>
        public MsgPictureVM(MsgPictureWindow window, ImageSource img, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList)
        {
            win = window;
            VideoImage = img;
            detailModel = m_detailModel;
            DeviceName = m_detailModel.DeviceName;
            DeviceCode = m_detailModel.DeviceCode;
            MsgTypeName = m_detailModel.MsgTypeName;
            IsMsgBar = m_detailModel.IsMsgBar;
            CreateDateTime = m_detailModel.createTime;

            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;
            // Fixed flag on the camera node handed to preview; its meaning is not shown here.
            cameraItem.videoIsDisable = 1;
            msgMoveModelList = objList;
            //命令
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PlaybackCommand = new CommandBase(this.Playback);
            VoiceIntercomCommand = new CommandBase(this.VoiceIntercom);
            PreviewCommand = new CommandBase(this.Preview);
            ZoomInCommand = new CommandBase(this.ZoomIn);
            ZoomOutCommand = new CommandBase(this.ZoomOut);
            DownloadCommand = new CommandBase(this.Download);
            Window_DeactivatedCmd = new CommandBase(this.RalleRel_Deactivated);
            //错误上报
            FeedbackCommand = new CommandBase(this.Feedback);
            PreCommand = new CommandBase(this.Pre);
            NextCommand = new CommandBase(this.Next);
        }
        #endregion

        #region 命令处理

        /// <summary>
        /// Handles the feedback reply. It first clears every listener on this event ID, so the
        /// reply is handled once. Off the UI thread, it re-invokes itself through the dispatcher
        /// and returns. A null argument means the request failed, and a nonzero code shows the
        /// server message.
        /// </summary>
        private void SubmitErrorAlertCallback(object pArg)
        {
            EventMgr.ClearListener(S_SubmitErrorAlert._ID);

            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SubmitErrorAlertCallback(pArg);
                });
                return;
            }

            if (pArg == null)
            {
                MessageBox_Ext.Show("网络请求错误");
                return;
            }

            S_SubmitErrorAlert netData = pArg as S_SubmitErrorAlert;

            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(netData);
                return;
            }

            MessageBox_Ext.Show("已反馈结果");
        }

        /// <summary>
        /// Posts the message id as the error report; the listener is added before the send so that
        /// the reply cannot arrive unheard.
        /// </summary>
        private void Feedback(object obj)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", detailModel.msgId);
            EventMgr.AddListener(S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            HttpMgr.SendPost(S_SubmitErrorAlert._ID, S_SubmitErrorAlert._URL, dic);
        }
        /// <summary>
        /// Finds the shown message's Index, adds one, and looks for the item whose Index string
        /// matches. For example, Index "5" looks for "6". If no item matches detailModel.msgId,
        /// index stays 0 and "1" is searched.
        /// </summary>
        private void Next(object obj)
        {
            NextCommandEnabled = false;
            int index = 0;
            foreach (var ite in msgMoveModelList)
            {
                if (ite.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            index++;
            MsgMoveModel model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var sortArr = new MsgDataSortDto();
            string sortArrStr = "";
            // The sort string is built from the next message before this window closes; the detail
            // request below carries it along.
            if (model != null)
            {
                sortArr.createTime = model.createTime;
                sortArr.id = model.msgId;
                sortArr.alertType = ((int)model.MsgType).ToString();
                sortArr.deviceCode = model.DeviceCode;
                sortArr.deviceName = model.DeviceName;
                sortArr.alertSource = model.alertSource.ToString();
                sortArr.featureId = model.featureId.ToString();
                sortArr.msg_req_no = model.msgReqNo;
                sortArrStr = BuildSortArrStr(sortArr);
                win.Close();
            }
            else
            {
                // With no next item, a tip is shown and a timer collapses it on the UI thread 3000
                // ms later.
                win.lastPageTip.Visibility = Visibility.Visible;
                win.lastPageTipLb.Content = "已是最后一页";
                var aTimer = new System.Timers.Timer();
                aTimer.Interval = 3000;
                aTimer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                    {
                        win.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                aTimer.Start();
                return;
            }
            var dic = new Dictionary<string, string>();
            dic.Add("id", model.msgId);
            dic.Add("alertType", ((int)model.MsgType).ToString());
            // The listener must be in place before the post so that the reply for this view model
            // can remove it.
            EventMgr.AddListener(S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            // The extra arguments come back after the response: the model at [1], the sort string
            // at [2] and this view model at [3].
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, dic, model, sortArrStr, this);
            NextCommandEnabled = true;
        }
        /// <summary>
        /// Only unhooks itself once a detail reply tagged with this view model arrives; replies for
        /// other instances, or arrays without a detail response at [0], leave the listener in
        /// place.
        /// </summary>
        private void CallBackGetMsgDataDetail(object pArg)
        {
            if (pArg == null)
                return;

            object[] objArg = pArg as object[];

            if (objArg == null)
                return;


            var dataModel = objArg[0] as S_GetAlertInfoDetailV3;

            if (dataModel == null)
                return;

            MsgPictureVM vModel = objArg[3] as MsgPictureVM;

            if (vModel != this)
                return;

            EventMgr.RemoveListener(S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
        }
        /// <summary>
        /// Reads the eight fields by name in a fixed order and joins them with commas, with nulls
        /// written as empty. For example, id "a7", alertType "3" and the rest null give
        /// "a7,3,,,,,,". On an exception, the error is logged and only the values read so far are
        /// joined.
        /// </summary>
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            List<string> sortArr = new List<string>();

            List<string> sortKeys = new List<string>() { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };

            PropertyValue<MsgDataSortDto> propertyValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);

            try
            {
                foreach (var name in sortKeys)
                {
                    string value = propertyValue.Get(name) == null ? "" : propertyValue.Get(name).ToString();
                    sortArr.Add(value);
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, DrareTra.Helpers.LogType.检测异常);
            }

            return string.Join(",", sortArr);
        }
        /// <summary>
        /// Works like Next, but steps down. An Index that leaves 1 when divided by 20 (1, 21, 41)
        /// is treated as the first item, and only a tip is shown. For example, Index 7 looks for
        /// "6". No listener is added here before posting the detail request.
        /// </summary>
        private void Pre(object obj)
        {
            int index = 0;
            foreach (var ite in msgMoveModelList)
            {
                if (ite.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            if (index % 20 == 1)
            {
                win.lastPageTip.Visibility = Visibility.Visible;
                win.lastPageTipLb.Content = "当前已是首页";
                var aTimer = new System.Timers.Timer();
                aTimer.Interval = 3000;
                aTimer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        win.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                aTimer.Start();
                return;
            }

            index--;
            // If no list item matches, index is 0, this becomes -1, no model is found and the
            // method returns.
            MsgMoveModel model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var sortArr = new MsgDataSortDto();
            string sortArrStr = "";
            if (model != null)
            {
                sortArr.createTime = model.createTime;
                sortArr.id = model.msgId;
                sortArr.alertType = ((int)model.MsgType).ToString();
                sortArr.deviceCode = model.DeviceCode;
                sortArr.deviceName = model.DeviceName;
                sortArr.alertSource = model.alertSource.ToString();
                sortArr.featureId = model.featureId.ToString();
                sortArr.msg_req_no = model.msgReqNo;
                sortArrStr = BuildSortArrStr(sortArr);
                win.Close();
            }
            else
            {
                return;
            }
            var dic = new Dictionary<string, string>();
            dic.Add("id", model.msgId);
            dic.Add("alertType", ((int)model.MsgType).ToString());
            HttpMgr.SendPost(S_GetAlertInfoDetailV3._ID, S_GetAlertInfoDetailV3._URL, dic, model, sortArrStr, this);
        }
        /// <summary>
        /// 窗口载入
        /// </summary>
        /// <param name="obj">命令的传入参数</param>
        private void Window_Load(object obj)
        {
            EventMgr.AddListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCodeList", detailModel.DeviceCode);
            // Fixed list of info types sent to the state request, passed through as given.
            dic.Add("infoType", "1,2,3,5,11,16");

            HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, dic, DeviceCode, this);

            dic = new Dictionary<string, string>();
            dic.Add("deviceCode", DeviceCode);
            HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, dic, DeviceCode, this);
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            if (IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
            }
            EventMgr.RemoveListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.RemoveListener(S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        /// <summary>
        /// 取消置顶
        /// </summary>
        /// <param name="sender"></param>
        private void RalleRel_Deactivated(object sender)
        {
            // Clears Topmost when the window loses focus, so other windows can come in front of
            // it.
            win.Topmost = false;
        }
        /// <summary>
        /// 回放
        /// </summary>
        /// <param name="obj"></param>
        private void Playback(object obj)
        {
            // Hands the message, its type name and the whole list to playback, then closes this
            // window.
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);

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
        /// 预览
        /// </summary>
        /// <param name="obj"></param>
        private void Preview(object obj)
        {

            // Opens live preview for the camera node built in the constructor, then closes this
            // window.
            AlarmMessageMgr.GotoPreView(cameraItem);

            win.Close();
        }
        /// <summary>
        /// Adds 0.125 to both scales and resets the pan to 0. It needs the grid's RenderTransform
        /// to be a TransformGroup whose first child is a ScaleTransform and whose second is a
        /// TranslateTransform.
        /// </summary>
        private void ZoomIn(object obj)
        {
            zoomfactor++;
            double param = 0.125;

            TransformGroup tg = win.grdMap.RenderTransform as TransformGroup;

            ScaleTransform st = tg.Children[0] as ScaleTransform;
            if (st.ScaleX + param < 0.1)
            {
                return;
            }
            st.ScaleX += param;
            st.ScaleY += param;

            TranslateTransform tt = tg.Children[1] as TranslateTransform;

            tt.Y = 0;
            tt.X = 0;
        }
        /// <summary>
        /// The mirror of ZoomIn, with a step of -0.125. For example, two ZoomIn calls from 1.0 give
        /// 1.25, two ZoomOut calls return to 1.0, and a third ZoomOut returns early because
        /// zoomfactor is 0.
        /// </summary>
        private void ZoomOut(object obj)
        {
            if (zoomfactor == 0)
            {
                return;
            }
            zoomfactor--;
            double param = -0.125;
            TransformGroup tg = win.grdMap.RenderTransform as TransformGroup;

            ScaleTransform st = tg.Children[0] as ScaleTransform;
            if (st.ScaleX + param < 0.1)
            {
                return;
            }
            st.ScaleX += param;
            st.ScaleY += param;

            TranslateTransform tt = tg.Children[1] as TranslateTransform;

            tt.Y = 0;
            tt.X = 0;
        }
        private void Download(object obj)
        {
            // Nothing is saved when no picture was given.
            if (VideoImage == null) return;
            ImageFileManager.DownLoadMsgImage(VideoImage);
        }


        /// <summary>
        /// 获取设备全路径
        /// </summary>
        /// <param name="pArg"></param>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null)
                return;

            object[] objArg = pArg as object[];

            if (objArg == null)
                return;
            // Replies carry the response, the device code and the view model, so any other item
            // count is ignored.
            if (objArg.Count() != 3)
                return;

            S_GetDeviceFullPath netData = objArg[0] as S_GetDeviceFullPath;

            if (objArg[1] as string != DeviceCode)
                return;

            if (netData == null)
                return;

            if (netData.code != 0)
            {
                return;
            }

            if (netData.data?.Count > 0)
            {
                List<NetDataGroupInfo> groupTree = new List<NetDataGroupInfo>();
                string pid = "";
                // Bounds the walk to one step per group, so a broken parent chain cannot loop
                // forever.
                int maxCount = netData.data.Count;
                foreach (NetDataGroupInfo note in netData.data)
                {
                    if (netData.data.Find(t => t.id == note.pid) == null)
                    {
                        pid = note.pid;
                    }
                }
                do
                {
                    NetDataGroupInfo basicStatisticsInfo = netData.data.Find(t => t.pid == pid);
                    if (basicStatisticsInfo != null)
                    {
                        pid = basicStatisticsInfo.id;
                        groupTree.Add(basicStatisticsInfo);
                    }
                    maxCount--;
                }
                while (maxCount > 0);
                string path = string.Join(" > ", groupTree.Select(t => t.name).ToList());
                // DevicePath is bound to the view, so it is set on the UI thread; an empty path
                // becomes null.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                {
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
            }
        }
        /// <summary>
        /// Reads the ability reply only for this view model and device. If any listed device has
        /// channelAbility 1, the window is widened to 1240. That check runs before the code check,
        /// so code 10002 is reported and logged after any widening.
        /// </summary>
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
                return;

            object[] objArg = pArg as object[];

            if (objArg == null)
                return;
            if (objArg.Count() != 3)
                return;

            S_GetDeviceAbility netData = objArg[0] as S_GetDeviceAbility;

            if (objArg[1] as string != DeviceCode)
                return;

            if (netData == null)
                return;

            if ((objArg[2] as MsgPictureVM) != this)
                return;
            if (netData.deviceList != null && netData.deviceList.Count > 0)
            {
                foreach (NetDataDeviceAbility note in netData.deviceList)
                {
                    if (note.channelAbility == 1)
                    {
                        win.Width = 1240;
                    }
                }
            }
            if (netData.code == 10002)
            {

                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(netData));
                return;
            }
        }
        /// <summary>
        /// Handles the state reply for this device and view model. It passes the camera node and
        /// the reply to UIHelper.GetDeviceInfomation. Then, when the code is 0, it requests the
        /// device path using the camera node's treeType as it stands after that call.
        /// </summary>
        private void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null)
                return;

            object[] objArg = pArg as object[];

            if (objArg == null)
                return;

            if (objArg.Count() != 3)
                return;

            S_GatherStateInfo netData = objArg[0] as S_GatherStateInfo;
            if (objArg[1] as string != DeviceCode)
                return;

            if (objArg[2] as MsgPictureVM != this)
                return;
            UIHelper.GetDeviceInfomation(cameraItem, netData, this, objArg[2]);
            // Carried over from MsgPictureVM.2.cs: the path is asked for once the device info has
            // given the tree type; DeviceCode and this come back as objArg[1] and objArg[2].
            if (netData?.code == 0)
                HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, new Dictionary<string, string> { { "deviceCode", DeviceCode }, { "type", cameraItem.treeType } }, DeviceCode, this);
        }
        #endregion

        // members carried over from MsgPictureVM.2.cs, a repeat of this class left out of the build

        public MsgPictureVM(MsgPictureWindow window, System.Windows.Media.ImageSource img, MsgMoveModel m_detailModel)
        {
            // This constructor takes no list, so msgMoveModelList stays empty. The Feedback, Pre
            // and Next commands are left null, and videoIsDisable is not set.
            win = window;
            VideoImage = img;
            detailModel = m_detailModel;

            DeviceName = m_detailModel.DeviceName;
            DeviceCode = m_detailModel.DeviceCode;
            MsgTypeName = m_detailModel.MsgTypeName;
            IsMsgBar = m_detailModel.IsMsgBar;

            CreateDateTime = m_detailModel.createTime;
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;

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
    }
}
