namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    /// <summary>
    /// 获取第三方应用（AR地图客户端）登录用的 TGC 应答，请求带 thirdAppId
    /// </summary>
    public class S_GetTgc : NetDataBase
    {
        /// <summary>
        /// TGC
        /// </summary>
        public string data;

        //cmd id
        public static string _ID = "getTgc";
        public static string _URL = _proURLs + "/sso/getTgc";
    }
}
