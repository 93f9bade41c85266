/*
 * Gives events an integer identifier each, with one public static int field per event, grouped by
 * #region into numeric ranges. The class has no methods and holds no state beyond these fields, so
 * its only rules are that values stay distinct and that a new id goes into a free slot. Related
 * ids are mostly consecutive. Where a range runs into a taken number, a four-digit id made by
 * appending a digit to a three-digit neighbour carries it on, as 104 does with 1041. The class has
 * no access modifier, so it is internal to its assembly.
 */
using System;

namespace CyveNo.Event
{
	/// <summary>
	/// These are static fields, not const or readonly, so they cannot be case labels, and an
	/// assignment anywhere changes the id for every sender and listener. Every value here is
	/// distinct, and a new id must avoid all of them, including the four-digit ones that extend a
	/// three-digit neighbour. Regions do not follow numeric order.
	/// </summary>
	class EventId
    {

		#region 左侧树相关
		/// <summary>
		/// This block holds 95–194 but leaves 108, 127–129, 135, 152, 156–159 and 172 unused.
		/// 160–169 are declared further down.
		/// </summary>
		public static int NotifyTabPageChange = 95; //切换导航栏菜单
		public static int NotifyNavigationStyleChanged = 96;//模式切换
		public static int DeviceCloudStatus = 97;
		/// <summary>
		/// 95–107 are consecutive apart from the extension 1041, so a new left-tree id cannot go
		/// between them. The nearest free value is 108.
		/// </summary>
		public static int AllDevice = 98;
		public static int DeviceLineState = 99;
		public static int AllVideoCloud = 100;
		public static int AllLocalRecord = 101;
		public static int VideoCloudURL = 102;
		public static int CloudUrlItem = 103;

		/// <summary>
		/// The three-digit successor 105 already belongs to NotifyModifyDeviceOptionMsg, so the
		/// related warn-list id below takes the four-digit form 1041.
		/// </summary>
		public static int NotifyDeviceListMsg = 104;

		/// <summary>
		/// 1041 is not 104 + 1. Numerically it lies among the 1000s, clear of 1000–1009.
		/// </summary>
		public static int NotifyWarnListMsg = 1041;

		public static int NotifyModifyDeviceOptionMsg = 105;

		/// <summary>
		/// The alarm-message ids are 106, 107, 109 and 111–118. 108 sits unassigned between the
		/// export id 107 and the history id 109.
		/// </summary>
		public static int NotifyAlarmMessageMsg = 106;
		public static int NotifyExportAlarmMessageMsg = 107;

		public static int NotifyHisAlarmMessageMsg = 109;
		/// <summary>
		/// Using this field gives a compiler warning, but 110 stays taken for as long as the field
		/// exists.
		/// </summary>
		[Obsolete]
		public static int NotifyTurnMonitoringSetting = 110;
		/// <summary>
		/// 111 follows the obsolete 110 directly. Giving 110 to a new event while the obsolete
		/// field still exists would leave two names on one value.
		/// </summary>
		public static int NotifyBindHisAlarmMessageMsg = 111;

		/// <summary>
		/// 112 and 113 pair a live AI alarm id with a history AI alarm id, in the same
		/// live-then-history order as 106 and 109 for plain alarms.
		/// </summary>
		public static int NotifyAlarmAIMessageMsg = 112;
		public static int NotifyHisAlarmAIMessageMsg = 113;
		public static int NotifyMainTabAlarmMessageMsg = 114;

		/// <summary>
		/// The next-page ids put history first (115) and live second (116), the reverse of the
		/// 112/113 order above.
		/// </summary>
		public static int NotifyNextHisAlarmMessageMsg = 115;
		public static int NotifyNextAlarmMessageMsg = 116;
		public static int NotifyBindMoveAlarmMessageMsg = 117;
		public static int NotifyBindAlarmMsgPicture = 118;

		public static int NotifyRefreshWebToLogin = 119;

		/// <summary>
		/// 120–125 form the face block, and 140–145 repeat its order at +20: switch DB, device by
		/// page, get switch, control list, config list, group id. For example,
		/// NotifyGetFaceSwitchMsg 122 matches NotifyGetCarSwitchMsg 142.
		/// </summary>
		public static int NotifySwitchFaceDBMsg = 120;
		public static int NotifyAIdeviceByPageMsg = 121;
		public static int NotifyGetFaceSwitchMsg = 122;
		public static int NotifyFaceControlGetFaceControlListMsg = 123;
		public static int NotifyFaceConfigGetFaceControlListMsg = 124;
		public static int NotifyFaceControlGroupIdMsg = 125;

		public static int NotifyFaceCaptureDoubleClickDevice = 126;

		/// <summary>
		/// The face switch-alarm id 130 and the car switch-alarm id 132 are split by the
		/// message-window id 131, which carries the 1311–1313 extensions.
		/// </summary>
		public static int NotifySwitchFaceAlarmMsg = 130;

