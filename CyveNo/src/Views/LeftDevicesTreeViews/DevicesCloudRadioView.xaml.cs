/*
 * Code-behind for the cloud broadcast group tree. Each instance creates its own
 * CloudRadioGroupTreeVM, wires the tree and the add-group button, and then calls Init and
 * AddListener on it. Selecting and expanding nodes pass tree type "5" to the view model.
 * Right-click builds a menu from the GroupTreeNodeType of VM.SelectItem. When the click reaches
 * the tree itself rather than an item, the node type is treated as 0, which gives the whole-group
 * refresh menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.LeftDevicesTreeViews.Vms;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// 云广播 设备树 页面
    /// 
    /// </summary>
    public partial class DevicesCloudRadioView : UserControl
    {
        public CloudRadioGroupTreeVM VM
        {
            get { return this.DataContext as CloudRadioGroupTreeVM; }
            set { this.DataContext = value; }
        }

        public DevicesCloudRadioView()
        {
            InitializeComponent();

            // A new view model for each control instance, not a shared one.
            this.VM = new CloudRadioGroupTreeVM();

            this.myGroupTree.SelectedItemChanged += MyGroupTree_SelectedItemChanged;
            this.myGroupTree.MouseRightButtonUp += ContextMenu_MouseRight;
            this.addGroupBtn.Click += AddGroupBtn_Click;

            // Runs after the handlers are attached, so any selection that Init makes already
            // reaches MyGroupTree_SelectedItemChanged.
            this.VM.Init();
            this.VM.AddListener();
        }

        /// <summary>
        /// 选择设备节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyGroupTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraItemVM selectItem = (sender as TreeView).SelectedValue as CameraItemVM;

            // A null selection is logged as an error and is not passed on to the view model.
            if(selectItem == null)
            {
                LogHelper.WriteLog("云广播树选中节点为空", LogType.Error);
                return;
            }
            // "5" is the tree type this view tags on its selections and expanded nodes.
            this.VM.SelectNode(selectItem, "5");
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
        /// 选择TreeView子项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as TreeViewItem).IsSelected = true;
            // The menu is built and then opened explicitly, because the event is marked handled
            // below for every button.
            if (e.ChangedButton == MouseButton.Right)
            {
                this.ContextMenu_MouseRight(sender, e);  //开启右键菜单
                this.myGroupTree.ContextMenu.IsOpen = true;
            }

            // Handling the event here keeps the bubbling MouseUp from reaching ancestor items,
            // where it would select a parent node instead.
            e.Handled = true;
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the item that actually expanded, even when Expanded bubbles up
            // from a nested node, so this need not be the selected node.
            CameraItemVM selectItem = (e.OriginalSource as TreeViewItem)?.DataContext as CameraItemVM;
            if (selectItem == null) return;
            selectItem.treeType = "5";
            // A node whose children are already loaded only has its group's device info refreshed
            // by id. A node with a null or empty child list goes to ExpandOrPlayNode.
            if (selectItem.Children != null && selectItem.Children.Count > 0)
            {
                CloudRadioGroupDataMgr.RefreshGroupDeviceInfo(selectItem.id);
            }
            else
            {
                this.VM.ExpandOrPlayNode(selectItem);
            }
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
                    // Organisation and group nodes share four entries. The fast-play entry is
                    // added when CommonBase is missing or the current page is PreViewCtl. The
                    // height grows by 36 per entry: five entries give 180 and four give 144.
                    case (int)GroupTreeNodeType.OranizationalNature:
                    case (int)GroupTreeNodeType.Group:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("添加分组", VM.AddGroup_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("更改组名", VM.UpdateGroup_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("添加设备", VM.AddDevice_Click));
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("删除分组", VM.DelGroupData));
                        // Throws if the main window is not a RalleRel; the catch below logs
                        // it and no new menu is assigned.
                        CommonBase vm = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                        if (vm == null || vm?.CurrentPage == "PreViewCtl")
                        {
                            treeMenu.Items.Add(UIHelper.CreateMenuItem("快速播放", VM.FastPlay));
                            treeMenu.Height = 180;
                        }

                        else
                            treeMenu.Height = 144;
                        break;
                    // A single entry gives a height of 42.
                    case (int)GroupTreeNodeType.Device:
                        treeMenu.Items.Add(UIHelper.CreateMenuItem("获取设备信息", VM.DeviceDetail));
                        treeMenu.Height = 42;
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
    }
}
