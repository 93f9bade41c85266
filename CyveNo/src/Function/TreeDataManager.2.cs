/*
 * Builds the view-model nodes of the device tree and keeps each region node's device counts in
 * step with the server. Request methods send HTTP calls through HttpMgr and pass the target
 * RegionDataList collection along with each call. The private constructor registers one callback
 * per response ID with EventMgr. Each callback expects an object[] holding the response and that
 * collection. It then queues per-region updates on the UI dispatcher at Background priority, finds
 * the matching node and rewrites its counts and count label, and for the region-statistic replies
 * copies the numbers back into the cached OrganizationDeviceItem. The Creat* factories turn
 * region, group, device and placeholder data into CameraItemVM nodes, and the class is reached
 * only through the lazily created singleton from Instance().
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RequestModel;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.ViewModels;

namespace CyveNo.Function
{
    /// <summary>
    /// 目录树的数据（统计后的数据 等等）管理器
    /// </summary>
    class TreeDataManager
    {
        /// <summary>
        /// 从服务端 获取每个设备组下的设备列表数据
        /// </summary>
        /// <param name="RegionDataList"></param>
        public void getRegionWithStatisticList(System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList, int aiAbilityType = 0)
        {
            // A null collection sends nothing; the nested check below also makes an empty
            // collection send nothing.
            if (RegionDataList != null)
            {
                if (RegionDataList.Count > 0)
                {
                    // The tree type is read from the first element only, so every node passed in
                    // is treated as belonging to that same tree.
                    string treeType = RegionDataList[0].treeType;//当前是监控区域，平台区域
                    // Both accumulators get each value followed by a comma, for example "A,B,";
                    // the request methods strip the final comma before sending.
                    string regionCodes = "";
                    string cloudRegionIds = "";
                    int iCount = 0;
                    // Splits the list into batches of 50 codes per request. For 120 nodes,
                    // requests go out at the 50th and 100th items, and the remaining 20 are sent
                    // after the loop.
                    for (int iIndex = 0; iIndex < RegionDataList.Count; iIndex++)
                    {
                        regionCodes += RegionDataList[iIndex].regionCode + ",";
                        cloudRegionIds += RegionDataList[iIndex].id + ",";
                        iCount++;

                        // When the count is an exact multiple of 50, the strings are empty after
                        // the loop, and the request methods skip blank strings, so no empty
                        // trailing request is sent.
                        if (iCount >= 50)
                        {
                            // Type 0 means a plain statistic request, which is only sent for tree
                            // type "1". Other tree types send nothing in this mode.
                            if (aiAbilityType == 0)
                            {
                                if (treeType == "1")
                                {
                                    this.requestRegionWithStatisticList(treeType, regionCodes, RegionDataList);
                                }
                            }
                            else
                            {
                                // Type 5 is keyed by node ids rather than region codes, because
                                // its request and callback identify regions by id.
                                if (aiAbilityType == 5)
                                {
                                    this.requestReginDeviceCountByAI(aiAbilityType.ToString(), cloudRegionIds, RegionDataList);
                                }
                                else
                                {
                                    this.requestReginDeviceCountByAI(aiAbilityType.ToString(), regionCodes, RegionDataList);
                                }
                            }
                            // Resets the batch so the next request carries only the next 50 nodes.
                            regionCodes = "";
                            cloudRegionIds = "";
                            iCount = 0;
                        }
                    }

                    // Flushes the last partial batch using the same routing rules as inside the
                    // loop.
                    if (aiAbilityType == 0)
                    {
                        if (treeType == "1")
                        {
                            this.requestRegionWithStatisticList(treeType, regionCodes, RegionDataList);
                        }
                    }
                    else
                    {
                        if (aiAbilityType == 5)
                        {
                            this.requestReginDeviceCountByAI(aiAbilityType.ToString(), cloudRegionIds, RegionDataList);
                        }
                        else
                        {
                            this.requestReginDeviceCountByAI(aiAbilityType.ToString(), regionCodes, RegionDataList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新抓拍机目录树的 设备总数数据
        /// </summary>
        /// <param name="treeType"></param>
        /// <param name="regionCodes"></param>
        /// <param name="RegionDataList"></param>
        public void requestRegionWithStatisticList(string treeType, string regionCodes, System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Blank input is ignored. This is what keeps an empty last batch from producing a
            // request.
            if (!string.IsNullOrWhiteSpace(regionCodes))
            {
                // Drops the trailing comma left by the batching loop, so "A,B," is sent as "A,B".
                if (regionCodes[regionCodes.Length - 1] == ',')
                {
                    regionCodes = regionCodes.Substring(0, regionCodes.Length - 1);
                }
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("type", treeType);
                param.Add("regionId", regionCodes);
                // The collection is sent along as extra state so that
                // getReginWithStatisticListCallBack knows which nodes to update when the reply
                // arrives.
                HttpMgr.SendPost(S_GetReginWithStatisticList._ID, S_GetReginWithStatisticList._URL, param, new object[] { RegionDataList });
            }
        }
        /// <summary>
        /// 更新抓拍机目录树的 设备总数数据（新接口）
        /// </summary>
        /// <param name="treeType"></param>
        /// <param name="regionCode"></param>
        /// <param name="RegionDataList"></param>
        public void requestRegionWithStatisticListNew(string treeType, string regionCode, System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Only null is rejected here; an empty string is still sent as the parent region code.
            if (regionCode != null)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("type", treeType);
                param.Add("pRegionCode", regionCode);
                // Asks for the total counts of the children of one parent code; the reply is
                // handled by getRegionWithStatisticListNewCallBack.
                HttpMgr.SendGet(S_GetRegionWithStatisticListNew._ID, S_GetRegionWithStatisticListNew._URL, param, new object[] { RegionDataList });
            }
        }


        /// <summary>
        /// 更新抓拍机目录树的 在线设备数
        /// </summary>
        /// <param name="treeType"></param>
        /// <param name="regionCode"></param>
        /// <param name="RegionDataList"></param>
        public void requestGetRegionOnlineDeviceCount(string treeType, string regionCode, System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Same shape as the total-count request, but the reply goes to
            // getRegionOnlineDeviceCountCallBack, which fills in the online half of the
            // "(online/total)" label.
            if (regionCode != null)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("type", treeType);
                param.Add("pRegionCode", regionCode);
                HttpMgr.SendGet(S_GetRegionOnlineDeviceCount._ID, S_GetRegionOnlineDeviceCount._URL, param, new object[] { RegionDataList });
            }
        }

        /// <summary>
        /// 清空抓拍机目录树的 在目录树统计数的缓存数据
        /// </summary>
        public void requestClearAllDeviceStatusCache()
        {
            // No parameters or extra state are attached, so the callback for this request reads
            // only the response at index 0.
            HttpMgr.SendGet(S_ClearAllDeviceStatusCache._ID, S_ClearAllDeviceStatusCache._URL);
        }



        //抓拍机目录树统计数的回调处理（已更改为新接口，此接口已上线，暂不删除）
        void getReginWithStatisticListCallBack(object pArgs)
        {
            // A null argument carries no response and is dropped quietly.
            if (pArgs == null)
            {
                return;
            }
            // Index 0 holds the typed response and index 1 holds the collection that was passed to
            // the request.
            object[] IArgs = pArgs as object[];
            if (IArgs != null && IArgs.Length > 1)
            {
                S_GetReginWithStatisticList temp = IArgs[0] as S_GetReginWithStatisticList;
                System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList = IArgs[1] as System.Collections.ObjectModel.ObservableCollection<CameraItemVM>;
                // A non-zero code shows the server message and skips every update.
                if (temp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(temp);
                    return;
                }

                if (temp.data != null && temp.data.Count > 0)
                {
                    // Each region item gets its own dispatcher call; the foreach variable is a
                    // fresh variable per iteration, so each lambda sees its own item.
                    foreach (var item in temp.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"更新目录树的（{item.regionCode}）节点设备总数（{item.deviceCount}）", () =>
                         {
                             // This older reply is matched by regionCode, unlike the newer
                             // callbacks, which match by realRegionCode.
                             CameraItemVM resultlistregionitem = DeviceTreeFunction.GetCameraItemByRegionCode(RegionDataList, item.regionCode);
                             if (resultlistregionitem != null)
                             {
                                 // A blank value or "-" counts as 0; any other text is parsed with
                                 // Convert.ToInt32. For a deviceCount of "12", the label becomes
                                 // "(12)", showing the total only.
                                 resultlistregionitem.DeviceCount = (!string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-") ? Convert.ToInt32(item.deviceCount) : 0;
                                 resultlistregionitem.OnLineCount = (!string.IsNullOrWhiteSpace(item.onlineDeviceCount) && item.onlineDeviceCount != "-") ? Convert.ToInt32(item.onlineDeviceCount) : 0;
                                 resultlistregionitem.DeviceCountFormat = $"({resultlistregionitem.DeviceCount})";

                                 OrganizationDeviceItem OrganizationDeviceItem = null;
                                 // Tree type "1" looks in the organization cache from
                                 // GetAllOrganizationDevice; every other type uses the
                                 // custom-organization cache.
                                 if (resultlistregionitem.treeType == "1")//监控区域时
                                 {
                                     OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                 }
                                 else
                                 {
                                     OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                 }
                                 // Writing the counts back into the cached organization item lets
                                 // CreatRegionNode rebuild this node later with the same numbers.
                                 if (OrganizationDeviceItem != null)
                                 {
                                     OrganizationDeviceItem.deviceCount = (!string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-") ? Convert.ToInt32(item.deviceCount) : 0;
                                     OrganizationDeviceItem.onlineDeviceCount = (!string.IsNullOrWhiteSpace(item.onlineDeviceCount) && item.onlineDeviceCount != "-") ? Convert.ToInt32(item.onlineDeviceCount) : 0;
                                 }

                             }
                             else
                             {
                                 // A reply for a region that is not in the collection is only
                                 // logged.
                                 LogHelper.WriteLog($"获取不到当前层级对象，无法更新设备总数。层级码：{item.regionCode}");
                             }
                         }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        //抓拍机目录树统计数的回调处理（新接口）
        void getRegionWithStatisticListNewCallBack(object pArgs)
        {
            // Handles the replies to requestRegionWithStatisticListNew with the same unpacking and
            // error handling as the older callback.
            if (pArgs == null)
            {
                return;
            }
            object[] IArgs = pArgs as object[];
            if (IArgs != null && IArgs.Length > 1)
            {
                S_GetRegionWithStatisticListNew temp = IArgs[0] as S_GetRegionWithStatisticListNew;
                System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList = IArgs[1] as System.Collections.ObjectModel.ObservableCollection<CameraItemVM>;
                if (temp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(temp);
                    return;
                }

                if (temp.data != null && temp.data.Count > 0)
                {
                    foreach (var item in temp.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"更新目录树的（{item.regionCode}）节点设备总数（{item.deviceCount}）", () =>
                        {
                            // Nodes are matched by realRegionCode, which is the code sent as
                            // pRegionCode.
                            CameraItemVM resultlistregionitem = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, item.regionCode);
                            if (resultlistregionitem != null)
                            {
                                // Unlike the older callback, "-" is not treated specially here;
                                // only a blank value becomes 0.
                                resultlistregionitem.DeviceCount = (!string.IsNullOrWhiteSpace(item.deviceCount)) ? Convert.ToInt32(item.deviceCount) : 0;
                                // The total is never shown below the online count. If online is 7
                                // and the server reports 5, the total becomes 7 and the label
                                // reads "(7/7)".
                                if (resultlistregionitem.DeviceCount < resultlistregionitem.OnLineCount)
                                {
                                    resultlistregionitem.DeviceCount = resultlistregionitem.OnLineCount;
                                }
                                // The total reply and the online reply each rebuild this label
                                // from the node's current values, so whichever arrives last shows
                                // both numbers.
                                resultlistregionitem.DeviceCountFormat = $"({resultlistregionitem.OnLineCount}/{resultlistregionitem.DeviceCount})";

                                OrganizationDeviceItem OrganizationDeviceItem = null;
                                if (resultlistregionitem.treeType == "1")
                                {
                                    //监控区域时
                                    OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                }
                                else
                                {
                                    OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                }
                                if (OrganizationDeviceItem != null)
                                {
                                    // Copies the already-clamped values, so the cache and the node
                                    // agree.
                                    OrganizationDeviceItem.deviceCount = resultlistregionitem.DeviceCount;
                                    OrganizationDeviceItem.onlineDeviceCount = resultlistregionitem.OnLineCount;
                                }

                            }
                            else
                            {
                                LogHelper.WriteLog($"获取不到当前层级对象，无法更新设备总数。层级码：{item.regionCode}");
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }



        //抓拍机目录树的 在线设备数
        void getRegionOnlineDeviceCountCallBack(object pArgs)
        {
            // Handles the replies to requestGetRegionOnlineDeviceCount and writes only the online
            // count before rebuilding the label.
            if (pArgs == null)
            {
                return;
            }
            object[] IArgs = pArgs as object[];
            if (IArgs != null && IArgs.Length > 1)
            {
                S_GetRegionOnlineDeviceCount temp = IArgs[0] as S_GetRegionOnlineDeviceCount;
                System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList = IArgs[1] as System.Collections.ObjectModel.ObservableCollection<CameraItemVM>;
                if (temp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(temp);
                    return;
                }

                if (temp.data != null && temp.data.Count > 0)
                {
                    foreach (var item in temp.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"更新目录树的（{item.regionCode}）节点在线设备数（{item.onlineCount}）", () =>
                        {
                            // Matched by realRegionCode, the same key the total-count callback
                            // uses, so both replies reach the same node.
                            CameraItemVM resultlistregionitem = DeviceTreeFunction.GetCameraItemByRealRegionCode(RegionDataList, item.regionCode);
                            if (resultlistregionitem != null)
                            {
                                // A blank value gives 0. The node's existing total is kept, apart
                                // from the clamp below.
                                resultlistregionitem.OnLineCount = (!string.IsNullOrWhiteSpace(item.onlineCount)) ? Convert.ToInt32(item.onlineCount) : 0;
                                // An online count above the current total raises the total. With a
                                // total of 8 and 9 online, the label becomes "(9/9)".
                                if (resultlistregionitem.DeviceCount < resultlistregionitem.OnLineCount)
                                {
                                    resultlistregionitem.DeviceCount = resultlistregionitem.OnLineCount;
                                }
                                resultlistregionitem.DeviceCountFormat = $"({resultlistregionitem.OnLineCount}/{resultlistregionitem.DeviceCount})";

                                OrganizationDeviceItem OrganizationDeviceItem = null;
                                if (resultlistregionitem.treeType == "1")//监控区域时
                                {
                                    OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                                }
                                else
                                {
                                    OrganizationDeviceItem = CusDeviceMgr.GetOrganizationDeviceItem(resultlistregionitem.id, resultlistregionitem.TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                                }
                                if (OrganizationDeviceItem != null)
                                {
                                    // Mirrors both fields into the cache, because the clamp above
                                    // may have changed the total.
                                    OrganizationDeviceItem.onlineDeviceCount = resultlistregionitem.OnLineCount;
                                    OrganizationDeviceItem.deviceCount = resultlistregionitem.DeviceCount;
                                }

                            }
                            else
                            {
                                LogHelper.WriteLog($"获取不到当前层级对象，无法更新设备总数。层级码：{item.regionCode}");
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }


        //清空抓拍机目录树的 在目录树统计数的缓存数据
        void clearAllDeviceStatusCacheCallBack(object pArgs)
        {
            // Only the result code matters for this reply; no tree nodes are touched.
            if (pArgs == null)
            {
                return;
            }
            object[] IArgs = pArgs as object[];
            // Only the outer array is null-checked, since this request attaches no extra state and
            // the response is the only element read.
            if (IArgs != null)
            {
                S_ClearAllDeviceStatusCache temp = IArgs[0] as S_ClearAllDeviceStatusCache;
                if (temp.code != 0)
                {
                    // Passes the message text rather than the whole response object, unlike the
                    // other callbacks.
                    NetDataCommon.ShowNetMsg(temp.msg);
                    return;
                }
            }
        }

        #region AI


        /// <summary>
        /// 更新AI设备目录树的 设备总数数据
        /// </summary>
        /// <param name="aIAbilityType">AI能力类型：1.车辆属性分析2.车辆环境分析3.人员属性分析4.人脸抓拍5.逆行事件6.离岗事件7.事故事件8.安全帽事件9.区域入侵事件10.翻越事件11.危险行为检测12.玩手机事件13.吸烟事件14.睡岗事件15.工作服事件</param>
        /// <param name="regionCodes">监控区域或行政区划编码</param>
        /// <param name="RegionDataList"></param>
        public void requestReginDeviceCountByAI(string aIAbilityType, string regionCodes, System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList)
        {
            // Blank input sends nothing, which again covers an empty final batch from
            // getRegionWithStatisticList.
            if (!string.IsNullOrWhiteSpace(regionCodes))
            {
                // Strips the comma left by the batching loop.
                if (regionCodes[regionCodes.Length - 1] == ',')
                {
                    regionCodes = regionCodes.Substring(0, regionCodes.Length - 1);
                }
                // Type 5 goes to a separate endpoint with custom-region ids and cloudType "1"; its
                // reply is handled by getCloudRadioGetDeviceCountByRegionIdsCallBack.
                if (aIAbilityType == "5")
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("cusRegionIds", regionCodes);
                    param.Add("aiAbilityType", aIAbilityType);
                    param.Add("cloudType", "1");
                    HttpMgr.SendGet(S_GetDeviceCountByRegionIds._ID, S_GetDeviceCountByRegionIds._URL, param, new object[] { RegionDataList });
                }
                else
                {
                    // Every other AI type sends region codes as regionIds; the reply is handled by
                    // getAIReginWithStatisticListCallBack.
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("aiAbilityType", aIAbilityType);
                    param.Add("regionIds", regionCodes);
                    HttpMgr.SendGet(S_GetAIDeviceCountByRegions._ID, S_GetAIDeviceCountByRegions._URL, param, new object[] { RegionDataList });
                }

            }
        }       
        
        //AI设备目录树统计数的回调处理
        void getAIReginWithStatisticListCallBack(object pArgs)
        {
            // Handles AI count replies for every type except 5.
            if (pArgs == null)
            {
                return;
            }
            object[] IArgs = pArgs as object[];
            if (IArgs != null && IArgs.Length > 1)
            {
                S_GetAIDeviceCountByRegions temp = IArgs[0] as S_GetAIDeviceCountByRegions;
                System.Collections.ObjectModel.ObservableCollection<CameraItemVM> RegionDataList = IArgs[1] as System.Collections.ObjectModel.ObservableCollection<CameraItemVM>;
                if (temp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(temp);
                    return;
                }

                if (temp.data != null && temp.data.Count > 0)
                {
                    foreach (var item in temp.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"更新AI设备树的设备总数", () =>
                        {
                            // The regionId returned here is looked up as a region code, matching
                            // the regionCodes that were sent as regionIds.
                            CameraItemVM resultlistregionitem = DeviceTreeFunction.GetCameraItemByRegionCode(RegionDataList, item.regionId);
                            if (resultlistregionitem != null)
                            {
                                // Only the total is known for AI trees, so the label is "(N)". A
                                // blank value or "-" shows "(0)". The organization cache is not
                                // updated here.
                                resultlistregionitem.DeviceCount = (!string.IsNullOrWhiteSpace(item.deviceCount) && item.deviceCount != "-") ? Convert.ToInt32(item.deviceCount) : 0;
                                resultlistregionitem.DeviceCountFormat = $"({resultlistregionitem.DeviceCount})";
                            }
                            else
                            {
                                LogHelper.WriteLog($"获取不到当前层级对象，无法更新设备总数。层级码：{item.regionId}");
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// Handles type-5 count replies, which identify each region by a numeric custom-region id
        /// instead of a code.
        /// </summary>
        void getCloudRadioGetDeviceCountByRegionIdsCallBack(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            object[] IArgs = pArgs as object[];
            if (IArgs != null && IArgs.Length > 1)
            {
                S_GetDeviceCountByRegionIds temp = IArgs[0] as S_GetDeviceCountByRegionIds;
                System.Collections.ObjectModel.ObservableCollection<CameraItemVM> regionDataList = IArgs[1] as System.Collections.ObjectModel.ObservableCollection<CameraItemVM>;
                if (temp.code != 0)
                {
                    NetDataCommon.ShowNetMsg(temp);
                    return;
                }

                // This response holds an array, so emptiness is checked with Length rather than
                // Count.
                if (temp.data != null && temp.data.Length > 0)
                {
                    foreach (var item in temp.data)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke($"更新天翼云播-目录树的设备总数", () =>
                        {
                            // The id is turned into a string to match the node ids that were sent
                            // as cusRegionIds.
                            CameraItemVM resultlistregionitem = DeviceTreeFunction.GetCurrentCameraItemByRegionId(regionDataList, item.cusRegionId.ToString());
                            if (resultlistregionitem != null)
                            {
                                // The count is already numeric here, so no parsing or "-" handling
                                // is needed.
                                resultlistregionitem.DeviceCount = item.deviceCount;
                                resultlistregionitem.DeviceCountFormat = $"({resultlistregionitem.DeviceCount})";
                            }
                            else
                            {
                                LogHelper.WriteLog($"获取不到当前层级对象，无法更新设备总数。层级Id：{item.cusRegionId}");
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 创建区域节点
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        /// <param name="treeViewArea">树所处的区域标识</param>
        /// <returns></returns>
        public CameraItemVM CreatRegionNode(OrganizationDeviceItem organizationDeviceItem, bool isSearchInfo = false, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {

            // A null value or "-" gives 0; otherwise the value's string form is parsed with
            // int.Parse. For example, "-" gives 0 and 15 gives 15.
            int deviceCount = (organizationDeviceItem.deviceCount == null || (organizationDeviceItem.deviceCount?.ToString() ?? "") == "-") ? 0 : int.Parse(organizationDeviceItem.deviceCount.ToString());
            int onlineCount = (organizationDeviceItem.onlineDeviceCount == null || (organizationDeviceItem.onlineDeviceCount?.ToString() ?? "") == "-") ? 0 : int.Parse(organizationDeviceItem.onlineDeviceCount.ToString());
            // Tree type "1" shows only the total, while other trees show online and total; 3
            // online out of 10 on tree "2" gives "(3/10)". This matches the label formats the
            // callbacks later write.
            var deviceCountFormat = organizationDeviceItem.treeType == "1" ? $"({deviceCount})" : $"({onlineCount}/{deviceCount})";
            // The node keeps the organization item's id, codes, level and expansion state, so the
            // callbacks and CusDeviceMgr lookups can find it again.
            return new CameraItemVM()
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
                DisplayName = organizationDeviceItem.name,
                OnLineCount = onlineCount,
                DeviceCount = deviceCount,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, organizationDeviceItem.treeNodeType, false),
                IsExpand = organizationDeviceItem.hasExpand,
                treeViewArea = treeViewArea,
                isSearchInfo = isSearchInfo
            };
        }

        /// <summary>
        /// Builds a flat search-result node at level 1 with no parent; on tree type "1" it has no
        /// children, while on other trees it can be expanded.
        /// </summary>
        public CameraItemVM CreatSearchRegionNode(NetDataQueryRegionList item, string m_highLightContent, string treeType)
        {
            CameraItemVM cameraItem = new CameraItemVM()
            {
                id = item.id.ToString(),
                parentId = "",
                treeType = treeType,
                regionCode = item.regionCode,
                regionType = "",
                TreeNodeLevel = 1,
                HasChildren = treeType == "1" ? false : true,
                haveDevice = 1,
                TreeNodeType = 2,
                DisplayName = item.name,
                IsExpand = false,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2, false),
                sortArr = item.sortArr,
                HighLightContent = m_highLightContent,
                isSearchInfo = true
            };
            // The realRegionCode is taken from sortArr only when that array has more than one
            // element; otherwise it stays unset.
            if (item.sortArr != null)
            {
                // Converts the JSON array into plain objects so its first entry can be read as
                // text.
                List<object> objects = JsonHelper.JArray2List(item.sortArr);
                if (objects.Count > 1)
                {
                    cameraItem.realRegionCode = objects[0].ToString();
                }
            }
            // The highlight text and isSearchInfo flag mark this node as part of a search result
            // display.
            return cameraItem;
        }

        /// <summary>
        /// 创建分组节点
        /// </summary>
        /// <param name="myGroupItem"></param>
        /// <param name="treeViewArea">树所处的区域标识</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode(MyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Group nodes show only their total, for example "(4)", and use tree type "4".
            var deviceCountFormat = $"({myGroupItem.deviceCount})";
            return new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "4",
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2, false)
            };
        }

        /// <summary>
        /// 创建【自定义区域-抓拍机】分组节点
        /// </summary>
        /// <param name="myGroupItem"></param>
        /// <param name="treeViewArea">树所处的区域标识</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode(CloudRadioMyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Custom capture-camera groups use tree type "5", sit at level 1, and have their
            // checkbox enabled.
            var deviceCountFormat = $"({myGroupItem.deviceCount})";
            return new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "5",
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2, false),
                IsExpand = myGroupItem.hasExpand,
                TreeNodeLevel=1,
                IsCheckBoxEnable=true
            };
        }


        /// <summary>
        /// 创建设备节点
        /// </summary>
        /// <param name="item">设备对象</param>
        /// <param name="isPlaying">是否正在播放视频，默认否</param>
        /// <returns></returns>
        public CameraItemVM CreatDeviceNode(DeviceItem item, bool isPlaying = false, bool isSearchInfo = false)
        {
            // Device leaves use the device code as id, node type 3 and no children; the icon is
            // chosen from online, cloud, source and source-type flags.
            return new CameraItemVM()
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
                fwVersion = item.fwVersion,
                SourceTypeFlag=item.sourceTypeFlag,
                sortArr = item.sortArr,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, item.treeNodeType, item.onlineStatus, item.cloudStatus, item.deviceSource.ToString(), item.sourceTypeFlag),
                isSearchInfo = isSearchInfo,
                isDisable = item.isDisable,
                Opacity = item.isDisable == 1 ? 0.5 : 1
            };
        }

        /// <summary>
        /// 创建分组对应的设备节点
        /// </summary>
        /// <param name="item">设备对象</param>
        /// <param name="isPlaying">是否正在播放视频，默认否</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupDeviceNode(NetDataDeviceList item, string parentId, bool isPlaying = false, bool isEnableCheckBox=false)
        {
            // Devices under a type-"4" group sit at level 2 with the given parent id, and start
            // unchecked and unselected.
            return new CameraItemVM()
            {
                id = item.deviceCode,
                DisplayName = item.deviceName,
                parentId = parentId,
                IsCheckBoxEnable=isEnableCheckBox,
                treeType = "4",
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
                fwVersion = item.fwVersion,
                SourceTypeFlag= item.sourceTypeFlag,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 3, item.onlineStatus, item.cloudStatus, item.deviceSource.ToString() ?? "", item.sourceTypeFlag),
                isDisable = item.isDisable,
                Opacity = item.isDisable == 1 ? 0.5 : 1
            };
        }
        /// <summary>
        /// 创建分组对应的设备节点
        /// </summary>
        /// <param name="deviceModel">设备对象</param>
        /// <param name="parentId"></param>
        /// <param name="treeViewArea">树所处的区域标识</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupDeviceNode(DeviceModel deviceModel, string parentId, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // This overload sets no tree type or cloud status from the model; cloudStatus is fixed
            // at false, and a null haveSound becomes 0.
            return new CameraItemVM()
            {
                id = deviceModel.deviceCode.ToString(),
                parentId = parentId,
                TreeNodeLevel = 2,
                HasChildren = false,
                TreeNodeType = 3,
                DisplayName = deviceModel.deviceName,
                onlineStatus = deviceModel.onlineStatus,
                cloudStatus=false,
                treeViewArea = treeViewArea,
                IsPlaying = false,
                HaveSound = deviceModel.haveSound ?? 0,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 3, deviceModel.onlineStatus)
            };
        }



        /// <summary>
        /// 创建【自定义区域-抓拍机】分组节点
        /// </summary>
        /// <param name="myGroupItem"></param>
        /// <param name="treeViewArea">树所处的区域标识</param>
        /// <returns></returns>
        public CameraItemVM CreatGroupRegionNode2(CloudRadioMyGroupItem myGroupItem, TreeViewArea treeViewArea = TreeViewArea.MainWindowLeft)
        {
            // Same as the CloudRadioMyGroupItem overload of CreatGroupRegionNode, except that the
            // checkbox-enable flag is left at its default.
            var deviceCountFormat = $"({myGroupItem.deviceCount})";
            return new CameraItemVM()
            {
                id = myGroupItem.groupId.ToString(),
                treeType = "5",
                HasChildren = myGroupItem.hasChildren,
                TreeNodeType = 2,
                DisplayName = myGroupItem.groupName,
                DeviceCount = myGroupItem.deviceCount,
                treeViewArea = treeViewArea,
                DeviceCountFormat = deviceCountFormat,
                IconSource = DeviceTreeFunction.SetSelectedImg(false, 2, false),
                IsExpand = myGroupItem.hasExpand,
                TreeNodeLevel = 1
            };
        }

        /// <summary>
        /// 创建正在加载中节点
        /// </summary>
        /// <returns></returns>
        /// <param name="treeType"></param>
        public CameraItemVM CreatIsLoadingNode(string parenId, string treeType)
        {
            // Placeholder shown while children load. A fresh Guid id keeps it from colliding with
            // real node ids, and node type 99 marks it as a placeholder.
            return new CameraItemVM()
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
        }

        /// <summary>
        /// 创建正在加载中节点
        /// </summary>
        /// <param name="organizationDeviceItem"></param>
        /// <returns></returns>
        public CameraItemVM CreatIsLoadingNode(OrganizationDeviceItem organizationDeviceItem)
        {
            // Places the placeholder one level below the organization item and under its id, so it
            // sits where the loaded children will go.
            return new CameraItemVM()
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
        }

        /// <summary>
        /// 创建加载更多节点
        /// </summary>
        /// <returns></returns>
        /// <param name="treeType"></param>
        public CameraItemVM CreatIsLoadingMoreNode(string parentId, string treeType)
        {
            // Node type 100 marks the "load more" entry; it shows the load-more control with the
            // loading animation off.
            return new CameraItemVM()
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
        }

        /// <summary>
        /// 匹配单个节点下的数据列表
        /// </summary>
        /// <param name="organizationDeviceItem">组织结构对象，绑定下一级查询</param>
        public void SetReginWithGroupDataList(OrganizationDeviceItem organizationDeviceItem)
        {
            // Locks on the organization item itself. Monitor locks are re-entrant, so during the
            // recursion below each ancestor's lock stays held while its descendants are processed.
            lock (organizationDeviceItem)
            {
                // Because && binds tighter than ||, this reads as: node type 1, or node type 2
                // with a non-empty child dictionary. A type-1 node therefore raises the event even
                // when it has no children in the dictionary.
                if (organizationDeviceItem.treeNodeType == 1 || organizationDeviceItem.treeNodeType == 2
                    && organizationDeviceItem.organizationDeviceModelListDict != null
                    && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    // Tree "1" and tree "2" raise different events; any other tree type raises
                    // nothing.
                    switch (organizationDeviceItem.treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForList, organizationDeviceItem);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetReginWithGroupListForCus, organizationDeviceItem);
                            break;
                        default:
                            break;
                    }
                }
                // A type-2 node that also holds devices raises the device-list event as well, so
                // one node can raise two events.
                if (organizationDeviceItem.treeNodeType == 2
                     && organizationDeviceItem.deviceModelList != null
                     && organizationDeviceItem.deviceModelList.Count > 0)
                {
                    switch (organizationDeviceItem.treeType)
                    {
                        case "1":
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForList, organizationDeviceItem);
                            break;
                        case "2":
                            EventMgr.TriggerEvent(EventId.NotifyGetDeviceListForCus, organizationDeviceItem);
                            break;
                        default:
                            break;
                    }
                }
                // Recursion goes down only through type-1 nodes that report children, visiting
                // each child in dictionary order.
                if (organizationDeviceItem.hasChildren
                        && organizationDeviceItem.treeNodeType == 1
                        && organizationDeviceItem.organizationDeviceModelListDict.Count > 0)
                {
                    foreach (var childOrgani in organizationDeviceItem.organizationDeviceModelListDict.Values)
                    {
                        SetReginWithGroupDataList(childOrgani);
                    }

                }
            }
        }

        #region 单例
        /// <summary>
        /// Marked volatile so the first unlocked check in Instance() sees a fully constructed
        /// object.
        /// </summary>
        private static volatile TreeDataManager _instance = null;
        /// <summary>
        /// Dedicated lock object for creating the singleton.
        /// </summary>
        private static readonly object Obj = new object();
        /// <summary>
        /// Registers six response callbacks. Since construction happens only through Instance(),
        /// each callback is registered once per process.
        /// </summary>
        private TreeDataManager()
        {
            //监听抓拍机目录树的 统计数
            EventMgr.AddListener(S_GetReginWithStatisticList._ID, getReginWithStatisticListCallBack);
            //监听抓拍机目录树的 统计数（新接口）
            EventMgr.AddListener(S_GetRegionWithStatisticListNew._ID, getRegionWithStatisticListNewCallBack);
            //监听抓拍机目录树的 在线设备数
            EventMgr.AddListener(S_GetRegionOnlineDeviceCount._ID, getRegionOnlineDeviceCountCallBack);
            //监听抓拍机目录树的 在目录树统计数的缓存数据
            EventMgr.AddListener(S_ClearAllDeviceStatusCache._ID, clearAllDeviceStatusCacheCallBack);
            //监听AI设备目录树的 设备数
            EventMgr.AddListener(S_GetAIDeviceCountByRegions._ID, getAIReginWithStatisticListCallBack);
            //监听天翼云播，获取区域树下设备数量
            EventMgr.AddListener(S_GetDeviceCountByRegionIds._ID, getCloudRadioGetDeviceCountByRegionIdsCallBack);

        }

        /// <summary>
        /// Removes the same six callbacks the constructor added, when the garbage collector
        /// finalizes the instance.
        /// </summary>
        ~TreeDataManager()
        {
            //监听抓拍机目录树的 统计数
            EventMgr.RemoveListener(S_GetReginWithStatisticList._ID, getReginWithStatisticListCallBack);
            //监听抓拍机目录树的 统计数（新接口）
            EventMgr.RemoveListener(S_GetRegionWithStatisticListNew._ID, getRegionWithStatisticListNewCallBack);
            //监听抓拍机目录树的 在线设备数
            EventMgr.RemoveListener(S_GetRegionOnlineDeviceCount._ID, getRegionOnlineDeviceCountCallBack);
            //监听抓拍机目录树的 在目录树统计数的缓存数据
            EventMgr.RemoveListener(S_ClearAllDeviceStatusCache._ID, clearAllDeviceStatusCacheCallBack);
            //监听AI设备目录树的 设备数
            EventMgr.RemoveListener(S_GetAIDeviceCountByRegions._ID, getAIReginWithStatisticListCallBack);
            //监听天翼云播，获取区域树下设备数量
            EventMgr.RemoveListener(S_GetDeviceCountByRegionIds._ID, getCloudRadioGetDeviceCountByRegionIdsCallBack);
        }


        //静态方法
        public static TreeDataManager Instance()
        {
            // The outer check skips locking once the instance exists; the inner check stops two
            // threads that both passed the outer check from creating two instances.
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                        _instance = new TreeDataManager();
                }
            }
            // Every caller receives the same instance, so all callbacks and requests share one set
            // of listeners.
            return _instance;
        }
        #endregion
    }
}
