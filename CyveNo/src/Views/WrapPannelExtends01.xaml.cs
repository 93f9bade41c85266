/*
 * Code-behind for a WrapPanel whose content comes from its XAML markup.
 */
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// WrapPannelExtends01.xaml 的交互逻辑
    /// </summary>
    public partial class WrapPannelExtends01 : WrapPanel
    {
        public WrapPannelExtends01()
        {
            InitializeComponent();
        }
    }
}
