/*
 * Reply for the getAppUrl path, whose data is a single string.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAppUrl : NetDataBase
    {
        public static string _ID = "getAppUrl";
        public static string _URL = _proURLs+"/outter/getAppUrl";
        public string data;
    }
}
