namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    /// <summary>
    /// 第三方应用单点登录应答，请求带 thirdAppId 与 menuUrl，返回要打开的页面地址
    /// </summary>
    public class S_LoginWithOutRedirect : NetDataBase
    {
        /// <summary>
        /// 页面地址
        /// </summary>
        public string data;

        //cmd id
        public static string _ID = "loginWithOutRedirect";
        public static string _URL = _proURLs + "/sso/loginWithOutRedirect";
    }
}
