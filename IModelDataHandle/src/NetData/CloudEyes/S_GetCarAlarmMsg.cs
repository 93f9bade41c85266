/*
 * Car alarm message reply in which the message list and the paging counters pageNo, pageSize,
 * totalPage and totalCount all sit at the top level beside data.
 */
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarAlarmMsg : NetDataBase
    {
        public static string _ID = "getCarAlarmMsg";
        public static string _URL = _aiproURLs + "/car/getCarAlarmMsg";
        public List<Alarm> data;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }
}
