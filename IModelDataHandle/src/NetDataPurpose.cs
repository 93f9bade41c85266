namespace IModelDataHandle
{
    /// <summary>
    /// Values for NetDataBase.at, the scene a reply is reported under in telemetry:
    /// 1 start-up, 2 an important action or result, 3 an ordinary action (the default of at).
    /// </summary>
    public static class NetDataPurpose
    {
        /// <summary>
        /// The reply is a result handed back to a callback (an important result, 2).
        /// </summary>
        public const int BackCall = 2;
    }
}
