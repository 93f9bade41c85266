/*
 * Code-behind for a device tree control whose DataContext is the shared CarCaptureAIDevicesTreeVM
 * returned by GetInstance. The constructor wires selection, double-click and right-click on the
 * tree, and registers LocateTo in the view model's ScrollToItemActions so the view model can ask
 * this view to scroll a node into sight. A selection change goes first to VM.SelectNode and then
 * to SelectedNodeChanged subscribers, and a double-click goes to VM.ExpandOrPlayNode. The context
 * menu is rebuilt from the selected node's TreeNodeType on each right-click. A DeviceTreeLoading
 * event listener shows or hides a loading overlay sized to the control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.LeftDevicesTreeViews.Vms;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// CarCaptureAIDevicesTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class CarCaptureAIDevicesTreeView : UserControl
    {
        //树选中节点改变的事件
        public event Action<CameraItemVM> SelectedNodeChanged;
        /// <summary>
        /// Reads and writes DataContext directly, so it returns null if the DataContext is ever set
        /// to an object of another type.
        /// </summary>
        public CarCaptureAIDevicesTreeVM VM
        {
            get { return this.DataContext as CarCaptureAIDevicesTreeVM; }
            set { this.DataContext = value; }
        }

        public CarCaptureAIDevicesTreeView()
        {
            InitializeComponent();

            // Every instance of this control shares one view model, and each constructor call
            // appends another LocateTo to that model's ScrollToItemActions.
            this.VM = CarCaptureAIDevicesTreeVM.GetInstance();
            this.VM.ScrollToItemActions.Add(LocateTo);
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged; ;
            //添加加载事件
            DrareTra.Event.EventMgr.AddListener(EventId.DeviceTreeLoading, this.SetDeviceTreeLoadingVisibled);
        }

        /// <summary>
        /// The request is left unhandled, so the tree scrolls, only while
        /// ListVMAbstract.IsRequestBringIntoView is true. Otherwise marking it handled keeps the
        /// scroll viewer from jumping whenever an item is selected or focused.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {

            //快速跳转的时候不要滚动树，会很卡，那因为加入了树必须滚动，否则会拿不到对应的treeviewitem对象
            if (ListVMAbstract.IsRequestBringIntoView)
            {
                return; //快速跳转中，要滚动的 
            }
            e.Handled = true; //不处理、不滚动
        }
        /// <summary>
        /// 选择设备节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedValue is null when nothing is selected or the node is not a CameraItemVM;
            // that null still goes to SelectNode and to the subscribers.
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;

            this.VM.SelectNode(selectItem);
            if (SelectedNodeChanged != null)
                SelectedNodeChanged(selectItem);
        }

        /// <summary>
        /// 选择TreeView子项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;

            // Setting IsSelected first raises SelectedItemChanged, so the selection handler has
            // already run when the menu is built. The event is then marked handled so it stops
            // bubbling.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts on the tree's current selection, not necessarily the item under the pointer.
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;

            this.VM.ExpandOrPlayNode(selectItem);
        }
        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView treeView = this.TreeViewReginWithGroup;
                CameraItemVM item = this.VM.SelectItem;
                // Stays 0 when nothing is selected, and the switch then takes whichever branch
                // matches 0.
                int nodeType = 0;
                if (item != null)
                {
                    nodeType = item.TreeNodeType;
                }
                System.Windows.Controls.ContextMenu treeMenu = new System.Windows.Controls.ContextMenu();
                var vm = this.VM.MyBase.SelectedTab;
                switch (nodeType)
                {
                    case (int)DeviceTreeType.RootNode: //区域
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        // Each height is fixed by hand: 78 for two entries, 40 for one.
                        treeMenu.Height = 78;
                        break;
                    case (int)DeviceTreeType.ChildNode: //区域
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        treeMenu.Height = 78;
                        break;
                    case (int)DeviceTreeType.LeafNode:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                        treeMenu.Height = 78;
                        break;
                    // Reached for any node type without its own case, giving only the
                    // refresh-whole-tree entry.
                    default:
                        //空白处右键菜单
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        treeMenu.Height = 40;
                        break;
                }
                // The new menu replaces the one the tree held before; if anything above throws,
                // the old menu stays and the error is only logged.
                treeView.ContextMenu = treeMenu;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("右键菜单:" + ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {

                // When any group already exists the dialog is not opened; a null or empty
                // dictionary lets it open.
                Dictionary<string, MyGroupItem> groupDict = GroupDataMgr.GetAllMyGroupDataList();

                //如果有数据不显示分组
                if (groupDict != null && groupDict.Count > 0)
                {
                    return;
                }
                // Dispatcher.Invoke runs the modal dialog on the UI thread and blocks the caller
                // until the dialog closes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    AddGroupCtrl addGroupCtrl = new AddGroupCtrl() { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    addGroupCtrl.ShowDialog();
                }));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("添加分组:" + ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Called through VM.ScrollToItemActions. It walks the TreeViewItems in the visual tree,
        /// searches each one's subtree with GetViewItem, and scrolls the first match into view.
        /// Only nodes whose containers have been generated can be found; if none matches, nothing
        /// scrolls.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            //1、获取当前控件下所有游览树子项的  TreeViewItem 集合
            List<TreeViewItem> treeViewItems = this.GetVisualChildCollection<TreeViewItem>();
            //2、筛选出是 StackControl对应的终点  TreeViewItem 对象
            foreach (var rootItem in treeViewItems)
            {
                //3、递归方式查找 与  StackControl 绑定的游览树子项
                System.Windows.FrameworkElement ViewItem = this.GetViewItem(rootItem, itemVM);
                // BringIntoView raises RequestBringIntoView, which
                // TreeViewItem_RequestBringIntoView lets through only while
                // ListVMAbstract.IsRequestBringIntoView is true.
                if (ViewItem != null)
                {
                    //找到对应的游览树子项后，将游览树滚动到该树所在的位置
                    ViewItem?.BringIntoView();
                    break;
                }
            }
        }

        #region 递归查找传入项


        /// <summary>
        /// 从列表中递归查找与 itemVM 绑定的 TreeViewItem 对象
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="targetItem"></param>
        /// <returns></returns>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // Depth-first search that compares DataContext by reference, so the caller must pass
            // the same CameraItemVM instance that the tree binds, not an equal copy. It returns
            // null when nothing in the subtree matches.
            List<TreeViewItem> items = rootItem.GetVisualChildCollection<TreeViewItem>();
            foreach (var child in items)
            {
                if (child.DataContext == targetItem)
                {
                    return child;
                }
                else
                {
                    if (child != null)
                    {
                        System.Windows.FrameworkElement item = GetViewItem(child, targetItem);
                        if (item != null)
                            return item;
                    }
                }
            }

            return null;
        }
        #endregion

        #region 监听是否显示加载
        /// <summary>
        /// The event payload must be a bool or the cast throws. Dispatcher.Invoke lets the event
        /// arrive from any thread. The overlay takes the control's size at that moment and does not
        /// follow later resizes.
        /// </summary>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (this.uc_LoadingUserCtl != null)
                {
                    this.uc_LoadingUserCtl.Visibility = ((bool)IsShow) ? Visibility.Visible : Visibility.Collapsed;
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            }));
        }
        #endregion
    }
}
