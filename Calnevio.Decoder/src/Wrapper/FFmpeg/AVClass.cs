using System.Security;
using System.Text;

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// Describe the class of an AVClass context structure. That is an
    /// </summary>
    /// <remarks>
    /// arbitrary struct of which the first field is a pointer to an AVClass
    /// struct (e.g. AVCodecContext, AVFormatContext etc.).
    /// </remarks>
    public unsafe struct AVClass
    {
        /// <summary>
        /// The name of the class; usually it is the same name as the
        /// </summary>
        /// <remarks>
        /// context structure type to which the AVClass is associated.
        /// </remarks>
        public byte* class_name;

        /// <summary>
        /// A pointer to a function which returns the name of a context
        /// </summary>
        /// <remarks>
        /// instance ctx associated with the class.
        /// </remarks>
        public AVClass_item_name_func item_name;

        /// <summary>
        /// a pointer to the first option specified in the class if any or NULL
        /// </summary>
        /// <remarks>
        /// AVClass.option.
        /// </remarks>
        public AVOption* option;

        /// <summary>
        /// LIBAVUTIL_VERSION with which this structure was created.
        /// </summary>
        public int version;
        /// <summary>
        /// The layout must match native AVClass field for field, because pointers to it come from
        /// FFmpeg. This is the byte offset, inside the owning context, of an int added to its log
        /// level; zero means no such field.
        /// </summary>
        public int log_level_offset_offset;
        /// <summary>
        /// Byte offset, inside the owning context, of a pointer to a parent context used for
        /// logging; zero means none.
        /// </summary>
        public int parent_log_context_offset;

        /// <summary>
        /// Return next AVOptions-enabled child or NULL
        /// </summary>
        public AVClass_child_next_func child_next;

        /// <summary>
        /// Return an AVClass corresponding to the next potential
        /// </summary>
        /// <remarks>
        /// AVOptions-enabled child.
        /// </remarks>
        public AVClass_child_class_next_func child_class_next;

        /// <summary>
        /// Category used for visualization (like color)
        /// </summary>
        /// <remarks>
        /// This is only set if the category is equal for all objects using this class.
        /// available since version (51 &lt;&lt; 16 | 56 &lt;&lt; 8 | 100)
        /// </remarks>
        public AVClassCategory category;

        /// <summary>
        /// Callback to return the category.
        /// </summary>
        public AVClass_get_category_func get_category;

        /// <summary>
        /// Callback to return the supported/allowed ranges.
        /// </summary>
        public AVClass_query_ranges_func query_ranges;
    }
}
