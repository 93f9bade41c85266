namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// One device of the industry tree found by its device code; the search result tree takes the
    /// same fields from it as from NetDataQueryDeviceList. Flags typed bool? stay null when the
    /// server omits them.
    /// </summary>
    public class QueryIndustryTreeDeviceByDeviceCodeDevice
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 排序游标
        /// </summary>
        public object sortArr;
        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;
        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;
        /// <summary>
        /// 在线状态 true 在线
        /// </summary>
        public bool? onlineStatus;
        /// <summary>
        /// 云存储状态 true 开启
        /// </summary>
        public bool? cloudStatus;
        /// <summary>
        /// 图片云存储状态 true 开启
        /// </summary>
        public bool? picCloudStatus;
        /// <summary>
        /// 设备来源
        /// </summary>
        public int deviceSource;
        /// <summary>
        /// 固件版本
        /// </summary>
        public int fwVersion;
        /// <summary>
        /// 0 绑定设备 1云服务，2共享设备
        /// </summary>
        public int sourceTypeFlag;
    }
}
