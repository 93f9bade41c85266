/*
 * Holds static in-memory caches of devices and organization-tree nodes in several sets: general,
 * face-AI, car-AI, patrol and cloud-radio. Each set has a flat dictionary of devices keyed by
 * device code and a dictionary of group nodes that nest through organizationDeviceModelListDict.
 * The Get*DeviceTree methods replay a non-empty cached tree through an EventMgr event, and
 * otherwise send an HTTP request. Init registers the cloud-radio tree and device-page callbacks;
 * these parse the responses inside AsyncExecuteAppUIInvoke, graft group nodes or device pages into
 * the cached tree, and raise notification events. The shared static fields m_bHeadNode and
 * m_InRefreshAllDevice, plus the timestamps, steer first-load versus expand handling, the
 * re-entrancy guard and the timing logs, so Init must run before those responses arrive.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;
using static CyveNo.Device.ViewModel.VisitorMgrVM;
using static CyveNo.Views.LeftDevicesTreeViews.Vms.TreeVMAbstractOld;

namespace CyveNo.Device
{
    class DeviceMgr
    {
        /// <summary>
        /// Start time of the latest tree request, set by the Get*DeviceTree methods; callbacks
        /// subtract it from dtEnd for the console timing line. It is shared by every tree kind, so
        /// the printed duration is measured from whichever request set it last.
        /// </summary>
        public static DateTime dtBegin = new DateTime();
        static DateTime dtEnd = new DateTime();
        /// <summary>
        /// Re-entrancy guard for OnCloudRadioAllDeviceCallBack, which sets it on entry and clears
        /// it before each of its returns. The tree callbacks and DoRefreshLineState also clear it,
        /// so any of them can reopen the guard.
        /// </summary>
        static bool m_InRefreshAllDevice = false;

        //设备列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, DeviceItem> m_DeviceDict = new Dictionary<string, DeviceItem>();
        //设备组织树列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, OrganizationDeviceItem> m_DeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备列表-KeyValuePair<设备编码,DeviceItem>
        //人脸AI-AI视频
        static Dictionary<string, DeviceItem> m_FaceAIDeviceDict = new Dictionary<string, DeviceItem>();
        //设备组织树列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, OrganizationDeviceItem> m_FaceAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备列表-KeyValuePair<设备编码,DeviceItem>
        //车位AI
        static Dictionary<string, DeviceItem> m_CarAIDeviceDict = new Dictionary<string, DeviceItem>();
        //设备组织树列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, OrganizationDeviceItem> m_CarAIDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //设备列表-KeyValuePair<设备编码,DeviceItem>
        //智能巡航
        static Dictionary<string, DeviceItem> m_PatrolDeviceDict = new Dictionary<string, DeviceItem>();
        //设备组织树列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, OrganizationDeviceItem> m_PatrolDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        //天翼云播
        #region 天翼云播 m_CloudRadioDeviceDict

        //设备列表-KeyValuePair<设备编码,DeviceItem>
        //天翼云播
        static Dictionary<string, DeviceItem> m_CloudRadioDeviceDict = new Dictionary<string, DeviceItem>();
        //设备组织树列表-KeyValuePair<设备编码,DeviceItem>
        static Dictionary<string, OrganizationDeviceItem> m_CloudRadioDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        #endregion

        public static event Action DeviceTreeCleared;
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Only the cloud-radio tree and paged device-list responses are wired here. Both
            // callbacks accept pArg either as the bare response or as an object[] whose slot 0 is
            // the response.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetCloudRadioDeviceTree._ID, OnCloudRadioDeviceTreeCallBack);
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceListByPage._ID, OnCloudRadioAllDeviceCallBack);
        }

        //清空设备树资源
        public static void ClearDeviceTree()
        {
            // Both dictionaries are cleared together. Afterwards GetDevice, GetDeviceLineState and
            // the tree searches return null or false until the caches are filled again.
            m_DeviceDict.Clear();
            m_DeviceTreeDict.Clear();
        }

        //清空设备树资源-人脸AI
        public static void ClearFaceAIDeviceTree()
        {
            // An emptied tree makes the next GetFaceAIDeviceTree call go back to the server
            // instead of replaying the cache.
            m_FaceAIDeviceDict.Clear();
            m_FaceAIDeviceTreeDict.Clear();
        }

        //清空设备树资源-车位AI
        public static void ClearCarAIDeviceTree()
        {
            // Same effect for the car-AI set: the next GetCarAIDeviceTree sends a new request.
            m_CarAIDeviceDict.Clear();
            m_CarAIDeviceTreeDict.Clear();
        }

        //清空设备树资源-智能巡航
        public static void ClearPatrolDeviceTree()
        {
            // Clears the patrol set; GetAllOrganizationDeviceByPatrol then returns the same, now
            // empty, dictionary instance.
            m_PatrolDeviceDict.Clear();
            m_PatrolDeviceTreeDict.Clear();
        }

        //获取设备树列表
        public static void GetDeviceTree()
        {
        }

        //获取设备树列表
        public static void GetFaceAIDeviceTree()
        {
            // Cache hit: listeners get the live cached dictionary through the face-AI event and no
            // request is sent. Only an empty tree reaches the HTTP call below.
            if (m_FaceAIDeviceTreeDict != null && m_FaceAIDeviceTreeDict.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListByFaceAI, m_FaceAIDeviceTreeDict);
                //「他」有数据则无需请求后台，直接用之
                return;
            }
            // Timestamp used by the elapsed-time logging when the response is handled.
            dtBegin = DateTime.Now;
            var pd = new Dictionary<string, string>();
            // Capability 1 asks for face-capture devices, per the code list in the trailing
            // comment. groupId is sent as an empty value rather than left out.
            pd.Add("deviceCapability", "1");//设备能力 1人脸抓拍 2车位识别 3行人分析 4行为分析 5目标检测
            pd.Add("groupId", "");
            HttpMgr.SendPost(S_GetFaceAIDeviceTree._ID, S_GetFaceAIDeviceTree._URL, pd);
        }

        //获取设备树列表
        public static void GetCarAIDeviceTree()
        {
            // Same cache-or-request pattern as the face-AI tree, but it uses the car-AI event and
            // capability 2 below.
            if (m_CarAIDeviceTreeDict != null && m_CarAIDeviceTreeDict.Count >0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListByCarAI, m_CarAIDeviceTreeDict);
                //「他」有数据则无需请求后台，直接用之
                return;
            }
            dtBegin = DateTime.Now;
            var pd = new Dictionary<string, string>();
            pd.Add("deviceCapability", "2");//设备能力 1人脸抓拍 2车位识别 3行人分析 4行为分析 5目标检测
            pd.Add("groupId", "");
            HttpMgr.SendPost(S_GetCarAIDeviceTree._ID, S_GetCarAIDeviceTree._URL, pd);
        }

        /// <summary>
        /// 清空天翼云播默认节点数据
        /// </summary>
        public static void ClearCloudRadioDeviceTree()
        {
            // Emptying the tree makes GetCloudRadioDeviceTree fetch again. m_bHeadNode is not
            // touched here; GetCloudRadioDeviceTree resets it just before sending.
            m_CloudRadioDeviceDict.Clear();
            m_CloudRadioDeviceTreeDict.Clear();
        }

        //获取设备树列表
        public static void GetCloudRadioDeviceTree()
        {
            // Cache hit raises the same event that the top-level branch of
            // OnCloudRadioDeviceTreeCallBack raises, so listeners handle both paths alike.
            if (m_CloudRadioDeviceTreeDict != null && m_CloudRadioDeviceTreeDict.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCloudRadio, m_CloudRadioDeviceTreeDict);
                //「他」有数据则无需请求后台，直接用之
                return;
            }
            // Resetting the flag routes the next OnCloudRadioDeviceTreeCallBack into its top-level
            // branch. That branch rebuilds m_CloudRadioDeviceTreeDict when it meets a node with
            // pid 0.
            m_bHeadNode= false;
            dtBegin = DateTime.Now;
            var pd = new Dictionary<string, string>();
            //云AI技能类型：1-人脸抓拍，2-车位识别，3-行人分析，4-行为分析，5-目标检测
            pd.Add("aiAbilityType", "5");
            pd.Add("cusRegionId", "");//云区域ID
            //云类型 1-天翼云播，2-天翼目标存储，3-天翼目标告警
            pd.Add("cloudType", "1");
            // Sent as GET, while the face-AI and car-AI trees use POST. Init registers
            // OnCloudRadioDeviceTreeCallBack under this same _ID.
            HttpMgr.SendGet(S_GetCloudRadioDeviceTree._ID, S_GetCloudRadioDeviceTree._URL, pd);
        }

        /// <summary>
        /// Upsert into the cloud-radio device set: a repeated deviceCode replaces the earlier entry
        /// instead of throwing on a duplicate key. The stored value is a new DeviceItem holding
        /// only the fields CreateDeviceItem copies, so factoryId, fwVersion, picCloudStatus and the
        /// tree path fields set by the caller are not carried over, and later edits to the tree's
        /// item do not reach this entry.
        /// </summary>
        static void AddDeviceItemByCloudRadio(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_CloudRadioDeviceDict.ContainsKey(deviceItem.deviceCode))
                m_CloudRadioDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            else
                m_CloudRadioDeviceDict[deviceItem.deviceCode] = deviceItem;
        }

        /// <summary>
        /// Depth-first search for the key Id. At any level that contains it, that node's child
        /// dictionary is replaced by deviceTreeDict and the search does not go deeper under that
        /// match. Otherwise every sibling subtree is searched, because the loop never stops early.
        /// Example: the root holds A, A's children hold B, and Id is "B": the root lacks "B", so
        /// the call recurses into A's children and sets B.organizationDeviceModelListDict. An
        /// absent Id changes nothing.
        /// </summary>
        public static void InsertOrganizationDeviceItem(string Id,Dictionary<string, OrganizationDeviceItem> CloudRadioDeviceTreeDict, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            if (CloudRadioDeviceTreeDict.ContainsKey(Id))
            {
                CloudRadioDeviceTreeDict[Id].organizationDeviceModelListDict = deviceTreeDict;
            }
            else
            {
                foreach (var item in CloudRadioDeviceTreeDict)
                {
                    if (item.Value != null && item.Value.organizationDeviceModelListDict != null)
                        InsertOrganizationDeviceItem(Id, item.Value.organizationDeviceModelListDict, deviceTreeDict);
                }
            }
        }

        /// <summary>
        /// Null or empty child sets are ignored, so a response with no children leaves the existing
        /// node and its old children as they were.
        /// </summary>
        public static void AddOrganizationDeviceItem(string parentId, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                InsertOrganizationDeviceItem(parentId, m_CloudRadioDeviceTreeDict, deviceTreeDict);
            }
        }

        //获取所有设备组织树-天翼云播
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCloudRadio()
        {
            // Returns the live cache, not a copy; callers that change it change the cloud-radio
            // tree itself.
            return m_CloudRadioDeviceTreeDict;
        }

        public static void RefreshGroupDevice(string parentId, int treeNodeLevle)
        {

        }


        //刷新设备在线状态
        public static void RefreshDeviceLineState(string pDeviceCode)
        {
            // Looks only in the general m_DeviceDict, so a device known only to the AI, patrol or
            // cloud-radio sets is not refreshed.
            DeviceItem device = GetDevice(pDeviceCode);
            if (device != null)
                device.RefreshLineState("1");
        }

        /// <summary>
        /// Requests abilities at most until OnDeviceAbility fills voicePlayFlag: a non-blank flag
        /// means the device was already queried. The code is also passed as an extra argument,
        /// matching the hyDeviceCode that OnDeviceAbility reads from objects[1].
        /// </summary>
        public static void GetDeviceAbility(string pDeviceCode)
        {
             DeviceItem device = GetDevice(pDeviceCode);
            if (device != null && string.IsNullOrWhiteSpace(device.voicePlayFlag))
            {
                var pd = new Dictionary<string, string>();
                pd.Add("deviceCodes", pDeviceCode);
                HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, pd, pDeviceCode);
            }
        }

        public static void SetDeviceDirection(string pDeviceCode,int pDirection)
        {
            var pd = new Dictionary<string, string>();
            pd.Add("deviceCode", pDeviceCode);
            // featureJson is built by concatenation; for example, pDirection 1 gives
            // {'imageInversionFlag':1}.
            string valjson = "{'imageInversionFlag':"+ pDirection.ToString() + "}";
            pd.Add("featureJson", valjson);
            pd.Add("deviceType", "0");
            // The device code and direction travel with the request as extra arguments after the
            // form data.
            HttpMgr.SendPost(S_UpdateDeviceAbilitySwitch_Pro._ID, S_UpdateDeviceAbilitySwitch_Pro._URL, pd, pDeviceCode, pDirection);
        }

        /// <summary>
        /// A null code returns null without calling TryGetValue, which would throw on a null key;
        /// an unknown code also yields null.
        /// </summary>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            DeviceItem result = null;
            if (pDeviceCode != null)
                m_DeviceDict.TryGetValue(pDeviceCode, out result);
            return result;
        }

        //根据设备查询所属节点
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null)
        {
            // Depth-first search for the group node whose own deviceModelList contains
            // pDeviceCode. A node's child groups are searched before its own devices, so a match
            // deeper in the subtree wins. Omitting the dictionary searches the general tree; the
            // result is null when nothing matches.
            OrganizationDeviceItem treenode = null;
            if (keyValuePairs == null)
            {
                keyValuePairs = m_DeviceTreeDict;
            }
            foreach (var item in keyValuePairs.Values)
            {
                if (item.organizationDeviceModelListDict != null && item.organizationDeviceModelListDict.Count > 0 && treenode == null)
                {
                    treenode = GetOrganizationDeviceItemByDevice(pDeviceCode, item.organizationDeviceModelListDict);
                    if (treenode != null)
                    {
                        break;
                    }
                }

                if (item.deviceModelList != null && item.deviceModelList.Count > 0)
                {
                    // Any device with an equal code makes this node the result; the Count() call
                    // scans the whole list.
                    if (item.deviceModelList.Where(t => t.deviceCode == pDeviceCode).Count() > 0)
                    {
                        treenode = item;
                        break;
                    }
                }
            }
            return treenode;
        }

        //获取所有设备组织树
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice()
        {
            // Returns the live general tree; edits by callers affect the cache and what later
            // searches see.
            return m_DeviceTreeDict;
        }

        //获取所有设备组织树-人脸AI
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByFaceAI()
        {
            // Also returns the live face-AI tree that GetFaceAIDeviceTree replays on a cache hit.
            return m_FaceAIDeviceTreeDict;
        }

        //获取所有设备组织树-车位AI
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByCarAI()
        {
            return m_CarAIDeviceTreeDict;
        }

        //获取所有设备组织树-智能巡航
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDeviceByPatrol()
        {
            return m_PatrolDeviceTreeDict;
        }


        //获取所有设备
        public static Dictionary<string, DeviceItem> GetAllDeviceItem()
        {
            // Live flat dictionary that GetDevice and GetDeviceLineState read.
            return m_DeviceDict;
        }

        //获取所有设备-人脸AI
        public static Dictionary<string, DeviceItem> GetFaceAIAllDeviceItem()
        {
            return m_FaceAIDeviceDict;
        }

        //获取所有设备-车位AI
        public static Dictionary<string, DeviceItem> GetCarAIAllDeviceItem()
        {
            return m_CarAIDeviceDict;
        }

        private static void AddDeviceItem(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = CreateDeviceItem(netDataDeviceList);
            // Last write wins: a second item with the same deviceCode replaces the first, while
            // the keys stay unique.
            if (!m_DeviceDict.ContainsKey(deviceItem.deviceCode))
                m_DeviceDict.Add(deviceItem.deviceCode, deviceItem);
            else
                m_DeviceDict[deviceItem.deviceCode] = deviceItem;
        }

        private static void AddDeviceItemByFaceAI(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_FaceAIDeviceDict.ContainsKey(deviceItem.deviceCode))
                m_FaceAIDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            else
                m_FaceAIDeviceDict[deviceItem.deviceCode] = deviceItem;
        }

        private static void AddDeviceItemByCarAI(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_CarAIDeviceDict.ContainsKey(deviceItem.deviceCode))
                m_CarAIDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            else
                m_CarAIDeviceDict[deviceItem.deviceCode] = deviceItem;
        }

        private static void AddDeviceItemByPatrol(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = CreateDeviceItem(netDataDeviceList);
            if (!m_PatrolDeviceDict.ContainsKey(deviceItem.deviceCode))
                m_PatrolDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            else
                m_PatrolDeviceDict[deviceItem.deviceCode] = deviceItem;
        }

        /// <summary>
        /// Unlike the other overload, this one marks and returns the same instance instead of
        /// building a copy. It tags the item as a device node of the given tree type.
        /// </summary>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            netDataDeviceList.treeNodeType = EnumTreeNodeType.Device.GetHashCode();
            netDataDeviceList.treeType = treeType;

            return netDataDeviceList;
        }

        /// <summary>
        /// Builds a new DeviceItem from the listed response fields only and stores the device node
        /// type as the integer GetHashCode returns for that enum member. A null argument throws on
        /// the first property read.
        /// </summary>
        public static DeviceItem CreateDeviceItem(IModelDataHandle.ResponseModel.NetDataDeviceList netDataDeviceList)
        {
            var deviceItem = new DeviceItem
            {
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
                treeNodeType = EnumTreeNodeType.Device.GetHashCode()
            };
            return deviceItem;
        }
        //获取设备在线状态
        public static bool GetDeviceLineState(string pDeviceCode)
        {
            // An unknown or null code reports offline (false) instead of throwing.
            bool result = false;
            DeviceItem device = GetDevice(pDeviceCode);
            if (device == null)
                result = false;
            else
                result = device.onlineStatus;
            return result;
        }

        //根据groupId和treeNodeLevel来确定唯一节点
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId,int treeNodeLevel,Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            // Matches by groupId key only; treeNodeLevel is passed down the recursion but never
            // compared. A direct hit at this level is returned; otherwise each child dictionary is
            // searched depth-first and the first match wins.
            OrganizationDeviceItem treenode = null;
            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                deviceTreeDict.TryGetValue(groupId, out treenode);
            }

            if (treenode == null && deviceTreeDict != null)
            {
                foreach (var item in deviceTreeDict)
                {
                    // A child whose organizationDeviceModelListDict is null is covered by the null
                    // checks at the top of the recursive call, which then returns null.
                    treenode = GetOrganizationDeviceItem(groupId, treeNodeLevel, item.Value.organizationDeviceModelListDict);
                    if (treenode != null)
                        break;
                }
            }
            return treenode;
        }
        
        /// <summary>
        /// Logs response time against TreeVMAbstractOld's request timestamp. A null response clears
        /// the refresh guard and tells listeners to stop the loading indicator.
        /// </summary>
        private static void OnDeviceTreeCallBack(object pArg)
        {
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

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
                TreeVMAbstractOld.m_endTime = DateTime.Now;
                // id and name are still empty at this point, so these log lines carry only the
                // timings.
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

        /// <summary>
        /// Logs response time, and for a null response only clears the refresh guard; nothing else
        /// is done with the data.
        /// </summary>
        private static void OnAllDeviceCallBack(object pArg)
        {
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
        }

        //天翼云播-获取设备组织树列表

        public static bool m_bHeadNode = false;
        /// <summary>
        /// Handles one level of the cloud-radio group tree. pArg is either the bare response or
        /// object[]{response, parent id, parent node} for expanding a node. While m_bHeadNode is
        /// false, the data is treated as the top level and written into m_CloudRadioDeviceTreeDict.
        /// After a node with pid 0 has set the flag, later responses go under the given parent node
        /// instead.
        /// </summary>
        private static void OnCloudRadioDeviceTreeCallBack(object pArg)
        {
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

            // Unlike the data-null exit further down, this exit also raises DeviceTreeLoading
            // false.
            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            S_GetCloudRadioDeviceTree deviceTree = null;
            var newItem = new OrganizationDeviceItem();
            var Id = "";

            // In array form, slot 0 is the response, slot 1 the parent id and slot 2 the parent
            // node. The as casts turn a wrong type into null rather than throwing.
            object[] objects = pArg as object[];
            if (objects == null)
                deviceTree = pArg as S_GetCloudRadioDeviceTree;
            else
            {
                deviceTree = objects[0] as S_GetCloudRadioDeviceTree;
                Id = objects[1] as string;
                newItem = objects[2] as OrganizationDeviceItem;
            }
            if (deviceTree == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
            NetDataCommon.ShowNetMsg(deviceTree);

            deviceTree.at = NetDataPurpose.BackCall;
            TalleViaLogHelper.AddTalleViaLog(deviceTree, "60000", S_GetCloudRadioDeviceTree._URL);
            // A response without data clears the guard but raises no loading or notification
            // event.
            if (deviceTree == null || deviceTree.data == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }

            try
            {
                // Tree edits and events run inside the delegate handed to AsyncExecuteAppUIInvoke.
                // m_bHeadNode is read when that delegate runs.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("逐层获取业务树目录列表回调", () =>
                {
                    string id = "";
                    string name = string.Empty;
                    List<string> _newIds = new List<string>();

                    if (!m_bHeadNode)
                    {
                        foreach (var item in deviceTree.data)
                        {
                            var deviceItemTemp = new OrganizationDeviceItem();
                            deviceItemTemp.id = item.id.ToString();
                            deviceItemTemp.parentId = item.pid.ToString();
                            deviceItemTemp.name = item.name;
                            deviceItemTemp.treeType = "2";
                            deviceItemTemp.treeNodeLevel = item.level;
                            // The first item with pid 0 clears the old root and sets m_bHeadNode,
                            // so items added earlier in the same loop are dropped and the later
                            // ones refill the root. Example: data [{id 1, pid 0}, {id 2, pid 0}]
                            // clears once at id 1, leaving keys "1" and "2".
                            if (item.pid == 0 && !m_bHeadNode)
                            {
                                id = "0";
                                name = "天翼云播树顶级节点";
                                m_CloudRadioDeviceTreeDict.Clear();
                                m_bHeadNode = true;
                            }
                            deviceItemTemp.treeNodeType = EnumTreeNodeType.GroupDevice.GetHashCode();
                            // Only hasChild 1 marks children; 0 or any other value gives false.
                            deviceItemTemp.hasChildren = item.hasChild == 1 ? true : false;
                            deviceItemTemp.haveDevice = item.havDevice;
                            deviceItemTemp.regionCode = item.regionCode;
                            deviceItemTemp.aiAbilityType = 5;




                            // Keyed by the id string; a repeated id keeps the last item.
                            if (!m_CloudRadioDeviceTreeDict.ContainsKey(item.id.ToString()))
                                m_CloudRadioDeviceTreeDict.Add(item.id.ToString(), deviceItemTemp);
                            else
                                m_CloudRadioDeviceTreeDict[item.id.ToString()] = deviceItemTemp;
                            _newIds.Add(deviceItemTemp.id);
                        }
                        // Listeners receive the whole live root dictionary, through the same event
                        // as the cache hit in GetCloudRadioDeviceTree.
                        EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListByCloudRadio, m_CloudRadioDeviceTreeDict);
                    }
                    else
                    {
                        id = Id;
                        // A missing parent node in the expand case stops here and clears the
                        // guard, so nothing is grafted.
                        if (newItem == null)
                        {
                            m_InRefreshAllDevice = false;
                            return;
                        }

                        // Creates the child dictionary on first expansion so the children can be
                        // added to it.
                        if (newItem.organizationDeviceModelListDict == null)
                            newItem.organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
                        foreach (var item in deviceTree.data)
                        {
                            var deviceItemTemp = new OrganizationDeviceItem();
                            deviceItemTemp.id = item.id.ToString();
                            deviceItemTemp.parentId = item.pid.ToString();
                            deviceItemTemp.name = item.name;
                            deviceItemTemp.treeType = "2";
                            deviceItemTemp.treeNodeType = EnumTreeNodeType.GroupDevice.GetHashCode();
                            deviceItemTemp.hasChildren = item.hasChild == 1 ? true : false;
                            deviceItemTemp.haveDevice = item.havDevice;
                            deviceItemTemp.treeNodeLevel = item.level;
                            // Children inherit the parent's checked state, so expanding a checked
                            // group shows its subgroups checked.
                            deviceItemTemp.IsChecked = newItem.IsChecked;
                            deviceItemTemp.regionCode = item.regionCode;
                            deviceItemTemp.aiAbilityType = 5;


                            // Only a new key sets hasChildren; replacing an existing child leaves
                            // the flag as it was.
                            if (!newItem.organizationDeviceModelListDict.ContainsKey(item.id.ToString()))
                            {
                                if (newItem.hasChildren == false)
                                    newItem.hasChildren = true;

                                newItem.organizationDeviceModelListDict.Add(item.id.ToString(), deviceItemTemp);
                            }
                            else
                                newItem.organizationDeviceModelListDict[item.id.ToString()] = deviceItemTemp;
                            _newIds.Add(deviceItemTemp.id);
                        }

                        // Grafts the filled child dictionary under the node keyed Id in the
                        // cloud-radio tree, so the cache matches newItem even when newItem is a
                        // separate object from that node.
                        AddOrganizationDeviceItem(Id, newItem.organizationDeviceModelListDict);
                        // Listeners get the parent node with its children filled, not the root
                        // dictionary.
                        EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListByCloudRadio, newItem);
                    }
                    dtEnd = DateTime.Now;
                    TreeVMAbstractOld.m_endTime = DateTime.Now;
                    LogHelper.WriteLog("总耗时:" + name + ":" + m_endTime.Subtract(m_doubleClickTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");
                    Console.WriteLine(string.Format("节点ID：{0},节点名字:{1} 获取天翼云播区域或分组节点耗时：{2}秒", id, name, (dtEnd.Subtract(dtBegin).TotalSeconds)));
                });
            }
            catch (Exception ex)
            {
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取天翼云播设备组织树区域数据回调发生异常！" + ex.ToString(), LogType.ERROR, "", "");
            }
        }

        //天翼云播-获取设备组织树下设备列表
        private static void OnCloudRadioAllDeviceCallBack(object pArg)
        {
            // While the guard is set, a response arriving during processing is dropped, not
            // queued. Every later return and the end of the method clear it.
            if (m_InRefreshAllDevice == true)
                return;
            m_InRefreshAllDevice = true;
            // true replaces the group's device list, as for the first page; false appends a
            // further page and reports only the new devices. It stays true for the bare response
            // or a two-slot array.
            bool IsResetData = true;
            TreeVMAbstractOld.m_responDataTime = DateTime.Now;
            //耗时打印日志
            LogHelper.WriteLog("接口响应耗时:" + m_responDataTime.Subtract(m_requestDataTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");

            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }
            S_GetDeviceListByPage s_DeviceList = null;
            OrganizationDeviceItem organizationDeviceItem = null;
            OrganizationDeviceItem newItemTemp = null;
            object[] objects = pArg as object[];
            if (objects == null)
                s_DeviceList = pArg as S_GetDeviceListByPage;
            else
            {
                s_DeviceList = objects[0] as S_GetDeviceListByPage;
                organizationDeviceItem = objects[1] as OrganizationDeviceItem;
                
                if (objects != null && objects.Length >= 3)
                {
                    // The unboxing cast throws InvalidCastException if slot 2 holds anything other
                    // than a bool.
                    IsResetData = (bool)objects[2];
                }
            }
            // Without a parsed response, the loading indicator is stopped and a network-error
            // event names the group id, or null when no group was sent.
            if (s_DeviceList == null)
            {
                m_InRefreshAllDevice = false;
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, organizationDeviceItem?.id);
                return;
            }
            // A non-zero code shows a message box for -1 and the general network message
            // otherwise, but processing goes on. An error response without device data is then
            // stopped by the data check below.
            if (s_DeviceList.code != 0)
            {
                if (s_DeviceList.code == -1)
                {
                    MessageBox_Ext.Show(s_DeviceList.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(pArg);
                }
            }

            s_DeviceList.at = NetDataPurpose.BackCall;
            TalleViaLogHelper.AddTalleViaLog(s_DeviceList, "60000", S_GetDeviceListByPage._URL);
            if (s_DeviceList == null || s_DeviceList == null || s_DeviceList.data == null || s_DeviceList.data.deviceList == null)
            {
                m_InRefreshAllDevice = false;
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForRadioCloud, organizationDeviceItem?.id);
                return;
            }
            //需要更新的分组节点未找到
            if (organizationDeviceItem == null)
            {
                // With no target group the page cannot be attached, so only the loading indicator
                // is cleared and no error event is raised.
                m_InRefreshAllDevice = false;
                //通知上层取消loading效果
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("添加设备弹窗-加载我的设备下级数据", () =>
            {
                // A page of 50 or more devices counts as full and shows the load-more entry: 50
                // items set it true, 49 set it false. If any link in the null-conditional chain is
                // null, the comparison is false.
                organizationDeviceItem.IsShowLoadMore = s_DeviceList?.data?.deviceList?.Count() >= 50;
                if (IsResetData)
                {
                    organizationDeviceItem.deviceModelList = new List<DeviceItem>();
                }
                else
                {
                    // In append mode the group keeps its existing list, while newItemTemp gathers
                    // just this page and carries the load-more flag, so listeners can add only the
                    // new rows.
                    newItemTemp = new OrganizationDeviceItem();
                    newItemTemp.deviceModelList = new List<DeviceItem>();
                    //【主要在于完成 查看更多 功能】
                    newItemTemp.IsShowLoadMore = organizationDeviceItem.IsShowLoadMore;
                }


                if (s_DeviceList.data.deviceList != null)
                {
                    // Only non-empty pages advance LastPageIndex; an empty page leaves it
                    // unchanged.
                    if (s_DeviceList.data.deviceList.Count > 0)
                        organizationDeviceItem.LastPageIndex++;
                    foreach (var item in s_DeviceList.data.deviceList)
                    {
                        var deviceItemTemp = new DeviceItem();
                        deviceItemTemp.deviceCode = item.deviceCode;
                        // Trim throws if the server sends a null deviceName.
                        deviceItemTemp.deviceName = item.deviceName.Trim();
                        deviceItemTemp.deviceModel = item.deviceModel;
                        deviceItemTemp.latitude = item.latitude;//纬度
                        deviceItemTemp.location = item.location;//点位
                        deviceItemTemp.longitude = item.longitude;//经度
                        deviceItemTemp.factoryId = item.factoryId;//厂商标识
                        deviceItemTemp.cloudStatus = item.cloudStatus;
                        deviceItemTemp.picCloudStatus = item.picCloudStatus;
                        deviceItemTemp.bandStatus = item.bandStatus;
                        deviceItemTemp.onlineStatus = item.onlineStatus;//是否在线：1-在线，0-离线
                        deviceItemTemp.deviceSource = item.deviceSource;
                        deviceItemTemp.fwVersion = item.fwVersion;
                        deviceItemTemp.treeNodeType = EnumTreeNodeType.Device.GetHashCode();
                        // Places the device one level under its group and extends the id path with
                        // the group's id. For example, group "7" with TopIdPath ",3" gives ",3,7".
                        // TopIdPathName appends the device's own name rather than the group's.
                        deviceItemTemp.treeNodeLevel = organizationDeviceItem.treeNodeLevel + 1;
                        deviceItemTemp.parentId = organizationDeviceItem.id;
                        deviceItemTemp.TopIdPath = organizationDeviceItem.TopIdPath + "," + organizationDeviceItem.id;
                        deviceItemTemp.TopIdPathName = organizationDeviceItem.TopIdPathName + "," + deviceItemTemp.deviceName;

                        // Devices inherit the group's checked state, as child groups do in the
                        // tree callback.
                        deviceItemTemp.IsChecked = organizationDeviceItem.IsChecked;

                        organizationDeviceItem.deviceModelList.Add(deviceItemTemp);
                        // Also upserts a copy into the cloud-radio device dictionary, keyed by
                        // deviceCode.
                        AddDeviceItemByCloudRadio(deviceItemTemp);

                        //用于「查看更多」
                        if (!IsResetData)
                            newItemTemp.deviceModelList.Add(deviceItemTemp);

                    }

                }
                // Any device makes the group expandable; the flag is never cleared here.
                if (organizationDeviceItem.deviceModelList.Count > 0)
                    organizationDeviceItem.hasChildren = true;

                // Both the group and the append holder record the page number the server returned.
                organizationDeviceItem.PageIndex = s_DeviceList.data.pageNo;
                if (newItemTemp != null)
                    newItemTemp.PageIndex = s_DeviceList.data.pageNo;
                // A first-page response with no devices raises no event.
                if (IsResetData && s_DeviceList?.data?.deviceList.Count < 1)
                {
                    return;
                }
                // Append mode with an empty page sends just the group id. A non-empty append sends
                // newItemTemp, and reset mode, where newItemTemp is null, falls through to send
                // the whole group node.
                if (newItemTemp?.deviceModelList?.Count == 0)
                {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem.id);
                    return;
                }
                else if (!IsResetData)
                {
                    EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, newItemTemp);
                    return;
                }
                EventMgr.TriggerEvent(EventId.NotifyGetDeviceListByCloudRadio, organizationDeviceItem);
                return;
            });
            
            dtEnd = DateTime.Now;
            TreeVMAbstractOld.m_endTime = DateTime.Now;
            // organizationDeviceItem cannot be null here, because the null case returned earlier.
            LogHelper.WriteLog("总耗时:" + organizationDeviceItem.name + ":" + m_endTime.Subtract(m_doubleClickTime).TotalSeconds.ToString() + "秒", LogType.INFO, "", "");
            Console.WriteLine(string.Format("节点Id：{0} 获取天翼云播设备列表耗时：{1}秒", organizationDeviceItem.id, (dtEnd.Subtract(dtBegin).TotalSeconds)));
            // Clears the guard so the next device page response is processed.
            m_InRefreshAllDevice = false;
        }

        //循环ping设备状态
        static async void DoRefreshLineState()
        {
            // The loop runs over a snapshot array of m_DeviceDict values, not the live dictionary.
            // Each device is refreshed in turn with a 20 ms pause, so 100 devices take at least 2
            // seconds, and then the refresh guard is cleared.
            AsyncExecuteHelper.CreateTask("刷新设备状态", () =>
            {
                DeviceItem[] copyArray = new DeviceItem[m_DeviceDict.Count];
                m_DeviceDict.Values.CopyTo(copyArray, 0);
                foreach (DeviceItem device in copyArray)
                {
                    if (device != null)
                    {
                        device.RefreshLineState("1");
                        System.Threading.Thread.Sleep(20);
                    }
                }
                m_InRefreshAllDevice = false;
            });
        }

        //获取设备在线状态回调
        private static void OnDeviceLineStateCallBack(object pArg)
        {
            if (pArg == null) return;
            //[0]IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro;[1]deviceCode
            object[] objects = pArg as object[];
            IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro result = objects[0] as IModelDataHandle.NetData.AlroRen.S_DeviceState_Pro;
            string deviceCode = objects[1] as string;

            //是否在线：1-在线，0-离线
            string stateStr = result.onlineStatus ? "1" : "0";
            result.at = NetDataPurpose.BackCall;
            TalleViaLogHelper.AddTalleViaLog(result, "30001", S_DeviceState_Pro._URL, "", deviceCode);
            // Only devices in the general m_DeviceDict are updated; an unknown code is logged as
            // an error and dropped.
            DeviceItem device = GetDevice(deviceCode);
            if (device == null)
            {
                LogHelper.WriteLog("DeviecItem is null, deviceCode:" + deviceCode, LogType.ERROR, "", "");
                return;
            }
            // The bool goes to "1" or "0" and back, so onlineStatus ends up equal to
            // result.onlineStatus. DeviceLineState then carries the updated device.
            device.onlineStatus = stateStr == "1" ? true : false;
            EventMgr.TriggerEvent(EventId.DeviceLineState, device);
        }

        //获取设备能力回调
        private static void OnDeviceAbility(object pArg)
        {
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
                // Every entry in deviceList is written onto the same device named by hyDeviceCode,
                // so with several entries the last one's values remain and a log entry is added
                // per entry.
                foreach (var item in result.deviceList)
                {
                    DeviceItem device = GetDevice(hyDeviceCode);
                    if (device != null)
                    {
                        // A non-blank voicePlayFlag from the server is what stops GetDeviceAbility
                        // from asking again for this device.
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

        /// <summary>
        /// Keeps the list free of duplicates by adding only when absent and removing only when
        /// present; it returns the live list. With the default deviceCode, the empty string itself
        /// is added or removed.
        /// </summary>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "")
        {
            if (isAdd)
            {
                if (!IsPlayingDevice.Contains(deviceCode))
                {
                    IsPlayingDevice.Add(deviceCode);
                }
            }
            else
            {
                if (IsPlayingDevice.Contains(deviceCode))
                {
                    IsPlayingDevice.Remove(deviceCode);
                }
            }
            return IsPlayingDevice;
        }


        /// <summary>
        /// SetPlayList(List&lt;string&gt;) replaces this field, so a caller still holding a list
        /// returned earlier by GetPlayList or SetPlayingDeviceList keeps the old instance.
        /// </summary>
        static List<string> IsPlayingDevice = new List<string>();
        public static void SetPlayList()
        {
            // Starts the playing-device query, then assigns as NotifyPlayingDeviceListHandler the
            // SetPlayList overload that matches the handler's delegate type.
            SquaredAction.GetPlayingDeviceList();
            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }
        public static void SetPlayList(List<string> input)
        {
            // Stores the given reference, not a copy; a null input makes later Contains calls in
            // SetPlayingDeviceList throw.
            IsPlayingDevice = input;
        }
        public static List<string> GetPlayList()
        {
            return IsPlayingDevice;
        }

        //给设备树节点设置是否展开标识
        public static void SetCurrentItemHasExpandStauts(string groupId,int treeNodeLevel, bool hasExpand)
        {
            // Searches only the general tree; a groupId that is not found leaves every node
            // unchanged.
            OrganizationDeviceItem treenode = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
            if (treenode != null)
            {
                treenode.hasExpand = hasExpand;
            }

        }
        /// <summary>
        /// 根据类型给设备树节点设置是否展开标识
        /// </summary>
        /// <param name="treeType">1通用树，2天翼播放</param>
        /// <param name="groupId"></param>
        /// <param name="treeNodeLevel"></param>
        /// <param name="hasExpand"></param>
        public static void SetCurrentItemHasExpandStauts(string treeType, string groupId, int treeNodeLevel, bool hasExpand)
        {
            OrganizationDeviceItem treenode = null;
            // Tree type "1" searches the general tree; "2" and any other value find no node, so
            // nothing is marked.
            switch (treeType)
            {
                case "1":
                    treenode = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
                    break;
                case "2":
                    break;
            }
            if (treenode != null)
            {
                treenode.hasExpand = hasExpand;
            }
        }


    }
}
