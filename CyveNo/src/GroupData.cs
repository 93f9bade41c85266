/*
 * Keeps an in-memory cache of custom device groups and the devices in them, and sends the requests
 * that fill it: group lists, group device lists, device abilities and permission flags. Requests
 * go out through HttpMgr.SendPost, and replies come back to the handlers that Init registers with
 * EventMgr under the same request IDs, so Init must run before any reply is expected. Groups live
 * in one static dictionary keyed by group ID. Device list replies fill each group's model list,
 * and GetMyGroupDeviceItem turns those models into view items on demand, which the ability and
 * permission handlers then update in place.
 */
using HandyControl.Controls;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.ViewModels;
using System.Configuration;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Event;

namespace CyveNo
{
	/// <summary>
	/// Static holder of the group cache, the feature set cache and the request and reply methods
	/// around them.
	/// </summary>
	public class GroupDataMgr
	{
		/// <summary>
		/// Connects each response ID to its handler in this class, then reads the configured group
		/// limit.
		/// </summary>
		public static void Init()
		{
			EventMgr.AddListener(S_MyGroupTree._ID, QueryGroupInfoListCallBack);
			EventMgr.AddListener(S_MyGroupDeviceList._ID, QueryGroupDeviceInfoCallBack);
			EventMgr.AddListener(S_GetDeviceAbility._ID, OnDeviceAbility);
			EventMgr.AddListener(S_GetGDDeviceAbility._ID, OnGDDeviceAbility);
			EventMgr.AddListener(S_QryDevicePer._ID, OnQryDevicePer);
            try
            {
                // A missing MaxGroupCount setting falls back to 32, and a value that is not a
                // valid integer throws, is caught below, and also gives 32.
                g_MaxGroupCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxGroupCount"] ?? "32");
            }
            catch 
            {
                g_MaxGroupCount = 32;
            }
        }

		/// <summary>
		/// 清理我的分组的数据集
		/// </summary>
		public static void ClearMyGroupData()
		{
			// Empties both the group cache and the feature set cache; callers that still hold a
			// MyGroupItem keep their own reference to it.
			m_DicMyGroupDataList.Clear();
            m_NetDataFeatureSetDict.Clear();
		}

        /// <summary>
        /// 获取所有的我的分组的数据集
        /// </summary>
        public static Dictionary<string, MyGroupItem> GetAllMyGroupDataList()
        {
            // Returns the live dictionary itself, so changes made by the caller change the cache.
            return m_DicMyGroupDataList;
        }
        /// <summary>
        /// 获取我的分组的数据集
        /// </summary>
        public static ObservableCollection<MyGroupItem> GetMyGroupDataList()
		{
            // Builds a new collection on each call, so adding or removing entries in it leaves the
            // cache alone, though the MyGroupItem objects are shared with the cache.
            ObservableCollection<MyGroupItem> myGroupList = new ObservableCollection<MyGroupItem>();
            foreach (MyGroupItem item in m_DicMyGroupDataList.Values)
            {
                myGroupList.Add(item);
            }
			return myGroupList;
		}

		/// <summary>
		/// 根据分组ID获取我的分组数据
		/// </summary>
		/// <returns></returns>
		public static MyGroupItem GetMyGroupDataByGroupId(string groupId)
		{
			MyGroupItem myGroupItem = null;
            // TryGetValue leaves the result null when the group is unknown; a null groupId makes
            // the dictionary throw ArgumentNullException.
            m_DicMyGroupDataList.TryGetValue(groupId, out myGroupItem);
            return myGroupItem;
		}

        public static void SetCurrentItemHasExpandStauts(string groupId, bool hasExpand)
        {
	        // Unknown group IDs are ignored without notice.
	        MyGroupItem item = GetMyGroupDataByGroupId(groupId);
			if (item != null)
			{
				item.hasExpand = hasExpand;
			}
        }

		/// <summary>
		/// 刷新自定分组的数据集。 
		/// </summary>
		public static void RefreshAllMyGroupData()
		{
			// Clearing first stops GetAllMyGroupData from answering with old entries while the
			// request is outstanding; the reply rebuilds the cache in QueryGroupInfoListCallBack.
			m_DicMyGroupDataList.Clear();
            HttpMgr.SendPost(S_MyGroupTree._ID, S_MyGroupTree._URL, "");
		}

