namespace CyveNo.Views
{
    /// <summary>
    /// 树节点类型（CameraItemVM.TreeNodeType 的取值）
    /// </summary>
    public static class TreeNodeTypeEnum
    {
        /// <summary>
        /// "加载更多"节点，见 TreeDataManager.CreatIsLoadingMoreNode
        /// </summary>
        public const int MoreLoad = 100;
    }

    /// <summary>
    /// 树节点类型
    /// </summary>
    public enum eTreeNodeType
    {
        /// <summary>
        /// 摄像头设备节点（CameraItemVM.TreeNodeType 为 3）
        /// </summary>
        TYPE_CAMERA = 3
    }
}
