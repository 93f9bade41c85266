namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Time window kept as strings.
    /// </summary>
    public class BcTime
    
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;

    }
}
