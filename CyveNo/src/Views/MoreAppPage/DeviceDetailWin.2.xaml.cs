/*
 * Code-behind for a device detail window: the constructor builds a DeviceDetailWinVM from the four
 * device values and makes it the DataContext, so bindings read through VM. The OK handler closes
 * the window, and a left-button mouse-down handler starts a window drag.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.MoreAppPage.Vm;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// DeviceDetailWin.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceDetailWin : Window
    {
        /// <summary>
        /// vm
        /// </summary>
        public DeviceDetailWinVM VM
        {
            // Returns null when DataContext holds anything other than a DeviceDetailWinVM.
            get => DataContext as DeviceDetailWinVM;
            set => DataContext = value;
        }
        public DeviceDetailWin(string deviceName,string deviceCode,string devicePath,int deviceStatus)
        {
            InitializeComponent();
            VM = new DeviceDetailWinVM(deviceName, deviceCode, devicePath, deviceStatus);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
