using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Network state of devices (4G/wifi signal). The request is one form field, reqParam, holding
    /// a RequestDevice2 as JSON.
    /// </summary>
    public class S_GetNetInfo : NetDataBase
    {
        public static string _ID = "getNetInfo";
        public static string _URL = _proURLs + "/device/getNetInfo";

        public GetNetInfoData data;
    }

    public class GetNetInfoData
    {
        /// <summary>
        /// One entry per requested device.
        /// </summary>
        public List<GetNetInfo> getNetInfo;
    }

    public class GetNetInfo
    {
        /// <summary>
        /// 信号强度(0~100)，0 为无信号
        /// </summary>
        public int signal;
        public string imei;
        public string simCard;
    }

    /// <summary>
    /// reqParam of getNetInfo: the devices asked about.
    /// </summary>
    public class RequestDevice2
    {
        public List<string> deviceIds;
    }
}
