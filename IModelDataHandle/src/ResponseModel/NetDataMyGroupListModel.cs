namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 我的分享列表 模型
    /// </summary>
    public class NetDataMyGroupListModel
    {

        /// <summary>
        /// regionCode
        /// </summary>
        public string regionCode;

        /// <summary>
        /// 分组id
        /// </summary>
        public int groupId;

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName;

        /// <summary>
        /// 设备数量
        /// </summary>
        public int deviceCount;

    }
}
