/*
 * Device option change call addressed under _BaseURLs rather than _proURLs, with no response
 * fields.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_ModifyDeviceOption_Pro: NetDataBase
    {
        public static string _ID = "modifyDeviceOption";
        public static string _URL = _BaseURLs + "/gw/pushpro/device/modifyDeviceOption";
    }
}
