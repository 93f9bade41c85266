/*
 * Code-behind for a group tree. It creates its own GroupsTreeVM as DataContext, registers LocateTo
 * as the VM's scroll-to-item callback, wires the tree's double-click, selection and right-click
 * events to VM methods, and only then calls VM.Init. Each right-click replaces the tree's
 * ContextMenu with one built from the selected node's type, or shows a converge-limit dialog
 * instead. A DeviceTreeLoading event shows or hides the loading overlay through
 * AsyncExecuteUIHelper.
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
    /// DevicesGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class DevicesGroupView : UserControl
    {
        /// <summary>
        /// Typed view over DataContext: it reads null if DataContext holds anything other than a
        /// GroupsTreeVM, and setting it rebinds the whole XAML.
        /// </summary>
        public GroupsTreeVM VM { get { return DataContext as GroupsTreeVM; } set { DataContext = value; } }

        public DevicesGroupView()
        {
            InitializeComponent();
            // The VM must be assigned first, because the next lines and VM.Init all reach it
            // through DataContext.
            VM = new GroupsTreeVM();
            
            VM.ScrollToItemActions.Add(LocateTo);
            this.myGroupTree.MouseDoubleClick += TreeViewReginWithGroup_MouseDoubleClick;
            this.myGroupTree.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            this.myGroupTree.MouseRightButtonUp += ContextMenu_MouseRight;
            this.VM.Init();

            EventMgr.AddListener(EventId.DeviceTreeLoading, SetDeviceTreeLoadingVisibled);
        }

        /// <summary>
        /// 设置加载目录树数据
        /// </summary>
        /// <param name="IsShow"></param>
        private void SetDeviceTreeLoadingVisibled(object IsShow)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置加载目录树数据浮层", () =>
            {
                if (uc_LoadingUserCtl != null)
                {
                    // The event payload is unboxed straight to bool, so a null or non-bool
                    // argument throws here. The overlay takes the control's size at the moment of
                    // the call and does not follow later resizes.
                    this.uc_LoadingUserCtl.Visibility = (bool)IsShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    this.uc_LoadingUserCtl.Width = this.ActualWidth;
                    this.uc_LoadingUserCtl.Height = this.ActualHeight;
                }
                return;
            });
        }

        /// <summary>
        /// 开头添加组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            VM.AddGroup_Click(sender, e);
        }

        /// <summary>
        /// Unless ListVMAbstract.IsRequestBringIntoView is set, the request is swallowed, so
        /// selecting or focusing an item does not make the tree scroll on its own.
        /// </summary>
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
            // A cleared selection, or one that is not a CameraItemVM, reaches SelectNode as null.
            var item =((TreeView)sender).SelectedValue as CameraItemVM;
            VM.SelectNode(item, "1");
        }


        private void TreeViewItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ((TreeViewItem)(sender)).IsSelected = true;
            if (e.ChangedButton == System.Windows.Input.MouseButton.Right)
            {
                ContextMenu_MouseRight(sender, e);
                // The menu is opened by hand because it is swapped in after the tree's own
                // right-click handling; none is left when the device is over the converge limit.
                if (myGroupTree.ContextMenu != null)
                    myGroupTree.ContextMenu.IsOpen = true;
            }
            // MouseUp bubbles, so marking it handled stops every parent TreeViewItem from
            // reselecting itself and rebuilding the menu.
            e.Handled = true;
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click acts on whatever the preceding clicks left selected, not on the element
            // under the pointer.
            var item = (sender as TreeView).SelectedValue as CameraItemVM;
            VM.ExpandOrPlayNode(item);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Called with the tree as sender from its MouseRightButtonUp and with an item from
        /// TreeViewItem_MouseUp. When the sender is the tree, type stays 0 and the default refresh
        /// menu is built even if a node is selected.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var node = this.myGroupTree;
                int type = 0;
                if (this.VM.SelectItem != null && sender != myGroupTree)
                {
                    type = this.VM.SelectItem.TreeNodeType;
                }

                //判断是否超过汇聚路数
                if (this.VM.SelectItem?.isDisable == 1) {
                    node.ContextMenu = null;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("检查视频汇聚路数提示", () => {
                        TipWindow.CheckDeviceCountTip delWindow = new TipWindow.CheckDeviceCountTip(IModelDataHandle.RunData.RunDataMgr.convergeNum);
                        delWindow.ShowDialog();
                        return;
                    });
                    return;
                }



                // The style comes from this control's own Resources under "contextMenu".
                ContextMenu cm = new ContextMenu { Style = (Resources["contextMenu"] as Style) };
                switch (type)
                {
                    case (int)GroupTreeNodeType.OranizationalNature:
                    case (int)GroupTreeNodeType.Group:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("添加分组", this.VM.AddGroup_Click));
                            cm.Items.Add(UIHelper.CreateMenuItem("更改组名", this.VM.UpdateGroup_Click));
                            cm.Items.Add(UIHelper.CreateMenuItem("添加设备", this.VM.AddDevice_Click));
                            cm.Items.Add(UIHelper.CreateMenuItem("删除分组", this.VM.DelGroupData));

                            // If the main window is not a RalleRel, this cast throws and the catch
                            // below logs it, so no new menu is assigned.
                            var vm = ((RalleRel)App.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM;
                            var commonBase = vm.CommonBase;
                            // Quick play is added only when there is no CommonBase or the current
                            // page is "PreViewCtl". The height is 36 per item: 5 × 36 = 180 with
                            // it, 4 × 36 = 144 without.
                            if (commonBase == null || commonBase?.CurrentPage == "PreViewCtl")
                            {
                                cm.Items.Add(UIHelper.CreateMenuItem("快速播放", this.VM.FastPlay));
                                cm.Height = 180;
                            }
                            else
                            {
                                cm.Height = 144;
                            }
                        }
                        break;
                    case (int)GroupTreeNodeType.Device:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("查看云存", this.VM.FindRecord));
                            cm.Items.Add(UIHelper.CreateMenuItem("查看存储卡回看", this.VM.FindLocalRecord));
                            cm.Height = 76;

                            cm.Items.Add(UIHelper.CreateMenuItem("设备级联权限", this.VM.DeviceCascadingPermission));
                            cm.Items.Add(UIHelper.CreateMenuItem("获取设备信息", this.VM.DeviceDetail));
                            // Four items end at 76 + 77 = 153.
                            cm.Height += 77;
                        }
                        break;
                    default:
                        {
                            cm.Items.Add(UIHelper.CreateMenuItem("刷新整个分组", this.VM.RefreshTreeView));
                            // One item gives a height of 40.
                            cm.Height = 40;
                        }
                        break;
                }

                // The whole menu is replaced on every right-click, so items never pile up across
                // calls.
                node.ContextMenu = cm;
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the menu from the previous call stays on the
                // tree.
                LogHelper.WriteLog("右键菜单" + ex.Message);
            }
        }

        //跳转指定节点
        public void LocateTo(CameraItemVM itemVM)
        {
           // Items are searched in visual-tree order and only the first match is scrolled to.
           // Collapsed or virtualized items have no generated TreeViewItem, so they cannot be
           // found.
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
        /// Depth-first search below rootItem. It returns the first item whose DataContext is the
        /// same object as targetItem (compared by reference), or null when nothing below matches.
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

        private void Label_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes null event args, so AddGroup_Click must not depend on e.
            VM.AddGroup_Click(sender, null);
        }
    }
}
