namespace CyveNo.Views
{
    /// <summary>
    /// Body of the play command: the (encrypted) stream address for one square of an output. The property names are the JSON keys the decoder reads.
    /// </summary>
    public class PlayBody
    {
        public static string Meothod = "Projector/PlayerControl/Play";

        public string identify { get; set; }
        public string output { get; set; }
        public int squareNum { get; set; }
        public string url { get; set; }
        public string deviceCode { get; set; }
        public string deviceName { get; set; }
        public string treeType { get; set; }
        public int resolution { get; set; }
    }
}
