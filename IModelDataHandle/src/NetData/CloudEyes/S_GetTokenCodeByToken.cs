namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 用 accessToken 换取一次性 tokenCode 的应答(交给解码器登录用)
    /// </summary>
    public class S_GetTokenCodeByToken : NetDataBase
    {
        public string data;

        public static string _ID = "getTokenCodeByToken";
        public static string _URL = _proURLs + "/user/getTokenCodeByToken";
    }
}
