/*
 * Shows the shared-device tree and turns mouse input on it into calls on the ShareDeviceListVM
 * that GetInstance returns. Selection changes go to VM.SelectNode and out through
 * SelectedNodeChanged, double clicks go to VM.ExpandOrPlayNode, and right clicks rebuild the
 * tree's context menu from the selected node's type. A DeviceTreeLoading event from EventMgr shows
 * or hides the loading overlay.
 */
using IModelDataHandle.RunData;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.LeftDevicesTreeViews;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyveNo.Views.ShareTreeView
{
    /// <summary>
    /// ShareDeviceListView.xaml 的交互逻辑
    /// </summary>
    public partial class ShareDeviceListView : UserControl
    {
        /// <summary>
        /// Raised on every selection change, even when the new value is null or not a CameraItemVM,
        /// so handlers must accept null.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        public ShareDeviceListVM VM
        {
            get
            {
                return this.DataContext as ShareDeviceListVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public ShareDeviceListView()
        {
            InitializeComponent();
            // The VM property reads back this DataContext, so every handler below works on the
            // view model from ShareDeviceListVM.GetInstance.
            VM = ShareDeviceListVM.GetInstance();
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            // SetDeviceTreeLoadingVisibled casts the event payload to bool, so whoever raises
            // DeviceTreeLoading must pass a bool.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var device = (sender as TreeView).SelectedValue as CameraItemVM;
            // Only node type 3 is bound to the date picker; for other nodes the picker keeps its
            // previous item.
            if (device?.TreeNodeType == 3)
            {
                shareDatePickerCtrl.VM = device;
            }
            // SelectNode ignores null and type-99 nodes, so VM.SelectItem can keep an older node
            // while the event below still reports the new value.
            VM.SelectNode(device);
            //挂载属性监听事件
            SelectedNodeChanged?.Invoke(device);
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                // Marking the event handled stops the bubbling MouseDown from reaching enclosing
                // elements.
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeview = sender as TreeView;
            var item = treeview.SelectedValue as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var treeview = TreeViewReginWithGroup;
                var item = VM.SelectItem;

                // Zero means nothing is selected and falls to the default case, which gives the
                // refresh-only menu.
                var nodeType = 0;
                if (item != null)
                {
                    nodeType = item.TreeNodeType;
                }
                // A new menu is built on every call and replaces the tree's menu, so entries never
                // pile up; the heights 68 and 108 fit one and two entries.
                ContextMenu cmenu = new ContextMenu();
                var tab = VM.MyBase.SelectedTab;
                switch (nodeType)
                {
                    case 1:
                        cmenu.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", VM.RefreshTreeView));
                        cmenu.Height = 68;
                        break;
                    case 2:
                        cmenu.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", VM.RefreshTreeView));
                        cmenu.Height = 68;
                        break;
                    case 3:
                        {
                            cmenu.Items.Add(UIHelper.CreateMenuItem("查看云存", () =>
                            {
                                // FindRecord checks activation and the cloud-playback right on
                                // VM.SelectItem and shows its own message on failure; the picker
                                // is shown and bound only when it returns true.
                                if (VM.FindRecord(sender, e))
                                {
                                    shareDatePickerCtrl.Visibility = Visibility.Visible;
                                    shareDatePickerCtrl.VM = VM.SelectItem;
                                }
                            }));
                            cmenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                            cmenu.Height = 108;
                            break;
                        }
                    default:
                        cmenu.Items.Add(UIHelper.CreateMenuItem("刷新分享设备", VM.RefreshTreeView));
                        cmenu.Height = 68;
                        break;
                }
                treeview.ContextMenu = cmenu;
                // If CommonCMenuStyle is not an application resource, the lookup gives null and
                // the menu falls back to its default style.
                treeview.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // EventMgr may raise this off the UI thread, so the overlay is changed through the
            // dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = (bool)IsShow ? Visibility.Visible : Visibility.Collapsed;
                    // The overlay takes the control's current rendered size so it covers the whole
                    // tree.
                    uc_LoadingUserCtl.Width = ActualWidth;
                    uc_LoadingUserCtl.Height = ActualHeight;
                }
            }));
        }
    }
}
