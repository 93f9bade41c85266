using System;
using static TELNERIO.VLC.VLCActions;

namespace TELNERIO.VLC
{
    /// <summary>
    /// vlc播放器的动作类
    /// </summary>
    [Obsolete("尽量使用VLCPlayer 对外公布接口和方法")]
    public class VLCActions
    {
        /// <summary>
       /// 2019年6月24日11:51:48 修改：详情说明见：DrareTra.Enums.PlayerStateTypeEnum
       /// </summary>
        public enum MediaStatusEnum
        {
            /// <summary>
            /// 无状态
            /// </summary>
            none = 0,

            /// <summary>
            /// 停止
            /// </summary>
            stop = 1,

            /// <summary>
            /// 播放
            /// </summary>
            play = 2,

            /// <summary>
            /// 停止中
            /// </summary>
            stopping = 3,

            /// <summary>
            /// 暂停
            /// </summary>
            pause = 4
        }

        /// <summary>
        /// 储存Log信息的枚举
        /// </summary>
        public enum PlayerTimeTypeEnum
        {
            /// <summary>
            /// rtsp发送请求的时刻
            /// </summary>
            rtspStartTime,

            /// <summary>
            /// rtsp发送请求回来的时刻
            /// </summary>
            rtspEndTime,

            /// <summary>
            /// 获取首帧画面的时刻
            /// </summary>
            firstFrameTime,

            /// <summary>
            /// 获取非关键帧的时刻
            /// </summary>
            IFrameArrive,

            /// <summary>
            /// VPS帧到达时刻
            /// </summary>
            vpsFrameTime,

            /// <summary>
            /// PPS帧到达时刻
            /// </summary>
            ppsFrameTime,

            /// <summary>
            /// SPS帧到达时刻
            /// </summary>
            spsFrameTime,

            /// <summary>
            /// 视频开始播放log时刻
            /// </summary>
            logstartTime,

            /// <summary>
            /// 首次画面输出时刻
            /// </summary>
            VoutTime,

            /// <summary>
            /// 瞬间连续丢帧超过阈值
            /// </summary>
            FrameLostALotTimes,

            /// <summary>
            /// 初期瞬间连续丢帧超过阈值
            /// </summary>
            InitFrameLostALotTimes,

            /// <summary>
            /// 2秒后Timer停止时刻
            /// </summary>
            stopTimerStop,

            /// <summary>
            /// 200ms周期Tiemer停止时刻
            /// </summary>
            statsTimerStop,

            /// <summary>
            /// 200ms周期Tiemer开始时刻
            /// </summary>
            statsTimerStart,

            /// <summary>
            /// 画面帧顺序错乱
            /// </summary>
            earlyPicutre,

            /// <summary>
            /// 画面无序错乱
            /// </summary>
            latePicture,
        }

        /// <summary>
        /// OnCreatePlayer
        /// </summary>
        public static Action<IntPtr> OnCreatePlayerHandler;

        /// <summary>
        /// 播放url
        /// </summary>
        public static Action<IntPtr, string, long> OnPlayUrlHandler;

        /// <summary>
        /// 2019年6月19日11:50:33 修改
        /// </summary>
        public static Action Notify2ReleaseHandler;

        /// <summary>
        /// 2019年6月19日18:42:42 修改
        /// </summary>
        public static Action<long, int, string> OnPlayerPlayingHandler;

        /// <summary>
        /// OnStopPlay
        /// </summary>
        public static Action<bool> OnStopPlayHandler;

        /// <summary>
        /// OnReleasePlay
        /// </summary>
        public static Action<bool> OnReleasePlayHandler;

        /// <summary>
        /// 2019年6月24日17:21:45 修改：详情说明见：DrareTra.Enums.PlayerStateTypeEnum
        /// </summary>
        public static Action<bool> OnCreaterHandler;

        /// <summary>
        /// 2019年6月19日15:05:36 修改
        /// </summary>
        public static Action PausePlayHandler;

        /// <summary>
        /// PositionChanged
        /// </summary>
        public static Action<long> PositionChangedHandler;

        /// <summary>
        /// 2020年1月6日16:27:09 修改
        /// </summary>
        public static Action<string> TimeSpanPositionChangedHandler;

        /// <summary>
        /// 2019年7月1日15:24:54 修改
        /// </summary>
        public static Action<int, long> SecondPositionChangedHandler;

