/*
 * Declares the exports of the native AudioCloudClientSDK library for the cloud-broadcast live
 * session. Every function and callback uses cdecl with ANSI strings. The two state callbacks are
 * registered through their setter functions, while the device-list callback is passed with each
 * query_device_list call. Any delegate handed to native code must stay referenced on the managed
 * side for as long as the library may call it. Otherwise the garbage collector can free it.
 */
using System;
using System.Runtime.InteropServices;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 直播会话状态: 0 表示多对讲服务器连接成功, 1 表示连接失败, 2 表示已断开
    /// </summary>
    public enum LIVE_SESSION_STATE
    {
        /// <summary>
        /// These numbers are the integers the native library reports, so the values must not be
        /// renumbered.
        /// </summary>
        LSS_CONNECTED = 0,
        LSS_CONNECT_FAILED = 1,
        LSS_CLOSED = 2,
    }

    /// <summary>
    /// 会话中设备的音频状态
    /// </summary>
    public enum DEVICE_SESSION_STATE
    {
        DSS_AUDIO_CONNECTED = 0,
        DSS_AUDIO_DISCONNECTED = 1,
    }

    /// <summary>
    /// 云广播直播SDK (AudioCloudClientSDK.dll) 的导出函数: 建立到广播服务器的直播会话,
    /// 向会话送入采集的语音数据, 查询会话中的设备, 并以回调报告会话与设备状态
    /// </summary>
    public class AudioCloudClientSDK
    {
        /// <summary>
        /// No extension is given, so the loader looks up AudioCloudClientSDK.dll by this name.
        /// </summary>
        private const string DllName = "AudioCloudClientSDK";

        /// <summary>
        /// 会话连接或断开消息回调
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int cb_live_session_state(LIVE_SESSION_STATE session_state, string session_id, int user_data);

        /// <summary>
        /// 会话中设备状态变化回调
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int cb_live_session_remote_device_state(string session_id, string uid, DEVICE_SESSION_STATE state, int user_data);

        /// <summary>
        /// 设备列表回调, p_devlst 为设备列表的 json
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int cb_session_device_data(string session_id, string p_devlst);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int set_live_session_state_callback(cb_live_session_state callback, int user_data);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int set_live_session_remote_device_state_callback(cb_live_session_remote_device_state callback, int user_data);

        /// <summary>
        /// 创建直播会话, session_id 为服务器下发的会话编码
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int create_live_session(string server_ip, int server_port, string session_id);

        /// <summary>
        /// DllImport binds by the method name, so this spelling, with three s, must match the
        /// library's export exactly.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int stop_current_live_sesssion(string session_id);

        /// <summary>
        /// p_devlst is the device list as JSON. It is marshalled as an ANSI string, and the string
        /// is only valid during the callback.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int query_device_list(string session_id, cb_session_device_data callback);

        /// <summary>
        /// 上传语音数据: 会话编码, 采集语音数据包, 数据包长度, 语音数据通道序号
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int input_audio_data_to_session(string session_id, IntPtr audio_data, int data_length, int chanel);
    }
}
