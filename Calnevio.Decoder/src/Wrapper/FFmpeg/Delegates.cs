/*
 * Declares the managed signatures of FFmpeg's C callbacks. For the AVClass and AVBitStreamFilter
 * callback fields, it also declares struct holders that each carry one raw function pointer. A
 * holder is filled by assigning a delegate to it: the implicit operator asks the marshaller for a
 * native entry point, so native code can call the managed method. Conversion runs only from
 * delegate to pointer.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    // Callback signatures for the holders in FunctionDelegates.cs, AVClass.cs and
    // AVBitStreamFilter.cs. All are Cdecl, as FFmpeg's callbacks are.

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_control_message(AVFormatContext* s, int type, void* data, ulong data_size);
    /// <summary>
    /// The AVFrame** lets the callee change the caller's frame pointer, unlike the single pointers
    /// elsewhere.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_write_uncoded_frame(AVFormatContext* s, int stream_index, AVFrame** frame, uint flags);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_get_device_list(AVFormatContext* s, AVDeviceInfoList* device_list);
    /// <summary>
    /// Create and free share one signature, and both take the device capabilities query.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_create_device_capabilities(AVFormatContext* s, AVDeviceCapabilitiesQuery* caps);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_free_device_capabilities(AVFormatContext* s, AVDeviceCapabilitiesQuery* caps);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_init(AVFormatContext* s);
    /// <summary>
    /// This is the only void callback of the output format set, so deinit cannot report failure.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void AVOutputFormat_deinit(AVFormatContext* s);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVOutputFormat_check_bitstream(AVFormatContext* s, AVStream* st, AVPacket* pkt);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_preinit(AVFilterContext* ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_init(AVFilterContext* ctx);
    /// <summary>
    /// Options arrive as AVDictionary**, so the callee can take or replace the dictionary the
    /// caller holds.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_init_dict(AVFilterContext* ctx, AVDictionary** options);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void AVFilter_uninit(AVFilterContext* ctx);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_query_formats(AVFilterContext* ctx);
    /// <summary>
    /// cmd and arg are marshalled from C strings into new managed strings on each call. The reply
    /// goes into the caller's res buffer of res_len bytes as raw bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_process_command(AVFilterContext* ctx, string cmd, string arg, byte* res, int res_len, int flags);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_init_opaque(AVFilterContext* ctx, void* opaque);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilter_activate(AVFilterContext* ctx);

    /// <summary>
    /// avfilter_action_func: one job of a filter's threaded execute.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int func(AVFilterContext* ctx, void* arg, int jobnr, int nb_jobs);
    /// <summary>
    /// Runs a job function nb_jobs times, and ret points at int results, one per job.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVFilterGraph_execute(AVFilterContext* ctx, func_func func, void* arg, int* ret, int nb_jobs);

    /// <summary>
    /// The last argument is the C va_list of the message.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void av_log_set_callback_callback(void* avcl, int level, string fmt, byte* vl);
    /// <summary>
    /// Receives the opaque pointer and the data pointer of the buffer being released.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void av_buffer_create_free(void* opaque, byte* data);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate AVBufferRef* av_buffer_pool_init_alloc(ulong size);
    /// <summary>
    /// Unlike av_buffer_pool_init_alloc, this allocator also receives the pool's opaque pointer,
    /// which is handed to pool_free as well.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate AVBufferRef* av_buffer_pool_init2_alloc(void* opaque, ulong size);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void av_buffer_pool_init2_pool_free(void* opaque);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int avcodec_default_execute_func(AVCodecContext* c2, void* arg2);
    /// <summary>
    /// execute2 adds the job number and the thread number to the context and argument that execute
    /// takes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int avcodec_default_execute2_func(AVCodecContext* c2, void* arg2, int jobnr, int threadnr);
    /// <summary>
    /// The mutex slot is void** so that one callback can both create a mutex there and use or
    /// destroy it, as chosen by op.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int av_lockmgr_register_cb(void** mutex, AVLockOp op);
    /// <summary>
    /// Read and write share one shape: opaque is whatever was given to avio_alloc_context, and buf
    /// holds buf_size bytes. The int return is a byte count or a negative error.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int avio_alloc_context_read_packet(void* opaque, byte* buf, int buf_size);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int avio_alloc_context_write_packet(void* opaque, byte* buf, int buf_size);
    /// <summary>
    /// whence takes the C SEEK_ values, and offset is a 64-bit position.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate long avio_alloc_context_seek(void* opaque, long offset, int whence);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int av_format_get_control_message_cb(AVFormatContext* s, int type, void* data, ulong data_size);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int av_format_set_control_message_cb_callback(AVFormatContext* s, int type, void* data, ulong data_size);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int av_format_get_open_cb(AVFormatContext* s, AVIOContext** pb, string url, int flags, AVIOInterruptCB* int_cb, AVDictionary** options);
    /// <summary>
    /// pb is an out parameter through which the callee returns the opened AVIOContext.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int av_format_set_open_cb_callback(AVFormatContext* s, AVIOContext** pb, string url, int flags, AVIOInterruptCB* int_cb, AVDictionary** options);

    /// <summary>
    /// Returns the name as a raw char pointer, byte*, with no string marshalling on the way back.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate byte* AVClass_item_name(void* ctx);
    /// <summary>
    /// prev is null to ask for the first child. Each call returns the child after prev, or null
    /// after the last.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate void* AVClass_child_next(void* obj, void* prev);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate AVClass* AVClass_child_class_next(AVClass* prev);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate AVClassCategory AVClass_get_category(void* ctx);
    /// <summary>
    /// ranges is an out parameter for a list that the callee allocates.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate int AVClass_query_ranges(AVOptionRanges** ranges, void* obj, string key, int flags);

    // Holders for the callback fields of AVClass and AVBitStreamFilter, built like those in
    // FunctionDelegates.cs.

    public struct AVClass_item_name_func
    {
        /// <summary>
        /// Same size as a C function pointer, so the struct can stand in for one in a marshalled
        /// layout.
        /// </summary>
        public IntPtr Pointer;

        public static implicit operator AVClass_item_name_func(AVClass_item_name func)
        {
            // A null delegate becomes IntPtr.Zero, a C NULL that leaves the callback unset. The
            // pointer does not keep the delegate alive, so the delegate must stay referenced for
            // as long as native code may call it. Otherwise the garbage collector may reclaim it.
            return new AVClass_item_name_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVClass_child_next_func
    {
        public IntPtr Pointer;

        public static implicit operator AVClass_child_next_func(AVClass_child_next func)
        {
            return new AVClass_child_next_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVClass_child_class_next_func
    {
        public IntPtr Pointer;

        public static implicit operator AVClass_child_class_next_func(AVClass_child_class_next func)
        {
            return new AVClass_child_class_next_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVClass_get_category_func
    {
        public IntPtr Pointer;

        public static implicit operator AVClass_get_category_func(AVClass_get_category func)
        {
            return new AVClass_get_category_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVClass_query_ranges_func
    {
        public IntPtr Pointer;

        public static implicit operator AVClass_query_ranges_func(AVClass_query_ranges func)
        {
            return new AVClass_query_ranges_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVBitStreamFilter_init_func
    {
        public IntPtr Pointer;

        /// <summary>
        /// The bitstream filter holders below follow the same pattern for init, filter, close and
        /// flush.
        /// </summary>
        public static implicit operator AVBitStreamFilter_init_func(AVBitStreamFilter_init func)
        {
            return new AVBitStreamFilter_init_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVBitStreamFilter_filter_func
    {
        public IntPtr Pointer;

        public static implicit operator AVBitStreamFilter_filter_func(AVBitStreamFilter_filter func)
        {
            return new AVBitStreamFilter_filter_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVBitStreamFilter_close_func
    {
        public IntPtr Pointer;

        public static implicit operator AVBitStreamFilter_close_func(AVBitStreamFilter_close func)
        {
            return new AVBitStreamFilter_close_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVBitStreamFilter_flush_func
    {
        public IntPtr Pointer;

        public static implicit operator AVBitStreamFilter_flush_func(AVBitStreamFilter_flush func)
        {
            return new AVBitStreamFilter_flush_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }
}
