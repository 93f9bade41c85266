/*
 * Keeps two in-memory lists of shared cameras: devices the user shares (myShare) and devices
 * friends share (friendShare). Each list is held in a root OrganizationDeviceItem. Init has to run
 * first, because it registers the network-response handlers and gives both roots the empty device
 * lists that the other members read. GetDeviceList answers from a cached list when it has entries
 * and otherwise posts a request. CallBackGetShareDeviceList then rebuilds the matching list from
 * the response and raises the UI events. The two ability handlers later write PTZ, voice and
 * version fields onto cached devices, and GetDevice copies those fields out into a new DeviceItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using IModelDataHandle.NetData.CloudEyes;
using Newtonsoft.Json;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Device;
using CyveNo.Event;
using DrareTra;

namespace CyveNo.Device
{
    class ShareDeviceMgr
    {
        /// <summary>
        /// 分享类型
        /// </summary>
        public enum ShareType
        {
            /// <summary>
            /// 我的分享
            /// </summary>
            myShare,

            /// <summary>
            /// 朋友分享
            /// </summary>
            friendShare
        }
        /// <summary>
        /// Root for devices that friends share. Wherever shareType is checked, any string other
        /// than "myShare", including null, selects this root.
        /// </summary>
        static OrganizationDeviceItem m_ShareDevice = new OrganizationDeviceItem();

        //我的分享
        static OrganizationDeviceItem m_MyShareDevice = new OrganizationDeviceItem();
        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Responses to the share-list request and to both kinds of ability request come back
            // through EventMgr under their request ids.
            EventMgr.AddListener(S_GetShareDeviceList._ID, CallBackGetShareDeviceList);
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(S_GetGDDeviceAbility._ID, OnGDDeviceAbility);
            // Both roots get id "1000", level 1 and node type 2, and start with no children and
            // zero counts; only the display name differs. hasChildren becomes true once a response
            // has been loaded.
            m_ShareDevice.id = "1000";
            m_ShareDevice.parentId = "";
            m_ShareDevice.hasExpand = true;
            m_ShareDevice.treeNodeLevel = 1;
            m_ShareDevice.hasChildren = false;
            m_ShareDevice.treeNodeType = 2;
            m_ShareDevice.name = "好友分享";
            m_ShareDevice.onlineDeviceCount = 0;
            m_ShareDevice.deviceCount = 0;
            m_ShareDevice.deviceModelList = new List<DeviceItem>();
            m_MyShareDevice.id = "1000";
            m_MyShareDevice.parentId = "";
            m_MyShareDevice.hasExpand = true;
            m_MyShareDevice.treeNodeLevel = 1;
            m_MyShareDevice.hasChildren = false;
            m_MyShareDevice.treeNodeType = 2;
            m_MyShareDevice.name = "我的分享";
            m_MyShareDevice.onlineDeviceCount = 0;
            m_MyShareDevice.deviceCount = 0;
            m_MyShareDevice.deviceModelList = new List<DeviceItem>();
        }

        /// <summary>
        /// 清空共享设备列表数据
        /// </summary>
        public static void ClearDeviceList(string shareType)
        {
            // shareType is compared with the enum name as text, so "myShare" selects the user's
            // own shares and any other value selects the friend list.
            if (shareType == ShareType.myShare.ToString())
            {
                m_MyShareDevice.deviceModelList.Clear();
            }
            else
            {
                m_ShareDevice.deviceModelList.Clear();
            }
        }

        /// <summary>
        /// 取得共享设备列表数据
        /// </summary>
        public static void GetDeviceList(string shareType)
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            if (shareType == ShareType.myShare.ToString())
            {
                // A non-empty cached list is sent straight to the UI without a network call. An
                // empty list, even one left by a successful empty response, triggers a new request
                // on every call.
                if (m_MyShareDevice != null && m_MyShareDevice.deviceModelList != null && m_MyShareDevice.deviceModelList.Count > 0)
                {
                    //给界面发送消息
                    EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForMyShare, m_MyShareDevice);
                }
                else
                {
                    // shareFlag "0" requests the user's own shares and "1" requests friends'
                    // shares. shareType goes along with the request, and the callback reads its
                    // own shareType from oArg[1].
                    dicParam.Add("shareFlag", "0");
                    HttpMgr.SendPost(S_GetShareDeviceList._ID, S_GetShareDeviceList._URL, dicParam, shareType);
                }
            }
            else
            {
                if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null && m_ShareDevice.deviceModelList.Count > 0)
                {
                    //给界面发送消息
                    EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForShare, m_ShareDevice);
                }
                else
                {
                    dicParam.Add("shareFlag", "1");
                    HttpMgr.SendPost(S_GetShareDeviceList._ID, S_GetShareDeviceList._URL, dicParam, shareType);
                }
            }

        }

        /// <summary>
        /// 取得共享设备
        /// </summary>
        /// <returns>共享设备</returns>
        public static List<DeviceItem> GetDeviceModelList(string shareType)
        {
            // Returns the live list itself. The callback replaces the list object on every
            // response, so a reference kept from an earlier call stops seeing updates. Returns
            // null only when the root or its list is missing.
            if (shareType == ShareType.myShare.ToString())
            {
                if (m_MyShareDevice != null && m_MyShareDevice.deviceModelList != null)
                {
                    return m_MyShareDevice.deviceModelList;
                }
            }
            else
            {
                if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null)
                {
                    return m_ShareDevice.deviceModelList;
                }
            }

            return null;
        }

        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string deviceCode, string shareType)
        {
            // Returns the whole root that holds the device, or null when the code is not in the
            // chosen list.
            bool isExists = false;
            if (shareType == ShareType.myShare.ToString())
            {
                if (m_MyShareDevice != null && m_MyShareDevice.deviceModelList != null)
                {
                    isExists = m_MyShareDevice.deviceModelList.Exists(p => p.deviceCode == deviceCode);
                }
                if (!isExists)
                {
                    return null;
                }
                return m_MyShareDevice;
            }
            else
            {
                if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null)
                {
                    isExists = m_ShareDevice.deviceModelList.Exists(p => p.deviceCode == deviceCode);
                }
                if (!isExists)
                {
                    return null;
                }
                return m_ShareDevice;
            }
        }
        /// <summary>
        /// 回调取得共享设备列表
        /// </summary>
        /// <param name="pArg">回调参数</param>
        private static void CallBackGetShareDeviceList(object pArg)
        {
            // Argument layout: oArg[0] is the response and oArg[1] is the shareType string that
            // was passed to SendPost.
            if (pArg == null)
            {
                return;
            }
            object[] oArg = pArg as object[];
            if (oArg == null || oArg.Length < 2)
            {
                return;
            }
            S_GetShareDeviceList res = oArg[0] as S_GetShareDeviceList;
            string shareType = oArg[1] as string;
            // A non-zero code shows the server message and leaves the cached list unchanged.
            if (res.code != 0)
            {
                NetDataCommon.ShowNetMsg(res);
                return;
            }
            if (shareType == ShareType.myShare.ToString())
            {
                // A new list replaces the old one instead of clearing it, so the response alone
                // defines the contents.
                m_MyShareDevice.treeType = "3";
                m_MyShareDevice.hasChildren = true;
                m_MyShareDevice.deviceModelList = new List<DeviceItem>();
            }
            else
            {
                m_ShareDevice.treeType = "3";
                m_ShareDevice.hasChildren = true;
                m_ShareDevice.deviceModelList = new List<DeviceItem>();
            }

            // onlineCount counts entries whose status is "1". For example, statuses "1", "0", "1"
            // give deviceCount 3 and onlineDeviceCount 2.
            int onlineCount = 0;
            if (res.data != null && res.data.Count > 0)
            {
                foreach (var item in res.data)
                {
                    DeviceItem deviceItem = new DeviceItem();
                    deviceItem.treeType = "3";
                    // videoCloudStatus values 1 and 2 both mean cloud storage is on; any other
                    // value means off.
                    deviceItem.cloudStatus = (item.videoCloudStatus == 1 || item.videoCloudStatus == 2);
                    deviceItem.deviceCode = item.deviceCode;
                    deviceItem.deviceName = item.cameraNickName;
                    deviceItem.onlineStatus = item.status == "1";
                    if (item.status == "1")
                    {
                        onlineCount++;
                    }
                    // Shared devices carry no location, so the position fields are left blank.
                    deviceItem.location = "";
                    deviceItem.longitude = "";
                    deviceItem.latitude = "";
                    // Both roots have id "1000", so parentId is "1000" whichever list the device
                    // goes into.
                    deviceItem.parentId = m_ShareDevice.id;
                    deviceItem.treeNodeLevel = 2;
                    deviceItem.treeNodeType = 3;
                    deviceItem.ownedPrivilege = item.ownedPrivilege;
                    deviceItem.activateStatus = item.activateStatus.ToString() ?? "";
                    deviceItem.hostPhoneId = item.hostPhoneId;
                    // A missing deviceSource defaults to 1, and a missing fwVersion defaults to
                    // -1.
                    deviceItem.deviceSource = item.deviceSource != null ? item.deviceSource.Value : 1;
                    deviceItem.videoIsDisable = 1;
                    deviceItem.fwVersion = item.fwVersion ?? -1;// 填充系统升级状态
                    if (shareType == ShareType.myShare.ToString())
                    {
                        m_MyShareDevice.deviceModelList.Add(deviceItem);
                    }
                    else
                    {
                        m_ShareDevice.deviceModelList.Add(deviceItem);
                    }
                }
            }
            if (shareType == ShareType.myShare.ToString())
            {
                m_MyShareDevice.deviceCount = m_MyShareDevice.deviceModelList.Count;
                m_MyShareDevice.onlineDeviceCount = onlineCount;
                //给界面发送消息
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForMyShare, m_MyShareDevice);
            }
            else
            {

                m_ShareDevice.deviceCount = m_ShareDevice.deviceModelList.Count;
                m_ShareDevice.onlineDeviceCount = onlineCount;

                // Only the friend list also refreshes the device share window.
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForShare, m_ShareDevice);
                EventMgr.TriggerEvent(EventId.NotifyRefreshDeviceShareWindow, m_ShareDevice);
            }
        }

        /// <summary>
        /// 取得云眼设备
        /// </summary>
        /// <param name="pDeviceCode">设备编码</param>
        /// <returns>云眼设备</returns>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            // The friend list is searched first, so a code found in both lists is returned with
            // the friend copy's fields. The result is a new DeviceItem, so reassigning its fields
            // does not change the cached item. Returns null when the code is null or not found.
            DeviceItem oDeviceItem = null;
            if (pDeviceCode != null)
            {
                DeviceItem oDevice = null;
                DeviceItem friendShare = m_ShareDevice.deviceModelList.FirstOrDefault(p => p.deviceCode == pDeviceCode);
                DeviceItem myShare = m_MyShareDevice.deviceModelList.FirstOrDefault(p => p.deviceCode == pDeviceCode);
                if (friendShare != null)
                {
                    oDevice = friendShare;
                }
                else if (myShare != null)
                {
                    oDevice = myShare;
                }

                if (oDevice != null)
                {
                    oDeviceItem = new DeviceItem();
                    oDeviceItem.bandStatus = oDevice.bandStatus;
                    oDeviceItem.cloudStatus = Convert.ToBoolean(oDevice.cloudStatus);
                    oDeviceItem.deviceCode = oDevice.deviceCode;
                    oDeviceItem.deviceName = oDevice.deviceName;
                    oDeviceItem.onlineStatus = Convert.ToBoolean(oDevice.onlineStatus);
                    // parentId, level and node type are set to the shared-root values instead of
                    // being copied from the cached item.
                    oDeviceItem.parentId = "1000";
                    oDeviceItem.treeNodeLevel = 2;
                    oDeviceItem.treeNodeType = 3;
                    oDeviceItem.ownedPrivilege = oDevice.ownedPrivilege;
                    oDeviceItem.ptzAbility = oDevice.ptzAbility;
                    oDeviceItem.focalFlag = oDevice.focalFlag;
                    oDeviceItem.zoomFlag = oDevice.zoomFlag;
                    oDeviceItem.sdkVersion = oDevice.sdkVersion;
                    oDeviceItem.deviceStatus = oDevice.deviceStatus;
                    oDeviceItem.channelAbility = oDevice.channelAbility;
                    oDeviceItem.deviceSource = oDevice.deviceSource;
                    oDeviceItem.fwVersion = oDevice.fwVersion;
                    oDeviceItem.voicePlayFlag = oDevice.voicePlayFlag;
                    oDeviceItem.deviceControlStatus = oDevice.deviceControlStatus;
                }
            }
            return oDeviceItem;
        }

        /// <summary>
        ///  通道能力
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceAbility(object pArg)
        {
            // Copies the ability fields of each entry in res.deviceList onto the cached device
            // whose code arrived in oArg[1]. The copy in each list is updated when the code
            // appears in both. SingleOrDefault throws if one list holds that code twice.
            if (pArg == null)
            {
                return;
            }
            object[] oArg = pArg as object[];
            if (oArg == null)
            {
                return;
            }
            S_GetDeviceAbility res = oArg[0] as S_GetDeviceAbility;
            string deviceCode = oArg[1] as string;
            if (res == null)
            {
                return;
            }

            if (res.deviceList != null && res.deviceList.Count > 0)
            {
                foreach (var device in res.deviceList)
                {
                    DeviceItem friend = m_ShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == deviceCode);
                    DeviceItem my = m_MyShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == deviceCode);
                    if (friend != null || my != null)
                    {
                        if (friend != null)
                        {
                            friend.voicePlayFlag = device.voicePlayFlag;
                            friend.deviceVersion = device.deviceVersion;
                            friend.ptzAbility = device.ptzAbility;
                            friend.zoomFlag = device.zoomFlag;
                            friend.focalFlag = device.focalFlag;
                            friend.sdkVersion = device.sdkVersion;
                            friend.deviceStatus = device.deviceStatus;
                            friend.channelAbility = device.channelAbility;
                        }
                        if (my != null)
                        {
                            my.voicePlayFlag = device.voicePlayFlag;
                            my.deviceVersion = device.deviceVersion;
                            my.ptzAbility = device.ptzAbility;
                            my.zoomFlag = device.zoomFlag;
                            my.focalFlag = device.focalFlag;
                            my.sdkVersion = device.sdkVersion;
                            my.deviceStatus = device.deviceStatus;
                            my.channelAbility = device.channelAbility;
                        }
                    }
                }
            }
            // Code 10002 is shown to the user and logged together with the serialized response.
            // The device fields above have already been applied whatever the code is.
            if (res.code == 10002)
            {
                NetDataCommon.ShowNetMsg(res);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(res, false), LogType.ERROR, "");
            }
        }

        /// <summary>
        ///  通道能力
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGDDeviceAbility(object pArg)
        {
            // Handles the other ability response, in which res.data describes one device. Its
            // camera and device info are copied onto the cached entry for oArg[1] in either or
            // both lists.
            if (pArg == null)
            {
                return;
            }
            object[] oArg = pArg as object[];
            if (oArg == null)
            {
                return;
            }
            S_GetGDDeviceAbility res = oArg[0] as S_GetGDDeviceAbility;
            string deviceCode = oArg[1] as string;
            if (res == null)
            {
                return;
            }


            if (res.data != null)
            {
                DeviceItem friend = m_ShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == deviceCode);
                DeviceItem my = m_MyShareDevice.deviceModelList.SingleOrDefault(p => p.deviceCode == deviceCode);
                // When the code is in neither list the method returns here, which also skips the
                // 10002 report at the end.
                if (friend == null && my == null)
                {
                    return;
                }
                if (my != null)
                {
                    my.voicePlayFlag = res.data.cameraInfo.voiceBroadcast;
                    my.deviceVersion = res.data.deviceInfo.deviceVersion;
                    my.ptzAbility = res.data.cameraInfo.ptzInfo.panAbility;
                    my.focalFlag = res.data.cameraInfo.ptzInfo.zoomAbility;
                    my.zoomFlag = res.data.cameraInfo.ptzInfo.tiltAbility;
                    my.speedAbility = res.data.cameraInfo.ptzInfo.speedAbility;
                    my.sdkVersion = res.data.deviceInfo.sdkVersion;
                    my.channelAbility = res.data.cameraInfo.channelAbility;
                }
                if (friend != null)
                {
                    friend.voicePlayFlag = res.data.cameraInfo.voiceBroadcast;
                    friend.deviceVersion = res.data.deviceInfo.deviceVersion;
                    friend.ptzAbility = res.data.cameraInfo.ptzInfo.panAbility;
                    friend.focalFlag = res.data.cameraInfo.ptzInfo.zoomAbility;
                    friend.zoomFlag = res.data.cameraInfo.ptzInfo.tiltAbility;
                    friend.speedAbility = res.data.cameraInfo.ptzInfo.speedAbility;
                    friend.sdkVersion = res.data.deviceInfo.sdkVersion;
                    friend.channelAbility = res.data.cameraInfo.channelAbility;
                }
            }
            if (res.code == 10002)
            {
                NetDataCommon.ShowNetMsg(res);
                LogHelper.WriteLog("S_GetGDDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(res, false), LogType.ERROR, "");
            }
        }
        #endregion

        // members carried over from ShareDeviceMgr.2.cs, a repeat of this class left out of the build

        public static void ClearDeviceList()
        {
            // The overloads without parameters work on the friend list only.
            m_ShareDevice.deviceModelList.Clear();
        }

        public static void GetDeviceList()
        {
            if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null && m_ShareDevice.deviceModelList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForShare, m_ShareDevice);
            }
            else
            {
                // This request sends an empty string as its parameters and tags the callback with
                // friendShare, so the response refills the friend list.
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList._ID, IModelDataHandle.NetData.CloudEyes.S_GetShareDeviceList._URL, "", ShareType.friendShare.ToString());
            }
        }

        public static List<DeviceItem> GetDeviceModelList()
        {
            if (m_ShareDevice != null && m_ShareDevice.deviceModelList != null)
            {
                return m_ShareDevice.deviceModelList;
            }
            return null;
        }
    }
}
