/*
 * Holds process-wide static values that are filled once at startup and copied into every telemetry
 * record. CreateModel in TalleViaLogHelper reads the app, device, OS and network fields on each
 * report, and turns any unset string into an empty one.
 */
namespace DrareTra.Helpers
{
    /// <summary>
    /// 埋点日志的公共信息(程序启动时填写，上报时读取)
    /// </summary>
    public class TalleViaCommon
    {
        /// <summary>
        /// 登录用户名
        /// </summary>
        public static string mobileName;
        public static string appId;
        public static int appType;
        public static string appVersion;
        public static string appChannel;
        public static string appAdreessIP;
        public static string appMacId;
        public static string appScreenSize;
        public static string appOSName;
        public static string appOSVersion;
        public static int networkType;
        public static string appResolutionRatio;
        /// <summary>
        /// 接口URL基地址
        /// </summary>
        public static string baseUrl;
        /// <summary>
        /// 默认清晰度
        /// </summary>
        public static ResolutionTypeEnum defaultSettingResolution;
    }
}
