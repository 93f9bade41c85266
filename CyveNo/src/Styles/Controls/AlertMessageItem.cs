using System.Windows.Media;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// One alert marker on the TimeBar: the alert's own time, the stretch around it in seconds since
    /// 1970 (local time), and its colour and tool tip.
    /// </summary>
    public class AlertMessageItem
    {
        /// <summary>
        /// Time of the alert as the server gives it, "yyyy-MM-dd HH:mm:ss:fff".
        /// </summary>
        public string actualTime { get; set; }
        public long startTime { get; set; }
        public long endTime { get; set; }
        public Brush color { get; set; }
        public string tips { get; set; }
    }
}
