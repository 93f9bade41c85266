using IModelDataHandle.RunData;
using IModelDataHandle.ResponseModel;
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// fwVersion is a string here, unlike the integer in the other device DTOs.
    /// </summary>
    public class NetDataSingleDevice
    {
        /// <summary>
        /// 设备Code
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string deviceName;

        /// <summary>
        /// 设备在线
        /// </summary>
        public bool onlineStatus;

        /// <summary>
        /// 设备有无云存储
        /// </summary>
        public bool cloudStatus;

        /// <summary>
        /// 分组信息
        /// </summary>
        public List<NetDataGroupInfo> groupInfo;

        /// <summary>
        /// 经度
        /// </summary>
        public string longitude;

        /// <summary>
        /// 纬度
        /// </summary>
        public string latitude;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string fwVersion;

        /// <summary>
        /// AI能力开关状态
        /// </summary>
        public string aiAblityStatus;

    }
}
