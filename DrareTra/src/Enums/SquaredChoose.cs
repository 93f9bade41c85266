namespace DrareTra.Enums
{
    /// <summary>
    /// 方格路由对应页面名称 
    /// </summary>
    public class SquaredChoose
    {
        /// <summary>
        /// 方格布局示例
        /// </summary>
        public const string Squared1 = "Squared1";

        /// <summary>
        /// 方格布局示例
        /// </summary>
        public const string Squared4 = "Squared4";
    }
}
