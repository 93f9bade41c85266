/*
 * Holds client-side caches for two device trees, the user tree (type "1") and the business tree
 * (type "6", with "2" as its fallback), and fills them from HTTP responses that arrive through
 * EventMgr. Init must run first to register the response handlers. GetDeviceTree and
 * GetCusDeviceTree then either raise an event with the cached top level or post a root request,
 * and GetReginWithList asks for one region's children. OnDeviceTreeCallBack builds region nodes,
 * and OnAllDeviceCallBack attaches device pages to a region and indexes each device by code.
 * Ability, permission and online-state replies write onto those cached DeviceItem objects.
 */
using HandyControl.Controls;
using IModelDataHandle;
using NetData = IModelDataHandle.NetData;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Event;
using System.Windows;
using System.Xml;

namespace CyveNo.Device
{
    /// <summary>
    /// Every member is static, so the class works as one process-wide store. The response handlers,
    /// the Task.Run body in GetDeviceAbility, the UI-thread callback and the callers of the getters
    /// all reach the same dictionaries and lists.
    /// </summary>
    class CusDeviceMgr
    {
        #region 属性
        /// <summary>
        /// 监控设备树默认分页大小
        /// </summary>
        public const int g_DevicePageSize = 50;
        /// <summary>
        /// 设备树设备信息显示效果控制
        /// true：一个一个或一组一组显示；false：一次性全量显示所有组织树设备；
        /// </summary>
        public const bool g_ShowItemOneByOne = true;
        /// <summary>
        /// 监控设备树在线设备总数
        /// </summary>
        public static long MonitorOnlineCount = 0;
        /// <summary>
        /// 监控设备树设备总数
        /// </summary>
        public static long MonitorCount = 0;
        /// <summary>
        /// 监控设备树是否已经初始化
        /// </summary>
        public static bool isMonitorInit = false;
        /// <summary>
        /// GD监控设备树是否已经初始化
        /// </summary>
        public static bool isGDMonitorInit = false;
        /// <summary>
        /// 获取设备树开始时间
        /// </summary>
        public static DateTime dtDeviceListBegin = new DateTime();
        /// <summary>
        /// 获取设备树结束时间
        /// </summary>
        private static DateTime dtDeviceListEnd = new DateTime();
        /// <summary>
        /// 获取业务列表开始时间
        /// </summary>
        public static DateTime dtCascadeListBegin = new DateTime();
        /// <summary>
        /// 获取业务列表结束时间
        /// </summary>
        private static DateTime dtCascadeListEnd = new DateTime();
        /// <summary>
        /// 我的设备树本地存储文件
        /// </summary>
        public static Dictionary<string, OrganizationDeviceItem> m_LocalDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        /// <summary>
        /// 所有设备
        /// </summary>
        private static Dictionary<string, DeviceItem> m_DeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// 所有设备区域
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_DeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        /// <summary>
        /// 所有设备
        /// </summary>
        private static Dictionary<string, DeviceItem> m_CusDeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// 所有设备区域
        /// </summary>
        private static Dictionary<string, OrganizationDeviceItem> m_CusDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
        /// <summary>
        /// 正在播放的设备列表--本地
        /// </summary>
        private static List<string> m_IsPlayingDevice = new List<string>();

        #endregion 属性

        #region 方法
        /// <summary>
        /// 初始化信息
        /// </summary>
        public static void Init()
        {
            //获取设备树回调           
            EventMgr.AddListener(NetData.CloudEyes.S_GetReginWithList._ID, OnDeviceTreeCallBack);

            //获取设备列表回调
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceList._ID, OnAllDeviceCallBack);

