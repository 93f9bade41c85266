/*
 * Holds one native SD-card playback session: the constructor asks the library for a player tied to
 * a device id, a connection mode and a window, and keeps the returned handle for every later call.
 * Callbacks are attached with setDelegate and setEventCallBack. start_single_SDCard_stream starts
 * a stream from a begin time, which is then steered by VOD commands, scaling, recording,
 * snapshots, volume, speed and single steps, while position, playing flag and player state are
 * read back. The entry points shared with the live stream reach the SD-card player through their
 * module argument, left at its default of 1.
 */
using System;
using System.Runtime.InteropServices;

namespace TalraLio.Shared
{
    /// <summary>
    /// Owns one native SD-card player handle of libKJuni-pc-wrapper, the SDK under its older name;
    /// as ValdeRenSDCard, every member forwards m_handle unchecked and Dispose releases it.
    /// </summary>
    public class KJuniSDCard : IDisposable
    {
        /// <summary>
        /// deviceUid, like other strings without the UTF-8 marshaler, is converted to ANSI text for
        /// the call, so characters outside the system code page are not kept.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_create_SDCard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_KJuni_create_SDCard(string deviceUid, KJUNI_GET_MODE mode, IntPtr windowHandle);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_SDCard_set_user_delagate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_SDCard_set_user_delagate(IntPtr Handle, IntPtr userdata, KJUNI_USER_DELEGATE getUrlGelegate);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_SDCard_set_eventcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_SDCard_set_eventcallback(IntPtr Handle, IntPtr userdata, KJUNI_EVENT_CALLBACK eventCallBack);

        /// <summary>
        /// vod is sent as its int value and its flags may be OR-ed: SEEK with PAUSE is 16 | 1 = 17,
        /// and START is 0, with no flag set. time_pos goes as ANSI text and is the time a seek
        /// moves to.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_send_SDCard_vod_command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_send_SDCard_vod_command(IntPtr Handle, KJUNI_SD_VOD vod, string time_pos);

        /// <summary>
        /// MarshalType names the custom marshaler by its full type name, which is resolved only
        /// when the call runs. Renaming or moving TalraLio.Shared.UTF8Marshaler therefore makes
        /// this call, and the record and snapshot calls, throw at run time instead of failing to
        /// compile.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_start_single_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_start_single_SDCard_stream(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string begin_time);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_stop_SDCard_stream", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_stop_SDCard_stream(IntPtr Handle);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_destory_SDCard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_destory_SDCard(IntPtr Handle);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_request_SDCard_day_list", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_KJuni_request_SDCard_day_list(IntPtr Handle, string date);

        /// <summary>
        /// The shared player entry points take the module; 1 is the SD card.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_scaling_mode", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_set_scaling_mode(IntPtr Handle, int mode, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_start_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_start_record(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string path, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_stop_record", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_stop_record(IntPtr Handle, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_take_snapshot", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_take_snapshot(IntPtr Handle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] string path, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_KJuni_set_volume(IntPtr Handle, float volume, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_get_player_states", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_KJuni_get_player_states(IntPtr Handle, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_window_size", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_KJuni_set_window_size(IntPtr Handle, int width, int height, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_speed", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_KJuni_set_speed(IntPtr Handle, float speed, int module = 1);

        /// <summary>
        /// Without a MarshalAs attribute, the bool result is read as a 4-byte Win32 BOOL, so any
        /// nonzero value counts as true.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_isplaying", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool c_KJuni_isplaying(IntPtr Handle, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_get_current_position", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 c_KJuni_get_current_position(IntPtr Handle, int module = 1);

        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_step_play", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 c_KJuni_step_play(IntPtr Handle, int module = 1);

        /// <summary>
        /// This field is public, so code outside the class can read or overwrite the handle that
        /// every wrapper passes on.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;

        public KJuniSDCard(string deviceUid, KJUNI_GET_MODE mode, IntPtr windowHandle)
        {
            m_handle = c_KJuni_create_SDCard(deviceUid, mode, windowHandle);
        }

        /// <summary>
        /// The caller keeps the delegates referenced for the life of the handle.
        /// </summary>
        public void setDelegate(IntPtr userdata, KJUNI_USER_DELEGATE kjdelegate)
        {
            c_KJuni_SDCard_set_user_delagate(m_handle, userdata, kjdelegate);
        }

        public void setEventCallBack(IntPtr userdata, KJUNI_EVENT_CALLBACK kjeventcallback)
        {
            c_KJuni_SDCard_set_eventcallback(m_handle, userdata, kjeventcallback);
        }

        public void send_SDCard_vod_command(KJUNI_SD_VOD vod, string time_pos)
        {
            c_KJuni_send_SDCard_vod_command(m_handle, vod, time_pos);
        }

        public void start_single_SDCard_stream(string begin_time)
        {
            // begin_time goes out as UTF-8 through the custom marshaler, while the time_pos of VOD
            // commands goes as ANSI text.
            c_KJuni_start_single_SDCard_stream(m_handle, begin_time);
        }

        public void stop_SDCard_stream()
        {
            c_KJuni_stop_SDCard_stream(m_handle);
        }

        public void Dispose()
        {
            // This is the only place the native player is released, so an instance that is never
            // disposed keeps it.
            c_KJuni_destory_SDCard(m_handle);
            // Because the field is cleared, a second Dispose passes the destroy call a zero handle
            // instead of the one already released.
            m_handle = IntPtr.Zero;
        }

        // JSON list of the recordings of the given day; the native buffer stays the library's.
        public string request_SDCard_day_list(string date)
        {
            // If the pointer is zero, PtrToStringAnsi returns null and the ToString call then
            // throws NullReferenceException. Otherwise the text is copied into a managed string,
            // so the result does not depend on the native buffer.
            IntPtr jsonPtr = c_KJuni_request_SDCard_day_list(m_handle, date);
            return Marshal.PtrToStringAnsi(jsonPtr).ToString();
        }

        public void setScalingMode(int mode)
        {
            // mode is a KJUNI_VIDEO_SCALING_MODE value sent as an int, for example 2 for
            // crop-to-fit.
            c_KJuni_set_scaling_mode(m_handle, mode);
        }

        public void startRecord(string filepath)
        {
            // startRecord and takesnapshot send the path as UTF-8 through the custom marshaler.
            c_KJuni_start_record(m_handle, filepath);
        }

        public void stopRecord()
        {
            c_KJuni_stop_record(m_handle);
        }

        public void takesnapshot(string filepath)
        {
            c_KJuni_take_snapshot(m_handle, filepath);
        }

        public void setVolume(float volume)
        {
            c_KJuni_set_volume(m_handle, volume);
        }

        public Int64 getCurrentPosition()
        {
            return c_KJuni_get_current_position(m_handle);
        }

        public bool isPlaying()
        {
            return c_KJuni_isplaying(m_handle);
        }

        public Int32 setWindowSize(int width, int height)
        {
            return c_KJuni_set_window_size(m_handle, width, height);
        }

        public Int32 getPlayerState()
        {
            // Compare the result with the KJUNI_PLAYER_STATE values; for example,
            // KJUNI_PLAYER_STATE_PAUSED is 5.
            return c_KJuni_get_player_states(m_handle);
        }

        public Int32 setSpeed(float speed)
        {
            return c_KJuni_set_speed(m_handle, speed);
        }

        public Int32 stepPlay()
        {
            return c_KJuni_step_play(m_handle);
        }
    }
}
