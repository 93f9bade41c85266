/*
 * Alert message as string auto-properties, the same shape as MsgDataSortDto. A class with the same
 * name in the AlertInfo namespace uses fields and nullable ints, so check which namespace is
 * imported.
 */
using IModelDataHandle.ResponseModel.AI;

namespace IModelDataHandle.ResponseModel
{
    public class AlertInfoDto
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
