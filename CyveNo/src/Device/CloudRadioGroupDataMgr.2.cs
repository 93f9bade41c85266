/*
 * Keeps a static, process-wide cache of cloud-radio custom groups keyed by group id, and fills it
 * from two HTTP responses that arrive through EventMgr. Init has to run first so that
 * QueryGroupInfoListCallBack and QueryGroupDeviceInfoCallBack receive the answers to the posts
 * sent by RefreshAllMyGroupData, GetAllMyGroupData and RefreshGroupDeviceInfo. The group-list
 * callback rebuilds the dictionary and notifies the controller, then requests device counts in
 * batches of 20 ids. The device callback fills one group's device list and raises a per-group
 * event. Readers get either the live dictionary or a copied ObservableCollection that holds the
 * same item objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Device
{
    /// <summary>
    /// 云调度台自定义分组列表单元项
    /// </summary>
    public class CloudRadioMyGroupItem
    {
        /// <summary>
        /// Server group id converted to a string; the same value is the key of the manager's
        /// dictionary.
        /// </summary>
        public string groupId;
        public string groupName;
        public int deviceCount;
        /// <summary>
        /// Set by QueryGroupDeviceInfoCallBack: true when the latest successful device query
        /// returned at least one device, false when it returned none.
        /// </summary>
        public bool hasChildren = false;
        //是否已经展开
        public bool hasExpand = false;
        /// <summary>
        /// Replaced by a new list, not cleared, on each successful device query for the group, so a
        /// reference taken earlier keeps the old contents.
        /// </summary>
        public List<DeviceModel> myGroupDeviceModelList = new List<DeviceModel>();
    }

    /// <summary>
    /// 云调度台我的分组数据管理类
    /// </summary>
    public class CloudRadioGroupDataMgr
    {
        //1 分组数据
        private static Dictionary<string, CloudRadioMyGroupItem> m_DicCloudRadioGroupDataList = new Dictionary<string, CloudRadioMyGroupItem>();

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Callbacks are attached only here, so responses to group and device queries reach
            // this class only after Init has run.
            EventMgr.AddListener(S_CloudRadioQueryGroupInfoList._ID, QueryGroupInfoListCallBack);
            EventMgr.AddListener(S_CloudRadioGetGroupDeviceInfo._ID, QueryGroupDeviceInfoCallBack);
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public static void ClearMyGroupData()
        {
            m_DicCloudRadioGroupDataList.Clear();
        }

        /// <summary>
        /// 获取所有数据
        /// </summary>
        public static Dictionary<string, CloudRadioMyGroupItem> GetAllMyGroupDataList()
        {
            // Returns the live dictionary, not a copy, so a caller that modifies it changes the
            // cache itself.
            return m_DicCloudRadioGroupDataList;
        }

        /// <summary>
        /// 获取分组数据集合
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CloudRadioMyGroupItem> GetMyGroupDataList()
        {
            // Builds a new collection on each call with the same item objects, so edits to an item
            // show in the cache, but adding or removing entries here does not.
            ObservableCollection<CloudRadioMyGroupItem> tmpMyGroupItemList = new ObservableCollection<CloudRadioMyGroupItem>();
            foreach (CloudRadioMyGroupItem pItem in m_DicCloudRadioGroupDataList.Values)
            {
                tmpMyGroupItemList.Add(pItem);
            }
            return tmpMyGroupItemList;
        }

        /// <summary>
        /// 获取第某个分组数据集合
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static CloudRadioMyGroupItem GetMyGroupDataByGroupId(string groupId)
        {
            CloudRadioMyGroupItem tmpMyGroupItem = null;
            // TryGetValue leaves the item null when the id is absent, so callers get null rather
            // than an exception.
            m_DicCloudRadioGroupDataList.TryGetValue(groupId, out tmpMyGroupItem);
            return tmpMyGroupItem;
        }

        /// <summary>
        /// 设置当前分组已经被展开状态
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="hasExpand"></param>
        public static void SetCurrentItemHasExpandStauts(string groupId, bool hasExpand)
        {
            CloudRadioMyGroupItem tmpMyGroupItem = GetMyGroupDataByGroupId(groupId);
            if (tmpMyGroupItem != null)
            {
                tmpMyGroupItem.hasExpand = hasExpand;
            }
        }

        /// <summary>
        /// 刷新所有分组数据
        /// </summary>
        public static void RefreshAllMyGroupData()
        {
            // Clears first, so the cache stays empty until QueryGroupInfoListCallBack refills it
            // from the new response.
            m_DicCloudRadioGroupDataList.Clear();

            //查询分组列表
            HttpMgr.SendPost(S_CloudRadioQueryGroupInfoList._ID, S_CloudRadioQueryGroupInfoList._URL, "");
            //清空当前播放中的音频数据
            EventMgr.TriggerEvent(EventId.NotifyClearCloudRadioSoundInfo, null);
        }

        /// <summary>
        /// 获取所有分组数据
        /// </summary>
        public static void GetAllMyGroupData()
        {
            // With cached groups the data is raised at once on NotifyGetAllCloudRadioGroupData;
            // otherwise a query is sent and the answer arrives later on
            // NotifyCloudRadioGroupDataToCtl, a different event.
            if (m_DicCloudRadioGroupDataList != null && m_DicCloudRadioGroupDataList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllCloudRadioGroupData, m_DicCloudRadioGroupDataList);
                return;
            }
            //查询分组列表
            HttpMgr.SendPost(S_CloudRadioQueryGroupInfoList._ID, S_CloudRadioQueryGroupInfoList._URL, "");
        }

        /// <summary>
        /// 获取分组列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void QueryGroupInfoListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_CloudRadioQueryGroupInfoList pResult = pArg as S_CloudRadioQueryGroupInfoList;
            pResult.at = 3;

            TalleViaLogHelper.AddTalleViaLog(pResult, "70000", S_CloudRadioQueryGroupInfoList._URL);

            // Old groups are dropped before the result is checked, so a response without a group
            // list leaves an empty dictionary, and that empty dictionary is still sent to the
            // controller.
            m_DicCloudRadioGroupDataList.Clear();

            if (pResult == null || pResult.data == null || pResult.data.groupInfoList == null)
            {
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDataToCtl, m_DicCloudRadioGroupDataList);
                return;
            }

            if (pResult.code == 0)
            {
                for (int i = 0; i < pResult.data.groupInfoList.Count; i++)
                {
                    CloudRadioMyGroupItem tmpMyGroupItem = new CloudRadioMyGroupItem();
                    GroupInfoListModel tmpGroupInfoListModel = pResult.data.groupInfoList[i];
                    tmpMyGroupItem.groupId = tmpGroupInfoListModel.id.ToString();
                    tmpMyGroupItem.groupName = tmpGroupInfoListModel.groupName;

                    // A repeated id replaces the earlier entry, so the last occurrence wins and
                    // each id appears only once in the batches below.
                    if (!m_DicCloudRadioGroupDataList.ContainsKey(tmpMyGroupItem.groupId))
                    {
                        m_DicCloudRadioGroupDataList.Add(tmpMyGroupItem.groupId.ToString(), tmpMyGroupItem);
                    }
                    else
                    {
                        m_DicCloudRadioGroupDataList[tmpMyGroupItem.groupId] = tmpMyGroupItem;
                    }
                }
                // The controller is notified before any device-count request goes out, so it first
                // sees the groups without device data.
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDataToCtl, m_DicCloudRadioGroupDataList);

                List<string> groupIdsList = m_DicCloudRadioGroupDataList.Keys.ToList();
                //1 每20个查询
                int tmpCountEveryLoad = 20;
                // The batch count rounds up: 45 ids give Ceiling(45/20) = 3 batches, and 0 ids
                // give 0 batches, so no request is sent.
                decimal tmpLoadCount = Math.Ceiling(Convert.ToDecimal(groupIdsList.Count()) / tmpCountEveryLoad);
                // Size of the last batch: 45 ids leave 45 % 20 = 5, while 40 ids leave 0, so the
                // last batch is a full 20.
                int tmpLestLoadCount = groupIdsList.Count % tmpCountEveryLoad == 0 ? tmpCountEveryLoad : (groupIdsList.Count % tmpCountEveryLoad);
                for (int i = 0; i < tmpLoadCount; i++)
                {
                    List<string> tmpLoadGroupIdsList = new List<string>();
                    if (i == tmpLoadCount - 1)
                    {
                        // For 45 ids the last batch is GetRange(40, 5), which covers ids 40 to 44;
                        // each earlier batch takes 20 ids starting at 20 * i.
                        tmpLoadGroupIdsList = groupIdsList.GetRange(tmpCountEveryLoad * i, Convert.ToInt32(tmpLestLoadCount));
                    }
                    else
                    {
                        tmpLoadGroupIdsList = groupIdsList.GetRange(tmpCountEveryLoad * i, tmpCountEveryLoad);
                    }
                    // Each batch goes out as one comma-joined groupIds field, for example
                    // "12,15,31".
                    string tmpGoupIds = string.Join(",", tmpLoadGroupIdsList);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("groupIds", tmpGoupIds);
                    HttpMgr.SendPost(S_QueryGroupDeviceCount._ID, S_QueryGroupDeviceCount._URL, dic);
                }
            }
            else
            {
                // A non-zero code shows the server message and logs it, and the dictionary stays
                // empty.
                NetDataCommon.ShowNetMsg(pArg);
                LogHelper.WriteLog("查询自定义分组列表信息失败！" + pResult.msg);
            }
        }

        #region 1 获取分组设备列表

        /// <summary>
        /// 获取分组设备列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void GetGroupDeviceInfoCallBack(object pArg)
        {
            // Expects a dictionary keyed by group id and sends one device query per key.
            Dictionary<string, CloudRadioMyGroupItem> myGroupItems = pArg as Dictionary<string, CloudRadioMyGroupItem>;
            foreach (string groupId in myGroupItems.Keys)
            {
                RefreshGroupDeviceInfo(groupId);
            }
        }

        /// <summary>
        /// 刷新某个分组下的设备列表
        /// </summary>
        /// <param name="groupId"></param>
        public static void RefreshGroupDeviceInfo(string groupId)
        {
            Dictionary<string, string> pPostData = new Dictionary<string, string>();
            pPostData.Add("groupId", groupId);
            // Only page 1 with a size of 1000 is requested, so a group's list covers at most the
            // first 1000 devices the server returns.
            pPostData.Add("pageNo", "1");
            pPostData.Add("pageSize", "1000");
            // groupId is passed as an extra argument and comes back in the callback's object array
            // at index 1, which tells the callback which group the answer belongs to.
            HttpMgr.SendPost(S_CloudRadioGetGroupDeviceInfo._ID, S_CloudRadioGetGroupDeviceInfo._URL, pPostData, groupId);
        }

        /// <summary>
        /// 获取分组下的设备列表回调
        /// </summary>
        /// <param name="pArg"></param>
        private static void QueryGroupDeviceInfoCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The argument is an object array: index 0 holds the response, index 1 the group id,
            // and an optional index 2 the caller's open type.
            object[] objectParam = pArg as object[];
            S_CloudRadioGetGroupDeviceInfo s_MyGroupDeviceList = objectParam[0] as S_CloudRadioGetGroupDeviceInfo;
            s_MyGroupDeviceList.at = 3;

            TalleViaLogHelper.AddTalleViaLog(s_MyGroupDeviceList, "70000",
                S_CloudRadioGetGroupDeviceInfo._URL);

            string groupId = objectParam[1].ToString();
            string openType = "";
            if (objectParam.Length > 2)
            {
                openType = objectParam[2].ToString();
            }

            CloudRadioMyGroupItem tmpMyGroupItem = null;
            // The item stays null if the group is no longer cached, for example after a refresh
            // cleared the dictionary, and the events below then carry null.
            m_DicCloudRadioGroupDataList.TryGetValue(groupId, out tmpMyGroupItem);
            if (s_MyGroupDeviceList.code == 0)
            {
                // The list update and its event run inside the delegate given to
                // AsyncExecuteUIHelper, so the event is raised only after the list has been
                // rebuilt.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取分组设备列表数据回调", () =>
                {
                    if (s_MyGroupDeviceList.data != null && s_MyGroupDeviceList.data.deviceList != null && s_MyGroupDeviceList.data.deviceList.Count > 0 && tmpMyGroupItem != null)
                    {
                        tmpMyGroupItem.hasChildren = true;
                        tmpMyGroupItem.myGroupDeviceModelList = new List<DeviceModel>();

                        foreach (DeviceModel myGroupDeviceModel in s_MyGroupDeviceList.data.deviceList)
                        {
                            // Names are trimmed in place on the response objects before those
                            // objects are stored.
                            myGroupDeviceModel.deviceName = myGroupDeviceModel.deviceName.Trim();
                            tmpMyGroupItem.myGroupDeviceModelList.Add(myGroupDeviceModel);
                        }

                    }
                    else if (tmpMyGroupItem != null)
                    {
                        tmpMyGroupItem.hasChildren = false;
                        tmpMyGroupItem.myGroupDeviceModelList = new List<DeviceModel>();
                    }
                    EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDeviceDataToCtl, tmpMyGroupItem);
                });
            }
            else
            {
                // The message is shown when openType is blank, or when openType is neither blank
                // nor GroupCall and the code is not 10001. A GroupCall open never shows it, and
                // code 10001 with any other non-blank openType stays silent.
                if (string.IsNullOrWhiteSpace(openType) || s_MyGroupDeviceList.code != 10001)
                {
                    if (openType != "GroupCall")
                    {
                        NetDataCommon.ShowNetMsg(s_MyGroupDeviceList);
                    }
                }
                // The controller is notified on failure too, so listeners get one event per
                // response either way; the item may be null.
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDeviceDataToCtl, tmpMyGroupItem);
                LogHelper.WriteLog("groupId=" + groupId + "查询自定义分组设备信息失败！" + s_MyGroupDeviceList.msg);
            }
        }

        #endregion
    }
}
