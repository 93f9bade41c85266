/*
 * User control around a device tree: after InitializeComponent creates devicesTree, the
 * constructor subscribes to its SelectedNodeChanged, and the handler returns early unless the
 * selected CameraItemVM has TreeNodeType 2.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.ViewModels;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// MoreApplication.xaml 的交互逻辑
    /// </summary>
    public partial class MoreApplication : UserControl
    {
        public MoreApplication()
        {
            InitializeComponent();

            this.devicesTree.SelectedNodeChanged += DevicesTree_SelectedNodeChanged;
        }

        private void MoreApplicationCtrl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DevicesTree_SelectedNodeChanged(CameraItemVM obj)
        {
            if (obj == null || obj.TreeNodeType != 2)//不是设备返回
            {
                return;
            }
        }
    }
}