            //获取设备状态回调
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceStatus._ID, OnDeviceLineStateCallBack);
            // S_GetDeviceAbility and S_GetGDDeviceAbility get separate handlers because their
            // payloads differ: the first carries a deviceList of entries, and the second carries
            // one data object split into cameraInfo and deviceInfo. GetDeviceAbility posts the
            // first request and GetGDDeviceAbility the second, each with the device code as
            // context.
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceAbility._ID, OnDeviceAbility);
            EventMgr.AddListener(NetData.CloudEyes.S_GetGDDeviceAbility._ID, OnGDDeviceAbility);

            //返回设备集联权限
            EventMgr.AddListener(NetData.CloudEyes.S_QryDevicePer._ID, OnQryDevicePer);

            //获取设备挂靠详情
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceConfig2._ID, CallBackGetDeviceConfig);
        }

        /// <summary>
        /// Handles the S_GetDeviceConfig2 reply posted by GetDeviceAbility and GetGDDeviceAbility.
        /// It takes the response from index 0 of the argument and the device code from index 1. On
        /// code 0 it reads deviceInfo of the first getDeviceConfig2 entry, and any exception there,
        /// such as an empty list or null data, is logged instead of leaving the handler. A null
        /// argument or response returns before the listener is removed, so in those cases the
        /// handler stays registered for the next reply.
        /// </summary>
        private static void CallBackGetDeviceConfig(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            object[] pData = pArg as object[];
            var netData = pData[0] as S_GetDeviceConfig2;
            object arg2 = pData[1];

            if (netData == null)
                return;

            if (netData.code == 0)
            {
                try
                {
                    var value = netData.data.getDeviceConfig2[0].deviceInfo;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("获取设备挂靠详情" + ex.Message, LogType.Error);
                }
            }

            // The listener is removed after both success and error codes, so each registration
            // handles one reply. Later replies from repeated device selections reach this handler
            // only after it is added again, as Init does.
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceConfig2._ID, CallBackGetDeviceConfig);
        }

        /// <summary>
        /// Clears only the user-tree caches: the region dictionary and the code-keyed device
        /// dictionary. The next GetDeviceTree then finds m_DeviceTreeDict empty and posts a fresh
        /// root request instead of raising the cached event. Business-tree caches are left alone;
        /// ClearCusDeviceTree clears those.
        /// </summary>
        public static void ClearDeviceTree()
        {
            m_DeviceDict.Clear();
            m_DeviceTreeDict.Clear();
        }

        #region 我的资源
        /// <summary>
        /// Delivers its data through events, not a return value. With a non-empty cache it raises
        /// NotifyGetAllReginWithGroupListForList at once with the cached dictionary. Otherwise it
        /// starts the loading animation and posts a root request, and the reply, handled in
        /// OnDeviceTreeCallBack, rebuilds m_DeviceTreeDict and raises
        /// NotifyGetTopReginWithGroupListForList instead. Callers that need both the cached and the
        /// fresh path must listen for both events.
        /// </summary>
        public static void GetDeviceTree()
        {
            if (m_DeviceTreeDict != null && m_DeviceTreeDict.Count > 0)
            {
                //1 我的设备树
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForList, m_DeviceTreeDict);
            }
            else
            {
                //打开设备树加载动画
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                // dtDeviceListBegin is the start point for the elapsed seconds that both callbacks
                // write to the console. Nothing else in this class sets it, so the times logged
                // for child regions and device pages are counted from the last root load.
                dtDeviceListBegin = DateTime.Now;

                // An empty region id and a null node make this a root request: the handler sees no
                // node, clears m_DeviceTreeDict and refills it from the reply.
                GetReginWithList("1", "", null);
            }
        }
        #endregion

        #region 业务公共树
        /// <summary>
        /// Posts one region-list request for the given tree type and region and returns before the
        /// reply arrives. The context array carries the tree type and the node, which
        /// OnDeviceTreeCallBack reads at indexes 1 and 2 after the response at index 0; a null node
        /// tells the handler this is a top-level request. For example, GetReginWithList("2",
        /// "jiankongRoot", node) sends regionId null, stamps node with a new reqId and sends no
        /// tree report.
        /// </summary>
        public static void GetReginWithList(string treeType, string regionId, OrganizationDeviceItem organizationDeviceItem)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("type", treeType);
            // jiankongRoot is the id of the synthetic top node that OnDeviceTreeCallBack adds to
            // the business tree, so it has no region of its own to send. Mapping it to null turns
            // a request for its children into a top-level request for the given tree type.
            if (regionId == "jiankongRoot")
            {
                regionId = null;
            }
            // A null regionId is still added as a key with a null value, so the form dictionary
            // always holds both type and regionId.
            data.Add("regionId", regionId);
            if (organizationDeviceItem != null)
            {
                // Each request stamps a fresh GUID into reqId, overwriting any earlier one. The
                // request report and the reply reports both pass reqId as userName, so the two
                // reports for one expansion carry the same value.
                organizationDeviceItem.reqId = Guid.NewGuid().ToString();
            }
            HttpMgr.SendPost(NetData.CloudEyes.S_GetReginWithList._ID,
                NetData.CloudEyes.S_GetReginWithList._URL, data,
                new object[] { treeType, organizationDeviceItem });

            // The report is skipped for blank region ids. This covers root requests sent with ""
            // and the jiankongRoot case mapped to null above.
            if (!string.IsNullOrWhiteSpace(regionId))
            {
                // The report puts reqId in userName, the region id in uid and the node's name in
                // currentDevice; a null node leaves userName and currentDevice null. The
                // actionType and "70000" arguments match those in the reply reports of the two
                // callbacks.
                TalleViaLogHelper.treeInfoToReport(new UserInfor { userName = organizationDeviceItem == null ? null : organizationDeviceItem.reqId, uid = regionId, currentDevice = organizationDeviceItem == null ? null : organizationDeviceItem.name, treeType = treeType, actionType = 5 }
                    , regionId, "70000", "", "tree_chooseRegion", "1.7");
            }
        }
        #endregion

        #region 设备

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            // Looks a device up in the user-tree cache only; business-tree devices need
            // GetCusDevice. The null check matters because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key, so a null code returns null here instead, as an
            // unknown code does.
            DeviceItem device = null;
            if (pDeviceCode != null)
                m_DeviceDict.TryGetValue(pDeviceCode, out device);
            return device;
        }

        /// <summary>
        /// 获取所有设备
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, DeviceItem> GetAllDeviceItem()
        {
            // Returns the cache itself, not a copy. Callers therefore see later additions and
            // replacements, and anything they add or remove changes the cache that
            // OnAllDeviceCallBack and the map notification read.
            return m_DeviceDict;
        }

        /// <summary>
        /// 获取所有设备区域
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice()
        {
            // The same live-reference rule as GetAllDeviceItem applies to the user tree's
            // top-level region dictionary. Its nodes hold their children in
            // organizationDeviceModelListDict and their devices in deviceModelList.
            return m_DeviceTreeDict;
        }

        #endregion

        #region 业务设备
        /// <summary>
        /// 清空我的业务设备
        /// </summary>
        public static void ClearCusDeviceTree()
        {
            // Clears both business-tree caches, so the next GetCusDeviceTree posts a new type "6"
            // root request instead of raising the cached event.
            m_CusDeviceDict.Clear();
            m_CusDeviceTreeDict.Clear();
        }

        /// <summary>
        /// 获取我的业务设备
        /// </summary>
        public static void GetCusDeviceTree()
        {
            // Only users whose registerRole is 2 or 4 get a business tree. For any other role the
            // method returns without raising an event or sending a request, so no loading
            // animation starts.
            if (LoginUserModel.registerRole != 2 && LoginUserModel.registerRole != 4)
                return;

            // As in GetDeviceTree, a non-empty cache is handed out straight away. The fetched path
            // reports through NotifyWorkToGetTopReginWithGroupList and
            // NotifyGetTopReginWithGroupListForCus instead.
            if (m_CusDeviceTreeDict != null && m_CusDeviceTreeDict.Count > 0)
            {
                //2 视频集控 植入AI我的业务树
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForCus, m_CusDeviceTreeDict);
            }
            else
            {
                //打开设备树加载动画
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);
                // dtCascadeListBegin is read by OnAllDeviceCallBack for the business-tree timing
                // line.
                dtCascadeListBegin = DateTime.Now;
                // Tree type "6" is requested first. If its reply carries no region list at all,
                // OnDeviceTreeCallBack posts a type "2" root request as a fallback.
                GetReginWithList("6", "", null);
            }
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public static DeviceItem GetCusDevice(string pDeviceCode)
        {
            // Same lookup as GetDevice, but over the business-tree cache, with the same null-code
            // guard.
            DeviceItem device = null;
            if (pDeviceCode != null)
                m_CusDeviceDict.TryGetValue(pDeviceCode, out device);
            return device;
        }

        /// <summary>
        /// 获取所有设备
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, DeviceItem> GetAllCusDeviceItem()
        {
            // Live business-tree device cache, shared with callers as in GetAllDeviceItem.
            return m_CusDeviceDict;
        }

        /// <summary>
        /// 获取所有区域
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationCusDevice()
        {
            // Live business-tree region cache. After a type "6" load it also holds the synthetic
            // jiankongRoot node.
            return m_CusDeviceTreeDict;
        }

        /// <summary>
        /// Resets a node's count of loaded non-empty pages so the next load counts again from 1.
        /// Only values above 1 change: 4 becomes 1, while 0 and 1 stay as they are. A null node is
        /// ignored.
        /// </summary>
        public static void ClearPage(OrganizationDeviceItem groupItem)
        {
            if (groupItem == null)
            {
                return;
            }
            if (groupItem.LastPageIndex > 1)//当选中组织节点查找下级设备的最后一页为空
            {
                groupItem.LastPageIndex = 1;
            }
        }
        #endregion

        #region S_GetReginWithList 获取设备树回调
        /// <summary>
        /// 获取设备树回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceTreeCallBack(object pArg)
        {
            // With no argument there is nothing to parse, so the handler only stops the loading
            // animation; the nodes and caches stay as they were.
            if (pArg == null)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }


            // The argument is read in two shapes. An array of at least two items gives the
            // response and tree type, and a third item gives the node. An argument that is not an
            // array is treated as the response itself, which leaves treeType empty, so none of the
            // tree-type switches below match.
            string treeType = "";
            NetData.CloudEyes.S_GetReginWithList netData = null;
            OrganizationDeviceItem organizationDeviceItem = null;
            object[] pData = pArg as object[];
            if (pData != null && pData.Length > 1)
            {
                netData = pData[0] as NetData.CloudEyes.S_GetReginWithList;
                treeType = pData[1] as string;
            }

            if (pData != null && pData.Length > 2)
            {
                netData = pData[0] as NetData.CloudEyes.S_GetReginWithList;
                treeType = pData[1] as string;
                organizationDeviceItem = pData[2] as OrganizationDeviceItem;
            }
            else if (netData == null)
            {
                netData = pArg as NetData.CloudEyes.S_GetReginWithList;
            }

            // Reply reports are sent only for child requests. Root replies have no node, and the
            // synthetic jiankongRoot node is skipped because it stands for a top-level request.
            if (organizationDeviceItem != null && organizationDeviceItem.id != "jiankongRoot")
            {
                TalleViaLogHelper.treeInfoToReport(new UserInfor { userName = organizationDeviceItem == null ? null : organizationDeviceItem.reqId, currentDevice = organizationDeviceItem == null ? null : organizationDeviceItem.name, treeType = treeType, actionType = 5 }
                    , organizationDeviceItem.id, "70000", string.Format("{0}#{1}", netData.code, netData.msg), "tree_regionCallBack", "1.7");
            }

            //没数据
            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(netData);
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            }

            try
            {
                string treeRegionInfo = string.Empty;
                // A null node means a top-level reply; otherwise the reply lists the children of
                // that node.
                if (organizationDeviceItem == null)
                {
                    // Only types "1" and "6" clear their cache before refilling. In this class,
                    // type "2" is requested at the top level only as the fallback after a type "6"
                    // reply without a list. That reply has already cleared m_CusDeviceTreeDict, so
                    // the type "2" regions go into an empty dictionary.
                    switch (treeType)
                    {
                        case "1":
                            //清空数据
                            m_DeviceTreeDict.Clear();
                            break;
                        case "6":
                            //清空数据
                            m_CusDeviceTreeDict.Clear();
                            break;
                    }
                    if (netData.reginWithGroupList != null)
                    {
                        //listbox列表数据
                        foreach (NetDataReginWithList item in netData.reginWithGroupList)
                        {
                            var id = item.id;
                            var name = item.name;

                            // Top-level nodes are built with no parent, so they get treeNodeLevel
                            // 1, a TopIdPath equal to their own id, and IsChecked false. The
                            // server's level overrides the new node's level when it is present; a
                            // null level keeps the value the new object starts with.
                            OrganizationDeviceItem org = CreatOrganizationDeviceItem(item, null, treeType);
                            org.level = item.level ?? org.level;

                            switch (treeType)
                            {
                                case "1":
                                    //树形菜单数据
                                    if (!m_DeviceTreeDict.ContainsKey(item.id))
                                    {
                                        m_DeviceTreeDict.Add(item.id, org);
                                    }
                                    break;
                                // Types "6" and "2" share the business cache, so the fallback
                                // reply fills the same dictionary the type "6" reply would have
                                // filled.
                                case "6":
                                case "2":
                                    //树形菜单数据
                                    if (!m_CusDeviceTreeDict.ContainsKey(item.id))
                                    {
                                        m_CusDeviceTreeDict.Add(item.id, org);
                                    }
                                    break;
                            }
                        }

                        // The copy is taken before the synthetic jiankongRoot node is added below,
                        // so NotifyWorkToGetTopReginWithGroupList receives only the regions from
                        // the server. The dictionary is new, but its node objects are the same
                        // ones held in the cache, so a change to a node shows in both.
                        if (treeType == "6")
                        {
                            Dictionary<string, OrganizationDeviceItem> TopCusDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();
                            foreach (KeyValuePair<string, OrganizationDeviceItem> keyValuePair in m_CusDeviceTreeDict)
                            {
                                TopCusDeviceTreeDict.Add(keyValuePair.Key, keyValuePair.Value);
                            }

                            EventMgr.TriggerEvent(EventId.NotifyWorkToGetTopReginWithGroupList, TopCusDeviceTreeDict);
                        }
                    }

                    // On this path only type "1" stops the loading animation; the business-tree
                    // branches raise their events without stopping it.
                    switch (treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListForList, m_DeviceTreeDict);
                            EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListForCus, m_CusDeviceTreeDict);
                            break;
                        case "6":
                            // A non-null list, even an empty one, gets the synthetic root. A null
                            // list means no type "6" regions came back, so the top level is
                            // requested again as type "2". That reply is handled by the "2" case
                            // of this switch and raises NotifyGetTopReginWithGroupListForCus.
                            if (netData.reginWithGroupList != null)
                            {
                                NetDataReginWithList topNetDataReginWithList = new NetDataReginWithList();
                                topNetDataReginWithList.id = "jiankongRoot";
                                topNetDataReginWithList.name = "自定义监控目录";
                                topNetDataReginWithList.regionType = 2;
                                topNetDataReginWithList.havDevice = 0;
                                topNetDataReginWithList.regionCode = "";
                                topNetDataReginWithList.realRegionCode = "";
                                topNetDataReginWithList.treeType = 2;
                                topNetDataReginWithList.level = 1;
                                topNetDataReginWithList.hasChildren = true;
                                var id = topNetDataReginWithList.id;
                                var name = topNetDataReginWithList.name;
                                // The synthetic root is built as a tree type "2" node although it
                                // sits among type "6" regions. Its online and total counts come
                                // from MonitorOnlineCount and MonitorCount, which nothing in this
                                // class assigns, so they show whatever other code last set, or 0.
                                OrganizationDeviceItem org = CreatOrganizationDeviceItem(topNetDataReginWithList, null, "2");
                                org.onlineDeviceCount = MonitorOnlineCount;
                                org.deviceCount = MonitorCount;
                                // The root is added only when the server returned at least one
                                // region, so an empty list yields an empty dictionary and no root.
                                // An existing jiankongRoot entry is not replaced.
                                if (!m_CusDeviceTreeDict.ContainsKey(topNetDataReginWithList.id) && m_CusDeviceTreeDict.Count != 0)
                                {
                                    m_CusDeviceTreeDict.Add(topNetDataReginWithList.id, org);
                                }

                                EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListForCus, m_CusDeviceTreeDict);
                            }
                            else
                            {
                                GetReginWithList("2", "", null);
                            }
                            break;
                    }
                }
                else
                {
                    if (organizationDeviceItem != null)
                    {
                        var id = organizationDeviceItem.id;
                        var name = organizationDeviceItem.name;
                        var regionCode = organizationDeviceItem.realRegionCode;

                        // Each child reply replaces the node's child dictionary, so children
                        // loaded earlier are dropped together with their own children and device
                        // lists, and are rebuilt from this reply. Children get the node as parent,
                        // its treeNodeLevel plus 1, its TopIdPath and TopIdPathName extended by
                        // their own id and name, and its IsChecked state. Duplicate ids keep the
                        // first.
                        organizationDeviceItem.organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
                        if (netData.reginWithGroupList != null)
                        {
                            //listbox列表数据
                            foreach (NetDataReginWithList item in netData.reginWithGroupList)
                            {
                                OrganizationDeviceItem newOrg = CreatOrganizationDeviceItem(item, organizationDeviceItem, treeType);
                                if (!organizationDeviceItem.organizationDeviceModelListDict.ContainsKey(item.id.ToString()))
                                {
                                    organizationDeviceItem.organizationDeviceModelListDict.Add(item.id.ToString(), newOrg);
                                }
                            }
                        }
                    }
                    // Child events carry the updated node itself. A tree type other than "1", "2"
                    // or "6" raises nothing.
                    switch (treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForList, organizationDeviceItem);
                            break;
                        case "2":
                        case "6":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForCus, organizationDeviceItem);
                            break;
                    }
                }
                // Both end stamps are set on every reply that reaches this point, whatever its
                // tree type. The logged duration is measured from dtDeviceListBegin, and a root
                // reply prints an empty node id.
                dtDeviceListEnd = DateTime.Now;
                dtCascadeListEnd = DateTime.Now;
                Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树层级耗时：{1}秒", organizationDeviceItem?.id, dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));

            }
            catch (System.Exception ex)
            {
                //关闭设备树加载动画
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                // An exception anywhere in the block stops the animation and is logged. Events not
                // yet raised for that reply are skipped, and a cache cleared above may be left
                // partly filled.
                LogHelper.WriteLog("获取设备组织树区域数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }
        /// <summary>
        /// 创建组织机构实体
        /// </summary>
        /// <param name="item"></param>
        /// <param name="organizationDeviceItem"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        private static OrganizationDeviceItem CreatOrganizationDeviceItem(NetDataReginWithList item, OrganizationDeviceItem organizationDeviceItem, string treeType)
        {
            // Builds a region node from one server entry, taking position data from the parent
            // when one is given. For a parent with TopIdPath "A,B" and an entry with id "C", the
            // new node's path is "A,B,C" and its treeNodeLevel is the parent's plus 1. With no
            // parent, or a blank parent path, the path is just "C", and with no parent the level
            // is 1. havDevice 1 makes treeNodeType 2; any other value makes it 1.
            OrganizationDeviceItem org = new OrganizationDeviceItem();
            org.id = item.id;
            org.parentId = organizationDeviceItem == null ? null : organizationDeviceItem.id;
            org.name = ViewModels.CommonBase.GetStringFilePath(item.name);
            org.treeType = treeType;
            org.treeNodeType = item.havDevice == 1 ? 2 : 1;
            org.hasChildren = item.hasChildren;
            org.haveDevice = item.havDevice;
            org.treeNodeLevel = organizationDeviceItem == null ? 1 : organizationDeviceItem.treeNodeLevel + 1;
            org.regionCode = item.regionCode;
            org.realRegionCode = item.realRegionCode;
            // Convert.ToString turns the numeric region type into text, so 2 becomes "2".
            org.regionType = Convert.ToString(item.regionType);
            org.TopIdPath = !string.IsNullOrWhiteSpace(organizationDeviceItem?.TopIdPath) ? organizationDeviceItem?.TopIdPath + "," + org.id : org.id;
            org.TopIdPathName = !string.IsNullOrWhiteSpace(organizationDeviceItem?.TopIdPathName) ? organizationDeviceItem?.TopIdPathName + "," + org.name : org.name;
            // Children start with their parent's checked state, so a child region loaded under a
            // checked node shows as checked; top-level regions start unchecked.
            org.IsChecked = organizationDeviceItem == null ? false : organizationDeviceItem.IsChecked;
            org.tagName = item.tagName;
            org.rootName = item.rootName;
            return org;
        }
        #endregion

        #region S_GetDeviceList 获取设备列表回调

        /// <summary>
        /// Handles one page of devices for a region. The argument array holds the response, the
        /// tree type, the node and an optional isReloadList flag, which is true when absent. A
        /// reload replaces the node's device list. A load-more page is appended to that list and
        /// also collected in a separate page item, so the UI can add just the new devices. Each
        /// device is also indexed by code in the cache for its tree type; then an event reports the
        /// result and, on the map page, a background task notifies the map.
        /// </summary>
        private static void OnAllDeviceCallBack(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }

                string treeType = "";
                bool isReloadList = true;
                NetData.CloudEyes.S_GetDeviceList netData = null;
                OrganizationDeviceItem organizationDeviceItem = null;
                OrganizationDeviceItem pageOrganizationDeviceItem = null;
                object[] pData = pArg as object[];
                if (pData != null && pData.Length > 1)
                {
                    netData = pData[0] as NetData.CloudEyes.S_GetDeviceList;
                    treeType = pData[1] as string;
                }
                if (pData != null && pData.Length > 2)
                {
                    organizationDeviceItem = pData[2] as OrganizationDeviceItem;
                }
                if (pData != null && pData.Length >= 4)
                {
                    // The fourth item is unboxed with a direct cast, so any value that is not a
                    // bool throws and ends in the catch below, which logs the error and stops the
                    // animation.
                    isReloadList = (bool)pData[3];
                }
                if (organizationDeviceItem != null)
                {
                    TalleViaLogHelper.treeInfoToReport(new UserInfor { userName = organizationDeviceItem?.reqId, currentDevice = organizationDeviceItem?.name, treeType = treeType, actionType = 5 }
                        , organizationDeviceItem.id, "70000", string.Format("{0}#{1}", netData.code, netData.msg), "tree_regionCallBack", "1.7");
                }

                // On a non-zero code the message is shown and an empty page item is created, so
                // the paging fields below are still copied into it. The event switch checks the
                // code first and sends the error event carrying only the node id.
                if (netData.code != 0)
                {
                    NetDataCommon.ShowNetMsg(netData);
                    EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                    pageOrganizationDeviceItem = new OrganizationDeviceItem();
                }
                // Devices are attached only when the reply has a list and a node was given. With a
                // null list the node keeps its current devices, and only its paging fields change
                // below.
                if (netData.deviceList != null && organizationDeviceItem != null)
                {
                    if (isReloadList)
                    {
                        // A reload replaces the node's list with a new one. The old DeviceItem
                        // objects leave the node but stay in the code-keyed caches until they are
                        // overwritten or cleared.
                        organizationDeviceItem.deviceModelList = new List<DeviceItem>();
                    }
                    else
                    {
                        // A load-more page keeps the node's growing list and also gathers this
                        // page alone in pageOrganizationDeviceItem, which is what the load-more
                        // event carries.
                        pageOrganizationDeviceItem = new OrganizationDeviceItem();
                        pageOrganizationDeviceItem.deviceModelList = new List<DeviceItem>();
                    }
                    if (netData.deviceList.Count > 0)
                    {
                        // LastPageIndex counts only pages that returned at least one device, and a
                        // reload does not reset it; ClearPage does. A reload of 50 followed by
                        // load-more pages of 50 and 12 raises it by 3. A following empty page
                        // leaves it unchanged.
                        organizationDeviceItem.LastPageIndex++;
                    }
                    foreach (NetDataDeviceList item in netData.deviceList)
                    {
                        // When DeviceTreeFunction.GetCurrentDeviceItem returns an existing object,
                        // that object is updated in place, so anything else holding it sees the
                        // new name, status and location. Otherwise a new DeviceItem is built.
                        DeviceItem devItem = CyveNo.Function.DeviceTreeFunction.GetCurrentDeviceItem(item.deviceCode, item.treeType);
                        if (devItem == null)
                        {
                            devItem = new DeviceItem();
                        }
                        devItem.deviceCode = item.deviceCode;
                        // A null name becomes an empty string and other names are trimmed, so "
                        // Gate 1 " is stored as "Gate 1", and that trimmed form goes into
                        // TopIdPathName.
                        devItem.deviceName = item.deviceName == null ? "" : item.deviceName.Trim();
                        devItem.longitude = item.longitude;
                        devItem.location = item.location;
                        devItem.latitude = item.latitude;
                        devItem.onlineStatus = item.onlineStatus;
                        devItem.cloudStatus = item.cloudStatus;
                        devItem.deviceSource = item.deviceSource;
                        devItem.categoryId = item.categoryId;
                        devItem.deviceType = item.fwVersion;
                        devItem.fwVersion = item.fwVersion;
                        devItem.sourceTypeFlag = item.sourceTypeFlag;
                        // treeNodeType 3 marks a device node, while regions get 1 or 2 in
                        // CreatOrganizationDeviceItem. The device sits one level below its region:
                        // under a region at treeNodeLevel 2 it gets 3.
                        devItem.treeNodeType = 3;
                        devItem.treeNodeLevel = organizationDeviceItem.treeNodeLevel + 1;
                        devItem.parentId = organizationDeviceItem.id;
                        // The device path extends the region's path by the device code, so the
                        // region path "A,B" and device "D01" give "A,B,D01". The name path is
                        // built the same way from the trimmed name.
                        devItem.TopIdPath = organizationDeviceItem.TopIdPath + "," + devItem.deviceCode;
                        devItem.TopIdPathName = organizationDeviceItem.TopIdPathName + "," + devItem.deviceName;
                        devItem.IsChecked = organizationDeviceItem.IsChecked;
                        devItem.videoIsDisable = item.videoIsDisable;
                        devItem.gbType = item.gbType;
                        organizationDeviceItem.deviceModelList.Add(devItem);
                        if (!isReloadList)
                        {
                            pageOrganizationDeviceItem.deviceModelList.Add(devItem);
                        }
                        // The cache for the tree type is updated by code, so a device already
                        // present is replaced by this object; AddDeviceItem and AddCusDeviceItem
                        // also stamp treeNodeType and treeType on it. Devices of other tree types
                        // are kept only in the node's list.
                        switch (treeType)
                        {
                            case "1":
                                AddDeviceItem(devItem, treeType);
                                break;
                            case "2":
                            case "6":
                                AddCusDeviceItem(devItem, treeType);
                                break;
                        }
                    }
                }
                // "Load more" is shown only when the page was full. 50 devices show it; 49 do not.
                // A null list compares as false. A final page of exactly 50 still shows it, and
                // the next request then comes back empty.
                organizationDeviceItem.IsShowLoadMore = netData.deviceList?.Count() >= g_DevicePageSize;
                // PageIndex takes the server's pageNo as reported. The page item copies this value
                // and LastPageIndex, so the receiver sees both counts.
                organizationDeviceItem.PageIndex = netData.pageNo;
                if (pageOrganizationDeviceItem != null)
                {
                    pageOrganizationDeviceItem.PageIndex = netData.pageNo;
                    pageOrganizationDeviceItem.LastPageIndex = organizationDeviceItem.LastPageIndex;
                    // The page item is a new object, not the node in the tree, so it is given the
                    // node's id, tree type and region codes to let receivers tell which region it
                    // belongs to.
                    pageOrganizationDeviceItem.id = organizationDeviceItem.id;
                    pageOrganizationDeviceItem.treeType = organizationDeviceItem.treeType;
                    pageOrganizationDeviceItem.regionCode = organizationDeviceItem.regionCode;
                    pageOrganizationDeviceItem.realRegionCode = organizationDeviceItem.realRegionCode;
                }

                // IsShowLoadMore is copied to the page item only on load-more. On a reload, or
                // when there is no page item, NeedRefresh is set on the node instead.
                if (!isReloadList && pageOrganizationDeviceItem != null)
                {
                    pageOrganizationDeviceItem.IsShowLoadMore = netData.deviceList?.Count() >= g_DevicePageSize;
                    pageOrganizationDeviceItem.isSearchNode = organizationDeviceItem.isSearchNode;
                }
                else
                {
                    organizationDeviceItem.NeedRefresh = true;
                }

                switch (treeType)
                {
                    case "1":
                        // The user-tree event depends on the case, checked in this order: a
                        // non-zero code sends the error event with the node id; a load-more page
                        // with zero devices sends the list event with only the node id; a
                        // load-more page with devices sends the page item; a reload sends the
                        // whole node. Receivers of NotifyGetDeviceListForList therefore get either
                        // a string id or a node. An error reply's page item has no device list, so
                        // it does not take the empty-page branch.
                        if (netData.code != 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceList, organizationDeviceItem.id);
                        }
                        else if (pageOrganizationDeviceItem != null && pageOrganizationDeviceItem.deviceModelList?.Count == 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem.id);
                        }
                        else if (!isReloadList)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, pageOrganizationDeviceItem);
                        }
                        else
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem);
                        }
                        dtDeviceListEnd = DateTime.Now;
                        Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树-设备列表耗时：{1}秒", organizationDeviceItem.id, dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));
                        break;
                    case "2":
                    case "6":
                        // The business-tree branch follows the same order with its own event ids.
                        // Only its reload case also updates the node's online count.
                        if (netData.code != 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForCus, organizationDeviceItem.id);
                        }
                        else if (pageOrganizationDeviceItem != null && pageOrganizationDeviceItem.deviceModelList?.Count == 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem.id);
                        }
                        else if (!isReloadList)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, pageOrganizationDeviceItem);
                        }
                        else
                        {
                            // When the node needs no load-more, its device list is taken as
                            // complete and the online devices are counted. Here the count only
                            // rises: a cached onlineDeviceCount of 3 with 5 online devices becomes
                            // 5 and the status cache is asked to clear, while a cached 5 with 2
                            // online stays 5. A null or non-numeric cached value parses as 0, so
                            // any online device raises it.
                            if (!organizationDeviceItem.IsShowLoadMore)
                            {
                                int onlineCount = 0;
                                int cachedOnlineCount = 0;
                                int.TryParse(organizationDeviceItem.onlineDeviceCount?.ToString(), out cachedOnlineCount);
                                if (organizationDeviceItem.deviceModelList != null)
                                {
                                    foreach (DeviceItem device in organizationDeviceItem.deviceModelList)
                                    {
                                        if (device.onlineStatus)
                                        {
                                            onlineCount++;
                                        }
                                    }
                                }
                                if (cachedOnlineCount < onlineCount)
                                {
                                    organizationDeviceItem.onlineDeviceCount = onlineCount;
                                    TreeDataManager.Instance().requestClearAllDeviceStatusCache();
                                }
                            }
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem);
                        }
                        // dtCascadeListBegin is set in GetCusDeviceTree, so this time runs from
                        // the last business-tree root request.
                        dtCascadeListEnd = DateTime.Now;
                        Console.WriteLine(string.Format("节点Id：{0} 获取我的业务树-设备列表耗时：{1}秒", organizationDeviceItem.id, dtCascadeListEnd.Subtract(dtCascadeListBegin).TotalSeconds));
                        break;
                }

                // The page check runs through the UI dispatcher because it reads the main window's
                // DataContext; the notification work then moves to a background task. The task
                // reads the live caches and the node's device list when it runs, not when this
                // reply was handled.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("通知电子地图，设备列表接口回调", () =>
                {
                    // The map is notified only when the main window's view model reports
                    // ElectronicMapPage as the current page; on any other page nothing is sent.
                    if ((System.Windows.Application.Current.MainWindow as RalleRel).DataContext is VM.MainWindowVM mainWindowVM
                 && mainWindowVM.CommonBase?.CurrentPage == "ElectronicMapPage")
                    {
                        AsyncExecuteHelper.CreateTask("通知电子地图，设备列表数据发生改变", () =>
                        {
                            // The whole cache for the tree type is sent, not just this page, and
                            // an empty cache sends nothing.
                            Dictionary<string, DeviceItem> tempUserDeviceDict = null;
                            switch (treeType)
                            {
                                case "1":
                                    tempUserDeviceDict = GetAllDeviceItem();
                                    break;
                                case "2":
                                case "6":
                                    tempUserDeviceDict = GetAllCusDeviceItem();
                                    break;
                            }
                            if (tempUserDeviceDict != null && tempUserDeviceDict.Count > 0)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, tempUserDeviceDict);
                            }

                            //有带地址信息设备，需要通知单个设备在定位状态，定位到地图
                            DeviceItem locateToMapDeviceItem = organizationDeviceItem.deviceModelList?.FirstOrDefault(p =>
                                                                                                                            !string.IsNullOrEmpty(p.latitude ?? "") &&
                                                                                                                            !string.IsNullOrEmpty(p.longitude ?? ""));
                            if (locateToMapDeviceItem != null)
                            {
                                // CreateDeviceItem stamps treeNodeType 3 and the tree type onto
                                // that same object and returns it, so the located device's
                                // treeType changes in place.
                                EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, CreateDeviceItem(locateToMapDeviceItem, treeType));
                            }
                        });
                    }
                });

            }
            catch (System.Exception ex)
            {
                //关闭设备树加载动画
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                // Any exception raised before the UI dispatch ends here. The animation is stopped,
                // the error is logged, and no list event is raised for that reply.
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// S_GetDeviceAbility(云监控) 获得设备能力
        /// </summary>
        /// <param name="pArg"></param>
        /// <returns></returns>
        private static void OnDeviceAbility(object pArg)
        {
            // Copies ability fields from the S_GetDeviceAbility reply onto every cached copy of
            // the device: the user and business trees, plus the copies from GroupDataMgr and
            // ShareDeviceMgr. The device code comes from the request context at index 1, not from
            // the entries. Each entry therefore writes to the same objects, and with several
            // entries the last one's values remain.
            if (pArg == null)
                return;
            object[] tempData = pArg as object[];
            if (tempData == null)
                return;
            NetData.CloudEyes.S_GetDeviceAbility netData = tempData[0] as NetData.CloudEyes.S_GetDeviceAbility;
            string deviceCode = tempData[1] as string;
            if (netData == null)
                return;

            if (netData.deviceList != null && netData.deviceList.Count > 0)
            {
                foreach (var item in netData.deviceList)
                {
                    // The four lookups are independent. Any that find nothing are skipped, and a
                    // device held in several places has each copy updated.
                    DeviceItem userDevice = GetDevice(deviceCode);
                    DeviceItem cusDevice = GetCusDevice(deviceCode);
                    DeviceItem myGroupDevice = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                    DeviceItem shareDevice = ShareDeviceMgr.GetDevice(deviceCode);

                    if (userDevice != null)
                    {
                        userDevice.voicePlayFlag = item.voicePlayFlag;
                        userDevice.deviceVersion = item.deviceVersion;
                        userDevice.ptzAbility = item.ptzAbility;
                        userDevice.focalFlag = item.focalFlag;
                        userDevice.zoomFlag = item.zoomFlag;
                        userDevice.sdkVersion = item.sdkVersion;
                        userDevice.deviceStatus = item.deviceStatus;
                        userDevice.channelAbility = item.channelAbility;
                    }

                    if (cusDevice != null)
                    {
                        cusDevice.voicePlayFlag = item.voicePlayFlag;
                        cusDevice.deviceVersion = item.deviceVersion;
                        cusDevice.ptzAbility = item.ptzAbility;
                        cusDevice.focalFlag = item.focalFlag;
                        cusDevice.zoomFlag = item.zoomFlag;
                        cusDevice.sdkVersion = item.sdkVersion;
                        cusDevice.deviceStatus = item.deviceStatus;
                        cusDevice.channelAbility = item.channelAbility;
                    }

                    if (myGroupDevice != null)
                    {
                        myGroupDevice.voicePlayFlag = item.voicePlayFlag;
                        myGroupDevice.deviceVersion = item.deviceVersion;
                        myGroupDevice.ptzAbility = item.ptzAbility;
                        myGroupDevice.focalFlag = item.focalFlag;
                        myGroupDevice.zoomFlag = item.zoomFlag;
                        myGroupDevice.sdkVersion = item.sdkVersion;
                        myGroupDevice.deviceStatus = item.deviceStatus;
                        myGroupDevice.channelAbility = item.channelAbility;
                    }

                    if (shareDevice != null)
                    {
                        shareDevice.voicePlayFlag = item.voicePlayFlag;
                        shareDevice.deviceVersion = item.deviceVersion;
                        shareDevice.ptzAbility = item.ptzAbility;
                        shareDevice.focalFlag = item.focalFlag;
                        shareDevice.zoomFlag = item.zoomFlag;
                        shareDevice.sdkVersion = item.sdkVersion;
                        shareDevice.deviceStatus = item.deviceStatus;
                        shareDevice.channelAbility = item.channelAbility;
                    }
                }
            }

            // The fields are written before the code is checked, so a 10002 reply that still
            // carries entries updates the devices too. Only 10002 shows a message and logs; other
            // non-zero codes pass silently.
            if (netData.code == 10002)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false), LogType.Debug);
                return;
            }
        }

        /// <summary>
        /// S_GetGDDeviceAbility 获得设备能力
        /// </summary>
        /// <param name="pArg"></param>
        /// <returns></returns>
        private static void OnGDDeviceAbility(object pArg)
        {
            // Works like OnDeviceAbility, but reads one data object instead of a list and uses the
            // same four device lookups. It also sets speedAbility and leaves deviceStatus
            // untouched. cameraInfo and deviceInfo must both be present whenever data is, while a
            // missing ptzInfo just leaves the four fields read from it null.
            if (pArg == null)
                return;
            object[] tempData = pArg as object[];
            if (tempData == null)
                return;


            NetData.CloudEyes.S_GetGDDeviceAbility netData = tempData[0] as NetData.CloudEyes.S_GetGDDeviceAbility;
            string deviceCode = tempData[1] as string;
            if (netData == null)
                return;

            if (netData.data != null)
            {
                DeviceItem userDevice = GetDevice(deviceCode);
                DeviceItem cusDevice = GetCusDevice(deviceCode);
                DeviceItem myGroupDevice = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                DeviceItem shareDevice = ShareDeviceMgr.GetDevice(deviceCode);

                if (userDevice != null)
                {
                    userDevice.voicePlayFlag = netData.data.cameraInfo.voiceBroadcast;
                    userDevice.deviceVersion = netData.data.deviceInfo.deviceVersion;
                    userDevice.ptzAbility = netData.data.cameraInfo.ptzInfo?.panAbility;
                    userDevice.focalFlag = netData.data.cameraInfo.ptzInfo?.zoomAbility;
                    userDevice.zoomFlag = netData.data.cameraInfo.ptzInfo?.tiltAbility;
                    userDevice.speedAbility = netData.data.cameraInfo.ptzInfo?.speedAbility;
                    userDevice.sdkVersion = netData.data.deviceInfo.sdkVersion;
                    userDevice.channelAbility = netData.data.cameraInfo.channelAbility;
                }

                if (cusDevice != null)
                {
                    cusDevice.voicePlayFlag = netData.data.cameraInfo.voiceBroadcast;
                    cusDevice.deviceVersion = netData.data.deviceInfo.deviceVersion;
                    cusDevice.ptzAbility = netData.data.cameraInfo.ptzInfo?.panAbility;
                    cusDevice.focalFlag = netData.data.cameraInfo.ptzInfo?.zoomAbility;
                    cusDevice.zoomFlag = netData.data.cameraInfo.ptzInfo?.tiltAbility;
                    cusDevice.speedAbility = netData.data.cameraInfo.ptzInfo?.speedAbility;
                    cusDevice.sdkVersion = netData.data.deviceInfo.sdkVersion;
                    cusDevice.channelAbility = netData.data.cameraInfo.channelAbility;
                }

                if (myGroupDevice != null)
                {
                    myGroupDevice.voicePlayFlag = netData.data.cameraInfo.voiceBroadcast;
                    myGroupDevice.deviceVersion = netData.data.deviceInfo.deviceVersion;
                    myGroupDevice.ptzAbility = netData.data.cameraInfo.ptzInfo?.panAbility;
                    myGroupDevice.focalFlag = netData.data.cameraInfo.ptzInfo?.zoomAbility;
                    myGroupDevice.zoomFlag = netData.data.cameraInfo.ptzInfo?.tiltAbility;
                    myGroupDevice.sdkVersion = netData.data.deviceInfo.sdkVersion;
                    myGroupDevice.channelAbility = netData.data.cameraInfo.channelAbility;
                    myGroupDevice.speedAbility = netData.data.cameraInfo.ptzInfo?.speedAbility;
                }

                if (shareDevice != null)
                {
                    shareDevice.voicePlayFlag = netData.data.cameraInfo.voiceBroadcast;
                    shareDevice.deviceVersion = netData.data.deviceInfo.deviceVersion;
                    shareDevice.ptzAbility = netData.data.cameraInfo.ptzInfo?.panAbility;
                    shareDevice.focalFlag = netData.data.cameraInfo.ptzInfo?.zoomAbility;
                    shareDevice.zoomFlag = netData.data.cameraInfo.ptzInfo?.tiltAbility;
                    shareDevice.speedAbility = netData.data.cameraInfo.ptzInfo?.speedAbility;
                    shareDevice.sdkVersion = netData.data.deviceInfo.sdkVersion;
                    shareDevice.channelAbility = netData.data.cameraInfo.channelAbility;
                    shareDevice.speedAbility = netData.data.cameraInfo.ptzInfo?.speedAbility;
                }
            }

            // As in OnDeviceAbility, the fields are written first and only code 10002 shows a
            // message.
            if (netData.code == 10002)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("S_GetGDDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false), LogType.Debug);
                return;
            }
        }

        /// <summary>
        /// 新能力集：获得用户设备权限
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnQryDevicePer(object pArg)
        {
            // The permission request is posted without a context array, and this handler casts the
            // argument itself to the response. On code 0 it sets the same five flags and the
            // source on the matching user-tree, business-tree and GroupDataMgr devices; a device
            // found in none of them is left as it is.
            if (pArg == null) return;
            NetData.CloudEyes.S_QryDevicePer netData = pArg as NetData.CloudEyes.S_QryDevicePer;
            if (netData == null)
                return;
            if (netData.code == 0)
            {
                DeviceItem device = GetDevice(netData.data.deviceCode);
                DeviceItem cusDevice = GetCusDevice(netData.data.deviceCode);
                DeviceItem myGroupMonitorDevice = GroupDataMgr.GetMyGroupDeviceItem(netData.data.deviceCode);
                // Each flag is true only for "1" or "-1"; "0", null or any other value gives
                // false. So livePer "-1" enables preview, while "2" disables it.
                if (device != null)
                {
                    //这里需要兼容老的设备权限的值
                    device.PreviewPictureEnable = ("1" == netData.data.livePer || "-1" == netData.data.livePer);//实时监控菜单权限
                    device.PlaybackPictureEnable = ("1" == netData.data.backSeePer || "-1" == netData.data.backSeePer);//校准视频回放菜单权限
                    device.VolumeEnable = ("1" == netData.data.voicePer || "-1" == netData.data.voicePer);//广播喊话功能
                    device.WarnMsgEnable = ("1" == netData.data.warnInfoPer || "-1" == netData.data.warnInfoPer);//设备设置中的声光报警
                    device.AiSettingEnable = ("1" == netData.data.aiServicePer || "-1" == netData.data.aiServicePer);//设备设置中的AI排除接口

                    // Convert.ToInt32 gives 0 for a null source and throws on text that is not a
                    // whole number, and nothing in this handler catches that exception.
                    device.DeviceCascadingPermissionSource = Convert.ToInt32(netData.data.source);
                }

                if (cusDevice != null)
                {
                    cusDevice.PreviewPictureEnable = ("1" == netData.data.livePer || "-1" == netData.data.livePer);//实时监控菜单权限
                    cusDevice.PlaybackPictureEnable = ("1" == netData.data.backSeePer || "-1" == netData.data.backSeePer);//校准视频回放菜单权限
                    cusDevice.VolumeEnable = ("1" == netData.data.voicePer || "-1" == netData.data.voicePer);//广播喊话功能
                    cusDevice.WarnMsgEnable = ("1" == netData.data.warnInfoPer || "-1" == netData.data.warnInfoPer);//设备设置中的声光报警
                    cusDevice.AiSettingEnable = ("1" == netData.data.aiServicePer || "-1" == netData.data.aiServicePer);//设备设置中的AI排除接口

                    cusDevice.DeviceCascadingPermissionSource = Convert.ToInt32(netData.data.source);
                }

                if (myGroupMonitorDevice != null)
                {
                    myGroupMonitorDevice.PreviewPictureEnable = ("1" == netData.data.livePer || "-1" == netData.data.livePer);//实时监控菜单权限
                    myGroupMonitorDevice.PlaybackPictureEnable = ("1" == netData.data.backSeePer || "-1" == netData.data.backSeePer);//校准视频回放菜单权限
                    myGroupMonitorDevice.VolumeEnable = ("1" == netData.data.voicePer || "-1" == netData.data.voicePer);//广播喊话功能
                    myGroupMonitorDevice.WarnMsgEnable = ("1" == netData.data.warnInfoPer || "-1" == netData.data.warnInfoPer);//设备设置中的声光报警
                    myGroupMonitorDevice.AiSettingEnable = ("1" == netData.data.aiServicePer || "-1" == netData.data.aiServicePer);//设备设置中的AI排除接口

                    myGroupMonitorDevice.DeviceCascadingPermissionSource = Convert.ToInt32(netData.data.source);
                }
            }
            else
            {
                // On failure, only 10002 also shows the server message; every failure, 10002
                // included, writes the reply to the debug log.
                if (netData.code == 10002)
                {
                    NetDataCommon.ShowNetMsg(netData);
                    LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false), LogType.Debug);
                    return;
                }
                LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false), LogType.Debug);
            }

        }

        /// <summary>
        /// Asks each cached copy of the device, user tree first and then business tree, to refresh
        /// its online state for the given tree type. A code found in neither cache does nothing.
        /// </summary>
        public static void RefreshDeviceLineState(string pDeviceCode, string treeType)
        {
            DeviceItem device = GetDevice(pDeviceCode);
            if (device != null)
            {
                device.RefreshLineState(treeType);
            }

            DeviceItem cusDevice = GetCusDevice(pDeviceCode);
            if (cusDevice != null)
            {
                cusDevice.RefreshLineState(treeType);
            }
        }

        /// <summary>
        /// Sends three requests for one device on a thread-pool task and returns at once:
        /// capabilities, the S_GetDeviceConfig2 query with type 5, and cloud network state. Replies
        /// arrive later through the registered handlers. An exception while building or posting is
        /// logged inside the task and never reaches the caller, and requests after the failing one
        /// are not sent.
        /// </summary>
        public static void GetDeviceAbility(string pDeviceCode)//每次选中设备后都请求此接口
        {
            Task.Run(() =>
            {
                try
                {
                    //S_GetDeviceAbility(云监控) 获得设备能力
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("deviceCode", pDeviceCode);
                    HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceAbility._ID, NetData.CloudEyes.S_GetDeviceAbility._URL, data, new object[] { pDeviceCode });

                    Dictionary<string, string> configParameters = new Dictionary<string, string>();
                    // The configuration query goes as one reqParam form field holding the JSON of
                    // a RequestDevice with the device id and type 5.
                    string reqParam = JsonConvert.SerializeObject(new RequestDevice
                    {
                        deviceId = pDeviceCode,
                        type = 5
                    });
                    configParameters.Add("reqParam", reqParam);
                    HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceConfig2._ID, NetData.CloudEyes.S_GetDeviceConfig2._URL, configParameters, new object[] { pDeviceCode });

                    // 查询云设备在线状态
                    Dictionary<string, string> netInfoParameters = new Dictionary<string, string>();
                    List<string> devs = new List<string>();
                    devs.Add(pDeviceCode);
                    // The net-info query uses the same reqParam form, with a one-element deviceIds
                    // list built from the device code.
                    string device = JsonConvert.SerializeObject(new RequestDevice2
                    {
                        deviceIds = devs,
                    });
                    netInfoParameters.Add("reqParam", device);
                    HttpMgr.SendPost(NetData.CloudEyes.S_GetNetInfo._ID, NetData.CloudEyes.S_GetNetInfo._URL, netInfoParameters, new object[] { pDeviceCode });
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(ex.Message, LogType.Error);
                }
            });
        }

        /// <summary>
        /// Sends the same three requests as GetDeviceAbility, but the capability request goes to
        /// S_GetGDDeviceAbility with an extra type "2" field. Everything runs on the caller's
        /// thread, so exceptions from building or posting reach the caller.
        /// </summary>
        public static void GetGDDeviceAbility(string pDeviceCode)//每次选中设备后都请求此接口
        {
            //S_GetGDDeviceAbility 获得设备能力
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("deviceCode", pDeviceCode);
            data.Add("type", "2");
            HttpMgr.SendPost(NetData.CloudEyes.S_GetGDDeviceAbility._ID, NetData.CloudEyes.S_GetGDDeviceAbility._URL, data, new object[] { pDeviceCode });

            Dictionary<string, string> configParameters = new Dictionary<string, string>();
            string reqParam = JsonConvert.SerializeObject(new RequestDevice
            {
                deviceId = pDeviceCode,
                type = 5
            });
            configParameters.Add("reqParam", reqParam);
            HttpMgr.SendPost(NetData.CloudEyes.S_GetDeviceConfig2._ID, NetData.CloudEyes.S_GetDeviceConfig2._URL, configParameters, new object[] { pDeviceCode });

            // 查询云设备在线状态
            Dictionary<string, string> netInfoParameters = new Dictionary<string, string>();
            List<string> devs = new List<string>();
            devs.Add(pDeviceCode);
            string device = JsonConvert.SerializeObject(new RequestDevice2
            {
                deviceIds = devs,
            });
            netInfoParameters.Add("reqParam", device);
            HttpMgr.SendPost(NetData.CloudEyes.S_GetNetInfo._ID, NetData.CloudEyes.S_GetNetInfo._URL, netInfoParameters, new object[] { pDeviceCode });
        }
        
        /// <summary>
        /// 获取设备集联权限信息
        /// </summary>
        /// <param name="pDeviceCode">设备编码</param>
        /// <param name="treeType">设备树类型</param>
        /// <param name="realRegionCode">区域编码</param>
        public static void GetDeviceCascadingPermission(string pDeviceCode, string treeType, string realRegionCode)
        {
            //2020-01-15新能力集请求
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("deviceCode", pDeviceCode);
            // type is sent only when treeType is not blank, so a call with "" or null sends
            // deviceCode alone, like the one-argument overload.
            if (!string.IsNullOrWhiteSpace(treeType))
            {
                data.Add("type", treeType);
            }
            // No context array is passed; OnQryDevicePer correspondingly reads its argument as the
            // response itself.
            HttpMgr.SendPost(NetData.CloudEyes.S_QryDevicePer._ID, NetData.CloudEyes.S_QryDevicePer._URL, data);
        }
        /// <summary>
        /// 设置设备方向
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void SetDeviceDirection(string pDeviceCode, int pDirection)
        {
            Dictionary<string, string> Data = new Dictionary<string, string>();
            Data.Add("deviceCode", pDeviceCode);
            // featureJson is built by concatenation with a single-quoted key, so direction 1 gives
            // {'imageInversionFlag':1}. The device code and direction travel as context with the
            // request.
            string featureJson = "{'imageInversionFlag':" + pDirection.ToString() + "}";
            Data.Add("featureJson", featureJson);
            Data.Add("deviceType", "0");
            HttpMgr.SendPost(NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro._ID, NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro._URL, Data, new object[] { pDeviceCode, pDirection });
        }

        /// <summary>
        /// 根据设备Code获取所属节点
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <param name="keyValuePairs"></param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, string treeType, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null)
        {
            // Searches depth first for the region whose device list holds the code. With no
            // dictionary given, it starts from the top-level cache for the tree type; a type other
            // than "1", "2" or "6" finds nothing. At each node the children are searched before
            // the node's own list, so if region R holds child C and both list D01, C is returned.
            // Only loaded devices count, so a device on a page that was never loaded is not found.
            OrganizationDeviceItem organizationDeviceItem = null;
            if (keyValuePairs == null)
            {
                switch (treeType)
                {
                    case "1":
                        keyValuePairs = m_DeviceTreeDict;
                        break;
                    case "2":
                    case "6":
                        keyValuePairs = m_CusDeviceTreeDict;
                        break;
                }
            }
            if (keyValuePairs != null)
            {
                foreach (OrganizationDeviceItem item in keyValuePairs.Values)
                {
                    if (item.organizationDeviceModelListDict != null && item.organizationDeviceModelListDict.Count > 0 && organizationDeviceItem == null)
                    {
                        organizationDeviceItem = GetOrganizationDeviceItemByDevice(pDeviceCode, treeType, item.organizationDeviceModelListDict);
                        if (organizationDeviceItem != null)
                        {
                            break;
                        }
                    }
                    if (item.deviceModelList != null && item.deviceModelList.Count > 0)
                    {
                        // The Where and Count calls scan the whole list. The first matching region
                        // in enumeration order wins.
                        if (item.deviceModelList.Where(t => t.deviceCode == pDeviceCode).Count() > 0)
                        {
                            organizationDeviceItem = item;
                            break;
                        }
                    }
                }
            }
            return organizationDeviceItem;
        }

        /// <summary>
        /// 添加一个设备
        /// </summary>
        /// <param name="netDataDeviceList"></param>
        public static void AddDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            // Stamps treeNodeType 3 and the tree type on the given object and stores that same
            // object under its code, replacing any entry with that code, so the last device added
            // with a code wins. A null deviceCode makes ContainsKey throw ArgumentNullException.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList, treeType);
            if (!m_DeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_DeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_DeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        /// <summary>
        /// 添加一个设备
        /// </summary>
        /// <param name="netDataDeviceList"></param>
        public static void AddCusDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            // Works as AddDeviceItem does, but for the business-tree cache. If the same object is
            // added to both caches, whichever call runs last leaves its treeType.
            DeviceItem deviceItem = CreateDeviceItem(netDataDeviceList, treeType);
            if (!m_CusDeviceDict.ContainsKey(deviceItem.deviceCode))
            {
                m_CusDeviceDict.Add(deviceItem.deviceCode, deviceItem);
            }
            else
            {
                m_CusDeviceDict[deviceItem.deviceCode] = deviceItem;
            }
        }

        /// <summary>
        /// 创建设备树节点
        /// </summary>
        /// <param name="netDataDeviceList"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            // Returns the object it was given after setting treeNodeType 3 and treeType on it. No
            // new DeviceItem is made, so callers and caches holding that object all see the
            // change.
            netDataDeviceList.treeNodeType = 3;
            netDataDeviceList.treeType = treeType;
            return netDataDeviceList;
        }

        /// <summary>
        /// 设备是否在线
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <returns></returns>
        public static bool GetDeviceLineState(string pDeviceCode)
        {
            // Checks the user-tree cache only. A code not cached there, including one known only
            // to the business tree, reads as offline.
            DeviceItem device = GetDevice(pDeviceCode);
            if (device == null)
                return false;
            return device.onlineStatus;
        }

        /// <summary>
        /// Finds a region by id at any depth. It first tries a direct lookup at this level, then
        /// searches each node's child dictionary recursively in enumeration order. A null or empty
        /// dictionary, or a node whose children were never loaded, contributes nothing, and an id
        /// found nowhere returns null. A null groupId makes TryGetValue throw when the dictionary
        /// has entries.
        /// </summary>
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId, int treeNodeLevel, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            OrganizationDeviceItem organizationDeviceItem = null;
            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                deviceTreeDict.TryGetValue(groupId, out organizationDeviceItem);
            }
            if (organizationDeviceItem == null && deviceTreeDict != null)
            {
                foreach (KeyValuePair<string, OrganizationDeviceItem> keyValuePair in deviceTreeDict)
                {
                    organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, keyValuePair.Value.organizationDeviceModelListDict);
                    if (organizationDeviceItem != null)
                    {
                        break;
                    }
                }
            }
            return organizationDeviceItem;
        }
        /// <summary>
        /// Refreshes the online state of every user-tree device on a background thread. The values
        /// are copied to an array first, so changes to the dictionary during the loop do not affect
        /// it. Each device is followed by a 20 ms pause, so 100 devices take at least two seconds.
        /// </summary>
        private static async void DoRefreshLineState(string treeType)
        {
            await Task.Run(() =>
            {
                DeviceItem[] devList = new DeviceItem[m_DeviceDict.Count];
                m_DeviceDict.Values.CopyTo(devList, 0);
                foreach (var dev in devList)
                {
                    if (dev != null)
                    {
                        dev.RefreshLineState(treeType);
                        System.Threading.Thread.Sleep(20);
                    }
                }
            });
        }

        /// <summary>
        /// Applies an S_GetDeviceStatus reply, with the device code taken from index 1 of the
        /// context. The user-tree copy is preferred: when it exists, only it is updated, even if
        /// the business tree also holds the code. Otherwise the miss is logged and the
        /// business-tree copy, if any, is updated instead. DeviceLineState is raised with the
        /// object that changed, and nothing is raised when neither cache has the code.
        /// </summary>
        private static void OnDeviceLineStateCallBack(object pArg)
        {
            if (pArg == null)
                return;
            object[] Data = pArg as object[];
            NetData.CloudEyes.S_GetDeviceStatus netData = Data[0] as NetData.CloudEyes.S_GetDeviceStatus;
            if (netData == null)
                return;
            string deviceCode = Data[1] as string;
            // Both statuses pass through a string form before being set: onlineStatus maps to "1"
            // or "0", and cloudStatus counts as true only when its text is exactly "1".
            string onlineStatus = netData.onlineStatus ? "1" : "0";
            string cloudStatus = netData.cloudStatus.ToString();

            DeviceItem device = GetDevice(deviceCode);
            if (device == null)
            {
                LogHelper.WriteLog("DeviecItem is null, deviceCode:" + deviceCode, LogType.Error);
                DeviceItem cusDevice = GetCusDevice(deviceCode);
                if (cusDevice != null)
                {
                    cusDevice.onlineStatus = (onlineStatus == "1" ? true : false);
                    cusDevice.cloudStatus = (cloudStatus == "1" ? true : false);
                    EventMgr.TriggerEvent(EventId.DeviceLineState, cusDevice);
                }
                return;
            }
            device.onlineStatus = (onlineStatus == "1" ? true : false);
            device.cloudStatus = (cloudStatus == "1" ? true : false);
            EventMgr.TriggerEvent(EventId.DeviceLineState, device);
        }

        /// <summary>
        /// 设置正在播放的设备列表
        /// </summary>
        /// <param name="isAdd"></param>
        /// <param name="deviceCode"></param>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "")
        {
            // Adds or removes one code without creating duplicates; removing an absent code does
            // nothing. The returned list is the live one, so callers see later changes until
            // SetPlayList(List<string>) swaps in a different list.
            if (isAdd)
            {
                if (m_IsPlayingDevice.Contains(deviceCode) == false)
                {
                    m_IsPlayingDevice.Add(deviceCode);
                }
            }
            else
            {
                if (m_IsPlayingDevice.Contains(deviceCode) == true)
                {
                    m_IsPlayingDevice.Remove(deviceCode);
                }
            }
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 获取正在播放的设备列表
        /// </summary>
        public static void SetPlayList()
        {
            // Asks SquaredAction for the playing list and sets the reply handler to the
            // List<string> overload, chosen by the delegate's signature, which replaces
            // m_IsPlayingDevice with the list it receives.
            SquaredAction.GetPlayingDeviceList();
            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }

        public static void SetPlayList(List<string> input)
        {
            // Replaces the list reference rather than copying into the list. Lists returned
            // earlier by SetPlayingDeviceList or GetPlayList keep pointing at the old list, and
            // later Add or Remove calls work on the list object passed in here.
            m_IsPlayingDevice = input;
        }

        public static List<string> GetPlayList()
        {
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 设置当前节点是否点击过
        /// </summary>
        /// <param name="treeType"></param>
        /// <param name="groupId"></param>
        /// <param name="treeNodeLevel"></param>
        /// <param name="hasExpand"></param>
        /// <param name="aIAbilityType"></param>
        public static void SetCurrentItemHasExpandStauts(string treeType, string groupId, int treeNodeLevel, bool hasExpand, int aIAbilityType)
        {
            // Marks a region as expanded or collapsed. Tree "1" searches AIDeviceMgr's tree for
            // aIAbilityType 1 or 2 and the user tree for any other value; tree "2" searches the
            // business tree. Any other tree type, "6" included, or an id that is not found, leaves
            // everything unchanged.
            OrganizationDeviceItem organizationDeviceItem = null;
            switch (treeType)
            {
                case "1":
                    switch (aIAbilityType)
                    {
                        case 1:
                        case 2:
                            organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, AIDeviceMgr.GetAllOrganizationDevice(aIAbilityType));
                            break;
                        default:
                            organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
                            break;
                    }
                    break;
                case "2":
                    organizationDeviceItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_CusDeviceTreeDict);
                    break;
            }
            if (organizationDeviceItem != null)
            {
                organizationDeviceItem.hasExpand = hasExpand;
            }
        }

        private static void ReadLocalData(string treeType)
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Rebuilds one region from XML. xmlNodes are the field elements of a single region,
        /// matched by name, and unknown names are ignored. Each organizationDeviceModelListDict
        /// element is read as the fields of one child region and added to this region's children.
        /// Each deviceModelList element is read as the fields of one device, which is also put into
        /// the cache for tree "1" or "2". The finished region is added to DeviceTreeDict under its
        /// id.
        /// </summary>
        private static void GetChildNodes(Dictionary<string, OrganizationDeviceItem> DeviceTreeDict, System.Xml.XmlNodeList xmlNodes, string treeType)
        {
            OrganizationDeviceItem organizationDeviceItem = new OrganizationDeviceItem();
            organizationDeviceItem.deviceModelList = new List<DeviceItem>();
            foreach (System.Xml.XmlNode xmlNode in xmlNodes)
            {
                string xName = xmlNode.Name;
                switch (xName)
                {
                    case "id":
                        organizationDeviceItem.id = xmlNode.InnerText;
                        break;
                    case "parentId":
                        organizationDeviceItem.parentId = xmlNode.InnerText;
                        break;
                    case "name":
                        organizationDeviceItem.name = xmlNode.InnerText;
                        break;
                    case "treeNodeType":
                        // Blank values fall back to defaults: treeNodeType 1 and treeNodeLevel 0
                        // here, and false for the flags. Convert.ToInt32 throws on non-numeric
                        // text, and Convert.ToBoolean accepts "True" or "false" in any case but
                        // throws on "1" or "0".
                        organizationDeviceItem.treeNodeType = !string.IsNullOrWhiteSpace(xmlNode.InnerText) ? Convert.ToInt32(xmlNode.InnerText) : 1;
                        break;
                    case "treeNodeLevel":
                        organizationDeviceItem.treeNodeLevel = !string.IsNullOrWhiteSpace(xmlNode.InnerText) ? Convert.ToInt32(xmlNode.InnerText) : 0;
                        break;
                    case "hasChildren":
                        organizationDeviceItem.hasChildren = !string.IsNullOrWhiteSpace(xmlNode.InnerText) ? Convert.ToBoolean(xmlNode.InnerText) : false;
                        break;
                    case "hasExpand":
                        organizationDeviceItem.hasExpand = !string.IsNullOrWhiteSpace(xmlNode.InnerText) ? Convert.ToBoolean(xmlNode.InnerText) : false;
                        break;
                    case "onlineDeviceCount":
                        organizationDeviceItem.onlineDeviceCount = xmlNode.InnerText;
                        break;
                    case "deviceCount":
                        organizationDeviceItem.deviceCount = xmlNode.InnerText;
                        break;
                    case "TopIdPath":
                        organizationDeviceItem.TopIdPath = xmlNode.InnerText;
                        break;
                    case "TopIdPathName":
                        organizationDeviceItem.TopIdPathName = xmlNode.InnerText;
                        break;
                    case "IsChecked":
                        organizationDeviceItem.IsChecked = !string.IsNullOrWhiteSpace(xmlNode.InnerText) ? Convert.ToBoolean(xmlNode.InnerText) : false;
                        break;
                    case "organizationDeviceModelListDict":
                        if (xmlNode.ChildNodes.Count > 0)
                        {
                            GetChildNodes(organizationDeviceItem.organizationDeviceModelListDict, xmlNode.ChildNodes, treeType);
                        }
                        break;
                    case "deviceModelList":
                        if (xmlNode.ChildNodes.Count > 0)
                        {
                            // One DeviceItem is built per deviceModelList element, so a region
                            // with three devices needs three such elements. A blank treeNodeType
                            // gives 0 here, not 1 as it does for regions.
                            DeviceItem deviceItem = new DeviceItem();
                            foreach (System.Xml.XmlNode xn in xmlNode.ChildNodes)
                            {
                                string xNames = xn.Name;
                                switch (xNames)
                                {
                                    case "treeNodeType":
                                        deviceItem.treeNodeType = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToInt32(xn.InnerText) : 0;
                                        break;
                                    case "treeNodeLevel":
                                        deviceItem.treeNodeLevel = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToInt32(xn.InnerText) : 0;
                                        break;
                                    case "parentId":
                                        deviceItem.parentId = xn.InnerText;
                                        break;
                                    case "TopIdPath":
                                        deviceItem.TopIdPath = xn.InnerText;
                                        break;
                                    case "TopIdPathName":
                                        deviceItem.TopIdPathName = xn.InnerText;
                                        break;
                                    case "IsChecked":
                                        deviceItem.IsChecked = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                                        break;
                                    case "latitude":
                                        deviceItem.latitude = xn.InnerText;
                                        break;
                                    case "deviceCode":
                                        deviceItem.deviceCode = xn.InnerText;
                                        break;
                                    case "deviceName":
                                        deviceItem.deviceName = xn.InnerText;
                                        break;
                                    case "location":
                                        deviceItem.location = xn.InnerText;
                                        break;
                                    case "longitude":
                                        deviceItem.longitude = xn.InnerText;
                                        break;
                                    case "onlineStatus":
                                        deviceItem.onlineStatus = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                                        break;
                                    case "cloudStatus":
                                        deviceItem.cloudStatus = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                                        break;
                                    case "bandStatus":
                                        deviceItem.bandStatus = xn.InnerText;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            organizationDeviceItem.deviceModelList.Add(deviceItem);
                            // Only tree types "1" and "2" register the devices in a cache; for
                            // other types the devices stay only in the region's list.
                            switch (treeType)
                            {
                                case "1":
                                    AddDeviceItem(deviceItem, treeType);
                                    break;
                                case "2":
                                    AddCusDeviceItem(deviceItem, treeType);
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Dictionary.Add throws ArgumentException when a region with the same id is already
            // present, and ArgumentNullException when no id element was read.
            DeviceTreeDict.Add(organizationDeviceItem.id, organizationDeviceItem);
        }
        #endregion

        // members carried over from CusDeviceMgr.2.cs, a repeat of this class left out of the build

        /// <summary>
        /// 获取设备联网级联权限信息
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void GetDeviceCascadingPermission(string pDeviceCode)
        {
            // Sends only deviceCode, as the three-argument overload does for a blank treeType, and
            // OnQryDevicePer receives the reply the same way.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", pDeviceCode);
            HttpMgr.SendPost(S_QryDevicePer._ID, S_QryDevicePer._URL, dict);
        }
    }
}
