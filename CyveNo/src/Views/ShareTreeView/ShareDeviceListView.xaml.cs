/*
 * Code-behind for the share device tree. It binds the control to the view model from
 * ShareDeviceListVM.GetInstance() and routes tree gestures to it. Selection updates the view model
 * and SelectedNodeChanged, a double click expands or plays the node, and a right click builds a
 * menu from the node type of VM.SelectItem. It also keeps shareDatePickerCtrl bound to the last
 * camera node selected, and shows the picker after a cloud record lookup from the menu succeeds. A
 * DeviceTreeLoading event toggles a loading overlay sized to the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Views.ShareTreeView
{
    /// <summary>
    /// 设备列表
    /// </summary>
    public partial class ShareDeviceListView : UserControl
    {
        /// <summary>
        /// Typed view of DataContext; it is null whenever DataContext is not a ShareDeviceListVM.
        /// </summary>
        public ShareDeviceListVM VM
        {
            get { return this.DataContext as ShareDeviceListVM; }
            set { this.DataContext = value; }
        }
        public ShareDeviceListView()
        {
            InitializeComponent();
            // Setting the view model here, ahead of any handler, keeps VM non-null in the handlers
            // unless DataContext is replaced later.
            this.VM = ShareDeviceListVM.GetInstance();
            this.TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            this.TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            //菜单选择回调
            this.TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            // The payload of DeviceTreeLoading must be a boxed bool, because
            // SetDeviceTreeLoadingVisibled casts it.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Listener registration on the view model is deferred to Loaded and skipped when VM is
            // null.
            this.VM?.AddListener();
        }
        /// <summary>
        /// 树形菜单选择变化,节点切换接收事件
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // Only camera nodes are handed to the date picker; selecting any other node leaves the
            // picker bound to the last camera selected.
            if (item?.TreeNodeType == (int)eTreeNodeType.TYPE_CAMERA)
            {
                shareDatePickerCtrl.VM = item;
            }
            // SelectNode runs after the picker update and subscribers are told last, with null
            // when no CameraItemVM is selected.
            this.VM.SelectNode(item);
            SelectedNodeChanged?.Invoke(item);
        }
        /// <summary>
        /// Marking the item selected raises SelectedItemChanged, so VM.SelectItem is current before
        /// the menu is built on a right press; Handled stops further bubbling.
        /// </summary>
        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TreeViewItem)sender).IsSelected = true;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }
        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            // A null SelectedValue, or one that is not a CameraItemVM, reaches ExpandOrPlayNode as
            // null.
            this.VM.ExpandOrPlayNode(item);
        }

        /// <summary>
        /// Builds a new ContextMenu on each call from the type of VM.SelectItem, with 0 standing
        /// for no selection so the default branch applies.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView tv = this.TreeViewReginWithGroup;
                var item = this.VM.SelectItem;
                int type = 0;
                if (item != null) type = item.TreeNodeType;
                ContextMenu cm = new ContextMenu();
                var content = this.VM.MyBase.SelectedTab;
                // Types 1 and 2 and the default branch give one refresh item at height 68; type 3
                // gives two items at height 108.
                switch (type)
                {
                    case 1:
                        cm.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", this.VM.RefreshTreeView));
                        cm.Height = 68;
                        break;
                    case 2:
                        cm.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", this.VM.RefreshTreeView));
                        cm.Height = 68;
                        break;
                    case 3:
                        // The picker is shown and rebound to the selected item only when
                        // FindRecord returns true; on false it keeps its current visibility and
                        // binding. sender and e come from the right click and are captured by the
                        // lambda.
                        cm.Items.Add(UIHelper.CreateMenuItem("查看云存", (s, a) => { if (this.VM.FindRecord(sender, e)) { shareDatePickerCtrl.Visibility = Visibility.Visible; shareDatePickerCtrl.VM = this.VM.SelectItem; } }));
                        cm.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                        cm.Height = 108;
                        break;
                    default:
                        cm.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", this.VM.RefreshTreeView));
                        cm.Height = 68;
                        break;
                }
                tv.ContextMenu = cm;
                // If the resource key is absent or is not a Style, the as cast sets Style to null.
                tv.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                // Failures are logged by message only; one thrown before the assignment above
                // leaves the earlier menu on the tree.
                DrareTra.Helpers.LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.LogFile, "", "");
            }
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // Invoke marshals to the UI thread and blocks the caller until the overlay is updated.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (this.uc_LoadingUserCtl != null)
                {
                    // A non-bool payload throws here; the overlay takes the control's current
                    // ActualWidth and ActualHeight on every toggle.
                    this.uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });
        }
    }
}
