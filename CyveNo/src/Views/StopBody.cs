namespace CyveNo.Views
{
    /// <summary>
    /// Body of the stop command for one square of an output. The property names are the JSON keys the decoder reads.
    /// </summary>
    public class StopBody
    {
        public static string Meothod = "Projector/PlayerControl/Stop";

        public string identify { get; set; }
        public string output { get; set; }
        public int squareNum { get; set; }
        public bool isPatrol { get; set; }
    }
}
