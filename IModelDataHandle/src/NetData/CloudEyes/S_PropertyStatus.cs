/*
 * Reply of the iot property status query: data.propertyStatus lists the devices, and each device
 * lists key and value pairs.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 查询iot设备的属性状态（reqParam 为设备的json）
    /// </summary>
    public class S_PropertyStatus : NetDataBase
    {
        public PropertyStatusDataDto data;

        public S_PropertyStatus()
        {

        }
        //cmd id
        public static string _ID = "propertyStatus";
        public static string _URL = _proURLs + "/iot/device/propertyStatus";
    }

    public class PropertyStatusDataDto
    {
        public List<DevicePropertyStatusDto> propertyStatus;
    }

    /// <summary>
    /// 一台设备的属性状态
    /// </summary>
    public class DevicePropertyStatusDto
    {
        /// <summary>
        /// Identifies which requested device these statuses belong to.
        /// </summary>
        public string deviceCode;

        public List<PropertyStatusItemDto> statusList;
    }

    public class PropertyStatusItemDto
    {
        public string key;

        /// <summary>
        /// Both key and value are strings, so convert the value according to what its key means.
        /// </summary>
        public string value;
    }
}
