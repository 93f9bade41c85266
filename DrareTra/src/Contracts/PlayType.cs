namespace DrareTra.Contracts
{
    /// <summary>
    /// What a player is asked to open: a live stream, a url or file, or one of the three playback
    /// sources of a device (cloud storage, local recording, SD card storage). The playback sources
    /// also go by the names the strategy factory uses.
    /// </summary>
    public enum PlayType
    {
        STREAM,
        Url,
        LocalFile,
        HttpVedioFile,
        VodPlayer,
        Playback,
        VideoPlayCloudPlayback,
        VideoPlayLoalPlayback,
        VideoPlayStoragePlayback,
        CloudPlayBack = VideoPlayCloudPlayback,
        LocalHost = VideoPlayLoalPlayback,
        SdCardPlayBack = VideoPlayStoragePlayback
    }
}
