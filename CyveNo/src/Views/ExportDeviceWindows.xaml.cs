/*
 * Hosts a window whose bindings come from a view model that is built with a reference to the
 * window itself. The window can be closed with a button, dragged by its grid, and passes the
 * export click to a helper at background dispatcher priority.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CyveNo.Views.DeviceFilter;

namespace CyveNo.Views
{
    /// <summary>
    /// ExportDeviceWindows.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDeviceWindows : Window
    {
        /// <summary>
        /// Reads the DataContext through an "as" cast, so it returns null if something else has
        /// replaced it.
        /// </summary>
        public ExportDeviceWindowsViewModel VM
        {
            get
            {
                return this.DataContext as ExportDeviceWindowsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public ExportDeviceWindows()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the XAML elements exist before the view model
            // receives this window.
            VM = new ExportDeviceWindowsViewModel(this);
        }
        
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down, because WPF throws
                // InvalidOperationException otherwise.
                this.DragMove();
            }
        }

      

     
        /// <summary>
        /// 消息导出
        /// </summary>
        private void OuputClick(object sender, RoutedEventArgs e)
        {
            // DispatcherPriority.Background ranks below input and rendering.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("打开消息导出窗口", () =>
            {
            }, DispatcherPriority.Background);
        }
    }
}
