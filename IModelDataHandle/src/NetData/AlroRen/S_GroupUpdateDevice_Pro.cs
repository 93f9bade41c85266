/*
 * Reply for the insertGroupDeviceInfo call. groupId is typed object, so it is not tied to a number
 * or a string.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GroupUpdateDevice_Pro: NetDataBase
    {
        public static string _ID = "insertGroupDeviceInfo";
        public static string _URL = _proURLs + "/groupUser/insertGroupDeviceInfo";
        public object groupId;
    }
}
