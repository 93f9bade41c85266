/*
 * Caches AI device data for the UI. Two small static classes each hold one flag that callers set
 * and read to mark whether data was changed. AIDeviceMgr keeps a region dictionary and a device
 * dictionary for each AI ability type. Init must run first so that HTTP responses for region
 * trees, paged device lists and device abilities reach the callbacks, which rebuild those
 * dictionaries and announce the results through EventMgr. It also holds the list of device codes
 * currently playing, which other code can add to, remove from or replace wholesale.
 */
using DrareTra.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Device
{
    /// <summary>
    /// 云广播媒体文件
    /// </summary>
    public static class CloudRadioMediaFileDataMgr
    {
        /// <summary>
        /// 标记是否操作数据
        /// </summary>
        public static bool m_IsDataChange = false;

        /// <summary>
        /// 获取是否操作数据
        /// </summary>
        /// <returns></returns>
        public static bool GetDataChange()
        {
            // Callers can also read or write the public field directly, so this getter and the
            // field always agree.
            return m_IsDataChange;
        }

        /// <summary>
        /// 记录是否操作数据
        /// </summary>
        /// <param name="isChange">是否修改</param>
        public static void SetDataChange(bool isChange)
        {
            // Writing only when the value differs gives the same result as a plain assignment; the
            // check just skips a redundant store.
            if(m_IsDataChange != isChange)
            {
                m_IsDataChange = isChange;
            }
        }

    }

    /// <summary>
    /// 云广播实时数据
    /// </summary>
    public static class CloudRadioRealBCDataMgr
    {
        /// <summary>
        /// 标记是否操作数据
        /// </summary>
        public static bool m_IsDataChange = false;

        /// <summary>
        /// 获取是否操作数据
        /// </summary>
        /// <returns></returns>
        public static bool GetDataChange()
        {
            return m_IsDataChange;
        }

        /// <summary>
        /// 记录是否操作数据
        /// </summary>
        /// <param name="isChange">是否修改</param>
        public static void SetDataChange(bool isChange)
        {
            // Same compare-then-assign as the media file flag, kept on a separate static field so
            // the two kinds of data are tracked independently.
            if (m_IsDataChange != isChange)
            {
                m_IsDataChange = isChange;
            }
        }

    }


    /// <summary>
    ///  人脸抓拍/AI语音播报 数据管理类
    /// </summary>
    class AIDeviceMgr
    {
        /// <summary>
        /// Stamped by GetDeviceTree and read by both tree callbacks, so the elapsed seconds they
        /// print run from the most recent GetDeviceTree call, not from the individual request.
        /// </summary>
        public static DateTime dtDeviceListBegin = new DateTime();
        static DateTime dtDeviceListEnd = new DateTime();

        //获取我的设备组树接口数据-人脸抓拍（aiAbilityType 1）
        static Dictionary<string, DeviceItem> m_FaceCaptureDeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// The tree dictionaries are keyed by region id and hold top-level region nodes; the device
        /// dictionaries are keyed by device code and hold the same DeviceItem instances that sit in
        /// each region's deviceModelList.
        /// </summary>
        static Dictionary<string, OrganizationDeviceItem> m_FaceCaptureDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //获取我的设备组树接口数据-AI语音播报（aiAbilityType 2）
        static Dictionary<string, DeviceItem> m_FaceAIDeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// Ability type 2 pair: filled by the callbacks when the response carries tree type 2.
        /// </summary>
        static Dictionary<string, OrganizationDeviceItem> m_FaceAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //获取我的设备组树接口数据-车辆布控（aiAbilityType 6）
        static Dictionary<string, DeviceItem> m_CarAIDeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// Ability type 6 pair, exposed through GetAllOrganizationDeviceByCarAI rather than through
        /// the generic getters, which handle only types 1 and 2.
        /// </summary>
        static Dictionary<string, OrganizationDeviceItem> m_CarAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //获取我的设备组树接口数据-车辆抓拍（aiAbilityType 3）
        static Dictionary<string, DeviceItem> m_CarCaptureAIDeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// Ability type 3 pair, exposed through GetAllOrganizationDeviceByCarCaptureAI.
        /// </summary>
        static Dictionary<string, OrganizationDeviceItem> m_CarCaptureAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        /// <summary>
        /// 正在播放集合
        /// </summary>
        static List<string> m_IsPlayingDevice = new List<string>();


        /// <summary>
        /// 初始化AI设备数据管理
        /// </summary>
        public static void Init()
        {
            // Each listener is keyed by the request id used when sending, so these registrations
            // must happen before GetDeviceTree or GetDeviceAbility is called, or the responses go
            // unhandled.
            DrareTra.Event.EventMgr.AddListener(NetData.CloudEyes.S_GetAIRegions._ID, new EventCallBack(OnDeviceTreeCallBack));
            DrareTra.Event.EventMgr.AddListener(NetData.CloudEyes.S_GetAIDeviceListByPage._ID, new EventCallBack(OnAllDeviceCallBack));

            //设备详情
            DrareTra.Event.EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbility._ID, new EventCallBack(OnDeviceAbility));
        }

        /// <summary>
        /// 清除设备树缓存数据（断开服务器、登录成功时调用）
        /// </summary>
        public static void ClearDeviceTree(int m_AIAbilityType)
        {
            // Clears both the device dictionary and the region dictionary for one ability type; a
            // value with no matching case leaves every cache untouched.
            switch (m_AIAbilityType)
            {
                case 1:
                    //设备树
                    m_FaceCaptureDeviceDict.Clear();
                    m_FaceCaptureDeviceTreeDict.Clear();
                    break;
                case 2:
                    m_FaceAIDeviceDict.Clear();
                    m_FaceAIDeviceTreeDict.Clear();
                    break;
                case 3:
                    m_CarCaptureAIDeviceDict.Clear();
                    m_CarCaptureAIDeviceTreeDict.Clear();
                    break;
                case 4:
                    m_CarAIDeviceDict.Clear();
                    m_CarAIDeviceTreeDict.Clear();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取设备树数据
        /// </summary>
        public static void GetDeviceTree(int m_AIAbilityType)
        {
            // Signals the UI that loading started; every exit path of OnDeviceTreeCallBack raises
            // the same event with false to end it.
            DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
            dtDeviceListBegin = DateTime.Now;

            // The ability type goes out as a query argument and is also attached as extra request
            // data, which is how the callback learns which dictionary to fill.
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("aiAbilityType", m_AIAbilityType.ToString());
            DrareTra.Net.HttpMgr.SendGet(NetData.CloudEyes.S_GetAIRegions._ID, NetData.CloudEyes.S_GetAIRegions._URL, args, new object[] { m_AIAbilityType });
        }

        /// <summary>
        /// 通过设备编码获取设备数据
        /// </summary>
        public static DeviceItem GetDevice(string pDeviceCode, int m_AIAbilityType)
        {
            // Returns null for a blank code, for ability type 0, for any type other than 1 or 2,
            // or when the code is not cached.
            DeviceItem device = null;
            if (!string.IsNullOrWhiteSpace(pDeviceCode) && m_AIAbilityType != 0)
            {
                switch(m_AIAbilityType)
                {
                    case 1:
                        m_FaceCaptureDeviceDict.TryGetValue(pDeviceCode, out device);
                        break;
                    case 2:
                        m_FaceAIDeviceDict.TryGetValue(pDeviceCode, out device);
                        break;
                    default:
                        break;
                }
            }

            return device;
        }

        /// <summary>
        /// 获取AI设备树类型字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, DeviceItem> GetAllDeviceItem(int m_AIAbilityType)
        {
            // Returns the live dictionary rather than a copy, so callers see later callback
            // updates and any change they make alters the cache; other types give null.
            Dictionary<string, DeviceItem> deviceDict = null;
            switch(m_AIAbilityType)
            {
                case 1:
                    deviceDict = m_FaceCaptureDeviceDict;
                    break;
                case 2:
                    deviceDict = m_FaceAIDeviceDict;
                    break;
                default:
                    break;
            }

            return deviceDict;
        }

        /// <summary>
        /// 获取人脸抓拍设备树节点字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice(int m_AIAbilityType)
        {
            // Same as GetAllDeviceItem but for region nodes; null for types other than 1 and 2.
            Dictionary<string, OrganizationDeviceItem> deviceTreeDict = null;
            switch (m_AIAbilityType)
            {
                case 1:
                    deviceTreeDict = m_FaceCaptureDeviceTreeDict;
                    break;
                case 2:
                    deviceTreeDict = m_FaceAIDeviceTreeDict;
                    break;
                default:
                    break;
            }

            return deviceTreeDict;
        }

        /// <summary>
        /// 获取设备树区域列表（回调）
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceTreeCallBack(object pArg)
        {
            // A null argument means no response to parse, so the loading indicator is switched off
            // and nothing changes.
            if (pArg == null)
            {
                DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }

            //区域树类型
            int treeType = 0;
            NetData.CloudEyes.S_GetAIRegions pEvent = null;

            OrganizationDeviceItem pGroup = null;
            // Reads the parsed response from the first slot and the tree type from the second
            // slot, which matches the ability type GetDeviceTree attaches to the request.
            object[] objectArray = pArg as object[];
            pEvent = objectArray[0] as NetData.CloudEyes.S_GetAIRegions;
            treeType = Convert.ToInt32(objectArray[1]);

            // A non-zero code is a server-side error: the message is shown to the user and the
            // cached regions are kept as they were.
            if (pEvent != null && pEvent.code != 0)
            {
                NetDataCommon.ShowNetMsg(pEvent);
                DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }

            // A zero tree type also stops here, because none of the dictionaries matches it.
            if (pEvent == null || pEvent.data == null || treeType == 0)
            {
                DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            try
            {
                // pGroup is set to null just above, so this block runs on every successful
                // response and rebuilds the top level of the tree.
                if (pGroup == null)
                {
                    // The region dictionary is cleared before filling, so regions missing from the
                    // new response drop out; the matching device dictionary is not cleared here.
                    switch(treeType)
                    {
                        case 1:
                            m_FaceCaptureDeviceTreeDict.Clear();
                            break;
                        case 2:
                            m_FaceAIDeviceTreeDict.Clear();
                            break;
                        case 3:
                            m_CarCaptureAIDeviceTreeDict.Clear();
                            break;
                        case 6:
                            m_CarAIDeviceTreeDict.Clear();
                            break;
                        default:
                            break;
                    }
                    

                    // Each region becomes a level-1 group node (treeNodeType 2) whose id is also
                    // used as its region code.
                    foreach (NetData.CloudEyes.NetDataAIRegionModel netDataRegionModel in pEvent.data)
                    {
                        OrganizationDeviceItem tempRegion = new OrganizationDeviceItem();
                        tempRegion.id = netDataRegionModel.id;
                        tempRegion.name = netDataRegionModel.name;
                        tempRegion.treeType = "1";
                        tempRegion.treeNodeType = 2;
                        // Example: havDevice 1 gives hasChildren true, and any other value,
                        // including 0, gives false.
                        tempRegion.hasChildren = netDataRegionModel.havDevice == 1 ? true : false;
                        tempRegion.treeNodeLevel = 1;
                        tempRegion.regionCode = netDataRegionModel.id;
                        tempRegion.regionType = netDataRegionModel.regionType + "";
                        tempRegion.parentId = netDataRegionModel.pid;


                        // At the top level the id and name paths start with the region alone;
                        // OnAllDeviceCallBack appends device codes and names to these paths with
                        // commas.
                        tempRegion.TopIdPath = tempRegion.id;
                        tempRegion.TopIdPathName = tempRegion.name;

                        // Storing the ability type on the node lets later handlers tell which tree
                        // a node belongs to.
                        tempRegion.aiAbilityType = treeType;

                        // A region id that repeats within one response keeps its first node; later
                        // duplicates are dropped.
                        switch (treeType)
                        {
                            case 1:
                                if (!m_FaceCaptureDeviceTreeDict.ContainsKey(netDataRegionModel.id))
                                {
                                    m_FaceCaptureDeviceTreeDict.Add(netDataRegionModel.id, tempRegion);
                                }
                                break;
                            case 2:
                                if (!m_FaceAIDeviceTreeDict.ContainsKey(netDataRegionModel.id))
                                {
                                    m_FaceAIDeviceTreeDict.Add(netDataRegionModel.id, tempRegion);
                                }
                                break;
                            case 3:
                                if (!m_CarCaptureAIDeviceTreeDict.ContainsKey(netDataRegionModel.id))
                                {
                                    m_CarCaptureAIDeviceTreeDict.Add(netDataRegionModel.id, tempRegion);
                                }
                                break;
                            case 6:
                                if (!m_CarAIDeviceTreeDict.ContainsKey(netDataRegionModel.id))
                                {
                                    m_CarAIDeviceTreeDict.Add(netDataRegionModel.id, tempRegion);
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // Each tree type has its own notification event, and the payload is the live
                    // dictionary itself.
                    switch (treeType)
                    {
                        case 1:
                            DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetTopFaceCaptureReginWithGroupList, m_FaceCaptureDeviceTreeDict);
                            break;
                        case 2:
                            DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetTopFaceAIReginWithGroupList, m_FaceAIDeviceTreeDict);
                            break;
                        case 3:
                            DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCarCaptureAI, m_CarCaptureAIDeviceTreeDict);
                            break;
                        case 6:
                            DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCarAI, m_CarAIDeviceTreeDict);
                            break;
                        default:
                            break;
                    }

                    // Ends the loading state only after the notification, so listeners handle the
                    // new tree while loading is still shown.
                    DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                }


                // The log prints an empty node id because pGroup is null on this path.
                dtDeviceListEnd = DateTime.Now;
                Console.WriteLine(string.Format("节点Id：{0} 获取我的AI设备树层级耗时：{1}秒", pGroup?.id, (dtDeviceListEnd - dtDeviceListBegin).TotalSeconds));
            }
            catch (Exception exception)
            {
                // Any exception while building the tree still ends the loading state, so the UI
                // does not stay in a loading state.
                DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取AI设备树区域数据回调发生异常！" + exception.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 获取AI区域设备列表（回调）
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnAllDeviceCallBack(object pArg)
        {
            try
            {
                // Unlike the region callback, an early exit here does not reset the loading
                // indicator.
                if (pArg == null)
                {
                    return;
                }

                object[] objectArray = pArg as object[];
                NetData.CloudEyes.S_GetAIDeviceListByPage pEvent = null;
                int treeType = 0;
                OrganizationDeviceItem pGroup = null;
                // Expects three slots: the parsed response, the tree type and the region node the
                // devices belong to. A shorter array leaves all three unset and ends at the next
                // check.
                if (objectArray.Count() >= 3)
                {
                    pEvent = objectArray[0] as NetData.CloudEyes.S_GetAIDeviceListByPage;
                    treeType = Convert.ToInt32(objectArray[1]);
                    pGroup = objectArray[2] as OrganizationDeviceItem;
                }


                // A missing response, type or parent group returns silently without touching the
                // loading state.
                if (pEvent == null || treeType == 0 || pGroup == null)
                {
                    return;
                }


                // A server error shows the message and ends loading, but keeps the group's
                // existing device list.
                if (pEvent.code != 0)
                {
                    NetDataCommon.ShowNetMsg(pEvent);
                    DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                    return;
                }
                // pGroup was already checked above, so only the response payload can fail this
                // test.
                if (pEvent.data == null || pEvent.data.deviceList == null || pGroup == null)
                {
                    DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                    return;
                }

                // The group's device list is replaced instead of appended to, so a repeated
                // request for the same group does not create duplicates inside the group.
                pGroup.deviceModelList = new List<DeviceItem>();
                foreach (IModelDataHandle.ResponseModel.NetDataDeviceList tempDevice in pEvent.data.deviceList)
                {
                    DeviceItem tempOrganizationDevice = new DeviceItem();
                    tempOrganizationDevice.deviceCode = tempDevice.deviceCode;
                    tempOrganizationDevice.deviceName = tempDevice.deviceName.Trim();
                    tempOrganizationDevice.longitude = tempDevice.longitude;
                    tempOrganizationDevice.location = tempDevice.location;
                    tempOrganizationDevice.latitude = tempDevice.latitude;
                    tempOrganizationDevice.onlineStatus = tempDevice.onlineStatus;
                    tempOrganizationDevice.cloudStatus = tempDevice.cloudStatus;
                    tempOrganizationDevice.deviceSource = tempDevice.deviceSource;
                    tempOrganizationDevice.categoryId = tempDevice.categoryId;
                    tempOrganizationDevice.deviceType = tempDevice.fwVersion;
                    tempOrganizationDevice.fwVersion = tempDevice.fwVersion;
                    tempOrganizationDevice.treeNodeType = 3;
                    // Example: a device under a level-1 region gets level 2, with the region id as
                    // its parent.
                    tempOrganizationDevice.treeNodeLevel = pGroup.treeNodeLevel + 1;
                    tempOrganizationDevice.parentId = pGroup.id;
                    // Example: region "R1" named "North" and device "D9" named "Cam" give
                    // TopIdPath "R1,D9" and TopIdPathName "North,Cam".
                    tempOrganizationDevice.TopIdPath = pGroup.TopIdPath + "," + tempOrganizationDevice.deviceCode;
                    tempOrganizationDevice.TopIdPathName = pGroup.TopIdPathName + "," + tempOrganizationDevice.deviceName;

                    // New devices take the group's checked state, so a checked region shows its
                    // loaded devices as checked.
                    tempOrganizationDevice.IsChecked = pGroup.IsChecked;
                    pGroup.deviceModelList.Add(tempOrganizationDevice);

                    // The same DeviceItem object is added to both the group list and the type
                    // dictionary, so changes made through GetDevice appear in the tree as well.
                    switch (treeType)
                    {
                        case 1:
                            AddDeviceItem(m_FaceCaptureDeviceDict, tempOrganizationDevice, treeType);
                            break;
                        case 2:
                            AddDeviceItem(m_FaceAIDeviceDict, tempOrganizationDevice, treeType);
                            break;
                        case 3:
                            AddDeviceItem(m_CarCaptureAIDeviceDict, tempOrganizationDevice, treeType);
                            break;
                        case 6:
                            AddDeviceItem(m_CarAIDeviceDict, tempOrganizationDevice, treeType);
                            break;
                        default:
                            break;
                    }
                }

                // The notification carries the updated group node, not the whole dictionary.
                switch (treeType)
                {
                    case 1:
                        DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetFaceCaptureDeviceListForList, pGroup);
                        break;
                    case 2:
                        DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetFaceAIDeviceListForList, pGroup);
                        break;
                    case 3:
                        DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCarCaptureAI, pGroup);
                        break;
                    case 6:
                        DrareTra.Event.EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCarAI, pGroup);
                        break;
                    default:
                        break;
                }


                // Measured from the last GetDeviceTree call, so for device lists loaded later it
                // includes the time the user spent before expanding the region.
                dtDeviceListEnd = DateTime.Now;
                Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树-设备列表耗时：{1}秒", pGroup?.id, (dtDeviceListEnd - dtDeviceListBegin).TotalSeconds));
            }
            catch (Exception exception)
            {
                // Exceptions, including any thrown while building a device entry, end the loading
                // state and are logged with the stack trace.
                DrareTra.Event.EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + exception.ToString(), LogType.Error);
            }
        }



        /// <summary>
        /// 设备看详情（回调）
        /// </summary>
        private static void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The response is read from the first slot and the device code that GetDeviceAbility
            // attached is read from the second.
            var objectArray = pArg as object[];
            if (objectArray == null)
            {
                return;
            }

            // If the second slot is not a string, deviceCode is null and GetDevice returns null
            // for both types, so nothing is updated.
            NetData.CloudEyes.S_GetDeviceAbility pEvent = objectArray[0] as NetData.CloudEyes.S_GetDeviceAbility;
            string deviceCode = objectArray[1] as string;

            if (pEvent == null)
            {
                return;
            }

            //更新设备详情
            if (pEvent.deviceList != null && pEvent.deviceList.Count > 0)
            {
                // Every entry is applied to the device from the request, not matched by its own
                // code, so when a response holds several entries the last one wins.
                foreach (IModelDataHandle.ResponseModel.NetDataDeviceAbility netDataDeviceAbility in pEvent.deviceList)
                {
                    // Only the type 1 and type 2 caches are searched, because GetDevice handles
                    // only those two types.
                    DeviceItem faceCaptureDevice = AIDeviceMgr.GetDevice(deviceCode, 1);
                    DeviceItem faceAIDevice = AIDeviceMgr.GetDevice(deviceCode, 2);
                    if(faceCaptureDevice == null && faceAIDevice == null)
                    {
                        continue;
                    }
                    // A device present in both caches gets the same ability fields written to each
                    // copy.
                    if(faceCaptureDevice != null)
                    {
                        faceCaptureDevice.voicePlayFlag = netDataDeviceAbility.voicePlayFlag;
                        faceCaptureDevice.deviceVersion = netDataDeviceAbility.deviceVersion;
                        faceCaptureDevice.ptzAbility = netDataDeviceAbility.ptzAbility;
                        faceCaptureDevice.focalFlag = netDataDeviceAbility.focalFlag;
                        faceCaptureDevice.zoomFlag = netDataDeviceAbility.zoomFlag;
                        faceCaptureDevice.sdkVersion = netDataDeviceAbility.sdkVersion;
                        faceCaptureDevice.deviceStatus = netDataDeviceAbility.deviceStatus;
                        faceCaptureDevice.channelAbility = netDataDeviceAbility.channelAbility;
                    }
                    if(faceAIDevice != null)
                    {
                        faceAIDevice.voicePlayFlag = netDataDeviceAbility.voicePlayFlag;
                        faceAIDevice.deviceVersion = netDataDeviceAbility.deviceVersion;
                        faceAIDevice.ptzAbility = netDataDeviceAbility.ptzAbility;
                        faceAIDevice.focalFlag = netDataDeviceAbility.focalFlag;
                        faceAIDevice.zoomFlag = netDataDeviceAbility.zoomFlag;
                        faceAIDevice.sdkVersion = netDataDeviceAbility.sdkVersion;
                        faceAIDevice.deviceStatus = netDataDeviceAbility.deviceStatus;
                        faceAIDevice.channelAbility = netDataDeviceAbility.channelAbility;
                    }
                }
            }

            // This code is checked only after any ability data in the response has already been
            // applied; it shows the message and logs the whole response as JSON.
            if (pEvent.code == 10002)
            {
                NetDataCommon.ShowNetMsg(pEvent);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(pEvent), LogType.Warning);
                return;
            }
        }

        /// <summary>
        /// 根据设备编号查询设备详情
        /// deviceCode		String	必填		设备编码
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void GetDeviceAbility(string pDeviceCode)
        {

            // The code is sent as a form argument and also attached as extra request data, so
            // OnDeviceAbility knows which cached device to update.
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("deviceCode", pDeviceCode);
            // This is a POST while the region request uses GET; the response is handled in
            // OnDeviceAbility.
            DrareTra.Net.HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility._ID,
                NetData.CloudEyes.S_GetDeviceAbility._URL, args,
                new object[] { pDeviceCode });
        }

        /// <summary>
        /// 根据设备Id查询设备组织结构
        /// </summary>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, int aiAbilityType, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null)
        {
            // Searches the region tree depth-first and returns the first group whose own device
            // list contains the code, or null.
            OrganizationDeviceItem groupTree = null;

            // With no dictionary passed, the search starts from the type 1 or type 2 region cache;
            // recursive calls pass each group's child dictionary here.
            if(keyValuePairs == null)
            {
                switch(aiAbilityType)
                {
                    case 1:
                        keyValuePairs = m_FaceCaptureDeviceTreeDict;
                        break;
                    case 2:
                        keyValuePairs = m_FaceAIDeviceTreeDict;
                        break;
                    default:
                        break;
                }
            }

            // Iteration follows the dictionary's enumeration order, so if a code sits under
            // several groups, which one is returned depends on that order.
            foreach (OrganizationDeviceItem group in keyValuePairs.Values)
            {
                // Child groups are searched before the group's own devices, so a deeper match is
                // preferred to one in the current group.
                if (group.organizationDeviceModelListDict != null && group.organizationDeviceModelListDict.Count > 0 && groupTree == null)
                {
                    groupTree = GetOrganizationDeviceItemByDevice(pDeviceCode, aiAbilityType, group.organizationDeviceModelListDict);
                    if (groupTree != null)
                        break;
                }

                // Example: if group G has no children and its list holds "D9", searching for "D9"
                // returns G.
                if (group.deviceModelList != null && group.deviceModelList.Count > 0)
                {
                    // Counts matches by exact, case-sensitive code comparison; any count above
                    // zero counts as a hit.
                    int index = group.deviceModelList.Where(t => t.deviceCode == pDeviceCode).Count();
                    if (index > 0)
                    {
                        groupTree = group;
                        break;
                    }
                }
            }

            // Null when no group in the tree holds the device.
            return groupTree;
        }

        /// <summary>
        /// 更新设备项到字典
        /// </summary>
        /// <param name="keyValuePairs">AI字典</param>
        /// <param name="netDataDeviceList">设备数据</param>
        private static void AddDeviceItem(Dictionary<string, DeviceItem> keyValuePairs, DeviceItem netDataDeviceList, int aiAbilityType)
        {
            //创建对象
            var deviceItem = CreateDeviceItem(netDataDeviceList, aiAbilityType);

            //判断是否存在节点
            if (keyValuePairs.ContainsKey(deviceItem.deviceCode))
            {
                //存在则修改值
                keyValuePairs[deviceItem.deviceCode] = deviceItem;
            }
            else
            {
                //不存在则添加到字典
                keyValuePairs.Add(deviceItem.deviceCode, deviceItem);
            }
        }

        /// <summary>
        /// 创建设备对象
        /// </summary>
        /// <param name="netDataDeviceList">设备数据</param>
        /// <returns>设备树</returns>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, int aiAbilityType)
        {
            // Changes the given item in place and returns the same instance, so AddDeviceItem
            // stores the object that was already added to the group list.
            netDataDeviceList.treeNodeType = 3;
            netDataDeviceList.treeType = "1";
            netDataDeviceList.aiAbilityType = aiAbilityType;
            return netDataDeviceList;
        }

        /// <summary>
        /// 根据分组ID查找此分组下的设备列表
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="treeNodeLevel">1：本级设备，2：本组织下设备（含多层级）</param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId, int treeNodeLevel, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            // Finds a group by id, first among the keys at this level and then recursively in each
            // child dictionary.
            OrganizationDeviceItem organizationDeviceItem = null;

            // A null or empty dictionary skips the direct lookup; the loop below also does nothing
            // for an empty one, so the result is null.
            if (deviceTreeDict != null
                    && deviceTreeDict.Count > 0)
            {
                deviceTreeDict.TryGetValue(groupId, out organizationDeviceItem);
            }

            // The recursion stops at a null child dictionary, because both checks fail and null is
            // returned.
            if (organizationDeviceItem == null && deviceTreeDict != null)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> tempOrganizationDeviceItem in deviceTreeDict)
                {
                    // The level argument is passed down unchanged and does not affect the lookup.
                    organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, tempOrganizationDeviceItem.Value.organizationDeviceModelListDict);
                    if (organizationDeviceItem != null)
                        break;
                }
            }

            return organizationDeviceItem;
        }


        /// <summary>
        /// 设置正在播放数据集合
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="isAdd"></param>
        /// <returns></returns>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "")
        {
            // Adding a code that is already listed does nothing, so each code appears once; the
            // default empty code is added like any other.
            if(isAdd)
            {
                if (!m_IsPlayingDevice.Contains(deviceCode))
                {
                    m_IsPlayingDevice.Add(deviceCode);
                }
            }
            else
            {
                // Removing a code that is not listed does nothing.
                if (m_IsPlayingDevice.Contains(deviceCode))
                {
                    m_IsPlayingDevice.Remove(deviceCode);
                }
            }

            // Returns the live list, so callers see later changes, and changing the returned list
            // changes the stored state.
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 触发回调函数，将播放的设备信息传入主入口处，统一管理
        /// </summary>
        public static void SetPlayList()
        {
            // Asks SquaredAction for its playing devices, then registers the list overload as the
            // handler, so the result is delivered through SetPlayList(List<string>).
            SquaredAction.GetPlayingDeviceList();
            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }

        /// <summary>
        /// 获得详细页面播放的设备集合
        /// </summary>
        /// <param name="input"></param>
        public static void SetPlayList(List<string> input)
        {
            // Replaces the stored list with the caller's instance, so a list returned earlier by
            // GetPlayList or SetPlayingDeviceList no longer reflects the stored state.
            m_IsPlayingDevice = input;
        }

        /// <summary>
        /// 设备集合
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPlayList()
        {
            // Returns the same live list reference that SetPlayingDeviceList changes.
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 获取所有AI设备 aiAbilityType 6
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarAI()
        {
            // Live type 6 region dictionary; it stays empty until a tree response of type 6
            // arrives.
            return m_CarAIDeviceTreeDict;
        }

        /// <summary>
        /// 获取所有AI设备 aiAbilityType 3
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarCaptureAI()
        {
            // Live type 3 region dictionary, filled by OnDeviceTreeCallBack when the tree type is
            // 3.
            return m_CarCaptureAIDeviceTreeDict;
        }

    }
}
