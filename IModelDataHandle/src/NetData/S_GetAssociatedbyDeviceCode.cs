/*
 * Reply of the lookup of iot devices linked to a camera: a list of AssociatedIotDeviceDto, one per
 * linked device.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData
{
    /// <summary>
    /// 查询摄像头（deviceCode）关联的iot设备
    /// </summary>
    public class S_GetAssociatedbyDeviceCode : NetDataBase
    {
        public List<AssociatedIotDeviceDto> data;

        public S_GetAssociatedbyDeviceCode()
        {

        }
        //cmd id
        public static string _ID = "getAssociatedbyDeviceCode";
        public static string _URL = _proURLs + "/iot/device/getAssociatedbyDeviceCode";
    }

    /// <summary>
    /// 摄像头关联的iot设备
    /// </summary>
    public class AssociatedIotDeviceDto
    {
        public string deviceCode;

        public string deviceName;

        /// <summary>
        /// This is a plain bool, so a missing status reads as false.
        /// </summary>
        public bool onlineStatus;

        /// <summary>
        /// Unlike onlineStatus, this is nullable, so null means no source was given.
        /// </summary>
        public int? deviceSource;

        public string categoryId;
    }
}