		public static int NotifySetMsgWindowsShowMsg = 131;
		/// <summary>
		/// 1311–1313 extend 131, much like 1041 extends 104.
		/// </summary>
		public static int NotifySetMsgWindowsShowMsgBar = 1311;
		/// <summary>
		/// 1312 and 1313 continue the run begun by 1311. The next value in that pattern, 1314, is
		/// not assigned anywhere in the class.
		/// </summary>
		public static int NotifyMsgDeleteChange = 1312;
		public static int NotifyMsgCountChange = 1313;
		/// <summary>
		/// 132 and 133 give the car messages a switch-then-show pair, the same order as 130 then
		/// 131 on the face side.
		/// </summary>
		public static int NotifySwitchCarAlarmMsg = 132; //切换车辆管理
		public static int NotifySetMsgWindowsShowCarMsg = 133;

		public static int NotifyConnectJpushMsg = 134;

		/// <summary>
		/// 136–139 are list switches for patrol and passenger, then the message center. By their
		/// inline notes, 138 opens the message center and 139 refreshes it.
		/// </summary>
		public static int NotifySwitchPatrolListMsg = 136;

		public static int NotifySwitchPassengerListMsg = 137;

		public static int NotifySwitchMessageCenterMsg = 138; //打开消息中心
		public static int NotifyMsgCenterUpdateMsg = 139;     //消息中心刷新

		public static int NotifySwitchCarDBMsg = 140;
		public static int NotifyAICardeviceByPageMsg = 141;
		public static int NotifyGetCarSwitchMsg = 142;
		public static int NotifyCarControlGetCarControlListMsg = 143;
		public static int NotifyCarConfigGetCarControlListMsg = 144;
		public static int NotifyCarControlGroupIdMsg = 145;
		/// <summary>
		/// The car block adds 146–149 after its six ids that mirror the face block. These four have
		/// no face counterpart, so the +20 mapping stops at 145.
		/// </summary>
		public static int NotifyCarKeyShow = 146;

		public static int NotifyCarSearchToShowDevice = 147;

		public static int NotifyCarBar = 148;//互斥项

		public static int NotifyRefreshCarNum = 149;

		/// <summary>
		/// The patrol ids here and the passenger ids below use the same offsets:
		/// 150/151/153/154/155 and 170/171/173/174/175. Both skip the third slot (152, 172).
		/// </summary>
		public static int NotifySwitchPatrolDBMsg = 150;
		/// <summary>
		/// The group-id ids line up across the four blocks: 125 for face, 145 for car, 155 for
		/// patrol and 175 for passenger.
		/// </summary>
		public static int NotifyPatroldeviceByPageMsg = 151;
		public static int NotifyPatrolControlGetPatrolControlListMsg = 153;
		public static int NotifyPatrolConfigGetPatrolControlListMsg = 154;
		public static int NotifyPatrolControlGroupIdMsg = 155;

		/// <summary>
		/// Each passenger id is its patrol counterpart plus 20. For example,
		/// NotifyPatrolControlGroupIdMsg 155 becomes NotifyPassengerControlGroupIdMsg 175.
		/// </summary>
		public static int NotifySwitchPassengerDBMsg = 170;
		public static int NotifyPassengerdeviceByPageMsg = 171;
		public static int NotifyPassengerControlGetPassengerControlListMsg = 173;
		public static int NotifyPassengerConfigGetPassengerControlListMsg = 174;
		public static int NotifyPassengerControlGroupIdMsg = 175;


		/// <summary>
		/// 187 is the first id after 175 in this region. 176–186 are not assigned anywhere in the
		/// class.
		/// </summary>
		public static int NotifyMsgLoadingEnable = 187;
		public static int NotifyMsgSetCondition = 188;
		public static int NotifyGetMsgCenterData = 189;
		public static int NotifyMsgCheckBoxChecked = 190;
		public static int NotifyBindRegionAlarmMessageMsg = 191;
		public static int NotifyRegionAlarmAIMessageMsg = 192;


		/// <summary>
		/// 193 and 194 end this region. 195–203 are unassigned, so later left-tree ids can go there
		/// or into one of the listed gaps.
		/// </summary>
		public static int NotifyBindRegionSearchMessageMsg = 193;
		public static int NotifyBindEpitomeTimeSearchMessageMsg = 194;

		#endregion
		#region 区域入侵
		/// <summary>
		/// 160–169 fall between the patrol block (150s) and the passenger block (170s) declared
		/// above.
		/// </summary>
		public static int NotifyRegionalMessageMsg = 160;
		/// <summary>
		/// The regional (160–162), face (163–165) and car (166–168) capture blocks each repeat the
		/// order live, next, bind, one block every three ids. The next-page ids are therefore 161,
		/// 164 and 167.
		/// </summary>
		public static int NotifyNextRegionalMessageMsg = 161;
		public static int NotifyBindRegionalMessageMsg = 162;
		#endregion

		#region 人脸抓拍
		public static int NotifyFaceAlarmMessageMsg = 163;
		public static int NotifyNextFaceAlarmMessageMsg = 164;
		public static int NotifyBindFaceAlarmMessageMsg = 165;
		#endregion

		#region 车辆抓拍
		public static int NotifyCarAlarmMessageMsg = 166;
		public static int NotifyNextCarAlarmMessageMsg = 167;
		public static int NotifyBindCarAlarmMessageMsg = 168;
		#endregion

		/// <summary>
		/// 169 completes the 160s, so 160–169 has no free slot left.
		/// </summary>
		public static int NotifyDevicePathMessageMsg = 169;

