using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Scheduled broadcast detail; status 1 is disabled and 2 is enabled.
    /// </summary>
    public class S_BCFixed 
    {
        public string bcName;

        /// <summary>
        /// 定时广播播放时间列表
        /// </summary>
        public List<BcTime> bcTimeList;

        public string createTime;

        /// <summary>
        /// 定时广播设备列表
        /// </summary>
        public List<DeviceInfo> deviceList;

        /// <summary>
        /// 定时广播设备列表数量
        /// </summary>
        public int deviceNum;

        public string endDate;

        /// <summary>
        /// 定时广播文件列表
        /// </summary>
        public List<Media> mediaList;

        public string phone;


        /// <summary>
        /// 播放类型
        /// </summary>
        public int playType;

        /// <summary>
        /// 开始日期
        /// </summary>
        public string startDate;

        /// <summary>
        /// 状态 1是禁用 2是启用
        /// </summary>
        public int status;

        public string updateTime;

        public int successNum;

        public int failNum;
    }
}
