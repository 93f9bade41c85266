/*
 * Code-behind for a window whose only behaviour is letting the user drag it by pressing the left
 * mouse button on its grid.
 */
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// CheckUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateWindow : Window
    {
        public CheckUpdateWindow()
        {
            InitializeComponent();
        }

        private void CheckUpdateWindow_Load(object sender, RoutedEventArgs e)
        {
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
