/*
 * Shows the device tree held by AddDeviceNoGroupIdVM in a dialog window and passes the tree's
 * mouse and expand events to that view model. The window only works when built with the group
 * collection, because every handler reaches the view model through VM. A right-click puts a
 * one-item refresh menu on the tree. A left press on a "MoreLoad" placeholder node asks the view
 * model for the next page of nodes.
 */
using CALVOTEC.Views.Controls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AddDeviceNoGroupIdCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class AddDeviceNoGroupIdCtrl : System.Windows.Window
    {
        /// <summary>
        /// Gets and sets the view model through DataContext; the getter returns null when
        /// DataContext is not an AddDeviceNoGroupIdVM, as after the parameterless constructor
        /// alone.
        /// </summary>
        public AddDeviceNoGroupIdVM VM
        {
            get
            {
                return this.DataContext as AddDeviceNoGroupIdVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public AddDeviceNoGroupIdCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model gets this window and the caller's collection, and the right-click handler
        /// is hooked here instead of in XAML.
        /// </summary>
        public AddDeviceNoGroupIdCtrl(ObservableCollection<CameraItemVM> groupData) :this()
        {
            AddDeviceNoGroupIdVM vm = new AddDeviceNoGroupIdVM(this, groupData);
            this.VM = vm;

            //RightClick
            leftTree.MouseRightButtonUp += ContextMenu_MouseRight;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //树形结构加载
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding a node reuses the view model's double-click handler, so expand and
            // double-click load children the same way.
            VM.TreeViemItem_MouseDoubleClick(sender, e);
        }

        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView tree = leftTree;
                // A new menu is built on every right-click and replaces the tree's menu, so the
                // refresh item stays bound to the current VM; any error is only logged.
                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", VM.RefreshTreeView));
                contextMenu.Height = 60;
                tree.ContextMenu = contextMenu;
                tree.ContextMenu.Style = App.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch (Exception r)
            {
                DrareTra.Helpers.LogHelper.WriteLog("右键菜单" + r.Message, DrareTra.Helpers.LogType.Error);
            }
        }

        //获取下一个树形节点
        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM treeNodeVM = null;
            // The click source may be a content element, such as a text run, rather than a
            // FrameworkElement, so both types are checked to reach the node's CameraItemVM.
            if (e.OriginalSource is FrameworkElement)
            {
                treeNodeVM = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                treeNodeVM = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            // Only placeholder nodes of type MoreLoad act; the left-button check below is needed
            // because the preview event fires for every mouse button.
            if (treeNodeVM == null || treeNodeVM.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }

            //如果是左键
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //获取树节点下的标签页
                VM.GetNextPage(treeNodeVM);

            }
        }
    }
}
