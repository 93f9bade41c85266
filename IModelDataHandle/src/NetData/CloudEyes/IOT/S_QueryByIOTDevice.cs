using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes.IOT
{
    /// <summary>
    /// 根据iot设备码（iotDeviceCode）查询关联的摄像头
    /// </summary>
    public class S_QueryByIOTDevice : NetDataBase
    {
        public List<IotRelCameraDto> data;

        public S_QueryByIOTDevice()
        {

        }
        //cmd id
        public static string _ID = "queryByIOTDevice";
        public static string _URL = _proURLs + "/iot/device/queryByIOTDevice";
    }

    /// <summary>
    /// iot设备关联的摄像头
    /// </summary>
    public class IotRelCameraDto
    {
        /// <summary>
        /// 摄像头设备码
        /// </summary>
        public string deviceCode;

        public string deviceName;

        /// <summary>
        /// 是否联动抓拍 1是
        /// </summary>
        public int openCaptrue;

        /// <summary>
        /// 是否弹出视频 1是
        /// </summary>
        public int? openVideoPopUp;

        public bool onlineStatus;

        public int deviceTreeType;
    }
}
