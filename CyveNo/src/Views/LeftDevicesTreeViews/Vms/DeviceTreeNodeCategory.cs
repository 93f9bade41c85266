namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    /// <summary>
    /// TreeNodeType values of the old tree view models, compared with the int TreeNodeType of a
    /// node: 3 is a device leaf.
    /// </summary>
    public static class DeviceTreeNodeCategory
    {
        public const int TreeNodeItem = 3;
    }
}
