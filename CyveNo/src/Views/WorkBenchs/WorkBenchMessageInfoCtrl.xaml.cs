/*
 * Shows today's alert count on the workbench and links to the message centre. The first Loaded
 * event posts today's time range through HttpMgr. The reply comes back through the event manager
 * to CallBackGetUserAlertTotal, which writes the count on the UI thread. The button logs a
 * role-specific action and switches the main window to the messages tab.
 */
using HandyControl.Data;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchMessageInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchMessageInfoCtrl : UserControl
    {
        private bool isInit = false;
        public WorkBenchMessageInfoCtrl()
        {
            InitializeComponent();

            // Replies for this ID arrive through the event manager, not as a return value from
            // SendPost, so the listener is registered before any request can be sent.
            EventMgr.AddListener(S_GetUserAlertTotal._ID, CallBackGetUserAlertTotal);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; this guard sends
            // the request once per instance.
            if (isInit) return;
            isInit = true;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Formatting as a long date and parsing it back drops the time. At 15:42 the start
            // becomes 00:00:00 the same day, and the next line gives 23:59:59. This relies on the
            // current culture parsing its own "D" format.
            DateTime startDateTime = Convert.ToDateTime(DateTime.Now.ToString("D").ToString());
            DateTime endDateTime = Convert.ToDateTime((DateTime.Now.AddDays(1)).ToString("D").ToString()).AddSeconds(-1);
            dictionary.Add("startDateTime", startDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            dictionary.Add("endDateTime", endDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            HttpMgr.SendPost(S_GetUserAlertTotal._ID, S_GetUserAlertTotal._URL, dictionary);
        }

        private void CallBackGetUserAlertTotal(object pArg)
        {
            if (pArg == null)
                return;
            S_GetUserAlertTotal data = (IModelDataHandle.NetData.CloudEyes.WorkBench.S_GetUserAlertTotal)pArg;
            if (data.code == 0)
            {
                // Background priority lets the count update wait behind higher-priority UI work.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取今日告警数据展示", () =>
                {
                    this.tbTodayMsgCount.Text = data.data.ToString() == null ? "" : data.data.ToString();
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }
        private void btnAllMsg_Click(object sender, RoutedEventArgs e)
        {
            // Prefixes "02" and "03" share action code 0103 with different descriptions, and any
            // other prefix logs nothing.
            switch(TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0106", "工作台_全部告警");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0103", "工作台_全部告警消息");
                    break;
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0103", "工作台_全部告警信息");
                    break;
            }

            // If the DataContext is not a MainWindowVM, ?. yields null and the tab is left
            // unchanged.
            var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            if (commonBase != null)
            {
                commonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.MessagesCenterWorkSpace;
            }
        }
    }
}
