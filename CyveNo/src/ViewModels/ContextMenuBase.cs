/*
 * Turns device context-menu and map events into page navigation and device coordinate updates. The
 * constructor subscribes handlers to EventMgr, and InitContextMenuBase creates the single instance
 * that holds them. Each Find handler converts the incoming device into a CameraItemVM, switches
 * the main window tab through MyBase, and then expands the device tree and starts playback in a
 * second UI call. ModifyPoint posts new coordinates, and CallBackModifyPoint applies the server
 * reply and sends completion events back to the map page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.VM;
using CyveNo.ViewModels.Map;
using CyveNo.Views.MessageSend.VM;

namespace CyveNo.ViewModels
{
    public class ContextMenuBase : ViewModelBase
    {
        /// <summary>
        /// NotifyCloudPageClick is both listened to here and raised by FindShareRecord, so a share
        /// request re-enters FindRecord with a CameraItemVM payload.
        /// </summary>
        public ContextMenuBase()
        {
            EventMgr.AddListener(EventId.NotifyLivePageClick, FindLive);                     //首页定位到实时视频
            EventMgr.AddListener(EventId.NotifyCloudPageClick, FindRecord);                     //首页定位到云回放
            EventMgr.AddListener(EventId.NotifyShareToCloudPageClick, FindShareRecord);                     //首页定位到共享云回给
            EventMgr.AddListener(EventId.NotifyLocalRecordToCloudPageClick, FindLocalRecord);               //首页定位到本地回看页面
            EventMgr.AddListener(EventId.ConfirmElectronicMapPageModifyPoint, ModifyPoint);                 //修改经纬度坐标
            EventMgr.AddListener(S_UpdateDeviceLocationInfo._ID, CallBackModifyPoint);  //修改经纬度坐标
        }

        /// <summary>
        /// Only the first InitContextMenuBase call creates an instance, so the listeners are
        /// registered once however often it is called.
        /// </summary>
        private static ContextMenuBase m_Instance;

        public static void InitContextMenuBase()
        {
            if (m_Instance == null)
                m_Instance = new ContextMenuBase();
        }
        
        /// <summary>
        /// 首页定位到实时视频
        /// </summary>
        /// <param name="obj"></param>
        private void FindLive(object obj)
        {
            CameraItemVM selectItem = null;
            if (obj is DeviceItem item)
            {
                // A DeviceItem from the device list leads to the live tab. A DeviceMapModel from
                // the map opens a popup instead. Any other payload type does nothing.
                selectItem = DeviceItemToCameraItem(item);
                if (selectItem == null)
                {
                    return;
                }
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转实时视频TAB页面", () =>
                {
                    if (MyBase == null)
                    {
                        // MyBase is resolved lazily from the main window's view model. The direct
                        // cast throws if MainWindow is not a RalleRel.
                        MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    }

                    if (MyBase == null)
                    {
                        LogHelper.WriteLog($"MyBase=null无法实现跳转");
                        return;
                    }

                    // Tab 2 is the live tab. The record handlers in this class all use tab 3.
                    MyBase.SelectedTab = 2;

            });
                // The tree expansion and playback go in a separate call after the tab switch has
                // been queued, and that call is given 1000.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到实时视频", () =>
                {
                    SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                    LivePlayHelper.GetInstance().OpenDevice(selectItem, false);
                }, 1000);
            }
            else if (obj is DeviceMapModel item2)
            {
                selectItem = MapItemToCameraItem(item2);
                if (selectItem == null)
                {
                    return;
                }
                // The map path leaves the selected tab unchanged and plays the device in a new
                // MessageLiveVM.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("打开实时视频弹窗页面", () =>
                {
                    MessageLiveVM messageLiveVM = new MessageLiveVM();
                    messageLiveVM.PlayDevice(selectItem.id, selectItem.DisplayName, selectItem.treeType,
                        selectItem.DisplayName);
                });
            }
        }
        /// <summary>
        /// 首页定位到云回放
        /// </summary>
        /// <param name="obj"></param>
        private void FindRecord(object obj)
        {
            // Starting with an empty item means a payload of an unmatched type still switches the
            // tab and raises the playback event, with the default id.
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem item = obj as DeviceItem;
                if (item == null)
                {
                    return;
                }

                selectItem = DeviceItemToCameraItem(item);
            }
            else if (obj is CameraItemVM)
            {
                // A CameraItemVM is used as it is. This is the payload FindShareRecord sends back
                // through NotifyCloudPageClick.
                selectItem = obj as CameraItemVM;
            }
            else if (obj is DeviceMapModel)
            {
                var item = obj as DeviceMapModel;
                selectItem = MapItemToCameraItem(item);
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"跳转云回看TAB页面", () =>
            {
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog($"MyBase=null无法实现跳转");
                }

                if (MyBase != null)
                {
                    MyBase.SelectedTab = 3;
                    LogHelper.WriteLog($"跳转到云回看页面");
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到云存视频", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                // The first array element picks the playback source, "cloud" here and "card" in
                // FindLocalRecord. The selected item follows.
                EventMgr.TriggerEvent(EventId.MenuRBClickPlayback, new object[]{"cloud",selectItem});
            }, 1000);
        }

        /// <summary>
        /// 首页定位到共享云回给
        /// </summary>
        /// <param name="obj"></param>
        private void FindShareRecord(object obj)
        {
            // Unlike FindRecord, a DeviceMapModel is not converted here, so it falls through with
            // the empty item.
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem item = obj as DeviceItem;
                if (item == null)
                {
                    return;
                }

                selectItem = DeviceItemToCameraItem(item);
            }
            else if (obj is CameraItemVM)
            {
                selectItem = obj as CameraItemVM;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"跳转云回看TAB页面", () =>
            {
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog($"MyBase=null无法实现跳转");
                }

                if (MyBase != null)
                {
                    MyBase.SelectedTab = 3;
                    LogHelper.WriteLog($"跳转到云回看页面");
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到云存视频", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                // Raising NotifyCloudPageClick runs FindRecord again, which sets tab 3 again and
                // raises MenuRBClickPlayback with "cloud".
                EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, selectItem);
            }, 1000);
        }

        /// <summary>
        /// 首页定位到本地回看页面
        /// </summary>
        /// <param name="obj"></param>
        private void FindLocalRecord(object obj)
        {
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem item = obj as DeviceItem;
                if (item == null)
                {
                    return;
                }

                selectItem = DeviceItemToCameraItem(item);
            }
            else if (obj is CameraItemVM)
            {
                selectItem = obj as CameraItemVM;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"跳转云回看TAB页面", () =>
            {
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog($"MyBase=null无法实现跳转");
                }

                if (MyBase != null)
                {
                    MyBase.SelectedTab = 3;
                    LogHelper.WriteLog($"跳转到云回看页面");
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到存储卡回看", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                // The "card" source sends the same item to the storage-card playback path, while
                // the tab is still set to 3.
                EventMgr.TriggerEvent(EventId.MenuRBClickPlayback, new object[] { "card", selectItem });

            }, 1000);
        }

        private void ModifyPoint(object obj)
        {
            DeviceMapModel item = obj as DeviceMapModel;
            if (item == null)
            {
                return;
            }

            // The keys are the form fields for the location update. longitude and latitude are
            // sent as the strings the map model holds.
            var param = new Dictionary<string, string>();

            param.Add("deviceCode", item.deviceCode);
            param.Add("longitude", item.longitude);
            param.Add("latitude", item.latitude);
            param.Add("type", item.treeType);

            // The map item travels with the request so the reply handler can read it back at index
            // 1 of its argument array.
            HttpMgr.SendPost(S_UpdateDeviceLocationInfo._ID, S_UpdateDeviceLocationInfo._URL, param,
                new object[] {item});
        }

        private void CallBackModifyPoint(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The handler reads index 0 as the server response and index 1 as the DeviceMapModel
            // passed in ModifyPoint.
            object[] objList = pArg as object[];

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("电子地图调整坐标", () =>
            {
                S_UpdateDeviceLocationInfo pResp = objList[0] as S_UpdateDeviceLocationInfo;
                DeviceMapModel item = objList[1] as DeviceMapModel;

                if (pResp.code == 0)
                {
                    MessageBox_Ext.Show("调整经纬度坐标成功！");
                    // On success, the matching tree item is looked up by device code and tree
                    // type. If none is found, the coordinates are not copied and no completion
                    // event is raised.
                    var device = DeviceTreeFunction.GetCurrentDeviceItem(item.deviceCode, item.treeType);
                    if (device != null)
                    {
                        device.latitude = item.latitude;
                        device.longitude = item.longitude;
                        // The pending coordinates are cleared once the saved values replace
                        // latitude and longitude.
                        device.newLatitude = "";
                        device.newLongitude = "";
                        // The map page handles this event with a DeviceItem, so it receives the
                        // tree item and not the map model.
                        EventMgr.TriggerEvent(EventId.CompleteElectronicMapPageModifyPoint, device);
                    }
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pResp);
                    MessageBox_Ext.Show("调整经纬度坐标失败！");
                    Trace.WriteLine($"调整经纬度坐标失败！{pResp.msg}");
                    LogHelper.WriteLog($"调整经纬度坐标失败！{pResp.msg}", LogType.Error);
                    // On failure the DeviceMapModel itself is sent, not a tree item.
                    EventMgr.TriggerEvent(EventId.CompleteFailElectronicMapPageModifyPoint, item);
                }

                // Whatever the result, the raw response is serialized to JSON and passed to the
                // web view, so it can end its own edit state.
                EventMgr.TriggerEvent(EventId.NotifyWebWiewSetModifyPoint,
                    JsonHelper.JsonSerializerByObj(pResp));
            } );
        }

        #region ===== 私有方法 =====

        /// <summary>
        /// DeviceItem转CameraItem
        /// </summary>
        /// <param name="deviceItem"></param>
        /// <returns></returns>
        private CameraItemVM DeviceItemToCameraItem(DeviceItem deviceItem)
        {
            CameraItemVM pItem = new CameraItemVM();

            pItem.treeType = deviceItem.treeType;
            pItem.id = deviceItem.deviceCode;
            pItem.parentId = deviceItem.parentId;
            pItem.DisplayName = deviceItem.deviceName;
            pItem.Longitude = deviceItem.longitude;
            pItem.Latitude = deviceItem.latitude;
            pItem.cloudStatus = deviceItem.cloudStatus;
            pItem.onlineStatus = deviceItem.onlineStatus;
            pItem.TreeNodeLevel = deviceItem.treeNodeLevel;
            pItem.TreeNodeType = deviceItem.treeNodeType;
            pItem.deviceSource = deviceItem.deviceSource;
            pItem.CategoryId = deviceItem.categoryId;
            pItem.fwVersion = deviceItem.fwVersion;
            pItem.SourceTypeFlag = deviceItem.sourceTypeFlag;
            // IsSelected is set to true so the converted item arrives selected at its targets. The
            // map converter does the same.
            pItem.IsSelected = true;
            pItem.videoIsDisable = deviceItem.videoIsDisable;
            return pItem;
        }

        /// <summary>
        /// DeviceMapModel转CameraItem
        /// </summary>
        /// <param name="deviceItem"></param>
        /// <returns></returns>
        private CameraItemVM MapItemToCameraItem(DeviceMapModel deviceItem)
        {
            CameraItemVM pItem = new CameraItemVM();

            pItem.treeType = deviceItem.treeType;
            pItem.id = deviceItem.deviceCode;
            // Map models carry a regionId instead of a parentId, and it is used as the parent for
            // tree expansion.
            pItem.parentId = deviceItem.regionId;
            pItem.DisplayName = deviceItem.deviceName;
            pItem.Longitude = deviceItem.longitude;
            pItem.Latitude = deviceItem.latitude;
            pItem.cloudStatus = deviceItem.cloudStatus;
            pItem.onlineStatus = deviceItem.onlineStatus;
            if (!string.IsNullOrEmpty(deviceItem.devicePath))
            {
                // The tree level is the number of comma-separated path parts, so "r1,r2,d9" gives
                // 3. A null or empty path leaves the default level.
                pItem.TreeNodeLevel = deviceItem.devicePath.Split(',').Count();
            }
            // Map items are always treated as device nodes, type 3. CategoryId is not copied
            // because this conversion has no matching source field.
            pItem.TreeNodeType = 3;
            pItem.deviceSource = deviceItem.deviceSource;
            pItem.fwVersion = deviceItem.fwVersion;
            pItem.SourceTypeFlag = deviceItem.sourceTypeFlag;
            pItem.IsSelected = true;
            pItem.videoIsDisable = deviceItem.videoIsDisable;
            return pItem;
        }
        #endregion
    }
}
