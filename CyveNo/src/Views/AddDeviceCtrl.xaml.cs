/*
 * Code-behind for a window that shows a device tree bound to AddDeviceTreeVM. The group-id
 * constructor creates the view model, stores the group id on it and hooks right-clicks on the
 * tree. Expanding a node and pressing on a "load more" placeholder both hand off to the view
 * model, which does the loading and paging.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Function;
using CyveNo.ViewModels;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using DrareTra.Helpers;
using DrareTra;

namespace CyveNo.Views
{
    public partial class AddDeviceCtrl : Window
    {
        /// <summary>
        /// Reads DataContext as AddDeviceTreeVM, so it is null after the parameterless constructor
        /// or if some other object was set as DataContext.
        /// </summary>
        public AddDeviceTreeVM VM
        {
            get
            {
                return this.DataContext as AddDeviceTreeVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AddDeviceCtrl()
        {
            this.InitializeComponent();
        }
        public AddDeviceCtrl(string groupId)
            : this()
        {
            // Runs after InitializeComponent through the chained this(), so the XAML bindings
            // attach to this view model once DataContext is replaced.
            this.VM = new AddDeviceTreeVM(this);
            this.VM.m_groupId = groupId;
            // Each right-button release on the tree rebuilds the context menu from scratch.
            this.leftTree.MouseRightButtonUp += ContextMenu_MouseRight;
        }
        #region 拖拽和关闭事件
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #region 展开触发事件

        ///<summary>
        ///  展开触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expansion goes through the view model's double-click handler, so expanding and
            // double-clicking share one loading path.
            this.VM.TreeViemItem_MouseDoubleClick(sender, e);
        }
        #endregion
        #region TreeView右键菜单
        /// <summary>
        /// 绑定右击菜单
        /// </summary>
        public void ContextMenu_MouseRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeView tree = this.leftTree;
                ContextMenu menu = new ContextMenu();
                menu.Items.Add(UIHelper.CreateMenuItem("刷新组织树", new RoutedEventHandler(VM.RefreshTreeView)));
                menu.Height = 60;
                tree.ContextMenu = menu;
                // If the resource is missing or is not a Style, the cast yields null and the menu
                // keeps its default look.
                tree.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            }
            catch(Exception ex)
            {
                // Any failure while building the menu is only logged, and the tree keeps its
                // previous menu.
                LogHelper.WriteLog("右键菜单"+ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// The preview (tunnelling) event runs before the tree items handle the press. The clicked
        /// element may be a text element rather than a FrameworkElement, so both branches are
        /// needed to reach its DataContext.
        /// </summary>
        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM cameraItemVM = null;
            if (e.OriginalSource is FrameworkElement)
            {
                cameraItemVM = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else
            {
                if (e.OriginalSource is FrameworkContentElement)
                {
                    cameraItemVM = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
                }
            }
            // Only "MoreLoad" placeholder nodes go on to fetch the next page; clicks on any other
            // node are left to the tree.
            if (cameraItemVM == null || cameraItemVM.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }
            // A right-button press on a placeholder does not load another page.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //加载更多
                this.VM.GetNextPage(cameraItemVM);
            }
        }
    }
}
