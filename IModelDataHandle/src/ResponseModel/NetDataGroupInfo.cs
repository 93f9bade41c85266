namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Group node; type and pid are strings.
    /// </summary>
    public class NetDataGroupInfo
    {
        /// <summary>
        /// 节点分组ID
        /// </summary>
        public string id;

        /// <summary>
        /// 节点分组名称
        /// </summary>
        public string name;

        /// <summary>
        /// 节点分组类型
        /// </summary>
        public string type;

        /// <summary>
        /// 分组父类型
        /// </summary>
        public string pid;
    }
}
