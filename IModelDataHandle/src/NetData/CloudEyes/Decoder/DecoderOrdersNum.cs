/*
 * Reply model for TV wall channel counts; data holds the OrderNum counters.
 */
namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 电视墙上墙路数(订购数量)应答
    /// </summary>
    public class DecoderOrdersNum : NetDataBase
    {
        public OrderNum data;

        public static string _ID = "decoderOrdersNum";
        public static string _URL = _proURLs + "/decoder/getOrdersNum";
    }
}
