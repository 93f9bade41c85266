namespace CyveNo.Live
{
    /// <summary>
    /// 轮巡中设备的播放状态
    /// </summary>
    public enum LiveStatus
    {
        LIVE_SUCCESS = 0,
        LIVE_ERROR,
        LIVE_OTHER,
        UNLIVE_ONLINE,
        UNLIVE_USED,
    }

    /// <summary>
    /// 轮巡对分屏发出的播放指令
    /// </summary>
    public enum VideoCode
    {
        PLAY_LIVE = 0,
        PAUS_LIVE,
        STOP_LIVE,
    }
}
