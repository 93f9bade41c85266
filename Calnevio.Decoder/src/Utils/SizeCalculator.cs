/*
 * Fits an image into a window while keeping its aspect ratio. It also lists the letterbox bars
 * left around the fitted area so they can be repainted. CalcDestRect produces the centred
 * rectangle that GetRectanglesNeedRedraw takes as drawRect.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Calnevio.Decoder.Utils
{
    // ReSharper disable once InconsistentNaming
    class SizeCalculator
    {
        /// <summary>
        /// 获取需要重新绘制的矩形框(贴近宽)
        /// </summary>
        /// <param name="drawRect">指定矩形框</param>
        /// <param name="windowWidth">宽高</param>
        /// <param name="windowHeight"></param>
        /// <returns></returns>
        public static List<Rectangle> GetRectanglesNeedRedraw(Rectangle drawRect, int windowWidth, int windowHeight)
        {
            List<Rectangle> result = new List<Rectangle>();

            if (drawRect.X > 0)
            {
                Rectangle leftRect = new Rectangle
                {
                    X = 0,
                    Y = 0,
                    Width = drawRect.X,
                    Height = drawRect.Height
                };
                result.Add(leftRect);

                Rectangle rightRect = new Rectangle
                {
                    X = drawRect.X + drawRect.Width,
                    Y = 0,
                    Width = 0,
                    Height = drawRect.Height
                };
                rightRect.Width = windowWidth - rightRect.X;
                result.Add(rightRect);
            }
            else if (drawRect.Y > 0)
            {
                Rectangle topRect = new Rectangle
                {
                    X = 0,
                    Y = 0,
                    Width = drawRect.Width,
                    Height = drawRect.Y
                };
                result.Add(topRect);

                Rectangle bottomRect = new Rectangle
                {
                    X = 0,
                    Y = drawRect.Y + drawRect.Height,
                    Width = drawRect.Width,
                    Height = 0
                };
                bottomRect.Height = windowHeight - bottomRect.Y;
                result.Add(bottomRect);
            }

            return result;
        }

        /// <summary>
        /// 计算合适的图像渲染区域(适应窗口大小)
        /// </summary>
        /// <param name="windowWidth"></param>
        /// <param name="windowHeight"></param>
        /// <param name="imgWidth"></param>
        /// <param name="imgHeight"></param>
        /// <returns></returns>
        public static Rectangle CalcDestRect(int windowWidth, int windowHeight, int imgWidth, int imgHeight)
        {
            Rectangle result = new Rectangle();

            decimal ratio = System.Math.Min(windowWidth / (decimal)imgWidth, windowHeight / (decimal)imgHeight);
            result.Width = (int)System.Math.Round(imgWidth * ratio);
            result.Height = (int)System.Math.Round(imgHeight * ratio);

            result.X = (windowWidth - result.Width) / 2;
            result.Y = (windowHeight - result.Height) / 2;

            return result;
        }
    }
}
