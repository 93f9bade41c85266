/*
 * A window with delete and cancel buttons. The constructor overwrites the label's content right
 * after the XAML loads, and cancel closes the window.
 */
using System.Windows;
namespace CyveNo.Views
{
    /// <summary>
    /// DelGroupDeviceCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DelGroupDeviceCtrl : Window
    {
        public string DelMsg = "aa";
        public DelGroupDeviceCtrl()
        {
            InitializeComponent();
            DelMsgLabel.Content = "bbb";
        }

        private void Btn_Del_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
