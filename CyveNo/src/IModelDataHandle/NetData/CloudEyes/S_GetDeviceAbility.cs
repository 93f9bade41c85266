/*
 * Declares the device property request's event ID and endpoint URL, and holds the list of device
 * abilities the reply carries.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    /// <summary>
    /// 获取设备能力
    /// </summary>
    public class S_GetDeviceAbility : NetDataBase
    {
        public const int _ID = IDS.S_GetDeviceAbility;
        public const string _URL = Url_Root + "/api/v1/common/device/devicePropertyListGet";

        public List<ResponseModel.NetDataDeviceAbility> deviceList { get; set; }

    }

}