		#region 设备树
		/// <summary>
		/// 设备树隐藏参数
		/// </summary>
		public static int HideTreeViewReginWithGroup = 990;
		#endregion

		/// <summary>
		/// 1204/1205 sit next to 1200–1202 in the message-push region, not next to 1120.
		/// </summary>
		public static int SwitchIntercomTalkOpen = 1204;
		/// <summary>
		/// 1203 is unassigned, so the message-push hundred 1200–1205 has exactly one gap.
		/// </summary>
		public static int AudioIntercomAddinTalkOpen = 1205;

		#region 窗口相关事件ID
		/// <summary>
		/// 204–208 cover window close, activate, deactivate, maximise/restore and move. 200–203 and
		/// 209 stay unassigned around them.
		/// </summary>
		public static int WindowCloing = 204;
		public static int WindowActive = 205;
		public static int WindowDeactivated = 206;
		public static int WindowMaxOrNormal = 207;
		public static int WindowMove = 208;
		#endregion                                          

		#region 巡更事件ID
		public static int NotifyMyGroupShowPatrol = 210;
		public static int NotifyPatrolMyGroupData = 211;
		public static int NotifyMyGroupShowPatrolDetail = 212;	
		public static int NotifyLiveToStartPatrol = 213;	
		public static int NotifyUpdatePatrolMyGroupData = 214;	
		public static int NotifyHiddenPatrolControl = 215;	
		public static int NotifyLiveToPlayDevice = 216;
		public static int NotifyExchangeSquare = 217;
		public static int NotifyFullExchangeSquare = 218;
		/// <summary>
		/// 219 is not assigned, so the sequence jumps from 218 to 220.
		/// </summary>
		public static int NotifyLockPreViewControl = 220;  //现场预览锁定
		public static int NotifyStopPlaying = 221; //停止播放
        public static int NotifyLiveToFastPlay = 222;//预览界面切换块事件
        public static int SendPlayingDeviceUpdateToPreview = 223;//right传播到现场预览控件显示正在下载的设备
		public static int NotifyLiveToStopPatrol = 224; //巡更--》现场预览-->标志按钮关闭
        public static int NotifyPatrolTimes= 225;//巡更次数

		public static int NotifyPatrolEnd = 226; // 巡更结束

		/// <summary>
		/// 226–228 are the end, ready-to-end and ready-to-pause ids. NotifyPatrolReadyToFinish is a
		/// separate id, 5036, in the last region, and shares no value with these.
		/// </summary>
		public static int NotifyPatrolReadyToEnd = 227; // 巡更，准备结束
		public static int NotifyPatrolReadyToPause = 228; //  巡更，准备暂停

		#endregion

		#region 高级应用
		/// <summary>
		/// 300–318 run without a gap. 319 is unassigned, so the three list-update ids below start
		/// at 320.
		/// </summary>
		public static int GetGroupDeviceInfo = 300;
		public static int NotifyMyGroupDataToCtl = 301;
		public static int NotifyMyGroupDeviceDataToCtl = 302;
		public static int NotifyGetAllMyGroupData = 303;
		public static int NotifyWaitLoadingMyGroupData = 304;
		public static int NotifyMyGroupDataChekBoxUpdate = 305;
		public static int NotifyClearMyGroupChildData = 306;
		public static int NotifyAddDeviceLeftChekBoxUpdate = 307;
		public static int NotifyAddDeviceRightChekBoxUpdate = 308;
		public static int NotifyMyGroupDevicePlaying = 309;
		public static int SendMyGroupUpdateToMyGroup = 310;
		public static int NotifyLeftMyGroupsCtlSizeChanged = 311;//分组大小更新
		public static int NotifyGroupCallDataChekBoxUpdate = 312;
		public static int NotifyGroupCallDataIsNone = 313;
		public static int NotifyDoubleClickItemToGroupCallList = 314; //通知业务树双击快捷呼叫组中的成员
		public static int NotifyWaitLoadingGroupCallData = 315;//通知分组树，等待小组成员树数据加载完毕
		public static int NotifyLockGroupViewControl = 316; //通知右侧预览区，是否允许操作
		public static int NotifyRefreshGroupViewControl = 317;//通知右侧预览区，刷新分组预览区的数据
		public static int NotifyLockGroupCallControl = 318; //通知小组成员树区，是否允许操作（快捷呼叫中使用）
		/// <summary>
		/// 320–322 differ only in their target: the left device list, the left cascade list and the
		/// right group list. 323 is the next free value in this block.
		/// </summary>
		public static int NotifyAddDeviceToLeftDeviceListChekBoxUpdate = 320;//通知业务树更新左侧设备列表数据
		public static int NotifyAddDeviceToLeftCascadeListChekBoxUpdate = 321;//通知业务树更新左侧级联列表数据
		public static int NotifyAddDeviceToRightGroupListChekBoxUpdate = 322;//通知业务树更新右侧分组列表数据
		#endregion

