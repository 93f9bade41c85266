/*
 * Control holding a weak network notice that the user dismisses by left-clicking the loading
 * image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// 弱网提示窗口
    /// </summary>

    public partial class WeakNetTip : UserControl
    {
        public WeakNetTip()
        {
            InitializeComponent();
        }

        private void ImgLoading_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the inner grid collapses; the control itself stays visible, and nothing here
            // shows the notice again.
            grNetTip.Visibility = Visibility.Collapsed;
        }
    }
}
