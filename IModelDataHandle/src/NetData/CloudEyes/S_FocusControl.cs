/*
 * Focus control call whose path ends in setFocal under _proAppURLs.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_FocusControl : NetDataBase
    {
        public static string _ID = "focusControl";
        public static string _URL = _proAppURLs + "/profession/setFocal";
    }
}
