/*
 * Reply of the device filter count request; data holds the count reached so far.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 设备筛选总数应答；finish 为 false 时统计尚未完成
    /// </summary>
    public class S_DeviceFilterCount : NetDataBase
    {
        public DeviceFilterCountDto data;

        //cmd id
        public static string _ID = "deviceFilterCount";
        public static string _URL = _proURLs + "/deviceFilter/count";
    }

    public class DeviceFilterCountDto
    {
        public long count;
        /// <summary>
        /// While false, treat count as provisional; only true marks the figure as final.
        /// </summary>
        public bool finish;
    }
}
