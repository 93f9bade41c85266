/*
 * Hosts the cloud-playback video surface: a WinForms picture box inside a movable panel inside a
 * background panel, whose window handle the vlc player object renders into. When the control loads
 * on the "PlayBackCtl" page, it hooks its methods onto the static VLCActions and VMPlayBackAction
 * delegates and creates the player on a task from that handle. Play, pause, stop, record,
 * snapshot, rate and full-screen requests then arrive through those delegates, and OnPlayUrl_VLC
 * waits on _hadInit before opening a url. ShowStatusPage clears every bindable overlay flag and
 * then sets exactly one. A right-click menu is rebuilt on each play and sends user choices out
 * through VMCloudVideoActions; other methods find its items by fixed index.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Actions;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using Application = System.Windows.Application;
using Thread = System.Threading.Thread;
using RunData = IModelDataHandle.RunData;

namespace CyveNo.Views
{
    /// <summary>
    /// VLCPlayerCtl.xaml 的交互逻辑
    /// </summary>
    public partial class VLCPlayerCtl : System.Windows.Controls.UserControl,INotifyPropertyChanged
    {
        #region VLC播放器相关

        /// <summary>
        /// Read from the main window's view model on each Loaded that gets past the lock check.
        /// IsPlaying's setter reads CurrentPage from it whenever vlc is set.
        /// </summary>
        public CommonBase MyBase;
        /// <summary>
        /// Holds the url most recently passed to OnPlayUrl_VLC; it is stored only after the init
        /// wait succeeds.
        /// </summary>
        private string m_CurrentUrl = string.Empty;
        /// <summary>
        /// Render target for the player: its Handle is passed to createPlayer. It is docked to fill
        /// wfPanel, so it follows that panel's zoom size.
        /// </summary>
        private System.Windows.Forms.PictureBox wfPictureBox = new System.Windows.Forms.PictureBox();
        /// <summary>
        /// Normally the same size as wfPanelBackground at the origin. During local zoom it grows
        /// larger and is moved to negative offsets to pan. Its ContextMenuStrip items are read by
        /// index: 1 pause, 3 record, 6 local zoom, 9 full screen.
        /// </summary>
        public TransparentPanel wfPanel = new TransparentPanel();

        /// <summary>
        /// 是否加载完成
        /// </summary>
        bool m_IsLoad = false;

        /// <summary>
        /// 全屏窗体
        /// </summary>
        PlayBackFullScreenWindow playBackFullScreenWindow = null;

        /// <summary>
        /// Static reference that every Loaded call overwrites with the instance being loaded,
        /// including calls that stop at the lock check.
        /// </summary>
        public static VLCPlayerCtl playbackCtlSquared;

        /// <summary>
        /// 局部放大
        /// </summary>
        /// 
        bool m_IsLocalZoom = false;

        /// <summary>
        /// 录像计时器
        /// </summary>
        System.Timers.Timer recordTimer = new System.Timers.Timer();

        /// <summary>
        /// 录像计时数
        /// </summary>
        int recordSeconds = 0;

        /// <summary>
        /// 播放器是否需要锁定云台
        /// </summary>
        public bool lockNoChange = false;

        /// <summary>
        /// Works with lockNoChange. While lockNoChange is set, Loaded and Unloaded return early. If
        /// this flag is also set, the next Loaded reapplies the aspect ratio and marquee first,
        /// then clears both flags.
        /// </summary>
        public bool prepareUnLockNoChange = false;

        /// <summary>
        /// 播放器对象是否初始化完毕
        /// </summary>
        private bool _hadInit = false;

        /// <summary>
        /// 是否取消当前播放
        /// </summary>
        private bool _cancelPlay = false;

        #region 播放音频

        /// <summary>
        /// Disposed and cleared on Unloaded. OnPlayUrl_VLC sets its volume to zero if one is
        /// present.
        /// </summary>
        LumiSoft.Net.Media.AudioOut m_AudioOut = null;


        #endregion

        #region vlc参数配置

        /// <summary>
        /// Created by the task in UserControl_Loaded or in OnCreateCloudVideo_VLC, and released and
        /// set to null by OnReleaseCloudVideo_VLC. Most handlers check it for null before use, so
        /// requests that arrive with no player do nothing.
        /// </summary>
        TELNERIO.VLC.VLCPlayerV1 vlc = null;
        nint vlcHandle = IntPtr.Zero;

        //录像文件名
        private string recordFileName;
        /// <summary>
        /// Taken from the media width in OnMediaPlayerVout_VLC and used to scale the marquee text.
        /// For example, 1920 * 14 / an ActualWidth of 960 gives a size of 28.
        /// </summary>
        private int resolutionWidth = 0;
        /// <summary>
        /// Last playback rate requested. OnPlayUrl_VLC applies it again after every successful
        /// open, so the speed carries over to the next url.
        /// </summary>
        private float rate     = 1.0f;

        #endregion

        #endregion

        /// <summary>
        /// Setting this raises no PropertyChanged. It publishes the play state to the device lists,
        /// and ShowStatusPage sets it to false on every call, so any status change fires these
        /// events.
        /// </summary>
        public bool IsPlaying {
            get { return _isPlaying;
            }
            set { _isPlaying = value;
                if (vlc != null && MyBase.CurrentPage == "PlayBackCtl")
                { 
                    // "0" means playing and "1" means not playing. The ternary always picks
                    // g_playBackDevice, because the enclosing condition already requires the
                    // PlayBackCtl page.
                    string[] datas = { IsPlaying ? "0" : "1", MyBase.CurrentPage == "PlayBackCtl" ? CyveNo.SaveData.SaveDataPlayDevice.g_playBackDevice: RunData.RunDataMgr.CurrentDeviceCode };
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, datas);
                    EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, datas);
                }
                // Runs whenever the value becomes false while a player exists, including the reset
                // at the start of each ShowStatusPage call.
                if (vlc != null && _isPlaying == false) { 

                    //停止播放视频，则需要停止语音广播
                    EventMgr.TriggerEvent(EventId.NotifyCloudPageToStopVideo, "");
                    
                }
            }
        }

        /// <summary>
        /// Shared by FullScreen_Click, OnFullScreen_VLC and AddContextMenuStrip, which uses it to
        /// choose the full-screen item's label when the menu is rebuilt.
        /// </summary>
        private bool isFull;//判断全屏记录当前状态标志

        /// <summary>
        /// Each value matches exactly one flag that ShowStatusPage turns on.
        /// </summary>
        private enum ShowStatus
        {
            ShowVideoStatusPage,
            ShowInitStatusPage,
            ShowLoadingStatusPage,
            ShowBindPackageStatusPage,
            ShowPauseStatusPage,
            ShowNoVideoStatusPage
        }

        private bool _isPlaying = false;
        private bool _isShowBackground = true;
        public bool IsShowBackground {
            get { return _isShowBackground; }
            set 
            {
                _isShowBackground = value;
                OnPropertyChanged(() => IsShowBackground);
            }
        }
        private bool _isLoading = false;
        public bool IsShowLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged(() => IsShowLoading);
            }
        }
        private bool _isPause = false;
        public bool IsShowPause
        {
            get
            {
                return _isPause;
            }
            set
            {
                _isPause = value;
                OnPropertyChanged(() => IsShowPause);
            }
        }
        /// <summary>
        /// IsShowNoVideo stores its value in _hasVideo, which starts as true, so the no-video
        /// overlay flag is on until the first ShowStatusPage call.
        /// </summary>
        private bool _hasVideo = true;
        public bool IsShowNoVideo
        {
            get
            {
                return _hasVideo;
            }
            set
            {
                _hasVideo = value;
                OnPropertyChanged(() => IsShowNoVideo);
            }
        }

        /// <summary>
        /// Starts as true, so the bind-package overlay flag is on until ShowStatusPage first clears
        /// it.
        /// </summary>
        private bool _isBindPackage = true;
        public bool IsShowBindPackage
        {
            get
            {
                return _isBindPackage;
            }
            set
            {
                _isBindPackage = value;
                OnPropertyChanged(() => IsShowBindPackage);
            }
        }

        private bool _isPopUpVideo = false;
        public bool IsPopUpVideo {
            get
            {
                return _isPopUpVideo;
            }
            set 
            {
                _isPopUpVideo = value;
                OnPropertyChanged(() => IsPopUpVideo);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes a lambda such as () =&gt; IsShowLoading and raises the change under that member's
        /// name, so renaming a property also updates the raised name.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            OnPropertyChanged(GetPropertyName(action));
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The cast requires the lambda body to be a member access; a body like () => 1 throws
            // InvalidCastException.
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// InitPlayer builds the WinForms panel tree before anything else. The player itself is not
        /// created here but later, on Loaded. DataContext is set to this instance so the XAML binds
        /// to the overlay flags.
        /// </summary>
        public VLCPlayerCtl()
        {
            InitializeComponent();
            InitPlayer();
            DataContext = this;
            // The control's own SizeChanged drives the aspect-ratio update in wfPictureBox_Resize.
            SizeChanged += wfPictureBox_Resize;

            // The one-second interval means recordSeconds counts elapsed seconds while recording.
            recordTimer.Interval = 1000;
            recordTimer.Elapsed += new ElapsedEventHandler(recordTimer_Elapsed);
        }


        /// <summary>
        /// 视频播放控件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            playbackCtlSquared = this;
            // When lockNoChange is set, the rest of loading is skipped. The player and listeners
            // stay as they were, and the only work done is the optional refresh when
            // prepareUnLockNoChange is also set.
            if (lockNoChange)
            {
                if (prepareUnLockNoChange)
                {
                    //非清晰度切换的情况下（云台缩放导致窗口大小变化），需要重新设置对应设备名称
                    vlc.videoSetAspectRatio(Convert.ToString(ActualWidth) + ":" + Convert.ToString(ActualHeight));
                    // Marquee size is resolutionWidth * 14 / ActualWidth. For example, 1280 * 14 /
                    // 640 gives 28, so the text scales against the media width.
                    var res = vlc.videoSetMarqueeText(RunData.RunDataMgr.CurrentDeviceName, 9, (int)(resolutionWidth * 14 / this.ActualWidth));
                    Console.WriteLine($"窗口变化后设置云回看设备名称：{RunData.RunDataMgr.CurrentDeviceName}--{res}", LogType.Info);
                    lockNoChange = false;
                    prepareUnLockNoChange = false;
                }
                return;
            }

            // The hard cast throws if MainWindow is not RalleRel. If the DataContext is a
            // different type, MyBase becomes null and the next check returns.
            MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
            if (MyBase is null || MyBase.CurrentPage != "PlayBackCtl")
            {
                return;
            }

            //添加监听
            AddListener();
            // Listeners were hooked just before this line, on every qualifying load, before the
            // m_IsLoad guard. The newest instance therefore takes over the static delegates even
            // when creation is skipped.
            ShowStatusPage(ShowStatus.ShowInitStatusPage);

            // Only the failed-play path in OnPlayUrl_VLC sets m_IsLoad back to false, and Unloaded
            // sets it to true. After the first load, recreating the player therefore depends on
            // OnCreateCloudVideo_VLC.
            if (m_IsLoad)
                return;

            m_IsLoad = true;//防止多次加载item

            // The handle is read here and captured before the task starts, so the task body never
            // touches the WinForms control.
            var pictureHandle = wfPictureBox.Handle;
            //加载vlc
            AsyncExecuteHelper.CreateTask("云回看播放器对象初始化", () =>
            {
                // If a player already exists, nothing happens. _hadInit becomes true only after
                // createPlayer returns, and that is the signal OnPlayUrl_VLC waits for.
                if (vlc == null)
                {
                    var startTime = DateTime.Now;

                    vlc = new TELNERIO.VLC.VLCPlayerV1();
                    OnCreatePlayer_VLC(pictureHandle);

                    var endTime = DateTime.Now;
                    _hadInit = true;
                    Console.WriteLine($"云回看初始化播放器对象耗时：{endTime.Subtract(startTime)}");
                    DrareTra.Helpers.LogHelper.WriteLog($"云回看初始化播放器对象耗时：{endTime.Subtract(startTime)}");
                }
            });
        }

        /// <summary>
        /// 释放VLC资源
        /// 使用VLC播放部分一定要释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // While the lock is set, unloading keeps the player, audio and listeners intact so
            // that Loaded can resume.
            if (lockNoChange)
                return;

            if (m_AudioOut != null) { 
                m_AudioOut.Dispose();
            }
            m_AudioOut = null;

            // Setting m_IsLoad to true keeps a later Loaded from starting another creation task.
            // Setting IsPlaying to false fires the not-playing and stop-audio events.
            m_IsLoad = true;
            IsPlaying = false;
            IsPopUpVideo = false;

            //通知云端停止比对
            VMCloudVideoActions.NotifyStopCloudVideo(this);

            // 窗口关闭时，释放资源
            RemoveListener();
            LogHelper.WriteLog("VLCPlayerV1.Unloaded事件触发");
        }

        /// <summary>
        /// Despite the name, this is wired to the control's SizeChanged in the constructor. It
        /// passes WPF units as a width:height ratio, for example "800:450", and only while a video
        /// is open.
        /// </summary>
        private void wfPictureBox_Resize(object sender, EventArgs e)
        {
            if ((vlc != null) && vlc.VideoIsOpen())
            {
                vlc.videoSetAspectRatio(Convert.ToString(this.ActualWidth) + ":" + Convert.ToString(this.ActualHeight));
            }
        }

        private void vlcPlayer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The recording popup is placed 80 units left of the right edge and raised by the
            // control's full height.
            popupVideo.HorizontalOffset = this.ActualWidth - (80);
            popupVideo.VerticalOffset = -this.ActualHeight;

            //在视频打开状态重新设定开始录像框宽度需要先重置IsPopUpVideo,再打开
            if (IsPopUpVideo)
            {
                // Switching the popup off and back on makes it show again at the new offsets.
                // OnFullScreen_VLC calls this method with null arguments for the same effect.
                IsPopUpVideo = false;
                IsPopUpVideo=true;
            }
        }

        /// <summary>
        /// 添加事件侦听
        /// </summary>
        private void AddListener()
        {
            //事件委托给VLCPlayerV1，实现了消息解偶

            //播放视频，实现sdk,然后委托调用vlc播放
            TELNERIO.VLC.VLCActions.OnPlayUrlHandler = OnPlayUrl_VLC;
            //暂停视频，实现sdk,然后委托调用vlc播放
            TELNERIO.VLC.VLCActions.PausePlayHandler = OnPauseCloudVideo_VLC;
            //停止视频，实现sdk,然后委托调用vlc停止
            TELNERIO.VLC.VLCActions.OnStopPlayHandler = OnStopCloudVideo_VLC;
            //释放视频，实现sdk,然后委托调用vlc释放资源
            TELNERIO.VLC.VLCActions.OnReleasePlayHandler = OnReleaseCloudVideo_VLC;
            //初始化视频播放器
            TELNERIO.VLC.VLCActions.OnCreaterHandler = OnCreateCloudVideo_VLC;

            //设置实时视频播放器音量大小
            TELNERIO.VLC.VLCActions.SetVolumeHandler = OnSetVideoVolume_VLC;
            //实时视频静音
            TELNERIO.VLC.VLCActions.MuteHandler = OnSetVideoMute_VLC;
            //设置倍速播放视频
            TELNERIO.VLC.VLCActions.MediaPlayerSetRateHandler = OnMediaPlayerSetRate_VLC;
            //设置实时视频截屏路径和文件名
            TELNERIO.VLC.VLCActions.SetScreenCaptureHandler = OnSetScreenCapture_VLC;
            //开始、停止、暂停视频录像
            TELNERIO.VLC.VLCActions.VideoRecordHandler = OnVideoRecord_VLC;
            //视频全屏
            TELNERIO.VLC.VLCActions.FullScreenHandler = OnFullScreen_VLC;
            //视频逐帧播放
            TELNERIO.VLC.VLCActions.NextFrameHandler = OnNextFrame_VLC;
            //设置视频进度条
            TELNERIO.VLC.VLCActions.OnSetVideoTimeHandler = OnSetVideoTime_VLC;
            //视频解析完成后回调
            TELNERIO.VLC.VLCActions.MediaParsedChangedEndHandler = OnMediaParsedChangedEnd_VLC;
            //视频播放后回调--
            TELNERIO.VLC.VLCActions.MediaPlayerVoutHandler = OnMediaPlayerVout_VLC;
            //视频播放后回调--
            TELNERIO.VLC.VLCActions.MediaPlayerOpeningHandler = OnMediaPlayerOpening_VLC;

            //通知展示“加载……”页面
            VMPlayBackAction.NotifyShowLoadingStatusPageHandler = OnNotifyShowLoadingStatusPage;
            //通知展示“暂无云回看视频”页面
            VMPlayBackAction.NotifyShowNoVideoStatusPageHandler = OnNotifyShowNoVideoStatusPage;
            //通知展示“默认背景”页面
            VMPlayBackAction.NotifyShowInitStatusPageHandler = OnNotifyShowInitStatusPage;

            // The delegates above are assigned with =, which replaces any handler set earlier, so
            // the most recently loaded instance receives all requests. This listener refocuses the
            // video panel when the main window state changes.
            EventMgr.AddListener(EventId.MainWindowStateChangedNotifyVlcPlayerCtl, FocusWfPictureBox);
        }

        /// <summary>
        /// 移除侦听事件
        /// </summary>
        private void RemoveListener()
        {
            #region 事件委托给VLCPlayerV1，实现了消息解偶

            //播放视频，实现sdk,然后委托调用vlc播放
            TELNERIO.VLC.VLCActions.OnPlayUrlHandler -= OnPlayUrl_VLC;
            //暂停视频，实现sdk,然后委托调用vlc播放
            TELNERIO.VLC.VLCActions.PausePlayHandler -= OnPauseCloudVideo_VLC;
            //停止视频，实现sdk,然后委托调用vlc停止
            TELNERIO.VLC.VLCActions.OnStopPlayHandler -= OnStopCloudVideo_VLC;
            //释放视频，实现sdk,然后委托调用vlc释放资源
            TELNERIO.VLC.VLCActions.OnReleasePlayHandler -= OnReleaseCloudVideo_VLC;
            //初始化视频播放器
            TELNERIO.VLC.VLCActions.OnCreaterHandler -= OnCreateCloudVideo_VLC;

            //设置实时视频播放器音量大小
            TELNERIO.VLC.VLCActions.SetVolumeHandler -= OnSetVideoVolume_VLC;
            //实时视频静音
            TELNERIO.VLC.VLCActions.MuteHandler -= OnSetVideoMute_VLC;
            //设置倍速播放视频
            TELNERIO.VLC.VLCActions.MediaPlayerSetRateHandler -= OnMediaPlayerSetRate_VLC;
            //设置实时视频截屏路径和文件名
            TELNERIO.VLC.VLCActions.SetScreenCaptureHandler -= OnSetScreenCapture_VLC;
            //开始、停止、暂停视频录像
            TELNERIO.VLC.VLCActions.VideoRecordHandler -= OnVideoRecord_VLC;
            //视频全屏
            TELNERIO.VLC.VLCActions.FullScreenHandler -= OnFullScreen_VLC;
            //视频逐帧播放
            TELNERIO.VLC.VLCActions.NextFrameHandler -= OnNextFrame_VLC;
            //修改视频进度条
            TELNERIO.VLC.VLCActions.OnSetVideoTimeHandler -= OnSetVideoTime_VLC;
            //视频解析完成后回调
            TELNERIO.VLC.VLCActions.MediaParsedChangedEndHandler -= OnMediaParsedChangedEnd_VLC;
            //视频播放后回调
            TELNERIO.VLC.VLCActions.MediaPlayerVoutHandler -= OnMediaPlayerVout_VLC;
            //视频播放后回调
            TELNERIO.VLC.VLCActions.MediaPlayerOpeningHandler -= OnMediaPlayerOpening_VLC;

            //通知展示“加载……”页面
            VMPlayBackAction.NotifyShowLoadingStatusPageHandler -= OnNotifyShowLoadingStatusPage;
            //通知展示“暂无云回看视频”页面
            VMPlayBackAction.NotifyShowNoVideoStatusPageHandler -= OnNotifyShowNoVideoStatusPage;
            //通知展示“默认背景”页面
            VMPlayBackAction.NotifyShowInitStatusPageHandler -= OnNotifyShowInitStatusPage;

            #endregion
        }

        /// <summary>
        /// 重命名文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="oldname">原来的文件名</param>
        /// <param name="newname">新文件名</param>
        private void UpdateFileName(string path, string oldname, string newname)
        {
            // Finds the recorder's output file by polling the folder for a name that contains
            // oldname, then renames it by swapping oldname for newname. If the new name is taken,
            // a numbered suffix is added. This blocks the calling thread: it sleeps one second per
            // file examined, for up to 101 passes. Any exception, including a missing file or a
            // name without a dot, is logged rather than thrown.
            try
            {
                //设置视频文件名称
                if (string.IsNullOrWhiteSpace(oldname))
                {
                    // With no old name there is nothing to search for, so nothing is renamed.
                    return;
                }

                DirectoryInfo folder = new DirectoryInfo(path);

                string fileName = oldname;
                bool isUpdateFileName = false;
                // times runs from 0 to 100 before the loop gives up, so the folder is scanned at
                // most 101 times.
                int times = 0;
                while (!isUpdateFileName)
                {
                    foreach (var file in folder.GetFiles())
                    {
                        // The pause comes before each file check, so a folder of five files takes
                        // about five seconds per pass.
                        Thread.Sleep(1000);

                        // The first file whose name contains oldname anywhere is taken, and its
                        // full name replaces the search string.
                        if (file.Name.Contains(fileName))
                        {
                            fileName = file.Name;
                            isUpdateFileName = true;
                            break;
                        }
                    }

                    if (times == 100)
                    {
                        break;
                    }

                    times++;
                }

                // If no file matched, fileName is still oldname, and MoveTo fails and is logged
                // when that file does not exist.
                FileInfo fileInfo = new FileInfo(path + $"\\{fileName}");
                // Replace changes every occurrence of oldname in the found name, not only its
                // first occurrence.
                string newFileName = fileName.Replace(oldname, newname);

                int sameCount = 1;
                if (File.Exists(path + $"\\{newFileName}"))
                {
                    // Example: if "rec.mp4" exists, the name tries "rec(1).mp4", then
                    // "rec(2).mp4", and so on until one is free. The suffix goes before the last
                    // dot.
                    string numberedFileName = newFileName.Substring(0, newFileName.LastIndexOf('.'))
                       + "(" + Convert.ToString(sameCount) + ")"
                       + newFileName.Substring(newFileName.LastIndexOf('.'), newFileName.Length - newFileName.LastIndexOf('.'));
                    while (File.Exists(path + $"\\{numberedFileName}"))
                    {
                        sameCount++;
                        numberedFileName = newFileName.Substring(0, newFileName.LastIndexOf('.'))
                         + "(" + Convert.ToString(sameCount) + ")"
                         + newFileName.Substring(newFileName.LastIndexOf('.'), newFileName.Length - newFileName.LastIndexOf('.'));
                    }
                    fileInfo.MoveTo(path + $"\\{numberedFileName}");
                }
                else
                {
                    fileInfo.MoveTo(path + $"\\{newFileName}");
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("修改文件名称异常："+ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 使焦点重新回到播放器（重新设置控件宽高来触发MouseLeave事件）
        /// </summary>
        private void FocusWfPictureBox(object obj)
        {
            // The first action grows the panel by one pixel and the second shrinks it back and
            // focuses it. Per the summary, this resize triggers MouseLeave. Both steps go to the
            // UI thread through Dispatcher.Invoke.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("获取视频控件焦点", () =>
            {
                Dispatcher.Invoke(() =>
                {
                    wfPanel.Width = wfPanel.Width + 1;
                    wfPanel.Height = wfPanel.Height + 1;
                });
            }, () =>
            {
                Dispatcher.Invoke(() =>
                {
                    wfPanel.Width = wfPanel.Width - 1;
                    wfPanel.Height = wfPanel.Height - 1;
                    wfPanel?.Focus();
                });
            }, 100);
        }

        #region VLC委托事件

        /// <summary>
        /// 创建播放器对象，初始化句柄
        /// </summary>
        /// <param name="picHandle"></param>
        private void OnCreatePlayer_VLC(nint picHandle)
        {
            // plugins path
            var pluginPath = Environment.CurrentDirectory + "\\AddIns\\VlcPlayerAddin\\plugins\\";
            // The plugin folder is resolved from the process's current directory, so it moves if
            // that directory changes.
            string pluginArg = "--plugin-path=" + pluginPath;
            var arr = new string[]
            {
                "--no-osd",
                //去掉预览窗口
                "--no-snapshot-preview",
                pluginArg
            };
     
            // The player draws into the given window handle, with no on-screen display and no
            // snapshot preview, loading plugins from the folder above.
            vlc.createPlayer(picHandle, arr, -1);
        }

        /// <summary>
        /// 播放实时视频
        /// </summary>
        /// <param name="obj"></param>
        private async void OnPlayUrl_VLC(IntPtr handle, string url, long progress)
        {
            // Setting the cancel flag ends any earlier call still waiting below. After a short
            // delay it is cleared for this call; if a newer call sets it again, this one returns
            // at the check after the wait.
            _cancelPlay = true;
            await Task.Delay(10);// 等待上一帧播放取消完毕
            // If an audio output exists, it is silenced before switching streams.
            if (m_AudioOut != null)
            {
                m_AudioOut.Volume = 0;
            }

            // When no player exists, the method returns before clearing _cancelPlay, so the flag
            // stays true.
            if (vlc == null)
            {
                return;
            }
            _cancelPlay = false;

            //等待vlc播放器初始化完毕
            await CodingHelper.WaitForTrue(() => _hadInit || _cancelPlay, 5);
            // This is reached when a newer call cancelled this one or when the wait ended without
            // _hadInit becoming true.
            if (_cancelPlay)
            {
                return;
            }
            // The menu is rebuilt on every play, which also turns local zoom off.
            AddContextMenuStrip();
            LogHelper.WriteLog("vlc播放地址:" + LogHelper.RetEncrptMsg(url));
            this.m_CurrentUrl = url;
            ShowStatusPage(ShowStatus.ShowLoadingStatusPage);

            // On success, the playing state and the stored rate are posted to the UI. On failure,
            // a message is shown and the status page goes back to the background.
            if (vlc.playUrl(url))
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云回看播放成功", () =>
                {
                    TELNERIO.VLC.VLCActions.OnPlayerPlaying(1, 0, null);
                    TELNERIO.VLC.VLCActions.MediaPlayerSetRate(rate);
                });
            }
            else
            {
                LogHelper.WriteLog($"播放器初始化状态：{_hadInit}", LogType.Warn);
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云回看播放失败", () =>
                {
                    MessageBox_Ext.Show("视频播放地址打开失败！");
                    // Resetting m_IsLoad lets the next qualifying Loaded pass its guard again.
                    m_IsLoad = false;
                    TELNERIO.VLC.VLCActions.OnPlayerPlaying(-1, 0, null);
                    ShowStatusPage(ShowStatus.ShowInitStatusPage);
                });
            }
        }

        /// <summary>
        /// The rate is stored only when a player exists, so a rate set with no player is not
        /// carried over to later plays.
        /// </summary>
        private void OnMediaPlayerSetRate_VLC(float obj)
        {
            if (vlc != null)
            {
                rate = obj;
                vlc.mediaPlayerSetRate(rate);
                LogHelper.WriteLog($"设置vlc设置vlc倍速播放：{rate}");
            }
        }

        /// <summary>
        /// 停止视频
        /// </summary>
        /// <param name="obj"></param>
        private void OnStopCloudVideo_VLC(bool obj)
        {
            // The background page is requested before pausing and stopping. Through
            // ShowStatusPage, that also marks the control as not playing. Exceptions from the
            // player are logged and not passed on.
            if (vlc != null && vlc.VideoIsOpen())
            {
                //展示默认背景页面
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置云回看播放页面状态", () =>
                {
                    ShowStatusPage(ShowStatus.ShowInitStatusPage);
                });
                try
                {
                    vlc.Pause();

                    vlc.Stop();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("设置VLC视频停止Stop播放异常："+ex.ToString());
                }

                LogHelper.WriteLog("设置VLC视频停止播放");
            }
        }

        /// <summary>
        /// 销毁视频
        /// </summary>
        /// <param name="obj"></param>
        private void OnReleaseCloudVideo_VLC(bool obj)
        {
            // This requires vlc to be non-null. _hadInit is cleared first, so later OnPlayUrl_VLC
            // calls wait until OnCreateCloudVideo_VLC finishes a new player.
            _hadInit = false;
            vlc.release();
            vlc.Dispose();
            vlc = null;
        }

        /// <summary>
        /// 创建视频播放器对象
        /// </summary>
        /// <param name="obj"></param>
        private void OnCreateCloudVideo_VLC(bool obj)
        {
            // This is the same creation sequence as UserControl_Loaded but without the m_IsLoad
            // guard, so it can rebuild the player after a release.
            var pictureHandle = wfPictureBox.Handle;
            AsyncExecuteHelper.CreateTask("云回看播放器对象初始化", () =>
            {
                if (vlc == null)
                {
                    var startTime = DateTime.Now;

                    vlc = new TELNERIO.VLC.VLCPlayerV1();
                    OnCreatePlayer_VLC(pictureHandle);

                    var endTime = DateTime.Now;
                    _hadInit = true;
                    Console.WriteLine($"云回看初始化播放器对象耗时：{endTime.Subtract(startTime)}");
                    DrareTra.Helpers.LogHelper.WriteLog($"云回看初始化播放器对象耗时：{endTime.Subtract(startTime)}");
                }
            });
        }

        /// <summary>
        /// 暂停视频
        /// </summary>
        private void OnPauseCloudVideo_VLC()
        {
            if (vlc != null && vlc.VideoIsOpen())
            {
                vlc.Pause();

                LogHelper.WriteLog("设置VLC视频暂停播放");
            }
        }

        /// <summary>
        /// 设置视频音量大小
        /// </summary>
        /// <param name="volume"></param>
        private void OnSetVideoVolume_VLC(int volume)
        {
            // The volume is applied only while media is open and actually playing; otherwise the
            // request is dropped.
            if (vlc != null && vlc.VideoIsOpen() && vlc.IsPlaying())
            {
                vlc.setVideoVolume(volume);

                LogHelper.WriteLog($"设置VLC视频音量为：{volume}");
            }
        }

        private void OnSetVideoMute_VLC(int isMute)
        {
            if (vlc != null)
            {
                vlc.setMute(isMute);

                LogHelper.WriteLog($"设置VLC视频静音状态：{isMute}");
            }
        }

        /// <summary>
        /// The progress value is multiplied by 1000 before it is passed to setVideoTime, so 90
        /// becomes 90000.
        /// </summary>
        private void OnSetVideoTime_VLC(long progress)
        {
            if (vlc != null && vlc.VideoIsOpen())
            {
                //设置进度条播放的位置
                vlc.setVideoTime(progress * 1000);

                LogHelper.WriteLog($"设置VLC视频进度：{progress * 1000}");
            }
        }

        private void OnSetScreenCapture_VLC(string path, string name)
        {
            if (vlc != null && vlc.VideoIsOpen())
            {
                // The snapshot is taken only while media is open. The path and name are handed
                // straight to the player.
                vlc.videoTakeSnapShot(path, name);

                LogHelper.WriteLog($"设置VLC视频截屏路径为：{path}，文件名为：{name}");
            }
        }

        /// <summary>
        /// startRecord toggles recording on and remembers the file name. continueRecord set with
        /// startRecord skips the timer and label reset, so the clock keeps running. A stop without
        /// continueRecord toggles recording off and resets the clock. Every stop then renames the
        /// file, after a delay, from the remembered name to the given one.
        /// </summary>
        private void OnVideoRecord_VLC(string path, string name, bool startRecord, bool continueRecord)
        {
            if (vlc != null && vlc.VideoIsOpen())
            {
                if (startRecord)
                {
                    vlc.videoToggleRecord(path, name);

                    //通知UI层开始录像
                    recordFileName = name;

                    // Only a fresh start resets the clock display and changes the menu label. Item
                    // 3 is the record entry in AddContextMenuStrip's order, and this requires that
                    // menu to have been built.
                    if (!continueRecord)
                    {
                        wfPanel.ContextMenuStrip.Items[3].Text = "停止录像";
                        recordTimer.Start();
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置云回看录像时间", () =>
                        {
                            txtTime.Text = "00:00:00";
                        });
                    }

                    IsPopUpVideo = true;

                }
                else
                {
                    if (!continueRecord)
                    {
                        vlc.videoToggleRecord(path, name);

                        wfPanel.ContextMenuStrip.Items[3].Text = "开始录像";
                        recordTimer.Stop();
                        recordSeconds = 0;
                        IsPopUpVideo = false;
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("重置云回看录像时间", () =>
                        {
                            txtTime.Text = "00:00:00";
                        });
                    }
                    else
                    {
                        IsPopUpVideo = true;
                    }

                    // The remembered name is copied now, because the rename runs a second later
                    // and recordFileName may be overwritten by then.
                    var oldname = recordFileName;
                    AsyncExecuteHelper.AsyncExecuteWaitForSeconds("更新云回看录像文件名称", () =>
                    {
                        UpdateFileName(path, oldname, name);
                    }, 1000);
                }
                LogHelper.WriteLog($"设置VLC视频录像路径为：{path}，文件名为：{name}");
            }
        }

        /// <summary>
        /// Only isfull == 1 with open media enters full screen; any other value closes the window.
        /// ShowDialog is modal, so this call does not return until that window closes. The popup
        /// refresh and the log line below then run.
        /// </summary>
        private void OnFullScreen_VLC(int isfull)
        {
            if (vlc != null && vlc.VideoIsOpen() && isfull == 1)
            {
                isFull = true;
                wfPanel.ContextMenuStrip.Items[9].Text = "退出全屏";
                playBackFullScreenWindow = new PlayBackFullScreenWindow();
                playBackFullScreenWindow.ShowDialog();
            }
            else
            {
                if (playBackFullScreenWindow != null)
                {
                    playBackFullScreenWindow.Close();
                }

                isFull = false;
                wfPanel.ContextMenuStrip.Items[9].Text = "全屏";
                playBackFullScreenWindow = null;
            }

            // Refreshes the recording popup position after entering or leaving full screen.
            vlcPlayer_SizeChanged(null, null);

            LogHelper.WriteLog("设置VLC视频全屏");
        }

        private void OnNextFrame_VLC()
        {
            if (vlc != null && vlc.VideoIsOpen())
            {
                vlc.videoNextFrame();

                LogHelper.WriteLog("设置VLC视频逐帧播放");
            }
        }


        #endregion

        #region vlc播放器界面显示相关操作

        /// <summary>
        /// Drag state for local-zoom panning. xPos and yPos hold the press point, and numPos counts
        /// move events since the press.
        /// </summary>
        int numPos = 0;
        bool MoveFlag = false;
        int xPos = 0, yPos = 0;

        /// <summary>
        /// 初始化播放器界面
        /// </summary>
        private void InitPlayer()
        {
            // Builds background panel → wfPanel → wfPictureBox. The picture box fills wfPanel, and
            // wfPanel starts at the background's size. wfPanel is hidden while it is assembled and
            // shown at the end.
            wfPanelBackground.Controls.Clear();
            wfPanelBackground.BackColor = ColorTranslator.FromHtml("#2B2C3A");

            //添加窗口大小改变事件          
            wfPanelBackground.SizeChanged += wfPanelBackground_SizeChanged;
            wfPanel.Visible = false;

            wfPanel.Controls.Clear();
            wfPanel.BackColor = ColorTranslator.FromHtml("#2B2C3A");
            wfPanel.Width = this.wfPanelBackground.Width;
            wfPanel.Height = this.wfPanelBackground.Height;

            wfPanel.Location = new System.Drawing.Point(0, 0);
            //添加侦听
            wfPanel.MouseDown += wfPanel_MouseDown;
            wfPanel.MouseUp += wfPanel_MouseUp;
            wfPanel.MouseMove += wfPanel_MouseMove;
            wfPanel.MouseWheel += wfPanel_MouseWheel;

            //属性配置提供给渲染区域赋值
            this.wfPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wfPictureBox.Width = this.wfPanel.Width;
            this.wfPictureBox.Height = this.wfPanel.Height;

            // The picture box is disabled, and the mouse handlers are attached to wfPanel instead.
            this.wfPictureBox.Enabled = false;

            wfPanel.Controls.Add(this.wfPictureBox);
            wfPanelBackground.Controls.Add(wfPanel);

            // DoubleBuffered is a protected Control property, so it is set through reflection on
            // all three controls.
            wfPanel.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic |
                  System.Reflection.BindingFlags.Instance).SetValue(wfPanel, true, null);
            this.wfPictureBox.GetType().GetProperty("DoubleBuffered",
                  System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this.wfPictureBox, true, null);
            wfPanelBackground.GetType().GetProperty("DoubleBuffered",
                  System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this.wfPanelBackground, true, null);

            wfPanel.Visible = true;
        }

        /// <summary>
        /// 添加右键菜单
        /// </summary>
        private void AddContextMenuStrip()
        {
            // Builds a new menu on the UI thread and attaches it to both panels. The order of the
            // items fixes the indexes used elsewhere: 1 pause, 3 record, 6 zoom, 9 full screen.
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置云回看播放页面右键菜单", () =>
                {
                    m_IsLocalZoom = false;

                    var contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
                    contextMenuStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
                    contextMenuStrip.BackColor = ColorTranslator.FromHtml("#2B2C3A");
                    contextMenuStrip.ResumeLayout(false);
                    contextMenuStrip.RenderMode = ToolStripRenderMode.Professional;
                    contextMenuStrip.Renderer = new ToolStripProfessionalRenderer(new MqxsColorTable());
                    contextMenuStrip.ShowImageMargin = false;
                    contextMenuStrip.ForeColor = System.Drawing.Color.White;

                    var stopToolStripMenuItem = new ToolStripMenuItem();
                    stopToolStripMenuItem.Text = "停止播放";
                    stopToolStripMenuItem.Click += StopPlay_Click;
                    stopToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    stopToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    stopToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    var PauseToolStripMenuItem = new ToolStripMenuItem();
                    PauseToolStripMenuItem.Text = "暂停播放";
                    PauseToolStripMenuItem.Click += PausePlay_Click;
                    PauseToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    PauseToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    PauseToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    var toolStripSeparatorBegin = new ToolStripSeparator();

                    var BeginVideoToolStripMenuItem = new ToolStripMenuItem();
                    // The record and full-screen labels reflect the current IsPopUpVideo and
                    // isFull values. The pause, zoom and voice labels always start at their
                    // default text.
                    BeginVideoToolStripMenuItem.Text = IsPopUpVideo ? "停止录像" : "开始录像";
                    BeginVideoToolStripMenuItem.Click += BeginVideo_Click;
                    BeginVideoToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    BeginVideoToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    BeginVideoToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    var toolStripSeparatorEnd = new ToolStripSeparator();

                    var ShotPictureToolStripMenuItem = new ToolStripMenuItem();
                    ShotPictureToolStripMenuItem.Text = "截图";
                    ShotPictureToolStripMenuItem.Click += ShotPicture_Click;
                    ShotPictureToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    ShotPictureToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    ShotPictureToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    var LocalZoomToolStripMenuItem = new ToolStripMenuItem();
                    LocalZoomToolStripMenuItem.Text = "开启局部放大";
                    LocalZoomToolStripMenuItem.Click += LocalZoom_Click;
                    LocalZoomToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    LocalZoomToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    LocalZoomToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    var VoiceMonitoringToolStripMenuItem = new ToolStripMenuItem();
                    VoiceMonitoringToolStripMenuItem.Text = "开启语音监听";
                    VoiceMonitoringToolStripMenuItem.Click += VoiceMonitoring_Click;
                    VoiceMonitoringToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    VoiceMonitoringToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    VoiceMonitoringToolStripMenuItem.Paint += ContextMenuStrip_Paint;


                    var toolStripSeparatorEnd2 = new ToolStripSeparator();

                    var FullScreenToolStripMenuItem = new ToolStripMenuItem();
                    FullScreenToolStripMenuItem.Text = isFull ? "退出全屏" : "全屏";
                    FullScreenToolStripMenuItem.Click += FullScreen_Click;
                    FullScreenToolStripMenuItem.MouseEnter += ContextMenuStrip_MouseEnter;
                    FullScreenToolStripMenuItem.MouseLeave += ContextMenuStrip_MouseLeave;
                    FullScreenToolStripMenuItem.Paint += ContextMenuStrip_Paint;

                    contextMenuStrip.Items.AddRange(new ToolStripItem[] { stopToolStripMenuItem, PauseToolStripMenuItem, toolStripSeparatorBegin, BeginVideoToolStripMenuItem, toolStripSeparatorEnd, ShotPictureToolStripMenuItem,LocalZoomToolStripMenuItem, VoiceMonitoringToolStripMenuItem,toolStripSeparatorEnd2, FullScreenToolStripMenuItem });
                    wfPanel.ContextMenuStrip = contextMenuStrip;
                    // The menu is also attached to the background, so right-clicks on an area the
                    // zoomed panel does not cover still open it.
                    wfPanelBackground.ContextMenuStrip = contextMenuStrip;
                });
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("云回看绑定右键菜单异常：" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 当播放界面改变时，保持子容器与面板一致
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wfPanelBackground_SizeChanged(object sender, EventArgs e)
        {
            // The panel is snapped back to the background's size and origin, which drops any zoom
            // size, but m_IsLocalZoom and the zoom label stay as they were.
            wfPanel.Width = wfPanelBackground.Width;
            wfPanel.Height = wfPanelBackground.Height;
            wfPanel.Left = 0;
            wfPanel.Top = 0;
        }

        /// <summary>
        /// Restores the normal menu colour; Invalidate triggers ContextMenuStrip_Paint to redraw
        /// with it.
        /// </summary>
        private void ContextMenuStrip_MouseLeave(object sender, EventArgs e)
        {
            (sender as ToolStripMenuItem).ForeColor = System.Drawing.Color.White;
            (sender as ToolStripMenuItem).BackColor = ColorTranslator.FromHtml("#2B2C3A");
            (sender as ToolStripMenuItem).Invalidate();
        }

        /// <summary>
        /// Applies the hover colour; Invalidate triggers ContextMenuStrip_Paint to redraw with it.
        /// </summary>
        private void ContextMenuStrip_MouseEnter(object sender, EventArgs e)
        {
            (sender as ToolStripMenuItem).ForeColor = System.Drawing.Color.White;
            (sender as ToolStripMenuItem).BackColor = ColorTranslator.FromHtml("#6071DF");
            (sender as ToolStripMenuItem).Invalidate();
        }

        /// <summary>
        /// The item's own colours are drawn over the whole item, with the text at offset 7,2, so
        /// the hover colour set on enter and leave is what appears.
        /// </summary>
        private void ContextMenuStrip_Paint(object sender, PaintEventArgs e)
        {
            var graph = e.Graphics;
            var item = (sender as ToolStripMenuItem);
            var rect = new System.Drawing.Rectangle(0, 0, item.Width, item.Height);

            graph.FillRectangle(new SolidBrush(item.BackColor), rect);
            graph.DrawString(item.Text, item.Font, new SolidBrush(item.ForeColor), 7, 2);
        }

        /// <summary>
        /// 停止播放视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StopPlay_Click(object sender, EventArgs e)
        {
            //通知云端停止比对
            VMCloudVideoActions.NotifyStopCloudVideo(this);
        }

        /// <summary>
        ///暂停播放视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PausePlay_Click(object sender, EventArgs e)
        {
            // The current label decides the action. For example, if it reads the start-play label,
            // isPlay is 1, so play is requested and the label flips to pause.
            var text = wfPanel.ContextMenuStrip.Items[1].Text;
            var isPlay = text == "开始播放" ? 1 : 0;
            wfPanel.ContextMenuStrip.Items[1].Text = text == "暂停播放" ? "开始播放" : "暂停播放";

            VMCloudVideoActions.NotifyPlayOrPauseCloudVideo(isPlay == 1);
        }

        /// <summary>
        /// 开始录像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeginVideo_Click(object sender, EventArgs e)
        {
            // Asks to start recording when the item shows the start label and to stop otherwise.
            // The label itself is updated by OnVideoRecord_VLC.
            VMCloudVideoActions.NotifyCloudVideotape((sender as ToolStripItem).Text == "开始录像");
        }


        /// <summary>
        /// 计时器触发（录像时间）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void recordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises this event off the UI thread, so the count is kept here
            // and the label update goes through Dispatcher.Invoke.
            recordSeconds++;

            TimeSpan ts = TimeSpan.FromSeconds(recordSeconds);

            int maxSeconds = 0;
            // The setting is in minutes. For example, "30" becomes 1800 seconds, so recording
            // stops at 00:30:00. Text that does not parse leaves 0, which stops recording on the
            // first tick when the limit is enabled.
            Int32.TryParse(CyveNo.SaveData.SaveSettingData.VideoMaxDurationMinute, out maxSeconds);
            maxSeconds = maxSeconds * 60;
            Dispatcher.Invoke(new Action(() =>
            {
                // The hh specifier shows only the hours component, so past 24 hours the day count
                // is dropped from the display.
                txtTime.Text = ts.ToString(@"hh\:mm\:ss");

                if (CyveNo.SaveData.SaveSettingData.IsVideoMaxDuration && ts.TotalSeconds >= maxSeconds)
                {
                    VMCloudVideoActions.NotifyCloudVideotape(false);
                    // Only the timer is stopped here; recordSeconds is reset by
                    // OnVideoRecord_VLC's stop path.
                    recordTimer.Stop();
                }
            }));
        }


        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShotPicture_Click(object sender, EventArgs e)
        {
            VMCloudVideoActions.NotifyCloudVideoShotPicture(this);
        }

        /// <summary>
        /// 控制局部放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LocalZoom_Click(object sender, EventArgs e)
        {
            // The operating-system name is checked by substring, and local zoom is refused there.
            if (TalleViaCommon.appOSName.Contains("Windows 7"))
            {
                MessageBox_Ext.Show("Windows7暂不支持局部放大，请升级操作系统到Windows10以上");
                return;
            }

            // Turning zoom on focuses wfPanel so that wheel events reach wfPanel_MouseWheel and
            // relabels item 6. Turning it off restores the panel size through
            // ReductionWfPictureBoxSize.
            if (!m_IsLocalZoom)
            {
                //获取焦点（不能设为false,因为只有视频播放器获得焦点，才会监听滚轮事件）
                wfPanel.Focus();
                wfPanel.ContextMenuStrip.Items[6].Text = "关闭局部放大";
                m_IsLocalZoom = !m_IsLocalZoom;

                DrareTra.Helpers.LogHelper.WriteLog("开启局部放大功能", LogType.OPERATION);
            }
            else
            {
                //还原放大缩小的操作
                ReductionWfPictureBoxSize();
                DrareTra.Helpers.LogHelper.WriteLog("关闭局部放大功能", LogType.OPERATION);
            }
        }

        private void wfPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The panel takes focus on any press so that the wheel keeps working. Dragging starts
            // only with the left button while zoom is on.
            wfPanel?.Focus();
            if (m_IsLocalZoom)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    MoveFlag = true;
                    xPos = e.X;
                    yPos = e.Y;
                    numPos = 0;
                }
            }
        }

        private void wfPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Releasing any button ends the drag and resets the move counter.
            numPos = 0;
            MoveFlag = false;
        }

        private void wfPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_IsLocalZoom)
            {
                if (MoveFlag == true)
                {
                    // The panel is hidden while it moves and shown again afterwards. The offset is
                    // measured from the press point in panel coordinates, so each move shifts the
                    // panel by the cursor's distance from where it was grabbed.
                    Thread.Sleep(20);
                    wfPanel.Visible = false;

                    var newXPos = Convert.ToInt16(e.X - xPos);
                    var newYPos = Convert.ToInt16(e.Y - yPos);

                    // Left is kept within the range from -(panel width - background width) to 0.
                    // For example, with a 1100 panel in a 1000 background, Left stays between -100
                    // and 0. Reaching the far limit also ends the drag.
                    if ((this.wfPanel.Left + newXPos) > 0)
                    {
                        this.wfPanel.Left = 0;
                    }
                    else if ((this.wfPanel.Left + newXPos) < -(wfPanel.Width - wfPanelBackground.Width))
                    {
                        MoveFlag = false;
                        this.wfPanel.Left = -(wfPanel.Width - wfPanelBackground.Width);
                    }
                    else
                    {
                        this.wfPanel.Left += Convert.ToInt16(newXPos);
                    }

                    // Top is clamped the same way against the heights, so the zoomed picture never
                    // leaves a gap at the bottom or right.
                    if ((this.wfPanel.Top + newYPos) > 0)
                    {
                        this.wfPanel.Top = 0;
                    }
                    else if ((this.wfPanel.Top + newYPos) < -(wfPanel.Height - wfPanelBackground.Height))
                    {
                        MoveFlag = false;
                        this.wfPanel.Top = -(wfPanel.Height - wfPanelBackground.Height);
                    }
                    else
                    {
                        this.wfPanel.Top += Convert.ToInt16(newYPos);
                    }
                    // After 50 move events in one press, the drag ends even if the button is still
                    // held.
                    numPos++;
                    //防止失控
                    if (numPos > 50)
                    {
                        MoveFlag = false;
                    }
                    wfPanel.Visible = true;
                }
            }
        }

        private void wfPanel_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Each notch scales by 1.1 and resets the panel to the origin, so zoom is anchored
                // at the top-left corner. Because && binds tighter than ||, this line ignores
                // shrinking when already narrower than the background and growing past a width of
                // 5000.
                if (m_IsLocalZoom == false) return;

                float zoomStep = 1.1f;
                if ((wfPanel.Width < wfPanelBackground.Width) && (e.Delta < 0) || (wfPanel.Width > 5000) && (e.Delta > 0)) return;

                Thread.Sleep(20);
                wfPanel.Visible = false;

                if (e.Delta > 0)
                {
                    // Example: 1000×562 becomes 1100×618, then 1210×679; each result is truncated
                    // to an int.
                    wfPanel.Width = (int)(zoomStep * wfPanel.Width);
                    wfPanel.Height = (int)(zoomStep * wfPanel.Height);
                    wfPanel.Location = new System.Drawing.Point(0, 0);
                }
                else
                {
                    // If the next step down would reach or pass the background size in either
                    // dimension, the panel snaps to exactly the background size. For example, 1050
                    // / 1.1 = 954, which is at most 1000, so it snaps to 1000.
                    if (((int)(wfPanel.Width / zoomStep) <= wfPanelBackground.Width) || ((int)(wfPanel.Height / zoomStep) <= wfPanelBackground.Height))
                    {
                        wfPanel.Width = wfPanelBackground.Width;
                        wfPanel.Height = wfPanelBackground.Height;
                        wfPanel.Location = new System.Drawing.Point(0, 0);
                    }
                    else
                    {
                        wfPanel.Width = (int)(wfPanel.Width / zoomStep);
                        wfPanel.Height = (int)(wfPanel.Height / zoomStep);
                        wfPanel.Location = new System.Drawing.Point(0, 0);
                    }
                }
                wfPanel.Visible = true;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("局部放大异常：" + ex.ToString(), LogType.Error);
            }

        }

        /// <summary>
        /// Clears zoom by restoring the panel to the background's size and origin. The zoom label
        /// is reset only if the menu has been built.
        /// </summary>
        private void ReductionWfPictureBoxSize()
        {
            wfPanel.Width = wfPanelBackground.Width;
            wfPanel.Height = wfPanelBackground.Height;
            wfPanel.Location = new System.Drawing.Point(0, 0);

            if (wfPanel.ContextMenuStrip != null)
            {
                wfPanel.ContextMenuStrip.Items[6].Text = "开启局部放大";
            }

            m_IsLocalZoom = false;
        }

        /// <summary>
        /// 语音监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoiceMonitoring_Click(object sender, EventArgs e)
        {
            // The label is flipped first, then read. When it now shows the turn-off label,
            // listening is on and mute is set to 0; otherwise it is set to 1.
            var toolStripItem = sender as ToolStripItem;
            (sender as ToolStripItem).Text = (sender as ToolStripItem).Text == "关闭语音监听" ? "开启语音监听" : "关闭语音监听";

            VMCloudVideoActions.NotifySetCloudVideoMute((toolStripItem.Text == "关闭语音监听") ? 0 : 1);

            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_sound", RunData.RunDataMgr.CurrentDeviceCode);
        }

        /// <summary>
        /// 全屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FullScreen_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;
            var text = item.Text;

            // The new state comes from the label before it changes. isFull is set before the
            // notification, so a menu rebuilt meanwhile shows the matching text.
            isFull = text == "全屏" ? true : false;
            item.Text = isFull == true ? "退出全屏" : "全屏";

            VMCloudVideoActions.NotifyCloudVideoFullScreen(isFull);

            TalleViaLogHelper.AddTalleViaLog(null, "40000", "", "pc_cloud_fullscreen", RunData.RunDataMgr.CurrentDeviceCode);
        }

        #endregion

        #region VLC播放回调

        /// <summary>
        /// 视频解析完成后回调
        /// </summary>
        /// <param name="frame"></param>
        private void OnMediaParsedChangedEnd_VLC(int frame)
        {

        }
        private void OnMediaPlayerOpening_VLC(int frame)
        {

        }

        /// <summary>
        /// 视频播放后回调
        /// </summary>
        /// <param name="frame"></param>
        private void OnMediaPlayerVout_VLC(int frame)
        {
            // Only a frame value of -1 acts here; any other value is ignored.
            if (frame != -1)
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("视频解析完成后回调", () =>
            {
                // The video page is shown first. The pauses let the player settle before the
                // aspect ratio and media width are read, and that width sets the marquee size.
                ShowStatusPage(ShowStatus.ShowVideoStatusPage);
                Thread.Sleep(500);
                vlc.videoSetAspectRatio(Convert.ToString(ActualWidth) + ":" + Convert.ToString(ActualHeight));
                Thread.Sleep(1000);
                resolutionWidth = Convert.ToInt32(vlc.mediaGetSize().width);

                var res = vlc.videoSetMarqueeText(RunData.RunDataMgr.CurrentDeviceName, 9, (int)(resolutionWidth * 14 / this.ActualWidth));
                DrareTra.Helpers.LogHelper.WriteLog($"vlc播放前设置设备名称完毕--{res}");
            });
        }
        #endregion

        #region 实时视频界面状态改变

        /// <summary>
        /// 1.通知准备播放视频
        /// </summary>
        private void OnNotifyShowLoadingStatusPage()
        {
            // Preparing to load also undoes any local zoom, so a new video starts unzoomed.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云回看设置加载中页面", () =>
            {
                DrareTra.Helpers.LogHelper.WriteLog("通知准备播放视频OnNotifyShowLoadingStatusPage");
                ShowStatusPage(ShowStatus.ShowLoadingStatusPage);
                ReductionWfPictureBoxSize();
            });
        }
        /// <summary>
        /// 2.通知展示“暂无云回看视频”页面
        /// </summary>
        private void OnNotifyShowNoVideoStatusPage()
        {

            // Shows the no-video overlay on the UI thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云回看设置暂无云回看视频页面", () =>
            {
                DrareTra.Helpers.LogHelper.WriteLog("通知展示“暂无云回看视频”页面OnNotifyShowNoVideoStatusPage");
                ShowStatusPage(ShowStatus.ShowNoVideoStatusPage);
            });
        }
        /// <summary>
        /// 3.通知展示“默认背景”页面
        /// </summary>
        private void OnNotifyShowInitStatusPage()
        {
            // Shows the default background on the UI thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云回看设置默认页面", () =>
            {
                DrareTra.Helpers.LogHelper.WriteLog("通知展示“默认背景”页面OnNotifyShowInitStatusPage");
                ShowStatusPage(ShowStatus.ShowInitStatusPage);
            });
        }

        /// <summary>
        /// Every flag is cleared before one is set, so exactly one overlay is on. The IsPlaying
        /// reset fires the not-playing events each time, and the video case then fires the playing
        /// events. A value outside the enum leaves every flag off.
        /// </summary>
        private void ShowStatusPage(ShowStatus showStatus)
        {
            IsPlaying = false;
            IsShowBackground = false;
            IsShowLoading = false;
            IsShowBindPackage = false;
            IsShowPause = false;
            IsShowNoVideo = false;


            switch (showStatus)
            {
                case ShowStatus.ShowInitStatusPage:
                    IsShowBackground = true;
                    break;
                case ShowStatus.ShowLoadingStatusPage:
                    IsShowLoading = true;
                    break;
                case ShowStatus.ShowBindPackageStatusPage:
                    IsShowBindPackage = true;
                    break;
                case ShowStatus.ShowPauseStatusPage:
                    IsShowPause = true;
                    break;
                case ShowStatus.ShowNoVideoStatusPage:
                    IsShowNoVideo = true;
                    break;
                case ShowStatus.ShowVideoStatusPage:
                    IsPlaying = true;
                    break;
            }
        }

        #endregion
    }
}
