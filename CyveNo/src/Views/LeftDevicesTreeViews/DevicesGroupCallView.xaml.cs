/*
 * Code-behind for a WPF user control that shows a grouped device tree and hands most of its work
 * to a GroupsCallTreeVM. The constructor makes a new view model the DataContext, registers
 * LocateTo as a scroll callback, wires the tree and button events, and then calls Init. Selection,
 * double-click and expand events pass the tree's selected CameraItemVM to the view model. Each
 * right click rebuilds the context menu from the selected node's TreeNodeType, the patrol state
 * and the main window's current page. LocateTo searches the generated TreeViewItems to scroll a
 * given item into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Function;
using System.Windows.Controls.Primitives;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Live;
using DrareTra.Helpers;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// DevicesGroupCallView.xaml 的交互逻辑
    /// </summary>
    public partial class DevicesGroupCallView : UserControl
    {
        public GroupsCallTreeVM VM
        {
            // Returns null if DataContext has been set to anything other than a GroupsCallTreeVM,
            // and every handler below dereferences VM without checking.
            get { return DataContext as GroupsCallTreeVM; }
            set { DataContext = value; }
        }

        public DevicesGroupCallView()
        {
            InitializeComponent();
            VM = new GroupsCallTreeVM();
            // The view model calls the actions in this list when it wants the view to scroll to an
            // item; this control adds LocateTo and never removes it.
            this.VM.ScrollToItemActions.Add(LocateTo);

            myGroupTree.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            myGroupTree.MouseRightButtonUp += ContextMenu_MouseRight;
            addGroupBtn.Click += AddGroupBtn_Click;

            // Init is called last, once the view model is the DataContext and the scroll callback
            // and event handlers are in place.
            this.VM.Init();
        }

        /// <summary>
        /// 添加组名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            this.VM.AddGroup_Click(sender, e);
        }

        #region 监听事件

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // When the shared static flag is off, marking the request handled stops WPF from
            // scrolling automatically as items get focus or selection, so scrolling happens only
            // while the flag is set.
            if (ListVMAbstract.IsRequestBringIntoView)
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// 按组筛选的树形图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // item is null whenever the selected value is not a CameraItemVM, for example when
            // nothing is selected.
            this.VM.SelectNode(item, "1");
        }

        /// <summary>
        /// 一级节点 树形图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            if (e.ChangedButton == MouseButton.Right)
            {
                // Clearing the old menu first means that if ContextMenu_MouseRight returns early
                // or throws, no stale menu is opened below.
                myGroupTree.ContextMenu = null;
                ContextMenu_MouseRight(sender, e);
                // A new menu is attached to the tree on each right click and, when one was built, opened here directly.
                if (myGroupTree.ContextMenu != null)
                {
                    myGroupTree.ContextMenu.IsOpen = true;
                }
            }
            // Handling the event stops it from bubbling to enclosing TreeViewItems, so only the
            // innermost item under the pointer sets IsSelected.
            e.Handled = true;
        }

        /// <summary>
        /// 按组筛选的树形图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            this.VM.ExpandOrPlayNode(item);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {

            // This uses the tree's selected value rather than the node that was expanded, so the
            // two can differ.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            this.VM.ExpandOrPlayNode(item);
        }
        #endregion



        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView tv = this.myGroupTree;
                int nodeType = 0;

                // A click on empty tree space arrives with the tree itself as sender and keeps
                // nodeType 0, so the default refresh menu is shown; clicks that come through
                // TreeViewItem_MouseUp use the selected node's type.
                if (this.VM.SelectItem != null && sender != myGroupTree)
                {
                    nodeType = this.VM.SelectItem.TreeNodeType;
                }

                ContextMenu rightContextmenu = new ContextMenu();
                rightContextmenu.Style = this.Resources["contextMenu"] as Style;

                switch (nodeType)
                {

                    case 1:
                    case 2:
                        // Returning here leaves the tree with no menu, because the caller has
                        // already cleared it.
                        if (LivePatrol.IsPlayPatroling)
                        {
                            MessageBox_Ext.Show("轮巡模式下，不支持编辑分组.");
                            return;
                        }
                        rightContextmenu.Items.Add(UIHelper.CreateMenuItem("添加分组", new RoutedEventHandler(VM.AddGroup_Click)));
                        rightContextmenu.Items.Add(UIHelper.CreateMenuItem("更改组名", new RoutedEventHandler(VM.UpdateGroup_Click)));
                        rightContextmenu.Items.Add(UIHelper.CreateMenuItem("添加设备", new RoutedEventHandler(VM.AddDevice_Click)));
                        rightContextmenu.Items.Add(UIHelper.CreateMenuItem("删除分组", new RoutedEventHandler(VM.DelGroupData)));

                        // If the main window is not a RalleRel, the cast throws, and a null view
                        // model causes a NullReferenceException; both are caught and logged below.
                        CommonBase cb = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                        // A null CommonBase is treated the same as the preview page.
                        if (cb == null || cb?.CurrentPage == "PreViewCtl")
                        {
                            rightContextmenu.Items.Add(UIHelper.CreateMenuItem("快速播放", new RoutedEventHandler(VM.FastPlay)));
                            // Heights are fixed per item count: the four group items plus fast
                            // play make five items at 180, four items use 144, two use 78 and one
                            // uses 40.
                            rightContextmenu.Height = 180;
                        }
                        else if (cb?.CurrentPage == "TvWallCtrl")
                        {
                            if (LivePatrol.IsPlayPatroling)
                            {
                                rightContextmenu.Height = 144;
                            }
                            else
                            {
                                rightContextmenu.Items.Add(UIHelper.CreateMenuItem("一键上墙", new RoutedEventHandler(VM.OnKeyOnWall)));
                            }
                        }
                        else
                        {
                            rightContextmenu.Height = 144;
                        }
                        break;

                    case 3:

                        if (LivePatrol.IsPlayPatroling)
                        {
                            MessageBox_Ext.Show("轮巡模式下，不支持右键菜单.");
                            return;
                        }
                        else if (this.VM.SelectItem != null && this.VM.SelectItem.deviceSource == 13)
                        {
                            rightContextmenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(VM.DeviceDetail)));
                            rightContextmenu.Height = 40;
                        }
                        else
                        {
                            rightContextmenu.Items.Add(UIHelper.CreateMenuItem("查看云存", new RoutedEventHandler(VM.FindRecord)));
                            rightContextmenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(VM.DeviceDetail)));
                            rightContextmenu.Height = 78;
                        }

                        break;
                    default:
                        rightContextmenu.Items.Add(UIHelper.CreateMenuItem("刷新整个分组", new RoutedEventHandler(VM.RefreshTreeView)));
                        rightContextmenu.Height = 40;
                        break;
                }
                // The menu is only attached here; the callers open it, either explicitly or
                // through WPF's own right-click handling.
                tv.ContextMenu = rightContextmenu;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the tree keeps whatever menu it had
                // before this call.
                LogHelper.WriteLog(" 右键菜单:" + ex.Message);
            }
        }

        /// <summary>
        /// 查找选中项(如果它已经在树中的话)，然后将其滚动在视图中
        /// </summary>
        /// <param name="itemVM">选中项</param>
        public void LocateTo(CameraItemVM itemVM)
        {
            // Only TreeViewItems that have already been generated in the visual tree are searched,
            // so an item that is not generated is not found and nothing scrolls.
            foreach (var item in this.GetVisualChildCollection<TreeViewItem>())
            {
                var treeViewItem = GetViewItem(item, itemVM);
                if (treeViewItem != null)
                {
                    // Stops after the first match, so only one item is brought into view.
                    treeViewItem?.BringIntoView();
                    return;
                }
            }
        }

        /// <summary>
        /// 获取当前选中的Item
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="targetItem"></param>
        /// <returns></returns>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            foreach (var item in rootItem.GetVisualChildCollection<TreeViewItem>())
            {

                // Items are matched by comparing the TreeViewItem's DataContext against the target
                // view model.
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                if (item != null)
                {
                    // The search recurses depth-first into each child and returns the first match
                    // found under it.
                    var treeViewItem = GetViewItem(item, targetItem);
                    if (treeViewItem != null)
                    {
                        return treeViewItem;
                    }
                }
            }
            // Null signals that no visual item under rootItem is bound to targetItem.
            return null;
        }
    }
}
