/*
 * Enums for patrol play states and the commands a patrol sends to split-screen tiles.
 */
namespace CyveNo.Live
{
    /// <summary>
    /// 轮巡中设备的播放状态
    /// </summary>
    public enum LiveStatus
    {
        LIVE_SUCCESS = 1,
        LIVE_ERROR = -1,
        LIVE_OTHER = 0,
        UNLIVE_ONLINE = -2,
        UNLIVE_USED = -3,
    }

    /// <summary>
    /// 轮巡对分屏发出的播放指令
    /// </summary>
    public enum VideoCode
    {
        PLAY_LIVE = 0,
        /// <summary>
        /// Implicitly 1; STOP_LIVE follows as 2.
        /// </summary>
        PAUS_LIVE,
        STOP_LIVE,
    }
}
