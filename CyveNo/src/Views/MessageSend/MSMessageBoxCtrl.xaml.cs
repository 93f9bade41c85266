/*
 * Message box control bound to the shared view model from MSMessageBoxVM.GetInstance(); its close
 * button only asks that view model to hide.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CyveNo.Views.MessageSend.VM;

namespace CyveNo.Views.MessageSend
{
    /// <summary>
    /// MSMessageBoxCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MSMessageBoxCtrl : UserControl
    {
        /// <summary>
        /// Reads and writes DataContext directly, so it yields null whenever the context is not an
        /// MSMessageBoxVM.
        /// </summary>
        public MSMessageBoxVM VM
        {
            get { return DataContext as MSMessageBoxVM; }
            set { DataContext = value; }
        }
        public MSMessageBoxCtrl()
        {
            this.InitializeComponent();
           
            this.VM = MSMessageBoxVM.GetInstance();

        }

        
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.VM.hide();

        }
    }
}
