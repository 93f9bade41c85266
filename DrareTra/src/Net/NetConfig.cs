/*
 * Holds shared request parameters as mutable static fields, so there is one process-wide value for
 * each and any assignment changes it for every reader.
 */
namespace DrareTra.Net
{
    /// <summary>
    /// 网络请求的公共参数，启动时由主程序(NetRegister)赋值
    /// </summary>
    public class NetConfig
    {
        /// <summary>
        /// None of these fields has an initializer, so each stays null until it is assigned; code
        /// that reads them must run after they are set.
        /// </summary>
        public static string appId;
        public static string appsecret;
        public static string productId;
        public static string publicKey;
        public static string phone;
        public static string appVersion;
        public static string apiVersion;
        public static string roleId;
        public static string jpushDecryptAppsecret;
        public static string smartSpeakerAppId;
        public static string smartSpeakerAppsecret;
        public static string smartSpeakerUsername;
        public static string smartSpeakerPassword;
        public static string tyLoginReturnURL;

        /// <summary>
        /// 客户端类型，1：PC
        /// </summary>
        public static string clientType = "1";

        /// <summary>
        /// 操作系统类型
        /// </summary>
        public static string osType = "windows";
    }
}
