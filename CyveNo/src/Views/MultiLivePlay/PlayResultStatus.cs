namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Playing state a tile reports through SquaredAction.NotifyPlayingStatus: 1 playing, 0 not
    /// playing (offline), -1 failed, -2 failed by time-out.
    /// </summary>
    public enum PlayResultStatus
    {
        Timeout = -2,
        Error = -1,
        NotPlaying = 0,
        Playing = 1
    }
}
