/*
 * Drives a detail window for a message shown without a picture. The constructor copies the chosen
 * message into bindable properties, prepares a camera item for preview and picks a small
 * background image by message type. On load it registers two reply listeners and posts a state
 * request. That reply fills the camera item and, on success, starts a path request whose reply
 * becomes a "A > B > C" device path. Pre and Next step through the shared message list by each
 * model's Index, closing this window and opening a modal one for the neighbour, while closing
 * removes the listeners that loading added.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Instrumentation;
using System.Windows;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Models.DataModel.PassengerStatistics;
using CyveNo.Models.DataModel.Patrol;
using CyveNo.ViewModels;
using CyveNo.Views.PassengerStatistics;
using CyveNo.Views.Patrol;
using CyveNo.Event;

namespace CyveNo.Views.MoreAppPage.Vm
{
    public class NoPictureMsgVM : ViewModelBase
    {
        /// <summary>
        /// The caller's list; Pre and Next search it and hand the same instance to the next window,
        /// so every window in a chain works on one list.
        /// </summary>
        private ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

        private ImageSource _videoImage = null;
        public ImageSource VideoImage
        {
            get { return _videoImage; }
            set
            {
                _videoImage = value;
                OnPropertyChanged(() => VideoImage);
            }
        }


        /// <summary>
        /// Built from DeviceCode and DeviceName in the constructor, filled further from the state
        /// reply in CallBackDeviceInfo, passed to preview; its treeType is sent with the path
        /// request.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();

        private string _createDateTime = "";
        public string CreateDateTime
        {
            get { return _createDateTime; }
            set
            {
                _createDateTime = value;
                OnPropertyChanged(() => CreateDateTime);
            }
        }

        private string _devicePath = "";
        public string DevicePath
        {
            get { return _devicePath; }
            set
            {
                _devicePath = value;
                OnPropertyChanged(() => DevicePath);
            }
        }

        private string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }

        private string _deviceCode = "";
        public string DeviceCode
        {
            get { return _deviceCode; }
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        private string _MsgTypeName = "";
        public string MsgTypeName
        {
            get { return _MsgTypeName; }
            set
            {
                _MsgTypeName = value;
                OnPropertyChanged(() => MsgTypeName);
            }
        }

        /// <summary>
        /// Copied from the message; when true, closing the window raises a delete-change
        /// notification carrying detailModel.
        /// </summary>
        private bool _IsMsgBar = false;
        public bool IsMsgBar
        {
            get { return _IsMsgBar; }
            set
            {
                _IsMsgBar = value;
                OnPropertyChanged(() => IsMsgBar);
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase ReportCommand { get; set; }
        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }
        public CommandBase PreCommand { get; set; }
        public CommandBase NextCommand { get; set; }

        public CommandBase FeedbackCommand { get; set; }

        /// <summary>
        /// The message on screen; its msgId and Index locate it in the list for Pre and Next, and
        /// its msgId is the id sent by Feedback.
        /// </summary>
        private MsgMoveModel detailModel = new MsgMoveModel();
        private NoPictureMsgWindow win;
        public NoPictureMsgVM(NoPictureMsgWindow window, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList)
        {
            msgMoveModelList = objList;
            CreateDateTime = m_detailModel.createTime;
            MsgTypeName = m_detailModel.MsgTypeName;
            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;
            win = window;
            IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            cameraItem.id = this.DeviceCode;
            cameraItem.DisplayName = this.DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;
            cameraItem.videoIsDisable = 1;

            Window_LoadedCommand = new CommandBase(Window_Load, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);
            PlaybackCommand = new CommandBase(Playback, null);
            ReportCommand = new CommandBase(Report, null);
            PreviewCommand = new CommandBase(Preview, null);
            PreCommand = new CommandBase(Pre, null);
            NextCommand = new CommandBase(Next, null);
            FeedbackCommand = new CommandBase(Feedback, null);

            // Message types not listed keep VideoImage null; the as-casts also give null when the
            // resource is not an ImageSource.
            switch (detailModel.MsgType)
            {
                case MsgCenterEnum.MessageType.DeviceOffline:
                    VideoImage = Application.Current.Resources["OfflineSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.DeviceOnline:
                    VideoImage = Application.Current.Resources["OnlineSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.PassengerCall:
                    VideoImage = Application.Current.Resources["PassengerSmallBackground"] as ImageSource;
                    break;
                case MsgCenterEnum.MessageType.DutyAbnormal:
                    VideoImage = Application.Current.Resources["PictureAbnormalSmallBackground"] as ImageSource;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Listeners are registered before the post so the reply has a handler when it arrives. The
        /// object array travels with the request, and the handlers expect three items back (reply,
        /// device code, this view model), using the last two to ignore replies meant for other
        /// windows.
        /// </summary>
        private void Window_Load(object obj)
        {
            EventMgr.AddListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
            EventMgr.AddListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCodeList", DeviceCode);
            dic.Add("infoType", "1,2,3,5,11,16");
            DrareTra.Net.HttpMgr.SendPost(S_GatherStateInfo._ID, S_GatherStateInfo._URL, dic, new object[] { DeviceCode, this });
        }

        /// <summary>
        /// Removes the same delegates added on load, so replies arriving after the window closes no
        /// longer reach this view model.
        /// </summary>
        private void Window_Closing(object obj)
        {
            if (IsMsgBar == true)
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMsgDeleteChange, detailModel, false);
            }

            EventMgr.RemoveListener(S_GatherStateInfo._ID, CallBackDeviceInfo);
            EventMgr.RemoveListener(S_GetDeviceFullPath._ID, OnDeviceFullPath);
        }

        /// <summary>
        /// A listener is added on each click; the callback clears all listeners for this id on its
        /// first run.
        /// </summary>
        private void Feedback(object obj)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", detailModel.msgId);
            EventMgr.AddListener(S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            DrareTra.Net.HttpMgr.SendPost(S_SubmitErrorAlert._ID, S_SubmitErrorAlert._URL, dic);

        }

        /// <summary>
        /// The reply may arrive off the UI thread; clearing happens first, then the method re-runs
        /// itself synchronously on the dispatcher and returns, so the message boxes below only
        /// appear from the UI thread.
        /// </summary>
        private void SubmitErrorAlertCallback(object pArg)
        {
            EventMgr.ClearListener(S_SubmitErrorAlert._ID);

            if (Application.Current.Dispatcher.CheckAccess() == false)
            {
                Application.Current.Dispatcher.Invoke(() => { SubmitErrorAlertCallback(pArg); });
                return;
            }

            // A null reply is shown as a network error, a non-zero code goes through ShowNetMsg,
            // and only code 0 reaches the confirmation message.
            if (pArg == null)
            {
                MessageBox_Ext.Show("网络请求错误");
                return;
            }

            S_SubmitErrorAlert alertInfo = pArg as S_SubmitErrorAlert;

            if (alertInfo.code != 0)
            {
                NetDataCommon.ShowNetMsg(alertInfo);
                return;
            }
            MessageBox_Ext.Show("已反馈结果");
        }


        /// <summary>
        /// curIndex becomes the current message's Index once its msgId is found in the list and
        /// stays 0 otherwise; the neighbour is the model whose Index text equals curIndex + 1, e.g.
        /// Index "7" looks for "8".
        /// </summary>
        private void Next(object obj)
        {
            var curIndex = 0;
            foreach (var mOut in msgMoveModelList)
            {
                if (mOut.msgId == detailModel.msgId)
                {
                    // Index is matched as text below, so it must be written as plain digits like
                    // "8"; Convert.ToInt32 gives 0 for a null Index and throws for non-numeric
                    // text.
                    curIndex = Convert.ToInt32(detailModel.Index);
                }
            }
            int index = curIndex;
            index += 1;
            var model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var alertInfoDto = new MsgDataSortDto();
            if (model != null)
            {
                // The neighbour's fields are copied under the property names that BuildSortArrStr
                // reads.
                alertInfoDto.createTime = model.createTime;
                alertInfoDto.id = model.msgId;
                alertInfoDto.alertType = model.MsgType.ToString();
                alertInfoDto.deviceCode = model.DeviceCode;
                alertInfoDto.deviceName = model.DeviceName;
                alertInfoDto.alertSource = model.alertSource.ToString();
                alertInfoDto.featureId = model.featureId.ToString();
                alertInfoDto.msg_req_no = model.msgReqNo;
                BuildSortArrStr(alertInfoDto);
                // This window closes before the new one opens; ShowDialog below then blocks this
                // handler until the new window closes.
                win.Close();
            }
            else
            {
                // No neighbour: the tip is shown and the current window stays open.
                win.lastPageTip.Visibility = Visibility.Visible;
                win.lastPageTipLb.Content = "已是最后一页";
                // System.Timers.Timer raises Elapsed on a pool thread, so the tip is hidden
                // through the UI helper once 3000 ms have passed.
                var timer = new System.Timers.Timer
                {
                    Interval = 3000
                };
                timer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                    {
                        win.lastPageTip.Visibility = Visibility.Collapsed;
                    });

                };
                timer.Start();
                return;
            }
            var window = new NoPictureMsgWindow(model, msgMoveModelList);
            window.ShowDialog();


        }

        /// <summary>
        /// Reads eight properties by name in a fixed order through the helper, turns null into an
        /// empty string and joins with commas. With only id "a1" and alertType "DeviceOffline" set,
        /// the result is "a1,DeviceOffline,,,,,,". If a read throws, the error is logged and the
        /// values gathered so far are still joined and returned.
        /// </summary>
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            var arr = new List<string>();
            var propeties = new List<string>
            {
                "id",
                "alertType",
                "deviceCode",
                "deviceName",
                "createTime",
                "alertSource",
                "featureId",
                "msg_req_no",
            };
            var helper = new PropertyValue<MsgDataSortDto>(alertInfoDto);

            try
            {
                foreach (var propety in propeties)
                {
                    var propetyValue = helper.Get(propety) == null ? "" : helper.Get(propety).ToString();
                    arr.Add(propetyValue);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, LogType.Error);
            }

            return string.Join(",", arr);
        }

        /// <summary>
        /// Uses the same lookup as Next, but first treats an Index of 1, 21, 41 and so on (curIndex
        /// % 20 == 1) as the top of a page and shows the first-page tip. Index 22 looks up "21"; a
        /// message not found in the list leaves curIndex 0, giving a search for "-1".
        /// </summary>
        private void Pre(object obj)
        {
            var curIndex = 0;
            foreach (var mOut in msgMoveModelList)
            {
                if (mOut.msgId == detailModel.msgId)
                {
                    curIndex = Convert.ToInt32(detailModel.Index);
                }
            }
            if (curIndex % 20 == 1)
            {
                win.lastPageTip.Visibility = Visibility.Visible;
                win.lastPageTipLb.Content = "当前已是首页";
                var timer = new System.Timers.Timer
                {
                    Interval = 3000
                };
                timer.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        win.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                timer.Start();
                return;
            }
            int index = curIndex;
            index -= 1;
            var model = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var alertInfoDto = new MsgDataSortDto();
            if (model != null)
            {
                alertInfoDto.createTime = model.createTime;
                alertInfoDto.id = model.msgId;
                alertInfoDto.alertType = model.MsgType.ToString();
                alertInfoDto.deviceCode = model.DeviceCode;
                alertInfoDto.deviceName = model.DeviceName;
                alertInfoDto.alertSource = model.alertSource.ToString();
                alertInfoDto.featureId = model.featureId.ToString();
                alertInfoDto.msg_req_no = model.msgReqNo;
                BuildSortArrStr(alertInfoDto);
                win.Close();
            }
            else
            {
                // Unlike Next, a missing neighbour here returns without any tip.
                return;
            }
            var window = new NoPictureMsgWindow(model, msgMoveModelList);
            window.ShowDialog();
        }

        /// <summary>
        /// Hands the message, its type name and the list to AlarmMessageMgr, then closes this
        /// window.
        /// </summary>
        private void Playback(object obj)
        {
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);
            win.Close();
        }

        /// <summary>
        /// The window closes first. DutyAbnormal opens the patrol daily view and PassengerCall the
        /// passenger chart, each filtered to this device, and both set IsDetailEnable on the
        /// message; other types only close.
        /// </summary>
        private void Report(object obj)
        {
            win.Close();
            switch (detailModel.MsgType)
            {
                case MsgCenterEnum.MessageType.DutyAbnormal:
                    DailyCtrl dailyCtrl = new DailyCtrl(new PatrolDBManagementModel() { DeviceName = detailModel.DeviceName, UID = detailModel.DeviceCode });
                    dailyCtrl.Show();
                    detailModel.IsDetailEnable = true;
                    break;
                case MsgCenterEnum.MessageType.PassengerCall:
                    ChartCtrl chartCtrl = new ChartCtrl(new PassengerStatisticsSearchModel() { DeviceName = detailModel.DeviceName, UID = detailModel.DeviceCode, SearchDate = detailModel.DateTime });
                    chartCtrl.Show();
                    detailModel.IsDetailEnable = true;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Opens live preview for the camera item built from this message's device, then closes.
        /// </summary>
        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            win.Close();
        }

        /// <summary>
        /// Accepts only a three-item array whose device code matches this window's and whose reply
        /// is present with code 0; other replies are dropped without touching DevicePath.
        /// </summary>
        void OnDeviceFullPath(object pArg)
        {
            if (pArg == null) return;
            object[] args = pArg as object[];
            if (args == null) return;
            if (args.Count() != 3) return;
            S_GetDeviceFullPath fullPathReply = args[0] as S_GetDeviceFullPath;
            string deviceCode = args[1] as string;
            if (deviceCode != DeviceCode)
            {
                return;
            }
            if (fullPathReply == null)
            {
                return;
            }
            NoPictureMsgVM vm = args[2] as NoPictureMsgVM;
            if (fullPathReply.code != 0)
            {
                return;
            }

            // data is a flat list of nodes with id and pid. The start pid comes from a node whose
            // pid matches no id in the list; if several qualify, the last one checked wins.
            if (fullPathReply.data?.Count > 0)
            {
                List<NetDataGroupInfo> infoList = new List<NetDataGroupInfo>();
                var pid = "";
                var count = fullPathReply.data.Count;
                foreach (var note in fullPathReply.data)
                {
                    if (fullPathReply.data.Find(t=>t.id==note.pid)==null)
                    {
                        pid = note.pid;
                    }
                }
                // Walks down from the start pid: each pass takes the first node whose pid equals
                // the current pid, appends it and moves to its id. The walk runs exactly
                // data.Count passes, and passes after a missing child add nothing. Example: North
                // (pid "0"), Floor1 (pid North's id), Cam (pid Floor1's id) gives "North > Floor1
                // > Cam".
                do
                {
                    var childNode= fullPathReply.data.Find(t => t.pid == pid);
                    if (childNode!=null)
                    {
                        pid = childNode.id ;
                        infoList.Add(childNode);
                    }
                    count--;
                } while (count > 0);

                var path = string.Join(" > ", infoList.Select(t => t.name));
                // The property is set on the UI thread; string.Join never returns null, so the
                // else branch covers an empty path, when no child of the start pid was found.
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
                // An empty or absent node list clears the path.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
                {
                    DevicePath = null;
                });
            }
        }

        /// <summary>
        /// Besides the checks shared with OnDeviceFullPath, this requires the reply to belong to
        /// this very instance. gatherStateReply comes from an as-cast and may be null; the ?. test
        /// then skips the path request, which needs the treeType that GetDeviceInfomation sets on
        /// cameraItem.
        /// </summary>
        void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null) return;
            object[] args = pArg as object[];
            if (args == null) return;
            if (args.Count() != 3) return;
            S_GatherStateInfo gatherStateReply = args[0] as S_GatherStateInfo;
            string deviceCode = args[1] as string;
            if (deviceCode != DeviceCode)
            {
                return;
            }
            NoPictureMsgVM vm = args[2] as NoPictureMsgVM;
            if (vm != this)
            {
                return;
            }
            UIHelper.GetDeviceInfomation(cameraItem, gatherStateReply, this, args[2]);
            // Carried over from NoPictureMsgVM.2.cs: the path is asked for once the device info
            // has given the tree type; DeviceCode and this come back as args[1] and args[2].
            if (gatherStateReply?.code == 0)
                DrareTra.Net.HttpMgr.SendGet(S_GetDeviceFullPath._ID, S_GetDeviceFullPath._URL, new Dictionary<string, string> { { "deviceCode", DeviceCode }, { "type", cameraItem.treeType } }, DeviceCode, this);

        }

        // members carried over from NoPictureMsgVM.2.cs, a repeat of this class left out of the build

        public NoPictureMsgVM(NoPictureMsgWindow window, MsgMoveModel m_detailModel)
        {
            // This constructor takes no list, so msgMoveModelList stays the empty collection from
            // its initializer, and the Pre, Next and Feedback commands are not created and stay
            // null.
            CreateDateTime = m_detailModel.createTime;
            MsgTypeName = m_detailModel.MsgTypeName;
            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;
            win = window;
            IsMsgBar = m_detailModel.IsMsgBar;
            detailModel = m_detailModel;
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = TreeNodeType.camera;
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PlaybackCommand = new CommandBase(Playback);
            ReportCommand = new CommandBase(Report);
            PreviewCommand = new CommandBase(Preview);

            // With no default branch, unlisted types leave VideoImage null.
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
    }
}
