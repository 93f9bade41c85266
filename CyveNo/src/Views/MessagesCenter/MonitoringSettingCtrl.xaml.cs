/*
 * Hands nodes picked in the device tree to the settings table, which opens them through its view
 * model.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MonitoringSettingCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MonitoringSettingCtrl : UserControl
    {
        /// <summary>
        /// 消息中心的页签, 值为 tabMessageCenter 中的索引
        /// </summary>
        public enum ItemType
        {
            AI = 2,
        }

        public MonitoringSettingCtrl()
        {
            InitializeComponent();
            this.devicesTree.SelectedNodeChanged += DevicesTree_SelectedNodeChanged;
        }

        /// <summary>
        /// Null nodes and nodes whose TreeNodeType is not 2 are ignored, because obj?.TreeNodeType
        /// is then null or another value.
        /// </summary>
        private void DevicesTree_SelectedNodeChanged(ViewModels.CameraItemVM obj)
        {
            //设备选中
            if(obj?.TreeNodeType != 2)
            {
                return;
            }
            this.dgSettingTable.VM.OpenNode(obj);
        }
    }
}
