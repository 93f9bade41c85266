/*
 * A user control for a weak network notice. A left click on its loading image collapses the tip
 * grid, which hides it and frees its layout space without removing the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// WeakNetTip.xaml 的交互逻辑
    /// </summary>
    public partial class WeakNetTip : UserControl
    {
        public WeakNetTip()
        {
            InitializeComponent();
        }

        private void ImgLoading_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.grNetTip.Visibility = Visibility.Collapsed;
        }
    }
}
