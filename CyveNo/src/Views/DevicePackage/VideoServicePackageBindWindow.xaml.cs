/*
 * Code-behind for a dialog whose view model comes from VideoServicePackageBindVM.Instance(), is
 * set as DataContext and is handed the selected camera item. The handlers pass the search text and
 * next-page clicks on to that view model. The clear button shows only while the trimmed search
 * text is non-empty, and clearing runs the search again with empty text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.DevicePackage.Vms;

namespace CyveNo.Views.DevicePackage
{
    /// <summary>
    /// VideoServicePackageBindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoServicePackageBindWindow : Window
    {
        /// <summary>
        /// VM reads and writes DataContext, so it returns null whenever DataContext holds any other
        /// type.
        /// </summary>
        public VideoServicePackageBindVM VM { get => DataContext as VideoServicePackageBindVM; set => DataContext = value; }

        public VideoServicePackageBindWindow(ViewModels.CameraItemVM selectedValue)
        {
            InitializeComponent();
            VM = VideoServicePackageBindVM.Instance();
            VM.m_CameraItemVM = selectedValue;
        }

        private void MenuBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            //Single click
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //Drag window
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire before brCloseSearch is assigned, such as while the XAML loads,
            // so the handler returns early then.
            if (brCloseSearch == null)
                return;
            if (string.IsNullOrWhiteSpace(txtSearch.Text.Trim()))
            {
                brCloseSearch.Visibility = Visibility.Hidden;
            }
            else
            {
                brCloseSearch.Visibility = Visibility.Visible;
            }
        }

        private void listBoxPackageList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
{
    // PreviewMouseWheel事件拦截了MouseWheel，这里重新引发MouseWheel事件
    var eventArg = new MouseWheelEventArgs(e.MouseDevice,
                                           e.Timestamp, e.Delta);
    // The copy keeps the device, timestamp and delta, and is raised from listBoxPackageList as an
    // ordinary MouseWheel event that bubbles upward.
    eventArg.RoutedEvent = MouseWheelEvent;
    eventArg.Source = sender;
    this.listBoxPackageList.RaiseEvent(eventArg);
}

        private void btnSearch_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VM.PackageDetailSearchCommand.Execute(txtSearch.Text.Trim());
        }

        private void btnSearch_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VM.PackageDetailSearchCommand.Execute(txtSearch.Text.Trim());
        }

        private void brCloseSearch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            txtSearch.Text = "";
            // Setting Text has already hidden the button through txtSearch_TextChanged, and
            // Collapsed also frees its layout space.
            brCloseSearch.Visibility = Visibility.Collapsed;
            VM.PackageDetailSearchCommand.Execute("");
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Loads the next page through the view model, passing null as the parameter.
            VM.NextPageExcute(null);
        }
    }
}
