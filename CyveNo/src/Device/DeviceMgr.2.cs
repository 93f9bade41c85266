/*
 * Keeps static, in-memory device and organization-tree caches for several views: general, face AI,
 * car AI, patrol and cloud radio. It also builds the cloud radio tree from server replies.
 * Requests go out through HttpMgr, and replies come back through the EventMgr listeners registered
 * in Init. Each callback turns a reply into OrganizationDeviceItem nodes (treeNodeType 2) and
 * DeviceItem leaves (treeNodeType 3), stores them in the static dictionaries and raises an EventId
 * for the UI. Loading the cloud radio tree is a chain: GD regions first, then regular regions,
 * then children and device pages that carry their parent node in an object array. The m_bHeadNode
 * and m_bGDHeadNode flags decide whether a tree reply is a top level or a set of children, and
 * m_InRefreshAllDevice drops a device-page reply that arrives while another is being handled.
 */
using IModelDataHandle;
using NetData = IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using Ionic.Zip;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Event;
using CyveNo.Views.LeftDevicesTreeViews.Vms;
using static CyveNo.Views.LeftDevicesTreeViews.Vms.TreeVMAbstractOld;

namespace CyveNo.Device {
    class DeviceMgr {
        /// <summary>
        /// Must run before any cloud radio request, because replies reach this class only through
        /// these listeners. Each reply is routed by the _ID of its response type: two listeners
        /// handle region trees and two handle pages of devices.
        /// </summary>
        public static void Init() {
            EventMgr.AddListener(NetData.CloudEyes.S_GetCloudRadioDeviceTree._ID, OnCloudRadioDeviceTreeCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceListByPage._ID, OnCloudRadioAllDeviceCallBack);

            //云播
            EventMgr.AddListener(NetData.CloudEyes.S_GetAiProRegions._ID, OnCloudRadioGDDeviceTreeCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetAiProRegionDevices._ID, OnCloudRadioAllGDDeviceCallBack);
        }

        /// <summary>
        /// Empties both the flat device lookup and the organization tree, so GetDevice returns null
        /// for every code until they are filled again.
        /// </summary>
        public static void ClearDeviceTree() {
      m_DeviceDict.Clear();
      m_DeviceTreeDict.Clear();
    }


        /// <summary>
        /// GetFaceAIDeviceTree replays these caches only while they hold nodes, so clearing them
        /// makes its next call go to the server.
        /// </summary>
        public static void ClearFaceAIDeviceTree()
        {
            m_FaceAIDeviceDict.Clear();
            m_FaceAIDeviceTreeDict.Clear();
        }
        /// <summary>
        /// Same as the face AI clear: GetCarAIDeviceTree will post a fresh request on its next
        /// call.
        /// </summary>
        public static void ClearCarAIDeviceTree()
        {
            m_CarAIDeviceDict.Clear();
            m_CarAIDeviceTreeDict.Clear();
        }
        /// <summary>
        /// Empties both patrol dictionaries; GetAllOrganizationDeviceByPatrol returns the emptied
        /// dictionary until it is filled again.
        /// </summary>
        public static void ClearPatrolDeviceTree()
        {
            m_PatrolDeviceDict.Clear();
            m_PatrolDeviceTreeDict.Clear();
        }

        public static void GetDeviceTree() {
    }

    public static void GetFaceAIDeviceTree()
        {
            // Cache hit: the stored tree is replayed with an extra false argument instead of
            // asking the server again. Cache miss: dtBegin is recorded and a POST goes out with an
            // empty groupId.
            if (m_FaceAIDeviceTreeDict != null && m_FaceAIDeviceTreeDict.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListByFaceAI, m_FaceAIDeviceTreeDict,false);
            }
            else
            {
                // dtBegin marks the request start; together with dtEnd it feeds the timing line
                // written in OnDeviceTreeCallBack.
                dtBegin = DateTime.Now;
                Dictionary<string, string> dictParam = new Dictionary<string, string>();
                dictParam.Add("deviceCapability", "1");//设备组织树，查询人脸设备
                dictParam.Add("groupId", "");
                HttpMgr.SendPost(NetData.CloudEyes.S_GetFaceAIDeviceTree._ID, NetData.CloudEyes.S_GetFaceAIDeviceTree._URL, dictParam);
            }
        }

