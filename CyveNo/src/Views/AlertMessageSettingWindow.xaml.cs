/*
 * Window that edits alert message settings for a device through AlertMessageSettingVM, built from
 * an existing AlertMessageModel and device code or, with no arguments, from a default view model.
 * The confirm button saves the chosen types through the view model and sets Confirm before
 * closing, so callers can check Confirm afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AlertMessageSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlertMessageSettingWindow : Window
    {
        public AlertMessageSettingWindow(AlertMessageModel ori, string deviceCode)
        {
            // DataContext is assigned before InitializeComponent so bindings resolve against the
            // view model while the XAML loads.
            this.DataContext = new AlertMessageSettingVM(ori, deviceCode);
            InitializeComponent();
        }

        public bool Confirm = false;

        private void BtnCloseClicked(object sender, RoutedEventArgs e)
        {
            Confirm = false;
            this.Close();
        }

        private void BtnConfirmClicked(object sender, RoutedEventArgs e)
        {
            AlertMessageSettingVM vm = this.DataContext as AlertMessageSettingVM;
            Confirm = true;
            vm.SaveTypeLst();
            this.Close();
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        // members carried over from AlertMessageSettingWindow.2.xaml.cs, a repeat of this class left out of the build
        public AlertMessageSettingWindow()
        {
            this.DataContext = new AlertMessageSettingVM();

            InitializeComponent();
            
        }
    }
}
