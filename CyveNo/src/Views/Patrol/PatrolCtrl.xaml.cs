/*
 * Page control with only generated initialization; its content comes from the XAML.
 */
using System.Windows.Controls;

namespace CyveNo.Views.Patrol
{
    /// <summary>
    /// 画面异常巡检页：巡检库管理、告警事件
    /// </summary>
    public partial class PatrolCtrl : UserControl
    {
        public PatrolCtrl()
        {
            InitializeComponent();
        }
    }
}
