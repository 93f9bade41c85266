using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// Parameters for initializing a video buffer sink.
    /// </summary>
    public unsafe struct AVBufferSinkParams
    {
        /// <summary>
        /// A native array ending at AV_PIX_FMT_NONE, with no length field.
        /// </summary>
        public AVPixelFormat* pixel_fmts;
    }
}
