/*
 * Hosts a searchable camera tree whose nodes are CameraItemVM objects held by a Sh_CascadeListVM,
 * which the constructor creates and sets as DataContext. Mouse input on the TreeView becomes
 * view-model calls: selection goes to SelectNode and then out through SelectedNodeChanged, a
 * double-click expands or plays a node, a left press on a next-page node fetches more rows, and a
 * right click builds a context menu from the selected node's type and the view model's selected
 * tab. The view model can ask the view to scroll to a node through LocateTo. Two EventMgr events
 * let other code show a loading overlay or read the current selection.
 */
using HandyControl.Controls;
using IModelDataHandle.RunData;
using Lierda.WPFHelper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.TipWindow;
using CyveNo.ViewModels;

namespace CyveNo.Views.SearchTreeView
{
    /// <summary>
    /// Sh_CascadeListView.xaml 的交互逻辑
    /// </summary>
    public partial class Sh_CascadeListView : UserControl
    {
        /// <summary>
        /// Raised after every selection change with the newly selected node, which is null when the
        /// selected value is not a CameraItemVM.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        /// <summary>
        /// Reads and writes DataContext directly, so VM is null if anything else puts an object of
        /// another type into DataContext.
        /// </summary>
        public Sh_CascadeListVM VM
        {
            get { return this.DataContext as Sh_CascadeListVM; }
            set { this.DataContext = value; }
        }
        public Sh_CascadeListView()
        {
            InitializeComponent();
            this.VM = new Sh_CascadeListVM();
            // Registers LocateTo so the view model can ask this view to scroll a node into view.
            this.VM.ScrollToItemActions.Add(LocateTo);

            //注册双击事件
            this.TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            //添加右键列表节点事件
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            //注册SelectedItemChanged事件
            this.TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            // The DeviceTreeLoading payload is unboxed as a bool in SetDeviceTreeLoadingVisibled,
            // and the GetMonitorSearchCamera payload is treated as an Action<CameraItemVM>
            // callback.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(EventId.GetMonitorSearchCamera,CallbackGetCurrentSearchCamera);
        }

        /// <summary>
        /// 目录树项的加载处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops WPF from scrolling the tree when an item this
            // handler is attached to is focused or selected, so such scrolling happens only while
            // the shared flag is true.
            if (ListVMAbstract.IsRequestBringIntoView == false)
            {
                e.Handled = true;
            }
        }
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The node goes to the view model first and to outside subscribers second, so
            // listeners run after SelectNode has been called.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            this.VM.SelectNode(item, "2");
            this.SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
            // A click can start on a text element such as a Run, which is a
            // FrameworkContentElement rather than a FrameworkElement, so both kinds are checked to
            // reach the bound node.
            if (e.OriginalSource is FrameworkElement)
            {
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            // Only paging placeholder nodes react here, and ordinary nodes are left to the normal
            // selection handling.
            if (item == null || item.TreeNodeType != TreeNodeTypeEnum.NextPage)
            {
                return;
            }
            // Right or middle presses on the placeholder do nothing.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            this.VM.GetNextPage(item);
        }

