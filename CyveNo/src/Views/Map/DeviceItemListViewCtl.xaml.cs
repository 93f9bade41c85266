/*
 * Code-behind that only loads the XAML-defined device list layout through InitializeComponent and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Device;

namespace CyveNo.Views.Map
{
    /// <summary>
    /// DeviceItemListControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceItemListViewCtl : UserControl
    {


        public DeviceItemListViewCtl()
        {
            InitializeComponent();

        }

    }
}
