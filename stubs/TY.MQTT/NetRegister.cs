// Stand-in for TY.MQTT, the client's MQTT push module, which is not among the parts: the two calls
// App makes at start-up. It connects to no broker; it keeps the address the program sets.
namespace TY.MQTT.Net
{
    public class NetRegister
    {
        public static bool IsRegistered { get; private set; }

        /// <summary>
        /// 注册MQTT消息的处理
        /// </summary>
        public static void Init()
        {
            IsRegistered = true;
        }
    }
}

namespace TY.MQTT.Net.NetData
{
    public class MQTT_ResetUrl
    {
        /// <summary>
        /// MQTT服务所在的主机
        /// </summary>
        public static string BaseUrl { get; private set; }

        /// <summary>
        /// 按主机域名重设MQTT服务地址
        /// </summary>
        public static void ResetUrl(string baseUrl)
        {
            BaseUrl = baseUrl;
        }
    }
}
