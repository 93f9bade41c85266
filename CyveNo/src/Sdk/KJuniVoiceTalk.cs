/*
 * Managed wrapper around a native voice-talk object. The constructor gets a handle from the native
 * library, each instance method passes it to the matching entry point, and Dispose destroys it.
 * While the handle is zero, whether because creation returned zero or because Dispose has run, the
 * other methods do nothing or return a fallback value.
 */
using System;
using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    public class KJuniVoiceTalk : IDisposable
    {

        /// <summary>
        /// All entry points use cdecl and marshal strings as ANSI, so the device UID is converted
        /// with the system code page.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_create_voice_talk", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_KJuni_create_voice_talk(string deviceUid, KJUNI_GET_MODE mode);
        /// <summary>
        /// The delegates reach native code only as function pointers and stay callable only while a
        /// managed reference keeps them from garbage collection.
        /// </summary>
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_voice_talk_set_user_delagate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_voice_talk_set_user_delagate(IntPtr Handle, IntPtr userdata, KJUNI_USER_DELEGATE getParamsGelegate);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_voice_talk_set_eventcallback", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_voice_talk_set_eventcallback(IntPtr Handle, IntPtr userdata, KJUNI_EVENT_CALLBACK eventCallBack);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_destroy_voice_talk", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_destroy_voice_talk(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_start_voice_talk", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_start_voice_talk(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_stop_voice_talk", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_stop_voice_talk(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_get_voice_device", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr c_KJuni_get_voice_device(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_voice_Device", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_set_voice_Device(IntPtr Handle, int idx);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_voice_default_device", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_set_voice_default_device(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_get_voice_volume", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern float c_KJuni_get_voice_volume(IntPtr Handle);
        [DllImport("libKJuni-pc-wrapper", EntryPoint = "KJuni_set_voice_volume", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void c_KJuni_set_voice_volume(IntPtr Handle, float volume);

        /// <summary>
        /// Public and writable. A zero handle from creation raises no error here; later calls
        /// simply do nothing.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;
        public KJuniVoiceTalk(string deviceUid, KJUNI_GET_MODE mode)
        {
            m_handle = c_KJuni_create_voice_talk(deviceUid, mode);
        }
        public void setDelegate(IntPtr userdata, KJUNI_USER_DELEGATE kjdelegate)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_voice_talk_set_user_delagate(m_handle, userdata, kjdelegate);
        }
        public void setEventCallBack(IntPtr userdata, KJUNI_EVENT_CALLBACK kjeventcallback)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_voice_talk_set_eventcallback(m_handle, userdata, kjeventcallback);
        }
        public void startTalk()
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_start_voice_talk(m_handle);
        }
        public void stopTalk()
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_stop_voice_talk(m_handle);
        }
        public string getVoiceDevices()
        {
            if (IntPtr.Zero == m_handle)
            {
                return string.Empty;
            }
            // A null native pointer makes PtrToStringAnsi return null, which becomes an empty
            // string. The pointer is not freed here.
            return Marshal.PtrToStringAnsi(c_KJuni_get_voice_device(m_handle)) ?? string.Empty;
        }
        public void setVoiceDevice(int idx)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            // idx is passed unchecked; its meaning and range are set by the native library.
            c_KJuni_set_voice_Device(m_handle, idx);
        }
        public void setDefaultDevice()
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_set_voice_default_device(m_handle);
        }
        public void setVoiceVolume(float volume)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_KJuni_set_voice_volume(m_handle, volume);
        }
        public float getVoiceVolume()
        {
            if (IntPtr.Zero == m_handle)
            {
                // -1 is returned without calling native code, so it signals a missing handle
                // rather than a reading.
                return -1.0f;
            }
            return c_KJuni_get_voice_volume(m_handle);
        }

        /// <summary>
        /// Zeroing after destruction makes later calls hit the zero checks instead of reaching a
        /// destroyed object.
        /// </summary>
        public void Dispose()
        {
            c_KJuni_destroy_voice_talk(m_handle);
            m_handle = IntPtr.Zero;
        }
    }
}
