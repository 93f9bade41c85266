/*
 * Wires a WPF tree of CameraItemVM nodes to the shared Sh_DeviceListVM singleton, which supplies
 * the data context and handles selection, expansion, paging and every menu command. Mouse events
 * on the tree and its items update the selection and build a right-click menu. The menu's entries
 * depend on the node's TreeNodeType, the view model's SelectedTab, the device source and the user
 * role. EventMgr messages let other code toggle a loading overlay and ask this view for its
 * current camera. The view model can scroll the tree to an item through LocateTo.
 */
using CALVOTEC.Views.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.IOT;
using CyveNo.ViewModels;
using CyveNo.Views.SearchTreeView;
using CyveNo.Views.SettingPage;

namespace CyveNo.Views.SearchTreeView
{
    /// <summary>
    /// Sh_DeviceListView.xaml 的交互逻辑
    /// </summary>
    public partial class Sh_DeviceListView : UserControl
    {
        /// <summary>
        /// Reads and writes DataContext directly, so VM is null if the DataContext is replaced by
        /// anything other than a Sh_DeviceListVM.
        /// </summary>
        public Sh_DeviceListVM VM
        {
            get { return this.DataContext as Sh_DeviceListVM; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// 节点切换
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;

        public Sh_DeviceListView()
        {
            InitializeComponent();

            // The view model is a shared singleton, and LocateTo is added to its
            // ScrollToItemActions list, so the view model can scroll this view to a node.
            VM = Sh_DeviceListVM.GetInstance();
            VM.ScrollToItemActions.Add(LocateTo);
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            // The loading payload must be a boxed bool, and the search-camera payload an
            // Action<CameraItemVM>; see the two callbacks at the end of the class.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(EventId.GetDeviceSearchCamera, CallbackGetCurrentSearchCamera);
        }


        /// <summary>
        /// Marks the request handled, which stops the automatic scroll, unless
        /// ListVMAbstract.IsRequestBringIntoView is set. LocateTo's BringIntoView raises this same
        /// request, so it only scrolls while that flag is true.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (ListVMAbstract.IsRequestBringIntoView)
                return;
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedValue is cast with as, so a non-CameraItemVM selection still reaches
            // VM.SelectNode and the event as null.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            VM.SelectNode(item, "1");

            SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                // Only a right press is marked handled, so the bubbling MouseDown stops at the
                // item that was clicked.
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // Runs for a double-click anywhere on the tree and acts on the tree's current
            // selection, not on the element under the pointer.
            VM.ExpandOrPlayNode(item);
        }

        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
            // The original source may be a text element such as a Run, which is a
            // FrameworkContentElement rather than a FrameworkElement, so both cases are checked to
            // reach the bound node.
            if (e.OriginalSource is FrameworkElement)
            {
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            if (item != null)
            {
                // Only nodes whose TreeNodeType is 100 react. A left press on one asks the view
                // model for the next page; other nodes and buttons are ignored.
                if (item.TreeNodeType != 100)
                {
                    return;
                }
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    VM.GetNextPage(item);
                }

            }
        }

