/*
 * Single sign-on call at a fixed absolute address, carrying no response fields.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_OpenSso_Pro : NetDataBase
    {
        public static string _ID = "openSso";
        public static string _URL = "http://203.0.113.10:18082/index.php?_url=admin/account/openSso";
    }
}
