/*
 * Code-behind for a borderless dialog whose data comes from a CascadeCodeVM created in the
 * constructor and reached through the VM property, which only reads and writes DataContext.
 * Title-bar handlers close, minimise and drag the window. The five page-size handlers each clear
 * the CountEveryPageBtn toggle, set a caption and the matching numeric PageSize on the view model,
 * then call RefreshOpenNode(null). They differ only in the number.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views
{
    public partial class CascadeCodeWindow : Window
    {
        /// <summary>
        /// Returns null whenever DataContext holds anything other than a CascadeCodeVM, so every
        /// handler that uses VM depends on the constructor's assignment staying in place.
        /// </summary>
        public CascadeCodeVM VM
        {
            get { return DataContext as CascadeCodeVM; }
            set { this.DataContext = value; }
        }

        public CascadeCodeWindow()
        {
            InitializeComponent();
            VM = new CascadeCodeVM(this);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check keeps other button
            // presses from reaching it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Select10PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页10条";
            // PageSize is set before RefreshOpenNode so the refresh sees the new size. Caption and
            // number are kept in step by hand, e.g. 10 here and 10 in the caption above.
            VM.PageSize = 10;
            VM.RefreshOpenNode(null);
        }
        private void Select20PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页20条";
            VM.PageSize = 20;
            VM.RefreshOpenNode(null);
        }

        private void Select30PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页30条";
            VM.PageSize = 30;
            VM.RefreshOpenNode(null);
        }

        private void Select50PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页50条";
            VM.PageSize = 50;
            VM.RefreshOpenNode(null);
        }

        private void Select100PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            VM.PageSizeText = "每页100条";
            VM.PageSize = 100;
            VM.RefreshOpenNode(null);
        }

        private void cascadeCodeModelList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 变成父级--用于上下滚动
            MouseWheelEventArgs mouseWheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // Raising the bubbling MouseWheelEvent from the list, with the original device,
            // timestamp and delta, lets the wheel movement travel on to the list's ancestors for
            // scrolling.
            mouseWheelArgs.RoutedEvent = MouseWheelEvent;
            mouseWheelArgs.Source = sender;
            this.cascadeCodeModelList.RaiseEvent(mouseWheelArgs);
        }
    }
}
