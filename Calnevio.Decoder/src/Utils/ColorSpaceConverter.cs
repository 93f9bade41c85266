/*
 * Converts raw frame buffers between planar YUV layouts and packed RGB or ARGB using BT.601
 * studio-range integer formulas. Both YUV layouts are treated as a full Y plane followed by two
 * quarter-size chroma planes, and they differ only in which chroma plane comes first. The YUV420
 * variants are built from the YV12 routines plus SwapUVBytes. Conversions walk 2x2 pixel blocks,
 * so width and height are assumed even. Each chroma sample is shared by the four pixels of its
 * block, and every computed component is clamped to 0..255 by CheckValue.
 */
using System;
using System.Text;

namespace Calnevio.Decoder.Utils
{
    internal class ColorSpaceConverter
    {

        #region yuv420(NV12)、yv12

        /// <summary>
        /// yuv420转Yv12
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] Yuv420ToYv12(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(buffer, width, height);
        }

        /// <summary>
        /// yv12转yuv420
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] Yv12ToYuv420(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(buffer, width, height);
        }
        #endregion

        #region yuv transform argb and rgb

        /// <summary>
        /// rgb转yuv420
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] RgbToYuv420(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(RgbToYv12(buffer, width, height), width, height);
        }

        /// <summary>
        /// yuv420转rgb
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] Yuv420ToRgb(byte[] buffer, int width, int height)
        {
            buffer = SwapUVBytes(buffer, width, height);
            return Yv12ToRgb(buffer, width, height);
        }

        /// <summary>
        /// yuv420转argb
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] Yuv420ToArgb(byte[] buffer, int width, int height)
        {
            buffer = SwapUVBytes(buffer, width, height);
            return Yv12ToArgb(buffer, width, height);
        }

        /// <summary>
        /// 将Argb转换成yuv420
        /// </summary>
        /// <param name="buffer">argb数据</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        /// <returns>转换后的yuv420数据</returns>
        public static byte[] ArgbToYuv420(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(ArgbToYv12(buffer, width, height), width, height);
        }

        /// <summary>
        /// 将RGB转换为Yv12
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] RgbToYv12(byte[] buffer, int width, int height)
        {
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            int oldFrameSize = frameSize * 3;
            // Output is frameSize * 3 / 2 bytes, laid out as Y, then the plane starting at yIndex,
            // then the plane starting at vIndex. For 4x2 that is 8 + 2 + 2 = 12 bytes.
            byte[] yv12bytes = new byte[frameSize + 2 * qFrameSize];
            int j = 0;
            int k = 0;
            int yIndex = frameSize;
            int vIndex = frameSize + qFrameSize;
            // row2 is the byte length of one RGB row. row1 starts on the second row, so j and row1
            // read the two rows of each block in step.
            int row2 = 3 * width;
            int row1 = row2;
            int pos = width;

            // Each pass of the outer loop consumes two input rows and writes two luma rows plus
            // one row of each chroma plane.
            while (row1 < oldFrameSize)
            {
                for (int n = 0; n < width; n += 2)
                {
                    int r = buffer[j++];
                    int g = buffer[j++];
                    int b = buffer[j++];
                    yv12bytes[k++] = CheckValue(((66 * r + 129 * g + 25 * b + 128) >> 8) + 16);

                    int r1 = buffer[j++];
                    int g1 = buffer[j++];
                    int b1 = buffer[j++];
                    yv12bytes[k++] = CheckValue(((66 * r1 + 129 * g1 + 25 * b1 + 128) >> 8) + 16);

                    int r2 = buffer[row1++];
                    int g2 = buffer[row1++];
                    int b2 = buffer[row1++];
                    yv12bytes[pos++] = CheckValue(((66 * r2 + 129 * g2 + 25 * b2 + 128) >> 8) + 16);

                    int r3 = buffer[row1++];
                    int g3 = buffer[row1++];
                    int b3 = buffer[row1++];
                    yv12bytes[pos++] = CheckValue(((66 * r3 + 129 * g3 + 25 * b3 + 128) >> 8) + 16);

                    // The four block pixels are averaged with a truncating shift, and that single
                    // average feeds both chroma samples.
                    int r4 = (r + r1 + r2 + r3) >> 2;
                    int g4 = (g + g1 + g2 + g3) >> 2;
                    int b4 = (b + b1 + b2 + b3) >> 2;
                    // The second chroma plane gets the -38/-74/112 combination, the first the
                    // 112/-94/-18 one; grey 128 input gives 128 in both.
                    yv12bytes[vIndex] = CheckValue(((-38 * r4 - 74 * g4 + 112 * b4 + 128) >> 8) + 128);
                    yv12bytes[yIndex] = CheckValue(((112 * r4 - 94 * g4 - 18 * b4 + 128) >> 8) + 128);

                    yIndex++;
                    vIndex++;
                }

                // After the inner loop, j sits at the start of the row that row1 just consumed, so
                // both cursors skip one RGB row. Likewise k and pos skip one luma row. For width
                // 4: j goes 12 to 24, row1 goes 24 to 36, k goes 4 to 8, and pos goes 8 to 12.
                j += row2;
                row1 += row2;
                k += width;
                pos += width;
            }

            return yv12bytes;
        }



        /// <summary>
        /// 将ARGB转换成YV12
        /// </summary>
        /// <param name="buffer">Argb数据</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        /// <returns>转换后的yv12数据</returns>
        public static byte[] ArgbToYv12(byte[] buffer, int width, int height)
        {
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            int oldFrameSize = frameSize * 4;
            int vIndex = frameSize + qFrameSize;
            byte[] yv12bytes = new byte[buffer.Length];
            int a = 0;
            int a1 = 0;
            int a2 = 0;
            int a3 = 0;
            int r = 0;
            int b = 0;
            int r1 = 0;
            int b1 = 0;
            int r2 = 0;
            int b2 = 0;
            int r3 = 0;
            int b3 = 0;

            int j = 0;
            int l = frameSize;
            int index = width * 0;
            int m = 4 * width;
            int row1 = m;
            int pos = width;
            while (row1 < oldFrameSize)
            {
                for (int o = 0; o < width; o += 2)
                {
                    byte x = buffer[j++];
                    int y = buffer[j++];
                    int z = buffer[j++];
                    int z1 = buffer[j++];
                    CalcValue(x, y, z, z1, ref a, ref b, ref r);
                    yv12bytes[index++] = CheckValue(((66 * a + 129 * b + 25 * r + 128) >> 8) + 16);

                    byte x1 = buffer[j++];
                    int y1 = buffer[j++];
                    int z1_1 = buffer[j++];
                    int z1_2 = buffer[j++];
                    CalcValue(x1, y1, z1_1, z1_2, ref a1, ref b1, ref r1);
                    yv12bytes[index++] = CheckValue(((66 * a1 + 129 * b1 + 25 * r1 + 128) >> 8) + 16);

                    byte x2 = buffer[row1++];
                    int y2 = buffer[row1++];
                    int z2 = buffer[row1++];
                    int z2_1 = buffer[row1++];
                    CalcValue(x2, y2, z2, z2_1, ref a2, ref b2, ref r2);
                    yv12bytes[pos++] = CheckValue(((66 * a2 + 129 * b2 + 25 * r2 + 128) >> 8) + 16);

                    byte x3 = buffer[row1++];
                    int y3 = buffer[row1++];
                    int z3 = buffer[row1++];
                    int z3_1 = buffer[row1++];
                    CalcValue(x3, y3, z3, z3_1, ref a3, ref b3, ref r3);
                    yv12bytes[pos++] = CheckValue(((66 * a3 + 129 * b3 + 25 * r3 + 128) >> 8) + 16);

                    // a, b and r are reused to hold the block averages; the next iteration's
                    // CalcValue calls overwrite them before they are read again.
                    a = a + a1 + a2 + a3;
                    a = a >> 2;
                    b = b + b1 + b2 + b3;
                    b = b >> 2;
                    r = r + r1 + r2 + r3;
                    r = r >> 2;
                    yv12bytes[vIndex] = CheckValue(((-38 * a - 74 * b + 112 * r + 128) >> 8) + 128);
                    yv12bytes[l] = CheckValue(((112 * a - 94 * b - 18 * r + 128) >> 8) + 128);

                    l++;
                    vIndex++;
                }

                // m is the byte length of one ARGB row, so this skips the second row already read
                // through row1.
                j += m;
                row1 += m;
                index += width;
                pos += width;
            }
            return yv12bytes;
        }

        /// <summary>
        /// 将Yv12转化成RGB格式
        /// </summary>
        /// <param name="buffer">yv12 数据</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        /// <returns>转换后的Rgb数据</returns>
        public static byte[] Yv12ToRgb(byte[] buffer, int width, int height)
        {
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            byte[] rgb = new byte[frameSize * 3];
            int uIndex = frameSize;
            int vIndex = frameSize + qFrameSize;
            // oldFrameSize here is one RGB output row, so position writes the second row of each
            // block while k writes the first.
            int oldFrameSize = 3 * width;
            int y = 0;
            int k = 0;
            int yIndex = y;
            int position = oldFrameSize;
            for (int i = 0; i < height; i += 2)
            {
                for (int j = 0; j < width; j += 2)
                {
                    // The first chroma plane, read through uIndex, drives red (409) and part of
                    // green (-208). The second plane, read through vIndex, drives blue (516) and
                    // the rest of green (-100).
                    int r0 = buffer[uIndex] - 128;
                    int g0 = buffer[vIndex] - 128;
                    int t1 = 409 * r0 + 128;
                    int t2 = -100 * g0 - 208 * r0 + 128;
                    int t3 = 516 * g0 + 128;

                    int value = buffer[yIndex] - 16;
                    int v1 = 298 * value;
                    int r = v1 + t1;
                    int g = v1 + t2;
                    int b = v1 + t3;
                    rgb[k++] = CheckValue(r >> 8);
                    rgb[k++] = CheckValue(g >> 8);
                    rgb[k++] = CheckValue(b >> 8);

                    value = buffer[yIndex + 1] - 16;
                    int v2 = 298 * value;
                    r = v2 + t1;
                    g = v2 + t2;
                    b = v2 + t3;
                    rgb[k++] = CheckValue(r >> 8);
                    rgb[k++] = CheckValue(g >> 8);
                    rgb[k++] = CheckValue(b >> 8);

                    value = buffer[yIndex + width] - 16;
                    int v3 = 298 * value;
                    r = v3 + t1;
                    g = v3 + t2;
                    b = v3 + t3;
                    rgb[position++] = CheckValue(r >> 8);
                    rgb[position++] = CheckValue(g >> 8);
                    rgb[position++] = CheckValue(b >> 8);

                    value = buffer[yIndex + width + 1] - 16;
                    int v4 = 298 * value;
                    r = v4 + t1;
                    g = v4 + t2;
                    b = v4 + t3;
                    rgb[position++] = CheckValue(r >> 8);
                    rgb[position++] = CheckValue(g >> 8);
                    rgb[position++] = CheckValue(b >> 8);

                    // yIndex moves two luma samples per block. At row end, adding width skips the
                    // lower luma row that was already read through yIndex + width.
                    yIndex += 2;
                    ++vIndex;
                    ++uIndex;
                }
                k += oldFrameSize;
                position += oldFrameSize;
                yIndex += width;
            }
            return rgb;
        }

        /// <summary>
        /// Yv12ToArgb
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] Yv12ToArgb(byte[] buffer, int width, int height)
        {
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            int vIndex = frameSize + qFrameSize;
            byte[] rgb = new byte[frameSize * 4];
            int oldFrameSize = 4 * width;
            int y = 0;
            int k = 0;
            int yIndex = y;
            int position = oldFrameSize;
            for (int i = 0; i < height; i += 2)
            {
                for (int j = 0; j < width; j += 2)
                {
                    int r0 = buffer[frameSize] - 128;
                    int g0 = buffer[vIndex] - 128;
                    int t1 = 409 * r0 + 128;
                    int t2 = -100 * g0 - 208 * r0 + 128;
                    int t3 = 516 * g0 + 128;

                    int value = buffer[yIndex] - 16;
                    int v1 = 298 * value;
                    int r = v1 + t1;
                    int g = v1 + t2;
                    int b = v1 + t3;
                    rgb[k++] = 255;
                    rgb[k++] = CheckValue(r >> 8);
                    rgb[k++] = CheckValue(g >> 8);
                    rgb[k++] = CheckValue(b >> 8);

                    value = buffer[yIndex + 1] - 16;
                    int v2 = 298 * value;
                    r = v2 + t1;
                    g = v2 + t2;
                    b = v2 + t3;
                    rgb[k++] = 255;
                    rgb[k++] = CheckValue(r >> 8);
                    rgb[k++] = CheckValue(g >> 8);
                    rgb[k++] = CheckValue(b >> 8);

                    value = buffer[yIndex + width] - 16;
                    int v3 = 298 * value;
                    r = v3 + t1;
                    g = v3 + t2;
                    b = v3 + t3;
                    rgb[position++] = 255;
                    rgb[position++] = CheckValue(r >> 8);
                    rgb[position++] = CheckValue(g >> 8);
                    rgb[position++] = CheckValue(b >> 8);

                    value = buffer[yIndex + width + 1] - 16;
                    int v4 = 298 * value;
                    r = v4 + t1;
                    g = v4 + t2;
                    b = v4 + t3;
                    rgb[position++] = 255;
                    rgb[position++] = CheckValue(r >> 8);
                    rgb[position++] = CheckValue(g >> 8);
                    rgb[position++] = CheckValue(b >> 8);

                    yIndex += 2;
                    ++vIndex;
                    ++frameSize;
                }
                k += oldFrameSize;
                position += oldFrameSize;
                yIndex += width;
            }
            return rgb;
        }

        #endregion

        #region 私有

        /// <summary>
        /// Yv12 转 Yuv420
        /// </summary>
        /// <param name="buffer">要转换的buffer</param>
        /// <param name="width">图像宽</param>
        /// <param name="height">图像高</param>
        /// <returns>转换后的buffer</returns>
        private static byte[] SwapUVBytes(byte[] buffer, int width, int height)
        {
            byte[] newByte = new byte[buffer.Length];
            int YLen = width * height;
            int yukLen = width * height / 4;

            Array.Copy(buffer, 0, newByte, 0, YLen);
            Array.Copy(buffer, YLen + yukLen, newByte, YLen, yukLen);
            Array.Copy(buffer, YLen, newByte, YLen + yukLen, yukLen);

            return newByte;
        }

        /// <summary>
        /// 检查 转换后的值是否在范围之内
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>byte值</returns>
        internal static byte CheckValue(int value)
        {
            if (value < 0)
            {
                return (byte)0;
            }

            if (value > 255)
            {
                return (byte)255;
            }

            return (byte)value;
        }

        /// <summary>
        /// Multiplies val2, val3 and val4 by val1 / 255 and truncates through a byte cast. For
        /// example, val1 128 and val2 200 give 100.
        /// </summary>
        internal static void CalcValue(int val1, int val2, int val3, int val4, ref int valOutPut1, ref int valOutput2, ref int valOutput3)
        {
            float num = val1 / 255f;
            valOutPut1 = (byte)(num * val2);
            valOutput2 = (byte)(num * val3);
            valOutput3 = (byte)(num * val4);
        }

        #endregion
    }
}
