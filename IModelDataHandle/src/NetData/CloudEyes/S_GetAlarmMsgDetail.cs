/*
 * Detail of one face alarm message, flattened into top-level string fields: three image addresses,
 * similarity, device name and code, time, and person details.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAlarmMsgDetail : NetDataBase
    {
        public static string _ID = "getAlarmMsgDetail";
        public static string _URL = _aiproURLs + "/face/getAlarmMsgDetail";
        public string msgId;
        public string catchPatImageUrl;
        public string imageUrl;
        public string bgImageUrl;
        /// <summary>
        /// similarity is a string, so it has to be parsed before any numeric comparison or
        /// threshold check.
        /// </summary>
        public string similarity;
        public string deviceName;
        public string deviceCode;
        public string time;
        public string userName;
        public string remark;
        /// <summary>
        /// 人脸告警类型，"1" 黑名单 "2" 陌生人
        /// </summary>
        public string faceType;
    }
}