		#region 电子地图
		/// <summary>
		/// 410 stands alone. 411–419 are unassigned, and the live-page pair 420/421, declared in
		/// another region, sits just above them.
		/// </summary>
		public static int NotifyElectronicMapPageDeviceDataChanged = 410;
		/// <summary>
		/// The inline notes number the map-point steps 1, 3, 4 and 4. 422 starts the change, 423
		/// confirms it, and the success id 424 and the failure id 425 both count as step 4. No id
		/// in this class is marked as step 2.
		/// </summary>
		public static int NotifyElectronicMapPageModifyPoint = 422; //1 通知业务树修改设备点位处理
		public static int ConfirmElectronicMapPageModifyPoint = 423; //3 指令下发，显示编辑按钮
		public static int CompleteElectronicMapPageModifyPoint = 424; //4 修改成功
		public static int CompleteFailElectronicMapPageModifyPoint = 425; //4 修改失败
		public static int NotifyToLeftMapSelectedNode = 426; //切换全局地图，选中左侧收藏节点（或取消选中） 
        public static int NotifyLocateToMapSelectedNode = 427; //定位设备
		#endregion

		#region 设备列表相关ID
		/// <summary>
		/// 431 and 432 sit between the last map id, 427, and the first face-AI tree id, 433.
		/// 428–430 are unassigned.
		/// </summary>
		public static int DevicesTreeLineHide = 431;
		public static int LeftCameraPanBarSwitchShow = 432;
		/// <summary>
		/// 490 sits just below the AI-tree run 491–498, numerically far from its region neighbours
		/// 431 and 432.
		/// </summary>
		public static int LeftFocusZoomPanBarSwitchShow = 490;//焦距变倍图标
		/// <summary>
		/// 4992/4993 extend 499, alongside NotifyDeviceChoosenDone = 4991.
		/// </summary>
		public static int GetMonitorSearchCamera = 4992;
		public static int GetDeviceSearchCamera = 4993;
		#endregion
		
		#region 业务域树
		#region 云电视墙
		/// <summary>
		/// 设备列表模块参数
		/// </summary>
		/// <remarks>2019-06-03</remarks>
		public static int NotifyLoadingDevices = 408;
		/// <summary>
		/// 400–408 with 404 unused. 408 is declared above 400.
		/// </summary>
		public static int NotifyGetTopReginWithGroupList = 400;
		/// <summary>
		/// 401–403 follow the top-level request 400 with region, device-list and get-all requests.
		/// The same order recurs at 470–473 and 480–483.
		/// </summary>
		public static int NotifyGetReginWithGroupList = 401;
		public static int NotifyGetDeviceList = 402;
		public static int NotifyGetAllReginWithGroupList = 403;
		public static int NotifyClearReginWithGroupChildData = 405;
		public static int NotifyDeviceTreeDevicePlaying = 406;
		public static int NotifyPlayBackDeviceTreeDevicePlaying = 407;
		/// <summary>
		/// 354 lies numerically just after the cloud-radio block (330–353), though it is declared
		/// here.
		/// </summary>
		public static int NotifyDeviceAblityChanged = 354;
		#endregion
		#region 云电视墙列表树
		/// <summary>
		/// 460–464 pair the device list with the cascade list, device first: 461 and 462 search,
		/// 463 and 464 refresh.
		/// </summary>
		public static int NotifyGetAllReginWithGroupListForShare = 460;
		public static int NotifyMyDeviceListToSearch = 461;
		public static int NotifyMyCascadeListToSearch = 462;
		public static int NotifyMyDeviceListToRefresh = 463;
		public static int NotifyMyCascadeListToRefresh = 464;
		#endregion

		#region 云电视墙自定义切换树
		/// <summary>
		/// This block mirrors 400–406 at +80. For example, NotifyClearReginWithGroupChildData 405
		/// becomes 485, and 404 is skipped here too (484).
		/// </summary>
		public static int NotifyGetTopReginWithGroupListForCus = 480;
		public static int NotifyGetReginWithGroupListForCus = 481;
		public static int NotifyGetDeviceListForCus = 482;
		public static int NotifyGetAllReginWithGroupListForCus = 483;
		public static int NotifyClearReginWithGroupChildDataForCus = 485;
		/// <summary>
		/// 486 is this block's network-error id. It matches 476 in the list block and 353 in the
		/// cloud-radio tree.
		/// </summary>
		public static int NotifyNetErrorWhenGetDeviceListForCus = 486;

		#endregion

