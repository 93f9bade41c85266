/*
 * Drives a window that plays one alert's cloud-stored video clip for a device, binding its labels,
 * progress slider and buttons to properties of this view model. The window's load command builds
 * the player, arms a 30-second one-shot watchdog and asks the server for the device's state and
 * abilities. The state reply fills the camera item, requests the device's group path when its code
 * is 0, and then starts playback of the download URL taken from the alert detail. Player state
 * changes and per-second position callbacks drive the UI through the numbered states of SetPlayUI,
 * while slider drags seek the player. Replay, previous and next send alert detail requests whose
 * replies come back through event listeners keyed by request ID and are matched to this instance
 * before use. Closing the window removes the device listeners, releases the player and disposes
 * the watchdog.
 */
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CALVOTEC.Views.Controls;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Styles.Controls.FastPlayerCtrl;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Event;
using CyveNo.Sdk;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using System.Configuration;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using TELNERIO.VLCPlayerForm;

namespace CyveNo.VM
{
    /// <summary>
    /// Holds all playback state for one window. Most replies arrive through shared event IDs, so
    /// the handlers compare the echoed device code and view model against this instance and ignore
    /// replies meant for other windows.
    /// </summary>
    public class VideoVM : ViewModelBase
    {
        /// <summary>
        /// Player control created by Init when the window loads and added to the window's player
        /// grid. It is null before that, which PlayUrl and Pause check, and Release is called on it
        /// when the window closes. Only player index 0 is used.
        /// </summary>
        private CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl = null;

        /// <summary>
        /// Alert row the window was opened for; its msgId, Index and MsgType drive the detail
        /// requests, replay and paging.
        /// </summary>
        MsgMoveModel detailModel = new MsgMoveModel();
        /// <summary>
        /// Camera description built from the alert in the constructor and completed by
        /// UIHelper.GetDeviceInfomation. PlayUrl reads its deviceSource, the path request reads its
        /// treeType, and Preview hands it on.
        /// </summary>
        CameraItemVM cameraItem = new CameraItemVM();
        /// <summary>
        /// One-shot 30-second watchdog. It is enabled when the window loads or a new URL is played,
        /// and disabled and disposed when the player reports NetOk. If it fires first,
        /// Timer_Elapsed reports the source as unplayable and closes the window.
        /// </summary>
        private System.Timers.Timer timer;


        //定时器变量
        private Int64 m_currentSeconds = 0;
        /// <summary>
        /// Clip length in seconds, taken from the constructor's duration when positive and
        /// otherwise read from the player in PlayUrl. Every slider-to-seconds conversion divides it
        /// into 100 steps, so a value of 0 disables seeking and slider updates.
        /// </summary>
        private Int64 m_totalSeconds = 0;

        //记录拖动视频进度条时间
        public DateTime DtSeekTime = DateTime.MinValue;

        /// <summary>
        /// Gate for the replay button: true when no replay is in flight, cleared when a replay
        /// starts and set again when playback reaches the end.
        /// </summary>
        private bool _hadCompleted = true;
        //视频播放页面是否正在拖动进度条
        public bool m_IsDraggingVideoSilder = false;

        /// <summary>
        /// Download URL of the clip from the alert detail passed to the constructor. It is played
        /// once the device state reply arrives, and it is written into log lines masked through
        /// LogHelper.RetEncrptMsg.
        /// </summary>
        private string currentUrl = string.Empty;
        /// <summary>
        /// Alert rows of the list the window was opened from; Pre and Next look up neighbours in it
        /// by their Index string, and Playback hands it on.
        /// </summary>
        private ObservableCollection<MsgMoveModel> msgMoveModelList = new ObservableCollection<MsgMoveModel>();

        #region 属性绑定

        private string _devicePath = "";
        /// <summary>
        /// Group path shown for the device, such as "Root &gt; Area &gt; Site". It is set to null
        /// to hide the row when the reply has no nodes or builds an empty path.
        /// </summary>
        public string DevicePath
        {
            get => _devicePath;
            set
            {
                _devicePath = value;
                OnPropertyChanged(() => DevicePath);
            }
        }

        private bool _useFP;
        /// <summary>
        /// Set true by Init once the player control has been created.
        /// </summary>
        public bool UseFP
        {
            get => _useFP;
            set
            {
                _useFP = value;
                OnPropertyChanged(() => UseFP);
            }
        }

