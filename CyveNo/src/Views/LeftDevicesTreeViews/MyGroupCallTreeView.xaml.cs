/*
 * Code-behind for the "my groups" tree (the class is DevicesGroupCallView). Each instance creates
 * its own GroupsCallTreeVM, registers LocateTo with its ScrollToItemActions, wires selection,
 * right-click and the add-group button, and calls Init. A selection is passed to VM.SelectNode
 * with tree type "1". Right-click menus depend on the selected node's GroupTreeNodeType. Scrolling
 * to a node walks generated TreeViewItems and is allowed only while
 * ListVMAbstract.IsRequestBringIntoView is true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using CyveNo.Function;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.ViewModels;
using CyveNo.VM;
using DrareTra.Helpers;
using CyveNo.Device;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// 我的分组树页面
    /// </summary>
    public partial class DevicesGroupCallView : UserControl
    {
        public GroupsCallTreeVM VM
        {
            get { return this.DataContext as GroupsCallTreeVM; }
            set { this.DataContext = value; }
        }

        public DevicesGroupCallView()                   
        {
            InitializeComponent();

            // A fresh view model per instance; the LocateTo registered next lets that model scroll
            // this view to a node.
            this.VM = new GroupsCallTreeVM();
            this.VM.ScrollToItemActions.Add(LocateTo);
            this.myGroupTree.SelectedItemChanged += TreeViewReginWithGroup_SelectedItemChanged;
            this.myGroupTree.MouseRightButtonUp += ContextMenu_MouseRight;
            this.addGroupBtn.Click += AddGroupBtn_Click;
            this.VM.Init();

        }


        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddGroupBtn_Click(object sender, RoutedEventArgs e)
        {
            this.VM.AddGroup_Click(sender, e);
        }

        /// <summary>
        /// The tree scrolls only during a programmatic jump flagged by
        /// ListVMAbstract.IsRequestBringIntoView. Otherwise the request is swallowed, so selecting
        /// or focusing an item does not move the view.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {

            //快速跳转的时候不要滚动树，会很卡，那因为加入了树必须滚动，否则会拿不到对应的treeviewitem对象
            if (ListVMAbstract.IsRequestBringIntoView)
            {
                return; //快速跳转中，要滚动的 
            }

            e.Handled = true; //不处理、不滚动
        }

        /// <summary>
        /// 选择设备节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewReginWithGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;
            // "1" tags the selection as coming from this tree. A null selection is passed through
            // unchanged.
            this.VM.SelectNode(selectItem, "1");
        }

        /// <summary>
        /// 选择TreeView子项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            // The menu is built and then opened here, because the event is marked handled for
            // every button below, which also stops it bubbling to parent items.
            if (e.ChangedButton == MouseButton.Right)
            {
                this.ContextMenu_MouseRight(sender, e);  //开启右键菜单
                this.myGroupTree.ContextMenu.IsOpen = true;
            }

            e.Handled = true;
        }

        private void TreeViewReginWithGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the tree's current selection, not necessarily the item under the pointer.
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;

            this.VM.ExpandOrPlayNode(selectItem);
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Reads the sender TreeView's selection, so it acts on the selected node rather than
            // the node that expanded. A sender that is not a TreeView throws a
            // NullReferenceException.
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;
            this.VM.ExpandOrPlayNode(selectItem);
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView treeView = this.myGroupTree;

                int nodeType = 0;

                //在父容器this.parentGrid下，若点击该容器中天道SN；会匹配不到SelectItem属性；所以有点击父容器，那么就判断为在树下点击右键；nodeType=0;
                if (this.VM.SelectItem != null && sender != this.myGroupTree) 
                {
                    nodeType = this.VM.SelectItem.TreeNodeType;
                }

                //树下右击生成TreeView的右键菜单
                var treeMenu = new System.Windows.Controls.ContextMenu() { Style = Resources["contextMenu"] as Style };

                switch (nodeType)
                {
                    // Four shared entries plus an optional fast-play entry: 5 × 36 = 180 with fast
                    // play, and 4 × 36 = 144 without it.
                    case (int)GroupTreeNodeType.OranizationalNature:
                    case (int)GroupTreeNodeType.Group:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("添加分组", VM.AddGroup_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("更改组名", VM.UpdateGroup_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("添加设备", VM.AddDevice_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("删除分组", VM.DelGroupData));
                        // Throws if the main window is not a RalleRel; the catch logs it and
                        // the previous menu stays.
                        CommonBase vm = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                        if (vm == null || vm?.CurrentPage == "PreViewCtl")
                        {
                            treeMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                            treeMenu.Height = 180;
                        }

                        else
                            treeMenu.Height = 144;
                        break;
                    // Device nodes get two entries, viewing cloud recordings and device details,
                    // with a height of 78.
                    case (int)GroupTreeNodeType.Device:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("查看云存", VM.FindRecord));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                        treeMenu.Height = 78;
                        break;
                    default:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("刷新整个分组", VM.RefreshTreeView));
                        treeMenu.Height = 40;
                        break;
                }

                treeView.ContextMenu = treeMenu;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(" 右键菜单:" + ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Called through VM.ScrollToItemActions. It stops at the first generated TreeViewItem
        /// whose subtree holds the target and scrolls to it. That scroll goes through
        /// TreeViewItem_RequestBringIntoView, so it only happens while
        /// ListVMAbstract.IsRequestBringIntoView is true.
        /// </summary>
        public void LocateTo(CameraItemVM itemVM)
        {
            //1、获取当前控件下所有游览树子项的  TreeViewItem 集合
            List<TreeViewItem> girds = this.GetVisualChildCollection<TreeViewItem>();
            //2、筛选出是 StackControl对应的终点  TreeViewItem 对象
            foreach (var rootItem in girds)
            {
                //3、递归方式查找 与  StackControl 绑定的游览树子项
                System.Windows.FrameworkElement ViewItem = this.GetViewItem(rootItem, itemVM);
                if (ViewItem != null)
                {
                    //找到对应的游览树子项后，将游览树滚动到该树所在的位置
                    ViewItem?.BringIntoView();
                    break;
                }
            }
        }

        #region 递归查找传入项


        /// <summary>
        /// 从列表中递归查找与 itemVM 绑定的 TreeViewItem 对象
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="targetItem"></param>
        /// <returns></returns>
        public FrameworkElement GetViewItem(TreeViewItem rootItem, CameraItemVM targetItem)
        {
            // Recursive depth-first search comparing DataContext by reference. It returns the
            // first match, or null when the subtree holds no container for the target.
            List<TreeViewItem> items = rootItem.GetVisualChildCollection<TreeViewItem>();
            foreach (var child in items)
            {
                if (child.DataContext == targetItem)
                {
                    return child;
                }
                else
                {
                    if (child != null)
                    {
                        System.Windows.FrameworkElement item = GetViewItem(child, targetItem);
                        if (item != null)
                            return item;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
