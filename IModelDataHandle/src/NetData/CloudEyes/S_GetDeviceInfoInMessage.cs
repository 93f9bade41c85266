/*
 * Reply giving device state for message views, held in one DeviceInfo object declared in this
 * file.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetDeviceInfoInMessage : NetDataBase
    {
        public static string _ID = "getDeviceInfoInMessage";
        public static string _URL = _proURLs + "/device/getDeviceInfoInMessage";
        public DeviceInfo data;
    }

    /// <summary>
    /// onlineStatus and cloudStatus are plain bools, so an unset value reads as false, unlike the
    /// nullable flags of SingleDevice.
    /// </summary>
    public class DeviceInfo
    {
        public string deviceCode;
        public int deviceSource;
        public bool onlineStatus;
        public bool cloudStatus;
        public int fwVersion;
        public int sourceTypeFlag;
        public int treeType;
    }
}
