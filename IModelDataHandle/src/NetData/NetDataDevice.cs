/*
 * Declares reply models for device calls on the service base: renaming, firmware checks and
 * upgrades, upgrade progress, cloud packages, reboot and unbinding.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData
{
    /// <summary>
    /// 修改名称
    /// </summary>
    public class S_ChangeDeviceName : NetDataBase
    {
        /// <summary>
        /// This _ID keeps the ".do" suffix of its path, so listeners must use the full
        /// "changeDeviceName.do" string.
        /// </summary>
        public static string _ID = "changeDeviceName.do";
        public static string _URL = _BaseURLs + "/app/device/changeDeviceName.do";
    }

    /// <summary>
    /// 检查是否有新固件
    /// </summary>
    public class S_CheckNewFirmware : NetDataBase
    {
        public static string _ID = "checkNewFirmware";
        public static string _URL = _BaseURLs + "/app/v2/device/checkNewFirmware";
        /// <summary>
        /// The firmware check reply gives a flag plus the current and new version strings.
        /// </summary>
        public bool hasNewVersion;
        public string currentVersion;
        public string newVersion;
    }

    /// <summary>
    /// 检查当前固件升级进度
    /// </summary>
    public class S_CheckSchedule : NetDataBase
    {
        public static string _ID = "checkSchedule";
        public static string _URL = _BaseURLs + "/app/v2/device/checkSchedule";
        /// <summary>
        /// Upgrade progress as an int; it reads 0 when the reply leaves it out.
        /// </summary>
        public int progress;
    }

    public class S_PackageList : NetDataBase
    {
        public static string _ID = "getPackageList";
        public static string _URL = _BaseURLs + "/app/order/cloud/getPackageList";
        /// <summary>
        /// The package list reply sits in a single NetDataPackage object.
        /// </summary>
        public NetDataPackage data;
    }

    /// <summary>
    /// 设备重启
    /// </summary>
    public class S_RebootDevice : NetDataBase
    {
        public static string _ID = "rebootDevice";
        public static string _URL = _BaseURLs + "/app/v2/common/rebootDevice";
    }

    /// <summary>
    /// 确认开始升级
    /// </summary>
    public class S_ReqForUpgrade : NetDataBase
    {
        public static string _ID = "reqForUpgrade";
        public static string _URL = _BaseURLs + "/app/v2/device/reqForUpgrade";
    }

    /// <summary>
    /// 解绑
    /// </summary>
    public class S_UnbindDevice : NetDataBase
    {
        public static string _ID = "unbindDevice";
        public static string _URL = _BaseURLs + "/app/device/unbindDevice";
    }
}
