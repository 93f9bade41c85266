namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Ai预警消息列表
    /// </summary>
    public class NetDataAlarmAIMessageDto
    {
        /// <summary>
        /// 预警时间
        /// </summary>
        public string behaviorDate;

        /// <summary>
        /// 分组全路径
        /// </summary>
        public string devicePath;

        /// <summary>
        /// 设备名
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 对象存储ID加密
        /// </summary>
        public string imageOosContainerIdObjectIdEncrypt;
    }
}
