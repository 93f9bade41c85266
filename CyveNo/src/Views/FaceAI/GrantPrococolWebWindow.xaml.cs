/*
 * The dialog for granting the protocol. Its view model receives the window so it can submit the
 * grant and close the dialog. Cancel returns false, and pressing the left button on the grid drags
 * the window.
 */
using System.Windows;
using System.Windows.Input;
using CyveNo.Views.FaceAI.VM;

namespace CyveNo.Views
{
    /// <summary>
    /// GrantPrococolWebWindow.xaml 的交互逻辑: 授权云电台协议, 同意后提交授权并以 true 关闭
    /// </summary>
    public partial class GrantPrococolWebWindow : Window
    {
        public GrantPrococolWebWindow()
        {
            InitializeComponent();
            this.DataContext = new GrantPrococolWebVM(this);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
