/*
 * Holds public string fields for an IoT device, its linked camera, an icon, a name, content, an
 * alert time and a play URL; it has no methods.
 */
namespace CyveNo.Views.IOT.VM
{
    public class IotLiveVideoDto
    {
        public string id;
        /// <summary>
        /// 设备编码
        /// </summary>
        public string iotDeviceCode;
        /// <summary>
        /// 联动摄像头设备编码
        /// </summary>
        public string freDeviceCode;

        public string iotIcon;
        public string iotDeviceName;
        public string content;
        public string alertTime;
        public string playUrl;
    }
}
