using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 批量查询低功耗设备唤醒状态应答：请求 reqParam 为 RequestDevice2（deviceIds）。
    /// </summary>
    public class S_BatchGetDidStatus : NetDataBase
    {
        public static string _ID = "batchGetDidStatus";
        public static string _URL = _proURLs + "/device/batchGetDidStatus";

        public BatchGetDidStatusData data;
    }

    public class BatchGetDidStatusData
    {
        /// <summary>
        /// One entry per requested device, in request order.
        /// </summary>
        public List<DidStatus> batchGetDidStatus;
    }

    public class DidStatus
    {
        public string deviceId;
        /// <summary>
        /// 1 唤醒 0 休眠
        /// </summary>
        public int status;
    }
}