        /// <summary>
        /// 2019年7月1日15:25:01 修改
        /// </summary>
        public static Action<int> MediaPlayerPlayingHandler;

        /// <summary>
        /// 2019年7月26日14:30:33 修改
        /// </summary>
        public static Action<int> MediaPlayerOpeningHandler;

        /// <summary>
        /// 2019年7月1日15:25:12 修改
        /// </summary>
        public static Action<int> PlayEndedHandler;

        /// <summary>
        /// 2019年7月1日15:25:19 修改
        /// </summary>
        public static Action<int> EncounteredErrorHandler;

        /// <summary>
        /// 2019年6月25日13:02:47 增加：见说明：DrareTra.Enums.PlayerStateTypeEnum
        /// </summary>
        public static Action<int, DrareTra.Enums.PlayerStateTypeEnum> EncounteredDetailErrorHandler;

        /// <summary>
        /// 2019年7月1日15:25:28 修改
        /// </summary>
        public static Action<int> PausedHandler;

        /// <summary>
        /// 2019年7月1日15:25:35 修改
        /// </summary>
        public static Action<int> StopedHandler;

        /// <summary>
        /// GetVolumeHandler
        /// </summary>
        public static Func<int> GetVolumeHandler;
        
        /// <summary>
        /// SetVolumeHandler
        /// </summary>
        public static Action<int> SetVolumeHandler;
        
        /// <summary>
        /// MuteHandler
        /// </summary>
        public static Action<int> MuteHandler;
        
        /// <summary>
        /// SendVideoCountHandler
        /// </summary>
        public static Action<int> SendVideoCountHandler;
        
        /// <summary>
        /// MediaParsedChangedEndHandler
        /// </summary>
        public static Action<int> MediaParsedChangedEndHandler;
        
        /// <summary>
        /// MediaFreedHandler
        /// </summary>
        public static Action<int> MediaFreedHandler;
        
        /// <summary>
        /// MediaPlayerVoutHandler
        /// </summary>
        public static Action<int> MediaPlayerVoutHandler;
        
        /// <summary>
        /// MediaPlayerBufferingHandler
        /// </summary>
        public static Action<int> MediaPlayerBufferingHandler;
        
        /// <summary>
        /// SetVideoTime
        /// </summary>
        public static Action<long> OnSetVideoTimeHandler;

        /// <summary>
        /// 设置视频截图
        /// </summary>
        public static Action<string, string> SetScreenCaptureHandler;

        /// <summary>
        /// 2019年6月14日09:26:43 修改
        /// </summary>
        public static Action<string, string, bool, bool> VideoRecordHandler;

        /// <summary>
        /// 2019年5月31日10:15:23 增加
        /// </summary>
        public static Action<int> FullScreenHandler;

        /// <summary>
        /// 基础速度种类：2,1.5,1.2,1,0.8,0.5
        /// </summary>
        public static Action<float> MediaPlayerSetRateHandler;

        /// <summary>
        /// 下一帧
        /// </summary>
        public static Action NextFrameHandler;

        /// <summary>
        /// 裁剪区域：length、width、x、y
        /// </summary>
        public static Action<long, long, long, long> SetCropGeometryHandler;

        /// <summary>
        /// 2019年7月5日13:50:12 修改
        /// </summary>
        public static Action<string, string, string> updateFileNameHandler;

        /// <summary>
        /// 2020年1月8日16:12:13 修改
        /// </summary>
        public static Action<int, PlayerTimeTypeEnum, DateTime, string> PlayerTimeHandler;

        /// <summary>
        /// OnCreatePlayer
        /// </summary>
        /// <param name="handle">handle</param>
        public static void OnCreatePlayer(IntPtr handle)
        {
            // With no handler registered this call does nothing. A handler attached with += runs
            // alongside the others, while a plain = replaces every handler already in the chain,
            // because these are public static fields. Registration also lasts for the life of the
            // app domain and keeps the handler's target object reachable.
            if (OnCreatePlayerHandler != null)
            {
                // A multicast delegate runs its handlers in the order they were added. If one
                // throws, the exception reaches this caller and the handlers after it do not run.
                OnCreatePlayerHandler(handle);
            }
        }

