/*
 * Code-behind for a WPF user control that shows a device tree bound to the view model returned by
 * DeviceListVM.GetInstance. Tree events feed that view model: a selection change calls
 * VM.SelectNode with "1" and re-raises SelectedNodeChanged, a double click always goes to
 * ExpandOrPlayNode, and a left press on a type 100 node fetches its next page. A right click
 * rebuilds the tree's context menu from the selected node's type and the current page. LocateTo,
 * added to the view model's ScrollToItemActions, scrolls a node's container into view, and the
 * DeviceTreeLoading event shows or hides a loading overlay.
 */
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// DeviceListView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceListView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised after each selection change, once VM.SelectNode has run, with the selected
        /// CameraItemVM, or with null when there is none.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        /// <summary>
        /// Returns null if DataContext holds anything other than a DeviceListVM, and the handlers
        /// below would then throw on VM.
        /// </summary>
        public DeviceListVM VM
        {
            get
            {
                return this.DataContext as DeviceListVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public DeviceListView()
        {
            this.InitializeComponent();
            // The view model comes from GetInstance rather than being constructed here. Each view
            // built this way adds its own LocateTo to that object's ScrollToItemActions.
            this.VM = DeviceListVM.GetInstance();
            this.VM.ScrollToItemActions.Add(this.LocateTo);
            this.TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            this.TreeViewReginWithGroup.MouseRightButtonUp += this.ContextMenu_MouseRight;

            this.TreeViewReginWithGroup.SelectedItemChanged += this.TreeViewReginWithGroup_SelectedItemChanged;
            // The payload of this event must be a bool; see SetDeviceTreeLoadingVisibled.
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        #region 树形菜单

        /// <summary>
        /// Selecting or focusing a TreeViewItem raises RequestBringIntoView and scrolls the tree.
        /// Marking it handled suppresses the scroll unless ListVMAbstract.IsRequestBringIntoView is
        /// set.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (!ListVMAbstract.IsRequestBringIntoView)
            {
                e.Handled = true; //阻止触发
            }
        }
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedValue is cast with as, so a cleared or foreign selection reaches SelectNode
            // and subscribers as null.
            CameraItemVM item = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;

            VM.SelectNode(item, "1");
            if (SelectedNodeChanged != null)
            {
                SelectedNodeChanged.Invoke(item);
            }
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as System.Windows.Controls.TreeViewItem).IsSelected = true; //手动选择

            // Selection is forced above because WPF does not select on a right press. Setting
            // IsSelected raises SelectedItemChanged first, so the menu below is built after
            // VM.SelectNode has seen the new item.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                this.ContextMenu_MouseRight(sender, e);
                // Handled keeps the press from bubbling to ancestor items that may share this
                // handler and would otherwise select themselves.
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Unlike the cascade view, there is no node type or count check, and a null selection
            // is passed to ExpandOrPlayNode as is.
            CameraItemVM item = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;
            this.VM.ExpandOrPlayNode(item);
        }

        #region  右键

        /// <summary>
        /// Replaces the tree's context menu on each right click with one matching VM.SelectItem's
        /// TreeNodeType and VM.MyBase.CurrentPage. Exceptions are logged by message and leave the
        /// previous menu attached.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeView tempTemp = TreeViewReginWithGroup;
                CameraItemVM selectTemp = this.VM.SelectItem;


                // A node flagged isDisable == 1 gets no menu and shows the count tip window
                // instead.
                if (selectTemp != null && selectTemp.isDisable == 1)
                {
                    tempTemp.ContextMenu = null;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () =>
                    {
                        TipWindow.CheckDeviceCountTip checkDeviceCount = new TipWindow.CheckDeviceCountTip(IModelDataHandle.RunData.RunDataMgr.convergeNum);
                        checkDeviceCount.ShowDialog();
                    });
                }
                else
                {
                    // No selection leaves the type at 0, which reaches the default case with only
                    // a tree refresh.
                    int tempV = 0;
                    if (selectTemp != null)
                    {
                        tempV = selectTemp.TreeNodeType;
                    }

                    System.Windows.Controls.ContextMenu tempMenu = new System.Windows.Controls.ContextMenu();
                    String currentTag = VM.MyBase.CurrentPage;
                    switch (tempV)
                    {
                        case 1:
                            #region  节点类型1

                            {
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                                // Fixed height for two items: 48*2 = 96.
                                tempMenu.Height = 48 * 2;

                            }
                            #endregion
                            break;
                        case 2:
                            #region  节点类型2

                            {
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                                tempMenu.Height = 48 * 2;
                                //只在预览页面出现
                                if (currentTag == "PreViewCtl")
                                {
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", this.VM.FastPlay));

                                    // With the fast-play item on the preview page, the height
                                    // becomes 48*2+32+1 = 129.
                                    tempMenu.Height = 48 * 2 + 32 + 1;
                                }
                            }
                            #endregion

                            break;
                        case 3:
                            #region  节点类型3

                            {
                                // Height is summed per item. On ElectronicMapPage as a manager:
                                // 43+43+43+77+43-9 = 240, and without the manager role: 206. On
                                // other pages: 43+43+43+43+34 = 206.
                                tempMenu.Height = 0;

                                #region  不同页面的菜单选项

                                tempMenu.Items.Add(UIHelper.CreateMenuItem("查看云存", this.VM.FindRecord));
                                tempMenu.Height += 43;
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", this.VM.FindLocalRecord));
                                #endregion
                                tempMenu.Height += 43;
                                if (currentTag == "ElectronicMapPage")
                                {
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("实时视频", this.VM.FindLive));
                                    tempMenu.Height += 43;

                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                    tempMenu.Height += 77;
                                    // The coordinate adjustment entry is added only for manager
                                    // roles.
                                    if (LoginUserModel.isManagerRole)
                                    {
                                        tempMenu.Items.Add(UIHelper.CreateMenuItem("调整坐标", VM.MotifyPoint));
                                        tempMenu.Height += 43;
                                        tempMenu.Height -= 9;
                                    }
                                }
                                else
                                {
                                    // Parent entry that runs AddGroup on click and holds one child
                                    // per group, each running VM.AddToGroup.
                                    MenuItem item = UIHelper.CreateMenuItem("添加到分组", AddGroup);
                                    tempMenu.Items.Add(item);
                                    tempMenu.Height += 43;

                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                    tempMenu.Height += 43;

                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                    tempMenu.Height += 34;

                                    // Read on every right click, so new groups show up at once. No
                                    // groups means an empty submenu. A null result throws in the
                                    // Select below and is caught, leaving the older menu.
                                    var temp = GroupDataMgr.GetAllMyGroupDataList();
                                    var maxCount = DeviceTreeFunction.GetMaxStringLong(temp.Values.Select(t => t.groupName).ToList()) * 7.5 + 16;
                                    foreach (var obj in temp)
                                    {
                                        MenuItem itemChild = UIHelper.CreateMenuItem(obj.Value.groupName, this.VM.AddToGroup);
                                        item.Items.Add(itemChild);
                                    }
                                }
                            }
                            #endregion
                            break;
                        default:
                            tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                            tempMenu.Height = 60;
                            break;
                    }
                    tempTemp.ContextMenu = tempMenu;
                    // A missing or non-Style CommonCMenuStyle resource yields null, which leaves
                    // the menu with its default style.
                    tempTemp.ContextMenu.Style = System.Windows.Application.Current.Resources["CommonCMenuStyle"] as System.Windows.Style;
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error, "", "");
            }
        }
        /// <summary>
        /// Shows the AddGroupCtrl dialog only when no groups are returned (null or empty); with one
        /// or more groups it returns straight away.
        /// </summary>
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            try
            {
                var allGroups = GroupDataMgr.GetAllMyGroupDataList();
                if (allGroups != null && allGroups.Count > 0)
                {
                    return;
                }

                // Invoke blocks until the modal window is closed, and it runs on the UI thread
                // even if called from elsewhere.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    AddGroupCtrl addGroup = new AddGroupCtrl();
                    addGroup.Width = 580;
                    addGroup.Height = 260;
                    addGroup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    addGroup.ShowDialog();
                }));
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error, "", "");
            }

        }
        #endregion
        #endregion

        #region 树节点滚动至顶部

        /// <summary>
        /// Walks the generated TreeViewItem containers under the control and brings the first one
        /// bound to itemVM into view. A node with no generated container, such as one inside an
        /// unexpanded branch, is silently skipped.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            IEnumerable<TreeViewItem> items = this.GetVisualChildCollection<TreeViewItem>();
            foreach (TreeViewItem itemTop in items)
            {
                FrameworkElement element = GetViewItem(itemTop, itemVM);
                if (element != null)
                {
                    // This raises RequestBringIntoView, which TreeViewItem_RequestBringIntoView
                    // cancels, where attached, unless ListVMAbstract.IsRequestBringIntoView is
                    // true.
                    element.BringIntoView();
                    return;
                }
            }
        }

        /// <summary>
        /// Recursive depth-first match on DataContext reference equality: a child is checked and
        /// then searched before its next sibling, with null when no container matches.
        /// </summary>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {

            foreach (TreeViewItem item in rootItem.GetVisualChildCollection<TreeViewItem>())
            {
                if (item.DataContext == targetItem)
                    return item;

                if (item != null)
                {
                    FrameworkElement subElement = GetViewItem(item, targetItem);
                    if (subElement != null) return subElement;
                }
            }

            return null;
        }
        #endregion

        #region 树节点加载状态
        /// <summary>
        /// IsShow is unboxed with a direct cast and must be a bool. The body runs synchronously on
        /// the UI thread through the dispatcher, so the event may be raised from any thread.
        /// </summary>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (this.uc_LoadingUserCtl != null)
                {
                    this.uc_LoadingUserCtl.Visibility = (bool)IsShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    // The overlay matches the control's size when the event arrives; later resizes
                    // are not tracked.
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            }));
        }
        #endregion

        /// <summary>
        /// Runs in the tunnelling phase, ahead of the item's own mouse handling. The node is read
        /// from the hit element's DataContext, for either a FrameworkElement or a
        /// FrameworkContentElement such as a text run.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM vmTemp = null;
            if (e.OriginalSource is FrameworkElement)
            {
                vmTemp = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                vmTemp = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            // Nodes other than type 100 are ignored; for a type 100 node, a left press requests
            // the next page from the view model.
            if (vmTemp == null || vmTemp.TreeNodeType != 100)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.GetNextPage(vmTemp);
            }
        }
    }
}
