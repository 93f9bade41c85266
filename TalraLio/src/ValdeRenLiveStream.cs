/*
 * Wraps one native live-stream object in a managed class. The constructor asks the native wrapper
 * library to create the stream for a device and a window. It keeps the returned handle in
 * m_handle, which is the only state. Each instance method forwards that handle, with its own
 * arguments, to one native export. Dispose destroys the native object and resets the handle to
 * zero. The recording, snapshot, volume and scaling exports are shared across object types, so
 * every wrapper here passes the live-stream module explicitly.
 */
using System;
using System.Runtime.InteropServices;
using TalraLio.Shared;

namespace TalraLio
{
    public class ValdeRenLiveStream : IDisposable
    {
        /// <summary>
        /// CharSet.Ansi marshals deviceUid as a narrow, null-terminated ANSI string. The file paths
        /// below use the UTF-8 custom marshaler instead.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_create_live_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_create_live_stream(String deviceUid, VALDEREN_GET_MODE mode, IntPtr windowHandle, VALDEREN_DECODE decode);

        /// <summary>
        /// Every import names the library without a file extension, and the runtime resolves it by
        /// platform naming rules on the first call. A missing library surfaces as
        /// DllNotFoundException at that call, not when the class loads.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_live_stream_set_user_delagate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_live_stream_set_user_delagate(IntPtr Handle, IntPtr userdata, VALDEREN_USER_DELEGATE getUrlGelegate);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_live_stream_set_eventcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_live_stream_set_eventcallback(IntPtr Handle, IntPtr userdata, VALDEREN_EVENT_CALLBACK eventCallBack);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_live_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_live_stream(IntPtr Handle, VALDEREN_DEFINITON definiton);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_stop_live_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_stop_live_stream(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_destory_live_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_destory_live_stream(IntPtr Handle);

        /// <summary>
        /// The optional module parameter tells the shared native entry points which object type the
        /// handle belongs to. The wrappers below always pass ValdeRen_live_stream.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_scaling_mode", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_scaling_mode(IntPtr Handle, int mode, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        /// <summary>
        /// The path goes through the custom marshaler named TalraLio.Shared.UTF8Marshaler. That
        /// marshaler, not the CharSet on the attribute, decides its encoding.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_record_live_stream(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] String path, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_stop_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_stop_record_live_stream(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_take_snapshot", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_take_snapshot_live_stream(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] String path, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_volume_live_stream(IntPtr Handle, float volunme, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern float c_ValdeRen_get_volume_live_stream(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_player_states", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int c_ValdeRen_get_player_states_live_stream(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_live_stream);

        /// <summary>
        /// Public and writable. Zero means there is no native object, either because creation
        /// returned zero or because Dispose ran.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// The returned handle is stored without a check. If the native call returns zero, the
        /// object is still constructed, and every later call passes IntPtr.Zero, because no method
        /// here tests the handle.
        /// </summary>
        public ValdeRenLiveStream(String deviceUid, VALDEREN_GET_MODE mode, IntPtr windowHandle, VALDEREN_DECODE decode)
        {
            m_handle = c_ValdeRen_create_live_stream(deviceUid, mode, windowHandle, decode);
        }

        /// <summary>
        /// userdata is handed to the native export as is, as an opaque pointer.
        /// </summary>
        public void setDelegate(IntPtr userdata, VALDEREN_USER_DELEGATE kjdelegate)
        {
            c_ValdeRen_live_stream_set_user_delagate(m_handle, userdata, kjdelegate);
        }

        public void setEventCallBack(IntPtr userdata, VALDEREN_EVENT_CALLBACK kjeventcallback)
        {
            c_ValdeRen_live_stream_set_eventcallback(m_handle, userdata, kjeventcallback);
        }

        /// <summary>
        /// Only this method wraps its native call in try/catch. Any managed exception from the
        /// call, such as DllNotFoundException or EntryPointNotFoundException, is caught and
        /// dropped, so start returns normally and the caller gets no signal.
        /// </summary>
        public void start(VALDEREN_DEFINITON definiton)
        {
            try
            {
                c_ValdeRen_start_live_stream(m_handle, definiton);
            }
            catch (Exception)
            {
                
            }
        }

        public void stop()
        {
            c_ValdeRen_stop_live_stream(m_handle);
        }

        public void destory()
        {
        }

        /// <summary>
        /// mode is passed through as a plain int with no range check here.
        /// </summary>
        public void setScalingMode(int mode)
        {
            c_ValdeRen_set_scaling_mode(m_handle, mode, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        public void startRecord(String filepath)
        {
            c_ValdeRen_start_record_live_stream(m_handle, filepath, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        public void stopRecord()
        {
            c_ValdeRen_stop_record_live_stream(m_handle, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        public void takesnapshot(String filepath)
        {
            c_ValdeRen_take_snapshot_live_stream(m_handle, filepath, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        public void setVolume(float volume)
        {
            c_ValdeRen_set_volume_live_stream(m_handle, volume, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        public float getVolume()
        {
            return c_ValdeRen_get_volume_live_stream(m_handle, VALDEREN_MODULE.ValdeRen_live_stream);
        }

        /// <summary>
        /// There is no check for a zero handle, so a second Dispose passes IntPtr.Zero to the
        /// destroy export. The class has no finalizer, so a stream that is never disposed is not
        /// destroyed by the garbage collector.
        /// </summary>
        public void Dispose()
        {
            c_ValdeRen_destory_live_stream(m_handle);
            // Zeroing the handle after destroy lets code that reads m_handle see that the object
            // has been released.
            m_handle = IntPtr.Zero;
        }

    }
}
