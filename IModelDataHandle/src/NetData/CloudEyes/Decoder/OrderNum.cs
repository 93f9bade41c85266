/*
 * Five plain int counters with no logic; any field left unset keeps its default of 0.
 */
namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 上墙路数：可用、已用、过期、订购总数；effectCount 由客户端算出(已用+可用)
    /// </summary>
    public class OrderNum
    {
        public int availableCount;
        public int useCount;
        public int expireCount;
        public int orderTotalCount;
        public int effectCount;
    }
}
