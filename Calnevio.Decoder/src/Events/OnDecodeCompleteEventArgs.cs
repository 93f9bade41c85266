/*
 * Carries a decode result to event handlers: the decoded bytes, a separate Length count and the
 * frame width and height, filled by the four-argument constructor or set afterwards.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.Events
{
    public class OnDecodeCompleteEventArgs : EventArgs
    {
        public byte[] DecodedBytes { get; set; }

        public int Length { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public OnDecodeCompleteEventArgs(byte[] decodedBytes, int length, int width, int height)
        {
            this.DecodedBytes = decodedBytes;
            this.Length = length;
            this.Width = width;
            this.Height = height;
        }

        public OnDecodeCompleteEventArgs()
        {
        }
    }

}
