namespace DrareTra.Net
{
    /// <summary>
    /// 请求方式
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET请求
        /// </summary>
        Get,
        /// <summary>
        /// POST请求
        /// </summary>
        Post
    }

}
