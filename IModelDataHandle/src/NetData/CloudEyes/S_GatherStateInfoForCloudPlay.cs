/*
 * Reply model for a device state query: data is an array of entries, each pairing a device code
 * with its NVR link flag.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 云回看前采集设备状态：与 S_GatherStateInfo 同一接口，独立 id；回看只读是否关联 NVR。
    /// </summary>
    public class S_GatherStateInfoForCloudPlay : NetDataBase
    {
        public GatherStateInfoForCloudPlayDto[] data;

        public static string _ID = "gatherStateInfoForCloudPlay";
        /// <summary>
        /// The path is gatherStateInfo, so only _ID tells these replies apart.
        /// </summary>
        public static string _URL = _proURLs + "/device/gatherStateInfo";
    }

    public class GatherStateInfoForCloudPlayDto
    {
        public string deviceCode;
        /// <summary>
        /// 1：已关联 NVR（走国标本地录像）
        /// </summary>
        public int isRelatedNvr;
    }
}
