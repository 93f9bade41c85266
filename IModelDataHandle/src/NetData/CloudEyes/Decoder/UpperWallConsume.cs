/*
 * Reply model for setting a wall's channel consumption. It has no data field, only the command id
 * and endpoint.
 */
namespace IModelDataHandle.NetData.CloudEyes.Decoder
{
    /// <summary>
    /// 设置电视墙占用的上墙路数(consumeNum 为该墙的总数)应答
    /// </summary>
    public class UpperWallConsume : NetDataBase
    {
        public static string _ID = "upperWallConsume";
        public static string _URL = _proURLs + "/decoder/upperWallConsume";
    }
}
