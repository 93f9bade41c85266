/*
 * Reply for the appList path under outter, carrying its results in one PageResult object.
 */
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAppList : NetDataBase
    {
        public static string _ID = "appList";
        public static string _URL = _proURLs + "/outter/appList";
        public PageResult data;
    }
}
