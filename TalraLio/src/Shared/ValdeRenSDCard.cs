/*
 * Wraps a native SD-card player as a disposable object. The constructor creates a native instance
 * and keeps its opaque handle in m_handle, and each instance method passes that handle to a
 * matching cdecl entry point, so every call has to come after construction and before Dispose.
 * Query methods copy the native JSON text into a managed string with Marshal.PtrToStringAnsi; the
 * download request instead hands its raw pointer back to the caller. Dispose destroys the native
 * instance and zeroes the handle.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;

namespace TalraLio.Shared
{
    public class ValdeRenSDCard: IDisposable
    {
        /// <summary>
        /// Creates the native player and returns its opaque handle; deviceUid is marshaled as an
        /// ANSI string, while the mode, window handle and decode values pass through unchanged.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_create_SDCard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_create_SDCard(string deviceUid, VALDEREN_GET_MODE mode, IntPtr windowHandle, VALDEREN_DECODE decode);

        /// <summary>
        /// Each EntryPoint string must match the library's export exactly as spelled, or the first
        /// call fails with EntryPointNotFoundException.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_SDCard_set_user_delagate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_SDCard_set_user_delagate(IntPtr Handle, IntPtr userdata, VALDEREN_USER_DELEGATE getUrlGelegate);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_SDCard_set_eventcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_SDCard_set_eventcallback(IntPtr Handle, IntPtr userdata, VALDEREN_EVENT_CALLBACK eventCallBack);

        /// <summary>
        /// time_pos goes out as an ANSI string, unlike begin_time in the two stream-start imports
        /// below.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_send_SDCard_vod_command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_send_SDCard_vod_command(IntPtr Handle, VALDEREN_SD_VOD vod, string time_pos);

        /// <summary>
        /// begin_time goes through the custom marshaler type named in the attribute, not through
        /// the default ANSI conversion used by the list and download requests.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_single_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_single_SDCard_stream(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string begin_time);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_continuous_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_continuous_SDCard_stream(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string begin_time);

        /// <summary>
        /// The result is a pointer to native text, returned raw rather than copied into a managed
        /// string.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_request_download_single_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_request_download_single_SDCard_stream(IntPtr Handle, string begin_time);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_stop_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_stop_SDCard_stream(IntPtr Handle);

        /// <summary>
        /// After this call the handle refers to a destroyed instance, so Dispose zeroes m_handle
        /// right after it.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_destory_SDCard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_destory_SDCard(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_request_SDCard_Info", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_request_SDCard_Info(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_format_SDCard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_format_SDCard(IntPtr Handle);

        /// <summary>
        /// date is an ANSI string; the return value points to JSON text that the wrapper copies
        /// with PtrToStringAnsi.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_request_SDCard_list", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_request_SDCard_list(IntPtr Handle, string date);

        /// <summary>
        /// page_size is marshaled as a 32-bit unsigned value, exactly as given.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_request_SDCard_video_list", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_request_SDCard_video_list(IntPtr Handle, string date, UInt32 page_size);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_request_SDCard_day_list", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_request_SDCard_day_list(IntPtr Handle, string date);

        /// <summary>
        /// The module argument defaults to ValdeRen_SDCard, so callers that leave it out still
        /// address this player.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_scaling_mode", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_scaling_mode(IntPtr Handle, int mode, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        /// <summary>
        /// The native record, snapshot, volume and player entry points are shared across modules.
        /// The ValdeRen_SDCard argument selects this player, so wrappers must pass it and must not
        /// rely on some other value.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_record_SDCard(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string path, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_stop_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_stop_record_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_take_snapshot", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_take_snapshot_SDCard(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string path, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_volume_SDCard(IntPtr Handle, float volunme, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern float c_ValdeRen_get_volume_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        /// <summary>
        /// The Int32 state code comes back unchanged; this class does not interpret it.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_player_states", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_ValdeRen_get_player_states_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_window_size", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_ValdeRen_set_window_size_SDCard(IntPtr Handle, int width, int height, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_speed", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_ValdeRen_set_speed_SDCard(IntPtr Handle, float speed, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        /// <summary>
        /// With no MarshalAs attribute, the bool return is marshaled as a 4-byte Win32 BOOL, so any
        /// nonzero native value reads as true.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_isplaying", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool c_ValdeRen_isplaying_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_current_position", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 c_ValdeRen_get_current_position_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        /// <summary>
        /// These two imports have no instance wrapper, so a caller must pass m_handle and may rely
        /// on the module default.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_ValdeRen_start(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_step_play", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_ValdeRen_step_play_SDCard(IntPtr Handle, VALDEREN_MODULE module = VALDEREN_MODULE.ValdeRen_SDCard);

        /// <summary>
        /// Opaque native handle, shared by every instance method. It holds whatever create returned
        /// and is set to IntPtr.Zero by Dispose.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;

        /// <summary>
        /// Each object creates its own native instance immediately and holds it until Dispose; the
        /// class has no finalizer to release it.
        /// </summary>
        public ValdeRenSDCard(string deviceUid, VALDEREN_GET_MODE mode, IntPtr windowHandle, VALDEREN_DECODE decode)
        {
            m_handle = c_ValdeRen_create_SDCard(deviceUid, mode, windowHandle, decode);
        }
        /// <summary>
        /// The wrapper keeps no reference to the delegate, so the caller must hold it for as long
        /// as native code may invoke it, or the garbage collector can reclaim it; userdata is
        /// passed along unchanged.
        /// </summary>
        public void setDelegate(IntPtr userdata, VALDEREN_USER_DELEGATE kjdelegate)
        {
            c_ValdeRen_SDCard_set_user_delagate(m_handle, userdata, kjdelegate);
        }

        /// <summary>
        /// The same lifetime rule applies: the caller must keep the callback delegate alive for as
        /// long as native code may call it.
        /// </summary>
        public void setEventCallBack(IntPtr userdata, VALDEREN_EVENT_CALLBACK kjeventcallback)
        {
            c_ValdeRen_SDCard_set_eventcallback(m_handle, userdata, kjeventcallback);
        }

        /// <summary>
        /// Forwards the command and its time position as-is; the wrapper neither parses nor
        /// validates time_pos.
        /// </summary>
        public void send_SDCard_vod_command(VALDEREN_SD_VOD vod, string time_pos)
        {
            c_ValdeRen_send_SDCard_vod_command(m_handle, vod, time_pos);
        }

        /// <summary>
        /// Single and continuous starts differ only in the native entry point they call; both pass
        /// begin_time through the custom marshaler.
        /// </summary>
        public void start_single_SDCard_stream(string begin_time)
        {
            c_ValdeRen_start_single_SDCard_stream(m_handle, begin_time);
        }

        public void start_continuous_SDCard_stream(string begin_time)
        {
            c_ValdeRen_start_continuous_SDCard_stream(m_handle, begin_time);
        }

        public void stop_SDCard_stream()
        {
            // Stops the stream but keeps the native instance, so the object stays usable until
            // Dispose.
            c_ValdeRen_stop_SDCard_stream(m_handle);
        }

        //最后需要析构
        public void Dispose()
        {
            // Destroy first, then clear the handle, so m_handle never holds a pointer to a freed
            // instance.
            c_ValdeRen_destory_SDCard(m_handle);
            m_handle = IntPtr.Zero;
        }

        
        //返回下载流地址 JSON 格式; {"stream":"http://xxxx/xxx/yyy/index.m3u8"}
        public IntPtr request_download_single_SDCard_stream(string begin_time)
        {
            // Callers get the raw pointer and have to convert the JSON text themselves, for
            // example with Marshal.PtrToStringAnsi as the other queries do.
            return c_ValdeRen_request_download_single_SDCard_stream(m_handle, begin_time);
        }


        //返回SD卡属性信息 JSON格式;
        public string request_SDCard_Info()
        {
            // PtrToStringAnsi reads bytes up to the first null and copies them into a new managed
            // string; ToString on a string returns that same string.
            IntPtr jsonPtr = c_ValdeRen_request_SDCard_Info(m_handle);
            return Marshal.PtrToStringAnsi(jsonPtr).ToString();
        }

        public void format_SDCard()
        {
            // The native call returns nothing, so this wrapper reports no result for the format
            // operation.
            c_ValdeRen_format_SDCard(m_handle);
            return;
        }

        //返回SD卡指定月有录像的日期信息 JSON格式;
        public string request_SDCard_month(string date)
        {
            // The month query is served by the ValdeRen_request_SDCard_list export; date is
            // forwarded in whatever form the caller supplies.
            IntPtr jsonPtr = c_ValdeRen_request_SDCard_list(m_handle, date);
            return Marshal.PtrToStringAnsi(jsonPtr).ToString();
        }

        //返回SD卡指定日期的视频列表信息 JSON格式;
        public string request_SDCard_video_list(string date, UInt32 page_size)
        {
            // page_size is passed through unchanged; the wrapper adds no paging state of its own.
            IntPtr jsonPtr = c_ValdeRen_request_SDCard_video_list(m_handle, date, page_size);
            return Marshal.PtrToStringAnsi(jsonPtr).ToString();
        }

        public string request_SDCard_day_list(string date)
        {
            // Same copy-to-managed-string pattern as the other JSON queries, using the day-list
            // export.
            IntPtr jsonPtr = c_ValdeRen_request_SDCard_day_list(m_handle, date);
            return Marshal.PtrToStringAnsi(jsonPtr).ToString();
        }

        public void setScalingMode(int mode)
        {
            // Passes ValdeRen_SDCard explicitly, which matches the import's default value.
            c_ValdeRen_set_scaling_mode(m_handle, mode,VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public void startRecord(string filepath)
        {
            // filepath goes through the custom marshaler; the native side decides what happens if
            // the path is invalid.
            c_ValdeRen_start_record_SDCard(m_handle, filepath, VALDEREN_MODULE.ValdeRen_SDCard);
        }
        public void stopRecord()
        {
            c_ValdeRen_stop_record_SDCard(m_handle, VALDEREN_MODULE.ValdeRen_SDCard);
        }
        public void takesnapshot(string filepath)
        {
            // The snapshot path is marshaled the same way as the record path.
            c_ValdeRen_take_snapshot_SDCard(m_handle, filepath, VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public void setVolume(float volume)
        {

            // The volume float goes to native code without any range check here.
            c_ValdeRen_set_volume_SDCard(m_handle, volume, VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public float getVolume()
        {
            // Reads the volume from the shared native entry point, with the module set to this
            // player.
            return c_ValdeRen_get_volume_SDCard(m_handle, VALDEREN_MODULE.ValdeRen_SDCard);

        }

        public Int64 getCurrentPosition()
        {
            // Returns the native Int64 position as-is; this wrapper does no unit conversion.
            return c_ValdeRen_get_current_position_SDCard(m_handle, VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public bool isPlaying()
        {
            // True comes from any nonzero native result, as described on the import.
            return c_ValdeRen_isplaying_SDCard(m_handle, VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public Int32 setWindowSize(int width, int height)
        {
             // Returns the native Int32 result unchanged; the wrapper does not check width and
             // height.
             return c_ValdeRen_set_window_size_SDCard(m_handle, width, height, VALDEREN_MODULE.ValdeRen_SDCard);
        }

        public Int32 getPlayerState()
        {
            // Passes the raw native state code through without mapping it to an enum.
            return c_ValdeRen_get_player_states_SDCard(m_handle, VALDEREN_MODULE.ValdeRen_SDCard);
        }
    }
}
