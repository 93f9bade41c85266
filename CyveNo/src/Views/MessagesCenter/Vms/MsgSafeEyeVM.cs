/*
 * Configures the message grid base for the surveillance-alarm tab. It sets tab index 3 and adds
 * three filter check boxes, for message types 18, 19 and 20 in that order, each with its label.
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
    /// 布控告警视图模型
    /// </summary>
    public class MsgSafeEyeVM : MsgDataGridBaseVM
    {
        public MsgSafeEyeVM()
        {
            m_TabItemIndex = 3;
            InitMsgType();
        }

        private void InitMsgType()
        {
            MsgCheckBoxModel msgCheckBox1 = new MsgCheckBoxModel();
            msgCheckBox1.msgType = 18;
            msgCheckBox1.Content = "人脸布控";

            MsgCheckBoxModel msgCheckBox2 = new MsgCheckBoxModel();
            msgCheckBox2.msgType = 19;
            msgCheckBox2.Content = "车辆布控";

            MsgCheckBoxModel msgCheckBox3 = new MsgCheckBoxModel();
            msgCheckBox3.msgType = 20;
            msgCheckBox3.Content = "区域入侵";

            CheckBoxList.Add(msgCheckBox1);
            CheckBoxList.Add(msgCheckBox2);
            CheckBoxList.Add(msgCheckBox3);
        }
    }
}
