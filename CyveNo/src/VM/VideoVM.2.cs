/*
 * Plays the cloud-stored video clip for one alarm message in a window and shows details about the
 * device that raised it. The constructor takes the clip URL, device code and optional duration
 * from the message models, and it prepares a 30-second one-shot timer. The load command then
 * builds the player, starts the clip and starts that timer. It also sends HTTP requests whose
 * replies come back through EventMgr listeners: device info (which then triggers the device's
 * tree-path request) and channel ability. Player state events and a static position event update
 * the bound progress, time and button properties through SetPlayUI and UI-thread invokes. The
 * first rendered frame stops the timer, but if the timer fires first it reports the problem and
 * closes the window. Replay and refresh request the alarm detail again and play the URL it
 * returns, and closing the window removes the listeners and position handler, releases the player
 * and disposes the timer.
 */
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.ResponseModel;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using CyveNo.Event;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views;

namespace CyveNo.VM
{
    /// <summary>
    /// View model behind VideoWindow. Every bindable property below follows one pattern: it stores
    /// the value into its backing field, then raises OnPropertyChanged so the bound control
    /// updates, without comparing the old and new values.
    /// </summary>
    public class VideoVM : ViewModelBase
    {
        //1.公共属性
        public readonly string Core;
        /// <summary>
        /// Parent path of the device in the tree, written only by OnDeviceFullPath on the UI
        /// thread. It is null when no path could be built.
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
        public bool UseFP
        {
            get => _useFP;
            set
            {
                _useFP = value;
                OnPropertyChanged(() => UseFP);
            }
        }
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
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }
        /// <summary>
        /// Only the Wait UI state sets this to true; CallBackGetMsgDataDetail chooses that state
        /// when the alarm detail request returns a non-zero code.
        /// </summary>
        public bool VideoWait
        {
            get => _videoWait;
            set
            {
                _videoWait = value;
                OnPropertyChanged(() => VideoWait);
            }
        }
        public string CreateDateTime
        {
            get => _CreateDateTime;
            set
            {
                _CreateDateTime = value;
                OnPropertyChanged(() => CreateDateTime);
            }
        }

