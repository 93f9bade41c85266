namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// approval and isAll are strings, not booleans.
    /// </summary>
    public class CascadeCodeList
    {
        /// <summary>
        /// 级联编码
        /// </summary>
        public string cascadeCode;

        /// <summary>
        /// 归属于
        /// </summary>
        public string regionPath;

        /// <summary>
        /// 父亲id
        /// </summary>
        public string pRegionId;

        /// <summary>
        /// 父亲名
        /// </summary>
        public string pRegionName;

        /// <summary>
        /// 是否审批
        /// </summary>
        public string approval;

        /// <summary>
        /// 是否是整个下级
        /// </summary>
        public string isAll;
    }
}
