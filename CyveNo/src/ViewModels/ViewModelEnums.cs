namespace CyveNo.ViewModels
{
    /// <summary>
    /// 树节点类型(与 TreeNodeType 同值)：1 分组，2 上级分组(组织)，3 设备
    /// </summary>
    public static class NodeType
    {
        public const int Group = 1;
        public const int SuperGroup = 2;
        public const int Device = 3;
    }

    /// <summary>
    /// 添加分组设备树的节点类型(与 TreeNodeType 同值)
    /// </summary>
    public enum TreeNodeModelType
    {
        MYGROUP = 1,
        DEVICE = 3,
        REGION = 99,
        PLACEHOLDER = 100,
        EMPTY = 101,
    }

    /// <summary>
    /// 搜索树节点类型(与 TreeNodeType 同值)
    /// </summary>
    public enum DeviceTreeNodeType
    {
        Device = 3,
        Loading = 99,
        LoadMore = 100,
        NoInformation = 101,
    }

    /// <summary>
    /// 级联树节点类型
    /// </summary>
    public enum ETreeNodeType
    {
        group = 1,
        hiDevice = 3,
        gb28181DeviceType = 4,
    }

    /// <summary>
    /// 预览树节点类型
    /// </summary>
    public enum EnumTreeNodeType
    {
        GroupDevice = 1,
        Device = 3,
        DeviceItem = 3,
    }

    /// <summary>
    /// 设备树目录类型(treeType)
    /// </summary>
    public static class TreeType
    {
        /// <summary>
        /// 我的设备
        /// </summary>
        public const string Personal = "1";
        /// <summary>
        /// 业务树(自定义监控目录)
        /// </summary>
        public const string Domain = "2";
        /// <summary>
        /// 分组/分享设备
        /// </summary>
        public const string Group = "3";
        /// <summary>
        /// 天翼云播分组
        /// </summary>
        public const string CloudRadio = "5";
    }

    /// <summary>
    /// 设备 AI 能力(aiAbilityType)
    /// </summary>
    public enum AbilityTypeEnum
    {
        /// <summary>
        /// 天翼云播
        /// </summary>
        IchboxAbility = 5,
    }

    public static class CommonDefinePar
    {
        /// <summary>
        /// AI 设备树的能力类型(AIDeviceListVM.m_aIAbilityType)
        /// </summary>
        public static class DeviceAbilityType
        {
            public const int CEMARA_ABILITY_NACTIVE = 0;
            public const int CEMARA_ABILITY_CAPTURE = 1;
            public const int CEMARA_ABILITY_AI = 2;
        }
    }

    /// <summary>
    /// 添加分组设备弹窗的页签（AddGroupDeviceCtrl.LeftPanelTabControl 的序号：0 级联，1 我的设备）
    /// </summary>
    public enum AddGroupTab
    {
        EquipmentList = 1,
        CascadeDevice = 0,
    }

    /// <summary>
    /// 消息跳转的目标页面(ContextMenuBase.FindLiveOrCloud)
    /// </summary>
    public static class FindOption
    {
        public const int FindLive = 0;
        public const int FindPlayBack = 2;
    }

    /// <summary>
    /// 监控设置页
    /// </summary>
    public enum MonitorSettingPageType
    {
        AlarmList = 0,
    }

    /// <summary>
    /// 轮巡模式：0 单组，1 多组并行，2 多组串行，3 上一次轮巡
    /// </summary>
    public enum PatrolModelEnum
    {
        SingleMode = 0,
        MultipleMode = 1,
        MultipleConcatenated = 2,
        PatrolLast = 3,
    }

    /// <summary>
    /// 轮巡间隔，取值为下拉框序号
    /// </summary>
    public enum PatrolIntervalEnum
    {
        Second10 = 0,
        Second20,
        Second30,
        Second40,
        Second50,
        Second60,
        Second120,
        Second180,
        Second240,
        Second300,
        Second600,
        Second900,
    }

    /// <summary>
    /// 轮巡次数，取值为下拉框序号
    /// </summary>
    public enum PatrolTimesEnum
    {
        Infinite = 0,
        Times20,
        Times30,
        Times50,
        Times100,
    }

    /// <summary>
    /// 分屏数，取值为下拉框序号
    /// </summary>
    public enum SquaredType
    {
        SingleSplit = 0,
        FourSplit,
        FiveSplit,
        SixSplit,
        EightSplit,
        NineSplit,
        TwelveSplit,
        SixteenSplit,
    }
}
