/*
 * Call for the clearAllDeviceStatusCache path under _proURLs, carrying no response fields.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_ClearAllDeviceStatusCache : NetDataBase
    {
        public static string _ID = "ClearAllDeviceStatusCache";
        public static string _URL = _proURLs + "/region/clearAllDeviceStatusCache";
    }
}
