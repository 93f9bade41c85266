/*
 * A WPF user control that shows the device tree and takes its data from the view model returned by
 * CarAIDevicesTreeVM.GetInstance. The constructor binds that view model and registers LocateTo
 * with it, so the view model can ask the view to scroll to a node. Selection changes go first to
 * VM.SelectNode and then to SelectedNodeChanged subscribers. Double-clicks, and expansion of a
 * node that has no children yet, go to VM.ExpandOrPlayNode. Right-clicks rebuild the tree's
 * context menu from the selected node's TreeNodeType, and a DeviceTreeLoading event shows or hides
 * the loading overlay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Views.LeftDevicesTreeViews.Vms;
using static CyveNo.VM.MainWindowVM;
using TreeView = System.Windows.Controls.TreeView;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// CarAIDevicesTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class CarAIDevicesTreeView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Typed access to DataContext; the getter returns null if DataContext holds anything other
        /// than a CarAIDevicesTreeVM.
        /// </summary>
        public CyveNo.Views.LeftDevicesTreeViews.Vms.CarAIDevicesTreeVM VM
        {
            get
            {
                return this.DataContext as CyveNo.Views.LeftDevicesTreeViews.Vms.CarAIDevicesTreeVM;
            }
            set
            {
                this.DataContext = value;
            }
        }


        /// <summary>
        /// Raised after VM.SelectNode with the newly selected item, or with null when the selection
        /// is not a CameraItemVM.
        /// </summary>
        public event Action<ViewModels.CameraItemVM> SelectedNodeChanged;

        public CarAIDevicesTreeView()
        {
            InitializeComponent();
            // The view model must be assigned before the next line, because VM reads DataContext
            // and would otherwise be null.
            this.VM = CyveNo.Views.LeftDevicesTreeViews.Vms.CarAIDevicesTreeVM.GetInstance();
            this.VM.ScrollToItemActions.Add(this.LocateTo);
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            // The handler casts its argument to bool, so this event must be raised with a bool
            // payload.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        /// <summary>
        /// Marking the request handled stops WPF's automatic scrolling when an item asks to be
        /// brought into view; scrolling is allowed only while ListVMAbstract.IsRequestBringIntoView
        /// is set.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (CascadeTreeView.Vms.ListVMAbstract.IsRequestBringIntoView) return;

            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedValue is the bound data item; the 'as' casts yield null for anything that is
            // not a CameraItemVM, and that null is passed on unchanged.
            var source = (sender as TreeView).SelectedValue as ViewModels.CameraItemVM;

            this.VM.SelectNode(source);

            this.SelectedNodeChanged?.Invoke(source);
        }

       
        /// <summary>
        /// Selects the item under the mouse for any button, so a right-click targets the clicked
        /// node. For the right button it builds the menu at once and marks the event handled, so
        /// the bubbling event does not reach ancestor TreeViewItems and select them instead.
        /// </summary>
        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                this.ContextMenu_MouseRight(sender, e);

                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts on the tree's current selection rather than on the point clicked.
            var source = (sender as TreeView).SelectedValue as ViewModels.CameraItemVM;
            this.VM.ExpandOrPlayNode(source);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a routed event, so OriginalSource is the TreeViewItem that actually
            // expanded, even when the handler sits on the TreeView.
            var source = (e.OriginalSource as TreeViewItem)?.DataContext as ViewModels.CameraItemVM;


            // Only nodes that have no children yet are sent to ExpandOrPlayNode, so re-expanding a
            // node that is already filled does not reload it.
            if (source != null && source.Children.Count == 0)
            {
                this.VM.ExpandOrPlayNode(source);
            }
        }

        #region 右键菜单
        /// <summary>
        /// Builds a fresh menu on each call and replaces the tree's ContextMenu. Its entries depend
        /// on VM.SelectItem's TreeNodeType; when nothing is selected, type stays 0.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView treeView = this.TreeViewReginWithGroup;
                var itemVM = this.VM.SelectItem;

                var type = 0;
                if (itemVM != null)
                {
                    type = itemVM.TreeNodeType;
                }
                ContextMenu contextMenu = new ContextMenu();

                var selectTab = this.VM.MyBase.SelectedTab;
                switch (type)
                {
                    case (int)DeviceTreeType.RootNode:
                        MenuItem mm1_2 = CyveNo.Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView);
                        MenuItem mm1_3 = CyveNo.Function.UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode);

                        contextMenu.Items.Add(mm1_2);
                        contextMenu.Items.Add(mm1_3);

                        // The height is set by hand to fit the entries: 78 for two items, 40 for
                        // one.
                        contextMenu.Height = 78;
                        break;
                    case (int)DeviceTreeType.ChildNode:
                        MenuItem mm2_1 = CyveNo.Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView);
                        MenuItem mm2_2 = CyveNo.Function.UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode);

                        contextMenu.Items.Add(mm2_1);
                        contextMenu.Items.Add(mm2_2);
                        contextMenu.Height = 78;
                        break;
                    case (int)DeviceTreeType.LeafNode:
                        MenuItem mm3_1 = CyveNo.Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView);
                        MenuItem mm3_2 = CyveNo.Function.UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail);

                        contextMenu.Items.Add(mm3_1);
                        contextMenu.Items.Add(mm3_2);
                        contextMenu.Height = 78;
                        break;

                    default:
                        MenuItem mm0_1 = CyveNo.Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView);
                        contextMenu.Items.Add(mm0_1);
                        contextMenu.Height = 40;
                        break;
                }

                treeView.ContextMenu = contextMenu;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a menu-building error leaves the previous
                // menu in place.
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
                // The dialog opens only when GetAllMyGroupDataList returns null or an empty
                // collection; any existing group makes this a no-op.
                var dict = GroupDataMgr.GetAllMyGroupDataList();

                if (dict != null && dict.Count > 0)
                {
                    return;
                }
                // Dispatcher.Invoke runs the modal ShowDialog on the UI thread and blocks the
                // caller until the dialog closes.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    new AddGroupCtrl()
                    {
                        Width = 580,
                        Height = 260,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    }.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("添加分组:" + ex.Message, LogType.Error);
            }
        }
        #endregion


        /// <summary>
        ///  定位到目标节点
        /// </summary>
        /// <param name="itemVM">目标节点</param>
        public void LocateTo(ViewModels.CameraItemVM itemVM)
        {
            // Scans the TreeViewItems returned by GetVisualChildCollection and searches beneath
            // each one. It stops at the first match, so only the first container found is brought
            // into view. Only containers that exist in the visual tree can be found.
            foreach (var treeViewItem in this.GetVisualChildCollection<TreeViewItem>())
            {
                FrameworkElement frameworkElement = this.GetViewItem(treeViewItem, itemVM);
                if (frameworkElement != null)
                {
                    frameworkElement.BringIntoView();
                    break;
                }
            }
        }

        /// <summary>
        /// Depth-first search beneath rootItem that compares each descendant's DataContext with
        /// targetItem by reference. It returns the first matching container, or null when none is
        /// found.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, ViewModels.CameraItemVM targetItem)
        {
            foreach (var child in rootItem.GetVisualChildCollection<TreeViewItem>())
            {
                if (child.DataContext == targetItem)
                {
                    return child;
                }
                else if (child != null)
                {
                    var item = GetViewItem(child as TreeViewItem, targetItem);
                    if (item != null) return item;
                }
            }
            return null;
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // Marshals onto the UI dispatcher so the event may be raised from any thread. The cast
            // to bool throws for any other payload type.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {

                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // The overlay is sized to the control's current rendered size, so it covers
                    // the whole tree at the moment it is shown.
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });

        }
    }
}
