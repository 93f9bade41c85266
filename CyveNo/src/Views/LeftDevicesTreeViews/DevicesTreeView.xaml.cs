/*
 * Hosts the device tree. Every instance shares the singleton `DevicesTreeVM` as its `DataContext`.
 * Tree selection goes to `VM.SelectNode` and is republished through `SelectedNodeChanged`. A
 * double-click expands or plays the node. Right-click builds a context menu whose entries depend
 * on the selected node's `TreeNodeType` and on `VM.MyBase.CurrentPage`. The view model asks the
 * view to scroll to an item through `LocateTo`, which searches the realized `TreeViewItem`
 * containers. Two `EventMgr` events show the loading overlay or hide the tree.
 */
using DrareTra;
using CyveNo;
using CyveNo.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;
using CyveNo.Views;
using System.Windows.Media.Animation;
using CyveNo.Function;
using TELNERIO.VLCPlayerForm;
using IModelDataHandle;
using DrareTra.UserInfors;
using System.Net.NetworkInformation;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.CascadeTreeView;
using CALVOTEC.Views.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.Styles.Controls;
using DrareTra.Actions;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// Interaction logic for DevicesTreeView.xaml
    /// </summary>
    public partial class DevicesTreeView : UserControl
    {
        /// <summary>
        /// Raised after the view model has been told of the new selection. The argument is null
        /// when the selected value is not a `CameraItemVM`.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;

        /// <summary>
        /// 视图模型数据
        /// </summary>
        public DevicesTreeVM VM
        {
            get
            {
                return this.DataContext as DevicesTreeVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// 初始化视图界面
        /// </summary>
        public DevicesTreeView()
        {
            InitializeComponent();
            // The view model is a shared singleton, so this view appends `LocateTo` to its
            // `ScrollToItemActions`. Scroll requests coming from the view model then reach this
            // view.
            this.VM = DevicesTreeVM.GetInstance();
            this.VM.ScrollToItemActions.Add(LocateTo);
            TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            TreeViewReginWithGroup.MouseRightButtonUp += ContextMenu_MouseRight;
            TreeViewReginWithGroup.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
            EventMgr.AddListener(EventId.HideTreeViewReginWithGroup, HideTreeViewReginWithGroup);
        }

        /// <summary>
        /// 取消树形目录自动滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Automatic scrolling on selection or focus is cancelled unless
            // `ListVMAbstract.IsRequestBringIntoView` is set. In that case the request is allowed
            // through.
            if (ListVMAbstract.IsRequestBringIntoView)
            {
                return;
            }
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected value that is not a `CameraItemVM` becomes null. The null is passed to
            // both `SelectNode` and the event.
            var item = ((TreeView)sender).SelectedValue as CameraItemVM;
            VM.SelectNode(item);
            SelectedNodeChanged?.Invoke(item);
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            // The item is marked selected before the menu is built. `SelectedItemChanged`
            // therefore runs `VM.SelectNode` for the clicked node first, and the menu then reads
            // `VM.SelectItem`. Marking the event handled keeps it from bubbling to parent items.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                ContextMenu_MouseRight(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 双击树形目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The node under the current selection is passed to `ExpandOrPlayNode`, which may be
            // null as in the selection handler.
            var item = ((TreeView)sender).SelectedValue as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
         
        }

        //树形目录右键鼠标提示
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView TreeViewReginWithType = TreeViewReginWithGroup;
                // With no selected item, `TreeNodeType` stays 0 and the switch takes whichever
                // case matches 0.
                var item = VM.SelectItem;
                int TreeNodeType = 0;
                if (item != null)
                {
                    TreeNodeType = item.TreeNodeType;
                }

                ContextMenu cmSearch = new ContextMenu();
                string currenPage = VM.MyBase?.CurrentPage;

                // Menu height grows with the entry count. One entry is 40, two are 78, three are
                // 108 and four are 148. For example, a child node on "PreViewCtl" gets the refresh
                // pair plus fast play, giving 108.
                switch (TreeNodeType)
                {
                    case (int)DeviceTreeType.RootNode://根节点
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        cmSearch.Height = 78F;
                        break;
                    case (int)DeviceTreeType.ChildNode:
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", VM.RefreshCurrentNode));
                        cmSearch.Height = 78F;
                        //区域 
                        if (currenPage == "PreViewCtl")
                        {
                            cmSearch.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                            cmSearch.Height = 108F;
                        }
                        break;
                    case (int)DeviceTreeType.LeafNode:
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("查看云存", VM.FindRecord));
                        #region 电子地图叶子节点添加功能
                        // On "ElectronicMapPage", leaf nodes offer live video and device details.
                        // The coordinate adjustment entry is added only when
                        // `LoginUserModel.isManagerRole` is true.
                        if (currenPage == "ElectronicMapPage")
                        {
                            cmSearch.Items.Add(UIHelper.CreateMenuItem("实时视频", VM.FindLive));
                            cmSearch.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                            cmSearch.Height = 108F;
                            //新增经纬度调整 需要角色权限 角色是 管理员
                            if (LoginUserModel.isManagerRole)
                            {
                                cmSearch.Items.Add(UIHelper.CreateMenuItem("调整坐标", VM.MotifyPoint));
                                cmSearch.Height = 148F;
                            }
                        }
                        else
                        {
                            var menuItem = UIHelper.CreateMenuItem("添加到分组", new RoutedEventHandler(AddGroup));
                            cmSearch.Items.Add(menuItem);
                            cmSearch.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));

                            #region 
                            // Each of the user's groups becomes a sub-item of the add-to-group
                            // entry, and each sub-item is bound to `VM.AddToGroup`.
                            var myGroups = GroupDataMgr.GetAllMyGroupDataList();
                            double maxWidth = DeviceTreeFunction.GetMaxStringLong(myGroups.Values.Select(t => t.groupName).ToList()) * 7.5 + 16;
                            foreach (var group in myGroups)
                            {
                                var myGroupsSubMenuItem = UIHelper.CreateMenuItem(group.Value.groupName, VM.AddToGroup);
                                menuItem.Items.Add(myGroupsSubMenuItem);
                            }
#endregion

                            cmSearch.Height = 108F;
                        }
                        #endregion
                        break;
                    default:
                        cmSearch.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                        cmSearch.Height = 40F;
                        break;
                }
                TreeViewReginWithType.ContextMenu = cmSearch;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("右键菜单" + ex.Message, LogType.Error);
            }

        }

        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 新增
                // The add-group dialog opens only when the user has no groups, meaning the list is
                // null or empty. Otherwise this handler returns without doing anything.
                var myGroups = GroupDataMgr.GetAllMyGroupDataList();
                if (myGroups != null && myGroups.Count > 0)
                {
                    return;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加分组弹窗", () =>
                {
                    var addGroupCtrl = new AddGroupCtrl() { Width = 580, Height = 260, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    addGroupCtrl.ShowDialog();
                });
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("添加分组" + ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="itemVM"></param>
        public void LocateTo(CameraItemVM itemVM)
        {
            // Searches each realized `TreeViewItem` for the container whose `DataContext` is the
            // target, and brings the first match into view. Only containers that are already
            // generated can be found.
            foreach (var item in this.GetVisualChildCollection<TreeViewItem>())
            {
                var viewItem = GetViewItem(item, itemVM);
                if (null != viewItem)
                {
                    if (null == viewItem)
                    {
                        return;
                    }
                    viewItem.BringIntoView();
                    return;
                }
            }
        }

        public System.Windows.FrameworkElement GetViewItem(System.Windows.Controls.TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // Runs a depth-first search that compares data contexts by reference. A match at this
            // level is returned before descending. Otherwise each child's subtree is searched, and
            // the first hit is returned.
            foreach (var subItem in rootItem.GetVisualChildCollection<System.Windows.Controls.TreeViewItem>())
            {
                if (subItem.DataContext == targetItem)
                {
                    return subItem;
                }
                else if (null != subItem)
                {
                    var item = GetViewItem(subItem, targetItem);
                    if (null != item)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取加载目录树展示浮层显隐状态
        /// </summary>
        /// <param name="IsShow"></param>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {

            // The payload must be a boxed bool, and true shows the overlay. The overlay is also
            // resized to the tree's current actual size, so it covers the whole control.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载目录树数据浮层", () =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    uc_LoadingUserCtl.Visibility = ((bool)IsShow) ? Visibility.Visible : Visibility.Collapsed;
                    uc_LoadingUserCtl.Width = this.ActualWidth;
                    uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            });

        }

        private void HideTreeViewReginWithGroup(object hide)
        {
            // The payload must be a boxed bool, and true collapses the tree. Unlike the loading
            // handler, this sets `Visibility` directly without the UI helper, so it relies on
            // being triggered on the UI thread.
            TreeViewReginWithGroup.Visibility = (bool)hide ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
