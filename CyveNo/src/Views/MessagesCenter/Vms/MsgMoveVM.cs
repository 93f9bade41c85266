/*
 * Configures the message grid base for the picture-anomaly tab. It sets tab index 0 and adds
 * filter check boxes for message types 2 and 11 with their labels, and leaves the detail panel at
 * the base class setting.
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
    /// 画面异常告警视图模型
    /// </summary>
    public class MsgMoveVM : MsgDataGridBaseVM
    {
        public MsgMoveVM()
        {
            m_TabItemIndex = 0;
            InitMsgType();
        }

        private void InitMsgType()
        {
            MsgCheckBoxModel msgCheckBox1 = new MsgCheckBoxModel();
            msgCheckBox1.msgType = 2;
            msgCheckBox1.Content = "画面变动";

            MsgCheckBoxModel msgCheckBox2 = new MsgCheckBoxModel();
            msgCheckBox2.msgType = 11;
            msgCheckBox2.Content = "有人移动";

            CheckBoxList.Add(msgCheckBox1);
            CheckBoxList.Add(msgCheckBox2);
        }
    }
}
