/*
 * Caches two device trees in static state and serves them to the views through EventMgr: tree type
 * "1" (my devices) and tree type "2" (the business tree). Each tree keeps a dictionary of
 * top-level region or group nodes, whose children and device lists fill in lazily, plus a flat
 * deviceCode-to-DeviceItem dictionary. Init must run first so that HTTP replies reach the private
 * callbacks. Request methods post through HttpMgr with an object[] context, and each callback
 * reads the reply at index 0 and that context after it. Ability, permission and status replies
 * then update the cached DeviceItem objects in place.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// Every member is static, so all windows and callers share one copy of each tree, the flat
    /// device dictionaries and the playing-device list.
    /// </summary>
    class CusDeviceMgr
    {
        /// <summary>
        /// GetDeviceTree sets this start stamp just before the top-level request.
        /// OnDeviceTreeCallBack and OnAllDeviceCallBack subtract it from the end stamp to log and
        /// print elapsed time, so later child or page loads are also measured from that first
        /// request.
        /// </summary>
        public static DateTime dtDeviceListBegin = new DateTime();//设备列表的HTTP请求开始时间
        private static DateTime dtDeviceListEnd = new DateTime();//设备列表的HTTP请求结束时间
        /// <summary>
        /// The business-tree counterpart, set only in GetCusDeviceTree and read when a type "2"
        /// reply arrives.
        /// </summary>
        public static DateTime dtCascadeListBegin = new DateTime();//业务树设备列表的HTTP请求开始时间
        private static DateTime dtCascadeListEnd = new DateTime();//业务树设备列表的HTTP请求结束时间

        // 默认在页面加载时获取设备分组及设备的层级数据总量为50
        public const int g_DevicePageSize = 50;

        // 设备树列表设置为true时，一键下发发送地址时 按条发送
        public const bool g_ShowItemOneByOne = true;

        // 临时存储本地下载的设备组织树数据
       public static Dictionary<string, OrganizationDeviceItem> m_LocalDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        // 设备字典数据(增加权限标识)
        private static Dictionary<string, DeviceItem> m_DeviceDict = new Dictionary<string, DeviceItem>();

        // 设备树数据
        private static Dictionary<string, OrganizationDeviceItem> m_DeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        // 设备字典数据(增加权限标识)
        private static Dictionary<string, DeviceItem> m_CusDeviceDict = new Dictionary<string, DeviceItem>();

        // 设备树数据
        private static Dictionary<string, OrganizationDeviceItem> m_CusDeviceTreeDict = new Dictionary<string, OrganizationDeviceItem>();

        // 正在操作的设备列表（开启预览、回放、播放语音、开启告警信息中的设备）包含ai设备(厂内平台)
        private static List<string> m_IsPlayingDevice = new List<string>();

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // 监听获取区域及分组列表返回请求
            EventMgr.AddListener(S_GetReginWithList._ID, OnDeviceTreeCallBack);

            // 监听获取区域下设备列表接口返回请求
            EventMgr.AddListener(S_GetDeviceList._ID, OnAllDeviceCallBack);

            // 监听设备状态接口返回请求（客流系统无设备状态监听）
            EventMgr.AddListener(S_GetDeviceStatus._ID, OnDeviceLineStateCallBack);

            // 监听获取我的设备详情接口返回请求
            EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);

            // This reply has a nested cameraInfo/deviceInfo shape, so it has its own handler. It
            // writes into the same DeviceItem fields as OnDeviceAbility.
            EventMgr.AddListener(S_GetGDDeviceAbility._ID, OnGDDeviceAbility);

            // 监听获取设备联网级联权限信息接口返回请求
            EventMgr.AddListener(S_QryDevicePer._ID, OnQryDevicePer);
        }

        /// <summary>
        /// 清空设备树数据
        /// </summary>
        public static void ClearDeviceTree()
        {
            // This clears only the type "1" caches. The next GetDeviceTree finds the tree empty
            // and re-requests the top level instead of replaying cached nodes.
            m_DeviceDict.Clear();
            m_DeviceTreeDict.Clear();
        }

        /// <summary>
        /// 获取设备组织树
        /// </summary>
        public static void GetDeviceTree()
        {
            // The tree dictionary is created at declaration and never reassigned here, so in
            // practice only Count decides. A non-empty cache is replayed to the view and no
            // request is sent.
            if (m_DeviceTreeDict != null && m_DeviceTreeDict.Count > 0)
            {
                // 已有树数据，直接展示
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForList, m_DeviceTreeDict);
            }
            else
            {
                // 暂无树数据，请求接口并展示
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);

                // The start stamp is taken here, before the post, so the logged duration covers
                // the full round trip up to the callback.
                dtDeviceListBegin = DateTime.Now;

                // An empty regionId with a null parent asks for the top level. With no parent in
                // the context, the callback clears and rebuilds m_DeviceTreeDict.
                GetReginWithList("1", "", null);
            }
        }

        /// <summary>
        /// 设备树数据
        /// type 1-我的设备；2-联网级联
        /// regionId 机构id
        /// organizationDeviceItem 查询子节点的上级节点对象
        /// </summary>
        public static void GetReginWithList(string treeType, string regionId, OrganizationDeviceItem organizationDeviceItem)
        {
            // The type and region id are the only form fields. The parent node does not go to the
            // server; it travels in the context so that the callback knows where to attach the
            // returned children.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("type", treeType);
            dict.Add("regionId", regionId);
            // The context order {treeType, parent} must match how OnDeviceTreeCallBack indexes its
            // argument. The reply comes back as index 0, followed by these two values.
            HttpMgr.SendPost(S_GetReginWithList._ID, S_GetReginWithList._URL, dict, new object[] { treeType, organizationDeviceItem });
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            DeviceItem device = null;
            // A null code returns null without a lookup, because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key. An unknown code also yields null, since
            // TryGetValue leaves the out value at default.
            if (pDeviceCode != null)
            {
                m_DeviceDict.TryGetValue(pDeviceCode, out device);
            }
            return device;
        }

        /// <summary>
        /// 获取所有设备数据
        /// </summary>
        /// <returns>所有设备数据</returns>
        public static Dictionary<string, DeviceItem> GetAllDeviceItem()
        {
            // The live dictionary is returned, not a copy. The ability and permission callbacks
            // add placeholder devices through it, and anything a caller changes here changes the
            // cache.
            return m_DeviceDict;
        }

        /// <summary>
        /// 获取所有组织数据
        /// </summary>
        /// <returns>所有组织数据</returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationDevice()
        {
            // This is also the live top-level node dictionary, with children reachable through
            // each node's organizationDeviceModelListDict.
            return m_DeviceTreeDict;
        }

        /// <summary>
        /// 清空设备树数据
        /// </summary>
        public static void ClearCusDeviceTree()
        {
            // This clears only the type "2" caches, which makes the next GetCusDeviceTree request
            // the business tree again.
            m_CusDeviceDict.Clear();
            m_CusDeviceTreeDict.Clear();
        }

        /// <summary>
        /// 获取设备组织树-业务树
        /// </summary>
        public static void GetCusDeviceTree()
        {
            // Only the CustomerService and InDistributor registration roles get a business tree.
            // Any other role returns here without raising DeviceTreeLoading, so no spinner is
            // started that would need stopping.
            if (LoginUserModel.registerRole != (int)DeviceTreeRegisterRoleType.CustomerService && LoginUserModel.registerRole != (int)DeviceTreeRegisterRoleType.InDistributor)
            {
                // 非企业坐席或内部运营人员
                return;
            }

            // The behaviour is the same as the type "1" path, but the cached business-tree
            // dictionary is replayed with the business-tree notification.
            if (m_CusDeviceTreeDict != null && m_CusDeviceTreeDict.Count > 0)
            {
                // 已有树数据，直接展示
                EventMgr.TriggerEvent(EventId.NotifyGetAllReginWithGroupListForCus, m_CusDeviceTreeDict);
            }
            else
            {
                // 暂无树数据，请求接口并展示
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, true);

                // The business tree has its own start stamp, so the two trees can load at the same
                // time without overwriting each other's timing.
                dtCascadeListBegin = DateTime.Now;

                // Type "2" with an empty region and a null parent requests the business tree's top
                // level.
                GetReginWithList("2", "", null);
            }
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        public static DeviceItem GetCusDevice(string pDeviceCode)
        {
            DeviceItem device = null;
            // As in GetDevice, a null code returns null, which avoids the ArgumentNullException
            // that TryGetValue would throw.
            if (pDeviceCode != null)
            {
                m_CusDeviceDict.TryGetValue(pDeviceCode, out device);
            }
            return device;
        }

        /// <summary>
        /// 获取所有设备数据
        /// </summary>
        /// <returns>所有设备数据</returns>
        public static Dictionary<string, DeviceItem> GetAllCusDeviceItem()
        {
            return m_CusDeviceDict;
        }

        /// <summary>
        /// 获取所有组织数据
        /// </summary>
        /// <returns>所有组织数据</returns>
        public static Dictionary<string, OrganizationDeviceItem> GetAllOrganizationCusDevice()
        {
            return m_CusDeviceTreeDict;
        }

        /// <summary>
        /// 切换播放器设备，清空页码信息
        /// </summary>
        /// <param name="groupItem"></param>
        public static void ClearPage(OrganizationDeviceItem groupItem)
        {
            if (groupItem == null)
            {
                return;
            }

            // Only values above 1 are reset, so 0 and 1 are left as they are. OnAllDeviceCallBack
            // raises LastPageIndex once per non-empty page, so a node that loaded three pages goes
            // back to 1 here.
            if (groupItem.LastPageIndex > 1)
            {
                // 保险起见 清空前端已经加载的页码 确保下次请求都是第一页
                groupItem.LastPageIndex = 1;
            }
        }

        /// <summary>
        /// OnDeviceTreeCallBack 首次顶级节点接口获取回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceTreeCallBack(object pArg)
        {
            // A null argument still stops the loading indicator, so the view never waits forever
            // on a reply that carried nothing.
            if (pArg == null)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                return;
            }

            string treeType = "";
            S_GetReginWithList result = null;

            // 查询下级获取区域及分组列表返回请求
            OrganizationDeviceItem organizationDeviceItem = null;
            // The argument arrives as {reply, treeType} for a top-level load or as {reply,
            // treeType, parent} for a child load, matching the context that GetReginWithList
            // posts.
            object[] objArr = pArg as object[];
            if (objArr != null && objArr.Length > 1)
            {
                result = objArr[0] as S_GetReginWithList;
                treeType = objArr[1] as string;
            }
            // With three or more items the third is the parent node, and its presence selects the
            // child branch further down. With exactly two it stays null and the top-level branch
            // runs.
            if (objArr != null && objArr.Length > 2)
            {
                result = objArr[0] as S_GetReginWithList;
                treeType = objArr[1] as string;
                organizationDeviceItem = objArr[2] as OrganizationDeviceItem;
            }
            else if (result == null)
            {
                result = pArg as S_GetReginWithList;
            }
            // A non-zero code shows the server message and stops the spinner, but processing
            // continues. A failed top-level reply therefore still clears the cached tree and sends
            // the top-level notification with whatever list the reply carries.
            if (result.code != 0)
            {
                NetDataCommon.ShowNetMsg(result);
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
            }
            // Each reply, whether it succeeded or failed, is recorded through TalleViaLogHelper
            // with the tag "60000" and the request URL.
            TalleViaLogHelper.AddTalleViaLog(result, "60000", S_GetReginWithList._URL, "", "", null);
            try
            {
                string pid = string.Empty;
                // With no parent, the reply replaces the whole top level. Clearing first means
                // nodes the server no longer returns disappear, and previously loaded children go
                // with them.
                if (organizationDeviceItem == null)
                {
                    switch (treeType)
                    {
                        case "1":
                            m_DeviceTreeDict.Clear();
                            break;
                        case "2":
                            m_CusDeviceTreeDict.Clear();
                            break;
                    }

                    if (result.reginWithGroupList != null)
                    {
                        foreach (NetDataReginWithList item in result.reginWithGroupList)
                        {
                            pid = item.id;
                            string name = item.name;

                            // With a null parent, CreatOrganizationDeviceItem gives the node level
                            // 1, a TopIdPath equal to its own id, and an unchecked state.
                            OrganizationDeviceItem itemOrg = CreatOrganizationDeviceItem(item, null, treeType);

                            switch (treeType)
                            {
                                case "1":
                                    // When the server repeats an id, the first node is kept and
                                    // later ones are skipped, which avoids the ArgumentException
                                    // that Dictionary.Add throws on a duplicate key. The type "2"
                                    // case below does the same with a negated test.
                                    if (m_DeviceTreeDict.ContainsKey(item.id))
                                    {
                                        break;
                                    }

                                    m_DeviceTreeDict.Add(item.id, itemOrg);
                                    break;
                                case "2":
                                    if (!m_CusDeviceTreeDict.ContainsKey(item.id))
                                    {
                                        m_CusDeviceTreeDict.Add(item.id, itemOrg);
                                    }
                                    break;
                            }
                        }
                    }

                    // Only the type "1" path stops the loading indicator here. A successful
                    // business-tree top-level load leaves DeviceTreeLoading as it was.
                    switch (treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListForList, m_DeviceTreeDict);//通知设备树展示顶级节点
                            EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetTopReginWithGroupListForCus, m_CusDeviceTreeDict);//通知设备业务树展示顶级节点
                            break;
                    }
                }
                else
                {
                    // Child load: the returned nodes become children of the node that was
                    // expanded, which is the same object the view holds, so the view can redraw it
                    // in place.
                    pid = organizationDeviceItem.id;
                    string name = organizationDeviceItem.name;

                    string realRegionCode = organizationDeviceItem.realRegionCode;
                    // A new dictionary replaces any earlier children. Expanding the same node
                    // again reloads its children from scratch, and previously loaded grandchildren
                    // and their expand state are dropped.
                    organizationDeviceItem.organizationDeviceModelListDict = new Dictionary<string, OrganizationDeviceItem>();
                    if (result.reginWithGroupList != null)
                    {
                        foreach (NetDataReginWithList item in result.reginWithGroupList)
                        {
                            OrganizationDeviceItem itemOrg = CreatOrganizationDeviceItem(item, organizationDeviceItem, treeType);

                            // When child ids repeat, the first one is kept. The key is
                            // item.id.ToString(), which matches the plain item.id key used at the
                            // top level if id is a string.
                            if (!organizationDeviceItem.organizationDeviceModelListDict.ContainsKey(item.id.ToString()))
                            {
                                organizationDeviceItem.organizationDeviceModelListDict.Add(item.id.ToString(), itemOrg);
                            }
                        }
                    }

                    // The child notification carries the parent node, and its
                    // organizationDeviceModelListDict now holds the fresh children.
                    switch (treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForList, organizationDeviceItem);//通知设备树显示下级节点
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForCus, organizationDeviceItem);//通知设备树显示下级节点
                            break;
                    }
                }

                // Both end stamps are set whatever the tree type, but only the one that matches
                // treeType is logged below. Each is measured against its own start stamp.
                dtDeviceListEnd = DateTime.Now;
                dtCascadeListEnd = DateTime.Now;
                switch (treeType)
                {
                    case "1":
                        // For example, a start stamp 850 ms before this point records "850ms"
                        // under "pc_catalogue_device_time".
                        TalleViaLogHelper.AddTalleViaLog(null, "60000", "", "pc_catalogue_device_time", "", (dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalMilliseconds.ToString() + "ms"));
                        break;
                    case "2":
                        TalleViaLogHelper.AddTalleViaLog(null, "60000", "", "pc_catalogue_team_time", "", (dtCascadeListEnd.Subtract(dtCascadeListBegin).TotalMilliseconds.ToString() + "ms"));
                        break;
                }
                // The console line always uses the type "1" stamps, even for a business-tree
                // reply. The node id is empty for a top-level load because the parent is null.
                Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树层级耗时：{1}秒", organizationDeviceItem?.id, dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));
            }
            catch (Exception e)
            {
                // Any exception while building nodes is logged and stops the spinner, so a
                // malformed reply leaves the tree as far as it was filled.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备组织树区域数据回调发生异常！" + e.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 创建设备树子节点数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="organizationDeviceItem"></param>
        /// <returns></returns>
        private static OrganizationDeviceItem CreatOrganizationDeviceItem(NetDataReginWithList item, OrganizationDeviceItem organizationDeviceItem, string treeType)
        {
            // A fresh node is built from the network item. treeNodeType is Group when havDevice is
            // 1 and Region otherwise, and haveDevice keeps the raw value.
            OrganizationDeviceItem itemOrg = new OrganizationDeviceItem();
            itemOrg.id = item.id;
            itemOrg.parentId = organizationDeviceItem?.id;
            itemOrg.name = CommonBase.GetStringFilePath(item.name);
            itemOrg.treeType = treeType;
            itemOrg.treeNodeType = item.havDevice == 1 ? (int)NodeTreeType.Group : (int)NodeTreeType.Region;
            itemOrg.hasChildren = item.hasChildren;
            itemOrg.haveDevice = item.havDevice;
            // The level counts down from the top. A top node is 1, its child 2, and a device under
            // that child gets 3 in OnAllDeviceCallBack.
            itemOrg.treeNodeLevel = organizationDeviceItem == null ? 1 : organizationDeviceItem.treeNodeLevel + 1;
            itemOrg.regionCode = item.regionCode;
            itemOrg.realRegionCode = item.realRegionCode;
            itemOrg.regionType = item.regionType.ToString() ?? "";
            // Paths grow by appending with commas. A parent path of "A,B" and an id of "C" give
            // "A,B,C", and a parent with a blank path or no parent gives just "C". TopIdPathName
            // is built the same way from names.
            itemOrg.TopIdPath = !string.IsNullOrWhiteSpace(organizationDeviceItem?.TopIdPath) ? organizationDeviceItem?.TopIdPath + "," + itemOrg.id : itemOrg.id;
            itemOrg.TopIdPathName = !string.IsNullOrWhiteSpace(organizationDeviceItem?.TopIdPathName) ? organizationDeviceItem?.TopIdPathName + "," + itemOrg.name : itemOrg.name;
            // Children take the parent's checked state, so expanding a checked group shows its new
            // children checked as well.
            itemOrg.IsChecked = organizationDeviceItem == null ? false : organizationDeviceItem.IsChecked;
            return itemOrg;
        }

        /// <summary>
        /// OnAllDeviceCallBack
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnAllDeviceCallBack(object pArg)
        {
            // The argument is {reply, treeType, parent node, isClearData}. When the fourth item is
            // absent, isClearData stays true. True replaces the node's device list, as for a first
            // page or a refresh. False appends one page for "load more".
            try
            {
                if (pArg == null)
                {
                    return;
                }
                string treeType = "";
                bool isClearData = true;
                S_GetDeviceList getDeviceList = null;
                OrganizationDeviceItem organizationDeviceItem = null;
                OrganizationDeviceItem organizationDeviceItemTemp = null;
                object[] objArr = pArg as object[];
                if (objArr != null && objArr.Length > 1)
                {
                    getDeviceList = objArr[0] as S_GetDeviceList;
                    treeType = objArr[1] as string;
                }
                if (objArr != null && objArr.Length > 2)
                {
                    organizationDeviceItem = objArr[2] as OrganizationDeviceItem;
                }
                if (objArr != null && objArr.Length >= 4)
                {
                    // This unboxing cast assumes the fourth context item is a bool. Any other type
                    // throws InvalidCastException, which the catch below logs.
                    isClearData = (bool)objArr[3];
                }
                // On a server error a temporary node is created even though its device list stays
                // null. That makes it non-null, so it receives page data below, and the error
                // notification further down is chosen by code, not by this object.
                if (getDeviceList.code != 0)
                {
                    NetDataCommon.ShowNetMsg(getDeviceList);
                    EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                    organizationDeviceItemTemp = new OrganizationDeviceItem();
                }
                TalleViaLogHelper.AddTalleViaLog(getDeviceList, "60000", S_GetDeviceList._URL, "", "", null);
                // Devices are processed only when the reply has a list and a parent node to attach
                // them to.
                if (getDeviceList.deviceList != null && organizationDeviceItem != null)
                {
                    // In replace mode the parent's list is swapped for a new one. In append mode
                    // the existing list is kept, and a temporary node gathers only this page so
                    // the view receives just the new rows.
                    if (isClearData)
                    {
                        organizationDeviceItem.deviceModelList = new List<DeviceItem>();
                    }
                    else
                    {
                        organizationDeviceItemTemp = new OrganizationDeviceItem();
                        organizationDeviceItemTemp.deviceModelList = new List<DeviceItem>();
                    }
                    // LastPageIndex rises once per non-empty page. An empty page, which means the
                    // end was reached, leaves it unchanged, so ClearPage has something to reset
                    // after paging.
                    if (getDeviceList.deviceList.Count > 0)
                    {
                        organizationDeviceItem.LastPageIndex++;
                    }
                    foreach (var item in getDeviceList.deviceList)
                    {
                        DeviceItem itemDevice = new DeviceItem();
                        itemDevice.deviceCode = item.deviceCode;
                        // A null name becomes "" and other names are trimmed, so TopIdPathName
                        // below never contains "null" and has no stray spaces.
                        itemDevice.deviceName = item.deviceName == null ? "" : item.deviceName.Trim();
                        itemDevice.longitude = item.longitude;
                        itemDevice.location = item.location;
                        itemDevice.latitude = item.latitude;
                        itemDevice.onlineStatus = item.onlineStatus;
                        itemDevice.cloudStatus = item.cloudStatus;
                        itemDevice.deviceSource = item.deviceSource;
                        itemDevice.deviceType = item.fwVersion;
                        itemDevice.fwVersion = item.fwVersion;
                        itemDevice.sourceTypeFlag = item.sourceTypeFlag;
                        itemDevice.treeNodeType = (int)NodeTreeType.Device;
                        // A device sits one level below its group, and its path appends its
                        // deviceCode. A group path "A,B" gives "A,B,DEV1", where DEV1 stands for
                        // the device code.
                        itemDevice.treeNodeLevel = organizationDeviceItem.treeNodeLevel + 1;
                        itemDevice.parentId = organizationDeviceItem.id;
                        itemDevice.TopIdPath = organizationDeviceItem.TopIdPath + "," + itemDevice.deviceCode;
                        itemDevice.TopIdPathName = organizationDeviceItem.TopIdPathName + "," + itemDevice.deviceName;
                        itemDevice.IsChecked = organizationDeviceItem.IsChecked;
                        itemDevice.isDisable = item.isDisable;
                        // The device is always appended to the node's full list. In append mode it
                        // also goes to the temporary page list, so both hold the same object.
                        organizationDeviceItem.deviceModelList.Add(itemDevice);
                        if (!isClearData)
                        {
                            organizationDeviceItemTemp.deviceModelList.Add(itemDevice);
                        }
                        // The same DeviceItem instance is also registered in the flat dictionary
                        // for its tree, because CreateDeviceItem returns its argument. Status and
                        // ability updates made through the dictionary therefore show in the tree's
                        // list.
                        switch (treeType)
                        {
                            case "1":
                                AddDeviceItem(itemDevice, treeType);
                                break;
                            case "2":
                                AddCusDeviceItem(itemDevice, treeType);
                                break;
                        }
                    }
                }
                // A full page means there may be more. With g_DevicePageSize 50, a page of 50
                // shows "load more" and a page of 49 does not. A null list makes the lifted
                // comparison false.
                organizationDeviceItem.IsShowLoadMore = getDeviceList.deviceList?.Count() >= CusDeviceMgr.g_DevicePageSize;
                organizationDeviceItem.PageIndex = getDeviceList.pageNo;

                // The temporary node copies the page numbers and the real node's id so that the
                // view can match this partial list to the node it already shows.
                if (organizationDeviceItemTemp != null)
                {
                    organizationDeviceItemTemp.PageIndex = getDeviceList.pageNo;
                    organizationDeviceItemTemp.LastPageIndex = organizationDeviceItem.LastPageIndex;
                    organizationDeviceItemTemp.id = organizationDeviceItem.id;
                }
                // Only append mode sets load-more and search flags on the temporary node. Replace
                // mode instead marks the real node NeedRefresh, so the view redraws its whole
                // device list.
                if (!isClearData)
                {
                    organizationDeviceItemTemp.IsShowLoadMore = getDeviceList.deviceList?.Count() >= CusDeviceMgr.g_DevicePageSize;
                    organizationDeviceItemTemp.isSearchNode = organizationDeviceItem.isSearchNode;
                }
                else
                {
                    organizationDeviceItem.NeedRefresh = true;
                }

                switch (treeType)
                {
                    // Three outcomes: a server error sends only the node id on the error event; an
                    // append with an empty page sends only the id, so nothing is added; otherwise
                    // the new page or the whole node is sent. In replace mode the temporary node
                    // is null, and null == 0 is false, so the id-only branch is skipped.
                    case "1":
                        if (getDeviceList.code != 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceList, organizationDeviceItem.id);
                        }
                        else if (organizationDeviceItemTemp?.deviceModelList?.Count == 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem.id);
                        }
                        else
                        {
                            if (!isClearData)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItemTemp);
                            }
                            else
                            {
                                EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem);
                            }
                        }

                        // Device-list time is measured from the last top-level tree request, not
                        // from this page's request.
                        dtDeviceListEnd = DateTime.Now;
                        Console.WriteLine(string.Format("节点Id：{0} 获取我的设备树-设备列表耗时：{1}秒", organizationDeviceItem.id, dtDeviceListEnd.Subtract(dtDeviceListBegin).TotalSeconds));
                        break;
                    case "2":
                        if (getDeviceList.code != 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyNetErrorWhenGetDeviceListForCus, organizationDeviceItem.id);
                        }
                        else if (organizationDeviceItemTemp?.deviceModelList?.Count == 0)
                        {
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem.id);
                        }
                        else
                        {
                            if (!isClearData)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItemTemp);
                            }
                            else
                            {
                                // The count is reconciled only when the whole list is loaded, that
                                // is, when no further page is offered. If the node says 3 online
                                // but the list holds 5 online devices, onlineDeviceCount becomes 5
                                // and the status cache is cleared. Text that does not parse counts
                                // as 0, so any online device raises it.
                                if (!organizationDeviceItem.IsShowLoadMore)
                                {
                                    //概览修改设备在线数量>=列表在线数量 inDeviceCount统计设备列表中在线设备的数目
                                    var inDeviceCount = 0;
                                    var onlineDeviceCountWithString = 0;
                                    int.TryParse(organizationDeviceItem.onlineDeviceCount?.ToString(), out onlineDeviceCountWithString);
                                    organizationDeviceItem.deviceModelList?.ForEach(device =>
                                    {
                                        if (device.onlineStatus)
                                        {
                                            inDeviceCount++;
                                        }
                                    });
                                    if (onlineDeviceCountWithString < inDeviceCount)
                                    {
                                        organizationDeviceItem.onlineDeviceCount = inDeviceCount;
                                        TreeDataManager.Instance().requestClearAllDeviceStatusCache();
                                    }
                                }
                                EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem);
                            }
                        }
                        dtCascadeListEnd = DateTime.Now;
                        Console.WriteLine(string.Format("节点Id：{0} 获取我的业务树-设备列表耗时：{1}秒", organizationDeviceItem.id, dtCascadeListEnd.Subtract(dtCascadeListBegin).TotalSeconds));
                        break;
                }

                // 通知电子地图，请求分组下设备列表成功
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("通知电子地图，设备列表接口回调", () =>
                {
                    if (((RalleRel)Application.Current.MainWindow).DataContext is VM.MainWindowVM vm && vm.CommonBase?.CurrentPage == "ElectronicMapPage")
                    {
                        AsyncExecuteHelper.CreateTask("通知电子地图，设备列表数据发生改变", () =>
                        {
                            Dictionary<string, DeviceItem> deviceItemDict = null;
                            // The whole flat dictionary for the tree type is pushed to the map,
                            // not just this page, and only when it holds at least one device.
                            if (treeType == "1")
                            {
                                deviceItemDict = GetAllDeviceItem();
                            }
                            else if (treeType == "2")
                            {
                                deviceItemDict = GetAllCusDeviceItem();
                            }
                            if (deviceItemDict != null && deviceItemDict.Count > 0)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, deviceItemDict);
                            }
                            // The map centres on the first device in this node's list with a
                            // non-empty latitude and longitude. Missing coordinates are treated as
                            // empty through ?? "", and if no device qualifies the map is not
                            // moved.
                            DeviceItem deviceItem = organizationDeviceItem.deviceModelList?.FirstOrDefault(p => !string.IsNullOrEmpty(p.latitude ?? "") && !string.IsNullOrEmpty(p.longitude ?? ""));
                            if (deviceItem != null)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyLocateToMapSelectedNode, CreateDeviceItem(deviceItem, treeType));
                            }
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                // Errors anywhere in the device-list handling, including a missing reply or node,
                // are logged here, and the spinner is stopped.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// OnDeviceAbility
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceAbility(object pArg)
        {
            // The argument is {reply, deviceCode}, where the code comes from the context that
            // GetDeviceAbility posts.
            if (pArg == null)
            {
                return;
            }

            // 播放器对话框调用预览接口返回
            object[] objArg = pArg as object[];
            if (objArg == null)
            {
                return;
            }
            S_GetDeviceAbility result = objArg[0] as S_GetDeviceAbility;
            string deviceCode = objArg[1] as string;
            if (result == null)
            {
                return;
            }
            // Every entry in deviceList is applied to the one device named by the request context,
            // not matched by its own code. With several entries, the last entry's values remain.
            if (result.deviceList != null && result.deviceList.Count > 0)
            {
                foreach (NetDataDeviceAbility item in result.deviceList)
                {
                    DeviceItem device = GetDevice(deviceCode);
                    DeviceItem deviceCus = GetCusDevice(deviceCode);
                    // A placeholder holding only the code is created, in both dictionaries, only
                    // when the device is missing from both. If it exists in just one, only that
                    // copy is updated and the other tree gets nothing.
                    if (device == null && deviceCus == null)
                    {
                        if (device == null)
                        {
                            var deviceDict = GetAllDeviceItem();
                            if (!deviceDict.ContainsKey(deviceCode))
                            {
                                device = new DeviceItem();
                                device.deviceCode = deviceCode;
                                deviceDict.Add(deviceCode, device);
                            }
                        }
                        if (deviceCus == null)
                        {
                            var deviceDict = GetAllCusDeviceItem();
                            if (!deviceDict.ContainsKey(deviceCode))
                            {
                                deviceCus = new DeviceItem();
                                deviceCus.deviceCode = deviceCode;
                                deviceDict.Add(deviceCode, deviceCus);
                            }
                        }
                    }
                    // The same eight ability fields are copied onto each copy that exists, so both
                    // trees report the same abilities for a shared code.
                    if (device != null)
                    {
                        device.voicePlayFlag = item.voicePlayFlag;
                        device.deviceVersion = item.deviceVersion;
                        device.ptzAbility = item.ptzAbility;
                        device.focalFlag = item.focalFlag;
                        device.zoomFlag = item.zoomFlag;
                        device.sdkVersion = item.sdkVersion;
                        device.deviceStatus = item.deviceStatus;
                        device.channelAbility = item.channelAbility;
                    }
                    if (deviceCus != null)
                    {
                        deviceCus.voicePlayFlag = item.voicePlayFlag;
                        deviceCus.deviceVersion = item.deviceVersion;
                        deviceCus.ptzAbility = item.ptzAbility;
                        deviceCus.focalFlag = item.focalFlag;
                        deviceCus.zoomFlag = item.zoomFlag;
                        deviceCus.sdkVersion = item.sdkVersion;
                        deviceCus.deviceStatus = item.deviceStatus;
                        deviceCus.channelAbility = item.channelAbility;
                    }

                    // 埋点
                    TalleViaLogHelper.AddTalleViaLog(result, "30001", S_GetDeviceAbility._URL, "", deviceCode, null);
                }
            }
            // The error check comes after any update. A 10002 reply with a non-empty list still
            // updates the devices first, then shows the message and writes a debug log.
            if (result.code == 10002)
            {
                // 登录失效返回登录界面
                NetDataCommon.ShowNetMsg(result);

                // 记录错误的C# 弹出接口
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.Debug);

                return;
            }
        }

        /// <summary>
        /// This handles the nested ability reply, with the same {reply, deviceCode} argument and
        /// the same placeholder rule as OnDeviceAbility. It maps cameraInfo.voiceBroadcast to
        /// voicePlayFlag, ptzInfo.panAbility to ptzAbility, ptzInfo.zoomAbility to focalFlag and
        /// ptzInfo.tiltAbility to zoomFlag, and it leaves deviceStatus unchanged. When data is
        /// non-null, its cameraInfo, ptzInfo and deviceInfo are read without null checks.
        /// </summary>
        private static void OnGDDeviceAbility(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // 播放器对话框调用预览接口返回
            object[] objArg = pArg as object[];
            if (objArg == null)
            {
                return;
            }
            S_GetGDDeviceAbility result = objArg[0] as S_GetGDDeviceAbility;
            string deviceCode = objArg[1] as string;
            if (result == null)
            {
                return;
            }
            if (result.data != null)
            {
                DeviceItem device = GetDevice(deviceCode);
                DeviceItem deviceCus = GetCusDevice(deviceCode);
                // As in OnDeviceAbility, placeholders are added to both dictionaries only when
                // neither holds the code.
                if (device == null && deviceCus == null)
                {
                    if (device == null)
                    {
                        var deviceDict = GetAllDeviceItem();
                        if (!deviceDict.ContainsKey(deviceCode))
                        {
                            device = new DeviceItem();
                            device.deviceCode = deviceCode;
                            deviceDict.Add(deviceCode, device);
                        }
                    }
                    if (deviceCus == null)
                    {
                        var deviceDict = GetAllCusDeviceItem();
                        if (!deviceDict.ContainsKey(deviceCode))
                        {
                            deviceCus = new DeviceItem();
                            deviceCus.deviceCode = deviceCode;
                            deviceDict.Add(deviceCode, deviceCus);
                        }
                    }
                }
                if (device != null)
                {
                    // The field pairing is applied as written here, and the business-tree copy
                    // below gets exactly the same assignments.
                    device.voicePlayFlag = result.data.cameraInfo.voiceBroadcast;
                    device.deviceVersion = result.data.deviceInfo.deviceVersion;
                    device.ptzAbility = result.data.cameraInfo.ptzInfo.panAbility;
                    device.focalFlag = result.data.cameraInfo.ptzInfo.zoomAbility;
                    device.zoomFlag = result.data.cameraInfo.ptzInfo.tiltAbility;
                    device.sdkVersion = result.data.deviceInfo.sdkVersion;
                    device.channelAbility = result.data.cameraInfo.channelAbility;
                }
                if (deviceCus != null)
                {
                    deviceCus.voicePlayFlag = result.data.cameraInfo.voiceBroadcast;
                    deviceCus.deviceVersion = result.data.deviceInfo.deviceVersion;
                    deviceCus.ptzAbility = result.data.cameraInfo.ptzInfo.panAbility;
                    deviceCus.focalFlag = result.data.cameraInfo.ptzInfo.zoomAbility;
                    deviceCus.zoomFlag = result.data.cameraInfo.ptzInfo.tiltAbility;
                    deviceCus.sdkVersion = result.data.deviceInfo.sdkVersion;
                    deviceCus.channelAbility = result.data.cameraInfo.channelAbility;
                }
            }
            // This check runs after any update and only shows the message and writes a debug log.
            // There is no try/catch in this handler.
            if (result.code == 10002)
            {
                // 登录失效返回登录界面
                NetDataCommon.ShowNetMsg(result);

                // 记录错误的C# 弹出接口
                LogHelper.WriteLog("S_GetGDDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.Debug);

                return;
            }
        }

        /// <summary>
        /// OnQryDevicePer
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnQryDevicePer(object pArg)
        {
            // GetDeviceCascadingPermission posts no context, so the argument is the reply itself,
            // and the device code is read from the reply's data.
            if (pArg == null)
            {
                return;
            }

            // 播放器对话框调用预览接口返回
            S_QryDevicePer result = pArg as S_QryDevicePer;
            if (result == null)
            {
                return;
            }
            // Only a zero code updates permissions. Any other code is logged, and only 10002 also
            // shows the server message.
            if (result.code == 0)
            {
                DeviceItem device = GetDevice(result.data.deviceCode);
                DeviceItem deviceCus = GetCusDevice(result.data.deviceCode);
                // The same placeholder rule applies: a new empty DeviceItem goes into both
                // dictionaries only when the code is in neither.
                if (device == null && deviceCus == null)
                {
                    if (device == null)
                    {
                        var deviceDict = GetAllDeviceItem();
                        if (!deviceDict.ContainsKey(result.data.deviceCode))
                        {
                            device = new DeviceItem();
                            device.deviceCode = result.data.deviceCode;
                            deviceDict.Add(result.data.deviceCode, device);
                        }
                    }
                    if (deviceCus == null)
                    {
                        var deviceDict = GetAllCusDeviceItem();
                        if (!deviceDict.ContainsKey(result.data.deviceCode))
                        {
                            deviceCus = new DeviceItem();
                            deviceCus.deviceCode = result.data.deviceCode;
                            deviceDict.Add(result.data.deviceCode, deviceCus);
                        }
                    }
                }
                if (device != null)
                {
                    // Each permission is granted unless its text is exactly "0". "1", "2", an
                    // empty string or null all enable the feature.
                    device.PreviewPictureEnable = result.data.livePer != "0";
                    device.PlaybackPictureEnable = result.data.backSeePer != "0";
                    device.VolumeEnable = result.data.voicePer != "0";
                    device.WarnMsgEnable = result.data.warnInfoPer != "0";
                    device.AiSettingEnable = result.data.aiServicePer != "0";
                    // Convert.ToInt32 turns null into 0 and numeric text such as "2" into 2. Text
                    // that is not a number would throw, and no catch surrounds it.
                    device.DeviceCascadingPermissionSource = Convert.ToInt32(result.data.source);
                }
                if (deviceCus != null)
                {
                    deviceCus.PreviewPictureEnable = result.data.livePer != "0";
                    deviceCus.PlaybackPictureEnable = result.data.backSeePer != "0";
                    deviceCus.VolumeEnable = result.data.voicePer != "0";
                    deviceCus.WarnMsgEnable = result.data.warnInfoPer != "0";
                    deviceCus.AiSettingEnable = result.data.aiServicePer != "0";
                    deviceCus.DeviceCascadingPermissionSource = Convert.ToInt32(result.data.source);
                }
            }
            else
            {
                if (result.code == 10002)
                {
                    // 登录失效返回登录界面
                    NetDataCommon.ShowNetMsg(result);

                    // 记录错误的C# 弹出接口
                    LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.Debug);

                    return;
                }
                // 记录错误的C# 弹出接口
                LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(result, false), LogType.Debug);
            }
        }

        /// <summary>
        /// 刷新设备在线状态 (视频编号)
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void RefreshDeviceLineState(string pDeviceCode, string treeType)
        {
            // Both copies are refreshed with the same treeType, because a code can be cached in
            // both the my-device and business dictionaries.
            DeviceItem device = GetDevice(pDeviceCode);

            if (device != null)
            {
                device.RefreshLineState(treeType);
            }

            DeviceItem deviceCus = GetCusDevice(pDeviceCode);

            if (deviceCus != null)
            {
                deviceCus.RefreshLineState(treeType);
            }
        }

        /// <summary>
        /// 获取我的设备详情
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void GetDeviceAbility(string pDeviceCode)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", pDeviceCode);
            // The code goes both into the form and into the context, and OnDeviceAbility reads it
            // back at index 1 of its argument.
            HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, dict, new object[] { pDeviceCode });
        }

        public static void GetGDDeviceAbility(string pDeviceCode)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", pDeviceCode);
            // This is the only difference from GetDeviceAbility's form. The reply is routed to
            // OnGDDeviceAbility through its own event id.
            dict.Add("type", "2");
            HttpMgr.SendPost(S_GetGDDeviceAbility._ID, S_GetGDDeviceAbility._URL, dict, new object[] { pDeviceCode });
        }

        /// <summary>
        /// 获取设备联网级联权限信息
        /// </summary>
        /// <param name="pDeviceCode"></param>
        public static void GetDeviceCascadingPermission(string pDeviceCode)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", pDeviceCode);
            // No context array is passed, which is why OnQryDevicePer receives the bare reply.
            HttpMgr.SendPost(S_QryDevicePer._ID, S_QryDevicePer._URL, dict);
        }

        /// <summary>
        /// 设置设备方向 (当前主要用于电视锁的是否镜像反转,1:镜像反转 0：正常)
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <param name="pDirection"></param>
        public static void SetDeviceDirection(string pDeviceCode, int pDirection)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceCode", pDeviceCode);
            // The feature JSON is built by concatenation with single quotes. pDirection 1 gives
            // {'imageInversionFlag':1}, and any int is inserted as written.
            string json = "{'imageInversionFlag':" + pDirection + "}";
            dict.Add("featureJson", json);
            dict.Add("deviceType", "0");
            HttpMgr.SendPost(S_UpdateDeviceAbilitySwitch_Pro._ID, S_UpdateDeviceAbilitySwitch_Pro._URL, dict, new object[] { pDeviceCode, pDirection });
        }

        /// <summary>
        /// 获取设备所在的组织
        /// </summary>
        /// <param name="pDeviceCode"></param>
        /// <param name="treeType">1-我的设备；2-联网级联</param>
        /// <param name="keyValuePairs">递归时使用</param>
        /// <returns></returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItemByDevice(string pDeviceCode, string treeType, Dictionary<string, OrganizationDeviceItem> keyValuePairs = null)
        {
            // Depth-first search: the top-level dictionary for the tree type is used first, then
            // each node's children are searched before that node's own device list. Only loaded
            // branches can match, and the first group whose list contains the code is returned,
            // otherwise null.
            OrganizationDeviceItem organizationDeviceItem = null;
            if (keyValuePairs == null)
            {
                switch (treeType)
                {
                    case "1":
                        keyValuePairs = m_DeviceTreeDict;
                        break;
                    case "2":
                        keyValuePairs = m_CusDeviceTreeDict;
                        break;
                }
            }

            foreach (var item in keyValuePairs.Values)
            {
                if (item.organizationDeviceModelListDict != null && item.organizationDeviceModelListDict.Count > 0 && organizationDeviceItem == null)
                {
                    // The recursive call passes the child dictionary, so keyValuePairs is non-null
                    // and the tree-type switch is skipped below the top.
                    organizationDeviceItem = GetOrganizationDeviceItemByDevice(pDeviceCode, treeType, item.organizationDeviceModelListDict);
                    if (organizationDeviceItem != null)
                    {
                        break;
                    }
                }

                if (item.deviceModelList != null && item.deviceModelList.Count > 0)
                {
                    // The first match ends the search. If a code appears under two groups, the one
                    // reached first in dictionary order is returned.
                    if (item.deviceModelList.Where(t => t.deviceCode == pDeviceCode).Count() > 0)
                    {
                        organizationDeviceItem = item;
                        break;
                    }
                }
            }

            return organizationDeviceItem;
        }

        /// <summary>
        /// 新增设备分组下的设备
        /// </summary>
        public static void AddDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            // A device already present is replaced, not merged. The newest DeviceItem for a code
            // wins, and abilities or permissions set on the older object are not carried over.
            DeviceItem device = CreateDeviceItem(netDataDeviceList, treeType);
            if (!m_DeviceDict.ContainsKey(device.deviceCode))
            {
                m_DeviceDict.Add(device.deviceCode, device);
            }
            else
            {
                m_DeviceDict[device.deviceCode] = device;
            }
        }

        /// <summary>
        /// AddCusDeviceItem
        /// </summary>
        public static void AddCusDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            DeviceItem device = CreateDeviceItem(netDataDeviceList, treeType);
            if (!m_CusDeviceDict.ContainsKey(device.deviceCode))
            {
                m_CusDeviceDict.Add(device.deviceCode, device);
            }
            else
            {
                m_CusDeviceDict[device.deviceCode] = device;
            }
        }

        /// <summary>
        /// 创建设备字典数据
        /// </summary>
        /// <param name="netDataDeviceList">网络设备信息</param>
        /// <returns></returns>
        public static DeviceItem CreateDeviceItem(DeviceItem netDataDeviceList, string treeType)
        {
            // The argument is tagged as a device of the given tree and returned as the same
            // instance, not a copy. The caller's object is the one stored in the dictionary.
            netDataDeviceList.treeNodeType = (int)NodeTreeType.Device;
            netDataDeviceList.treeType = treeType;
            return netDataDeviceList;
        }

        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="pDeviceCode">设备Code</param>
        public static bool GetDeviceLineState(string pDeviceCode)
        {
            // Only the my-device dictionary is consulted, so a code known only to the business
            // tree reports false, as an unknown code does.
            DeviceItem device = GetDevice(pDeviceCode);
            if (device == null)
            {
                return false;
            }
            return device.onlineStatus;
        }

        /// <summary>
        /// 从内存中获取指定分组节点数据
        /// </summary>
        /// <param name="groupId">分组id</param>
        /// <param name="treeNodeLevel">节点层级</param>
        /// <returns>客户机分组节点数据</returns>
        public static OrganizationDeviceItem GetOrganizationDeviceItem(string groupId, int treeNodeLevel, Dictionary<string, OrganizationDeviceItem> deviceTreeDict)
        {
            // A direct lookup is tried at this level first. On a miss the children of each node
            // are searched recursively. For example, "C" under "A" then "B" is missed at the top,
            // missed in A's children, and found in B's children.
            OrganizationDeviceItem groupItem = null;
            if (deviceTreeDict != null && deviceTreeDict.Count > 0)
            {
                deviceTreeDict.TryGetValue(groupId, out groupItem);
            }

            // An empty dictionary skips both the lookup and the loop, and null is returned.
            if (groupItem == null)
            {
                foreach (var kv in deviceTreeDict)
                {
                    groupItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, kv.Value.organizationDeviceModelListDict);
                    if (groupItem != null)
                    {
                        break;
                    }
                }
            }
            return groupItem;
        }

        /// <summary>
        /// DoRefreshLineState
        /// </summary>
        /// <param name="treeType">1-我的设备；2-联网级联</param>
        private async static void DoRefreshLineState(string treeType)
        {
            // The work runs on a pool thread. Values are copied into an array first, so the loop
            // walks a snapshot instead of enumerating the live dictionary.
            await Task.Run(() =>
            {
                DeviceItem[] aryDevice = new DeviceItem[m_DeviceDict.Count];
                (m_DeviceDict.Values).CopyTo(aryDevice, 0);

                foreach (var item in aryDevice)
                {
                    if (item != null)
                    {
                        item.RefreshLineState(treeType);
                        // The 20 ms pause spaces out the refreshes, so 100 devices take at least
                        // two seconds. Only the my-device dictionary is walked, with the given
                        // treeType passed to each.
                        System.Threading.Thread.Sleep(20);
                    }
                }
            });
        }

        /// <summary>
        /// OnDeviceLineStateCallBack 设备状态回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceLineStateCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The argument is {status reply, deviceCode}, and index 1 is the device code the
            // status belongs to.
            object[] objArr = pArg as object[];
            S_GetDeviceStatus _args = objArr[0] as S_GetDeviceStatus;
            if (_args == null)
            {
                return;
            }

            string deviceCode = objArr[1] as string;
            string onLineStatus = (_args.onlineStatus ? "1" : "0");
            string cloudStatus = _args.cloudStatus.ToString();

            TalleViaLogHelper.AddTalleViaLog(_args, "30001", S_GetDeviceStatus._URL, "", deviceCode, null);

            // The my-device entry takes precedence. The business-tree copy is updated only when
            // the code is missing from the my-device dictionary, so a code cached in both leaves
            // its business copy unchanged.
            DeviceItem device = GetDevice(deviceCode);
            if (device == null)
            {
                // A code missing from the my-device dictionary is logged as an error before the
                // business tree is tried.
                LogHelper.WriteLog("DeviecItem is null, deviceCode:" + deviceCode, LogType.Error);

                DeviceItem deviceCus = GetCusDevice(deviceCode);

                if (deviceCus != null)
                {
                    deviceCus.onlineStatus = onLineStatus == "1" ? true : false;
                    deviceCus.cloudStatus = cloudStatus == "1" ? true : false;

                    EventMgr.TriggerEvent(EventId.DeviceLineState, deviceCus);
                }
            }
            else
            {
                device.onlineStatus = onLineStatus == "1" ? true : false;
                device.cloudStatus = cloudStatus == "1" ? true : false;

                // The view receives the updated DeviceItem object itself, which is the same
                // instance held in the tree's device list.
                EventMgr.TriggerEvent(EventId.DeviceLineState, device);
            }
        }

        /// <summary>
        /// 添加 || 删除 正在操作的设备列表
        /// </summary>
        /// <param name="isAdd">为true是添加，反之为删除</param>
        /// <param name="deviceCode">设备code</param>
        /// <returns></returns>
        public static List<string> SetPlayingDeviceList(bool isAdd, string deviceCode = "")
        {
            // Adding a code that is already present, or removing one that is absent, changes
            // nothing, so the list never holds duplicates. The live list is returned, not a copy.
            if (isAdd)
            {
                if (m_IsPlayingDevice.Contains(deviceCode) == false)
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
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 设备树中获取当前正在播放设备列表
        /// </summary>
        public static void SetPlayList()
        {
            // The request for the playing list goes out first, and then the handler is pointed at
            // the List<string> overload, so a reply through NotifyPlayingDeviceListHandler
            // replaces the cached list.
            SquaredAction.GetPlayingDeviceList();

            SquaredAction.NotifyPlayingDeviceListHandler = SetPlayList;
        }

        public static void SetPlayList(List<string> input)
        {
            // The reference is replaced, not filled. Lists returned earlier by GetPlayList or
            // SetPlayingDeviceList still point at the old list.
            m_IsPlayingDevice = input;
        }

        public static List<string> GetPlayList()
        {
            return m_IsPlayingDevice;
        }

        /// <summary>
        /// 设置分组是否展开的状态
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <param name="hasExpand">是否展开</param>
        public static void SetCurrentItemHasExpandStauts(string treeType, string groupId, int treeNodeLevel, bool hasExpand, int aIAbilityType)
        {
            OrganizationDeviceItem groupItem = null;
            switch (treeType)
            {
                case "1":
                    // For tree type "1", the behaviour-analysis and passenger-flow-face ability
                    // types search AIDeviceMgr's tree for that type. All other ability types
                    // search the my-device tree.
                    if (aIAbilityType == (int)AIAbilityType.BehaviorAnalysis || aIAbilityType == (int)AIAbilityType.PassengerflowFace)
                    {
                        groupItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, AIDeviceMgr.GetAllOrganizationDevice(aIAbilityType));
                    }
                    else
                    {
                        groupItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_DeviceTreeDict);
                    }
                    break;
                case "2":
                    groupItem = GetOrganizationDeviceItem(groupId, treeNodeLevel, m_CusDeviceTreeDict);
                    break;
            }
            // An id found in no loaded branch changes nothing, and no error is raised.
            if (groupItem != null)
            {
                groupItem.hasExpand = hasExpand;
            }
        }

        /// <summary>
        /// 读取本地数据
        /// </summary>
        /// <param name="treeType">1-我的设备；2-联网级联</param>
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
        /// 解析任务分组节点数据
        /// </summary>
        /// <param name="DeviceTreeDict"></param>
        /// <param name="xnL"></param>
        /// <param name="treeType"></param>
        private static void GetChildNodes(Dictionary<string, OrganizationDeviceItem> DeviceTreeDict, XmlNodeList xnL, string treeType)
        {
            // One node is built from the sibling elements in xnL, with each element name choosing
            // a field and unknown names ignored. The node is then added to DeviceTreeDict under
            // its id, where Dictionary.Add throws ArgumentException if that id is already present.
            OrganizationDeviceItem itemOrg = new OrganizationDeviceItem();
            itemOrg.deviceModelList = new List<DeviceItem>();
            foreach (XmlNode xn in xnL)
            {
                string prop = xn.Name;
                switch (prop)
                {
                    case "id":
                        itemOrg.id = xn.InnerText;
                        break;
                    case "parentId":
                        itemOrg.parentId = xn.InnerText;
                        break;
                    case "name":
                        itemOrg.name = xn.InnerText;
                        break;
                    case "treeNodeType":
                        // Blank text falls back to a default: treeNodeType 1, treeNodeLevel 0, and
                        // false for the bool fields. Non-blank text must be a number, or "True" or
                        // "False" in any case, or Convert throws FormatException.
                        itemOrg.treeNodeType = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToInt32(xn.InnerText) : 1;
                        break;
                    case "treeNodeLevel":
                        itemOrg.treeNodeLevel = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToInt32(xn.InnerText) : 0;
                        break;
                    case "hasChildren":
                        itemOrg.hasChildren = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                        break;
                    case "hasExpand":
                        itemOrg.hasExpand = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                        break;
                    case "onlineDeviceCount":
                        itemOrg.onlineDeviceCount = xn.InnerText;
                        break;
                    case "deviceCount":
                        itemOrg.deviceCount = xn.InnerText;
                        break;
                    case "TopIdPath":
                        itemOrg.TopIdPath = xn.InnerText;
                        break;
                    case "TopIdPathName":
                        itemOrg.TopIdPathName = xn.InnerText;
                        break;
                    case "IsChecked":
                        itemOrg.IsChecked = !string.IsNullOrWhiteSpace(xn.InnerText) ? Convert.ToBoolean(xn.InnerText) : false;
                        break;

                    #region 子节点
                    case "organizationDeviceModelListDict":
                        if (xn.ChildNodes.Count > 0)
                        {
                            // Child elements are parsed recursively into this node's child
                            // dictionary. Each child adds itself there at its own final step, so
                            // nesting depth follows the XML.
                            GetChildNodes(itemOrg.organizationDeviceModelListDict, xn.ChildNodes, treeType);
                        }
                        break;
                    case "deviceModelList":
                        if (xn.ChildNodes.Count > 0)
                        {
                            // One DeviceItem is filled from all the child elements of
                            // deviceModelList. If a field name repeats, the later value overwrites
                            // the earlier one.
                            DeviceItem itemDevice = new DeviceItem();
                            foreach (XmlNode _xn in xn.ChildNodes)
                            {
                                switch (_xn.Name)
                                {
                                    case "treeNodeType":
                                        itemDevice.treeNodeType = !string.IsNullOrWhiteSpace(_xn.InnerText) ? Convert.ToInt32(_xn.InnerText) : 0;
                                        break;
                                    case "treeNodeLevel":
                                        itemDevice.treeNodeLevel = !string.IsNullOrWhiteSpace(_xn.InnerText) ? Convert.ToInt32(_xn.InnerText) : 0;
                                        break;
                                    case "parentId":
                                        itemDevice.parentId = _xn.InnerText;
                                        break;
                                    case "TopIdPath":
                                        itemDevice.TopIdPath = _xn.InnerText;
                                        break;
                                    case "TopIdPathName":
                                        itemDevice.TopIdPathName = _xn.InnerText;
                                        break;
                                    case "IsChecked":
                                        itemDevice.IsChecked = !string.IsNullOrWhiteSpace(_xn.InnerText) ? Convert.ToBoolean(_xn.InnerText) : false;
                                        break;

                                    case "latitude":
                                        itemDevice.latitude = _xn.InnerText;
                                        break;
                                    case "deviceCode":
                                        itemDevice.deviceCode = _xn.InnerText;
                                        break;
                                    case "deviceName":
                                        itemDevice.deviceName = _xn.InnerText;
                                        break;
                                    case "location":
                                        itemDevice.location = _xn.InnerText;
                                        break;
                                    case "longitude":
                                        itemDevice.longitude = _xn.InnerText;
                                        break;
                                    case "onlineStatus":
                                        itemDevice.onlineStatus = !string.IsNullOrWhiteSpace(_xn.InnerText) ? Convert.ToBoolean(_xn.InnerText) : false;
                                        break;
                                    case "cloudStatus":
                                        itemDevice.cloudStatus = !string.IsNullOrWhiteSpace(_xn.InnerText) ? Convert.ToBoolean(_xn.InnerText) : false;
                                        break;
                                    case "bandStatus":
                                        itemDevice.bandStatus = _xn.InnerText;
                                        break;
                                }
                            }

                            // The parsed device is added to the node's list and registered in the
                            // flat dictionary for the tree type. As with network loads, both hold
                            // the same instance.
                            itemOrg.deviceModelList.Add(itemDevice);
                            switch (treeType)
                            {
                                case "1":
                                    AddDeviceItem(itemDevice, treeType);
                                    break;
                                case "2":
                                    AddCusDeviceItem(itemDevice, treeType);
                                    break;
                            }
                        }
                        break;
                        #endregion
                }
            }

            DeviceTreeDict.Add(itemOrg.id, itemOrg);
        }
    }
}
