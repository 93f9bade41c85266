using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// A reference to a data buffer.
    /// </summary>
    /// <remarks>
    /// The size of this struct is not a part of the public ABI and it is not meant
    /// to be allocated directly.
    /// </remarks>
    public unsafe struct AVBufferRef
    {
        /// <summary>
        /// A reference counted buffer type. It is opaque and is meant to be used
        /// </summary>
        /// <remarks>
        /// through references (AVBufferRef).
        /// </remarks>
        public AVBuffer* buffer;

        /// <summary>
        /// The same as buffer.buffer, for convenience.
        /// </summary>
        public byte* data;

        /// <summary>
        /// Size of data in bytes, same as buffer.size.
        /// </summary>
        public int size;
    }
}
