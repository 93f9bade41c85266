namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Device tree node; treeNodeType 1 is an organisation and 2 is a device.
    /// </summary>
    public class NetDataDeviceList
    {
        /// <summary>
        /// 归属树类型
        /// </summary>
        public string treeType;

        /// <summary>
        /// 节点类型 1组织 2设备
        /// </summary>
        public int treeNodeType;

        /// <summary>
        /// 当前层级
        /// </summary>
        public int treeNodeLevel;

        /// <summary>
        /// 父级节点
        /// </summary>
        public string parentId;

        /// <summary>
        /// 分析ID流
        /// </summary>
        public string TopIdPath;

        /// <summary>
        /// 流节点名称
        /// </summary>
        public string TopIdPathName;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 设备名
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string deviceModel;

        /// <summary>
        /// 位置
        /// </summary>
        public object location;

        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;

        /// <summary>
        /// 是否可用\0：不可用;1：可用 
        /// </summary>
        public bool onlineStatus;

        /// <summary>
        /// 是否可用云存储\0：不可用;1：可用 
        /// </summary>
        public bool cloudStatus;

        /// <summary>
        /// 三方是否可用标识
        /// </summary>
        public object bandStatus;

        /// <summary>
        /// 设备控制标识
        /// </summary>
        public bool deviceControlStatus;

        /// <summary>
        /// 自动聚焦控制标识
        /// </summary>
        public bool focusControlStatus;

        /// <summary>
        /// 电子变倍控制标识
        /// </summary>
        public bool zoomControlStatus;

        /// <summary>
        /// 厂家
        /// </summary>
        public string factoryId;

        /// <summary>
        /// 是否为主要使用设备
        /// </summary>
        public int? sourceTypeFlag;

        /// <summary>
        /// 设备状态 0离线  1在线
        /// </summary>
        public int status;

        /// <summary>
        /// 水印
        /// </summary>
        public object waterMark;

        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;

        /// <summary>
        /// 三方设备云存储标识（优先）
        /// </summary>
        public bool? picCloudStatus;

        /// <summary>
        /// 设备来源 2-手机;3-萤石;4-国标;16-密钥生
        /// </summary>
        public int deviceSource;

        /// <summary>
        /// 版本信息
        /// </summary>
        public int fwVersion;


        /// <summary>
        /// Defaults to 1 when the value is absent.
        /// </summary>
        public int isDisable = 1;
        /// <summary>
        /// 物联网设备品类（图标按品类区分）
        /// </summary>
        public string categoryId;
        /// <summary>
        /// 视频是否可用：1、4 可看；0 未绑定，2 已退订，3 已过期
        /// </summary>
        public int videoIsDisable;
        /// <summary>
        /// 国标类型
        /// </summary>
        public string gbType;
    }
}
