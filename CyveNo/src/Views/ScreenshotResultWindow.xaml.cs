/*
 * Shows a just-saved screenshot with the device name and capture time, and can open the containing
 * folder. The constructor sizes the window for single or dual screens and makes the window its own
 * DataContext, so the XAML binds to the dependency properties. It then loads the image from path +
 * "\\" + filename and fills in the current time and device name. The folder button starts Explorer
 * on the saved path and closes the window.
 */
using System;
using System.Windows;
using System.Diagnostics;
using DrareTra.Helpers;
using System.Windows.Media;

namespace CyveNo.Views
{
    /// <summary>
    /// ScreenshotResultWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenshotResultWindow : Window
    {
        #region 依赖属性
        /// <summary>
        /// Registered under the name "DeviceName", which is the name bindings must use. Its "测试设备"
        /// default shows only until the constructor sets the real name.
        /// </summary>
        public static readonly DependencyProperty DeviceNameNowProperty =
            DependencyProperty.Register("DeviceName", typeof(string), typeof(ScreenshotResultWindow), new PropertyMetadata("测试设备"));
        public string DeviceName
        {
            get { return (string)GetValue(DeviceNameNowProperty); }
            set { SetValue(DeviceNameNowProperty, value); }
        }
        /// <summary>
        /// Holds display text rather than a DateTime; the placeholder default is replaced by the
        /// constructor with the current local time.
        /// </summary>
        public static readonly DependencyProperty DateTimeNowProperty =
            DependencyProperty.Register("DateTimeNow", typeof(string), typeof(ScreenshotResultWindow), new PropertyMetadata("19900318 00:00:00"));
        public string DateTimeNow
        {
            get { return (string)GetValue(DateTimeNowProperty); }
            set { SetValue(DateTimeNowProperty, value); }
        }
        /// <summary>
        /// The constructor sizes the window through Width and Height, so this property and
        /// WindowWidth stay at their default of 0.
        /// </summary>
        public static readonly DependencyProperty WindowHeightProperty =
            DependencyProperty.Register("WindowHeight", typeof(int), typeof(ScreenshotResultWindow), new PropertyMetadata(0));
        public int WindowHeight
        {
            get { return (int)GetValue(WindowHeightProperty); }
            set { SetValue(WindowHeightProperty, value); }
        }
        public static readonly DependencyProperty WindowWidthProperty =
            DependencyProperty.Register("WindowWidth", typeof(int), typeof(ScreenshotResultWindow), new PropertyMetadata(0));
        public int WindowWidth
        {
            get { return (int)GetValue(WindowWidthProperty); }
            set { SetValue(WindowWidthProperty, value); }
        }
        /// <summary>
        /// The default is an empty BitmapImage held in the property metadata. The constructor
        /// replaces it with the loaded screenshot.
        /// </summary>
        public static readonly DependencyProperty ScreenshotReultProperty =
            DependencyProperty.Register("ScreenshotReult", typeof(ImageSource), typeof(ScreenshotResultWindow), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage()));
        public ImageSource ScreenshotReult
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ScreenshotReultProperty); }
            set { SetValue(ScreenshotReultProperty, value); }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor; used both to build the image URI and as the folder Explorer
        /// opens.
        /// </summary>
        private string _path = "";
        private string _filename = "";
        #endregion

        #region 构造函数
        /// <summary>
        /// ScreenshotResultWindow 构造函数
        /// </summary>
        /// <param name="isDouble">是否是双屏</param>
        public ScreenshotResultWindow(bool isDouble, string devicename, string path, string filename)
        {
            //窗口大小
            if (!isDouble)
            {
                // These sizes are set before InitializeComponent, so any Width or Height written
                // in the XAML overrides them.
                this.Width = 616;
                this.Height = 440;
            }
            else
            {
                this.Width = 1116;
                this.Height = 412;
            }

            InitializeComponent();

            //设置数据源
            this.DataContext = this;

            _path = path;
            _filename = filename;
            // The Uri needs an absolute path; e.g. path "C:\shots" and filename "a.png" give
            // "C:\shots\a.png", while a relative path throws here.
            ScreenshotReult = new System.Windows.Media.Imaging.BitmapImage(new Uri(_path + "\\" + _filename));
            // Formatted as eight digits of year, month and day, a space, then 24-hour time with
            // seconds.
            this.DateTimeNow = DateTime.Now.ToString("yyyyMMdd HH:mm:ss");
            this.DeviceName = devicename;

        }
        #endregion
        #region 拖拽和关闭事件
        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void BtnLookupClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Explorer receives the folder path as its argument. The window closes only if the
                // start succeeds; otherwise the error is logged and the window stays open.
                ProcessStartInfo info = new ProcessStartInfo("Explorer.exe");
                info.Arguments = _path;
                info.UseShellExecute = false;
                info.Verb = "runas";
                Process.Start(info);
                this.Close();
            }
            catch(Exception ex)
            {
                LogHelper.WriteLog("BtnLookupClicked failed："+ex.Message, LogType.Error);
            }
        }
        #endregion
    }

}
