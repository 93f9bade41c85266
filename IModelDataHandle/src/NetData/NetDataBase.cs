using DrareTra.Helpers;
using DrareTra.Net;

namespace IModelDataHandle.NetData
{
    /// <summary>
    /// 值服务对象基类
    /// </summary>
    public class NetDataBase : IModelDataHandle.NetDataBase
    {
        /// <summary>
        /// 获取登录token模型
        /// </summary>
        public NetDataGetTokenDto tokenDto = null;

        /// <summary>
        /// 接口URL基地址(服务版)
        /// </summary>
        public static string _BaseURLs
        {
            get
            {
                // Reads the setting on every access, so it must hold a host with no scheme; a
                // trailing slash would leave a double slash before each endpoint path.
                return "https://" + ConfigHelper.GetAppSetting("BaseURLs");
            }
        }

        /// <summary>
        /// 接口URL基地址(开放版)
        /// </summary>
        public static string _proURLs
        {
            get
            {
                // Same rule as _BaseURLs, but reads the BaseProURLs setting used by the
                // open-edition endpoints.
                return "https://" + ConfigHelper.GetAppSetting("BaseProURLs");
            }
        }
    }
}
