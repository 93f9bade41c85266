/*
 * Reply of the base image lookup: one DevicemediaImg per returned device. Match entries by
 * deviceCode rather than by position.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 设备底图(最近一帧截图)地址，请求 deviceCodes 为逗号分隔的设备号
    /// </summary>
    public class S_GetDevicemediaImg : NetDataBase
    {
        public static string _ID = "getDevicemediaImg";
        public static string _URL = _proURLs + "/device/getDevicemediaImg";

        public DevicemediaImg[] data;
    }

    public class DevicemediaImg
    {
        public string deviceCode;
        /// <summary>
        /// 底图地址，没有时为 null
        /// </summary>
        public string imgUrl;
    }
}
