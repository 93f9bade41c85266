/*
 * Maintains one synthetic region node, id "1000", that holds the devices shared with the user. The
 * node is filled from the share-device-list response and updated by device-ability responses. Init
 * must run before anything else, since it registers both listeners and gives the node its
 * defaults, including the empty device list that the other methods read. GetDeviceList returns the
 * cached node through an event when it holds devices. Otherwise it posts a request, and
 * CallBackGetShareDeviceList rebuilds the list and raises the notify events. GetDevice hands out a
 * copy whose voice and control flags depend on the device's privileges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    internal class ShareDeviceMgr
    {
        public static void Init()
        {
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList._ID, CallBackGetShareDeviceList);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);

            // The id "1000" is also written as parentId into the copies made by GetDevice, so the
            // two values must match.
            m_ShareDevice.id = "1000";
            m_ShareDevice.parentId = "";
            m_ShareDevice.hasExpand = true;
            m_ShareDevice.treeNodeLevel = 1;
            m_ShareDevice.hasChildren = false;
            m_ShareDevice.treeNodeType = 2;
            m_ShareDevice.name = "设备分享";
            m_ShareDevice.onlineDeviceCount = 0;
            m_ShareDevice.deviceCount = 0;
            m_ShareDevice.deviceModelList = new List<DeviceItem>();
        }

        /// <summary>
        /// Emptying the list makes the next GetDeviceList call fetch from the server again.
        /// </summary>
        public static void ClearDeviceList()
        {
            m_ShareDevice.deviceModelList.Clear();
        }

        public static void GetDeviceList()
        {
            // A non-empty list is treated as a valid cache and answered at once. An empty list
            // leads to a POST with an empty body, and the reply comes back through
            // CallBackGetShareDeviceList.
            if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null && m_ShareDevice.deviceModelList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForShare, m_ShareDevice);
            }
            else
            {
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList._ID, IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList._URL, "");
            }
        }

        /// <summary>
        /// Returns the live list held by the node, not a copy, so changes made by the caller affect
        /// the node.
        /// </summary>
        public static List<DeviceItem> GetDeviceModelList()
        {
            if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null)
            {
                return m_ShareDevice.deviceModelList;
            }
            return null;
        }
        /// <summary>
        /// 通过设备Code查找设备区域
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string deviceCode, string treeType)
        {
            // The shared node is returned only when it holds a device with this code; otherwise
            // the result is null.
            bool isTrue = false;
            if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null)
            {
                isTrue = m_ShareDevice.deviceModelList.Exists(p => p.deviceCode == deviceCode);
            }

            if (!isTrue)
            {
                return null;
            }
            return m_ShareDevice;
        }
        /// <summary>
        /// 设备分享列表
        /// </summary>
        /// <param name="pArg"></param>
        private static void CallBackGetShareDeviceList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList data = pArg as IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList;
            // A nonzero code shows the message, but processing continues, and the node is rebuilt
            // from whatever the response holds.
            if (data.code != 0)
            {
                NetDataCommon.ShowNetMsg(data);
            }

            m_ShareDevice.treeType = "3";
            m_ShareDevice.hasChildren = true;
            // A fresh list replaces the old one, so references taken earlier from
            // GetDeviceModelList keep the previous contents.
            m_ShareDevice.deviceModelList = new List<DeviceItem>();
            int onlineCount = 0;
            if (data.data != null && data.data.Count > 0)
            {
                foreach (IModelDataHandle.ResponseModel.NetDataShareDevice item in data.data)
                {
                    // Only entries with shareFlag 1 become devices.
                    if (item.shareFlag == 1)
                    {
                        // cloudStatus is true for values 1 or 2, and online means status "1". A
                        // null deviceSource becomes 1, and a null fwVersion becomes -1.
                        DeviceItem deviceItem = new DeviceItem()
                        {
                            cloudStatus = item.cloudStatus == 1 || item.cloudStatus == 2,
                            deviceCode = item.deviceCode,
                            deviceName = item.cameraNickName,
                            onlineStatus = item.status == "1",
                            location = "",
                            longitude = "",
                            latitude = "",
                            parentId = m_ShareDevice.id,
                            treeNodeLevel = 2,
                            treeNodeType = 3,
                            ownedPrivilege = item.ownedPrivilege,
                            activateStatus = item.activateStatus.ToString() ?? "",
                            hostPhoneId = item.hostPhoneId,
                            deviceSource = item.deviceSource ?? 1,
                            fwVersion = item.fwVersion ?? -1
                        };
                        if (item.status == "1")
                        {
                            onlineCount++;
                        }
                        m_ShareDevice.deviceModelList.Add(deviceItem);
                    }
                }
            }
            // Example: if 5 entries arrive, 3 have shareFlag 1, and 2 of those have status "1",
            // then deviceCount is 3 and onlineDeviceCount is 2.
            m_ShareDevice.deviceCount = m_ShareDevice.deviceModelList.Count;
            m_ShareDevice.onlineDeviceCount = onlineCount;
            EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForShare, m_ShareDevice);
            EventMgr.TriggerEvent(EventId.NotifyRefreshDeviceShareWindow, m_ShareDevice);
        }
        /// <summary>
        /// 获取设备所有信息
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            DeviceItem deviceItemTemp = null;
            if (pDeviceCode != null)
            {
                // SingleOrDefault throws if two cached devices share the same code, and returns
                // null if none has it.
                DeviceItem item = m_ShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == pDeviceCode);
                if (item != null)
                {
                    // A new DeviceItem is built with a subset of fields, so callers can change it
                    // without touching the cached device.
                    deviceItemTemp = new DeviceItem();
                    deviceItemTemp.bandStatus = item.bandStatus;
                    deviceItemTemp.cloudStatus = Convert.ToBoolean(item.cloudStatus);
                    deviceItemTemp.deviceCode = item.deviceCode;
                    deviceItemTemp.deviceName = item.deviceName;
                    deviceItemTemp.onlineStatus = Convert.ToBoolean(item.onlineStatus);
                    deviceItemTemp.parentId = "1000";
                    deviceItemTemp.treeNodeLevel = 2;
                    deviceItemTemp.treeNodeType = 3;
                    // Privileges are matched by substring. Example: "1,3" keeps the device's
                    // voicePlayFlag, while "1,2" or an empty value gives "-1".
                    if (string.IsNullOrWhiteSpace(item.ownedPrivilege) || !item.ownedPrivilege.Contains("3"))
                    {
                        deviceItemTemp.voicePlayFlag = "-1";
                    }
                    else
                    {
                        deviceItemTemp.voicePlayFlag =item.voicePlayFlag;
                    }
                    // Without "5" in the privileges, control is turned off; otherwise
                    // deviceControlStatus keeps the value a new DeviceItem starts with.
                    if (string.IsNullOrWhiteSpace(item.ownedPrivilege) || !item.ownedPrivilege.Contains("5"))
                    {
                        deviceItemTemp.deviceControlStatus = false;
                    }
                }
            }
            return deviceItemTemp;
        }

        private static void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The payload is an object array: index 0 holds the ability response, and index 1
            // holds the device code it was requested for.
            if (!(pArg is object[] arg))
            {
                return;
            }
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility data = arg[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility;
            string deviceCode = arg[1] as string;
            if (data == null)
            {
                return;
            }

            if (data.deviceList != null && data.deviceList.Count > 0)
            {
                foreach (IModelDataHandle.ResponseModel.NetDataDeviceAbility item in data.deviceList)
                {
                    // Each ability entry is applied to the device named by arg[1], not to a code
                    // taken from the entry. With several entries, the last one's values remain.
                    DeviceItem deviceItemTemp = m_ShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == deviceCode);
                    if (deviceItemTemp != null)
                    {
                        if (deviceItemTemp != null)
                        {
                            deviceItemTemp.voicePlayFlag = item.voicePlayFlag;
                            deviceItemTemp.deviceVersion = item.deviceVersion;
                            deviceItemTemp.ptzAbility = item.ptzAbility;
                            deviceItemTemp.zoomFlag = item.zoomFlag;
                            deviceItemTemp.focalFlag = item.focalFlag;
                            deviceItemTemp.sdkVersion = item.sdkVersion;
                            deviceItemTemp.deviceStatus = item.deviceStatus;
                            deviceItemTemp.channelAbility = item.channelAbility;

                        }

                        // One log entry is written for each ability entry applied to a cached
                        // device.
                        TalleViaLogHelper.AddTalleViaLog(data, "30001", IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility._URL, "", deviceCode);

                    }
                }
            }
            // This code is checked only after the fields have been applied. It shows the message
            // and writes a fatal log containing the serialized response.
            if (data.code == 10002)
            {
                NetDataCommon.ShowNetMsg(data);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(data, false), LogType.Fatal);
                return;
            }
        }

        /// <summary>
        /// The node exists from type initialisation onward, so it is never null; Init gives it its
        /// defaults.
        /// </summary>
        private static OrganizationDeviceItem m_ShareDevice = new OrganizationDeviceItem();
    }
}
