namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// One recorded stretch on the TimeBar, in seconds since 1970 (local time).
    /// </summary>
    public class VideoStateItem
    {
        public long beginsecond { get; set; }
        public long endsecond { get; set; }
        /// <summary>
        /// endsecond - beginsecond, filled in by the TimeBar when it draws the stretch.
        /// </summary>
        public long totalsecond { get; set; }
    }
}
