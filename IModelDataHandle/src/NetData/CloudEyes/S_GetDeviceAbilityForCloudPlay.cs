/*
 * Asks the same /device/getDeviceAbility endpoint as S_GetDeviceAbility and reads deviceList
 * alike; its _ID is this class's full type name, so it differs from the other two.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetDeviceAbilityForCloudPlay : NetDataBase
    {
        public S_GetDeviceAbilityForCloudPlay()
        {
        }
        //cmd id
        public static String _ID = typeof(S_GetDeviceAbilityForCloudPlay).ToString();
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/device/getDeviceAbility";


        public List<NetDataDeviceAbility> deviceList;
    }

}
