/*
 * Paged AI device list reply. The outer class holds one data object, and NetDataAIDeviceListByPage
 * carries the paging numbers alongside the device rows.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetAIDeviceListByPage : NetDataBase
    {
        public static string _ID = "getAIDeviceListByPage";
        public static string _URL = _aiproURLs+"/tree/AIRegion/getDeviceListByPage";
        public NetDataAIDeviceListByPage data;
    }
    /// <summary>
    /// pageNo, pageSize and total are plain ints, so any of them that is never assigned reads as 0.
    /// </summary>
    public class NetDataAIDeviceListByPage
    {
        public int pageNo;
        public int pageSize;
        public int total;
        public List<NetDataDeviceList> deviceList;
    }
}
