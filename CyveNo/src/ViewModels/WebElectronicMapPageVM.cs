/*
 * Drives the WebView-based map page. On load it subscribes to map events and pushes the device set
 * for the active tree tab to the map, and on unload it removes those subscriptions. Device data,
 * locate requests and point edits arrive as events and are turned into strings by WebMapVM, which
 * are then sent on as further events for the web view. Pushing the device list waits until the
 * page reports that its map has finished loading.
 */
using System.Collections.Generic;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.ViewModels.Map;
using CyveNo.Views.ElectronicMapPage;

namespace CyveNo.ViewModels
{
    ///<summary>
    /// WebView版本地图
    ///</summary>
    public class WebElectronicMapPageVM : ViewModelBase
    {
        public WebMapVM WebMapVm { get; set; }

        /// <summary>
        /// Holds the last dictionary received by ShowDeviceInfoToMap, which is null when the
        /// argument was not a dictionary. The setter raises no notification.
        /// </summary>
        public Dictionary<string, DeviceItem> _deviceItemsRaw;
        public Dictionary<string, DeviceItem> DeviceItemsRaw
        {
            get { return _deviceItemsRaw; }
            set
            {
                _deviceItemsRaw = value;
            }
        }

        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadedCommand { get; set; }
        public WebElectronicMapPageVM()
        {
            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);
            WebMapVm = new WebMapVM();
        }

        private void LoadExcute(object obj)
        {
            EventMgr.AddListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
            // MyBase is read from the main window's view model only while it is still unset, so
            // the first successful lookup is reused on later loads.
            if (MyBase == null)
            {
                MyBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext
                    as CyveNo.VM.MainWindowVM)
                    ?.CommonBase;
            }


            // Tab 0 loads the custom device list from CusDeviceMgr. Any other tab, or a missing
            // MyBase, loads the full device list. A null or empty result sends nothing to the map.
            if (MyBase != null && MyBase.SelectedTreeTab == 0)
            {
                Dictionary<string, DeviceItem> deviceItemsRaw = CusDeviceMgr.GetAllCusDeviceItem();
                if (deviceItemsRaw != null && deviceItemsRaw.Count > 0)
                {
                    ShowDeviceInfoToMap(deviceItemsRaw);
                }
            }
            else
            {
                Dictionary<string, DeviceItem> deviceItemsRaw = CusDeviceMgr.GetAllDeviceItem();
                if (deviceItemsRaw != null && deviceItemsRaw.Count > 0)
                {
                    ShowDeviceInfoToMap(deviceItemsRaw);
                }
            }
        }

        private void UnloadedExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
        }

        private void LocateTo(object obj)
        {
            DeviceItem selectTreeItem = obj as DeviceItem;
            if (selectTreeItem == null) { return; }

            // Both coordinates must be present and non-blank as text before the map is centred.
            // Otherwise the user is told the device has no coordinates.
            if (selectTreeItem.latitude != null && selectTreeItem.longitude != null && !string.IsNullOrWhiteSpace(selectTreeItem.latitude.ToString()) && !string.IsNullOrWhiteSpace(selectTreeItem.longitude.ToString()))
            {
                EventMgr.TriggerEvent(EventId.NotifyWebWiewSetSingleMapData, WebMapVm.SetMapSingleDataStr(selectTreeItem));
            }
            else
            {
                MessageBox_Ext.Show("该设备无经纬度坐标数据，请在管理后台提前录入");
            }
        }

        private void ShowDeviceInfoToMap(object obj)
        {
            //obj: 当前账号下所有设备
            DeviceItemsRaw = obj as Dictionary<string, DeviceItem>;
            if (DeviceItemsRaw != null)
            {
                //触发有可能在跳转大地图页面页签之前，所以增加等待执行
                AsyncExecuteHelper.AsyncExecuteWaitForTrueToDo("等待电子地图初始化完成后触发", () =>{ return WebElectronicMapPage.IsCompletedLoadMap; }, () =>
                  {
                      // The deferred action reads DeviceItemsRaw when it runs. If another update
                      // replaces the dictionary before the map is ready, the newer one is drawn.
                      WebMapVm.InitDeviceMapItemCollections(DeviceItemsRaw);
                      EventMgr.TriggerEvent(EventId.NotifyWebWiewSetMapListData, WebMapVm.SetMapListDataStr());
                      // The grid tip is hidden only when there is at least one device.
                      if (DeviceItemsRaw.Count > 0)
                      {
                          EventMgr.TriggerEvent("GridTipsShow", false);
                      }
                      // WebMapVm is still the same object but its contents changed, so bindings
                      // are told to read it again.
                      OnPropertyChanged(() =>WebMapVm);

                  }, 100);
            }
        }

        private void BeginModifyPointToMap(object obj)
        {
            DeviceItem selectTreeItem = obj as DeviceItem;
            // Sends the item's map string so the web view starts editing that device's location.
            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetLocation, WebMapVm.SetMapSingleDataStr(selectTreeItem));
        }

        private void FinishModifyPointToMap(object obj)
        {
            DeviceItem tem = obj as DeviceItem;
            if (tem == null) return;
            // Passes the edited item to the device tree's location-update event.
            EventMgr.TriggerEvent(EventId.NotifyTreeUpdateDeviceLocationData, tem);
        }
    }


}
