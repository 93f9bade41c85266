/*
 * Shows an about-style window. On load it fills a version label from the app's configuration and
 * the app name from saved settings, and it uses the saved logo setting to choose which logo image
 * stays visible. The window can be dragged by holding the left button, minimized or closed.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using CyveNo.SaveData;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AbortWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AbortWindow : Window
    {
        public AbortWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own members.
            this.DataContext = this;
            // Filling the labels waits for Loaded, after the visual tree is built.
            this.Loaded += new RoutedEventHandler(AbortWindow_Load);
        }

        private void AbortWindow_Load(object sender, RoutedEventArgs e)
        {
            lblUpdateVersion.Content = System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"].ToString();
            SetImageVisiable(SaveSettingData.logoEnum);
            appName.Content = SaveSettingData.AppName;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 移动鼠标
        /// </summary>
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the press is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 设置界面是否显示LOGO图标
        /// </summary>
        public void SetImageVisiable(LogoEnum input)
        {
            // Default hides LogoC, ChinaNet hides LogoD; any other value hides both and moves
            // appName down 58 to fill the gap.
            if (input == LogoEnum.Default)
            {
                LogoC.Visibility = Visibility.Hidden;
            }
            else if (input == LogoEnum.ChinaNet)
            {
                LogoD.Visibility = Visibility.Hidden;
            }
            else
            {
                LogoC.Visibility = Visibility.Hidden;
                LogoD.Visibility = Visibility.Hidden;
                // Only the top margin is set; any left, right or bottom margin from the XAML is
                // replaced with 0.
                appName.Margin = new Thickness(0, 58, 0, 0);
            }
        }
    }
}
