/*
 * Shows a device's name, code, path and status in a dialog that the user can drag. The constructor
 * builds a DeviceDetailWinVM from the four values and sets it as the data context. The OK button
 * closes the window, and pressing the left button on the grid drags it.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Function;
using CyveNo.Views.MoreAppPage.Vm;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// DeviceDetailWin.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceDetailWin : Window
    {
        /// <summary>
        /// The view model is stored in and read from DataContext, so the getter returns null if the
        /// context holds any other type.
        /// </summary>
        public DeviceDetailWinVM VM
        {
            set { DataContext = value; }
            get { return DataContext as DeviceDetailWinVM; }
        }

        public DeviceDetailWin(string deviceName, string deviceCode, string devicePath, int deviceStatus)
        {
            InitializeComponent();
            VM = new DeviceDetailWinVM(deviceName, deviceCode, devicePath, deviceStatus);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

    }
}
