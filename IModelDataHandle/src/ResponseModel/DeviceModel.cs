/*
 * Device row of GetGroupDeviceInfo.deviceList. It holds code, name, group id, model, string
 * coordinates, an online flag, nullable sound and id, long create and update times, and
 * videoIsDisable.
 */
namespace IModelDataHandle.ResponseModel
{
    public class DeviceModel
    {
        public long createTime;

        public string deviceCode;

        public string deviceName;

        public string groupId;

        public string deviceModel;

        public string longitude;

        public string latitude;

        public bool onlineStatus;

        public int? haveSound;

        public int? id;

        public long updateTime;
        /// <summary>
        /// 视频是否可用：1、4 可看；0 未绑定，2 已退订，3 已过期
        /// </summary>
        public int videoIsDisable;
    }
}
