using System.Windows.Controls;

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
        }
    }
}
