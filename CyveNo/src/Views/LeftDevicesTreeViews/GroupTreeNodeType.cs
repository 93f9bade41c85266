namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// Node types of the group trees (CameraItemVM.TreeNodeType): organisation 1, group 2 and
    /// device 3.
    /// </summary>
    public enum GroupTreeNodeType
    {
        OranizationalNature = 1,
        Group = 2,
        Device = 3
    }
}
