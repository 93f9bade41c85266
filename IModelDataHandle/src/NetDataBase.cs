/*
 * Base for network response data: it holds fields common to each response plus shared static
 * endpoint URLs, which are built once from the BASEURL app setting as https plus a gateway path.
 */
using System.Configuration;

namespace IModelDataHandle
{
    /// <summary>
    /// 网络返回基类
    /// </summary>
    public class NetDataBase
    {
        public string ri;
        public string msg;
        public long requestTime;
        public int statusCode = 0;
        public long requestTimeOut;
        public long tdi = 0;
        public long td = 0;
        /// <summary>
        /// 主机域名
        /// </summary>
        public static string _BaseURLs = "https://" + ConfigurationManager.AppSettings["BASEURL"];
        /// <summary>
        /// 链接URLs
        /// </summary>
        public static string _proURLs = _BaseURLs + "/gw/vcppro";

        /// <summary>
        /// Ai相关接口
        /// </summary>
        public static string _aiproURLs = _BaseURLs + "/gw/proapp";
        /// <summary>
        /// Differs from _aiproURLs only in the letter case of its path.
        /// </summary>
        public static string _proAppURLs = _BaseURLs + "/gw/proApp";

        public int at = 3;

        /// <summary>
        /// 类型标志
        /// </summary>
        public int code = -1;
        /// <summary>
        /// 类型标志
        /// </summary>
        public int type = -1;

        /// <summary>
        /// Does nothing here; subclasses override it for their own setup.
        /// </summary>
        public virtual void Init() { }
    }
}
