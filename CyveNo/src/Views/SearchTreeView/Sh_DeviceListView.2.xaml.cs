/*
 * Shows the device and region tree bound to Sh_DeviceListVM and turns mouse input into VM calls. A
 * selection goes to SelectNode and out through SelectedNodeChanged, a double-click to
 * ExpandOrPlayNode, and a left press on a MoreLoad node to GetNextPage. A right-click builds a
 * context menu whose items depend on node type, the VM's selected tab and the user's role. The VM
 * calls LocateTo to scroll a node into view, and EventMgr events toggle the loading overlay and
 * let outside code ask for the selected camera.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using TELNERIO.VLCPlayerForm;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using CALVOTEC.Views.Controls;
using CyveNo.Views.IOT;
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
        /// Codes compared with CameraItemVM.TreeNodeType in the context menu switch; any other
        /// value, including 0 when nothing is selected, gets the one-item default menu.
        /// </summary>
        private const int NonGetData = 1;
        private const int RegionNode = 2;
        private const int DeviceNode = 3;

        public Sh_DeviceListVM VM
        {
            get { return DataContext as Sh_DeviceListVM; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Raised after each selection change; the item is null when the selected value is not a
        /// CameraItemVM.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        public Sh_DeviceListView()
        {
            InitializeComponent();
            // The VM comes from GetInstance rather than a new object, and each view built adds its
            // LocateTo to that VM's ScrollToItemActions so the VM can ask the view to scroll.
            this.VM = Sh_DeviceListVM.GetInstance();
            VM.ScrollToItemActions.Add(LocateTo);

            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;

            EventMgr.AddListener(Event.EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(Event.EventId.GetDeviceSearchCamera, CallbackGetCurrentSearchCamera);//查询外部调用，获取点击选中
        }


        /// <summary>
        /// Marking the request handled stops the enclosing ScrollViewer from scrolling, so items
        /// only scroll into view, whether from focus or from LocateTo, while
        /// ListVMAbstract.IsRequestBringIntoView is set.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (ListVMAbstract.IsRequestBringIntoView)
                return;
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraItemVM item = (sender as TreeView).SelectedValue as CameraItemVM;
            VM.SelectNode(item, "1");
            SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)//双击事件
        {
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)//按了左键
        {
            CameraItemVM item = null;
            // The press may land on a text element such as a Run, which is a
            // FrameworkContentElement rather than a FrameworkElement, so both are checked for the
            // node's DataContext.
            if (e.OriginalSource is FrameworkElement)
            {
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            if (item == null)
            {
                return;
            }
            // Only MoreLoad nodes react here, and only to a left press; other presses pass on to
            // normal selection handling.
            if (item.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.GetNextPage(item);
            }
        }

        /// <summary>
        /// Runs on the tree's right button up and from TreeViewItem_MouseDown on a right press.
        /// Each run builds a new menu that replaces the tree's ContextMenu, and errors are logged
        /// rather than thrown.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView treeView = this.TreeViewReginWithGroup;
                CameraItemVM item = VM.SelectItem;
                int nodeType = 0;
                if (item != null)
                {
                    nodeType = item.TreeNodeType;
                }

                ContextMenu contextMenu = new ContextMenu();

                // Tab 0 adds fast play to region nodes. On device nodes, tab 2 adds live view,
                // device info and, for managers, coordinate items, while any other tab adds the
                // group items.
                int curTab = VM.MyBase.SelectedTab;
                switch (nodeType)
                {
                    case NonGetData:
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(VM.RefreshTreeView)));
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(VM.RefreshCurrentNode)));

                        // Height is set explicitly: 60 for the one-item default menu, 91 for two
                        // items, and 131 when region nodes on tab 0 get a third.
                        contextMenu.Height = 91;
                        break;
                    case RegionNode:
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(VM.RefreshTreeView)));
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新当前节点", new RoutedEventHandler(VM.RefreshCurrentNode)));
                        contextMenu.Height = 91;
                        if (curTab == 0)
                        {
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("快速播放", new RoutedEventHandler(VM.FastPlay)));//快速播放
                            contextMenu.Height = 131;
                        }

                        break;
                    case DeviceNode:
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("查看云存", new RoutedEventHandler(VM.FindRecord)));
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("查看存储卡回看", new RoutedEventHandler(VM.FindLocalRecord)));
                        contextMenu.Height += 43;
                        if (curTab == 2)
                        {
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("实时视频", new RoutedEventHandler(VM.FindLive)));
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(VM.DeviceCascadingPermission)));
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(VM.DeviceDetail)));
                            contextMenu.Height += 43 * 2;
                            contextMenu.Height += 43;
                            if (LoginUserModel.isManagerRole)
                            {
                                contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("调整坐标", new RoutedEventHandler(VM.MotifyPoint)));
                                contextMenu.Height += 43;
                                contextMenu.Height -= 9;

                            }
                        }
                        else
                        {
                            // This item becomes a submenu, with one child per entry in myGroups
                            // labelled by groupName and wired to VM.AddToGroup.
                            MenuItem menuItemAddGroup = Function.UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(this.AddGroup));
                            contextMenu.Items.Add(menuItemAddGroup);
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("设备级联权限", new RoutedEventHandler(VM.DeviceCascadingPermission)));
                            contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("获取设备信息", new RoutedEventHandler(VM.DeviceDetail)));
                            Dictionary<string, MyGroupItem> myGroups = GroupDataMgr.GetAllMyGroupDataList();
                            List<string> groupNames = myGroups.Values.Select(o => o.groupName).ToList();
                            var length = DeviceTreeFunction.GetMaxStringLong(groupNames) * 7.5 + 16;

                            foreach (var groupEntry in myGroups)
                            {
                                MenuItem groupMenuItem = Function.UIHelper.CreateMenuItem(groupEntry.Value.groupName, new RoutedEventHandler(VM.AddToGroup));
                                menuItemAddGroup.Items.Add(groupMenuItem);
                            }

                            contextMenu.Height += 131;
                            contextMenu.Height += 43;
                        }
                        break;
                    default:
                        contextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(VM.RefreshTreeView)));
                        contextMenu.Height = 60;
                        break;
                }
                treeView.ContextMenu = contextMenu;
                // A missing key or a resource of another type leaves Style null.
                this.TreeViewReginWithGroup.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Returns early when at least one group exists, so the add group dialog opens only when
        /// the list is null or empty; the dialog runs modally on the UI dispatcher.
        /// </summary>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                Dictionary<string, MyGroupItem> myGroups = GroupDataMgr.GetAllMyGroupDataList();
                if (myGroups != null && myGroups.Count > 0)
                {
                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    AddGroupCtrl frmAddGroup = new AddGroupCtrl
                    {
                        Width = 580,
                        Height = 260,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    frmAddGroup.ShowDialog();

                });
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog(exception.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Stops at the first TreeViewItem under this view whose subtree holds a container for
        /// itemVM; a node with no container in the visual tree is not scrolled to.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            foreach (TreeViewItem item in VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(this))
            {
                var viewItem = GetViewItem(item, itemVM);
                if (viewItem != null)
                {
                    viewItem?.BringIntoView();
                    return;
                }
            }
        }

        /// <summary>
        /// Depth-first search that matches each TreeViewItem by reference on DataContext, then
        /// searches inside it, and returns null when nothing matches.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            foreach (TreeViewItem item in VisualTreeExtensions.GetVisualChildCollection<TreeViewItem>(rootItem))
            {
                if (item.DataContext == targetItem)
                {
                    return item;
                }
                if (item != null)
                {
                    var foundItem = GetViewItem(item, targetItem);
                    if (foundItem != null)
                    {
                        return foundItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 通过事件id调用此方法
        /// </summary>
        /// <param name="cb"></param>
        private void CallbackGetCurrentSearchCamera(object cb)
        {
            // Only a visible view answers. cb must be an Action<CameraItemVM>, or the as cast
            // yields null and Invoke throws.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            // 执行业务
            (cb as Action<CameraItemVM>).Invoke(VM.SelectItem);
        }

        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            // The change goes through the dispatcher so the event can be raised from any thread.
            // IsShow must be a boxed bool, and the overlay is sized to this control's current size
            // to cover it.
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

        // members carried over from Sh_DeviceListView.xaml.cs, a repeat of this class left out of the build

        private void nvrChaRuImg_Click(object sender, RoutedEventArgs e)
        {
            var data = (sender as IconButton).DataContext as CameraItemVM;
            if (data != null)
            {
                // The detail window opens modally only when IsGbNvr is 0; other values do nothing.
                if (data.IsGbNvr == 0)
                {
                    NVRDeviceDetailWindow nvrDeviceDetailWindow = new NVRDeviceDetailWindow(data.id);
                    nvrDeviceDetailWindow.ShowDialog();
                }
            }
        }

        private void btn_iot_Click(object sender, RoutedEventArgs e)
        {
            // The IoT window opens non-modally with the node's id, display name and IsRelatedIot,
            // so several can be open at once.
            var data = (sender as Button).DataContext as CameraItemVM;
            if (data == null)
                return;
            RelIotDeviceWindow relIotDeviceWindow = new RelIotDeviceWindow(data.id, data.DisplayName, data.IsRelatedIot);
            relIotDeviceWindow.Show();
        }
    }
}
