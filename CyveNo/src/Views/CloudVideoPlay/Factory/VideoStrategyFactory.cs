/*
 * Maps a VideoType to a new strategy object: SD card to SDCardStrategy, local recording to
 * CasGBStrategy, and cloud video to KJStrategy.
 */
using CyveNo.Views.CloudVideoPlay.Strategy;

namespace CyveNo.Views.CloudVideoPlay.Factory
{
    public class VideoStrategyFactory
    {
        public static VideoStrategy CreateVideoStrategy(ViewModels.VideoType videoType)
        {
            VideoStrategy videoStrategy = null;
            // Any other VideoType leaves the result null, so callers get no strategy.
            switch (videoType)
            {
                case ViewModels.VideoType.SDCard:
                    videoStrategy = new SDCardStrategy();
                    break;
                case ViewModels.VideoType.LocalRecord:
                    videoStrategy = new CasGBStrategy();
                    break;
                case ViewModels.VideoType.CloudVideo:
                    videoStrategy = new KJStrategy();
                    break;
            }          
            return videoStrategy;
        }
    }
}
