using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.AlertInfo
{
    /// <summary>
    /// iot告警详情
    /// </summary>
    public class IOTAlertInfoDetailDto
    {
        public string id;

        /// <summary>
        /// iot设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// iot设备码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 告警内容
        /// </summary>
        public string content;

        public string createTime;

        /// <summary>
        /// iot设备图标地址
        /// </summary>
        public string iotIcon;

        public string longitude;

        public string latitude;

        /// <summary>
        /// 设备所在树的路径, 自根节点起
        /// </summary>
        public List<string> deviceTreeLocation;

        /// <summary>
        /// 联动的摄像头
        /// </summary>
        public List<IOTFriendDeviceInfo> friendDeviceInfoList;

        /// <summary>
        /// 霸凌告警的关键词
        /// </summary>
        public string keyword;

        /// <summary>
        /// 霸凌告警的录音地址
        /// </summary>
        public string soundFileUrl;
    }

    /// <summary>
    /// iot告警联动的摄像头
    /// </summary>
    public class IOTFriendDeviceInfo
    {
        public string deviceName;

        public string deviceCode;

        public int? deviceSource;

        public bool onlineStatus;

        public int treeType;

        /// <summary>
        /// 告警时的抓拍图地址
        /// </summary>
        public string snapImgUrl;
    }
}
