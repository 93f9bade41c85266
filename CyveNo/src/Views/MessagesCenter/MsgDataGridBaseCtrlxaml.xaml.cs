using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgDataGridBaseCtrlxaml.xaml 的交互逻辑: 消息列表左侧的告警类型栏, 由 MsgDataGridBaseVM 按告警类型列表填充
    /// </summary>
    public partial class MsgDataGridBaseCtrlxaml : UserControl
    {
        public MsgDataGridBaseCtrlxaml()
        {
            InitializeComponent();
            // The view model of the hosting message page fills leftColumn, so it is handed this
            // control as soon as the control takes its data context.
            DataContextChanged += (sender, e) => (DataContext as MsgDataGridBaseVM)?.getWin(this);
        }
    }
}
