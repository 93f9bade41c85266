namespace CyveNo.Views
{
    /// <summary>
    /// Body of the zoom command for one square of an output. The property names are the JSON keys the decoder reads.
    /// </summary>
    public class ZoomBody
    {
        public static string Meothod = "Projector/PlayerControl/Zoom";

        public string identify { get; set; }
        public string output { get; set; }
        public int squareNum { get; set; }
        /// <summary>
        /// 1 zooms the square to the whole output, 0 restores it.
        /// </summary>
        public int zoom { get; set; }
    }
}
