/*
 * Alert message row as string auto-properties. Unlike AlertInfo.AlertInfoDto, which uses fields,
 * alertType and alertSource are strings here rather than nullable ints.
 */
using IModelDataHandle.ResponseModel.AI;

namespace IModelDataHandle.ResponseModel.AlertInfo
{
    public class MsgDataSortDto
    {
        public string id { get; set; }
        public string deviceCode { get; set; }
        public string content { get; set; }
        public string alertType { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string deviceName { get; set; }
        public string msg_req_no { get; set; }
        public string featureId { get; set; }
        public string alertSource { get; set; }
    }
}
