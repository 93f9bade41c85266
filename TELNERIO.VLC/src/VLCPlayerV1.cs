/*
 * Wraps the libVLC native API so that one object creates a libVLC instance and a media player,
 * binds it to a window and plays a network location or local file. It also exposes playback
 * control, picture adjustment, text and logo overlays, snapshots and recording. createPlayer
 * registers the object in a static dictionary keyed by its id and attaches the static log and
 * event callbacks, using an ANSI copy of eventPara's text as their user data. Those callbacks
 * split that text back into an id, find the player in the dictionary, and then raise its
 * PlayerStateChanged or CallBackTrigger events or forward the news to VLCActions. Most public
 * controls do nothing and return a failure value until playUrl or playLocalVideo has set isOpen;
 * release or Close then frees the native handles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DrareTra.Enums;
using DrareTra.Helpers;
using static TELNERIO.VLC.VLCActions;

namespace TELNERIO.VLC
{
    /// <summary>
    /// 仅用于云回看
    /// </summary>
    [Obsolete("仅用于云回看")]
    public class VLCPlayerV1 : IDisposable
    {
        /// 实例的句柄,一般用于客户端
        IntPtr libvlcInstanceHandle = IntPtr.Zero;
        /// 视频输出的控件的句柄
        IntPtr mediaPlayerHandle = IntPtr.Zero;
        /// 当前视频的句柄
        IntPtr mediaHandle = IntPtr.Zero;

        /// <summary>
        /// Static map from the id given to the windowed createPlayer to its player, shared by every
        /// instance. The static callbacks only receive an id parsed from their user data, and they
        /// look it up here through GetVLCPlayer. A second createPlayer with the same id replaces
        /// the earlier entry, so events for that id then reach the newer object.
        /// </summary>
        public static Dictionary<int, VLCPlayerV1> _vlcPlayerDict = new Dictionary<int, VLCPlayerV1>();


        /// <summary>
        /// Holds the id from the windowed createPlayer, or -2 until that has run. OnPlayerTimeStats
        /// ignores every notification whose frame argument differs from it, and Stop writes it to
        /// the log.
        /// </summary>
        private int squareNumber = -2;

        const int BUFFER_SIZE = 10240; //注意，这里设定的值要大 否则会报错 即传入错误的参数
        /// <summary>
        /// Static, so the most recent createPlayer call on any instance decides the arguments that
        /// playUrl uses when it has to create a libVLC instance lazily.
        /// </summary>
        static String[] arguments = null;

        /// <summary>
        /// Written only through DeviceCode and read by OtherStop's log line; createPlayer writes
        /// the id into eventPara.DeviceCode and leaves this field alone.
        /// </summary>
        private string deviceCode = "";
        public string DeviceCode { get => deviceCode; set => deviceCode = value; }

        /// <summary>
        /// Stamped by playUrl with the time the play request was made.
        /// </summary>
        DateTime initTime = new DateTime();

        /// <summary>
        /// Per-player data whose ToString text is copied to unmanaged memory and handed to libVLC
        /// as callback user data. LogCallback and EventCallback read that text back and take the id
        /// (and, for the log, the device code) from its '|'-separated "name:value" segments.
        /// </summary>
        private libvlc_event_para eventPara;
        /// <summary>
        /// These four stamps are filled in by OnPlayerTimeStats as each marker is seen in the log.
        /// Later markers subtract earlier ones to give stage durations, so a stamp whose marker has
        /// not arrived yet is still DateTime's default value.
        /// </summary>
        private DateTime logstartTime;
        private DateTime rtspStartTime;
        private DateTime rtspEndTime;
        private DateTime firstFrameTime;

        /// <summary>
        /// Raised from the static callbacks on whatever player GetVLCPlayer finds for the
        /// callback's id, so handlers run on the thread that libVLC uses for the callback, not on
        /// the caller's thread.
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        /// <summary>
        /// Raised by EventCallback with the name "PlayTimeChanged" and the playback position in
        /// whole seconds, as a long.
        /// </summary>
        public event Action<object, object> CallBackTrigger;

        /// <summary>
        /// Video filter modules (libVLC's --video-filter, e.g. "gaussianblur") for the streams
        /// opened after it is set; null or empty for none.
        /// </summary>
        public string VideoFilter { get; set; }

        /// <summary>
        /// Static count of back-to-back MediaPlayerVout events that reported zero video outputs,
        /// across all players. EventCallback raises an error when it reaches 5, and a nonzero vout
        /// event resets it. It is changed only through Interlocked calls.
        /// </summary>
        private static int countVoutIsZero = 0;

        /// <summary>
        /// Both flags are static and shared by every player. NetWork_Media_Play clears them before
        /// each play. A vout event with outputs sets isVoutSucess, and the error paths set
        /// isOpenReconnectDialog. Together they make the "can't get output picture" log text raise
        /// at most one error per play attempt.
        /// </summary>
        private static bool isOpenReconnectDialog = false;
        private static bool isVoutSucess = false;

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <param name="handle">播放窗口句柄</param>
        /// <param name="arg">播放设置参数</param>
        /// <param name="id">当前播放器标识</param>
        public void createPlayer(IntPtr handle, String[] arg, int id)
        {


            // This is an assignment, not +=, so each windowed createPlayer replaces whatever
            // handler was assigned before, and only the latest player's OnPlayerTimeStats receives
            // timing notifications afterwards.
            VLCActions.PlayerTimeHandler =
                new Action<int, PlayerTimeTypeEnum, DateTime, string>(OnPlayerTimeStats);

            arguments = arg;
            this.squareNumber = id;

            // Adds the entry or replaces an earlier one for the same id, so GetVLCPlayer always
            // returns the latest player created under that id.
            if (_vlcPlayerDict.ContainsKey(id))
            {
                _vlcPlayerDict[id] = this;
            }
            else
            {
                _vlcPlayerDict.Add(id, this);
            }

            // A second createPlayer call on the same object reuses the libVLC instance it already
            // has, but it still creates a new media player below.
            if (libvlcInstanceHandle == IntPtr.Zero)
            {
                libvlcInstanceHandle = Create_Media_Instance(arg);
            }
            eventPara.id = id;
            // The device code in the callback text is just the id as a decimal string, so log
            // lines are tagged "[3]" for id 3.
            eventPara.DeviceCode = id.ToString();
            // The unmanaged ANSI copy is passed to libVLC as opaque data, and the callbacks read
            // it again each time they fire. It therefore has to stay allocated for as long as the
            // log and event callbacks are attached.
            var ptr = Marshal.StringToHGlobalAnsi(eventPara.ToString());
            //注册日志回调
            if (libvlcInstanceHandle != IntPtr.Zero)
            {
                // From here on every log message of this instance, whatever its level, goes to the
                // static LogCallback with ptr as its data.
                SafeNativeMethodsV1.libvlc_log_set(libvlcInstanceHandle, LogCallbackHandle, ptr);
            }

            // Create_MediaPlayer returns IntPtr.Zero when either the instance or the window handle
            // is zero, which ends the setup at the check below.
            mediaPlayerHandle = Create_MediaPlayer(libvlcInstanceHandle, handle);  //创建一个MediaPlayer 用于控制媒体的播放
            // Leaving here keeps the dictionary entry, the timing handler and the log callback in
            // place, but no player events are attached and the player handle stays zero.
            if (libvlcInstanceHandle == IntPtr.Zero || mediaPlayerHandle == IntPtr.Zero)
            {
                return;
            }
            //libvlc_event_manager.media_player_event_manager 包含了 media_player_playing、media_player_stopped 以及 event_media_media_changed 等事件
            IntPtr eventManager = SafeNativeMethodsV1.libvlc_media_player_event_manager(mediaPlayerHandle);

            //attach 这些事件
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerMediaChanged, EventCallbackHandle, ptr);
            // Every player event goes to the same static EventCallback with the same user data.
            // That callback acts only on Opening, Buffering, Playing, Paused, Stopped, EndReached,
            // EncounteredError, TimeChanged, TitleChanged and Vout; the rest reach its default
            // branch and are ignored.
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerOpening, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerBuffering, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPlaying, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPaused, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerStopped, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerForward, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerBackward, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerEndReached, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerEncounteredError, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerTimeChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPositionChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPausableChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerTitleChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerLengthChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerVout, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESAdded, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESDeleted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESSelected, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerCorked, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerUncorked, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerMuted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerUnmuted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioVolume, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioDevice, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerChapterChanged, EventCallbackHandle, ptr);
        }
        private void OnPlayerTimeStats(int frame, PlayerTimeTypeEnum type, DateTime time, string deviceCodestr)
        {
            // Notifications are delivered for every player, so this filter keeps only the ones
            // whose frame matches this player's id.
            if (squareNumber != frame)
                return;

            switch (type)
            {
                case PlayerTimeTypeEnum.logstartTime:
                    logstartTime = DateTime.Now;
                    break;
                case PlayerTimeTypeEnum.VoutTime:
                    // Measured from logstartTime, so if the log-start marker was never seen the
                    // logged span counts from DateTime's default value.
                    DateTime endTimeErr = DateTime.Now;
                    TimeSpan diffErr = endTimeErr.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]--------打开播放器到画面输出的耗时::" + diffErr, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.rtspStartTime:
                    rtspStartTime = DateTime.Now;
                    break;
                case PlayerTimeTypeEnum.rtspEndTime:
                    rtspEndTime = DateTime.Now;
                    // This span runs from the OPTIONS marker to the PLAY marker. If the PLAY
                    // marker comes without an earlier OPTIONS marker, it counts from whatever
                    // rtspStartTime still holds.
                    TimeSpan optionsToPlay = rtspEndTime.Subtract(rtspStartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendOptionsCommand to sendPlayCommand:" + (optionsToPlay).TotalSeconds, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.firstFrameTime:
                    firstFrameTime = DateTime.Now;
                    TimeSpan playToFirstFrame = firstFrameTime.Subtract(rtspEndTime);
                    TimeSpan optionsToFirstFrame = firstFrameTime.Subtract(rtspStartTime);
                    TimeSpan initToFirstFrame = firstFrameTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendPlayCommand to first i frame:" + (playToFirstFrame).TotalSeconds + ",sendOptionsCommand to first i frame: " + (optionsToFirstFrame).TotalSeconds + ",init to first i frame:" + (initToFirstFrame).TotalSeconds, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.vpsFrameTime:
                    DateTime vpsTime = DateTime.Now;
                    TimeSpan firstFrameToVps = vpsTime.Subtract(firstFrameTime);
                    // playToVps is measured from rtspEndTime, the PLAY marker, not from the
                    // OPTIONS marker.
                    TimeSpan playToVps = vpsTime.Subtract(rtspEndTime);
                    TimeSpan initToVps = vpsTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to VPS arrive:" + (firstFrameToVps).TotalSeconds + ",sendOptionsCommand to VPS arrive: " + (playToVps).TotalSeconds + ",init to VPS arrive:" + (initToVps).TotalSeconds, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.ppsFrameTime:
                    DateTime ppsTime = DateTime.Now;
                    TimeSpan firstFrameToPps = ppsTime.Subtract(firstFrameTime);
                    TimeSpan playToPps = ppsTime.Subtract(rtspEndTime);
                    TimeSpan initToPps = ppsTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to PPS arrive:" + (firstFrameToPps).TotalSeconds + ",sendOptionsCommand to PPS arrive: " + (playToPps).TotalSeconds + ",init to PPS arrive:" + (initToPps).TotalSeconds, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.spsFrameTime:
                    DateTime spsTime = DateTime.Now;
                    TimeSpan firstFrameToSps = spsTime.Subtract(firstFrameTime);
                    TimeSpan playToSps = spsTime.Subtract(rtspEndTime);
                    TimeSpan initToSps = spsTime.Subtract(logstartTime);
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to SPS arrive:" + (firstFrameToSps).TotalSeconds + ",sendOptionsCommand to SPS arrive: " + (playToSps).TotalSeconds + ",init to SPS arrive:" + (initToSps).TotalSeconds, LogType.Normal);
                    break;
                case PlayerTimeTypeEnum.IFrameArrive:
                    // frame equals squareNumber here, so the lookup returns this object unless
                    // another player has since been registered under the same id.
                    VLCPlayerV1 vLCPlayer = GetVLCPlayer(frame);
                    if (vLCPlayer != null)
                    {
                        // Playing2 and then, 400 ms later, ReFlashSucess are raised. The sleep
                        // blocks the thread that delivered the log message for that time, which
                        // also delays this player's further log handling.
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Playing2);
                    }
                    Thread.Sleep(400);
                    if (vLCPlayer != null)
                    {
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.ReFlashSucess);
                    }
                    LogHelper.WriteLog("[" + deviceCodestr + "]:" + "IFrameArrive:", LogType.Normal);
                    break;
            }
        }

        /// <summary>
        /// 创建一个libvlc例
        /// @param args 传入的vlcpull.dll的参数
        /// </summary>

        public void createPlayer(string[] arg, int id)
        { 
            // Windowless setup: it always creates a new instance and media player and attaches the
            // same player events. It does not register in _vlcPlayerDict, set the log callback,
            // hook the timing handler or set squareNumber. Its events still reach VLCActions under
            // the given id, but PlayerStateChanged is raised only on whatever player is registered
            // under that id. Bind a window afterwards with SetRenderWindow.
            arguments = arg;
            libvlcInstanceHandle = Create_Media_Instance(arg);  //创建一个libvlc例

            mediaPlayerHandle = Create_MediaPlayer(libvlcInstanceHandle);  //创建一个MediaPlayer 用于控制媒体的播放
            if (libvlcInstanceHandle == IntPtr.Zero || mediaPlayerHandle == IntPtr.Zero)
            {
                return;
            }

            // Only the id is written here. eventPara.DeviceCode keeps whatever it held before, so
            // the callbacks may get a blank or old device code.
            eventPara.id = id;
            var ptr = Marshal.StringToHGlobalAnsi(eventPara.ToString());

            //libvlc_event_manager.media_player_event_manager 包含了 media_player_playing、media_player_stopped 以及 event_media_media_changed 等事件
            IntPtr eventManager = SafeNativeMethodsV1.libvlc_media_player_event_manager(mediaPlayerHandle);

            //attach 这些事件
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerMediaChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerOpening, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerBuffering, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPlaying, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPaused, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerStopped, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerForward, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerBackward, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerEndReached, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerEncounteredError, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerTimeChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPositionChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerPausableChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerTitleChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerLengthChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerVout, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESAdded, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESDeleted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerESSelected, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerCorked, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerUncorked, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerMuted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerUnmuted, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioVolume, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerAudioDevice, EventCallbackHandle, ptr);
            SafeNativeMethodsV1.libvlc_event_attach(eventManager, EventType.MediaPlayerChapterChanged, EventCallbackHandle, ptr);
        }


        /// <summary>
        /// 视频是否打开
        /// </summary>
        /// <returns></returns>
        public bool VideoIsOpen()
        {
            // Reflects the result of the last playUrl or playLocalVideo call, and is reset by
            // release and Close. Stop, pausing and the end of the media do not clear it.
            return isOpen;
        }
        /// <summary>
        /// 视频是否打开
        /// </summary>
        private bool isOpen = false;

        /// <summary>
        /// 播放本地视频或者网络视频 Media Resource Locator —— 媒体资源定位器
        /// </summary>
        /// <param name="url"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public bool playUrl(string url, IntPtr? handle = null)
        {
            // With a window handle, any missing native object is rebuilt: for example, after
            // release or Close has zeroed both, a new instance is made from the static arguments
            // and a new player is bound to the window. A player built here has no player events or
            // log callback attached, because only createPlayer attaches them. With no handle the
            // existing handles are used as they are.
            if (handle != null)
            {
                if (libvlcInstanceHandle == IntPtr.Zero)
                {
                    // If no createPlayer has stored arguments yet, this returns IntPtr.Zero, and
                    // the play call below then fails.
                    libvlcInstanceHandle = Create_Media_Instance(arguments);
                }

                if (mediaPlayerHandle == IntPtr.Zero)
                {
                    mediaPlayerHandle = Create_MediaPlayer(libvlcInstanceHandle, handle.Value);
                }
            }
            initTime = DateTime.Now;

            // isOpen follows the play result, so a failed play also disables the control methods
            // that were usable before.
            isOpen = NetWork_Media_Play(libvlcInstanceHandle, mediaPlayerHandle, url);

            return isOpen;
        }

        /// <summary>
        /// 播放本地视频
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool playLocalVideo(string path)
        {
            // Unlike playUrl, this never creates missing handles; createPlayer must already have
            // produced both, or Local_Media_Play returns false.
            isOpen = Local_Media_Play(libvlcInstanceHandle, mediaPlayerHandle, path);
            return isOpen;
        }
        /// <summary>
        /// 销毁播放器
        /// </summary>
        public bool? release()
        {
            // Returns true after both native objects were stopped and released, null when either
            // handle was already zero, and false if an exception was caught. The timing handler
            // and the log callback are detached in every case before that check.
            try
            {

                // Delegate removal matches on target object and method, so this new delegate
                // removes the one that createPlayer assigned for this object.
                VLCActions.PlayerTimeHandler -=
                new Action<int, PlayerTimeTypeEnum, DateTime, string>(OnPlayerTimeStats);
                if (libvlcInstanceHandle != IntPtr.Zero)
                {
                    SafeNativeMethods.libvlc_log_unset(libvlcInstanceHandle);
                }
                // Both handles must be live. A player whose instance was already zeroed keeps its
                // media player handle, and this method returns null.
                if (mediaPlayerHandle != IntPtr.Zero && libvlcInstanceHandle != IntPtr.Zero)
                {
                    Console.WriteLine("vlcplayer-release");
                    LogHelper.WriteLog("vlcplayer-release", LogType.Normal);
                    //停止播放
                    //此处为什么不能通过判断videocanplay为1来终止播放，因为停了4个后再停第一个，这时要释放会报错
                    MediaPlayer_Stop(mediaPlayerHandle);
                    //字符串参数一个使用完是否不需要释放，内存不会泄露，暂不去处理
                    //媒体实例释放
                    Release_Media_Instance(libvlcInstanceHandle);
                    // Release_MediaPlayer stops the player again if libVLC still reports it as
                    // playing before releasing it.
                    Release_MediaPlayer(mediaPlayerHandle);
                    libvlcInstanceHandle = IntPtr.Zero;
                    mediaPlayerHandle = IntPtr.Zero;
                    //视频是否打开
                    isOpen = false;
                    return true;
                }
                // null lets callers tell "nothing was open" apart from a failure, which is false.
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("release" + ex.Message, LogType.Normal);
                return false;
            }

        }

        /// <summary>
        /// 关闭播放器
        /// </summary>
        public void Close()
        {
            // Like release, but it pauses instead of stopping, and it leaves the log callback and
            // timing handler attached. It returns silently when either handle is already zero.
            if (mediaPlayerHandle == IntPtr.Zero || libvlcInstanceHandle == IntPtr.Zero)
            {
                return;
            }
            //暂停播放
            SafeNativeMethodsV1.libvlc_media_player_pause(mediaPlayerHandle);
            //释放动态链接库资源
            Release_Media_Instance(libvlcInstanceHandle);
            Release_MediaPlayer(mediaPlayerHandle);

            Console.WriteLine("vlcplayer-Close");
            LogHelper.WriteLog("Close", LogType.Normal);
            libvlcInstanceHandle = IntPtr.Zero;
            mediaPlayerHandle = IntPtr.Zero;
            //视频是否打开
            isOpen = false;
        }
        /// <summary>
        /// 是否正在播放
        /// </summary>
        /// <returns></returns>
        public bool IsPlaying()
        {
            // The isOpen check keeps the native call away from a player that was never started or
            // that has been released.
            if (!isOpen)
            {
                return false;
            }
            return MediaPlayer_IsPlaying(mediaPlayerHandle);
        }
        /// <summary>
        /// 释放，停止当前媒体播放
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            // Returns MediaPlayer_Stop's result, which is true even when no stop was sent because
            // libVLC reported that the player cannot play. isOpen stays true afterwards.
            if (isOpen)
            {
                LogHelper.WriteLog("VlcPlayer--Stop 标识：" + squareNumber, LogType.Info);
                return MediaPlayer_Stop(mediaPlayerHandle);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stops without checking isOpen or the handle. Any exception from the native call is
        /// swallowed, so nothing tells the caller whether the stop happened.
        /// </summary>
        public void OtherStop()
        {
            try
            {
                LogHelper.WriteLog("VlcPlayer--OtherStop 标识：" + DeviceCode, LogType.Info);
                SafeNativeMethods.libvlc_media_player_stop(mediaPlayerHandle);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <returns></returns>
        public bool Pause()
        {
            // libvlc_media_player_pause toggles pause, so calling this on a paused player resumes
            // it; nothing is sent when libVLC reports that the media cannot be paused.
            if (isOpen)
            {
                if (mediaPlayerHandle != IntPtr.Zero && libvlcInstanceHandle != IntPtr.Zero)
                {
                    Console.WriteLine("暂停播放");
                    LogHelper.WriteLog("暂停播放", LogType.Normal);
                    return MediaPlayer_Pause(mediaPlayerHandle);
                }
            }
            else
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// 是否静音
        /// @param status 0表示开启静音，1表示关闭静音
        /// </summary>
        /// <returns></returns>
        public bool setMute(int status)
        {
            // status is passed unchanged to libvlc_audio_set_mute, so libVLC's meaning of the
            // value applies. true only means the call was made.
            if (isOpen)
            {
                SafeNativeMethodsV1.libvlc_audio_set_mute(mediaPlayerHandle, status);
                return true;
            }
            return false;

        }

        //获取视频时长
        public long getVideoDuration()
        {
            // Parses the media before reading its duration in milliseconds, so the call can block
            // while the media is parsed. -1 means no media is open.
            if (isOpen)
            {
                SafeNativeMethodsV1.libvlc_media_parse(mediaHandle);
                return SafeNativeMethodsV1.libvlc_media_get_duration(mediaHandle);
            }
            return -1;
        }
        //获取视频当前的播放时间
        public long getVideoTime()
        {
            if (isOpen)
            {
                // Milliseconds into the media, or -1 when nothing is open.
                return SafeNativeMethodsV1.libvlc_media_player_get_time(mediaPlayerHandle);
            }
            return -1;
        }
        //设置视频当前的播放时间
        public bool setVideoTime(long time)
        {
            if (isOpen)
            {
                SafeNativeMethodsV1.libvlc_media_player_set_time(mediaPlayerHandle, time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Seeks relative to the current position in milliseconds: at 30000 ms, fastForward(5000)
        /// sets 35000 ms. The target is not limited to the media length.
        /// </summary>
        public bool fastForward(long time)
        {
            if (isOpen)
            {
                long currentTime = SafeNativeMethodsV1.libvlc_media_player_get_time(mediaPlayerHandle);
                SafeNativeMethodsV1.libvlc_media_player_set_time(mediaPlayerHandle, currentTime + time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// At 3000 ms, fastBackward(5000) passes -2000 ms to libVLC as it is; no lower limit is
        /// applied here.
        /// </summary>
        public bool fastBackward(long time)
        {
            if (isOpen)
            {
                long currentTime = SafeNativeMethodsV1.libvlc_media_player_get_time(mediaPlayerHandle);
                SafeNativeMethodsV1.libvlc_media_player_set_time(mediaPlayerHandle, currentTime - time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取视频音量
        /// @return 0―/100
        /// </summary>
        /// <returns></returns>
        public int getVideoVolume()
        {
            // -1 when nothing is open; otherwise whatever libVLC reports for the player's volume.
            if (isOpen)
            {
                return SafeNativeMethodsV1.libvlc_audio_get_volume(mediaPlayerHandle);
            }
            return -1;
        }
        /// <summary>
        /// 设置视频音量
        /// </summary>
        /// <param name="volumn">0-100</param>
        /// <returns></returns>
        public bool setVideoVolume(int volumn)
        {
            if (isOpen)
            {
                // No range check is done here; the value goes to libVLC unchanged and true only
                // means the call was made.
                SafeNativeMethodsV1.libvlc_audio_set_volume(mediaPlayerHandle, volumn);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 视频是否能播放
        /// @return
        ///1 表示当前MediaPlayer can play
        ///2 表示不能播放
        ///- 1 表示没有指定MediaPlayer
        /// </summary>
        /// <returns></returns>
        public int videoCanPlay()
        {
            if (isOpen)
            {
                // Returns libVLC's own will-play value unchanged while open, and -1 when isOpen is
                // false. MediaPlayer_Stop relies on this -1.
                return SafeNativeMethodsV1.libvlc_media_player_will_play(mediaPlayerHandle);
            }
            return -1;
        }
        /// <summary>
        /// 获取视频状态
        /// @return 1:未加载 2:正在加载 3:打开 5:错误视频
        /// </summary>
        /// <returns></returns>
        public libvlc_state_t mediaGetState()
        {
            if (isOpen)
            {
                // Reads the state of the media kept in mediaHandle, not of the player; ERROR is
                // returned when isOpen is false.
                return SafeNativeMethodsV1.libvlc_media_get_state(mediaHandle);
            }
            return libvlc_state_t.ERROR;
        }
        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="path">截图路径</param>
        /// <param name="name">截图名称</param>
        /// <returns></returns>
        public bool videoTakeSnapShot(string path, string name)
        {
            if (isOpen)
            {
                // Saves the snapshot under path\name, creating the directory first if it is
                // missing.
                return TakeSnapShot(mediaPlayerHandle, path, name);
            }
            return false;
        }
        /// <summary>
        /// 设置是否全屏
        /// @param isFullScreen　1-全屏　0-恢复到非全屏
        /// </summary>
        /// <param name="isFullScreen"></param>
        /// <returns></returns>
        public bool videoSetFullScreen(int isFullScreen)
        {
            if (isOpen)
            {
                return SetFullScreen(mediaPlayerHandle, isFullScreen);
            }
            return false;
        }
        /// <summary>
        /// 播放下一帧
        /// @return  0表示正常，-1表示出错
        /// </summary>
        /// <returns></returns>
        public bool videoNextFrame()
        {
            if (isOpen)
            {
                // Steps one frame through libVLC; true only means the call did not throw.
                return media_player_next_frame(mediaPlayerHandle);
            }
            return false;
        }
        /// <summary>
        /// toggle_record(libvlc_media_player_t* p_mi, const char* psz_path, const char* psz_filename);
        /// 存储视频
        /// @param path 存储路径
        /// @param amme　文件名，最终存储的名称是filename-yymmdd-hhmmss.fileSuffix
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool videoToggleRecord(string path, string name)
        {
            if (isOpen)
            {
                // path is the output directory and name the file name; both are sent to libVLC as
                // UTF-8.
                return video_toggle_record(mediaPlayerHandle, path, name);
            }
            return false;
        }
        /// <summary>
        /// 视频是否search i帧
        /// @param enable true-支持 false-不支持
        /// @description 如果是播放本地视频则需要重新播放才有效 如果是播放网络视频则暂不支持此功能
        /// </summary>
        /// <param name="enable"></param>
        public void videoRecordSearchIFrame(bool enable)
        {
            //do nothing
        }
        /// <summary>
        /// 视频设置水印
        /// </summary>
        /// <param name="name"></param>
        /// @param position@7-右下，6-下中，5-左下，4-右对齐，3-底对齐，2-左对齐，1-顶对齐，0 置中（默认）
        /// <param name="position"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public bool videoSetMarqueeText(string name, int position, int size)
        {
            // Unlike the other setters, this does not check isOpen. It configures the marquee on
            // whatever player handle is set, and returns false only if a call throws. Colour
            // 0xffffff, full opacity 255, a 20,20 offset and a refresh value of 10 are fixed.
            try
            {
                //开启叠加标签
                media_player_set_marquee_Enable(mediaPlayerHandle, 1);
                //叠加文字内容
                media_player_set_marquee_Text(mediaPlayerHandle, System.Text.Encoding.UTF8.GetBytes(name));
                //字体颜色 white
                media_player_set_marquee_Color(mediaPlayerHandle, 0xffffff);
                //文字位置
                media_player_set_marquee_Position(mediaPlayerHandle, position);
                //透明度
                media_player_set_marquee_Opacity(mediaPlayerHandle, 255);
                // X and Y are offsets from the chosen position, not absolute coordinates.
                media_player_set_marquee_X(mediaPlayerHandle, 20);
                media_player_set_marquee_Y(mediaPlayerHandle, 20);
                media_player_set_marquee_Size(mediaPlayerHandle, size);
                media_player_set_marquee_Refresh(mediaPlayerHandle, 10);
                Console.WriteLine("设置字幕完成！" + name);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        /// 视频设置LOGO
        /// </summary>
        /// @param name　logo图片的完整路径
        /// <param name="name"></param>
        /// @param position　0表示置中默认，1表示顶对齐，2表示左对齐，4表示右对齐，8表示底对齐，5表示左上，6表示右上，9表示左下，10表示右下
        /// <param name="position"></param>
        /// <returns></returns>
        public bool videoSetLogo(string name, int position)
        {
            if (isOpen)
            {
                //开启叠加标签
                media_player_set_logo_enable(mediaPlayerHandle, 1);
                // The logo path is sent as UTF-8 bytes; opacity 255 and a 0,0 offset are fixed for
                // every logo.
                byte[] fileByte = System.Text.Encoding.UTF8.GetBytes(name);
                media_player_set_logo_file(mediaPlayerHandle, fileByte);
                media_player_set_logo_position(mediaPlayerHandle, position);
                media_player_set_logo_opacity(mediaPlayerHandle, 255);
                media_player_set_logo_x(mediaPlayerHandle, 0);
                media_player_set_logo_y(mediaPlayerHandle, 0);

                Console.WriteLine("设置LOGO完成！" + name);
                return true;
            }
            return false;
        }
        /// <summary>
        /// video-set-crop-geometry
        /// 设置视频裁剪区域
        /// 因为sdk传递过来8192 * 4096的5k宽度视频，无法用于画面输出，故特增加此方法
        /// @param length 设置矩形长度
        /// @param width 设置矩形宽度
        /// @param length 设置矩形x坐标
        /// @param length 设置矩形y坐标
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
                // libVLC crop geometry format "WxH+X+Y": length 1920, width 1080, x 0, y 0 gives
                // "1920x1080+0+0".
                String geometry = length + "x" + width + "+" + x + "+" + y;
                LogHelper.WriteLog(geometry, LogType.Info);
                video_set_crop_geometry(mediaPlayerHandle, geometry);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 原视频代码转码至兼容代码
        /// </summary>
        /// @param inputFile
        /// @param outputFile
        public void ConvertVideo(String inputFile, String outputFile)
        {
            // Runs ffmpeg, found through the PATH, with "-i input output" and waits for it to
            // exit, blocking the caller. Any exception, such as ffmpeg not being found, is written
            // to the console and not rethrown.
            Process process = new Process();
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = "ffmpeg";
                // Each path is quoted with QuoteArgument so that spaces, quotes and trailing
                // backslashes reach ffmpeg as one argument.
                process.StartInfo.Arguments = "-i " + QuoteArgument(inputFile) + " " + QuoteArgument(outputFile);
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.Start();
                StreamReader sr = process.StandardOutput; //可读取Cmd返回信息
                process.WaitForExit();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Quotes a value by the Windows command-line parsing rules: backslashes are literal unless
        /// they come before a quote or the closing quote. The value a\"b becomes "a\\\"b", because
        /// the run of 1 backslash before the quote becomes 1*2+1=3. C:\dir\ becomes "C:\dir\\",
        /// because a trailing run is doubled. null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                // Backslashes are only counted here; how many are written depends on the next
                // character, so they are emitted later.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            // The trailing run is doubled so that the closing quote added next is not escaped.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
        /// <summary>
        /// 视频视频比
        /// </summary>
        /// @psz_aspect　":"分隔 aspect-ratio can be a string like 3:2,16:9,or 2.35:1
        /// @param error
        public bool videoSetAspectRatio(string psz_aspect)
        {
            // The ratio string goes to libVLC as UTF-8; for example "16:9" or "2.35:1".
            if (isOpen)
            {
                video_set_aspect_ratio(mediaPlayerHandle, psz_aspect);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置播放速率
        /// </summary>
        /// @param rate 播放速率 例如1.0为正常，小于1.0慢，大于1.0快
        /// @param error
        public bool mediaPlayerSetRate(float rate)
        {
            if (isOpen)
            {
                // 1.0 is normal speed; true only means the call was made while open.
                media_player_set_rate(mediaPlayerHandle, rate);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 视频获取宽度高度
        /// </summary>
        /// @param error
        /// @return
        public mediaSize mediaGetSize()
        {
            if (isOpen)
            {
                // Reads the size of video track 0; 0x0 is returned when nothing is open.
                return media_get_size(mediaPlayerHandle);
            }
            return new mediaSize() { width = 0, height = 0 };
        }
        /// <summary>
        /// 视频设置额外参数
        /// </summary>
        /// <param name="option"></param>
        public bool mediaAddOption(string option)
        {
            if (isOpen)
            {
                // Adds the option to the media kept in mediaHandle, which is already playing at
                // this point.
                media_add_option(mediaHandle, System.Text.Encoding.UTF8.GetBytes(option));
                return true;
            }
            return false;
        }
        /// <summary>
        /// 绑定画布
        /// @param wndHandle 为画布的Handle
        /// </summary>
        /// <param name="wndHandle"></param>
        public void SetRenderWindow(IntPtr wndHandle)
        {
            // No isOpen check, so this can bind a window after the windowless createPlayer and
            // before playback; the handle is cast to int.
            Set_Render_Window((int)wndHandle);
        }
        /// <summary>
        /// 调整色彩对比度
        /// </summary>
        /// <param name="value">0-2 默认1</param>
        /// <returns></returns>
        public bool VideoSetContrast(float value)
        {
            // libVLC applies contrast, brightness, hue and saturation only while its adjust filter
            // is enabled through the libvlc_adjust_Enable option; these setters only store the
            // value.
            if (isOpen)
            {
                this.media_player_set_Contrast(mediaPlayerHandle, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 调整亮度
        /// </summary>
        /// <param name="value">0-2 默认1</param>
        /// <returns></returns>
        public bool VideoSetBrightness(float value)
        {
            if (isOpen)
            {
                this.media_player_set_Brightness(mediaPlayerHandle, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 调整色调
        /// </summary>
        /// <param name="value">0-360 默认0</param>
        /// <returns></returns>
        public bool VideoSetHue(float value)
        {
            if (isOpen)
            {
                this.media_player_set_Hue(mediaPlayerHandle, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 饱和度
        /// </summary>
        /// <param name="value">0-3 默认1</param>
        /// <returns></returns>
        public bool VideoSetSaturation(float value)
        {
            if (isOpen)
            {
                this.media_player_set_Saturation(mediaPlayerHandle, value);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The getters have no isOpen check and read straight from whatever player handle is set.
        /// </summary>
        public float VideoGetContrast()
        {
            return this.media_player_get_Contrast(mediaPlayerHandle);
        }
        public float VideoGetBrightness()
        {
            return this.media_player_get_Brightness(mediaPlayerHandle);
        }
        public float VideoGetHue()
        {
            return this.media_player_get_Hue(mediaPlayerHandle);
        }
        public float VideoGetSaturation()
        {
            return this.media_player_get_Saturation(mediaPlayerHandle);
        }


        #region 事件回调

        /// <summary>
        /// Kept in a static field so that the delegate libVLC holds as a function pointer is not
        /// garbage collected while logging is active.
        /// </summary>
        static unsafe internal InternalLogCallback LogCallbackHandle = new InternalLogCallback(VLCPlayerV1.LogCallback);

        /// <summary>
        /// msvcrt's _vsnprintf expands libVLC's printf-style format with its native va_list. It
        /// returns a negative value when the output does not fit the buffer.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int _vsnprintf(char* buffer, UIntPtr count, char* format, char* args);

        /// <summary>
        /// Formats each libVLC log message and tags it with the device code from the user data.
        /// When there is user data, a first chain of checks runs on the text; a second chain always
        /// runs and looks for timing markers and display messages. Finally the message is written
        /// again under a log type chosen by its level, so a matched line can be logged twice.
        /// </summary>
        unsafe internal static void LogCallback(IntPtr data, libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args)
        {
            const int logBufferSize = 20 * 1024;
            byte* ptr = stackalloc byte[logBufferSize];
            // count is one less than the buffer so that a terminator always fits.
            int length = _vsnprintf((char*)ptr, new UIntPtr((uint)(logBufferSize - 1)), fmt, args);
            // A negative result (truncated) or an oversize result is clamped to 20479, the longest
            // text the buffer holds before the terminator.
            if (length < 0 || length > logBufferSize - 1)
            {
                length = logBufferSize - 1;
            }
            ptr[length] = 0;
            // The formatted bytes are decoded as ANSI text with the clamped length.
            string text = Marshal.PtrToStringAnsi(new IntPtr((void*)ptr), length);

            string deviceCode = "";
            int id = 0;
            // With no user data, id stays 0 and deviceCode stays "" for the whole message, and the
            // first chain of checks is skipped.
            if (data != IntPtr.Zero)
            {
                string userPara = Marshal.PtrToStringAnsi(data);
                if (!string.IsNullOrEmpty(userPara))
                {
                    // Each '|' segment is a "name:value" pair. A segment containing "id" gives the
                    // integer after its first ':' (segment "id:3" gives 3). The value of a segment
                    // containing "DeviceCode" is kept as text. The match is case-sensitive, so
                    // "DeviceCode" does not match "id".
                    var splits = userPara.Split('|');
                    foreach (var spl in splits)
                    {
                        if (spl.Contains("id"))
                        {
                            id = Convert.ToInt32(spl.Substring(spl.IndexOf(":") + 1));
                        }
                        else if (spl.Contains("DeviceCode"))
                        {
                            deviceCode = spl.Substring(spl.IndexOf(":") + 1);
                        }
                    }
                }
                // Only the first matching branch of this chain runs for a given message.
                if (text.Contains("More than 11 late frames, dropping frame"))
                {
                    LogHelper.WriteLog("[" + deviceCode + "]:" + "丢帧过多", LogType.Normal);
                }
                else if (text.Contains("VLC media player - 3.0.8 Vetinari"))//for test time
                {
                    // Marks the start of the timing sequence that OnPlayerTimeStats measures
                    // against.
                    PlayerTime(id, PlayerTimeTypeEnum.logstartTime, DateTime.Now, deviceCode);
                }
                else if (text.Contains("VLC is unable to open the MRL"))
                {
                    // These error reports pass -1 rather than the parsed id.
                    EncounteredError(-1, PlayerStateTypeEnum.ErrorUrl);
                    LogHelper.WriteLog("[" + deviceCode + "]:" + "打开url失败", LogType.Normal);
                }
                else if (text.Contains("no data received in 10s"))
                {
                    EncounteredError(-1, PlayerStateTypeEnum.NotDataReceived);
                    LogHelper.WriteLog("[" + deviceCode + "]:" + "没收到新数据", LogType.Normal);
                }
                else if (text.Contains("could not create decoder"))
                {
                    EncounteredError(-1, PlayerStateTypeEnum.ParsingError);
                    LogHelper.WriteLog("[" + deviceCode + "]:" + "无法打开解码器", LogType.Normal);
                }
                else if (text.Contains("outgoing request"))
                {

                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
                    //发送请求上下行数据
                }
                else if (text.Contains("incoming response"))
                {
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
                    //接受响应上下行数据
                }
                else if (text.Contains("redirecting to"))
                {
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
                    //接受响应上下行数据
                }
            }


            // This second chain runs with or without user data; its timing markers use the parsed
            // id, which is 0 when there was no user data.
            if (text.Contains("VLC media player") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("Stream buffering done") == true)// for test time
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("sendOptionsCommand") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.rtspStartTime, DateTime.Now, deviceCode);
            }
            else if (text.Contains("sendPlayCommand") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.rtspEndTime, DateTime.Now, deviceCode);
            }
            else if (text.Contains("first  I frame receive") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.firstFrameTime, DateTime.Now, deviceCode);
            }
            //for test time
            else if (text.Contains("Record I frame receive") == true)
            {
                PlayerTime(id, PlayerTimeTypeEnum.IFrameArrive, DateTime.Now, deviceCode);
            }
            else if (text.Contains("VPS arrive") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.vpsFrameTime, DateTime.Now, deviceCode);
            }
            else if (text.Contains("PPS arrive") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.ppsFrameTime, DateTime.Now, deviceCode);
            }
            else if (text.Contains("SPS arrive") == true)// for test time
            {
                PlayerTime(id, PlayerTimeTypeEnum.spsFrameTime, DateTime.Now, deviceCode);
            }

            else if (text.Contains("using vout display module") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("direct3d11") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("failed to create video output") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("can't get output picture") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
                // Raises a single error after output has started, then sets the flags so that
                // repeated lines of this text do nothing until NetWork_Media_Play clears them for
                // the next play.
                if (isVoutSucess && !isOpenReconnectDialog)
                {
                    isVoutSucess = false;
                    isOpenReconnectDialog = true;
                    VLCActions.EncounteredError(-1);
                }
            }
            else if (text.Contains("Failed to allocate") && text.Contains("texture for OSD"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("avcodec_send_packet critical error") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }
            else if (text.Contains("avcodec-hw-h264") == true)
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Normal);
            }

            // Every message is written once more under a log type chosen by its level: debug goes
            // to Error, notice to Stop, warning to Warn and error to Banned. Other levels are not
            // written.
            switch (level)
            {
                case libvlc_log_level.LIBVLC_DEBUG:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Error);
                    break;
                case libvlc_log_level.LIBVLC_NOTICE:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Stop);
                    break;
                case libvlc_log_level.LIBVLC_WARNING:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Warn);
                    break;
                case libvlc_log_level.LIBVLC_ERROR:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + text, LogType.Banned);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Static for the same reason as LogCallbackHandle: libVLC keeps the function pointer for
        /// as long as the events stay attached.
        /// </summary>
        static internal InternalEventCallback EventCallbackHandle = new InternalEventCallback(EventCallback);

        /// <summary>
        /// Receives every attached player and media event. It recovers the id from the user data
        /// text (-1 when there is none), finds the player for that id, and then, case by case,
        /// calls VLCActions and raises that player's events. A missing player only skips the event
        /// raising; the VLCActions calls still happen.
        /// </summary>
        internal static void EventCallback(ref libvlc_event_t evt, IntPtr userData)
        {

            String datastr = Marshal.PtrToStringAnsi(userData);

            int id = -1;
            if (!string.IsNullOrEmpty(datastr))
            {
                var splits = datastr.Split('|');
                foreach (var spl in splits)
                {
                    if (spl.Contains("id"))
                    {
                        id = Convert.ToInt32(spl.Substring(spl.IndexOf(":") + 1));
                    }
                    else if (spl.Contains("DeviceCode"))
                    {
                        var deviceCode2 = spl.Substring(spl.IndexOf(":") + 1);
                    }
                }
            }
            // Can be null when no player is registered under the id, including for -1 and for
            // players made by the windowless createPlayer.
            VLCPlayerV1 vLCPlayer = GetVLCPlayer(id);
            switch (evt.type)
            {
                //解析媒体
                //媒体源描述符有须要播放的资源。描述符包含着资源的地址及其其他元数据(metadata)信息。
                //解析mrl ， 会获取视频 编码这些媒体信息
                case EventType.MediaParsedChanged:
                    // In this format hh is the 12-hour clock and zzz is the UTC offset.
                    LogHelper.WriteLog("----MediaParsedChangedCallback:" + DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz"), LogType.Trace);
                    Console.WriteLine("MediaParsedChangedEnd");
                    VLCActions.MediaParsedChangedEnd(id);
                    if (vLCPlayer != null)
                    {
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.ParsedChanged);
                    }
                    // The sleep blocks libVLC's event thread for 350 ms, so the events that follow
                    // are delivered later.
                    Thread.Sleep(350);
                    break;
                case EventType.MediaPlayerOpening:
                    // Opening is reported through the same MediaPlayerPlaying call as the Playing
                    // event, so VLCActions sees that call once for Opening and again for Playing.
                    VLCActions.MediaPlayerPlaying(id);
                    Console.WriteLine("OpeningEventCallback");
                    break;
                //监测媒体缓存解封情况
                case EventType.MediaPlayerBuffering:
                    // Exact float comparison: VLCActions is told only when the buffer fill reaches
                    // exactly 100, not on the intermediate values.
                    if (evt.MediaDescriptor.media_player_buffering.new_cache == 100.0f)
                    {
                        VLCActions.MediaPlayerBuffering(id);
                    }
                    break;
                //解码后加载并播放媒体数据从这个点起，就会有声音出来
                case EventType.MediaPlayerPlaying:
                    Console.WriteLine("PlayingEventCallback");
                    VLCActions.MediaPlayerPlaying(id);
                    if (vLCPlayer != null)
                    {
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Playing);
                    }
                    break;
                //暂停播放
                case EventType.MediaPlayerPaused:
                    VLCActions.PlayPaused(id);
                    if (vLCPlayer != null)
                    {
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Pasued);
                    }
                    break;
                //停止播放
                case EventType.MediaPlayerStopped:
                    VLCActions.PlayStoped(id);
                    if (vLCPlayer != null)
                    {
                        vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Stoped);
                    }
                    break;
                case EventType.MediaPlayerEndReached:
                    Console.WriteLine("PlayEndEventCallback");
                    VLCActions.PlayEnded(id);
                    break;
                //播放发生错误
                case EventType.MediaPlayerEncounteredError:
                    // Both EncounteredError overloads are called, the first with the Unknow state.
                    VLCActions.EncounteredError(id, PlayerStateTypeEnum.Unknow);
                    VLCActions.EncounteredError(id);
                    break;
                //播放时间播放进度发生改变时
                case EventType.MediaPlayerTimeChanged:
                    // new_time is in milliseconds and is truncated to whole seconds: 65432 ms
                    // becomes 65.
                    TimeSpan playTime = TimeSpan.FromMilliseconds(evt.MediaDescriptor.media_player_time_changed.new_time);
                    long time = (long)playTime.TotalSeconds;
                    // The position is reported under -1 rather than the player's id.
                    VLCActions.SecondPositionChanged(-1, time);

                    VLCPlayerV1 vLCPlayer2 = GetVLCPlayer(id);
                    if (vLCPlayer2 != null)
                    {
                        vLCPlayer2.CallBackTrigger?.Invoke("PlayTimeChanged", time);
                    }
                    break;
                case EventType.MediaPlayerTitleChanged:
                    Console.WriteLine("titlechanged");
                    break;
                case EventType.MediaPlayerVout:
                    // A nonzero output count means video is showing. That marks success, clears
                    // the static zero counter, raises ReFlashSucess and returns. A zero count is
                    // counted instead. Example: five zero-count events in a row, from any players,
                    // raise the error on the fifth; a nonzero event in between starts the count
                    // again from 0.
                    int countVout = evt.MediaDescriptor.media_player_vout_changed.new_count;
                    LogHelper.WriteLog("----MediaPlayerVoutCallback: countVout-" + countVout, LogType.Normal);
                    if (countVout != 0)
                    {
                        if (!string.IsNullOrEmpty(datastr))
                        {
                            LogHelper.WriteLog("datastr:" + datastr, LogType.Normal);
                        }
                        LogHelper.WriteLog("id2:" + id, LogType.Normal);
                        isVoutSucess = true;
                        // Exchange returns the count before the reset, which is written to the
                        // log.
                        int previousZeroVoutCount = Interlocked.Exchange(ref countVoutIsZero, 0);
                        LogHelper.WriteLog("----MediaPlayerVoutCallback: VoutIsZero-" + previousZeroVoutCount, LogType.Normal);
                        if (vLCPlayer != null)
                        {
                            vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.ReFlashSucess);
                        }
                        VLCActions.MediaPlayerVout(id);
                        return;
                    }
                    var zeroVoutCount = Interlocked.Increment(ref countVoutIsZero);
                    LogHelper.WriteLog("----MediaPlayerVoutCallback:VoutIsZero2-" + zeroVoutCount, LogType.Normal);
                    // The counter is reset to 0 when it hits 5, so every fifth consecutive zero
                    // event raises the error again.
                    if (zeroVoutCount == 5)
                    {
                        Interlocked.Exchange(ref countVoutIsZero, 0);
                        isOpenReconnectDialog = true;
                        VLCActions.EncounteredError(id);
                        if (vLCPlayer != null)
                        {
                            vLCPlayer.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.NormalErr);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 创建和释放VLC

        /// <summary>
        /// Copies the struct into newly allocated unmanaged memory; the caller owns that memory and
        /// must free it with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr StructToIntPtr<T>(T info)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
            Marshal.StructureToPtr(info, intPtr, true);
            return intPtr;
        }

        /// <summary>
        /// Builds the argv block for libvlc_new: 11 pointer slots, each filled with an ANSI copy of
        /// one argument in order. With 3 arguments, slots 0–2 hold strings and 3–10 stay zero. More
        /// than 11 arguments throw an index exception, which is caught and returns IntPtr.Zero.
        /// </summary>
        static private IntPtr StrToIntPtr(String[] args)
        {
            try
            {
                IntPtr intPtr = IntPtr.Zero;
                PointerToArrayOfPointerHelper helper;
                // Exactly 11 elements are needed, because the ByValArray layout with SizeConst 11
                // only marshals an array of that length.
                helper.pointers = new IntPtr[11];
                for (int i = 0; i < args.Length; i++)
                {
                    helper.pointers[i] = Marshal.StringToHGlobalAnsi(args[i]);
                }
                intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PointerToArrayOfPointerHelper)));
                Marshal.StructureToPtr(helper, intPtr, false);
                return intPtr;
            }
            catch (Exception ex)
            {
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Null or empty input returns IntPtr.Zero, which the play methods treat as failure.
        /// Otherwise the string is encoded as UTF-8 rather than ANSI, so characters outside the
        /// ANSI code page, such as '#' cases in URLs, reach libVLC intact.
        /// </summary>
        static private IntPtr StrToIntPtr(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return IntPtr.Zero;
                }
                IntPtr intPtr = IntPtr.Zero;
                byte[] urlBytes = Encoding.UTF8.GetBytes(url);
                // One extra byte is allocated for the terminator, which WriteByte places at offset
                // urlBytes.Length.
                intPtr = Marshal.AllocHGlobal(urlBytes.Length + 1);
                Marshal.Copy(urlBytes, 0, intPtr, urlBytes.Length);
                Marshal.WriteByte(intPtr, urlBytes.Length, 0);
                return intPtr;
            }
            catch (Exception ex)
            {
                return IntPtr.Zero;
            }
        }


        public static T IntPtrToStruct<T>(IntPtr info)
        {
            return (T)Marshal.PtrToStructure(info, typeof(T));
        }

        /// <summary>
        /// Returns null for an id that has no entry, so callers must check before raising events.
        /// </summary>
        private static VLCPlayerV1 GetVLCPlayer(int id)
        {
            if (_vlcPlayerDict.ContainsKey(id))
            {
                return _vlcPlayerDict[id];
            }
            return null;
        }

        /// <summary>
        /// 初始化播放内核
        /// </summary>
        /// <param name="args">内核参数</param>
        /// <returns></returns>
        private IntPtr Create_Media_Instance(String[] args)
        {
            IntPtr instance = IntPtr.Zero;
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                // A null args throws on args.Length, and the catch below turns that into
                // IntPtr.Zero.
                if (args.Length == 0 || args == null)
                {
                    return IntPtr.Zero;
                }
                intPtr = StrToIntPtr(args);
                if (intPtr == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                //初始化libvlc对象,播放内核对象
                instance = SafeNativeMethodsV1.libvlc_new(args.Length, intPtr);
                if (instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_Media_Instance -- 4", LogType.Trace);
                return instance;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Any exception from libvlc_release is swallowed, so callers cannot tell whether the
        /// instance was released.
        /// </summary>
        private void Release_Media_Instance(IntPtr libvlc_instance)
        {
            try
            {
                SafeNativeMethodsV1.libvlc_release(libvlc_instance);
                // This only clears the local copy of the parameter. release and Close zero the libvlcInstanceHandle
                // field themselves after calling this.
                libvlc_instance = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                libvlc_instance = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 初始化播放器
        /// </summary>
        /// <param name="libvlc_instance">实例对象</param>
        /// <param name="handle">播放窗口</param>
        /// <returns></returns>
        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance, IntPtr handle)
        {
            // Creates a player on the given instance and binds it to a window. It returns
            // IntPtr.Zero if the instance or the window handle is zero, or if creation fails.
            LogHelper.WriteLog("Create_MediaPlayer -- 1", LogType.Trace);
            IntPtr mediaPlayer = IntPtr.Zero;
            try
            {
                if (libvlc_instance == IntPtr.Zero || handle == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 2", LogType.Trace);
                //创建一个空的播放器
                mediaPlayer = SafeNativeMethodsV1.libvlc_media_player_new(libvlc_instance);
                if (mediaPlayer == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 3", LogType.Trace);
                //获取视频播放窗口
                SafeNativeMethodsV1.libvlc_media_player_set_hwnd(mediaPlayer, (int)handle);
                LogHelper.WriteLog("Create_MediaPlayer -- 4", LogType.Trace);
                return mediaPlayer;
            }
            catch
            {
                // mediaPlayer may still be zero here if the exception came before it was
                // assigned.
                SafeNativeMethodsV1.libvlc_media_player_release(mediaPlayer);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Same as the windowed overload but without binding a window, for the windowless
        /// createPlayer; SetRenderWindow binds one later.
        /// </summary>
        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance)
        {
            LogHelper.WriteLog("Create_MediaPlayer -- 1", LogType.Trace);
            IntPtr mediaPlayer = IntPtr.Zero;
            try
            {
                if (libvlc_instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 2", LogType.Trace);
                //创建一个空的播放器
                mediaPlayer = SafeNativeMethodsV1.libvlc_media_player_new(libvlc_instance);
                if (mediaPlayer == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 3", LogType.Trace);
                LogHelper.WriteLog("Create_MediaPlayer -- 4", LogType.Trace);
                return mediaPlayer;
            }
            catch
            {
                SafeNativeMethodsV1.libvlc_media_player_release(mediaPlayer);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Stops the player first if libVLC reports it as playing, then releases it. If any step
        /// throws, the release is tried once more, and a second failure is swallowed.
        /// </summary>
        private void Release_MediaPlayer(IntPtr libvlc_media_player)
        {
            try
            {
                if (SafeNativeMethodsV1.libvlc_media_player_is_playing(libvlc_media_player))
                {
                    SafeNativeMethodsV1.libvlc_media_player_stop(libvlc_media_player);
                }
                SafeNativeMethodsV1.libvlc_media_player_release(libvlc_media_player);
                libvlc_media_player = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                try
                {
                    SafeNativeMethodsV1.libvlc_media_player_release(libvlc_media_player);
                }
                catch (Exception ex2)
                {
                    libvlc_media_player = IntPtr.Zero;
                }

            }
        }

        /// <summary>
        /// 播放网络视频
        /// </summary>
        /// <param name="libvlc_instance">libvlc实例</param>
        /// <param name="libvlc_media_player">播放器对象</param>
        /// <param name="url">视频路径</param>
        /// <returns></returns>
        private bool NetWork_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            // Plays a network location. It encodes the URL, creates the media, adds fixed
            // per-media options and the optional filter, and attaches the media events. It then
            // gives the media to the player, drops its own reference, clears the static vout flags
            // and starts playback. It returns true only when play was accepted, after a 500 ms
            // wait.
            IntPtr intPtr = IntPtr.Zero;
            IntPtr media = IntPtr.Zero;
            LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 1", LogType.Debug);
            try
            {
                //这里特别注意  在参考文章中 作者忽略了 对url的UTF8编码
                //如果直接salloc 获取url字符串 在播放前面带有#的url视频时会报unrecognized mbrl 错误，在转utf8可以解决这个bug
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // The UTF-8 bytes are used because a URL containing '#' fails to open when it is
                // passed as an ANSI string.
                intPtr = StrToIntPtr(url);
                if (intPtr == IntPtr.Zero)
                {
                    return false;
                }
                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 2", LogType.Trace);
                media = SafeNativeMethodsV1.libvlc_media_new_location(libvlc_instance, intPtr);
                // mediaHandle keeps this pointer after libvlc_media_release below. getVideoDuration,
                // mediaGetState and mediaAddOption use it, so it stays usable only while the
                // player still holds this media.
                mediaHandle = media;
                if (media == IntPtr.Zero)
                {
                    return false;
                }

                // Options that start with ':' apply to this media only. These four (software
                // decoding for all codecs and H.264, and the buffer sizes named) are added to
                // every network media.
                String option1 = ":avcodec-hw=none";
                SafeNativeMethodsV1.libvlc_media_add_option(media, System.Text.Encoding.UTF8.GetBytes(option1));
                String option2 = ":avcodec-hw-h264=none";
                SafeNativeMethodsV1.libvlc_media_add_option(media, System.Text.Encoding.UTF8.GetBytes(option2));
                String option3 = ":base-hevc-dpb-size=5";
                SafeNativeMethodsV1.libvlc_media_add_option(media, System.Text.Encoding.UTF8.GetBytes(option3));
                String option4 = ":picture-buffers-per-thread=1";
                SafeNativeMethodsV1.libvlc_media_add_option(media, System.Text.Encoding.UTF8.GetBytes(option4));
                // Read at play time, so a change to VideoFilter takes effect from the next
                // playUrl.
                if (!string.IsNullOrEmpty(VideoFilter))
                {
                    SafeNativeMethodsV1.libvlc_media_add_option(media, System.Text.Encoding.UTF8.GetBytes(":video-filter=" + VideoFilter));
                }

                //播放内核---事件对象   //从media中获取事件模块；
                IntPtr mediaEventManager = SafeNativeMethodsV1.libvlc_media_event_manager(media);

                //event_media_media_changed 可以换成其他的所有事件模块
                //void(*libvlc_callback_t)(const libvlc_event_t *p_event, void *p_data);
                var ptr = Marshal.StringToHGlobalAnsi(eventPara.ToString());//传入用户信息
                // Of these media events, only MediaParsedChanged has a branch in EventCallback.
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaMetaChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaSubItemAdded, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaDurationChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaParsedChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaFreed, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaStateChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaSubItemTreeAdded, EventCallbackHandle, ptr);

                //media播放器对象    将第一步创建的媒体，传入播放器   ， 一个播放器可以被多个媒体使用
                SafeNativeMethodsV1.libvlc_media_player_set_media(libvlc_media_player, media);
                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 3", LogType.Trace);
                //创建完Media媒体对象后  直接释放  ---->因为MediaPlayer已经包含了媒体  ， MediaPlayer 已经set媒体数据之后 ，媒体就释放啦啦

                SafeNativeMethodsV1.libvlc_media_release(media);
                // Zeroed so that the catch below does not release the media a second time.
                media = IntPtr.Zero;
                
                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 4", LogType.Trace);
                // Cleared for every player, since the flags are static; this re-arms the one-shot
                // "can't get output picture" error for the new play.
                isOpenReconnectDialog = false;
                isVoutSucess = false;
                // libVLC returns 0 when playback starts and -1 on error.
                if (SafeNativeMethodsV1.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }

                // Blocks the caller for half a second after a successful start.
                Thread.Sleep(500);

                return true;
            }
            catch (Exception ex)
            {
                if (media != IntPtr.Zero)
                {
                    SafeNativeMethodsV1.libvlc_media_release(media);
                }
                media = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// Same sequence as NetWork_Media_Play, but the media is created from a file path with
        /// libvlc_media_new_path. It adds no per-media options or VideoFilter and leaves the static
        /// vout flags unchanged.
        /// </summary>
        private bool Local_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            IntPtr intPtr = IntPtr.Zero;
            IntPtr media = IntPtr.Zero;
            try
            {
                //这里特别注意  在参考文章中 作者忽略了 对url的UTF8编码
                //如果直接salloc 获取url字符串 在播放前面带有#的url视频时会报unrecognized mbrl 错误，在转utf8可以解决这个bug
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                intPtr = StrToIntPtr(url);
                if (intPtr == IntPtr.Zero)
                {
                    return false;
                }
                media = SafeNativeMethodsV1.libvlc_media_new_path(libvlc_instance, intPtr); //路径版本
                mediaHandle = media;
                if (media == IntPtr.Zero)
                {
                    return false;
                }

                //播放内核---事件对象   //从media中获取事件模块；
                IntPtr mediaEventManager = SafeNativeMethodsV1.libvlc_media_event_manager(media);

                //event_media_media_changed 可以换成其他的所有事件模块
                //void(*libvlc_callback_t)(const libvlc_event_t *p_event, void *p_data);
                var ptr = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaMetaChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaSubItemAdded, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaDurationChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaParsedChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaFreed, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaStateChanged, EventCallbackHandle, ptr);
                SafeNativeMethodsV1.libvlc_event_attach(mediaEventManager, EventType.MediaSubItemTreeAdded, EventCallbackHandle, ptr);
                //media播放器对象    将第一步创建的媒体，传入播放器   ， 一个播放器可以被多个媒体使用
                SafeNativeMethodsV1.libvlc_media_player_set_media(libvlc_media_player, media);

                //创建完Media媒体对象后  直接释放  ---->因为MediaPlayer已经包含了媒体  ， MediaPlayer 已经set媒体数据之后 ，媒体就释放啦啦
                SafeNativeMethodsV1.libvlc_media_release(media);
                media = IntPtr.Zero;

                if (SafeNativeMethodsV1.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }

                Thread.Sleep(500);

                return true;
            }
            catch (Exception ex)
            {
                if (media != IntPtr.Zero)
                {
                    SafeNativeMethodsV1.libvlc_media_release(media);
                }
                media = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// 是否能暂停
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool MediaPlayer_Pause(IntPtr libvlc_media_player)
        {
            // Sends a pause only when libVLC says the media can be paused, and reports whether it
            // did.
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (SafeNativeMethodsV1.libvlc_media_player_can_pause(libvlc_media_player))
                {
                    SafeNativeMethodsV1.libvlc_media_player_pause(libvlc_media_player);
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
        /// 结束播放
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool MediaPlayer_Stop(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                LogHelper.WriteLog("MediaPlayer_Stop-1 预备调用libvlc_media_player_stop", LogType.Debug);
                // videoCanPlay reads the mediaPlayerHandle field, not the argument, and returns -1 while isOpen
                // is false. Stop is therefore sent only for an open player that libVLC reports as
                // able to play, and true is returned either way.
                if (videoCanPlay() == 1)
                {
                    SafeNativeMethodsV1.libvlc_media_player_stop(libvlc_media_player);
                }
                LogHelper.WriteLog("MediaPlayer_Stop-1 调用libvlc_media_player_stop完毕", LogType.Debug);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// false for a zero handle or if the native call throws, so a failure looks the same as not
        /// playing.
        /// </summary>
        private bool MediaPlayer_IsPlaying(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                return SafeNativeMethodsV1.libvlc_media_player_is_playing(libvlc_media_player);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 截图 （不会有光圈处理）
        /// </summary>
        /// <param name="libvlc_media_player">视频播放对象</param>
        /// <param name="path">路径</param>
        /// <param name="name">截图名称</param>
        /// <returns></returns>
        private bool TakeSnapShot(IntPtr libvlc_media_player, string path, string name)
        {
            // Creates the directory if needed and joins path and name with a backslash. It asks
            // libVLC for a snapshot of video output 0 with width and height 0, which keeps the
            // source size. It returns true only when libVLC returns 0.
            try
            {
                string fullPath = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                fullPath = path + @"\" + name;
                byte[] fullPathByte = System.Text.Encoding.UTF8.GetBytes(fullPath);
                if (SafeNativeMethodsV1.libvlc_video_take_snapshot(libvlc_media_player, 0, fullPathByte, 0, 0) == 0)
                {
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
        /// true when the player currently holds media.
        /// </summary>
        private bool GetMedia(IntPtr libvlc_media_player)
        {
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (SafeNativeMethodsV1.libvlc_media_player_get_media(libvlc_media_player) == IntPtr.Zero)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取displayed_pictures
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private int GetDisplayedPictures(IntPtr libvlc_media_player)
        {
            // Reads the displayed-picture count from the media statistics. The wrapper returns 1
            // on success; any other result, a zero handle, no media or an exception gives 0, the
            // same value as no pictures shown.
            IntPtr intPtr = IntPtr.Zero;
            libvlc_media_stats_t libvlc_media_stats = default(libvlc_media_stats_t);
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return 0;
                }
                intPtr = SafeNativeMethodsV1.libvlc_media_player_get_media(libvlc_media_player);
                if (intPtr == IntPtr.Zero)
                {
                    return 0;
                }
                if (1 == SafeNativeMethodsV1.libvlc_media_get_stats(intPtr, ref libvlc_media_stats))
                {
                    return libvlc_media_stats.i_displayed_pictures;
                }
                return 0;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        /// <summary>
        /// 设置显示方式
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="isFullScreen">1-全屏　0-恢复到非全屏</param>
        /// <returns></returns>
        private bool SetFullScreen(IntPtr libvlc_media_player, int isFullScreen)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // true only means the call did not throw; libVLC's own result is not checked.
                SafeNativeMethodsV1.libvlc_set_fullscreen(libvlc_media_player, isFullScreen);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 下一帧
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool media_player_next_frame(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                SafeNativeMethodsV1.libvlc_media_player_next_frame(libvlc_media_player);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// path is only used as the directory, which is created if needed; libVLC receives it and
        /// the file name as separate UTF-8 strings, and 0 means success.
        /// </summary>
        private bool video_toggle_record(IntPtr libvlc_media_player, string path, string name)
        {
            try
            {
                string fullPath = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                fullPath = path;
                if (SafeNativeMethodsV1.libvlc_video_toggle_record(libvlc_media_player, System.Text.Encoding.UTF8.GetBytes(fullPath), System.Text.Encoding.UTF8.GetBytes(name)) == 0)
                {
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
        /// The geometry text is converted with StringHelper.ToUtf8 before being passed to libVLC.
        /// </summary>
        private void video_set_crop_geometry(IntPtr libvlc_media_player, string psz_geometry)
        {
            SafeNativeMethodsV1.libvlc_video_set_crop_geometry(libvlc_media_player, StringHelper.ToUtf8(psz_geometry));
        }
        private void video_set_aspect_ratio(IntPtr libvlc_media_player, string psz_aspect)
        {
            SafeNativeMethodsV1.libvlc_video_set_aspect_ratio(libvlc_media_player, StringHelper.ToUtf8(psz_aspect));
        }
        private void media_player_set_rate(IntPtr libvlc_media_player, float rate)
        {
            SafeNativeMethodsV1.libvlc_media_player_set_rate(libvlc_media_player, rate);
        }

        /// <summary>
        /// Enables or disables libVLC's adjust filter, which the contrast, brightness, hue,
        /// saturation and gamma values need in order to show.
        /// </summary>
        private void media_player_set_Adjust_Enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_int(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Enable, value);
        }
        private void media_player_set_Contrast(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Contrast, value);
        }
        private void media_player_set_Brightness(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Brightness, value);
        }
        private void media_player_set_Hue(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Hue, value);
        }
        private void media_player_set_Saturation(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Saturation, value);
        }
        private void media_player_set_Gamma(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Gamma, value);
        }
        private float media_player_get_Contrast(IntPtr libvlc_media_player)
        {
            return SafeNativeMethodsV1.libvlc_video_get_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Contrast);
        }
        private float media_player_get_Brightness(IntPtr libvlc_media_player)
        {
            return SafeNativeMethodsV1.libvlc_video_get_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Brightness);
        }
        private float media_player_get_Hue(IntPtr libvlc_media_player)
        {
            return SafeNativeMethodsV1.libvlc_video_get_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Hue);
        }
        private float media_player_get_Saturation(IntPtr libvlc_media_player)
        {
            return SafeNativeMethodsV1.libvlc_video_get_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Saturation);
        }
        private float media_player_get_Gamma(IntPtr libvlc_media_player)
        {
            return SafeNativeMethodsV1.libvlc_video_get_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Gamma);
        }
        /// <summary>
        /// Checks the instance handle, not the player handle, before binding the window to
        /// mediaPlayerHandle.
        /// </summary>
        private void Set_Render_Window(int wndHandle)
        {
            if (libvlcInstanceHandle != IntPtr.Zero && wndHandle != 0)
            {

                SafeNativeMethodsV1.libvlc_media_player_set_hwnd(mediaPlayerHandle, wndHandle);

            }
        }
        /// <summary>
        /// Marquee text is passed as bytes; the other marquee settings below are plain integers.
        /// </summary>
        private void media_player_set_marquee_Text(IntPtr libvlc_media_player, Byte[] value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_string(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Text, value);
        }
        private void media_player_set_marquee_Color(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Color, value);
        }
        private void media_player_set_marquee_Position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Position, value);
        }
        private void media_player_set_marquee_Opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Opacity, value);
        }
        private void media_player_set_marquee_X(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_X, value);
        }
        private void media_player_set_marquee_Y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Y, value);
        }
        private void media_player_set_marquee_Timeout(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Timeout, value);
        }
        private void media_player_set_marquee_Size(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Size, value);
        }
        private void media_player_set_marquee_Enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Enable, value);
        }
        private void media_player_set_marquee_Refresh(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Refresh, value);
        }
        private void media_player_set_title(IntPtr libvlc_media_player, int title)
        {
            SafeNativeMethodsV1.libvlc_media_player_set_title(libvlc_media_player, title);
        }
        private void media_player_set_logo_file(IntPtr libvlc_media_player, Byte[] value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_string(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_file, value);
        }
        private void media_player_set_logo_enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_enable, value);
        }
        private void media_player_set_logo_delay(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_delay, value);
        }
        private void media_player_set_logo_opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_opacity, value);
        }
        private void media_player_set_logo_position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_position, value);
        }
        private void media_player_set_logo_repeat(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_repeat, value);
        }
        private void media_player_set_logo_x(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_x, value);
        }
        private void media_player_set_logo_y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_y, value);
        }
        /// <summary>
        /// Reads the pixel size of video track 0 into two locals through pointers and returns them
        /// as width and height.
        /// </summary>
        private unsafe mediaSize media_get_size(IntPtr libvlc_media_player)
        {
            uint num, num2;
            SafeNativeMethodsV1.libvlc_video_get_size(libvlc_media_player, 0u, &num, &num2);
            return new mediaSize()
            {
                width = num,
                height = num2
            };
        }
        /// <summary>
        /// 额外参数
        /// </summary>
        /// <param name="libvlc_media"></param>
        /// <param name="value"></param>
        private void media_add_option(IntPtr libvlc_media, Byte[] value)
        {
            SafeNativeMethodsV1.libvlc_media_add_option(libvlc_media, value);
        }
        #endregion

        /// <summary>
        /// Lays out 11 pointers inline so that StructureToPtr writes them as one contiguous block,
        /// which libvlc_new reads as its argv array.
        /// </summary>
        internal struct PointerToArrayOfPointerHelper
        {
#pragma warning disable 0649
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public IntPtr[] pointers;
#pragma warning restore 0649
        }

        /// <summary>
        /// Set by the first Dispose call so that later calls return at once.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Dispose only sets the flag and writes to the log; the native handles are freed by
        /// release or Close, not here.
        /// </summary>
        public void Dispose()
        {
            // Must not be run more than once.
            Dispose(true);

            GC.SuppressFinalize(this);
            LogHelper.WriteLog("Dispose", LogType.Normal);
        }

        /// <summary>
        /// Both the explicit and the finalizer paths only mark the object disposed; disposing is
        /// not used to decide anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
        }

        /// <summary>
        /// Runs Dispose(false) only when Dispose has not suppressed finalization.
        /// </summary>
        ~VLCPlayerV1()
        {
            Dispose(false);
        }

    }
}
