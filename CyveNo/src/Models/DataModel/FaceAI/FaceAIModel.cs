namespace CyveNo.Models.DataModel.FaceAI
{
    /// <summary>
    /// 百炼获取设备状态
    /// </summary>
    public enum FaceSettingStatus
    {
        /// <summary>
        /// NotSent is 0 and the rest follow as 1, 2 and 3.
        /// </summary>
        NotSent = 0,
        Sending,
        Success,
        Failed,
        /// <summary>
        /// 未下发(同 NotSent)
        /// </summary>
        None = NotSent
    }
    /// <summary>
    /// 设备操作状态
    /// </summary>
    public enum OpeartorStatus
    {
        /// <summary>
        /// 无操作
        /// </summary>
        None = -1,
        /// <summary>
        /// 发送消息
        /// </summary>
        Sent=0,
        /// <summary>
        /// Value 1 is unused between Sent and Cancel.
        /// </summary>
        Cancel=2,
        Retry = 3,
    }
}
