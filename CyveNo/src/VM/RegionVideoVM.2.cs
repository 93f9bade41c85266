/*
 * Plays a recorded alert clip in a popup window and drives the window's bindable playback state.
 * On load, the view model builds the player control, subscribes to network response events, and
 * posts requests for the alert detail, the device info and the device ability. The detail response
 * supplies the clip URL and its length, and the device info response leads to a device path
 * request. Player state callbacks and per-second position callbacks then update the progress bar,
 * the time labels and the UI state chosen by SetPlayUI. A one-shot 30-second timer closes the
 * window if playback never starts, and closing the window removes the network listeners and the
 * position handler and releases the player.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using CALVOTEC.Views.Controls;
using DrareTra;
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
    /// State shared across the callbacks works as follows. m_totalSeconds and m_currentSeconds hold
    /// whole seconds and feed both the 0–100 percent slider and the mm:ss labels.
    /// m_IsDraggingVideoSilder pauses position updates during a drag, _hadCompleted gates replay,
    /// and timer guards against a clip that never starts. Timer ticks arrive on a pool thread, and
    /// most callbacks set bound properties through AsyncExecuteUIHelper.
    /// </summary>
    public class RegionVideoVM : ViewModelBase
    {
        #region 属性

        //命令
        public CommandBase VideoWinLoadCmd { get; set; }
        public CommandBase VideoWinClosedCmd { get; set; }
        public CommandBase Window_DeactivatedCmd { get; set; }
        //视频工具栏命令
        public CommandBase VideoPauseCommand { get; set; }
        public CommandBase VideoPlayAgainCommand { get; set; }
        public CommandBase VideoLookCommand { get; set; }
        public CommandBase RefreshCmd { get; set; }
        public CommandBase FullScreen_MouseLeftButtonUpCommand { get; set; }
        public CommandBase VoiceIntercomCommand { get; set; }
        public CommandBase PlaybackCommand { get; set; }
        public CommandBase PreviewCommand { get; set; }
        /// <summary>
        /// Filled in the constructor from the "Core" app setting of the executable's configuration
        /// file.
        /// </summary>
        public readonly string Core;

        /// <summary>
        /// Holds the device's group path as names joined with " &gt; ". OnDeviceFullPath sets it to
        /// null when the server returns no nodes or the walk yields an empty path.
        /// </summary>
        private string _devicePath = "";
        public string DevicePath
        {
            get => _devicePath; 
            set { _devicePath = value; OnPropertyChanged(()=>this.DevicePath); }
        }
        
        //UI属性绑定
        private CALVOTEC.Views.Controls.FastPlayerCtrl<CALVOTEC.Views.Controls.BlankLayer> m_fastPlayerCtrl = null;
        //视频切换按钮及时间相关的属性
        private System.Timers.Timer timer; //加载超时定时回调
        /// <summary>
        /// Playback position and clip length, in whole seconds. m_totalSeconds comes from the cloud
        /// file name when that parses; otherwise it comes from the player's reported duration. It
        /// is the divisor for every percent conversion, so a value of zero disables seeking.
        /// </summary>
        private Int64 m_currentSeconds, m_totalSeconds;
        public DateTime DtSeekTime;
        /// <summary>
        /// True while the user drags the slider. PositionChangedCallBack ignores player ticks while
        /// this is set, so the thumb is not pulled back. Seek or the zero-length branch of
        /// SetDragCompletedToPlay clears it.
        /// </summary>
        public bool m_IsDraggingVideoSilder;

        private RegionVideoWindow m_VideoWin;
        private CyveNo.Models.DataModel.MsgCenter.MsgMove.MsgMoveModel detailModel = new CyveNo.Models.DataModel.MsgCenter.MsgMove.MsgMoveModel();
        private string sortArrStr = "";
        /// <summary>
        /// Replay gate. It starts true, is cleared when a replay begins, and is set again when
        /// playback reaches the end, so repeated clicks during a replay are ignored.
        /// </summary>
        private bool _hadCompleted = true;
        /// <summary>
        /// Last clip URL from the detail response, kept for the encrypted log lines.
        /// </summary>
        private string currentUrl = string.Empty;
        /// <summary>
        /// Device descriptor built from the alert and device info responses, then handed to the
        /// playback and preview navigation.
        /// </summary>
        private CameraItemVM cameraItem = new CameraItemVM();

        /// <summary>
        /// 判断是FFmpeg播放还是VLC播放
        /// </summary>
        private bool _useFP;
        public bool UseFP
        {
            get => _useFP;
            set { _useFP = value; OnPropertyChanged(() => this.UseFP); }
        }
        private string _deviceName;
        public string DeviceName
        {
            get => _deviceName;
            set { _deviceName = value; OnPropertyChanged(() => this.DeviceName); }
        }
        private string _deviceCode;
        public string DeviceCode
        {
            get => _deviceCode;
            set { _deviceCode = value; OnPropertyChanged(() => this.DeviceCode); }
        }
        private string _cloudStartTime;
        public string CloudStartTime
        {
            get => _cloudStartTime;
            set { _cloudStartTime = value; OnPropertyChanged(() => this.CloudStartTime); }
        }
        private string _cloudEndTime;
        public string CloudEndTime
        {
            get => _cloudEndTime;
            set { _cloudEndTime = value; OnPropertyChanged(() => this.CloudEndTime); }
        }
        private bool _playing = true;
        public bool Playing
        {
            get => _playing;
            set { _playing = value; OnPropertyChanged(() => this.Playing); }
        }
        private bool _isEnabledToolsBar;
        public bool IsEnabledToolsBar
        {
            get => _isEnabledToolsBar;
            set { _isEnabledToolsBar = value; OnPropertyChanged(() => this.IsEnabledToolsBar); }
        }
        private int _VideoValue;
        public int VideoValue
        {
            get => _VideoValue;
            set { _VideoValue = value; OnPropertyChanged(() => this.VideoValue); }
        }
        private bool _videoValueEnabled = true;
        public bool VideoValueEnabled
        {
            get => _videoValueEnabled;
            set { _videoValueEnabled = value; OnPropertyChanged(() => this.VideoValueEnabled); }
        }
        private bool _canBePlayBtnControl = true;
        public bool CanBePlayBtnControl
        {
            get => _canBePlayBtnControl;
            set { _canBePlayBtnControl = value; OnPropertyChanged(() => this.CanBePlayBtnControl); }
        }
        private bool _canBePlayAgainBtnControl = true;
        public bool CanBePlayAgainBtnControl
        {
            get => _canBePlayAgainBtnControl;
            set { _canBePlayAgainBtnControl = value; OnPropertyChanged(() => this.CanBePlayAgainBtnControl); }
        }
        private bool _isPauseEnable;
        public bool IsPauseEnable
        {
            get => _isPauseEnable;
            set { _isPauseEnable = value; OnPropertyChanged(() => this.IsPauseEnable); }
        }
        private bool _isShowWeakNet;
        /// <summary>
        /// Raised by the WarnPlaySpeed player state. Lowered when a new URL is played or when the
        /// progress callback reaches the end of the clip.
        /// </summary>
        public bool IsShowWeakNet
        {
            get => _isShowWeakNet;
            set { _isShowWeakNet = value; OnPropertyChanged(() => this.IsShowWeakNet); }
        }
        private bool _isShowBackground = true;
        public bool IsShowBackground
        {
            get => _isShowBackground;
            set { _isShowBackground = value; OnPropertyChanged(() => this.IsShowBackground); }
        }
        private bool _isLoading;
        public bool IsShowLoading
        {
            get => _isLoading;
            set { _isLoading = value; OnPropertyChanged(() => this.IsShowLoading); }
        }
        private bool _isPlayAgainVisible;
        public bool IsPlayAgainVisible
        {
            get => _isPlayAgainVisible;
            set { _isPlayAgainVisible = value; OnPropertyChanged(() => this.IsPlayAgainVisible); }
        }
        private string _titleStr;
        public string TitleStr
        {
            get => _titleStr;
            set { _titleStr = value; OnPropertyChanged(() => this.TitleStr); }
        }
        private bool _videoWait;
        public bool VideoWait
        {
            get => _videoWait;
            set { _videoWait = value; OnPropertyChanged(() => this.VideoWait); }
        }
        private string _errorMsg;
        public string ErrorMsg
        {
            get => _errorMsg;
            set { _errorMsg = value; OnPropertyChanged(() => this.ErrorMsg); }
        }
        private string _MsgTypeName = "";
        public string MsgTypeName
        {
            get => _MsgTypeName;
            set { _MsgTypeName = value; OnPropertyChanged(() => this.MsgTypeName); }
        }
        private string _CreateDateTime = "";
        public string CreateDateTime
        {
            get => _CreateDateTime;
            set { _CreateDateTime = value; OnPropertyChanged(() => this.CreateDateTime); }
        }
        private bool _IsMsgBar;
        public bool IsMsgBar
        {
            get => _IsMsgBar;
            set { _IsMsgBar = value; OnPropertyChanged(() => this.IsMsgBar); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Copies the alert fields the window binds to, wires each command to its handler and
        /// prepares the load-timeout timer. No request is sent and no player is created until the
        /// window's load command runs.
        /// </summary>
        public RegionVideoVM(RegionVideoWindow videoWindow, MsgMoveModel m_detailModel, string m_sortArrStr,string title)
        {
            Configuration configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);//创建对配置文件App.config的引用;
            // The configuration must contain a "Core" key. Otherwise the settings indexer returns
            // null and reading Value throws during construction.
            Core = configFile.AppSettings.Settings["Core"].Value;//获取指定键(key)的值(value);

            // Both labels start at "00:00" so that PositionChangedCallBack, which skips updates
            // while either label is blank, runs from the first tick.
            CloudStartTime = CloudEndTime = "00:00";
            m_VideoWin = videoWindow;
            detailModel = m_detailModel;
            sortArrStr = m_sortArrStr;
            IsMsgBar = m_detailModel.IsMsgBar;
            VideoWinLoadCmd = new CommandBase(VideoWinLoadExcute, null);
            VideoWinClosedCmd = new CommandBase(VideoWinClosedExcute, null);
            VideoPauseCommand = new CommandBase(VideoPauseExcute, null);
            VideoPlayAgainCommand = new CommandBase(VideoPlayAgainExcute, null);
            RefreshCmd = new CommandBase(RefreshExcute, null);

            PlaybackCommand = new CommandBase(Playback, null);
            VoiceIntercomCommand = new CommandBase(VoiceIntercom, null);
            PreviewCommand = new CommandBase(Preview, null);
            Window_DeactivatedCmd = new CommandBase(RalleRel_Deactivated, null);
            FullScreen_MouseLeftButtonUpCommand = new CommandBase(VideoFullScreen, null);
            
            DeviceCode = detailModel.DeviceCode;
            DeviceName = detailModel.DeviceName;
            MsgTypeName = detailModel.MsgTypeName;
            CreateDateTime = detailModel.createTime;
            // The camera item copies the alert's device code and name. Its remaining fields arrive
            // later in CallBackDeviceInfo.
            cameraItem.id = DeviceCode;
            cameraItem.DisplayName = DeviceName;
            cameraItem.TreeNodeType = 3;
            if (!string.IsNullOrEmpty(title))
                this.TitleStr = title;

            // 初始化播放加载超时定时器
            timer = new System.Timers.Timer(30000);
            // One-shot load timeout. With AutoReset false it fires at most once per enable, and it
            // stays disabled until CallBackGetMsgDataDetail hands a URL to the player.
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = false;
            timer.Enabled = false;
        }

        //播放加载超时
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Reached when no PlayStart state arrived within 30 seconds. The handler detaches and
            // disposes the timer itself. Elapsed runs on a thread-pool thread, so the window is
            // closed through the UI helper rather than directly.
            MessageBox_Ext.Show("当前视频源存在问题，无法渲染画面！");
            timer.Elapsed -= Timer_Elapsed;
            timer.Dispose();
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭区域入侵窗口", () => { m_VideoWin.Close(); });
        }
        //拖动滑块进度
        public void videoSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only previews the time under the thumb while dragging; the actual seek waits for the
            // drag to end. Example: 200 total seconds gives 2.0 seconds per percent, so a value of
            // 45 shows "01:30".
            if (m_IsDraggingVideoSilder)
            {
                double SecondPart = Convert.ToDouble(m_totalSeconds / 100.0);
                Int64 seconds = Convert.ToInt64(e.NewValue * SecondPart);
                if (SecondPart != 0)
                {
                    this.CloudStartTime = this.ConvertLongToTimeStr(seconds);
                }
            }
        }
        /// <summary>
        /// Marks the drag so that progress ticks stop overwriting the slider until
        /// SetDragCompletedToPlay finishes.
        /// </summary>
        public void videoSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_IsDraggingVideoSilder = true;
        }
        public void videoSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                this.SetDragCompletedToPlay(slider);
            }
        }
        /// <summary>
        /// A plain click on the track also ends up here, so clicking seeks the same way a finished
        /// drag does.
        /// </summary>
        public void videoSilder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                this.SetDragCompletedToPlay(slider);
            }
        }

        /// <summary>
        /// Converts the slider percent to seconds and seeks. With 200 total seconds, a value of 30
        /// becomes 60 seconds, shows "01:00" and calls setVideoTime(60000). When the length is
        /// still 0 there is nothing to seek into, so the slider and label reset. The drag flag is
        /// cleared here in that case because Seek is not called.
        /// </summary>
        private void SetDragCompletedToPlay(Slider slider)
        {
            double SecondPart = Convert.ToDouble(m_totalSeconds / 100.0);
            Int64 seconds = Convert.ToInt64(slider.Value * SecondPart);
            if (m_totalSeconds != 0)
            {
                this.CloudStartTime = this.ConvertLongToTimeStr(seconds);
                this.Seek(seconds);
            }
            else
            {
                this.CloudStartTime = "";
                slider.Value = 0;
                m_IsDraggingVideoSilder = false;
            }
        }
        /// <summary>
        /// Formats seconds as zero-padded minutes and seconds with no hour part. For example, 65
        /// gives "01:05" and 3725 gives "62:05".
        /// </summary>
        private string ConvertLongToTimeStr(Int64 seconds)
        {
            string timeStr = "00:00";
            try
            {
                long minutePart = seconds / 60;
                long secondsPart = seconds % 60;
                return (minutePart < 10 ? ("0" + minutePart.ToString()) : minutePart.ToString()) + ":" + (secondsPart < 10 ? ("0" + secondsPart.ToString()) : secondsPart.ToString());
            }
            catch
            {
                return timeStr;
            }
        }

        /// <summary>
        /// Euclid's greatest common divisor. For 1920 and 1080 it steps through remainders 840, 240
        /// and 120 before 240 % 120 is 0, returning 120. A heightNum of 0 throws
        /// DivideByZeroException.
        /// </summary>
        private int GetMaxGys(int widthNum, int heightNum)
        {
            int y = 1;//余数
            while ((y = widthNum % heightNum) != 0)
            {
                widthNum = heightNum;
                heightNum = y;
            }
            return Convert.ToInt32(heightNum);
        }

        /// <summary>
        /// Shows a no-network message when the connection check fails. The early return ends only
        /// this method, so callers carry on with their next step.
        /// </summary>
        private void CheckNetWork()
        {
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
        //设置UI播放状态ui控制
        private void SetPlayUI(int uiType)
        {
            //播放器加载无网页面
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置区域入侵播放页面的UI页面交互", () =>
            {
                // UI states by number. 1 is idle with background and the toolbar off. 2 is the
                // loading spinner with slider and play button disabled. 3 is playing with the
                // pause flag reset. 4 is playing with the toolbar off. 5 is stopped with
                // background and the play-again button. 6 is playing like 3 but keeps the pause
                // flag. 7 is the wait view, set alongside ErrorMsg, with controls off. Cases 1 and
                // 4 leave CanBePlayBtnControl and VideoValueEnabled as they were, and unknown
                // numbers change nothing.
                switch (uiType)
                {
                    case 1:
                        {
                            Playing = false;
                            IsShowLoading = false;
                            IsShowBackground = true;
                            IsEnabledToolsBar = false;
                            IsPlayAgainVisible = false;
                            VideoWait = false;
                            break;
                        }
                    case 2:
                        {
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
                        }
                    case 3:
                        {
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
                        }
                    case 4:
                        {
                            VideoWait = false;
                            Playing = true;
                            IsShowLoading = false;
                            IsShowBackground = false;
                            IsEnabledToolsBar = false;
                            IsPlayAgainVisible = false;
                            break;
                        }
                    case 5:
                        {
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
                        }
                    case 6:
                        {
                            VideoWait = false;
                            Playing = true;
                            IsShowLoading = false;
                            IsShowBackground = false;
                            CanBePlayBtnControl = true;
                            IsEnabledToolsBar = true;
                            VideoValueEnabled = true;
                            IsPlayAgainVisible = false;
                            break;
                        }
                    case 7:
                        {
                            VideoWait = true;
                            Playing = false;
                            IsShowLoading = false;
                            IsShowBackground = false;
                            CanBePlayBtnControl = false;
                            IsEnabledToolsBar = false;
                            VideoValueEnabled = false;
                            IsPlayAgainVisible = false;
                            break;
                        }
                    default:
                        break;
                }

            });
        }
        /// <summary>
        /// Must run before any PlayUrl call, since PlayUrl returns early while m_fastPlayerCtrl is
        /// null.
        /// </summary>
        private void Init()
        {
            this.UseFP = true;

            m_fastPlayerCtrl = new CALVOTEC.Views.Controls.FastPlayerCtrl<BlankLayer>();

            // State changes are taken from the first block item only; they feed
            // PlayerStateChangedHandle.
            m_fastPlayerCtrl.Players.BlockItemList.First().PlayerStateChanged += PlayerStateChangedHandle;
            // The position handler is reached through the type rather than the control, so the
            // subscription is not tied to this window. VideoWinClosedExcute removes it.
            VLCActions.SecondPositionChangedHandler += PositionChangedCallBack;

            // Hosting the control inside the window's grPlayer grid is what makes it render.
            m_VideoWin.grPlayer.Children.Add(m_fastPlayerCtrl);
        }

        /// <summary>
        /// 关闭窗口时需要释放资源
        /// </summary>
        private void Dispose()
        {
            // Called from the close command after the listeners have been removed.
            if (m_fastPlayerCtrl != null)
                m_fastPlayerCtrl.Release();
        }

        //播放视频
        private void PlayUrl(string playUrl)
        {
            if (m_fastPlayerCtrl == null)
            {
                LogHelper.WriteLog("m_fastPlayerCtrl对象为空", LogType.DEBUG);
                return;
            }
            // A new URL clears any weak-network banner left from the previous attempt.
            if (IsShowWeakNet)
                IsShowWeakNet = false;
            try
            {
                // Index -1 is used here and everywhere else the player is fetched. Errors from
                // starting playback are logged, and the method still continues to the duration and
                // label reset.
                m_fastPlayerCtrl.GetPlayer(index: -1).PlayUrl(playUrl, 0);
            }
            catch(Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.ERROR);
            }
            
            
            // Falls back to the player's duration only when the file name gave no length.
            // getVideoDuration reports milliseconds, so dividing by 1000 keeps m_totalSeconds in
            // whole seconds, truncated.
            if (m_totalSeconds < 1)
            {
                m_totalSeconds = (m_fastPlayerCtrl.GetPlayer(-1) as SampeFastPalyerV1).FastPlayer.getVideoDuration() / 1000;
            }
            
            // Resets the position so the slider starts at 0 and the labels read "00:00" and the
            // clip length.
            m_currentSeconds = 0;
            this.SetVideoUIInfo();
        }
        //初始化视频相关信息
        private void SetVideoUIInfo()
        {
            this.VideoValue = 0;
            this.IsPauseEnable = false;
            this.CloudStartTime = this.ConvertLongToTimeStr(m_currentSeconds);
            this.CloudEndTime = this.ConvertLongToTimeStr(m_totalSeconds);
        }
        private void Pause()
        {
            if (m_fastPlayerCtrl != null)
                m_fastPlayerCtrl.GetPlayer(-1).Pause();
        }

        /// <summary>
        /// Takes seconds and converts them to milliseconds for setVideoTime. It then ends the drag
        /// so progress ticks drive the slider again.
        /// </summary>
        private void Seek(Int64 totalseconds)
        {
            m_fastPlayerCtrl.GetPlayer(-1).setVideoTime(totalseconds * 1000);
            
            m_IsDraggingVideoSilder = false;
        }

        //获取视频播放地址(点击视频切换命令，刷新命令)
        private void QueryVideo()
        {

            // Shows the loading state first, then posts the alert id and type. The response comes
            // back through CallBackGetMsgDataDetail, which is registered on load.
            this.SetPlayUI(2);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("id", detailModel.msgId);
            dict.Add("alertType", detailModel.msgType.ToString());
            HttpMgr.SendPost(NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._URL, dict);
        }

        //设置视频URL就绪的UI
        private void SetVideoUIToReadyPlay(string playUrl)
        {
            // The URL argument is used for logging only. Replay fetches the detail again through
            // QueryVideo instead of reusing currentUrl for playback.
            LogHelper.WriteLog("区域入侵播放地址:" + LogHelper.RetEncrptMsg(playUrl));

            QueryVideo();
        }

        #endregion

        #region VLC播放器回调
        //1.视频开始播放后发生。
        private void M_MediaPlayer_Playing(object sender, EventArgs e)
        {
            // These player handlers only write console and log lines, except the error and end
            // handlers, which switch to state 5.
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Playing");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Playing", LogType.BUGFIXING);
        }
        //2.媒体正在加载。
        private void M_MediaPlayer_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Opening");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Opening", LogType.BUGFIXING);
        }
        //3.当前mediaplayer被调用Stop()方法后
        private void M_MediaPlayer_Stopped(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Stopped");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Stopped", LogType.BUGFIXING);
        }
        //4.mediaplayer暂停时触发。
        private void M_MediaPlayer_Corked(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Corked");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Corked", LogType.BUGFIXING);
        }
        //5.继续播放(从暂停状态下继续播放)
        private void M_MediaPlayer_Uncorked(object sender, EventArgs e)
        {
            Console.WriteLine("区域入侵视频回调M_MediaPlayer_Uncorked");
            LogHelper.WriteLog("区域入侵视频回调M_MediaPlayer_Uncorked", LogType.BUGFIXING);
        }
        //6.出现错误
        private void M_MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            this.SetPlayUI(5);
            MessageBox_Ext.Show("视频播放失败，请稍后再试");
        }
        //7.播放结束
        private void M_MediaPlayer_EndReached(object sender, EventArgs e)
        {
            this.SetPlayUI(5);
            Console.WriteLine("区域入侵视频播放结束：EndReached playFinished");
        }
        #endregion


        #region 统一播放器回调状态

        /// <summary>
        /// Maps unified player states to UI states and logs most of them with the encrypted URL.
        /// All updates run through the UI helper before touching bound properties.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine($"PlayerStateChangedHandle--{playerStateType}");

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新播放器状态", () =>
            {
                switch (playerStateType)
                {
                    // End of clip: pins the slider to 100, copies the end label into the start
                    // label and reopens the replay gate.
                    case PlayerStateTypeEnum.PlayEnd:
                        SetPlayUI(5);
                        CloudStartTime = CloudEndTime;
                        VideoValue = 100;
                        _hadCompleted = true;
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "结束：PlayEnd", LogType.VideoMessage);
                        break;
                    // Not started: idle view, slider at 0, start label "00:00" and the pause flag
                    // set.
                    case PlayerStateTypeEnum.NotStart:
                        SetPlayUI(1);
                        VideoValue = 0;
                        IsPauseEnable = true;
                        CloudStartTime = "00:00";
                        break;
                    case PlayerStateTypeEnum.RequestError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：RequestError", LogType.VideoMessage);
                        break;
                    // Both failure states show the stopped state, then the network and retry
                    // messages, and then close the window.
                    case PlayerStateTypeEnum.PlayError:
                    case PlayerStateTypeEnum.PlayFailed:
                        SetPlayUI(5);
                        CheckNetWork();
                        ShowPlayErrorTip();
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "出错：PlayError", LogType.VideoMessage);
                        this.m_VideoWin.Close();
                        break;
                    case PlayerStateTypeEnum.StopError:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：StopError", LogType.VideoMessage);
                        break;
                    case PlayerStateTypeEnum.MediaParsed:
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：MediaParsed", LogType.VideoMessage);
                        break;
                    case PlayerStateTypeEnum.Play:
                        // The same IsPlaying check picks state 3, which also resets the pause
                        // flag, or state 6, which keeps it.
                        if ((m_fastPlayerCtrl.GetPlayer(index: -1) as SampeFastPalyerV1).IsPlaying())
                            SetPlayUI(3);
                        else
                            SetPlayUI(6);
                        LogHelper.WriteLog(TitleStr + "当前" + DeviceCode + "播放视频" + LogHelper.RetEncrptMsg(currentUrl) + "状态：Play", LogType.VideoMessage);
                        break;
                    case PlayerStateTypeEnum.PlayStart:
                        if ((m_fastPlayerCtrl.GetPlayer(index: -1) as SampeFastPalyerV1).IsPlaying())
                        {
                            SetPlayUI(3);
                        }
                        else
                        {
                            SetPlayUI(6);
                        }

                        Int64 videolength = (m_fastPlayerCtrl.GetPlayer(index: -1) as SampeFastPalyerV1).FastPlayer.getVideoDuration() / 1000;
                        // Playback has started, so the load timeout is stopped and disposed. A
                        // later replay finds the timer disposed, and CallBackGetMsgDataDetail
                        // builds a new one.
                        timer.Enabled = false;
                        timer.Elapsed -= Timer_Elapsed;
                        timer.Dispose();
                        LogHelper.WriteLog(string.Format("{0}当前{1}播放视频{2}时长为：{3}",TitleStr,DeviceCode, LogHelper.RetEncrptMsg(currentUrl),videolength), LogType.VideoMessage);
                        break;
                    // Slow playback speed only raises the weak-network banner; the playback UI
                    // state is left unchanged.
                    case PlayerStateTypeEnum.WarnPlaySpeed:
                        IsShowWeakNet = true;
                        break;
                }
            });
        }

        #endregion

        #region FastPalyer播放器回调

        //播放进度回调(主线程调用)
        private void PositionChangedCallBack(int frame, Int64 second)
        {
            // Runs on each player position tick and is ignored during a drag. The percent gets +1,
            // capped at 100. With 200 total seconds, second 50 gives 25.0 and VideoValue 26.
            // Second 199 gives 99.5, which Convert.ToInt32 rounds to even as 100, so the value
            // stays at 100.
            if (!m_IsDraggingVideoSilder)
            {
                Console.WriteLine("区域入侵视频回调播放时间：" + second.ToString());
                m_currentSeconds = second;
                // Blank labels, as left by the zero-length seek reset, suspend progress updates.
                if (!string.IsNullOrWhiteSpace(CloudStartTime) && !string.IsNullOrWhiteSpace(CloudEndTime))
                {
                    double secondPart = m_totalSeconds / 100.0;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置播放视频进度条和时间进度", () =>
                    {
                        // Skips the slider update while the length is unknown, which avoids
                        // dividing by zero.
                        if (secondPart > 0)
                        {
                            double audioBarWidthPart = (Convert.ToDouble(second) / secondPart);
                            VideoValue = (Convert.ToInt32(audioBarWidthPart) + 1) <= 100 ? (Convert.ToInt32(audioBarWidthPart) + 1) : Convert.ToInt32(audioBarWidthPart);
                        }
                        // The label runs one second ahead of the tick until the next second would
                        // reach the end. At second 199 of 200, the next branch sees VideoValue at
                        // 100, shows the full length, reopens replay, switches to state 5 and
                        // hides the weak-network banner.
                        if (m_currentSeconds + 1 < m_totalSeconds)
                        {
                            CloudStartTime = ConvertLongToTimeStr(m_currentSeconds + 1);
                        }
                        else if (VideoValue >= 100)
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
                    });
                }
            }
        }
        #region 接口回调
        /// <summary>
        /// 播放地址返回回调数据V3
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetMsgDataDetail(object pArg)
        {
            // Handles the alert detail response. Code 0 with params plays the file, and code 0
            // without params does nothing. Codes 10161 and 10162 put the server message in
            // ErrorMsg and show the wait view. Any other code goes to the shared network message
            // display.
            if (pArg == null)
            {
                return;
            }

            var dataModel = pArg as NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3;
            if( dataModel==null )
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域视频数据", async () =>
            {
                switch (dataModel.code)
                {
                    case 0:
                        if (dataModel.data != null && dataModel.data.@params != null)
                        {
                            string name = dataModel.data.@params.cloudFileName;
                            // The length parsed from the cloud file name replaces m_totalSeconds
                            // only when it is positive. A failed parse leaves the previous value,
                            // and PlayUrl may then ask the player instead.
                            long s = GetDuation(name);
                            if (s > 0)
                            {
                                m_totalSeconds = s;
                            }
                            currentUrl = dataModel.data.@params.cloudFileDownUrl;
                            PlayUrl(currentUrl);
                            try
                            {
                                // Starts the 30-second load timeout after playback is requested.
                                // Setting Enabled on a timer that PlayStart or Timer_Elapsed has
                                // already disposed throws ObjectDisposedException, so the catch
                                // builds a new timer with the same settings.
                                timer.Enabled = true;
                            }
                            catch (Exception)
                            {
                                timer = new System.Timers.Timer(30000);
                                timer.Elapsed += Timer_Elapsed;
                                timer.AutoReset = false;
                                timer.Enabled = true;
                            }
                        }

                        break;
                    case 10161:
                    case 10162:
                        ErrorMsg = dataModel.msg;
                        SetPlayUI(7);
                        break;
                    default:
                        CyveNo.ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                        break;
                }
            });
        }

        /// <summary>
        /// 获取设备路径返回回调数据
        /// </summary>
        /// <param name="pArg"></param>
        private void OnDeviceFullPath(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // Builds the device's group path from a flat list of nodes linked by id and pid.
            NetData.CloudEyes.S_GetDeviceFullPath netModel = pArg as NetData.CloudEyes.S_GetDeviceFullPath;
            if (netModel == null)
            {
                return;
            }
            if (netModel.code != 0)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(pArg);
                return;
            }
            if (netModel.data?.Count > 0)
            {
                var groupList = new List<NetDataGroupInfo>();
                var pid = "";
                var initialLength = netModel.data.Count;
                //找到ID不是任何一个PID的元素作为第一个区域
                foreach (var note in netModel.data)
                {
                    // The root's pid is one that matches no node id. If several nodes qualify, the
                    // last one in list order wins.
                    var find = netModel.data.Find(t => t.id == note.pid);
                    if (find == null)
                    {
                        pid = note.pid;
                    }
                }
                // Walks down from that pid, taking the first child found at each step. For nodes A
                // (id 1, pid 0), B (id 2, pid 1) and C (id 3, pid 2), the root pid is "0" and the
                // walk yields "A > B > C". The loop runs once per node, which bounds it even if
                // the ids form a cycle.
                do
                {
                    var find = netModel.data.Find(t => t.pid == pid);
                    if (find != null)
                    {
                        pid = find.id;
                        groupList.Add(find);
                    }
                    initialLength--;
                } while (initialLength > 0);

                // Names are joined in walk order. An empty walk gives "", which the UI step turns
                // into null.
                var path = string.Join(" > ", groupList.Select(t => t.name));
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新设备路径", () => {
                    if (path != null && path != "")
                        DevicePath = path;
                    else
                        DevicePath = null;
                });
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏设备路径", () => DevicePath = null);
            }
        }
        
        /// <summary>
        /// 获取设备通道能力集
        /// </summary>
        /// <param name="pArg"></param>
        private void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var dataModel = pArg as NetData.CloudEyes.S_GetDeviceAbility;
            if (dataModel == null)
            {
                return;
            }

            if (dataModel.deviceList != null && dataModel.deviceList.Count > 0)
            {

                foreach (var deviceAbility in dataModel.deviceList)
                {
                    // A channel ability of 1 widens the window and its panels to fixed sizes;
                    // other values leave the layout unchanged. Each device entry is also logged
                    // through TalleViaLogHelper under "30001".
                    if (deviceAbility.channelAbility == 1)
                    {
                        m_VideoWin.Width = 1480;
                        m_VideoWin.grPlayer.Width = 1460;
                        m_VideoWin.grToolsBar.Width = 1490;
                        m_VideoWin.WeakNetTip.Width = 1460;
                        m_VideoWin.defaultBackGround.Width = 1460;
                        m_VideoWin.LoadBackGround.Width = 1460;
                        m_VideoWin.RefreshBackGround.Width = 1460;
                        m_VideoWin.videoSilder.Width = 1704;
                    }

                    TalleViaLogHelper.AddTalleViaLog(dataModel, "30001",
                        NetData.CloudEyes.S_GetDeviceAbility._URL, "", DeviceCode);
                }
            }

            // The device list is processed before this code check. Code 10002 additionally shows
            // the server message and logs the whole response as a warning.
            if (dataModel.code == 10002)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(dataModel), LogType.WARN);
            }
        }

        /// <summary>
        /// 根据消息体中的设备Code获取设备相关信息
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackDeviceInfo(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            var dataModel = pArg as NetData.CloudEyes.S_GetDeviceInfoInMessage;
            if (dataModel == null)
            {
                return;
            }

            // A non-zero code stops here, so the device path request is not sent.
            if (dataModel.code != 0)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                return;
            }
            // Copies the device state into cameraItem for the later playback and preview
            // navigation.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("根据消息体中的设备提供设备相关信息", async () =>
            {
                cameraItem.fwVersion = dataModel.data.fwVersion;
                cameraItem.cloudStatus = dataModel.data.cloudStatus;
                cameraItem.deviceSource = dataModel.data.deviceSource;
                cameraItem.onlineStatus = dataModel.data.onlineStatus;
                cameraItem.SourceTypeFlag = dataModel.data.sourceTypeFlag;
                cameraItem.treeType = dataModel.data.treeType.ToString();
            });
            // Requests the device path using the device code and tree type; OnDeviceFullPath
            // handles the reply.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", DeviceCode);
            dict.Add("type", cameraItem.treeType);
            HttpMgr.SendGet(NetData.CloudEyes.S_GetDeviceFullPath._ID,
                NetData.CloudEyes.S_GetDeviceFullPath._URL, dict);

        }
        /// <summary>
        /// Derives the clip length from a file name made of two yyyyMMddHHmmss stamps separated by
        /// '-'. The second stamp is the first 14 characters after the dash, and stamps 90 seconds
        /// apart return 90. Null or empty names, missing parts, bad stamps or an end before the
        /// start all give 0, and parse failures are logged.
        /// </summary>
        public long GetDuation(string fileName)
        {
            long s = 0;
            if (string.IsNullOrEmpty(fileName))
                return s;
            try
            {
                string[] times = fileName.Split('-');
                string st = times[0];
                string et = times[1].Substring(0, 14);
                DateTime d1 = DateTime.ParseExact(st, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
                DateTime d2 = DateTime.ParseExact(et, "yyyyMMddHHmmss", CultureInfo.CurrentUICulture);
                if (d1 > d2)
                    return 0;
                s = Convert.ToInt64(d2.Subtract(d1).TotalSeconds);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("尝试获取时长失败 + " + ex.Message, LogType.ERROR);
                s = 0;
            }
            return s;

        }
        #endregion

        #region 命令回调处理
        //视频窗体加载命令
        private void VideoWinLoadExcute(object obj)
        {
            // Order matters: the idle view comes first, then the player control, then the
            // listeners, then the requests. That way every response finds its handler and PlayUrl
            // has a player. The device info reply triggers the device path request, while the
            // detail and ability requests are answered directly.
            SetPlayUI(1);
            //控制视频播放
            Init();
            EventMgr.AddListener(NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);

            //获取设备路径回调
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);

            QueryVideo();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", detailModel.DeviceCode);
            // The same dictionary, carrying deviceCode, serves both device requests.
            HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceInfoInMessage._ID,
                NetData.CloudEyes.S_GetDeviceInfoInMessage._URL, dict);

            HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility._ID,
                NetData.CloudEyes.S_GetDeviceAbility._URL, dict);
        }

        //视频暂停按钮命令
        private void VideoPauseExcute(object obj)
        {
            try
            {
                // Each click flips IsPauseEnable and calls the player's Pause. The new flag is
                // logged before the call, and any exception is logged rather than raised.
                IsPauseEnable = !IsPauseEnable;
                LogHelper.WriteLog(string.Format("设置区域入侵视频是否暂停：{0}", IsPauseEnable));
                Pause();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置区域入侵视频暂停播放发生异常！" + ex.ToString(), LogType.ERROR);
            }
        }

        //视频窗口关闭按钮命令
        private void VideoWinClosedExcute(object obj)
        {
            // Teardown reverses VideoWinLoadExcute. An alert opened from the message bar first
            // notifies deletion with detailModel. Then the four listeners and the position handler
            // are removed, the player is released and the timer is stopped. Exceptions are logged
            // so that closing proceeds.
            try
            {
                if (IsMsgBar)
                {
                    EventMgr.TriggerEvent(EventId.NotifyMsgDeleteChange, detailModel);
                }
                EventMgr.RemoveListener(NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, CallBackGetMsgDataDetail);
                EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, CallBackDeviceInfo);
                EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceFullPath._ID, OnDeviceFullPath);
                EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
                VLCActions.SecondPositionChangedHandler -= PositionChangedCallBack;
                this.Dispose();
                //关闭播放器超时定时器
                if (timer != null)
                {
                    timer.Enabled = false;
                    timer.Elapsed -= Timer_Elapsed;
                    timer.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("关闭区域入侵窗口发生异常：" + ex.ToString(), LogType.ERROR);
            }
        }
        private void RalleRel_Deactivated(object sender)
        {
            // Losing focus drops the always-on-top flag so other windows can cover this one.
            m_VideoWin.Topmost = false;
        }

        //再次播放(点击视频切换命令，刷新命令)
        private void VideoPlayAgainExcute(object obj)
        {
            //判断是否有网
            if (!InternetHelper.Status)
            {
                MessageBox_Ext.Show("无法连接网络！");
                return;
            }
            // Replay needs both a network connection and an open gate. Clearing the gate first
            // turns further clicks into the log line below until playback reaches the end again.
            if (_hadCompleted)
            {
                _hadCompleted = false;
                this.SetVideoUIToReadyPlay(currentUrl);
            }
            else
            {
                LogHelper.WriteLog(string.Format("区域入侵重新播放对象为空或连点按钮：{0}！", _hadCompleted), LogType.BUGFIXING);
            }
        }

        //刷新命令
        private void RefreshExcute(object obj)
        {
            // Refresh fetches the alert detail again without touching the replay gate.
            QueryVideo();
        }


        //回放
        private void Playback(object obj)
        {
            // Playback here and preview below both pass cameraItem, with whatever device info has
            // arrived, to AlarmMessageMgr and then close this window.
            AlarmMessageMgr.GotoPlayBack(cameraItem);
            this.m_VideoWin.Close();
        }
        //对讲
        private void VoiceIntercom(object obj)
        {

        }
        //预览
        private void Preview(object obj)
        {
            AlarmMessageMgr.GotoPreView(cameraItem);
            this.m_VideoWin.Close();
        }

        //全屏
        private void VideoFullScreen(object obj)
        {
        }
        #endregion
    }
    #endregion
}
