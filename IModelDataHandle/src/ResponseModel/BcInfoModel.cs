/*
 * Record held by GetBCInfo.bcInfo and listed in GetBcList.bcList. It carries ids, an audio link,
 * container and object ids, device, success and failure counts, and a BcInfoDetailModel device
 * list. startTime and updateTime are nullable longs, while createTime and endTime are strings.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class BcInfoModel
    {
        public long id;

        public string appId;

        public string audioUrl;

        public string containerId;

        public string createTime;

        public string endTime;

        public int? failNum;

        public string objectId;

        public int? occupyStatus;

        public int? deviceNum;

        public string phone;

        public double? playDuration;

        public string policyId;

        public long? startTime;

        public int? successNum;

        public long? updateTime;

        public List<BcInfoDetailModel> deviceList;

        public int? userId;
    }
}
