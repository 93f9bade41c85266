/*
 * A region code with device and online device counts, both stored as strings.
 */
namespace IModelDataHandle
{
    /// <summary>
    /// 带统计的区域类
    /// </summary>
    public class WithStatistic
    {
        public string regionCode;
        public string deviceCount;
        public string onlineDeviceCount;
    }
}
