using System.Windows;

namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// 设备权限 of a device picked in the device list: shows which device, tree and region it is for.
    /// </summary>
    public partial class DevicePermissionWindow : Window
    {
        public DevicePermissionWindow(string deviceCode, string treeType, string regionCode)
        {
            InitializeComponent();
            tDeviceCode.Text = "设备编码：" + deviceCode;
            tTreeType.Text = "树类型：" + treeType;
            tRegionCode.Text = "区域编码：" + regionCode;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
