/*
 * Hosts two tree views of camera and directory nodes, both bound to a Sh_CascadeListVM that the
 * control creates and uses as its DataContext. Selection in either tree is passed to the view
 * model with a per-tree tag and re-raised through SelectedNodeChanged. Double-clicks expand or
 * play nodes, and right-clicks rebuild a context menu from the selected node's type, the view
 * model's selected tab, the device source and the login role. The view model scrolls a node into
 * view through LocateTo, and global events drive a loading overlay and ask the visible control for
 * its selected camera.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Live;
using DrareTra;
using DrareTra.Helpers;
using MessageBox = CyveNo.ViewModels.MessageBox_Ext;
using CyveNo.Function;

namespace CyveNo.Views.SearchTreeView
{
    /// <summary>
    /// Sh_CascadeListView.xaml 的交互逻辑
    /// </summary>
    public partial class Sh_CascadeListView : UserControl
    {
        /// <summary>
        /// 选中节点改变
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;


        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public Sh_CascadeListVM VM
        {
            // Returns null whenever the DataContext is anything other than a Sh_CascadeListVM, so
            // every handler that dereferences VM relies on the constructor's assignment not being
            // replaced.
            get { return this.DataContext as Sh_CascadeListVM; }
            set { this.DataContext = value; }
        }

        public Sh_CascadeListView()
        {
            InitializeComponent();
            // The view model is created before any handler is attached, so no handler below can
            // see a null VM during construction.
            this.VM = new Sh_CascadeListVM();
            // The view model calls LocateTo through this list when it wants a node scrolled into
            // view.
            this.VM.ScrollToItemActions.Add(LocateTo);
            
            // Both trees share the double-click handler, but each has its own right-click and
            // selection handlers, so each builds its own menu and passes its own tag to
            // SelectNode.
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            TreeViewReginWithGroup2.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup2.MouseRightButtonUp += ContextMenu_MouseRight2;
            TreeViewReginWithGroup2.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged2;

            // Both listeners receive untyped payloads: a bool for the loading overlay and an
            // Action<CameraItemVM> callback for the selected-camera query.
            EventMgr.AddListener(EventId.DeviceTreeLoading, this.SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(EventId.GetMonitorSearchCamera, this.CallbackGetCurrentSearchCamera);
        }

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // While the shared IsRequestBringIntoView flag is set, the request passes through and
            // the item scrolls into view; otherwise it is marked handled, which stops WPF's
            // automatic scrolling when an item is focused or selected.
            if (CyveNo.Views.CascadeTreeView.Vms.ListVMAbstract.IsRequestBringIntoView)
            {
                return;
            }
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedValue is null when the selection is cleared or the selected object is not a
            // CameraItemVM, and that null is still passed to SelectNode and to subscribers.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;

            // The second argument "2" identifies the first tree; the second tree's handler passes
            // "6" for the same call.
            this.VM.SelectNode(item, "2");//选中就随时更新

            // External listeners are told after the view model has been updated, so they can read
            // the view model's new state.
            SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewReginWithGroup_SelectedItemChanged2(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;

            this.VM.SelectNode(item, "6");//选中就随时更新

            SelectedNodeChanged?.Invoke(item);

        }

        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
            if (e.OriginalSource is FrameworkElement)
            {
                // The clicked element's DataContext is the node bound to that row, because the
                // click may land on a child element inside the item template.
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            // Only the "load more" placeholder node (TreeNodeTypeEnum.MoreLoad) reacts here;
            // clicks on other nodes fall through to normal selection.
            if (item == null || (item.TreeNodeType != TreeNodeTypeEnum.MoreLoad))
            {
                return;
            }
            // A right press on the placeholder does not request the next page; only a left press
            // does.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.GetNextPage(item);
            }
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            // The item is selected first, which raises SelectedItemChanged and passes it to the
            // view model before the menu builder reads VM.SelectItem.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                this.ContextMenu_MouseRight(sender, e);
                // Marking the right press handled stops it from bubbling further, so enclosing
                // elements do not run their own mouse-down handling for the same press.
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts on the tree's current selection, which the mouse-down on the item has already
            // updated, rather than on the element under the pointer.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            if (item == null) { return; }
            // Nodes with either of these two display names are ignored on double-click, so they
            // are neither expanded nor played.
            if (item.DisplayName == "自定义监控目录" || item.DisplayName == "省级行业业务树") { return; }
            this.VM.ExpandOrPlayNode(item);
        }

        /// <summary>
        /// Contexts the menu_ mouse right.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void ContextMenu_MouseRight(object sender,MouseButtonEventArgs e)
        {
            try
            {
                // The menu is built fresh on each right-button release and stored on the first
                // tree, which then shows it as its context menu.
                var treeView = TreeViewReginWithGroup;
                var item = this.VM.SelectItem;
                int sourceType = 0;
                if (item != null)
                {
                    // With no selection, sourceType stays 0 and only the default "refresh tree"
                    // entry is offered.
                    sourceType = item.TreeNodeType;

                    // Nodes for which CheckIsDisable returns false get no menu.
                    if (!TreeDataManager.Instance().CheckIsDisable(item))
                    {
                        // Clearing the stored menu keeps the menu built for an earlier node from
                        // opening for this one.
                        treeView.ContextMenu = null;
                        return;
                    }
                }

                var menu = new ContextMenu();

                // The selected tab switches extra entries: tab 0 adds the two quick-play items for
                // directory nodes (types 2 and 6), and tab 2 adds live video, coordinates and
                // restart for devices (type 3).
                var index = this.VM.MyBase.SelectedTab;

                // Type 1 gets the two refresh entries, types 2 and 6 share a branch, type 3 is a
                // device with the full menu, and any other value gets only "refresh tree".
                switch (sourceType)
                {
                    case 1:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                        break;
                    case 2:
                    case 6:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                        if (index == 0)
                        {
                            menu.Items.Add(UIHelper.CreateMenuItem("快速播放", new RoutedEventHandler(this.VM.FastPlay)));
                            menu.Items.Add(UIHelper.CreateMenuItem("快速翻页播放", new RoutedEventHandler(this.VM.QuickPageFlippingPlayback)));
                        }
                        break;
                    case 3:
                        if (LivePatrol.IsPlayPatroling)
                        {
                            treeView.ContextMenu = null;
                            // The menu is cleared and the user is told, so no device actions can
                            // start while patrol playback runs.
                            MessageBox.Show("轮巡模式下，不支持右键菜单.");
                            // Under patrol no menu is shown.
                            return;
                        }
                        //套餐服务详情
                        if (this.VM.SelectItem.SourceTypeFlag != 1 && this.VM.SelectItem.deviceSource != 12 && this.VM.SelectItem.deviceSource != 6 && this.VM.SelectItem.deviceSource != 7 && this.VM.SelectItem.deviceSource != 8 && this.VM.SelectItem.deviceSource != 20 && this.VM.SelectItem.deviceSource != 11 && this.VM.SelectItem.deviceSource != 4 || (this.VM.SelectItem.deviceSource == 6 || this.VM.SelectItem.deviceSource == 7 || this.VM.SelectItem.deviceSource == 8 || this.VM.SelectItem.deviceSource == 20 || this.VM.SelectItem.deviceSource == 11 || this.VM.SelectItem.deviceSource == 4||this.VM.SelectItem.deviceSource==12))
                        {
                            // The combined condition holds when deviceSource is 4, 6, 7, 8, 11, 12
                            // or 20, or otherwise when SourceTypeFlag is not 1; for example,
                            // deviceSource 5 with SourceTypeFlag 1 skips this submenu.
                            MenuItem videoGatherMenu = UIHelper.CreateMenuItem("视频汇聚服务", (ss, ee) =>
                            {
                                return;// 子菜单不执行任何操作，不执行点击事件绑定的方法
                            });
                            // The package-detail entry is always added inside this submenu; the
                            // inspection entry below depends on two more checks.
                            videoGatherMenu.Items.Add(UIHelper.CreateMenuItem("套餐服务详情", new RoutedEventHandler(this.VM.OpenPackageDetail)));
                            // The inner check is the whole body of this if, so the
                            // anomaly-inspection entry needs bindVideoGatherType "2" and an
                            // aiBindType that is null or whose comma-separated codes lack "11";
                            // for example, "3,11" hides it and "3,5" shows it.
                            if (VM.SelectItem.bindVideoGatherType == "2")
                            if (this.VM.SelectItem.aiBindType != null && !this.VM.SelectItem.aiBindType.Split(',').Contains("11")
                                || this.VM.SelectItem.aiBindType == null)
                            {
                                videoGatherMenu.Items.Add(UIHelper.CreateMenuItem("画面异常巡检", new RoutedEventHandler(this.VM.PatrolDBManagementDaily)));
                            }
                            menu.Items.Add(videoGatherMenu);
                            // An empty MenuItem styled as a separator splits the submenu from the
                            // playback entries.
                            menu.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
                        }
                        // Devices with deviceSource 13 get neither cloud playback nor storage-card
                        // playback.
                        if (this.VM.SelectItem.deviceSource != 13)
                        {
                            //云存储回看
                            menu.Items.Add(UIHelper.CreateMenuItem("查看云存", new RoutedEventHandler(this.VM.FindRecord)));
                            menu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", new RoutedEventHandler(this.VM.FindLocalRecord)));
                        }    
                    
                        // Reached only with a non-null item, since sourceType 3 is set only from a
                        // selected node.
                        if (item.IsAiBind)
                        {
                            menu.Items.Add(UIHelper.CreateMenuItem("查看已绑定的AI服务", new RoutedEventHandler(this.VM.ShowAiServicePackage)));
                        }
                        // Tab 2 adds live video, coordinate adjustment for managers and restart
                        // for deviceSource 20; the other tabs get grouping, permission, info and,
                        // for source 20, restart.
                        if (index == 2)
                        {
                            // Clicking this parent opens AddGroup, and each group listed below
                            // becomes a sub-item that calls VM.AddToGroup.
                            var menuItem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                            menu.Items.Add(menuItem);

                            //实时视频
                            if (this.VM.SelectItem?.deviceSource != 13)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("实时视频", new RoutedEventHandler(this.VM.FindLive)));
                            }
                                
                            // Role type 4 gets the plain device-permission entry, and every other
                            // role gets the cascading-permission entry.
                            if (LoginUserModel.roleType == 4)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                            }
                            else 
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                            }
                            menu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                            if (LoginUserModel.isManagerRole)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("调整坐标", new RoutedEventHandler(this.VM.MotifyPoint)));
                            }
                            // Restart is offered only for deviceSource 20.
                            if (item.deviceSource == 20)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备重启", new RoutedEventHandler(this.VM.DeviceReset)));
                            }
                           
                            var groupDataList = GroupDataMgr.GetAllMyGroupDataList();
                            double maxLength = DeviceTreeFunction.GetMaxStringLong(groupDataList.Values.Select(t => t.groupName).ToList()) * (12.5 - 5) +
                                (16);

                            // One sub-item per group, in the dictionary's enumeration order; with
                            // no groups the parent has no sub-items and clicking it goes to
                            // AddGroup.
                            foreach (var data in groupDataList)
                            {
                                MenuItem groupMenu = UIHelper.CreateMenuItem(data.Value.groupName,
                                    new RoutedEventHandler(VM.AddToGroup));
                                menuItem.Items.Add(groupMenu);
                            }
                        }
                        else
                        {
                            var menuItem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                            menu.Items.Add(menuItem);
                            if (LoginUserModel.roleType == 4)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                            }
                            else 
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                            }
                            menu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                            //设备重启
                            if (item.deviceSource == 20)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备重启", new RoutedEventHandler(this.VM.DeviceReset)));
                            }

                            var groupDataList = GroupDataMgr.GetAllMyGroupDataList();

                            double maxLength = DeviceTreeFunction.GetMaxStringLong(groupDataList.Values.Select(t => t.groupName).ToList()) * 7.5  +
                                    (16);

                            foreach (var data in groupDataList)
                            {
                                MenuItem groupMenu = UIHelper.CreateMenuItem(data.Value.groupName, new RoutedEventHandler(this.VM.AddToGroup));
                                menuItem.Items.Add(groupMenu);
                            }
                        }
                        break;
                    default:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        break;
                }
                treeView.ContextMenu = menu;
                // The style is looked up by key in the application resources; if the key is
                // missing, the cast yields null and the menu keeps its default style.
                treeView.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                // Any exception during menu building is logged by message only, and whatever menu
                // the tree already held is left in place.
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Contexts the menu_ mouse right.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void ContextMenu_MouseRight2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same menu logic for the second tree, except that it has no CheckIsDisable gate,
                // no video-convergence submenu and no restart entry.
                var treeView = TreeViewReginWithGroup2;
                var item = this.VM.SelectItem;
                int sourceType = 0;
                if (item != null)
                {
                    sourceType = item.TreeNodeType;
                }
                var menu = new ContextMenu();

                var index = this.VM.MyBase.SelectedTab;

                switch (sourceType)
                {
                    case 1:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                        break;
                    case 2:
                    case 6:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                        if (index == 0)
                        {
                            menu.Items.Add(UIHelper.CreateMenuItem("快速播放", new RoutedEventHandler(this.VM.FastPlay)));
                            menu.Items.Add(UIHelper.CreateMenuItem("快速翻页播放", new RoutedEventHandler(this.VM.QuickPageFlippingPlayback)));
                        }
                        break;
                    case 3:

                        if (LivePatrol.IsPlayPatroling)
                        {
                            treeView.ContextMenu = null;
                            MessageBox.Show("轮巡模式下，不支持右键菜单.");
                            return;
                        }
                        //云存储回看
                        if (item?.deviceSource != 13)
                        {
                            menu.Items.Add(UIHelper.CreateMenuItem("查看云存", new RoutedEventHandler(this.VM.FindRecord)));
                            menu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", new RoutedEventHandler(this.VM.FindLocalRecord)));
                        }
                        if (item.IsAiBind)
                        {
                            menu.Items.Add(UIHelper.CreateMenuItem("查看已绑定的AI服务", new RoutedEventHandler(this.VM.ShowAiServicePackage)));
                        }
                        // Tab 2 here adds live video and coordinate adjustment for managers, but
                        // unlike the first tree it offers no restart entry.
                        if (index == 2)
                        {
                            var menuItem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                            menu.Items.Add(menuItem);

                            //实时视频
                            if (this.VM.SelectItem?.deviceSource != 13)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("实时视频", new RoutedEventHandler(this.VM.FindLive)));
                            }
                                
                            if (LoginUserModel.roleType == 4)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                            }
                            else 
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                            }
                            menu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                            if (LoginUserModel.isManagerRole)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("调整坐标", new RoutedEventHandler(this.VM.MotifyPoint)));
                            }
                                
                            // As in the first tree, each of the user's groups becomes a sub-item
                            // of "add to group" and calls VM.AddToGroup.
                            var groupDataList = GroupDataMgr.GetAllMyGroupDataList();
                            double maxLength = DeviceTreeFunction.GetMaxStringLong(groupDataList.Values.Select(t => t.groupName).ToList()) * (12.5 - 5) +
                                    (16);

                            foreach (var data in groupDataList)
                            {
                                MenuItem groupMenu = UIHelper.CreateMenuItem(data.Value.groupName,
                                    new RoutedEventHandler(VM.AddToGroup));
                                menuItem.Items.Add(groupMenu);
                            }
                        }
                        else
                        {
                            var menuItem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                            menu.Items.Add(menuItem);
                            if (LoginUserModel.roleType == 4)
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                            }
                            else 
                            {
                                menu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                            }
                            menu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                            var groupDataList = GroupDataMgr.GetAllMyGroupDataList();

                            double maxLength = DeviceTreeFunction.GetMaxStringLong(groupDataList.Values.Select(t => t.groupName).ToList()) * (12.5 - 5) +
                                    (16);

                            foreach (var data in groupDataList)
                            {
                                MenuItem groupMenu = UIHelper.CreateMenuItem(data.Value.groupName,
                                    new RoutedEventHandler(VM.AddToGroup));
                                menuItem.Items.Add(groupMenu);
                            }
                        }
                        break;
                    default:
                        menu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        break;
                }
                // The menu is stored on the second tree only, so the first tree's menu is
                // unaffected.
                treeView.ContextMenu = menu;
                treeView.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }


        /// <summary>
        /// Adds the group.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                // The create-group dialog opens only when the user has no groups; with one or more
                // groups this returns, and adding goes through the per-group sub-items instead.
                var myGroups = GroupDataMgr.GetAllMyGroupDataList();
                if (myGroups != null && myGroups.Count > 0)
                {
                    return;
                }
                // The dialog is shown modally on the UI thread through the dispatcher, so this
                // call blocks until the window closes.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    var addGroupWindow = new AddGroupCtrl()
                    {
                        Width = 580,
                        Height = 260,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    addGroupWindow.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        public void LocateTo(CameraItemVM itemVM)
        {
            // Only TreeViewItem containers that currently exist in the visual tree can be matched;
            // if the target has no generated container, nothing scrolls.
            var treeViewItemList = this.GetVisualChildCollection<TreeViewItem>();
            foreach (var item in treeViewItemList)
            {
                var viewItem = GetViewItem(item, itemVM);
                if (viewItem != null)
                {
                    // BringIntoView raises RequestBringIntoView; where
                    // TreeViewItem_RequestBringIntoView handles it, it takes effect only while the
                    // shared flag is set.
                    viewItem.BringIntoView();
                    // Stops at the first match, so a node bound in several places is located only
                    // at its first container.
                    return;
                }
            }
        }
        /// <summary>
        /// Depth-first search that matches by reference equality on DataContext, so an equal but
        /// distinct CameraItemVM instance is not found.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            var treeViewItemList = rootItem.GetVisualChildCollection<TreeViewItem>();
            foreach (var item in treeViewItemList)
            {
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                // Recurses into each non-matching child, so nested levels are searched before the
                // next sibling.
                if (item != null)
                {
                    var finditem = GetViewItem(item, targetItem);
                    if (finditem != null)
                    {
                        return finditem;
                    }
                }
            }
            // Null means no descendant of rootItem is bound to the target.
            return null;
        }

        private void CallbackGetCurrentSearchCamera(object cb)
        {
            // Only a visible instance answers, so a hidden copy of this control listening for the
            // same event does not invoke the callback.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            (cb as Action<CameraItemVM>).Invoke(this.VM.SelectItem);
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // Marshalled to the UI thread because the event may arrive from another thread; the
            // payload must be a bool or the cast throws inside the dispatcher call.
            Application.Current.Dispatcher.Invoke(delegate
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = ((bool)IsShow) ? Visibility.Visible : Visibility.Collapsed;
                    // The overlay is sized to the control's current rendered size, so it covers
                    // the whole control only at the moment the event fires.
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Console.WriteLine("ScrollViewer_PreviewMouseWheel");
            // The wheel input is copied into a new MouseWheel event and raised on the first tree,
            // so scrolling over the inner ScrollViewer moves that tree; the original preview event
            // is not marked handled.
            var forwardedArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            forwardedArgs.RoutedEvent = UIElement.MouseWheelEvent;
            forwardedArgs.Source = sender;
            TreeViewReginWithGroup.RaiseEvent(forwardedArgs);
        }

        /// <summary>
        /// NVR通道列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nvrChaRuImg_Click(object sender, RoutedEventArgs e)
        {
            // The node comes from the clicked button's DataContext, which is the row it sits on.
            var vm = (sender as CALVOTEC.Views.Controls.IconButton)?.DataContext as CameraItemVM;
            // No channel window opens when IsGbNvr is Visible for the node.
            if (vm == null || vm.IsGbNvr == Visibility.Visible)
            {
                return;
            }
            var nvrDeviceDetailWindow = new SettingPage.NVRDeviceDetailWindow(vm.id);
            // The NVR detail window is modal and is keyed only by the node's id.
            nvrDeviceDetailWindow.ShowDialog();
        }

        /// <summary>
        /// IOT设备列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_iot_Click(object sender, RoutedEventArgs e)
        {
            var vm = (sender as Button)?.DataContext as CameraItemVM;
            if (vm == null)
            {
                return;
            }
            // The IoT window receives the node's id, name and IsRelatedIot value, and is shown
            // modeless, so the tree stays usable while it is open.
            var iotWin = new Views.IOT.RelIotDeviceWindow(vm.id, vm.DisplayName, vm.IsRelatedIot);
            iotWin.Show();
        }
    }
}
