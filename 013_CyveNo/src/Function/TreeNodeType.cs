namespace CyveNo
{
    /// <summary>
    /// 树节点类型：CameraItemVM.TreeNodeType / OrganizationDeviceItem.treeNodeType 的取值。
    /// 1 分组，2 直属父节点(组织/区域)，3 设备，99 区域或加载中占位，100 加载更多；
    /// 同一取值有多个名字，是各处代码沿用的叫法。
    /// </summary>
    public static class TreeNodeType
    {
        /// <summary>
        /// 分组节点
        /// </summary>
        public const int Group = 1;
        public const int GROUP = Group;
        public const int SUBGROUP = Group;
        public const int MyGroup = Group;

        /// <summary>
        /// 直属父节点(集团公司/组织)
        /// </summary>
        public const int JiTuanGongSi = 2;
        public const int Organization = JiTuanGongSi;
        public const int OrganBackCtrl = JiTuanGongSi;

        /// <summary>
        /// 设备节点
        /// </summary>
        public const int Device = 3;
        public const int DEVICE = Device;
        public const int Camera = Device;
        public const int camera = Device;
        public const int ComDevice = Device;

        /// <summary>
        /// 国标设备(NVR)节点及其通道
        /// </summary>
        public const int GD = 4;
        public const int GDChannel = 5;
        public const int Channel = GDChannel;

        /// <summary>
        /// 区域(网格)节点
        /// </summary>
        public const int WangGe = 99;
        public const int Region = WangGe;
        public const int ReginBack = WangGe;
        public const int ReginBackCtrl = WangGe;

        /// <summary>
        /// 加载中占位节点("正在获取列表数据...")
        /// </summary>
        public const int LOADING = 99;
        public const int LoadingData = LOADING;
        public const int LOADINGLAST = LOADING;

        /// <summary>
        /// 加载更多节点
        /// </summary>
        public const int LoadMore = 100;
        public const int LOADMORE = LoadMore;
    }

    /// <summary>
    /// 树节点/设备种类
    /// </summary>
    public enum DeviceTypeEnum
    {
        Group = 1,
        Root = 2,
        Device = 3,
        /// <summary>
        /// 国标设备(deviceSource 6)
        /// </summary>
        GBD = 6,
    }

    /// <summary>
    /// 设备来源(deviceSource)
    /// </summary>
    public enum DeviceSource
    {
        IPC统一SDK = 12,
        人脸球机 = 14,
        测试人脸球机 = 15,
        无人机 = 16,
        海康汽车球机 = 17,
        萤石 = 18,
        微消防服务器 = 19,
        级联服务器 = 21,
        /// <summary>
        /// GB35114 国密设备，只有 deviceSource 20 显示 35114 标识
        /// </summary>
        GB35114 = 20,
        ThreeFiveOne14 = GB35114,
    }
}
