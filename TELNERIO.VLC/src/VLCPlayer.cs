/*
 * Drives one libVLC media player bound to a window handle and turns libVLC's log lines and events
 * into state notifications for the host. CreatePlayer registers the instance in a static
 * id-to-player table, builds its libVLC instance and player, and attaches the static log and event
 * callbacks with a native string carrying the player id; the callbacks parse that id back out and
 * look the player up in the table. PlayUrl then builds the media with decoder options and starts
 * it. Timing and stall signals are reported through VLCActions.PlayerTime, and OnPlayerTimeStats,
 * subscribed to VLCActions.PlayerTimeHandler, handles those same kinds for its own id, keeping
 * per-player counters and a five-minute stall timer. Public methods run their private counterparts
 * through vlcInvoke, which as set in the constructor calls them inline on the caller's thread;
 * Release, Stop and OtherStop do so on a thread-pool task instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Enums;
using DrareTra.Helpers;

namespace TELNERIO.VLC
{
    /// <summary>
    /// 播放器
    /// </summary>
    public class VLCPlayer
    {
        #region 参数
        private const int BUFFER_SIZE = 10240;

        /// <summary>
        /// 频道ID
        /// </summary>
        private string deviceCode;
        /// <summary>
        /// 频道ID
        /// </summary>
        public string DeviceCode { get => deviceCode; set => deviceCode = value; }

        /// <summary>
        /// 丢帧次数
        /// </summary>
        private int FrameLostALotTimes = 0;

        /// <summary>
        /// Number of "early picture skipped" log lines counted since ealyPictureStartTime.
        /// OnPlayerTimeStats sets it back to 0 each time it reaches 1800, so each window holds at
        /// most 1800 lines.
        /// </summary>
        private int ealyPictureTimes = 0;
        private DateTime ealyPictureStartTime;

        /// <summary>
        /// These two flags are set once a late-picture or early-picture report has been raised, and
        /// they stay set until the next playUrl clears both. As a result, each report goes out at
        /// most once per played URL. While either flag is set, the frame-loss notice is also held
        /// back.
        /// </summary>
        private bool latePictureReconnect = false;
        private bool earlyPictureReconnect = false;

        /// <summary>
        /// Timestamps of the stages of opening a stream. OnPlayerTimeStats sets them as each stage
        /// is reported and subtracts them from one another to log how long each step took. A stage
        /// not yet seen in this process still holds default(DateTime), and any difference against
        /// it covers the whole span since that value.
        /// </summary>
        private DateTime logstartTime;
        private DateTime rtspStartTime;
        private DateTime rtspEndTime;
        private DateTime firstFrameTime;
        /// <summary>
        /// 视频解码帧数
        /// </summary>
        private int pictureCount;

        /// <summary>
        /// 是否正常显示
        /// </summary>
        private bool isOpen;

        /// <summary>
        /// Controls the Get_stats polling loop, which runs only while this is play. playUrl sets
        /// play. pause, stop and release move it away, and so does the stopTimerStop signal sent
        /// from the Stopped event.
        /// </summary>
        private VLCActions.MediaStatusEnum mediaStatus = VLCActions.MediaStatusEnum.stop;

        /// <summary>
        /// Stall watchdog. It is started when the player reports Opening. It is stopped when a
        /// video output appears, and also by playUrl, stop and otherStop. If it runs out first,
        /// Wait_I_Frame_Arrive reports NotIFrameArriveFail.
        /// </summary>
        private System.Timers.Timer statsTimer = new System.Timers.Timer();

        /// <summary>
        /// Static, so it holds the arguments of the most recent createPlayer or
        /// CreateUniqueVlcInstance call across all players. playUrl passes it back into
        /// createPlayer when it has to rebuild a released player.
        /// </summary>
        private static string[] arguments;

        /// <summary>
        /// _vlc is created once per player and kept across release. _player and _media are dropped
        /// by release, and stop drops _media. When _player is null, playUrl rebuilds the player on
        /// _vlchandle.
        /// </summary>
        private LibVlcInstance _vlc;
        private LibVlcPlayer _player;
        private LibVlcMedia _media;
        private IntPtr _vlchandle;

        /// <summary>
        /// 播放器状态
        /// </summary>
        private string m_PlayerState;

        /// <summary>
        /// 回调自定义参数
        /// </summary>
        private libvlc_event_para eventPara;

        /// <summary>
        /// 唯一id（IntPtr非唯一值）
        /// </summary>
        private int squareNumber = -2;

        /// <summary>
        /// Process-wide flags shared by every player. isUpdateMemoryError is set by playUrl, is
        /// cleared on stop and on the Stopped event, and gates the InsufficientMemory report in
        /// LogCallback. IsHardDecoder selects the decoder options in NetWorkMediaPlay and is
        /// reloaded by each playUrl. IsDirectSoundInitOk lets an audio-output failure be logged
        /// once, until the next playUrl sets it back to true.
        /// </summary>
        public static bool isUpdateMemoryError = false;
        public static bool IsHardDecoder = true;
        public static bool IsDirectSoundInitOk = true;
        #endregion

        #region 属性

        #endregion

        #region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public VLCPlayer()
        {
            // vlcInvoke runs the given action at once, on the calling thread, with a null
            // argument. Because of this, wrappers such as PlayUrl can read their result variable
            // as soon as the call returns. A dispatcher that queued the action instead would make
            // those wrappers return their initial defaults.
            vlcInvoke = action =>
            {
                action(null);
            };
        }

        #endregion

        #region VLC播放器委托&事件

        /// <summary>
        /// Signature for vlcInvoke: it takes the action to run and decides where and when to run
        /// it.
        /// </summary>
        private delegate void VLCHandler(Action<object> action);

        /// <summary>
        /// 播放时回调事件和委托
        /// </summary>        
        private event VLCHandler vlcInvoke;

        /// <summary>
        /// 播放状态改变
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        /// <summary>
        /// 音量状态改变
        /// </summary>
        public event Action<float> VolumeStateChanged;

        /// <summary>
        /// 静音改变
        /// </summary>
        public event Action<bool> MuteStateChanged;

        /// <summary>
        /// 倍速率改变
        /// </summary>
        public event Action<float> RateStateChanged;

        /// <summary>
        /// 回调触发
        /// </summary>
        public event Action<object, object> CallBackTrigger;

        /// <summary>
        /// Video filter modules (libVLC's --video-filter, e.g. "gaussianblur") for the streams
        /// opened after it is set; null or empty for none.
        /// </summary>
        public string VideoFilter { get; set; }

        #endregion

        #region VlcPlayer播放器

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <param name="handle">播放器窗口句柄</param>
        /// <param name="arg">控制参数</param>
        /// <param name="id">id</param>
        public void CreatePlayer(IntPtr handle, string[] arg, int id)
        {
            // Runs createPlayer inline through vlcInvoke. Any failure is logged inside
            // createPlayer and is not reported back to the caller.
            vlcInvoke(delegate
            {
                createPlayer(handle, arg, id);
            });
        }
        /// <summary>
        /// Registers this player under id before any libVLC object exists, because both static
        /// callbacks reach a player only through _vlcPlayerDict. After that it creates the instance
        /// and the window-bound player, then routes log lines and player events back with the id
        /// string. playUrl calls this again with the stored handle, arguments and id after release.
        /// </summary>
        private void createPlayer(IntPtr handle, string[] arg, int id)
        {
            try
            {
                arguments = arg;
                squareNumber = id;
                // Removing the handler before adding it keeps exactly one subscription when
                // createPlayer runs again for the same object. Every player receives every timing
                // event, and OnPlayerTimeStats filters them by squareNumber.
                VLCActions.PlayerTimeHandler -= OnPlayerTimeStats;
                VLCActions.PlayerTimeHandler += OnPlayerTimeStats;

                // 5 × 60 × 1000 = 300000 ms. A stream that reaches Opening but shows no video
                // output within five minutes is therefore reported as NotIFrameArriveFail.
                statsTimer.Interval = 5 * 60 * 1000;
                // Elapsed is removed before it is added, like PlayerTimeHandler above.
                statsTimer.Elapsed -= Wait_I_Frame_Arrive;
                statsTimer.Elapsed += Wait_I_Frame_Arrive;
                // Storing over an existing key makes the newest player own that id for callback
                // routing. Events for that id then go to this object, not the earlier one.
                if (_vlcPlayerDict.ContainsKey(id))
                {
                    _vlcPlayerDict[id] = this;
                }
                else
                {
                    _vlcPlayerDict.Add(id, this);
                }

                // Each player has its own LibVLC instance, because libVLC routes log lines per
                // instance. Only the first call's arguments take effect, and later calls return
                // immediately.
                CreateUniqueVlcInstance(arg);

                // The id and device code are written into a native ANSI string that libVLC hands
                // back as the callbacks' user data. The callbacks split that string on '|' and
                // read the text after ':' for items containing "id" or "DeviceCode". The unmanaged
                // string has to stay valid for as long as the callbacks below remain attached.
                eventPara.id = id;
                eventPara.DeviceCode = id.ToString();
                //获取日志配置
                IntPtr eventParaPtr = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                // Log routing is installed on a thread-pool task, so it may start after
                // createPlayer has returned and after the player events below are attached.
                Task.Run(() =>
                {
                    LogHelper.WriteLog("[" + DeviceCode + "]:" + "libvlc_log_set：" + "ThreadId:" + Thread.CurrentThread.ManagedThreadId.ToString() + "processid" + Process.GetCurrentProcess().Id.ToString());
                    // Log routing is set on this player's own instance, so its log lines carry
                    // this player's id.
                    SafeNativeMethods.libvlc_log_set(_vlc.pointer, LogCallbackHandle, eventParaPtr);
                });

                // Kept so that playUrl can rebuild the player on the same window after release has
                // dropped _player.
                _vlchandle = handle;
                CreateMediaPlayer(_vlc, handle);

                // Every player event listed here goes to the single static EventCallback with the
                // same user-data pointer, which is how that callback tells players apart.
                // EventCallback acts on some of these types and falls through its default case for
                // the rest.
                IntPtr eventManager = SafeNativeMethods.libvlc_media_player_event_manager(_player.pointer);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerMediaChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerOpening, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerBuffering, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerPlaying, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerPaused, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerStopped, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerForward, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerBackward, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerEndReached, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerEncounteredError, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerTimeChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerPositionChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerPausableChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerTitleChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerLengthChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerVout, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerESAdded, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerESDeleted, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerESSelected, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerCorked, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerUncorked, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerMuted, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerUnmuted, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioVolume, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioDevice, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaPlayerChapterChanged, EventCallbackHandle, eventParaPtr);
            }
            catch (Exception ex)
            {
                // Failures are only logged. If _player is still null afterwards, the next playUrl
                // tries createPlayer again with the stored handle.
                LogHelper.WriteLog("createPlayer失败: " + ex.Message + "!");
            }
        }
        /// <summary>
        /// Timing handler shared by all players through the static VLCActions.PlayerTimeHandler.
        /// frame carries the player id, so each instance returns at once unless the id is its own.
        /// Stage times are taken with DateTime.Now when the event arrives; the time argument is not
        /// read.
        /// </summary>
        private void OnPlayerTimeStats(int frame, VLCActions.PlayerTimeTypeEnum type, DateTime time, string deviceCodestr)
        {
            if (frame != squareNumber)
            {
                return;
            }
            DateTime receivedTime;
            switch (type)
            {
                // The RTSP OPTIONS request was logged, which is the start point for the handshake
                // and first-frame intervals below.
                case VLCActions.PlayerTimeTypeEnum.rtspStartTime:
                    rtspStartTime = System.DateTime.Now;
                    break;
                // Example: OPTIONS at time t and PLAY at t + 1.2 s logs 1.2 here.
                case VLCActions.PlayerTimeTypeEnum.rtspEndTime:
                    rtspEndTime = System.DateTime.Now;
                    var optionsToPlay = rtspEndTime.Subtract(rtspStartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendOptionsCommand to sendPlayCommand:" + optionsToPlay.TotalSeconds.ToString());
                    break;
                case VLCActions.PlayerTimeTypeEnum.firstFrameTime:
                    firstFrameTime = System.DateTime.Now;
                    var playToFirstFrame = firstFrameTime.Subtract(rtspEndTime);
                    var optionsToFirstFrame = firstFrameTime.Subtract(rtspStartTime);
                    var initToFirstFrame = firstFrameTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendPlayCommand to first i frame:" + playToFirstFrame.TotalSeconds.ToString() + ",sendOptionsCommand to first i frame: " + optionsToFirstFrame.TotalSeconds.ToString() + ",init to first i frame:" + initToFirstFrame.TotalSeconds.ToString());
                    break;
                // Raises startIFrame, then raises Living 400 ms later. The thread that reported
                // the event is held for those 400 ms, so further timing events from it wait.
                case VLCActions.PlayerTimeTypeEnum.IFrameArrive:
                    VLCPlayer player = GetVLCPlayer(frame);
                    if (player != null)
                    {
                        player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.startIFrame);
                    }
                    Thread.Sleep(400);
                    player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Living);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "RecordIFrameArrive:");
                    break;
                // VPS, PPS and SPS arrivals are each measured against firstFrameTime, rtspEndTime
                // and logstartTime, and logged in seconds.
                case VLCActions.PlayerTimeTypeEnum.vpsFrameTime:
                    receivedTime = DateTime.Now;
                    var firstFrameToVps = receivedTime.Subtract(firstFrameTime);
                    var playToVps = receivedTime.Subtract(rtspEndTime);
                    var initToVps = receivedTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to VPS arrive:" + firstFrameToVps.TotalSeconds.ToString() + ",sendOptionsCommand to VPS arrive: " + playToVps.TotalSeconds.ToString() + ",init to VPS arrive:" + initToVps.TotalSeconds.ToString());
                    break;
                case VLCActions.PlayerTimeTypeEnum.ppsFrameTime:
                    receivedTime = DateTime.Now;
                    var firstFrameToPps = receivedTime.Subtract(firstFrameTime);
                    var playToPps = receivedTime.Subtract(rtspEndTime);
                    var initToPps = receivedTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to PPS arrive:" + firstFrameToPps.TotalSeconds.ToString() + ",sendOptionsCommand to PPS arrive: " + playToPps.TotalSeconds.ToString() + ",init to PPS arrive:" + initToPps.TotalSeconds.ToString());
                    break;
                case VLCActions.PlayerTimeTypeEnum.spsFrameTime:
                    receivedTime = DateTime.Now;
                    var firstFrameToSps = receivedTime.Subtract(firstFrameTime);
                    var playToSps = receivedTime.Subtract(rtspEndTime);
                    var initToSps = receivedTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to SPS arrive:" + firstFrameToSps.TotalSeconds.ToString() + ",sendOptionsCommand to SPS arrive: " + playToSps.TotalSeconds.ToString() + ",init to SPS arrive:" + initToSps.TotalSeconds.ToString());
                    break;
                // The libVLC start-up banner was seen. It is the base for every init-to-stage
                // interval above.
                case VLCActions.PlayerTimeTypeEnum.logstartTime:
                    logstartTime = System.DateTime.Now;
                    break;
                // Logs the time from the banner to a video-output change as a TimeSpan, for
                // example 00:00:02.5000000.
                case VLCActions.PlayerTimeTypeEnum.VoutTime:
                    receivedTime = System.DateTime.Now;
                    var initToVout = receivedTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]--------打开播放器到画面输出的耗时::" + initToVout);
                    break;
                // Counts drop-frame notices unless the player is already in the exception state.
                // LogCallback resets this counter for any line its first match chain does not
                // recognise, so only an unbroken run counts. Counts 1 to 5 pass, and the sixth
                // gives 6 > 5, which raises FrameLostALotTimes and resets the counter to 0. While
                // a late- or early-picture report is outstanding, nothing is raised and the
                // counter keeps growing.
                case VLCActions.PlayerTimeTypeEnum.FrameLostALotTimes:
                    var lostFramesPlayer = GetVLCPlayer(frame);
                    if (lostFramesPlayer?.m_PlayerState != PlayerStateTypeEnum.exception.ToString())
                    {
                        FrameLostALotTimes = FrameLostALotTimes + 1;
                        if (FrameLostALotTimes > 5 && !latePictureReconnect && !earlyPictureReconnect)
                        {
                            if (lostFramesPlayer != null)
                            {
                                lostFramesPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.FrameLostALotTimes);
                            }
                            LogHelper.WriteLog("[" + deviceCodestr + "]:" + "丢帧过多");
                            FrameLostALotTimes = 0;
                        }
                    }
                    break;
                case VLCActions.PlayerTimeTypeEnum.InitFrameLostALotTimes:
                    FrameLostALotTimes = 0;
                    break;
                // Sent when a video output appears, so the stall watchdog stops once the picture
                // is up.
                case VLCActions.PlayerTimeTypeEnum.statsTimerStop:
                    statsTimer.Stop();
                    LogHelper.WriteLog("[" + deviceCodestr + "]--------关闭计时器statsTimerStop::");
                    break;
                // Sent on the Opening event. playUrl stops the timer before each play, so the
                // watchdog runs from the open of the new stream.
                case VLCActions.PlayerTimeTypeEnum.statsTimerStart:
                    statsTimer.Start();
                    break;
                // Sent on the Stopped event. Moving to stop ends a running Get_stats loop.
                case VLCActions.PlayerTimeTypeEnum.stopTimerStop:
                    mediaStatus = VLCActions.MediaStatusEnum.stop;
                    break;
                // The first "early picture skipped" line opens a window and counts 1. The 1800th
                // line closes it: if the window took 10 minutes or less, the early-picture
                // PlayError is raised, and only once per played URL. Example: 1800 lines in 9
                // minutes raise PlayError; 1800 lines in 12 minutes raise nothing, and counting
                // starts again from 0.
                case VLCActions.PlayerTimeTypeEnum.earlyPicutre:
                    if (ealyPictureTimes == 0)
                    {
                        ealyPictureStartTime = DateTime.Now;
                        ealyPictureTimes += 1;
                    }
                    else
                    {
                        ealyPictureTimes += 1;
                        if (ealyPictureTimes == 1800)
                        {
                            ealyPictureTimes = 0;
                            var earlyPictureSpan = DateTime.Now.Subtract(ealyPictureStartTime);
                            LogHelper.WriteLog("[" + deviceCodestr + "]:" + "DateTime.Now.Subtract( ealyPictureStartTime)" + earlyPictureSpan.TotalMinutes.ToString());
                            if (earlyPictureSpan.TotalMinutes <= 10)
                            {
                                var earlyPicturePlayer = GetVLCPlayer(frame);

                                FrameLostALotTimes = 0;
                                if (!earlyPictureReconnect)
                                {
                                    earlyPictureReconnect = true;
                                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "ealyPictureTimes PlayError");
                                    earlyPicturePlayer.m_PlayerState = PlayerStateTypeEnum.PlayError.ToString();
                                    if (earlyPicturePlayer != null)
                                    {
                                        earlyPicturePlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PlayError);
                                    }
                                }
                            }
                        }
                    }

                    break;
                // Raised when LogCallback sees a picture more than 10000 ms late. Only the first
                // such report per played URL goes out. It stores latePicture in m_PlayerState,
                // raises the event, resets the frame-loss counter, and then holds the reporting
                // thread for 400 ms.
                case VLCActions.PlayerTimeTypeEnum.latePicture:
                    var latePicturePlayer = GetVLCPlayer(frame);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "latePicture");

                    FrameLostALotTimes = 0;
                    if (!latePictureReconnect)
                    {
                        latePictureReconnect = true;
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "latePicture PlayError");
                        latePicturePlayer.m_PlayerState = PlayerStateTypeEnum.latePicture.ToString();
                        if (latePicturePlayer != null)
                        {
                            latePicturePlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.latePicture);
                        }
                        Thread.Sleep(400);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "latePicture Invoke PlayError");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 视频文件是否已经打开
        /// </summary>
        /// <returns></returns>
        public bool VideoIsOpen()
        {
            // isOpen is set only after NetWorkMediaPlay returns without throwing, and it is
            // cleared by stop and otherStop. It does not follow libVLC's own playback state.
            return isOpen;
        }

        /// <summary>
        /// 播放一个流媒体URL，或者本地URL视频
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool PlayUrl(string url)
        {
            // The result can be read right after vlcInvoke because the action has already run
            // inline.
            bool res = false;
            vlcInvoke(delegate
            {
                res = playUrl(url);
            });
            return res;
        }
        /// <summary>
        /// The order of steps matters. Settings are reloaded before the media is built, because
        /// NetWorkMediaPlay reads IsHardDecoder. The player is rebuilt first when release has left
        /// _player null. Any exception returns false and leaves isOpen as it was.
        /// </summary>
        private bool playUrl(string url)
        {
            try
            {
                // A new play re-arms the memory-error report and the one-time audio-failure log
                // for this run.
                isUpdateMemoryError = true;
                IsDirectSoundInitOk = true;
                statsTimer.Stop();  //固定播放地址没法切换播放地址导致播放失败，重新设置播放地址才能播放
                LoadSettingData();
                // _player is null after release, or after a createPlayer call that failed early.
                // It is rebuilt here with the handle, arguments and id kept from the last
                // createPlayer call.
                if (_player == null)
                {
                    if (_vlchandle == IntPtr.Zero)
                    {
                        LogHelper.WriteLog("[" + DeviceCode + "]:" + "playUrl出现无效句柄，可能导致VLC弹窗", LogType.Warn);
                    }
                    createPlayer(_vlchandle, arguments, squareNumber);
                    System.Threading.Thread.Sleep(300);
                }
                LogHelper.WriteLog("[" + DeviceCode + "]:" + "playUrl：" + LogHelper.RetEncrptMsg(url));
                if (url.Contains("rtsp"))
                {
                    DeviceCode = squareNumber.ToString();
                }
                else
                {
                    DeviceCode = "playback";
                }
                // The new DeviceCode reaches only the media-event user data that NetWorkMediaPlay
                // builds. Player events and log routing keep the string written in createPlayer.
                eventPara.DeviceCode = DeviceCode;
                //获取日志配置
                IntPtr eventParaPtr = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                // Clearing both reconnect flags lets this URL raise the late-picture and
                // early-picture reports once each.
                mediaStatus = VLCActions.MediaStatusEnum.play;
                latePictureReconnect = false;
                earlyPictureReconnect = false;
                LogHelper.WriteLog("[" + DeviceCode + "]:" + "playUrllibvlc_log_set：" + "ThreadId:" + Thread.CurrentThread.ManagedThreadId.ToString() + "processid" + Process.GetCurrentProcess().Id.ToString());
                // NetWorkMediaPlay throws on any failure. In that case isOpen keeps its previous
                // value and the catch returns false.
                NetWorkMediaPlay(_vlc, _player, url);
                isOpen = true;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 播放一个本地视频文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        public bool PlayLocalVideo(string path)
        {
            return isOpen;
        }

        /// <summary>
        /// 释放内存资源
        /// </summary>
        /// <returns></returns>
        public bool? Release(Action<object> cleanup)
        {
            // Returns true at once, and the returned value does not reflect the outcome. release
            // and then cleanup run later on a pool thread, with cleanup starting only after
            // release has finished. _player is null from then on until playUrl rebuilds it.
            Task.Run(() =>
            {
                vlcInvoke(obj =>
                {
                    release();
                });
                cleanup?.Invoke(null);
            });
            return true;
        }

        /// <summary>
        /// Marks the player as stopping, stops playback if libVLC reports it is playing, then drops
        /// _player and _media. _vlc is kept, so a later playUrl rebuilds only the player.
        /// Exceptions are logged and false is returned; the public Release ignores that value.
        /// </summary>
        private bool? release()
        {
            try
            {
                mediaStatus = VLCActions.MediaStatusEnum.stopping;
                LogHelper.WriteLog("vlcplayer-release");
                ReleaseMediaPlayer();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.GetBaseException().Message, LogType.ErrorMsg);
                return false;
            }
        }

        /// <summary>
        /// 判断视频是否正在播放
        /// </summary>
        /// <returns></returns>
        public bool IsPlaying()
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = isPlaying();
            });
            return res;
        }
        private bool isPlaying()
        {
            // Returns false without asking libVLC when nothing has been opened.
            if (isOpen)
                return MediaPlayerIsPlaying();
            else
                return false;
        }
        /// <summary>
        /// 停止播放视频
        /// </summary>
        /// <returns></returns>
        public bool Stop(Action<object> action)
        {
            // The callback runs inside the invoke, right after stop. The returned true only means
            // the work was queued, not that playback has stopped.
            Task.Run(() =>
            {
                vlcInvoke(obj =>
                {
                    stop();
                    action?.Invoke(null);
                });
            });
            return true;
        }

        /// <summary>
        /// 停止播放视频
        /// </summary>
        /// <returns></returns>
        private bool stop()
        {
            // Stops the watchdog first so it cannot report NotIFrameArriveFail during shutdown.
            // MediaPlayerStop clears isOpen and drops _media but keeps _player, so a later playUrl
            // reuses it.
            LogHelper.WriteLog("VlcPlayer--Stop 标识：" + DeviceCode, LogType.Operation);
            statsTimer.Stop();
            this.mediaStatus = VLCActions.MediaStatusEnum.stopping;
            bool res = MediaPlayerStop();

            return res;
        }
        /// <summary>
        /// Same shape as Stop, but the callback runs after the invoke has returned instead of
        /// inside it.
        /// </summary>
        public void OtherStop(Action<object> action)
        {
            Task.Run(() =>
            {
                vlcInvoke(obj =>
                {
                    otherStop();
                });
                action?.Invoke(null);
            });
        }
        /// <summary>
        /// Unlike stop, this does not change mediaStatus, isUpdateMemoryError, the adjust filter or
        /// _media. It stops the watchdog, stops libVLC only when it reports playing, and clears
        /// isOpen. A failure to stop is logged, and isOpen is cleared anyway.
        /// </summary>
        private void otherStop()
        {
            statsTimer.Stop();
            LogHelper.WriteLog("VlcPlayer--OtherStop 标识：" + DeviceCode, LogType.Operation);
            if (SafeNativeMethods.libvlc_media_player_is_playing(_player.pointer))
            {
                try
                {
                    LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_stop :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                    SafeNativeMethods.libvlc_media_player_stop(_player.pointer);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_stop error :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + ex.Message + ex.StackTrace);
                }
            }

            isOpen = false;
        }

        /// <summary>
        /// 暂停播放视频
        /// </summary>
        /// <returns></returns>
        public bool Pause()
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = pause();
            });
            return res;
        }
        /// <summary>
        /// mediaStatus becomes pause before libVLC is asked. That ends a running Get_stats loop
        /// even when the media cannot be paused and false is returned.
        /// </summary>
        private bool pause()
        {
            try
            {
                if (isOpen)
                {
                    mediaStatus = VLCActions.MediaStatusEnum.pause;
                    LogHelper.WriteLog("暂停播放");
                    LogHelper.WriteLog("暂停播放", LogType.MediaMsg);
                    return MediaPlayerPause();
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 设置是否静音
        /// </summary>
        /// <param name="status">0：正常输出声音，1：静音</param>
        public void SetMute(int status)
        {
            vlcInvoke(delegate
            {
                setMute(status);
            });
        }
        private void setMute(int status)
        {
            // status is passed to libVLC unchanged: 0 restores sound and a nonzero value mutes.
            SafeNativeMethods.libvlc_audio_set_mute(_player.pointer, status);
        }

        /// <summary>
        /// 获取静音状态
        /// </summary>
        /// <returns>1：静音，0：正常输出声音</returns>
        public int GetMute()
        {
            int res = 0;
            vlcInvoke(delegate
            {
                res = getMute();
            });
            return res;
        }
        private int getMute()
        {
            // The value from libVLC is returned unchanged. The public wrapper starts from 0, but
            // that starting value is always overwritten by this inline call.
            return SafeNativeMethods.libvlc_audio_get_mute(_player.pointer);
        }

        /// <summary>
        /// 切换静音状态
        /// </summary>
        public void ToggleMute()
        {
            vlcInvoke(delegate
            {
                toggleMute();
            });
        }
        private void toggleMute()
        {
            // Flips libVLC's mute state. The Muted and Unmuted events then reach MuteStateChanged
            // through EventCallback.
            SafeNativeMethods.libvlc_audio_toggle_mute(_player.pointer);
        }

        /// <summary>
        /// 获取当前播放的视频的总时长
        /// </summary>
        /// <returns>-1：表示出错，正常情况返回视频总时长，单位毫秒</returns>
        public long GetVideoDuration()
        {
            long res = 0;
            vlcInvoke(delegate
            {
                res = getVideoDuration();
            });
            return res;
        }
        private long getVideoDuration()
        {
            if (isOpen)
            {

                // Parses the media synchronously before reading its length in milliseconds, so the
                // calling thread waits until parsing ends. Returns -1 when nothing is open.
                SafeNativeMethods.libvlc_media_parse(_media.pointer);
                return SafeNativeMethods.libvlc_media_get_duration(_media.pointer);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取当前播放的视频进度
        /// </summary>
        /// <returns></returns>
        public long GetVideoTime()
        {
            long res = 0;
            vlcInvoke(delegate
            {
                res = getVideoTime();
            });
            return res;
        }
        private long getVideoTime()
        {
            if (isOpen)
            {
                // Current position in milliseconds as reported by libVLC, or -1 when nothing is
                // open.
                return SafeNativeMethods.libvlc_media_player_get_time(_player.pointer);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 设定播放进度
        /// </summary>
        /// <param name="time">总时长时间戳</param>
        /// <returns></returns>
        public bool SetVideoTime(long time)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = setVideoTime(time);
            });
            return res;
        }
        private bool setVideoTime(long time)
        {
            if (isOpen)
            {
                // time is a position in milliseconds from the start. True means the request was
                // passed to libVLC, not that the seek finished.
                SafeNativeMethods.libvlc_media_player_set_time(_player.pointer, time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 播放进度向前几毫秒
        /// </summary>
        /// <param name="time">向前毫秒数</param>
        /// <returns></returns>
        public bool FastForward(long time)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = fastForward(time);
            });
            return res;
        }
        private bool fastForward(long time)
        {
            if (isOpen)
            {
                // The seek is computed here from the current time. Example: at 30000 ms,
                // FastForward(5000) sets 35000. The sum is not limited to the media length.
                long playerTime = SafeNativeMethods.libvlc_media_player_get_time(_player.pointer);
                SafeNativeMethods.libvlc_media_player_set_time(_player.pointer, (playerTime + time));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 播放进度向后几毫秒
        /// </summary>
        /// <param name="time">向后毫秒数</param>
        /// <returns></returns>
        public bool FastBackward(long time)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = fastBackward(time);
            });
            return res;
        }
        private bool fastBackward(long time)
        {
            if (isOpen)
            {
                // Example: at 30000 ms, FastBackward(5000) sets 25000.
                long playerTime = SafeNativeMethods.libvlc_media_player_get_time(_player.pointer);
                SafeNativeMethods.libvlc_media_player_set_time(_player.pointer, (playerTime - time));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取音量
        /// </summary>
        /// <returns></returns>
        public int GetVideoVolume()
        {
            int res = 0;
            vlcInvoke(delegate
            {
                res = getVideoVolume();
            });
            return res;
        }
        private int getVideoVolume()
        {
            // libVLC's current volume, returned unchanged.
            return SafeNativeMethods.libvlc_audio_get_volume(_player.pointer);
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="volumn">音量大小， 0 - 100</param>
        public void SetVideoVolume(int volumn)
        {
            vlcInvoke(delegate
            {
                setVideoVolume(volumn);
            });
        }
        private void setVideoVolume(int volumn)
        {
            // The value goes to libVLC unchanged. The documented range for callers is 0 to 100.
            SafeNativeMethods.libvlc_audio_set_volume(_player.pointer, volumn);
        }

        /// <summary>
        /// 当前文件是否可播放
        /// </summary>
        /// <returns>0表示可播放，-1表示不可播放，1表示正在播放</returns>
        public int VideoCanPlay()
        {
            int res = 0;
            vlcInvoke(delegate
            {
                res = videoCanPlay();
            });
            return res;
        }
        private int videoCanPlay()
        {
            if (isOpen)
            {
                // Casts libVLC's will-play answer to int. Returns -1 when nothing is open, without
                // asking libVLC.
                return (int)SafeNativeMethods.libvlc_media_player_will_play(_player.pointer);
            }
            else
                return -1;
        }
        /// <summary>
        /// 获取当前播放文件的信息
        /// </summary>
        /// <returns></returns>
        public libvlc_state_t MediaGetState()
        {
            // The starting value is always overwritten by the inline call. mediaGetState reports
            // ERROR when nothing is open.
            libvlc_state_t state = libvlc_state_t.IDLE_CLOSE;
            vlcInvoke(delegate
            {
                state = mediaGetState();
            });
            return state;
        }
        private libvlc_state_t mediaGetState()
        {
            if (isOpen)
            {
                // Reads the state of _media, the media most recently set by NetWorkMediaPlay, not
                // the state of the player object.
                return SafeNativeMethods.libvlc_media_get_state(_media.pointer);
            }
            else
            {
                return libvlc_state_t.ERROR;
            }
        }

        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="path">图片保存的目录</param>
        /// <param name="name">图片文件名</param>
        /// <returns></returns>
        public bool VideoTakeSnapShot(string path, string name)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = videoTakeSnapShot(path, name);
            });
            return res;
        }
        /// <summary>
        /// Turns the adjust filter off, waits 500 ms, takes the snapshot, then turns the filter on
        /// again. The filter is therefore on after a successful snapshot, whatever its earlier
        /// setting. If any of these steps throws, one plain TakeSnapShot attempt is made without
        /// touching the filter.
        /// </summary>
        private bool videoTakeSnapShot(string path, string name)
        {
            if (isOpen)
            {
                bool res = false;
                try
                {
                    media_player_set_Adjust_Enable(0);
                    bool snap_status = false;
                    // Blocks the caller for the 500 ms between disabling the filter and taking the
                    // snapshot.
                    Task.Delay(500).Wait();
                    snap_status = TakeSnapShot(path, name);
                    media_player_set_Adjust_Enable(1);
                    return snap_status;
                }
                catch (Exception ex)
                {
                    res = TakeSnapShot(path, name);
                }
                return res;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 全屏
        /// </summary>
        /// <param name="isFullScreen">1表示全屏，0表示小屏</param>
        /// <returns></returns>
        public bool VideoSetFullScreen(int isFullScreen)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = videoSetFullScreen(isFullScreen);
            });
            return res;
        }
        /// <summary>
        /// Passes 1 or 0 to libVLC only while something is open. Otherwise it returns false without
        /// a call.
        /// </summary>
        private bool videoSetFullScreen(int isFullScreen)
        {
            if (isOpen)
            {
                return SetFullScreen(isFullScreen);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 逐帧播放
        /// </summary>
        /// <returns></returns>
        public bool VideoNextFrame()
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = videoNextFrame();
            });
            return res;
        }
        private bool videoNextFrame()
        {
            if (isOpen)
            {
                // Asks libVLC to show the next frame. True means only that the call did not throw.
                return media_player_next_frame();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 启停录制
        /// </summary>
        /// <param name="path">文件存放目录</param>
        /// <param name="name">文件名</param>
        /// <returns></returns>
        public bool VideoToggleRecord(string path, string name)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = videoToggleRecord(path, name);
            });
            return res;
        }
        private bool videoToggleRecord(string path, string name)
        {
            if (isOpen)
            {
                // Starts or stops recording into the given directory under the given file name.
                // The directory is created first when missing.
                return video_toggle_record(path, name);
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 定格到I帧
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public void videoRecordSearchIFrame(bool enable)
        {
        }

        /// <summary>
        /// 文字水印
        /// </summary>
        /// <param name="name"></param>
        /// <param name="position"></param>
        /// <param name="size"></param>
        /// Position:
        /// top-left 0; top-right 1; left-bottom 8;right-bottom 9;center 5
        ///
        /// <returns></returns>
        public bool videoSetMarqueeText(string name, int position, int size)
        {
            // Does not check isOpen; it works on whatever _player holds. Enabling comes first,
            // then the UTF-8 text, colour, position code, full opacity 255, 20-pixel X and Y
            // offsets, font size and a refresh of 10. Each setter swallows its own errors, so true
            // comes back even if libVLC rejected a value.
            try
            {
                media_player_set_marquee_Enable(1);
                media_player_set_marquee_Text(Encoding.UTF8.GetBytes(name));
                media_player_set_marquee_Color(16777215);
                media_player_set_marquee_Position(position);
                media_player_set_marquee_Opacity(255);
                media_player_set_marquee_X(20);
                media_player_set_marquee_Y(20);
                media_player_set_marquee_Size(size);//字体大小
                media_player_set_marquee_Refresh(10);
                Console.WriteLine("设置字幕完成！" + name);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置图片标志
        /// </summary>
        /// <param name="name">文字水印查看frmFilterSetting帮助说明</param>
        /// <param name="position">位置，具体查看frmFilterSetting帮助说明</param>
        /// <returns></returns>
        public bool videoSetLogo(string name, int position)
        {
            // Applies a logo image from the UTF-8 path in name at the given position code, fully
            // opaque, with zero offsets. Returns false without any call when nothing is open.
            if (isOpen)
            {
                media_player_set_logo_enable(1);
                byte[] Hz_name = Encoding.UTF8.GetBytes(name);
                media_player_set_logo_file(Hz_name);
                media_player_set_logo_position(position);// 0/1/8/9/5
                media_player_set_logo_opacity(255);
                media_player_set_logo_x(0);
                media_player_set_logo_y(0);
                Console.WriteLine("设置LOGO完成！" + name);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 裁剪视频
        /// </summary>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool videoSetCropGeometry(long length, long width, long x, long y)
        {
            if (isOpen)
            {
                // Builds libVLC's crop string in the form widthxheight+x+y from the four values in
                // argument order. Example: (640, 480, 10, 20) gives "640x480+10+20".
                string geometry = length.ToString() + "x" + width.ToString() + "+" + x.ToString() + "+" + y.ToString();
                LogHelper.WriteLog(geometry);
                video_set_crop_geometry(geometry);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// //文件格式转换
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        public void ConvertVideo(string inputFile, string outputFile)
        {
            // Runs "ffmpeg", located through the PATH, with "-i input output" and blocks until it
            // exits. Nothing reports whether the conversion worked. Start failures, such as ffmpeg
            // not being found, are caught and written to the console.
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = "ffmpeg";
                process.StartInfo.Arguments = "-i " + QuoteArgument(inputFile) + " " + QuoteArgument(outputFile);
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 命令行参数加引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteArgument(string value)
        {
            // Strips embedded quotes and trailing backslashes, then wraps the result in quotes. A
            // trailing backslash would otherwise escape the closing quote when the command line is
            // split. Example: C:\out dir\ becomes "C:\out dir", and a "b" becomes "a b".
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\') + "\"";
        }

        /// <summary>
        /// 设置视频比例
        /// </summary>
        /// <param name="psz_aspect">4:3或16:9等</param>
        /// <returns></returns>
        public bool VideoSetAspectRatio(string psz_aspect)
        {
            bool res = false;
            vlcInvoke(delegate
            {
                res = videoSetAspectRatio(psz_aspect);
            });
            return res;
        }
        /// <summary>
        /// Passes a ratio string such as "4:3" or "16:9" to libVLC while something is open. This
        /// replaces the fixed ratio set by NetWorkMediaPlay.
        /// </summary>
        private bool videoSetAspectRatio(string psz_aspect)
        {
            if (isOpen)
            {
                video_set_aspect_ratio(psz_aspect);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 设置倍数速率
        /// </summary>
        /// <param name="rate">小于1为慢速播放，大于1为快速播放</param>
        /// <returns></returns>
        public bool MediaPlayerSetRate(float rate)
        {
            bool ret = false;
            vlcInvoke(delegate
            {
                ret = mediaPlayerSetRate(rate);
            });
            return ret;
        }
        /// <summary>
        /// Rates below 1 play slower and rates above 1 play faster, for example 2.0 for double
        /// speed. The value is only passed on while something is open.
        /// </summary>
        private bool mediaPlayerSetRate(float rate)
        {
            if (isOpen)
            {
                media_player_set_rate(rate);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取当前视频的长宽
        /// </summary>
        /// <returns></returns>
        public mediaSize MediaSize()
        {
            mediaSize size = new mediaSize();
            vlcInvoke(delegate
            {
                size = mediaGetSize();
            });
            return size;
        }
        /// <summary>
        /// Returns 0 by 0 when nothing is open. media_get_size also gives 0 by 0 when its native
        /// call throws.
        /// </summary>
        private mediaSize mediaGetSize()
        {
            if (isOpen)
            {
                return media_get_size();
            }
            else
            {
                return new mediaSize() { width = 0, height = 0 };
            }
        }

        /// <summary>
        /// 添加VLC参数
        /// </summary>
        /// <param name="option">vlc参数</param>
        /// <returns></returns>
        public bool MediaAddOption(string option)
        {
            bool ret = false;
            vlcInvoke(delegate
            {
                ret = mediaAddOption(option);
            });
            return ret;
        }
        /// <summary>
        /// Adds the option to the current _media, which only NetWorkMediaPlay sets, so it needs a
        /// URL to have been played. The option is sent as UTF-8 bytes.
        /// </summary>
        private bool mediaAddOption(string option)
        {
            if (isOpen)
            {
                media_add_option(Encoding.UTF8.GetBytes(option));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置渲染窗口
        /// </summary>
        /// <param name="wndHandle">播放窗口句柄</param>
        public void SetRenderWindow(IntPtr wndHandle)
        {
            vlcInvoke(delegate
            {
                // A zero handle is ignored inside Set_Render_Window, because its exception is
                // caught there.
                Set_Render_Window((int)wndHandle);
            });
        }
        #region  视频参数调节
        /// <summary>
        /// 设置对比度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool VideoSetContrast(float value)
        {
            // Each adjust setter turns the adjust filter on before writing its value. stop,
            // release, snapshots and new media turn the filter off again, so the value is written
            // again with the filter on.
            vlcInvoke(delegate
            {
                media_player_set_Adjust_Enable(1);
                media_player_set_Contrast(value);
            });
            return true;
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool VideoSetBrightness(float value)
        {
            vlcInvoke(delegate
            {
                media_player_set_Adjust_Enable(1);
                media_player_set_Brightness(value);
            });
            return true;
        }

        /// <summary>
        /// 设置色度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool VideoSetHue(float value)
        {
            vlcInvoke(delegate
            {
                media_player_set_Adjust_Enable(1);
                media_player_set_Hue(value);
            });
            return true;
        }

        /// <summary>
        /// 设置饱和度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool VideoSetSaturation(float value)
        {
            vlcInvoke(delegate
            {
                media_player_set_Adjust_Enable(1);
                media_player_set_Saturation(value);
            });
            return true;
        }

        /// <summary>
        /// 获取对比度
        /// </summary>
        /// <returns></returns>
        public float VideoGetContrast()
        {
            // The -1 starting value is always overwritten. The getter itself returns -1 when its
            // native call throws.
            float ret = -1;
            vlcInvoke(delegate
            {
                ret = media_player_get_Contrast();
            });
            return ret;
        }

        /// <summary>
        /// 获取亮度
        /// </summary>
        /// <returns></returns>
        public float VideoGetBrightness()
        {
            float ret = -1;
            vlcInvoke(delegate
            {
                ret = media_player_get_Brightness();
            });
            return ret;
        }

        /// <summary>
        /// 获取色度
        /// </summary>
        /// <returns></returns>
        public float VideoGetHue()
        {
            float ret = -1;
            vlcInvoke(delegate
            {
                ret = media_player_get_Hue();
            });
            return ret;
        }

        /// <summary>
        /// 获取饱和度
        /// </summary>
        /// <returns></returns>
        public float VideoGetSaturation()
        {
            float ret = -1;
            vlcInvoke(delegate
            {
                ret = media_player_get_Saturation();
            });
            return ret;
        }
        #endregion
        #endregion
        #region LibVlcHandler

        /// <summary>  
        /// 将结构体转换为字节流  
        /// </summary>  
        /// <param name="structObj">结构体数据</param>  
        /// <returns></returns>  
        private byte[] StructToBytes(object structObj, int size)
        {
            // size must be at least Marshal.SizeOf of structObj, because StructureToPtr writes the
            // whole structure into the buffer. The buffer is freed before returning, so only the
            // managed copy is kept.
            int rawsize = size;
            byte[] rawdata = new byte[rawsize];

            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(structObj, buffer, false);
            Marshal.Copy(buffer, rawdata, 0, rawsize);
            Marshal.FreeHGlobal(buffer);

            return rawdata;
        }

        /// <summary>  
        /// 将字节流转换成结构体  
        /// </summary>  
        /// <param name="bytes">字节流</param>  
        /// <param name="type">结构体类型</param>  
        /// <returns></returns>  
        private static object ByteToStruct(byte[] bytes, Type type)
        {
            // Returns null when bytes is shorter than the structure. Extra bytes are ignored: an
            // 8-byte structure read from 12 bytes uses the first 8.
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, type);
            Marshal.FreeHGlobal(structPtr);

            return obj;
        }

        /// <summary>
        /// Libvlc player多余参数
        /// </summary>
        internal struct PointerToArrayOfPointerHelper
        {
            /// <summary>
            /// Marshalled inline as 11 pointers, which gives the layout of a C array of string
            /// pointers. StrToIntPtr can therefore pass at most 11 arguments, and unused slots stay
            /// zero.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public IntPtr[] pointers;
        }
        /// <summary>
        /// 字符串数组转指针数组
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static IntPtr StrToIntPtr(string[] args)
        {
            // Builds a native char** from the arguments, with each string copied to its own ANSI
            // block. With more than 11 arguments the loop throws IndexOutOfRangeException, the
            // catch returns IntPtr.Zero, and CreateUniqueVlcInstance then throws.
            try
            {
                IntPtr intPtr = IntPtr.Zero;
                //char** 类型的指针，是个数组
                PointerToArrayOfPointerHelper helper = new PointerToArrayOfPointerHelper();
                helper.pointers = new IntPtr[11];

                //根据字符串数组， 创建指针数组
                for (int i = 0; i < args.Length; i++)
                {
                    helper.pointers[i] = Marshal.StringToHGlobalAnsi(args[i]);
                }

                //创建指向 指针数组 变量的指针，并把 指针数组 变量的值复制到指针中
                intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PointerToArrayOfPointerHelper)));
                // Copies the 11 pointers into the unmanaged block. The block is what gets handed
                // on, while the strings it points to remain in their separate allocations.
                Marshal.StructureToPtr(helper, intPtr, false);

                return intPtr;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }
        private static IntPtr StrToIntPtr(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return IntPtr.Zero;
                }

                IntPtr intPtr = IntPtr.Zero;
                byte[] arrayByte = System.Text.Encoding.UTF8.GetBytes(url);
                intPtr = Marshal.AllocHGlobal(arrayByte.Length + 1);
                Marshal.Copy(arrayByte, 0, intPtr, arrayByte.Length);
                Marshal.WriteByte(intPtr, arrayByte.Length, 0);
                return intPtr;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// 结构体转指针，用于libvlc播放器的参数指针
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        public static IntPtr StructToIntPtr<T>(T info)
        {
            // The caller owns the returned block and must free it with Marshal.FreeHGlobal.
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf<T>(info));
            Marshal.StructureToPtr(info, structPtr, true);
            return structPtr;
        }
        /// <summary>
        /// 指针转结构体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        public static T IntPtrToStruct<T>(IntPtr info)
        {
            // Copies the native structure into a new managed value. Later changes to the native
            // memory are not seen in the copy.
            return (T)Marshal.PtrToStructure(info, typeof(T));

        }

        #region 唯一VLC实例

        /// <summary>
        /// 根据播放器ID查询播放器
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static VLCPlayer GetVLCPlayer(int id)
        {
            // Returns null when the id was never registered, for example an id of 0 left over when
            // the callback user data could not be parsed.
            if (_vlcPlayerDict.ContainsKey(id))
            {
                return _vlcPlayerDict[id];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// VLC对象池
        /// </summary>
        public static Dictionary<int, VLCPlayer> _vlcPlayerDict = new Dictionary<int, VLCPlayer>();


        /// <summary>
        /// One lock shared by all players, so instance creation is serialised across them even
        /// though each player builds its own instance.
        /// </summary>
        private static object _vlcLock = new object();
        /// <summary>
        /// VLC LibVlcHandler初始化
        /// </summary>
        /// <param name="args">控制参数</param>
        /// <returns></returns>
        private void CreateUniqueVlcInstance(string[] args)
        {
            // Only the player's first call creates its instance. Later calls return immediately,
            // even when they pass different arguments.
            lock (_vlcLock)
            {
                // Only the player's first call creates its instance.
                if (_vlc != null) return;
                LogHelper.WriteLog("[" + deviceCode + "]--CreateUniqueVlcInstance::");
                // The arguments are also stored in the static field, so the most recent arguments
                // are the ones a later playUrl rebuild uses.
                arguments = args;
                if (args.Length == 0 || args == null)
                {
                    throw new ArgumentNullException();
                }
                IntPtr argPtr = StrToIntPtr(args);
                if (argPtr == IntPtr.Zero)
                {
                    throw new NullReferenceException();
                }

                // The instance is created from the native argument block and the argument count.
                // For example, three arguments use three of the 11 slots.
                _vlc = new LibVlcInstance(argPtr, args.Length);
            }
        }

        /// <summary>
        /// 释放VLC播放器资源
        /// </summary>
        private void ReleaseMediaInstance()
        {
            // After logging, this only drops the managed reference. The next
            // CreateUniqueVlcInstance call for this player would then build a new instance.
            LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_release :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
            _vlc = null;
        }

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <param name="vlc">播放器实例</param>
        /// <param name="handle">播放器窗口句柄</param>
        private void CreateMediaPlayer(LibVlcInstance vlc, System.IntPtr handle)
        {
            LogHelper.WriteLog("[" + deviceCode + "]----Create_MediaPlayer1::");
            // The player is created on the given instance and drawn into the given window. A zero
            // handle only logs a warning and is still passed on.
            _player = new LibVlcPlayer(vlc);
            if (handle == System.IntPtr.Zero)
            {
                LogHelper.WriteLog("[" + DeviceCode + "]:" + "CreateMediaPlayer出现无效句柄，可能导致VLC弹窗", LogType.Warn);
            }
            SafeNativeMethods.libvlc_media_player_set_hwnd(_player.pointer, (int)(System.IntPtr)handle);
        }

        /// <summary>
        /// 释放播放器资源
        /// </summary>
        private void ReleaseMediaPlayer()
        {
            // Turns the adjust filter off and stops playback only when libVLC reports playing. Any
            // exception is swallowed, and both references are cleared anyway.
            try
            {
                if (SafeNativeMethods.libvlc_media_player_is_playing(_player.pointer))
                {
                    LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_stop :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                    media_player_set_Adjust_Enable(0);
                    SafeNativeMethods.libvlc_media_player_stop(_player.pointer);
                }
                LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_release :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
            }
            catch (Exception ex)
            {

            }
            _media = null;
            _player = null;
        }

        /// <summary>
        /// 设置播放url为播放源
        /// </summary>
        /// <param name="vlc">播放器实例</param>
        /// <param name="player">播放器</param>
        /// <param name="url">视频源地址</param>
        private void NetWorkMediaPlay(LibVlcInstance vlc, LibVlcPlayer player, string url)
        {
            // Builds a network media from the URL, adds per-media options and media-event routing,
            // attaches the media to the player and starts it. Any failure ends in an exception
            // that playUrl turns into false.
            try
            {
                IntPtr urlPtr = IntPtr.Zero;
                urlPtr = StrToIntPtr(url);
                if (urlPtr == IntPtr.Zero)
                {
                    throw new Exception("url解码失败!");
                }

                LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_new_location :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                media_player_set_Adjust_Enable(0);
                // Options are added before the media is handed to the player, so they apply to
                // this playback.
                _media = new LibVlcMedia(LibVlcMedia.Type.Net, vlc, urlPtr);

                // Per-media decoder options, added in this order to every stream opened here.
                string option = ":avcodec-threads=2";
                SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                option = ":base-hevc-dpb-size=5";
                SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                option = ":base-h264-dpb-size=20";
                SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                option = ":picture-buffers-per-thread=1";
                SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                // A non-empty VideoFilter is added as ":video-filter=" plus its value. For
                // example, "gaussianblur" gives ":video-filter=gaussianblur".
                if (!string.IsNullOrEmpty(VideoFilter))
                {
                    SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(":video-filter=" + VideoFilter));
                }
                // Hardware decoding is switched on or off from IsHardDecoder, which playUrl
                // reloaded from the settings just before this call.
                if (IsHardDecoder)
                {
                    //硬解标识
                    option = ":avcodec-hw-h264=any";
                    SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                    option = ":avcodec-hw=any";
                    SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                }
                else
                {
                    //软解
                    option = ":avcodec-hw-h264=none";
                    SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                    option = ":avcodec-hw=none";
                    SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));
                }
                SafeNativeMethods.libvlc_media_add_option(this._media.pointer, Encoding.UTF8.GetBytes(option));

                // Media events go to the same static EventCallback with a fresh user-data string.
                // That string carries the DeviceCode set in playUrl.
                IntPtr eventManager = SafeNativeMethods.libvlc_media_event_manager(_media.pointer);

                //获取日志配置
                IntPtr eventParaPtr = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaMetaChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaSubItemAdded, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaDurationChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaParsedChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaFreed, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaStateChanged, EventCallbackHandle, eventParaPtr);
                SafeNativeMethods.libvlc_event_attach(eventManager, EventType.MediaSubItemTreeAdded, EventCallbackHandle, eventParaPtr);

                LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_set_media :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                SafeNativeMethods.libvlc_media_player_set_media(_player.pointer, _media.pointer);
                LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_play :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                // libVLC returns 0 when play was started. Any other value becomes an exception, so
                // playUrl returns false and isOpen is not set.
                int playResult = SafeNativeMethods.libvlc_media_player_play(_player.pointer);
                if (playResult != 0)
                {
                    throw new ArgumentException("媒体播放失败!");
                }
                // Once play has started, the aspect ratio is set to this fixed value.
                // VideoSetAspectRatio can change it afterwards.
                string aspect_value = "18:9";
                SafeNativeMethods.libvlc_video_set_aspect_ratio(_player.pointer, StringHelper.ToUtf8(aspect_value));
            }
            catch (Exception ex)
            {
                throw new Exception("${e.Message}");
            }
        }
        #endregion
        #region VLCHandler
        /// <summary>
        /// Both delegates are held in static fields, so the garbage collector never reclaims them
        /// while libVLC still holds function pointers to them.
        /// </summary>
        internal static unsafe InternalLogCallback LogCallbackHandle = new InternalLogCallback(LogCallback);
        internal static InternalEventCallback EventCallbackHandle = new InternalEventCallback(EventCallback);

        /// <summary>
        /// 日志回调
        /// </summary>
        /// <param name="data"></param>
        /// <param name="level"></param>
        /// <param name="ctx"></param>
        /// <param name="fmt"></param>
        /// <param name="args"></param>
        internal static unsafe void LogCallback(IntPtr data, libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args)
        {
            //获取日志信息           
            byte* buffer = stackalloc byte[1024 * 20];
            // Formats libVLC's printf-style message into the 20 KB stack buffer and reads back len
            // bytes as the log text. This runs on whichever libVLC thread logged the line.
            int len = SafeNativeMethods.vsprintf((char*)buffer, fmt, args);
            string LogMsg = Marshal.PtrToStringAnsi(new IntPtr(buffer), len);
            // With no user data, deviceCode stays empty and intId stays 0, and only the final
            // banner check below runs.
            string deviceCode = "";
            int intId = 0;
            //获取设备ID
            if (data != IntPtr.Zero)
            {
                string strpara = Marshal.PtrToStringAnsi(data);
                try
                {
                    if (!string.IsNullOrEmpty(strpara))
                    {
                        // The user data is split on '|'. Any item containing "id" sets the numeric
                        // id, and an item containing "DeviceCode" sets the code, each from the
                        // text after the first ':'. Example: "id:3|DeviceCode:3" gives intId 3 and
                        // deviceCode "3".
                        var paraArry = strpara.Split('|');
                        foreach (var item in paraArry)
                        {
                            if (item.Contains("id"))
                            {
                                intId = Convert.ToInt32(item.Substring(item.IndexOf(":") + 1));
                            }
                            else if (item.Contains("DeviceCode"))
                            {
                                deviceCode = item.Substring(item.IndexOf(":") + 1);
                            }
                        }
                        var player = GetVLCPlayer(intId);
                        // First match chain: drop-frame notices, the start banner and connection
                        // or decoder failures. Most failure matches store the state in
                        // m_PlayerState and raise it, and the first match wins. Any line that
                        // matches none of these resets the drop-frame counter in the else branch
                        // at the end.
                        if (LogMsg.Contains("More than 11 late frames, dropping frame"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.FrameLostALotTimes, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("VLC media player - 3.0.8 Vetinari"))
                        {
                            // The start banner marks log start for every init-to-stage interval in
                            // OnPlayerTimeStats.
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.logstartTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("VLC is unable to open the MRL"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "打开url失败，需进一步排查原因");
                            player.m_PlayerState = PlayerStateTypeEnum.openUrlError.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.openUrlError);
                            }
                        }
                        else if (LogMsg.Contains("connection error"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "无法与rtsp服务端建立连接，请检查服务端地址是否正常");
                            player.m_PlayerState = PlayerStateTypeEnum.RemoteClosed.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.RemoteClosed);
                            }
                        }
                        else if (LogMsg.Contains("connection timeout"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "服务端连接超时，请检查服务端地址是否正常");
                            player.m_PlayerState = PlayerStateTypeEnum.RemoteClosed.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.RemoteClosed);
                            }
                        }
                        else if (LogMsg.Contains("authentication failed"))
                        {
                            player.m_PlayerState = PlayerStateTypeEnum.Authentication.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Authentication);
                            }
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "鉴权失败,可能是地址过期导致");
                        }
                        else if (LogMsg.Contains("no data received in 10s"))
                        {
                            player.m_PlayerState = PlayerStateTypeEnum.noRecvStream.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.noRecvStream);
                            }
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "没收到新数据");
                        }
                        else if (LogMsg.Contains("could not create decoder"))
                        {
                            player.m_PlayerState = PlayerStateTypeEnum.CreateDecoderFail.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.CreateDecoderFail);
                            }
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "无法打开解码器");
                        }
                        else if (LogMsg.Contains("destroying useless vout"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "可能停留到85%无法继续,自动销毁渲染器");
                        }
                        else
                        {
                            // An unrecognised line breaks a run of drop-frame notices, so the
                            // counter only reaches its limit on consecutive notices.
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.InitFrameLostALotTimes, System.DateTime.Now, deviceCode);
                        }

                        // Second match chain, tested on every line whatever the first chain
                        // matched. The first match wins, so order matters: "using vout display
                        // module" is tested before the broader "vout", and "failed to create video
                        // output" before "failed to create video". Lines matching nothing here are
                        // logged by level at the end.
                        if (LogMsg.Contains("Stream buffering done"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("sendOptionsCommand"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.rtspStartTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("sendPlayCommand"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.rtspEndTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("first  I frame receive"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.firstFrameTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("Record I frame receive"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.IFrameArrive, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("VPS arrive"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.vpsFrameTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("PPS arrive"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.ppsFrameTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("SPS arrive"))
                        {
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.spsFrameTime, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("using vout display module"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("vout"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("early picture skipped"))
                        {
                            //开始监听早到帧计数                       
                            VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.earlyPicutre, System.DateTime.Now, deviceCode);
                        }
                        else if (LogMsg.Contains("picture is too late to be displayed (missing "))
                        {
                            //过滤这个调试阶段的打印，通常就是几十毫秒的偏差，但是相对连续频繁并且短时间内大于10秒的我们需要处理
                            var msecs = Convert.ToInt32(LogMsg.Replace("picture is too late to be displayed (missing ", "").Replace(" ms)", ""));

                            // Example: "picture is too late to be displayed (missing 12000 ms)"
                            // leaves "12000" after both replacements, and 12000 > 10000 reports
                            // latePicture. If the message carries other text around it,
                            // Convert.ToInt32 throws, and the outer catch logs that.
                            if (msecs > 10000)
                            {
                                VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.latePicture, System.DateTime.Now, deviceCode);
                            }
                        }
                        else if (LogMsg.Contains("ES_OUT_SET_(GROUP_)PCR  is called too late"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("avcodec-hw-h264"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("failed to create video output"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "无法打开视频输出，可能是内存不足导致的渲染失败");
                        }
                        else if (LogMsg.Contains("failed to create audio output"))
                        {
                            // The first audio-output failure of a play is logged and clears the
                            // flag. Later ones stay silent until playUrl sets the flag back to
                            // true.
                            if (IsDirectSoundInitOk)
                            {
                                LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                                LogHelper.WriteLog("[" + deviceCode + "]:" + "无法打开音频输出，请先检查音频驱动是否有问题");
                                IsDirectSoundInitOk = false;
                            }
                        }
                        else if (LogMsg.Contains("Program doesn't contain anymore ES"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "程序不包含es，请找服务端排查");
                        }
                        else if (LogMsg.Contains("failed to create video"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("cannot create input thread"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                        }
                        else if (LogMsg.Contains("SwapChain Present failed"))
                        {
                            // Holds the logging thread for 600 ms before reporting PresentFail.
                            LogHelper.WriteLog("[" + deviceCode + "]:" + "d3d11的SwapChain更新画面失败");
                            Thread.Sleep(600);
                            player.m_PlayerState = PlayerStateTypeEnum.PresentFail.ToString();
                            if (player != null)
                            {
                                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PresentFail);
                            }
                        }
                        else if (LogMsg.Contains("avcodec_send_packet critical error"))
                        {
                            LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                            // Reported only while isUpdateMemoryError is set, which covers the
                            // span from playUrl until a stop or the Stopped event.
                            if (isUpdateMemoryError)
                            {
                                LogHelper.WriteLog("[" + deviceCode + "]:" + "内存不足");
                                player.m_PlayerState = PlayerStateTypeEnum.InsufficientMemory.ToString();
                                if (player != null)
                                {
                                    player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.InsufficientMemory);
                                }
                            }
                        }
                        else if (LogMsg.Contains("cannot initialize DirectSound"))
                        {
                            // The first DirectSound failure is logged and clears the flag shared
                            // with the audio-output check above, so only one of the two messages
                            // is logged per play.
                            if (IsDirectSoundInitOk)
                            {
                                LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                                IsDirectSoundInitOk = false;
                            }
                        }
                        else if (LogMsg.Contains("module not functional"))
                        {
                            // Logged only while no audio failure has been recorded for this play.
                            if (IsDirectSoundInitOk)
                            {
                                LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
                            }
                        }
                        else
                        {
                            // Unmatched lines are logged under the matching log type. A level
                            // outside these four is dropped.
                            switch (level)
                            {
                                case libvlc_log_level.LIBVLC_DEBUG:
                                    LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg, LogType.Debug);
                                    break;
                                case libvlc_log_level.LIBVLC_ERROR:
                                    LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg, LogType.ErrorMsg);
                                    break;
                                case libvlc_log_level.LIBVLC_WARNING:
                                    LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg, LogType.Warning);
                                    break;
                                case libvlc_log_level.LIBVLC_NOTICE:
                                    LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg, LogType.Info);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse and handler errors are logged here, so no exception leaves this
                    // callback and goes back into native code.
                    LogHelper.WriteLog("[Exception]:" + ex.Message);
                }
            }

            // Banner lines are logged whether or not user data came with them.
            if (LogMsg.Contains("VLC media player"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + LogMsg);
            }
        }

        /// <summary>
        /// 事件回调
        /// </summary>
        /// <param name="evt">事件源</param>
        /// <param name="userData">自定义参数</param>
        internal static void EventCallback(ref libvlc_event_t evt, IntPtr userData)
        {
            //自定义参数
            string strpara = Marshal.PtrToStringAnsi(userData);
            // Same id and device-code parsing as LogCallback, with 0 and an empty code as
            // defaults. This runs on libVLC's event thread, so each Thread.Sleep below delays
            // every later event.
            int intId = 0;
            string deviceCode = "";
            try
            {
                if (!string.IsNullOrEmpty(strpara))
                {
                    var paraArry = strpara.Split('|');
                    foreach (var item in paraArry)
                    {
                        if (item.Contains("id"))
                        {
                            intId = Convert.ToInt32(item.Substring(item.IndexOf(":") + 1));
                        }
                        else if (item.Contains("DeviceCode"))
                        {
                            deviceCode = item.Substring(item.IndexOf(":") + 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("EventCallback" + ex.Message + ex.StackTrace);
            }

            // player can be null when the id has no registered player. The null-conditional
            // invokes below then do nothing.
            var player = GetVLCPlayer(intId);
            // Only the cases below act. Other attached event types, such as Seekable or ES
            // changes, fall through to the default case.
            switch (evt.type)
            {
                // Reports to VLCActions first, raises End, then holds the event thread for 350 ms.
                case EventType.MediaParsedChanged:
                    LogHelper.WriteLog("[" + deviceCode + "]" + "----MediaParsedChangedCallback:");
                    VLCActions.MediaParsedChangedEnd(intId);
                    if (player != null)
                    {
                        player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.End);
                    }
                    Thread.Sleep(350);
                    break;
                // Starts the stall watchdog through the same timing path used by the log callback.
                case EventType.MediaPlayerOpening://正在打开视频源回调
                    // 默认视频加载超时停止播放
                    VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.statsTimerStart, System.DateTime.Now, deviceCode);
                    LogHelper.WriteLog("[" + deviceCode + "]" + "----MediaPlayerOpeningCallback::");
                    break;

                case EventType.MediaPlayerBuffering://视频缓冲回调
                    var buffer = evt.MediaDescriptor.media_player_buffering.new_cache;
                    break;

                // Raises Playing for the registered player. There is no effect when the id maps to
                // no player.
                case EventType.MediaPlayerPlaying://视频播放状态回调（开始播放回调）                                  
                    LogHelper.WriteLog("[" + deviceCode + "]" + "----MediaPlayerPlayingCallback::");
                    Console.WriteLine("PlayingEventCallback");
                    player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Playing);
                    break;

                case EventType.MediaPlayerPaused://视频暂停状态回调
                    LogHelper.WriteLog("[" + deviceCode + "]" + "----MediaPlayerPaused");
                    player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Pause);
                    break;

                // Clears the memory-error gate and sends stopTimerStop, which sets mediaStatus to
                // stop. Stop is raised only when m_PlayerState is not exception or openUrlError,
                // so an earlier error report is not followed by a plain Stop.
                case EventType.MediaPlayerStopped://视频停止状态回调
                    isUpdateMemoryError = false;
                    VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.stopTimerStop, System.DateTime.Now, deviceCode);
                    LogHelper.WriteLog("[" + deviceCode + "]停止错误回调MediaPlayerStopped", LogType.Operation);
                    if (player?.m_PlayerState != PlayerStateTypeEnum.exception.ToString() && player?.m_PlayerState != PlayerStateTypeEnum.openUrlError.ToString())
                    {
                        player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Stop);
                    }
                    break;

                case EventType.MediaPlayerEndReached://视频播放终止回调（播放结束回调）
                    LogHelper.WriteLog("[" + deviceCode + "]" + "----MediaPlayerEndReached");
                    player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PlayEnd);
                    break;

                case EventType.MediaPlayerEncounteredError://播放出错
                    LogHelper.WriteLog("播放错误回调MediaPlayerEncounteredError");
                    // Waits 600 ms, then reports PlayerError unless openUrlError was already
                    // recorded for this player.
                    Thread.Sleep(600);
                    if (player?.m_PlayerState != PlayerStateTypeEnum.openUrlError.ToString())
                    {
                        if (player != null)
                        {
                            player.m_PlayerState = PlayerStateTypeEnum.PlayerError.ToString();
                            player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.PlayerError);
                        }
                    }
                    break;

                // libVLC reports milliseconds, and the value is passed on as whole seconds,
                // truncated. Example: 65432 ms is reported as 65.
                case EventType.MediaPlayerTimeChanged://播放时间变化回调
                    var time = TimeSpan.FromMilliseconds(evt.MediaDescriptor.media_player_time_changed.new_time);
                    var totalSeconds = (long)time.TotalSeconds;
                    player?.CallBackTrigger?.Invoke("PlayTimeChanged", totalSeconds);
                    break;

                case EventType.MediaPlayerPositionChanged://视频播放进度变化回调
                    player?.CallBackTrigger?.Invoke("PositionChanged", (long)evt.MediaDescriptor.media_player_position_changed.new_position);
                    break;

                // Logs the open-to-output time. A nonzero output count stops the watchdog and
                // reports Living; a zero count only logs.
                case EventType.MediaPlayerVout:
                    var voutCount = evt.MediaDescriptor.media_player_vout_changed.new_count;
                    VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.VoutTime, System.DateTime.Now, deviceCode);


                    if (voutCount != 0)
                    {
                        VLCActions.PlayerTime(intId, VLCActions.PlayerTimeTypeEnum.statsTimerStop, System.DateTime.Now, deviceCode);
                        player?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Living);
                        LogHelper.WriteLog("[" + deviceCode + "]" + "--------MediaPlayerVout-:Living:");
                    }
                    else
                    {
                        LogHelper.WriteLog("[" + deviceCode + "]" + "--------MediaPlayerVout-:PlayError::");
                    }
                    LogHelper.WriteLog("[" + intId.ToString() + "]" + "--------需要关闭计时器statsTimerStop::");
                    break;

                // Mute changes reach MuteStateChanged as true or false; the volume case passes
                // libVLC's value unchanged.
                case EventType.MediaPlayerMuted://视频静音回调
                    player?.MuteStateChanged?.Invoke(true);
                    break;

                case EventType.MediaPlayerUnmuted://视频非静音回调
                    player?.MuteStateChanged?.Invoke(false);
                    break;
                case EventType.MediaPlayerAudioVolume://视频音量变化回调
                    Console.WriteLine(string.Format("MediaPlayerAudioVolumeCallback--newcount:{0}", evt.MediaDescriptor.media_player_audio_volume.volume));
                    player?.VolumeStateChanged?.Invoke(evt.MediaDescriptor.media_player_audio_volume.volume);
                    break;

                default:
                    break;
            }
        }

        #endregion


        #endregion

        #region SDK核心方法
        /// <summary>
        /// 判断CPU主频录制硬解标识
        /// </summary>
        /// <returns></returns>
        private static bool cpu()
        {
            // Returns false when the reported total memory is 8 or less, or when the reported
            // clock is below 3201. It returns true only when both checks pass. Any exception gives
            // false.
            try
            {
                LogHelper.WriteLog("CPUFre主频为:" + ComputerSignHelper.CPUFre().ToString(), LogType.Info);
                if (ComputerSignHelper.GetTotalPhysicalMemory() <= 8)
                {
                    LogHelper.WriteLog("该硬盘内存小等于8G", LogType.Info);
                    return false;
                }
                else if (ComputerSignHelper.CPUFre() < 3201)
                {
                    LogHelper.WriteLog("主频较低", LogType.Info);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 视频暂停
        /// </summary>
        /// <returns></returns>
        private bool MediaPlayerPause()
        {
            try
            {
                // libVLC's pause call toggles, so on a paused player it resumes playback. Returns
                // false without a call when libVLC says the media cannot pause.
                if (SafeNativeMethods.libvlc_media_player_can_pause(_player.pointer))
                {
                    SafeNativeMethods.libvlc_media_player_pause(_player.pointer);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 视频停止
        /// </summary>
        /// <returns></returns>
        private bool MediaPlayerStop()
        {
            try
            {
                // Clears the memory-error gate and isOpen before touching libVLC, so both are
                // cleared even if the stop call throws.
                isUpdateMemoryError = false;
                isOpen = false;
                LogHelper.WriteLog("[" + DeviceCode + "]" + "MediaPlayer_Stop 预备调用libvlc_media_player_stop");
                LogHelper.WriteLog("[" + DeviceCode + "]" + "MediaPlayer_Stop stop中");
                media_player_set_Adjust_Enable(0);
                // libVLC is asked to stop only while it reports playing. _media is dropped in
                // every case where no exception occurs.
                if (SafeNativeMethods.libvlc_media_player_is_playing(_player.pointer))
                {
                    LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_stop :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "ProcessId" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                    SafeNativeMethods.libvlc_media_player_stop(_player.pointer);
                }
                _media = null;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("[" + DeviceCode + "]" + "SafeNativeMethods.libvlc_media_player_stop error2 :" + "Thread.id" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + " Process.id" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + "e:" + ex.Message + ex.StackTrace);
                return false;
            }

        }

        /// <summary>
        /// MediaPlayerIsPlaying
        /// </summary>
        /// <returns></returns>
        private bool MediaPlayerIsPlaying()
        {
            try
            {
                // Any exception from the native call is reported as not playing.
                return SafeNativeMethods.libvlc_media_player_is_playing(_player.pointer);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region SDK高级API
        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="path">图片保存的目录</param>
        /// <param name="name">图片文件名</param>
        /// <returns></returns>
        private bool TakeSnapShot(string path, string name)
        {
            try
            {
                string vpath = null;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The file path is directory + "\\" + name. For example, "D:\shots" and "a.png"
                // give "D:\shots\a.png". The directory is created when missing. Both size
                // arguments are 0, which libVLC takes as the video's own size.
                vpath = path + "\\" + name;

                byte[] pathUtf8 = Encoding.UTF8.GetBytes(vpath); //转义utf8  
                // Returns true only when libVLC returns 0. Exceptions, including a failure to
                // create the directory, give false.
                int result = SafeNativeMethods.libvlc_video_take_snapshot(_player.pointer, 0, pathUtf8, 0, 0);
                if (result == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// 获取媒体实例
        /// </summary>
        /// <returns></returns>
        private bool GetMedia()
        {
            IntPtr mediaPTRS = IntPtr.Zero;
            try
            {
                // True when the player currently has a media attached.
                if (SafeNativeMethods.libvlc_media_player_get_media(this._player.pointer) == System.IntPtr.Zero)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取实时帧数
        /// </summary>
        /// <returns></returns>
        private int GetDisplayedPictures()
        {
            var mediaDescriptor = IntPtr.Zero;
            var stats = new libvlc_media_stats_t();
            try
            {
                mediaDescriptor = SafeNativeMethods.libvlc_media_player_get_media(_player.pointer);

                if (mediaDescriptor == System.IntPtr.Zero)
                {
                    return 0;
                }

                // Returns the displayed-picture count only when libVLC fills the statistics and
                // returns 1. Otherwise, and on any exception, it returns 0.
                if (1 == SafeNativeMethods.libvlc_media_get_stats(mediaDescriptor, ref stats))
                {
                    return stats.i_displayed_pictures;
                }
                return 0;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取实时状态
        /// </summary>        
        public void Get_stats()
        {
            var mediaDescriptor = IntPtr.Zero;
            var stats = new libvlc_media_stats_t();
            // Blocks the caller and polls statistics for as long as mediaStatus stays play. It
            // stops early when the player has no media, when the statistics cannot be read, or
            // when a call throws.
            while (mediaStatus == VLCActions.MediaStatusEnum.play)
            {
                try
                {
                    mediaDescriptor = SafeNativeMethods.libvlc_media_player_get_media(_player.pointer);

                    if (mediaDescriptor == System.IntPtr.Zero)
                    {
                        break;
                    }

                    if (1 != SafeNativeMethods.libvlc_media_get_stats(mediaDescriptor, ref stats))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 判断当前视频数据帧是否卡死
        /// </summary>
        public void Wait_I_Frame_Arrive(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread. Stopping the timer first makes it fire once per
            // start; it then waits 600 ms and reports NotIFrameArriveFail for this player's id.
            statsTimer.Stop();
            Thread.Sleep(600);
            VLCPlayer player = GetVLCPlayer(squareNumber);

            LogHelper.WriteLog("[" + squareNumber.ToString() + "]:" + "Video Frame can't arrvie2");
            player.m_PlayerState = PlayerStateTypeEnum.NotIFrameArriveFail.ToString();
            if (player != null)
            {
                player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.NotIFrameArriveFail);
            }
        }

        /// <summary>
        /// 配置参数xml读取
        /// </summary>
        public static void LoadSettingData()
        {
            // Inside the VlcPlayerAddin folder, IsHardDecoder is read from the IniConfig folder
            // beside AddIns: section PlayerSetting, key IsHardDecoder, on only when the value is
            // exactly "1". Outside that folder it is always on.
            if (AppDomain.CurrentDomain.BaseDirectory.Contains("\\AddIns\\VlcPlayerAddin"))
            {
                // The add-in part of the base path is removed and "IniConfig" appended, so the
                // settings sit beside the AddIns folder. The folder is created when missing.
                string vConfigDir = $"{AppDomain.CurrentDomain.BaseDirectory.Replace("AddIns\\VlcPlayerAddin", "")}{"IniConfig"}";//临时配置目录
                if (!Directory.Exists(vConfigDir))
                {
                    Directory.CreateDirectory(vConfigDir);
                }
                string appConfigFileName = vConfigDir + "\\" + "AppName.ini";
                IniHelper ini = new IniHelper(appConfigFileName);

                LogHelper.WriteLog("AppConfigFileName：" + appConfigFileName + " ", LogType.Config);
                IsHardDecoder = ini.IniReadValue("PlayerSetting", "IsHardDecoder") == "1";//硬解码，需要配置文件设置
            }
            else
            {
                IsHardDecoder = true;
            }
        }

        /// <summary>
        /// 新窗口播放设置全屏
        /// </summary>
        /// <param name="isFullScreen">1表示全屏，0表示小屏</param>
        private bool SetFullScreen(int isFullScreen)
        {
            try
            {
                // Passes 1 or 0 to libVLC. True means only that the call did not throw.
                SafeNativeMethods.libvlc_set_fullscreen(_player.pointer, isFullScreen);//设置播放器是否全屏函数
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 逐帧播放
        /// </summary>
        private bool media_player_next_frame()
        {
            try
            {
                // True means only that the call did not throw, not that a frame was shown.
                SafeNativeMethods.libvlc_media_player_next_frame(_player.pointer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 启停录像
        /// </summary>
        /// <param name="path">录像目录</param>
        /// <param name="name">录像文件名</param>
        private bool video_toggle_record(string path, string name)
        {
            try
            {
                string vpath = null;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                vpath = path;

                // The path is used as the directory and name is passed separately, both as UTF-8
                // bytes. libVLC's 0 means success, and exceptions are logged and give false.
                if (SafeNativeMethods.libvlc_video_toggle_record(_player.pointer, Encoding.UTF8.GetBytes(vpath), Encoding.UTF8.GetBytes(name)) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("录像异常：" + ex.ToString(), LogType.Operation);
                return false;
            }

        }

        /// <summary>
        /// 视频裁剪
        /// </summary>
        /// <param name="psz_geometry">裁剪参数，格式：宽x高+x+y</param>
        private void video_set_crop_geometry(string psz_geometry)
        {
            try
            {
                // Errors are swallowed here, and videoSetCropGeometry returns true whatever libVLC
                // did.
                SafeNativeMethods.libvlc_video_set_crop_geometry(_player.pointer, StringHelper.ToUtf8(psz_geometry));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 设置视频比例
        /// </summary>
        /// <param name="psz_aspect">比如:4:3</param>
        private void video_set_aspect_ratio(string psz_aspect)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_aspect_ratio(_player.pointer, StringHelper.ToUtf8(psz_aspect));//设置视频比例
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 设置快慢放倍速率
        /// </summary>
        /// <param name="rate">小于1为慢速播放，大于1为快速播放</param>
        private void media_player_set_rate(float rate)
        {
            try
            {
                // Errors are swallowed, so mediaPlayerSetRate returns true whenever something is
                // open.
                SafeNativeMethods.libvlc_media_player_set_rate(_player.pointer, rate);//倍数
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// 设置调节属性
        /// </summary>
        /// <param name="value"></param>
        private void media_player_set_Adjust_Enable(int value)
        {
            try
            {
                // Called with 0 by stop, release, snapshots and new media, and with 1 by every
                // adjust setter and after a snapshot.
                SafeNativeMethods.libvlc_video_set_adjust_int(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Enable, value);//1：启用调节度；0：关闭调节度
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 调节_对比度
        /// </summary>
        private void media_player_set_Contrast(float value)
        {
            try
            {
                // The value goes to libVLC unchanged. It has an effect only while the adjust
                // filter is on, which VideoSetContrast ensures.
                SafeNativeMethods.libvlc_video_set_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Contrast, value);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 调节_亮度
        /// </summary>
        private void media_player_set_Brightness(float value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Brightness, value);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 调节_色度
        /// </summary>
        private void media_player_set_Hue(float value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Hue, value);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 调节_饱和度
        /// </summary>
        private void media_player_set_Saturation(float value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Saturation, value);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 调节_伽玛
        /// </summary>
        private void media_player_set_Gamma(float value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Gamma, value);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 调节_对比度
        /// </summary>
        private float media_player_get_Contrast()
        {
            try
            {
                return SafeNativeMethods.libvlc_video_get_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Contrast);
            }
            catch (Exception ex)
            {
            }
            // Reached only when the native call throws, so -1 means the value could not be read.
            return -1;
        }

        /// <summary>
        /// 调节_亮度
        /// </summary>
        private float media_player_get_Brightness()
        {
            try
            {
                return SafeNativeMethods.libvlc_video_get_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Brightness);
            }
            catch (Exception ex)
            {
            }
            return -1;
        }

        /// <summary>
        /// 调节_色度
        /// </summary>
        private float media_player_get_Hue()
        {
            try
            {
                return SafeNativeMethods.libvlc_video_get_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Hue);
            }
            catch (Exception ex)
            {
            }
            return -1;
        }

        /// <summary>
        /// 调节_饱和度
        /// </summary>
        private float media_player_get_Saturation()
        {
            try
            {
                return SafeNativeMethods.libvlc_video_get_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Saturation);
            }
            catch (Exception ex)
            {
            }
            return -1;
        }

        /// <summary>
        /// 调节_伽玛
        /// </summary>
        private float media_player_get_Gamma()
        {
            try
            {
                return SafeNativeMethods.libvlc_video_get_adjust_float(_player.pointer, libvlc_video_adjust_option_t.libvlc_adjust_Gamma);
            }
            catch (Exception ex)
            {
            }
            return -1;
        }

        /// <summary>
        /// 设置渲染窗口
        /// </summary>
        /// <param name="wndHandle">设置的窗口句柄</param>
        private void Set_Render_Window(int wndHandle)
        {
            try
            {
                // A zero handle throws here and is caught below, so the window is left unchanged.
                if (wndHandle == 0)
                {
                    throw new ArgumentException();
                }
                SafeNativeMethods.libvlc_media_player_set_hwnd(_player.pointer, (int)wndHandle);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 文本水印设置
        /// </summary>
        /// <param name="value">文本水印内容</param>
        private void media_player_set_marquee_Text(byte[] value)
        {
            try
            {
                // The text arrives as UTF-8 bytes from videoSetMarqueeText, so non-ASCII text
                // reaches libVLC unchanged.
                SafeNativeMethods.libvlc_video_set_marquee_string(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Text, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 字体文本颜色设置
        /// </summary>
        /// <param name="value">字体文本颜色</param>
        private void media_player_set_marquee_Color(int value)
        {
            try
            {
                // The colour, position, opacity, offsets, size and refresh setters all write one
                // integer marquee option and swallow their errors.
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Color, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 字体文本显示位置
        /// </summary>
        /// <param name="value">字体文本显示位置</param>
        private void media_player_set_marquee_Position(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Position, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 文字水印透明度
        /// </summary>
        /// <param name="value">文字不透明度</param>
        private void media_player_set_marquee_Opacity(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Opacity, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// X轴坐标，越大越靠右
        /// </summary>
        /// <param name="value">X轴坐标</param>
        private void media_player_set_marquee_X(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_X, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Y轴坐标，越大越靠下
        /// </summary>
        /// <param name="value">Y轴坐标</param>
        private void media_player_set_marquee_Y(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Y, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 暂停水印
        /// </summary>
        /// <param name="value">暂停时间</param>
        private void media_player_set_marquee_Timeout(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Timeout, value);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        /// <param name="value">字体大小</param>
        private void media_player_set_marquee_Size(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Size, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 脚注开关
        /// </summary>
        /// <param name="value">1开启 0关闭</param>
        private void media_player_set_marquee_Enable(int value)
        {
            try
            {
                // 1 turns the marquee on and 0 turns it off. videoSetMarqueeText sets it before
                // the text and the other values.
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Enable, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 脚注刷新时间
        /// </summary>
        /// <param name="value">刷新时间</param>
        private void media_player_set_marquee_Refresh(int value)
        {
            try
            {
                // The refresh interval is passed to libVLC unchanged; videoSetMarqueeText uses 10.
                SafeNativeMethods.libvlc_video_set_marquee_int(_player.pointer, libvlc_video_marquee_option_t.libvlc_marquee_Refresh, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 媒体标题
        /// </summary>        
        private void media_player_set_title(int title)
        {
            try
            {
                SafeNativeMethods.libvlc_media_player_set_title(_player.pointer, title);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="value">设置图片</param>
        private void media_player_set_logo_file(byte[] value)
        {
            try
            {
                // The logo file path arrives as UTF-8 bytes from videoSetLogo.
                SafeNativeMethods.libvlc_video_set_logo_string(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_file, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// libvlc_logo_enable
        /// </summary>
        /// <param name="value">1:开启，0关闭</param>
        private void media_player_set_logo_enable(int value)
        {
            try
            {
                // 1 turns the logo on and 0 turns it off. videoSetLogo sets it before the file and
                // position.
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_enable, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 开始显示时间
        /// </summary>
        /// <param name="value">多少秒后显示</param>
        private void media_player_set_logo_delay(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_delay, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="value"></param>
        private void media_player_set_logo_opacity(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_opacity, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// logo位置
        /// </summary>
        /// <param name="value">logo位置</param>
        private void media_player_set_logo_position(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_position, value);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// logo重复播放
        /// </summary>
        /// <param name="value"></param>
        private void media_player_set_logo_repeat(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_repeat, value);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// logo的x坐标
        /// </summary>
        /// <param name="value"></param>
        private void media_player_set_logo_x(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_x, value);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// logo的y坐标
        /// </summary>
        /// <param name="value"></param>
        private void media_player_set_logo_y(int value)
        {
            try
            {
                SafeNativeMethods.libvlc_video_set_logo_int(_player.pointer, libvlc_video_logo_option_t.libvlc_logo_y, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 获取当前视频的长宽
        /// </summary>
        /// <returns>返回结构体 mediaSize</returns>
        private unsafe mediaSize media_get_size()
        {
            try
            {
                uint vWidth = 0;
                uint vHeight = 0;
                uint videoNumber = 0;
                // videoNumber is 0, so the size of the first video track is read.
                SafeNativeMethods.libvlc_video_get_size(_player.pointer, videoNumber, &vWidth, &vHeight);

                return new mediaSize() { width = vWidth, height = vHeight };
            }
            catch (Exception)
            {
            }
            // Reached only when the native call throws, and it gives a width and height of 0.
            return default;

        }

        /// <summary>
        /// 添加VLC参数
        /// </summary>
        /// <param name="value">要设置的值</param>
        private void media_add_option(byte[] value)
        {
            try
            {
                // With no media set, the call throws, the exception is caught, and the option is
                // not added, while mediaAddOption has already returned true.
                SafeNativeMethods.libvlc_media_add_option(_media.pointer, value);
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }
}
