namespace CyveNo.Views.FaceAI
{
    /// <summary>
    /// AI设备树的层级（CameraItemVM.TreeNodeType 的取值）
    /// </summary>
    public static class AITreeHierarchy
    {
        /// <summary>
        /// 设备所属的分组（组织/区域）
        /// </summary>
        public const int GROUP = CyveNo.TreeNodeType.Organization;

        /// <summary>
        /// 设备
        /// </summary>
        public const int DEVICE = CyveNo.TreeNodeType.Device;
    }
}