        /// <summary>
        /// Elapsed-time label in mm:ss form. It is also written while the slider is dragged, and it
        /// is cleared to an empty string when a drag ends with no known duration, which makes
        /// PositionChangedCallBack skip updates until the label is set again.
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
        /// Total-duration label, filled from m_totalSeconds in SetVideoUIInfo. At PlayEnd the
        /// elapsed label is copied from it.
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
        /// <summary>
        /// Slider position on a 0–100 scale, not in seconds; seconds = VideoValue × m_totalSeconds
        /// / 100.
        /// </summary>
        public int VideoValue
        {
            get => _VideoValue;
            set
            {
                _VideoValue = value;
                OnPropertyChanged(() => VideoValue);
            }
        }
        public bool VideoValueEnabled
        {
            get => _videoValueEnabled;
            set
            {
                _videoValueEnabled = value;
                OnPropertyChanged(() => VideoValueEnabled);
            }
        }
        public bool CanBePlayBtnControl
        {
            get => _canBePlayBtnControl;
            set
            {
                _canBePlayBtnControl = value;
                OnPropertyChanged(() => CanBePlayBtnControl);
            }
        }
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
        /// The pause command toggles this before calling Pause(). SetVideoUIInfo and the AutoPlay
        /// state reset it to false, and the Nothing player state sets it to true.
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
        /// Set by the WeakNet player state. It is cleared when a new URL is played and when the
        /// position callback reaches the end of the clip.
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
        public string TitleStr
        {
            get => _titleStr;
            set
            {
                _titleStr = value;
                OnPropertyChanged(() => TitleStr);
            }
        }
        /// <summary>
        /// Copied from the message model. When true, closing the window raises
        /// NotifyMsgDeleteChange with that model.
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
        /// <summary>
        /// All commands are created in the constructor with a null second argument, and the window
        /// binds to them.
        /// </summary>
        public CommandBase VideoWinLoadCmd { get; set; }
        public CommandBase VideoWinClosedCmd { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }
        public CommandBase VideoPauseCommand { get; set; }
        public CommandBase VideoPlayAgainCommand { get; set; }
        public CommandBase VoiceIntercomCommand { get; set; }
        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }
        public CommandBase RefreshCmd { get; set; }


        /// <summary>
        /// The order of steps matters: Init must create m_fastPlayerCtrl before PlayUrl runs,
        /// because PlayUrl only logs and returns without it. The watchdog timer starts after
        /// playback is requested and is expected to be stopped by the FirstRenderSuccess state.
        /// Listeners are registered before the two requests are sent so that their replies are
        /// handled; both requests carry only the device code.
        /// </summary>
        private void VideoWinLoadExcute(object obj)
        {
            SetPlayUI(VideoUIType.InitLoading);
            Init();
            SetPlayUI(VideoUIType.Loading);
            PlayUrl(currentUrl);
            timer.Enabled = true;
            // The full-path listener is registered here, but its request is sent from
            // CallBackDeviceInfo once the device info has arrived.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("deviceCode", DeviceCode);

            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceInfoInMessage._URL, para);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, para);
        }

        /// <summary>
        /// Message this window was opened for. Its msgId and msgType are the parameters of every
        /// QueryVideo request, and the model is passed back out on close when IsMsgBar is true.
        /// </summary>
        private MsgMoveModel detailModel = new MsgMoveModel();
        /// <summary>
        /// Gates the play-again button. It starts true so the first press is accepted, that press
        /// clears it, and it becomes true again only when the player reports PlayEnd or the
        /// position callback reaches the end; any press in between is only logged.
        /// </summary>
        private bool _hadCompleted = true;
        /// <summary>
        /// Clip URL taken from the alarm detail passed to the constructor. It is played once on
        /// load and otherwise only logged, because replay and refresh fetch a new URL.
        /// </summary>
        private string currentUrl = string.Empty;
        private string _devicePath = "";
        /// <summary>
        /// Flips the pause flag and then calls Pause(). Any exception is logged and swallowed so
        /// that a failing player call does not escape the command.
        /// </summary>
        private void VideoPauseExcute(object obj)
        {
            try
            {
                IsPauseEnable = !IsPauseEnable;
                LogHelper.WriteLog($"设置视频是否暂停：{IsPauseEnable}", LogType.DEBUG);
                Pause();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置视频暂停播放发生异常！" + ex.ToString(), LogType.ERROR);
            }
        }
        private void VideoWinClosedExcute(object obj)
        {
            // Notifies the message list about this message only when the window was opened from
            // the message bar.
            if (IsMsgBar)
            {
                EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
            }
            // Removes every listener this class adds, including the alarm-detail listener that
            // only QueryVideo registers. The static VLCActions handler must be detached as well,
            // because a static event keeps holding the delegate and would keep calling this view
            // model after the window closes.
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            VLCActions.SecondPositionChangedHandler -= PositionChangedCallBack;
            try
            {
                // Releases the player first, then stops and disposes the timer. Removing the
                // Elapsed handler with a newly created delegate works because delegate equality
                // compares the target and the method. Any exception in these steps is logged.
                Dispose();
                if (timer != null)
                {
                    timer.Enabled = false;
                    timer.Elapsed -= new System.Timers.ElapsedEventHandler(Timer_Elapsed);
                    timer.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("关闭窗口发生异常：" + ex.ToString(), LogType.ERROR);
            }
        }
        /// <summary>
        /// Clears the window's always-on-top flag when the window loses activation.
        /// </summary>
        private void RalleRel_Deactivated(object sender) => (m_VideoWin as VideoWindow).Topmost = false;

        /// <summary>
        /// 重新播放按钮
        /// </summary>
        /// <param name="obj"></param>
        private void VideoPlayAgainExcute(object obj)
        {
            // Checks the network first; when offline it only shows a message. Otherwise the
            // _hadCompleted guard lets one request through and logs repeated presses until
            // playback ends. SetVideoUIToReadyPlay only logs the currentUrl argument and then
            // requests a fresh URL.
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
            if (_hadCompleted)
            {
                _hadCompleted = false;
                SetVideoUIToReadyPlay(currentUrl);
            }
            else
            {
                LogHelper.WriteLog($"重新播放对象为空或连点按钮：{_hadCompleted}！", LogType.WARN);
            }
        }
        // 获取设备在树中父路径
        private void OnDeviceFullPath(object pArg)
        {
            // Returns quietly on a null or differently typed payload. A non-zero code shows the
            // server message and leaves DevicePath unchanged.
            if (pArg == null)
            {
                return;
            }
            if (!(pArg is IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath dataModel))
            {
                return;
            }
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            // Builds the path by ordering the nodes from the root down. Example: nodes A(id 1, pid
            // 0), B(id 2, pid 1) and C(id 3, pid 2); A's pid 0 matches no id, so the walk starts
            // from pid 0 and picks A, then B, then C, giving "A > B > C".
            if (dataModel.data?.Count > 0)
            {
                List<NetDataGroupInfo> nodeMsgGroupInfoListOrder = new List<NetDataGroupInfo>();
                //取出第一个父节点
                var pid = "";
                int allDeviceCount = dataModel.data.Count;
                // Any node whose parent id does not appear among the ids is a root candidate; when
                // there are several, the last one in list order wins.
                foreach (NetDataGroupInfo note in dataModel.data)
                {
                    //查询父节点
                    var result = dataModel.data.Find(t => t.id == note.pid);
                    if (result == null)
                    {
                        pid = note.pid;
                    }
                }
                //循环查询子节点
                do
                {
                    // Each pass takes the first node whose pid equals the current pid, so only one
                    // child per level is followed. The loop runs exactly data.Count times, which
                    // is enough for a chain that uses every node, and a pass that finds nothing
                    // adds nothing.
                    var resultNewList = dataModel.data.Find(t => t.pid == pid);
                    if (resultNewList != null)
                    {
                        //更新pid
                        pid = resultNewList.id;
                        //节点加入排序后的新列表中
                        nodeMsgGroupInfoListOrder.Add(resultNewList);
                    }
                    allDeviceCount--;
                } while (allDeviceCount > 0);
                string path = string.Join(" > ", nodeMsgGroupInfoListOrder.Select(t => t.name));
                // DevicePath is bound to the UI, so it is set through the UI-thread helper. An
                // empty join, meaning no node was found under the root pid, becomes null.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", ()=>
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
                // A reply with no path data also clears DevicePath.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", ()=>
                {
                     DevicePath = null;
                });
            }
        }
        // 判断设备支持的视频播放比例
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            if (!(pArg is IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility dataModel))
            {
                return;
            }
            // Only a channelAbility of 1 changes anything: it widens the window and its
            // player-related children to fixed sizes, while other values keep the layout. The same
            // widths are applied for each matching item, so several matching items give the same
            // result as one.
            if (dataModel.deviceList!=null&&dataModel.deviceList.Count > 0)
            {
                foreach(IModelDataHandle.ResponseModel.NetDataDeviceAbility item in dataModel.deviceList)
                {
                    switch (item.channelAbility)
                    {
                        //当设备支持接收长画幅视频 重新设置云存控件的宽度
                        case 1:
                            m_VideoWin.Width = 1480;
                            m_VideoWin.grPlayer.Width = 1460;
                            m_VideoWin.grToolsBar.Width = 1490;
                            m_VideoWin.WeakNetTip.Width = 1460;
                            m_VideoWin.defaultBackGround.Width = 1460;
                            m_VideoWin.LoadBackGround.Width = 1460;
                            m_VideoWin.RefreshBackGround.Width = 1460;
                            m_VideoWin.videoSilder.Width = 1704;
                
                            break;
                        default:
                            break;
                
                    }
                    // Adds a TalleViaLog entry with code 30001 for every item in the list,
                    // whatever its ability.
                    TalleViaLogHelper.AddTalleViaLog(dataModel, "30001",IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, "", DeviceCode);
                    
                }
            }
            // Code 10002 is checked only after the list is processed, so a reply that carries both
            // a list and this code still resizes the window before the message is shown. Other
            // non-zero codes produce no message here.
            if (dataModel.code == 10002)
            {
                
                NetDataCommon.ShowNetMsg(dataModel);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" +JsonHelper.JsonSerializerByObj(dataModel));
                return;
            }
        }
        /// <summary>
        /// Camera description handed to playback and preview navigation. The constructor sets its
        /// id, name and node type 3, and CallBackDeviceInfo sets the remaining fields.
        /// </summary>
        CyveNo.ViewModels.CameraItemVM cameraItem = new CameraItemVM();
        private void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            if (!(pArg is IModelDataHandle.NetData.CloudEyes.S_GetDeviceInfoInMessage dataModel))
            {
                return;
            }
            // A non-zero code shows the server message and returns here, so the tree-path request
            // is never sent.
            if (dataModel.code != 0)
            {
                NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            // The camera fields are assigned on the UI thread through the helper.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("根据消息体中的设备提供设备相关信息", async () =>
            {
                cameraItem.fwVersion = dataModel.data.fwVersion;
                cameraItem.cloudStatus = dataModel.data.cloudStatus;
                cameraItem.deviceSource = dataModel.data.deviceSource;
                cameraItem.onlineStatus = dataModel.data.onlineStatus;
                cameraItem.SourceTypeFlag = dataModel.data.sourceTypeFlag;
                cameraItem.treeType = dataModel.data.treeType + "";
                


            });
            // The tree-path request follows the device-info reply and passes cameraItem.treeType,
            // as read at this point, as its type parameter. Its answer arrives in
            // OnDeviceFullPath.
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("deviceCode", DeviceCode);
            para.Add("type", cameraItem.treeType);
            HttpMgr.SendGet(IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceFullPath._URL, para);
           
        }
        /// <summary>
        /// Requires a Core entry in the executable's appSettings, which is read once here.
        /// dataModel.data.@params must be present, because its cloudFileDownUrl becomes currentUrl.
        /// </summary>
        public VideoVM(CyveNo.Views.VideoWindow videoWindow, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3 dataModel, MsgMoveModel m_detailModel, long duration = 0)
        {
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Core = cfa.AppSettings.Settings["Core"].Value;

            
            // Both labels start at 00:00 until SetVideoUIInfo fills them from the real values.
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
            // Playback and Preview navigate with this cameraItem, so it starts with this device's
            // id, name and node type 3.
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            // TitleStr keeps its default value when the message has no type name.
            if (!string.IsNullOrEmpty(m_detailModel.MsgTypeName))
            {
                TitleStr = m_detailModel.MsgTypeName;
            }
            CreateDateTime = m_detailModel.createTime;
            // A positive duration, in seconds, is used as the clip length. With zero, PlayUrl asks
            // the player for the length instead.
            if (duration > 0)
            {
                m_totalSeconds = duration;
            }
            // Watchdog for a clip that never renders: 30000 ms, one-shot because AutoReset is
            // false, and disabled until the load handler or a fresh detail reply enables it.
            timer = new System.Timers.Timer(30000);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.AutoReset = false;
            timer.Enabled = false;
        }
        /// <summary>
        /// Fires on a thread-pool thread when 30 seconds pass without FirstRenderSuccess. It shows
        /// the error, disposes the timer and closes the window through the UI-thread helper,
        /// because Close must run on the window's thread.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
             MessageBox_Ext.Show("当前视频源存在问题，无法渲染画面！");
            timer.Elapsed -= new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.Dispose();
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭窗口", () =>
            {
                (m_VideoWin as VideoWindow).Close();
            });
        }



        /// <summary>
        /// While the thumb is dragged, shows the time under it without seeking. The slider runs
        /// from 0 to 100, so one step is m_totalSeconds / 100 seconds; for a 120-second clip, value
        /// 25 gives 25 × 1.2 = 30 seconds, shown as 00:30. With a zero duration the label is left
        /// alone.
        /// </summary>
        public void videoSilder_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_IsDraggingVideoSilder)
            {
                double secondIndex = Convert.ToDouble(m_totalSeconds / 100d);
                long seconds = Convert.ToInt64(e.NewValue * secondIndex);
                if (secondIndex != 0)
                {
                    CloudStartTime = ConvertLongToTimeStr(seconds);
                }
            }
        }

        public DateTime DtSeekTime;
        /// <summary>
        /// True from DragStarted until a seek or a zero-duration reset. While it is set,
        /// ValueChanged shows the thumb's time and PositionChangedCallBack ignores player
        /// positions, so they do not move the slider under the mouse.
        /// </summary>
        public bool m_IsDraggingVideoSilder = false;
        public void videoSilder_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_IsDraggingVideoSilder = true;
        }
        /// <summary>
        /// Both drag completion and mouse-up on the slider go through SetDragCompletedToPlay, so a
        /// click on the track also seeks.
        /// </summary>
        public void videoSilder_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (sender is System.Windows.Controls.Slider slider)
            {
                SetDragCompletedToPlay(slider);
            }
        }
        public void videoSilder_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Slider slider)
            {
                SetDragCompletedToPlay(slider);
            }
        }

        /// <summary>
        /// Converts the slider value to seconds the same way as ValueChanged and seeks there; for
        /// example, value 50 on a 90-second clip seeks to 45 s and shows 00:45. With a zero
        /// duration there is nothing to seek, so the label and slider are reset and dragging ends
        /// here, while Seek clears the drag flag in the other branch.
        /// </summary>
        private void SetDragCompletedToPlay(System.Windows.Controls.Slider slider)
        {
            double secondIndex = Convert.ToDouble(m_totalSeconds / 100d);
            long seconds = Convert.ToInt64(slider.Value * secondIndex);
            if (m_totalSeconds != 0)
            {
                CloudStartTime = ConvertLongToTimeStr(seconds);
                Seek(seconds);
            }
            else
            {
                CloudStartTime = "";
                slider.Value = 0;
                m_IsDraggingVideoSilder = false;
            }
        }
        /// <summary>
        /// Formats seconds as two-digit minutes and seconds; for example, 75 gives 01:15. Minutes
        /// are not wrapped into hours, so 3725 gives 62:05.
        /// </summary>
        private string ConvertLongToTimeStr(long seconds)
        {
            try
            {
                var minute = seconds / 60;
                var mSeonds = seconds % 60;
                return (minute < 10 ? ("0" + minute) : minute.ToString()) + ":" + (mSeonds < 10 ? ("0" + mSeonds) : mSeonds.ToString());
            }
            catch
            {
                return "00:00";
            }
        }
        /// <summary>
        /// 计算最大公约数
        /// </summary>
        /// <param name="widthNum"></param>
        /// <param name="heightNum"></param>
        /// <returns></returns>
        private int GetMaxGys(int widthNum, int heightNum)
        {
            // Euclid's algorithm: for 1920 and 1080 the remainders run 840, 240, 120, 0, so 120 is
            // returned. A heightNum of zero makes the first % throw DivideByZeroException.
            int remainder = 1; // 辗转相除法的余数  
            while ((remainder = widthNum % heightNum) != 0)
            {
                widthNum = heightNum;
                heightNum = remainder;
            }
            return Convert.ToInt32(heightNum);
        }
        private void CheckNetWork()
        {
            // Shows the offline message when there is no connection, but it does not stop the
            // caller, so in the PlayError case the play-error tip still follows.
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
        }
        private void ShowPlayErrorTip()
        {
            MessageBox_Ext.Show("视频无法播放，请重试！");
        }

        /// <summary>
        /// Codes passed to SetPlayUI; each one selects a fixed set of control flags.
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

        /// <summary>
        /// Applies one UI state on the UI thread. Each case writes only the flags it lists, so all
        /// other flags keep their last values; for example, InitLoading leaves CanBePlayBtnControl
        /// and VideoValueEnabled as they were. Codes outside 1–7 change nothing.
        /// </summary>
        private void SetPlayUI(int uiType)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放页面的UI页面交互", ()=>
            {
                switch (uiType)
                {
                    case VideoUIType.InitLoading:
                        Playing = false;//初始化状态是未播放的
                        IsShowLoading = false;//隐藏loading控件
                        IsShowBackground = true;//显示播放器背景
                        IsEnabledToolsBar = false;//禁用工具栏按钮
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        VideoWait = false;//取消遮罩控件显示
                        break;
                    case VideoUIType.Loading:
                        VideoWait = false;//取消遮罩控件显示
                        Playing = false;//初始化状态是未播放的
                        IsShowLoading = true;//显示正在加载中
                        IsShowBackground = false;//隐藏播放器背景画面
                        IsEnabledToolsBar = true;//启用工具栏按钮
                        CanBePlayBtnControl = false;//禁用播放按钮
                        VideoValueEnabled = false;//禁用进度条
                        CanBePlayAgainBtnControl = true;//启用重新播放按钮
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        break;
                    case VideoUIType.AutoPlay:
                        Playing = true;//设置播放状态
                        IsShowLoading = false;//关闭是否显示正在加载中文字
                        IsShowBackground = false;//关闭是否显示填充背景
                        CanBePlayBtnControl = true;//启用播放按钮
                        IsEnabledToolsBar = true;//启用工具栏
                        VideoValueEnabled = true;//启用进度条
                        IsPauseEnable = false;//视频是自动播放则显示暂停按钮
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        VideoWait = false;
                        break;
                    case VideoUIType.AutoPause:
                        Playing = true;//设置播放状态
                        IsShowLoading = false;//关闭是否显示正在加载中文字
                        IsShowBackground = false;//关闭是否显示填充背景
                        IsEnabledToolsBar = false;//禁用工具栏
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        VideoWait = false;
                        break;
                    case VideoUIType.Replay:
                        Playing = false;//设置非播放状态
                        IsShowLoading = false;//关闭是否显示正在加载中文字
                        IsShowBackground = true;//显示是否显示填充背景
                        IsEnabledToolsBar = true;//启用工具栏
                        CanBePlayBtnControl = false;//禁用播放按钮
                        VideoValueEnabled = false;//禁用进度条
                        CanBePlayAgainBtnControl = true;//启用重新播放按钮
                        IsPlayAgainVisible = true;//启用重新播放按钮
                        VideoWait = false;
                        break;
                    case VideoUIType.PlayAndPause:
                        Playing = true;//设置播放状态
                        IsShowLoading = false;//关闭是否显示正在加载中文字
                        IsShowBackground = false;//关闭是否显示填充背景
                        CanBePlayBtnControl = true;//启用播放按钮
                        IsEnabledToolsBar = true;//启用工具栏
                        VideoValueEnabled = true;//启用进度条
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        VideoWait = false;
                        break;
                    case VideoUIType.Wait:
                        VideoWait = true;//启用等待图控件
                        Playing = false;//设置非播放状态
                        IsShowLoading = false;//关闭是否显示正在加载中文字
                        IsShowBackground = false;//关闭是否显示填充背景
                        CanBePlayBtnControl = false;//禁用播放按钮
                        IsEnabledToolsBar = false;//禁用工具栏
                        VideoValueEnabled = false;//禁用进度条
                        IsPlayAgainVisible = false;//重新播放按钮不显示
                        break;
                }
            });
        }
        /// <summary>
        /// Player control created by Init. The Play and FirstRenderSuccess branches cast its player
        /// to SampeFastPalyerV1 to read the playing flag and the duration.
        /// </summary>
        private FastPlayerCtrl<BlankLayer> m_fastPlayerCtrl;
        /// <summary>
        /// Subscribes only to the first block player's state events and to the static position
        /// event. The static subscription is removed when the window closes.
        /// </summary>
        private void Init()
        {
            UseFP = true;
            m_fastPlayerCtrl = new FastPlayerCtrl<BlankLayer>();
            // First() throws if the player collection has no block items.
            m_fastPlayerCtrl.Players.BlockItemList.First().PlayerStateChanged += PlayerStateChangedHandle;
            VLCActions.SecondPositionChangedHandler += PositionChangedCallBack;
            m_VideoWin.grPlayer.Children.Add(m_fastPlayerCtrl);
        }
        /// <summary>
        /// Starts the given URL and resets the progress display. A player exception is only logged,
        /// so the UI reset below still runs. The player's duration is used only when no positive
        /// length is known yet, and integer division turns milliseconds into seconds, so 95400 ms
        /// gives 95 s.
        /// </summary>
        private void PlayUrl(string playUrl)
        {
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空", LogType.DEBUG);
                return;
            }
            // Hides any weak-network banner left from an earlier clip before the new one starts.
            if (IsShowWeakNet)
            {
                IsShowWeakNet = false;
            }
            try
            {
                m_fastPlayerCtrl.GetPlayer().PlayUrl(playUrl, 0);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.Message, LogType.ERROR);
            }
            if (m_totalSeconds < 1)
            {
                m_totalSeconds = (m_fastPlayerCtrl.GetPlayer() as SampeFastPalyerV1).FastPlayer.getVideoDuration() / 1000;
            }
            m_currentSeconds = 0;
            SetVideoUIInfo();
        }
        /// <summary>
        /// Resets the slider to 0 and the pause flag to false, and writes both labels; after
        /// PlayUrl this shows 00:00 and the clip length.
        /// </summary>
        private void SetVideoUIInfo()
        {
            VideoValue = 0;
            IsPauseEnable = false;
            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds);
            CloudEndTime = ConvertLongToTimeStr(m_totalSeconds);
        }
        private void Pause()
        {
            // Does nothing when no player has been created.
            if (m_fastPlayerCtrl != null)
            {
                m_fastPlayerCtrl.GetPlayer().Pause();
            }
        }

        private void Dispose()
        {
            // Releases the player control if one exists; the close handler calls this.
            m_fastPlayerCtrl?.Release();
        }
        private void Seek(long totalseconds)
        {
            // The player takes milliseconds, so 45 s becomes 45000. Clearing the drag flag
            // afterwards lets PositionChangedCallBack resume updating the slider.
            m_fastPlayerCtrl.GetPlayer().setVideoTime(totalseconds * 1000);
            m_IsDraggingVideoSilder = false;
        }




        /// <summary>
        /// Replay and refresh ask for the alarm detail again rather than reusing currentUrl, so a
        /// fresh download URL is used. The listener is added on every call (EventMgr keeps one
        /// copy) and is removed when the window closes.
        /// </summary>
        private void QueryVideo()
        {
            SetPlayUI(VideoUIType.Loading);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("id", detailModel.msgId);
            para.Add("alertType", detailModel.msgType.ToString());
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, para);
        }
        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // Logs the URL through LogHelper.RetEncrptMsg and does nothing else with it;
            // QueryVideo fetches the URL that is actually played.
            LogHelper.WriteLog("播放地址:" + LogHelper.RetEncrptMsg(playUrl), LogType.DEBUG);
            QueryVideo();
        }

        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            // These player callbacks only write to the console and the log.
            Console.WriteLine("视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Playing", LogType.WARN);
        }

        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Opening", LogType.WARN);
        }

        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Stopped", LogType.WARN);
        }

        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Corked", LogType.WARN);
        }

        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            Console.WriteLine("视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("视频回调M_MediaPlayer_Uncorked", LogType.WARN);
        }

        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // On an error or the end of the media the replay UI is shown, and the error case also
            // tells the user.
            SetPlayUI(VideoUIType.Replay);
            MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }

        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            SetPlayUI(VideoUIType.Replay);
            Console.WriteLine("视频播放结束：EndReached playFinished");
        }
        /// <summary>
        /// Player state handler attached in Init. All of its work runs inside the UI-thread helper
        /// because it changes bound properties.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", () =>
            {
                switch (playerStateType)
                {
                    //播放状态：结束
                    case PlayerStateTypeEnum.PlayEnd:
                        // End of the clip: shows the replay UI, pins the labels and slider to the
                        // end, and reopens the play-again guard.
                        SetPlayUI(VideoUIType.Replay);
                        CloudStartTime = CloudEndTime;
                        VideoValue = 100;
                        _hadCompleted = true;
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "结束：PlayEnd", LogType.EVENT);
                        break;
                    //播放状态:空闲
                    case PlayerStateTypeEnum.Nothing:
                        // Idle: returns to the initial look with the slider and elapsed time at
                        // zero.
                        SetPlayUI(VideoUIType.InitLoading);
                        VideoValue = 0;
                        IsPauseEnable = true;
                        CloudStartTime = "00:00";
                        break;
                    //播放状态:请求错误
                    case PlayerStateTypeEnum.RequestError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：RequestError", LogType.EVENT);
                        break;
                    // Buffering is a normal state and needs no action here.
                    case PlayerStateTypeEnum.Buffering:
                        break;
                    //播放状态:错误
                    case PlayerStateTypeEnum.PlayError:
                        // A play error shows the replay state, shows the offline message when
                        // there is no network, shows the error tip, and then closes the window.
                        SetPlayUI(VideoUIType.Replay);
                        CheckNetWork();
                        ShowPlayErrorTip();
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：PlayError", LogType.EVENT);
                        (m_VideoWin as VideoWindow).Close();
                        break;
                    //播放状态:停止错误
                    case PlayerStateTypeEnum.StopError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：StopError", LogType.EVENT);
                        break;
                    //播放状态:解析完成
                    case PlayerStateTypeEnum.MediaParsed:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：MediaParsed", LogType.EVENT);
                        break;
                    //播放状态:播放
                    case PlayerStateTypeEnum.Play:
                        // The player's own playing flag chooses between the AutoPlay and
                        // PlayAndPause looks. The only difference between them is that AutoPlay
                        // also resets IsPauseEnable to false.
                        if ((m_fastPlayerCtrl.GetPlayer() as SampeFastPalyerV1).IsPlaying())
                        {
                            SetPlayUI(VideoUIType.AutoPlay);
                        }
                        else
                        {
                            SetPlayUI(VideoUIType.PlayAndPause);
                        }
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：Play", LogType.EVENT);
                        break;
                    case PlayerStateTypeEnum.FirstRenderSuccess:
                        if ((m_fastPlayerCtrl.GetPlayer() as SampeFastPalyerV1).IsPlaying())
                        {
                            SetPlayUI(VideoUIType.AutoPlay);
                        }
                        else
                        {
                            SetPlayUI(VideoUIType.PlayAndPause);
                        }
                        //视频时长
                        long videoDuration = (m_fastPlayerCtrl.GetPlayer() as SampeFastPalyerV1).FastPlayer.getVideoDuration() / 1000;
                        // The first rendered frame shows that the source works, so the watchdog is
                        // stopped and disposed; a later detail reply recreates it in
                        // CallBackGetMsgDataDetail. The duration read here is only logged and does
                        // not replace m_totalSeconds.
                        timer.Enabled = false;
                        timer.Elapsed -= new System.Timers.ElapsedEventHandler(Timer_Elapsed);
                        timer.Dispose();
                        LogHelper.WriteLog($"{TitleStr}当前{DeviceCode}播放视频{LogHelper.RetEncrptMsg(currentUrl)}时长为：{videoDuration}", LogType.EVENT);
                        break;
                    case PlayerStateTypeEnum.WeakNet:
                        // A weak network only shows the banner; PlayUrl or reaching the end hides
                        // it again.
                        IsShowWeakNet = true;
                        break;
                    default:
                        break;
                }
            });
        }
        private void PositionChangedCallBack(int frame, Int64 second)
        {
            // Positions from the static VLCActions event are ignored while the slider is dragged.
            // Both labels must be non-blank, so the empty start label left by a zero-duration drag
            // pauses these updates.
            if (!m_IsDraggingVideoSilder)
            {
                Console.WriteLine("视频回调播放时间：" + second.ToString());
                m_currentSeconds = second;
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
                {
                    // Slider value = second / (total / 100), rounded, plus one unless that exceeds
                    // 100. For a 120-second clip at second 30: 30 / 1.2 = 25, shown as 26. At
                    // second 119: 99.17 rounds to 99, shown as 100.
                    var secondPart = m_totalSeconds / 100d;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度",()=>
                    {
                        if (secondPart > 0)
                        {
                            double secondIndex = second / secondPart;
                            VideoValue = Convert.ToInt32(secondIndex) + 1 <= 100 ? (Convert.ToInt32(secondIndex) + 1) : Convert.ToInt32(secondIndex);
                        }
                        // The label runs one second ahead of the reported position until the last
                        // second. When position + 1 reaches the total and the slider reads 100,
                        // playback counts as finished: the label shows the full length, the replay
                        // guard reopens, the replay UI appears and the banner is hidden; second
                        // 119 of 120 takes this branch. Otherwise the raw position is shown.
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
        private void Playback(object obj)
        {
            // Opens playback for this camera and closes the alarm window; Preview does the same
            // for live preview.
            AlarmMessageMgr.GotoPlayBack(cameraItem);
            (m_VideoWin as VideoWindow).Close();
        }
        private void VoiceIntercom(object obj)
        {
        }
        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            (m_VideoWin as VideoWindow).Close();
        }
        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshExcute(object obj)
        {
            // Unlike play-again, refresh checks neither the network nor _hadCompleted before
            // requesting the detail again.
            QueryVideo();
        }
        private void CallBackGetMsgDataDetail(object pArg)
        {
            // Reply to QueryVideo. A non-zero code shows the server message and the Wait overlay.
            // An empty download URL means the cloud clip is not ready yet, so only a message is
            // shown and nothing plays; otherwise the new URL is played and the watchdog starts
            // again.
            if (pArg == null)
            {
                return;
            }
            if (!(pArg is S_GetAlertInfoDetailV3 dataModel))
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载消息中心列表数据", async () =>
            {
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                    SetPlayUI(VideoUIType.Wait);
                    return;
                }
                if (dataModel.data != null && dataModel.data.@params != null)
                {
                    if (string.IsNullOrWhiteSpace(dataModel.data.@params.cloudFileDownUrl))
                    {
                        MessageBox_Ext.Show("云存视频暂未生成，请5分钟后再来查看");
                        return;
                    }
                    PlayUrl(dataModel.data.@params.cloudFileDownUrl);
                    // The timer may already have been disposed by FirstRenderSuccess or
                    // Timer_Elapsed. Enabling a disposed System.Timers.Timer throws
                    // ObjectDisposedException, so the catch builds a new one-shot 30-second timer
                    // with the same handler.
                    try
                    {
                        timer.Enabled = true;
                    }
                    catch (Exception)
                    {
                        timer = new System.Timers.Timer(30000);
                        timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
                        timer.AutoReset = false;
                        timer.Enabled = true;
                    }
                }
            });
        }
        private string _cloudStartTime;
        private string _cloudEndTime;
        /// <summary>
        /// Playback positions in whole seconds. m_totalSeconds stays 0 when neither the constructor
        /// nor the player supplies a length, which turns off seeking and slider progress.
        /// </summary>
        private long m_currentSeconds;
        private long m_totalSeconds;
        /// <summary>
        /// _playing starts true and the other flags start false; the InitLoading state on load sets
        /// Playing to false.
        /// </summary>
        private bool _playing = true, _useFP, _isEnabledToolsBar, _isPauseEnable, _isShowWeakNet, _isLoading, _isPlayAgainVisible, _IsMsgBar;
        private string _deviceName, _deviceCode, _title, _titleStr;
        private int _VideoValue;

        /// <summary>
        /// These start true; InitLoading leaves them untouched, so they keep that value until the
        /// Loading state sets them.
        /// </summary>
        private bool _videoValueEnabled = true;
        private bool _canBePlayBtnControl = true;
        private bool _canBePlayAgainBtnControl = true;
        private bool _isShowBackground = true, _videoWait;
        /// <summary>
        /// One-shot watchdog shared by the load handler, the detail reply, FirstRenderSuccess,
        /// Timer_Elapsed and the close handler. After FirstRenderSuccess or Timer_Elapsed it holds
        /// a disposed instance until CallBackGetMsgDataDetail replaces it.
        /// </summary>
        private System.Timers.Timer timer;
        private VideoWindow m_VideoWin;
        private string _CreateDateTime = "";
    }
}
