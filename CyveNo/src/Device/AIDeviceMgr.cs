/*
 * Keeps per-AI-ability caches of region nodes and devices built from server responses, plus a
 * shared list of device codes that are currently playing. A caller asks for regions with
 * GetDeviceTree, and the registered callback rebuilds that ability's region dictionary. A later
 * device-list response fills one region node's deviceModelList and the matching flat device
 * dictionary, which is keyed by device code. Init must run first, because the three response
 * handlers only run once they are registered with EventMgr. All state is static and shared:
 * ability types 1 and 2 select the face capture and face AI maps, and the callbacks use 3 and 6
 * for the car capture and car AI maps.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// All members are static, so every caller shares the same caches and play list, and no
    /// instance of this class holds state.
    /// </summary>
    class AIDeviceMgr
    {
        /// <summary>
        /// 计时器
        /// </summary>
        public static DateTime dtDeviceListBegin = new DateTime();
        /// <summary>
        /// Set when a region or device-list response has been handled. Subtracting
        /// dtDeviceListBegin, which GetDeviceTree stamps, gives the elapsed time: a start at
        /// 10:00:00.000 and an end at 10:00:01.250 log 1250ms and print 1.25 seconds.
        /// </summary>
        private static DateTime dtDeviceListEnd = new DateTime();


        #region 面部抓拍
        /// <summary>
        /// 所有设备集合
        /// </summary>
        private static Dictionary<string, DeviceItem> m_FaceCaptureDeviceDict = new Dictionary<string, DeviceItem>();

        /// <summary>
        /// 所有设备树
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_FaceCaptureDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        #endregion

        #region 面部AI
        /// <summary>
        /// 所有设备集合
        /// </summary>
        private static Dictionary<string, DeviceItem> m_FaceAIDeviceDict = new Dictionary<string, DeviceItem>();

        /// <summary>
        /// 所有设备树
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_FaceAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        #endregion

        #region 车辆分析AI
        /// <summary>
        /// 所有设备集合
        /// </summary>
        private static Dictionary<string, DeviceItem> m_CarAIDeviceDict = new Dictionary<string, DeviceItem>();

        /// <summary>
        /// 所有设备树
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_CarAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        #endregion

        #region 车辆抓拍AI
        /// <summary>
        /// 所有设备集合
        /// </summary>
        private static Dictionary<string, DeviceItem> m_CarCaptureAIDeviceDict = new Dictionary<string, DeviceItem>();

        /// <summary>
        /// 所有设备树
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_CarCaptureAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        #endregion

        /// <summary>
        /// 播放的设备列表
        /// </summary>
        private static List<string> m_IsPlayingDevice = new List<string>();
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Each handler receives the request result as an object array, so these must be
            // registered before GetDeviceTree or GetDeviceAbility sends anything, or this class
            // never processes the responses.
            EventMgr.AddListener(S_GetAIRegions._ID, OnDeviceTreeCallBack);
            EventMgr.AddListener(S_GetAIDeviceListByPage._ID, OnAllDeviceCallBack);
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
        }

        /// <summary>
        /// 清除设备树
        /// </summary>
        /// <param name="m_AIAbilityType">AI能力类型</param>
        public static void ClearDeviceTree(int m_AIAbilityType)
        {
            // Empties both the flat device map and the region tree for one ability: 1 is face
            // capture, 2 is face AI, 3 is car capture AI and 4 is the car AI maps. Any other value
            // leaves everything untouched.
            switch (m_AIAbilityType)
            {
                case 1:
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

            }


        }

        /// <summary>
        /// 获取我的设备树
        /// </summary>
        public static void GetDeviceTree(int m_AIAbilityType)
        {
            // Raises the loading flag, and OnDeviceTreeCallBack raises it again with false on each
            // of its exits, including the error paths.
            EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, true);

            // Restarts the shared timer that both callbacks later subtract from when they report
            // load time.
            dtDeviceListBegin = System.DateTime.Now;

            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("aiAbilityType", m_AIAbilityType.ToString());

            // The ability type travels with the request so the callback can tell which cache to
            // rebuild. The callback reads it back as the second element of its argument array.
            HttpMgr.SendGet(S_GetAIRegions._ID, S_GetAIRegions._URL, _dict, m_AIAbilityType);
        }

        /// <summary>
        /// 根据设备编码获取设备基本信息
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public static DeviceItem GetDevice(string pDeviceCode, int m_AIAbilityType)
        {
            DeviceItem _device = null;
            // Only types 1 and 2 are searched, and the lookup uses TryGetValue, so an unknown code
            // returns null. A blank code, type 0 or any other type also returns null.
            if (!string.IsNullOrWhiteSpace(pDeviceCode) && m_AIAbilityType != 0)
            {
                switch (m_AIAbilityType)
                {
                    case 1:
                        m_FaceCaptureDeviceDict.TryGetValue(pDeviceCode, out _device);
                        break;
                    case 2:
                        m_FaceAIDeviceDict.TryGetValue(pDeviceCode, out _device);
                        break;
                }
            }
            return _device;
        }

        public static Dictionary<string, DeviceItem> GetAllDeviceItem(int m_AIAbilityType)
        {
            Dictionary<string, DeviceItem> _device = null;

            // Returns the live dictionary, not a copy, so later callback changes are visible to
            // the caller and the caller's edits change the cache. Types other than 1 and 2 yield
            // null.
            switch (m_AIAbilityType)
            {
                case 1:
                    _device = m_FaceCaptureDeviceDict;
                    break;
                case 2:
                    _device = m_FaceAIDeviceDict;
                    break;
            }
            return _device;
        }
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice(int m_AIAbilityType)
        {
            Dictionary<string, OrganizationDeviceItem> _dict = null;

            // Same rule as GetAllDeviceItem: it returns the live region map for type 1 or 2, and
            // null for any other type.
            switch (m_AIAbilityType)
            {
                case 1:
                    _dict = m_FaceCaptureDeviceTreeDict;
                    break;
                case 2:
                    _dict = m_FaceAIDeviceTreeDict;
                    break;
            }
            return _dict;
        }

        /// <summary>
        /// 获取设备树回调消息
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceTreeCallBack(object pArg)
        {
            // A null argument still sends DeviceTreeLoading with false, so listeners waiting on
            // the flag are released.
            if (pArg == null)
            {
                EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                return;
            }

            int m_AIAbilityType = 0;

            S_GetAIRegions _info = null;
            OrganizationDeviceItem pNetDataTreeInfo = null;

            // The argument array is expected to hold the parsed response first and the ability
            // type passed to HttpMgr.SendGet second.
            object[] objList = pArg as object[];
            _info = objList[0] as S_GetAIRegions;
            m_AIAbilityType = Convert.ToInt32(objList[1]);

            // The server code is checked before the data, so an error response shows its message
            // even when data is null.
            if (_info != null && _info.code != 0)
            {
                NetDataCommon.ShowNetMsg(_info);
                EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                return;
            }

            // A missing response, missing data or type 0 ends the load without touching any cache.
            if ((_info == null || _info.data == null || m_AIAbilityType == 0))
            {
                EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                return;
            }

            TalleViaLogHelper.AddTalleViaLog(_info, "60000", S_GetAIRegions._URL);

            try
            {
                if (pNetDataTreeInfo == null)
                {

                    // The region map for this ability is emptied before rebuilding, so nodes from
                    // an earlier load disappear. The flat device map is left alone and keeps its
                    // devices until ClearDeviceTree runs.
                    switch (m_AIAbilityType)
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
                    }

                    // Each region becomes a top-level node with level 1 and node type 2. Its path
                    // fields are seeded with its own id and name so that device paths can append
                    // to them.
                    foreach (NetDataAIRegionModel netDataXXX in _info.data)
                    {
                        OrganizationDeviceItem model = new OrganizationDeviceItem();
                        model.id = netDataXXX.id;
                        model.name = netDataXXX.name;
                        model.treeType = "1";
                        model.treeNodeType = 2;//0主机 1、设备分组/区域;2、设备分组 3、设备节点
                        // hasChildren is true only when havDevice is exactly 1, and any other
                        // value marks the node as childless.
                        model.hasChildren = netDataXXX.havDevice == 1 ? true : false;
                        model.treeNodeLevel = 1;
                        model.regionCode = netDataXXX.id;
                        model.regionType = netDataXXX.regionType.ToString() ?? "";
                        model.parentId = netDataXXX.pid;
                        model.TopIdPath = model.id;
                        model.TopIdPathName = model.name;
                        model.aiAbilityType = m_AIAbilityType;

                        // When region ids repeat, the first node built is kept and later ones with
                        // the same id are dropped. Types other than 1, 2, 3 and 6 build nodes but
                        // store none of them.
                        switch (m_AIAbilityType)
                        {
                            case 1:
                                if (!m_FaceCaptureDeviceTreeDict.ContainsKey(netDataXXX.id))
                                {
                                    m_FaceCaptureDeviceTreeDict.Add(netDataXXX.id, model);
                                }
                                break;
                            case 2:
                                if (!m_FaceAIDeviceTreeDict.ContainsKey(netDataXXX.id))
                                {
                                    m_FaceAIDeviceTreeDict.Add(netDataXXX.id, model);
                                }
                                break;
                            case 3:
                                if (!m_CarCaptureAIDeviceTreeDict.ContainsKey(netDataXXX.id))
                                {
                                    m_CarCaptureAIDeviceTreeDict.Add(netDataXXX.id, model);
                                }
                                break;
                            case 6:
                                if (!m_CarAIDeviceTreeDict.ContainsKey(netDataXXX.id))
                                {
                                    m_CarAIDeviceTreeDict.Add(netDataXXX.id, model);
                                }
                                break;
                        }


                    }

                    // Listeners receive the live region dictionary itself, so later device-list
                    // responses that fill its nodes also show up in what they hold.
                    switch (m_AIAbilityType)
                    {
                        case 1:
                            //通知获取到顶级区域节点（含设备分组数据）
                            EventMgr.TriggerEvent(Event.EventId.NotifyGetTopFaceCaptureReginWithGroupList, m_FaceCaptureDeviceTreeDict);
                            break;
                        case 2:
                            //通知获取到顶级区域节点（含设备分组数据）
                            EventMgr.TriggerEvent(Event.EventId.NotifyGetTopFaceAIReginWithGroupList, m_FaceAIDeviceTreeDict);
                            break;
                        case 3:
                            EventMgr.TriggerEvent(Event.EventId.NotifyGetTopReginWithGroupListByCarCaptureAI, m_CarCaptureAIDeviceTreeDict);
                            break;
                        case 6:
                            //通知获取到顶级区域节点（含设备分组/区域数据）
                            EventMgr.TriggerEvent(Event.EventId.NotifyGetTopReginWithGroupListByCarAI, m_CarAIDeviceTreeDict);
                            break;
                    }
                    EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                }

                // Elapsed time runs from the last GetDeviceTree call, so overlapping requests for
                // different abilities all measure from the newest start.
                dtDeviceListEnd = DateTime.Now;

                TalleViaLogHelper.AddTalleViaLog(null, "60000", "", "pc_catalogue_team_time", "",
                    dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalMilliseconds.ToString() + "ms");

                Console.WriteLine(string.Format("节点Id：{0} 获取我的AI设备树层级耗时：{1}秒",
                    pNetDataTreeInfo?.id,
                    dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));
            }
            catch (Exception ex)
            {
                // An exception while building nodes still lowers the loading flag and logs the
                // error, but the region map may be left partly filled.
                EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取AI设备树区域数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 获取设备列表回调消息
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnAllDeviceCallBack(object pArg)
        {
            try
            {
                if (pArg == null)
                    return;

                object[] _arg = pArg as object[];

                S_GetAIDeviceListByPage _info = null;
                int m_AIAbilityType = 0;
                OrganizationDeviceItem _organizationDeviceItem = null;

                // The argument array must hold the response, the ability type and the region node
                // the devices belong to. With fewer than three elements these stay unset and the
                // method returns at the next check.
                if (_arg.Count() >= 3)
                {
                    _info = _arg[0] as S_GetAIDeviceListByPage;
                    m_AIAbilityType = Convert.ToInt32(_arg[1]);
                    _organizationDeviceItem = _arg[2] as OrganizationDeviceItem;
                }

                // These early exits return silently, before the loading flag is touched, unlike
                // the error exits below.
                if (_info == null || m_AIAbilityType == 0 || _organizationDeviceItem == null)
                    return;

                if (_info.code != 0)
                {
                    NetDataCommon.ShowNetMsg(_info);
                    EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                    return;
                }

                if (_info.data == null || _info.data.deviceList == null || _organizationDeviceItem == null)
                {
                    EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                    return;
                }

                TalleViaLogHelper.AddTalleViaLog(_info, "60000", S_GetAIDeviceListByPage._URL);

                // The region's device list is replaced rather than appended to, so each response
                // gives the full set of devices for that region.
                _organizationDeviceItem.deviceModelList = new List<DeviceItem>();

                foreach (NetDataDeviceList netDataXXX in _info.data.deviceList)
                {
                    DeviceItem item = new DeviceItem();

                    item.deviceCode = netDataXXX.deviceCode;
                    // Surrounding whitespace is trimmed from the name, and the trimmed name is
                    // what goes into TopIdPathName.
                    item.deviceName = netDataXXX.deviceName.Trim();

                    item.longitude = netDataXXX.longitude;
                    item.location = netDataXXX.location;
                    item.latitude = netDataXXX.latitude;
                    item.onlineStatus = netDataXXX.onlineStatus;
                    item.cloudStatus = netDataXXX.cloudStatus;
                    item.deviceSource = netDataXXX.deviceSource;
                    item.deviceType = netDataXXX.fwVersion;
                    item.fwVersion = netDataXXX.fwVersion;

                    item.treeNodeType = 3;//0主机 1、设备分组/区域;2、设备分组 3、设备节点
                    // Devices sit one level below their region and inherit its checked state, so a
                    // checked region yields checked devices.
                    item.treeNodeLevel = _organizationDeviceItem.treeNodeLevel + 1;
                    item.parentId = _organizationDeviceItem.id;
                    // Paths are comma-joined from the root. For a region "A" at level 1 with
                    // TopIdPath "A", a device "C" gets level 2, TopIdPath "A,C" and TopIdPathName
                    // made of the region name and the device name.
                    item.TopIdPath = _organizationDeviceItem.TopIdPath + "," + item.deviceCode;
                    item.TopIdPathName = _organizationDeviceItem.TopIdPathName + "," + item.deviceName;
                    item.IsChecked = _organizationDeviceItem.IsChecked;

                    // The same object goes into the region's list and, through AddDeviceItem, into
                    // the flat map. Later changes such as ability updates are therefore seen from
                    // both places.
                    _organizationDeviceItem.deviceModelList.Add(item);

                    // A device code that is already in the flat map is replaced by the newest
                    // object. The map then points at the object from the most recently loaded
                    // region that contains that device.
                    switch (m_AIAbilityType)
                    {
                        case 1:
                            AddDeviceItem(m_FaceCaptureDeviceDict, item, m_AIAbilityType);
                            break;

                        case 2:
                            AddDeviceItem(m_FaceAIDeviceDict, item, m_AIAbilityType);
                            break;

                        case 3:
                            AddDeviceItem(m_CarCaptureAIDeviceDict, item, m_AIAbilityType);
                            break;

                        case 6:
                            AddDeviceItem(m_CarAIDeviceDict, item, m_AIAbilityType);
                            break;
                    }
                }

                // Listeners get the region node, now holding its deviceModelList, rather than the
                // flat device map.
                switch (m_AIAbilityType)
                {
                    case 1:
                        EventMgr.TriggerEvent(Event.EventId.NotifyGetFaceCaptureDeviceListForList, _organizationDeviceItem);
                        break;

                    case 2:
                        EventMgr.TriggerEvent(Event.EventId.NotifyGetFaceAIDeviceListForList, _organizationDeviceItem);
                        break;

                    case 3:
                        EventMgr.TriggerEvent(Event.EventId.NotifyGetDeviceListByCarCaptureAI, _organizationDeviceItem);
                        break;

                    case 6:
                        EventMgr.TriggerEvent(Event.EventId.NotifyGetDeviceListByCarAI, _organizationDeviceItem);
                        break;
                }

                // This elapsed time is only printed to the console and is not sent through
                // TalleViaLogHelper, unlike the region callback.
                dtDeviceListEnd = DateTime.Now;

                Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树-设备列表耗时：{1}秒",
                    _organizationDeviceItem.id,
                    dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));
            }
            catch (Exception ex)
            {
                // Any exception while building devices lowers the loading flag and logs the error.
                // The region's deviceModelList may then hold only part of the devices.
                EventMgr.TriggerEvent(Event.EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 获取设备能力集回调消息
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
                return;

            // The argument array holds the response first and, second, the device code that
            // GetDeviceAbility passed to HttpMgr.SendPost.
            object[] arg = pArg as object[];
            if (arg == null)
                return;

            S_GetDeviceAbility _info = arg[0] as S_GetDeviceAbility;
            string pDeviceCode = arg[1] as string;
            if (_info == null)
                return;

            if (_info.deviceList != null && _info.deviceList.Count > 0)
            {
                // Every entry is applied to the same device code from the request, so when there
                // are several entries the fields end up with the values of the last one.
                foreach (NetDataDeviceAbility model in _info.deviceList)
                {
                    // Only the face capture (1) and face AI (2) maps are searched. A device held
                    // in both maps gets the same values in each copy, and devices held only in the
                    // car maps are not updated.
                    DeviceItem _deviceModel = GetDevice(pDeviceCode, 1);
                    DeviceItem _deviceAIModel = GetDevice(pDeviceCode, 2);

                    if (_deviceModel != null || _deviceAIModel != null)
                    {
                        if (_deviceModel != null)
                        {
                            _deviceModel.voicePlayFlag = model.voicePlayFlag;
                            _deviceModel.deviceVersion = model.deviceVersion;
                            _deviceModel.ptzAbility = model.ptzAbility;
                            _deviceModel.focalFlag = model.focalFlag;
                            _deviceModel.zoomFlag = model.zoomFlag;
                            _deviceModel.sdkVersion = model.sdkVersion;
                            _deviceModel.deviceStatus = model.deviceStatus;
                            _deviceModel.channelAbility = model.channelAbility;
                        }

                        if (_deviceAIModel != null)
                        {
                            _deviceAIModel.voicePlayFlag = model.voicePlayFlag;
                            _deviceAIModel.deviceVersion = model.deviceVersion;
                            _deviceAIModel.ptzAbility = model.ptzAbility;
                            _deviceAIModel.focalFlag = model.focalFlag;
                            _deviceAIModel.zoomFlag = model.zoomFlag;
                            _deviceAIModel.sdkVersion = model.sdkVersion;
                            _deviceAIModel.deviceStatus = model.deviceStatus;
                            _deviceAIModel.channelAbility = model.channelAbility;
                        }

                        // One log entry is written for each ability entry that matched a cached
                        // device.
                        TalleViaLogHelper.AddTalleViaLog(_info, "30001",
                          S_GetDeviceAbility._URL, "", pDeviceCode);
                    }
                }
            }

            // This check runs after any updates, so code 10002 shows the server message and logs
            // the full response even when ability data was applied.
            if (_info.code == 10002)
            {
                NetDataCommon.ShowNetMsg(_info);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(_info, false), LogType.Fatal);
            }
        }

        /// <summary>
        /// 获取设备能力集数据
        /// </summary>
        /// <param name="pDeviceCode">设备编码</param>
        public static void GetDeviceAbility(string pDeviceCode)
        {
            // Only the device code is sent. It is also passed as the extra argument so that
            // OnDeviceAbility knows which cached device to update.
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);

            HttpMgr.SendPost(S_GetDeviceAbility._ID,
                        S_GetDeviceAbility._URL,
                        _dict, pDeviceCode);
        }

        /// <summary>
        /// 根据设备编码，获取值的OrganizationDeviceItem（设备分组/区域节点）
        /// </summary>
        /// <param name="pDeviceCode">设备编码</param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, int aiAbilityType, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null)
        {

            OrganizationDeviceItem model = null;
            // Without a dictionary, the search starts from the region map of type 1 or 2.
            // Recursive calls pass a child dictionary instead.
            if (keyValuePairs == null)
            {
                switch (aiAbilityType)
                {
                    case 1:
                        keyValuePairs = m_FaceCaptureDeviceTreeDict;
                        break;
                    case 2:
                        keyValuePairs = m_FaceAIDeviceTreeDict;
                        break;
                }
            }
            // The search is depth-first: each node's child regions are searched before its own
            // devices, and the first match ends the loop. If region A has child B and both list
            // device C, B is returned because A's children are checked first.
            foreach (OrganizationDeviceItem itemOrganizationDevice in keyValuePairs.Values)
            {
                if (itemOrganizationDevice.organizationDeviceModelListDict != null && itemOrganizationDevice.organizationDeviceModelListDict.Count > 0 && model == null)
                {
                    model = GetOrganizationDeviceItemByDevice(pDeviceCode, aiAbilityType, itemOrganizationDevice.organizationDeviceModelListDict);
                    if (model != null)
                    {
                        break;
                    }
                }

                if (itemOrganizationDevice.deviceModelList != null && itemOrganizationDevice.deviceModelList.Count > 0)
                {
                    // Matches by device code only in the node's own deviceModelList. Nested lists
                    // are reached through the recursion above.
                    if (itemOrganizationDevice.deviceModelList.Where(t => t.deviceCode == pDeviceCode).Count() > 0)
                    {
                        model = itemOrganizationDevice;
                        break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// 添加DeviceItem（设备对象）
        /// </summary>
        /// <param name="netDataDeviceList">设备对象</param>
        /// <returns></returns>
        private static void AddDeviceItem(Dictionary<string, DeviceItem> keyValuePairs, DeviceItem netDataDeviceList, int aiAbilityType)
        {
            // CreateDeviceItem changes and returns the same object, so what is stored is the
            // caller's item with its tree fields set.
            DeviceItem _deviceItem = CreateDeviceItem(netDataDeviceList, aiAbilityType);
            // Adds a new code or overwrites an existing one, so the map holds one device per code
            // and the last one added wins.
            if (!keyValuePairs.ContainsKey(_deviceItem.deviceCode))
            {
                keyValuePairs.Add(_deviceItem.deviceCode, _deviceItem);
            }
            else
            {
                keyValuePairs[_deviceItem.deviceCode] = _deviceItem;
            }
        }

        /// <summary>
        /// 创建DeviceItem（设备对象）
        /// </summary>
        /// <param name="netDataDeviceList">设备对象</param>
        /// <returns></returns>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, int aiAbilityType)
        {
            // Sets the fields in place on the given object rather than copying it, so the caller's
            // reference sees treeType "1", node type 3 and the ability type.
            netDataDeviceList.treeNodeType = 3;//0主机 1、设备分组/区域;2、设备分组 3、设备节点
            netDataDeviceList.treeType = "1";
            netDataDeviceList.aiAbilityType = aiAbilityType;
            return netDataDeviceList;
        }

        /// <summary>
        /// 根据设备分组/区域编码获取OrganizationDeviceItem对象
        /// </summary>
        /// <param name="groupId">设备分组/区域编码</param>
        /// <param name="deviceTreeDict">设备树字典集合</param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId, int treeNodeLevel, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            OrganizationDeviceItem pOrganizationDeviceItem = null;
            // Checks the given level by key first, and only if the id is absent there does it
            // descend into each node's child dictionary.
            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                deviceTreeDict.TryGetValue(groupId, out pOrganizationDeviceItem);
            }
            // Returns the first hit found in dictionary order. A null child dictionary ends that
            // branch because the recursive call returns null for it, and treeNodeLevel is handed
            // down unchanged.
            if (pOrganizationDeviceItem == null && deviceTreeDict != null)
            {
                foreach (var item in deviceTreeDict)
                {
                    pOrganizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, item.Value.organizationDeviceModelListDict);
                    if (pOrganizationDeviceItem != null)
                    {
                        break;
                    }
                }
            }
            return pOrganizationDeviceItem;
        }

        /// <summary>
        /// 设置播放设备列表
        /// </summary>
        /// <param name="isAdd">true 添加 false 删除</param>
        /// <param name="deviceCode">设备编码</param>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "")
        {
            // Adding skips codes that are already present and removing ignores absent codes, so
            // this method never puts the same code in the list twice.
            if (isAdd)
            {
                if (!m_IsPlayingDevice.Contains(deviceCode))
                {
                    m_IsPlayingDevice.Add(deviceCode);
                }
            }
            else
            {
                if (m_IsPlayingDevice.Contains(deviceCode))
                {
                    m_IsPlayingDevice.Remove(deviceCode);
                }
            }

            // Returns the shared list itself. The caller's reference stops tracking the cache once
            // SetPlayList(List<string>) swaps in a new list.
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 设置播放设备列表，监控面板打开，全量设置
        /// </summary>
        public static void SetPlayList()
        {
            // Requests the full playing list and registers the overload below as the handler that
            // receives the result.
            SquaredAction.GetPlayingDeviceList();
            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }
        /// <summary>
        /// 回调 设置播放设备列表，监控面板打开，全量设置
        /// </summary>
        /// <param name="input"></param>
        public static void SetPlayList(List<string> input)
        {
            // Replaces the list reference with the caller's list instead of copying into it. Later
            // adds and removes change that same list, while lists handed out earlier keep their
            // old contents.
            m_IsPlayingDevice = input;
        }
        /// <summary>
        /// 获取播放列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPlayList()
        {
            // Returns the live list, not a copy, so callers see later adds and removes until the
            // reference is swapped.
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 按车辆AI获取设备树层级结构
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarAI()
        {
            // Returns the live car AI region map, which type 6 responses fill.
            return m_CarAIDeviceTreeDict;
        }

        /// <summary>
        /// 按车辆抓拍AI获取设备树层级结构
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarCaptureAI()
        {
            // Returns the live car capture AI region map, which type 3 responses fill.
            return m_CarCaptureAIDeviceTreeDict;
        }
    }
}
