namespace IModelDataHandle.ResponseModel.AlertInfo
{
    /// <summary>
    /// Typed version of AlertInfoDto, with integer alert type and alert source.
    /// </summary>
    public class AlertInfoDto
    {
        public string id;
        public string deviceCode;
        public string content;
        public int? alertType;
        public string createTime;
        public string updateTime;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 消息Id
        /// </summary>
        public string msg_req_no;

        /// <summary>
        /// 人脸库消息特征ID
        /// </summary>
        public string featureId;

        /// <summary>
        /// 预警来源 3国标
        /// </summary>
        public int? alertSource;
    }
}
