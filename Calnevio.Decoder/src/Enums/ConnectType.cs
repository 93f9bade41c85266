namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// Values start at 1, so default(ConnectType) is zero and matches neither member.
    /// </summary>
    public enum ConnectType
    {
        /// <summary>
        /// 点对点
        /// </summary>
        P2P = 1,

        /// <summary>
        /// 分发
        /// </summary>
        Distribute = 2
    }
}
