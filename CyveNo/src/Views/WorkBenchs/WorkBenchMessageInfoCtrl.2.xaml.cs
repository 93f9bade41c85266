/*
 * Shows today's alert count and offers a button that jumps to the message tab. On the first Loaded
 * event it posts a request for the current calendar day. The reply comes back through an EventMgr
 * listener, registered in the constructor under the same message ID, and the listener writes the
 * count into tbTodayMsgCount through the dispatcher helper. Later Loaded events send nothing, so
 * the count is fetched once for each control instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrareTra;
using CyveNo.VM;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;
using Newtonsoft.Json;
using System.Drawing;
using Microsoft.Maps.MapControl.WPF;
using static DrareTra.DataModel.DataModelHandleBase;
using HandyControl.Interactivity;
using System.Windows.Interop;
using System.Windows.Automation;
using DrareTra.Net;
using IModelDataHandle;
using static CyveNo.Views.WorkBenchs.WorkBenchCtr;
using IModelDataHandle.NetData;
using CyveNo.Utils;
using Point = System.Windows.Point;
using Point3D = System.Windows.Media.Media3D.Point3D;
using QRCoder;
using Application = System.Windows.Application;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Brush = System.Windows.Media.Brush;
using DrareTra.Event;
using CyveNo;
using HandyControl.Data;
using static CyveNo.DataCacheHandle.MessageData;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchMessageInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchMessageInfoCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// isInit is set on the first Loaded and never cleared. Loaded can fire again when the
        /// control is re-added to the visual tree, and this flag keeps the request from being sent
        /// twice.
        /// </summary>
        bool isInit = false;
        public WorkBenchMessageInfoCtrl()
        {
            InitializeComponent();
            // The listener is keyed by the same _ID that is later passed to HttpMgr.SendPost,
            // which is how the reply finds CallBackGetUserAlertTotal.
            DrareTra.Event.EventMgr.AddListener(NetData.CloudEyes.WorkBench.S_GetUserAlertTotal._ID, CallBackGetUserAlertTotal);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isInit)
            {
                return;
            }
            isInit = true;
            Dictionary<string, string> reqcmd = new Dictionary<string, string>();

            // Formatting with "D" keeps only the long date, so converting it back yields midnight
            // of today. For example, at 15:20 the start becomes 00:00:00 of the same day.
            DateTime dateTime_start = Convert.ToDateTime(DateTime.Now.ToString("D").ToString());
            //查询今天
            DateTime dateTime_end = Convert.ToDateTime(DateTime.Now.AddDays(1).ToString("D").ToString()).AddSeconds(-1);

            // The end is midnight of the next day minus one second, that is 23:59:59 today, so the
            // range covers the whole day inclusively. Both bounds are sent as text in the form
            // yyyy-MM-dd HH:mm:ss.
            reqcmd.Add("startDateTime", dateTime_start.ToString("yyyy-MM-dd HH:mm:ss"));
            reqcmd.Add("endDateTime", dateTime_end.ToString("yyyy-MM-dd HH:mm:ss"));
            HttpMgr.SendPost(NetData.CloudEyes.WorkBench.S_GetUserAlertTotal._ID, NetData.CloudEyes.WorkBench.S_GetUserAlertTotal._URL, reqcmd);
        }
        private void CallBackGetUserAlertTotal(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            NetData.CloudEyes.WorkBench.S_GetUserAlertTotal s_GetUserAlertTotal = (NetData.CloudEyes.WorkBench.S_GetUserAlertTotal)pArg;
            // Only code 0 updates the display; any other code leaves the previous text as it was.
            if (s_GetUserAlertTotal.code==0)
            {
                // The TextBlock is not written directly in the callback; the update is queued
                // through the helper at Background priority.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取今日告警数据展示", () => {
                    tbTodayMsgCount.Text = s_GetUserAlertTotal.data.ToString() ?? "";
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        private void btnAllMsg_Click(object sender, RoutedEventArgs e)
        {
            RalleRel Main = (RalleRel)System.Windows.Application.Current.MainWindow;
            // The null-conditional covers a main window whose DataContext is not a MainWindowVM.
            // In that case _CommonBase is null and the click does nothing.
            CommonBase _CommonBase = (Main.DataContext as MainWindowVM)?.CommonBase;
            if (_CommonBase != null)
            {
                // Setting SelectedTab to the MessageInfo value of TabItemLogical is how the main
                // view changes to the message tab.
                _CommonBase.SelectedTab = (int)TabItemLogical.MessageInfo;
            }
        }
    }
}
