using System;
using System.Collections.Generic;
using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.UserInfors;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Live-play figures of each device (by device code): when opening began, when the first
    /// picture or the failure came, and the outcome, written to the log as the device's live data
    /// target. A tile that closes drops the device's entries.
    /// </summary>
    public static class TalleviaReport
    {
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        public static Dictionary<string, DateTime> dtEnd = new Dictionary<string, DateTime>();

        /// <summary>
        /// Opening states start the clock; the first success or failure after it stops the clock
        /// and writes the figures (state, success, failures so far, seconds taken, layout mode and
        /// the caller's scene).
        /// </summary>
        public static void LiveDataTargetReport(PlayerStateTypeEnum state, UserInfor playInfo, bool playSuccess, int playFailTimes, int mode, int scene)
        {
            string uid = playInfo?.uid;
            if (string.IsNullOrWhiteSpace(uid))
            {
                return;
            }
            lock (dtBegin)
            {
                switch (state)
                {
                    case PlayerStateTypeEnum.Opening:
                    case PlayerStateTypeEnum.PlayStart:
                        dtBegin[uid] = DateTime.Now;
                        dtEnd.Remove(uid);
                        return;
                    case PlayerStateTypeEnum.Playing:
                    case PlayerStateTypeEnum.PlayError:
                    case PlayerStateTypeEnum.TimeOut:
                        break;
                    default:
                        return;
                }
                // Only the first outcome after an opening is reported.
                if (!dtBegin.ContainsKey(uid) || dtEnd.ContainsKey(uid))
                {
                    return;
                }
                dtEnd[uid] = DateTime.Now;
                double seconds = (dtEnd[uid] - dtBegin[uid]).TotalSeconds;
                LogHelper.WriteLog(string.Format("直播数据指标 设备:{0} 状态:{1} 成功:{2} 失败次数:{3} 耗时:{4:F2}s 模式:{5} 场景:{6}",
                    uid, state, playSuccess, playFailTimes, seconds, mode, scene), LogType.Info);
            }
        }
    }
}
