/*
 * Shows the device tree panel, bound to the shared DeviceListVM instance, and turns tree and
 * search-box input into calls on that view model or into app-wide events. The constructor hooks up
 * mouse handlers and EventMgr listeners and registers LocateTo so the view model can ask the view
 * to scroll to an item. On Loaded it shows the AI-package area of the search control, sends an
 * HTTP POST for the device AI ability list, and puts the reply into the search control's
 * ItemsSource on the UI thread. Right-click menus are rebuilt on each request, based on node type,
 * the current page, the patrol state and the user's role. Double-click, "more" paging nodes, the
 * loading overlay and drag gestures are also handled here, mostly by passing them on to the view
 * model or a helper.
 */
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Event;
using CyveNo.Event;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using System.Linq;
using HandyControl.Data;
using CyveNo.Models;
using System;
using DrareTra.Net;
using System.Collections.ObjectModel;
using CyveNo.Function;
using CyveNo.Live;
using System.Windows.Input;
using CyveNo.Views.SettingPage;
using CyveNo.Views.IOT;
using System.Threading;
using IModelDataHandle.NetData;
using CyveNo.SaveData;
using IModelDataHandle.NetData.CloudEyes.AIPackageSearch;

namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// DeviceListView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceListView : UserControl
    {
        /// <summary>
        /// Reads and writes the DataContext; the getter returns null if the DataContext is anything
        /// other than a DeviceListVM.
        /// </summary>
        public DeviceListVM VM { get { return DataContext as DeviceListVM; } set { DataContext = value; } }
        /// <summary>
        /// Raised only from the double-click handler, after the node has been selected and before
        /// it is expanded or played.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        #region Drag Drop
        /// <summary>
        /// Both preview-mouse handlers at the end of the class pass their StackPanel to this one
        /// instance, so any drag state it keeps lasts from the button press to the following mouse
        /// moves.
        /// </summary>
        DragHelper<StackPanel, CameraItemVM> _helper = new DragHelper<StackPanel, CameraItemVM>();
        #endregion Drag Drop

        /// <summary>
        /// 构造函数
        /// </summary>
        public DeviceListView()
        {
            // Must run first, because the named elements used below (TreeViewReginWithGroup,
            // treeViewSearch, uc_LoadingUserCtl) only exist once the XAML is loaded.
            InitializeComponent();
            //加载数据
            VM = DeviceListVM.GetInstance();

            //将方法添加进滚动到指定项的集合
            VM.ScrollToItemActions.Add(LocateTo);

            // Double-click plays or expands whatever node the TreeView has selected at that
            // moment.
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;

            //绑定右键菜单
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            // The handler below has an empty body, so selection changes on their own trigger
            // nothing.
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;

            //绑定高级查询方法
            EventMgr.AddListener(EventId.NotifyMyDeviceListToChangeSearchType2, HandleMyDeviceListToSearch);
            //绑定加载状态
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);

            //搜索加定位
            EventMgr.AddListener(EventId.NotifyMyDeviceListToChangeSearchType, MyDeviceListToChangeSearchType);

            // The same handler is also reached from CommonClick, so AI-type search can be set
            // either by this event or by clicking an AI button.
            EventMgr.AddListener(EventId.NotifyMyDeviceListToChangeSearchTypeAiServicePk2, MyDeviceListToChangeSearchAiServicePkType);
            // The AI ability request and the search-type subscription happen on Loaded, not in the
            // constructor.
            Loaded += DeviceListView_Loaded;
        }

        private void DeviceListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the AI-package area of the search control visible before its items arrive from
            // the HTTP reply.
            this.treeViewSearch.AiPackagesVisibility = Visibility.Visible;
            // One IconTextButton is built for each entry in SaveMenuListData.m_AIListDict, with
            // that entry as its DataContext so CommonClick can get it back.
            List<Button> aiButtons = new List<Button>();

            foreach (var item in SaveMenuListData.m_AIListDict.Values)
            {

                var aiButton = new CALVOTEC.Views.Controls.IconTextButton();
                aiButton.Content = item.aiName;
                aiButton.Margin = new Thickness(16, 10, 0, 0);
                aiButton.Padding = new Thickness(12, 0, 12, 0);
                aiButton.HorizontalContentAlignment = HorizontalAlignment.Left;
                aiButton.FontSize = 13;
                aiButton.DataContext = item;
                // Removing the handler before adding it means the button never ends up with two
                // CommonClick subscriptions.
                aiButton.Click -= CommonClick;
                aiButton.Click += CommonClick;
                aiButtons.Add(aiButton);
            }

            // The listener is registered before the request is sent, so a quick reply on this ID
            // is still delivered to OnS_GetDeviceAiAbilityList.
            DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AIPackageSearch.S_GetDeviceAiAbilityList._ID, OnS_GetDeviceAiAbilityList);
            var dic = new Dictionary<string, string>();
            dic.Add("deviceCode", "");
            // The response does not come back here; it arrives through the EventMgr listener
            // registered above under the same _ID.
            DrareTra.Net.HttpMgr.SendPost(S_GetDeviceAiAbilityList._ID, S_GetDeviceAiAbilityList._URL, dic);
            this.treeViewSearch.NotifySearchTypeChanged += this.TreeViewSearch_NotifySearchTypeChanged;
        }

        /// <summary>
        /// Copies the ability list from the HTTP reply into a new ObservableCollection and gives it
        /// to the search control. A null argument, a reply of another type, or a null data list
        /// leaves the existing ItemsSource unchanged.
        /// </summary>
        private void OnS_GetDeviceAiAbilityList(object pargs)
        {
            try
            {
                if (pargs == null) return;

                var abilityList = pargs as S_GetDeviceAiAbilityList;
                if(abilityList != null)
                {
                    // The collection is filled on the calling thread and only the ItemsSource
                    // assignment is moved to the UI thread.
                    ObservableCollection<DeviceAiAbility> lists = new ObservableCollection<DeviceAiAbility>();
                    if (abilityList.data == null) return;
                    foreach(var item in abilityList.data)
                    {
                        lists.Add(item);
                    }


                    // ItemsSource belongs to a WPF control and must be set on the UI thread, which
                    // is why the assignment goes through this helper.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调", () =>
                    {
                        Console.WriteLine(Thread.CurrentThread.ManagedThreadId);
                        this.treeViewSearch.ItemsSource = lists;
                    });
                }
                
            }
            catch (Exception ex)
            {
                // Only the message is logged; the search control keeps whatever items it had
                // before.
                LogHelper.WriteLog(ex.Message);
            }
        }


        /// <summary>
        /// Search-type changes from the search control are first broadcast under
        /// NotifyMyDeviceListChangeSearchType and then stored in the view model through
        /// UpdateCurrentSearchMadel.
        /// </summary>
        private void TreeViewSearch_NotifySearchTypeChanged(object sender, FunctionEventArgs<SearchTreeModel> e)
        {
            EventMgr.TriggerEvent(EventId.NotifyMyDeviceListChangeSearchType, e);
            VM.UpdateCurrentSearchMadel(e.Info);
        }


        private void CommonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The DataContext is the dictionary entry assigned in DeviceListView_Loaded; the
            // handler only acts when that value is a DeviceAiAbility.
            var item = (sender as FrameworkElement).DataContext;
            MyDeviceListToChangeSearchAiServicePkType(item);
        }
        private void MyDeviceListToChangeSearchAiServicePkType(object obj)
        {
            var ability = obj as IModelDataHandle.NetData.CloudEyes.AIPackageSearch.DeviceAiAbility;
            if(ability != null)
            {
                // The plain search type is cleared, and AiName and AiSearchType pass through an
                // empty value before receiving the new ability's name and type. After this,
                // searchType is empty and the AI fields hold the clicked ability.
                treeViewSearch.searchType = "";
                treeViewSearch.AiName = "";
                treeViewSearch.AiSearchType = "";
                treeViewSearch.AiName = ability.aiName;
                treeViewSearch.AiSearchType = ability.aiType;
            }
        }


        /// <summary>
        /// Expects the event argument to be a Button and decides the search type from its caption
        /// alone.
        /// </summary>
        private void MyDeviceListToChangeSearchType(object btn)
        {
            var button = btn as Button;
            // Any caption other than the two compared here selects the device-code search type.
            if (button.Content.ToString() == "找设备")
            {
                treeViewSearch.searchType = "设备";
            }
            else if (button.Content.ToString() == "找目录")
            {
                treeViewSearch.searchType = "目录";
            }
            else
            {
                treeViewSearch.searchType = "设备码";
            }
        }

        /// <summary>
        /// Copies both the search text and the search type from a SearchTreeModel into the search
        /// control; any other argument type is ignored.
        /// </summary>
        private void HandleMyDeviceListToSearch(object obj)
        {
            var args = obj as SearchTreeModel;
            if (args == null) return;
            treeViewSearch.SearchContent = args.searchContent;
            treeViewSearch.searchType = args.searchType;
        }



        /// <summary>
        /// 更改选中模式，避免树形滚动时候滚动条回到顶部
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // While the shared flag is set, the request goes through and the tree scrolls, as
            // LocateTo needs. Otherwise it is marked handled, which stops the TreeView from
            // scrolling to an item just because it was selected.
            if (ListVMAbstract.IsRequestBringIntoView)
                return;
            e.Handled = true;
        }

        /// <summary>
        /// 树型选中时候
        /// </summary>
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }


        /// <summary>
        /// 右键选中树型节点
        /// </summary>
        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting the node under the cursor first means the menu below is built for the node
            // that was right-clicked, not the one selected before.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                (sender as TreeViewItem).IsSelected = true;
                // ContextMenu_MouseRight reads VM.SelectItem, so it has to be set before the menu
                // is built.
                VM.SelectItem = TreeViewReginWithGroup.SelectedValue as CameraItemVM;
                ContextMenu_MouseRight(sender, e);
                // MouseDown bubbles through the ancestor TreeViewItems; marking it handled stops
                // parent nodes from selecting themselves and building their own menu.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 双击播放视频
        /// </summary>
        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A null selection or a non-CameraItemVM value is passed as null to SelectNode, the
            // subscribers and ExpandOrPlayNode.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // The order is select, then notify subscribers, then expand or play.
            VM.SelectNode(item, "1");
            SelectedNodeChanged?.Invoke(item);
            VM.ExpandOrPlayNode(item);
        }

        /// <summary>
        /// 显示右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            // Builds a new ContextMenu every time it is called and assigns it to the tree only at
            // the end. Early returns either clear the tree's menu or leave it as it was.
            try
            {
                var tree = TreeViewReginWithGroup;
                var selectItem = VM.SelectItem;

                // A selected item builds a menu only when CheckIsDisable returns true for it.
                // Otherwise the tree's ContextMenu is cleared.
                if (selectItem != null && !TreeDataManager.Instance().CheckIsDisable(selectItem))
                {
                    tree.ContextMenu = null;
                    return;
                }

                // With no selected item, nodeType stays 0, and the switch takes whichever case has
                // that value, or else the default branch.
                int nodeType = 0;
                if (selectItem != null)
                    nodeType = selectItem.TreeNodeType;
                ContextMenu contextMenu = new ContextMenu();

                // currentPage is null when MyBase is null, and then none of the page checks below
                // match.
                string currentPage = VM.MyBase?.CurrentPage;
                switch (nodeType)
                {
                    case (int)TreeViewNodeType.NODE_DIR://组织目录右键菜单
                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl"://视频
                                    // The logged action code depends on both the page and the role
                                    // prefix; a prefix without a case logs nothing.
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020201", "实时视频_我的设备_目录右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020101", "实时视频_我的设备_目录右键");
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case "ElectronicMapPage"://地图
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040203", "电子地图_我的设备_目录右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_我的设备_目录右键");
                                            break;
                                        case "03":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_我的设备_目录右键");//方便统计
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Directory nodes get only the two refresh items, whatever page is shown.
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));

                        break;
                    // Partial-directory nodes log and get refresh items just like directory nodes,
                    // plus extra items that depend on the page.
                    case (int)TreeViewNodeType.NODE_PARTDIR:

                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl"://视频
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020201", "实时视频_我的设备_目录右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020101", "实时视频_我的设备_目录右键");
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case "ElectronicMapPage"://地图
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040203", "电子地图_我的设备_目录右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_我的设备_目录右键");
                                            break;
                                        case "03":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_我的设备_目录右键");//方便统计
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));

                        // On the preview page both quick-play items need patrol to be off. On the
                        // playback page quick play is added whatever the patrol state.
                        if (currentPage == "PreViewCtl" && !LivePatrol.IsPlayPatroling)
                        {
                            //快速播放
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                            //快速轮巡
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速翻页播放", VM.QuickPageFlippingPlayback));
                        }
                        else if (currentPage == "PlayBackCtl")
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                        }

                        //电视墙页面支持一键上墙
                        if (currentPage == "TvWallCtrl" && !LivePatrol.IsPlayPatroling)
                        {
                            // One-click wall placement is offered only on the TV-wall page and
                            // only while no patrol is running.
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("一键上墙", VM.OnKeyOnWall));
                        }
                        break;
                    case (int)TreeViewNodeType.NODE_CAMERA:

                        //播放状态是轮巡的时候，屏蔽右键菜单
                        if (LivePatrol.IsPlayPatroling)
                        {
                            // The menu is cleared and the user is told, so a right-click on a
                            // camera during patrol shows no menu at all.
                            tree.ContextMenu = null;
                            MessageBox_Ext.Show("轮巡模式下，不支持右键菜单.");
                            return;
                        }

                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl"://视频
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020202", "实时视频_我的设备_设备右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("020102", "实时视频_我的设备_设备右键");
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case "ElectronicMapPage"://地图
                                    switch (TalleViaLogHelper.talleviaRolePrefix)
                                    {
                                        case "01":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040204", "电子地图_我的设备_设备右键");
                                            break;
                                        case "02":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040104", "电子地图_我的设备_设备右键");
                                            break;
                                        case "03":
                                            TalleViaLogHelper.AddTalleViaLogByAction("040104", "电子地图_我的设备_设备右键");//方便统计
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Traced through both halves, this is false only when SourceTypeFlag is 1
                        // and deviceSource is none of 4, 6, 7, 8, 11, 12 or 20; every other camera
                        // gets the video-aggregation submenu.
                        if (!(VM.SelectItem.SourceTypeFlag == 1 || VM.SelectItem.deviceSource == 12 || VM.SelectItem.deviceSource == 6 || VM.SelectItem.deviceSource == 7 || VM.SelectItem.deviceSource == 8 || VM.SelectItem.deviceSource == 20 || VM.SelectItem.deviceSource == 11 || VM.SelectItem.deviceSource == 4) || (VM.SelectItem.deviceSource == 6 || VM.SelectItem.deviceSource == 7 || VM.SelectItem.deviceSource == 8 || VM.SelectItem.deviceSource == 20 || VM.SelectItem.deviceSource == 11 || VM.SelectItem.deviceSource == 4 || VM.SelectItem.deviceSource == 12))
                        {
                            // The empty click handler makes this item just a holder for the
                            // submenu entries added next.
                            MenuItem itemU = UIHelper.CreateMenuItem("视频汇聚服务", (ss, ee) =>
                             {

                             });

                            itemU.Items.Add(UIHelper.CreateMenuItem("套餐服务详情", VM.OpenPackageDetail));

                            // The inspection entry needs bindVideoGatherType "2" and, if
                            // aiBindType is set, no "11" among its comma-separated values: "3,11"
                            // hides it, "3,12" or null shows it.
                            if (VM.SelectItem.bindVideoGatherType == "2")
                            {
                                if (selectItem.aiBindType != null)
                                {
                                    if (!selectItem.aiBindType.Split(',').Contains("11"))
                                    {
                                        itemU.Items.Add(UIHelper.CreateMenuItem("画面异常巡检", VM.PatrolDBManagementDaily));
                                    }
                                }
                                else
                                {
                                    itemU.Items.Add(UIHelper.CreateMenuItem("画面异常巡检", VM.PatrolDBManagementDaily));
                                }
                            }
                            contextMenu.Items.Add(itemU);
                            // A MenuItem styled with CommonCMenuSperStyle serves as a separator
                            // after the aggregation submenu.
                            contextMenu.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
                        }


                        // Cameras with deviceSource 13 get neither record-playback entry, and on
                        // the map page they also lose "实时视频".
                        if (selectItem.deviceSource != 13)
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看云存", VM.FindRecord));
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", VM.FindLocalRecord));
                        }

                        //判断绑定了AI服务的话，这里就加上
                        if (selectItem.IsAiBind)
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看已绑定的AI服务", VM.ShowAiServicePackage));
                        }

                        // The map page gets live view, coordinate editing and the other map items;
                        // every other page gets group, message-setting and permission items
                        // instead.
                        if (currentPage == "ElectronicMapPage")
                        {
                            if (selectItem.deviceSource != 13)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("实时视频", VM.FindLive));
                            }
                            // Role type 4 gets the plain permission item; any other role gets the
                            // cascading-permission item.
                            if (LoginUserModel.roleType == 4)
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备权限", VM.DevicePermission));
                            else
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", VM.DeviceCascadingPermission));
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));

                            //管理员登录账号，才添加监视点坐标调整菜单
                            if (LoginUserModel.isManagerRole)
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("调整坐标", VM.MotifyPoint));
                            // Restart is offered only for GB35114-source cameras, both here and in
                            // the non-map branch.
                            if (selectItem.deviceSource == (int)DeviceSource.GB35114)
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备重启", VM.DeviceReset));
                        }
                        else
                        {
                            // Clicking the parent itself runs AddGroup; one child per existing
                            // group is added below, each wired to VM.AddToGroup.
                            MenuItem itemA = UIHelper.CreateMenuItem("添加到分组", AddGroup);
                            contextMenu.Items.Add(itemA);
                            if (LoginUserModel.roleType == 4)
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备权限", VM.DevicePermission));
                            else
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", VM.DeviceCascadingPermission));

                            contextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                            // Like the aggregation item, this parent has an empty handler and only
                            // holds the two message options, which both call VM.DeviceSwitch.
                            MenuItem itemB = UIHelper.CreateMenuItem("设备消息设置", (ss, ee) =>
                             {

                             });
                            itemB.Items.Add(UIHelper.CreateMenuItem("接收并弹窗通知", VM.DeviceSwitch));
                            itemB.Items.Add(UIHelper.CreateMenuItem("屏蔽设备消息", VM.DeviceSwitch));
                            contextMenu.Items.Add(itemB);

                            if (selectItem.deviceSource == (int)DeviceSource.GB35114)
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备重启", VM.DeviceReset));

                            // Each entry of the returned dictionary becomes one submenu item under
                            // "添加到分组", labelled with its groupName.
                            Dictionary<string, MyGroupItem> myGroups = GroupDataMgr.GetAllMyGroupDataList();
                            //计算出 LocationNameWidth 这个的值
                            List<string> desList = myGroups.Values.Select(t => t.groupName).ToList();
                            double LocationNameWidth = DeviceTreeFunction.GetMaxStringLong(desList) * 7.5 + 16;
                            foreach (KeyValuePair<string, MyGroupItem> groupEntry in myGroups)
                            {
                                MenuItem subItem = UIHelper.CreateMenuItem(groupEntry.Value.groupName, VM.AddToGroup);
                                itemA.Items.Add(subItem);
                            }
                        }
                        break;
                    default:
                        // Any node type without a case logs the same action code, whatever the
                        // page or role, and gets only the tree refresh item.
                        TalleViaLogHelper.AddTalleViaLogByAction("020205", "实时视频_我的设备_图像右键");//方便统计

                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));

                        break;
                }
                // The style is set after the menu is attached to the tree.
                tree.ContextMenu = contextMenu;
                tree.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ee)
            {
                // Only the message is logged; a failure before the assignment leaves the tree's
                // previous ContextMenu in place.
                LogHelper.WriteLog(ee.Message);
            }
        }


        /// <summary>
        /// 添加到分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            // Shows the AddGroupCtrl dialog only when the user has no groups; if the list has at
            // least one entry it returns without doing anything.
            try
            {
                Dictionary<string, MyGroupItem> myGroupItems = GroupDataMgr.GetAllMyGroupDataList();
                if (myGroupItems != null && myGroupItems.Count > 0) return;
                // Dispatcher.Invoke runs the dialog on the UI thread and waits, and ShowDialog
                // blocks until the 580×260 dialog closes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AddGroupCtrl addGroupCtrl = new AddGroupCtrl();
                    addGroupCtrl.Width = 580;
                    addGroupCtrl.Height = 260;
                    addGroupCtrl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    addGroupCtrl.ShowDialog();
                });
            }
            catch (Exception ee)
            {
                // Only the message is logged; nothing is shown to the user.
                LogHelper.WriteLog(ee.Message);
            }
        }



        /// <summary>
        /// 定位节点到顶部
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            // Only TreeViewItems that are already realized in the visual tree are searched, so a
            // node whose container has not been generated cannot be found and nothing scrolls.
            foreach (var treeViewItem in this.GetVisualChildCollection<TreeViewItem>())
            {
                FrameworkElement element = GetViewItem(treeViewItem, itemVM);
                if (element != null)
                {
                    // The flag checked in TreeViewItem_RequestBringIntoView decides whether this
                    // request actually scrolls the tree.
                    element.BringIntoView();
                    break;
                }
            }
        }



        /// <summary>
        /// 返回要定位的节点
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="targetItem"></param>
        /// <returns></returns>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // A depth-first search through the visual TreeViewItem descendants of rootItem,
            // matching on DataContext reference equality. It returns the first match, or null if
            // none is found, and never compares rootItem itself with the target.
            foreach (var chid in rootItem.GetVisualChildCollection<TreeViewItem>())
            {
                if (chid.DataContext == targetItem)
                {
                    return chid;
                }
                else
                {
                    if (chid != null)
                    {
                        FrameworkElement found = GetViewItem(chid, targetItem);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }

            }

            return null;
        }


        #region 工具方法

        /// <summary>
        /// 显示或隐藏搜索设备树形列表的加载文本状态
        /// </summary>
        /// <param name="IsShow"></param>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // The EventMgr event may be raised off the UI thread, so the overlay is changed
            // through the dispatcher; the argument must be a boxed bool, or the cast throws.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    // The overlay is sized to the control's current rendered size, so it covers
                    // the whole panel at the moment it is shown.
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }

        /// <summary>
        /// Resolves the item under the pointer from the original source, which may be a
        /// FrameworkContentElement such as a text Run instead of a FrameworkElement.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
            if (e.OriginalSource is FrameworkElement)
            {
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            if (item == null) return;
            // Only MoreLoad placeholder nodes react here, and only to the left button, by asking
            // the view model for the next page.
            if (item.TreeNodeType != TreeNodeTypeEnum.MoreLoad) return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.GetNextPage(item);
            }
        }

        private void treeViewSearch_CleanSearchOptions(object sender, EventArgs e)
        {
            // Passes the search control's clear request on as an app-wide event, with the search
            // control as the argument.
            EventMgr.TriggerEvent(EventId.CleanDeviceSearchOptions, sender);
        }

        private void nvrChaRuImg_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as CALVOTEC.Views.Controls.IconButton).DataContext as CameraItemVM;
            if (item == null) return;
            // The NVR detail window opens modally and only for items whose IsGbNvr is 0; other
            // values do nothing.
            if (item.IsGbNvr == 0)
            {
                NVRDeviceDetailWindow nvrWindow = new NVRDeviceDetailWindow(item.id);
                nvrWindow.ShowDialog();
            }
        }

        private void btn_iot_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Button).DataContext as CameraItemVM;
            if (item == null) return;
            // Opened with Show, not ShowDialog, so the tree stays usable while the IoT window is
            // open.
            var relIotDeviceWindow = new RelIotDeviceWindow(item.id, item.DisplayName, item.IsRelatedIot);
            relIotDeviceWindow.Show();
        }

        #endregion 工具方法


        private void OnCameraItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both drag handlers pass the sender as a StackPanel to the shared _helper, which
            // handles the drag of the CameraItemVM.
            _helper.OnCameraItemPreviewMouseLeftButtonDown(sender as StackPanel, e);
        }

        private void OnCameraItemPreviewMouseMove(object sender, MouseEventArgs e)
        {
            _helper.OnCameraItemPreviewMouseMove(sender as StackPanel, e);
        }
    }
}
