/*
 * Message view backed by MsgMoveVM. The constructor loads the XAML and then sets a new view model,
 * and VM reads or replaces DataContext, returning null for other types.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter.MoveBigType
{
    /// <summary>
    /// MsgMoveCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgMoveCtrl : UserControl
    {
        public MsgMoveVM VM
        {
            get { return this.DataContext as MsgMoveVM; }
            set { this.DataContext = value; }
        }
        public MsgMoveCtrl()
        {
            InitializeComponent();

            VM = new MsgMoveVM();
        }
    }
}
