using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.HiSilicon
{
    /// <summary>
    /// P/Invoke declarations of HiSilicon's H.264 decoder library for Windows (hi_h264dec_w.dll),
    /// found through the Decoders\HiSilicon\x64 or x86 folder that the decoder registers.
    /// </summary>
    public static class HiSiliconH264Sdk
    {
        private const string DllName = "hi_h264dec_w.dll";

        /// <summary>
        /// Decoder attributes (H264_DEC_ATTR_S).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct hiH264_DEC_ATTR_S
        {
            /// <summary>
            /// Output picture format; 0 is YUV 4:2:0.
            /// </summary>
            public uint uPictureFormat;
            /// <summary>
            /// Input stream type; 0 is a byte stream with start codes.
            /// </summary>
            public uint uStreamInType;
            public uint uPicWidthInMB;
            public uint uPicHeightInMB;
            /// <summary>
            /// Number of reference frame buffers.
            /// </summary>
            public uint uBufNum;
            /// <summary>
            /// Bit field: display order, watermark, deinterlace, multithreading.
            /// </summary>
            public uint uWorkMode;
            public IntPtr pUserData;
            public uint uReserved;
        }

        /// <summary>
        /// One decoded picture (H264_DEC_FRAME_S); the planes belong to the decoder.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct hiH264_DEC_FRAME_S
        {
            public IntPtr pY;
            public IntPtr pU;
            public IntPtr pV;
            public uint uWidth;
            public uint uHeight;
            public uint uYStride;
            public uint uUVStride;
            public uint uCroppingLeftOffset;
            public uint uCroppingRightOffset;
            public uint uCroppingTopOffset;
            public uint uCroppingBottomOffset;
            public uint uDpbIdx;
            public uint uPicFlag;
            /// <summary>
            /// Non-zero when the picture has decoding errors.
            /// </summary>
            public uint bError;
            public uint bIntra;
            public ulong ullPTS;
            public uint uPictureID;
            public uint uReserved;
            public IntPtr pUserData;
        }

        /// <summary>
        /// Returns the decoder handle, or IntPtr.Zero on failure.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Hi264DecCreate(ref hiH264_DEC_ATTR_S pDecAttr);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Hi264DecDestroy(IntPtr hDec);

        /// <summary>
        /// Returns 0 when a picture is in pDecFrame and -1 when more input is needed; a null
        /// stream drains pictures still held by the decoder.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Hi264DecFrame(IntPtr hDec, IntPtr pStream, uint iStreamLen, ulong ullPTS,
            ref hiH264_DEC_FRAME_S pDecFrame, uint uFlags);
    }
}
