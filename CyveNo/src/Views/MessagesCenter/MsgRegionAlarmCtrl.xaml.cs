/*
 * Filters the device-code box and reloads the regional-alarm data. The view binds to the shared
 * MsgRegionAlarmVM instance, and the list is refreshed each time the control becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgRegionAlarmCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgRegionAlarmCtrl : UserControl
    {
        public MsgRegionAlarmCtrl()
        {
            InitializeComponent();
            // GetInstance is also used by MsgRegionAlarmDTCtrl, so both controls share one view
            // model's state.
            this.DataContext = MsgRegionAlarmVM.GetInstance();
        }
        private void txtDeviceCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (! NetDataCommon.ValidateTxtNumBerOrEnglish(this.txtDeviceCode.Text))
            {
                e.Handled = false;
            }
        }

        private void txtDeviceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            string input = this.txtDeviceCode.Text;
            // Blank text is left alone. If the whole string fails the check, the text is rebuilt
            // from only the characters that pass one by one. For example, if "-" fails, "ab-12"
            // becomes "ab12".
            if (!String.IsNullOrWhiteSpace(input))
            {
                if (!NetDataCommon.ValidateTxtNumBerOrEnglish(input))
                {
                    string result = "";
                    for (int i = 0; i < input.Length; i++)
                    {
                        if (NetDataCommon.ValidateTxtNumBerOrEnglish(input[i].ToString()))
                        {
                            result += input[i].ToString();
                        }
                    }
                    // Assigning Text raises TextChanged again, so the filtered text is checked
                    // once more.
                    this.txtDeviceCode.Text = result;
                }
            }
        }
        /// <summary>
        /// Reloads only when the control turns visible, not when it is hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                (this.DataContext as MsgRegionAlarmVM).RefreshDataList();
            }
        }
    }
}
