/*
 * Drives a workbench panel that shows cloud, AI and decoder package usage for three-month,
 * six-month and one-year periods, and opens modal web pages from clickable tiles. Package counts
 * use an event round trip: the constructor subscribes CallBackSelectOrderNum to
 * S_SelectOrderNum._ID, and UserControl_Loaded and tab changes post requests under that same ID
 * with a range tag ("ALL", "3", "6" or "12"). The callback reads that tag back to choose which row
 * of text blocks to fill. Decoder counts come separately, from a thread-pool task that checks
 * whether TV-on-wall is enabled and then fetches one order count shared by all three rows, queuing
 * its UI writes through AsyncExecuteUIHelper.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.DecodingOnWall;
using CyveNo.Views.WorkBenchs;
using IModelDataHandle.NetData.CloudEyes.Decoder;
using IModelDataHandle;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchPackageInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchPackageInfoCtrl : UserControl
    {
        public WorkBenchPackageInfoCtrl()
        {
            InitializeComponent();
            // The listener is registered here, before Loaded sends anything, so the reply to the
            // first request already has a handler that routes it back to this control.
            EventMgr.AddListener(S_SelectOrderNum._ID, CallBackSelectOrderNum);            
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // The "ALL" request carries an empty dictionary with no startTime or endTime, and its
            // tag makes the callback only decide whether to swap the data grid for a no-data
            // panel, not fill any period row.
            HttpMgr.SendPost(S_SelectOrderNum._ID, S_SelectOrderNum._URL, data, "ALL");

            #region 展示解码器
            // The decoder lookup runs on the thread pool and is discarded rather than awaited, so
            // Loaded returns at once; any UI change from inside it must be queued onto the UI
            // thread.
            _ = Task.Run(async () =>
            {
                bool tvOnWallEnabled = await TvOnWallEnableProvider.IsEnableAsync();

                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近一年套餐数据展示", () =>
                {
                    // Hidden, unlike Collapsed, keeps the panels' layout space, so the surrounding
                    // layout does not shift when the feature is off.
                    var visibility = tvOnWallEnabled ? Visibility.Visible : Visibility.Hidden;

                    this.StackPanelDecoderSum6.Visibility = visibility;
                    this.StackPanelDecoderSum12.Visibility = visibility;
                    this.StackPanelDecoderSum3.Visibility = visibility;
                });

                if (tvOnWallEnabled == true)
                {
                    // A single order count is fetched and written into the 3-, 6- and 12-month
                    // rows alike, so decoder figures are the same on every tab regardless of the
                    // chosen period.
                    var orderNum = await TvManagerRemoteService.Instance.GetOrderNum();
                    UpdateDecoder(orderNum, this.tbDecoderSum3, this.tbDecoderUseCount3, this.tbDecoderNoUseCount3);
                    UpdateDecoder(orderNum, this.tbDecoderSum6, this.tbDecoderUseCount6, this.tbDecoderNoUseCount6);
                    UpdateDecoder(orderNum, this.tbDecoderSum12, this.tbDecoderUseCount12, this.tbDecoderNoUseCount12);
                }
            });
            #endregion
        }

        /// <summary>
        /// Handles every S_SelectOrderNum reply: element 0 of the argument array is the response
        /// and element 1 is the range tag that was passed to SendPost, which picks the row of text
        /// blocks to update.
        /// </summary>
        private void CallBackSelectOrderNum(object pArg)
        {
            if (pArg == null) { return; }
            object[] objParams = pArg as object[];
            if (objParams != null && objParams.Length > 0)
            {
                S_SelectOrderNum s_ClooudPackageInfo = (S_SelectOrderNum)objParams[0];
                string range = objParams[1].ToString();
                // A code of 0 is treated as success; any other code skips the figures entirely and
                // only reveals a no-data panel chosen by role in the else branch below.
                if(s_ClooudPackageInfo.code == 0)
                {
                    if(range == "3")
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近三月套餐数据展示", () =>
                        {
                            this.gdBusinessHasData.Visibility = Visibility.Visible;
                            this.tbCloudSum3.Text = s_ClooudPackageInfo.data.cloudTotal + "" ?? "";
                            // Used is derived rather than sent: with cloudTotal 10 and
                            // cloudNotUsed 4, the used block shows 10 - 4 = 6; the AI rows apply
                            // the same subtraction to aiTotal and aiNotUsed.
                            this.tbCloudUseCount3.Text = (s_ClooudPackageInfo.data.cloudTotal - s_ClooudPackageInfo.data.cloudNotUsed) + "" ?? "";
                            this.tbCloudNoUseCount3.Text = (s_ClooudPackageInfo.data.cloudNotUsed) + "" ?? "";
                            this.tbAiSum3.Text = s_ClooudPackageInfo.data.aiTotal + "" ?? "";
                            this.tbAiUseCount3.Text = (s_ClooudPackageInfo.data.aiTotal - s_ClooudPackageInfo.data.aiNotUsed) + "" ?? "";
                            this.tbAiNoUseCount3.Text = (s_ClooudPackageInfo.data.aiNotUsed) + "" ?? "";
                        });
                    }
                    else if(range == "6")
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近半年套餐数据展示", () =>
                        {
                            this.gdBusinessHasData.Visibility = Visibility.Visible;
                            this.tbCloudSum6.Text = s_ClooudPackageInfo.data.cloudTotal + "" ?? "";
                            this.tbCloudUseCount6.Text = (s_ClooudPackageInfo.data.cloudTotal - s_ClooudPackageInfo.data.cloudNotUsed) + "" ?? "";
                            this.tbCloudNoUseCount6.Text = s_ClooudPackageInfo.data.cloudNotUsed + "" ?? "";
                            this.tbAiSum6.Text = s_ClooudPackageInfo.data.aiTotal + "" ?? "";
                            this.tbAiUseCount6.Text = (s_ClooudPackageInfo.data.aiTotal - s_ClooudPackageInfo.data.aiNotUsed) + "" ?? "";
                            this.tbAiNoUseCount6.Text = s_ClooudPackageInfo.data.aiNotUsed + "" ?? "";
                        });
                    }
                    else if(range == "12")
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近一年套餐数据展示", () =>
                        {
                            this.gdBusinessHasData.Visibility = Visibility.Visible;
                            this.tbCloudSum12.Text = s_ClooudPackageInfo.data.cloudTotal + "" ?? "";
                            this.tbCloudUseCount12.Text = (s_ClooudPackageInfo.data.cloudTotal - s_ClooudPackageInfo.data.cloudNotUsed) + "" ?? "";
                            this.tbCloudNoUseCount12.Text = s_ClooudPackageInfo.data.cloudNotUsed + "" ?? "";
                            this.tbAiSum12.Text = s_ClooudPackageInfo.data.aiTotal + "" ?? "";
                            this.tbAiUseCount12.Text = (s_ClooudPackageInfo.data.aiTotal - s_ClooudPackageInfo.data.aiNotUsed) + "" ?? "";
                            this.tbAiNoUseCount12.Text = (s_ClooudPackageInfo.data.aiNotUsed) + "" ?? "";
                        });
                    }
                    else if(range == "ALL")
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("全部套餐数据展示", () =>
                        {
                            // The whole-account query only changes the view when both cloud and AI
                            // totals are 0; any non-zero total leaves gdBusinessHasData as it is.
                            if (s_ClooudPackageInfo.data.cloudTotal == 0 && s_ClooudPackageInfo.data.aiTotal == 0)
                            {
                                this.gdBusinessHasData.Visibility = Visibility.Hidden;
                                // roleType 2 or 4 shows the sub-account no-data panel; every other
                                // role value shows the ordinary one.
                                if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
                                {
                                    this.gdOrdinaryNoData.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.gdSubAccountNoData.Visibility = Visibility.Visible;
                                }
                            }
                        });
                    }
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("", () =>
                    {
                        if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
                        {
                            this.gdOrdinaryNoData.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.gdSubAccountNoData.Visibility = Visibility.Visible;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Each tab switch posts a fresh date-bounded request for that tab's period and then
        /// refreshes the decoder figures the same way Loaded does.
        /// </summary>
        private void MyTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For roleType 4 the handler shows the sub-account no-data panel and returns early, so
            // neither the package request nor the decoder refresh below runs for that role.
            if(LoginUserModel.roleType == 4)
            {
                this.gdSubAccountNoData.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                DateTime currentTime = DateTime.Now;
                // The selected TabItem's Name picks the period; a name matching no case sends no
                // request, but execution still falls through to the decoder refresh.
                string tabName = (((TabControl)sender).SelectedItem as TabItem).Name;
                switch (tabName)
                {
                    case "tabNearThreeMonths":
                        Dictionary<string, string> dataThree = new Dictionary<string, string>();
                        // Formatting with the long-date pattern and parsing it back drops the time
                        // of day, so at 14:30 today the start becomes the same calendar day three
                        // months earlier at 00:00:00; this relies on the current culture parsing
                        // its own "D" output.
                        DateTime startTimeThree = Convert.ToDateTime((currentTime.AddMonths(-3)).ToString("D").ToString());
                        // Tomorrow at midnight minus one second gives today at 23:59:59, so the
                        // range ends at the close of the current day rather than at the current
                        // time.
                        DateTime endTimeThree = Convert.ToDateTime((currentTime.AddDays(1)).ToString("D").ToString()).AddSeconds(-1);
                        dataThree.Add("startTime", startTimeThree.ToString("yyyy-MM-dd HH:mm:ss"));
                        dataThree.Add("endTime", endTimeThree.ToString("yyyy-MM-dd HH:mm:ss"));
                        HttpMgr.SendPost(S_SelectOrderNum._ID, S_SelectOrderNum._URL, dataThree, "3");
                        break;
                    case "tabNearSixMonths":
                        Dictionary<string, string> dataSix = new Dictionary<string, string>();
                        DateTime startTimeSix = Convert.ToDateTime((currentTime.AddMonths(-6)).ToString("D").ToString());
                        DateTime endTimeSix = Convert.ToDateTime((currentTime.AddDays(1)).ToString("D").ToString()).AddSeconds(-1);
                        dataSix.Add("startTime", startTimeSix.ToString("yyyy-MM-dd HH:mm:ss"));
                        dataSix.Add("endTime", endTimeSix.ToString("yyyy-MM-dd HH:mm:ss"));
                        HttpMgr.SendPost(S_SelectOrderNum._ID, S_SelectOrderNum._URL, dataSix, "6");
                        break;
                    case "tabNearOneYear":
                        Dictionary<string, string> dataOne = new Dictionary<string, string>();
                        DateTime startTimeOne = Convert.ToDateTime((currentTime.AddYears(-1)).ToString("D").ToString());
                        DateTime endTimeOne = Convert.ToDateTime((currentTime.AddDays(1)).ToString("D").ToString()).AddSeconds(-1);
                        dataOne.Add("startTime", startTimeOne.ToString("yyyy-MM-dd HH:mm:ss"));
                        dataOne.Add("endTime", endTimeOne.ToString("yyyy-MM-dd HH:mm:ss"));
                        HttpMgr.SendPost(S_SelectOrderNum._ID, S_SelectOrderNum._URL, dataOne, "12");
                        break;
                }
            }

            // Same decoder visibility and count refresh as in UserControl_Loaded, repeated so the
            // decoder rows are refilled whenever a period tab is chosen.
            _= Task.Run(async () =>
            {
                bool tvOnWallEnabled = await TvOnWallEnableProvider.IsEnableAsync();
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("近一年套餐数据展示", () =>
                {
                    var visibility = tvOnWallEnabled ? Visibility.Visible : Visibility.Hidden;
                    this.StackPanelDecoderSum6.Visibility = visibility;
                    this.StackPanelDecoderSum12.Visibility = visibility;
                    this.StackPanelDecoderSum3.Visibility = visibility;
                });
                if (tvOnWallEnabled == true)
                {
                    var orderNum = await TvManagerRemoteService.Instance.GetOrderNum();
                    UpdateDecoder(orderNum, this.tbDecoderSum3, this.tbDecoderUseCount3, this.tbDecoderNoUseCount3);
                    UpdateDecoder(orderNum, this.tbDecoderSum6, this.tbDecoderUseCount6, this.tbDecoderNoUseCount6);
                    UpdateDecoder(orderNum, this.tbDecoderSum12, this.tbDecoderUseCount12, this.tbDecoderNoUseCount12);
                }
            });

        }

        /// <summary>
        /// Queues the three decoder counts onto the UI thread itself, so it can be called directly
        /// from the thread-pool task; effectCount fills the total block, useCount the used block
        /// and availableCount the available block.
        /// </summary>
        private void UpdateDecoder(OrderNum orderNum, TextBlock allTextBlock, TextBlock usedTextBlock, TextBlock availableTextBlock)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("解码器套餐展示", () =>
            {
                allTextBlock.Text = orderNum.effectCount + "" ?? "0";
                usedTextBlock.Text = orderNum.useCount + "" ?? "0";
                availableTextBlock.Text = orderNum.availableCount + "" ?? "0";
            });
        }
        private void borderSmokeAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Each AI tile builds a web control for a page under NetDataBase._BaseURLs, hosts it in a
        /// new 800-wide WorkBenchAppWindow and shows it modally.
        /// </summary>
        private void borderFireAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/fire");
            WorkBenchAppWindow client = new WorkBenchAppWindow("AI套餐推荐-火情识别", 800.0);
            client.contentControl.Children.Add(homeNormalWeb);
            // ShowDialog blocks this click handler until the user closes the window.
            Nullable<bool> dialogResult = client.ShowDialog();
        }

        private void borderMaskAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/mask");
            WorkBenchAppWindow client = new WorkBenchAppWindow("AI套餐推荐-口罩识别", 800.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }

        private void borderRegionalAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/area");
            WorkBenchAppWindow client = new WorkBenchAppWindow("AI套餐推荐-区域入侵", 800.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }

        private void borderPassengerFlowAi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/ai-introduce/passenger");
            WorkBenchAppWindow client = new WorkBenchAppWindow("AI套餐推荐-客流统计", 800.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }


        /// <summary>
        /// The experience tiles first record a log entry with their own action code, then open a
        /// wider 1230 window that hosts the page the same way the AI tiles do.
        /// </summary>
        private void borderLive_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0107", "工作台_实时视频虚拟体验");
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/video/live-video");
            WorkBenchAppWindow client = new WorkBenchAppWindow("虚拟体验", 1230.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }

        private void borderCloud_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0108", "工作台_云回看虚拟体验");
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/replay/replay-video");
            WorkBenchAppWindow client = new WorkBenchAppWindow("虚拟体验", 1230.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }

        private void borderCall_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TalleViaLogHelper.AddTalleViaLogByAction("0109", "工作台_语音对讲虚拟体验");
            WorkBenchNormalWeb homeNormalWeb = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtually/video/voice-intercom");
            WorkBenchAppWindow client = new WorkBenchAppWindow("虚拟体验", 1230.0);
            client.contentControl.Children.Add(homeNormalWeb);
            Nullable<bool> dialogResult = client.ShowDialog();
        }
    }
}
