namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// 画质枚举
    /// </summary>
    public enum ResolutionTypeEnum
    {
        /// <summary>
        /// 高清
        /// </summary>
        HD = 0,
        /// <summary>
        /// 标清
        /// </summary>
        BD = 1,
    }
}
