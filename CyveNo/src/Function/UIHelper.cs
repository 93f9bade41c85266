/*
 * Shared WPF helpers that do not depend on each other. They cover context-menu items, drag-to-pan
 * and wheel zoom on a TransformGroup, the cursor position and display scaling read through Win32,
 * hex colour parsing, and loading local or downloaded images as frozen BitmapImages.
 * GetDeviceInfomation copies fields from a device-info reply into a CameraItemVM by reflection. It
 * matches public fields and properties by name and skips any value that is null or of a different
 * type.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyveNo.ViewModels;

namespace CyveNo.Function
{
    /// <summary>
    /// 界面公共方法：右键菜单项、图片平移缩放、鼠标位置、系统缩放比例、图片加载等
    /// </summary>
    public static class UIHelper
    {
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// GetDeviceCaps indexes for the logical and the physical vertical resolution of the
        /// screen.
        /// </summary>
        private const int VERTRES = 10;
        private const int DESKTOPVERTRES = 117;

        /// <summary>
        /// 创建右键菜单项
        /// </summary>
        public static MenuItem CreateMenuItem(string header, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem { Header = header };
            if (click != null)
            {
                item.Click += click;
            }
            return item;
        }

        /// <summary>
        /// 创建带图标的右键菜单项，iconKey 为图标资源的键
        /// </summary>
        public static MenuItem CreateMenuItem(string header, string iconKey, RoutedEventHandler click)
        {
            MenuItem item = CreateMenuItem(header, click);
            // The icon is looked up in application resources; an image gets a 16x16 Image wrapper,
            // any other resource is used as is, and a missing key leaves no icon.
            object icon = Application.Current?.TryFindResource(iconKey);
            if (icon is ImageSource imageSource)
            {
                item.Icon = new Image { Source = imageSource, Width = 16, Height = 16 };
            }
            else if (icon != null)
            {
                item.Icon = icon;
            }
            return item;
        }

        /// <summary>
        /// 按住鼠标拖动时平移图片：把鼠标从 mouseXY 到当前位置的位移加到 Imgbg 的 "Imageview"
        /// 变换组的平移上，newMouseXY 为当前位置
        /// </summary>
        public static void Domousemove(FrameworkElement container, Point mouseXY, FrameworkElement Imgbg, MouseEventArgs e, out Point newMouseXY)
        {
            Point position = e.GetPosition(container);
            // FindResource throws if "Imageview" is not found from Imgbg; a group without a
            // TranslateTransform leaves the image where it is.
            TransformGroup group = Imgbg.FindResource("Imageview") as TransformGroup;
            TranslateTransform translate = group?.Children.OfType<TranslateTransform>().FirstOrDefault();
            if (translate != null)
            {
                translate.X += position.X - mouseXY.X;
                translate.Y += position.Y - mouseXY.Y;
            }
            // Callers store this position and pass it back as mouseXY on the next move, so each
            // call adds only the distance moved since the last one.
            newMouseXY = position;
        }

        /// <summary>
        /// 以 point 为中心缩放图片，delta 为缩放比例的增量(负数缩小)；比例不小于 0.1
        /// </summary>
        public static void DowheelZoom(TransformGroup group, Point point, double delta)
        {
            if (group == null)
            {
                return;
            }
            ScaleTransform scale = group.Children.OfType<ScaleTransform>().FirstOrDefault();
            TranslateTransform translate = group.Children.OfType<TranslateTransform>().FirstOrDefault();
            if (scale == null || translate == null)
            {
                return;
            }
            // Only ScaleX is checked, and ScaleY is changed by the same amount, so the two are
            // expected to stay equal.
            if (scale.ScaleX + delta < 0.1)
            {
                return;
            }
            // 缩放前 point 对应的图片内容坐标，缩放后仍落在 point 上
            Point pointToContent = group.Inverse.Transform(point);
            scale.ScaleX += delta;
            scale.ScaleY += delta;
            translate.X = -1 * ((pointToContent.X * scale.ScaleX) - point.X);
            translate.Y = -1 * ((pointToContent.Y * scale.ScaleY) - point.Y);
        }

        /// <summary>
        /// 鼠标在屏幕上的位置(像素)
        /// </summary>
        public static Point GetMousePosition()
        {
            Win32Point w32Mouse = new Win32Point();
            GetCursorPos(ref w32Mouse);
            // Physical screen pixels, not WPF device-independent units.
            return new Point(w32Mouse.X, w32Mouse.Y);
        }

        /// <summary>
        /// 系统显示缩放比例，如 125% 时为 1.25
        /// </summary>
        public static float GetScalingFactor()
        {
            IntPtr desktop = GetDC(IntPtr.Zero);
            try
            {
                int logicalScreenHeight = GetDeviceCaps(desktop, VERTRES);
                int physicalScreenHeight = GetDeviceCaps(desktop, DESKTOPVERTRES);
                // Avoids a division by zero and reports no scaling.
                if (logicalScreenHeight == 0)
                {
                    return 1f;
                }
                // A physical height of 1080 over a logical 864 gives 1.25.
                return (float)physicalScreenHeight / logicalScreenHeight;
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, desktop);
            }
        }

        /// <summary>
        /// 十六进制颜色串转颜色，如 "FF0000"、"#80FF0000"(前导的 '#'、'_' 忽略)
        /// </summary>
        public static Color ConvertFrom0x16(string hex)
        {
            hex = (hex ?? "").Trim().TrimStart('#', '_');
            if (hex.Length == 6)
            {
                // Six digits are taken as RGB with full opacity, so "#FF0000" becomes FFFF0000.
                hex = "FF" + hex;
            }
            // Throws FormatException on non-hex text and OverflowException on more than 8 digits.
            // "#80FF0000" parses to alpha 0x80, red 0xFF, green 0 and blue 0.
            uint argb = Convert.ToUInt32(hex, 16);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        /// <summary>
        /// 读取本地图片；文件读入内存后即释放，不占用文件
        /// </summary>
        public static ImageSource GetImage(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            BitmapImage bitmap = new BitmapImage();
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                bitmap.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the stream can be closed right
                // after.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            // Freezing makes the bitmap usable from threads other than the one that loaded it.
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// 下载网络图片；失败时返回 null
        /// </summary>
        public static async Task<ImageSource> GetImageSource(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            try
            {
                byte[] bytes;
                using (HttpClient client = new HttpClient())
                {
                    // Any network or HTTP error status throws here and ends in the catch, which
                    // returns null.
                    bytes = await client.GetByteArrayAsync(url);
                }
                BitmapImage bitmap = new BitmapImage();
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                bitmap.Freeze();
                return bitmap;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("下载图片失败:" + url + " " + ex.Message, DrareTra.Helpers.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// 把设备信息应答里的设备字段填入 cameraItem：应答的 data 为数组时取 deviceCode 与
        /// cameraItem.id 相同的一项，为单个对象时直接取；同名且类型相符的字段/属性逐个赋值。
        /// vm、arg 为发起请求的界面和请求时附带的参数，只用于日志。
        /// </summary>
        public static void GetDeviceInfomation(CameraItemVM cameraItem, object netData, object vm, object arg)
        {
            if (cameraItem == null || netData == null)
            {
                return;
            }
            // The reply is expected to expose a public data field or property; when it has none,
            // the method logs a warning and returns.
            object data = GetMemberValue(netData, "data");
            if (data is Array array)
            {
                // For an array, picks the first element whose deviceCode string equals
                // cameraItem.id; no match gives null and the warning below.
                data = array.Cast<object>().FirstOrDefault(o => o != null && Equals(GetMemberValue(o, "deviceCode") as string, cameraItem.id));
            }
            if (data == null)
            {
                DrareTra.Helpers.LogHelper.WriteLog(string.Format("设备{0}信息为空({1})", cameraItem.id, vm?.GetType().Name), DrareTra.Helpers.LogType.Warning);
                return;
            }
            // Both fields and readable properties of the reply are copied into cameraItem under
            // the same member name.
            foreach (MemberInfo source in data.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!(source is FieldInfo) && !(source is PropertyInfo))
                {
                    continue;
                }
                object value = GetMemberValue(data, source.Name);
                // Null values are skipped, so a field missing from the reply never clears a value
                // cameraItem already has.
                if (value == null)
                {
                    continue;
                }
                SetMemberValue(cameraItem, source.Name, value);
            }
        }

        private static object GetMemberValue(object obj, string name)
        {
            Type type = obj.GetType();
            // A public field wins over a property of the same name; indexed or write-only
            // properties read as null.
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                return field.GetValue(obj);
            }
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(obj);
            }
            return null;
        }

        private static void SetMemberValue(object obj, string name, object value)
        {
            Type type = obj.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            // Readonly fields are skipped, as are values of another type: no conversion is
            // attempted, so a long is not written into an int.
            if (field != null && !field.IsInitOnly && IsAssignable(field.FieldType, value))
            {
                field.SetValue(obj, value);
                return;
            }
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.GetSetMethod() != null && IsAssignable(property.PropertyType, value))
            {
                property.SetValue(obj, value);
            }
        }

        private static bool IsAssignable(Type target, object value)
        {
            // Unwraps Nullable so a boxed int can go into an int? member.
            Type underlying = Nullable.GetUnderlyingType(target) ?? target;
            return underlying.IsInstanceOfType(value);
        }
    }
}
