/*
 * Modal window for choosing devices for a real-time broadcast. The caller's device list and the
 * window itself go to a new view model, which becomes the DataContext. Tree double-clicks are
 * forwarded to that model, dragging the label moves the window, and the close button ends the
 * dialog with a false result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddRealTimeDevice.xaml 的交互逻辑
    /// </summary>
    public partial class AddRealTimeDevice : Window
    {
        public AddRealTimeDeviceVM VM
        {
            get { return this.DataContext as AddRealTimeDeviceVM; }
            set { this.DataContext = value; }
        }

        public AddRealTimeDevice(ObservableCollection<RealTimeBroadcastModel> DeviceList)
        {
            InitializeComponent();
            this.VM = new AddRealTimeDeviceVM(this, DeviceList);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog; otherwise it
            // throws InvalidOperationException.
            DialogResult = false;
            Close();
        }

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void TreeView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            VM.TreeViemItem_MouseDoubleClick(sender, e);
        }
    }
}
