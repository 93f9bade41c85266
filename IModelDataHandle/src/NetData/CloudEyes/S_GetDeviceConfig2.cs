using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Configuration of one low-power (AOV) device. The request is one form field, reqParam,
    /// holding a RequestDevice as JSON.
    /// </summary>
    public class S_GetDeviceConfig2 : NetDataBase
    {
        public static string _ID = "getDeviceConfig2";
        public static string _URL = _proURLs + "/device/getDeviceConfig2";

        public GetDeviceConfig2Data data;
    }

    public class GetDeviceConfig2Data
    {
        /// <summary>
        /// One entry per requested device.
        /// </summary>
        public List<GetDeviceConfig2> getDeviceConfig2;
    }

    public class GetDeviceConfig2
    {
        public DeviceConfig2Info deviceInfo;
    }

    public class DeviceConfig2Info
    {
        /// <summary>
        /// 电量(0~100)
        /// </summary>
        public string powerLevel;
    }

    /// <summary>
    /// reqParam of getDeviceConfig2 and getDeviceAbility2: one device and the query type.
    /// </summary>
    public class RequestDevice
    {
        public string deviceId;
        public int type;
    }
}