        /// <summary>
        /// Rebuilds the tree's whole ContextMenu from VM.SelectItem each time it runs. It is called
        /// from the item's right-button press and again from the tree's MouseRightButtonUp. Any
        /// exception is logged, and the menu stays as it was before the call.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var my_treeview = TreeViewReginWithGroup;
                CameraItemVM selectItem = VM.SelectItem;
                // Stays 0 when nothing is selected, which leads to the default branch with only
                // the refresh-tree entry.
                int treeNodeType = 0;
                if (selectItem != null)
                {
                    treeNodeType = selectItem.TreeNodeType;
                    // When CheckIsDisable returns false, no menu is built and the tree's
                    // ContextMenu is cleared.
                    if (!TreeDataManager.Instance().CheckIsDisable(selectItem))
                    {
                        my_treeview.ContextMenu = null;
                        return;
                    }
                }
                ContextMenu contextMenu = new ContextMenu();
                // SelectedTab decides extra entries: 0 adds the two fast-play commands for type 2
                // nodes, and 2 picks the larger device menu for type 3 nodes.
                var type = this.VM.MyBase.SelectedTab;
                switch (treeNodeType)
                {
                    case 1:
                        {
                            contextMenu.Items.Add((object)UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                            contextMenu.Items.Add((object)UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                        }
                        break;
                    case 2:
                        {
                            contextMenu.Items.Add((object)UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                            contextMenu.Items.Add((object)UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(this.VM.RefreshCurrentNode)));
                            if (type == 0)
                            {
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("快速播放", new RoutedEventHandler(this.VM.FastPlay)));
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("快速翻页播放", new RoutedEventHandler(this.VM.QuickPageFlippingPlayback)));
                            }
                        }
                        break;
                    case 3:
                        {
                            // In patrol mode a message is shown and the existing ContextMenu is
                            // cleared.
                            if (CyveNo.Live.LivePatrol.IsPlayPatroling)
                            {
                                my_treeview.ContextMenu = null;
                                CyveNo.ViewModels.MessageBox_Ext.Show("轮巡模式下，不支持右键菜单.");
                                return;
                            }
                            // Reduces to: show the video gathering submenu unless SourceTypeFlag
                            // is 1 and deviceSource is outside {4, 6, 7, 8, 11, 12, 20}. For
                            // example, flag 1 with source 5 hides it, flag 1 with source 6 shows
                            // it, and flag 0 with source 5 shows it.
                            if (this.VM.SelectItem.SourceTypeFlag != 1
                                && this.VM.SelectItem.deviceSource != 12
                                && this.VM.SelectItem.deviceSource != 6
                                && this.VM.SelectItem.deviceSource != 7
                                && this.VM.SelectItem.deviceSource != 8
                                && this.VM.SelectItem.deviceSource != 20
                                && this.VM.SelectItem.deviceSource != 11
                                && this.VM.SelectItem.deviceSource != 4
                                || (this.VM.SelectItem.deviceSource == 6
                                || this.VM.SelectItem.deviceSource == 7
                                || this.VM.SelectItem.deviceSource == 8
                                || this.VM.SelectItem.deviceSource == 20
                                || this.VM.SelectItem.deviceSource == 11
                                || this.VM.SelectItem.deviceSource == 4
                                || this.VM.SelectItem.deviceSource == 12)
                                )
                            {
                                //视频汇聚服务
                                MenuItem mushui = UIHelper.CreateMenuItem("视频汇聚服务", (ss, ee) =>
                                {

                                });
                                mushui.Items.Add((object)UIHelper.CreateMenuItem("套餐服务详情", new RoutedEventHandler(this.VM.OpenPackageDetail)));
                                if (this.VM.SelectItem.bindVideoGatherType == "2")
                                {
                                    // True when aiBindType is null or none of its comma-separated
                                    // parts equals "11". For example, "3,11" hides the entry,
                                    // while "3,110" splits into "3" and "110" and keeps it.
                                    if (this.VM.SelectItem.aiBindType != null && this.VM.SelectItem.aiBindType.Split(',').Contains("11") == false || this.VM.SelectItem.aiBindType == null)
                                    {
                                        mushui.Items.Add((object)UIHelper.CreateMenuItem("画面异常巡检", new RoutedEventHandler(this.VM.PatrolDBManagementDaily)));
                                    }
                                }
                                contextMenu.Items.Add((object)mushui);
                                // Adds an empty MenuItem styled as a separator after the submenu.
                                contextMenu.Items.Add((object)new MenuItem
                                {
                                    Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style
                                });
                            }
                            // Source 13 gets no cloud or memory-card playback entries, and no
                            // live-video entry on tab 2 either.
                            if (this.VM.SelectItem?.deviceSource != 13)
                            {
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("查看云存", new RoutedEventHandler(this.VM.FindRecord)));
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("查看存储卡回看", new RoutedEventHandler(this.VM.FindLocalRecord)));
                            }
                            // Reads the local selectItem captured at the start, which is the same
                            // object as VM.SelectItem at that point.
                            if (selectItem.IsAiBind)
                            {
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("查看已绑定的AI服务", new RoutedEventHandler(this.VM.ShowAiServicePackage)));
                            }
                            if (type == 2)
                            {
                                // The parent entry has its own AddGroup handler. It also gets one
                                // child per group, each bound to VM.AddToGroup, so the clicked
                                // group's MenuItem reaches the view model as the sender.
                                var AddGroupitem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                                contextMenu.Items.Add((object)AddGroupitem);
                                if (this.VM.SelectItem?.deviceSource != 13)
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("实时视频", new RoutedEventHandler(this.VM.FindLive)));
                                }
                                // A roleType of 4 gets the device permission entry; every other
                                // role gets the cascading permission entry instead.
                                if (LoginUserModel.roleType == 4)
                                {

                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                                }
                                else
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                                }
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                                // GetAllMyGroupDataList is treated as a dictionary here: its
                                // Values give the group names and each entry's Value supplies the
                                // child menu item text.
                                var groupList = GroupDataMgr.GetAllMyGroupDataList();
                                var maxStringLong = DeviceTreeFunction.GetMaxStringLong(groupList.Values.Select(t => t.groupName).ToList()) * 7.5 + 16;

                                foreach (var group in groupList)
                                {
                                    var item = UIHelper.CreateMenuItem(group.Value.groupName, new RoutedEventHandler(this.VM.AddToGroup));

                                    AddGroupitem.Items.Add((object)item);
                                }
                                var groupCount = groupList.Count;
                                // Only manager roles get the coordinate adjustment entry.
                                if (LoginUserModel.isManagerRole)
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("调整坐标", new RoutedEventHandler(this.VM.MotifyPoint)));
                                    contextMenu.Height = contextMenu.Height - 9;
                                }
                                // Device source 20 gets the restart entry.
                                if (selectItem.deviceSource == 20)
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备重启", new RoutedEventHandler(this.VM.DeviceReset)));
                                }
                            }
                            else
                            {
                                // Other tabs get the same group, permission, detail and restart
                                // entries, without live video or coordinate adjustment, with
                                // restart placed before the group children are filled.
                                var AddGroupitem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                                contextMenu.Items.Add((object)AddGroupitem);
                                if (LoginUserModel.roleType == 4)
                                {

                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备权限", new RoutedEventHandler(this.VM.DevicePermission)));
                                }
                                else
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(this.VM.DeviceCascadingPermission)));
                                }
                                contextMenu.Items.Add((object)UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(this.VM.DeviceDetail)));
                                if (selectItem.deviceSource == 20)
                                {
                                    contextMenu.Items.Add((object)UIHelper.CreateMenuItem("设备重启", new RoutedEventHandler(this.VM.DeviceReset)));
                                }
                                var groupList = GroupDataMgr.GetAllMyGroupDataList();
                                var maxStringLong = DeviceTreeFunction.GetMaxStringLong(groupList.Values.Select(t => t.groupName).ToList()) * 7.5 + 16;

                                foreach (var group in groupList)
                                {
                                    var item = UIHelper.CreateMenuItem(group.Value.groupName, new RoutedEventHandler(this.VM.AddToGroup));

                                    AddGroupitem.Items.Add((object)item);
                                }
                                var groupCount = groupList.Count;
                            }
                            break;
                        }
                    default:
                        {
                            contextMenu.Items.Add((object)UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(this.VM.RefreshTreeView)));
                        }
                        break;
                }
                // The menu belongs to the whole tree, not to one item, so each right-click
                // replaces what the previous one built.
                my_treeview.ContextMenu = contextMenu;
                my_treeview.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Opens the modal AddGroupCtrl only when the group list is null or empty. If any group
        /// exists it returns without showing anything, and the child entries built in
        /// ContextMenu_MouseRight are used instead.
        /// </summary>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                var items = GroupDataMgr.GetAllMyGroupDataList();
                if (items != null && items.Count > 0)
                {
                    return;
                }
                // Dispatcher.Invoke runs the dialog on the UI thread, and ShowDialog blocks until
                // the dialog closes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var ctrl = new AddGroupCtrl()
                    {
                        Width = 580,
                        Height = 260,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    ctrl.ShowDialog();
                }));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Searches each TreeViewItem container under this control and scrolls to the first match.
        /// A node with no generated container, such as one under a collapsed parent, cannot be
        /// found, and then nothing happens.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            var items = VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(this);

            foreach (var child in items)
            {
                var item = GetViewItem(child, itemVM);
                if (item != null)
                {
                    // Scrolling only happens while ListVMAbstract.IsRequestBringIntoView is true,
                    // because TreeViewItem_RequestBringIntoView handles the request otherwise.
                    item?.BringIntoView();
                    break;
                }
            }
        }


        /// <summary>
        /// Depth-first search that compares each container's DataContext to the target by
        /// reference. It recurses into each child before trying that child's siblings, and returns
        /// null when no match exists below rootItem.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            var items = VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(rootItem);
            foreach (var item in items)
            {
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                if (item != null)
                {
                    var target = GetViewItem(item, targetItem);
                    if (target != null)
                    {
                        return target;
                    }
                }
            }
            return null;
        }


        private void CallbackGetCurrentSearchCamera(object cb)
        {
            // Only a visible view answers the request, so a hidden view bound to the same
            // singleton view model never calls the callback.
            if (Visibility != Visibility.Visible) return;
            (cb as Action<CameraItemVM>).Invoke(VM.SelectItem);
        }


        /// <summary>
        /// The event may come from a non-UI thread, so the work is marshalled to the dispatcher.
        /// The payload is unboxed as bool, and the overlay is sized to this control's current
        /// ActualWidth and ActualHeight.
        /// </summary>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }

        private void nvrChaRuImg_Click(object sender, RoutedEventArgs e)
        {
            var data = (sender as IconButton).DataContext as CameraItemVM;
            if (data != null)
            {
                // The modal NVR detail window opens only for nodes whose IsGbNvr is 0; other
                // values do nothing.
                if (data.IsGbNvr == 0)
                {
                    NVRDeviceDetailWindow nvrDeviceDetailWindow = new NVRDeviceDetailWindow(data.id);
                    nvrDeviceDetailWindow.ShowDialog();
                }
            }
        }

        private void btn_iot_Click(object sender, RoutedEventArgs e)
        {
            var data = (sender as Button).DataContext as CameraItemVM;
            if (data == null)
                return;
            // Opened with Show rather than ShowDialog, so the window is modeless and the tree
            // stays usable. It receives the node's id, display name and IsRelatedIot flag.
            RelIotDeviceWindow relIotDeviceWindow = new RelIotDeviceWindow(data.id, data.DisplayName, data.IsRelatedIot);
            relIotDeviceWindow.Show();
        }
    }
}
