/*
 * P/Invoke bindings to the player library's national-standard voice-talk API, all using the C
 * calling convention. The IntPtr that UMPCreateVoice returns is the handle that the other three
 * calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    /// <summary>
    /// 播放库(UniPCMediaPlayer)的国标语音对讲接口
    /// </summary>
    public class UmpVoiceTalkSdk
    {
        /// <summary>
        /// 对讲通道方式
        /// </summary>
        public enum UMP_TUNNEL_MODE
        {
            /// <summary>
            /// Implicitly 0, and the only tunnel mode declared here.
            /// </summary>
            UMPT_GBTYPE, //国标
        }

        /// <summary>
        /// 对讲状态回调的事件
        /// </summary>
        public enum PLAY_EVENTS_CALLBACK
        {
            /// <summary>
            /// Implicitly 0.
            /// </summary>
            TALK_OPENED, //对讲已打开
        }

        /// <summary>
        /// 对讲状态回调
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EVENT_CALLBACK(IntPtr pHandle, IntPtr userdata, int what, long arg1, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(TalraLio.Shared.UTF8Marshaler))] string strarg1);

        /// <summary>
        /// Managed code must keep a reference to the callback delegate for as long as the native
        /// side may call it, or the garbage collector can collect it.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr UMPCreateVoice(UMP_TUNNEL_MODE mode, string deviceUid, IntPtr userdata, EVENT_CALLBACK callback);

        /// <summary>
        /// Every argument after the handle is a string marshalled with the default ANSI conversion,
        /// and the two ports are passed as strings too.
        /// </summary>
        [DllImport("UniPCMediaPlayer.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UMPSetMediaForwardParam(IntPtr handle, string mediaIp, string mediaPort, string mediaIpv6, string mediaPortV6, string accessToken, string userToken, string resourceId, string encType, string encKey, string encLoad, string expiration);

        [DllImport("UniPCMediaPlayer.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UMPStartVoice(IntPtr handle);

        [DllImport("UniPCMediaPlayer.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UMPReleaseVoice(IntPtr handle);
    }
}
