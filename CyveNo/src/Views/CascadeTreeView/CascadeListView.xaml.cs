/*
 * Code-behind for a WPF user control that shows a camera tree, with a CascadeListVM it creates
 * itself as its DataContext. Tree events are passed to the view model: a selection change calls
 * VM.SelectNode and re-raises SelectedNodeChanged, a double click expands or plays the node, and a
 * left press on a type 100 node asks for its next page. A right click rebuilds the tree's context
 * menu from the selected node's type and VM.MyBase.CurrentPage. The view model scrolls to a node
 * through LocateTo, and the global DeviceTreeLoading event toggles a loading overlay.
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
    /// CascadeListView.xaml 的交互逻辑
    /// </summary>
    public partial class CascadeListView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised after every selection change, once VM.SelectNode has run, with the selected
        /// CameraItemVM; the argument is null when the selection is cleared or is not a
        /// CameraItemVM.
        /// </summary>
        public event Action<CameraItemVM> SelectedNodeChanged;
        /// <summary>
        /// Typed view of DataContext; if DataContext is replaced by anything other than a
        /// CascadeListVM, the getter returns null and every handler below that uses VM throws.
        /// </summary>
        public CascadeListVM VM
        {
            get
            {
                return this.DataContext as CascadeListVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public CascadeListView()
        {
            this.InitializeComponent();
            // Each instance builds its own view model, and it is set before any handler is wired,
            // so VM is non-null when the first tree event arrives.
            this.VM = new CascadeListVM();
            // Lets the view model request a scroll; LocateTo can only find nodes whose containers
            // already exist in the visual tree.
            this.VM.ScrollToItemActions.Add(this.LocateTo);
            this.TreeViewReginWithGroup.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            this.TreeViewReginWithGroup.MouseRightButtonUp += this.ContextMenu_MouseRight;

            this.TreeViewReginWithGroup.SelectedItemChanged += this.TreeViewReginWithGroup_SelectedItemChanged;
            // The loading overlay follows a global event rather than a binding; the payload must
            // be a bool (see SetDeviceTreeLoadingVisibled).
            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }
        #region 树形菜单

        /// <summary>
        /// WPF raises RequestBringIntoView when a TreeViewItem is selected or focused, which
        /// scrolls the tree. Marking it handled cancels that scroll, so the tree only scrolls
        /// itself while ListVMAbstract.IsRequestBringIntoView is true.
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
            // The value is read from the sender's SelectedValue rather than from e.NewValue, and a
            // null result is still passed on to SelectNode and to subscribers.
            CameraItemVM item = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;

            VM.SelectNode(item, "2");
            if (SelectedNodeChanged != null)
            {
                SelectedNodeChanged.Invoke(item);
            }
        }

        private void TreeViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as System.Windows.Controls.TreeViewItem).IsSelected = true; //手动选择

            // WPF does not select a TreeViewItem on a right press, so the selection is forced
            // above. That raises SelectedItemChanged, and so VM.SelectNode, before the menu
            // builder reads VM.SelectItem.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                this.ContextMenu_MouseRight(sender, e);
                // Handled stops the press from bubbling, so ancestor items that share this handler
                // do not select themselves and rebuild the menu.
                e.Handled = true;
            }
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The action uses the current selection, not the item under the cursor.
            CameraItemVM item = (sender as System.Windows.Controls.TreeView).SelectedValue as CameraItemVM;
            if (item == null)
            {
                return;
            }
            // For a type 3 node, a negative RunDataMgr.convergeNum shows the count tip instead of
            // expanding or playing. Any other node, and a type 3 node when the value is zero or
            // more, goes to ExpandOrPlayNode.
            if (item.TreeNodeType == 3 && IModelDataHandle.RunData.RunDataMgr.convergeNum < 0)
            {
                // ShowDialog blocks inside this callback until the tip window is closed.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () =>
                {
                    TipWindow.CheckDeviceCountTip checkDeviceCount = new TipWindow.CheckDeviceCountTip(IModelDataHandle.RunData.RunDataMgr.convergeNum);
                    checkDeviceCount.ShowDialog();
                });
            }
            else
            {
                this.VM.ExpandOrPlayNode(item);
            }
        }

        #region  右键

        /// <summary>
        /// Builds a new menu on each right click and attaches it to the tree, replacing the one
        /// from the previous click. Any exception is logged with its message only and leaves the
        /// previously assigned menu on the tree.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeView tempTemp = TreeViewReginWithGroup;
                CameraItemVM selectTemp = this.VM.SelectItem;


                // A selected node with isDisable equal to 1 gets no menu at all and shows the same
                // count tip as a blocked double click.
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
                    // With nothing selected, the type stays 0 and falls into the default case,
                    // which offers only a tree refresh.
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
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                                // Heights are set by hand instead of measured: two items here give
                                // 48*2 = 96.
                                tempMenu.Height = 48 * 2;

                            }
                            #endregion
                            break;
                        case 2:
                            #region  节点类型2

                            {
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                                tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新当前节点", this.VM.RefreshCurrentNode));
                                tempMenu.Height = 48 * 2;
                                //只在预览页面出现
                                if (currentTag == "PreViewCtl")
                                {
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", this.VM.FastPlay));

                                    // The preview page adds a fast-play item, giving 48*2+32+1 =
                                    // 129.
                                    tempMenu.Height = 48 * 2 + 32 + 1;
                                }
                            }
                            #endregion

                            break;
                        case 3:
                            #region  节点类型3

                            {
                                // Height is accumulated item by item. On ElectronicMapPage as a
                                // manager it ends at 43+43+120+43-9 = 240, and without the manager
                                // role at 206. On any other page it ends at 43+43+43+43+34 = 206.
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
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                    tempMenu.Height += 120;
                                    // Only manager roles get the coordinate adjustment entry.
                                    if (LoginUserModel.isManagerRole)
                                    {
                                        tempMenu.Items.Add(UIHelper.CreateMenuItem("调整坐标", VM.MotifyPoint));
                                        tempMenu.Height += 43;
                                        tempMenu.Height -= 9;
                                    }
                                }
                                else
                                {
                                    // This entry runs AddGroup when clicked and is also the parent
                                    // of one child item per group, each wired to VM.AddToGroup.
                                    MenuItem item = UIHelper.CreateMenuItem("添加到分组", AddGroup);
                                    tempMenu.Items.Add(item);
                                    tempMenu.Height += 43;

                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                                    tempMenu.Height += 43;

                                    tempMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                                    tempMenu.Height += 34;

                                    // Groups are fetched on every right click, so the submenu
                                    // shows groups added since the last one. An empty result
                                    // leaves the entry with no children. A null result makes the
                                    // Select below throw, and the catch keeps the earlier menu.
                                    var temp = GroupDataMgr.GetAllMyGroupDataList();
                                    var maxCount = DeviceTreeFunction.GetMaxStringLong(temp.Values.Select(t => t.groupName).ToList()) * 7.5 + 16;
                                    foreach (var obj in temp)
                                    {
                                        // The only per-group data given to each child here is its
                                        // header text, taken from groupName.
                                        MenuItem itemChild = UIHelper.CreateMenuItem(obj.Value.groupName, this.VM.AddToGroup);
                                        item.Items.Add(itemChild);
                                    }
                                }
                            }
                            #endregion
                            break;
                        default:
                            tempMenu.Items.Add(UIHelper.CreateMenuItem("刷新目录树", this.VM.RefreshTreeView));
                            tempMenu.Height = 60;
                            break;
                    }
                    tempTemp.ContextMenu = tempMenu;
                    // If CommonCMenuStyle is missing from the application resources or is not a
                    // Style, the cast gives null and the default menu style applies.
                    tempTemp.ContextMenu.Style = System.Windows.Application.Current.Resources["CommonCMenuStyle"] as System.Windows.Style;
                }
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.Error, "", "");
            }
        }
        /// <summary>
        /// Opens the modal AddGroupCtrl window only when GroupDataMgr returns null or an empty
        /// collection; when at least one group exists, it returns at once.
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

                // Dispatcher.Invoke runs the dialog synchronously on the UI thread, so this call
                // returns only after the window closes.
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
        /// Finds, under this control, the container whose DataContext is the given CameraItemVM and
        /// scrolls the first match into view. Nodes in collapsed branches whose containers were
        /// never generated are not found, and the call then does nothing.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            IEnumerable<TreeViewItem> items = this.GetVisualChildCollection<TreeViewItem>();
            foreach (TreeViewItem itemTop in items)
            {
                FrameworkElement element = GetViewItem(itemTop, itemVM);
                if (element != null)
                {
                    // BringIntoView raises RequestBringIntoView, so if
                    // TreeViewItem_RequestBringIntoView is attached to the items it cancels this
                    // scroll unless ListVMAbstract.IsRequestBringIntoView is true.
                    element.BringIntoView();
                    return;
                }
            }
        }

        /// <summary>
        /// Depth-first search that compares DataContext by reference. Each child container is
        /// tested and then its own descendants, before moving to the next sibling. Returns null
        /// when nothing matches.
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
        /// The payload is cast straight to bool, so any other type throws inside the Invoke.
        /// Dispatcher.Invoke runs the update synchronously on the UI thread whichever thread raised
        /// the event.
        /// </summary>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (this.uc_LoadingUserCtl != null)
                {
                    this.uc_LoadingUserCtl.Visibility = (bool)IsShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // The overlay takes the control's ActualWidth and ActualHeight at the time of
                    // the event and does not follow later resizes.
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
            }));
        }
        #endregion

        /// <summary>
        /// A tunnelling handler, so it sees the press before the item's own handlers. The node
        /// comes from the DataContext of the element actually hit, which may be a content element
        /// such as a text run, hence the two branches.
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
            // Only type 100 nodes react, and only to a press with the left button down; for those,
            // the view model is asked for the node's next page.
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
