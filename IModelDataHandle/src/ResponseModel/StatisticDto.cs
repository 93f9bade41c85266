namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// One day's person counts; time is a string.
    /// </summary>
    public class StatisticDto
    {
        /// <summary>
        /// 总人数
        /// </summary>
        public int totalPersonNum;

        /// <summary>
        /// 新增人
        /// </summary>
        public int newPersonNum;

        /// <summary>
        /// 日期
        /// </summary>
        public string time;
    }
}