		/// <summary>
		/// 获取我的分组数据集.
		/// </summary>
		/// <returns></returns>
		public static void GetAllMyGroupData()
		{
			// Answers from the cache when it holds at least one group by raising
			// NotifyGetAllMyGroupData at once; an empty cache sends a request instead, and that
			// reply raises NotifyMyGroupDataToCtl, a different event.
			if (m_DicMyGroupDataList != null && m_DicMyGroupDataList.Count > 0)
			{
				EventMgr.TriggerEvent(EventId.NotifyGetAllMyGroupData, m_DicMyGroupDataList);
				return;
			}
            HttpMgr.SendPost(S_MyGroupTree._ID, S_MyGroupTree._URL, "");
		}
        /// <summary>
        /// 获取我的分组中 的设备数据 根据设备code
        /// </summary>
        /// <returns></returns>
        public static DeviceItem GetMyGroupDeviceItem(string pDeviceCode)
        {
	        // Finds the view item for a device code, creating it from the cached device model if
	        // needed, and returns null when no group's model list holds that code.
	        DeviceItem deviceItem = null;
	        if (m_DicMyGroupDataList != null && m_DicMyGroupDataList.Count > 0)
	        {
		        foreach (MyGroupItem myGroupItem in m_DicMyGroupDataList.Values)
		        {
			        if (myGroupItem.myGroupDeviceModelList != null && myGroupItem.myGroupDeviceModelList.Count > 0)
			        {
				        // Groups whose device list has not been loaded are skipped, so a device is
				        // found only after RefreshGroupDeviceInfo has been answered for one of its
				        // groups.
				        var model =
					        myGroupItem.myGroupDeviceModelList.
						        FirstOrDefault(t => t.deviceCode == pDeviceCode);
				        if (model != null)
				        {
					        if (myGroupItem.myGroupDeviceItemList == null)
					        {
						        myGroupItem.myGroupDeviceItemList = new List<DeviceItem>();
					        }
					        
					        // An existing view item is reused and refreshed from the model, which
					        // keeps the ability and permission values the handlers below wrote
					        // earlier, because CreateDeviceItem does not touch those fields.
					        deviceItem = myGroupItem.myGroupDeviceItemList.FirstOrDefault(p=>p?.deviceCode==pDeviceCode);
					        if (deviceItem == null)
					        {
						        deviceItem = CreateDeviceItem(model, "4", deviceItem);
						        myGroupItem.myGroupDeviceItemList.Add(deviceItem);
					        }
					        else
					        {
						        CreateDeviceItem(model, "4", deviceItem);
					        }
					        // Stops at the first group holding the device. When one device sits in
					        // several groups, only the item in the group met first while
					        // enumerating the dictionary is returned and updated.
					        break;
				        }
			        }
		        }
	        }

	        return deviceItem;
        }