        /// <summary>
        /// 右键选中当前节点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            // Selecting first raises SelectedItemChanged, so the view model is handed the clicked
            // node before the menu is built from VM.SelectItem, and marking the event handled
            // stops it from bubbling further.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                this.ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }
        /// <summary>
        /// 双击打开/关闭节点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // A channel node is not played while RunDataMgr.convergeNum is negative. Instead the
            // tip dialog is shown through the async UI helper and the double-click ends there.
            if(item != null && item.TreeNodeType == TreeNodeTypeEnum.IP通道 && RunDataMgr.convergeNum < 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () => { CheckDeviceCountTip tip = new CheckDeviceCountTip(RunDataMgr.convergeNum); tip.ShowDialog(); });
                return;
            }
            // Any other node, including null when nothing is selected, is passed on for the view
            // model to expand or play.
            this.VM.ExpandOrPlayNode(item);
        }
        /// <summary>
        /// 右键菜单
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            // A new menu is built on every call from the view model's current selection, so its
            // items match the node last selected. Any exception is only logged, and the tree keeps
            // its previous menu.
            try
            {
                var list = TreeViewReginWithGroup;
                CameraItemVM item = this.VM.SelectItem;
                // With no selection itemType stays 0, which falls to the default branch with only
                // the refresh item.
                int itemType = 0;
                if (item != null)
                {
                    itemType = item.TreeNodeType;
                }
                //创建菜单
                ContextMenu noDeviceContextMenu = new ContextMenu();
                var selectedTab = this.VM.MyBase.SelectedTab;
                switch (itemType)
                {
                    case TreeNodeTypeEnum.服务器节点:
                        {
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                            //右键菜单中添加刷新当前服务器上的设备列表项
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                            // Two rows of 40 plus 11 padding gives a height of 91.
                            noDeviceContextMenu.Height = 40 * 2 + 11;
                        }
                        break;
                    // Nodes of type 2 get the same two refresh items, plus quick play when the
                    // view model's selected tab is 0, which raises the height from 91 to 131 for
                    // three rows.
                    case 2:
                        {
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                            //右键菜单中添加刷新当前服务器上的设备列表项
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                            noDeviceContextMenu.Height = 40 * 2 + 11;
                            if(selectedTab == 0)
                            {
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("快速播放",this.VM.FastPlay));
                                noDeviceContextMenu.Height = 40 * 3 + 11;
                            }
                        }
                        break;
                    case TreeNodeTypeEnum.IP通道:
                        {
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("查看云存", this.VM.FindRecord));
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", this.VM.FindLocalRecord));
                            noDeviceContextMenu.Height += 43;
                            // Tab 2 offers live view, cascade permission, device details and, for
                            // managers, coordinate editing, while other tabs offer adding to a
                            // group instead of live view.
                            if (selectedTab == 2)
                            {
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("实时视频", this.VM.FindLive));
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                noDeviceContextMenu.Height += (43 * (2));
                                noDeviceContextMenu.Height += 43;
                                if (LoginUserModel.isManagerRole == true)
                                {
                                    noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("调整坐标", this.VM.MotifyPoint));
                                    noDeviceContextMenu.Height += (43);
                                    noDeviceContextMenu.Height -= 9;
                                }
                            }
                            else
                            {
                                // Each existing group becomes a submenu entry wired to
                                // VM.AddToGroup, while the parent item's own click handler
                                // AddGroup only opens the create-group dialog.
                                MenuItem itemGroupAdd = UIHelper.CreateMenuItem("添加到分组", AddGroup);
                                noDeviceContextMenu.Items.Add(itemGroupAdd);
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                //分组树子节点处理
                                Dictionary<string, MyGroupItem> GroupMenuDict = GroupDataMgr.GetAllMyGroupDataList();
                                foreach (var item2 in GroupMenuDict)
                                {
                                    MenuItem tmp = UIHelper.CreateMenuItem(item2.Value.groupName, this.VM.AddToGroup);
                                    itemGroupAdd.Items.Add(tmp);
                                }
                                noDeviceContextMenu.Height += (40 * (3) + 11);
                                noDeviceContextMenu.Height += 43;
                            }
                        }
                        break;
                    default:
                        {
                            noDeviceContextMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                            // One row of 40 plus 20 gives a height of 60.
                            noDeviceContextMenu.Height = 40 + 20;
                        }
                        break;
                }
                // The menu is assigned to the TreeView itself, not to the item, and is styled from
                // the application-wide CommonCMenuStyle resource, which the cast turns into null
                // if that key is absent.
                list.ContextMenu = noDeviceContextMenu;
                list.ContextMenu.Style = System.Windows.Application.Current.Resources["CommonCMenuStyle"] as Style;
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
                var GroupDict = GroupDataMgr.GetAllMyGroupDataList();
                // The dialog opens only when the group list is null or empty. With any group
                // present this click does nothing, and the submenu entries handle adding.
                if (GroupDict != null && GroupDict.Count > 0)
                {
                    return;
                }
                // Runs through the dispatcher so the modal dialog is created on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AddGroupCtrl addgroup = new AddGroupCtrl();
                    addgroup.Width = 580;
                    addgroup.Height = 260;
                    addgroup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    addgroup.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }
        /// <summary>
        /// 配置列表选中项
        /// </summary>
        /// <param name="itemVM"></param>
        public void LocateTo(CameraItemVM itemVM)
        {
            // Checks each TreeViewItem found in this control's visual tree, stops at the first
            // match and scrolls it into view. A node with no container in the visual tree is not
            // found and nothing scrolls.
            foreach (var rootItem in this.GetVisualChildCollection<TreeViewItem>())
            {
                var viewItem = GetViewItem(rootItem, itemVM);
                if (viewItem != null)
                {
                    viewItem.BringIntoView();
                    break;
                }
            }
        }
        public System.Windows.FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // The search is depth-first: a match is found by comparing DataContext to the target
            // by reference, and otherwise the child's own descendants are searched before the next
            // sibling.
            foreach (var item in rootItem.GetVisualChildCollection<TreeViewItem>())
            {
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                else if (item != null)
                {
                    var rs = GetViewItem(item, targetItem);
                    if (rs != null)
                    {
                        return rs;
                    }
                }
            }
            return null;
        }

        private void CallbackGetCurrentSearchCamera(object cb)
        {
            // Only the visible instance answers, so a hidden copy of this view does not report its
            // selection to the requester.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            (cb as Action<CameraItemVM>).Invoke(this.VM.SelectItem);
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
           // The event may fire off the UI thread, so the overlay is updated through the
           // dispatcher and sized to the control's current rendered width and height.
           Application.Current.Dispatcher.Invoke(()=> {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = ((bool)IsShow) ? Visibility.Visible : Visibility.Collapsed;
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }
    }
}
