namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// Audio codec the RayNet SDK opens a device's talk channel with (its iDisplayMode argument);
    /// the other callers of COM_AVD_DEV_OpenCameraEncByDDNSV2 pass PCM as 1.
    /// </summary>
    public enum CODEC_ID
    {
        PCM = 1
    }
}
