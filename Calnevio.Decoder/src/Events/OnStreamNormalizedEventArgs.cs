/*
 * Carries a normalized stream chunk to event handlers: its bytes and a separate Length count, set
 * by constructor or setters.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.Events
{
    public class OnStreamNormalizedEventArgs : EventArgs
    {
        public byte[] StreamBytes { get; set; }

        public int Length { get; set; }

        public OnStreamNormalizedEventArgs(byte[] streamBytes, int length)
        {
            this.StreamBytes = streamBytes;
            this.Length = length;
        }

        public OnStreamNormalizedEventArgs()
        {
        }
    }

}
