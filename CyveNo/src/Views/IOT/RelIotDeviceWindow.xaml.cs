/*
 * Lists devices related to a given device code and name, passing isReleatedIot (default Collapsed)
 * on to RelIotDeviceWindowVM. Clicking an entry opens its device details modally, and pressing on
 * the grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;
using CyveNo.Views.IOT.VM;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// RelIotDeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RelIotDeviceWindow : Window
    {
        public RelIotDeviceWindowVM VM
        {
            get { return DataContext as RelIotDeviceWindowVM; }
            set { DataContext = value; }
        }

        public RelIotDeviceWindow(string deviceCode,string deviceName, Visibility isReleatedIot = Visibility.Collapsed)
        {
            this.InitializeComponent();
            this.VM = new RelIotDeviceWindowVM(deviceCode,deviceName,isReleatedIot);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked StackPanel's DataContext must be a RelIotDetailVM; its DeviceCode opens
            // IoTDeviceDetailWindow with no tree location or tree type.
            IoTDeviceDetailWindow window = new IoTDeviceDetailWindow(((sender as StackPanel).DataContext as RelIotDetailVM).DeviceCode, null, null);
            window.ShowDialog();
        }
    }
}
