/*
 * Holds NetDataStatisticDto items from getReginWithStatisticList in data, fetched from the /region
 * path under _proURLs.
 */
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetReginWithStatisticList : NetDataBase
    {
        public S_GetReginWithStatisticList()
        {

        }
        //cmd id
        public static String _ID = "getReginWithStatisticList";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/region/getReginWithStatisticList";
        public List<NetDataStatisticDto> data;
    }
}
