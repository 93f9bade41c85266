/*
 * Device permission reply. QryDevicePerDto lists per-feature permissions as a mix of string and
 * int fields, and S_QryDevicePerBeforeLive reuses the same type and address.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_QryDevicePer : NetDataBase
    {
        public static string _ID = "qryDevicePer";
        public static string _URL = _proURLs + "/device/qryDevicePer";
        public QryDevicePerDto data;
    }

    public class QryDevicePerDto
    {
        public string deviceCode;
        public string source;
        /// <summary>
        /// livePer through aiServicePer are strings, while the permissions from playWaterPer down
        /// are ints.
        /// </summary>
        public string livePer;
        public string backSeePer;
        public string voicePer;
        public string warnInfoPer;
        public string aiServicePer;
        public int playWaterPer;
        public int cutWaterPer;
        /// <summary>
        /// recordPer and cloudDownPer start at 1 when an instance is constructed, while every other
        /// int permission starts at 0, so they read as 1 unless a value is assigned.
        /// </summary>
        public int recordPer = 1;
        public int cloudDownPer = 1;
        /// <summary>
        /// 设备是否启用（1 或 -1 为可用）
        /// </summary>
        public int ifEnabled;

        /// <summary>
        /// 卡回看/本地录像权限（1 或 -1 为有权限）
        /// </summary>
        public int sdOrRecordPer;

        /// <summary>
        /// 语音对讲权限（1 或 -1 为有权限）
        /// </summary>
        public int voiceIntercomPer;

    }
}
