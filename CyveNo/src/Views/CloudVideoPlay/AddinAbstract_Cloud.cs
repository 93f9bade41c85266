/*
 * Holds the player passed in at construction so cloud playback add-in subclasses can drive it
 * through the protected Player property.
 */
using DrareTra.Contracts;

namespace CyveNo.Views.CloudVideoPlay
{
    ///<summary>
    ///功能扩展
    ///</summary>
    public abstract partial class AddinAbstract_Cloud
    {
        /// <summary>
        /// 播放器
        /// </summary>
        protected IVlcPlayer Player { get; set; }

        public AddinAbstract_Cloud(IVlcPlayer player)
        {
            Player = player;
        }
    }
}
