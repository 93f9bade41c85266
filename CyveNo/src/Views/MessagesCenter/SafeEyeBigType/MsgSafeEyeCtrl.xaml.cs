/*
 * Message view backed by MsgSafeEyeVM. The constructor creates that view model as DataContext
 * after loading the XAML, and VM reads it back with an as-cast or replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter.SafeEyeBigType
{
    /// <summary>
    /// MsgSafeEyeCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgSafeEyeCtrl : UserControl
    {
        public MsgSafeEyeCtrl()
        {
            InitializeComponent();
            VM = new MsgSafeEyeVM();
        }

        public MsgSafeEyeVM VM
        {
            get { return this.DataContext as MsgSafeEyeVM; }
            set { this.DataContext = value; }
        }
    }
}
