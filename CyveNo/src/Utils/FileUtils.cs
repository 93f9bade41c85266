/*
 * Loads an image file into a frozen BitmapImage on a thread-pool thread, so callers can await it
 * without blocking the UI thread. Any failure is written to the console and returns null instead
 * of throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace CyveNo.Utils
{
    public class FileUtils
    {
        private static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        public static async Task<BitmapImage> GetBitmapImageAsync(string filePath)
        {
            return await Task.Run(() =>
            {
                try
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole image into memory during EndInit, so the bitmap does
                    // not need the file after this call.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = new Uri(filePath, UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    // Freezing lets the bitmap be used on the UI thread even though it was built
                    // on a worker thread.
                    if (bitmap.CanFreeze)
                    {
                        bitmap.Freeze();
                    }
                    return bitmap;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    return null;
                }
            });
        }
    }
}
