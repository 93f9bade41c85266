/*
 * Token reply shape whose _URL is a fixed absolute address, so it does not depend on any base-URL
 * prefix.
 */
namespace IModelDataHandle.NetData.AlroRen
{
    public class S_GetToken_Pro : NetDataBase
    {
        public static string _ID = "getToken";
        public static string _URL = "http://203.0.113.10:18082/openapi/login/getToken";
        public string message;
        public NetDataGetTokenDto data;
    }
}
