namespace CyveNo.Function
{
    /// <summary>
    /// 物联网(deviceSource 13)设备品类，决定设备树图标；其余品类按烟感显示
    /// </summary>
    public static class CategoryId
    {
        /// <summary>
        /// 燃气(气感)
        /// </summary>
        public const string QG = "QG";
        /// <summary>
        /// 毫米波
        /// </summary>
        public const string HM = "HM";
        /// <summary>
        /// 声音识别
        /// </summary>
        public const string SYQ = "SYQ";
    }
}
