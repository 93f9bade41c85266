/*
 * Shows the package details for one camera. The constructor sets the view model from
 * VideoServicePackageDetailVM.Instance() as the DataContext and gives it the selected
 * CameraItemVM. The remaining handlers let the user drag the borderless window or close it.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.DevicePackage.Vms;
using CyveNo.ViewModels;

namespace CyveNo.Views.DevicePackage
{
    /// <summary>
    /// VideoServicePackageDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoServicePackageDetailWindow : Window
    {
        /// <summary>
        /// VM
        /// </summary>
        public VideoServicePackageDetailVM VM
        {
            get
            {
                // Returns null when the DataContext is not a VideoServicePackageDetailVM.
                return this.DataContext as VideoServicePackageDetailVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public VideoServicePackageDetailWindow(CameraItemVM selectedValue)
        {
            InitializeComponent();
            this.VM = VideoServicePackageDetailVM.Instance();
            this.VM.m_CameraItemVM = selectedValue;
        }

        private void MenuBorder_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held, hence the guard.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
