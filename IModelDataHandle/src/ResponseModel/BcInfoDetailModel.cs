/*
 * Per-device entry in BcInfoModel.deviceList: code, name, online flag, nullable send status, sound
 * and ids, a long createTime and a nullable long updateTime.
 */
namespace IModelDataHandle.ResponseModel
{
    public class BcInfoDetailModel
    {
        public string deviceCode;

        public string deviceName;
        
        public bool onlineStatus;

        public int? sendStatus;

        public long createTime;

        public string deviceVersion;

        public int? haveSound;

        public int? id;
        
        public int? opt;

        public int? taskId;

        public long? updateTime;
    }
}
