using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.HiSilicon
{
    /// <summary>
    /// P/Invoke declarations of HiSilicon's H.265 decoder library for Windows (IHW265D API,
    /// hi_h265dec_w.dll). Only the members the decoder uses are declared, in the order it sets
    /// them.
    /// </summary>
    public static class HiSiliconH265Sdk
    {
        private const string DllName = "hi_h265dec_w.dll";

        public enum AlgLogLevel
        {
            Error = 0,
            Warning = 1,
            Info = 2,
            Debug = 3
        }

        public enum ThreadType
        {
            SingleThread = 0,
            MultiThread = 1
        }

        public enum OutputOrder
        {
            DisplayOrder = 0,
            DecodeOrder = 1
        }

        public enum DecodeMode
        {
            /// <summary>
            /// Decode the given stream.
            /// </summary>
            Decode = 0,
            /// <summary>
            /// No more input: hand out the pictures still held.
            /// </summary>
            DecodeEnd = 1
        }

        public enum DecodeStatus
        {
            /// <summary>
            /// A picture is in OutYUV.
            /// </summary>
            FrameReady = 0,
            NeedMoreBits = 1,
            NoPicture = 2,
            ErrorHandle = 3
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr AlgMallocFxn(uint channelId, uint size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AlgFreeFxn(uint channelId, IntPtr mem);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AlgLogFxn(uint channelId, AlgLogLevel level, IntPtr msg);

        [StructLayout(LayoutKind.Sequential)]
        public struct InitParam
        {
            public uint ChannelId;
            public uint MaxWidth;
            public uint MaxHeight;
            public uint MaxRefNum;
            public uint MaxVPSNum;
            public uint MaxSPSNum;
            public uint MaxPPSNum;
            public uint BitDepth;
            public uint MvcEnable;
            public ThreadType ThreadType;
            public OutputOrder OutputOrder;
            /// <summary>
            /// The decoder allocates and frees through these; the delegates must stay referenced
            /// while the decoder lives.
            /// </summary>
            public AlgMallocFxn MallocFxn;
            public AlgFreeFxn FreeFxn;
            public AlgLogFxn LogFxn;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct InArgs
        {
            public IntPtr Stream;
            public uint StreamLen;
            public DecodeMode DecodeMode;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct OutArgs
        {
            /// <summary>
            /// Input bytes used by this call.
            /// </summary>
            public uint BytsConsumed;
            public DecodeStatus DecodeStatus;
            public uint DecWidth;
            public uint DecHeight;
            public uint YStride;
            public uint UVStride;
            public uint BitDepthY;
            public uint BitDepthC;
            /// <summary>
            /// Y, U and V planes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public IntPtr[] OutYUV;
        }

        [DllImport(DllName, EntryPoint = "IHW265D_Create", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Create(ref IntPtr decoderHandle, ref InitParam initParam);

        [DllImport(DllName, EntryPoint = "IHW265D_DecodeFrame", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DecodeFrame(IntPtr decoderHandle, ref InArgs inArgs, ref OutArgs outArgs);

        [DllImport(DllName, EntryPoint = "IHW265D_Delete", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Delete(IntPtr decoderHandle);
    }
}
