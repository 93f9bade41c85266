/*
 * Hint overlay control; its code-behind only loads the XAML and holds no logic.
 */
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// 全屏时"按Esc退出全屏"的提示
    /// </summary>
    public partial class uc_Esc : UserControl
    {
        public uc_Esc()
        {
            InitializeComponent();
        }
    }
}
