namespace IModelDataHandle.ResponseModel.AlertInfo
{
    /// <summary>
    /// 告警信息后台维护统计
    /// </summary>
    public class MsgNotReadTotalCountDto
    {
        /// <summary>
        /// 告警信息未读总数
        /// </summary>
        public int? notReadTotalCount;
    }
}
