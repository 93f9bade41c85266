/*
 * A modal notice window that closes when its confirm button is clicked, opened through the static
 * ShowMsgDialog helper.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// ExportDataMsgDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDataMsgDialog : System.Windows.Window
    {
        public ExportDataMsgDialog()
        {
            InitializeComponent();
            btnConfirm.Click += BtnConfirm_Click;
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public static void ShowMsgDialog()
        {
            ExportDataMsgDialog dialog = new ExportDataMsgDialog();
            // ShowDialog does not return until Close runs or the user dismisses the window.
            dialog.ShowDialog();
        }

    }
}
