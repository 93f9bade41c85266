using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    public class NVRDeviceDetailVM : ViewModelBase
    {
        public NVRDeviceDetailVM(NVRDeviceDetailWindow window, string deviceCode)
        {
        }
    }
}
