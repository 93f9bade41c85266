/*
 * Keeps the device and online counts on the device tree's region nodes up to date, and builds the
 * view-model nodes that make up that tree. Callers pass a collection of CameraItemVM nodes to the
 * request methods. These join region codes or node ids into comma-separated batches and send them
 * through HttpMgr with the collection attached. The private callbacks are registered with EventMgr
 * in the constructor under the same response IDs. They look each returned code up in the attached
 * collection, write counts and their "(online/total)" or "(n)" labels through the UI dispatcher,
 * and mirror the numbers into the cached OrganizationDeviceItem records. Factory methods turn
 * server records into region, group, device, loading and load-more nodes;
 * SetReginWithGroupDataList pushes a cached subtree to listeners by event; and CheckIsDisable
 * decides whether a clicked device may proceed.
 */
using CefSharp;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using CyveNo.Device;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.DevicePackage;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using System.Linq;
using CyveNo.Event;
using IModelDataHandle.RequestModel;
using NetData = IModelDataHandle.NetData;

namespace CyveNo.Function
{
    /// <summary>
    /// Singleton whose constructor is private, so the instance is created only inside Instance().
    /// Its seven EventMgr listeners are therefore registered once for the one instance.
    /// </summary>
    class TreeDataManager
    {

        /// <summary>
        /// Double-checked locking. The unlocked null test keeps later calls free of the lock. The
        /// second test inside the lock stops two threads that both saw null from each building an
        /// instance and registering the listeners twice.
        /// </summary>
        public static TreeDataManager Instance()
        {
            if (_instance == null)
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new TreeDataManager();
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        private TreeDataManager()
        {
            // Each handler is keyed by the response ID that the matching request method passes to
            // HttpMgr. The handlers expect an object array whose first element is the response and
            // whose second is the node collection sent with the request.
            EventMgr.AddListener(NetData.CloudEyes.S_GetReginWithStatisticList._ID, getReginWithStatisticListCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetRegionWithStatisticListNew._ID, getRegionWithStatisticListNewCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetRegionOnlineDeviceCount._ID, getRegionOnlineDeviceCountCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_ClearAllDeviceStatusCache._ID, clearAllDeviceStatusCacheCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetAIDeviceCountByRegions._ID, getAIReginWithStatisticListCallBack);

            // The first ID is the one the ability-type "5" requests use, and its callback also
            // looks for an optional third element. The second ID's callback matches nodes by
            // region code and copies a child's count onto its parent.
            EventMgr.AddListener(NetData.CloudEyes.S_GetDeviceCountByRegionIds._ID, getCloudRadioGetDeviceCountByRegionIdsCallBack);
            EventMgr.AddListener(NetData.CloudEyes.S_GetAiProRegionDeviceCount._ID, getCloudRadioGetGDDeviceCountByRegionIdsCallBack);
        }


        /// <summary>
        /// 析构方法
        /// </summary>
        ~TreeDataManager()
        {

            // Unregisters exactly the seven handlers added in the constructor, so any listener
            // added there needs a matching removal here. Because _instance is never reset, this
            // cannot run while the process still holds the instance.
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetReginWithStatisticList._ID, getReginWithStatisticListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetRegionWithStatisticListNew._ID, getRegionWithStatisticListNewCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetRegionOnlineDeviceCount._ID, getRegionOnlineDeviceCountCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_ClearAllDeviceStatusCache._ID, clearAllDeviceStatusCacheCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetAIDeviceCountByRegions._ID, getAIReginWithStatisticListCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetDeviceCountByRegionIds._ID, getCloudRadioGetDeviceCountByRegionIdsCallBack);
            EventMgr.RemoveListener(NetData.CloudEyes.S_GetAiProRegionDeviceCount._ID, getCloudRadioGetGDDeviceCountByRegionIdsCallBack);
        }

