/*
 * Relays cloud-video control commands to whichever handler is assigned to each public static
 * delegate field, boxing the argument (a bool, an int or any object) as object. The fields are
 * shared process-wide state, so a subscriber must assign a handler before the matching Notify
 * method is called; until then each call does nothing.
 */
using System;

namespace CyveNo.Actions
{
    public class VMCloudVideoActions
    {
        //播放或暂停
        public static Action<object> NotifyPlayOrPauseCloudVideoHandler;
        //停止
        public static Action<object> NotifyStopCloudVideoHandler;
        //调节音量
        public static Action<object> NotifySetCloudVideoMuteHandler;
        //录像
        public static Action<object> NotifyCloudVideotapeHandler;
        //视频截图
        public static Action<object> NotifyCloudVideoShotPictureHandler;
        //全屏
        public static Action<object> NotifyCloudVideoFullScreenHandler;


        public static void NotifyPlayOrPauseCloudVideo(bool isPlay)
        {
            NotifyPlayOrPauseCloudVideoHandler?.Invoke(isPlay);
        }

        public static void NotifyStopCloudVideo(Object obj)
        {
            NotifyStopCloudVideoHandler?.Invoke(obj);
        }

        /// <summary>
        /// The mute value travels as a boxed int, not a bool, so a handler must unbox it as int;
        /// casting it straight to bool throws.
        /// </summary>
        public static void NotifySetCloudVideoMute(int isMute)
        {
            NotifySetCloudVideoMuteHandler?.Invoke(isMute);
        }

        public static void NotifyCloudVideotape(bool isStart)
        {
            NotifyCloudVideotapeHandler?.Invoke(isStart);
        }

        public static void NotifyCloudVideoShotPicture(Object obj)
        {
            NotifyCloudVideoShotPictureHandler?.Invoke(obj);
        }

        public static void NotifyCloudVideoFullScreen(bool isFull)
        {
            NotifyCloudVideoFullScreenHandler?.Invoke(isFull);
        }
    }
}
