namespace CyveNo
{
    /// <summary>
    /// 树节点类型：CameraItemVM.TreeNodeType / OrganizationDeviceItem.treeNodeType 的取值。
    /// 1 区域/分组，2 带设备的区域(CusDeviceMgr 按 havDevice 给 1 或 2)，3 设备，99 加载中占位，
    /// 100 加载更多(TreeDataManager)；同一取值有多个名字，是各处代码沿用的叫法，各名字的取值
    /// 与留在构建外的同名文件在同一处写的数字一致。
    /// </summary>
    public static class TreeNodeType
    {
        public const int GROUP = 1;
        public const int MyGroup = GROUP;
        public const int JiTuanGongSi = GROUP;

        public const int SUBGROUP = 2;
        public const int WangGe = SUBGROUP;
        public const int Region = WangGe;
        public const int ReginBack = WangGe;

        /// <summary>
        /// AI 设备树(AIDeviceMgr)的分组节点
        /// </summary>
        public const int Organization = 2;

        /// <summary>
        /// 设备节点
        /// </summary>
        public const int Device = 3;
        public const int DEVICE = Device;
        public const int Camera = Device;
        public const int camera = Device;
        public const int ComDevice = Device;
        public const int Channel = Device;

        /// <summary>
        /// 加载中占位节点("正在获取列表数据...")
        /// </summary>
        public const int LOADING = 99;
        public const int LoadingData = LOADING;
        public const int LOADINGLAST = LOADING;
        public const int Group = LOADING;
        public const int OrganBackCtrl = LOADING;
        public const int GD = LOADING;

        /// <summary>
        /// 加载更多节点
        /// </summary>
        public const int LoadMore = 100;
        public const int LOADMORE = LoadMore;
        public const int ReginBackCtrl = LoadMore;
        public const int GDChannel = LoadMore;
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
        /// GB35114 国密设备(deviceSource 20)，播放要 Ukey，同 DeviceSource.GB35114
        /// </summary>
        GBD = 20,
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
