/*
 * Asks the user where to save an image through a Windows Forms save dialog and writes the given
 * WPF image to the chosen path as PNG-encoded data, doing nothing if the dialog is cancelled.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CyveNo.Function
{
    public static class ImageFileManager
    {
        public static void DownLoadMsgImage(ImageSource imageSource)
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = "（*.jpg）|*.jpg";
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            // The default name is built from the current time, with hyphens in place of colons
            // because Windows does not allow colons in file names.
            sfd.FileName= DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                // The cast throws if the image source is not a BitmapSource, such as a
                // DrawingImage.
                pngEncoder.Frames.Add(BitmapFrame.Create((System.Windows.Media.Imaging.BitmapSource)imageSource));
                // FileMode.Create overwrites any existing file at that path.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create))
                {
                    pngEncoder.Save(fileStream);
                }
            }
        }
    }
}