        /// <summary>
        /// 播放url
        /// </summary>
        /// <param name="handle">handle</param>
        /// <param name="t">t</param>
        /// <param name="l">l</param>
        public static void OnPlayUrl(IntPtr handle, string t, long l)
        {
            // The string and long are passed through unchanged. Nothing here checks for a null or
            // empty string or for a negative long, so any such rule belongs to the handler.
            if (OnPlayUrlHandler != null)
            {
                OnPlayUrlHandler(handle, t, l);
            }
        }

        /// <summary>
        /// 2019年6月19日11:50:33 修改
        /// </summary>
        public static void Notify2Release()
        {
            // This takes no arguments, so every registered handler gets the same notice with no
            // way to tell which player it came from.
            if (Notify2ReleaseHandler != null)
            {
                Notify2ReleaseHandler();
            }
        }

        /// <summary>
        /// 2019年6月19日18:42:42 修改
        /// </summary>
        /// <param name="t">t</param>
        /// <param name="frame">frame</param>
        /// <param name="deviceCode">deviceCode</param>
        public static void OnPlayerPlaying(long t, int frame, string deviceCode)
        {
            if (OnPlayerPlayingHandler != null)
            {
                OnPlayerPlayingHandler(t, frame, deviceCode);
            }
        }

        /// <summary>
        /// OnStopPlay
        /// </summary>
        /// <param name="stop">stop</param>
        public static void OnStopPlay(bool stop)
        {
            // OnStopPlay and PlayStoped are likewise separate. OnStopPlay reaches
            // OnStopPlayHandler with a bool, while PlayStoped reaches StopedHandler with an int.
            if (OnStopPlayHandler != null)
            {
                OnStopPlayHandler(stop);
            }
        }

        /// <summary>
        /// OnReleasePlay
        /// </summary>
        /// <param name="release">release</param>
        public static void OnReleasePlay(bool release)
        {
            if (OnReleasePlayHandler != null)
            {
                OnReleasePlayHandler(release);
            }
        }

        /// <summary>
        /// 2019年6月24日17:21:45 修改：详情说明见：DrareTra.Enums.PlayerStateTypeEnum
        /// </summary>
        /// <param name="create">create</param>
        public static void OnCreatePlayer(bool create)
        {
            // This bool overload of OnCreatePlayer fires OnCreaterHandler, not
            // OnCreatePlayerHandler. The two overloads reach separate subscriber lists, and the
            // argument type decides which one a call hits.
            if (OnCreaterHandler != null)
            {
                OnCreaterHandler(create);
            }
        }

