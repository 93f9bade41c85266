/*
 * Defines the view models behind map markers and the coordinate parsing they use. DeviceMapItemVM
 * wraps one DeviceItem, taking its title, summary, location and online flag from it. Its commands
 * raise live-page or cloud-page events, or put the static MapVM.CurrentMapVm into relocate mode
 * with this item selected. MapItemVMAbstract holds the popup state, toggled by a mouse handler
 * through CurrentMapVm's selection. MapStringHelper turns loosely typed values into doubles and
 * Location objects, using 0 for anything it cannot parse.
 */
using System.Collections.Generic;

using System.Windows.Input;

using DrareTra.Event;

using CyveNo.Device;
using CyveNo.Event;

namespace CyveNo.ViewModels
{
    public class DeviceMapItemVM : MapItemVMAbstract
    {
        public DeviceItem DeviceItem { get; private set; }

        public CommandSimple PreViewCommand { get; set; }

        public CommandSimple PlaybackCommand { get; set; }

        public CommandSimple RelocateCommand { get; set; }

        public bool IsEnableRelocate { get; set; }

        /// <summary>
        /// Leaves DeviceItem null, so preview and playback from an item built this way send a null
        /// payload.
        /// </summary>
        public DeviceMapItemVM()
        {
            PreViewCommand = new CommandSimple(GoPreView);
            PlaybackCommand = new CommandSimple(GoPlayback);
            RelocateCommand = new CommandSimple(GoRelocate);
        }

        public DeviceMapItemVM(DeviceItem deviceItem)
        {
            PreViewCommand = new CommandSimple(GoPreView);
            PlaybackCommand = new CommandSimple(GoPlayback);
            RelocateCommand = new CommandSimple(GoRelocate);
            DeviceItem = deviceItem;
            Title = deviceItem.deviceName;
            // Commas in TopIdPathName become dashes, so a path "a,b,c" shows as "a-b-c".
            Summary = deviceItem.TopIdPathName.ReplaceAll(",", "-");

            // Arguments go in latitude-then-longitude order, and out-of-range values are folded by
            // ParseToLocation.
            Location = MapStringHelper.ParseToLocation(deviceItem.latitude, deviceItem.longitude);

            IsOnline = deviceItem.onlineStatus;
        }

        /// <summary>
        /// The payload is the wrapped DeviceItem, which handlers of NotifyLivePageClick receive.
        /// </summary>
        public void GoPreView()
        {
            EventMgr.TriggerEvent(EventId.NotifyLivePageClick, DeviceItem);
        }

        public void GoPlayback()
        {
            EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, DeviceItem);
        }

        /// <summary>
        /// Works on the static CurrentMapVm rather than any owning map, so it only has effect once
        /// that property is set.
        /// </summary>
        public void GoRelocate()
        {
            MapVM.CurrentMapVm.SelectedItem = this;
            MapVM.CurrentMapVm.IsRelocating = true;
        }

    }

    public class DevicesGroupMapItemVM : MapItemVMAbstract
    {
        public List<DeviceMapItemVM> DeviceItems { get; set; }
    }

    public abstract class MapItemVMAbstract : ViewModelBase
    {
        public bool IsOnline { get; set; }

        private string _title;
        /// <summary>
        /// A plain auto-property with no change notification. Code that moves a marker must call
        /// UpdateUILocation afterwards.
        /// </summary>
        public Microsoft.Maps.MapControl.WPF.Location Location { get; set; }

        public string Title
        {
            get { return _title; }

            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }


        public string Summary { get; set; }

        /// <summary>
        /// Returns the item itself. The IsShowPopupBar setter raises a change for This, so bindings
        /// that pass the whole item to a converter run again.
        /// </summary>
        public MapItemVMAbstract This
        {
            get { return this; }
        }

        private bool _isShowPopupBar;
        public bool IsShowPopupBar
        {
            get { return _isShowPopupBar; }

            set
            {
                _isShowPopupBar = value;

                OnPropertyChanged(() => IsShowPopupBar);
                OnPropertyChanged(() => This);
            }
        }

        /// <summary>
        /// The target state is computed before UnselectItems, so the toggle is based on the popup
        /// state at the time of the click. Setting e.Handled stops the click from reaching further
        /// handlers.
        /// </summary>
        public void ShowPopupBar(object sender, MouseButtonEventArgs e)
        {
            //鼠标左键事件进行是否处理，处理了肯定就不会执行之后其他的事件了代码
            e.Handled = true;
            //记录是要设为True否进行取反
            var isShowPopupBar = !IsShowPopupBar;
            MapVM.CurrentMapVm.UnselectItems();

            // Only an opening click selects this item and shows its popup. A closing click just
            // clears the map's selection.
            if (isShowPopupBar)
            {
                MapVM.CurrentMapVm.SelectedItem = this;
                IsShowPopupBar = true;
            }
            else
            {
                MapVM.CurrentMapVm.SelectedItem = null;
            }
        }

        public void UpdateUILocation()
        {
            //it's because the mapitem's DataContext is map control's ItemSources temporarily so the binding wouldn't work, we have to manually invoke binding updating.
            OnPropertyChanged(() => Location);
        }
    }
    public static class MapStringHelper
    {
        /// <summary>
        /// 转换为double类型
        /// </summary>
        /// <param name="obj">输入字对象</param>
        /// <returns></returns>
        public static double ParseToDouble(object obj)
        {
            // A null value yields 0. Any other value is converted with ToString and parsed with
            // the current culture.
            if (null == obj)
                return default(double);

            string str = string.Empty;
            if (null != obj)
                str = obj.ToString();

            double num;
            // The return value of TryParse is ignored, because a failed parse leaves num at 0.
            double.TryParse(str, out num);
            return num;
        }

        /// <summary>
        /// Extension overload for strings, using the same parse-or-0 rule.
        /// </summary>
        public static double ParseToDouble(this string str)
        {
            double result;
            double.TryParse(str, out result);
            return result;
        }

        /// <summary>
        /// 转换为坐标点
        /// </summary>
        /// <returns></returns>
        public static Microsoft.Maps.MapControl.WPF.Location ParseToLocation(object latitude, object longitude)
        {
            var lat = ParseToDouble(latitude);
            var lng = ParseToDouble(longitude);

            // Only values above the limit are folded, by remainder: latitude 100 becomes 10 and
            // longitude 190 becomes 10. Negative values pass through unchanged.
            if (lat > 90)
                lat %= 90;
            if (lng > 180)
                lng %= 180;
            return new Microsoft.Maps.MapControl.WPF.Location(lat, lng);
        }

        public static string ReplaceAll(this string source, string oldStr, string newStr)
        {
            if (source == null)
                return null;

            // Replacement repeats until oldStr no longer occurs, so the returned string contains
            // no oldStr.
            while (
                source.Contains(oldStr)
                )
            {
                source = source.Replace(oldStr, newStr);
            }
            return source;
        }
    }
}
