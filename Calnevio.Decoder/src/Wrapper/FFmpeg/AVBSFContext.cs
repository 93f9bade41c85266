using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// The bitstream filter state.
    /// </summary>
    /// <remarks>
    /// External code must use the AVBSFContext context to communicate
    /// with a bitstream filter.
    /// </remarks>
    public unsafe struct AVBSFContext
    {
        /// <summary>
        /// A class for logging and AVOptions
        /// </summary>
        public AVClass* av_class;

        /// <summary>
        /// The bitstream filter this context is an instance of.
        /// </summary>
        public AVBitStreamFilter* filter;

        /// <summary>
        /// Opaque libavcodec internal data.
        /// </summary>
        public AVBSFInternal* @internal;

        /// <summary>
        /// Opaque filter-specific private data. If filter->priv_class is non-NULL,
        /// </summary>
        public void* priv_data;

        /// <summary>
        /// Parameters of the input stream. This field is allocated in
        /// </summary>
        public AVCodecParameters* par_in;

        /// <summary>
        /// Parameters of the output stream.
        /// </summary>
        public AVCodecParameters* par_out;

        /// <summary>
        /// The timebase used for the timestamps of the input packets.
        /// </summary>
        public AVRational time_base_in;

        /// <summary>
        /// The timebase used for the timestamps of the output packets.
        /// </summary>
        public AVRational time_base_out;
    }
}
