/*
 * Code-behind for a window that adds devices to a group, with tabs shown or hidden by the
 * logged-in user's roleType and registerRole. Both constructors collapse tabs but never make them
 * visible again. The group-id constructor attaches an AddGroupDeviceVM that carries the group id
 * and title. Two trees each forward presses on their "load more" placeholder to their own paging
 * method on the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Function;
using CyveNo.ViewModels;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using DrareTra;

namespace CyveNo.Views
{
    public partial class AddGroupDeviceCtrl : Window
    {
        public AddGroupDeviceVM VM
        {
            get
            {
                return this.DataContext as AddGroupDeviceVM;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AddGroupDeviceCtrl()
        {
            this.InitializeComponent();
            // The cascade tab survives only if roleType is 2 or 4 and registerRole is 2 or 4. For
            // example, roleType 2 with registerRole 4 keeps it, while roleType 1 loses it here.
            if (LoginUserModel.roleType != 4 && LoginUserModel.roleType != 2)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            // Users with roleType 4 see the cascade tab but not the device tree tab.
            if (LoginUserModel.roleType == 4)
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            // Any roleType this collapses is already collapsed by the first check, so the outcome
            // stays the same.
            if(LoginUserModel.roleType != 1 && LoginUserModel.roleType != 4 && LoginUserModel.roleType != 2)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// The chained this() has already applied the role checks before the view model is
        /// attached. The same checks then run again, and because they only collapse tabs they
        /// cannot re-show one.
        /// </summary>
        public AddGroupDeviceCtrl(string groupId,string title = "")
            : this()
        {
            // The title defaults to an empty string and is passed straight to the view model.
            this.VM = new AddGroupDeviceVM(this,title);
            this.VM.m_groupId = groupId;

            if (LoginUserModel.roleType != 4 && LoginUserModel.roleType != 2)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.roleType == 4)
            {
                DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.roleType != 1 && LoginUserModel.roleType != 4 && LoginUserModel.roleType != 2)
            {
                CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        #region 拖拽和关闭事件
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
        
        /// <summary>
        /// Same placeholder detection as the org tree handler, but it pages the device list through
        /// MyDeviceGetNextPage.
        /// </summary>
        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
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
            if (cameraItemVM == null || cameraItemVM.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                //加载更多
                this.VM.MyDeviceGetNextPage(cameraItemVM);
            }
        }
        /// <summary>
        /// Pages the organisation tree through MyOrgGetNextPage. Text-element sources are checked
        /// too, because they do not derive from FrameworkElement.
        /// </summary>
        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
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
            if (cameraItemVM == null || cameraItemVM.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //加载更多
                this.VM.MyOrgGetNextPage(cameraItemVM);
            }
        }
    }
}
