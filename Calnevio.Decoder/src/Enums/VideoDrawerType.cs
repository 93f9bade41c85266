namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// None is zero, so it is what an unset drawer type field holds.
    /// </summary>
    public enum VideoDrawerType
    {
        /// <summary>
        /// 空 使用GDI显示
        /// </summary>
        None = 0,
        /// <summary>
        /// Gdi显示
        /// </summary>
        Gdi = 1,
        /// <summary>
        /// DirectX显示
        /// </summary>
        DirectX = 2
    }
}
