/*
 * Keeps a static in-memory cache of the user's device groups and their devices, filled from HTTP
 * responses that arrive as events. Init must run first so the response IDs reach the callbacks
 * here; requests go out through HttpMgr.SendPost and are answered by the group-list, per-group
 * device-list, ability and permission callbacks. The group dictionary is the shared state: the
 * list callback rebuilds it, the device-list callback stores raw device models on each group, and
 * GetMyGroupDeviceItem turns those models into cached DeviceItem objects that the ability and
 * permission callbacks update in place. Results reach other code through EventMgr events.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Configuration;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;
using DrareTra.Event;
using CyveNo.Device;
namespace CyveNo
{
    /// 我的分组
    public class GroupDataMgr
    {
        /// <summary>
        /// Holds 32 until Init runs; after that it holds the configured value or 32 again.
        /// </summary>
        public static int g_MaxGroupCount = 32;
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Each response ID is bound to its callback here, so a request sent before Init runs
            // has no handler in this class.
            EventMgr.AddListener(S_MyGroupTree._ID, new EventCallBack(QueryGroupInfoListCallBack));
            EventMgr.AddListener(S_MyGroupDeviceList._ID, new EventCallBack(QueryGroupDeviceInfoCallBack));
           
            EventMgr.AddListener(S_GetDeviceAbility._ID, new EventCallBack(OnDeviceAbility));
            EventMgr.AddListener(S_GetGDDeviceAbility._ID, new EventCallBack(OnGDDeviceAbility));
            EventMgr.AddListener(S_QryDevicePer._ID, new EventCallBack(OnQryDevicePer));

            // The listeners are registered before this block, so a bad config value cannot stop
            // them from being added.
            try
            {
                // A missing key keeps the default of 32. Text that is not an integer or that
                // overflows also falls back to 32 through the catch.
                g_MaxGroupCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxGroupCount"] ?? "32");
            }
            catch
            {
                g_MaxGroupCount = 32;
            }
        }

        /// <summary>
        /// Empties both caches; group lookups return null until a new group-list response arrives.
        /// </summary>
        public static void ClearMyGroupData()
        {
            m_DicMyGroupDataList.Clear();
            
            m_NetDataFeatureSetDict.Clear();
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by the caller change the shared
        /// cache.
        /// </summary>
        public static Dictionary<string, MyGroupItem> GetAllMyGroupDataList()
        {
            return m_DicMyGroupDataList;
        }
        /// <summary>
        /// 获取所有的MyGroup信息
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<MyGroupItem> GetMyGroupDataList()
        {
            // Builds a new collection on each call, in the dictionary's enumeration order; the
            // collection is separate, but the MyGroupItem objects are the same instances held in
            // the cache.
            ObservableCollection<MyGroupItem> temp = new ObservableCollection<MyGroupItem>();

            foreach (MyGroupItem myGroup in m_DicMyGroupDataList.Values)
            {
                temp.Add(myGroup);
            }

            return temp;
        }

        /// <summary>
        /// 根据分组Id获取对应分组的树Item
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static MyGroupItem GetMyGroupDataByGroupId(string groupId)
        {
            MyGroupItem item = null;
            // A missing id leaves item null; a null groupId makes TryGetValue throw
            // ArgumentNullException.
            m_DicMyGroupDataList.TryGetValue(groupId, out item);

            return item;
        }

        /// <summary>
        /// 根据分组Id设置对应节点的展开状态
        /// </summary>
        /// <param name="groupId">分组Id</param>
        /// <param name="hasExpand">状态</param>
        public static void SetCurrentItemHasExpandStauts(string groupId, bool hasExpand)
        {
            MyGroupItem item = GetMyGroupDataByGroupId(groupId);
            // An unknown group id is ignored.
            if (item != null)
            {
                item.hasExpand = hasExpand;
            }
        }

        public static void RefreshAllMyGroupData()
        {
            // The cache is emptied before the request, so until QueryGroupInfoListCallBack runs
            // every group lookup returns null.
            m_DicMyGroupDataList.Clear();

            HttpMgr.SendPost(S_MyGroupTree._ID, S_MyGroupTree._URL, "");
        }
        /// <summary>
        /// 获取分组信息
        /// </summary>
        public static void GetAllMyGroupData()
        {
            // A filled cache is answered at once with NotifyGetAllMyGroupData, while an empty one
            // is answered later by the callback with NotifyMyGroupDataToCtl, so listeners must
            // handle both events.
            if (m_DicMyGroupDataList != null && m_DicMyGroupDataList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllMyGroupData, m_DicMyGroupDataList);
            }
            else
            {
                HttpMgr.SendPost(S_MyGroupTree._ID, S_MyGroupTree._URL, "");
            }
        }

        /// <summary>
        /// Finds the device in the cached groups and returns its DeviceItem, building it from the
        /// stored model on the first lookup and caching it on that group; later lookups refresh the
        /// same instance, so references held elsewhere see the new values.
        /// </summary>
        public static DeviceItem GetMyGroupDeviceItem(string pDeviceCode)
        {
            DeviceItem deviceItem = null;

            // Groups only exist after a group-list response, so before that every lookup returns
            // null.
            if (m_DicMyGroupDataList == null || m_DicMyGroupDataList.Count <= 0)
            {
                return deviceItem;
            }

            foreach (MyGroupItem groupItem in m_DicMyGroupDataList.Values)
            {
                if (groupItem.myGroupDeviceModelList == null || groupItem.myGroupDeviceModelList.Count <= 0)
                {
                    continue;
                }

                // SingleOrDefault throws InvalidOperationException if one group holds two models
                // with the same device code.
                NetDataDeviceList netDataDeviceList = groupItem.myGroupDeviceModelList.SingleOrDefault(t => t.deviceCode == pDeviceCode);
                if (netDataDeviceList == null)
                {
                    continue;
                }

                if (groupItem.myGroupDeviceItemList == null)
                {
                    groupItem.myGroupDeviceItemList = new List<DeviceItem>();
                }

                deviceItem = groupItem.myGroupDeviceItemList.FirstOrDefault(p => p.deviceCode == pDeviceCode);
                if (deviceItem == null)
                {
                    // The new item is stored on the group so the next lookup reuses it, letting
                    // the ability callbacks write into the object the rest of the code holds.
                    deviceItem = CreateDeviceItem(netDataDeviceList, "4");
                    groupItem.myGroupDeviceItemList.Add(deviceItem);
                }
                else
                {
                    CreateDeviceItem(netDataDeviceList, "4", deviceItem);
                }

                // Stops at the first group containing the device, so a device in several groups is
                // resolved through whichever group the dictionary enumerates first.
                break;
            }

            return deviceItem;
        }

        public static void GetDeviceAbility(string pDeviceCode)
        {
            DeviceItem deviceItem = GetMyGroupDeviceItem(pDeviceCode);
            // voicePlayFlag stays blank until an ability response is applied, so this gate sends
            // at most one request per cached item once an answer has arrived.
            if (deviceItem != null && string.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
            {
                Dictionary<string, string> textParam = new Dictionary<string, string>();
                textParam.Add("deviceCode", pDeviceCode);

                // The device code passed as the extra argument comes back as element 1 of the
                // callback's object array, because the ability response itself carries no device
                // code.
                HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, textParam, pDeviceCode);
            }
        }

        public static void GetGDDeviceAbility(string pDeviceCode)
        {
            DeviceItem deviceItem = GetMyGroupDeviceItem(pDeviceCode);
            if (deviceItem != null && string.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
            {
                Dictionary<string, string> textParam = new Dictionary<string, string>();
                textParam.Add("deviceCode", pDeviceCode);
                // Same request as GetDeviceAbility with an extra type field, answered through
                // OnGDDeviceAbility.
                textParam.Add("type", "2");

                HttpMgr.SendPost(S_GetGDDeviceAbility._ID, S_GetGDDeviceAbility._URL, textParam, pDeviceCode);
            }
        }

        /// <summary>
        /// 查询级联权限信息
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void GetDeviceCascadingPermission(string pDeviceCode)
        {
            DeviceItem deviceItem = GetMyGroupDeviceItem(pDeviceCode);
            // Uses the same voicePlayFlag gate as the ability queries, so once ability data is
            // loaded the permission query is no longer sent.
            if (deviceItem != null && string.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
            {
                Dictionary<string, string> textParam = new Dictionary<string, string>();
                textParam.Add("deviceCode", pDeviceCode);

                // No extra argument is passed here; OnQryDevicePer receives the response object
                // itself and reads the device code from its data.
                HttpMgr.SendPost(S_QryDevicePer._ID, S_QryDevicePer._URL, textParam);
            }
        }

        /// <summary>
        /// Copies the list fields onto a new item or onto the given one; fields set by the ability
        /// and permission callbacks are not touched, so refreshing an existing item keeps them.
        /// </summary>
        public static DeviceItem CreateDeviceItem(NetDataDeviceList netDataDeviceList, string treeType, DeviceItem deviceItem = null)
        {
            if (deviceItem == null)
            {
                deviceItem = new DeviceItem();
            }
            deviceItem.deviceCode = netDataDeviceList.deviceCode;
            deviceItem.deviceName = netDataDeviceList.deviceName;
            deviceItem.deviceModel = netDataDeviceList.deviceModel;
            deviceItem.longitude = netDataDeviceList.longitude;
            deviceItem.latitude = netDataDeviceList.latitude;
            deviceItem.waterMark = netDataDeviceList.waterMark;
            deviceItem.location = netDataDeviceList.location;
            deviceItem.onlineStatus = netDataDeviceList.onlineStatus;
            deviceItem.cloudStatus = netDataDeviceList.cloudStatus;
            deviceItem.deviceSource = netDataDeviceList.deviceSource;
            deviceItem.fwVersion = netDataDeviceList.fwVersion;
            // Tree node type is always 3 for items built here, whatever treeType is passed.
            deviceItem.treeNodeType = 3;
            deviceItem.treeType = treeType;
            //新增sourceTypeFlag参数
            deviceItem.sourceTypeFlag = netDataDeviceList.sourceTypeFlag;
            return deviceItem;
        }

        private static void OnDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The response comes as an object array: element 0 is the response, element 1 the
            // device code given at the request.
            object[] param = pArg as object[];
            if (param == null)
            {
                return;
            }

            S_GetDeviceAbility netData = param[0] as S_GetDeviceAbility;
            string deviceCode = param[1] as string;

            if (netData == null)
            {
                return;
            }

            if (netData.deviceList != null && netData.deviceList.Count > 0)
            {
                foreach (NetDataDeviceAbility deviceAbility in netData.deviceList)
                {
                    // Every entry resolves to the same device code, so when the list has several
                    // entries the last one's values are the ones kept.
                    var deviceItem = GetMyGroupDeviceItem(deviceCode);
                    if (deviceItem == null)
                    {
                        continue;
                    }
                    deviceItem.voicePlayFlag = deviceAbility.voicePlayFlag;
                    deviceItem.deviceVersion = deviceAbility.deviceVersion;
                    deviceItem.ptzAbility = deviceAbility.ptzAbility;
                    deviceItem.zoomFlag = deviceAbility.zoomFlag;
                    deviceItem.focalFlag = deviceAbility.focalFlag;
                    deviceItem.sdkVersion = deviceAbility.sdkVersion;
                    deviceItem.deviceStatus = deviceAbility.deviceStatus;
                    deviceItem.channelAbility = deviceAbility.channelAbility;

                    TalleViaLogHelper.AddTalleViaLog(netData, "30001", S_GetDeviceAbility._URL, "", deviceCode, null);
                }
            }

            // Any ability data is applied before this check, so a 10002 response with a device
            // list still updates the item and then shows the message.
            if (netData.code == 10002)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false));
                return;
            }
        }

        private static void OnGDDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            object[] param = pArg as object[];
            if (param == null)
            {
                return;
            }

            S_GetGDDeviceAbility netData = param[0] as S_GetGDDeviceAbility;
            string deviceCode = param[1] as string;

            if (netData == null)
            {
                return;
            }

            if (netData.data != null)
            {
                // Unlike OnDeviceAbility, data is read as one object, and deviceStatus is not set
                // on this path.
                var deviceItem = GetMyGroupDeviceItem(deviceCode);
                if (deviceItem == null)
                {
                    return;
                }
                deviceItem.voicePlayFlag = netData.data.cameraInfo.voiceBroadcast;
                deviceItem.deviceVersion = netData.data.deviceInfo.deviceVersion;
                deviceItem.ptzAbility = netData.data.cameraInfo.ptzInfo.panAbility;
                deviceItem.focalFlag = netData.data.cameraInfo.ptzInfo.zoomAbility;
                deviceItem.zoomFlag = netData.data.cameraInfo.ptzInfo.tiltAbility;
                deviceItem.sdkVersion = netData.data.deviceInfo.sdkVersion;
                deviceItem.channelAbility = netData.data.cameraInfo.channelAbility;
            }

            if (netData.code == 10002)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_GetGDDeviceAbility！" + JsonHelper.JsonSerializerByObj(netData, false));
                return;
            }
        }

        private static void OnQryDevicePer(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // This response arrives as the bare response object, not as an object array, since the
            // request passed no extra argument.
            S_QryDevicePer netData = pArg as S_QryDevicePer;

            if (netData == null)
            {
                return;
            }

            if (netData.code == 0)
            {
                var deviceItem = GetMyGroupDeviceItem(netData.data.deviceCode);
                if (deviceItem == null)
                {
                    return;
                }

                // Each flag is true unless the value is exactly "0": "0" gives false, while "1",
                // any other text or null gives true.
                deviceItem.PreviewPictureEnable = netData.data.livePer != "0";
                deviceItem.PlaybackPictureEnable = netData.data.backSeePer != "0";
                deviceItem.VolumeEnable = netData.data.voicePer != "0";
                deviceItem.WarnMsgEnable = netData.data.warnInfoPer != "0";
                deviceItem.AiSettingEnable = netData.data.aiServicePer != "0";

                // Convert.ToInt32 turns a null source into 0 and throws FormatException for
                // non-numeric text.
                deviceItem.DeviceCascadingPermissionSource = Convert.ToInt32(netData.data.source);
                return;
            }

            if (netData.code == 10002)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false));
                return;
            }

            // Codes other than 0 and 10002 are only logged, with no message shown to the user.
            LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false));
        }

        /// <summary>
        /// 获取特征集
        /// </summary>
        /// <param name="pDevice"></param>
        /// <returns></returns>
        public static NetDataFeatureSet GetFeatureSet(string pDevice)
        {

            NetDataFeatureSet featureSet = null;
            if (string.IsNullOrEmpty(pDevice))
            {
                return featureSet;
            }
            m_NetDataFeatureSetDict.TryGetValue(pDevice, out featureSet);
            return featureSet;
        }

        /// <summary>
        /// 获取我的分组列表网络回调方法
        /// </summary>
        /// <param name="pArg"></param>
        private static void QueryGroupInfoListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_MyGroupTree netData = pArg as S_MyGroupTree;
            // Logs the response before the null check, so a response of another type is logged as
            // null.
            TalleViaLogHelper.AddTalleViaLog(netData, "70000", S_MyGroupTree._URL, "", "", null);

            // The cache is emptied before the result is checked, so a failed or mistyped response
            // leaves no groups cached.
            m_DicMyGroupDataList.Clear();

            if (netData == null)
            {
                return;
            }

            if (netData.code == 0)
            {
                foreach (NetDataMyGroupListModel netDataMyGroupListModel in netData.data)
                {
                    MyGroupItem myGroupDataItem = new MyGroupItem();
                    myGroupDataItem.groupId = netDataMyGroupListModel.groupId.ToString();
                    myGroupDataItem.groupName = netDataMyGroupListModel.groupName;
                    myGroupDataItem.deviceCount = netDataMyGroupListModel.deviceCount;

                    // Dictionary.Add throws ArgumentException if the response holds the same group
                    // id twice.
                    m_DicMyGroupDataList.Add(myGroupDataItem.groupId.ToString(), myGroupDataItem);
                }

                EventMgr.TriggerEvent(EventId.NotifyMyGroupDataToCtl, m_DicMyGroupDataList);
            }
            else
            {
                NetDataCommon.ShowNetMsg(pArg);
                LogHelper.WriteLog("查询自定义分组列表信息失败！" + netData.msg);
                // On failure the group event is not raised; DeviceTreeLoading with false is raised
                // instead.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            }
        }

        /// <summary>
        /// 获取MyGroup数据回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void GetGroupDeviceInfoCallBack(object pArg)
        {

            // Sends one device-list request per group id key in the dictionary it receives.
            var groupDataItemDic = pArg as Dictionary<string, MyGroupItem>;
            var keys = groupDataItemDic.Keys;
            foreach (string key in keys)
            {
                RefreshGroupDeviceInfo(key);
            }
        }

        /// <summary>
        /// 刷新指定分组的设备数据
        /// </summary>
        /// <param name="groupId"></param>
        public static void RefreshGroupDeviceInfo(string groupId)
        {
            Dictionary<string, string> textParam = new Dictionary<string, string>();
            textParam.Add("groupId", groupId);

            // The group id passed as the extra argument comes back as element 1 of the callback's
            // object array, which is how the response is matched to its group.
            HttpMgr.SendPost(S_MyGroupDeviceList._ID, S_MyGroupDeviceList._URL, textParam, groupId);
        }

        /// <summary>
        /// 查询分组的设备信息的网络回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void QueryGroupDeviceInfoCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            object[] param = pArg as object[];
            S_MyGroupDeviceList netData = param[0] as S_MyGroupDeviceList;
            LogHelper.WriteLog("获取我的分组的设备列表数据: " + JsonHelper.JsonSerializerByObj(netData, false), LogType.INFO);
            TalleViaLogHelper.AddTalleViaLog(netData, "70000", S_MyGroupDeviceList._URL, "", "", null);

            // Element 1 is the group id from the request; an optional element 2 is a keyword that
            // changes which events are raised.
            string groupId = param[1].ToString();
            string hasExpandKeyWord = "";
            
            if (param.Length > 2)
            {
                hasExpandKeyWord = param[2].ToString();
            }
            MyGroupItem groupItem = null;
            // An id no longer in the cache leaves groupItem null, and the events below are still
            // raised with null.
            m_DicMyGroupDataList.TryGetValue(groupId, out groupItem);

            if (netData.code == 0)
            {
                if (netData.data != null && netData.data.Count > 0)
                {
                    if (groupItem != null)
                    {
                        groupItem.hasChildren = true;
                        // The raw model list is replaced on each response, but
                        // myGroupDeviceItemList is kept, so existing DeviceItems are refreshed
                        // from the new models on their next lookup.
                        groupItem.myGroupDeviceModelList = new List<NetDataDeviceList>();
                        foreach (NetDataDeviceList deviceModel in netData.data)
                        {
                            // Device names are trimmed before storing, so names copied by
                            // CreateDeviceItem have no surrounding whitespace.
                            deviceModel.deviceName = deviceModel.deviceName.Trim();
                            groupItem.myGroupDeviceModelList.Add(deviceModel);
                        }
                    }
                }
                else
                {
                    // An empty list leaves the group's previous models and hasChildren value in
                    // place.
                    MessageBox_Ext.Show("查询不到该分组下的设备列表数据");
                }
                
                EventMgr.TriggerEvent(EventId.NotifyPatrolMyGroupData, groupItem);

                // The patrol event is always raised on success; the keyword "PatrolGroup" only
                // stops the tree event.
                if (hasExpandKeyWord != "PatrolGroup")
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDeviceDataToCtl, groupItem);
            }
            else
            {
                //查询auth无设备要进行表情修改，所以需要发送数据消息
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDeviceDataToCtl, groupItem);

                // Code 10001 is logged without showing a message; every other failure code is both
                // shown and logged.
                if (netData.code != 10001)
                {
                    NetDataCommon.ShowNetMsg(netData);
                }
                LogHelper.WriteLog("groupId = " + groupId + "查询自定义分组设备信息失败！Code: " + netData.code + " Msg: " + netData.msg);
            }
        }

        /// <summary>
        /// Keyed by the group id string from the group-list response; only
        /// QueryGroupInfoListCallBack adds entries, and every method here reads it.
        /// </summary>
        private static Dictionary<string, MyGroupItem> m_DicMyGroupDataList = new Dictionary<string, MyGroupItem>();
        /// <summary>
        /// 设备特征集字典表
        /// </summary>
        private static Dictionary<string, NetDataFeatureSet> m_NetDataFeatureSetDict = new Dictionary<string, NetDataFeatureSet>();
    }

    /// <summary>
    /// 设备树组
    /// </summary>
    public class MyGroupItem
    {
        /// <summary>
        /// 区域code
        /// </summary>
        public string regionCode;
        /// <summary>
        /// 组id
        /// </summary>
        public string groupId;
        /// <summary>
        /// 组名称
        /// </summary>
        public string groupName;
        /// <summary>
        /// 设备数量
        /// </summary>
        public int deviceCount;
        /// <summary>
        /// 是否有设备列表子集
        /// </summary>
        public bool hasChildren;
        /// <summary>
        /// 是否已经展开
        /// </summary>
        public bool hasExpand;
        /// <summary>
        /// 仅用作保存设备并自动获取设备树数据的临时变量
        /// </summary>
        public List<NetDataDeviceList> myGroupDeviceModelList;
        /// <summary>
        /// 设备Item列表
        /// </summary>
        public List<DeviceItem> myGroupDeviceItemList;
    }
}
