/*
 * A WPF dialog window with a message label, a delete button and a cancel button that closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// DelGroupDeviceCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class DelGroupDeviceCtrl : Window
    {
        public string DelMsg = "aa";
        public DelGroupDeviceCtrl ()
        {
            InitializeComponent() ;
            // This must follow InitializeComponent, because the named label field is only assigned
            // once the XAML is loaded.
            DelMsgLabel.Content = "bbb";
        }

        private void Btn_Del_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
