/*
 * Shows package usage counts for cloud storage and AI over three periods (three months, six months
 * and one year), and opens web pages inside dialog windows. Every Loaded event posts an unfiltered
 * request tagged "ALL", and selecting a tab posts a time-bounded request tagged "3", "6" or "12".
 * All replies return through one EventMgr listener under the same message ID. Each reply carries a
 * cycle string whose values match those tags, and that string decides which set of TextBlocks is
 * filled. The "ALL" reply only decides whether an empty-state panel replaces the data grid, and
 * the login role type picks which panel is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrareTra;
using CyveNo.VM;
using TELNERIO.VLCPlayerForm;
using System.Windows.Input;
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

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchPackageInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchPackageInfoCtrl : System.Windows.Controls.UserControl
    {
        public WorkBenchPackageInfoCtrl()
        {
            InitializeComponent();

            // One listener serves both the load query and all three tab queries, because every
            // request uses the S_SelectOrderNum ID.
            DrareTra.Event.EventMgr.AddListener(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, CallBackSelectOrderNum);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> reqcmd = new Dictionary<string, string>();
            // The body is empty, so no time range is sent, unlike the tab queries. There is no
            // init flag here, so each Loaded event sends this query again.
            HttpMgr.SendPost(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, NetData.CloudEyes.WorkBench.S_SelectOrderNum._URL, reqcmd, "ALL");
        }
        private void CallBackSelectOrderNum(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // A reply arrives as an object array: element 0 is the response and element 1 is the
            // cycle string. An argument that is not an array, or an empty array, is ignored.
            if (pArg is object[] objParams && objParams.Length > 0)
            {
                NetData.CloudEyes.WorkBench.S_SelectOrderNum s_SelectOrderNum = (NetData.CloudEyes.WorkBench.S_SelectOrderNum)objParams[0];
                string cycle = objParams[1].ToString();
                if (s_SelectOrderNum.code == 0)
                {
                    // A cycle string that matches none of the four cases shows nothing.
                    switch (cycle)
                    {
                        case "3":
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近三月套餐数据展示", () => {
                                // Every period branch makes gdBusinessHasData visible, which
                                // reverses a collapse caused by an earlier "ALL" reply with zero
                                // totals.
                                gdBusinessHasData.Visibility = Visibility.Visible;
                                tbCloudSum3.Text = s_SelectOrderNum.data.cloudTotal.ToString() ?? "";//云存储总数
                                // The used count is not sent; it is derived as the total minus the
                                // unused count. For example, a cloudTotal of 10 and a cloudNotUsed
                                // of 4 show 10, 6 and 4 in the three boxes.
                                tbCloudUseCount3.Text = (s_SelectOrderNum.data.cloudTotal - s_SelectOrderNum.data.cloudNotUsed).ToString() ?? "";//云存储已使用
                                tbCloudNoUseCount3.Text = s_SelectOrderNum.data.cloudNotUsed.ToString() ?? "";//云存储未使用

                                tbAiSum3.Text = s_SelectOrderNum.data.aiTotal.ToString() ?? "";//AI总数
                                tbAiUseCount3.Text = (s_SelectOrderNum.data.aiTotal - s_SelectOrderNum.data.aiNotUsed).ToString() ?? "";//AI已使用
                                tbAiNoUseCount3.Text = s_SelectOrderNum.data.aiNotUsed.ToString() ?? "";//AI未使用
                            }, System.Windows.Threading.DispatcherPriority.Background);
                            break;
                        case "6":
                            // This branch fills the same fields into the boxes with suffix 6,
                            // using the same used-count subtraction.
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近半年套餐数据展示", () =>
                            {
                                gdBusinessHasData.Visibility = Visibility.Visible;
                                tbCloudSum6.Text = s_SelectOrderNum.data.cloudTotal.ToString() ?? "";//云存储总数
                                tbCloudUseCount6.Text = (s_SelectOrderNum.data.cloudTotal - s_SelectOrderNum.data.cloudNotUsed).ToString() ?? "";//云存储已使用
                                tbCloudNoUseCount6.Text = s_SelectOrderNum.data.cloudNotUsed.ToString() ?? "";//云存储未使用

                                tbAiSum6.Text = s_SelectOrderNum.data.aiTotal.ToString() ?? "";//AI总数
                                tbAiUseCount6.Text = (s_SelectOrderNum.data.aiTotal - s_SelectOrderNum.data.aiNotUsed).ToString() ?? "";//AI已使用
                                tbAiNoUseCount6.Text = s_SelectOrderNum.data.aiNotUsed.ToString() ?? "";//AI未使用
                            }, System.Windows.Threading.DispatcherPriority.Background);
                            break;
                        case "12":
                            // This branch fills the same fields into the boxes with suffix 12.
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近一年套餐数据展示", () =>
                            {
                                gdBusinessHasData.Visibility = Visibility.Visible;
                                tbCloudSum12.Text = s_SelectOrderNum.data.cloudTotal.ToString() ?? "";//云存储总数
                                tbCloudUseCount12.Text = (s_SelectOrderNum.data.cloudTotal - s_SelectOrderNum.data.cloudNotUsed).ToString() ?? "";//云存储已使用
                                tbCloudNoUseCount12.Text = s_SelectOrderNum.data.cloudNotUsed.ToString() ?? "";//云存储未使用

                                tbAiSum12.Text = s_SelectOrderNum.data.aiTotal.ToString() ?? "";//AI总数
                                tbAiUseCount12.Text = (s_SelectOrderNum.data.aiTotal - s_SelectOrderNum.data.aiNotUsed).ToString() ?? "";//AI已使用
                                tbAiNoUseCount12.Text = s_SelectOrderNum.data.aiNotUsed.ToString() ?? "";//AI未使用
                            }, System.Windows.Threading.DispatcherPriority.Background);
                            break;
                        case "ALL":
                            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("全部套餐数据展示", () =>
                            {
                                // The grid is collapsed only when both totals are zero. If either
                                // total is non-zero, the "ALL" reply changes nothing on screen.
                                if (s_SelectOrderNum.data.cloudTotal == 0 && s_SelectOrderNum.data.aiTotal == 0)
                                {
                                    gdBusinessHasData.Visibility = Visibility.Collapsed;

                                    // Role types 2 and 4 get the sub-account empty panel; every
                                    // other role gets the ordinary one.
                                    if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
                                    {
                                        gdOrdinaryNoData.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        gdSubAccountNoData.Visibility = Visibility.Visible;
                                    }

                                }
                            }, System.Windows.Threading.DispatcherPriority.Background);
                            break;
                    }
                }
                else
                {
                    // On a non-zero code, the empty panel is set directly instead of through the
                    // dispatcher helper, and gdBusinessHasData keeps whatever visibility it had.
                    if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
                    {
                        gdOrdinaryNoData.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        gdSubAccountNoData.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        private void MyTabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Role type 4 never sends a period query. Each tab change shows the sub-account empty
            // panel and returns.
            if (LoginUserModel.roleType == 4)
            {
                gdSubAccountNoData.Visibility = Visibility.Visible;
                return;
            }
            // Now is read once, so the start and end of the range both come from the same instant.
            DateTime dateTime_now = DateTime.Now;
            // The Name of the selected TabItem chooses the period. A selection that is not a
            // TabItem becomes an empty string and matches no case, so no request is sent.
            switch ((sender as TabControl).SelectedItem as TabItem != null ? ((sender as TabControl).SelectedItem as TabItem).Name : "")
            {
                case "tabNearThreeMonths":
                    Dictionary<string, string> reqcmd = new Dictionary<string, string>();

                    // The start is midnight of the date three months back, found through the same
                    // long-date round trip as the end. For day D, the range runs from 00:00:00 on
                    // D minus three months to 23:59:59 on D. AddMonths clamps the day, so the 31st
                    // becomes the 30th when the target month has only 30 days.
                    DateTime dateTime_start = Convert.ToDateTime(dateTime_now.AddMonths(-3).ToString("D").ToString());
                    DateTime dateTime_end = Convert.ToDateTime(dateTime_now.AddDays(1).ToString("D").ToString()).AddSeconds(-1);

                    reqcmd.Add("startTime", dateTime_start.ToString("yyyy-MM-dd HH:mm:ss"));
                    reqcmd.Add("endTime", dateTime_end.ToString("yyyy-MM-dd HH:mm:ss"));
                    // The tag "3" comes back as the cycle string and selects the boxes with suffix
                    // 3 in CallBackSelectOrderNum.
                    HttpMgr.SendPost(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, NetData.CloudEyes.WorkBench.S_SelectOrderNum._URL, reqcmd, "3");
                    break;
                case "tabNearSixMonths":
                    Dictionary<string, string> reqcmd6 = new Dictionary<string, string>();
                    // This uses the same bounds rule with a start six months back, and the tag
                    // "6".
                    DateTime dateTime_start1 = Convert.ToDateTime(dateTime_now.AddMonths(-6).ToString("D").ToString());
                    //查询今天
                    DateTime dateTime_end1 = Convert.ToDateTime(dateTime_now.AddDays(1).ToString("D").ToString()).AddSeconds(-1);

                    reqcmd6.Add("startTime", dateTime_start1.ToString("yyyy-MM-dd HH:mm:ss"));
                    reqcmd6.Add("endTime", dateTime_end1.ToString("yyyy-MM-dd HH:mm:ss"));
                    HttpMgr.SendPost(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, NetData.CloudEyes.WorkBench.S_SelectOrderNum._URL, reqcmd6, "6");
                    break;

                case "tabNearOneYear":
                    Dictionary<string, string> reqcmd12 = new Dictionary<string, string>();
                    // AddYears(-1) moves a leap day to the 28th; the tag "12" selects the one-year
                    // boxes.
                    DateTime dateTime_start2 = Convert.ToDateTime(dateTime_now.AddYears(-1).ToString("D").ToString());
                    //查询今天
                    DateTime dateTime_end2 = Convert.ToDateTime(dateTime_now.AddDays(1).ToString("D").ToString()).AddSeconds(-1);

                    reqcmd12.Add("startTime", dateTime_start2.ToString("yyyy-MM-dd HH:mm:ss"));
                    reqcmd12.Add("endTime", dateTime_end2.ToString("yyyy-MM-dd HH:mm:ss"));
                    HttpMgr.SendPost(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, NetData.CloudEyes.WorkBench.S_SelectOrderNum._URL, reqcmd12, "12");
                    break;
            }
        }

        private void borderSmokeAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Each AI card joins NetDataBase._BaseURLs with a fixed route, places a WorkBenchNormalWeb
        /// in the window's contentControl, and opens it at width 800, which makes the window
        /// non-resizable.
        /// </summary>
        private void borderFireAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/fire");
            WorkBenchAppWindow win = new WorkBenchAppWindow("AI套餐推荐-火情识别", 800);
            win.contentControl.Children.Add(webCtrl);
            // ShowDialog blocks this handler until the user closes the window.
            win.ShowDialog();
        }

        /// <summary>
        /// This card uses the same steps as the fire card, with the mask route and title.
        /// </summary>
        private void borderMaskAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/mask");
            WorkBenchAppWindow win = new WorkBenchAppWindow("AI套餐推荐-口罩识别", 800);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }

        /// <summary>
        /// This card uses the same steps, with the regional intrusion route and title.
        /// </summary>
        private void borderRegionalAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/area");
            WorkBenchAppWindow win = new WorkBenchAppWindow("AI套餐推荐-区域入侵", 800);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }

        /// <summary>
        /// This card uses the same steps, with the passenger flow route and title.
        /// </summary>
        private void borderPassengerFlowAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/passenger");
            WorkBenchAppWindow win = new WorkBenchAppWindow("AI套餐推荐-客流统计", 800);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }

        /// <summary>
        /// The three experience cards open at width 1230, so their windows stay resizable with a
        /// 1230 minimum width. Only the route differs between them: live video here, then replay
        /// and voice intercom.
        /// </summary>
        private void borderLive_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/video/live-video");
            WorkBenchAppWindow win = new WorkBenchAppWindow("虚拟体验", 1230);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }

        private void borderCloud_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/replay/replay-video");
            WorkBenchAppWindow win = new WorkBenchAppWindow("虚拟体验", 1230);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }

        private void borderCall_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb webCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/video/voice-intercom");
            WorkBenchAppWindow win = new WorkBenchAppWindow("虚拟体验", 1230);
            win.contentControl.Children.Add(webCtrl);
            win.ShowDialog();
        }
    }
}
