/*
 * A confirmation dialog whose constructors fill in the title, the message and the two button
 * captions as far as arguments are given, leaving the XAML values for the rest. It reports the
 * choice through DialogResult: OK gives true, and Cancel or the close button give false.
 */
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// fmDelGroupDataOKorCancel.xaml 的交互逻辑
    /// </summary>
    public partial class fmDelGroupDataOKorCancel : Window
    {
        public fmDelGroupDataOKorCancel()
        {
            InitializeComponent();
        }
        public fmDelGroupDataOKorCancel(string title)
        {
            InitializeComponent();
            txtTips.Text = title;
        }

        public fmDelGroupDataOKorCancel(string title, string context)
        {
            InitializeComponent();
            txtTips.Text = title;
            lbContext.Text = context;
        }
        /// <summary>
        /// cancelStr comes before delStr, so swapping the arguments swaps the two buttons'
        /// captions.
        /// </summary>
        public fmDelGroupDataOKorCancel(string title, string context, string cancelStr, string delStr)
        {
            InitializeComponent();
            txtTips.Text = title;
            lbContext.Text = context;
            delBtn.Content = delStr;
            cancelBtn.Content = cancelStr;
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
            // On a window opened with ShowDialog, setting DialogResult also closes it and makes
            // ShowDialog return true. On a window not shown that way, the setter throws.
            this.DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
