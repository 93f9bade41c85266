/*
 * Keeps a cache of the user's custom groups for the cloud radio discussion view, keyed by group
 * id, and loads it from the server. GetAllMyGroupData publishes the cache through an event when it
 * holds data; otherwise it posts a group-list query. RefreshAllMyGroupData empties the cache and
 * queries again. QueryGroupInfoListCallBack rebuilds the cache from the list reply, notifies the
 * tree, and posts device-count queries in batches of twenty ids. RefreshGroupDeviceInfo asks for
 * one group's devices and passes the group id along, so QueryGroupDeviceInfoCallBack can find the
 * cached item, fill its device list on the UI thread and notify again.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// 有视讨论我的分组数据列表项
    /// </summary>
    public class CloudRadioMyGroupItem
    {
        /// <summary>
        /// The string form of the server's group id, which is also the dictionary key.
        /// </summary>
        public string groupId;

        public string groupName;

        public int deviceCount;

        /// <summary>
        /// Set to true only after a device reply with at least one device, and reset to false on an
        /// empty reply.
        /// </summary>
        public bool hasChildren;

        /// <summary>
        /// Written through SetCurrentItemHasExpandStauts. Items built by the list callback start as
        /// false.
        /// </summary>
        public bool hasExpand;

        /// <summary>
        /// Replaced with a new list on each device reply rather than cleared, so a list handed out
        /// earlier keeps its old contents.
        /// </summary>
        public List<DeviceModel> myGroupDeviceModelList = new List<DeviceModel>();
    }

    /// <summary>
    /// All members are static, so every caller reads and writes the same dictionary. The callbacks
    /// run only after Init has subscribed them.
    /// </summary>
    public class CloudRadioGroupDataMgr
    {
        //有视讨论我的分组列表数据
        private static Dictionary<string, CloudRadioMyGroupItem> m_DicCloudRadioGroupDataList = new Dictionary<string, CloudRadioMyGroupItem>();

        public static void Init()
        {
            EventMgr.AddListener(S_CloudRadioQueryGroupInfoList._ID, QueryGroupInfoListCallBack);
            EventMgr.AddListener(S_CloudRadioGetGroupDeviceInfo._ID, QueryGroupDeviceInfoCallBack);
        }

        /// <summary>
        /// 清空所有数据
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
            // Returns the live dictionary, not a copy, so callers see later clears and rebuilds,
            // and any change they make affects the cache.
            return m_DicCloudRadioGroupDataList;
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        public static ObservableCollection<CloudRadioMyGroupItem> GetMyGroupDataList()
        {
            // A new collection holding the current items in dictionary order; the items themselves
            // are shared with the cache.
            ObservableCollection<CloudRadioMyGroupItem> myGroupdataList = new ObservableCollection<CloudRadioMyGroupItem>();
            foreach (var group in m_DicCloudRadioGroupDataList.Values)
            {
                myGroupdataList.Add(group);
            }
            return myGroupdataList;
        }

        public static CloudRadioMyGroupItem GetMyGroupDataByGroupId(string groupId)
        {
            CloudRadioMyGroupItem myGroupItem = null;
            // TryGetValue leaves null when the id is unknown; a null groupId makes the dictionary
            // throw.
            m_DicCloudRadioGroupDataList.TryGetValue(groupId, out myGroupItem);
            return myGroupItem;
        }

        public static void SetCurrentItemHasExpandStauts(string groupId, bool hasExpand)
        {
            CloudRadioMyGroupItem  myGroupItem = GetMyGroupDataByGroupId(groupId);
            if(myGroupItem != null)
            {
                myGroupItem.hasExpand = hasExpand;
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public static void RefreshAllMyGroupData()
        {
            // Clearing, posting the query and telling listeners to drop sound info happen together
            // in one queued action, so the cache stays empty until the list reply rebuilds it.
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("刷新所有分组节点数据", () =>
           {
               m_DicCloudRadioGroupDataList.Clear();
               HttpMgr.SendPost(S_CloudRadioQueryGroupInfoList._ID, S_CloudRadioQueryGroupInfoList._URL, "");
               EventMgr.TriggerEvent(EventId.NotifyClearCloudRadioSoundInfo);
           });
        }

        /// <summary>
        /// 获得所有分组树节点数据
        /// </summary>
        public static void GetAllMyGroupData()
        {
            // A filled cache is published directly under NotifyGetAllCloudRadioGroupData.
            // Otherwise the result arrives later through QueryGroupInfoListCallBack under
            // NotifyCloudRadioGroupDataToCtl.
            if(m_DicCloudRadioGroupDataList != null && m_DicCloudRadioGroupDataList.Count > 0)
            {
                EventMgr.TriggerEvent(EventId.NotifyGetAllCloudRadioGroupData, m_DicCloudRadioGroupDataList);
                return;
            }

            HttpMgr.SendPost(S_CloudRadioQueryGroupInfoList._ID, S_CloudRadioQueryGroupInfoList._URL, "");
        }

        //查询有视讨论自定义分组列表回调
        private static void QueryGroupInfoListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_CloudRadioQueryGroupInfoList s_QueryGroupList = pArg as S_CloudRadioQueryGroupInfoList;
            // The cache is cleared before any check, so a reply without data, or with an error
            // code, leaves it empty.
            m_DicCloudRadioGroupDataList.Clear();
            if (s_QueryGroupList == null || s_QueryGroupList.data == null || s_QueryGroupList.data.groupInfoList == null)
            {
                // Subscribers still get the now-empty dictionary, so the tree can clear itself.
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDataToCtl, m_DicCloudRadioGroupDataList);
                return;
            }

            if (s_QueryGroupList.code == 0)
            {
                for (int dex = 0; dex < s_QueryGroupList.data.groupInfoList.Count; dex++)
                {
                    CloudRadioMyGroupItem item = new CloudRadioMyGroupItem();
                    GroupInfoListModel groupInfo = s_QueryGroupList.data.groupInfoList[dex];
                    item.groupId = groupInfo.id.ToString();
                    item.groupName = groupInfo.groupName;
                    // A repeated id in the reply replaces the earlier item, so the last entry for
                    // an id wins.
                    if (!m_DicCloudRadioGroupDataList.ContainsKey(item.groupId.ToString()))
                    {
                        m_DicCloudRadioGroupDataList.Add(item.groupId.ToString(), item);
                    }
                    else
                    {
                        m_DicCloudRadioGroupDataList[item.groupId.ToString()] = item;
                    }
                }
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDataToCtl, m_DicCloudRadioGroupDataList);
                //防止一个页面数据超过800条数据的时候无法获取到数据，因为有排队功能所以需要分批请求不要同时请求 每次请求都有这个问题
                #region 时间数据过多时需要分页处理

                List<string> ids = m_DicCloudRadioGroupDataList.Keys.ToList();
                // Ids are sent in batches of twenty. For example, 45 ids give maxPage 3 and
                // leftNum 5, producing ranges 0–19, 20–39 and 40–44. An exact multiple such as 40
                // sets leftNum to 20, and zero ids give maxPage 0, so no request is sent.
                int pageSize = 20;
                decimal maxPage = Math.Ceiling(Convert.ToDecimal(ids.Count()) / pageSize);
                var leftNum = ids.Count % pageSize == 0 ? pageSize : ids.Count% pageSize;
                for (int i = 0; i < maxPage; i++)
                {
                    var groupIds = new List<string>();
                    // Only the last batch uses leftNum, so GetRange never reads past the end of
                    // ids.
                    if (i == (maxPage - 1))
                    {
                        groupIds = ids.GetRange(pageSize * i, Convert.ToInt32(leftNum));
                    }
                    else
                    {
                        groupIds = ids.GetRange(pageSize * i, pageSize);
                    }
                    string groupId = string.Join(",",groupIds);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("groupIds", groupId);
                    // Each batch is posted separately with a comma-joined groupIds value.
                    HttpMgr.SendPost(S_QueryGroupDeviceCount._ID, S_QueryGroupDeviceCount._URL, dic);
                }

                #endregion
            }
            else
            {
                NetDataCommon.ShowNetMsg(pArg);
                LogHelper.WriteLog("查询自定义分组列表信息失败！" + s_QueryGroupList.msg, LogType.Error);
            }
        }


        /// <summary>
        /// Expects the cache dictionary as its argument, and requests the devices of every group in
        /// it with one post per group.
        /// </summary>
        private static void GetGroupDeviceInfoCallBack(object pArg)
        {
            //查出每组里设备数量
            Dictionary<string, CloudRadioMyGroupItem>.KeyCollection idList = (pArg as Dictionary<string, CloudRadioMyGroupItem>).Keys;
            foreach (string groupId in idList)
            {
                RefreshGroupDeviceInfo(groupId);
            }
        }

        /// <summary>
        /// 获得分组设备数据
        /// </summary>
        /// <param name="groupId">分组Id</param>
        public static void RefreshGroupDeviceInfo(string groupId)
        {
            Dictionary<string, string> inDic = new Dictionary<string, string>();
            inDic.Add("groupId", groupId);
            inDic.Add("pageNo", "1");
            // Only the first page, of up to 1000 devices, is requested.
            inDic.Add("pageSize", "1000");
            // groupId is passed as extra data, so the reply callback receives it as args[1].
            HttpMgr.SendPost(S_CloudRadioGetGroupDeviceInfo._ID, S_CloudRadioGetGroupDeviceInfo._URL, inDic, groupId);
        }

        //查询有视讨论客户端自定义分组下的设备信息回调
        private static void QueryGroupDeviceInfoCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            // The reply arrives as an object array: the response, the group id sent by
            // RefreshGroupDeviceInfo, and an optional flag string.
            object[] args = pArg as object[];
            S_CloudRadioGetGroupDeviceInfo s_MyGroupDeviceList = args[0] as S_CloudRadioGetGroupDeviceInfo;
            string groupId = args[1].ToString();
            string _flag = "";
            if (args.Length > 2)
            {
                _flag = args[2].ToString();
            }

            CloudRadioMyGroupItem myGroupItem = null;
            // An id no longer in the cache, for example after a refresh cleared it, leaves
            // myGroupItem null, and subscribers are then notified with null.
            m_DicCloudRadioGroupDataList.TryGetValue(groupId, out myGroupItem);

            if (s_MyGroupDeviceList.code == 0)
            {
                // The change to the shared item and the notify that follows both run inside the
                // same action through the synchronous UI helper.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取分组设备列表数据回调", () =>
                {
                    // An empty device list clears the previous list and hasChildren.
                    if (s_MyGroupDeviceList.data != null && s_MyGroupDeviceList.data.deviceList != null && s_MyGroupDeviceList.data.deviceList.Count > 0)
                    {
                        if(myGroupItem != null)
                        {
                            myGroupItem.hasChildren = true;
                            myGroupItem.myGroupDeviceModelList = new List<DeviceModel>();
                            foreach (DeviceModel device in s_MyGroupDeviceList.data.deviceList)
                            {
                                // Device names are trimmed in place on the reply's objects before
                                // they are stored.
                                device.deviceName = device.deviceName.Trim();
                                myGroupItem.myGroupDeviceModelList.Add(device);
                            }
                        }
                    }
                    else if (myGroupItem != null)
                    {
                        myGroupItem.hasChildren = false;
                        myGroupItem.myGroupDeviceModelList = new List<DeviceModel>();
                    }
                    EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDeviceDataToCtl, myGroupItem);
                });
            }
            else
            {
                // “群呼”功能会触发通知，触发弹框 并显示接口返回的错误信息he错误提示 此处过滤掉错误标识码为群呼
                if (!string.IsNullOrWhiteSpace(_flag) && s_MyGroupDeviceList.code == 10001)
                {
                    //根本不做任何处理
                }
                else
                {
                    // “群呼”功能会触发通知，触发弹框 并显示接口返回的错误信息he错误提示 此处过滤掉错误标识码为群呼
                    if (_flag != "GroupCall")
                    {
                        // No message is shown when a flag is present and the code is 10001, nor
                        // for any code when the flag is GroupCall. Every other failure shows it.
                        NetDataCommon.ShowNetMsg(s_MyGroupDeviceList);
                    }
                }

                //数据置空
                EventMgr.TriggerEvent(EventId.NotifyCloudRadioGroupDeviceDataToCtl, myGroupItem);
                // On failure the cached item is left as it was and still sent to subscribers; the
                // server message is then logged with the group id.
                LogHelper.WriteLog("groupId=" + groupId + "查询自定义分组设备信息失败！" + s_MyGroupDeviceList.msg, LogType.Error);
            }
        }
    }
}
