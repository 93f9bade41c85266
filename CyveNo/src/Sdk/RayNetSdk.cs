/*
 * Declares the managed entry points into the native RayNetSdk.dll library under
 * AddIns\VlcPlayerAddin, plus two fixed-layout structs that mirror native records. Every import
 * uses the stdcall convention and sends text as ANSI null-terminated strings. The Open* imports
 * write a device handle through their ref int first argument. That int is then passed by value as
 * lDeviceHandle to every other import except Init, DeInit and Get_DevList. Start_Download writes a
 * second handle in the same way, and the download calls take it next to the device handle. Data
 * crosses the boundary as managed byte arrays, as caller-owned IntPtr memory, or as strings
 * returned through a custom marshaler.
 */
using System;

using System.Runtime.InteropServices;

namespace CyveNo.Sdk
{
    /// <summary>
    /// Holds only static extern imports, constants and nested structs, with no instance state.
    /// Every call goes straight to the native library, and devices are told apart only by the int
    /// handles passed around.
    /// </summary>
    public class RayNetSdk
    {
        /// <summary>
        /// Mirrors a native record with sequential layout and ANSI text, so Marshal.SizeOf reports
        /// 148 bytes: 128 for szPath, 16 for szTime and 4 for unSize. There is no padding because
        /// 144 is already a multiple of four.
        /// </summary>
        public struct COMSearchVideoInfo
        {
            /// <summary>
            /// ByValTStr embeds the characters inline rather than storing a pointer. When writing,
            /// a string longer than 127 characters is cut so the last byte stays a terminator; when
            /// reading, the text stops at the first zero byte.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPath;
            /// <summary>
            /// Same inline rule, with room for 15 characters plus the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string szTime;
            /// <summary>
            /// uint matches a 32-bit unsigned native field; reading it as int would turn values
            /// above 2147483647 negative.
            /// </summary>
            public uint unSize;
        };

        /// <summary>
        /// const values are copied into each caller at compile time, so changing one here only
        /// takes effect once those callers are rebuilt.
        /// </summary>
        public const int COM_AVD_DEV_CONN_VIEW = 0;
        public const int COM_AVD_DEV_CONN_NOVIEW = 1;

        /// <summary>
        /// The DLL is loaded on the first call to any import, not when the class loads, so a wrong
        /// relative path shows up as DllNotFoundException at that call. StdCall must match the
        /// native export: in a 32-bit process a mismatch unbalances the stack, while 64-bit
        /// processes ignore the setting.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Init();

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_DeInit();

        /// <summary>
        /// Each string goes out as a temporary ANSI copy that is freed after the call returns, and
        /// a null string arrives as a null pointer. plDeviceHandle is passed as a pointer to the
        /// caller's int, so the native side writes the handle straight into that variable.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCamera(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string psSturnIp,
            int iSturnPort,
            [In, MarshalAs(UnmanagedType.LPStr)] string psTurnIp,
            int iTurnPort,
            [In, MarshalAs(UnmanagedType.LPStr)] string psRelayIp,
            int iRelayPort,
            [In, MarshalAs(UnmanagedType.LPStr)] string psUsername,
            [In, MarshalAs(UnmanagedType.LPStr)] string psPassword,
            [In, MarshalAs(UnmanagedType.LPStr)] string psDeviceIp,
            int iDevicePort,
            int iMode,
            uint u32_connectype,
            uint u32ChannelID
            );

