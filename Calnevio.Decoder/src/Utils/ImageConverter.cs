/*
 * Wraps raw 24-bit pixel buffers in GDI+ Bitmaps and rotates or flips them. RgbRotate round-trips
 * through RgbToBitmapRgb24, applies RotateFlip, and copies the result back into a new tightly
 * packed buffer.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Utils
{
    class ImageConverter
    {
        /// <summary>
        /// Rgb转Bitmap
        /// 只实现RGB24 
        /// </summary>
        /// <param name="input"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap RgbToBitmapRgb24(byte[] input, int width, int height)
        {
            return RgbToBitmapRgb24(input, (uint)width, (uint)height);
        }

        /// <summary>
        /// Rgb转Bitmap
        /// 只实现RGB24 
        /// </summary>
        /// <param name="input"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap RgbToBitmapRgb24(byte[] input, uint width, uint height)
        {
            if (input == null)
            {
                return null;
            }
            Bitmap rgbbitmap = new Bitmap((int)width, (int)height, PixelFormat.Format24bppRgb);
            Rectangle rgbData = new Rectangle(0, 0, rgbbitmap.Width, rgbbitmap.Height);
            // The locked pixel data is only valid between LockBits and UnlockBits. The input is
            // copied from Scan0 as one block of input.Length bytes.
            BitmapData bitmapData = rgbbitmap.LockBits(rgbData, ImageLockMode.ReadWrite, rgbbitmap.PixelFormat);
            IntPtr ptr = bitmapData.Scan0;
            Marshal.Copy(input, 0, ptr, input.Length);
            rgbbitmap.UnlockBits(bitmapData);
            return rgbbitmap;
        }

        /// <summary>
        /// RGB24旋转/翻转
        /// </summary>
        /// <param name="input"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public static byte[] RgbRotate(byte[] input, int width, int height, RotateFlipType rotation)
        {
            if (input == null)
            {
                return null;
            }
            Bitmap rgbbitmap = RgbToBitmapRgb24(input, width, height);
            rgbbitmap.RotateFlip(rotation);
            Rectangle rgbData = new Rectangle(0, 0, rgbbitmap.Width, rgbbitmap.Height);
            BitmapData bitmapData = rgbbitmap.LockBits(rgbData, ImageLockMode.ReadWrite, rgbbitmap.PixelFormat);
            byte[] outPut = new byte[input.Length];
            // Bitmap rows are padded to the stride, so copy each row without its padding.
            int rowBytes = rgbbitmap.Width * 3;
            for (int y = 0; y < rgbbitmap.Height; y++)
            {
                IntPtr rowPtr = new IntPtr(bitmapData.Scan0.ToInt64() + (long)y * bitmapData.Stride);
                Marshal.Copy(rowPtr, outPut, y * rowBytes, rowBytes);
            }
            rgbbitmap.UnlockBits(bitmapData);
            rgbbitmap?.Dispose();
            return outPut;
        }

    }
}
