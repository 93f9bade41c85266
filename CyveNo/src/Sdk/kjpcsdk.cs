/*
 * Declares the enums, config struct and entry points of a native voice-talk library, plus two
 * private marshalling helpers. The talk calls share one IntPtr handle from createVoiceTalk and
 * report their outcome as CALL_TALK_API_REPONSE values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CyveNo.Net;
using static CyveNo.Views.MultiLivePlay.Addins.AudioIntercomAddin;

namespace CyveNo.Sdk
{
    public class KjPCSdk
    {
        /// <summary>
        /// Values must match the native constants. Only the first member is explicit and the rest
        /// count up, so VT_MODE_AUTO is 2 and CLIENT_TYPE_PC is 3.
        /// </summary>
        public enum VOICE_TALK_MODE
        {
            VT_MODE_SERVER = 0x00,
            VT_MODE_P2P,
            VT_MODE_AUTO,
        };

        public enum CLIENT_TYPE
        {
            CLIENT_TYPE_IOS = 0x00,
            CLIENT_TYPE_ANDROID,
            CLIENT_TYPE_WAP,
            CLIENT_TYPE_PC,
        }

        public enum CALL_TALK_API_REPONSE
        {
            CALL_API_SUCCESS = 0,
            CALL_API_INVALID,
            CALL_API_START_FAIL,
            CALL_API_STOP_FAIL,
            CALL_API_DESTROY_FAIL,
            CALL_API_SEND_DATA_FAIL,
        };

        public enum VOICE_TALK_STATUS
        {
            VOICE_TALK_STATUS_UNKNOW = 0x00,
            VOICE_TALK_STATUS_CONNECT_FAILED,
            VOICE_TALK_STATUS_CONNECTED,
            VOICE_TALK_STATUS_LOGINED,
            VOICE_TALK_STATUS_READY,
            VOICE_TALK_STATUS_REQUEST_TALK_FAILED,
            VOICE_TALK_STATUS_SEND_DATA_FAILED,
            VOICE_TALK_STATUS_STOPED,
        };

        public enum VOICE_TALK_ERROR_CODE
        {
            VOICE_TALK_NO_ERROR = 0x00, //无错误
            VOICE_TALK_ERR_CREATE_FAIL = 0x01,  //创建对讲对失败，请检查参数是否正确
            VOICE_TALK_ERR_GET_MSG_FAIL = 0x02, //通过中心转发对讲请求失败
            VOICE_TALK_ERR_DEVICE_OFF = 0x03,   //设备离线
            VOICE_TALK_ERR_JSON_NO_DATA = 0x04, //从开放平台获取数据失败
            VOICE_TALK_ERR_RESPONSE_STATUS_FAIL = 0x05, //开放平台响应状态错误
            VOICE_TALK_ERR_SERVER_RECV_FAIL = 0x06,     //开放平台应答"订阅成功"的消息失败
        };

        /// <summary>
        /// Field order and types define the native layout, since C# structs are sequential by
        /// default. The strings go out as ANSI char pointers and the enum as its int value.
        /// </summary>
        public struct unisdk_config
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string appSecret;
            [MarshalAs(UnmanagedType.LPStr)]
            public string version;
            [MarshalAs(UnmanagedType.LPStr)]
            public string appkey;
            public CLIENT_TYPE type;
        }

        /// <summary>
        /// The config is passed by reference as a marshalled copy, whose string pointers are
        /// released once the call returns.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "unisdk_initialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void unisdkInitialize([MarshalAs(UnmanagedType.LPStr)] string accessToken, ref unisdk_config config);

        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "create_voice_talk", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr createVoiceTalk([MarshalAs(UnmanagedType.LPStr)] string deviceUid, [MarshalAs(UnmanagedType.LPStr)] string roleId, VOICE_TALK_MODE mode, statusCallback statusCallback);

        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "start_voice_talk", CallingConvention = CallingConvention.Cdecl)]
        public static extern CALL_TALK_API_REPONSE startVoiceTalk(IntPtr voiceTalkHandle, IntPtr pthis, [MarshalAs(UnmanagedType.LPStr)] string sigtranUrl);

        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "stop_voice_talk", CallingConvention = CallingConvention.Cdecl)]
        public static extern CALL_TALK_API_REPONSE stopVoiceTalk(IntPtr voiceTalkHandle);

        /// <summary>
        /// len tells native code how many bytes to read from buf, so it must not exceed buf.Length.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "send_voice_data", CallingConvention = CallingConvention.Cdecl)]
        public static extern CALL_TALK_API_REPONSE sendVoiceData(IntPtr voiceTalkHandle, byte[] buf, int len);

        [DllImport(@"AddIns\VlcPlayerAddin\PCSDKTalking\libkj-pc-sdk-wrapper.dll", EntryPoint = "destroy_voice_talk", CallingConvention = CallingConvention.Cdecl)]
        public static extern CALL_TALK_API_REPONSE destroyVoiceTalk(IntPtr voiceTalkHandle);

        //截取 IntPtr转 结构体
        private static object BytesToStruct(Byte[] bytes, Type type)
        {
            // A struct of size 8 with a 12-byte array reads the first 8 bytes and ignores the
            // rest; a 6-byte array returns null.
            int size = Marshal.SizeOf(type);
            if (bytes.Length < size)
            {
                return null;
            }
            // The bytes are staged in unmanaged memory because PtrToStructure reads from a
            // pointer, and that buffer is freed right after.
            IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, bufferIntPtr, size);
            object ObjStruct = Marshal.PtrToStructure(bufferIntPtr, type);
            Marshal.FreeHGlobal(bufferIntPtr);
            return ObjStruct;
        }

        private static IntPtr StrToIntPtr(string str)
        {
            // Null and empty input both give a zero pointer, not a pointer to an empty string.
            if (string.IsNullOrEmpty(str))
            {
                return IntPtr.Zero;
            }
            IntPtr ptrReturn = IntPtr.Zero;
            // UTF-8 with one zero byte appended, so "ab" becomes 61 62 00. The caller owns the
            // memory and must release it with Marshal.FreeHGlobal.
            byte[] strByteArray = Encoding.UTF8.GetBytes(str);
            try
            {
                ptrReturn = Marshal.AllocHGlobal(strByteArray.Length + 1);
                Marshal.Copy(strByteArray, 0, ptrReturn, strByteArray.Length);
                Marshal.WriteByte(ptrReturn, strByteArray.Length, 0);
                return ptrReturn;
            }
            catch (Exception e)
            {
                // A failed allocation also yields zero, which callers cannot tell apart from empty
                // input.
                return IntPtr.Zero;
            }
        }
    }
}
