/*
 * Dialog window for adding devices to a group. It builds its view model from the supplied camera
 * items and title, and hides tabs according to the logged-in user's role values. Both tree views
 * follow one pattern: a left click on a node whose type is MoreLoad asks the view model for the
 * next page of that tree, and clicks on other nodes are ignored here. Callers read the public
 * Cancel field after the window closes to tell a close-button exit from other ways of closing.
 */
using Lierda.WPFHelper;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// AddGroupDeviceNoGroupIdCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupDeviceNoGroupIdCtrl : Window
    {
        /// <summary>
        /// Typed view over DataContext; it returns null when DataContext is unset or holds another
        /// type, as after the parameterless constructor.
        /// </summary>
        public AddGroupDeviceNoGroupIdVM VM
        {
            get { return this.DataContext as AddGroupDeviceNoGroupIdVM; }
            set { this.DataContext = value; }
        }

        public AddGroupDeviceNoGroupIdCtrl()
        {
            this.InitializeComponent();
            // The cascade tab stays visible only when registerRole is 2 or 4; the roleType checks
            // below can still collapse it.
            if(LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            // roleType 4 hides the device tree tab but leaves the cascade tab as set above, and
            // any roleType other than 2 or 4 collapses the cascade tab, so that tab shows only
            // when both role values are 2 or 4.
            if(LoginUserModel.roleType == 4)
            {
                this.DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if((LoginUserModel.roleType != 2) && (LoginUserModel.roleType != 4))
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }

        }
        public AddGroupDeviceNoGroupIdCtrl(ObservableCollection<CameraItemVM> groupData, string title = "")
        {
            this.InitializeComponent();
            // The view model is created after InitializeComponent, so the window passed to it
            // already has its named elements built.
            this.VM = new AddGroupDeviceNoGroupIdVM(this, groupData, title);
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }
            if (LoginUserModel.roleType == 4)
            {
                this.DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if ((LoginUserModel.roleType != 2) && (LoginUserModel.roleType != 4))
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set only by the close button; closing by any other route leaves it false.
        /// </summary>
        public bool Cancel = false;
        void Close_Click(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            this.Close();
        }

        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM selectedCameraItem = null;
            // The click may land on a content element rather than a visual element; both expose
            // DataContext but through unrelated types, hence two casts.
            if (e.OriginalSource is FrameworkElement)
            {
                selectedCameraItem = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                selectedCameraItem = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            // Clicks on blank space or on nodes of any other type fall through to normal tree
            // handling.
            if (null == selectedCameraItem || selectedCameraItem.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyDeviceGetNextPage(selectedCameraItem);
            }
        }

        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CameraItemVM selectedCameraItem = null;
            if (e.OriginalSource is FrameworkElement)
            {
                selectedCameraItem = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                selectedCameraItem = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            if (null == selectedCameraItem || selectedCameraItem.TreeNodeType != TreeNodeTypeEnum.MoreLoad)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyOrgGetNextPage(selectedCameraItem);
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
                // DragMove returns once the button is released; leaving Handled false lets the
                // event keep routing to other handlers.
                e.Handled = false;
            }
        }
    }
}
