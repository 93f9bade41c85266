/*
 * Code-behind for a face-AI device tree bound to a shared view model. It registers LocateTo with
 * the view model so the view model can ask the view to scroll to an item. Selection, double-click
 * and expand are forwarded to the view model, a right click builds a context menu chosen by the
 * selected node's type, and a DeviceTreeLoading event shows or hides a loading overlay.
 */
using HandyControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyveNo.Function;
using CyveNo.Styles.Controls;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Event;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    public partial class FaceAIDevicesTreeView : UserControl
    {
        /// <summary>
        /// The view model is stored as the DataContext, so the getter returns null if the
        /// DataContext holds another type.
        /// </summary>
        public ViewModels.FaceAIDevicesTreeVM VM { get => this.DataContext as ViewModels.FaceAIDevicesTreeVM; set => this.DataContext = value; }

        public event Action<ViewModels.CameraItemVM> SelectedNodeChanged;

        public FaceAIDevicesTreeView()
        {
            InitializeComponent();
            VM = ViewModels.FaceAIDevicesTreeVM.GetInstance();
            // The view model is one shared instance, so every view constructed adds its own
            // LocateTo to the same list.
            VM.ScrollToItemActions.Add(LocateTo);
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            DrareTra.Event.EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops WPF's automatic scrolling when an item is selected
            // or focused, unless ListVMAbstract.IsRequestBringIntoView is set.
            if (ListVMAbstract.IsRequestBringIntoView) { return; }
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A missing or non-CameraItemVM selection passes null to both SelectNode and
            // SelectedNodeChanged.
            var vm = (sender as TreeView).SelectedValue as ViewModels.CameraItemVM;
            this.VM.SelectNode(vm);
            SelectedNodeChanged?.Invoke(vm);
        }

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
            var vm = (sender as TreeView).SelectedValue as ViewModels.CameraItemVM;
            this.VM.ExpandOrPlayNode(vm);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding a node and double-clicking it both go through ExpandOrPlayNode.
            var vm = (e.OriginalSource as TreeViewItem)?.DataContext as ViewModels.CameraItemVM;
            this.VM.ExpandOrPlayNode(vm);
        }

        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var treeView = TreeViewReginWithGroup;

                // With no selected item, treeNodeType stays 0 and is matched against the cases
                // like any other value.
                var vm = this.VM.SelectItem;
                int treeNodeType = 0;
                if (vm != null) treeNodeType = vm.TreeNodeType;
                System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
                switch (treeNodeType)
                {
                    case (int)DeviceTreeType.RootNode:
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                        // The menu height is fixed by item count: 78 for two items and 40 for one.
                        cm.Height = 78;
                        break;
                    case (int)DeviceTreeType.ChildNode:
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                        cm.Height = 78;
                        break;
                    case (int)DeviceTreeType.LeafNode:
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                        cm.Height = 40;
                        break;
                    default:
                        cm.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                        cm.Height = 40;
                        break;
                }


                // The menu is attached to the tree rather than shown here, and any exception is
                // only logged.
                treeView.ContextMenu = cm;

            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("右键菜单:" + ex.Message);
            }
        }

        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                var _MyGroups = GroupDataMgr.GetAllMyGroupDataList();
                // The dialog opens only when no groups exist; if any group is returned, nothing
                // happens.
                if (_MyGroups != null && _MyGroups.Count > 0) { return; }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加AI人脸分组弹窗", () =>
                {
                    var addGroupCtrl = new AddGroupCtrl()
                    {
                        Width = 580,
                        Height = 260,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    addGroupCtrl.ShowDialog();
                });

            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("添加分组:" + ex.Message);
            }
        }

        public void LocateTo(ViewModels.CameraItemVM itemVM)
        {
            // Searches depth-first from each top-level container and scrolls to the first match.
            // Only containers present in the visual tree can be found.
            var treeViewItems = this.GetVisualChildCollection<TreeViewItem>();
            foreach (TreeViewItem item in treeViewItems)
            {
                //这里传入TreeViewItem  
                var view = GetViewItem(item, itemVM);
                if (view != null)
                {
                    view?.BringIntoView();
                    return;
                }
            }

        }
        public FrameworkElement GetViewItem(TreeViewItem rootItem, ViewModels.CameraItemVM targetItem)
        {
            var treeViewItems = rootItem.GetVisualChildCollection<TreeViewItem>();
            foreach (TreeViewItem item in treeViewItems)
            {
                // Matching uses reference equality on DataContext; otherwise the search recurses
                // into that item's own children.
                if (item.DataContext == targetItem) return item;
                if (item != null)
                {
                    var view = GetViewItem(item, targetItem);
                    if (view != null) { return view; }
                }
            }

            return null;
        }
        /// <summary>
        /// 设置加载人脸分组浮层显示
        /// </summary>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // The argument is cast to bool, and the overlay is resized to the control's current
            // actual size every time it is toggled.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载人脸分组数据浮层", () =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }
    }
}
