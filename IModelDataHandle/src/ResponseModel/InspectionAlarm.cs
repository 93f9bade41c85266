/*
 * Inspection alarm: image link, date-time string, and video quality code and message.
 */
namespace IModelDataHandle.ResponseModel
{
    public class InspectionAlarm
    {
        public string imageUrl;
        public string dateTime;
        public string videoQualityCode;
        public string videoQualityMsg;
    }
}
