/*
 * Lets the user filter face alarm messages by device code. The text box keeps only the characters
 * that NetDataCommon.ValidateTxtNumBerOrEnglish accepts, and the shared MsgFaceAlarmVM list
 * refreshes whenever the control becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using CyveNo.ViewModels;

using CyveNo.Data;


namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgFaceAlarmCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgFaceAlarmCtrl : UserControl
    {
        MsgFaceAlarmVM VM;
        public MsgFaceAlarmCtrl()
        {
            InitializeComponent();
            VM = MsgFaceAlarmVM.GetInstance();
            this.DataContext = VM;
        }

        private void txtDeviceCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (!NetDataCommon.ValidateTxtNumBerOrEnglish(this.txtDeviceCode.Text))
            {
                // Handled stays false, so no key is blocked here; the filtering happens in
                // txtDeviceCode_TextChanged.
                e.Handled = false;
            }
        }

        private void txtDeviceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inputText = this.txtDeviceCode.Text;
            if (!string.IsNullOrWhiteSpace(inputText))
            {
                if (!NetDataCommon.ValidateTxtNumBerOrEnglish(inputText))
                {
                    // Rebuilds the text from only the characters the validator accepts one at a
                    // time. Setting Text raises TextChanged again, which runs this check on the
                    // filtered text.
                    string filteredText = "";
                    for (int i = 0; i < inputText.Length; i++)
                    {
                        if (NetDataCommon.ValidateTxtNumBerOrEnglish(inputText[i].ToString()))
                        {
                            filteredText += inputText[i].ToString();
                        }
                    }
                    this.txtDeviceCode.Text = filteredText;
                }
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible reloads; hiding the control does nothing.
            if ((Boolean)e.NewValue)
            {
                ((MsgFaceAlarmVM)this.DataContext).RefreshDataList();
            }
        }
    }
}
