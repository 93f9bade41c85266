/*
 * Detail of one car alarm message as top-level fields: image addresses, carNum, device, time,
 * person and remark.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarAlarmMsgDetail : NetDataBase
    {
        public static string _ID = "getCarAlarmMsgDetail";
        public static string _URL = _aiproURLs + "/car/getCarAlarmMsgDetail";
        public string msgId;
        public string carImageUrl;
        public string carNum;
        public string bgImageUrl;
        public string deviceName;
        public string deviceCode;
        public string time;
        /// <summary>
        /// type is an int here, unlike the string type field of S_GetCarDetail.
        /// </summary>
        public int type;
        public string userName;
        public string remark;
    }
}
