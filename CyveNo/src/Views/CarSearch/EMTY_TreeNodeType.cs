namespace CyveNo.Views.CarSearch
{
    /// <summary>
    /// 车辆抓拍设备树的节点类型（TreeNodeType 的取值）
    /// </summary>
    public enum EMTY_TreeNodeType
    {
        /// <summary>
        /// 摄像机
        /// </summary>
        CAMERA = 3,
    }
}
