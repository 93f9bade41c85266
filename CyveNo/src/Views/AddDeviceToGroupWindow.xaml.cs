/*
 * Shows a window that receives the devices checked in the device filter and makes an
 * AddDeviceToGroupViewModel, holding both the window and that list, its data context.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CyveNo.ViewModels;
using static CyveNo.Views.DeviceFilterWindowViewModel;

namespace CyveNo.Views.DeviceFilter
{
    /// <summary>
    /// 把设备筛选中勾选的设备添加到我的分组
    /// </summary>
    public partial class AddDeviceToGroupWindow : Window
    {
        public AddDeviceToGroupWindow(List<FilterData> selectedDevices)
        {
            InitializeComponent();
            // The list is assigned by the object initializer, so it is still unset while the view
            // model's constructor runs.
            this.DataContext = new AddDeviceToGroupViewModel(this) { selectedDeviceListModelLists = selectedDevices };
        }

        private void Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
