namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Local record; its times are strings.
    /// </summary>
    public class NetDataLocalRecord
    {
        /// <summary>
        /// 记录文件名
        /// </summary>
        public string recordName;

        /// <summary>
        /// 记录 开始时间
        /// </summary>
        public string beginTime;

        /// <summary>
        /// 记录结束时间
        /// </summary>
        public string endTime;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;
    }
}
