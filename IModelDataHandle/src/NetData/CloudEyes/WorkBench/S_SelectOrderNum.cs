/*
 * Holds package counts from selectOrderNum under /order/package: NetDataOrderNum gives cloud and
 * AI totals with how many of each are not used, all as int.
 */
namespace IModelDataHandle.NetData.CloudEyes.WorkBench
{
    public class S_SelectOrderNum : NetDataBase
    {
        public NetDataOrderNum data;

        public S_SelectOrderNum()
        {

        }
        //cmd id
        public static string _ID = "selectOrderNum";
        public static string _URL = _proURLs + "/order/package/selectOrderNum";

    }

    public class NetDataOrderNum
    {
        public int cloudTotal;
        public int cloudNotUsed;
        public int aiTotal;
        public int aiNotUsed;
    }

}
