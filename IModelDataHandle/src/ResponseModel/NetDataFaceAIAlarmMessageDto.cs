/*
 * Face alarm row of GetAlarmMsgList.Alarms: message id, two image links, similarity as a string,
 * device name and code, time and id.
 */
namespace IModelDataHandle.ResponseModel
{
    public class NetDataFaceAIAlarmMessageDto
    {
        public string msgId;

        public string catchPatImageUrl;

        public string imageUrl;

        public string similarity;

        public string deviceName;

        public string deviceCode;

        public string time;

        public string id;
    }
}
