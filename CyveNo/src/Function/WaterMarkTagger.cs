/*
 * Makes a copy of an image with tiled watermark text and saves it as JPEG. AddWaterMark draws the
 * source onto a white 32-bit canvas. AddWatermarkText then builds a transparent layer of repeated
 * text tiles and paints it onto that canvas. TextBitmap renders each tile as rotated text in a
 * square bitmap. Each tile is drawn twice: a dark translucent copy in a slightly larger font, with
 * a light translucent copy on top.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace CyveNo.Function
{
    internal class WaterMarkTagger
    {
        /// <summary>
        /// Space added around the measured text to form one tile cell, 50 px on each side.
        /// </summary>
        internal static Margins TextPadding = new Margins(50, 50, 50, 50);

        /// <summary>
        /// 添加水印
        /// </summary>
        /// <param name="sWaterMarkContent">水印内容</param>
        /// <param name="imgPath">图片原文件</param>
        /// <param name="savePath">图片另存路径</param>
        /// <param name="angle">水印角度</param>
        /// <returns></returns>
        internal static string AddWaterMark(string sWaterMarkContent, string imgPath, string savePath, int angle)
        {
            var watermarkText = $@"{sWaterMarkContent}";

            using (Image imgSrc = Image.FromFile(imgPath))
            {
                // The white fill shows through where the source is transparent, since JPEG keeps
                // no alpha.
                var newImage = new Bitmap(imgSrc.Width, imgSrc.Height, PixelFormat.Format32bppArgb);
                var gBm = Graphics.FromImage(newImage);
                gBm.Clear(Color.White);
                gBm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;  //高质量
                gBm.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High; //插值模式
                gBm.DrawImage(imgSrc, 0, 0, imgSrc.Width, imgSrc.Height);

                // Add Watermark
                AddWatermarkText(gBm, watermarkText, imgSrc.Width, imgSrc.Height, angle);

                imgSrc.Dispose();

                // Saved as JPEG whatever extension savePath has.
                newImage.Save(savePath, ImageFormat.Jpeg);
                newImage.Dispose();
                return savePath;
            }
        }

        /// <summary>
        /// 向画布上添加水印
        /// </summary>
        /// <param name="gSrcCanvas"></param>
        /// <param name="watermarkText">水印内容</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="angle">水印角度</param>
        private static void AddWatermarkText(Graphics gSrcCanvas, string watermarkText, int width, int height,int angle)
        {
            var font = new Font("微软雅黑", 12, FontStyle.Bold);
            var shadowFont = new Font("微软雅黑", 12.1f, FontStyle.Bold);//半透明白，作向上增长浮雕效果
            SizeF size = gSrcCanvas.MeasureString(watermarkText, font);



            var newImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics gBm = Graphics.FromImage(newImage);
            gBm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;  //高质量

            //创建画刷
            Brush brush = new SolidBrush(Color.FromArgb(51, Color.Black));
            // Both brushes use alpha 51 of 255, which is about 20% opacity.
            Brush whiteBrush = new SolidBrush(Color.FromArgb(51, Color.White));//半透明白，作向上增长浮雕效果

            // For example, text measured at 120×22 gives a 220×122 cell.
            int textWidth = Convert.ToInt32(size.Width) + TextPadding.Right + TextPadding.Left;
            int textHeight = Convert.ToInt32(size.Height) + TextPadding.Top + TextPadding.Bottom;

            // For an 800×600 image with that cell, row is 5 and column is 4. Both loops start at
            // -1, which adds one row and one column placed a cell before the origin. The resulting
            // 6×5 tiles run from (-220,-122) past the right and bottom edges.
            var row = height / textHeight + 1;
            var column = width / textWidth + 1;

            if (row < 1) row = 1;
            if (column < 1) column = 1;

            for (int i = -1; i < row; i++)
            {
                // j runs alongside j2 from -1, giving x positions of -1, 0, 1 and so on, times
                // textWidth.
                var j = -1;
                for (int j2 = -1; j2 < column; j2++)
                {
                    //暗影的黑效果
                    Image shadowImage = TextBitmap(watermarkText, textWidth, textHeight, brush, shadowFont, angle);
                    Image image = TextBitmap(watermarkText, textWidth, textHeight, whiteBrush, font, angle);
                    gBm.DrawImage(shadowImage, new PointF(j * textWidth, i * textHeight));
                    gBm.DrawImage(image, new PointF(j * textWidth, i * textHeight));
                    shadowImage.Dispose();
                    image.Dispose();
                    j++;
                }
            }
            brush.Dispose();
            whiteBrush.Dispose();

            gBm.Save();
            gBm.Dispose();

            using (ImageAttributes imageAttributes = new ImageAttributes())
            {
                // The layer is drawn 10 px right and 10 px down, so its last 10 px on the right
                // and bottom fall outside the canvas.
                gSrcCanvas.DrawImage(newImage, 
                    new Rectangle(10, 10, newImage.Width, newImage.Height), 
                    0, 0, newImage.Width, newImage.Height, 
                    GraphicsUnit.Pixel, imageAttributes);
                // Disposes the caller's Graphics, so the caller must not draw on it afterwards.
                gSrcCanvas.Dispose();
            }
            newImage.Dispose();
        }

        /// <summary>
        /// 旋转指定度数
        /// </summary>
        /// <param name="src">旧的图片</param>
        /// <param name="angle">旋转的角度数</param>
        /// <returns></returns>
        private static Bitmap RotateBitmap(Bitmap src, int angle)
        {
            // Rotates about the centre onto a canvas of the same size, so corners that turn
            // outside the bounds are clipped.
            int width = src.Width; int height = src.Height;
            Bitmap bitmap = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                var rect = new Rectangle(0, 0, width, height);
                var center = new Point(width / 2, height / 2);
                g.TranslateTransform(center.X, center.Y);
                g.RotateTransform(angle);
                g.TranslateTransform(-center.X, -center.Y);
                g.DrawImage(src, rect);
                g.ResetTransform();
            }
            return bitmap;
        }


        /// <summary>
        /// 加载水印文本到字符图片
        /// </summary>
        /// <param name="watermarkText">水印文本内容</param>
        /// <param name="width">图片宽度</param>
        /// <param name="height">图片高度</param>
        /// <param name="brush">笔刷</param>
        /// <param name="font">字体</param>
        /// <param name="angle">角度</param>
        /// <returns></returns>
        public static Image TextBitmap(string watermarkText, int width, int height, Brush brush, Font font, float angle)
        {
            // A square of the larger side gives the text equal room in both directions once it is
            // rotated.
            var side = width > height ? width : height;
            var bitmap = new Bitmap(side, side);
            var g = Graphics.FromImage(bitmap);

            // The origin is moved to the centre before rotating, so the text turns about the
            // bitmap's centre.
            g.TranslateTransform(bitmap.Width / 2, bitmap.Height / 2);
            g.RotateTransform(angle);

            var textSize = g.MeasureString(watermarkText, font);

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;


            // The x offset reduces to -textSize.Width/2; for example, (220-120)/2 - 110 = -60.
            // This centres the text on the rotated origin. The caller owns the returned bitmap and
            // must dispose it.
            g.DrawString(watermarkText, font, brush, (bitmap.Width - textSize.Width) / 2 - bitmap.Width / 2, (bitmap.Height - textSize.Height) / 2 - bitmap.Height / 2);
            return bitmap;
        }
    }
}
