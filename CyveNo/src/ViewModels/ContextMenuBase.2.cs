/*
 * Turns context-menu and map-page events into workspace navigation and device-location updates.
 * InitContextMenuBase creates one instance, whose constructor registers the private handlers with
 * EventMgr. FindLiveOrCloud raises the live or cloud event that FindLive or FindRecord then
 * handles. Each Find handler turns its argument into a CameraItemVM, logs the jump, switches the
 * main window's tab through MyBase on the UI thread, and then queues a second step that expands
 * the left tree and raises a page-specific event. ModifyPoint posts new coordinates over HTTP, and
 * CallBackModifyPoint handles the reply.
 */
using AddinViews;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.VM;

namespace CyveNo.ViewModels
{
    public class ContextMenuBase: ViewModelBase
    {
        /// <summary>
        /// Holds the instance that InitContextMenuBase creates. Calling the public constructor
        /// directly would register a second set of listeners, and every event would then be handled
        /// twice.
        /// </summary>
        private static ContextMenuBase m_Instance;
        public ContextMenuBase()
        {
            // Each handler receives the event argument as object and works out its type itself.
            EventMgr.AddListener(EventId.NotifyLivePageClick, FindLive);
            EventMgr.AddListener(EventId.NotifyCloudPageClick, FindRecord);
            EventMgr.AddListener(EventId.NotifyShareToCloudPageClick, FindShareRecord);
            EventMgr.AddListener(EventId.NotifyLocalRecordToCloudPageClick, FindLocalRecord);
            EventMgr.AddListener(EventId.ConfirmElectronicMapPageModifyPoint, ModifyPoint);
            // Keyed on the same request ID that ModifyPoint passes to HttpMgr.SendPost, so the
            // reply to that post is delivered to CallBackModifyPoint.
            EventMgr.AddListener(S_UpdateDeviceLocationInfo._ID, CallBackModifyPoint);
        }

        public static void InitContextMenuBase()
        {
            // Makes repeat calls no-ops, so the listeners are registered only once.
            if (null == m_Instance)
            {
                m_Instance = new ContextMenuBase();
            }
        }

        /// <summary>
        /// A turnToPageType of 0 goes to live view, and any other value (1, -1, 5) goes to cloud
        /// playback. Only the code and name are copied onto the new DeviceItem, so
        /// DeviceItemToCameraItem later copies default values for every other field.
        /// </summary>
        public static void FindLiveOrCloud(MsgItemVM msgItemVM, int turnToPageType)
        {
            DeviceItem deviceItem = new DeviceItem();
            deviceItem.deviceCode = msgItemVM.DeviceCode;
            deviceItem.deviceName = msgItemVM.DeviceName;
            if (0 == turnToPageType)
            {
                EventMgr.TriggerEvent(EventId.NotifyLivePageClick, deviceItem);
            }
            else
            {
                EventMgr.TriggerEvent(EventId.NotifyCloudPageClick, deviceItem);
            }
        }

