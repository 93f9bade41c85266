/*
 * Shows device statistics on the workbench: a combo box of device scopes, and text blocks for
 * online, offline and total counts plus the online rate. On load it fills the combo box according
 * to the user's role and requests counts from the server. The reply comes back through the event
 * manager to CallBackGetUserDeviceCount, which writes the numbers and, for the custom monitoring
 * directory, also starts the tree load and a follow-up request with tree type 6. Root directory
 * names arrive later by event and are added as further entries. Their online and total counts come
 * in two separate events and are cached in static dictionaries keyed by root name, so a root's
 * figures change only when both are present. The index maps deviceCombBoxList and
 * deviceNameCombBoxList are static, so every instance of the control shares them.
 */
using HandyControl.Data;
using IModelDataHandle.NetData.CloudEyes.WorkBench;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Event;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchRegionListCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchRegionListCtrl : UserControl
    {


        //  ["2"]   系统根目录右侧--设备统计页面(自定义监控目录,我的设备)
        //  ["6"]   高密码授权根目录--设备统计
        //  ["1"]   我的设备--设备统计页面
        public WorkBenchRegionListCtrl()
        {
            InitializeComponent();
            // The listeners are registered in the constructor, so server replies and tree events
            // that reach the event manager before Loaded fires are still handled.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.WorkBench.S_GetUserDeviceCount._ID, CallBackGetUserDeviceCount);
            EventMgr.AddListener(EventId.NotifyWorkToGetTopReginWithGroupList, CallBackWorkToGetTopReginWithGroupList);
            // The per-root online and total counts arrive as separate events and are cached by
            // root name until both exist.
            EventMgr.AddListener(EventId.NotifyGetRegionOnlineDeviceCount, getOnelineCount);
            EventMgr.AddListener(EventId.NotifyGetRegionWithStatisticListNew, getTotalCount);

        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a worker thread, so the reload is marshalled
            // onto the UI thread before it touches controls.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("定时刷新统计数据", () =>
            {
                UserControl_Loaded(null, null);
            });
        }

        /// <summary>
        /// 页面加载后接口请求获取页面初始化状态，判断是组织管理员/子账户(看到管理目录）
        /// 还是普通账户(只看到我的设备)点击查看后改变页面布局
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool isInit = false;

        ///code    treeType管理目录设置[treeType:1-设备管理页面,treeType:2告警推送页面,treeType:3告警查看页面,treeType:6高密码授权根目录]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs at most once per instance. A second pass would add the fixed entries to the
            // combo box again and call Add with index keys the static maps already hold, which
            // throws.
            if (isInit)
            {
                return;
            }
            isInit = true;
            // Role 2 gets both fixed entries, role 4 only "自定义监控目录", and every other role only
            // "我的设备". The role also decides the tree type of the first request.
            if (LoginUserModel.roleType == 2)
            {
                //根目录管理员
                //先在combbox添加我的设备选项,定义选中项的类型、id，用于setting界面中拿到数据
                TypeComboBox.Items.Add("自定义监控目录");
                // Each entry is recorded under its own combo index, which is Items.Count - 1 right
                // after adding it. deviceCombBoxList holds the label, and deviceNameCombBoxList
                // holds a MenuItemInfo whose tree type is 2 for the custom directory and 1 for
                // "我的设备".
                deviceCombBoxList.Add(TypeComboBox.Items.Count - 1, "自定义监控目录");
                MenuItemInfo customDirectoryItem = new MenuItemInfo();
                customDirectoryItem.Desc = "自定义监控目录";
                customDirectoryItem.TreeType = "2";
                deviceNameCombBoxList.Add(TypeComboBox.Items.Count - 1, customDirectoryItem);
                TypeComboBox.Items.Add("我的设备");
                deviceCombBoxList.Add(TypeComboBox.Items.Count - 1, "我的设备");
                MenuItemInfo myDevicesItem = new MenuItemInfo();
                myDevicesItem.Desc = "我的设备";
                myDevicesItem.TreeType = "1";
                deviceNameCombBoxList.Add(TypeComboBox.Items.Count - 1, myDevicesItem);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("treeType", "2");
                parameters.Add("isClearCache", "1");
                // CallBackGetUserDeviceCount reads its tree type from the second element of the
                // reply array, and this last argument matches it. Here "2" makes the reply fill
                // the display and, the first time, start the custom tree load.
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "2");      // ["2"]
            }
            else if (LoginUserModel.roleType == 4)  //进行判断，根据子账户的组织角色来进行操作
            {
                TypeComboBox.Items.Add("自定义监控目录");
                deviceCombBoxList.Add(TypeComboBox.Items.Count - 1, "自定义监控目录");
                MenuItemInfo customDirectoryItem = new MenuItemInfo();
                customDirectoryItem.Desc = "自定义监控目录";
                customDirectoryItem.TreeType = "2";
                deviceNameCombBoxList.Add(TypeComboBox.Items.Count - 1, customDirectoryItem);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("treeType", "2");
                parameters.Add("isClearCache", "1");
                // Role 4 also requests tree type 2, so its first reply likewise triggers the tree
                // load and the type 6 request.
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "2");      // ["2"]
            }
            else
            {
                //普通账户只有以下两个按钮功能
                TypeComboBox.Items.Add("我的设备");
                deviceCombBoxList.Add(TypeComboBox.Items.Count - 1, "我的设备");
                MenuItemInfo myDevicesItem = new MenuItemInfo();
                myDevicesItem.Desc = "我的设备";
                myDevicesItem.TreeType = "1";
                deviceNameCombBoxList.Add(TypeComboBox.Items.Count - 1, myDevicesItem);
                // Only roles 2 and 4 keep the region manager button; for this role it is hidden
                // and the refresh button's margin is reset.
                btnRegionManager.Visibility = Visibility.Collapsed;
                btnRefreshData.Margin = new Thickness(0, 18, 24, 0);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("treeType", "1");
                parameters.Add("isClearCache", "1");
                // With tree type 1 the reply is shown as "我的设备" counts and sends no further
                // request.
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "1");      // ["1"]
            }
        }

        /// <summary>
        /// 接收后台接口返回的数据，进行判断是否有数据跳转相应的页面
        /// 处理接口返回的成功或失败逻辑
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetUserDeviceCount(object pArg)
        {
            // A null argument is ignored. Otherwise the argument is read as an object array of the
            // reply and the tree type tag.
            if (pArg == null)
            {
                return;
            }

            object[] objs = pArg as object[];
            IModelDataHandle.NetData.CloudEyes.WorkBench.S_GetUserDeviceCount deviceCountReply =
                objs[0] as IModelDataHandle.NetData.CloudEyes.WorkBench.S_GetUserDeviceCount;
            string treeType = objs[1].ToString();
            // Code 0 means success; any other code leads to the no-data panels in the else branch.
            if (deviceCountReply.code == 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据展示", () =>
                {
                    // A zero device count goes to the else branch, which writes zeros and leaves
                    // gdBusinessOwner as it is.
                    if (deviceCountReply.data.deviceCount != 0)
                    {
                        // Once gdBusinessOwner is visible, a later failed reply no longer shows
                        // any no-data panel.
                        gdBusinessOwner.Visibility = Visibility.Visible;
                        //根据不同的选框类型，展示不同的数据
                        switch (treeType)
                        {
                            case "1": //我的设备的UI展示
                                updateCount(deviceCountReply.data.onlineCount, deviceCountReply.data.deviceCount, tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                                break;
                            case "2": //自定义监控目录的UI展示
                                updateCount(deviceCountReply.data.onlineCount, deviceCountReply.data.deviceCount, tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                                // Besides updating the display, the type 2 counts are kept in
                                // CusDeviceMgr. The first such reply also loads the custom device
                                // tree and asks for type 6 counts. The flag is set before that
                                // request, so later type 2 replies do not repeat it.
                                CusDeviceMgr.MonitorOnlineCount = deviceCountReply.data.onlineCount;
                                CusDeviceMgr.MonitorCount = deviceCountReply.data.deviceCount;
                                if (!CusDeviceMgr.isMonitorInit)
                                {
                                    CusDeviceMgr.GetCusDeviceTree();
                                    CusDeviceMgr.isMonitorInit = true;
                                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                                    parameters.Add("treeType", "6");
                                    parameters.Add("isClearCache", "1");
                                    HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "6");
                                }
                                break;
                            // A nonzero type 6 reply only marks isGDMonitorInit. Its counts are
                            // not written, so the display keeps the type 2 figures.
                            case "6": //高密码授权根目录设备统计数据
                                if (!CusDeviceMgr.isGDMonitorInit)
                                {
                                    CusDeviceMgr.isGDMonitorInit = true;
                                }
                                break;
                        }
                    }
                    else     //接口有数据返回，四个参数返回值都为0，相当于没展示一样
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据接口无数据返回，展示无数据页面", () =>
                        {
                            // These are the same branches as above with zero counts, so a scope
                            // without devices shows 0 online, 0 offline, 0 total and a 0 rate.
                            switch (treeType)
                            {
                                case "1": //我的设备的UI展示
                                    updateCount(0, 0, tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                                    break;
                                case "2":       //自定义监控目录的UI展示
                                    updateCount(0, 0, tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                                    CusDeviceMgr.MonitorOnlineCount = 0;
                                    CusDeviceMgr.MonitorCount = 0;
                                    if (!CusDeviceMgr.isMonitorInit)
                                    {
                                        CusDeviceMgr.GetCusDeviceTree();
                                        CusDeviceMgr.isMonitorInit = true;
                                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                                        parameters.Add("treeType", "6");
                                        parameters.Add("isClearCache", "1");
                                        HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "6");
                                    }
                                    break;
                                case "6": //高密码授权根目录设备统计数据
                                    // The first empty type 6 reply only sets the flag; later empty
                                    // ones also zero the display.
                                    if (!CusDeviceMgr.isGDMonitorInit)
                                    {
                                        CusDeviceMgr.isGDMonitorInit = true;
                                    }
                                    else
                                    {
                                        updateCount(0, 0, tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                                    }
                                    break;
                            }
                        });
                    }
                }
                                              );
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据接口报错，展示无数据页面", () =>
                {
                    // A role-specific no-data panel appears only if gdBusinessOwner is not
                    // visible, so figures already on screen stay after a failed refresh.
                    if (gdBusinessOwner.Visibility != Visibility.Visible)//如果没有得到任何数据只显示部分界面
                    {
                        if (LoginUserModel.roleType == 2)
                        {
                            gdBusinessOwnerNoData.Visibility = Visibility.Visible;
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
                });
            }
        }

        /// <summary>
        /// Maps a combo index to a label for the fixed entries, or to the comma-joined ids of the
        /// roots that share that entry's name.
        /// </summary>
        public static Dictionary<int, string> deviceCombBoxList = new Dictionary<int, string>();
        /// <summary>
        /// Holds the latest online count per root name, written by getOnelineCount.
        /// </summary>
        public static Dictionary<string, int> onlineCountDic = new Dictionary<string, int>();
        /// <summary>
        /// Holds the latest total count per root name, written by getTotalCount.
        /// </summary>
        public static Dictionary<string, int> totalCountDic = new Dictionary<string, int>();
        /// <summary>
        /// Maps a combo index to a MenuItemInfo with the entry's description and tree type, plus
        /// the region code as Key for root entries.
        /// </summary>
        public static Dictionary<int, MenuItemInfo> deviceNameCombBoxList = new Dictionary<int, MenuItemInfo>();
        /// <summary>
        /// Lets CallBackWorkToGetTopReginWithGroupList build the root entries only on its first
        /// call for this instance.
        /// </summary>
        private bool init = false;

        /// <summary>
        /// 构建combobox的选项内容
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackWorkToGetTopReginWithGroupList(object pArg)
        {
            // Only the first root list is used; later notifications return here without changing
            // the combo box.
            if (!init)
            {
                init = true;
            }
            else
            {
                return;
            }

            // Only the dictionary's values are read; its keys play no part.
            Dictionary<string, OrganizationDeviceItem> cusDeviceTreeDict = pArg as Dictionary<string, OrganizationDeviceItem>;
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取目录树统计数据展示", () =>
                     {
                         foreach (var cusDeviceTree in cusDeviceTreeDict.Values)
                         {
                             // The entry with id "jiankongRoot" is skipped, so it never gets a
                             // combo entry.
                             if (cusDeviceTree.id == "jiankongRoot")
                             {
                                 continue;
                             }
                             // This is captured before adding, so it is the index the new entry
                             // will take.
                             int index = TypeComboBox.Items.Count;
                             // A root whose id already equals a whole value in deviceCombBoxList
                             // is skipped.
                             if (!deviceCombBoxList.ContainsValue(cusDeviceTree.id))
                             {
                                 // Roots are merged by display name. A name already in the box
                                 // gets no second entry, and its MenuItemInfo stays that of the
                                 // first root with that name.
                                 if (!TypeComboBox.Items.Contains(cusDeviceTree.rootName))
                                 {
                                     TypeComboBox.Items.Add(cusDeviceTree.rootName);
                                     MenuItemInfo rootItem = new MenuItemInfo();
                                     rootItem.Desc = cusDeviceTree.rootName;
                                     rootItem.TreeType = cusDeviceTree.treeType;
                                     rootItem.Key = cusDeviceTree.regionCode;
                                     deviceNameCombBoxList.Add(index, rootItem);
                                 }
                                 // The index is looked up again because the name may have been
                                 // added by an earlier root.
                                 index = TypeComboBox.Items.IndexOf(cusDeviceTree.rootName);
                                 // Ids of roots that share a name are joined. For example, with
                                 // two entries already in the box, roots x and y both named A give
                                 // A at index 2 and deviceCombBoxList[2] = "x,y".
                                 if (deviceCombBoxList.ContainsKey(index))
                                 {
                                     string existingIds = deviceCombBoxList[index];
                                     deviceCombBoxList[index] = existingIds + "," + cusDeviceTree.id;
                                 }
                                 else
                                 {
                                     deviceCombBoxList.Add(index, cusDeviceTree.id);
                                 }
                             }
                         }
                     });
        }


        /// <summary>
        /// 获取某个根目录下设备的在线数量
        /// </summary>
        /// <param name="pArgs"></param>
        private void getOnelineCount(object pArgs)
        {
            var args = pArgs as object[];
            // Expects exactly [root name, online count]; anything else is ignored.
            if (args == null || args.Count() != 2) return;
            string rootName = args[0] as string;
            // Convert.ToInt32 turns a null count into 0 and accepts boxed numbers and numeric
            // strings.
            int onelineCount = Convert.ToInt32(args[1]);
            // A later count for the same root overwrites the earlier one.
            if (onlineCountDic.ContainsKey(rootName))
            {
                onlineCountDic[rootName] = onelineCount;
            }
            else
            {
                onlineCountDic.Add(rootName, onelineCount);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("", () =>
            {
                // The display is refreshed only when the changed root is the one selected and its
                // total has arrived too.
                if (TypeComboBox.SelectedItem.ToString() == rootName && totalCountDic.ContainsKey(rootName))
                {
                    updateCount(onlineCountDic[rootName], totalCountDic[rootName], tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                }
            });

        }


        /// <summary>
        /// 获取某个根目录下设备的总数量
        /// </summary>
        /// <param name="pArgs"></param>
        private void getTotalCount(object pArgs)
        {
            var args = pArgs as object[];
            if (args == null || args.Count() != 2) return;
            string rootName = args[0] as string;
            // Same shape and conversion as getOnelineCount, with the total count as the second
            // element.
            int totalCount = Convert.ToInt32(args[1]);
            if (totalCountDic.ContainsKey(rootName))
            {
                totalCountDic[rootName] = totalCount;
            }
            else
            {
                totalCountDic.Add(rootName, totalCount);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("", () =>
            {
                // Also reads the online cache, so it waits for the matching online count too.
                if (TypeComboBox.SelectedItem.ToString() == rootName && onlineCountDic.ContainsKey(rootName))
                {
                    updateCount(onlineCountDic[rootName], totalCountDic[rootName], tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
                }
            });

        }


        /// <summary>
        /// 更新统计的数据
        /// </summary>
        /// <param name="onlineCount"></param>
        /// <param name="deviceCount"></param>
        private void updateCount(long onlineCount, long deviceCount, TextBlock onlineText, TextBlock offlineText, TextBlock deviceCountText, TextBlock onlineRateText, TextBlock onlineRateText2)
        {
            // The rate is in percent, rounded to two decimals. For example, 37 online of 40 gives
            // 92.5, and 1 of 3 gives 33.33.
            double percent = Math.Round(Convert.ToDouble(onlineCount) / Convert.ToDouble(deviceCount) * 100, 2);
            // With no devices the division is 0/0 or n/0, giving NaN or infinity, so the rate is
            // forced to 0.
            if (deviceCount == 0) percent = 0;
            // The rate is split at the decimal point across two text blocks: 92.5 shows "92" and
            // ".5", while 100 or 0 has no point and leaves the second block empty. double.ToString
            // uses the current culture, so the split happens only where that culture's separator
            // is a dot.
            if (percent.ToString().Contains('.'))
            {
                onlineRateText.Text = percent.ToString().Substring(0, percent.ToString().IndexOf('.'));
                onlineRateText2.Text = percent.ToString().Substring(percent.ToString().IndexOf('.'));
            }
            else
            {
                onlineRateText.Text = percent.ToString();
                onlineRateText2.Text = "";
            }
            deviceCountText.Text = deviceCount.ToString();
            onlineText.Text = onlineCount.ToString();
            // Offline is derived as total minus online, for example 40 - 37 = 3.
            offlineText.Text = (deviceCount - onlineCount).ToString();
        }

        /// <summary>
        /// 下级账户管理，跳转相应页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGotoCascade_Click(object sender, RoutedEventArgs e)
        {
            // Opens the /eh5/virtually-web page under the base URL inside a WorkBenchAppWindow.
            // ShowDialog is modal and returns only when that window closes.
            WorkBenchNormalWeb cascadeNormalWeb = new WorkBenchNormalWeb(IModelDataHandle.NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtuals");
            WorkBenchAppWindow cascadeWindow = new WorkBenchAppWindow("虚拟体验",1230);
            cascadeWindow.contentControl.Children.Add(cascadeNormalWeb);
            cascadeWindow.ShowDialog();
        }

        private void btnGotoAddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same page in the same kind of window as btnGotoCascade_Click.
            WorkBenchNormalWeb accountNormalWeb = new WorkBenchNormalWeb(IModelDataHandle.NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtuals");
            WorkBenchAppWindow accountWindow = new WorkBenchAppWindow("虚拟体验",1230);
            accountWindow.contentControl.Children.Add(accountNormalWeb);
            accountWindow.ShowDialog();
        }

        private void btnRegionManager_Click(object sender, RoutedEventArgs e)
        {
            // The page key depends on the combo text: deviceManageNew for "我的设备", businessTreeNew
            // for "自定义监控目录", and businessTreeProvince for any root entry or an empty selection.
            if (TypeComboBox.Text == "我的设备")
            {
                // If a window tagged ManagementCenterWeb is already open, it is brought to the
                // front as it is, without switching its page to match the current selection.
                Window device = AppWindowApiHelper.GetCurrentWindow("ManagementCenterWeb");
                if (device == null)
                {
                    ManagementCenterWeb cascadeNormalWeb = new ManagementCenterWeb("deviceManageNew");
                    WorkBenchAppWindow cascadeWindow = new WorkBenchAppWindow("管理中心",1230);
                    cascadeWindow.contentControl.Children.Add(cascadeNormalWeb);
                    // The tag matches the name passed to GetCurrentWindow above, so later clicks
                    // find and reuse this window instead of opening another.
                    cascadeWindow.Tag = "ManagementCenterWeb";
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(cascadeWindow);
                }
                else
                {
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(device);
                }
            }
            else if (TypeComboBox.Text == "自定义监控目录")
            {
                Window custom = AppWindowApiHelper.GetCurrentWindow("ManagementCenterWeb");
                if (custom == null)
                {
                    ManagementCenterWeb cascadeNormalWeb = new ManagementCenterWeb("businessTreeNew");
                    WorkBenchAppWindow cascadeWindow = new WorkBenchAppWindow("管理中心",1230);
                    cascadeWindow.contentControl.Children.Add(cascadeNormalWeb);
                    cascadeWindow.Tag = "ManagementCenterWeb";
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(cascadeWindow);
                }
                else
                {
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(custom);
                }
            }
            else
            {
                Window account = AppWindowApiHelper.GetCurrentWindow("ManagementCenterWeb");
                if (account == null)
                {
                    ManagementCenterWeb accountNormalWeb = new ManagementCenterWeb("businessTreeProvince");
                    WorkBenchAppWindow accountWindow = new WorkBenchAppWindow("管理中心",1230);
                    accountWindow.contentControl.Children.Add(accountNormalWeb);
                    accountWindow.Tag = "ManagementCenterWeb";
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(accountWindow);
                }
                else
                {
                    AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(account);
                }
            }
        }

        private void btnRefreshData_Click(object sender, RoutedEventArgs e)
        {
            // Before the first load, the button performs the load itself, which also sends the
            // first request.
            if (!isInit)
            {
                UserControl_Loaded(null, null);
                return;
            }
            // A root entry shows the counts cached for it; only the two fixed entries are refetched.
            if (TypeComboBox.SelectedItem != null && TypeComboBox.Text != "我的设备" && TypeComboBox.Text != "自定义监控目录")
            {
                return;
            }
            // Roles 2 and 4 use tree type 2 unless "我的设备" is selected; every other role uses 1.
            // For example, role 2 with "我的设备" selected sends 1, and role 4 with nothing selected
            // sends 2.
            string treeType = (LoginUserModel.roleType == 2 || LoginUserModel.roleType == 4) && TypeComboBox.Text != "我的设备" ? "2" : "1";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("treeType", treeType);
            parameters.Add("isClearCache", "1");
            // The tree type also serves as the reply tag, so the reply updates the display through
            // the matching branch.
            HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, treeType);
        }


        private void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            System.Console.WriteLine("TypeComboBox_SelectionChanged");
            // Selecting a fixed entry logs its action code and requests fresh counts with
            // isClearCache set to 1. The reply, not this handler, updates the display.
            if (comboBox.SelectedItem.ToString() == "自定义监控目录")
            {
                TalleViaLogHelper.AddTalleViaLogByAction("0104", "工作台_监控目录");

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("treeType", "2");
                parameters.Add("isClearCache", "1");
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "2");
                return;
            }
            else if(comboBox.SelectedItem.ToString() == "我的设备")
            {
                TalleViaLogHelper.AddTalleViaLogByAction("0105", "工作台_我的设备");

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("treeType", "1");
                parameters.Add("isClearCache", "1");
                HttpMgr.SendGet(S_GetUserDeviceCount._ID, S_GetUserDeviceCount._URL, parameters, "1");
                return;
            }

            // Any other entry is a root name shown from the cached counts. Until both have arrived
            // the numbers are left as they are; getOnelineCount and getTotalCount show them for
            // the selected root once the second one comes.
            if (onlineCountDic.ContainsKey(comboBox.SelectedItem.ToString()) && totalCountDic.ContainsKey(comboBox.SelectedItem.ToString()))
            {
                updateCount(onlineCountDic[comboBox.SelectedItem.ToString()], totalCountDic[comboBox.SelectedItem.ToString()], tbOnlineCountByCascade, tbOfflineCountByCascade, tbDeviceCountByCascade, tbOnlineRateByCascade, tbOnlineRateByCascade2);
            }
        }
    }
}
