namespace CyveNo.Views.IOT.VM
{
    /// <summary>
    /// 联动摄像头在树节点中的类型（CameraItemVM.TreeNodeType 的取值）
    /// </summary>
    public enum ChannelTreeItemTypeEnum
    {
        /// <summary>
        /// 普通设备节点
        /// </summary>
        Normal = 3,
    }
}
