/*
 * Window that shows the abnormal picture for one daily record and device. Its view model takes the
 * window, the record, the device code and the device name, and the VM property reads and writes it
 * through DataContext. The user can drag the window by holding the left button on the grid, and
 * the close button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models.DataModel.Patrol;
using CyveNo.Views.Patrol.VM;

namespace CyveNo.Views.Patrol
{
    /// <summary>
    /// AbnormalPictureWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AbnormalPictureWindow : Window
    {
        public VM.AbnormalPictureVM VM
        {
            get
            {
                // Returns null if DataContext has been set to anything other than an
                // AbnormalPictureVM.
                return DataContext as VM.AbnormalPictureVM;
            }
            set
            {
                DataContext = value;
            }
        }
        public AbnormalPictureWindow(DailyModel msgItemVM,string DeviceCode,string DeviceName)
        {
            InitializeComponent();

            // The view model is created after InitializeComponent, so the XAML bindings attach to
            // a fully built visual tree.
            VM = new VM.AbnormalPictureVM(this, msgItemVM, DeviceCode,DeviceName);           
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down, the one state in which
                // WPF allows it.
                this.DragMove();

            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
