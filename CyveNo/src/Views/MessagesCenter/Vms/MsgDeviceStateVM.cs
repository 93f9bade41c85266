/*
 * Configures the shared message grid base for the device-state tab. It sets tab index 1, adds two
 * filter check boxes for message types 1 and 10 with their labels, and collapses the detail panel
 * through DetailVisiable.
 */
using System.Windows;
using System.Windows.Controls;

using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// 设备状态告警视图模型
    /// </summary>
    public class MsgDeviceStateVM : MsgDataGridBaseVM
    {
        public MsgDeviceStateVM()
        {
            m_TabItemIndex = 1;
            InitMsgType();
            DetailVisiable = Visibility.Collapsed;
        }

        private void InitMsgType()
        {
            MsgCheckBoxModel msgCheckBox1 = new MsgCheckBoxModel();
            msgCheckBox1.msgType = 1;
            msgCheckBox1.Content = "设备离线";

            MsgCheckBoxModel msgCheckBox2 = new MsgCheckBoxModel();
            msgCheckBox2.msgType = 10;
            msgCheckBox2.Content = "设备上线";

            // The order of adding sets the order of the check boxes.
            CheckBoxList.Add(msgCheckBox1);
            CheckBoxList.Add(msgCheckBox2);
        }
    }
}
