/*
 * A user control that acts on whichever window hosts it. Window.GetWindow walks up from the
 * clicked element to find that window, which the close button closes and a left-button press on
 * the grid drags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// CheckUpdatingPage.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdatingPage : UserControl
    {
        public CheckUpdatingPage()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as Button).Close();
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Window.GetWindow(sender as DependencyObject).DragMove();
            }
        }
    }
}
