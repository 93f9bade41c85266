namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 用一次性 tokenCode 换回 accessToken 的应答(免登录拉起时使用)
    /// </summary>
    public class S_GetTokenByTokenCode : NetDataBase
    {
        public string data;

        public static string _ID = "getTokenByTokenCode";
        public static string _URL = _proURLs + "/user/getTokenByTokenCode";
    }
}