        #region 获取其层级统计列表
        /// <summary>
        /// 根据父类ID查询一级（直属）子节点
        /// </summary>
        /// <param name="RegionDataList"></param>
        /// <param name="aiAbilityType"></param>
        public void getRegionWithStatisticList(ObservableCollection<CameraItemVM> RegionDataList, int aiAbilityType = 0)
        {
            // A null or empty collection sends nothing. Nodes are collected into comma-terminated
            // strings and sent every 30 entries. For example, 65 nodes of tree type "1" with
            // aiAbilityType 0 produce requests for entries 1-30, 31-60 and, after the loop, 61-65.
            // Each request carries the whole RegionDataList, because that is where the callbacks
            // search for the returned codes.
            if (RegionDataList != null && RegionDataList.Count > 0)
            {
                // The branch is chosen from the first node only. Inside the mixed "2"/"6" branch
                // this variable is reassigned for every node, so after that loop it holds the last
                // node's type.
                string firstNodeTreeType = RegionDataList[0].treeType;
                // cusRegionCodes gathers region codes and cusCodes gathers node ids for the same
                // nodes. Ability type 5 sends the ids; every other non-zero type sends the region
                // codes.
                string cusRegionCodes = "";
                string cusCodes = "";
                int reginCount = 0;

                // Separate accumulators and counter for the nodes of the mixed branch that are not
                // type "2". Their codes go out in their own batches, independent of the type-2
                // count.
                int gdReginCount = 0;
                string gdRegionCodes = "";
                string gdCodes = "";
                // Mixed branch. Nodes of type "2" feed the cus accumulators, and every other node
                // feeds the gd ones.
                if (firstNodeTreeType == "2"|| firstNodeTreeType == "6")
                {
                    for (int i = 0; i < RegionDataList.Count; i++)
                    {
                        firstNodeTreeType = RegionDataList[i].treeType;

                        if (firstNodeTreeType == "2")
                        {
                            // Writes "(0)" straight away so each type-2 node shows a value before
                            // any count response arrives. A later callback overwrites it.
                            RegionDataList[i].DeviceCountFormat = string.Format("({0})", 0);
                            //农村家园的--监控点特殊处理，请求为二层级（2,6）（在节点层级加载的时候，1级加载到监控目录，其子级需要请求到2级，下面特殊处理多层级（2,6）的情况）
                            if (RegionDataList[i].id == "jiankongRoot")
                            {
                                // The root's own code is not added. Its children are batched in
                                // its place and share the same 30-entry counter with ordinary
                                // type-2 nodes.
                                foreach (CameraItemVM camera in RegionDataList[i].Children)
                                {
                                    cusRegionCodes += camera.regionCode + ",";
                                    cusCodes += camera.id + ",";
                                    reginCount++;
                                    // Flushes at 30 entries. With aiAbilityType 0 the batch is
                                    // cleared without any request being sent.
                                    if (reginCount >= 30)
                                    {
                                        if (aiAbilityType != 0)
                                        {
                                            // Ability type 5 queries by node id (cusCodes); every
                                            // other non-zero type queries by region code.
                                            if (aiAbilityType == 5)
                                            {//读取摄像机下AI设备数
                                                requestReginDeviceCountByAI(aiAbilityType.ToString(), cusCodes, RegionDataList, firstNodeTreeType);
                                            }
                                            else
                                            {
                                                //读取单位层级下AI设备数
                                                requestReginDeviceCountByAI(aiAbilityType.ToString(), cusRegionCodes, RegionDataList, firstNodeTreeType);
                                            }
                                        }
                                        cusRegionCodes = "";
                                        cusCodes = "";
                                        reginCount = 0;//重置
                                    }
                                }
                            }
                            else
                            {
                                // An ordinary type-2 node adds its own code and id. It counts
                                // toward the same 30-entry batch as any jiankongRoot children
                                // collected earlier in the loop.
                                cusRegionCodes += RegionDataList[i].regionCode + ",";
                                cusCodes += RegionDataList[i].id + ",";
                                reginCount++;
                                if (reginCount >= 30)
                                {
                                    if (aiAbilityType != 0)
                                    {
                                        if (aiAbilityType == 5)
                                        {
                                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusCodes, RegionDataList, firstNodeTreeType);
                                        }
                                        else
                                        {
                                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusRegionCodes, RegionDataList, firstNodeTreeType);
                                        }
                                    }
                                    cusRegionCodes = "";
                                    cusCodes = "";
                                    reginCount = 0;//重置
                                }
                            }
                        }
                        else
                        {
                            // Every node of this branch that is not type "2" lands here, not only
                            // type "6". It advances its own counter, so a mixed list can fill the
                            // gd batch and the cus batch at different times.
                            gdRegionCodes += RegionDataList[i].regionCode + ",";
                            gdCodes += RegionDataList[i].id + ",";
                            gdReginCount++;
                            if (gdReginCount >= 30)
                            {
                                if (aiAbilityType != 0)
                                {
                                    if (aiAbilityType == 5)
                                    {
                                        requestReginDeviceCountByAI(aiAbilityType.ToString(), gdCodes, RegionDataList, firstNodeTreeType);
                                    }
                                    else
                                    {
                                        // Only in this path is a node's label reset to "(0)". It
                                        // happens once per flush, and only for the node that
                                        // filled the batch.
                                        RegionDataList[i].DeviceCountFormat = string.Format("({0})", 0);
                                        //读取政企目录统计数据
                                        requestReginDeviceCountByAI(aiAbilityType.ToString(), gdRegionCodes, RegionDataList, firstNodeTreeType);
                                    }
                                }
                                gdRegionCodes = "";
                                gdCodes = "";
                                gdReginCount = 0;//重置
                            }
                        }
                    }

                    // Sends what is left after the loop. With aiAbilityType 0, a request goes out
                    // only when the last node's type is "1".
                    if (aiAbilityType == 0)
                    {
                        if (firstNodeTreeType == "1")
                        {
                            requestRegionWithStatisticList(firstNodeTreeType, cusRegionCodes, RegionDataList);
                        }
                    }
                    else
                    {
                        // Type 5 sends the remaining type-2 ids. It attaches the nodes that are
                        // not type "6" as the list to search, with tree type "2", which
                        // requestReginDeviceCountByAI requires before it sends anything for type
                        // 5.
                        if (aiAbilityType == 5)
                        {
                            ObservableCollection<CameraItemVM> DTTreeList = new ObservableCollection<CameraItemVM>();
                            ObservableCollection<CameraItemVM> GDTreeList = new ObservableCollection<CameraItemVM>();
                            foreach (CameraItemVM camera in RegionDataList)
                            {
                                if (camera.treeType == "6")
                                {
                                    GDTreeList.Add(camera);
                                }
                                else
                                {
                                    DTTreeList.Add(camera);
                                }
                            }
                            //读取摄像机下AI设备数
                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusCodes, DTTreeList, "2");
                        }
                        else
                        {
                            // Other ability types split the nodes by tree type and replace the
                            // jiankongRoot node with its children, so returned codes are searched
                            // among the nodes whose codes were sent. The leftover type-2 and gd
                            // region codes then go out as two requests. An empty code string is
                            // ignored by requestReginDeviceCountByAI, so a side with no leftovers
                            // sends nothing.
                            ObservableCollection<CameraItemVM> DTTreeList = new ObservableCollection<CameraItemVM>();
                            ObservableCollection<CameraItemVM> GDTreeList = new ObservableCollection<CameraItemVM>();
                            foreach (CameraItemVM camera in RegionDataList)
                            {
                                if (camera.treeType == "6")
                                {
                                    GDTreeList.Add(camera);

                                }
                                else
                                {
                                    //农村家园的--监控点特殊处理，请求为二层级（2,6）
                                    if (camera.id == "jiankongRoot")
                                    {
                                        foreach (CameraItemVM c in camera.Children)
                                        {
                                            DTTreeList.Add(c);
                                        }
                                    }
                                    else
                                    {
                                        DTTreeList.Add(camera);
                                    }
                                   
                                }
                            }
                            //读取节点层级统计
                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusRegionCodes, DTTreeList, "2");
                            //读取政企节点层级统计
                            requestReginDeviceCountByAI(aiAbilityType.ToString(), gdRegionCodes, GDTreeList, "6");
                        }
                    }
                }
                else
                {
                    // Single-type branch. Every node goes into one batch whatever its own type,
                    // and at each 30-entry flush the kind of request follows aiAbilityType.
                    for (int i = 0; i < RegionDataList.Count; i++)
                    {
                        cusRegionCodes += RegionDataList[i].regionCode + ",";
                        cusCodes += RegionDataList[i].id + ",";
                        reginCount++;
                        if (reginCount >= 30)
                        {
                            // With aiAbilityType 0, statistic requests go out only for tree type
                            // "1"; other tree types send nothing in this case.
                            if (aiAbilityType == 0)
                            {
                                if (firstNodeTreeType == "1")
                                {
                                    requestRegionWithStatisticList(firstNodeTreeType, cusRegionCodes, RegionDataList);
                                }
                            }
                            else
                            {
                                if (aiAbilityType == 5)
                                {//读取摄像机下AI设备数
                                    requestReginDeviceCountByAI(aiAbilityType.ToString(), cusCodes, RegionDataList, firstNodeTreeType);
                                }
                                else
                                {
                                    //读取单位层级下AI设备数
                                    requestReginDeviceCountByAI(aiAbilityType.ToString(), cusRegionCodes, RegionDataList, firstNodeTreeType);
                                }
                            }
                            cusRegionCodes = "";
                            cusCodes = "";
                            reginCount = 0;//重置
                        }
                    }

                    // Sends the final partial batch. If the node count is an exact multiple of 30,
                    // the strings were just cleared and the request methods ignore the empty
                    // input.
                    if (aiAbilityType == 0)
                    {
                        if (firstNodeTreeType == "1")
                        {
                            requestRegionWithStatisticList(firstNodeTreeType, cusRegionCodes, RegionDataList);
                        }

                    }
                    else
                    {
                        if (aiAbilityType == 5)
                        {//读取摄像机下AI设备数
                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusCodes, RegionDataList, firstNodeTreeType);
                        }
                        else
                        {
                            //读取单位层级下AI设备数
                            requestReginDeviceCountByAI(aiAbilityType.ToString(), cusRegionCodes, RegionDataList, firstNodeTreeType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 请求获取指定层级的设备统计列表
        /// </summary>
        /// <param name="regionCodes">要查询的层级Code</param>
        public void requestRegionWithStatisticList(string treeType, string regionCodes, ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Blank input sends nothing. Only one trailing comma is removed, so "A,B," becomes
            // "A,B". The codes are posted as regionId together with the tree type, and
            // RegionDataList goes with the request for getReginWithStatisticListCallBack.
            if (!string.IsNullOrWhiteSpace(regionCodes))
            {
                if (regionCodes[regionCodes.Length - 1] == ',')
                {
                    regionCodes = regionCodes.Substring(0, regionCodes.Length - 1);//去掉最后一个逗号
                }
                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", treeType);
                datas.Add("regionId", regionCodes);
                HttpMgr.SendPost(NetData.CloudEyes.S_GetReginWithStatisticList._ID, NetData.CloudEyes.S_GetReginWithStatisticList._URL, datas, RegionDataList);
            }
        }
        /// <summary>
        /// 请求获取指定层级的设备统计列表(新)
        /// </summary>
        /// <param name="regionCode">要查询的层级Code</param>        
        public void requestRegionWithStatisticListNew(string treeType, string regionCode, ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Unlike the batch requests, only null is rejected here, so an empty code is still
            // sent. The single code goes out as pRegionCode, and
            // getRegionWithStatisticListNewCallBack matches the reply by real region code.
            if (regionCode != null)
            {
                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", treeType);
                datas.Add("pRegionCode", regionCode);
                HttpMgr.SendGet(NetData.CloudEyes.S_GetRegionWithStatisticListNew._ID, NetData.CloudEyes.S_GetRegionWithStatisticListNew._URL, datas, RegionDataList);
            }
        }

        /// <summary>
        /// 请求获取指定层级的设备在线数量(新)
        /// </summary>
        /// <param name="regionCode">要查询的层级Code</param>        
        public void requestGetRegionOnlineDeviceCount(string treeType, string regionCode, ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Same shape as the new statistic request, but the reply feeds only the online counts,
            // handled by getRegionOnlineDeviceCountCallBack.
            if (regionCode != null)
            {
                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", treeType);
                datas.Add("pRegionCode", regionCode);
                HttpMgr.SendGet(NetData.CloudEyes.S_GetRegionOnlineDeviceCount._ID, NetData.CloudEyes.S_GetRegionOnlineDeviceCount._URL, datas, RegionDataList);
            }
        }

        /// <summary>
        /// 请求清空所有设备统计缓存
        /// </summary>        
        public void requestClearAllDeviceStatusCache()
        {
            // Sends no parameters and no collection. The callback only reports a non-zero result
            // code.
            HttpMgr.SendGet(NetData.CloudEyes.S_ClearAllDeviceStatusCache._ID, NetData.CloudEyes.S_ClearAllDeviceStatusCache._URL, null);
        }

        /// <summary>
        /// 获取当前层级的设备总数，再写进目录树的设备数
        /// </summary>
        /// <param name="pArgs"></param>
        private void getReginWithStatisticListCallBack(object pArgs)
        {
            // Returns on null, or when the argument is not an array of at least two elements (the
            // response and the node collection).
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null && objs.Length > 1)
            {
                NetData.CloudEyes.S_GetReginWithStatisticList response = objs[0] as NetData.CloudEyes.S_GetReginWithStatisticList;
                ObservableCollection<CameraItemVM> RegionDataList = objs[1] as ObservableCollection<CameraItemVM>;
                // A non-zero code shows the server message and skips every update, leaving the
                // labels as they were.
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }


                // An empty data list changes nothing. The "(0)" placeholders written before the
                // request stay in place.
                if (response.data != null && response.data.Count > 0)
                {
                    foreach (NetDataStatisticDto item in response.data)
                    {
                        // Each item is posted separately to the UI dispatcher at Background
                        // priority, because the nodes are bound view models. The lambda captures
                        // the foreach variable, which C# scopes per iteration, so each action sees
                        // its own item.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新目录树的（" + item.regionCode + "）节点设备总数（" + item.deviceCount + "）", () =>
                        {
                            // Matched by regionCode against the collection sent with the request.
                            // A node that is not found is logged and skipped.
                            CameraItemVM model = DeviceTreeFunction.GetCameraItemByRegionCode(RegionDataList, item.regionCode);
                            if (model != null)
                            {
                                // Blank or "-" counts become 0; other non-numeric text makes
                                // Convert.ToInt32 throw inside the dispatched action. With 3
                                // online of 10 the label reads "(3/10)".
                                model.DeviceCount = !string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-" ? Convert.ToInt32(item.deviceCount) : 0;
                                model.OnLineCount = !string.IsNullOrWhiteSpace(item.onlineDeviceCount) && item.onlineDeviceCount != "-" ? Convert.ToInt32(item.onlineDeviceCount) : 0;
                                model.DeviceCountFormat = string.Format("({0}/{1})", model.OnLineCount, model.DeviceCount);

                                // Mirrors the counts into the cached organization record. Tree
                                // type "1" searches GetAllOrganizationDevice and every other type
                                // searches GetAllOrganizationCusDevice, so nodes rebuilt later by
                                // CreatRegionNode start from the same numbers.
                                OrganizationDeviceItem orgCameraItem = null;
                                if (model.treeType == "1")
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                }
                                else
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                }
                                if (orgCameraItem != null)
                                {
                                    orgCameraItem.deviceCount = (!string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-") ? Convert.ToInt32(item.deviceCount) : 0;
                                    orgCameraItem.onlineDeviceCount = (!string.IsNullOrWhiteSpace(item.onlineDeviceCount) && item.onlineDeviceCount != "-") ? Convert.ToInt32(item.onlineDeviceCount) : 0;
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog("获取不到当前层级对象，无法更新设备总数。层级码：" + item.regionCode, LogType.Error);
                            }
                        }, DispatcherPriority.Background);
                    }
                }
            }
        }
        /// <summary>
        /// 获取当前层级的设备总数，再写进目录树的设备数
        /// </summary>
        /// <param name="pArgs"></param>
        private void getRegionWithStatisticListNewCallBack(object pArgs)
        {
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null && objs.Length > 1)
            {
                // Same array layout as the older callback. Here the codes in the reply are matched
                // by real region code, not by regionCode.
                NetData.CloudEyes.S_GetRegionWithStatisticListNew response = objs[0] as NetData.CloudEyes.S_GetRegionWithStatisticListNew;
                ObservableCollection<CameraItemVM> RegionDataList = objs[1] as ObservableCollection<CameraItemVM>;
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }

                if (response.data != null && response.data.Count > 0)
                {
                    // Shared by all the queued actions of this one response. It maps a top-level
                    // node's DisplayName to how many of its children have been applied: the first
                    // child resets that node's total, and later children add to it. Two top-level
                    // nodes with the same DisplayName share one entry.
                    Dictionary<string, int> parentCameraDict = new Dictionary<string, int>();

                    foreach (RegionDeviceCountDto item in response.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新目录树的（" + item.regionCode + "）节点设备总数（" + item.deviceCount + "）", () =>
                        {
                            // Lookup by realRegionCode. A missing node is logged and nothing else
                            // happens for that item.
                            CameraItemVM model = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, item.regionCode);
                            if (model != null)
                            {
                                // rootModel is the node's parent within the collection, found by
                                // passing parentId to the same real-code lookup. Only a parent
                                // that itself has no parentId is accumulated. A node whose parent
                                // is found but is not top-level updates only itself and fires no
                                // notification.
                                CameraItemVM rootModel = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, model.parentId);
                                //首层级更新目录树的设备总数时
                                if (rootModel != null && rootModel.parentId == null)
                                {
                                    int pCount = 0;
                                    // The first child seen in this response resets the total to 0,
                                    // so totals from earlier responses are not added onto.
                                    // Example: children reporting 4 then 6 give 4, then 10; a
                                    // blank count adds nothing.
                                    if (parentCameraDict.ContainsKey(rootModel.DisplayName))
                                    {
                                        pCount = parentCameraDict[rootModel.DisplayName];
                                        parentCameraDict[rootModel.DisplayName] = ++pCount;
                                    }
                                    else
                                    {
                                        parentCameraDict.Add(rootModel.DisplayName, 1);
                                        //重置0
                                        rootModel.DeviceCount = 0;
                                    }

                                    if (string.IsNullOrWhiteSpace(item.deviceCount))
                                    {
                                        rootModel.DeviceCount = rootModel.DeviceCount;
                                    }
                                    else
                                    {
                                        rootModel.DeviceCount += Convert.ToInt32(item.deviceCount);
                                    }
                                    //总数比在线数少时，以在线数作为总数
                                    if (rootModel.DeviceCount < rootModel.OnLineCount)
                                    {
                                        rootModel.DeviceCount = rootModel.OnLineCount;
                                    }
                                    // Example: a summed total of 10 with 12 online is raised to
                                    // 12, giving "(12/12)".
                                    rootModel.DeviceCountFormat = string.Format("({0}/{1})", rootModel.OnLineCount, rootModel.DeviceCount);

                                    // Fired after every child, so listeners receive each running
                                    // total (4, then 10 in the example above), not only the final
                                    // sum.
                                    EventMgr.TriggerEvent(EventId.NotifyGetRegionWithStatisticListNew, new object[]{rootModel.DisplayName , rootModel.DeviceCount} , false);

                                    // The accumulated root numbers are copied into its cached
                                    // record, choosing the device cache by tree type as elsewhere.
                                    OrganizationDeviceItem orgRootCameraItem = null;
                                    if (rootModel.treeType == "1")
                                    {
                                        orgRootCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(rootModel.id, rootModel.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                    }
                                    else
                                    {
                                        orgRootCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(rootModel.id, rootModel.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                    }
                                    if (orgRootCameraItem != null)
                                    {
                                        orgRootCameraItem.deviceCount = (rootModel.DeviceCount);
                                        orgRootCameraItem.onlineDeviceCount = (rootModel.OnLineCount);
                                    }
                                }

                                // The child takes its own reported count. Only blank maps to 0
                                // here, so a "-" reaches Convert.ToInt32.
                                model.DeviceCount = !string.IsNullOrWhiteSpace(item.deviceCount) ? Convert.ToInt32(item.deviceCount) : 0;
                                //总数比在线数少时，以在线数作为总数
                                if (model.DeviceCount < model.OnLineCount)
                                {
                                    model.DeviceCount = model.OnLineCount;
                                }
                                // The child's label combines its current online count with the new
                                // total; its online count changes only through the online-count
                                // callback.
                                model.DeviceCountFormat = string.Format("({0}/{1})", model.OnLineCount, model.DeviceCount);

                                // The child's cached record receives the clamped total, so the
                                // cache never holds fewer devices than online ones.
                                OrganizationDeviceItem orgCameraItem = null;
                                if (model.treeType == "1")
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                }
                                else
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                }
                                if (orgCameraItem != null)
                                {
                                    orgCameraItem.deviceCount = model.DeviceCount;
                                    orgCameraItem.onlineDeviceCount = model.OnLineCount;
                                }

                                //过滤掉最高层级的（首层级已经经过累加计算了）,否则会重复通知刷新目录树的区域显示上报Map层统计
                                if (rootModel == null)
                                {
                                    //通知更新Map上的统计
                                    EventMgr.TriggerEvent(EventId.NotifyGetRegionWithStatisticListNew, new object[] { model.DisplayName, model.DeviceCount }, false);
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog("获取不到当前层级对象，无法更新设备总数。层级码：" + item.regionCode, LogType.Error);
                            }
                        }, DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前层级的设备在线数，再写进目录树的设备在线数
        /// </summary>
        /// <param name="pArgs"></param>
        private void getRegionOnlineDeviceCountCallBack(object pArgs)
        {
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null && objs.Length > 1)
            {
                // Only the response is read here. The collection is read from objs[1] inside each
                // dispatched action.
                NetData.CloudEyes.S_GetRegionOnlineDeviceCount response = objs[0] as NetData.CloudEyes.S_GetRegionOnlineDeviceCount;

                // A non-zero code shows the server message and leaves every online count
                // unchanged.
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }

                if (response.data != null && response.data.Count > 0)
                {
                    // Per-response counter of children applied to each top-level node, keyed by
                    // DisplayName. It works exactly as in the total-count callback, but for online
                    // counts.
                    Dictionary<string, int> parentCameraDict = new Dictionary<string, int>();
                    
                    foreach (DeviceOnlineCountDto item in response.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新目录树的（" + item.regionCode + "）节点在线设备数（" + item.onlineCount + "）", () =>
                        {
                            // Read inside the action rather than once before the loop. It is the
                            // same collection as objs[1] for every item.
                            ObservableCollection<CameraItemVM> RegionDataList = objs[1] as ObservableCollection<CameraItemVM>;
                            CameraItemVM model = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, item.regionCode);
                            if (model != null)
                            {                              
                                // As in the total-count callback, only a parent without its own
                                // parentId gets the summed value.
                                CameraItemVM rootModel = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, model.parentId);
                                //首层级更新目录树的设备总数时
                                if (rootModel != null && rootModel.parentId == null)
                                {
                                    int pCount = 0;
                                    if (parentCameraDict.ContainsKey(rootModel.DisplayName))
                                    {
                                        pCount = parentCameraDict[rootModel.DisplayName];
                                        parentCameraDict[rootModel.DisplayName] = ++pCount;
                                    }
                                    else
                                    {
                                        // The first child of a top-level node in this response
                                        // clears that node's online count before adding. Example:
                                        // children with 2 and 5 online give 2, then 7.
                                        parentCameraDict.Add(rootModel.DisplayName, 1);
                                        //重置0
                                        rootModel.OnLineCount = 0;
                                    }

                                    if (string.IsNullOrWhiteSpace(item.onlineCount))
                                    {
                                        rootModel.OnLineCount = rootModel.OnLineCount;
                                    }
                                    else
                                    {
                                        rootModel.OnLineCount += Convert.ToInt32(item.onlineCount);
                                    }
                                    //总数比在线数少时，以在线数作为总数
                                    if (rootModel.DeviceCount < rootModel.OnLineCount)
                                    {
                                        // Raising the total keeps "(online/total)" from showing
                                        // more online than total. For example, 7 online against a
                                        // total of 5 becomes "(7/7)".
                                        rootModel.DeviceCount = rootModel.OnLineCount;
                                    }
                                    rootModel.DeviceCountFormat = string.Format("({0}/{1})", rootModel.OnLineCount, rootModel.DeviceCount);

                                    // Fired after each child, so listeners receive running online
                                    // totals such as 2 and then 7.
                                    EventMgr.TriggerEvent(EventId.NotifyGetRegionOnlineDeviceCount, new object[]{rootModel.DisplayName , rootModel.OnLineCount} , false);

                                    OrganizationDeviceItem orgRootCameraItem = null;
                                    if (rootModel.treeType == "1")
                                    {
                                        orgRootCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(rootModel.id, rootModel.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                    }
                                    else
                                    {
                                        orgRootCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(rootModel.id, rootModel.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                    }
                                    if (orgRootCameraItem != null)
                                    {
                                        orgRootCameraItem.deviceCount = rootModel.DeviceCount;
                                        orgRootCameraItem.onlineDeviceCount = rootModel.OnLineCount;
                                    }
                                }

                                // The child's online count replaces its previous value, and a
                                // blank count becomes 0. The total may be raised to match, and the
                                // cached record takes both numbers.
                                model.OnLineCount = !string.IsNullOrWhiteSpace(item.onlineCount) ? Convert.ToInt32(item.onlineCount) : 0;
                                //总数比在线数少时，以在线数作为总数
                                if (model.DeviceCount < model.OnLineCount)
                                {
                                    model.DeviceCount = model.OnLineCount;

                                }
                                model.DeviceCountFormat = string.Format("({0}/{1})", model.OnLineCount, model.DeviceCount);

                                OrganizationDeviceItem orgCameraItem = null;
                                if (model.treeType == "1")
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                }
                                else
                                {
                                    orgCameraItem = CusDeviceMgr.GetOrganizationDeviceItem(model.id, model.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                }
                                if (orgCameraItem != null)
                                {
                                    orgCameraItem.deviceCount = model.DeviceCount;
                                    orgCameraItem.onlineDeviceCount = model.OnLineCount;
                                }

                                //过滤掉最高层级的（首层级已经经过累加计算了）,否则会重复通知刷新目录树的区域显示上报Map层统计
                                if (rootModel == null)
                                {
                                    //通知更新Map上的统计
                                    EventMgr.TriggerEvent(EventId.NotifyGetRegionOnlineDeviceCount, new object[] { model.DisplayName, model.OnLineCount }, false);
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog("获取不到当前层级对象，无法更新设备总数。层级码：" + item.regionCode, LogType.Error);
                            }
                        }, DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// 清空设备统计缓存回调处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void clearAllDeviceStatusCacheCallBack(object pArgs)
        {
            // Only objs[0] is read, so a one-element array is enough here, unlike the other
            // callbacks.
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null)
            {
                NetData.CloudEyes.S_ClearAllDeviceStatusCache response = objs[0] as NetData.CloudEyes.S_ClearAllDeviceStatusCache;
                if (response.code != 0)
                {
                    // Success does nothing. Failure shows response.msg, whereas the other
                    // callbacks pass the whole response.
                    NetDataCommon.ShowNetMsg(response.msg);
                    return;
                }
            }
        }

        /// <summary>
        /// 请求获取指定层级的AI抓拍数,人脸识别统计和AI技能点设备统计
        /// </summary>
        /// <param name="regionCodes">要查询的层级Code</param>
        /// <param name="aIAbilityType">技能类型 1：设备抓拍 2:设备人脸识别 3:人脸识别布控 4:设备AI技能点 5:设备AI技能点统计</param>
        public void requestReginDeviceCountByAI(string aIAbilityType, string regionCodes, ObservableCollection<CameraItemVM> RegionDataList, string treeType)
        {
            // Blank code strings send nothing; this is how empty leftover batches from
            // getRegionWithStatisticList are skipped. One trailing comma is stripped, as in
            // requestRegionWithStatisticList.
            if (!string.IsNullOrWhiteSpace(regionCodes))
            {                
                if (regionCodes[regionCodes.Length - 1] == ',')
                {
                    regionCodes = regionCodes.Substring(0, regionCodes.Length - 1);//去掉最后一个逗号
                }

                // Type "5" queries by node ids and is sent only when treeType is "2". For any
                // other tree type nothing goes out.
                if (aIAbilityType == "5")
                {//批量根据摄像机ID查统计
                    if (treeType == "2")
                    {
                        Dictionary<string, string> datas = new Dictionary<string, string>();
                        datas.Add("cusRegionIds", regionCodes);
                        datas.Add("aiAbilityType", aIAbilityType);
                        datas.Add("cloudType", "1");
                        //底层处理calback多个参数，传递集合进去
                        if (RegionDataList[0].id == "jiankongRoot")
                        {
                            // When the first node is jiankongRoot, its Children become the list
                            // the callback searches, and the full collection is passed as a third
                            // element. The callback uses that element to write the summed total
                            // onto the root. Both branches index RegionDataList[0], so the
                            // collection must not be empty.
                            HttpMgr.SendGet(NetData.CloudEyes.S_GetDeviceCountByRegionIds._ID, NetData.CloudEyes.S_GetDeviceCountByRegionIds._URL, datas, RegionDataList[0].Children, RegionDataList);
                        }
                        else
                        {
                            // Without a jiankongRoot first node there is no third element, and the
                            // callback only updates the matched nodes.
                            HttpMgr.SendGet(NetData.CloudEyes.S_GetDeviceCountByRegionIds._ID, NetData.CloudEyes.S_GetDeviceCountByRegionIds._URL, datas, RegionDataList);
                        }

                    }
                }
                else
                {//批量根据层级ID查
                    // Every other ability type queries by region codes. Its callback writes a
                    // single "(n)" total with no online count.
                    Dictionary<string, string> datas = new Dictionary<string, string>();
                    datas.Add("aiAbilityType", aIAbilityType);
                    datas.Add("regionIds", regionCodes);
                    HttpMgr.SendGet(NetData.CloudEyes.S_GetAIDeviceCountByRegions._ID, NetData.CloudEyes.S_GetAIDeviceCountByRegions._URL, datas, RegionDataList);
                }
                
            }
        }

        /// <summary>
        /// 获取当前层级的设备AI统计，再写进目录树的设备数
        /// </summary>
        /// <param name="pArgs"></param>
        private void getAIReginWithStatisticListCallBack(object pArgs)
        {
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null && objs.Length > 1)
            {
                // Same array layout as the other callbacks. The response type is the AI count one.
                NetData.CloudEyes.S_GetAIDeviceCountByRegions response = objs[0] as NetData.CloudEyes.S_GetAIDeviceCountByRegions;
                ObservableCollection<CameraItemVM> RegionDataList = objs[1] as ObservableCollection<CameraItemVM>;
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }


                if (response.data != null && response.data.Count > 0)
                {
                    foreach (NetDataDeviceCountDto item in response.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新AI设备树的设备总数", () =>
                        {
                            // The reply's regionId is matched as a region code. The label shows
                            // only a total, e.g. "(8)", and blank or "-" counts become 0.
                            CameraItemVM model = DeviceTreeFunction.GetCameraItemByRegionCode(RegionDataList, item.regionId);
                            if (model != null)
                            {
                                model.DeviceCount = !string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-" ? Convert.ToInt32(item.deviceCount) : 0;
                                model.DeviceCountFormat = string.Format("({0})", model.DeviceCount);
                            }
                            else
                            {
                                LogHelper.WriteLog("获取不到当前层级对象，无法更新设备总数。层级码：" + item.regionId, LogType.Error);
                            }
                        }, DispatcherPriority.Background);
                    }
                }
            }
        }



        /// <summary>
        /// 获取当前层级的设备总数，再写进目录树的设备数（天翼云播-新增-新云目录树显示设备数）
        /// </summary>
        /// <param name="pArgs"></param>
        private void getCloudRadioGetDeviceCountByRegionIdsCallBack(object pArgs)
        {
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];

            if (objs != null && objs.Length > 1)
            {
                // Same array layout, with an optional third element that holds the full collection
                // when the request was sent for a jiankongRoot list.
                S_GetDeviceCountByRegionIds response = objs[0] as S_GetDeviceCountByRegionIds;
                ObservableCollection<CameraItemVM> RegionDataList = objs[1] as ObservableCollection<CameraItemVM>;
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }


                // data is an array here, so Length is checked instead of Count.
                if (response.data != null && response.data.Length > 0)
                {
                    // Summed on the calling thread while the loop runs, so the total is complete
                    // before the root is written below, even though the per-node updates are still
                    // queued. Example: children reporting 3, 5 and 2 give 10.
                    int allDeviceCount = 0;
                    foreach (DeviceCountDto item in response.data)
                    {
                        allDeviceCount = allDeviceCount + item.deviceCount;
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新天翼云播-目录树的设备总数", () =>
                        {
                            // Matched by cusRegionId through GetCurrentCameraItemByRegionId,
                            // because this request was keyed by node ids, not region codes.
                            CameraItemVM model = DeviceTreeFunction.GetCurrentCameraItemByRegionId(RegionDataList, item.cusRegionId.ToString());
                            if (model != null)
                            {
                                model.DeviceCount = item.deviceCount;
                                model.DeviceCountFormat = string.Format("({0})", model.DeviceCount);
                            }
                            else
                            {
                                LogHelper.WriteLog(string.Format("获取不到当前层级对象，无法更新设备总数。层级Id：{0}", item.cusRegionId), LogType.Error);
                            }
                        }, DispatcherPriority.Background);
                    }

                    // A third element is present only when the request was sent for a jiankongRoot
                    // list. Without it there is no root to total.
                    if (objs.Count() < 3) { return; }
                    ObservableCollection<CameraItemVM> RegionDataAllList = objs[2] as ObservableCollection<CameraItemVM>;
                    // The root's label, "(10)" in the example, is written directly rather than
                    // through the dispatcher, and RegionDataAllList must not be empty.
                    if (RegionDataAllList != null && RegionDataAllList[0].id == "jiankongRoot")
                    {
                        RegionDataAllList[0].DeviceCount = allDeviceCount;
                        RegionDataAllList[0].DeviceCountFormat = string.Format("({0})", RegionDataAllList[0].DeviceCount);
                    }
                }
            }
        }
        /// <summary>
        /// 获取当前层级的设备总数，再写进目录树的设备数（天翼云播-新增-新云目录树显示设备数-政企目录）
        /// </summary>
        /// <param name="pArgs"></param>
        private void getCloudRadioGetGDDeviceCountByRegionIdsCallBack(object pArgs)
        {
            if (pArgs == null) { return; }
            object[] objs = pArgs as object[];
            if (objs != null && objs.Length > 1)
            {
                // This response's data is a list of region counts. Nodes are matched by region
                // code in the collection at objs[1].
                S_GetAiProRegionDeviceCount response = objs[0] as S_GetAiProRegionDeviceCount;
                ObservableCollection<CameraItemVM> cameraItemVMList = objs[1] as ObservableCollection<CameraItemVM>;
                if (response.code != 0)
                {
                    NetDataCommon.ShowNetMsg(response);
                    return;
                }
                if (response.data != null && response.data.Count > 0)
                {
                    foreach (RegionDeviceCountDto item in response.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("更新天翼云播-目录树的设备总数", () =>
                        {
                            // Matched by region code, and the count is used as sent, without blank
                            // or "-" handling. After the node is set, its parent (looked up by
                            // treating parentId as a region code) receives the same count,
                            // replacing its previous value rather than adding to it.
                            CameraItemVM model = DeviceTreeFunction.GetCameraItemByRegionCode(cameraItemVMList, item.regionCode.ToString());
                            if (model != null)
                            {
                                model.DeviceCount = Convert.ToInt32(item.deviceCount);
                                model.DeviceCountFormat = string.Format("({0})", model.DeviceCount);
                            }
                            if (model == null) { return; }
                            CameraItemVM rootModel = DeviceTreeFunction.GetCameraItemByRegionCode(cameraItemVMList, model.parentId);
                            if (rootModel != null)
                            {
                                rootModel.DeviceCount = Convert.ToInt32(item.deviceCount);
                                rootModel.DeviceCountFormat = string.Format("({0})", rootModel.DeviceCount);
                            }
                        }, DispatcherPriority.Background);

                    }
                }
            }
        }
        #endregion

        #region 数据容器转换

        /// <summary>
        /// 创建一个区域层级的树形节点（单位节点、区域节点）
        /// </summary>
        /// <param name="organizationDeviceItem">层级数据</param>
        /// <param name="isSearchInfo">是否是搜索节点</param>
        /// <param name="treeViewArea">树所在区域</param>
        /// <returns></returns>
        public CameraItemVM CreatRegionNode(OrganizationDeviceItem organizationDeviceItem, bool isSearchInfo = false, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // A null or "-" count becomes 0. Otherwise the value's text is parsed, and int.Parse
            // throws on anything non-numeric. The statistic callbacks write their numbers into
            // these cached fields, so a rebuilt node shows the last known counts, e.g. "(3/10)".
            int deviceCount = organizationDeviceItem.deviceCount == null || organizationDeviceItem.deviceCount.ToString() == "-" ? 0 : int.Parse(organizationDeviceItem.deviceCount.ToString());
            int onlineCount = organizationDeviceItem.onlineDeviceCount == null || organizationDeviceItem.onlineDeviceCount.ToString() == "-" ? 0 : int.Parse(organizationDeviceItem.onlineDeviceCount.ToString());
            string deviceCountFormat = string.Format("({0}/{1})", onlineCount, deviceCount);

            // DisplayName is name for tree type "1" at level 1, for any node at level 2, or when
            // rootName is blank; otherwise it is rootName. For example, type "6" at level 1 with
            // rootName "R" shows "R", while type "1" at level 1 shows name.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = organizationDeviceItem.id.ToString(),
                parentId = organizationDeviceItem.parentId,
                treeType = organizationDeviceItem.treeType,
                regionCode = organizationDeviceItem.regionCode,
                realRegionCode = organizationDeviceItem.realRegionCode,
                regionType = organizationDeviceItem.regionType,
                TreeNodeLevel = organizationDeviceItem.treeNodeLevel,
                HasChildren = organizationDeviceItem.hasChildren,
                haveDevice = organizationDeviceItem.haveDevice,
                TreeNodeType = organizationDeviceItem.treeNodeType,
                DisplayName = (organizationDeviceItem.treeType == "1" && organizationDeviceItem.treeNodeLevel == 1) || organizationDeviceItem.treeNodeLevel == 2 || string.IsNullOrWhiteSpace(organizationDeviceItem.rootName) ? organizationDeviceItem.name : organizationDeviceItem.rootName ?? "",
                OnLineCount = onlineCount,
                DeviceCount = deviceCount,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, organizationDeviceItem.treeNodeType),
                IsExpand = organizationDeviceItem.hasExpand,
                treeViewArea = treeViewArea,
                isSearchInfo = isSearchInfo
            };

            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个搜索结果的区域层级树形节点
        /// </summary>
        /// <param name="item">搜索结果</param>
        /// <param name="m_highLightContent">高亮内容</param>
        /// <param name="treeType">树类型</param>
        /// <returns></returns>
        public CameraItemVM CreatSearchRegionNode(NetDataQueryRegionList item, string m_highLightContent, string treeType)
        {
            // Search results are flat: every node is level 1 with an empty parentId. Only trees
            // other than "1" show an expander (HasChildren true).
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = item.id.ToString(),
                parentId = "",
                treeType = treeType,
                regionCode = item.regionCode,
                regionType = "",
                TreeNodeLevel = 1,//搜索结果集合都是一级结果
                HasChildren = treeType == "1" ? false : true,
                haveDevice = 1,
                TreeNodeType = 2,
                DisplayName = item.name,
                IsExpand = false,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2),
                sortArr = item.sortArr,
                HighLightContent = m_highLightContent,
                isSearchInfo = true
            };

            // realRegionCode is taken from the first sortArr entry only when the array has more
            // than one entry; a one-entry array leaves it unset. For example, ["a","b"] gives "a".
            if (item.sortArr != null)
            {
                List<object> sortArr = JsonHelper.JArray2List(item.sortArr);
                if (sortArr.Count > 1)
                {
                    cameraItemVM.realRegionCode = sortArr[0].ToString();
                }
            }
            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个分组层级的树形节点（天翼云目）
        /// </summary>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode(MyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Group nodes show only a total, e.g. "(7)". They use node type 2 and the region icon,
            // so they sit in the tree like region nodes.
            string deviceCountFormat = string.Format("({0})", myGroupItem.deviceCount);

            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "4",//4是天翼云目
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,//区域
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2)
            };

            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个分组层级的树形节点（天翼云播分组）
        /// </summary>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode(CloudRadioMyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Same as the tree-type-4 group node, but for tree type "5". It also carries the
            // expansion state, a fixed level of 1 and an enabled check box.
            string deviceCountFormat = string.Format("({0})", myGroupItem.deviceCount);

            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "5",//5是天翼云播分组
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,//区域
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2),
                IsExpand = myGroupItem.hasExpand,
                TreeNodeLevel = 1,
                IsCheckBoxEnable=true
            };

            return cameraItemVM;
        }


        /// <summary>
        /// 创建一个分组层级的树形节点（天翼云播分组）
        /// </summary>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode2(CloudRadioMyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Identical to the CloudRadioMyGroupItem overload of CreatGroupRegionNode, except that
            // IsCheckBoxEnable is left at its default.
            string deviceCountFormat = string.Format("({0})", myGroupItem.deviceCount);

            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "5",//5是天翼云播分组
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,//区域
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2),
                IsExpand = myGroupItem.hasExpand,
                TreeNodeLevel = 1
            };

            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个摄像头树形节点
        /// </summary>
        /// <param name="isPlaying">是否正在播放</param>
        /// <param name="isSearchInfo">是否是搜索节点</param>
        /// <returns></returns>
        public CameraItemVM CreatDeviceNode(DeviceItem item, bool isPlaying = false, bool isSearchInfo = false)
        {
            // Node type 3 marks a device leaf, with no children and haveDevice 0. Its id is the
            // device code, so lookups by id find the device. The icon is chosen from the online,
            // cloud, source, source-type flag and category values, and the GB35114 marker is
            // visible only when deviceSource equals that enum value.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = item.deviceCode,
                DisplayName = item.deviceName,
                parentId = item.parentId,
                treeType = item.treeType,
                TreeNodeLevel = item.treeNodeLevel,
                HasChildren = false,
                haveDevice = 0,
                TreeNodeType = 3,
                IsPlaying = isPlaying,
                Longitude = item.longitude,
                Latitude = item.latitude,

                onlineStatus = item.onlineStatus,
                cloudStatus = item.cloudStatus,
                deviceSource = item.deviceSource,
                CategoryId = item.categoryId,
                fwVersion = item.fwVersion,
                SourceTypeFlag = item.sourceTypeFlag,
                sortArr = item.sortArr,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 3, item.onlineStatus, item.cloudStatus, item.deviceSource.ToString(), item.sourceTypeFlag, item.categoryId),
                isSearchInfo = isSearchInfo,//创建搜索节点标示
                videoIsDisable = item.videoIsDisable,
                gbType = item.gbType,
                IsGb35114Type = item.deviceSource == (int)DeviceSource.GB35114 ? Visibility.Visible : Visibility.Collapsed,                
            };
            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个摄像头树形节点
        /// </summary>
        /// <param name="isPlaying">是否正在播放</param>
        /// <param name="isEnableCheckBox">是否启用勾选框</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupDeviceNode(NetDataDeviceList item, string parentId, bool isPlaying = false, bool isEnableCheckBox = false)
        {
            // Group devices are fixed at level 2 under the given parentId and start unchecked and
            // unselected. The check box is enabled only when the caller asks for it.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                IsPlaying = isPlaying,
                id = item.deviceCode,
                DisplayName = item.deviceName,
                parentId = parentId,
                IsCheckBoxEnable = isEnableCheckBox,
                treeType = item.treeType,
                TreeNodeLevel = 2,
                HasChildren = false,
                haveDevice = 0,
                TreeNodeType = 3,
                IsChecked = false,
                IsSelected = false,
                Longitude = item.longitude,
                Latitude = item.latitude,

                onlineStatus = item.onlineStatus,
                cloudStatus = item.cloudStatus,
                deviceSource = item.deviceSource,
                CategoryId = item.categoryId,
                fwVersion = item.fwVersion,
                SourceTypeFlag = item.sourceTypeFlag,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 3, item.onlineStatus, item.cloudStatus, item.deviceSource.ToString() ?? "", item.sourceTypeFlag, item.categoryId),
                videoIsDisable = item.videoIsDisable,
                gbType = item.gbType,
                IsGb35114Type = item.deviceSource == (int)DeviceSource.GB35114 ? Visibility.Visible : Visibility.Collapsed,

            };
            return cameraItemVM;
        }
        /// <summary>
        /// 创建一个摄像头树形节点（更多界面的列表结果显示模式）
        /// </summary>
        /// <param name="deviceModel">设备数据</param>
        /// <param name="parentId">父节点ID</param>
        /// <param name="treeViewArea">树所在区域</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupDeviceNode(DeviceModel deviceModel, string parentId, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Built from a DeviceModel with fewer fields: cloudStatus is set to false, treeType is
            // left unset, a null haveSound becomes false, and the icon depends only on online
            // status.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = deviceModel.deviceCode.ToString(),
                parentId = parentId,
                TreeNodeLevel = 2,
                HasChildren = false,
                TreeNodeType = 3,
                DisplayName = deviceModel.deviceName,
                onlineStatus = deviceModel.onlineStatus,
                cloudStatus = false,
                treeViewArea = treeViewArea,
                IsPlaying = false,
                HaveSound = deviceModel.haveSound.GetValueOrDefault(),
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 3, deviceModel.onlineStatus),
                videoIsDisable = deviceModel.videoIsDisable                
            };

            return cameraItemVM;
        }



        /// <summary>
        /// 创建一个正在获取节点数据的提示节点
        /// </summary>
        /// <param name="parenId">父节点ID</param>
        /// <param name="treeType">树类型</param>
        /// <returns></returns>
        public CameraItemVM CreatIsLoadingNode(string parenId, string treeType)
        {
            // Placeholder child shown while a node's children load. It has node type 99, a fresh
            // GUID id so it cannot clash with real ids, and IsExpand true.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = System.Guid.NewGuid().ToString(),
                parentId = parenId,
                treeType = treeType,
                IsExpand = true,
                HasChildren = false,
                TreeNodeType = 99,
                DisplayName = "正在获取列表数据...",
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2)
            };
            return cameraItemVM;
        }


        /// <summary>
        /// 加载一个正在获取节点数据的提示节点（新）
        /// </summary>
        /// <param name="organizationDeviceItem">父节点</param>
        /// <returns></returns>
        public CameraItemVM CreatIsLoadingNode(OrganizationDeviceItem organizationDeviceItem)
        {
            // Same placeholder, but its tree type comes from the parent and its level is one below
            // the parent's.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = System.Guid.NewGuid().ToString(),
                parentId = organizationDeviceItem.id,
                treeType = organizationDeviceItem.treeType,
                TreeNodeLevel = organizationDeviceItem.treeNodeLevel + 1,
                IsExpand = true,
                HasChildren = false,
                TreeNodeType = 99,
                DisplayName = "正在获取列表数据...",
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2)
            };
            return cameraItemVM;
        }

        /// <summary>
        /// 创建一个加载更多的节点
        /// </summary>
        /// <param name="parentId">父节点ID</param>
        /// <param name="treeType">树类型</param>
        /// <returns></returns>
        public CameraItemVM CreatIsLoadingMoreNode(string parentId, string treeType)
        {
            // Node type 100 marks a load-more row. It has no icon, and its GIF indicator starts
            // off.
            CameraItemVM cameraItemVM = new CameraItemVM()
            {
                id = System.Guid.NewGuid().ToString(),
                parentId = parentId,
                treeType = treeType,
                HasChildren = false,
                TreeNodeType = 100,
                DisplayName = "加载更多",
                IsShowLoadMore = true,
                IsLoadingImgGif = false
            };
            return cameraItemVM;
        }
        /// <summary>
        /// 获取一级子节点及其二级对应的树形节点（主窗口向左滑动时，树形菜单新窗口打开时使用）
        /// </summary>
        /// <param name="organizationDeviceItem">父节点</param>
        public void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            //对直属单位和区域节点，下发当前节点的一级区域节点和设备
            lock (organizationDeviceItem)
            {
                // Locks the record while its lists are read and the events fire; a nested call
                // locks each child while the parent stays locked. Unit nodes (type 1) always
                // announce their region list, and region nodes (type 2) do so only when they hold
                // sub-regions. Tree type "1" uses the ForList events, "2" and "6" use the ForCus
                // events, and any other tree type fires nothing.
                if (organizationDeviceItem.treeNodeType == 1 || (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.organizationDeviceModelListDict != null && organizationDeviceItem.organizationDeviceModelListDict.Count > 0))
                {
                    switch (organizationDeviceItem.treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForList, organizationDeviceItem);
                            break;
                        case "6":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForCus, organizationDeviceItem);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForCus, organizationDeviceItem);
                            break;
                    }
                }

                // Region nodes that hold devices also announce their device list, choosing the
                // event by tree type in the same way.
                if (organizationDeviceItem.treeNodeType == 2 && organizationDeviceItem.deviceModelList != null && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    switch (organizationDeviceItem.treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem);
                            break;
                        case "6":
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem);
                            break;
                    }
                }
                //更多界面需要嵌套方法层级结构数据，切直属单位节点（区域节点一定包含区域节点和设备节点）
                if (organizationDeviceItem.hasChildren && organizationDeviceItem.treeNodeType == 1 && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    // Recursion starts only from unit nodes that report children. The check reads
                    // organizationDeviceModelListDict.Count without a null test, so such a node
                    // must have that dictionary set. Region children reached here fire their own
                    // events but are not descended into, because the recursion test requires node
                    // type 1.
                    foreach (OrganizationDeviceItem _item in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(_item);
                    }
                }
            }
        }
        #endregion

        #region 共有方法

        /// <summary>
        /// 判断点击的设备是否禁用
        /// </summary>
        /// <param name="selectedValue">点击的节点</param>
        /// <returns></returns>
        public bool CheckIsDisable(CameraItemVM selectedValue)
        {
            // Returns true, letting the click go on, for any node that is not a device and for
            // devices whose videoIsDisable is 1 or 4. Any other value returns false: 0, 2 and 3
            // first show a dialog, and other values return false with no dialog.
            if (selectedValue.TreeNodeType == 3)
            {
                if (selectedValue.videoIsDisable != 1 && selectedValue.videoIsDisable != 4)
                {
                    switch (selectedValue.videoIsDisable)
                    {
                        // 0: per the dialog title, the device has no bound video aggregation
                        // package.
                        case 0:
                            // Role type 4 gets only an informational box. Other roles are offered
                            // the purchase window when no aggregation channels remain, or the bind
                            // window otherwise, and the window opens modally only when the dialog
                            // returns true.
                            if (LoginUserModel.roleType == 4)
                            {
                                MessageBox_Ext.Show("请联系给您分配该设备的上级企业单位，让其先进行视频汇聚套餐绑定，方可查看该设备。", "该设备还未绑定消耗视频汇聚套餐，您无法查看该台设备！", MessageBox_ExtButton.IKnow, MessageBox_ExtImage.Warning);
                            }
                            else
                            {
                                if (RunDataMgr.convergeNum <= 0)
                                {
                                    // Shows 0 rather than convergeNum, so a value of -2 is still
                                    // displayed as 0 available channels.
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", 0, " 路，请您先受理开通足够的视频汇聚服务路数后，再进行视频汇聚套餐绑定，方可查看该设备。", "该设备还未绑定消耗视频汇聚套餐，您无法查看该台设备！", MessageBox_ExtButton.ToBuyCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageWindow window = new VideoServicePackageWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                                else
                                {
                                    // With channels available, the actual convergeNum is shown,
                                    // and the bind window receives the clicked node.
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", RunDataMgr.convergeNum, " 路，请您先选择视频汇聚套餐绑定后，方可查看该设备。", "该设备还未绑定消耗视频汇聚套餐，您无法查看该台设备！", MessageBox_ExtButton.ToBindCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageBindWindow window = new VideoServicePackageBindWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                            }
                            break;
                        // 2: per the dialog title, the device's package was unsubscribed. The flow
                        // is the same as for 0.
                        case 2:
                            if (LoginUserModel.roleType == 4)
                            {
                                MessageBox_Ext.Show("请联系给您分配该设备的上级企业单位，让其先进行视频汇聚套餐绑定，方可查看该设备。", "该设备的视频汇聚套餐已退订，您无法查看该台设备！", MessageBox_ExtButton.IKnow, MessageBox_ExtImage.Warning);
                            }
                            else
                            {
                                if (RunDataMgr.convergeNum <= 0)
                                {
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", 0, " 路，请您先受理开通足够的视频汇聚服务路数后，再进行视频汇聚套餐绑定，方可查看该设备。", "该设备的视频汇聚套餐已退订，您无法查看该台设备！", MessageBox_ExtButton.ToBuyCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageWindow window = new VideoServicePackageWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                                else
                                {
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", RunDataMgr.convergeNum, " 路，请您先选择视频汇聚套餐绑定后，方可查看该设备。", "该设备的视频汇聚套餐已退订，您无法查看该台设备！", MessageBox_ExtButton.ToBindCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageBindWindow window = new VideoServicePackageBindWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                            }
                            break;
                        // 3: per the dialog title, the device's package has expired. The flow is
                        // the same as for 0.
                        case 3:
                            if (LoginUserModel.roleType == 4)
                            {
                                MessageBox_Ext.Show("请联系给您分配该设备的上级企业单位，让其先进行视频汇聚套餐绑定，方可查看该设备。", "该设备的视频汇聚套餐已到期，您无法查看该台设备！", MessageBox_ExtButton.IKnow, MessageBox_ExtImage.Warning);
                            }
                            else
                            {
                                if (RunDataMgr.convergeNum <= 0)
                                {
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", 0, " 路，请您先受理开通足够的视频汇聚服务路数后，再进行视频汇聚套餐绑定，方可查看该设备。", "该设备的视频汇聚套餐已到期，您无法查看该台设备！", MessageBox_ExtButton.ToBuyCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageWindow window = new VideoServicePackageWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                                else
                                {
                                    bool? result = MessageBox_Ext.Show("您当前可用的视频汇聚路数为 ", RunDataMgr.convergeNum, " 路，请您先选择视频汇聚套餐绑定后，方可查看该设备。", "该设备的视频汇聚套餐已到期，您无法查看该台设备！", MessageBox_ExtButton.ToBindCancel, MessageBox_ExtImage.Warning);
                                    if (result.Value)
                                    {
                                        VideoServicePackageBindWindow window = new VideoServicePackageBindWindow(selectedValue);
                                        window.ShowDialog();
                                    }
                                }
                            }
                            break;
                    }
                    // Reached after any of the cases, whatever the user chose, so the method
                    // returns false even when a bind or purchase window was opened and closed.
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 静态字段
        /// <summary>
        /// volatile, so the unlocked read in Instance() sees a fully constructed object.
        /// </summary>
        private static volatile TreeDataManager _instance = null;
        /// <summary>
        /// Private lock used only by Instance(), so no outside code can lock on it.
        /// </summary>
        private static readonly object InstanceLock = new object();
        #endregion

        // members carried over from TreeDataManager.2.cs, a repeat of this class left out of the build



        /// <summary>
        /// 更新AI设备目录树的 设备总数数据
        /// </summary>
        /// <param name="aIAbilityType">AI能力类型：1.车辆属性分析2.车辆环境分析3.人员属性分析4.人脸抓拍5.逆行事件6.离岗事件7.事故事件8.安全帽事件9.区域入侵事件10.翻越事件11.危险行为检测12.玩手机事件13.吸烟事件14.睡岗事件15.工作服事件</param>
        /// <param name="regionCodes">监控区域或行政区划编码</param>
        /// <param name="RegionDataList"></param>
        public void requestReginDeviceCountByAI(string aIAbilityType, string regionCodes, System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Three-argument overload with the same comma trimming and endpoint choice as the
            // four-argument version. Type "5" is sent whatever the tree type, there is no
            // jiankongRoot handling, and the collection is wrapped in a one-element object array
            // as the single extra argument. Every call in this class passes four arguments, so
            // those calls bind to the other overload.
            if (!string.IsNullOrWhiteSpace(regionCodes))
            {
                if (regionCodes[regionCodes.Length - 1] == ',')
                {
                    regionCodes = regionCodes.Substring(0, regionCodes.Length - 1);
                }
                if (aIAbilityType == "5")
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("cusRegionIds", regionCodes);
                    param.Add("aiAbilityType", aIAbilityType);
                    param.Add("cloudType", "1");
                    // No third element is attached, so the count callback has no root whose total
                    // it could set.
                    HttpMgr.SendGet(S_GetDeviceCountByRegionIds._ID, S_GetDeviceCountByRegionIds._URL, param, new object[] { RegionDataList });
                }
                else
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("aiAbilityType", aIAbilityType);
                    param.Add("regionIds", regionCodes);
                    // Sent with the same regionIds and aiAbilityType fields as the four-argument
                    // version, so the same callback handles the reply.
                    HttpMgr.SendGet(S_GetAIDeviceCountByRegions._ID, S_GetAIDeviceCountByRegions._URL, param, new object[] { RegionDataList });
                }

            }
        }       
    }
}
