/*
 * Wraps a native voice-talk session. The constructor creates it from a device UID and mode and
 * stores the opaque handle in m_handle, and each instance method passes that handle to a cdecl
 * entry point. Every method except the constructor and Dispose checks for a zero handle first and
 * returns without calling native code; in that case the device list comes back as an empty string
 * and the volume as -1.0f. Dispose destroys the session and zeroes the handle, so any later call
 * falls into those guards.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;


namespace TalraLio.Shared
{
    public class ValdeRenVoiceTalk : IDisposable
    {
        /// <summary>
        /// deviceUid is marshaled as an ANSI string; the returned handle is stored as-is, and the
        /// guards below check it against zero.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_create_voice_talk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_create_voice_talk(string deviceUid, VALDEREN_GET_MODE mode);

        /// <summary>
        /// The delegate and userdata pass straight to native code; the caller must keep the
        /// delegate alive while native code may invoke it.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_voice_talk_set_user_delagate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_voice_talk_set_user_delagate(IntPtr Handle, IntPtr userdata, VALDEREN_USER_DELEGATE getParamsGelegate);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_voice_talk_set_eventcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_voice_talk_set_eventcallback(IntPtr Handle, IntPtr userdata, VALDEREN_EVENT_CALLBACK eventCallBack);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_destroy_voice_talk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_destroy_voice_talk(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_start_voice_talk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_start_voice_talk(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_stop_voice_talk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_stop_voice_talk(IntPtr Handle);

        /// <summary>
        /// Returns a pointer to native text listing the voice devices, which getVoiceDevices copies
        /// with PtrToStringAnsi.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_voice_device", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_get_voice_device(IntPtr Handle);

        /// <summary>
        /// idx goes to native code unchanged.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_voice_Device", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_voice_Device(IntPtr Handle, int idx);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_voice_default_device", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_voice_default_device(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_get_voice_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern float c_ValdeRen_get_voice_volume(IntPtr Handle);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_set_voice_volume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_set_voice_volume(IntPtr Handle, float volume);

        /// <summary>
        /// Zero means no usable session, either because create returned zero or because Dispose
        /// already ran; each guard tests for this value.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;
        public ValdeRenVoiceTalk(string deviceUid, VALDEREN_GET_MODE mode)
        {
            m_handle = c_ValdeRen_create_voice_talk(deviceUid, mode);
        }
        public void setDelegate(IntPtr userdata, VALDEREN_USER_DELEGATE kjdelegate)
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            c_ValdeRen_voice_talk_set_user_delagate(m_handle, userdata, kjdelegate);
        }

        public void setEventCallBack(IntPtr userdata, VALDEREN_EVENT_CALLBACK kjeventcallback)
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            c_ValdeRen_voice_talk_set_eventcallback(m_handle, userdata, kjeventcallback);
        }

        public void startTalk()
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            // Starts the talk on the existing session; stopTalk ends it without destroying the
            // session.
            c_ValdeRen_start_voice_talk(m_handle);
        }

        public void stopTalk()
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            c_ValdeRen_stop_voice_talk(m_handle);
        }

        public string getVoiceDevices()
        {
            // Like its neighbours, this call does nothing without a handle. A null native result
            // yields an empty string.
            if (m_handle == IntPtr.Zero)
            {
                return string.Empty;
            }
            IntPtr deviceListPtr = c_ValdeRen_get_voice_device(m_handle);
            return Marshal.PtrToStringAnsi(deviceListPtr) ?? string.Empty;
        }

        public void setVoiceDevice(int idx)
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            // The wrapper does not check idx against the list returned by getVoiceDevices.
            c_ValdeRen_set_voice_Device(m_handle, idx);
        }

        public void setDefaultDevice()
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            // Hands device selection back to the native default; no index is involved.
            c_ValdeRen_set_voice_default_device(m_handle);
        }

        public void setVoiceVolume(float volume)
        {
            if (m_handle == IntPtr.Zero)
            {
                return;
            }
            // The volume float goes to native code without a range check.
            c_ValdeRen_set_voice_volume(m_handle, volume);
            return ;
        }

        public float getVoiceVolume()
        {
            if (m_handle == IntPtr.Zero)
            {
                // When there is no handle, this returns -1.0f instead of calling native code.
                return -1.0f;
            }
            return c_ValdeRen_get_voice_volume(m_handle);
        }

        public void Dispose()
        {
            // Destroy the native session first, then clear the handle, so every guarded method
            // becomes a no-op afterwards.
            c_ValdeRen_destroy_voice_talk(m_handle);
            m_handle = IntPtr.Zero;
        }
    }
}
