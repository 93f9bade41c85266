/*
 * User control whose code only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// LoadingUserCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingUserCtl : UserControl
    {
        public LoadingUserCtl()
        {
            InitializeComponent();
        }


    }
}
