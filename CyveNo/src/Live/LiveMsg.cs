/*
 * Pairs a playback status code with its text for patrol status updates.
 */
namespace CyveNo.Live
{
    public class LiveMsg
    {
        public int liveStatus;
        public string liveMessage; 
    }
}
