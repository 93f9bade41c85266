using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// Abilities of a low-power (AOV) or radar device. The request is one form field, reqParam,
    /// holding a RequestDevice as JSON.
    /// </summary>
    public class S_GetDeviceAbility2 : NetDataBase
    {
        public static string _ID = "getDeviceAbility2";
        public static string _URL = _proURLs + "/device/getDeviceAbility2";

        public GetDeviceAbility2Data data;
    }

    public class GetDeviceAbility2Data
    {
        /// <summary>
        /// One entry per requested device.
        /// </summary>
        public List<GetDeviceAbility2> getDeviceAbility2;
    }

    public class GetDeviceAbility2
    {
        public DeviceAbility2Ai ai;
        public DeviceAbility2Info deviceInfo;
    }

    public class DeviceAbility2Ai
    {
        /// <summary>
        /// 1：低功耗(AOV)设备
        /// </summary>
        public int aovAbility;
    }

    public class DeviceAbility2Info
    {
        /// <summary>
        /// 非 0：可唤醒
        /// </summary>
        public int awakeAbility;
        /// <summary>
        /// 固件版本
        /// </summary>
        public string fwerVersion;
    }
}