        public static void GetCarAIDeviceTree()
        {
            // Same cache-or-request pattern as GetFaceAIDeviceTree, for the car AI tree, with its
            // own event and endpoint.
            if (m_CarAIDeviceTreeDict != null && m_CarAIDeviceTreeDict.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListByCarAI, m_CarAIDeviceTreeDict, false);
            }
            else
            {
                dtBegin = DateTime.Now;
                Dictionary<string, string> dictParam = new Dictionary<string, string>();
                dictParam.Add("deviceCapability", "2");//组织树，查询车分设备
                dictParam.Add("groupId", "");
                HttpMgr.SendPost(NetData.CloudEyes.S_GetCarAIDeviceTree._ID, NetData.CloudEyes.S_GetCarAIDeviceTree._URL, dictParam);
            }
        }


        /// <summary>
        /// Clears both cloud radio trees and the device lookup but leaves m_bHeadNode and
        /// m_bGDHeadNode as they are. GetCloudRadioDeviceTree resets the GD flag itself when it has
        /// to reload.
        /// </summary>
        public static void ClearCloudRadioDeviceTree()
        {
            m_CloudRadioDeviceDict.Clear();
            m_CloudRadioDeviceTreeDict.Clear();
            m_CloudRadioGDDeviceTreeDict.Clear();
        }

        public static void GetCloudRadioDeviceTree()
        {
            // Replays the cache if either cloud radio dictionary holds a node; for example 0
            // regular plus 3 GD nodes is enough. The GD event is raised first, then the regular
            // one, each with an extra false argument that the fresh-load path does not pass.
            if (m_CloudRadioDeviceTreeDict != null && m_CloudRadioGDDeviceTreeDict!=null && (m_CloudRadioDeviceTreeDict.Count+m_CloudRadioGDDeviceTreeDict.Count) > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, m_CloudRadioGDDeviceTreeDict, false);
                EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCloudRadio, m_CloudRadioDeviceTreeDict, false);
            }
            else
            {
              
                // Cache miss: the chain starts by asking for GD regions. The regular region tree
                // is requested only once OnCloudRadioGDDeviceTreeCallBack has handled this reply.
                dtBegin = DateTime.Now;
                Dictionary<string, string> dictParam = new Dictionary<string, string>();
                dictParam.Add("userId", DrareTra.LoginUserModel.userId);
                dictParam.Add("proRegionId", "");
                dictParam.Add("aiAbilityType", "5");// 普通
                HttpMgr.SendPost(NetData.CloudEyes.S_GetAiProRegions._ID, NetData.CloudEyes.S_GetAiProRegions._URL, dictParam);

                // Clearing the flag makes the reply be read as a fresh top level, which also
                // clears m_CloudRadioGDDeviceTreeDict before the new nodes go in.
                m_bGDHeadNode = false;
            }
        }

        /// <summary>
        /// Registers a device in the cloud radio lookup keyed by deviceCode; a later entry with the
        /// same code replaces the earlier one. CreateDeviceItem builds a new DeviceItem that copies
        /// only its listed fields. The stored object is therefore not the one placed in the tree
        /// and lacks fields such as parentId, TopIdPath and fwVersion.
        /// </summary>
        private static void AddDeviceItemByCloudRadio(NetDataDeviceList netDataDeviceList)
        {
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_CloudRadioDeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_CloudRadioDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_CloudRadioDeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        /// <summary>
        /// 云播添加设备
        /// </summary>
        /// <param name="Id">当前组织ID</param>
        /// <param name="CloudRadioDeviceTreeDict">所有组织树   m_CloudRadioDeviceTreeDict</param>
        /// <param name="deviceTreeDict">要添加的树数据  AddOrganizationDeviceItem函数里面传过来的</param>
        public static void InsertOrganizationDeviceItem( string Id, Dictionary<string, OrganizationDeviceItem> CloudRadioDeviceTreeDict, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            // Depth-first search for the node keyed Id. When it is found at this level, that
            // node's child dictionary is replaced by deviceTreeDict (the same reference, not a
            // copy) and this level returns.
            if (CloudRadioDeviceTreeDict.ContainsKey(Id))
            {
                CloudRadioDeviceTreeDict[Id].organizationDeviceModelListDict = deviceTreeDict;
                return;
            }

            // Not found at this level, so every child is searched. A match in one branch does not
            // stop the loop, so an Id present under several parents would receive the same
            // dictionary in each.
            foreach (KeyValuePair<string, OrganizationDeviceItem> _odi in CloudRadioDeviceTreeDict)
            {
                if (_odi.Value != null)
                {
                    InsertOrganizationDeviceItem(Id, _odi.Value.organizationDeviceModelListDict, deviceTreeDict);
                }
            }
        }
        /// <summary>
        /// 云播添加设备
        /// </summary>
        /// <param name="parentId">当前组织id</param>
        /// <param name="deviceTreeDict">要添加的树数据</param>
        public static void AddOrganizationDeviceItem(string parentId, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            // Skips empty input, so a reply with no children never replaces an existing child
            // dictionary in the stored tree.
            if (deviceTreeDict == null || deviceTreeDict.Count == 0)
                return;
            InsertOrganizationDeviceItem(parentId, m_CloudRadioDeviceTreeDict, deviceTreeDict);
        }

        //获取组织树
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCloudRadio()
        {
            // Returns the live dictionary rather than a copy; whatever a caller changes in it
            // changes the cache.
            return m_CloudRadioDeviceTreeDict;
        }
        //获取组织树
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationGDDeviceByCloudRadio()
        {
            return m_CloudRadioGDDeviceTreeDict;
        }
        /// <summary>
        /// 刷新组织下的设备
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="treeNodeLevle"></param>
        public static void RefreshGroupDevice(string parentId, int treeNodeLevle)
        {
        }

        /// <summary>
        /// 刷新设备状态
        /// </summary>
        /// <param name="pDeviceCode">设备code</param>
        public static void RefreshDeviceLineState(string pDeviceCode)
        {
       
            // Looks the code up in m_DeviceDict only, so a code held only in the cloud radio
            // lookup is skipped. The "1" argument goes to DeviceItem.RefreshLineState unchanged,
            // as it does in DoRefreshLineState.
            DeviceItem deviceItem = GetDevice(pDeviceCode);
            if (deviceItem != null)
            {
                deviceItem.RefreshLineState("1");
            }
        }

        public static void GetDeviceAbility(string pDeviceCode) {
            DeviceItem deviceItem = GetDevice(pDeviceCode);
            // A blank voicePlayFlag is taken to mean abilities are not loaded yet. OnDeviceAbility
            // fills that flag in, so once a reply has set a non-blank value, later calls send
            // nothing. Each of the three posts carries pDeviceCode as an extra argument so that
            // the reply handlers can find the device.
            if (deviceItem != null && string.IsNullOrWhiteSpace(deviceItem.voicePlayFlag)) {
                //设备能力
                Dictionary<string, string> dictParam = new Dictionary<string, string>();
                dictParam.Add("deviceCodes", pDeviceCode);
                HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility._ID, NetData.CloudEyes.S_GetDeviceAbility._URL, dictParam, pDeviceCode);

                //4g
                Dictionary<string, string> dictParam1 = new Dictionary<string, string>();
                // This endpoint takes a single JSON string in reqParam rather than separate form
                // fields: a RequestDevice holding the device code and type 5.
                string reqParam1 = Newtonsoft.Json.JsonConvert.SerializeObject(new RequestDevice() {
                    deviceId = pDeviceCode,
                    type = 5
                });
                dictParam1.Add("reqParam", reqParam1);
                HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceConfig2._ID, NetData.CloudEyes.S_GetDeviceConfig2._URL, dictParam1, pDeviceCode);

                //4g配置
                Dictionary<string, string> dictParam2 = new Dictionary<string, string>();
                var list=new List<string>();
                list.Add(pDeviceCode);
                // Same reqParam wrapping, but this body takes a list of codes, here holding just
                // the one device.
                string reqParam2 = Newtonsoft.Json.JsonConvert.SerializeObject(new RequestDevice2()
                {
                    deviceIds = list
                });
                dictParam2.Add("reqParam", reqParam2);
                HttpMgr.SendPost(NetData.CloudEyes.S_GetNetInfo._ID, NetData.CloudEyes.S_GetNetInfo._URL, dictParam2, pDeviceCode);
            }
        }


        /// <summary>
        /// 设置设备显示方向 0正 1翻转
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <param name="pDirection"></param>
        public static void SetDeviceDirection(string pDeviceCode, int pDirection) {
            Dictionary<string, string> dictParam = new Dictionary<string, string>();
            dictParam.Add("deviceCode", pDeviceCode);
            // Built by hand with single quotes: pDirection 1 gives {'imageInversionFlag':1}. Any
            // int passes through unchecked.
            string featureJson = "{'imageInversionFlag':" + pDirection.ToString() + "}";
            dictParam.Add("featureJson", featureJson);
            dictParam.Add("deviceType", "0");//1:ai摄像机;0:客户端设备
            // pDeviceCode and pDirection are passed along so the reply handler knows which device
            // and which value were sent.
            HttpMgr.SendPost(NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro._ID, NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro._URL, dictParam, pDeviceCode, pDirection);
        }

        //获取设备
        public static DeviceItem GetDevice(string pDeviceCode) {
            DeviceItem deviceItem = null;
            // A null code returns null without touching the dictionary, because
            // Dictionary.TryGetValue throws on a null key. An unknown code also returns null.
            if (pDeviceCode != null) {
                m_DeviceDict.TryGetValue(pDeviceCode, out deviceItem);
            }
            return deviceItem;
        }

        //获取设备数据挂在的组织树
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null) {
            // Depth-first search that returns the first organization node whose own
            // deviceModelList holds pDeviceCode, or null. For each node its children are searched
            // before its own list, so a deeper match wins over the node itself. With no dictionary
            // given, the search starts at m_DeviceTreeDict.
            OrganizationDeviceItem organizationDeviceItem = null;
            if (keyValuePairs == null) {
                keyValuePairs = m_DeviceTreeDict;
            }
            foreach (var organizationDeviceItemZNode in keyValuePairs.Values) {
                if (organizationDeviceItemZNode.organizationDeviceModelListDict != null && organizationDeviceItemZNode.organizationDeviceModelListDict.Count > 0) {
                    if (organizationDeviceItem == null) {
                        organizationDeviceItem = GetOrganizationDeviceItemByDevice(pDeviceCode, organizationDeviceItemZNode.organizationDeviceModelListDict);
                        if (organizationDeviceItem != null) {
                            break;
                        }
                    }
                }
                if (organizationDeviceItemZNode.deviceModelList != null && organizationDeviceItemZNode.deviceModelList.Count > 0) {
                    // Matching uses == on strings, so it is exact and case-sensitive.
                    if (organizationDeviceItemZNode.deviceModelList.Where(o => o.deviceCode == pDeviceCode).Count() > 0) {
                        organizationDeviceItem = organizationDeviceItemZNode;
                        break;
                    }
                }
            }
            return organizationDeviceItem;
        }

        //获取组织树
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice() {
            // Live reference to the general organization tree; SetCurrentItemHasExpandStauts and
            // GetOrganizationDeviceItemByDevice work on this same dictionary.
            return m_DeviceTreeDict;
        }

        //获取组织树
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByFaceAI()
        {
            return m_FaceAIDeviceTreeDict;
        }
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarAI()
        {
            return m_CarAIDeviceTreeDict;
        }
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByPatrol()
        {
            return m_PatrolDeviceTreeDict;
        }

        /// <summary>
        /// 取得设备数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, DeviceItem> GetAllDeviceItem() {
            // Live reference to the general device lookup that GetDevice, GetDeviceLineState and
            // DoRefreshLineState read.
            return m_DeviceDict;
        }

        public static Dictionary<string, DeviceItem> GetFaceAIAllDeviceItem()
        {
            return m_FaceAIDeviceDict;
        }
        public static Dictionary<string, DeviceItem> GetCarAIAllDeviceItem()
        {
            return m_CarAIDeviceDict;
        }

        private static void AddDeviceItem(NetDataDeviceList netDataDeviceList)
        {
            // Upsert into the general lookup: a new code is added and a repeated code overwrites
            // the old entry. In both cases the stored object is a fresh copy made by
            // CreateDeviceItem.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_DeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_DeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_DeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        private static void AddDeviceItemByFaceAI(NetDataDeviceList netDataDeviceList)
        {
            // Same upsert, into the face AI lookup.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_FaceAIDeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_FaceAIDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_FaceAIDeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        private static void AddDeviceItemByCarAI(NetDataDeviceList netDataDeviceList)
        {
            // Same upsert, into the car AI lookup.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_CarAIDeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_CarAIDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_CarAIDeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        private static void AddDeviceItemByPatrol(NetDataDeviceList netDataDeviceList)
        {
            // Same upsert, into the patrol lookup.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_PatrolDeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_PatrolDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_PatrolDeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }


        /// <summary>
        /// 全局搜索创建设备
        /// </summary>
        /// <param name="netDataDeviceList"></param>
        /// <param name="treeType">设备类型：1设备组织树 4 散点图 2智能平台树</param>
        /// <returns></returns>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, string treeType) {
            // Does not copy: the passed object itself is marked as a device leaf (treeNodeType 3),
            // tagged with treeType and returned, so the caller's object changes too.
            netDataDeviceList.treeNodeType = 3;
            netDataDeviceList.treeType = treeType;
            return netDataDeviceList;
        }
        //创建设备
        public static DeviceItem CreateDeviceItem(NetDataDeviceList netDataDeviceList) {
            // Copies only the fields listed here into a new DeviceItem; any field not named keeps
            // its DeviceItem default. treeNodeType 3 matches the value the cloud radio callbacks
            // give device leaves, while region nodes get 2.
            return new DeviceItem() {
                deviceCode = netDataDeviceList.deviceCode,
                deviceName = netDataDeviceList.deviceName,
                deviceModel = netDataDeviceList.deviceModel,
                longitude = netDataDeviceList.longitude,
                latitude = netDataDeviceList.latitude,
                waterMark = netDataDeviceList.waterMark,
                location = netDataDeviceList.location,
                onlineStatus = netDataDeviceList.onlineStatus,
                cloudStatus = netDataDeviceList.cloudStatus,
                deviceSource = netDataDeviceList.deviceSource,
                categoryId = netDataDeviceList.categoryId,
            treeNodeType = 3,
            };
        }

        public static bool GetDeviceLineState(string pDeviceCode) {
            // A null or unknown code reads as offline (false); otherwise the cached onlineStatus
            // is returned as is.
            bool bLined = false;
            DeviceItem deviceItem = GetDevice(pDeviceCode);
            if (deviceItem == null) {
                bLined = false;
            } else {
                bLined = deviceItem.onlineStatus;
            }
            return bLined;
        }

        //获取组织下的设备
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId, int treeNodeLevel, Dictionary<string, OrganizationDeviceItem> deviceTreeDict) {
            // Tries a direct lookup at this level, then recurses into each node's children and
            // returns the first depth-first match. A null or empty dictionary ends that branch
            // with null, so a groupId found nowhere gives null.
            OrganizationDeviceItem organizationDeviceItem = null;
            if (deviceTreeDict != null && deviceTreeDict.Count > 0) {
                deviceTreeDict.TryGetValue(groupId, out organizationDeviceItem);
            }
            if (organizationDeviceItem == null && deviceTreeDict != null) {
                foreach (var keyValue in deviceTreeDict) {
                    organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, keyValue.Value.organizationDeviceModelListDict);
                    if (organizationDeviceItem != null) {
                        break;
                    }
                }
            }
            return organizationDeviceItem;
        }


        /// <summary>
        /// Handles a reply of regular cloud radio regions. With m_bHeadNode false, the reply
        /// becomes the top level of m_CloudRadioDeviceTreeDict. Otherwise it is added as children
        /// of the node passed in the request arguments.
        /// </summary>
        private static void OnCloudRadioDeviceTreeCallBack(object pArg)
        {
            // A null reply clears the page guard and stops the loading indicator before anything
            // is parsed.
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            NetData.CloudEyes.S_GetCloudRadioDeviceTree deviceTree = null;
            //OrganizationDeviceItem组织树
            OrganizationDeviceItem organizationDeviceItemParm = new OrganizationDeviceItem();
            string currentParentId = "";
            // 解析返回值
            var arg = pArg as object[];
            // pArg is either the bare response or an object[] holding {response, parent id, parent
            // node}. Without the array, the parent id stays "" and the parent is the empty item
            // made above; element 2 of an array may be null.
            if (arg == null)
            {
                deviceTree = pArg as NetData.CloudEyes.S_GetCloudRadioDeviceTree;
            }
            else
            {
                deviceTree = arg[0] as NetData.CloudEyes.S_GetCloudRadioDeviceTree;
                currentParentId = arg[1] as string;
                organizationDeviceItemParm = arg[2] as OrganizationDeviceItem;
            }

            //公共结果处理
            NetDataCommon.ShowNetMsg(deviceTree);

            // With no data there is nothing to build, so the method returns. Unlike the null-pArg
            // case above, this path does not raise DeviceTreeLoading.
            if (deviceTree == null || deviceTree.data == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }


            //处理返回值
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("逐层获取业务树目录列表回调", () =>
                {
                    List<string> hasDeviceListId = new List<string>();
                    // The first reply after m_bHeadNode is cleared is read as the top level.
                    if (!m_bHeadNode)
                    {
                        foreach (AICusRegionDto temp in deviceTree.data)
                        {
                            var organizationDeviceItem = new OrganizationDeviceItem();
                            organizationDeviceItem.id = temp.id.ToString();
                            organizationDeviceItem.parentId = temp.pid.ToString();
                            organizationDeviceItem.name = temp.name;
                            organizationDeviceItem.treeType = "2";
                            organizationDeviceItem.treeNodeLevel = temp.level;
                            //第一次进来，但是加载了多次表头，数据会重复
                            if (!m_bHeadNode)
                            {
                                // The cache is cleared once, on the first region of the reply, and
                                // the flag is then set. If a reply holds no regions this never
                                // runs, so the old top level stays and the flag stays false; the
                                // next reply is again read as a top level.
                                m_CloudRadioDeviceTreeDict.Clear();
                                m_bHeadNode = true;
                            }
                            organizationDeviceItem.treeNodeType = 2;
                            // hasChild 1 maps to true; any other value maps to false.
                            organizationDeviceItem.hasChildren = temp.hasChild == 1 ?true:false;
                            organizationDeviceItem.haveDevice = temp.havDevice;
                            organizationDeviceItem.regionCode = temp.regionCode;
                            organizationDeviceItem.aiAbilityType=5;
                            // Upsert by region id: if one reply holds the same id twice, only the
                            // last region's node remains.
                            if (!m_CloudRadioDeviceTreeDict.ContainsKey(temp.id.ToString()))
                            {
                                m_CloudRadioDeviceTreeDict.Add(temp.id.ToString(), organizationDeviceItem);
                            }
                            else
                            {
                                m_CloudRadioDeviceTreeDict[temp.id.ToString()] = organizationDeviceItem;
                            }
                            hasDeviceListId.Add(organizationDeviceItem.id);
                        }
                        //处理数据完成通知UI
                        EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCloudRadio, m_CloudRadioDeviceTreeDict);
                    }
                    else
                    {
                        // Child reply: new region nodes go under the parent item from the request
                        // arguments and copy its IsChecked, so a checked parent gets checked
                        // children.
                        var parentId = currentParentId;
                        if (organizationDeviceItemParm == null)
                        {
                            m_InRefreshAllDevice = false;
                            return;
                        }
                        if (organizationDeviceItemParm.organizationDeviceModelListDict == null)
                        {
                            organizationDeviceItemParm.organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
                        }
                        foreach (AICusRegionDto temp in deviceTree.data)
                        {
                            var temporganizationDeviceItem =new OrganizationDeviceItem();
                            //新增加的数据
                            temporganizationDeviceItem.id = temp.id.ToString();
                            temporganizationDeviceItem.parentId = temp.pid.ToString();
                            temporganizationDeviceItem.name = temp.name;
                            temporganizationDeviceItem.treeType = "2";
                            temporganizationDeviceItem.treeNodeType = 2;
                            temporganizationDeviceItem.hasChildren = temp.hasChild == 1 ? true : false;
                            temporganizationDeviceItem.haveDevice = temp.havDevice;
                            temporganizationDeviceItem.treeNodeLevel = temp.level;
                            temporganizationDeviceItem.IsChecked = organizationDeviceItemParm.IsChecked;

                            temporganizationDeviceItem.regionCode = temp.regionCode;
                            temporganizationDeviceItem.aiAbilityType = 5;

                            // The parent is marked as having children only when a new id is added.
                            // A replaced id leaves hasChildren as it already was.
                            if (!organizationDeviceItemParm.organizationDeviceModelListDict.ContainsKey(temp.id.ToString()))
                            {
                                if (!organizationDeviceItemParm.hasChildren)
                                {
                                    organizationDeviceItemParm.hasChildren = true;
                                }
                                organizationDeviceItemParm.organizationDeviceModelListDict.Add(temp.id.ToString(), temporganizationDeviceItem);
                            }
                            else
                            {
                                organizationDeviceItemParm.organizationDeviceModelListDict[temp.id.ToString()] = temporganizationDeviceItem;
                            }
                            hasDeviceListId.Add(temporganizationDeviceItem.id);
                        }
                        // Links the parent's child dictionary into m_CloudRadioDeviceTreeDict
                        // under the node keyed parentId, so the stored tree and the parent item
                        // share one dictionary.
                        AddOrganizationDeviceItem(parentId, organizationDeviceItemParm.organizationDeviceModelListDict);

                        //处理数据完成通知UI
                        EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListByCloudRadio, organizationDeviceItemParm);
                    }
                    dtEnd = DateTime.Now;

                });
            }
            catch (Exception ex)
            {
                // Stops the loading indicator and logs the exception text; no tree event is raised
                // on this path.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取星河云播设备组织树区域数据回调发生异常！" + ex.ToString());
            }
        }

        /// <summary>
        /// 云播获取所有设备
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnCloudRadioAllDeviceCallBack(object pArg)
        {
            // Re-entrancy guard: while one device page is being handled, a second reply is
            // dropped, not queued. The flag is set here and cleared on each early return and after
            // AsyncExecuteAppUIInvoke returns.
            if (m_InRefreshAllDevice)
            {
                return;
            }
            m_InRefreshAllDevice = true;
            // Defaults to a reset, which replaces the node's list, when the request passed no
            // third element. A third element is cast to bool directly.
            bool IsResetData = true;
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
            NetData.CloudEyes.S_GetDeviceListByPage s_DeviceList = null;
            OrganizationDeviceItem organizationDeviceItem = null;
            OrganizationDeviceItem newItemTemp = null;
            // 解析返回值

            var arg = pArg as object[];
            if (arg == null)
            {
                s_DeviceList = pArg as NetData.CloudEyes.S_GetDeviceListByPage;
            }
            else
            {
                s_DeviceList = arg[0] as NetData.CloudEyes.S_GetDeviceListByPage;
                organizationDeviceItem = arg[1] as OrganizationDeviceItem;
                if (arg != null && arg.Length >= 3)
                {
                    IsResetData = (bool)arg[2];
                }
            }
            // Server error codes are shown but do not stop processing. Code -1 shows the server
            // message in a box; any other non-zero code goes through NetDataCommon.ShowNetMsg. A
            // reply that still carries data is built into the tree.
            if (s_DeviceList != null && s_DeviceList.code != 0)
            {
                if (s_DeviceList.code == -1)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show(s_DeviceList.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }

            }
            if (s_DeviceList == null || s_DeviceList == null || s_DeviceList.data == null || s_DeviceList.data.deviceList == null)
            {
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                // Reports a network error for the parent node id, or null when no parent node came
                // with the request.
                EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, organizationDeviceItem?.id);

                return;
            }
            //没有子节点来添加
            if (organizationDeviceItem == null)
            {
                // With no parent node there is nowhere to hang the devices, so the page is dropped
                // after the loading indicator is stopped.
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            //组建树
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载我的设备下级数据", () =>
            {
                // A full page means more may follow: 50 entries show the load-more entry, 49 do
                // not. A null list compares as false.
                organizationDeviceItem.IsShowLoadMore = s_DeviceList?.data?.deviceList?.Count() >= 50;
                // A reset replaces the node's device list. Load-more keeps the existing list and
                // also collects this page into newItemTemp, so the UI can receive just the new
                // devices.
                if (IsResetData)
                {
                    organizationDeviceItem.deviceModelList = new List<DeviceItem>();
                }
                else
                {
                    newItemTemp = new OrganizationDeviceItem();
                    newItemTemp.deviceModelList = new List<DeviceItem>();
                    // newItemTemp copies the load-more flag just computed, so the partial node
                    // carries the same answer as the parent.
                    newItemTemp.IsShowLoadMore = organizationDeviceItem.IsShowLoadMore;
                }
                if (s_DeviceList.data.deviceList != null)
                {
                    if (s_DeviceList.data.deviceList.Count > 0)
                    {
                        // LastPageIndex counts non-empty pages received; PageIndex below is taken
                        // from the server's pageNo instead.
                        organizationDeviceItem.LastPageIndex++;
                    }
                    
                    foreach (CloudRadioDeviceBaseDto temp in s_DeviceList.data.deviceList)
                    {
                        var item = new DeviceItem();

                        item.deviceCode = temp.deviceCode;
                        item.deviceName = temp.deviceName.Trim();
               
                        item.deviceModel = temp.deviceModel;
                        item.latitude = temp.latitude;
                        item.location = temp.location;
                        item.longitude = temp.longitude;
                        item.factoryId = temp.factoryId;
                        item.cloudStatus = temp.cloudStatus;
                        item.picCloudStatus = temp.picCloudStatus;
                        item.bandStatus = temp.bandStatus;
                        item.onlineStatus = temp.onlineStatus;
                        item.deviceSource = temp.deviceSource;
                        item.fwVersion = temp.fwVersion;

                        item.treeNodeType = 3;
                        // Each device sits one level below its parent node and points back to it
                        // through parentId.
                        item.treeNodeLevel = organizationDeviceItem.treeNodeLevel + 1;
                        item.parentId = organizationDeviceItem.id;

                        // Paths grow by comma-joined parts. A parent with a null TopIdPath and id
                        // 7 gives ",7"; a parent with ",3" and id 7 gives ",3,7". TopIdPathName
                        // appends the device's own name, not the parent's.
                        item.TopIdPath = organizationDeviceItem.TopIdPath + "," + organizationDeviceItem.id;
                        item.TopIdPathName = organizationDeviceItem.TopIdPathName + "," + item.deviceName;

                        item.IsChecked = organizationDeviceItem.IsChecked;
                        item.videoIsDisable = temp.videoIsDisable;

                        organizationDeviceItem.deviceModelList.Add(item);
                        // The device is also stored in the cloud radio lookup through
                        // CreateDeviceItem, which keeps a separate object holding selected fields
                        // only.
                        AddDeviceItemByCloudRadio(item);
                        if (!IsResetData)
                        {
                            newItemTemp.deviceModelList.Add(item);
                        }
                    }
                }

                // This method only ever raises hasChildren. After a reset to an empty list, the
                // node keeps whatever value it had before.
                if (organizationDeviceItem.deviceModelList.Count > 0)
                {
                    organizationDeviceItem.hasChildren = true;
                }
                organizationDeviceItem.PageIndex = s_DeviceList.data.pageNo;
                if (newItemTemp != null)
                {
                    newItemTemp.PageIndex = s_DeviceList.data.pageNo;
                }
                // After a reset with an empty page, no event is raised, even though the node's
                // list was just cleared.
                if (IsResetData) {
                    if (s_DeviceList?.data?.deviceList.Count < 1) {
                        return;
                    }
                }
                // Load-more that brought no devices: the event carries the parent id string
                // instead of a node.
                if (newItemTemp?.deviceModelList?.Count == 0) {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem.id);
                    return;
                }
                // Load-more sends newItemTemp with just this page; a reset sends the whole parent
                // node. Example: 50 devices are loaded and load-more returns 20. The parent then
                // holds 70, newItemTemp holds 20, and IsShowLoadMore becomes false because 20 <
                // 50.
                if (!IsResetData) {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, newItemTemp);
                } else {
                    //处理数据完成通知UI
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem);
                }

            }
           );
            // Runs once AsyncExecuteAppUIInvoke returns, which lets the next device-page reply
            // through.
            dtEnd = DateTime.Now;
            m_InRefreshAllDevice = false;
            return;
        }

        /// <summary>
        /// Same flow as OnCloudRadioDeviceTreeCallBack, but for GD regions, which are stored in
        /// m_CloudRadioGDDeviceTreeDict with treeType "6" and their rootName kept. Its top-level
        /// branch also starts the second step of the load chain by requesting the regular region
        /// tree.
        /// </summary>
        private static void OnCloudRadioGDDeviceTreeCallBack(object pArg)
        {
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            NetData.CloudEyes.S_GetAiProRegions deviceTree = null;
            //OrganizationDeviceItem组织树
            OrganizationDeviceItem organizationDeviceItemParm = new OrganizationDeviceItem();
            string currentParentId = "";
            // 解析返回值
            var arg = pArg as object[];
            if (arg == null)
            {
                deviceTree = pArg as NetData.CloudEyes.S_GetAiProRegions;
            }
            else
            {
                deviceTree = arg[0] as NetData.CloudEyes.S_GetAiProRegions;
                currentParentId = arg[1] as string;
                organizationDeviceItemParm = arg[2] as OrganizationDeviceItem;
            }

            //公共结果处理
            NetDataCommon.ShowNetMsg(deviceTree);

            if (deviceTree == null || deviceTree.data == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }


            //处理返回值
            try
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("逐层获取业务树目录列表回调", () =>
                {
                    List<string> hasDeviceListId = new List<string>();
                    if (!m_bGDHeadNode)
                    {
                        foreach (AICusRegionDto temp in deviceTree.data)
                        {
                            var organizationDeviceItem = new OrganizationDeviceItem();
                            organizationDeviceItem.id = temp.id.ToString();
                            organizationDeviceItem.parentId = temp.pid.ToString();
                            organizationDeviceItem.rootName = temp.rootName;
                            organizationDeviceItem.name = temp.name;
                            organizationDeviceItem.treeNodeLevel = temp.level;
                            // A region whose name differs from its rootName is moved to the top,
                            // with parentId null and level 1. Example: name "B" with rootName "A"
                            // becomes a level-1 root, while a region named "A" with rootName "A"
                            // keeps its pid and level.
                            if (organizationDeviceItem.name != organizationDeviceItem.rootName)
                            {
                                //非根节点
                                organizationDeviceItem.parentId = null;
                                organizationDeviceItem.treeNodeLevel = 1;
                            }
                            organizationDeviceItem.treeType = "6";
                            //第一次进来，但是加载了多次表头，数据会重复
                            if (!m_bGDHeadNode)
                            {
                                // Cleared once per top-level reply, on the first region, just as
                                // in the regular tree callback.
                                m_CloudRadioGDDeviceTreeDict.Clear();
                                m_bGDHeadNode = true;
                            }
                            organizationDeviceItem.treeNodeType = 2;
                            organizationDeviceItem.hasChildren = temp.hasChild == 1 ? true : false;
                            organizationDeviceItem.haveDevice = temp.havDevice;
                            organizationDeviceItem.regionCode = temp.regionCode;
                            organizationDeviceItem.aiAbilityType = 5;
                            if (!m_CloudRadioGDDeviceTreeDict.ContainsKey(temp.id.ToString()))
                            {
                                m_CloudRadioGDDeviceTreeDict.Add(temp.id.ToString(), organizationDeviceItem);
                            }
                            else
                            {
                                m_CloudRadioGDDeviceTreeDict[temp.id.ToString()] = organizationDeviceItem;
                            }
                            hasDeviceListId.Add(organizationDeviceItem.id);
                        }
                        //处理数据完成通知UI
                        EventMgr.TriggerEvent(EventId.NotifyGetTopGDReginWithGroupListByCloudRadio, m_CloudRadioGDDeviceTreeDict);

                        //请求表头
                        m_bHeadNode = false;
                        // m_bHeadNode was just cleared, so the reply to this GET is read as the
                        // top level of m_CloudRadioDeviceTreeDict. The request is sent from inside
                        // the UI work, after the GD nodes have been stored and announced.
                        var dictParam = new Dictionary<string, string>();
                        dictParam.Add("aiAbilityType", "5");// 普通
                        dictParam.Add("cusRegionId", "");
                        dictParam.Add("cloudType", "1");
                        HttpMgr.SendGet(NetData.CloudEyes.S_GetCloudRadioDeviceTree._ID, NetData.CloudEyes.S_GetCloudRadioDeviceTree._URL, dictParam);
                    }
                    else
                    {
                        var parentId = currentParentId;
                        if (organizationDeviceItemParm == null)
                        {
                            m_InRefreshAllDevice = false;
                            return;
                        }
                        if (organizationDeviceItemParm.organizationDeviceModelListDict == null)
                        {
                            organizationDeviceItemParm.organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
                        }
                        foreach (AICusRegionDto temp in deviceTree.data)
                        {
                            var temporganizationDeviceItem = new OrganizationDeviceItem();
                            //新增加的数据
                            temporganizationDeviceItem.id = temp.id.ToString();
                            temporganizationDeviceItem.parentId = temp.pid.ToString();
                            temporganizationDeviceItem.name = temp.name;
                            temporganizationDeviceItem.treeType = "6";
                            temporganizationDeviceItem.treeNodeType = 2;
                            temporganizationDeviceItem.hasChildren = temp.hasChild == 1 ? true : false;
                            temporganizationDeviceItem.haveDevice = temp.havDevice;
                            temporganizationDeviceItem.treeNodeLevel = temp.level;
                            temporganizationDeviceItem.IsChecked = organizationDeviceItemParm.IsChecked;

                            temporganizationDeviceItem.regionCode = temp.regionCode;
                            temporganizationDeviceItem.rootName = temp.rootName;

                            temporganizationDeviceItem.aiAbilityType = 5;

                            if (!organizationDeviceItemParm.organizationDeviceModelListDict.ContainsKey(temp.id.ToString()))
                            {
                                if (!organizationDeviceItemParm.hasChildren)
                                {
                                    organizationDeviceItemParm.hasChildren = true;
                                }
                                organizationDeviceItemParm.organizationDeviceModelListDict.Add(temp.id.ToString(), temporganizationDeviceItem);
                            }
                            else
                            {
                                organizationDeviceItemParm.organizationDeviceModelListDict[temp.id.ToString()] = temporganizationDeviceItem;
                            }
                            hasDeviceListId.Add(temporganizationDeviceItem.id);
                        }
                        // AddOrganizationDeviceItem searches m_CloudRadioDeviceTreeDict, so the
                        // child dictionary is linked there only where parentId also appears in the
                        // regular tree.
                        AddOrganizationDeviceItem(parentId, organizationDeviceItemParm.organizationDeviceModelListDict);

                        //处理数据完成通知UI
                        EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListByCloudRadio, organizationDeviceItemParm);
                    }
                    dtEnd = DateTime.Now;

                });
            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取星河云播设备组织树区域数据回调发生异常！" + ex.ToString());
            }
        }

        /// <summary>
        /// 云播获取所有设备
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnCloudRadioAllGDDeviceCallBack(object pArg)
        {
            // Same page handling as OnCloudRadioAllDeviceCallBack, for S_GetAiProRegionDevices
            // replies. Both share m_InRefreshAllDevice, so a reply of either kind is dropped while
            // the other is being handled.
            if (m_InRefreshAllDevice)
            {
                return;
            }
            m_InRefreshAllDevice = true;
            bool IsResetData = true;
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
            NetData.CloudEyes.S_GetAiProRegionDevices s_DeviceList = null;
            OrganizationDeviceItem organizationDeviceItem = null;
            OrganizationDeviceItem newItemTemp = null;
            // 解析返回值

            var arg = pArg as object[];
            if (arg == null)
            {
                s_DeviceList = pArg as NetData.CloudEyes.S_GetAiProRegionDevices;
            }
            else
            {
                s_DeviceList = arg[0] as NetData.CloudEyes.S_GetAiProRegionDevices;
                organizationDeviceItem = arg[1] as OrganizationDeviceItem;
                if (arg != null && arg.Length >= 3)
                {
                    IsResetData = (bool)arg[2];
                }
            }
            if (s_DeviceList != null && s_DeviceList.code != 0)
            {
                if (s_DeviceList.code == -1)
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show(s_DeviceList.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }

            }
            if (s_DeviceList == null || s_DeviceList == null || s_DeviceList.data == null || s_DeviceList.data.deviceList == null)
            {
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, organizationDeviceItem?.id);

                return;
            }
            //数据处理
            //没有子节点来添加
            if (organizationDeviceItem == null)
            {
                m_InRefreshAllDevice = false;
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            //组建树
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载我的设备下级数据", () =>
            {
                // Load-more is offered when this page holds 30 or more devices: 30 shows it and 29
                // hides it. A null list compares as false.
                organizationDeviceItem.IsShowLoadMore = s_DeviceList?.data?.deviceList?.Count() >= 30;
                if (IsResetData)
                {
                    organizationDeviceItem.deviceModelList = new List<DeviceItem>();
                }
                else
                {
                    newItemTemp = new OrganizationDeviceItem();
                    newItemTemp.deviceModelList = new List<DeviceItem>();
                    newItemTemp.IsShowLoadMore = organizationDeviceItem.IsShowLoadMore;
                }
                if (s_DeviceList.data.deviceList != null)
                {
                    if (s_DeviceList.data.deviceList.Count > 0)
                    {
                        organizationDeviceItem.LastPageIndex++;
                    }
                    foreach (Devices temp in s_DeviceList.data.deviceList)
                    {
                        var item = new DeviceItem();

                        // This reply fills only code, name and online state; every other device
                        // field keeps its default.
                        item.deviceCode = temp.deviceCode;
                        item.deviceName = temp.deviceName.Trim();
                        item.onlineStatus = temp.onlineStatus;

                        item.treeNodeType = 3;
                        item.treeNodeLevel = organizationDeviceItem.treeNodeLevel + 1;
                        item.parentId = organizationDeviceItem.id;

                        item.TopIdPath = organizationDeviceItem.TopIdPath + "," + organizationDeviceItem.id;
                        item.TopIdPathName = organizationDeviceItem.TopIdPathName + "," + item.deviceName;

                        item.IsChecked = organizationDeviceItem.IsChecked;

                        organizationDeviceItem.deviceModelList.Add(item);
                        AddDeviceItemByCloudRadio(item);
                        if (!IsResetData)
                        {
                            newItemTemp.deviceModelList.Add(item);
                        }
                    }
                }

                if (organizationDeviceItem.deviceModelList.Count > 0)
                {
                    organizationDeviceItem.hasChildren = true;
                }
                organizationDeviceItem.PageIndex = s_DeviceList.data.pageNo;
                if (newItemTemp != null)
                {
                    newItemTemp.PageIndex = s_DeviceList.data.pageNo;
                }
                if (IsResetData)
                {
                    if (s_DeviceList?.data?.deviceList.Count < 1)
                    {
                        return;
                    }
                }
                if (newItemTemp?.deviceModelList?.Count == 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem.id);
                    return;
                }
                if (!IsResetData)
                {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, newItemTemp);
                }
                else
                {
                    //处理数据完成通知UI
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem);
                }

            }
           );
            dtEnd = DateTime.Now;
            m_InRefreshAllDevice = false;
            return;
        }

        private static async void DoRefreshLineState() {
            // Runs on a task created by AsyncExecuteHelper and asks every device in m_DeviceDict
            // to refresh its line state, one at a time.
            AsyncExecuteHelper.CreateTask("刷新设备状态", () => {
                // The values are copied into an array first, so the loop walks a snapshot that
                // later adds or removes in the dictionary do not disturb.
                DeviceItem[] deviceArray = new DeviceItem[m_DeviceDict.Count];
                m_DeviceDict.Values.CopyTo(deviceArray, 0);
                foreach (DeviceItem temp in deviceArray) {
                    if (temp != null) {
                        temp.RefreshLineState("1");
                        // A 20 ms pause between devices spaces the calls out, so 100 devices take
                        // at least 2 s.
                        System.Threading.Thread.Sleep(20);
                    }
                }
                // The guard is cleared only after the whole pass has finished.
                m_InRefreshAllDevice = false;
            });
        }

        #region 设备列表播放状态处理
        /// <summary>
        /// 设置设备播放（轮巡）状态
        /// </summary>
        /// <param name="isAdd"></param>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "") {
            //添加
            if (isAdd) {
                // Adds only when the code is absent, so the list behaves as a set; removal
                // likewise checks first. The live list is returned, not a copy.
                if (!m_IsPlayingDevice.Contains(deviceCode)) {
                    m_IsPlayingDevice.Add(deviceCode);
                }
            }//移除
            else {
                if (m_IsPlayingDevice.Contains(deviceCode)) {
                    m_IsPlayingDevice.Remove(deviceCode);
                }
            }
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 发送广播更新正在播放的设备列表
        /// </summary>
        public static void SetPlayList() {
            // Asks SquaredAction for the current playing list and registers SetPlayList as the
            // handler for its notifications.
            SquaredAction.GetPlayingDeviceList();
            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }
        /// <summary>
        /// 重写广播更新正在播放的设备列表
        /// </summary>
        public static void SetPlayList(List<string> input) {
            // Replaces the list reference. Lists handed out earlier by GetPlayList or
            // SetPlayingDeviceList keep the old contents and do not follow later changes.
            m_IsPlayingDevice = input;
        }

        /// <summary>
        /// 获取正在播放的设备列表
        /// </summary>
        public static List<string> GetPlayList() {
            return m_IsPlayingDevice;
        }
        #endregion

        /// <summary>
        /// 设置节点展开状态
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="treeNodeLevel"></param>
        /// <param name="hasExpand"></param>
        public static void SetCurrentItemHasExpandStauts(string groupId, int treeNodeLevel, bool hasExpand) {
            // Looks the group up by groupId in m_DeviceTreeDict; a group that is not found is
            // ignored.
            OrganizationDeviceItem organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
            if (organizationDeviceItem != null) {
                organizationDeviceItem.hasExpand = hasExpand;
            }
        }

        /// <summary>
        /// 设置节点展开状态
        /// </summary>
        /// <param name="treeType"></param>
        /// <param name="groupId"></param>
        /// <param name="treeNodeLevel"></param>
        /// <param name="hasExpand"></param>
        public static void SetCurrentItemHasExpandStauts(string treeType, string groupId, int treeNodeLevel, bool hasExpand) {
            OrganizationDeviceItem organizationDeviceItem = null;
            // Only treeType "1" looks anything up. "2" and any other value leave the item null, so
            // nothing changes.
            switch (treeType) {
                case "1":
                    organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
                    break;
                case "2":

                    break;
            }
            if (organizationDeviceItem != null) {
                organizationDeviceItem.hasExpand = hasExpand;
            }
        }



        /// <summary>
        /// Start time of the latest tree request, set by the Get*DeviceTree methods and read
        /// against dtEnd in the timing log.
        /// </summary>
        public static DateTime dtBegin = new DateTime();
        /// <summary>
        /// Set when a callback finishes processing a reply.
        /// </summary>
        static DateTime dtEnd = new DateTime();

        /// <summary>
        /// Shared guard for the two device-page callbacks; the tree callbacks and
        /// DoRefreshLineState also clear it.
        /// </summary>
        static bool m_InRefreshAllDevice = false;
        //设备字典，方便得到设备对象
        static Dictionary<string, DeviceItem> m_DeviceDict = new Dictionary<string, DeviceItem>();
        //组织设备树，UI改变直接更改设备树结构，真实数据从设备字典获取
        static Dictionary<string, OrganizationDeviceItem> m_DeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备字典，方便得到设备对象
        static Dictionary<string, DeviceItem> m_FaceAIDeviceDict = new Dictionary<string, DeviceItem>();
        //组织设备树，UI改变直接更改设备树结构，真实数据从设备字典获取
        static Dictionary<string, OrganizationDeviceItem> m_FaceAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备字典，方便得到设备对象
        static Dictionary<string, DeviceItem> m_CarAIDeviceDict = new Dictionary<string, DeviceItem>();
        //组织设备树，UI改变直接更改设备树结构，真实数据从设备字典获取
        static Dictionary<string, OrganizationDeviceItem> m_CarAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备字典，方便得到设备对象
        static Dictionary<string, DeviceItem> m_PatrolDeviceDict = new Dictionary<string, DeviceItem>();
        //组织设备树，UI改变直接更改设备树结构，真实数据从设备字典获取
        static Dictionary<string, OrganizationDeviceItem> m_PatrolDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();


        //云播
        static Dictionary<string, DeviceItem> m_CloudRadioDeviceDict = new Dictionary<string, DeviceItem>();
        //组织设备树，UI改变直接更改设备树结构，真实数据从设备字典获取
        static Dictionary<string, OrganizationDeviceItem> m_CloudRadioDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        //云播广东根节点
        static Dictionary<string, OrganizationDeviceItem> m_CloudRadioGDDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        /// <summary>
        /// When false, the next regular tree reply is treated as a top level. It is set once the
        /// top level has been stored, and the GD callback clears it before it requests the regular
        /// tree.
        /// </summary>
        public static bool m_bHeadNode=false;
        /// <summary>
        /// When false, the next GD reply is treated as a top level. GetCloudRadioDeviceTree clears
        /// it before requesting, and the GD callback sets it on the first stored region.
        /// </summary>
        public static bool m_bGDHeadNode = false;
        //正在播放的设备
        static List<string> m_IsPlayingDevice = new List<string>();

        // members carried over from DeviceMgr.3.cs, a repeat of this class left out of the build


        public static event Action DeviceTreeCleared;
        
        private static void OnDeviceTreeCallBack(object pArg)
        {
            // Records the response time in TreeVMAbstractOld and logs how long the request took,
            // measured from m_requestDataTime.
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

            // A null reply clears the page guard and stops the loading indicator.
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            try
            {
                string id = "";
                string name = string.Empty;
                dtEnd = DateTime.Now;
                // The total time is measured from the double-click timestamp held in
                // TreeVMAbstractOld; the console line uses dtBegin to dtEnd.
                TreeVMAbstractOld.m_endTime = DateTime.Now;
                LogHelper.WriteLog("总耗时:" + name + ":" + m_endTime.Subtract(m_doubleClickTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");
                Console.WriteLine(string.Format("节点ID：{0},节点名字:{1} 获取区域或分组节点耗时：{2}秒", id, name, (dtEnd.Subtract(dtBegin).TotalSeconds)));
            }
            catch (Exception ex)
            {
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备组织树区域数据回调发生异常！" + ex.ToString(), LogType.ERROR, "", "");
            }
        }

        private static void OnAllDeviceCallBack(object pArg)
        {
            // Logs the response time the same way; a null reply also clears m_InRefreshAllDevice.
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
        }

        //获取设备在线状态回调
        private static void OnDeviceLineStateCallBack(object pArg)
        {
            // pArg is an object[] holding {S_DeviceState_Pro result, deviceCode}.
            if (pArg == null) return;
            //[0]IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro;[1]deviceCode
            object[] objects = pArg as object[];
            IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro result = objects[0] as IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro;
            string deviceCode = objects[1] as string;

            //是否在线：1-在线，0-离线
            string stateStr = result.onlineStatus ? "1" : "0";
            // The result is tagged as a callback before it is passed to TalleViaLogHelper.
            result.at = NetDataPurpose.BackCall;
            TalleViaLogHelper.AddTalleViaLog(result, "30001", S_DeviceState_Pro._URL, "", deviceCode);
            DeviceItem device = GetDevice(deviceCode);
            if (device == null)
            {
                LogHelper.WriteLog("DeviecItem is null, deviceCode:" + deviceCode, LogType.ERROR, "", "");
                return;
            }
            // The bool goes to "1"/"0" and back unchanged, so true stays true. The device is found
            // in m_DeviceDict only; an unknown code is logged and no event is raised.
            device.onlineStatus = stateStr == "1" ? true : false;
            EventMgr.TriggerEvent(EventId.DeviceLineState, device);
        }

        //获取设备能力回调
        private static void OnDeviceAbility(object pArg)
        {
            // The array holds {S_GetDeviceAbility result, device code}. A null pArg, a non-array
            // or a null result ends the method without any change.
            if (pArg == null)
                return;
            //[0]IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility, hyDeviceCode
            object[] objects = pArg as object[];
            if (objects == null)
                return;
            IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility result = objects[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbility;
            string hyDeviceCode = objects[1] as string;

            if (result == null)
                return;
            if (result.deviceList != null && result.deviceList.Count > 0)
            {
                // Every entry in deviceList is written to the same device, the one named by
                // hyDeviceCode. With two entries, the second one's values remain and the reply is
                // logged twice. Setting voicePlayFlag here is what makes GetDeviceAbility skip
                // later requests once the flag is non-blank.
                foreach (var item in result.deviceList)
                {
                    DeviceItem device = GetDevice(hyDeviceCode);
                    if (device != null)
                    {
                        device.voicePlayFlag = item.voicePlayFlag;
                        device.deviceVersion = item.deviceVersion;
                        device.sdkVersion = item.sdkVersion;

                        device.ptzAbility = item.ptzAbility;
                        device.deviceStatus = item.deviceStatus;
                        device.channelAbility = item.channelAbility;

                        result.at = NetDataPurpose.BackCall;
                        TalleViaLogHelper.AddTalleViaLog(result, "30001", S_GetDeviceAbility._URL, "", hyDeviceCode);
                    }
                }
            }
        }


        static List<string> IsPlayingDevice = new List<string>();
    }
}
