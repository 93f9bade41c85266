/*
 * Shares the endpoint of S_UpdateRegionAllDeviceSwitch under its own _ID, which keeps menu-driven
 * replies separate.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 目录右键菜单：一键开关目录下全部设备的告警应答。
    /// </summary>
    public class S_UpdateRegionAllDeviceSwitchFromMenu : NetDataBase
    {
        public static string _ID = "updateRegionAllDeviceSwitchFromMenu";
        public static string _URL = _proURLs + "/alert/conf/updateRegionAllDeviceSwitch";
    }
}
