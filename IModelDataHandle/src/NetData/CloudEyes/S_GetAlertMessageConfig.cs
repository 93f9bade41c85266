/*
 * Alert point config reply whose _ID is the type's full name, namespace included, and whose data
 * is a string.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAlertMessageConfig : NetDataBase
    {
        public static string _ID = typeof(S_GetAlertMessageConfig).ToString();
        public static string _URL = _proURLs + "/alertPoint/selectByUserIdAndDeviceCode";
        public string data;
    }
}
