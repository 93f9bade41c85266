/*
 * Maps a playback type to a strategy object and hands each strategy the same player control.
 */
using TELNERIO.VLCPlayerForm;
using CyveNo.Views.CloudVideoPlay.Model;
using CyveNo.Views.CloudVideoPlay.Strategy;

namespace CyveNo.Views.CloudVideoPlay.Factory
{
    public class PlaybackStrategyFactory
    {
        public static PlaybackStrategy CreateVideoStrategy(DrareTra.Contracts.PlayType videoType, IVlcPlayerCtl player)
        {
            // Any play type without a case here leaves play null, so callers get null back and
            // must check for it.
            PlaybackStrategy play = null;
            switch (videoType)
            {
                case DrareTra.Contracts.PlayType.SdCardPlayBack:
                    play = new SdCardStategy(player);
                    break;
                case DrareTra.Contracts.PlayType.LocalHost:
                    play = new LocalRecordStrategy(player);
                    break;
                case DrareTra.Contracts.PlayType.CloudPlayBack:
                    play = new CloudRecordStrategy(player);
                    break;
            }

            return play;
        }
    }
}