        /// <summary>
        /// Window this view model controls directly: it resizes its named elements, adds the player
        /// to grPlayer, shows page tips and closes it.
        /// </summary>
        private CyveNo.Views.VideoWindow m_VideoWin;
        private bool _playing = true;
        private string _deviceName;
        private string _deviceCode;
        private string _cloudStartTime;
        private string _cloudEndTime;
        private bool _isEnabledToolsBar;
        /// <summary>
        /// Slider position on a 0 to 100 scale; PositionChangedCallBack derives it from the played
        /// seconds and PlayEnd sets it to 100.
        /// </summary>
        private int _VideoValue;
        private bool _videoValueEnabled = true;
        private bool _isPauseEnable;
        private bool _isShowWeakNet;
        private bool _canBePlayBtnControl = true;
        private bool _canBePlayAgainBtnControl = true;
        private bool _isLoading;
        private bool _isPlayAgainVisible;
        private bool _isShowBackground = true;
        public string DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value;
                OnPropertyChanged(() => DeviceName);
            }
        }
        public string DeviceCode
        {
            get => _deviceCode;
            set
            {
                _deviceCode = value;
                OnPropertyChanged(() => DeviceCode);
            }
        }

        /// <summary>
        /// Elapsed-time label in mm:ss form, set through ConvertLongToTimeStr. The constructor
        /// starts both labels at 00:00, and PositionChangedCallBack skips its updates while either
        /// label is blank.
        /// </summary>
        public string CloudStartTime
        {
            get => _cloudStartTime;
            set
            {
                _cloudStartTime = value;
                OnPropertyChanged(() => CloudStartTime);
            }
        }

        /// <summary>
        /// Total-time label, written by SetVideoUIInfo from m_totalSeconds and copied into
        /// CloudStartTime when playback ends.
        /// </summary>
        public string CloudEndTime
        {
            get => _cloudEndTime;
            set
            {
                _cloudEndTime = value;
                OnPropertyChanged(() => CloudEndTime);
            }
        }

        public bool Playing
        {
            get => _playing;
            set
            {
                _playing = value;
                OnPropertyChanged(() => Playing);
            }
        }

        public bool IsEnabledToolsBar
        {
            get => _isEnabledToolsBar;
            set
            {
                _isEnabledToolsBar = value;
                OnPropertyChanged(() => IsEnabledToolsBar);
            }
        }

        public int VideoValue
        {
            get => _VideoValue;
            set
            {
                _VideoValue = value;
                OnPropertyChanged(() => VideoValue);
            }
        }
        /// <summary>
        /// 播放进度条是否可以转动拖拉
        /// </summary>
        /// 
        public bool VideoValueEnabled
        {
            get => _videoValueEnabled;
            set
            {
                _videoValueEnabled = value;
                OnPropertyChanged(() => VideoValueEnabled);
            }
        }

        /// <summary>
        ///播放按钮Visibility控制
        /// </summary>
        public bool CanBePlayBtnControl
        {
            get => _canBePlayBtnControl;
            set
            {
                _canBePlayBtnControl = value;
                OnPropertyChanged(() => CanBePlayBtnControl);
            }
        }
        /// <summary>
        ///重新播放按钮Visibility控制
        /// </summary>
        public bool CanBePlayAgainBtnControl
        {
            get => _canBePlayAgainBtnControl;
            set
            {
                _canBePlayAgainBtnControl = value;
                OnPropertyChanged(() => CanBePlayAgainBtnControl);
            }
        }

        /// <summary>
        /// Pause flag that VideoPauseExcute flips before calling the player. A new play and
        /// SetPlayUI's autoplay state reset it to false, and the SetNew player state sets it to
        /// true.
        /// </summary>
        public bool IsPauseEnable
        {
            get => _isPauseEnable;
            set
            {
                _isPauseEnable = value;
                OnPropertyChanged(() => IsPauseEnable);
            }
        }

        /// <summary>
        /// Shows the weak-network tip; WeakNetStart sets it, and it is cleared when a new URL is
        /// played or the clip reaches its end.
        /// </summary>
        public bool IsShowWeakNet
        {
            get => _isShowWeakNet;
            set
            {
                _isShowWeakNet = value;
                OnPropertyChanged(() => IsShowWeakNet);
            }
        }

        public bool IsShowBackground
        {
            get => _isShowBackground;
            set
            {
                _isShowBackground = value;
                OnPropertyChanged(() => IsShowBackground);
            }
        }

        public bool IsShowLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(() => IsShowLoading);
            }
        }

        public bool IsPlayAgainVisible
        {
            get => _isPlayAgainVisible;
            set
            {
                _isPlayAgainVisible = value;
                OnPropertyChanged(() => IsPlayAgainVisible);
            }
        }

        private string _titleStr;
        public string TitleStr
        {
            get => _titleStr;
            set
            {
                _titleStr = value;
                OnPropertyChanged(() => TitleStr);
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }
        private bool _videoWait;
        public bool VideoWait
        {
            get => _videoWait;
            set
            {
                _videoWait = value;
                OnPropertyChanged(() => VideoWait);
            }
        }
        private string _CreateDateTime = "";
        public string CreateDateTime
        {
            get => _CreateDateTime;
            set
            {
                _CreateDateTime = value;
                OnPropertyChanged(() => CreateDateTime);
            }
        }
        private bool _IsMsgBar;
        /// <summary>
        /// Copied from the alert row; when true, closing the window raises NotifyMsgDeleteChange
        /// for that row.
        /// </summary>
        public bool IsMsgBar
        {
            get => _IsMsgBar;
            set
            {
                _IsMsgBar = value;
                OnPropertyChanged(() => IsMsgBar);
            }
        }
        #endregion

        #region 命令相关

        /// <summary>
        /// 视频播放界面加载命令
        /// </summary>
        public CommandBase VideoWinLoadCmd { get; set; }

        /// <summary>
        /// 视频播放界面关闭后触发资源销毁
        /// </summary>
        public CommandBase VideoWinClosedCmd { get; set; }
        /// <summary>
        /// Bound to window deactivation; drops Topmost so other windows can cover the player.
        /// </summary>
        public CommandBase Window_DeactivatedCmd { get; set; }
        /// <summary>
        /// 播放/暂停
        /// </summary>
        public CommandBase VideoPauseCommand { get; set; }

        /// <summary>
        /// 重播按钮
        /// </summary>
        public CommandBase VideoPlayAgainCommand { get; set; }
        public CommandBase VoiceIntercomCommand { get; set; }
        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }
        public CommandBase RefreshCmd { get; set; }
        /// <summary>
        /// Only the first constructor creates PreCommand, NextCommand and FeedbackCommand; the
        /// second constructor leaves them null.
        /// </summary>
        public CommandBase PreCommand { get; set; }
        public CommandBase NextCommand { get; set; }
        public CommandBase FeedbackCommand { get; set; }
        #endregion

        /// <summary>
        /// Takes the alert detail whose params.cloudFileDownUrl becomes the URL to play, so
        /// dataModel.data and its params must not be null. objList is the list used for paging. A
        /// positive duration fixes the clip length in seconds, while 0 leaves the length to be read
        /// from the player.
        /// </summary>
        public VideoVM(CyveNo.Views.VideoWindow videoWindow, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel, MsgMoveModel m_detailModel, ObservableCollection<MsgMoveModel> objList, Int64 duration=0)
        {
            CloudStartTime = CloudEndTime = "00:00";
            m_VideoWin = videoWindow;
            detailModel = m_detailModel;
            currentUrl = dataModel.data.@params.cloudFileDownUrl;
            msgMoveModelList = objList;
            VideoWinLoadCmd = new CommandBase(VideoWinLoadExcute);
            VideoWinClosedCmd = new CommandBase(VideoWinClosedExcute);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated);
            VideoPauseCommand = new CommandBase(VideoPauseExcute);
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute);
            PlaybackCommand = new CommandBase(Playback);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom);
            PreviewCommand = new CommandBase(Preview);
            RefreshCmd = new CommandBase(RefreshExcute);
            PreCommand = new CommandBase(Pre);
            NextCommand = new CommandBase(Next);

            FeedbackCommand = new CommandBase(Feedback);

            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;
            IsMsgBar = m_detailModel.IsMsgBar;
            //告警类型显示
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            // Marks the camera item as a third-party cloud device before any device info arrives;
            // UIHelper.GetDeviceInfomation fills in the rest later.
            cameraItem.TreeNodeType = (int)DeivceType.ThirdPartyCloudEye;
            cameraItem.videoIsDisable = 1;
            if (!string.IsNullOrEmpty(m_detailModel.MsgTypeName))
            {
                TitleStr = m_detailModel.MsgTypeName;
            }

            CreateDateTime = m_detailModel.createTime;

            if (duration > 0)
            {
                m_totalSeconds = duration;
            }

            // The watchdog is created disabled and VideoWinLoadExcute starts it, so the 30 seconds
            // count from the window's load, not from construction. AutoReset false makes it fire
            // at most once.
            timer = new System.Timers.Timer(30000);
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = false;
            timer.Enabled = false;
        }

        #region 命令执行
        /// <summary>
        /// 视频播放界面加载
        /// </summary>
        private void VideoWinLoadExcute(object obj)
        {
            // SetPlayUI(1) puts the window in its initial state, Init builds the player, and
            // SetPlayUI(2) shows the loading state, which lasts until the player reports Play or
            // NetOk.
            SetPlayUI(1);
            Init();
            SetPlayUI(2);
            // Starts the 30-second watchdog; playback must reach NetOk before it elapses or the
            // window is closed.
            timer.Enabled = true;

            // Listeners are added before the requests are sent so that no reply is missed;
            // VideoWinClosedExcute removes the same three handlers.
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);

            //请求设备状态信息
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Device state request. Its reply echoes DeviceCode and this and reaches
            // CallBackDeviceInfo, which is where playback actually starts.
            dic.Add("deviceCodeList", detailModel.DeviceCode);
            dic.Add("infoType", "1,2,3,5,11,16");
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL, dic, DeviceCode, this);

            //请求设备能力
            dic = new Dictionary<string, string>();
            dic.Add("deviceCode", DeviceCode);
            // Ability request; OnDeviceAbility widens the window when a listed item has
            // channelAbility 1.
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, dic, DeviceCode, this);
        }

        /// <summary>
        /// 播放/暂停
        /// </summary>
        private void VideoPauseExcute(object obj)
        {
            try
            {
                // The flag is flipped before the call and logged with its new value. Pause on the
                // player is called whatever the flag becomes, and any exception is only logged.
                IsPauseEnable = !IsPauseEnable;
                LogHelper.WriteLog(string.Format("设置视频是否暂停：{0}", IsPauseEnable), LogType.Normal);
                Pause();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置视频暂停播放发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 视频播放界面关闭后销毁资源
        /// </summary>
        private void VideoWinClosedExcute(object obj)
        {
            // For rows opened from the message bar, closing the window notifies the
            // NotifyMsgDeleteChange listeners with the row and false.
            if (IsMsgBar)
            {
                DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel, false);
            }
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, CallBackDeviceInfo);
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            try
            {
                // Releases the player, then disarms, unhooks and disposes the watchdog. An
                // exception from any of these steps is logged, and the steps after it are skipped.
                Dispose();
                if (timer != null)
                {
                    timer.Enabled = false;
                    timer.Elapsed -= Timer_Elapsed;
                    timer.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("关闭窗口发生异常：" + ex.ToString(), LogType.Error);
            }
        }

        private void RalleRel_Deactivated(object sender)
        {
            m_VideoWin.Topmost = false;
        }

        /// <summary>
        /// 重新播放
        /// </summary>
        private void VideoPlayAgainExcute(object obj)
        {
            // Replay needs a network connection; without one a message is shown and nothing else
            // changes.
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
            // _hadCompleted stops repeated clicks from sending more than one replay. Only the
            // first click after playback ends passes, and the flag stays false until PlayEnd or
            // the position callback reaching 100 sets it again.
            if (_hadCompleted)
            {
                _hadCompleted = false;
                SetVideoUIToReadyPlay(currentUrl);
                return;
            }
            LogHelper.WriteLog(string.Format("重新播放对象为空或连点按钮：{0}！", _hadCompleted), LogType.Debug);
        }
        #endregion

        #region 设备信息回调
        /// <summary>
        /// 设备所在分组路径回调
        /// </summary>
        private void OnDeviceFullPath(object pArg)
        {
            // Expects pArg as an object[3] of reply, echoed device code and requester. Replies for
            // other devices, malformed arguments and non-zero codes are ignored and leave
            // DevicePath unchanged.
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            if (arg == null)
            {
                return;
            }
            if (arg.Count() != 3)
            {
                return;
            }
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath dataModel = arg[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath;
            if (arg[1] as string != DeviceCode)
            {
                return;
            }
            if (dataModel == null)
            {
                return;
            }
            if (dataModel.code != 0)
            {
                return;
            }

            if (dataModel.data?.Count > 0)
            {
                List<NetDataGroupInfo> nodeList = new List<NetDataGroupInfo>();
                string pid = "";
                int count = dataModel.data.Count;
                //查找根节点的父级ID
                foreach (var note in dataModel.data)
                {
                    // Finds a parent id that no node in the list owns, which is the id above the
                    // root. If several nodes qualify, the last one in list order wins.
                    if (dataModel.data.Find(t => t.id == note.pid) == null)
                    {
                        pid = note.pid;
                    }
                }
                //由根节点逐级向下查找
                do
                {
                    // Walks down from that parent, each time taking the first node whose pid
                    // matches and moving to its id. The loop runs data.Count times whether or not
                    // a node is found, so it ends even on broken chains. Example: A(id a, pid 0),
                    // B(id b, pid a) and C(id c, pid b) give pid 0, then A, B and C, and the path
                    // "A > B > C".
                    var node = dataModel.data.Find(t => t.pid == pid);
                    if (node != null)
                    {
                        pid = node.id;
                        nodeList.Add(node);
                    }
                    count--;
                } while (count > 0);

                string path = string.Join(" > ", nodeList.Select(t => t.name));
                // The path is applied through the UI helper; an empty path hides the row by
                // setting it to null.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () =>
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        DevicePath = path;
                    }
                    else
                    {
                        DevicePath = null;
                    }
                });
                return;
            }

            // Reached when the reply has no nodes; the path row is hidden.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () =>
            {
                DevicePath = null;
            });
        }

        /// <summary>
        /// 设备能力回调
        /// </summary>
        private void OnDeviceAbility(object pArg)
        {
            // Same argument checks as OnDeviceFullPath, plus the third element must be this
            // instance, so another window showing the same device does not react.
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            if (arg == null)
            {
                return;
            }
            if (arg.Count() != 3)
            {
                return;
            }
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility dataModel = arg[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility;
            if (arg[1] as string != DeviceCode)
            {
                return;
            }
            if (dataModel == null)
            {
                return;
            }
            if (arg[2] as VideoVM != this)
            {
                return;
            }

            if (dataModel.deviceList != null && dataModel.deviceList.Count > 0)
            {
                foreach (NetDataDeviceAbility item in dataModel.deviceList)
                {
                    //通道能力为1时加宽播放窗口
                    if (item.channelAbility == 1)
                    {
                        // The sizes are fixed pixel values applied to named window elements, and
                        // several items with channelAbility 1 simply set the same sizes again.
                        // They are applied before the reply code is checked, so they take effect
                        // even when the code is 10002.
                        m_VideoWin.Width = 1480;
                        m_VideoWin.grPlayer.Width = 1460;
                        m_VideoWin.grToolsBar.Width = 1490;
                        m_VideoWin.WeakNetTip.Width = 1460;
                        m_VideoWin.defaultBackGround.Width = 1460;
                        m_VideoWin.LoadBackGround.Width = 1460;
                        m_VideoWin.RefreshBackGround.Width = 1460;
                        m_VideoWin.videoSilder.Width = 1704;
                    }
                }
            }

            // Code 10002 shows the server's message and logs the whole reply as a warning; other
            // codes are not reported.
            if (dataModel.code == 10002)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(dataModel, false), LogType.Warning);
                return;
            }
        }

        /// <summary>
        /// 根据云存文件名计算视频时长（秒）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public long GetDuation(string fileName)
        {
            // Expects a name of the form start-end, where start is the part before the first '-'
            // and end is the first 14 characters after it, both in yyyyMMddHHmmss. Example: a
            // start of 12:00:00 and an end of 12:05:30 on the same day give 330. An empty name or
            // an end before the start yields 0. A name with fewer than two parts, an end part
            // under 14 characters or an unparsable stamp is logged and also yields 0.
            long duration = 0;
            if (string.IsNullOrEmpty(fileName))
            {
                return duration;
            }
            try
            {
                string[] nameArr = fileName.Split('-');
                string startStr = nameArr[0];
                string endStr = nameArr[1].Substring(0, 14);
                DateTime startTime = DateTime.ParseExact(startStr, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
                DateTime endTime = DateTime.ParseExact(endStr, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
                if (startTime > endTime)
                {
                    return 0;
                }
                // Convert.ToInt64 rounds the total seconds to the nearest whole second.
                duration = Convert.ToInt64(endTime.Subtract(startTime).TotalSeconds);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("尝试获取时长失败 + " + ex.Message, LogType.Error);
                duration = 0;
            }
            return duration;
        }

        /// <summary>
        /// 设备状态信息回调
        /// </summary>
        private void CallBackDeviceInfo(object pArg)
        {
            // Only replies whose echoed device code and requester match this window are used.
            // UIHelper.GetDeviceInfomation copies the device info into cameraItem and this view
            // model before anything else reads it.
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            if (arg == null)
            {
                return;
            }
            if (arg.Count() != 3)
            {
                return;
            }
            IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo dataModel = arg[0] as IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo;
            if (arg[1] as string != DeviceCode)
            {
                return;
            }
            if (arg[2] as VideoVM != this)
            {
                return;
            }
            UIHelper.GetDeviceInfomation(cameraItem, dataModel, this, arg[2]);
            // Carried over from VideoVM.2.cs: the path is asked for once the device info has given
            // the tree type; DeviceCode and this come back as arg[1] and arg[2].
            if (dataModel?.code == 0)
                DrareTra.Net.HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._URL, new Dictionary<string, string> { { "deviceCode", DeviceCode }, { "type", cameraItem.treeType } }, DeviceCode, this);
            // The constructor's URL is played here for every matching reply, regardless of its
            // code; replay and paging go through CallBackGetMsgDataDetail instead.
            PlayUrl(currentUrl);
        }
        #endregion

        /// <summary>
        /// Runs on a timer thread when 30 seconds pass without NetOk. It shows the error, unhooks
        /// and disposes the timer, and closes the window through the UI helper.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MessageBox_Ext.Show("当前视频源存在问题，无法渲染画面！");
            timer.Elapsed -= Timer_Elapsed;
            timer.Dispose();

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭窗口", () =>
            {
                m_VideoWin.Close();
            });
        }
        /// <summary>
        /// While a drag is in progress, only the elapsed label follows the thumb; the player is not
        /// sought until the drag ends. Example: a 300-second clip gives 3 seconds per step, so a
        /// value of 40 shows 02:00. With a length of 0, the label is left alone.
        /// </summary>
        public void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
                //判断进度条的拖动控制播放时是否调用
                if (m_IsDraggingVideoSilder)
                {
                    //获取单个进度条对应的时间
                    double secondsPerSliderStep = m_totalSeconds / 100d;
                    //根据进度条的值转算为秒（value得值是1-100，播放总时间最大为303(5分钟))
                    Int64 CurrentPlayTime = Convert.ToInt64(e.NewValue * secondsPerSliderStep);
                //设置播放时间
                if (secondsPerSliderStep != 0)
                {
                    CloudStartTime = ConvertLongToTimeStr(CurrentPlayTime);
                }
                }
        }

        /// <summary>
        /// Set when the thumb drag starts; PositionChangedCallBack ignores player positions while
        /// it is true, so the thumb is not pulled back mid-drag.
        /// </summary>
        public void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_IsDraggingVideoSilder = true;
        }

        /// <summary>
        /// Drag end and mouse release both hand the slider to SetDragCompletedToPlay, which seeks
        /// and clears the drag flag.
        /// </summary>
        public void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var slider = sender as Slider;

            if (slider != null)
                SetDragCompletedToPlay(slider);
        }
        public void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var slider = sender as Slider;
            if (slider != null)
                SetDragCompletedToPlay(slider);
        }
        /// <summary>
        /// Converts the released slider value to seconds and seeks there, and Seek clears the drag
        /// flag. If the length is still 0, the label is blanked, the slider is reset to 0 and the
        /// flag is cleared without seeking. Example: a value of 75 on a 200-second clip gives 150
        /// seconds, the label 02:30 and a seek to 150000 ms.
        /// </summary>
        private void SetDragCompletedToPlay(Slider slider)
        {
            //进度条松鼠的时候由拖动转换成播放状态
            //获取单个进度条对应的时间
            double secondsPerSliderStep = m_totalSeconds / 100d;
            //根据进度条的值转算为秒（value得值是1-100，播放总时间最大为303(5分钟))
            Int64 CurrentPlayTime = Convert.ToInt64(slider.Value * secondsPerSliderStep);
            //设置播放时间

            if (m_totalSeconds != 0)
            {
                CloudStartTime = ConvertLongToTimeStr(CurrentPlayTime);
                Seek(CurrentPlayTime);
            }
            else
            {
                CloudStartTime = "";
                slider.Value = 0;
                m_IsDraggingVideoSilder = false;
            }
        }
        /// <summary>
        /// 将秒数转换成本地时间格式
        /// </summary>
        /// <param name="seconds">秒</param>
        /// <returns></returns>
        private string ConvertLongToTimeStr(Int64 seconds)
        {
            // Formats seconds as mm:ss with two-digit padding. Minutes are not wrapped into hours,
            // so 125 gives 02:05 and 3725 gives 62:05.
            try
            {
                var min = seconds / 60;
                var second = seconds % 60;

                return (min < 10 ? "0" + min.ToString() : min.ToString()) + ":" + (second < 10 ? "0" + second.ToString() : second.ToString());
            }
            catch
            {
                return "00:00";
            }
        }

        #region 公共方法
        /// <summary>
        /// 获取2个数的最大公约数，s算法
        /// </summary>
        /// <param name="widthNum"></param>
        /// <param name="heightNum"></param>
        /// <returns></returns>
        private int GetMaxGys(int widthNum, int heightNum)
        {
            // Euclid's algorithm by remainders. For 1920 and 1080 the pairs go (1080, 840), (840,
            // 240), (240, 120), and the result is 120. A heightNum of 0 makes the first modulo
            // throw DivideByZeroException.
            int resNum = 1;
            while ((resNum = widthNum % heightNum) != 0)
            {
                widthNum = heightNum;
                heightNum = resNum;
            }
            return heightNum;
        }

        /// <summary>
        /// 判断网络是否可用
        /// </summary>
        private void CheckNetWork()
        {
            // Only shows a message when offline; callers carry on regardless of the result.
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }
        /// <summary>
        /// 展示错误提示
        /// </summary>
        private void ShowPlayErrorTip()
        {
            MessageBox_Ext.Show("视频无法播放，请重试！");
        }

        /// <summary>
        /// 设置播放界面UI交互状态
        /// </summary>
        /// <param name="uiType"></param>
        private void SetPlayUI(int uiType)
        {
            // Applies one of the seven UI states named in VideoUIType: 1 InitLoading, 2 Loading, 3
            // AutoPlay, 4 AutoPause, 5 Replay, 6 PlayAndPause and 7 Wait. Each case sets only the
            // flags it lists, so the others keep their previous values; case 4, for example,
            // leaves CanBePlayBtnControl and VideoValueEnabled as they were. Other numbers do
            // nothing. The changes go through the UI helper, so callers on player or network
            // threads can use it.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放页面的UI页面交互", () =>
            {
                switch (uiType)
                {
                    case 1:
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        VideoWait = false;
                        break;
                    case 2:
                        VideoWait = false;
                        Playing = false;
                        IsShowLoading = true;
                        IsShowBackground = false;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        VideoValueEnabled = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = false;
                        break;
                    case 3:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        VideoValueEnabled = true;
                        IsPauseEnable = false;
                        IsPlayAgainVisible = false;
                        break;
                    case 4:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        IsEnabledToolsBar = false;
                        IsPlayAgainVisible = false;
                        break;
                    case 5:
                        VideoWait = false;
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = true;
                        IsEnabledToolsBar = true;
                        CanBePlayBtnControl = false;
                        VideoValueEnabled = false;
                        CanBePlayAgainBtnControl = true;
                        IsPlayAgainVisible = true;
                        break;
                    case 6:
                        VideoWait = false;
                        Playing = true;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = true;
                        IsEnabledToolsBar = true;
                        VideoValueEnabled = true;
                        IsPlayAgainVisible = false;
                        break;
                    case 7:
                        VideoWait = true;
                        Playing = false;
                        IsShowLoading = false;
                        IsShowBackground = false;
                        CanBePlayBtnControl = false;
                        IsEnabledToolsBar = false;
                        VideoValueEnabled = false;
                        IsPlayAgainVisible = false;
                        break;
                    default:
                        break;
                }
            });
        }

        #endregion

        #region 播放器

        #region 初始化
        /// <summary>
        /// 播放器初始化
        /// </summary>
        private void Init()
        {
            // Creates a fresh player control on each load and subscribes to player 0's state and
            // business callbacks. It then sizes the control to the player grid, applies
            // SwitchMode(1) and adds it to the grid.
            UseFP = true;
            m_fastPlayerCtrl = new CyveNo.Styles.Controls.FastPlayerCtrl.FastPlayerCtrl<BlankLayer>();
            m_fastPlayerCtrl.GetPlayerFormCtl(0).PlayerStateChanged += PlayerStateChangedHandle;
            m_fastPlayerCtrl.GetPlayerFormCtl(0).BusinessCallback += BusinessCallBack;
            m_fastPlayerCtrl.Name = "fastPlayerCtrl";
            m_fastPlayerCtrl.Width = m_VideoWin.grPlayer.Width;
            m_fastPlayerCtrl.Height = m_VideoWin.grPlayer.Height;
            m_fastPlayerCtrl.Visibility = System.Windows.Visibility.Visible;
            m_fastPlayerCtrl.SwitchMode(1);
            m_VideoWin.grPlayer.Children.Add(m_fastPlayerCtrl);
            m_VideoWin.grPlayer.UpdateLayout();

            // The child count check only logs; playback still goes ahead.
            if (m_VideoWin.grPlayer.Children.Count == 0)
            {
                LogHelper.WriteLog("fastPlayerCtrl控件没有正确添加显示", LogType.Debug);
            }
        }
        #endregion

        /// <summary>
        /// 播放器播放
        /// </summary>
        private void PlayUrl(string playUrl)
        {
            //播放器播放视频
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空", LogType.Normal);
                return;
            }
            // Clears any weak-network tip left from a previous attempt.
            if (IsShowWeakNet)
            {
                IsShowWeakNet = false;
            }
            try
            {
                // Key, Iv and Start are reset on player 0 before every play call.
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Key", "");
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Iv", "");
                m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Start", 0);

                //国标35114视频流
                if (cameraItem.deviceSource == (int)DeviceSource.GB35114)
                {
                    //检验35114sdk是否初始化
                    if (MediaSdkHelper.GetInstance().MsgCheckMediaSdkInit() == false)//没有初始化
                    {
                        // Without an initialised 35114 SDK, playback is abandoned with no message:
                        // no tags are set, Play is not called and the labels are not updated.
                        return;
                    }

                    // The Ukey allows only m_UkeyMaxPlayCount GB35114 streams at once. When the
                    // current count has reached that limit, a prompt is shown and playback is not
                    // started.
                    if (Media35114Mgr.m_UkeyCurrentPlayCount >= Media35114Mgr.m_UkeyMaxPlayCount)
                    {
                        MessageBox_Ext.Show(
                            "当前Ukey最多支持" + Media35114Mgr.m_UkeyMaxPlayCount + "路GB35114设备同时播放，请先关闭其他设备播放后，再发起播放",
                            "Ukey提示");
                        return;
                    }

                    // Each Media35114Init tag passes one name and value pair; the device code is
                    // used for both the device id and the channel id.
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                    "fp/codec/security_level", Media35114Mgr.m_S_UkeyAuth?.data?.securityLevel
                    });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                        "fp/codec/device_id", DeviceCode
                    });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                        "fp/codec/channel_id", DeviceCode
                    });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                        "fp/codec/token", Media35114Mgr.m_UkeyToken
                    });

                    //叠加开始和结束时间
                    DateTime startTime = DateTime.Parse(CreateDateTime);
                    //注意结束时间的计算
                    DateTime endTime = startTime.AddSeconds(m_totalSeconds);
                    // Start and end times are sent as yyyy-MM-ddTHH:mm:ss. The start is parsed
                    // from CreateDateTime and the end adds m_totalSeconds to it. An unparsable
                    // CreateDateTime throws, the catch logs it, and Play is not called.
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                        "fp/codec/video_start_time", startTime.ToString("yyyy-MM-ddTHH:mm:ss")
                    });
                    m_fastPlayerCtrl.GetPlayer(0)?.SetTags("Media35114Init", new object[]
                    {
                        "fp/codec/video_end_time", endTime.ToString("yyyy-MM-ddTHH:mm:ss")
                    });
                }

                // Play is called on player 0 without a null check. An exception from it, like any
                // above, is only logged, and the method carries on to the length and labels.
                m_fastPlayerCtrl.GetPlayer(0).Play(playUrl, PlayType.HttpVedioFile);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }

            //获取总时间  
            if (m_totalSeconds < 1)
            {
                // GetDuration is in milliseconds. Only when no length is known yet is it divided
                // down to seconds, so 125400 ms becomes 125.
                m_totalSeconds = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
            }

            // Resets the elapsed count and the labels so the new clip starts at 00:00.
            m_currentSeconds = 0;
            //设置播放器属性
            SetVideoUIInfo();
        }
        //设置播放器播放相关属性
        private void SetVideoUIInfo()
        {
            // Puts the slider at 0, clears the pause flag and writes both labels; with a length of
            // 0 the end label reads 00:00.
            VideoValue = 0;
            IsPauseEnable = false;
            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
            CloudEndTime = ConvertLongToTimeStr(m_totalSeconds);
        }

        /// <summary>
        /// 播放器暂停
        /// </summary>
        private void Pause()
        {
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.GetPlayer(0).Pause();
            }
        }
        /// <summary>
        /// 播放器释放资源
        /// </summary>
        private void Dispose()
        {
            m_fastPlayerCtrl?.Release();
        }
        /// <summary>
        /// 拖动播放器进度条
        /// </summary>
        /// <param name="totalseconds"></param>
        private void Seek(Int64 totalseconds)
        {
            // The player takes milliseconds, so 150 seconds becomes 150000. The drag flag is
            // cleared here so that position updates resume.
            m_fastPlayerCtrl.GetPlayer(0).setVideoTime(totalseconds*1000);
            m_IsDraggingVideoSilder = false;
        }

        #endregion //播放器

        #region 视频播放
        private void QueryVideo()
        {
            // Shows the loading state and asks for the alert detail again. The request carries
            // this instance as its only extra argument, so the reply reaches the two-element
            // branch of CallBackGetMsgDataDetail, which plays the returned URL.
            SetPlayUI(2);

            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            //请求录像片段
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", detailModel.msgId);
            dic.Add("alertType", detailModel.MsgType.ToString());
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, dic,this);
        }
