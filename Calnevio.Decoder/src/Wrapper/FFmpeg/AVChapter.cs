using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// A chapter of a media file.
    /// </summary>
    public unsafe struct AVChapter
    {
        /// <summary>
        /// unique ID to identify the chapter
        /// </summary>
        public int id;

        /// <summary>
        /// time base in which the start/end timestamps are specified
        /// </summary>
        public AVRational time_base;

        /// <summary>
        /// chapter start/end time in time_base units
        /// </summary>
        public long start;

        /// <summary>
        /// chapter start/end time in time_base units
        /// </summary>
        public long end;

        /// <summary>
        /// chapter metadata
        /// </summary>
        public AVDictionary* metadata;
    }
}
