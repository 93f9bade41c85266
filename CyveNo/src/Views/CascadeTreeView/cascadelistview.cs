/*
 * Hosts the camera directory tree with its search box and turns user input on them into calls on a
 * CascadeListVM that the constructor creates as the DataContext. Events from the global EventMgr
 * switch the search box's mode, show or hide the loading overlay, and pick an AI service. The view
 * model can ask the tree to scroll to a node through the LocateTo callback it is given. When the
 * control is loaded, it requests the AI ability list and fills the search box's drop-down from the
 * reply. Right-clicks rebuild the tree's context menu from the selected node's type, the current
 * page and the user's role; double-clicks and "more" nodes forward to the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CALVOTEC.Views.Controls;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.IOT;
using CyveNo.Views.SettingPage;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views.CascadeTreeView.Widgets;
using QRCoder;
using HandyControl.Data;
using CyveNo.Models;
using System.Collections.ObjectModel;
using DrareTra.Net;
using System.Linq;
using IModelDataHandle.NetData.CloudEyes.AIPackageSearch;

namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// CascadeListView.xaml 的交互逻辑
    /// </summary>
    public partial class CascadeListView : UserControl
    {
        /// <summary>
        /// Raised only from a double-click, after VM.SelectNode has run and before the node is
        /// expanded or played, with the double-clicked node as argument.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;

        /// <summary>
        /// Backed by DataContext, so it returns null if DataContext is ever replaced with another
        /// type; every handler below assumes it is a CascadeListVM.
        /// </summary>
        public CascadeListVM VM
        {
            get { return this.DataContext as CascadeListVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// One helper instance serves both drag handlers at the end of the class, so whatever it
        /// records on mouse-down is available to the following mouse-move.
        /// </summary>
        DragHelper<StackPanel, CameraItemVM> _helper = new DragHelper<StackPanel, CameraItemVM>();

        /// <summary>
        /// InitializeComponent must run first because the subscriptions below reach named XAML
        /// elements, and VM must be assigned before LocateTo is added to its ScrollToItemActions.
        /// </summary>
        public CascadeListView()
        {
            InitializeComponent();
            this.VM = new CascadeListVM();

            this.VM.ScrollToItemActions.Add(LocateTo);
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            EventMgr.AddListener(EventId.NotifyMyCascadeListToChangeSearchType, this.MyCascadeListToChangeSearchType);
            // Both search-type notifications share one handler, which reads only the sending
            // button's text.
            EventMgr.AddListener(EventId.NotifyMyCascadeListToChangeSearchType2, this.MyCascadeListToChangeSearchType);
            EventMgr.AddListener(EventId.DeviceTreeLoading, this.SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(EventId.NotifyMyDeviceListToChangeSearchTypeAiServicePk, this.MyDeviceListToChangeSearchAiServicePkType);
            treeViewSearch.NotifySearchTypeChanged += TreeViewSearch_NotifySearchTypeChanged;

            this.Loaded += CascadeListView_Loaded;
        }

        /// <summary>
        /// 下拉框状态发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewSearch_NotifySearchTypeChanged(object sender, FunctionEventArgs<SearchTreeModel> e)
        {
            // The whole event args object is broadcast before the local VM is told about the new
            // search model, so other listeners see the change first.
            EventMgr.TriggerEvent(EventId.NotifyMyCascadeChangeSearchType, e, false);
            this.VM.UpdateCurrentSearchMadel(e.Info);
        }

        private void CascadeListView_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化套餐控件
            treeViewSearch.AiPackagesVisibility = Visibility.Visible;
            // The listener is registered before the request is sent so that the reply, which
            // arrives through EventMgr under the same id, has somewhere to go.
            EventMgr.AddListener(S_GetDeviceAiAbilityList._ID, OnS_GetDeviceAiAbilityList);
            Dictionary<string, string> param = new Dictionary<string, string>();
            // An empty deviceCode is sent; the reply becomes the drop-down's item list in
            // OnS_GetDeviceAiAbilityList.
            param.Add("deviceCode", "");
            HttpMgr.SendPost(S_GetDeviceAiAbilityList._ID, S_GetDeviceAiAbilityList._URL, param);

            //订阅套餐选中事件
            treeViewSearch.AiItemSelecedChanged += TreeViewSearch_AiItemSelecedChanged;
        }


        /// <summary>
        /// AI能力集列表回调
        /// </summary>
        /// <param name="pargs"></param>
        private void OnS_GetDeviceAiAbilityList(object pargs)
        {
            try
            {
                // A null reply, a reply of another type or a reply with null data returns without
                // touching ItemsSource, so the drop-down keeps whatever list it already had.
                if (pargs == null)
                {
                    return;
                }
                S_GetDeviceAiAbilityList reply = pargs as S_GetDeviceAiAbilityList;
                if (reply != null)
                {
                    var abilities = new ObservableCollection<IModelDataHandle.NetData.CloudEyes.AIPackageSearch.DeviceAiAbility>();
                    if (reply.data == null)
                    {
                        return;
                    }
                    // The items are copied into a new collection before the UI call, so the lambda
                    // captures a finished collection rather than reply.data.
                    foreach (var item in reply.data)
                    {
                        abilities.Add(item);
                    }

                    // ItemsSource belongs to a UI element, so it is assigned through the app's
                    // UI-thread helper rather than on the thread that delivered the reply.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备列表数据回调",
                        () =>
                        {
                            Console.WriteLine(System.Threading.Thread.CurrentThread.ManagedThreadId);
                            treeViewSearch.ItemsSource = abilities;
                        });
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the stack trace is lost and the caller sees no
                // failure.
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Ai套餐数据集合选中状态变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewSearch_AiItemSelecedChanged(object sender, FunctionEventArgs<SearchTreeModel> e)
        {
            // Same handling as a plain search-type change: broadcast first, then update the VM's
            // search model.
            EventMgr.TriggerEvent(EventId.NotifyMyCascadeChangeSearchType, e, false);
            this.VM.UpdateCurrentSearchMadel(e.Info);
        }

        /// <summary>
        /// 设备列表设置查询方式为AI服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommonClick(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is expected to be a DeviceAiAbility from the item
            // template; anything else makes the shared handler do nothing.
            MyDeviceListToChangeSearchAiServicePkType((sender as FrameworkElement).DataContext);
        }

        /// <summary>
        /// Reached both from CommonClick and from the
        /// NotifyMyDeviceListToChangeSearchTypeAiServicePk event; objects that are not a
        /// DeviceAiAbility are ignored.
        /// </summary>
        private void MyDeviceListToChangeSearchAiServicePkType(object obj)
        {
            DeviceAiAbility deviceAiAbility = obj as DeviceAiAbility;
            if (deviceAiAbility != null)
            {
                treeViewSearch.searchType = "AI服务";
                // Both AI fields are cleared before the new values are set, so choosing the same
                // ability twice still passes through an empty value; a setter that reacts only to
                // changed values then sees a change.
                treeViewSearch.AiSearchType = "";
                treeViewSearch.AiName = "";
                treeViewSearch.AiSearchType = deviceAiAbility.aiType;
                treeViewSearch.AiName = deviceAiAbility.aiName;
            }
        }

        private void MyCascadeListToChangeSearchType(object btn)
        {
            var button = btn as Button;
            if (button == null)
            {
                return;
            }
            // The search mode comes from the button's text: "找设备" selects device search, "找目录"
            // selects directory search, and any other text falls through to device-code search.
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
        /// 处理从目录树列表列表点击进行搜索
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMyCascadeListToSearch(object obj)
        {
            var info = obj as CyveNo.Models.SearchTreeModel;
            if (info == null)
            {
                return;
            }
            treeViewSearch.SearchContent = info.searchContent;
            treeViewSearch.searchType = info.searchType;
        }


        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Unless the shared static flag is set, the request is marked handled, so a tree item
            // being selected or focused does not scroll the tree by itself; only requests made
            // while the flag is on get through.
            if (ListVMAbstract.IsRequestBringIntoView) return;
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right press first selects the item under the cursor, so that VM.SelectItem and the
            // menu built next belong to that item rather than to the previous selection.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                (sender as TreeViewItem).IsSelected = true;
                VM.SelectItem = TreeViewReginWithGroup.SelectedValue as CameraItemVM;
                // The menu is built here on the press; it is built again on release through the
                // MouseRightButtonUp subscription in the constructor, and the second build
                // replaces the first.
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedValue is the selected node's data item; the call does nothing when there is
            // no selection or the data item is not a CameraItemVM.
            var selectedItem = (sender as TreeView).SelectedValue as CameraItemVM;

            if (selectedItem == null)
            {
                return;
            }

            //    //播放或者展开
            VM.SelectNode(selectedItem, selectedItem.treeType);
            // The order matters: the VM records the selection, outside listeners hear about it,
            // and only then is the node expanded or played.
            SelectedNodeChanged?.Invoke(selectedItem);
            VM.ExpandOrPlayNode(selectedItem);
        }


        /// <summary>
        /// A new ContextMenu is built on every call and replaces the tree's previous one; any
        /// exception is logged, and if it happens before the final assignment the old menu stays.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var treeView = this.TreeViewReginWithGroup;
                CameraItemVM cameraItemVM = VM.SelectItem;
                // With no selected node type_flag stays 0, and the switch takes whichever case
                // matches 0, or the default branch.
                int type_flag = 0;
                if (cameraItemVM != null)
                {
                    // When CheckIsDisable returns false, no menu is built and the tree's
                    // ContextMenu is cleared.
                    if (!TreeDataManager.Instance().CheckIsDisable(cameraItemVM))//如果禁用则不弹出右击菜单
                    {
                        treeView.ContextMenu = null;
                        return;
                    }

                    type_flag = cameraItemVM.TreeNodeType;
                }
                ContextMenu contextMenu = new ContextMenu();
                // This is read before the VM.MyBase null checks below, and is null when MyBase
                // is null.
                string FuncPageName = VM.MyBase?.CurrentPage;
                // Directory and group nodes get refresh items, device nodes get the long menu
                // below, and every other node type gets only "刷新目录树".
                switch (type_flag)
                {
                    case (int)DeviceTypeEnum.Root:
                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl":
                                    TalleViaLogHelper.AddTalleViaLogByAction("020101", "实时视频_监控目录_目录右键");
                                    break;
                                case "ElectronicMapPage":
                                    TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_监控目录_目录右键");
                                    break;
                                default:
                                    break;
                            }
                        }

                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", VM.RefreshTreeView));
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        break;
                    case (int)DeviceTypeEnum.Group:
                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl":
                                    TalleViaLogHelper.AddTalleViaLogByAction("020101", "实时视频_监控目录_目录右键");
                                    break;
                                case "ElectronicMapPage":
                                    TalleViaLogHelper.AddTalleViaLogByAction("040103", "电子地图_监控目录_目录右键");
                                    break;
                                default:
                                    break;
                            }
                        }
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", VM.RefreshTreeView));
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        // Quick play is only offered on the preview and playback pages;
                        // page-flipping playback is only offered on the preview page.
                        if (FuncPageName == "PreViewCtl")
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速翻页播放", VM.QuickPageFlippingPlayback));
                        }
                        else if (FuncPageName == "PlayBackCtl")
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                        }

                        // The wall item is added only on the wall page and only while no patrol is
                        // running.
                        if (FuncPageName == "TvWallCtrl" && !LivePatrol.IsPlayPatroling)
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("一键上墙", VM.OnKeyOnWall));
                        }
                        break;
                    case (int)DeviceTypeEnum.Device:
                        // The check happens before any logging or menu building; in patrol mode
                        // the tree's menu is cleared.
                        if (LivePatrol.IsPlayPatroling)//轮巡模式下不可再点击右键菜单，否则容易崩溃
                        {
                            treeView.ContextMenu = null;
                            MessageBox_Ext.Show("轮巡模式下，不支持右键菜单.");
                            return;
                        }
                        if (VM.MyBase != null)
                        {
                            switch (VM.MyBase.CurrentPage)
                            {
                                case "PreViewCtl":
                                    TalleViaLogHelper.AddTalleViaLogByAction("020102", "实时视频_监控目录_设备右键");
                                    break;
                                case "ElectronicMapPage":
                                    TalleViaLogHelper.AddTalleViaLogByAction("040104", "电子地图_监控目录_设备右键");
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Both lists name the same seven sources, so the test reduces to: the
                        // source is one of the seven, or SourceTypeFlag is not 1. For example, a
                        // node with SourceTypeFlag 1 and a source outside the list gets no video
                        // aggregation submenu.
                        if (VM.SelectItem.SourceTypeFlag != 1 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.IPC统一SDK &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.人脸球机 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.测试人脸球机 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.无人机 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.海康汽车球机 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.萤石 &&
                            VM.SelectItem.deviceSource != (int)DeviceSource.微消防服务器 || (
                            VM.SelectItem.deviceSource == (int)DeviceSource.人脸球机 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.测试人脸球机 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.无人机 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.海康汽车球机 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.萤石 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.微消防服务器 ||
                            VM.SelectItem.deviceSource == (int)DeviceSource.IPC统一SDK))
                        {
                            // The parent item's click handler does nothing; it only holds the
                            // submenu.
                            var vds = UIHelper.CreateMenuItem("视频汇聚服务", (ss, ee) => { });
                            vds.Items.Add(UIHelper.CreateMenuItem("套餐服务详情", VM.OpenPackageDetail));
                            if (VM.SelectItem.bindVideoGatherType == "2")//如果是Ai回看，则显示巡检对接报警图屏入口
                            {
                                //11=》能培报警图屏，转码能力包不显示巡检对接
                                if (cameraItemVM.aiBindType != null && !cameraItemVM.aiBindType.Split(',').Contains("11") ||
                                    cameraItemVM.aiBindType == null)
                                {
                                    vds.Items.Add(UIHelper.CreateMenuItem("画面异常巡检", VM.PatrolDBManagementDaily));
                                }
                            }
                            contextMenu.Items.Add(vds);
                            // A menu item with the separator style from application resources
                            // divides this submenu from the rest.
                            contextMenu.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
                        }

                        // Devices from a cascade server get neither cloud nor memory-card
                        // playback, and on the map page they also get no live video item.
                        if (cameraItemVM.deviceSource != (int)DeviceSource.级联服务器)
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看云存", VM.FindRecord));
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", VM.FindLocalRecord));
                        }

                        // The bound-AI-service item is only offered when the node reports an AI
                        // binding.
                        if (cameraItemVM.IsAiBind)
                        {
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("查看已绑定的AI服务", VM.ShowAiServicePackage));
                        }

                        if (FuncPageName == "ElectronicMapPage")
                        {
                            if (cameraItemVM.deviceSource != (int)DeviceSource.级联服务器)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("实时视频", VM.FindLive));
                            }

                            // Device administrators get device permissions; every other role gets
                            // cascade permissions instead. The same choice is made again in the
                            // non-map branch.
                            if (DrareTra.LoginUserModel.roleType == (int)RoleTypeEnum.DeviceAdministrator)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备权限", VM.DevicePermission));
                            }
                            else
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", VM.DeviceCascadingPermission));
                            }
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                            if (LoginUserModel.isManagerRole)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("调整坐标", VM.MotifyPoint));
                            }
                            // Only devices using the unified IPC SDK source get the restart item,
                            // on either page.
                            if (cameraItemVM.deviceSource == (int)DeviceSource.IPC统一SDK)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备重启", VM.DeviceReset));
                            }
                        }
                        else
                        {
                            // The "添加到分组" parent runs AddGroup when clicked and also receives one
                            // child per existing group, filled in below.
                            var addGroup = UIHelper.CreateMenuItem("添加到分组", AddGroup);
                            contextMenu.Items.Add(addGroup);
                            if (DrareTra.LoginUserModel.roleType == (int)RoleTypeEnum.DeviceAdministrator)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备权限", VM.DevicePermission));
                            }
                            else
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", VM.DeviceCascadingPermission));
                            }
                            contextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));

                            var setDeviceMessage = UIHelper.CreateMenuItem("设备消息设置", (ss, ee) => { });
                            // Both children are wired to VM.DeviceSwitch, so anything that tells
                            // them apart must come from the sender.
                            var receiveMessage = UIHelper.CreateMenuItem("接收并弹窗通知", VM.DeviceSwitch);
                            var cannelMessage = UIHelper.CreateMenuItem("屏蔽设备消息", VM.DeviceSwitch);
                            setDeviceMessage.Items.Add(receiveMessage);
                            setDeviceMessage.Items.Add(cannelMessage);
                            contextMenu.Items.Add(setDeviceMessage);

                            if (cameraItemVM.deviceSource == (int)DeviceSource.IPC统一SDK)
                            {
                                contextMenu.Items.Add(UIHelper.CreateMenuItem("设备重启", VM.DeviceReset));
                            }
                            Dictionary<string, MyGroupItem> myGroupDatas = GroupDataMgr.GetAllMyGroupDataList();
                            double max = DeviceTreeFunction.GetMaxStringLong(myGroupDatas.Values.Select(t => t.groupName).ToList<string>()) * 7.5 + 16;
                            // Each group becomes a child item labelled with its name and bound to
                            // VM.AddToGroup; they appear in the dictionary's enumeration order.
                            foreach (KeyValuePair<string, MyGroupItem> kvp in myGroupDatas)
                            {
                                var group = UIHelper.CreateMenuItem(kvp.Value.groupName, VM.AddToGroup);
                                addGroup.Items.Add(group);
                            }
                        }
                        break;
                    default:
                        // This action is logged with the same code whatever page is current.
                        TalleViaLogHelper.AddTalleViaLogByAction("020105", "实时视频_监控目录_图像右键");
                        contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", VM.RefreshTreeView));
                        break;
                }

                treeView.ContextMenu = contextMenu;
                // The style comes from application resources; if the key is missing, the as-cast
                // yields null and the menu keeps its default style.
                treeView.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                var myGroupDatas = GroupDataMgr.GetAllMyGroupDataList();
                // When at least one group exists the method returns, since the groups are listed
                // as child items; the dialog for creating a group opens only when there are no
                // groups or the list is null.
                if (myGroupDatas != null && myGroupDatas.Count > 0)
                {
                    return;
                }
                // The dialog is opened through the dispatcher and shown modally, so this call
                // blocks until it is closed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AddGroupCtrl addGroupCtrl = new AddGroupCtrl();
                    addGroupCtrl.Width = 580;
                    addGroupCtrl.Height = 260;
                    addGroupCtrl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    addGroupCtrl.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Registered with VM.ScrollToItemActions in the constructor. It searches the tree items
        /// present in the visual tree, so a node under a collapsed or not yet generated parent is
        /// not found and nothing scrolls.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            foreach (var treeViewItem in this.GetVisualChildCollection<TreeViewItem>())
            {
                var targetItem = GetViewItem(treeViewItem, itemVM);
                if (targetItem != null)
                {
                    if (targetItem == null) return;
                    targetItem.BringIntoView();
                    return;
                }
            }
        }
        /// <summary>
        /// 在某个根节点视图中获取相关的某一个节点
        /// 主要用于定位在目录树中
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // Depth-first search that compares each item's DataContext with the target by
            // reference and returns the first match, or null when none of the visual children
            // below rootItem holds it.
            foreach (var treeViewItem in rootItem.GetVisualChildCollection<TreeViewItem>())
            {
                if (treeViewItem.DataContext == targetItem)
                {
                    return treeViewItem;
                }
                if (treeViewItem != null)
                {
                    var findItem = this.GetViewItem(treeViewItem, targetItem);
                    if (findItem != null)
                    {
                        return findItem;
                    }
                }
            }
            return null;
        }


        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // The event may arrive off the UI thread, so the overlay is changed synchronously
            // through the dispatcher. The argument must be a boxed bool, or the cast throws inside
            // the call.
            Application.Current.Dispatcher.Invoke(() =>
            {

                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    // The overlay is sized to the control's current actual size, so it covers the
                    // whole tree each time it is shown.
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }



        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM treeNodeModel = null;
            // The click may land on a content element such as a text run, which is not a
            // FrameworkElement, so both element kinds are checked to reach the node's data.
            if (e.OriginalSource is System.Windows.FrameworkElement)
            {
                treeNodeModel = (e.OriginalSource as System.Windows.FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is System.Windows.FrameworkContentElement)
            {
                treeNodeModel = (e.OriginalSource as System.Windows.FrameworkContentElement).DataContext as CameraItemVM;
            }

            // Only a "more" placeholder node reacts; every other press continues to the normal
            // tree handling.
            if (treeNodeModel == null || treeNodeModel.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only a left press asks the VM for the next page; the event is not marked
                // handled.
                VM.GetNextPage(treeNodeModel);
            }
        }

        private void treeViewSearch_CleanSearchOptions(object sender, EventArgs e)
        {
            EventMgr.TriggerEvent(EventId.CleanCascadeSearchOptions, sender, false);
        }

        /// <summary>
        /// 点击NVR通道入网按钮 打开添加弹出框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nvrChaRuImg_Click(object sender, RoutedEventArgs e)
        {
            CameraItemVM item = (sender as IconButton).DataContext as CameraItemVM;
            // The NVR detail window opens modally, and only when IsGbNvr is 0.
            if (item != null && item.IsGbNvr == 0)
            {
                var form = new CyveNo.Views.SettingPage.NVRDeviceDetailWindow(item.id);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// 点击IOT相关按钮 打开相关IOT设备选择弹出框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_iot_Click(object sender, RoutedEventArgs e)
        {
            var SelectedItem = (sender as Button).DataContext as CameraItemVM;
            if (SelectedItem != null)
            {
                // Unlike the NVR window, this window opens non-modally, so several can be open at
                // once.
                var form = new RelIotDeviceWindow(SelectedItem.id, SelectedItem.DisplayName, SelectedItem.IsRelatedIot);
                form.Show();
            }
        }

        private void OnCameraItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _helper.OnCameraItemPreviewMouseLeftButtonDown(sender as StackPanel, e);
        }

        private void OnCameraItemPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This handler casts directly, so a sender that is not a StackPanel throws; the
            // mouse-down handler uses as and passes null instead.
            _helper.OnCameraItemPreviewMouseMove((StackPanel)sender, e);
        }

    }
}