		#region 云广播树
		/// <summary>
		/// 339 is the only unassigned value between 330 and 354.
		/// </summary>
		public static int CloudRadioTreeToDetail = 330;
		public static int NotifyAddRealTimeBroadCast = 331;
		public static int NotifyAddTimedBroadCastPlayTime = 332;
		public static int NotifyAddTimedBroadCastDevice = 333;
		public static int NotifyAddTimedBroadCastAudio = 334;
		public static int NotifyCloudRadioGroupDataToCtl = 335;
		public static int NotifyCloudRadioGroupDeviceDataToCtl = 336;
		public static int SendCloudRadioGroupUpdateToMyGroup = 337;
		public static int NotifyGetAllCloudRadioGroupData = 338;
		public static int NotifyCloudRadioDataChekBoxUpdate = 340;
		/// <summary>
		/// 341–344 follow the order top, region, device, wait-loading, which the face-AI tree
		/// (434–437) and car-AI tree (441–444) also use.
		/// </summary>
		public static int NotifyGetTopReginWithGroupListByCloudRadio = 341;
		public static int NotifyGetReginWithGroupListByCloudRadio = 342;
		public static int NotifyGetDeviceListByCloudRadio = 343;
		public static int NotifyWaitLoadingReginWithGroupDataByCloudRadio = 344;
		public static int NotifyRefreshCloudRadioMediaFileList = 345;
		public static int NotifyCloudRadioNewRealTimeChekBoxUpdate = 346;
		public static int NotifyCloudRadioRealTimeChekBoxUpdate = 347;
		public static int NotifyRefreshCloudRadioBcInfoList = 348;
		public static int NotifyClearCloudRadioSoundInfo = 349;
		public static int NotifyCloudRadioStopPreview = 350;
		public static int NotifyCloudRadioResetAudio = 351;
		public static int NotifyCloudRadioTreeMoreLoading = 352;
		public static int NotifyNetErrorWhenGetDeviceListForRadioCloud = 353;
		#endregion
		#region 云广播树列表
		/// <summary>
		/// The list-tree block mirrors 400–406 at +70. For example, 405 becomes 475, 404 becomes an
		/// unused 474, and 476 is the network-error id.
		/// </summary>
		public static int NotifyGetTopReginWithGroupListForList = 470;
		public static int NotifyGetReginWithGroupListForList = 471;
		public static int NotifyGetDeviceListForList = 472;
		public static int NotifyGetAllReginWithGroupListForList = 473;
		public static int NotifyClearReginWithGroupChildDataForList = 475;
		/// <summary>
		/// This id has no ForList suffix, but its value 476 lies inside the list block 470–476.
		/// </summary>
		public static int NotifyNetErrorWhenGetDeviceList = 476;
		#endregion

		#region AI树
		/// <summary>
		/// 491–498 sit directly above LeftFocusZoomPanBarSwitchShow = 490 and below
		/// NotifyDeviceChoosen = 499.
		/// </summary>
		public static int NotifyGetFaceAIDeviceListForList = 491;
		/// <summary>
		/// The AI-tree ids alternate between two kinds. 491 and 492 are the face-AI and
		/// face-capture device lists, 493 and 494 their top regions, 495 and 496 the car-AI and
		/// car-capture top regions, and 497 and 498 the face wait-loading ids.
		/// </summary>
		public static int NotifyGetFaceCaptureDeviceListForList = 492;
		public static int NotifyGetTopFaceAIReginWithGroupList = 493;
		public static int NotifyGetTopFaceCaptureReginWithGroupList = 494;
		public static int NotifyGetTopCarAIReginWithGroupList = 495;
		public static int NotifyGetTopCarCaptureReginWithGroupList = 496;
		public static int NotifyAITreeFaceAIWaitLoading = 497;
		public static int NotifyAITreeFaceCaptureWaitLoading = 498;

		#endregion
		#region 人脸识别树
		/// <summary>
		/// The face and car recognition blocks share a shape. Get-all, get-top, get-region,
		/// get-device and wait-loading take 433–437 and 440–444, and get-top-node is the last id of
		/// each (439, 447).
		/// </summary>
		public static int NotifyGetAllReginWithGroupListByFaceAI = 433;
		public static int NotifyGetTopReginWithGroupListByFaceAI = 434;
		public static int NotifyGetReginWithGroupListByFaceAI = 435;
		public static int NotifyGetDeviceListByFaceAI = 436;
		public static int NotifyWaitLoadingReginWithGroupDataByFaceAI = 437;
		public static int NotifySearchFaceAIAlarmMsg = 438;
		public static int NotifyGetTopNodeByFaceAI = 439;
		#endregion

		#region 车辆识别树
		public static int NotifyGetAllReginWithGroupListByCarAI = 440;
		public static int NotifyGetTopReginWithGroupListByCarAI = 441;
		public static int NotifyGetReginWithGroupListByCarAI = 442;
		public static int NotifyGetDeviceListByCarAI = 443;
		public static int NotifyWaitLoadingReginWithGroupDataByCarAI = 444;
		public static int NotifySearchCarAIAlarmMsg = 445;
		/// <summary>
		/// 446 has no face counterpart. It shifts the car get-top-node id to 447, one place further
		/// than the face pattern would put it.
		/// </summary>
		public static int NotifySearchCarAISearchMsg = 446;
		public static int NotifyGetTopNodeByCarAI = 447;
		/// <summary>
		/// 设备树选中车辆文本框焦点事件
		/// </summary>
		public static int NotifyCarSearchScroll = 1000;
		/// <summary>
		/// 设备树复原
		/// </summary>
		public static int NotifyCarSearchScrollRestore = 1001;

		#endregion

		#region 车辆抓拍树
		public static int NotifyGetAllReginWithGroupListByCarCaptureAI = 456;
		public static int NotifyGetTopReginWithGroupListByCarCaptureAI = 457;
		public static int NotifyGetReginWithGroupListByCarCaptureAI = 458;
		/// <summary>
		/// The next three-digit value, 460, already belongs to
		/// NotifyGetAllReginWithGroupListForShare. So the wait-loading and get-top-node ids that
		/// follow 459 take 4591 and 4592.
		/// </summary>
		public static int NotifyGetDeviceListByCarCaptureAI = 459;
		/// <summary>
		/// 4591/4592 extend 459, the last three-digit id of this block.
		/// </summary>
		public static int NotifyWaitLoadingReginWithGroupDataByCarCaptureAI = 4591;
		public static int NotifyGetTopNodeByCarCaptureAI = 4592;

