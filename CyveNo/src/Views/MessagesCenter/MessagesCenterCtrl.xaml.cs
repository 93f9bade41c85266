/*
 * Hosts the message-center tabs and the export action. A global event switches the selected tab to
 * the index it carries. The export handler gets an address from the settings dialog, validates it,
 * then asks OutputMessageVM to export today's range.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MessagesCenterCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MessagesCenterCtrl : UserControl
    {
        public MessagesCenterCtrl()
        {
            InitializeComponent();
            EventMgr.AddListener(EventId.NotifyTurnMonitoringSetting, TurnMonitoringSettingCallBack);
            tabMessageCenter.SelectionChanged += TabMessageCenter_SelectionChanged;
        }

        private void BtnExportData_Click(object sender, RoutedEventArgs e)
        {
            // The export of the day's messages is mailed to the address asked for.
            string email = ExportDataSettingDialog.ShowDialogForEmail();
            // Null means the dialog closed without the export button, so nothing is requested.
            if (email == null)
            {
                return;
            }
            if (!ExportDataSettingDialog.IsEmail(email))
            {
                MessageBox_Ext.Show(email + "邮箱地址不合法！");
                return;
            }
            // The range runs from midnight to one second before the next midnight, for example
            // 00:00:00 to 23:59:59 of the current day.
            OutputMessageVM.Instance.RequestOuput(DateTime.Now.Date, DateTime.Now.Date.AddDays(1).AddSeconds(-1), email);
        }

        private void TabMessageCenter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void TurnMonitoringSettingCallBack(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // The payload is read as a tab index, such as MonitoringSettingCtrl.ItemType.AI (2).
            // Convert.ToInt32 throws if the payload cannot be converted to a number.
            tabMessageCenter.SelectedIndex = Convert.ToInt32(obj);
        }

    }
}
