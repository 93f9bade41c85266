/*
 * Message view for the AI category. After loading its XAML, the control creates a new MsgAIVM as
 * its DataContext, and VM reads that context back or replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter.AIMsgBigType
{
    /// <summary>
    /// MsgAIInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgAIInfoCtrl : UserControl
    {
        public MsgAIInfoCtrl()
        {
            InitializeComponent();

            VM = new MsgAIVM();
        }

        public MsgAIVM VM
        {
            get { return this.DataContext as MsgAIVM; }
            set { this.DataContext = value; }
        }
    }
}
