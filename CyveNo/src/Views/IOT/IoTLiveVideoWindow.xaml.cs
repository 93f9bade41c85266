/*
 * Live video window for an IoT device whose view model is built from an untyped object plus the
 * window itself. Its related-detail button copies device fields from this VM into a new
 * IotRelDeviceWindow and shows it modally, and pressing on the grid drags the window.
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
    /// IoTLiveVideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IoTLiveVideoWindow : Window
    {
        public IoTLiveVideoWindowVM VM
        {
            get { return DataContext as IoTLiveVideoWindowVM; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Leaves VM unset; the related-detail button reads VM, so with this constructor a
        /// DataContext must be assigned before that button is used.
        /// </summary>
        public IoTLiveVideoWindow()
        {
            this.InitializeComponent();
        }

        public IoTLiveVideoWindow(object obj)
        {
            this.InitializeComponent();
            this.VM = new IoTLiveVideoWindowVM(obj,this);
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

        private void btn_ShowRelDetail_Click(object sender, RoutedEventArgs e)
        {
            // Fields are copied one by one, so the related window gets a snapshot taken at click
            // time; RelCount always starts at 0 rather than coming from this VM.
            IotRelDeviceWindow window = new IotRelDeviceWindow();
            window.VM.DeviceCode = this.VM.IotDeviceCode;
            window.VM.DeviceName = this.VM.IoTDeviceName;
            window.VM.DeviceModel = VM.DeviceModel;
            window.VM.DeviceTreeLocation = VM.DeviceTreeLocation;
            window.VM.Longitude = VM.Longitude;
            window.VM.Latitude = VM.Latitude;
            window.VM.OnlineStatus = VM.OnlineStatus;
            window.VM.TreeType = VM.TreeType;
            window.VM.RelCount = 0;
            window.ShowDialog();
        }
    }
}
