namespace CyveNo.Views.LeftDevicesTreeViews.Vms
{
    /// <summary>
    /// treeViewType of a checked tree node: 1 and 2 are region/group nodes, 3 a device.
    /// </summary>
    public enum CheckBoxTreeViewType
    {
        Type_List1 = 1,
        Type_List2 = 2,
        Type_List3 = 3
    }
}
