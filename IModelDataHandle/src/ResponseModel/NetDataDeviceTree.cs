namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Here type 1 is a device and 2 is an organisation, the opposite of treeNodeType in
    /// NetDataDeviceList.
    /// </summary>
    public class NetDataDeviceTree
    {
        /// <summary>
        /// 子节点数 
        /// </summary>
        public bool hasChildren;
        /// <summary>
        /// 节点名
        /// </summary>
        public string name;
        /// <summary>
        /// 分组id
        /// </summary>
        public string id;
        /// <summary>
        /// 类型，1为设备，2为组织
        /// </summary>
        public int type;

        /// <summary>
        /// Counts are object because their JSON type varies.
        /// </summary>
        public object deviceCount;

        public object onlineDeviceCount;

        /// <summary>
        /// 行政区域编码
        /// </summary>
        public string regionCode;
    }
}
