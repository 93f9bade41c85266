/*
 * Settings window that sets its view model as DataContext in the constructor, hides tabs according
 * to the logged-in user's role values, and lets clicks on "load more" nodes in either camera tree
 * ask the view model for the next page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// GroupSwitchSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSwitchSettingWindow : Window
    {
        /// <summary>
        /// Typed view over DataContext; it returns null if DataContext is replaced with anything
        /// that is not a GroupSwitchSettingVM.
        /// </summary>
        public GroupSwitchSettingVM VM
        {
            get
            {
                return this.DataContext as GroupSwitchSettingVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public GroupSwitchSettingWindow()
        {
            InitializeComponent();

            // The view model receives the window itself and must be assigned before any handler
            // below uses VM.
            this.VM = new GroupSwitchSettingVM(this);

            // The cascade tab stays visible only when registerRole is 2 or 4, and the roleType
            // checks can still hide it: registerRole 2 with roleType 1 collapses it in the else
            // branch, while roleType 4 keeps it and hides the device tree tab instead.
            if (LoginUserModel.registerRole != 2
              && (LoginUserModel.registerRole != 4))
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }

            if (LoginUserModel.roleType == 4)
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType != 2
                && (LoginUserModel.roleType != 4))
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM item = null;
            // The hit element may be a FrameworkElement or a FrameworkContentElement such as text
            // content; both carry a DataContext but share no base that exposes it, hence the two
            // casts.
            if (e.OriginalSource is FrameworkElement)
            {
                item = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                item = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            // Clicks on anything other than a MoreLoad node are left to the tree, and only the
            // left button requests a page.
            if (item == null) return;

            // 判断是不是下一页
            if (item.TreeNodeType != TreeNodeTypeEnum.MoreLoad) return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyDeviceGetNextPage(item);
            }
        }

        /// <summary>
        /// Same hit test as the device tree, but the next page goes to the organisation tree
        /// through MyOrgGetNextPage.
        /// </summary>
        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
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

            if (item == null) return;

            // 判断是不是下一页
            if (item.TreeNodeType != TreeNodeTypeEnum.MoreLoad) return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyOrgGetNextPage(item);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var ck = sender as CheckBox;
            // Passes the message grid and the box's new state to the view model; IsChecked.Value
            // throws if the box is in its indeterminate (null) state.
            this.VM.SwitchConfigExcute(this.dgMessages, ck.IsChecked.Value);
        }

        private void MyDeviveSearchChanged(object sender, HandyControl.Data.FunctionEventArgs<SearchTreeModel> e)
        {

        }

        private void MonitorSearchChanged(object sender, HandyControl.Data.FunctionEventArgs<SearchTreeModel> e)
        {

        }
    }
}
