namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 播报设备树的节点类型（CameraItemVM.TreeNodeType / CheckBoxParas.treeViewType 的取值）
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// 分组
        /// </summary>
        Group = 1,

        /// <summary>
        /// 设备所属的组织/区域
        /// </summary>
        CameraGroup = 2,

        /// <summary>
        /// 设备
        /// </summary>
        Device = 3,
    }
}
