using System;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// Coded Picture Buffer (CPB) properties for H.264 and HEVC.
    /// </summary>
    public struct AVCPBProperties
    {
        /// <summary>
        /// Bitrates are in bits per second, and zero means unknown or unspecified.
        /// </summary>
        public int max_bitrate;
        public int min_bitrate;
        public int avg_bitrate;
        public int buffer_size;
        public ulong vbv_delay;
    }
}
