/*
 * Single device query reply whose data is a SingleDevice record of names, location, coordinates
 * and status flags.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_QuerySingleDevice : NetDataBase
    {
        public static string _ID = "querySingleDevice";
        public static string _URL = _proURLs + "/device/querySingleDevice";
        public SingleDevice data;
    }

    public class SingleDevice
    {
        public string deviceCode;
        public string deviceName;
        public string deviceType;
        public string location;
        public string factoryId;
        /// <summary>
        /// latitude and longitude are strings and need parsing before any distance or map
        /// calculation.
        /// </summary>
        public string latitude;
        public string longitude;
        /// <summary>
        /// These status flags are nullable, so an unset flag stays null, which is distinct from
        /// false.
        /// </summary>
        public bool? onlineStatus;
        public bool? cloudStatus;
        public bool? picCloudStatus;
        public bool? bandStatus;
        public int deviceSource;//设备来源 0：DMS、1：GB28181、2：IPC 自动入库（私有协议）、3：IPC 通过接口入库(ONVIF)、4：IPC 自动入库(ONVIF)、5：IPC  通过接口入库（私有协议）、6：IPC T10 扫码入库(ONVIF)、7：IPC  T10 扫码入库（私有协议）、8：IPC H60 扫码入库（私有协议）
        /// <summary>
        /// fwVersion and sourceTypeFlag are plain ints that read as 0 when never assigned.
        /// </summary>
        public int fwVersion;
        public int sourceTypeFlag;
    }
}
