namespace IModelDataHandle
{
    /// <summary>
    /// 服务器返回码
    /// </summary>
    public static class NetState
    {
        /// <summary>
        /// 请求成功
        /// </summary>
        public const int Succeed = 0;
    }
}
