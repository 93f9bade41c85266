/*
 * Wraps one device record as a map marker. The device constructor copies its name, path summary,
 * coordinates and online flag into the shared map-item fields. The three commands hand the device
 * on: preview and playback broadcast the DeviceItem through EventMgr, while relocation writes
 * straight into the current MapVM.
 */
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Helpers;
using CyveNo.ViewModels;
using System.Windows.Controls;

namespace CyveNo
{
    /// <summary>
    /// 单个设备的VM对象
    /// </summary>
    public class DeviceMapItemVM : MapItemVMAbstract
    {
        #region Fields

        /// <summary>
        /// 单个设备的数据项
        /// </summary>
        public DeviceItem DeviceItem { get; private set; }
        #endregion

        #region Commands

        public CommandSimple PreViewCommand { get; set; }

        public CommandSimple PlaybackCommand { get; set; }

        public CommandSimple RelocateCommand { get; set; }

        public bool IsEnableRelocate { get; set; }
        #endregion

        #region Constructor

        public DeviceMapItemVM()
        {
            PreViewCommand = new CommandSimple(GoPreView);
            PlaybackCommand = new CommandSimple(GoPlayback);
            RelocateCommand = new CommandSimple(GoRelocate);
        }

        /// <summary>
        /// Both constructors build the same three commands, but only this one fills DeviceItem, so
        /// items made with the parameterless constructor send a null payload from GoPreView and
        /// GoPlayback.
        /// </summary>
        public DeviceMapItemVM(DeviceItem deviceItem)
        {
            PreViewCommand = new CommandSimple(GoPreView);
            PlaybackCommand = new CommandSimple(GoPlayback);
            RelocateCommand = new CommandSimple(GoRelocate);
            DeviceItem = deviceItem;
            Title = deviceItem.deviceName;
            // Every comma in the path becomes a hyphen, so "A,B,C" shows as "A-B-C".
            Summary = MapStringHelper.ReplaceAll(deviceItem.TopIdPathName, ",", "-");
            Location = MapStringHelper.ParseToLocation(deviceItem.latitude, deviceItem.longitude);
            IsOnline = deviceItem.onlineStatus;
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// 跳转预览页面
        /// </summary>
        public void GoPreView()
        {
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, DeviceItem);
        }

        /// <summary>
        /// 前往回放
        /// </summary>
        public void GoPlayback()
        {
            EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, DeviceItem);
        }

        /// <summary>
        /// 前往地图重定位
        /// </summary>
        public void GoRelocate()
        {
            // Works through the static MapVM.CurrentMapVm, so it affects whichever map view model
            // is registered there rather than one passed in.
            MapVM.CurrentMapVm.SelectedItem = this;
            MapVM.CurrentMapVm.IsRelocating = true;
        }

        #endregion
    }
}
