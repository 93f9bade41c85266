/*
 * Connects the electronic map page to device events. On load it subscribes four handlers and
 * pushes the current device dictionary to the map; on unload it removes those handlers. Device
 * data goes through WebMapVM, which turns devices into strings that are raised as events for the
 * web view. ShowDeviceInfoToMap does not render at once but waits until WebElectronicMapPage
 * reports the map as loaded. Point edits run the other way: starting an edit sends the device's
 * location to the map, and finishing it passes the device on to the tree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Utils;
using CyveNo.ViewModels.Map;
using CyveNo.Views.ElectronicMapPage;


namespace CyveNo.ViewModels
{
    public class WebElectronicMapPageVM:ViewModelBase
    {

        /// <summary>
        /// Builds the map data strings; it is created once in the constructor and reused across
        /// loads.
        /// </summary>
        public WebMapVM WebMapVm { get; set; }
      
        
        /// <summary>
        /// Holds the last dictionary given to ShowDeviceInfoToMap; the deferred render reads it
        /// again when it runs.
        /// </summary>
        public Dictionary<string, DeviceItem> _deviceItemsRaw;

        public Dictionary<string, DeviceItem> DeviceItemsRaw
        {
            get
            {
                return _deviceItemsRaw;
            }

            set { _deviceItemsRaw = value; }
        }

        /// <summary>
        /// Map 加载/卸载命令
        /// </summary>
        private CommandBase m_loadCommand;


        /// <summary>
        /// Map 加载/卸载命令
        /// </summary>
        private CommandBase m_unloadedCommand;

        public CommandBase LoadCommand
        {
            get { return m_loadCommand; }
            set { m_loadCommand = value; }
        }

        public CommandBase UnloadedCommand
        {
            get { return m_unloadedCommand; }
            set { m_unloadedCommand = value; }
        }

       

        #region 构造方法,属性设置


        /// <summary>
        /// 构造方法
        /// </summary>
        public WebElectronicMapPageVM()
        {
           

            //初始化命令
            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);

            WebMapVm = new WebMapVM();
        }



        #endregion
        #region 页面加载 页面卸载相关操作

        /// <summary>
        /// MapPage 加载完成后执行事件
        /// 订阅事件NotifyLocateToMapSelectedNode  触发执行客户端webView javascript函数，使地图移动到目标位置
        /// 订阅事件NotifyElectronicMapPageDeviceDataChanged   触发执行客户端webView javascript函数，在地图加载设备信息
        /// </summary>
        /// <param name="obj"></param>
        private void LoadExcute(object obj)
        {
            // These subscriptions are added on every load. UnloadedExcute removes all four of them.
            EventMgr.AddListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.AddListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.AddListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);

            // MyBase is looked up once and kept, so later loads skip the main window cast.
            if (MyBase==null)
            {
                // The hard cast throws if the main window is not a RalleRel; a DataContext of
                // another type leaves MyBase null.
                MyBase = (((RalleRel) Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
            }
            // Tab 0 loads the custom device set. Any other tab, or a MyBase that could not be
            // resolved, loads the full device set.
            if (MyBase!=null && MyBase.SelectedTreeTab==0)
            {
                Dictionary<string,DeviceItem>  devices = CusDeviceMgr.GetAllCusDeviceItem();
                // A null or empty dictionary queues no map update.
                if(devices != null && devices.Count>0)
                {
                    ShowDeviceInfoToMap(devices);
                }
            }
            else
            {
                Dictionary<string, DeviceItem> devices = CusDeviceMgr.GetAllDeviceItem();
                if (devices != null && devices.Count > 0)
                {// 如果设备列表不为空 执行
                    ShowDeviceInfoToMap(devices);
                }
            }

        }

        /// <summary>
        /// MapPage 卸载事件执行处理函数
        /// 解除订阅事件NotifyElectronicMapPageDeviceDataChanged
        /// 
        /// </summary>
        private void UnloadedExcute(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            EventMgr.RemoveListener(EventId.NotifyElectronicMapPageModifyPoint, BeginModifyPointToMap);
            EventMgr.RemoveListener(EventId.CompleteElectronicMapPageModifyPoint, FinishModifyPointToMap);
        }

        #endregion
        #region 设备相关回调方法


        /// <summary>
        /// 去到地址范围
        /// </summary>
        /// <param name="obj"></param>
        private void LocateTo(object obj)
        {
            // Payloads that are not a DeviceItem are ignored.
            DeviceItem deviceItem = obj as DeviceItem;
            if (deviceItem == null)
            {
                return;
            }

            // Coordinates count only when both are present and neither is blank as text; if either
            // is missing, the user gets a message and no location event is raised.
            if (deviceItem.latitude != null  && deviceItem.longitude!= null &&
                !string.IsNullOrWhiteSpace(deviceItem.latitude.ToString()) && !string.IsNullOrWhiteSpace(deviceItem.longitude.ToString()))
            {
                EventMgr.TriggerEvent(EventId.NotifyWebWiewSetSingleMapData, WebMapVm.SetMapSingleDataStr(deviceItem));
            }
            else
            {
                MessageBox_Ext.Show("该设备无经纬度坐标数据，请在管理后台提前录入");
            }
        }



        /// <summary>
        /// 将网络接口调用到的数据渲染到地图上
        /// 
        /// </summary>
        /// <param name="obj"></param>
        private void ShowDeviceInfoToMap(object obj)
        {

            // A payload of any other type sets DeviceItemsRaw to null, and nothing is scheduled.
            DeviceItemsRaw = obj as Dictionary<string, DeviceItem>;
            if (DeviceItemsRaw != null)
            {
                // The first delegate is the condition that is waited on, and the second is the
                // action run once it returns true.
                AsyncExecuteHelper.AsyncExecuteWaitForTrueToDo("等待电子地图初始化完成后触发", () =>
                {

                    return WebElectronicMapPage.IsCompletedLoadMap;

                }, () =>
                {
                    // DeviceItemsRaw is read when this action runs, not when it was queued, so a
                    // newer dictionary set in between is the one rendered.
                    WebMapVm.InitDeviceMapItemCollections(DeviceItemsRaw);
                    EventMgr.TriggerEvent(EventId.NotifyWebWiewSetMapListData, WebMapVm.SetMapListDataStr());
                    // The tip is hidden only for a non-empty dictionary; an empty one leaves it as
                    // it was.
                    if (DeviceItemsRaw.Count > 0)
                    {
                        // 用来提示添加设备：将提示隐藏
                        EventMgr.TriggerEvent("GridTipsShow", false);
                    }

                    // This is raised after the collections are rebuilt, so bindings to WebMapVm
                    // see the new state.
                    OnPropertyChanged(() => WebMapVm);
                }, 100);  

            }


        } 




        /// <summary>
        /// 设备位置被修改
        /// 传入数据给地图，让地图展示移动后的数据
        /// 
        /// </summary>
        /// <param name="obj"></param>
        private void BeginModifyPointToMap(object obj)
        {

            DeviceItem deviceItem = obj as DeviceItem;
            // Only the map is told here; the tree is updated by FinishModifyPointToMap once the
            // edit completes.
            EventMgr.TriggerEvent(EventId.NotifyWebWiewSetLocation, WebMapVm.SetMapSingleDataStr(deviceItem));
        }

        /// <summary>
        /// 完成修改设备位置后，通知树
        /// </summary>
        /// <param name="obj"></param>
        private void FinishModifyPointToMap(object obj)
        {
            DeviceItem deviceItem = obj as DeviceItem;
            if (deviceItem == null)
            {
                return;
            }


            // Forwards the edited device to the tree through NotifyTreeUpdateDeviceLocationData,
            // so the tree receives the new location.
            EventMgr.TriggerEvent(EventId.NotifyTreeUpdateDeviceLocationData, deviceItem);

        }


        #endregion


    }


}
