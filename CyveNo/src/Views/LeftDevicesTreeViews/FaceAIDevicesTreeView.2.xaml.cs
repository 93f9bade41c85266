/*
 * Code-behind for the face-AI device tree. Its VM comes from FaceAIDevicesTreeVM.GetInstance
 * instead of being created here. Selection changes go to VM.SelectNode and are then re-raised
 * through SelectedNodeChanged. Expanding an item and double-clicking both call ExpandOrPlayNode.
 * Each right-click replaces the tree's ContextMenu with one built from the selected node's type.
 * LocateTo and the loading overlay work the same way as in the group tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// FaceAIDevicesTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class FaceAIDevicesTreeView : UserControl
    {
        /// <summary>
        /// Typed view over DataContext: it reads null when DataContext holds another type.
        /// </summary>
        public FaceAIDevicesTreeVM VM { get { return DataContext as FaceAIDevicesTreeVM; } set { DataContext = value; } }

        public FaceAIDevicesTreeView()
        {
            InitializeComponent();
            VM = FaceAIDevicesTreeVM.GetInstance();
            // Each constructed view adds its own LocateTo to the VM's ScrollToItemActions.
            VM.ScrollToItemActions.Add(LocateTo);
            this.TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            this.TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;

            //添加设备加载树监听事件
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        /// <summary>
        /// Raised after VM.SelectNode with the same item, which is null when the selection is
        /// cleared or is not a CameraItemVM.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (ListVMAbstract.IsRequestBringIntoView == true)
            {
                return;
            }
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = ((TreeView)sender).SelectedValue as CameraItemVM;
            VM.SelectNode(item);
            SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TreeViewItem)(sender)).IsSelected = true;
            // Only a right press rebuilds the menu and is marked handled. Left presses keep
            // routing so selection and double-click still work.
            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from nested items, so OriginalSource is the item actually
            // expanded. An item whose DataContext is not a CameraItemVM is passed on as null.
            var item = (e.OriginalSource as TreeViewItem)?.DataContext as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var node = this.TreeViewReginWithGroup;
                // There is no sender check here: a right-click on empty tree space still builds
                // the menu for the currently selected node.
                var item = this.VM.SelectItem;
                int type = 0;
                if (item != null)
                {
                    type = item.TreeNodeType;
                }
                ContextMenu cm = new ContextMenu();
                _ = this.VM.MyBase.SelectedTab;
                switch (type)
                {
                    case (int)GroupTreeNodeType.OranizationalNature:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                            // Two items are 39 each, giving 78. Organizational and group nodes get
                            // identical menus.
                            cm.Height = 78;
                        }
                        break;
                    case (int)GroupTreeNodeType.Group:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                            cm.Height = 78;
                        }
                        break;
                    case (int)GroupTreeNodeType.Device:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                            // One item gives a height of 40.
                            cm.Height = 40;
                        }
                        break;
                    default:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                            cm.Height = 40;
                        }
                        break;
                }

                // The menu is replaced on every call, so no items carry over.
                node.ContextMenu = cm;
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the earlier menu stays on the tree.
                LogHelper.WriteLog("右键菜单:" + ex.Message);
            }
        }

        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                var allGrupList = GroupDataMgr.GetAllMyGroupDataList();
                // The dialog opens only when GetAllMyGroupDataList returns null or an empty list.
                // If any group exists, the method does nothing.
                if (allGrupList != null && allGrupList.Count > 0)
                {
                    return;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加AI人脸分组弹窗", () => {

                    //弹出分组名称输入框
                    AddGroupCtrl modalWindow = new AddGroupCtrl();
                    modalWindow.Width = (double)580;
                    modalWindow.Height = (double)260;
                    modalWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    // ShowDialog is modal, so it blocks until the name dialog closes.
                    modalWindow.ShowDialog();
                    return;
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("添加分组:" + ex.Message);
            }
        }

        /// <summary>
        /// 跳转指定树节点
        /// </summary>
        /// <param name="itemVM"></param>
        public void LocateTo(CameraItemVM itemVM)
        {
            // Scrolls only to the first matching generated TreeViewItem. Collapsed or virtualized
            // nodes are not in the visual tree and cannot be located.
            var itemList = VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(this);
            foreach (var col in itemList)
            {
                var locateItem = GetViewItem(col, itemVM);
                if (locateItem != null)
                {
                    locateItem?.BringIntoView();
                    break;
                }
            }
        }
        /// <summary>
        /// Recursive depth-first search under rootItem. It matches by reference on DataContext and
        /// returns null when nothing below matches.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            var itemList = VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(rootItem);
            foreach (var item in itemList)
            {
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                else if (item != null)
                {
                    var resultItem = GetViewItem(item, targetItem);
                    if (resultItem != null)
                    {
                        return resultItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 设置加载人脸分组树数据
        /// </summary>
        /// <param name="IsShow"></param>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载人脸分组数据浮层", () =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    // A null or non-bool payload makes this unboxing throw. The overlay is sized
                    // to the control only as it is at this moment.
                    this.uc_LoadingUserCtl.Visibility = (bool)IsShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
                return;
            });
        }
    }
}
