/*
 * Water-monitor message view. After loading its XAML, the constructor creates a new
 * MsgWaterMonitorVM as DataContext, and VM reads it back, returning null for other types, or
 * replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter.WaterMonitorType
{
    /// <summary>
    /// MsgWaterMonitorCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgWaterMonitorCtrl : UserControl
    {
        public MsgWaterMonitorCtrl()
        {
            InitializeComponent();

            VM = new MsgWaterMonitorVM();
        }

        public MsgWaterMonitorVM VM
        {
            get { return this.DataContext as MsgWaterMonitorVM; }
            set { this.DataContext = value; }
        }
    }
}
