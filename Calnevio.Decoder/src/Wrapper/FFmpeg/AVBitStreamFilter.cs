using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// A bitstream filter definition. This is all the information that a
    /// </summary>
    /// <remarks>
    /// libavcodec provides the actual implementation for all bitstream filters in
    /// the form of AVBitStreamFilter's; callers can get pointers to them by calling
    /// </remarks>
    public unsafe struct AVBitStreamFilter
    {
        /// <summary>
        /// Name of the bitstream filter.
        /// </summary>
        public byte* name;

        /// <summary>
        /// A list of codec ids supported by the filter, terminated by
        /// </summary>
        public AVCodecID* codec_ids;

        /// <summary>
        /// A class for the private data, used to declare bitstream filter private
        /// </summary>
        public AVClass* priv_class;
        /// <summary>
        /// Field order and sizes must match the native struct exactly, because this is read
        /// straight from FFmpeg memory. priv_data_size is how many bytes FFmpeg allocates for each
        /// context's priv_data.
        /// </summary>
        public int priv_data_size;
        public AVBitStreamFilter_init_func init;

        /// <summary>
        /// Returns a non-zero number in case of success, or AVERROR(EAGAIN) if more
        /// </summary>
        /// <remarks>
        /// is required. In this case it must return EAGAIN on the next call.
        /// </remarks>
        public AVBitStreamFilter_filter_func filter;
        public AVBitStreamFilter_close_func close;
        public AVBitStreamFilter_flush_func flush;
    }
}
