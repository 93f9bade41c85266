// Stand-in for the CsscLib colour space conversion library, an outside library that can't be had
// here; only the conversion the VFW drawer calls, written out.
namespace CsscLib
{
    public static unsafe class ColorSpaceConvert
    {
        /// <summary>
        /// Converts planar 4:2:0 (full-size Y, quarter-size U and V planes, no row padding) into
        /// 24-bit BGR rows stored bottom-up, as a bottom-up DIB wants them; width and height even.
        /// </summary>
        public static void YV12_to_RGB24(byte* pY, byte* pU, byte* pV, byte* pRgb, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                byte* dst = pRgb + (height - 1 - row) * width * 3;
                byte* y = pY + row * width;
                byte* u = pU + (row / 2) * (width / 2);
                byte* v = pV + (row / 2) * (width / 2);
                for (int col = 0; col < width; col++)
                {
                    int c = 298 * (y[col] - 16);
                    int d = u[col / 2] - 128;
                    int e = v[col / 2] - 128;
                    dst[col * 3] = Clamp((c + 516 * d + 128) >> 8);
                    dst[col * 3 + 1] = Clamp((c - 100 * d - 208 * e + 128) >> 8);
                    dst[col * 3 + 2] = Clamp((c + 409 * e + 128) >> 8);
                }
            }
        }

        private static byte Clamp(int value)
        {
            return value < 0 ? (byte)0 : value > 255 ? (byte)255 : (byte)value;
        }
    }
}
