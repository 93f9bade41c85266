/*
 * Holds one alarm record in public fields: message id, car number, device name and code, time
 * strings, integer type codes, image and download links, and video quality text.
 */
namespace IModelDataHandle
{
    public class Alarm
    {
        public string msgId;
        public string carNum;
        public string carImageUrl;
        public string deviceName;
        public string deviceCode;
        public string time;
        public int type;
        public int alarmType;
        public string alarmMsg;
        public string imageUrl;
        public string alarmTime;
        public string downloadLink;
        public string videoQualityMsg;
        public string videoQualityCode;
    }
}
