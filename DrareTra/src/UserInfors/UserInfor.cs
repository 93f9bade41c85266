/*
 * Carries one entry's settings and state as public mutable fields with no behaviour: address
 * fields, plain and encoded credentials, status flags, playback time strings, coordinates, level
 * names, labels, volume and picture adjustments. Other code reads and writes the fields directly,
 * so nothing here checks ranges or keeps related fields consistent, for example a plain password
 * and its encoded form.
 */
namespace DrareTra.UserInfors
{
    public class UserInfor
    {
        public string url = "";
        public string ddns = "";
        public string uid = "";
        public string userName = "";
        public string password = "";
        public string encUserName = "";
        public string encPassword = "";
        public bool onlineStatus;
        public bool cloudStatus;
        public bool deviceControlStatus;
        public bool focusControlStatus;
        public bool zoomControlStatus;
        public int resolution = 1;
        public string currentDevice = "";
        /// <summary>
        /// Starts at -1 rather than the int default of 0, so a never-assigned index differs from
        /// position 0.
        /// </summary>
        public int index = -1;
        /// <summary>
        /// From here on the string fields have no initializer and start as null, unlike the fields
        /// above that start as empty strings, so readers must handle null.
        /// </summary>
        public string voicePlayFlag;
        public bool isPatrol;
        public int isDisable;
        public string treeType;
        public string deviceSource;
        public int fwVersion;
        public int deviceBind;
        public string start_time;
        public string end_time;
        public string seek_time;
        public string latitude;
        public string longitude;
        public int isDefault;
        public string regionId;
        public int isShowLevel1;
        public int isShowLevel2;
        public int isShowLevel3;
        public string waterMark;
        public string LevelName1;
        public string LevelName2;
        public string LevelName3;
        public double volumeValue = 50.0;
        public bool isMute = false;
        public float Hue = 0;
        public float Brightness = 1f;
        public float Contrast = 1f;
        public float Saturation = 1f;

        /// <summary>
        /// 埋点调用场景 1：启动初始化，2：重要动作或结果，3：普通动作
        /// </summary>
        public int actionType;
        /// <summary>
        /// 视频是否可用：1、4 可看；0 未绑定，2 已退订，3 已过期
        /// </summary>
        public int videoIsDisable;
        /// <summary>
        /// 是否由双击树节点打开
        /// </summary>
        public bool isDoubleClick;
        /// <summary>
        /// 是否上报：0 否，1 是
        /// </summary>
        public int is_upload;
        /// <summary>
        /// 是否支持云台速度调节
        /// </summary>
        public bool IsSupportYuntaiSpeed;
        /// <summary>
        /// 云台转动速度
        /// </summary>
        public int YunTaiSpeed;
        /// <summary>
        /// 国标设备类型
        /// </summary>
        public string gbType;
    }
}
