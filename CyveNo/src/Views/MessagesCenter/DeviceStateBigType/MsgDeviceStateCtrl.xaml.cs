/*
 * Device-state message view. After loading its XAML, the constructor creates its own
 * MsgDeviceStateVM. VM reads back or replaces DataContext, and the getter returns null if an
 * object of another type is set.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter.DeviceStateBigType
{
    /// <summary>
    /// MsgDeviceStateCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgDeviceStateCtrl : UserControl
    {
        public MsgDeviceStateCtrl()
        {
            InitializeComponent();
            VM = new MsgDeviceStateVM();
        }

        public MsgDeviceStateVM VM
        {
            get { return this.DataContext as MsgDeviceStateVM; }
            set { this.DataContext = value; }
        }
    }
}
