/*
 * Declares the DrawDib calls a drawer needs to paint raw bitmaps into a window's device context. A
 * handle from DrawDibOpen is used for each DrawDibDraw call and is released with DrawDibClose.
 */
using System;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Wrapper.Vfw
{
    /// <summary>
    /// The Video for Windows DrawDib calls (msvfw32.dll) the VFW drawer uses.
    /// </summary>
    public static class VfwSharp
    {
        /// <summary>
        /// BITMAPINFOHEADER; a positive biHeight is a bottom-up bitmap.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BitmapInfoHeader
        {
            /// <summary>
            /// Must hold the struct's size, 40 bytes, which Marshal.SizeOf gives for this
            /// sequential layout.
            /// </summary>
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        [DllImport("msvfw32.dll")]
        public static extern IntPtr DrawDibOpen();

        [DllImport("msvfw32.dll")]
        public static extern bool DrawDibClose(IntPtr hdd);

        /// <summary>
        /// Scales the source rectangle of lpBits, described by lpbi, into the destination rectangle
        /// on hdc; returns false on failure.
        /// </summary>
        [DllImport("msvfw32.dll")]
        public static extern bool DrawDibDraw(IntPtr hdd, IntPtr hdc, int xDst, int yDst, int dxDst, int dyDst,
            ref BitmapInfoHeader lpbi, IntPtr lpBits, int xSrc, int ySrc, int dxSrc, int dySrc, uint wFlags);
    }
}
