/*
 * Holds NetDataDeviceList items in data from the deviceListByGroupId command; the class name
 * MyGroupDeviceList does not match that id.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_MyGroupDeviceList : NetDataBase
    {
        public S_MyGroupDeviceList()
        {
        }
        //cmd id
        public static String _ID = "deviceListByGroupId";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/group/deviceListByGroupId";
        public List<NetDataDeviceList> data;
    }
}
