/*
 * Shows device totals, online and offline counts and the online rate for up to two directory
 * trees, choosing which trees to request and show from LoginUserModel.roleType. UserControl_Loaded
 * sends one or two GET requests on the same response ID, each tagged "1" or "2" to match its
 * treeType. CallBackGetUserDeviceCount uses that tag to fill either the my-device or the cascade
 * text blocks. A zero device count or an error code reveals a no-data grid for the role instead.
 * btnRefreshData_Click clears isInit and re-enters UserControl_Loaded to resend the requests.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using TELNERIO.VLCPlayerForm;
using CyveNo;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchRegionListCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchRegionListCtrl : UserControl
    {
        /// <summary>
        /// Guards UserControl_Loaded so that a repeated Loaded event sends no duplicate requests.
        /// Only btnRefreshData_Click clears it in this class.
        /// </summary>
        private bool isInit = false;

        public WorkBenchRegionListCtrl()
        {
            InitializeComponent();

            EventMgr.AddListener(S_GetUserDeviceCount._ID, CallBackGetUserDeviceCount);
        }

        /// <summary>
        /// 定时刷新统计数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Queues UserControl_Loaded at Background priority with null arguments, which that
            // method never reads. The call sends requests only while isInit is false.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("定时刷新统计数据", () =>
            {
                this.UserControl_Loaded(null, null);
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 界面加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isInit)
            {
                return;
            }

            this.isInit = true;

            // roleType 2 sees both tabs and requests both trees. roleType 4 starts on tab 0 with
            // only the cascade tab and treeType 2. Every other value starts on tab 1 with only the
            // my-device tab and treeType 1.
            if (LoginUserModel.roleType == 2)
            {
                // In every request the tag in the object array equals its treeType, and
                // CallBackGetUserDeviceCount reads it back from objArr[1]. isClearCache is "1" on
                // every request.
                tabCascadeTree.Visibility = Visibility.Visible;
                tabMyDeviceTree.Visibility = Visibility.Visible;

                //请求级联统计数据
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, new Dictionary<string, string>() { { "treeType", "1" }, { "isClearCache", "1" } }, new object[] { "1" });
                //请求我的设备统计数据
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, new Dictionary<string, string>() { { "treeType", "2" }, { "isClearCache", "1" } }, new object[] { "2" });
            }
            else if(LoginUserModel.roleType == 4)
            {
                this.MyTabControl.SelectedIndex = 0;
                tabCascadeTree.Visibility = Visibility.Visible;

                //请求次级域视角下区域统计数据
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, new Dictionary<string, string>() { { "treeType", "2" }, { "isClearCache", "1" } }, new object[] { "2" });
            }
            else
            {
                // The region manager button is collapsed for this role, so btnRegionManager_Click
                // cannot be reached from this control.
                this.MyTabControl.SelectedIndex = 1;
                tabMyDeviceTree.Visibility = Visibility.Visible;
                this.btnRegionManager.Visibility = Visibility.Collapsed;
                this.btnRefreshData.Margin = new Thickness(0, 18, 24, 0);

                //请求个人视角下区域统计数据
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, new Dictionary<string, string>() { { "treeType", "1" }, { "isClearCache", "1" } }, new object[] { "1" });
            }
        }

        /// <summary>
        /// 获取展示展示统计数据
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetUserDeviceCount(object pArg)
        {
            // Expects an object array holding the response first and the tag second.
            if (pArg == null) return;

            object[] objArr = pArg as object[];
            S_GetUserDeviceCount sGetUserDeviceCount = objArr[0] as S_GetUserDeviceCount;
            string treeType = objArr[1].ToString();
            if (sGetUserDeviceCount.code == 0)
            {
                //获取统计数据展示
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据展示", () =>
                {
                    // A zero device count skips the rate entirely, so the division never has a
                    // zero divisor. In that case the role's grid is shown instead.
                    if (sGetUserDeviceCount.data.deviceCount != 0)
                    {
                        gdBusinessOwner.Visibility = Visibility.Visible;

                        double percent = Math.Round(Convert.ToDouble(sGetUserDeviceCount.data.onlineCount) / Convert.ToDouble(sGetUserDeviceCount.data.deviceCount) * 100, 2);

                        switch (treeType)
                        {
                            case "1":
                                // Splits the rate at '.', giving the whole part and the fraction
                                // including its dot: 82.22 gives "82" and ".22", while 100 gives
                                // "100" and "". ToString uses the current culture, so with a comma
                                // decimal separator the whole text goes to the first block.
                                if (percent.ToString().Contains('.'))
                                {
                                    this.tbOnlineRateByMyDevice.Text = percent.ToString().Substring(0, percent.ToString().IndexOf('.'));
                                    this.tbOnlineRateByMyDevice2.Text = percent.ToString().Substring(percent.ToString().IndexOf('.'));
                                }
                                else
                                {
                                    this.tbOnlineRateByMyDevice.Text = percent.ToString();
                                    this.tbOnlineRateByMyDevice2.Text = "";
                                }
                                this.tbDeviceCountByMyDevice.Text = sGetUserDeviceCount.data.deviceCount.ToString();
                                this.tbOnlineCountByMyDevice.Text = sGetUserDeviceCount.data.onlineCount.ToString();
                                // Offline is derived rather than returned, for example 45 - 37 =
                                // 8.
                                this.tbOfflineCountByMyDevice.Text = (sGetUserDeviceCount.data.deviceCount - sGetUserDeviceCount.data.onlineCount).ToString();
                                break;
                            // Uses the same split and counts as case "1", written to the cascade
                            // blocks.
                            case "2":
                                if (percent.ToString().Contains('.'))
                                {
                                    this.tbOnlineRateByCascade.Text = percent.ToString().Substring(0, percent.ToString().IndexOf('.'));
                                    this.tbOnlineRateByCascade2.Text = percent.ToString().Substring(percent.ToString().IndexOf('.'));
                                }
                                else
                                {
                                    this.tbOnlineRateByCascade.Text = percent.ToString();
                                    this.tbOnlineRateByCascade2.Text = "";
                                }
                                this.tbDeviceCountByCascade.Text = sGetUserDeviceCount.data.deviceCount.ToString();
                                this.tbOnlineCountByCascade.Text = sGetUserDeviceCount.data.onlineCount.ToString();
                                this.tbOfflineCountByCascade.Text = (sGetUserDeviceCount.data.deviceCount - sGetUserDeviceCount.data.onlineCount).ToString();
                                break;
                        }
                    }
                    else
                    {
                        //接口无数据返回，展示无数据页面
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据接口无数据返回，展示无数据页面", () =>
                        {
                            // Runs as a second queued action from inside the first. roleType 2
                            // reuses gdBusinessOwner, the same grid used when there is data, while
                            // roleType 4 and other values get their own grids.
                            if (LoginUserModel.roleType == 2)
                            {
                                gdBusinessOwner.Visibility = Visibility.Visible;
                            }
                            else if (LoginUserModel.roleType == 4)
                            {
                                gdSubAcconut.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                gdOrdinaryUser.Visibility = Visibility.Visible;
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
            else
            {
                //接口报错，展示无数据页面
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据接口报错，展示无数据页面", () =>
                {
                    // For roleType 2 with both trees requested, a failure after the other tree
                    // succeeded leaves the data visible. Grids are never hidden here, so a failed
                    // refresh after a successful load also keeps the data.
                    if (this.gdBusinessOwner.Visibility != Visibility.Visible)
                    {
                        if (LoginUserModel.roleType == 2)
                        {
                            this.gdBusinessOwnerNoData.Visibility = Visibility.Visible;
                        }
                        else if (LoginUserModel.roleType == 4)
                        {
                            gdSubAcconut.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            gdOrdinaryUser.Visibility = Visibility.Visible;
                        }

                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// 前往级联
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGotoCascade_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same virtual-experience page as btnGotoAddDevice_Click, in a modal
            // WorkBenchAppWindow.
            WorkBenchNormalWeb ctrl = new WorkBenchNormalWeb($"{NetDataBase._BaseURLs}/eh5/virtually-web/#/virtuals");
            WorkBenchAppWindow window = new WorkBenchAppWindow("虚拟体验", 1230);
            window.contentControl.Children.Add(ctrl);
            window.ShowDialog();
        }

        /// <summary>
        /// 去添加设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGotoAddDevice_Click(object sender, RoutedEventArgs e)
        {
            WorkBenchNormalWeb ctrl = new WorkBenchNormalWeb($"{NetDataBase._BaseURLs}/eh5/virtually-web/#/virtuals");
            WorkBenchAppWindow window = new WorkBenchAppWindow("虚拟体验", 1230);
            window.contentControl.Children.Add(ctrl);
            window.ShowDialog();
        }

        private void btnRegionManager_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 opens the management centre with "businessTreeNew", and any other tab opens it
            // with "deviceManageNew".
            if (this.MyTabControl.SelectedIndex == 0)
            {
                ManagementCenterWeb controlWeb = new ManagementCenterWeb("businessTreeNew");
                WorkBenchAppWindow window = new WorkBenchAppWindow("管理中心", 1230);
                window.contentControl.Children.Add(controlWeb);
                window.ShowDialog();
            }
            else
            {
                ManagementCenterWeb controlWeb = new ManagementCenterWeb("deviceManageNew");
                WorkBenchAppWindow window = new WorkBenchAppWindow("管理中心", 1230);
                window.contentControl.Children.Add(controlWeb);
                window.ShowDialog();
            }
        }

        private void btnRefreshData_Click(object sender, RoutedEventArgs e)
        {
            // Clearing isInit lets UserControl_Loaded run again and resend the requests. Grids
            // shown earlier stay visible, so new responses only overwrite text or reveal further
            // grids.
            this.isInit = false;
            this.UserControl_Loaded(null, null);
        }
    }
}
