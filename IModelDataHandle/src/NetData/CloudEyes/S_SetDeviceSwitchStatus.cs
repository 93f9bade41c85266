namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 唤醒/休眠低功耗设备应答：请求 reqParam 为 RequestDevice3（status "1" 唤醒）。
    /// </summary>
    public class S_SetDeviceSwitchStatus : NetDataBase
    {
        public static string _ID = "setDeviceSwitchStatus";
        public static string _URL = _proURLs + "/device/setDeviceSwitchStatus";
    }

    /// <summary>
    /// reqParam of setDeviceSwitchStatus: the device and the status asked for.
    /// </summary>
    public class RequestDevice3
    {
        public string deviceId;
        public string status;
    }
}
