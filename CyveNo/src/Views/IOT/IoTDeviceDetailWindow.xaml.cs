/*
 * Shows IoT device details through an IoTDeviceDetailVM that is built empty, from a device code
 * with optional tree location and tree type, or from an existing IoTAlarmDetailVM. From there it
 * opens a related-device window or the settings window, and pressing on the grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.VM;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// IoTDeviceDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IoTDeviceDetailWindow : Window
    {
        public IoTDeviceDetailVM VM
        {
            get { return DataContext as IoTDeviceDetailVM; }
            set { DataContext = value; }
        }

        public IoTDeviceDetailWindow()
        {
            this.InitializeComponent();
            this.VM = new IoTDeviceDetailVM();
        }

        public IoTDeviceDetailWindow(string deviceCode, string deviceTreeLocation = null, string treeType = null)
        {
            this.InitializeComponent();
            this.VM = new IoTDeviceDetailVM(deviceCode, deviceTreeLocation, treeType);
        }

        public IoTDeviceDetailWindow(IoTAlarmDetailVM origin)
        {
            this.InitializeComponent();
            this.VM = new IoTDeviceDetailVM(origin);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_relDevice_Click(object sender, RoutedEventArgs e)
        {
            // Show is non-modal, unlike the settings dialog, so several related-device windows can
            // be open while this one stays usable.
            IotRelDeviceWindow window = new IotRelDeviceWindow(VM);
            window.Show();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The tab index is passed to the constructor and also set on the settings VM
            // afterwards; ShowDialog blocks until settings close.
            SettingWindow settingWindow = new SettingWindow(10);//跳到IOT显示页
            settingWindow.VM.SelectTabIndex = 10;
            settingWindow.ShowDialog();
        }
    }
}
