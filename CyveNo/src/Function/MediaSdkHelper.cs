using DrareTra.Helpers;
using CyveNo.ViewModels;

namespace CyveNo.Function
{
    /// <summary>
    /// GB35114 媒体解密 SDK 的初始化检查：35114 设备播放前调用。SDK 初始化成功后由加载方
    /// 调用 SetInit(true)；未初始化时不能播放 35114 设备。
    /// </summary>
    public class MediaSdkHelper
    {
        private static MediaSdkHelper m_Instance;
        private static readonly object m_Lock = new object();

        /// <summary>
        /// SDK 是否已初始化
        /// </summary>
        private bool m_IsInit;

        public static MediaSdkHelper GetInstance()
        {
            lock (m_Lock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new MediaSdkHelper();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 记录 SDK 的初始化结果
        /// </summary>
        public void SetInit(bool isInit)
        {
            m_IsInit = isInit;
        }

        /// <summary>
        /// SDK 已初始化时返回 true；否则记日志并返回 false。block 为要播放的分屏，只用于日志
        /// </summary>
        public bool CheckMediaSdkInit(object block = null)
        {
            if (!m_IsInit)
            {
                LogHelper.WriteLog("35114媒体SDK未初始化，无法播放35114设备" + (block == null ? "" : ":" + block), LogType.Warning);
            }
            return m_IsInit;
        }

        /// <summary>
        /// 同 CheckMediaSdkInit，未初始化时还弹出提示
        /// </summary>
        public bool MsgCheckMediaSdkInit(object block = null)
        {
            if (!CheckMediaSdkInit(block))
            {
                MessageBox_Ext.Show("GB35114媒体组件未初始化，请检查Ukey后重试", "Ukey提示");
                return false;
            }
            return true;
        }
    }
}
