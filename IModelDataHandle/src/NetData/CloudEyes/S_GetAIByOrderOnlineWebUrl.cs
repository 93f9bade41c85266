/*
 * Command id, endpoint and reply for the online ordering page; data holds only the address string.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 在线订购页面的地址
    /// </summary>
    public class S_GetAIByOrderOnlineWebUrl : NetDataBase
    {
        /// <summary>
        /// 订购页面地址
        /// </summary>
        public string data;

        public S_GetAIByOrderOnlineWebUrl()
        {

        }
        //cmd id
        public static string _ID = "getAIByOrderOnlineWebUrl";
        /// <summary>
        /// This path sits under /app, not under /device like most endpoints here.
        /// </summary>
        public static string _URL = _proURLs + "/app/getAIByOrderOnlineWebUrl";
    }
}
