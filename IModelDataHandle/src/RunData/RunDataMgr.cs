/*
 * Static runtime state: login info, current device and video-date strings, and two counters. Init
 * clears login and registers LoginCB with EventMgr for S_Login._ID, so login stays null until that
 * event arrives. LoginCB stores the argument and copies its mobileName into TalleViaCommon.
 */
using DrareTra.Event;

namespace IModelDataHandle.RunData
{
    /// <summary>
    /// 运行时数据管理
    /// </summary>
    public class RunDataMgr
    {
        /// <summary>
        /// 登录信息
        /// </summary>
        public static NetData.Common.S_Login login;

        public static string CurrentDeviceName;
        public static string CurrentDeviceCode;
        public static string CurrentCloudVideoDate;
        public static int convergeNum;

        /// <summary>
        /// 视频集中监控的智能路数总数（视频集中监控统计应答中的总数）
        /// </summary>
        public static int smartNum;

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            login = null;
            EventMgr.AddListener(NetData.Common.S_Login._ID, LoginCB);
        }

        /// <summary>
        /// 登录回调
        /// </summary>
        static void LoginCB(object pArg)
        {
            login = pArg as NetData.Common.S_Login;
            // Expects an S_Login argument; for any other type the as-cast gives null and reading
            // mobileName throws.
            DrareTra.Helpers.TalleViaCommon.mobileName = login.mobileName;
        }
    }
}
