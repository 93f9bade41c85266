/*
 * Two parameterless broadcast signals for playback: one when a playlist starts playing and one
 * when the left list's nodes change. Each is a no-op without subscribers.
 */
using System;

namespace DrareTra.Actions
{
    public class PlayBackAction
    {
        //播放列表
        public static Action NotifyPackageBeginPlayHandler;
        public static void NotifyPackageBeginPlay() {
            if (NotifyPackageBeginPlayHandler != null) NotifyPackageBeginPlayHandler();
        }
        /// <summary>
        /// 播放节点变化
        /// </summary>
        public static Action LeftListChangedHandler;
        public static void LeftListChanged()
        {
            if (LeftListChangedHandler != null) LeftListChangedHandler();
        }
    }
}
