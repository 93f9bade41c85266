/*
 * Draws a tiled, semi-transparent text watermark over an image and saves the result as JPEG.
 * AddWaterMark copies the source onto a white 32-bit canvas. AddWatermarkText then builds a
 * transparent layer of the same size, fills it with a grid of rotated text cells and draws the
 * layer over the canvas. TextBitmap renders each cell as text centred and rotated on a square
 * bitmap. Each cell gets two passes, a dark one at 12.1 pt and then a light one at 12 pt, which
 * gives the text a faint outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace CyveNo.Function
{
    class WaterMarkTagger
    {
        /// <summary>
        /// Added on every side of the measured text, so each cell is 100 pixels wider and 100
        /// pixels taller than its text.
        /// </summary>
        internal static Margins TextPadding = new Margins(50, 50, 50, 50);
        /// <summary>
        /// 打印水印
        /// </summary>
        /// <param name="sWaterMarkContent"></param>
        /// <param name="imgPath"></param>
        /// <param name="savePath"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        internal static string AddWaterMark(string sWaterMarkContent, string imgPath, string savePath, int angle)
        {
            string cont = String.Format("{0}", sWaterMarkContent);
            using (Image img = Image.FromFile(imgPath))
            {
                // The white fill shows through wherever the source is transparent, since the saved
                // JPEG keeps no alpha.
                Bitmap bmp = new Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.High;
                g.DrawImage(img, 0, 0, img.Width, img.Height);
                // This call also disposes g, so the canvas must not be drawn on after it returns.
                AddWatermarkText(g, cont, img.Width, img.Height, angle);
                img.Dispose();

                // Saved as JPEG whatever extension savePath carries; the same path is returned to
                // the caller.
                bmp.Save(savePath, ImageFormat.Jpeg);
                bmp.Dispose();
                return savePath;
            }
        }

        private static void AddWatermarkText(Graphics gSrcCanvas, string watermarkText, int width, int height, int angle)
        {
            //五残字体
            Font fontColor = new Font("微软雅黑", 12, FontStyle.Bold);
             
            Font fontBlack = new Font("微软雅黑", 12.1F, FontStyle.Bold);
          
            // Measured with the lighter font; the 12.1 pt dark copy is drawn into the same cell
            // size.
            SizeF stringSize = gSrcCanvas.MeasureString(watermarkText, fontColor);
            Bitmap bitTarget = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics target = Graphics.FromImage(bitTarget);
            target.SmoothingMode = SmoothingMode.HighQuality;
            //SmoothingMode 枚举指定是否将平滑处理（消除锯齿）应用于直线、曲线和已填充区域的边缘。 
            //AntiAlias 指定消除锯齿的呈现。 
            //Default 指定不消除锯齿。 
            //HighQuality 指定高质量、低速度呈现。 
            //HighSpeed 指定高速度、低质量呈现。 
            //Invalid 指定一个无效模式。 
            //None 指定不消除锯齿。 

            Brush brushBlack = new SolidBrush(Color.FromArgb(51, Color.Black));
            // Alpha 51 of 255 makes both brushes about 20 percent opaque.
            Brush brushColor = new SolidBrush(Color.FromArgb(51, Color.White));

            // Example: text measuring 120 by 20 pixels gives cells of 220 by 120.
            int createSizeW = Convert.ToInt32(stringSize.Width) + TextPadding.Right + TextPadding.Left;//文字间隔X
            int createSizeH = Convert.ToInt32(stringSize.Height) + TextPadding.Top + TextPadding.Bottom;//文字间隔y

            // The added 1 covers the remainder of the division: an 800 by 600 image with 220 by
            // 120 cells gives 600/120+1 = 6 rows and 800/220+1 = 4 columns.
            int intRow = height / createSizeH + 1;
            int intCol = width / createSizeW + 1;

            if (intRow < 1)
            {
                intRow = 1;
            }
            if (intCol < 1)
            {
                intCol = 1;
            }

            // Both loops start at -1, so the grid begins one cell above and one cell left of the
            // origin; 6 rows and 4 columns yield 7 by 5 draws, and the parts at negative positions
            // are clipped.
            for (int i = -1; i < intRow; i++)
            {
                int x = -1;
                for (int j = -1; j < intCol; j++)
                {
                    // Each cell bitmap is a square of the larger side (220 in the example), so it
                    // overlaps its neighbours; the dark copy goes first so the light text lands on
                    // top.
                    Image bmpStringBlack = TextBitmap(watermarkText, createSizeW, createSizeH, brushBlack, fontBlack, angle);
                    Image bmpStringColor = TextBitmap(watermarkText, createSizeW, createSizeH, brushColor, fontColor, angle);
                    target.DrawImage(bmpStringBlack, new PointF(x * createSizeW, i * createSizeH));

                    target.DrawImage(bmpStringColor, new PointF(x * createSizeW, i * createSizeH));
                    bmpStringBlack.Dispose();
                    bmpStringColor.Dispose();
                    x++;
                }
            }
            brushBlack.Dispose();
            brushColor.Dispose();

            target.Save();
            target.Dispose();

            using (ImageAttributes ia = new ImageAttributes())
            {
                // The whole layer is placed at (10,10), shifting the watermark 10 pixels right and
                // down; its right and bottom strips fall outside the image.
                gSrcCanvas.DrawImage(bitTarget, new Rectangle(10, 10, bitTarget.Width, bitTarget.Height), 0, 0, bitTarget.Width, bitTarget.Height, GraphicsUnit.Pixel, ia);
                gSrcCanvas.Dispose();
            }
            bitTarget.Dispose();
        }

        /// <summary>
        /// Returns a new bitmap the size of src with src turned by angle degrees about its centre;
        /// corners that turn outside the frame are cut off.
        /// </summary>
        private static Bitmap RotateBitmap(Bitmap src, int angle)
        {
            int mWidth = src.Width;
            int mHeight = src.Height;
            Bitmap bmp = new Bitmap(mWidth, mHeight);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.Bilinear;
                g.SmoothingMode = SmoothingMode.HighQuality;
                Rectangle rect = new Rectangle(0, 0, mWidth, mHeight);
                Point center = new Point(mWidth / 2, mHeight / 2);
                // Translate to the centre, rotate, then translate back, so the turn happens about
                // the middle instead of the top-left corner.
                g.TranslateTransform(center.X, center.Y);
                g.RotateTransform(angle);
                g.TranslateTransform(-center.X, -center.Y);
                g.DrawImage(src, rect);
                g.ResetTransform();
            }
            return bmp;
        }

        /// <summary>
        /// Returns a new square bitmap whose side is the larger of width and height, with s drawn
        /// in brush c and rotated by py degrees about the centre; the caller must dispose it.
        /// </summary>
        public static Image TextBitmap(string s, int width, int height, Brush c, Font font, float py)
        {
            int wh = width > height ? width : height;

            Bitmap bitmap = new Bitmap(wh, wh);
            Graphics g = Graphics.FromImage(bitmap);
            // The origin moves to the centre before the rotation, so the text turns about the
            // middle of the square.
            g.TranslateTransform(bitmap.Width / 2, bitmap.Height / 2);
            g.RotateTransform(py);
            SizeF sizef = g.MeasureString(s, font);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // The offset works out to minus half the text size, which puts the text's centre on
            // the rotated origin; 120 by 20 text on a 220 square is drawn at (50-110, 100-110) =
            // (-60, -10).
            g.DrawString(s, font, c, (bitmap.Width - sizef.Width) / 2 - (bitmap.Width / 2), (bitmap.Height - sizef.Height) / 2 - (bitmap.Height / 2));

            return bitmap;
        }
    }
}
