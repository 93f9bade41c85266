/*
 * A WPF dialog that uses an AddBroadcastDeviceVM as its data context, built from the given camera
 * list and the window itself; cancelling closes it with a false result, a label drags it, and tree
 * double-clicks go to the view model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddBroadcastDevice.xaml 的交互逻辑
    /// </summary>
    public partial class AddBroadcastDevice : Window
    {
        public AddBroadcastDeviceVM VM
        {
            // Returns null if DataContext holds another type.
            get { return DataContext as AddBroadcastDeviceVM; }
            set
            {
                DataContext = value;
            }
        }
        public AddBroadcastDevice(ObservableCollection<ViewModels.CameraItemVM> chooseCameraModelList)
        {
            InitializeComponent();
            VM = new AddBroadcastDeviceVM(this, chooseCameraModelList);
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false to the caller.
            this.DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Sender and event args pass through unchanged.
            VM.TreeViemItem_MouseDoubleClick(sender, e);
        }
    }
}
