using System.Windows;
using CyveNo.Models.DataModel.Patrol;
using CyveNo.ViewModels;

namespace CyveNo.Views.Patrol.VM
{
    /// <summary>
    /// View model of AbnormalPictureWindow: the patrol record whose captured frame the window
    /// shows, with the device it was taken from.
    /// </summary>
    public class AbnormalPictureVM : ViewModelBase
    {
        public AbnormalPictureVM(Window window, DailyModel record, string deviceCode, string deviceName)
        {
            Window = window;
            Record = record;
            DeviceCode = deviceCode;
            DeviceName = deviceName;
        }

        public Window Window { get; private set; }

        /// <summary>
        /// The record picked in the daily list; its PatrolPic is the abnormal picture.
        /// </summary>
        public DailyModel Record { get; private set; }

        public string DeviceCode { get; private set; }

        public string DeviceName { get; private set; }
    }
}