		#endregion

		#region 巡更骑手树
		/// <summary>
		/// 450–455 follow the same order as the car-capture block 456–459/4591/4592.
		/// </summary>
		public static int NotifyGetAllReginWithGroupListByPatrol = 450;
		/// <summary>
		/// 450–455 have no gap, and 456 starts the car-capture block. A new patrol-rider id
		/// therefore cannot be added next to these without leaving the range.
		/// </summary>
		public static int NotifyGetTopReginWithGroupListByPatrol = 451;
		public static int NotifyGetReginWithGroupListByPatrol = 452;
		public static int NotifyGetDeviceListByPatrol = 453;
		public static int NotifyWaitLoadingReginWithGroupDataByPatrol = 454;        
		public static int NotifyGetTopNodeByPatrol = 455;
		#endregion		

		/// <summary>
		/// 499 is the last three-digit id in the 490s, and 500 belongs to
		/// NotifyDoubleClickItemToCloudSearch. So the follow-up ids take the four-digit forms 4991,
		/// 4992 and 4993.
		/// </summary>
		public static int NotifyDeviceChoosen = 499;
		public static int NotifyDeviceChoosenDone = 4991;

		/// <summary>
		/// 420 and 421 form a click/page pair in the same shape as NotifyCloudPageClick 520 and
		/// NotifyCloudPage 521.
		/// </summary>
		public static int NotifyLivePageClick = 420;
		public static int NotifyLivePage = 421;
		#endregion

		#region 云存储video
		/// <summary>
		/// Cloud-storage video uses only 500 and 501. 502–516 are unassigned, and the local-record
		/// ids resume at 517.
		/// </summary>
		public static int NotifyDoubleClickItemToCloudSearch = 500;
		public static int NotifyRightClickVolumeChanged = 501;
		#endregion


		#region 本地录像
		/// <summary>
		/// 992 is in the 99x range with the main-window ids, not with the 517–542 local-record ids
		/// below.
		/// </summary>
		public static int NotifyBackToMenu = 992;

		/// <summary>
		/// 517–542 run without a gap, so the next free id in this run is 543.
		/// </summary>
		public static int NotifyLocalRecordBtnChanged = 517;

		public static int NotifyLocalRecordToCloudPageClick = 518;//本地录像跳转云回放事件
		public static int NotifyShareToCloudPageClick = 519; //分享跳转云存储

		/// <summary>
		/// 520 and 521 carry the same inline note. Only their numbers tell the click id from the
		/// page id.
		/// </summary>
		public static int NotifyCloudPageClick = 520; //云回放按钮标示
		public static int NotifyCloudPage = 521; //云回放按钮标示

		public static int NotifyCloudPageToStopVideo = 522;//跳转云存储，从本地录像停止播放
		public static int NotifyDownLoadStatesChanged = 523; //本地录像下载状态发生变化

		/// <summary>
		/// 524 and 525 split download completion into a normal case and an exception case.
		/// NotifyFileDownLoadCompleted 538 is a separate completion id.
		/// </summary>
		public static int NotifyDownLoadCompleted = 524;//本地录像下载完成
        public static int NotifyDownLoadCompletedException = 525;//本地录像下载完成异常

		public static int NotifyCloudDateTimeChanged = 526; //云回放选择日期发生改变
		public static int NotifySetTimeBarData = 527;

		public static int NotifyShareDeviceToCloudPage = 528; //云回放界面显示，发送事件的时间设备

		public static int NotifyChangeCloudRadioImg = 529;

		public static int NotifyGBDeviceLocalRecordToCloudPage = 530;//本地录像跳转云存储，GB设备流程事件
		public static int NotifyDoubleClickItemToCloudPlay = 531;//云回在树上双击播放事件

		/// <summary>
		/// 532 and NotifyCloudDateTimeChanged 526 are both about the cloud-playback date, going by
		/// their notes, but they are distinct ids.
		/// </summary>
		public static int NotifyCloudPlaybackDateChanged =532;//云回放播放日期发生改变发送事件
		public static int GetCurrentCamera = 533;                     //获取当前视频的camera
		public static int StopCurrentPlayingVideo = 534;//停止当前正在播放的视频流
		public static int PlaybackTypeNotSupportNotify = 535;//发送控件名称，显示控件处于不可编辑状态
		public static int CloudPlaybackListAllLoadedNotify = 536;//读取完平台端记录数据，隐藏加载控件
		public static int CloudPlayGetCloudVideoList = 537;//获取平台端云视频查询列表
		public static int NotifyFileDownLoadCompleted = 538;//文件下

		public static int MenuRBClickPlayback = 539;//本地回放

        public static int AutoNextPlay = 540; //回放自动播放下一个

        public static int UpdateProgessBar = 541; //回放更新进度条

        public static int NotifyCloudDownLoadToCancel = 542;//本地回放
		#endregion