		/// <summary>
		/// 获取设备能力单个请求
		/// </summary>
		/// <param name="pDeviceCode"></param>
		public static void GetDeviceAbility(string pDeviceCode)
		{
			// Runs on a worker thread so the caller does not wait on the lookup and the three
			// posts. Any exception is written to the log at INFO level and is not rethrown.
			Task.Run(() =>
			{
				try
				{
					var deviceItem = GroupDataMgr.GetMyGroupDeviceItem(pDeviceCode);
					// A blank voicePlayFlag marks a device whose abilities are not loaded yet.
					// Once OnDeviceAbility stores a non-blank flag, later calls for that device
					// send nothing.
					if (deviceItem != null && String.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
					{
						Dictionary<string, string> postParameters = new Dictionary<string, string>();
						postParameters.Add("deviceCode", pDeviceCode);
						// The device code travels as request state, and OnDeviceAbility reads it
						// back at index 1 of its argument array, after the response at index 0.
						HttpMgr.SendPost(S_GetDeviceAbility._ID, S_GetDeviceAbility._URL, postParameters, new object[] { pDeviceCode});

						Dictionary<string, string> configParameters = new Dictionary<string, string>();
						string configRequest = JsonConvert.SerializeObject(new RequestDevice { deviceId = pDeviceCode, type = 5 });
						configParameters.Add("reqParam", configRequest);
						// The config request asks for type 5 for this device and, like the net
						// info request below, carries the device code as state.
						HttpMgr.SendPost(S_GetDeviceConfig2._ID, S_GetDeviceConfig2._URL, configParameters, new object[] { pDeviceCode });

						Dictionary<string, string> netInfoParameters = new Dictionary<string, string>();
						List<string> deviceIds = new List<string>();
						deviceIds.Add(pDeviceCode);
						string netInfoRequest = JsonConvert.SerializeObject(new RequestDevice2 { deviceIds = deviceIds});
						netInfoParameters.Add("reqParam", netInfoRequest);
						HttpMgr.SendPost(S_GetNetInfo._ID, S_GetNetInfo._URL, netInfoParameters, new object[] { pDeviceCode});
					}
				}
				catch (Exception ex)
				{
					LogHelper.WriteLog(ex.Message, LogType.INFO);
				}
			});
		}

        /// <summary>
        /// Same three requests as GetDeviceAbility, decided by the same blank voicePlayFlag check.
        /// Here they run synchronously on the caller's thread with no exception handler, and the
        /// ability request goes to S_GetGDDeviceAbility with an extra type parameter.
        /// </summary>
        public static void GetGDDeviceAbility(string pDeviceCode)
        {
	        var deviceItem = GetMyGroupDeviceItem(pDeviceCode);
	        if (deviceItem != null && string.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
	        {
		        Dictionary<string, string> postParameters = new Dictionary<string, string>();
		        postParameters.Add("deviceCode", pDeviceCode);
		        postParameters.Add("type", "2"); //判断是国标还是云眼 1，云眼，2，国标
		        HttpMgr.SendPost(S_GetGDDeviceAbility._ID, S_GetGDDeviceAbility._URL, postParameters, new object[] { pDeviceCode });

		        Dictionary<string, string> configParameters = new Dictionary<string, string>();
		        string configRequest = JsonConvert.SerializeObject(new RequestDevice { deviceId = pDeviceCode, type = 5 });
		        configParameters.Add("reqParam", configRequest);
		        HttpMgr.SendPost(S_GetDeviceConfig2._ID, S_GetDeviceConfig2._URL, configParameters, new object[] { pDeviceCode });

		        Dictionary<string, string> netInfoParameters = new Dictionary<string, string>();
		        List<string> deviceIds = new List<string>();
		        deviceIds.Add(pDeviceCode);
		        string netInfoRequest = JsonConvert.SerializeObject(new RequestDevice2 { deviceIds = deviceIds });
		        netInfoParameters.Add("reqParam", netInfoRequest);
		        HttpMgr.SendPost(S_GetNetInfo._ID, S_GetNetInfo._URL, netInfoParameters, new object[] { pDeviceCode });

	        }
        }

        /// <summary>
        /// Asks for the device's permission flags, again only while its voicePlayFlag is blank. The
        /// empty state array means OnQryDevicePer must take the device code from the response body.
        /// </summary>
        public static void GetDeviceCascadingPermission(string pDeviceCode)
        {
	        var deviceItem = GetMyGroupDeviceItem(pDeviceCode);
	        if (deviceItem!=null)
	        {
		        if (String.IsNullOrWhiteSpace(deviceItem.voicePlayFlag))
		        {
			        Dictionary<string, string> postParameters = new Dictionary<string, string>();
			        postParameters.Add("deviceCode", pDeviceCode);
			        HttpMgr.SendPost(S_QryDevicePer._ID, S_QryDevicePer._URL, postParameters, new object[] { });
		        }
            }
        }

		/// <summary>
		/// 生成DeviceItem数据
		/// </summary>
		/// <param name="deviceItem"></param>
		/// <param name="treeType"></param>
		/// <returns></returns>
        public static DeviceItem CreateDeviceItem(NetDataDeviceList netDataDeviceList, string treeType, DeviceItem deviceItem = null)
        {
            // Fills a passed-in item in place, or a new one, by copying the listed model fields
            // and marking the node as a channel. Fields not listed here, such as the ability and
            // permission values, keep whatever the item already held.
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
            deviceItem.categoryId = netDataDeviceList.categoryId;
            deviceItem.fwVersion = netDataDeviceList.fwVersion;
            deviceItem.treeNodeType = TreeNodeType.Channel;
            deviceItem.treeType = treeType;
            deviceItem.sourceTypeFlag = netDataDeviceList.sourceTypeFlag;

            return deviceItem;
        }


        /// <summary>
        /// 获取设备能力
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnDeviceAbility(object pArg)
		{
			// Expects an argument array with the response at index 0 and the device code sent as
			// state at index 1; anything else returns without effect.
			if (pArg == null) return;
			object[] args = pArg as object[];
			if (args == null) return;
			var model = args[0] as S_GetDeviceAbility;
			string deviceCode = args[1] as string;
			if (model == null) return;
			// Every entry in deviceList is applied to the device named by the request state, not
			// by the entry. With two entries, the second one's values are the ones left on the
			// item.
			if (model.deviceList!=null&&model.deviceList.Count>0)
			{
				foreach (var item in model.deviceList)
				{
					//分组
					var deviceItemMyGroup = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
					if (deviceItemMyGroup != null)
					{
						deviceItemMyGroup.voicePlayFlag = item.voicePlayFlag;
						deviceItemMyGroup.deviceVersion = item.deviceVersion;
						deviceItemMyGroup.ptzAbility = item.ptzAbility;
						deviceItemMyGroup.zoomFlag = item.zoomFlag;
						deviceItemMyGroup.focalFlag = item.focalFlag;
						deviceItemMyGroup.sdkVersion = item.sdkVersion;
						deviceItemMyGroup.deviceStatus = item.deviceStatus;
						deviceItemMyGroup.channelAbility = item.channelAbility;
					}
				}
			}
			//查询接口调用失败
			if (model.code == 10002)
			{
				// Only code 10002 shows the network message and logs here; other non-zero codes
				// pass without notice.
				NetDataCommon.ShowNetMsg(model);
				LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！"+JsonHelper.JsonSerializerByObj(model), LogType.ERROR);
            }
		}

		/// <summary>
		/// 获取国标设备能力
		/// </summary>
		/// <param name="pArg"></param>
		private static void OnGDDeviceAbility(object pArg)
		{
			if (pArg == null) return;
			object[] args = pArg as object[];
			if (args == null) return;
			var model = args[0] as S_GetGDDeviceAbility;
			string deviceCode = args[1] as string;
			if (model == null) return;
			// The PTZ values use null-conditional access and become null when ptzInfo is absent,
			// while speedAbility keeps its earlier value in that case.
			if (model.data!=null)
			{
				var deviceItemMyGroup = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
				if (deviceItemMyGroup == null)
				{
					return;
				}
				deviceItemMyGroup.voicePlayFlag = model.data.cameraInfo.voiceBroadcast;
				deviceItemMyGroup.deviceVersion = model.data.deviceInfo.deviceVersion;
				deviceItemMyGroup.ptzAbility = model.data.cameraInfo.ptzInfo?.panAbility;
				deviceItemMyGroup.focalFlag = model.data.cameraInfo.ptzInfo?.zoomAbility;
				deviceItemMyGroup.zoomFlag = model.data.cameraInfo.ptzInfo?.tiltAbility;
				if (model.data.cameraInfo.ptzInfo != null)
				{
					deviceItemMyGroup.speedAbility = model.data.cameraInfo.ptzInfo.speedAbility;
				}
				deviceItemMyGroup.sdkVersion = model.data.deviceInfo.sdkVersion;
                deviceItemMyGroup.channelAbility = model.data.cameraInfo.channelAbility;
            }
			//查询接口调用失败
			if (model.code == 10002)
			{
				NetDataCommon.ShowNetMsg(model);
				LogHelper.WriteLog("S_GetGDDeviceAbility！" + JsonHelper.JsonSerializerByObj(model), LogType.ERROR);
            }
		}

		private static void OnQryDevicePer(object pArg)
		{
			if (pArg == null) return;
			var model = pArg as S_QryDevicePer;
			if (model == null) return;
			// On success each permission string maps to true only when it is "1" or "-1"; for
			// example, livePer "0" or null turns PreviewPictureEnable off. The source value goes
			// through Convert.ToInt32, which throws on text that is not a number.
			if (model.code == 0)
			{
				// The device code comes from the response body because
				// GetDeviceCascadingPermission sends no state. A device not found in any loaded
				// group is skipped.
				var deviceItemMyGroup = GroupDataMgr.GetMyGroupDeviceItem(model.data.deviceCode);
				if (deviceItemMyGroup==null)
				{
					return;
				}
				//预览图片
				deviceItemMyGroup.PreviewPictureEnable = "1" == model.data.livePer || "-1" == model.data.livePer;
				//回放图片
				deviceItemMyGroup.PlaybackPictureEnable = "1" == model.data.backSeePer || "-1" == model.data.backSeePer;
				//云台音量
				deviceItemMyGroup.VolumeEnable = "1" == model.data.voicePer || "-1" == model.data.voicePer;
				//告警信息
				deviceItemMyGroup.WarnMsgEnable = "1" == model.data.warnInfoPer || "-1" == model.data.warnInfoPer;
				//ai设置
				deviceItemMyGroup.AiSettingEnable = "1" == model.data.aiServicePer || "-1" == model.data.aiServicePer;
				//级联权限来源
				deviceItemMyGroup.DeviceCascadingPermissionSource = Convert.ToInt32(model.data.source);
			}
			//查询接口调用失败
			else if (model.code == 10002)
			{
				NetDataCommon.ShowNetMsg(model);
				LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(model), LogType.ERROR);
            }
			else
			{
				LogHelper.WriteLog("S_QryDevicePer接口请求异常！" + JsonHelper.JsonSerializerByObj(model), LogType.ERROR);
            }
		}

        #region 功能集

        /// <summary>
        /// 获取某个 设备OR【子】通道OR国标通道 的功能集
        /// </summary>
        /// <param name="pDevice"></param>
        /// <returns></returns>
        public static NetDataFeatureSet GetFeatureSet(string pDevice)
        {
            // Null or empty codes, and codes with nothing cached, both give null.
            if (string.IsNullOrEmpty(pDevice))
	            return null;

            NetDataFeatureSet result = null;
            m_NetDataFeatureSetDict.TryGetValue(pDevice, out result);
            return result;
        }
        #endregion //功能集 End

        #region 自定义分组

        private static void QueryGroupInfoListCallBack(object pArg)
		{
			if (pArg == null) return;
			S_MyGroupTree myGroupTree = pArg as S_MyGroupTree;
			// The clear and refill run through AsyncExecuteUIHelper's begin-invoke call, so they
			// happen after this handler has returned rather than on the thread that delivered the
			// reply.
			AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("更新分组", ()=> 
				{
					//先清理原来的数据
					m_DicMyGroupDataList.Clear();

					// Clearing comes before this check, so a reply that is not an S_MyGroupTree
					// leaves the cache empty and raises no event.
					if (myGroupTree == null)
					{
						return;
					}

					// Each server group becomes a MyGroupItem holding only ID, name and count. Its
					// device lists stay null until RefreshGroupDeviceInfo is answered for that
					// group, and Dictionary.Add throws if the reply repeats a group ID.
					if (myGroupTree.code == 0)
					{
						//创建所有分组数据
						foreach (var item in myGroupTree.data)
						{
							MyGroupItem myGroupItem = new MyGroupItem();
							myGroupItem.groupId = item.groupId.ToString();
							myGroupItem.groupName = item.groupName;
							myGroupItem.deviceCount = item.deviceCount;
                            Console.WriteLine(myGroupItem.myGroupDeviceItemList?.Count);
							m_DicMyGroupDataList.Add(myGroupItem.groupId.ToString(), myGroupItem);
						}
						EventMgr.TriggerEvent(EventId.NotifyMyGroupDataToCtl, m_DicMyGroupDataList);
					}
					else 
					{
                        // On failure DeviceTreeLoading is raised with false, and the cache stays
                        // empty.
                        NetDataCommon.ShowNetMsg(pArg);
                        LogHelper.WriteLog("查询自定义分组列表信息失败！" + myGroupTree.msg, LogType.ERROR);
						EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
					}
				});
		}

        public static MyGroupItem TryGetValueMyGroupData(string groupId)
        {
	        MyGroupItem myGroupItem = null;
	        // Same lookup as GetMyGroupDataByGroupId, giving null for an unknown group.
	        m_DicMyGroupDataList.TryGetValue(groupId, out myGroupItem);
	        return myGroupItem;
        }

		private static void GetGroupDeviceInfoCallBack(object pArg)
		{
			// Requests the device list of every group in the passed dictionary, one post per key.
			// A null argument, or anything other than that dictionary type, throws when the keys
			// are read.
			var dicMyGroupDataList = pArg as Dictionary<string, MyGroupItem>;
			foreach (var key in dicMyGroupDataList.Keys)
			{
				RefreshGroupDeviceInfo(key);
			}
		}

		/// <summary>
		/// 刷新分组设备列表数据.
		/// </summary>
		public static void RefreshGroupDeviceInfo(string groupId)
		{
			Dictionary<string, string> postParameters = new Dictionary<string, string>();
			postParameters.Add("groupId", groupId);
			// Page 1 with size 9999 asks for the whole group in one reply. Only the group ID is
			// sent as state, so the callback sees a two-element array and an empty command.
			postParameters.Add("pageNo", "1");
			postParameters.Add("pageSize", "9999");
			HttpMgr.SendPost(S_MyGroupDeviceList._ID, S_MyGroupDeviceList._URL, postParameters, new object[] { groupId });
		}

        public static void PatrolRefreshGroupDeviceInfo(string groupId)
        {
            Dictionary<string, string> postParameters = new Dictionary<string, string>();
            postParameters.Add("groupId", groupId);
            postParameters.Add("pageNo", "1");
            postParameters.Add("pageSize", "9999");
            // Same request with the extra command "PatrolGroupSelect" as state. The callback
            // compares its command only with "PatrolGroup", so this reply still raises
            // NotifyMyGroupDeviceDataToCtl after NotifyPatrolMyGroupData.
            HttpMgr.SendPost(S_MyGroupDeviceList._ID, S_MyGroupDeviceList._URL, postParameters, new object[] { groupId,"PatrolGroupSelect" });
        }


        /// <summary>
        /// 点击开启轮巡轮刷新分组设备
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="patrolModeData"></param>
        public static void RefreshLastGroupDeviceInfo(List<string> ids, PatrolModeData patrolModeData)
        {
	        // Sends one device list request per group ID, each with four state values. The
	        // callback returns early on the resulting five-element array, so these replies update
	        // no cache entry and raise no event there.
	        foreach (var groupId in ids)
	        {
				Dictionary<string, string> postParameters = new Dictionary<string, string>();
				postParameters.Add("groupId", groupId);
				postParameters.Add("pageNo", "1");
				postParameters.Add("pageSize", "9999");
				HttpMgr.SendPost(S_MyGroupDeviceList._ID, S_MyGroupDeviceList._URL, postParameters, new object[] { groupId, "RefreshLastGroupDeviceInfo", ids, patrolModeData});
			}
        }


		/// <summary>
		/// 查分组中的所有设备信息的回调
		/// </summary>
		/// <param name="pArg"></param>
		private static void QueryGroupDeviceInfoCallBack(object pArg)
		{
			if (pArg == null) return;

			var args = pArg as object[];
			// Index 0 holds the response and index 1 the group ID sent as state; the response is
			// logged in full before its code is checked.
			var res = args[0] as S_MyGroupDeviceList;
			LogHelper.WriteLog("获取我的分组的设备列表数据: " + JsonHelper.JsonSerializerByObj(res ));
			var groupId = args[1].ToString();
			var opCmd = "";
			// Only replies sent with a command string have a third element, so
			// RefreshGroupDeviceInfo replies leave opCmd empty.
			if (args.Length > 2)
			{
				opCmd = args[2].ToString();
			}

			// Five elements means the reply came from RefreshLastGroupDeviceInfo, whose four state
			// values follow the response.
			if (args.Length == 5)
			{
				//点击开启轮巡轮刷新分组设备
				return;
			}

			var myGroupItem = GroupDataMgr.TryGetValueMyGroupData(groupId);

			// On success with rows, the group's model list is replaced by a new one holding
			// trimmed device names. myGroupDeviceItemList is kept, so existing view items are
			// refreshed later by GetMyGroupDeviceItem rather than rebuilt. A group missing from
			// the cache stores nothing, but the events below still fire with null.
			if (res.code == 0)
			{
				//查询
				if (res.data!=null && res.data.Count>0)
				{
					if (myGroupItem != null)
					{
						myGroupItem.hasChildren = true;
						myGroupItem.myGroupDeviceModelList = new List<NetDataDeviceList>();
						foreach (var model in res.data)
						{
							model.deviceName = model.deviceName.Trim();
							myGroupItem.myGroupDeviceModelList.Add(model);
						}

					}
				}
				else
				{
					// An empty result shows a message box and leaves the group's earlier model
					// list in place.
					MessageBox_Ext.Show("查询不到该分组下的设备列表数据");
				}
				EventMgr.TriggerEvent(EventId.NotifyPatrolMyGroupData, myGroupItem);
				// Only the exact command "PatrolGroup" suppresses this event; an empty or any
				// other command raises it.
				if (opCmd != "PatrolGroup")
                {
                    EventMgr.TriggerEvent(EventId.NotifyMyGroupDeviceDataToCtl, myGroupItem);
                }
			}
			else 
			{
				// Failures still raise the device event with the cached group item, which may be
				// null. Code 10001 is only logged, and every other code also shows the network
				// message.
				EventMgr.TriggerEvent(EventId.NotifyMyGroupDeviceDataToCtl, myGroupItem);
				if (res.code!=10001)
                {
                    NetDataCommon.ShowNetMsg(res);
                }
                LogHelper.WriteLog("groupId = " + groupId + "查询自定义分组设备信息失败！Code: " + res.code + " Msg: " + res.msg, LogType.ERROR);
			}
		}
        #endregion //自定义分组 End
        /// <summary>
        /// Group limit, 32 until Init replaces it with the configured value.
        /// </summary>
        public static int g_MaxGroupCount = 32;

		/// <summary>
		/// 自定义分组字典
		/// </summary>
		private static Dictionary<string, MyGroupItem> m_DicMyGroupDataList =
			new Dictionary<string, MyGroupItem>();

        /// <summary>
        /// 缓存所有设备的功能集 
        /// </summary>
        private static Dictionary<string, NetDataFeatureSet> m_NetDataFeatureSetDict =
            new Dictionary<string, NetDataFeatureSet>();


    }

	/// <summary>
	/// One custom group: the fields from the group list reply, plus the raw device models and the
	/// view items built from them.
	/// </summary>
	public class MyGroupItem
	{
		/// <summary>
		/// 域编码
		/// </summary>
		public string regionCode;
		/// <summary>
		/// 分组ID
		/// </summary>
		public string groupId;
		/// <summary>
		/// 分组名称
		/// </summary>
		public string groupName;
		/// <summary>
		/// 该分组下摄像头数量
		/// </summary>
		public int deviceCount;
		/// <summary>
		/// 该分组下是否有设备
		/// </summary>
        public bool hasChildren;

        /// <summary>
        /// Set through SetCurrentItemHasExpandStauts.
        /// </summary>
        public bool hasExpand=false;
		/// <summary>
		/// 该分组下设备模型
		/// </summary>
		public List<NetDataDeviceList> myGroupDeviceModelList;
		/// <summary>
		/// 该分组下设备视图
		/// </summary>
		public List<DeviceItem> myGroupDeviceItemList;
	}
}
