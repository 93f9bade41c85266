/*
 * Shows a device's details in a draggable window whose content is bound to a view model built from
 * the device code. The view model is given the window itself, and both the OK and close buttons
 * just close the window.
 */
using CefSharp;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using DrareTra.Event;
using IModelDataHandle;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// NVRDeviceDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NVRDeviceDetailWindow : Window
    {
        /// <summary>
        /// Wraps DataContext so bindings and code share one object; the getter returns null when
        /// DataContext holds another type.
        /// </summary>
        public NVRDeviceDetailVM VM
        {
            get { return this.DataContext as NVRDeviceDetailVM; }
            set { this.DataContext = value; }
        }

        public NVRDeviceDetailWindow(string deviceCode)
        {
            InitializeComponent();

            // Created after InitializeComponent, so the window passed in already has its XAML
            // content loaded.
            VM = new NVRDeviceDetailVM(this, deviceCode);
        }

        private void NVRDeviceDetailWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void NVRDeviceDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
