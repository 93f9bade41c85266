/*
 * Shows a yes/no confirmation dialog with an optional message. The answer is returned through
 * DialogResult: OK sets true, while Cancel and the close button set false. The caller reads it
 * after ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CALVOTEC.Views.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// frmOKorCanel.xaml 的交互逻辑
    /// </summary>
    public partial class frmOKorCanel : Window
    {
        public frmOKorCanel()
        {
            InitializeComponent();
        }

        public frmOKorCanel(string msg)
        {
            InitializeComponent();
            // This must run after InitializeComponent, because txtTips does not exist until the
            // XAML has been loaded.
            txtTips.Text = msg;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // On a window opened with ShowDialog, setting DialogResult also closes it, so no Close
            // call is needed. On a window opened with Show, WPF throws instead.
            this.DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

      
    }
}
