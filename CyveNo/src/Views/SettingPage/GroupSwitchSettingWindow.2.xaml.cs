/*
 * Settings window whose DataContext is a GroupSwitchSettingVM built with the window itself. The
 * constructor hides tabs according to the logged-in user's role values. Left clicks on paging
 * nodes in the device and organization trees become next-page requests on the view model, and
 * checkbox changes go to the view model together with the message grid.
 */
using IModelDataHandle.ResponseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using CyveNo.ViewModels;
using CALVOTEC.Views.Controls;
using CyveNo.Views.SettingPage.VM;

namespace CyveNo.Views.SettingPage
{
    /// <summary>
    /// GroupSwitchSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSwitchSettingWindow : Window
    {
        public GroupSwitchSettingVM VM
        {
            // Returns null when DataContext holds anything other than a GroupSwitchSettingVM.
            get => DataContext as GroupSwitchSettingVM;
            set => DataContext = value;
        }

        public GroupSwitchSettingWindow()
        {
            InitializeComponent();
            VM = new GroupSwitchSettingVM(this);

            //companyMgr无级联权限
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.roleType == 4)
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }


        //拖动界面
        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region 下级和下下级树写在这比较方便添加forceclear
        //我的设备

        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM vm = null;
            // The click can start on a content element inside the node's template, so both element
            // kinds are checked for a CameraItemVM data context.
            if (e.OriginalSource is FrameworkElement)
            {
                vm = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                vm = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            if (vm == null)
            {
                return;
            }
            // Only nodes with TreeNodeType 100 start paging. Clicks on any other node return here
            // and keep the tree's normal handling.
            if (vm.TreeNodeType != 100)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.MyDeviceGetNextPage(vm);
            }
        }
        #endregion

        #region 我的组织
        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM vm = null;
            if (e.OriginalSource is FrameworkElement)
            {
                vm = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                vm = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }
            if (vm == null)
            {
                return;
            }
            if (vm.TreeNodeType != 100)
            {
                return;
            }
            // A left click on such a node asks the view model for the next page of organization
            // nodes.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.MyOrgGetNextPage(vm);
            }
        }
        #endregion

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // Passes the message grid and the box's current checked state to the view model.
            VM.SwitchConfigExcute(dgMessages, checkbox.IsChecked.Value);
        }

    }
}