		#region 摄像头云台控制移动
		/// <summary>
		/// The move ids run top, right, bottom, left from 600 to 603. 604 and 605 continue the 60x
		/// run just outside this region.
		/// </summary>
		public static int NotifyDeviceYuntaiTopMove = 600;
		public static int NotifyDeviceYuntaiRightMove = 601;
		public static int NotifyDeviceYuntaiBottomMove = 602;
		public static int NotifyDeviceYuntaiLeftMove = 603;
		#endregion

		/// <summary>
		/// 收藏名称修改
		/// </summary>
		public static int NotifyYuntaiDeviceNameChanged = 604;
		public static int NotifyCameraPanDataContextChanged = 605;

		#region 摄像头聚焦，推拉镜头(外部按钮)
		/// <summary>
		/// Focus and zoom each have an add id followed by a minus id, so each minus id is its add
		/// id plus one: 651 after 650, 653 after 652.
		/// </summary>
		public static int NotifyDeviceFocusAdd = 650;
		public static int NotifyDeviceFocusMinus = 651;
		public static int NotifyDeviceZoomAdd = 652;
		public static int NotifyDeviceZoomMinus = 653;
		/// <summary>
		/// 聚焦推拉按钮是否可用发送
		/// </summary>
		public static int NotifyFocusZoomBtnIsEnabled = 654;
		#endregion

		#region 群组直播
		//多分屏直播从小窗口切换至全屏事件
		public static int ToMulitLivingFullScreen = 701;

		/// <summary>
		/// The group-live ids are 701–707. 700 is unassigned, and 708 is the next free value.
		/// </summary>
		public static int NotifyLiveSqureToClose = 702;

		public static int NotifyWaterMarkEnableChanged = 703;

		public static int NotifyMainWindowEnableHDSD = 704;
		public static int NotifyRreshVideo = 705;
		public static int NotifyLiveBackgroundChanged = 706;
		public static int NotifyLiveMouseMove = 707;
		#endregion

		/// <summary>
		/// The 99x ids are declared out of order: 998, 999, 997, 996 and 995 here, and 990–994 in
		/// other places. Every value from 990 to 999 is taken.
		/// </summary>
		public static int LivePlayCtrLock = 998;//视频播放器是否锁定
		public static int MainWindowLoading = 999; //主窗体正在载入
		/// <summary>
		/// 997 and 996 carry the same note but are distinct ids. The second one's name points it at
		/// the VlcPlayerCtl.
		/// </summary>
		public static int MainWindowStateChanged = 997; //主窗口最大化，还原状态发生改变（最大化，就全关了，还原，开启声音播放）
		public static int MainWindowStateChangedNotifyVlcPlayerCtl = 996; //主窗口最大化，还原状态发生改变（最大化，就全关了，还原，开启声音播放）
		public static int DeviceTreeLoading = 995;


		/// <summary>
		/// The value is 991. The number in the field name is not the id.
		/// </summary>
		public static int NotifyMainWindowInterfaceListen_10002 = 991; //病毒风险处理
		/// <summary>
		/// 1002 sits between 1001 and 1003, which makes every value from 1000 to 1009 taken.
		/// </summary>
		public static int NotifyLogOut = 1002; //编译打包未授权退出

		/// <summary>
		/// 994 and 993 are declared in descending order. Their pattern, load URL then choose app,
		/// recurs at 960 and 961.
		/// </summary>
		public static int NotifyMoreAppLoadUrl = 994;
		public static int NotifyMoreAppPageChooseApp = 993;

		#region 消息推送事件
		/// <summary>
		/// 1100–1102 and 1120 are separate from 1200–1205, which are declared under the same
		/// region.
		/// </summary>
		public static int NotifyActivateDone = 1100;
		/// <summary>
		/// 1100–1102 run without a gap. 1103–1119 are unassigned up to NotifySetPageControlEnabled
		/// at 1120.
		/// </summary>
		public static int NotifyShowDeviceShareWindow = 1101;
		public static int NotifyRefreshDeviceShareWindow = 1102;
		//1200参数正在使用，集成平台
		public static int NotifySaveCascadeCode = 1200;
		public static int NotifyCopyCascadeCode = 1201;
		public static int NotifyUploadLog = 1202;
		/// <summary>
		/// 设备树左侧设备管理显示状态发生变化
		/// </summary>
		public static int NotifySetPageControlEnabled = 1120;
		#endregion


		#region app中心事件
		/// <summary>
		/// app工作台页面发送事件，加载默认页和url
		/// <para>true：设置默认页；false：加载url</para>
		/// </summary>
		/// <remarks>2019-11-19 初始化及url加载http://ip:port/hgsw/control/index.html#/mainApp；http://ip:port/hgsw/control/index.html#/appStore</remarks>
		public static int NotifyAppCenterLoadUrl = 956;
		/// <summary>
		/// 956–962 form one contiguous block, starting with NotifyAppCenterLoadUrl above.
		/// </summary>
		public static int NotifyBackToAppMenu = 957;
		public static int NotifyInitLoadAppList = 958;
		public static int NotifyInitLoadMenuList = 959;
		/// <summary>
		/// 960 and 961 follow the same load-URL-then-choose-app order as NotifyMoreAppLoadUrl 994
		/// and NotifyMoreAppPageChooseApp 993.
		/// </summary>
		public static int NotifyMenuWebAppLoadUrl = 960;
		public static int NotifyMenuWebAppPageChooseApp = 961;

