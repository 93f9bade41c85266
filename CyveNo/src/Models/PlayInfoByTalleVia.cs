namespace CyveNo.Models
{
    /// <summary>
    /// 选择设备播放时上报埋点的附加信息(序列化为 JSON 放在埋点的扩展字段)
    /// </summary>
    public class PlayInfoByTalleVia
    {
        public string id;
        /// <summary>
        /// 请求ID(id 去掉 '-')
        /// </summary>
        public string reqId;
        public string deviceCode;
        public string deviceSource;
        /// <summary>
        /// 操作时间戳(毫秒)
        /// </summary>
        public string operatorTime;
        /// <summary>
        /// 埋点日志版本
        /// </summary>
        public string logVersion;
    }
}
