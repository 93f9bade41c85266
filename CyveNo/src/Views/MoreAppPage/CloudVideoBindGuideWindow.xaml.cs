/*
 * Borderless guide dialog: the close handler ends the dialog with a false result, and the mouse
 * handler lets the user drag the window by the grid while the left button is down.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using CyveNo.ViewModels;
using DrareTra.Event;
using DrareTra.Helpers;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// CloudVideoBindGuideWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CloudVideoBindGuideWindow : Window
    {
        public CloudVideoBindGuideWindow()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult can be set only when the window was opened with ShowDialog; the caller
            // then gets false back.
            this.DialogResult = false;
            Close();
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so this check must stay in front
            // of it.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

    }
}