        /// <summary>
        /// Accepts a DeviceItem or a Map.DeviceMapModel. Any other argument, including a
        /// CameraItemVM, leaves selectItem null, and the method returns without navigating or
        /// logging.
        /// </summary>
        private void FindLive(object obj)
        {
            CameraItemVM selectItem = null;
            DeviceItem device = obj as DeviceItem;
            if (null != device)
            {
                selectItem = DeviceItemToCameraItem(device);
            }
            else
            {
                Map.DeviceMapModel map = obj as Map.DeviceMapModel;
                if (null != map)
                {
                    selectItem = MapItemToCameraItem(map);
                }
            }
            if (null == selectItem)
            {
                return;
            }
            TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "pc_digitalMap_jump_live", selectItem.id);
            // The tab switch runs through the UI helper. MyBase is taken from the main window's
            // MainWindowVM the first time it is needed and is kept for later calls.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转实时视频TAB页面", () =>
            {
                if (null == MyBase)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                }
                if (null != MyBase)
                {
                    MyBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
                }
                else
                {
                    DrareTra.Helpers.LogHelper.WriteLog("MyBase=null无法实现跳转", LogType.ERROR);
                }
            });
            // Queued as a separate step, with 1000 passed to the helper, after the tab change is
            // requested. The tree expansion and NotifyLivePage event are meant for the page that
            // the first step selects.
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到实时视频", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                EventMgr.TriggerEvent(EventId.NotifyLivePage, selectItem);
            }, 1000);
        }

        /// <summary>
        /// Unlike FindLive, this starts from an empty CameraItemVM. An argument of any other type
        /// therefore still navigates, using a blank item whose id is whatever a new CameraItemVM
        /// holds.
        /// </summary>
        private void FindRecord(object obj)
        {
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem device = obj as DeviceItem;
                if (null == device)
                {
                    return;
                }
                selectItem = DeviceItemToCameraItem(device);
            }
            else if (obj is CameraItemVM)
            {
                // A CameraItemVM is used as is, not converted, so later handlers receive the
                // caller's own object.
                selectItem = obj as CameraItemVM;
            }
            else
            {
                Map.DeviceMapModel map = obj as Map.DeviceMapModel;
                if (null != map)
                {
                    selectItem = MapItemToCameraItem(map);
                }
            }
            TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "pc_digitalMap_jump_cloud", selectItem.id);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转云回看TAB页面", () =>
            {
                if (null == MyBase)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog("MyBase=null无法实现跳转", LogType.ERROR);
                }
                if (null != MyBase)
                {
                    MyBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
                    LogHelper.WriteLog("跳转到云回看页面", LogType.ERROR);
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到云存视频", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                // The payload is a two-element array whose string tag selects the playback source.
                // FindLocalRecord raises the same event with "card" in place of "cloud".
                EventMgr.TriggerEvent(EventId.MenuRBClickPlayback, new object[] { "cloud", selectItem });
            }, 1000);
        }

        /// <summary>
        /// Follows FindRecord but has no Map.DeviceMapModel branch. A map model therefore falls
        /// through to the blank item, and the method ends by raising NotifyShareDeviceToCloudPage.
        /// </summary>
        private void FindShareRecord(object obj)
        {
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem device = obj as DeviceItem;
                if (null == device)
                {
                    return;
                }
                selectItem = DeviceItemToCameraItem(device);
            }
            else if (obj is CameraItemVM)
            {
                selectItem = obj as CameraItemVM;
            }
            TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "pc_digitalMap_jump_cloud", selectItem.id);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转云回看TAB页面", () =>
            {
                if (null == MyBase)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog("MyBase=null无法实现跳转", LogType.ERROR);
                }
                if (null != MyBase)
                {
                    MyBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
                    LogHelper.WriteLog("跳转到云回看页面", LogType.ERROR);
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到云存视频", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                EventMgr.TriggerEvent(EventId.NotifyShareDeviceToCloudPage, selectItem);
            }, 1000);
        }

        /// <summary>
        /// Switches to the same playback tab as the cloud handlers. It differs from FindRecord in
        /// the "card" tag sent with MenuRBClickPlayback and in having no map-model branch.
        /// </summary>
        private void FindLocalRecord(object obj)
        {
            CameraItemVM selectItem = new CameraItemVM();
            if (obj is DeviceItem)
            {
                DeviceItem device = obj as DeviceItem;
                if (null == device)
                {
                    return;
                }
                selectItem = DeviceItemToCameraItem(device);
            }
            else if (obj is CameraItemVM)
            {
                selectItem = obj as CameraItemVM;
            }
            TalleViaLogHelper.AddTalleViaLog(null, "50000", "", "pc_digitalMap_jump_cloud", selectItem.id);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("跳转云回看TAB页面", () =>
            {
                if (null == MyBase)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                    LogHelper.WriteLog("MyBase=null无法实现跳转", LogType.ERROR);
                }
                if (null != MyBase)
                {
                    MyBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
                    LogHelper.WriteLog("跳转到云回看页面", LogType.ERROR);
                }
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("右键菜单跳转到存储卡回看", () =>
            {
                SquaredAction.NotifyLeftListToExpandTree(selectItem.id);
                EventMgr.TriggerEvent(EventId.MenuRBClickPlayback, new object[] { "card", selectItem });
            }, 1000);
        }

        /// <summary>
        /// Ignores anything that is not a Map.DeviceMapModel. The four request parameters are taken
        /// directly from the model, with treeType sent as "type".
        /// </summary>
        private void ModifyPoint(object obj)
        {
            Map.DeviceMapModel map = obj as Map.DeviceMapModel;
            if (null == map)
            {
                return;
            }
            Dictionary<string, string> inParams = new Dictionary<string, string>();
            inParams.Add("deviceCode", map.deviceCode);
            inParams.Add("longitude", map.longitude);
            inParams.Add("latitude", map.latitude);
            inParams.Add("type", map.treeType);
            // The map is passed along as extra state. CallBackModifyPoint reads the response from
            // index 0 of its argument and this model from index 1.
            HttpMgr.SendPost(S_UpdateDeviceLocationInfo._ID, S_UpdateDeviceLocationInfo._URL, inParams, new object[] { map });
        }

        /// <summary>
        /// A null argument returns at once. All remaining work, including the message boxes, runs
        /// through the UI helper.
        /// </summary>
        private void CallBackModifyPoint(object pArg)
        {
            if (null == pArg)
            {
                return;
            }
            object[] objList = pArg as object[];
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("电子地图调整坐标", () =>
            {
                S_UpdateDeviceLocationInfo netData = objList[0] as S_UpdateDeviceLocationInfo;
                Map.DeviceMapModel curModel = objList[1] as Map.DeviceMapModel;
                netData.at = 3;
                TalleViaLogHelper.AddTalleViaLog(netData, "50000", S_UpdateDeviceLocationInfo._URL, "pc_digitalMap_adjust_coordinates", curModel.deviceCode);
                // Only a code of 0 counts as success. Any other code shows the network message,
                // logs the failure and raises CompleteFailElectronicMapPageModifyPoint with the
                // map model.
                if (0 == netData.code)
                {
                    MessageBox_Ext.Show("调整经纬度坐标成功！");
                    // On success the tree's DeviceItem is looked up by code and tree type. It
                    // receives the confirmed coordinates, and its pending newLatitude/newLongitude
                    // values are cleared. If no device is found, the success message still shows,
                    // but CompleteElectronicMapPageModifyPoint is not raised.
                    DeviceItem device = DeviceTreeFunction.GetCurrentDeviceItem(curModel.deviceCode, curModel.treeType);
                    if (null != device)
                    {
                        device.latitude = curModel.latitude;
                        device.longitude = curModel.longitude;
                        device.newLatitude = "";
                        device.newLongitude = "";
                        EventMgr.TriggerEvent(EventId.CompleteElectronicMapPageModifyPoint, device);
                    }
                }
                else
                {
                    NetDataCommon.ShowNetMsg(netData);
                    MessageBox_Ext.Show("调整经纬度坐标失败！");
                    Trace.WriteLine("调整经纬度坐标失败！" + netData.msg);
                    LogHelper.WriteLog("调整经纬度坐标失败！" + netData.msg);
                    EventMgr.TriggerEvent(EventId.CompleteFailElectronicMapPageModifyPoint, curModel);
                }
                // Runs on both success and failure, so the web view always receives the serialized
                // response.
                EventMgr.TriggerEvent(EventId.NotifyWebWiewSetModifyPoint, JsonHelper.JsonSerializerByObj(netData, false));
            });
        }

        /// <summary>
        /// Copies the tree device's fields one by one, mapping deviceCode to id and deviceName to
        /// DisplayName, and marks the result selected.
        /// </summary>
        private CameraItemVM DeviceItemToCameraItem(DeviceItem deviceItem)
        {
            CameraItemVM cameraItem = new CameraItemVM()
            {
                treeType = deviceItem.treeType,
                id = deviceItem.deviceCode,
                parentId = deviceItem.parentId,
                DisplayName = deviceItem.deviceName,
                Longitude = deviceItem.longitude,
                Latitude = deviceItem.latitude,
                cloudStatus = deviceItem.cloudStatus,
                onlineStatus = deviceItem.onlineStatus,
                TreeNodeLevel = deviceItem.treeNodeLevel,
                TreeNodeType = deviceItem.treeNodeType,
                deviceSource = deviceItem.deviceSource,
                fwVersion = deviceItem.fwVersion,
                SourceTypeFlag = deviceItem.sourceTypeFlag,
                IsSelected = true
            };
            return cameraItem;
        }

        /// <summary>
        /// parentId comes from regionId, and TreeNodeType is fixed at 3. TreeNodeLevel is the
        /// number of comma-separated parts in devicePath: "a,b,c" gives 3, and an empty path gives
        /// 1, because Split returns one empty element.
        /// </summary>
        private CameraItemVM MapItemToCameraItem(Map.DeviceMapModel deviceItem)
        {
            CameraItemVM cameraItem = new CameraItemVM()
            {
                treeType = deviceItem.treeType,
                id = deviceItem.deviceCode,
                parentId = deviceItem.regionId,
                DisplayName = deviceItem.deviceName,
                Longitude = deviceItem.longitude,
                Latitude = deviceItem.latitude,
                cloudStatus = deviceItem.cloudStatus,
                onlineStatus = deviceItem.onlineStatus,
                TreeNodeLevel = deviceItem.devicePath.Split(',').Count(),
                TreeNodeType = 3,
                deviceSource = deviceItem.deviceSource,
                fwVersion = deviceItem.fwVersion,
                SourceTypeFlag = deviceItem.sourceTypeFlag,
                IsSelected = true
            };
            return cameraItem;
        }
    }
}
