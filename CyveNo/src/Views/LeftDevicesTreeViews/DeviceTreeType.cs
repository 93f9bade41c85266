namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// Node types of the device tree (CameraItemVM.TreeNodeType): root 1, region 2 and device
    /// leaf 3.
    /// </summary>
    public enum DeviceTreeType
    {
        RootNode = 1,
        ChildNode = 2,
        LeafNode = 3
    }
}
