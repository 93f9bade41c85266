/*
 * Holds function pointers for native FFmpeg callbacks. Each struct carries a single IntPtr and an
 * implicit conversion from a matching delegate type, so managed code can assign a delegate
 * wherever a native struct field or function argument expects a C function pointer. The conversion
 * turns a null delegate into IntPtr.Zero and otherwise asks Marshal.GetFunctionPointerForDelegate
 * for a callable pointer. That pointer does not keep the delegate alive, so whoever converts one
 * must hold the delegate for as long as native code may call it.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 169
#pragma warning disable 1591

namespace Calnevio.Decoder.Wrapper.FFmpeg
{
    /// <summary>
    /// The first of the structs named after a field of FFmpeg's AVOutputFormat; the part after the
    /// type prefix names the slot it fills, here control_message.
    /// </summary>
    public struct AVOutputFormat_control_message_func
    {
        /// <summary>
        /// As the only field, Pointer gives the struct the size and layout of one native pointer,
        /// and a default value leaves the slot empty at IntPtr.Zero.
        /// </summary>
        public IntPtr Pointer;

        /// <summary>
        /// The conversion is implicit, so a delegate can be assigned or passed directly where this
        /// struct is expected, with no cast.
        /// </summary>
        public static implicit operator AVOutputFormat_control_message_func(AVOutputFormat_control_message func)
        {
            // The null check is needed because Marshal.GetFunctionPointerForDelegate rejects a
            // null delegate, so null here means no callback instead of an exception.
            return new AVOutputFormat_control_message_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_write_uncoded_frame_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_write_uncoded_frame_func(AVOutputFormat_write_uncoded_frame func)
        {
            return new AVOutputFormat_write_uncoded_frame_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_get_device_list_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_get_device_list_func(AVOutputFormat_get_device_list func)
        {
            return new AVOutputFormat_get_device_list_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_create_device_capabilities_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_create_device_capabilities_func(AVOutputFormat_create_device_capabilities func)
        {
            return new AVOutputFormat_create_device_capabilities_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_free_device_capabilities_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_free_device_capabilities_func(AVOutputFormat_free_device_capabilities func)
        {
            return new AVOutputFormat_free_device_capabilities_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// init and deinit convert independently, so one can be set while the other stays IntPtr.Zero.
    /// </summary>
    public struct AVOutputFormat_init_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_init_func(AVOutputFormat_init func)
        {
            return new AVOutputFormat_init_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_deinit_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_deinit_func(AVOutputFormat_deinit func)
        {
            return new AVOutputFormat_deinit_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVOutputFormat_check_bitstream_func
    {
        public IntPtr Pointer;

        public static implicit operator AVOutputFormat_check_bitstream_func(AVOutputFormat_check_bitstream func)
        {
            return new AVOutputFormat_check_bitstream_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// The AVFilter_ structs mirror the AVFilter callback slots; as in the output-format group, a
    /// slot that is never assigned holds a zero pointer.
    /// </summary>
    public struct AVFilter_preinit_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_preinit_func(AVFilter_preinit func)
        {
            return new AVFilter_preinit_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_init_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_init_func(AVFilter_init func)
        {
            return new AVFilter_init_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_init_dict_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_init_dict_func(AVFilter_init_dict func)
        {
            return new AVFilter_init_dict_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_uninit_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_uninit_func(AVFilter_uninit func)
        {
            return new AVFilter_uninit_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_query_formats_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_query_formats_func(AVFilter_query_formats func)
        {
            return new AVFilter_query_formats_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_process_command_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_process_command_func(AVFilter_process_command func)
        {
            return new AVFilter_process_command_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_init_opaque_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_init_opaque_func(AVFilter_init_opaque func)
        {
            return new AVFilter_init_opaque_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct AVFilter_activate_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilter_activate_func(AVFilter_activate func)
        {
            return new AVFilter_activate_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// In func_func the operator's parameter has the same name, func, as the delegate type, so func
    /// == null in the body tests the parameter and not the type.
    /// </summary>
    public struct func_func
    {
        public IntPtr Pointer;

        public static implicit operator func_func(func func)
        {
            return new func_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// Pointer form of the AVFilterGraph_execute delegate, the only struct here that converts a
    /// graph-level callback rather than a filter or format one.
    /// </summary>
    public struct AVFilterGraph_execute_func
    {
        public IntPtr Pointer;

        public static implicit operator AVFilterGraph_execute_func(AVFilterGraph_execute func)
        {
            return new AVFilterGraph_execute_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    #region FunctionDelegates
    /// <summary>
    /// Structs in this region are named after an FFmpeg function followed by the argument they
    /// fill, such as the callback argument of av_log_set_callback.
    /// </summary>
    public struct av_log_set_callback_callback_func
    {
        public IntPtr Pointer;

        /// <summary>
        /// A registered log callback can be called long after the registering call returns, so the
        /// converted delegate must stay referenced for as long as it is registered.
        /// </summary>
        public static implicit operator av_log_set_callback_callback_func(av_log_set_callback_callback func)
        {
            return new av_log_set_callback_callback_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// av_buffer_create calls its free argument when the buffer's last reference is released, which
    /// can be well after creation, so this delegate must outlive every reference to the buffer.
    /// </summary>
    public struct av_buffer_create_free_func
    {
        public IntPtr Pointer;

        public static implicit operator av_buffer_create_free_func(av_buffer_create_free func)
        {
            return new av_buffer_create_free_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// The allocation callbacks of av_buffer_pool_init and av_buffer_pool_init2 are called whenever
    /// the pool needs a new buffer, so they must stay alive for as long as the pool exists.
    /// </summary>
    public struct av_buffer_pool_init_alloc_func
    {
        public IntPtr Pointer;

        public static implicit operator av_buffer_pool_init_alloc_func(av_buffer_pool_init_alloc func)
        {
            return new av_buffer_pool_init_alloc_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct av_buffer_pool_init2_alloc_func
    {
        public IntPtr Pointer;

        public static implicit operator av_buffer_pool_init2_alloc_func(av_buffer_pool_init2_alloc func)
        {
            return new av_buffer_pool_init2_alloc_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// pool_free is the av_buffer_pool_init2 argument that runs when the pool is finally freed, so
    /// it must be kept alive until then.
    /// </summary>
    public struct av_buffer_pool_init2_pool_free_func
    {
        public IntPtr Pointer;

        public static implicit operator av_buffer_pool_init2_pool_free_func(av_buffer_pool_init2_pool_free func)
        {
            return new av_buffer_pool_init2_pool_free_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// These two structs carry the func argument of avcodec_default_execute and
    /// avcodec_default_execute2 as a pointer.
    /// </summary>
    public struct avcodec_default_execute_func_func
    {
        public IntPtr Pointer;

        public static implicit operator avcodec_default_execute_func_func(avcodec_default_execute_func func)
        {
            return new avcodec_default_execute_func_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct avcodec_default_execute2_func_func
    {
        public IntPtr Pointer;

        public static implicit operator avcodec_default_execute2_func_func(avcodec_default_execute2_func func)
        {
            return new avcodec_default_execute2_func_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// av_lockmgr_register stores its callback and calls it for later lock operations, so the
    /// delegate must stay referenced while it is registered.
    /// </summary>
    public struct av_lockmgr_register_cb_func
    {
        public IntPtr Pointer;

        public static implicit operator av_lockmgr_register_cb_func(av_lockmgr_register_cb func)
        {
            return new av_lockmgr_register_cb_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// avio_alloc_context keeps read_packet, write_packet and seek in the AVIOContext and calls
    /// them on I/O operations, so all three delegates must outlive that context; a zero pointer
    /// leaves that operation unset.
    /// </summary>
    public struct avio_alloc_context_read_packet_func
    {
        public IntPtr Pointer;

        public static implicit operator avio_alloc_context_read_packet_func(avio_alloc_context_read_packet func)
        {
            return new avio_alloc_context_read_packet_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct avio_alloc_context_write_packet_func
    {
        public IntPtr Pointer;

        public static implicit operator avio_alloc_context_write_packet_func(avio_alloc_context_write_packet func)
        {
            return new avio_alloc_context_write_packet_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct avio_alloc_context_seek_func
    {
        public IntPtr Pointer;

        public static implicit operator avio_alloc_context_seek_func(avio_alloc_context_seek func)
        {
            return new avio_alloc_context_seek_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    /// <summary>
    /// The get_ structs match the values returned by av_format_get_control_message_cb and
    /// av_format_get_open_cb, and the set_ structs carry the callback argument of the matching
    /// setter.
    /// </summary>
    public struct av_format_get_control_message_cb_func
    {
        public IntPtr Pointer;

        public static implicit operator av_format_get_control_message_cb_func(av_format_get_control_message_cb func)
        {
            return new av_format_get_control_message_cb_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct av_format_set_control_message_cb_callback_func
    {
        public IntPtr Pointer;

        public static implicit operator av_format_set_control_message_cb_callback_func(av_format_set_control_message_cb_callback func)
        {
            return new av_format_set_control_message_cb_callback_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct av_format_get_open_cb_func
    {
        public IntPtr Pointer;

        public static implicit operator av_format_get_open_cb_func(av_format_get_open_cb func)
        {
            return new av_format_get_open_cb_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }

    public struct av_format_set_open_cb_callback_func
    {
        public IntPtr Pointer;

        public static implicit operator av_format_set_open_cb_callback_func(av_format_set_open_cb_callback func)
        {
            return new av_format_set_open_cb_callback_func() { Pointer = func == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(func) };
        }
    }
    #endregion
}
