namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// Fill is zero, so an unset field and IDrawer.Init both default to Fill.
    /// </summary>
    public enum VideoDrawSizeMode
    {
        /// <summary>
        /// 填充模式
        /// </summary>
        Fill = 0,
        /// <summary>
        /// 完全显示模式
        /// </summary>
        Resize = 1
    }
}
