namespace CyveNo.Views.MultiLivePlay
{
    public partial class MultiLivePlayersCtr
    {
        /// <summary>
        /// Play modes reported with a play (ModeFactory.CurrentMode) besides the live layouts, whose
        /// mode is their number of tiles (1 to 36): cloud playback and the TV wall take values no
        /// layout has.
        /// </summary>
        public enum Modes
        {
            Mode_Playback = 100,
            TvWall = 101
        }
    }
}
