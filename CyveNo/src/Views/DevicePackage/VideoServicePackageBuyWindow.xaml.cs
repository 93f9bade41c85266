/*
 * Hosts the purchase dialog for a video service package. The constructor binds the window to the
 * view model from VideoServicePackageBuyVM.Instance() and records the package type on it. The
 * handlers either drag or close the window, or pass a text click on to that view model.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.DevicePackage.Vms;

namespace CyveNo.Views.DevicePackage
{
    /// <summary>
    /// VideoServicePackageBuyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoServicePackageBuyWindow : Window
    {
        /// <summary>
        /// VM
        /// </summary>
        public VideoServicePackageBuyVM VM
        {
            get
            {
                // Reads through DataContext, so it yields null whenever the context holds anything
                // other than a VideoServicePackageBuyVM.
                return this.DataContext as VideoServicePackageBuyVM;
            }
            set
            {
                this.DataContext = value;
            }
        }


        public VideoServicePackageBuyWindow(string packageType)
        {
            InitializeComponent();
            this.VM = VideoServicePackageBuyVM.Instance();
            this.VM.m_packageType = packageType;
        }

        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the check keeps it from being
            // called at any other time.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.VM.GetAIByOrderOnlineWebUrl("",null);
        }
    }
}
