/*
 * Holds the getDeviceAbility reply as NetDataDeviceAbility items in deviceList; two sibling
 * classes reuse this same URL under other command ids.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetDeviceAbility : NetDataBase
    {
        public S_GetDeviceAbility()
        {
        }
        //cmd id
        public static String _ID = "getDeviceAbility";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/device/getDeviceAbility";


        public List<NetDataDeviceAbility> deviceList;
    }
}
