namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// Device sources that talk through the national-standard (GB) or SB voice SDK: the GB sources
    /// 6, 7 and 8 and the SB source 11, as the playback and tree code test deviceSource.
    /// </summary>
    public enum TYDeviceSource
    {
        SecurityNVRLocal = 6,
        SecurityIPCLocal = 7,
        ServerPlatform = 8,
        ESeeBoxLocal = 11
    }
}
