/*
 * Inspection record listed in deviceRoundDto.data: record id, date-time string, and video quality
 * code and message.
 */
namespace IModelDataHandle.ResponseModel
{
    public class InspectionRecord
    {
        public string recordId;
        public string dateTime;
        public string videoQualityCode;
        public string videoQualityMsg;
    }
}
