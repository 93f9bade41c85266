/*
 * Shows a tree of CameraItemVM nodes in a window whose DataContext is an AddDeviceNoGroupIdVM
 * built from the caller's group collection. The window itself does little work. It forwards tree
 * expansion, right-clicks and left-presses to that view model, which does the refreshing,
 * expanding and paging. Handlers that touch VM depend on the collection-taking constructor,
 * because the parameterless one never sets a DataContext.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.VM;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    public partial class AddDeviceNoGroupIdCtrl : Window
    {
        /// <summary>
        /// Typed view over DataContext: the getter's "as" cast yields null when DataContext holds
        /// anything other than an AddDeviceNoGroupIdVM.
        /// </summary>
        public AddDeviceNoGroupIdVM VM
        {
            get { return DataContext as AddDeviceNoGroupIdVM; }
            set { DataContext = value; }
        }
        public AddDeviceNoGroupIdCtrl()
        {
            this.InitializeComponent();
        }
        public AddDeviceNoGroupIdCtrl(ObservableCollection<CameraItemVM> groupData)
        {
            this.InitializeComponent();
            // The view model receives this window as well as the group data.
            AddDeviceNoGroupIdVM vm = new AddDeviceNoGroupIdVM(this, groupData);
            this.VM = vm;
            // Wired after InitializeComponent, because leftTree exists only once the XAML has
            // loaded.
            this.leftTree.MouseRightButtonUp += ContextMenu_MouseRight;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            this.VM.TreeViemItem_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// A new menu is built on every right-button release and replaces the tree's previous one,
        /// so its single refresh item always calls RefreshTreeView on the current VM. Failures are
        /// logged, not rethrown.
        /// </summary>
        public void ContextMenu_MouseRight(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                TreeView tc = this.leftTree;
                ContextMenu treeContextMenu = new ContextMenu();
                treeContextMenu.Items.Add(Function.UIHelper.CreateMenuItem("刷新组织树", this.VM.RefreshTreeView));
                treeContextMenu.Height = 60;
                tc.ContextMenu = treeContextMenu;
                tc.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;

            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("右键菜单" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
        }

        /// <summary>
        /// Runs before the tree handles the press. The node is read from the DataContext of the
        /// element actually hit, which can be a FrameworkElement or a FrameworkContentElement such
        /// as text content.
        /// </summary>
        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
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
            // Only nodes whose TreeNodeType is 100 trigger paging; all other nodes return here.
            if (item.TreeNodeType != 100)
            {
                return;
            }

                // Right-presses also reach this handler, but only a pressed left button asks the
                // VM for the next page.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    VM.GetNextPage(item);
                }
            
        }
    }
}
