namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// Node types of the device list's tree (CameraItemVM.TreeNodeType): a directory, a partial
    /// directory (group) and a camera, the 1, 2 and 3 the other tree views test.
    /// </summary>
    public enum TreeViewNodeType
    {
        NODE_DIR = 1,
        NODE_PARTDIR = 2,
        NODE_CAMERA = 3
    }
}
