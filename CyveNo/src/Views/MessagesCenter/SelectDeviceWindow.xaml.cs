/*
 * Camera-picking dialog whose data context is a SelectDeviceVM made with the window and the given
 * device code. The view model handles double clicks on the tree; the code-behind only drags and
 * closes the window.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// SelectDeviceWindow.xaml 的交互逻辑: 勾选摄像机, 确定后经 NotifyDeviceChoosenDone 送回
    /// </summary>
    public partial class SelectDeviceWindow : Window
    {
        /// <summary>
        /// Typed view of DataContext; yields null when the context is not a SelectDeviceVM.
        /// </summary>
        public SelectDeviceVM VM
        {
            get { return this.DataContext as SelectDeviceVM; }
            set { this.DataContext = value; }
        }

        public SelectDeviceWindow(string deviceCode)
        {
            InitializeComponent();
            VM = new SelectDeviceVM(this, deviceCode);
        }

        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VM.TreeViemItem_MouseDoubleClick(sender, e);
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
