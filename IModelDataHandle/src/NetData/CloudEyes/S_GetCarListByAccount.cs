/*
 * Paged car list reply for an account, with CarInfo rows in data and the page counters at the top
 * level, as in S_GetCarAlarmMsg.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetCarListByAccount : NetDataBase
    {
        public static string _ID = "getCarListByAccount";
        public static string _URL = _aiproURLs + "/car/getCarListByAccount";
        public List<CarInfo> data;
        public int pageNo;
        public int pageSize;
        public int totalPage;
        public int totalCount;
    }
}
