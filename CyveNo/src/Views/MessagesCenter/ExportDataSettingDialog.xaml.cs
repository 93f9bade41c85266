/*
 * Asks for an email address in a modal window and checks addresses against a pattern.
 * ShowDialogForEmail returns the typed text only when the export button closed the window; any
 * other close gives null.
 */
using HandyControl.Controls;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// ExportDataSettingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDataSettingDialog : System.Windows.Window
    {
        public ExportDataSettingDialog()
        {
            InitializeComponent();
            btnClose.Click += BtnClose_Click;
            btnExport.Click += BtnExport_Click;
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, so ShowDialog returns true.
            DialogResult = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public static string ShowDialogForEmail()
        {
            ExportDataSettingDialog dialog = new ExportDataSettingDialog();
            if(dialog.ShowDialog() == true)
            {
                return dialog.txtEmail.Text;
            }
            // Closing by the close button or title bar leaves DialogResult unset, so ShowDialog
            // returns false and this yields null.
            return null;
        }
        public static bool IsEmail(string inputData)
        {
            Regex RegEmail = new Regex(@"^[\w-]+(\.[\w-]+)*@([\w-]+\.)+[A-Za-z]{2,}$");  //w : 英文字母或数字的字符串
            Match m = RegEmail.Match(inputData);
            return m.Success;
        }
    }
}
