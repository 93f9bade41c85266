/*
 * Hosts device-tree, organization-tree and cascade tabs for an IoT device code, using
 * AddIoTRelDeviceWindowVM as data context. The second constructor builds that view model from a
 * tree type and title, and both constructors hide tabs according to DrareTra.LoginUserModel role
 * values. A left press on a tree node whose TreeNodeType is 100 is sent to the view model for
 * paging, and pressing on the grid drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.ViewModels;

namespace CyveNo.Views.IOT
{
    /// <summary>
    /// AddIoTRelDeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddIoTRelDeviceWindow : Window
    {
        /// <summary>
        /// Reads and writes DataContext directly, so VM is null whenever the DataContext is not an
        /// AddIoTRelDeviceWindowVM, including after the parameterless constructor until a caller
        /// assigns one; the tree handlers call into VM and need it set.
        /// </summary>
        public AddIoTRelDeviceWindowVM VM
        {
            get { return DataContext as AddIoTRelDeviceWindowVM; }
            set { DataContext = value; }
        }

        public AddIoTRelDeviceWindow()
        {
            this.InitializeComponent();
            // The cascade tab stays visible only when registerRole is 2 or 4, and the roleType
            // checks can still hide it: since 4 is caught first, the else branch hides it for any
            // roleType other than 2. Example: registerRole 2 with roleType 3 hides the cascade
            // tab, while registerRole 2 with roleType 4 keeps it and hides the device tree tab.
            if (DrareTra.LoginUserModel.registerRole != 2 && DrareTra.LoginUserModel.registerRole != 4)
                CascadeTabItem.Visibility = Visibility.Hidden;
            if (DrareTra.LoginUserModel.roleType == 4)
                DeviceTreeTabItem.Visibility = Visibility.Hidden;
            else if (DrareTra.LoginUserModel.roleType != 2 && DrareTra.LoginUserModel.roleType != 4)
                CascadeTabItem.Visibility = Visibility.Hidden;
        }

        public AddIoTRelDeviceWindow(string iotDeviceCode, string treeType,string title = "")
        {
            this.InitializeComponent();
            // iotDeviceCode is assigned only after the view model constructor returns, so that
            // constructor cannot see it.
            this.VM = new AddIoTRelDeviceWindowVM(this, treeType,title);
            this.VM.iotDeviceCode = iotDeviceCode;

            // Same role-based tab visibility as the parameterless constructor.
            if (DrareTra.LoginUserModel.registerRole != 2 && DrareTra.LoginUserModel.registerRole != 4)
                CascadeTabItem.Visibility = Visibility.Hidden;
            if (DrareTra.LoginUserModel.roleType == 4)
                DeviceTreeTabItem.Visibility = Visibility.Hidden;
            else if (DrareTra.LoginUserModel.roleType != 2 && DrareTra.LoginUserModel.roleType != 4)
                CascadeTabItem.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MyDeviceTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource may be a FrameworkElement or a FrameworkContentElement such as inline
            // text; both carry a DataContext, and any other source type ends the handler.
            CyveNo.ViewModels.CameraItemVM sourceData = null;

            //判断当前点击是否目录
            if (e.OriginalSource is System.Windows.FrameworkElement)//获取外部数据对象
            {
                sourceData = (e.OriginalSource as System.Windows.FrameworkElement).DataContext as CyveNo.ViewModels.CameraItemVM;
            }
            else if (e.OriginalSource is System.Windows.FrameworkContentElement)//内部数据对象
            {
                sourceData = (e.OriginalSource as System.Windows.FrameworkContentElement).DataContext
                    as CyveNo.ViewModels.CameraItemVM;
            }
            else
                return;
            // Only nodes with TreeNodeType 100 trigger paging; other clicks fall through to the
            // tree's normal handling because Handled is never set.
            if (sourceData == null || sourceData.TreeNodeType != 100)
            {
                return;
            }
            // PreviewMouseDown fires for every button, so a right or middle press on such a node
            // does nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.MyDeviceGetNextPage(sourceData);
            }
        }
        /// <summary>
        /// Mirrors MyDeviceTreeView_PreviewMouseDown but sends the node to MyOrgGetNextPage.
        /// </summary>
        private void MyOrgTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CyveNo.ViewModels.CameraItemVM sourceData = null;

            //判断当前点击是否目录
            if (e.OriginalSource is System.Windows.FrameworkElement)//获取外部数据对象
            {
                sourceData = (e.OriginalSource as System.Windows.FrameworkElement).DataContext as CyveNo.ViewModels.CameraItemVM;
            }
            else if (e.OriginalSource is System.Windows.FrameworkContentElement)//内部数据对象
            {
                sourceData = (e.OriginalSource as System.Windows.FrameworkContentElement).DataContext
                    as CyveNo.ViewModels.CameraItemVM;
            }
            else
                return;
            if (sourceData == null || sourceData.TreeNodeType != 100)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VM.MyOrgGetNextPage(sourceData);
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove returns once the button is released; Handled is then left false so
                // later MouseDown handlers on the route still run.
                DragMove();
                e.Handled = false;
            }
        }
    }
}
