using IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Sdk
{
    /// <summary>
    /// UKey 状态
    /// </summary>
    public enum UkeyStatus
    {
        Success = 0,    //UKey 已认证
        NotReady = -1,  //未插入或未认证
    }

    /// <summary>
    /// 媒体 SDK 接口返回值
    /// </summary>
    public enum StreamSdkResult
    {
        NOERR = 0,
        ERROR = -1,
    }

    /// <summary>
    /// GB35114 UKey 与其媒体 SDK 的状态：认证结果、令牌、同时播放的路数。
    /// UKey 是插在本机的硬件，不在时状态保持 NotReady，GetSdkInfo 返回 ERROR。
    /// </summary>
    public class Media35114Mgr
    {
        private static readonly Media35114Mgr m_Instance = new Media35114Mgr();

        public static UkeyStatus m_UkeyStatus = UkeyStatus.NotReady;

        /// <summary>
        /// 平台对 UKey 的认证结果(含安全等级)
        /// </summary>
        public static S_UkeyAuth m_S_UkeyAuth;

        public static string m_UkeyToken;

        /// <summary>
        /// SDK 记录的正在播放的 35114 设备路数
        /// </summary>
        public static int m_UkeyCurrentPlayCount;

        /// <summary>
        /// UKey 允许同时播放的最大路数
        /// </summary>
        public static int m_UkeyMaxPlayCount;

        public static Media35114Mgr GetInstance()
        {
            return m_Instance;
        }

        /// <summary>
        /// 读取 SDK 的播放路数，UKey 未认证时返回 ERROR
        /// </summary>
        public int GetSdkInfo()
        {
            return m_UkeyStatus == UkeyStatus.Success ? (int)StreamSdkResult.NOERR : (int)StreamSdkResult.ERROR;
        }
    }
}
