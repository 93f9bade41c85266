/*
 * A WPF window where the user picks cameras or organisation nodes for a group. Both constructors
 * hide tabs according to the logged-in user's registerRole and roleType, and only the second
 * constructor builds the view model. The two tree views page lazily: a click on a placeholder node
 * of the next-page type asks the view model for the next page of that tree.
 */
using CALVOTEC.Views.Controls;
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
    public partial class AddGroupDeviceNoGroupIdCtrl : System.Windows.Window
    {
        /// <summary>
        /// Typed view of DataContext; the getter yields null when DataContext holds some other
        /// type.
        /// </summary>
        public AddGroupDeviceNoGroupIdVM VM
        {
            get { return this.DataContext as AddGroupDeviceNoGroupIdVM; }
            set { this.DataContext = value; }
        }
        public AddGroupDeviceNoGroupIdCtrl()
        {
            InitializeComponent();
            // With registerRole 3 the cascade tab is hidden here, whatever roleType is.
            if (LoginUserModel.registerRole !=2 && LoginUserModel.registerRole != 4)
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }

            // Because of the else, a roleType of 4 keeps the cascade tab and drops the device tree
            // tab. A roleType of 3 hides the cascade tab even when registerRole allowed it.
            if (LoginUserModel.roleType == 4)
            {
                this.DeviceTreeTabItem.Visibility= Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType != 2 && LoginUserModel.roleType != 4)
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        public AddGroupDeviceNoGroupIdCtrl(ObservableCollection<CameraItemVM> groupData, string title = "")
        {
            InitializeComponent();
            // The view model gets this window, the group data and the title. The paging handlers
            // below reach it through VM.
            this.VM = new AddGroupDeviceNoGroupIdVM(this, groupData, title);
            if (LoginUserModel.registerRole !=2 && LoginUserModel.registerRole != 4)
            {                
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }

            if (LoginUserModel.roleType == 4)
            {
                this.DeviceTreeTabItem.Visibility = Visibility.Collapsed;
            }
            else if (LoginUserModel.roleType != 2)
            {
                this.CascadeTabItem.Visibility = Visibility.Collapsed;
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Preview events arrive before the tree handles the click, so the node is resolved from
        /// the element actually hit.
        /// </summary>
        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            CameraItemVM device = null;
            // Text content such as a Run is a FrameworkContentElement rather than a
            // FrameworkElement, so both branches are needed to read its DataContext.
            if (e.OriginalSource is FrameworkElement)
            {
                device = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                device = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            //type=100时：加载下一页
            if (device == null || device.TreeNodeType != (int)TreeNodeType.加载下一页)
            {
                // Ordinary nodes return here without marking the event handled, so normal tree
                // selection still takes place.
                return;
            }

            // Only a pressed left button loads a page. Right or middle clicks on the placeholder
            // do nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyDeviceGetNextPage(device);               
            }
            
        }

        /// <summary>
        /// Does the same for the organisation tree: a left click on its next-page node asks the
        /// view model for that tree's next page.
        /// </summary>
        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            CameraItemVM orgNode = null;
            if (e.OriginalSource is FrameworkElement)
            {
                orgNode = (e.OriginalSource as FrameworkElement).DataContext as CameraItemVM;
            }
            else if (e.OriginalSource is FrameworkContentElement)
            {
                orgNode = (e.OriginalSource as FrameworkContentElement).DataContext as CameraItemVM;
            }

            if (orgNode == null || orgNode.TreeNodeType != (int)TreeNodeType.加载下一页)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.VM.MyOrgGetNextPage(orgNode);
            }           
        }
    }
}