        /// <summary>
        /// The simplest DDNS open passes no credentials, only server, name, display mode and
        /// channel. The V2, token and Distribute variants below add their credential or token
        /// strings right after pzDDNSName.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNS(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            int iDisplayMode,
            uint u32ChannelID);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNSV2(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword,
            int iDisplayMode,
            uint u32ChannelID);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNSWithToken(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzTokenServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzToken,
            int iDisplayMode,
            uint u32ChannelID
            );

        /// <summary>
        /// Each byte array reaches the native side only as a pointer to its first element, with no
        /// length attached. The int after each array is where its length goes, as the paired names
        /// show. Plain-string and byte-array credentials are both supplied in this one call.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraEncByDDNSV2(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] strEncUser,
            int EncUserLen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1) ]byte[] strEncPassWord,
            int EncPasswordLen,
            int iDisplayMode,
            uint u32ChannelID);

        /// <summary>
        /// Uses the same array-plus-length pairs for eid, key and iv as the other Enc imports.
        /// Unlike Start_Real_Play, the channel here is a signed int.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Real_PlayEnc(
            int lDeviceHandle,
            int uiChannelNo,
            int enctype,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] eid,
            int eidlen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] key,
            int keylen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] iv,
            int ivlen);

        /// <summary>
        /// Takes the same path argument as Start_Play_Record, with the enctype value and the three
        /// array-and-length pairs added after it.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Play_RecordEnc(
            int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pszPath,
            int enctype,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] eid,
            int eidlen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] key,
            int keylen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] iv,
            int ivlen);

        /// <summary>
        /// The voice and listen Enc variants share one signature: handle, enctype, then the three
        /// array-and-length pairs, with no channel or path.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartVoiceEnc(
            int lDeviceHandle,
            int enctype,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] eid,
            int eidlen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] key,
            int keylen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] iv,
            int ivlen);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartListenEnc(
            int lDeviceHandle,
            int enctype,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] eid,
            int eidlen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] key,
            int keylen,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] iv,
            int ivlen);

        /// <summary>
        /// Unlike the DDNS opens, this pair ends with iCameraID and iMode instead of a display mode
        /// and a channel ID.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDistribute(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzUserName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword,
            int iCameraID,
            int iMode);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDistributeWithToken(
            ref int plDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzDDNSName,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzTokenServer,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzToken,
            int iCameraID,
            int iMode);

        /// <summary>
        /// The handle goes by value, so the caller's int is left unchanged. The caller has to reset
        /// it to avoid passing a closed handle to later calls.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_CloseCamera(
            int lDeviceHandle
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartListen(
            int lDeviceHandle
            );
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopListen(
            int lDeviceHandle
            );
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartVoice(
            int lDeviceHandle
            );
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopVoice(
            int lDeviceHandle
            );

        /// <summary>
        /// Command and speed go as unsigned 32-bit values, whereas the preset and zoom imports
        /// below take signed ints.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Standard(
            int lDeviceHandle,
            uint u32Command,
            uint u32Speed
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Preset(
            int lDeviceHandle,
            int index,
            int bsetorgo
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Zoom(
            int lDeviceHandle,
            int zoomFlag
            );

        /// <summary>
        /// pContent is raw memory that the caller allocates and owns. No size goes with it, so the
        /// buffer must cover anything the native side writes, and it must stay valid and unmoved
        /// for the whole call.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetVideoData(
            int lDeviceHandle,
            IntPtr pContent
            );

        /// <summary>
        /// Audio differs from video by passing iSize alongside the caller's buffer.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetAudioData(int lDeviceHandle, int iSize, IntPtr pContent);
        /// <summary>
        /// psBuf must point to unmanaged or pinned memory, with u32BufLen giving its length. A
        /// managed byte array can be pinned with GCHandle, or copied into AllocHGlobal memory, to
        /// get this pointer.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SendVoiceData(int lDeviceHandle, IntPtr psBuf, uint u32BufLen);


        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_EventNotify(
            int lDeviceHandle
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetWifi(int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string ssid,
            [In, MarshalAs(UnmanagedType.LPStr)] string key, int enbale, int mode, int authtype, int enctype);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetImgFlip(int lDeviceHandle, int iImgFlip);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetRecordState(int lDeviceHandle, int iState);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_RecordStatus_Query(int lDeviceHandle);

        /// <summary>
        /// Returns a raw pointer with no marshaling, so the caller reads it through Marshal methods
        /// and should check for a zero pointer first. Nothing in this declaration frees it.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr COM_AVD_DEV_Get_RecordStatus(int lDeviceHandle); 

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetWifis(int lDeviceHandle);
        /// <summary>
        /// iCount goes by reference so the native side can write a count alongside the returned
        /// string. The MarshalType name is resolved at run time, so renaming or moving that
        /// marshaler type makes this call throw rather than fail to compile.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern string COM_AVD_DEV_GetWifiData(int lDeviceHandle, ref int iCount);

        /// <summary>
        /// usOffset and usCount are 16-bit unsigned, so each is limited to 0 through 65535. The
        /// start and end times go as ANSI strings for the native side to interpret.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Search(
            int lDeviceHandle,
            UInt16 usVideoType,
            [In, MarshalAs(UnmanagedType.LPStr)] string psStartTime,
            [In, MarshalAs(UnmanagedType.LPStr)] string psEndTime,
            UInt16 usOffset,
            UInt16 usCount
            );

        /// <summary>
        /// A custom marshaler matters here: default string-return marshaling would free the native
        /// buffer with CoTaskMemFree. Here, the marshaler's own cleanup decides whether that buffer
        /// is released.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern string COM_AVD_DEV_Get_Search_Data(int lDeviceHandle, ref int iCount);

        /// <summary>
        /// A buffer-based alternative to Get_Search_Data: the caller supplies pzBuffer and its size
        /// in iSize instead of receiving a marshaled string.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Search_DataV2(int lDeviceHandle, IntPtr pzBuffer, int iSize);

        /// <summary>
        /// pulDownloadHandle receives a second handle, and Stop_Download and Get_Download_Data need
        /// both it and the device handle. unOffset is unsigned 32-bit, so it cannot exceed
        /// 4294967295.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Download(
            int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pszPath,
            uint unOffset,
            ref uint pulDownloadHandle
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Download(
            int lDeviceHandle,
            uint ulDownloadHandle
            );

        /// <summary>
        /// buf has no size argument, so, as with GetVideoData, the caller's allocation must cover
        /// whatever the native side writes.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Download_Data(
            int lDeviceHandle,
            uint ulDownloadHandle,
            IntPtr buf
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Play_Record(int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pszPath
            );

        /// <summary>
        /// unPercent is unsigned, so a negative int cast to it wraps to a large value; for example,
        /// -1 becomes 4294967295.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Seek_Play_Record(int lDeviceHandle, uint unPercent);

        /// <summary>
        /// Returns uint, as does Get_Record_Len below, so a negative native value would appear here
        /// as a large number, for example -1 as 4294967295.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint COM_AVD_DEV_Stop_Play_Record(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint COM_AVD_DEV_Get_Record_Len(int lDeviceHandle);

        /// <summary>
        /// Unlike Get_Record_Len above, this returns a signed int.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Timestamp(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Modify_Password(
            int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzPassword);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_ModifyPwd_Result(int lDeviceHandle);

        /// <summary>
        /// The string return is converted by the same custom marshaler used for search and Wi-Fi
        /// data.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "CyveNo.Sdk.ConstCharPtrMarshaler")]
        public static extern String COM_AVD_DEV_Get_DevList();

        /// <summary>
        /// The channel is unsigned here but a signed int in Start_Real_PlayEnc, so callers sharing
        /// one variable need a cast for one of them.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Real_Play(
            int lDeviceHandle,
            uint uiChannelNo
            );

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Real_Play(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_Camera_Status(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_RecordPlay_Status(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Status(int lDeviceHandle, int iStatus);

        /// <summary>
        /// pzSavePath goes out as an ANSI string, so characters outside the system code page may
        /// not survive in the path given to the native side.
        /// </summary>
        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_RS_Record(int lDeviceHandle,
            [In, MarshalAs(UnmanagedType.LPStr)] string pzSavePath,
            int iScreenIndex);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_RS_Record(int lDeviceHandle);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_CameraOSD(int lDeviceHandle, [In, MarshalAs(UnmanagedType.LPStr)] string pzOSDContent);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_AlarmNoticeEmail(int lDeviceHandle, [In, MarshalAs(UnmanagedType.LPStr)] string pzEmail);

        [DllImport("AddIns\\VlcPlayerAddin\\RayNetSdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Sensitivity(int lDeviceHandle, int iIndex, int iSensitivity);

        /// <summary>
        /// Sequential ANSI layout totalling 48 bytes: 32 for sSsID, followed by four 4-byte
        /// unsigned fields at offsets 32, 36, 40 and 44.
        /// </summary>
        public struct WifiInfo
        {
            /// <summary>
            /// Holds at most 31 characters plus the terminator; longer names are cut when written
            /// to native memory, and reading stops at the first zero byte.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string sSsID;
            /// <summary>
            /// These four fields are unsigned 32-bit, matching native fields of that width;
            /// narrowing them to signed ints would turn values above 2147483647 negative.
            /// </summary>
            public UInt32 u32Quality;
            public UInt32 u32Auth;
            public UInt32 u32Enc;
            public UInt32 u32Mode;
        };

    };

}