        /// <summary>
        /// 2019年6月19日15:05:36 修改
        /// </summary>
        public static void PausePlay()
        {
            // PausePlay fires PausePlayHandler, which is a different list from PausedHandler used
            // by PlayPaused. Subscribing to one does not receive calls made through the other.
            if (PausePlayHandler != null)
            {
                PausePlayHandler();
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        /// <param name="position">position</param>
        public static void PositionChanged(long position)
        {
            if (PositionChangedHandler != null)
            {
                PositionChangedHandler(position);
            }
        }

        /// <summary>
        /// 2020年1月6日16:27:09 修改
        /// </summary>
        /// <param name="t">t</param>
        public static void TimeSpanPositionChanged(string t)
        {
            if (TimeSpanPositionChangedHandler != null)
            {
                TimeSpanPositionChangedHandler(t);
            }
        }

        /// <summary>
        /// 2019年7月1日15:24:54 修改
        /// </summary>
        /// <param name="frame">frame</param>
        /// <param name="t">t</param>
        public static void SecondPositionChanged(int frame, long t)
        {
            if (SecondPositionChangedHandler != null)
            {
                SecondPositionChangedHandler(frame, t);
            }
        }

        /// <summary>
        /// 2019年7月1日15:25:01 修改
        /// </summary>
        /// <param name="frame">frame</param>
        public static void MediaPlayerPlaying(int frame)
        {
            if (MediaPlayerPlayingHandler != null)
            {
                MediaPlayerPlayingHandler(frame);
            }
        }

        /// <summary>
        /// 2019年7月26日14:30:33 修改
        /// </summary>
        /// <param name="frame">frame</param>
        public static void MediaPlayerOpening(int frame)
        {
            if (MediaPlayerOpeningHandler != null)
            {
                MediaPlayerOpeningHandler(frame);
            }
        }

        /// <summary>
        /// 2019年7月1日15:25:12 修改
        /// </summary>
        /// <param name="frame">frame</param>
        public static void PlayEnded(int frame)
        {
            if (PlayEndedHandler != null)
            {
                PlayEndedHandler(frame);
            }
        }

        /// <summary>
        /// 2019年7月1日15:25:19 修改
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void EncounteredError(int frame)
        {
            // This one-argument overload reaches only EncounteredErrorHandler. Handlers on
            // EncounteredDetailErrorHandler are not called from here.
            if (EncounteredErrorHandler != null)
            {
                EncounteredErrorHandler(frame);
            }
        }

        /// <summary>
        /// 2019年6月25日13:02:47 增加：见说明：DrareTra.Enums.PlayerStateTypeEnum
        /// </summary>
        /// <param name="frame">暂时无用</param>
        /// <param name="type">暂时无用</param>
        public static void EncounteredError(int frame, DrareTra.Enums.PlayerStateTypeEnum type)
        {
            // The two-argument overload reaches only EncounteredDetailErrorHandler. A caller that
            // wants both lists notified has to call both overloads.
            if (EncounteredDetailErrorHandler != null)
            {
                EncounteredDetailErrorHandler(frame, type);
            }
        }

        /// <summary>
        /// 2019年7月1日15:25:28 修改
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void PlayPaused(int frame)
        {
            if (PausedHandler != null)
            {
                PausedHandler(frame);
            }
        }

        /// <summary>
        /// 2019年7月1日15:25:35 修改
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void PlayStoped(int frame)
        {
            if (StopedHandler != null)
            {
                StopedHandler(frame);
            }
        }

        /// <summary>
        /// 得到音量
        /// </summary>
        /// <returns>音量：-1表示异常</returns>
        public static int GetVolume()
        {
            // GetVolumeHandler is a Func, so with several handlers registered every one of them
            // runs, but only the last one's return value comes back.
            if (GetVolumeHandler != null)
            {
                return GetVolumeHandler();
            }
            else
            {
                // When nothing is registered the result is -1, which the doc comment marks as the
                // error value. Callers need to check for it before treating the result as a volume
                // level.
                return -1;
            }
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="volume">volume</param>
        public static void SetVolume(int volume)
        {
            if (SetVolumeHandler != null)
            {
                // The value is forwarded as given. Any range check on the volume is left to the
                // handler.
                SetVolumeHandler(volume);
            }
        }

        /// <summary>
        /// 静音
        /// </summary>
        /// <param name="mute">mute</param>
        public static void Mute(int mute)
        {
            if (MuteHandler != null)
            {
                // The int is passed through as is. Any meaning it carries for mute on or off is
                // decided by the handler.
                MuteHandler(mute);
            }
        }

        /// <summary>
        /// 发送视频数量
        /// </summary>
        /// <param name="count">count</param>
        public static void SendVideoCount(int count)
        {
            if (SendVideoCountHandler != null)
            {
                SendVideoCountHandler(count);
            }
        }

        /// <summary>
        /// 视频解析完成
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void MediaParsedChangedEnd(int frame)
        {
            if (MediaParsedChangedEndHandler != null)
            {
                MediaParsedChangedEndHandler(frame);
            }
        }

        /// <summary>
        /// 释放视频
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void MediaFreed(int frame)
        {
            if (MediaFreedHandler != null)
            {
                MediaFreedHandler(frame);
            }
        }

        /// <summary>
        /// 视频输出
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void MediaPlayerVout(int frame)
        {
            if (MediaPlayerVoutHandler != null)
            {
                MediaPlayerVoutHandler(frame);
            }
        }

        /// <summary>
        /// 缓冲
        /// </summary>
        /// <param name="frame">暂时无用</param>
        public static void MediaPlayerBuffering(int frame)
        {
            if (MediaPlayerBufferingHandler != null)
            {
                MediaPlayerBufferingHandler(frame);
            }
        }

        /// <summary>
        /// 设置播放进度
        /// </summary>
        /// <param name="progress">progress</param>
        public static void SetVideoTime(long progress)
        {
            if (OnSetVideoTimeHandler != null)
            {
                // The progress value is handed over without any bounds check. A negative value or
                // one past the end reaches the handler unchanged.
                OnSetVideoTimeHandler(progress);
            }
        }

        /// <summary>
        /// 设置视频截图
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="name">name</param>
        public static void SetScreenCapture(string path, string name)
        {
            if (SetScreenCaptureHandler != null)
            {
                // Path and name are passed separately and not joined here. How they are combined
                // into a file name is up to the handler.
                SetScreenCaptureHandler(path, name);
            }
        }

        /// <summary>
        /// 设置视频录制
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="name">name</param>
        /// <param name="startRecord">start</param>
        /// <param name="continueRecord">continue</param>
        public static void VideoRecord(string path, string name, bool startRecord, bool continueRecord)
        {
            if (VideoRecordHandler != null)
            {
                // Both flags go to the handler together. What a given combination of startRecord
                // and continueRecord means is decided there, not in this method.
                VideoRecordHandler(path, name, startRecord, continueRecord);
            }
        }

        /// <summary>
        /// 2019年5月31日10:15:23 增加
        /// </summary>
        /// <param name="isFullScreen">暂时无用</param>
        public static void SetFullScreen(int isFullScreen)
        {
            if (FullScreenHandler != null)
            {
                FullScreenHandler(isFullScreen);
            }
        }

        /// <summary>
        /// 设置播放速率
        /// </summary>
        /// <param name="rate">rate</param>
        public static void MediaPlayerSetRate(float rate)
        {
            if (MediaPlayerSetRateHandler != null)
            {
                // The rate is not limited to the speeds listed on the field (2, 1.5, 1.2, 1, 0.8,
                // 0.5). Any float, including 0 or a negative value, is forwarded.
                MediaPlayerSetRateHandler(rate);
            }
        }

        /// <summary>
        /// 设置下一帧
        /// </summary>
        public static void NextFrame()
        {
            if (NextFrameHandler != null)
            {
                NextFrameHandler();
            }
        }

        /// <summary>
        /// length、width、x、y
        /// </summary>
        /// <param name="length">length</param>
        /// <param name="width">width</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        public static void SetCropGeometry(long length, long width, long x, long y)
        {
            if (SetCropGeometryHandler != null)
            {
                // The arguments are kept in the order length, width, x, y. Swapping two of them at
                // a call site compiles without error, since all four are long.
                SetCropGeometryHandler(length, width, x, y);
            }
        }

        /// <summary>
        /// 设置视频保存名字
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="oldname">oldname</param>
        /// <param name="newname">newname</param>
        public static void UpdateFileName(string path, string oldname, string newname)
        {
            if (updateFileNameHandler != null)
            {
                // The handler receives the path together with the old and new names. Whether a
                // file actually exists under the old name is not checked here.
                updateFileNameHandler(path, oldname, newname);
            }
        }

        /// <summary>
        /// 2020年1月8日16:12:13 修改
        /// </summary>
        /// <param name="frame">暂时无用</param>
        /// <param name="type">暂时无用</param>
        /// <param name="time">暂时无用</param>
        /// <param name="devicecode">暂时无用</param>
        public static void PlayerTime(int frame, PlayerTimeTypeEnum type, DateTime time, string devicecode)
        {
            if (PlayerTimeHandler != null)
            {
                // The DateTime is passed as received, so whether it is local or UTC time is set by
                // the caller. The same event type may arrive many times for one frame or device.
                PlayerTimeHandler(frame, type, time, devicecode);
            }
        }
    }

    /// <summary>
    /// 播放器事件参数
    /// </summary>
    public struct fastplayer_event_para1
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string DeviceCode;

        /// <summary>
        /// 播放信息
        /// </summary>
        public DrareTra.UserInfors.UserInfor playInfo;

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>id与设备编码</returns>
        public override string ToString()
        {
            // When DeviceCode is null or empty, the id is printed in its place. For example id 7
            // gives "id:7|DeviceCode:7" rather than an empty field.
            if (!string.IsNullOrEmpty(DeviceCode))
            {
                return string.Format("id:{0}|DeviceCode:{1}", id, DeviceCode);
            }
            else
            {
                // This is a struct, so a default instance has id 0 and a null DeviceCode. It
                // therefore formats as "id:0|DeviceCode:0".
                return string.Format("id:{0}|DeviceCode:{1}", id, id);
            }
        }
    }
}
