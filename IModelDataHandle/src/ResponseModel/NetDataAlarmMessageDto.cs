/*
 * Alarm message with time, type, path, name, device code and object id, all as strings.
 */
namespace IModelDataHandle.ResponseModel
{
    public class NetDataAlarmMessageDto
    {
        public string time;
        public string type;
        public string path;
        public string name;
        public string deviceCode;
        public string objectId;
    }
}
