/*
 * Simple notice window that shows an optional message and can be dragged with the left mouse
 * button. Either of its two click handlers closes it without setting DialogResult.
 */
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// 提示框
    /// </summary>
    public partial class frmTipProPopup : Window
    {
        public frmTipProPopup()
        {
            InitializeComponent();
        }

        public frmTipProPopup(string msg)
        {
            InitializeComponent();
            txtTips.Text = msg;
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 窗口移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so presses of other buttons are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Like Close_Click, this only closes the window, so a caller cannot tell which of the two
        /// was used.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


    }
}