#endregion

        #region 播放视频

        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // The URL is only logged, masked through LogHelper.RetEncrptMsg, and the parameter is
            // not used to play, because QueryVideo fetches a fresh URL.
            LogHelper.WriteLog("播放地址:" + LogHelper.RetEncrptMsg(playUrl), LogType.Normal);

            QueryVideo();
        }
        //VLC"播放状态"的回调
        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            // Writes the event to the console and the debug log; no state changes.
            Console.WriteLine("视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Playing", LogType.Debug);
        }

        //VLC"开始播放"的回调
        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Opening", LogType.Debug);
        }

        //VLC"停止播放"的回调
        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Stopped", LogType.Debug);
        }

        //VLC"暂停缓冲"的回调
        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Corked", LogType.Debug);
        }

        //VLC"恢复缓冲"的回调
        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Uncorked", LogType.Debug);

        }

        //VLC"编码解码出错"的回调
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // A decode or playback error puts the UI in the replay state and tells the user.
            SetPlayUI(5);
            MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }

        //VLC"播放完毕"的回调
        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // Reaching the end also switches the UI to the replay state.
            SetPlayUI(5);
            Console.WriteLine("视频播放结束：EndReached playFinished");
        }

        #region FastPlayerHandle

        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine(string.Format("PlayerStateChangedHandle--{0}", playerStateType));

            // Each player state change is applied through the UI helper.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", () =>
            {
                switch (playerStateType)
                {
                    // End of clip: the replay state is applied, the end time is copied to the
                    // start label, the slider is set full and the replay gate is reopened.
                    case PlayerStateTypeEnum.PlayEnd:
                        this.SetPlayUI(5);
                        CloudStartTime = CloudEndTime;
                        VideoValue = 100;
                        _hadCompleted = true;
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "结束：" + playerStateType.ToString(), LogType.FocusDebug);
                        break;
                    // Setting new media resets the UI to its initial state with the slider at 0.
                    case PlayerStateTypeEnum.SetNew:
                        this.SetPlayUI(1);
                        VideoValue = 0;
                        IsPauseEnable = true;
                        CloudStartTime = "00:00";
                        break;
                    case PlayerStateTypeEnum.RequestError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：" + playerStateType.ToString(), LogType.FocusDebug);
                        break;
                    // Play and decode errors both show the replay state, check the network, show
                    // an error tip and then close the window.
                    case PlayerStateTypeEnum.PlayError:
                    case PlayerStateTypeEnum.DecodeMediaError:
                        this.SetPlayUI(5);
                        CheckNetWork();
                        ShowPlayErrorTip();
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：PlayError", LogType.FocusDebug);
                        this.m_VideoWin.Close();
                        break;
                    case PlayerStateTypeEnum.StopError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：" + playerStateType.ToString(), LogType.FocusDebug);
                        break;
                    case PlayerStateTypeEnum.MediaParsed:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：" + playerStateType.ToString(), LogType.FocusDebug);
                        break;
                    // Playing starts the autoplay state, which enables the slider and the play
                    // button.
                    case PlayerStateTypeEnum.Play:
                        this.SetPlayUI(3);
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：" + playerStateType.ToString(), LogType.FocusDebug);
                        break;
                    // NetOk means the stream is live: the watchdog is disarmed and disposed here,
                    // and the player's length is logged in seconds.
                    case PlayerStateTypeEnum.NetOk:
                        this.SetPlayUI(3);
                        long duration = m_fastPlayerCtrl.GetPlayer(0).GetDuration() / 1000;
                        if (timer != null)
                        {
                            timer.Enabled = false;
                            timer.Elapsed -= Timer_Elapsed;
                            timer.Dispose();
                        }
                        LogHelper.WriteLog(string.Format("{0}当前{1}播放视频{2}时长为：{3}", TitleStr, DeviceCode, LogHelper.RetEncrptMsg(currentUrl), duration), LogType.FocusDebug);
                        break;
                    case PlayerStateTypeEnum.WeakNetStart: //加载中...
                        this.IsShowWeakNet = true;
                        break;
                    // The end of a weak-network period makes no change here; the tip is cleared on
                    // the next PlayUrl or at the clip's end.
                    case PlayerStateTypeEnum.WeakNetEnd:
                        break;
                }
            });

        }

        /// <summary>
        /// Only SecondPositionChanged is handled, with its argument parsed as whole seconds, and
        /// every call returns null. A non-numeric argument makes Int64.Parse throw.
        /// </summary>
        private object BusinessCallBack(object method, object args)
        {
            if ("SecondPositionChanged" == method.ToString())
            {
                PositionChangedCallBack(Int64.Parse(args.ToString()));
            }
            return null;
        }

        /// <summary>
        /// 播放进度回调
        /// </summary>
        /// <param name="second"></param>
        private void PositionChangedCallBack(Int64 second)
        {
            // Positions are ignored during a drag so the thumb stays where the user holds it. They
            // are also skipped while either time label is blank.
            if (!m_IsDraggingVideoSilder)
            {
                Console.WriteLine("视频回调播放时间：" + second.ToString());
                m_currentSeconds = second;
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
                {
                    double secondPart = m_totalSeconds / 100d;

                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", () =>
                    {
                        if (secondPart > 0)
                        {
                            // Example: for a 300-second clip secondPart is 3, so second 149 gives
                            // 49.67, which Convert.ToInt32 rounds to 50, and the slider shows 51.
                            // Second 299 rounds to 100, and because 101 would pass the top, the
                            // value stays 100.
                            double vValue = second / secondPart;
                            VideoValue = Convert.ToInt32(vValue) + 1 <= 100 ? Convert.ToInt32(vValue) + 1 : Convert.ToInt32(vValue);
                        }
                        // The label runs one second ahead of the reported position, so second 149
                        // reads 02:30. Once that would reach the length, the slider value decides
                        // whether the clip is treated as finished.
                        if (m_currentSeconds + 1 < m_totalSeconds)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
                        }
                        else
                        {
                            // At 100, the total time is shown, the replay gate is reopened and the
                            // replay state is applied; below 100, the label shows the exact
                            // second.
                            if (VideoValue >= 100)
                            {
                                CloudStartTime = ConvertLongToTimeStr(m_totalSeconds);
                                _hadCompleted = true;
                                SetPlayUI(5);
                                if (IsShowWeakNet)
                                {
                                    IsShowWeakNet = false;
                                }
                            }
                            else
                            {
                                CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
                            }
                        }
                    });
                }
            }

        }
        #endregion
        #endregion

        private void Playback(object obj)
        {
            // Hands the alert, its type name and the list to the playback view, then closes this
            // window.
            AlarmMessageMgr.GotoPlayBack(detailModel, detailModel.MsgTypeName, msgMoveModelList);

            m_VideoWin.Close();
        }
        private void VoiceIntercom(object obj)
        {
        }

        private void Preview(object obj)
        {
            // Opens live view for the camera item as filled in by the device info, then closes
            // this window.
            AlarmMessageMgr.GotoPreView(cameraItem);
            m_VideoWin.Close();
        }

        private void RefreshExcute(object obj)
        {
            // Takes the same path as replay, but without its network check or gate: the loading
            // state is shown and a new detail request is sent.
            QueryVideo();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="obj"></param>
        private void Next(object obj)
        {
            // The current index comes from detailModel.Index only when its msgId is present in the
            // list. Otherwise it stays 0, and the lookup below searches for index 1. Indexes are
            // compared as strings, so "5" leads to "6".
            int index = 0;
            foreach (var item in msgMoveModelList)
            {
                if (item.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            index++;
            var nextMsg = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var dto = new MsgDataSortDto();
            string param = "";
            // A found neighbour is packed into a DTO and flattened by BuildSortArrStr into param,
            // and this window is closed before the neighbour's detail is requested. The request
            // carries the row, param and this instance, so the reply lands in the four-element
            // branch of CallBackGetMsgDataDetail.
            if (nextMsg != null)
            {
                dto.createTime = nextMsg.createTime;
                dto.id = nextMsg.msgId;
                dto.alertType = nextMsg.MsgType.ToString();
                dto.deviceCode = nextMsg.DeviceCode;
                dto.deviceName = nextMsg.DeviceName;
                dto.alertSource = nextMsg.alertSource.ToString();
                dto.featureId = nextMsg.featureId.ToString();
                dto.msg_req_no = nextMsg.msgReqNo;
                param = BuildSortArrStr(dto);

                m_VideoWin.Close();
            }
            else
            {
                // Without a next row, a last-page tip is shown, and a 3-second timer hides it
                // again through the UI helper.
                m_VideoWin.lastPageTip.Visibility = Visibility.Visible;
                m_VideoWin.lastPageTipLb.Content = "已是最后一页";
                System.Timers.Timer m_responseTimeOut = new System.Timers.Timer() { Interval = 3000 };
                m_responseTimeOut.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情当前已是首页", () =>
                    {
                        m_VideoWin.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                m_responseTimeOut.Start();
                return;
            }
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            //请求录像片段
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", nextMsg.msgId);
            dic.Add("alertType", nextMsg.MsgType.ToString());
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, dic, nextMsg,param,this);

        }
        private string BuildSortArrStr(MsgDataSortDto alertInfoDto)
        {
            // Reads eight DTO properties by name in a fixed order, turns nulls into empty strings
            // and joins the values with commas. Example: id m1 and alertType 2 with all others
            // null give "m1,2,,,,,,". If reading a property throws, the error is logged and only
            // the values gathered so far are joined.
            List<string> dataArr = new List<string>();
            List<string> sortArr = new List<string> { "id", "alertType", "deviceCode", "deviceName", "createTime", "alertSource", "featureId", "msg_req_no" };
            PropertyValue<MsgDataSortDto> refValue = new PropertyValue<MsgDataSortDto>(alertInfoDto);
            try
            {
                foreach (string t in sortArr)
                {
                    string value = refValue.Get(t) == null ? "" : refValue.Get(t).ToString();
                    dataArr.Add(value);
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("处理AlertInfoDto 出现未知异常:" + ex.Message, LogType.Error);
            }
            return string.Join(",", dataArr);
        }
        private void Pre(object obj)
        {
            // Uses the same index lookup as Next. Rows are counted in pages of 20, so an index of
            // 1, 21 or 41 is treated as the first of its page, and only the first-page tip is
            // shown.
            int index = 0;
            foreach (var item in msgMoveModelList)
            {
                if (item.msgId == detailModel.msgId)
                {
                    index = Convert.ToInt32(detailModel.Index);
                }
            }
            if (index % 20 == 1)
            {
                m_VideoWin.lastPageTip.Visibility = Visibility.Visible;
                m_VideoWin.lastPageTipLb.Content = "当前已是首页";
                System.Timers.Timer m_responseTimeOut = new System.Timers.Timer() { Interval = 3000 };
                m_responseTimeOut.Elapsed += (ss, ee) =>
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸告警详情最后一页", () =>
                    {
                        m_VideoWin.lastPageTip.Visibility = Visibility.Collapsed;
                    });
                };
                m_responseTimeOut.Start();
                return;
            }

            // An index of 0 from a missing row becomes -1, which matches nothing, so the method
            // returns without a request.
            index--;
            var previousMsg = msgMoveModelList.FirstOrDefault(p => p.Index == index.ToString());
            var dto = new MsgDataSortDto();
            string param = "";
            if (previousMsg != null)
            {
                dto.createTime = previousMsg.createTime;
                dto.id = previousMsg.msgId;
                dto.alertType = previousMsg.MsgType.ToString();
                dto.deviceCode = previousMsg.DeviceCode;
                dto.deviceName = previousMsg.DeviceName;
                dto.alertSource = previousMsg.alertSource.ToString();
                dto.featureId = previousMsg.featureId.ToString();
                dto.msg_req_no = previousMsg.msgReqNo;
                param = BuildSortArrStr(dto);
                m_VideoWin.Close();
            }
            else
            {
                return;
            }

            // From here the flow matches Next.
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            //请求录像片段
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", previousMsg.msgId);
            dic.Add("alertType", previousMsg.MsgType.ToString());
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, dic, previousMsg, param,this);
        }

        private void Feedback(object obj)
        {
            // Sends the alert id as an error report. The listener is added just before the post,
            // and the reply goes to SubmitErrorAlertCallback.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", detailModel.msgId);
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, SubmitErrorAlertCallback);
            DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID, IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._URL, dic);
        }

        private void SubmitErrorAlertCallback(object pArg)
        {
            // Listeners for the submit ID are cleared first. When called off the UI thread, the
            // method then re-runs itself through the dispatcher, so the message boxes below are
            // shown from the UI thread.
            EventMgr.ClearListener(IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert._ID);
            if (Application.Current.Dispatcher.CheckAccess() == false)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    SubmitErrorAlertCallback(pArg);
                }));
                return;
            }

            // A null reply is reported as a network error and a non-zero code shows the server's
            // message; only code 0 confirms the feedback.
            if (pArg == null)
            {
                MessageBox_Ext.Show("网络请求错误");
                return;
            }

            IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert dataModel = pArg as IModelDataHandle.NetData.AlroRen.S_SubmitErrorAlert;
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            MessageBox_Ext.Show("已反馈结果");
        }

        private void CallBackGetMsgDataDetail(object pArg)
        {
            // Handles alert detail replies in two shapes: four elements (reply, row, param,
            // requester) from Pre and Next, and two elements (reply, requester) from QueryVideo.
            // In both shapes, replies whose requester is another instance are ignored.
            if (pArg == null)
            {
                return;
            }
            object[] arg = pArg as object[];
            if (arg == null)
            {
                return;
            }

            IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel = arg[0] as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3;
            if (dataModel == null)
            {
                return;
            }

            if (arg.Count() == 4)
            {
                MsgMoveModel curRow = arg[1] as MsgMoveModel;
                string param = arg[2] as string;
                int msgType = curRow.MsgType;
                var targetVM = arg[3] as VideoVM;
                if (targetVM != this)
                {
                    return;
                }
                //取消监听这些消息
                DrareTra.Event.EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);

                // The work continues through the UI helper. A failed code shows the server's
                // message and re-enables the row's detail action before returning.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
                {
                    if (dataModel.code != (int)ApiCode.ApiSuccess)
                    {
                        NetDataCommon.ShowNetMsg(dataModel);
                        curRow.IsDetailEnable = true;
                        return;
                    }

                    if (dataModel.data != null && dataModel.data.@params != null)
                    {
                        switch (msgType)
                        {
                            case (int)MsgContentType.CModel://区域入侵
                            case (int)MsgContentType.ACrossLine://越界入侵告警
                            case (int)MsgContentType.LCModel:
                                {
                                    // For the three listed message types, the clip length is
                                    // computed from the file name, and an empty download URL means
                                    // the cloud clip is not ready yet. Other types only re-enable
                                    // the row.
                                    var cloudFileName = dataModel.data.@params.cloudFileName;
                                    GetDuation(cloudFileName);

                                    if (string.IsNullOrWhiteSpace(dataModel.data.@params.cloudFileDownUrl))
                                    {
                                        MessageBox_Ext.Show("云存视频暂未生成，请5分钟后再来查看");
                                    }
                                }
                                break;                           
                        }
                    }
                    curRow.IsDetailEnable = true;
                });
            }
            else if (arg.Count() == 2)
            {
                if ( arg[1] as VideoVM != this)
                {
                    return;
                }

                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
                {
                    if (dataModel.code != (int)ApiCode.ApiSuccess)
                    {
                        // A failed code shows the server's message and puts the window in the wait
                        // state, with the play controls disabled.
                        NetDataCommon.ShowNetMsg(dataModel);
                        SetPlayUI(7);
                        return;
                    }

                    if (dataModel.data != null && dataModel.data.@params != null)
                    {
                        if (string.IsNullOrWhiteSpace(dataModel.data.@params.cloudFileDownUrl))
                        {
                            MessageBox_Ext.Show("云存视频暂未生成，请5分钟后再来查看");
                            SetPlayUI(7);
                        }
                        else
                        {
                            // The new URL is played directly; currentUrl is not updated here, so
                            // log lines keep naming the URL given to the constructor.
                            this.PlayUrl(dataModel.data.@params.cloudFileDownUrl);
                            try
                            {
                                // Re-arms the 30-second watchdog for the new play. If the timer
                                // was already disposed by NetOk or by its own elapse, enabling it
                                // throws ObjectDisposedException, and the catch builds a new
                                // one-shot timer with the same handler.
                                timer.Enabled = true;
                            }
                            catch (Exception ex)
                            {
                                timer = new System.Timers.Timer(30000);
                                timer.Elapsed += Timer_Elapsed;
                                timer.AutoReset = false;
                                timer.Enabled = true;
                            }
                        }
                    }
                });
            }
        }

        // members carried over from VideoVM.2.cs, a repeat of this class left out of the build
        //1.公共属性
        public readonly string Core;
        /// <summary>
        /// Reads the Core setting from the executable's configuration file first. Without a Core
        /// entry the settings indexer yields null and reading Value throws, so the view model is
        /// not built. The rest follows the first constructor, except that the paging list stays the
        /// empty collection from the field initializer, TreeNodeType is set to 3, and the Pre, Next
        /// and Feedback commands are not created.
        /// </summary>
        public VideoVM(CyveNo.Views.VideoWindow videoWindow, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel, MsgMoveModel m_detailModel, long duration = 0)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Core = config.AppSettings.Settings["Core"].Value;

            
            CloudStartTime = CloudEndTime = "00:00";
            //ViewModel赋值
            m_VideoWin = videoWindow;
            detailModel = m_detailModel;
            currentUrl = dataModel.data.@params.cloudFileDownUrl;
            //命令
            VideoWinLoadCmd = new CommandBase(VideoWinLoadExcute, null);
            VideoWinClosedCmd = new CommandBase(VideoWinClosedExcute, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
            VideoPauseCommand = new CommandBase(VideoPauseExcute, null);
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute, null);
            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            RefreshCmd = new CommandBase(RefreshExcute, null);

            DeviceCode = m_detailModel.DeviceCode;
            DeviceName = m_detailModel.DeviceName;
            IsMsgBar = m_detailModel.IsMsgBar;
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            if (!string.IsNullOrEmpty(m_detailModel.MsgTypeName))
            {
                TitleStr = m_detailModel.MsgTypeName;
            }
            CreateDateTime = m_detailModel.createTime;
            if (duration > 0)
            {
                m_totalSeconds = duration;
            }
            timer = new System.Timers.Timer(30000);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.AutoReset = false;
            timer.Enabled = false;
        }
        private void PositionChangedCallBack(int frame, Int64 second)
        {
            // Same progress logic as the one-argument PositionChangedCallBack, written as an
            // else-if chain and using the VideoUIType.Replay constant, which is 5.
            if (!m_IsDraggingVideoSilder)
            {
                Console.WriteLine("视频回调播放时间：" + second.ToString());
                m_currentSeconds = second;
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
                {
                    var secondPart = m_totalSeconds / 100d;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度",()=>
                    {
                        if (secondPart > 0)
                        {
                            double secondIndex = second / secondPart;
                            VideoValue = Convert.ToInt32(secondIndex) + 1 <= 100 ? (Convert.ToInt32(secondIndex) + 1) : Convert.ToInt32(secondIndex);
                        }
                        if (m_currentSeconds + 1 < m_totalSeconds)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
                        }
                    else if (VideoValue >= 100)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_totalSeconds);
                            _hadCompleted = true;
                            SetPlayUI(VideoUIType.Replay);
                            if (IsShowWeakNet)
                            {
                                IsShowWeakNet = false;
                            }
                        }
                        else
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Names for the state numbers that SetPlayUI accepts; the values match its case labels one
        /// to one.
        /// </summary>
        private static class VideoUIType
        {
            public const int InitLoading = 1;
            public const int Loading = 2;
            public const int AutoPlay = 3;
            public const int AutoPause = 4;
            public const int Replay = 5;
            public const int PlayAndPause = 6;
            public const int Wait = 7;
        }
    }
}
