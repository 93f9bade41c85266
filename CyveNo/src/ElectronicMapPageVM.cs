/*
 * Feeds device data into the page's MapVM and keeps the markers in step with relocation events. On
 * load it subscribes four EventMgr handlers and draws a first set of devices, chosen by the
 * selected tree tab; on unload it drops the same handlers. Later device lists arrive through the
 * data-changed event and rebuild the map items. The modify-point events start relocation, or write
 * a device's coordinates back onto its existing marker.
 */
using System;
using System.Collections.Generic;
using DrareTra;
using DrareTra.Event;
using CyveNo.ViewModels;
using CyveNo.Device;
using CyveNo.Helpers;
using CyveNo.VM;
using CyveNo.Views;

namespace CyveNo
{
    /// <summary>
    /// 电子地图页面的ViewModel
    /// </summary>
    public class ElectronicMapPageVM : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// 地图ViewModel
        /// </summary>
        public MapVM MapVm { get; set; }

        /// <summary>
        /// 从VideoPageVm来的
        /// 设备集合数据
        /// </summary>
        public Dictionary<string, DeviceItem> _deviceItemsRaw;

        /// <summary>
        /// 设备集合数据
        /// </summary>
        public Dictionary<string, DeviceItem> DeviceItemsRaw
        {
            get
            {
                return _deviceItemsRaw;
            }

            set
            {
                _deviceItemsRaw = value;
            }
        }

        #endregion

        #region Commands

        public CommandBase LoadCommand { get; set; }

        public CommandBase UnloadedCommand { get; set; }

        #endregion

        #region Constructor

        public ElectronicMapPageVM()
        {
            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);
            // The same MapVM instance is kept across every unload and reload of the page.
            MapVm = new MapVM();
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="obj"></param>
        private void LoadExcute(object obj)
        {
            // These four subscriptions are matched one for one by UnloadedExcute; keep both lists
            // in step so that no handler stays registered after the page unloads.
            EventMgr.AddListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteFailElectronicMapPageModifyPoint, FailModifyPointToMap);

            // MyBase is looked up from the main window's view model only when still unset; if the
            // DataContext is not a MainWindowVM, it stays null.
            if (MyBase == null)
            {
                RalleRel ralleRel = System.Windows.Application.Current.MainWindow as RalleRel;
                MyBase = (ralleRel.DataContext as MainWindowVM)?.CommonBase;
            }
            // Tab 0 loads the CusDeviceMgr custom device list, while any other tab, or a null
            // MyBase, falls back to the full device list. A null or empty result draws nothing
            // here and leaves the map as it was.
            if (MyBase != null && MyBase.SelectedTreeTab == 0)
            {
                Dictionary<string, DeviceItem> deviceItemCollec = CusDeviceMgr.GetAllCusDeviceItem();
                if (deviceItemCollec != null && deviceItemCollec.Count > 0)
                {
                    ShowDeviceInfoToMap(deviceItemCollec);
                }
            }
            else
            {
                Dictionary<string, DeviceItem> deviceItemCollec = CusDeviceMgr.GetAllDeviceItem();
                if (deviceItemCollec != null && deviceItemCollec.Count > 0)
                {
                    ShowDeviceInfoToMap(deviceItemCollec);
                }
            }
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadedExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteFailElectronicMapPageModifyPoint, FailModifyPointToMap);
        }


        /// <summary>
        /// 显示设备信息,把详细信息和坐标更新到地图上面
        /// </summary>
        /// <param name="obj">是一个dictionary类型</param>
        private void ShowDeviceInfoToMap(object obj)
        {
            // A payload that is not a Dictionary<string, DeviceItem> leaves DeviceItemsRaw null,
            // and nothing on the map changes.
            DeviceItemsRaw = obj as Dictionary<string, DeviceItem>;
            if (DeviceItemsRaw != null)
            {
                // An empty list first clears the selection and ends relocation, then the map is
                // still rebuilt from the empty list.
                if (DeviceItemsRaw.Count < 1)
                {
                    MapVm.SelectedItem = null;
                    MapVm.IsRelocating = false;
                }
                MapVm.InitDeviceMapItemCollections(DeviceItemsRaw, LoginUserModel.isManagerRole);
                // Raising the change for MapVm makes the page's bindings re-read the map view
                // model after the rebuild.
                this.OnPropertyChanged(() => MapVm);
            }
        }

        /// <summary>
        /// 需要修改设备位置信息
        /// </summary>
        /// <param name="obj"></param>
        private void BeginModifyPointToMap(object obj)
        {
            if (MapVm != null)
            {
                MapVm.SwtichToRelocate(obj);
            }
        }

        /// <summary>
        /// 修改设备信息成功完成
        /// </summary>
        /// <param name="obj"></param>
        private void FinishModifyPointToMap(object obj)
        {
            DeviceItem deviceItem = obj as DeviceItem;
            if (deviceItem == null)
            {
                return;
            }
            // GetDeviceMapItemVM finds the marker already on the map for this device; a null
            // result means nothing is updated.
            var tuple = MapVm.GetDeviceMapItemVM(deviceItem);
            if (tuple != null)
            {
                // The VM's Location property is not reassigned, only its members, so
                // UpdateUILocation raises the change explicitly to make bound markers re-read it.
                // Unparsable coordinates become 0.
                tuple.Item1.Location.Longitude = MapStringHelper.ParseToDouble(deviceItem.longitude);
                tuple.Item1.Location.Latitude = MapStringHelper.ParseToDouble(deviceItem.latitude);
                tuple.Item1.UpdateUILocation();
                // The map centre then moves to the device, and the marker is passed to
                // UpdateViewItems.
                MapVm.Latitude = MapStringHelper.ParseToDouble(deviceItem.latitude);
                MapVm.Longitude = MapStringHelper.ParseToDouble(deviceItem.longitude);
                MapVm.UpdateViewItems(tuple.Item1);
            }
        }

        /// <summary>
        /// 修改设备信息异常
        /// </summary>
        /// <param name="obj"></param>
        private void FailModifyPointToMap(object obj)
        {
            DeviceItem deviceItem = obj as DeviceItem;
            if (deviceItem == null)
            {
                return;
            }
            var tuple = MapVm.GetDeviceMapItemVM(deviceItem);
            if (tuple != null)
            {
                // Performs the same write-back as the success path, using whatever coordinates the
                // failed DeviceItem carries, but does not call UpdateViewItems.
                tuple.Item1.Location.Longitude = MapStringHelper.ParseToDouble(deviceItem.longitude);
                tuple.Item1.Location.Latitude = MapStringHelper.ParseToDouble(deviceItem.latitude);
                tuple.Item1.UpdateUILocation();
                MapVm.Latitude = MapStringHelper.ParseToDouble(deviceItem.latitude);
                MapVm.Longitude = MapStringHelper.ParseToDouble(deviceItem.longitude);
            }
        }

        #endregion
    }
}