		/// <summary>
		/// 962 continues the 956–961 sequence after a blank line, so 963 is the next free value in
		/// this block.
		/// </summary>
		public static int NotifyInitLoadAIList = 962;
		#endregion

		/// <summary>
		/// 加载web页面样式scroll，和快捷地图图标
		/// </summary>
		public static int NotifyWebWiewSetStyle = 1003;
		/// <summary>
		/// 设置修改点位页面点位
		/// </summary>
		public static int NotifyWebWiewSetModifyPoint = 1004;
		/// <summary>
		/// 设置全局地图页面点位
		/// </summary>
		public static int NotifyWebWiewSetMapListData = 1005;
		/// <summary>
		/// 修改设备页面，点位信息
		/// </summary>
		public static int NotifyWebWiewSetSingleMapData = 1006;
		/// <summary>
		/// 定位
		/// </summary>
		public static int NotifyWebWiewSetLocation = 1007;

		/// <summary>
		/// 更新业务树设备右键菜单坐标
		/// </summary>
		public static int NotifyTreeUpdateDeviceLocationData = 1008;

        /// <summary>
        /// 成员管理参数
        /// </summary>
        public static int NotifyGroupManage = 1009;

		#region 其他（调用方用到而此前缺少的事件）
		/// <summary>
		/// 5001–5049 are handed out one by one in alphabetical order of the field names, and
		/// 5050–5052 then give the variants suffixed 2. The next free value in this region is 5053.
		/// </summary>
		public static int AppActive = 5001;
		public static int CleanCascadeSearchOptions = 5002;
		public static int CleanDeviceSearchOptions = 5003;
		public static int FastPlayback = 5004;
		public static int FullPush = 5005;
		public static int IntercomProgress = 5006;
		public static int LeftFocusZoomAndPtzPanBarClose = 5007;
		public static int LeftFocusZoomAndPtzPanBarShow = 5008;
		public static int LeftZoomAndPtzBarSpeedSwitchShow = 5009;
		public static int LeftZoomAndPtzBarSpeedValue = 5010;
		public static int LeftZoomAndPtzBarSwitchShow = 5011;
		public static int MessageOutputSuccessed = 5012;
		public static int NewDecoderSearched = 5013;
		public static int NotifyCloseIotWebWindow = 5014;
		public static int NotifyCloseMsgLiveBox = 5015;
		public static int NotifyCloudPlayIsHasYtstApp = 5016;
		public static int NotifyDeletePlayTime = 5017;
		public static int NotifyDeviceNameDisplay = 5018;
		public static int NotifyGetAllReginWithGroupListForMyShare = 5019;
		public static int NotifyGetRegionOnlineDeviceCount = 5020;
		public static int NotifyGetRegionWithStatisticListNew = 5021;
		public static int NotifyGetTopGDReginWithGroupListByCloudRadio = 5022;
		public static int NotifyGroupDeviceSelect = 5023;
		public static int NotifyLiveListBackgroundChanged = 5024;
		/// <summary>
		/// NotifyLockChanged 5025 is a different id from the other lock-related values 220, 316,
		/// 318 and 998.
		/// </summary>
		public static int NotifyLockChanged = 5025;
		public static int NotifyMyCascadeChangeSearchType = 5026;
		public static int NotifyMyCascadeListToChangeSearchType = 5027;
		public static int NotifyMyCascadeListToEditSearchContent = 5028;
		public static int NotifyMyDeviceListChangeSearchType = 5029;
		public static int NotifyMyDeviceListToChangeSearchType = 5030;
		public static int NotifyMyDeviceListToChangeSearchTypeAiServicePk = 5031;
		public static int NotifyNextPageVis = 5032;
		public static int NotifyOpenMsgLiveBox = 5033;
		public static int NotifyPageLoading = 5034;
		public static int NotifyPatrolGroupDevice = 5035;
		public static int NotifyPatrolReadyToFinish = 5036;
		public static int NotifyPrePageVis = 5037;
		public static int NotifySendCloudImagesDataToWebWiew = 5038;
		public static int NotifyWallZoomRecovery = 5039;
		public static int NotifyWebWiewSetCloudImagesData = 5040;
		public static int NotifyWorkToGetTopReginWithGroupList = 5041;
		public static int PlaybackDoubleClick = 5042;
		public static int PlaybackFullScreenSwitch = 5043;
		public static int RedirectToManageWeb = 5044;
		public static int StopAllOnWall = 5045;
		public static int TreeNodeExpandNotify = 5046;
		public static int UpdateDeviceBackground = 5047;
		public static int UploadExceptionLog = 5048;
		public static int VideoRefreshEvent = 5049;
		/// <summary>
		/// The suffixed variants are 5050 for 5027, 5051 for 5030 and 5052 for 5031. So each
		/// variant differs from its base by 23, 21 and 21, and no fixed offset links them.
		/// </summary>
		public static int NotifyMyCascadeListToChangeSearchType2 = 5050;
		public static int NotifyMyDeviceListToChangeSearchType2 = 5051;
		public static int NotifyMyDeviceListToChangeSearchTypeAiServicePk2 = 5052;
		#endregion
	}
}
