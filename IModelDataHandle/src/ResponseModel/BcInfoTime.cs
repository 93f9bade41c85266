namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Start and end of one broadcast time window, kept as strings.
    /// </summary>
    public class BcInfoTime 
    {
        /// <summary>
        /// 广播时间组
        /// </summary>
        public string startTime;

        /// <summary>
        /// 广播时间组
        /// </summary>
        public string endTime;
    }
}
