namespace IModelDataHandle.RequestModel
{
    /// <summary>
    /// 导出消息报警邮件请求模型
    /// </summary>
    public class ReqExportMsgAlarmEmailModel
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        public string startTime;

        /// <summary>
        /// 截止日期
        /// </summary>
        public string endTime;

        /// <summary>
        /// 输入邮箱
        /// </summary>
        public string emails;

        /// <summary>
        /// 设备信息查询
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 刷新
        /// </summary>
        public bool isFlush;
    }

    /// <summary>
    /// 获取消息报警AI分页数据请求模型
    /// </summary>
    public class ReqGetAlarmAIMessageModel
    {

        /// <summary>
        /// 消息报警开始日期
        /// </summary>
        public string startTime;

        /// <summary>
        /// 消息报警截止日期
        /// </summary>
        public string endTime;

        /// <summary>
        /// 分页
        /// </summary>
        public string pageNo;

        /// <summary>
        /// 分页数量
        /// </summary>
        public string pageSize;

        /// <summary>
        /// 选择设备
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 刷新
        /// </summary>
        public bool isFlush;

        /// <summary>
        /// 是否获取历史消息
        /// </summary>
        public bool IsHisData;
    }

    /// <summary>
    /// 获取消息报警设备列表请求模型
    /// </summary>
    public class ReqGetMsgAlarmDeviceListModel
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public string groupId;

        /// <summary>
        /// 分页
        /// </summary>
        public string pageNo;

        /// <summary>
        /// 分页数量
        /// </summary>
        public string pageSize;
    }

    /// <summary>
    /// 修改设备开关请求模型
    /// </summary>
    public class ReqModifyDeviceOptionModel
    {
        /// <summary>
        /// 设备列表
        /// </summary>
        public string deviceList;

        /// <summary>
        /// 开关状态： 0关 1开
        /// </summary>
        public string optionStatus;
    }
}
