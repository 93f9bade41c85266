/*
 * Declares the managed entry points into a native camera library, so the program can open a
 * device, stream live and recorded audio and video, drive pan-tilt-zoom, search and download
 * recordings, and change device settings. Every method binds by P/Invoke to the same library file
 * at a relative path, uses the stdcall convention, and sends its strings as ANSI copies. Each open
 * call writes a 64-bit device handle through its ref argument, and that handle is then passed by
 * value to every per-device call. Init, DeInit and Get_DevList are the only calls that take no
 * handle. The two nested structs describe the byte layout of records that the library fills.
 */
using System;
using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    /// <summary>
    /// Holds only constants, static extern declarations and two struct layouts, with no instance
    /// state, so an instance of the class has nothing to offer.
    /// </summary>
    public class RayNetSdk64
    {
        /// <summary>
        /// These are named ints 0 and 1 for callers to pass into mode arguments; no signature here
        /// is typed on them, so any int reaches the native side unchecked.
        /// </summary>
        public const int COM_AVD_DEV_CONN_VIEW = 0;
        public const int COM_AVD_DEV_CONN_NOVIEW = 1;

        /// <summary>
        /// Because the path is relative, the library loads only if the loader's search reaches that
        /// subfolder. A missing file shows up as DllNotFoundException on the first call of one of
        /// these methods, not when the class is loaded.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Init();

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_DeInit();

        /// <summary>
        /// The handle goes both ways: the caller's Int64 is passed as a pointer, and whatever the
        /// native side writes there is copied back for later calls. Each server and the device are
        /// given as an ANSI address with a separate int port; the connect type and channel are
        /// unsigned 32-bit values.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCamera(ref Int64 plDeviceHandle, [In, MarshalAs(UnmanagedType.LPStr)] string psSturnIp, int iSturnPort,
        [In, MarshalAs(UnmanagedType.LPStr)] string psTurnIp, int iTurnPort,
        [In, MarshalAs(UnmanagedType.LPStr)] string psRelayIp, int iRelayPort,
        [In, MarshalAs(UnmanagedType.LPStr)] string psUsername, [In, MarshalAs(UnmanagedType.LPStr)] string psPassword,
       [In, MarshalAs(UnmanagedType.LPStr)] string psDeviceIp, int iDevicePort, int iMode, UInt32 u32_connectype, UInt32 u32ChannelID);

        /// <summary>
        /// The handle works as in OpenCamera, but the device is reached through a name resolved on
        /// pzDDNSServer instead of explicit addresses; this variant takes no credentials.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNS(ref Int64 plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName, int iDisplayMode, UInt32 u32ChannelID);

        /// <summary>
        /// Same as OpenCameraByDDNS, with a user name and password added before the display mode.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNSV2(ref Int64 plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword, int iDisplayMode, UInt32 u32ChannelID);

        /// <summary>
        /// Replaces the user name and password with a token server and a token, both ANSI strings.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNSWithToken(ref Int64 plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzTokenServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzToken,
            int iDisplayMode, UInt32 u32ChannelID);

        /// <summary>
        /// Credentials go in twice, as plain ANSI strings and as byte arrays. Each array is passed
        /// as a pointer to its first byte and is followed by an int length that the caller
        /// supplies; nothing here checks that the length matches the array.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraEncByDDNSV2(ref Int64 plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] strEncUser, int EncUserLen,
           [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] strEncPassWord, int EncPasswordLen,
            int iDisplayMode, UInt32 u32ChannelID);

        /// <summary>
        /// Takes an enctype and three byte buffers, eid, key and iv, each followed by its own
        /// caller-supplied length. Unlike Start_Real_Play, the channel number here is a signed int.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Real_PlayEnc(Int64 lDeviceHandle, 
            int uiChannelNo, 
            int enctype,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] eid, int eidlen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] key, int keylen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] iv, int ivlen);

        /// <summary>
        /// Takes the same path argument as Start_Play_Record, plus the same enctype and the three
        /// buffer and length pairs as Start_Real_PlayEnc.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Play_RecordEnc(Int64 lDeviceHandle, [In, MarshalAs(UnmanagedType.LPStr)] string pszPath, int enctype,
        [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] eid, int eidlen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] key, int keylen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] iv, int ivlen);

        /// <summary>
        /// Takes the handle, then the same enctype, eid, key and iv inputs as the other Enc calls,
        /// with no channel or path.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartVoiceEnc(Int64 lDeviceHandle, int enctype,
       [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] eid, int eidlen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] key, int keylen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] iv, int ivlen);

        /// <summary>
        /// Has the same argument shape as StartVoiceEnc, with the same caller-supplied lengths
        /// after each array.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartListenEnc(Int64 lDeviceHandle, int enctype,
        [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] eid, int eidlen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] key, int keylen,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] iv, int ivlen);

        /// <summary>
        /// Unlike the DDNS opens, this takes a signed camera ID and a mode instead of a display
        /// mode and an unsigned channel ID; the handle is still written back through the ref
        /// argument.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDistribute(ref Int64 plDeviceHandle,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword,
                            int iCameraID, int iMode);

        /// <summary>
        /// A token variant of OpenCameraByDistribute: the token server and token take the place of
        /// the user name and password.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDistributeWithToken(ref Int64 plDeviceHandle,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzTokenServer,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzToken,
                            int iCameraID, int iMode);

        /// <summary>
        /// The handle is passed by value, so the caller's variable keeps its old value after
        /// closing; code that stores the handle has to stop using it on its own.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_CloseCamera(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartListen(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopListen(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartVoice(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopVoice(Int64 lDeviceHandle);

        /// <summary>
        /// Command and speed are passed as unsigned 32-bit values with no range check on this side.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Standard(Int64 lDeviceHandle, UInt32 u32Command, UInt32 u32Speed);

        /// <summary>
        /// Both the preset index and the bsetorgo flag are plain ints that reach the native call
        /// unchanged.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Preset(Int64 lDeviceHandle, int index, int bsetorgo);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Zoom(Int64 lDeviceHandle, int zoomFlag);

        /// <summary>
        /// Only a pointer goes across, with no size, so the caller must allocate unmanaged memory
        /// large enough for whatever the native side writes and keep it valid for the whole call.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetVideoData(Int64 lDeviceHandle, IntPtr pContent);

        /// <summary>
        /// Unlike GetVideoData, the buffer size goes along as iSize, just before the pointer.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetAudioData(Int64 lDeviceHandle, int iSize, IntPtr pContent);

        /// <summary>
        /// The caller owns psBuf and gives its length in bytes as an unsigned 32-bit value.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SendVoiceData(Int64 lDeviceHandle, IntPtr psBuf, UInt32 u32BufLen);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_EventNotify(Int64 lDeviceHandle);

        /// <summary>
        /// The SSID and key go as ANSI strings; the four ints after them are passed through
        /// unchanged.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetWifi(Int64 lDeviceHandle, [In, MarshalAs(UnmanagedType.LPStr)] string ssid, [In, MarshalAs(UnmanagedType.LPStr)] string key, int enbale, int mode, int authtype, int enctype);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetImgFlip(Int64 lDeviceHandle, int iImgFlip);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetRecordState(Int64 lDeviceHandle, int iState);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_RecordStatus_Query(Int64 lDeviceHandle);

        /// <summary>
        /// The native pointer comes back unconverted, so the caller has to read the data it points
        /// to and decide its lifetime.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr COM_AVD_DEV_Get_RecordStatus(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetWifis(Int64 lDeviceHandle);

        /// <summary>
        /// The returned pointer becomes a string through the custom marshaler named by type in the
        /// attribute, which is resolved when the call is first marshaled; the count comes back
        /// through the ref int, not through the return value.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern string COM_AVD_DEV_GetWifiData(Int64 lDeviceHandle, ref Int32 iCount);//获得返回的wifi个数

        /// <summary>
        /// Offset and count are 16-bit unsigned, so a page can start at entry 65535 at most and ask
        /// for at most 65535 entries. The two time bounds go as ANSI strings.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Search(Int64 lDeviceHandle, UInt16 usVideoType,
      [In, MarshalAs(UnmanagedType.LPStr)] string psStartTime, [In, MarshalAs(UnmanagedType.LPStr)] string psEndTime, UInt16 usOffset, UInt16 usCount);

        /// <summary>
        /// Returns the result as a string through the same custom marshaler, with the count written
        /// back through the ref int.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern string COM_AVD_DEV_Get_Search_Data(Int64 lDeviceHandle, ref int iCount);

        /// <summary>
        /// Unlike Get_Search_Data, this fills a caller-owned buffer of iSize bytes instead of
        /// returning a marshaled string.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Search_DataV2(Int64 lDeviceHandle, IntPtr pzBuffer, Int32 iSize);

        /// <summary>
        /// Writes a 32-bit download handle through pulDownloadHandle. That value, together with the
        /// device handle, names the transfer for Stop_Download and Get_Download_Data. Because
        /// unOffset is unsigned 32-bit, no offset above 4294967295 can be expressed.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Download(Int64 lDeviceHandle,
         [In, MarshalAs(UnmanagedType.LPStr)] string pszPath, UInt32 unOffset, ref UInt32 pulDownloadHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Download(Int64 lDeviceHandle, UInt32 ulDownloadHandle);

        /// <summary>
        /// No size goes with buf, so the caller must supply unmanaged memory large enough for one
        /// read.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Download_Data(Int64 lDeviceHandle, UInt32 ulDownloadHandle, IntPtr buf);

        /// <summary>
        /// In this sequential ANSI layout, both strings are stored inline as fixed byte fields. One
        /// record takes 128 + 16 + 4 = 148 bytes, with no padding, because unSize starts at offset
        /// 144, which is a multiple of 4. A string longer than SizeConst - 1 characters is cut when
        /// marshaled, leaving room for the terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct COMSearchVideoInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPath; //!< 路径

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string szTime;//!< 视频时间

            public UInt32 unSize;//!< 大小
        }
        /// <summary>
        /// The SSID fills 32 inline bytes, then four uints sit at offsets 32, 36, 40 and 44, giving
        /// 48 bytes per record. A native block of n records can be walked with a stride of
        /// Marshal.SizeOf(typeof(WifiInfo)).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct WifiInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string sSsID;//!< SSID信息
            public UInt32 u32Quality;//!< 质量(强弱信息)
            public UInt32 u32Auth;//!< 认证方式
            public UInt32 u32Enc;//!< 加密方式
            public UInt32 u32Mode;//!< 模式 (混杂，自身)
        }

        /// <summary>
        /// Plays a recording named by an ANSI path on the device handle; the Enc variant above adds
        /// encryption inputs to the same path.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Play_Record(Int64 lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pszPath);

        /// <summary>
        /// The percentage is unsigned, so a negative value cannot be passed, and no check here caps
        /// it at 100.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Seek_Play_Record(Int64 lDeviceHandle, UInt32 unPercent);

        /// <summary>
        /// Returns UInt32 rather than int, so callers comparing its result must use an unsigned
        /// type.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 COM_AVD_DEV_Stop_Play_Record(Int64 lDeviceHandle);

        /// <summary>
        /// The record length comes back directly as an unsigned 32-bit value, not through a buffer.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 COM_AVD_DEV_Get_Record_Len(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Timestamp(Int64 lDeviceHandle);

        /// <summary>
        /// The new password goes as a plain ANSI string; Get_ModifyPwd_Result takes only the same
        /// handle.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Modify_Password(Int64 lDeviceHandle,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_ModifyPwd_Result(Int64 lDeviceHandle);

        /// <summary>
        /// The string return is converted by the same ConstCharPtrMarshaler as the calls above.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern string COM_AVD_DEV_Get_DevList();

        /// <summary>
        /// Here the channel number is unsigned, unlike the signed one in Start_Real_PlayEnc.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Real_Play(Int64 lDeviceHandle, UInt32 uiChannelNo);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Real_Play(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_Camera_Status(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_RecordPlay_Status(Int64 lDeviceHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Status(Int64 lDeviceHandle, int iStatus);

        /// <summary>
        /// Takes a save path as an ANSI string and a signed screen index; Stop_RS_Record takes only
        /// the handle.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_RS_Record(Int64 lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzSavePath, Int32 iScreenIndex);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_RS_Record(Int64 lDeviceHandle);

        /// <summary>
        /// The OSD text goes as an ANSI string, so characters outside the current code page cannot
        /// be carried as they are.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_CameraOSD(Int64 lDeviceHandle,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzOSDContent);

        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_AlarmNoticeEmail(Int64 lDeviceHandle,
           [In, MarshalAs(UnmanagedType.LPStr)] string pzEmail);

        /// <summary>
        /// Both the index and the sensitivity are signed 32-bit values passed with no range check
        /// here.
        /// </summary>
        [DllImport(@"AddIns\VlcPlayerAddin\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Sensitivity(Int64 lDeviceHandle, Int32 iIndex, Int32 iSensitivity);
    }
}
