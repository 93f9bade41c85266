/*
 * Reply of the paged iot device status log: each IotStatusLogDto is one entry with its time, text
 * and flags.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// iot设备状态日志（分页）
    /// </summary>
    public class S_GetIotStatusLog : NetDataBase
    {
        /// <summary>
        /// This holds one page, with no total count alongside.
        /// </summary>
        public List<IotStatusLogDto> data;

        public S_GetIotStatusLog()
        {

        }
        //cmd id
        public static string _ID = "getIotStatusLog";
        public static string _URL = _proURLs + "/iot/device/getIotStatusLog";
    }

    /// <summary>
    /// 一条iot设备状态日志
    /// </summary>
    public class IotStatusLogDto
    {
        /// <summary>
        /// This is kept as the server's string, so parse it before sorting or comparing times.
        /// </summary>
        public string createTime;

        public string content;

        /// <summary>
        /// 1 表示异常
        /// </summary>
        public int exception;

        public int alertType;

        /// <summary>
        /// 霸凌告警的类型
        /// </summary>
        public int antiBullyType;

        public string keyWord;
    }
}
