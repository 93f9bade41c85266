/*
 * Reuses the getDeviceAbility endpoint and reply shape under its own command id.
 */
using IModelDataHandle.ResponseModel;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetDeviceAbilityBeforeLive : NetDataBase
    {
        public S_GetDeviceAbilityBeforeLive()
        {
        }

        /// <summary>
        /// typeof(...).ToString() gives the full type name, so this id differs from
        /// getDeviceAbility.
        /// </summary>
        public static string _ID = typeof(S_GetDeviceAbilityBeforeLive).ToString();
        //电信云眼的任务处理请求url
        public static string _URL = _proURLs + "/device/getDeviceAbility";

        public List<NetDataDeviceAbility> deviceList;
    }
}
