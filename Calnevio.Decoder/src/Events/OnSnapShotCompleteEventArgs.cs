/*
 * Carries a finished snapshot to event handlers as a file path plus the image width and height,
 * given to the three-argument constructor or set afterwards.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.Events
{
    public class OnSnapShotCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// 快照路径
        /// </summary>
        public string PicPath { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public OnSnapShotCompleteEventArgs(string picPath, int width, int height)
        {
            this.PicPath = picPath;
            this.Width = width;
            this.Height = height;
        }

        public OnSnapShotCompleteEventArgs()
        {
        }
    }
}
