using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// This structure contains the parameters describing the frames that will be
    /// </summary>
    /// <remarks>
    /// The initialization must be done with av_buffersrc_parameters_alloc().
    /// </remarks>
    public unsafe struct AVBufferSrcParameters
    {
        /// <summary>
        /// video: the pixel format, value corresponds to enum AVPixelFormat
        /// </summary>
        public int format;

        /// <summary>
        /// Timebase in which pts are expressed. Not used by video, and can be left
        /// </summary>
        public AVRational time_base;

        /// <summary>
        /// video only, the display dimensions
        /// </summary>
        public int width;

        /// <summary>
        /// video only, the display dimensions
        /// </summary>
        public int height;

        /// <summary>
        /// video only, the sample (pixel) aspect ratio
        /// </summary>
        public AVRational sample_aspect_ratio;

        /// <summary>
        /// video only, the hint about the frame rate
        /// </summary>
        public AVRational frame_rate;

        /// <summary>
        /// video with hardware acceleration only:
        /// </summary>
        /// <remarks>
        /// must contain a hardware frames context, referencing the AVHWFramesContext
        /// describing the input frames
        /// </remarks>
        public AVBufferRef* hw_frames_ctx;

        /// <summary>
        /// audio only, the audio sampling rate
        /// </summary>
        public int sample_rate;

        /// <summary>
        /// audio only, the audio channel layout
        /// </summary>
        public ulong channel_layout;
    }
}
