namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// Node types of the cascade (monitoring directory) tree: root directory, group and device,
    /// the TreeNodeType values 1, 2 and 3.
    /// </summary>
    public enum DeviceTypeEnum
    {
        Root = 1,
        Group = 2,
        Device = 3
    }
}
