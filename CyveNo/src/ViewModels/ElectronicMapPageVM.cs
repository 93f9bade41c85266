/*
 * Drives the electronic map page by feeding device data and relocation results into its MapVM.
 * LoadExcute subscribes four event handlers and then fills the map once from CusDeviceMgr.
 * UnloadedExcute removes the same four handlers, so the two commands are meant to run in pairs.
 * The handlers cover four cases: a device-data event rebuilds the map items, a modify-point event
 * puts the map into relocate mode, and the completion and failure events write the device's
 * coordinates back onto its marker. The shared state is DeviceItemsRaw, which holds the last
 * dictionary received, and MapVm, which is created once in the constructor.
 */
using System;
using System.Collections.Generic;

using System.Windows;

using DrareTra;
using DrareTra.Event;
using DrareTra.Net;

using CyveNo.Device;
using CyveNo.Event;

namespace CyveNo.ViewModels
{

    public class ElectronicMapPageVM : ViewModelBase
    {
        public MapVM MapVm
        {
            get; set;
        }

        /// <summary>
        /// Public backing field that ShowDeviceInfoToMap overwrites on every call. It becomes null
        /// when an event payload is not a Dictionary&lt;string, DeviceItem&gt;.
        /// </summary>
        public Dictionary<string, DeviceItem> _deviceItemsRaw;
        public Dictionary<string, DeviceItem> DeviceItemsRaw
        {

            get => _deviceItemsRaw;
            set
            {
                _deviceItemsRaw = value;
            }
        }
        /// <summary>
        /// 加载
        /// </summary>
        public CommandBase LoadCommand { get; set; }

        /// <summary>
        /// 释放
        /// </summary>
        public CommandBase UnloadedCommand { get; set; }

        /// <summary>
        /// MapVm is created here rather than on load, so the event handlers can dereference it
        /// without a null check.
        /// </summary>
        public ElectronicMapPageVM()
        {
            LoadCommand = new CommandBase(LoadExcute, null);
            UnloadedCommand = new CommandBase(UnloadedExcute, null);
            MapVm = new MapVM();
        }

        /// <summary>
        /// Listeners are registered before the initial fill, so device-data events raised after
        /// this point also reach ShowDeviceInfoToMap.
        /// </summary>
        private void LoadExcute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteFailElectronicMapPageModifyPoint, FailModifyPointToMap);
            if (this.MyBase == null)
            {
                // MyBase is resolved lazily from the main window's view model. The direct cast
                // throws if MainWindow is not a RalleRel.
                this.MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as VM.MainWindowVM)?.CommonBase;
            }
            // When MyBase is still null, or the tree tab is anything other than 0, the else branch
            // runs and loads all devices instead of the custom set.
            if (this.MyBase != null && this.MyBase.SelectedTreeTab == 0)
            {
                var items = CusDeviceMgr.GetAllCusDeviceItem();

                // A null or empty result skips ShowDeviceInfoToMap, so the map keeps whatever
                // items it already had.
                if (items != null && items.Count > 0)
                {
                    ShowDeviceInfoToMap(items);
                }

            }
            else
            {
                var items = CusDeviceMgr.GetAllDeviceItem();
                if (items != null && items.Count > 0)
                {
                    ShowDeviceInfoToMap(items);
                }
            }
        }

        /// <summary>
        /// Removes exactly the four handlers that LoadExcute added, using the same event ids and
        /// methods.
        /// </summary>
        private void UnloadedExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteFailElectronicMapPageModifyPoint, FailModifyPointToMap);
        }

        /// <summary>
        /// Serves both the initial load and the NotifyElectronicMapPageDeviceDataChanged event, and
        /// rebuilds every marker from the dictionary it is given.
        /// </summary>
        private void ShowDeviceInfoToMap(object obj)
        {
            DeviceItemsRaw = obj as Dictionary<string, DeviceItem>;

            if (DeviceItemsRaw != null)
            {
                // An empty dictionary also clears the current selection and leaves relocate mode
                // before the rebuild, so no popup remains attached to a marker that no longer
                // exists.
                if (DeviceItemsRaw.Count < 1)
                {
                    MapVm.SelectedItem = null;
                    MapVm.IsRelocating = false;
                }
                MapVm.InitDeviceMapItemCollections(DeviceItemsRaw, LoginUserModel.isManagerRole);
                // The MapVm reference itself does not change, so this notification is what makes
                // bindings read it again after the rebuild.
                OnPropertyChanged(() => MapVm);

            }
        }

        private void BeginModifyPointToMap(object obj)
        {
            MapVm?.SwtichToRelocate(obj);
        }

        /// <summary>
        /// Success handler for a relocation. It looks up the marker for the DeviceItem in the
        /// payload, writes the device's coordinates into it, centres the map on them and then
        /// refreshes the view.
        /// </summary>
        private void FinishModifyPointToMap(object obj)
        {

            var vm = obj as DeviceItem;
            if (vm == null)
            {
                return;
            }
            var mapItem = MapVm.GetDeviceMapItemVM(vm);

            if (mapItem != null)
            {
                // An unparsable value becomes 0. Unlike the DeviceMapItemVM constructor, these
                // values are not folded into range by ParseToLocation.
                mapItem.Item1.Location.Longitude = MapStringHelper.ParseToDouble(vm.longitude);
                mapItem.Item1.Location.Latitude = MapStringHelper.ParseToDouble(vm.latitude);

                // Location does not raise change notification by itself, so the marker only moves
                // after this call.
                mapItem.Item1.UpdateUILocation();

                MapVm.Latitude = MapStringHelper.ParseToDouble(vm.latitude);
                MapVm.Longitude = MapStringHelper.ParseToDouble(vm.longitude);
                MapVm.UpdateViewItems(mapItem.Item1);
            }
        }

        /// <summary>
        /// Failure handler. A payload that is not a DeviceItem, or a device with no marker, is
        /// ignored.
        /// </summary>
        private void FailModifyPointToMap(object obj)
        {

            var vm = obj as DeviceItem;
            if (vm == null)
            {
                return;
            }
            var mapItem = MapVm.GetDeviceMapItemVM(vm);

            if (mapItem != null)
            {
                // On failure the marker is reset to the device's stored coordinates and the UI
                // update is forced. Unlike the success path, no view update is triggered here.
                mapItem.Item1.Location.Longitude = MapStringHelper.ParseToDouble(vm.longitude);
                mapItem.Item1.Location.Latitude = MapStringHelper.ParseToDouble(vm.latitude);
                mapItem.Item1.UpdateUILocation();

                MapVm.Latitude = MapStringHelper.ParseToDouble(vm.latitude);
                MapVm.Longitude = MapStringHelper.ParseToDouble(vm.longitude);
            }
        }
    }
}
