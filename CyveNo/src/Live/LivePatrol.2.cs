/*
 * Runs a camera patrol: a background task repeatedly closes every live pane, picks the next
 * cameras from PatrolModeData by one of three selection modes, asks the player to open them pane
 * by pane, waits, and advances a round counter. Playback results return through
 * CallBackPlayingStatus, which finds the device's pane by its position in m_PlayingDeviceList and
 * publishes a status item. All state is static, so the worker, the pause, resume and end methods,
 * and the callback coordinate only through the IsPlayPatroling and IsStopPlayPatrol flags and the
 * shared lists. The round counter decides which cameras each round selects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CyveNo.Live
{
    public class LivePatrol
    {
        /// <summary>
        /// Counts completed rounds; it is both the loop limit and the offset that rotates camera
        /// selection, and Instance and EndPatrolMode reset it to zero.
        /// </summary>
        private static int m_PatrolTimes = 0; //已经轮巡次数
        /// <summary>
        /// Set by the worker when a patrol starts; cleared by EndPatrolMode or on failure. The
        /// worker loop and StartPlayPatrolData poll it to stop early.
        /// </summary>
        public static bool IsPlayPatroling = false; //是否正在播放巡航
        /// <summary>
        /// Pause flag, set by StopPatrolMode and cleared by ReStartPatrolMode; the worker only
        /// checks it after a round's playback wait.
        /// </summary>
        public static bool IsStopPlayPatrol = false;//是否停止播放
        /// <summary>
        /// Cleared before each play request and set when a playing-status callback arrives.
        /// </summary>
        public static bool IsCallBackLivePlay = false;//是否已经回调开始播放了
        /// <summary>
        /// Per-pane camera lists keyed by pane index, filled by MarkOverPlayDeviceData.
        /// </summary>
        private static Dictionary<int, List<ViewModels.CameraItemVM>> m_OverPlayDeviceListDict = new Dictionary<int, List<ViewModels.CameraItemVM>>();
        /// <summary>
        /// Cameras chosen for the current round in pane order; position i in this list is pane i,
        /// which CallBackPlayingStatus relies on.
        /// </summary>
        private static List<ViewModels.CameraItemVM> m_PlayingDeviceList = new List<ViewModels.CameraItemVM>();
        /// <summary>
        /// A single status object reused by the callback and by SetPrePlayDeviceDataStatus rather
        /// than one per device.
        /// </summary>
        private static LiveMsg liveMsg = new LiveMsg();
        private static LivePatrol instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// Because every field is static, constructing an instance resets the whole patrol state.
        /// </summary>
        public LivePatrol()
        {
            m_PatrolTimes = 0;
            IsPlayPatroling = false;
            IsStopPlayPatrol = false;
            IsCallBackLivePlay = false;
            m_OverPlayDeviceListDict.Clear();
            m_PlayingDeviceList.Clear();
        }
        public static LivePatrol Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the first test from each
                // creating one.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new LivePatrol();
                        }
                    }

                }

                // Every read of Instance resets the round counter, so a patrol started through it
                // begins at the first selection offset.
                m_PatrolTimes = 0;
                return instance;
            }
        }
        #region 巡航------------------------
        public void StartPatrolModeNew(object obj)
        {
            try
            {
                // The whole patrol runs inside this task and blocks it with sleeps until the
                // rounds finish or the flag is cleared.
                AsyncExecuteHelper.CreateTask("开始轮巡", () =>
                {
                    IsPlayPatroling = true;
                    //注册播放状态回调
                    DrareTra.Actions.SquaredAction.NotifyPlayingStatusHandler = CallBackPlayingStatus;

                    // obj must be a PatrolModeData; m_PatrolType 0, 1 and 2 select single group,
                    // multi-group parallel and multi-group serial, both for the usage log here and
                    // for selection in GetPattrolData.
                    ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
                    switch (patrolModeData.m_PatrolType)
                    {
                        case 0: DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "30002", "", "pc_live_patrol_single_group", "", null); break;//单组轮巡 
                        case 1: DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "30002", "", "pc_live_patrol_multi_group_parallel", "", null); break;//多组并行 
                        case 2: DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "30002", "", "pc_live_patrol_multi_group_serial", "", null); break;//多组串行 
                    }

                    DrareTra.Helpers.LogHelper.WriteLog($"开始轮巡模式——轮巡设置【清晰度】：{patrolModeData.m_Definition} 【轮巡间隔】：{patrolModeData.m_PatrolInterval}" +
                        $" 【轮巡次数】：{patrolModeData.m_PatrolTimes} 【轮巡模式】：{patrolModeData.m_PatrolType} 【轮巡分屏】：{patrolModeData.m_SquaredNum}", DrareTra.Helpers.LogType.Warn);
                    //轮巡播放开始
                    int playTimeOut = (int)(patrolModeData.m_PatrolInterval + patrolModeData.m_SquaredNum * 0.4 + 2);
                    // m_PatrolTimes of -1 means no round limit. playTimeOut above allows the
                    // interval plus 0.4 s per pane plus 2 s, truncated: interval 10 with 4 panes
                    // gives 10 + 1.6 + 2 = 13.6, so 13 one-second waits.
                    while (patrolModeData.m_PatrolTimes == -1 || m_PatrolTimes < patrolModeData.m_PatrolTimes) //无限循环
                    {
                        // Reports the round number counted from 1 before the round starts.
                        DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyPatrolTimes, m_PatrolTimes + 1);

                        //轮巡控制//重置停止按钮
                        if (!IsPlayPatroling)
                            break;

                        // Panes are emptied first, and the flag is checked again after the 1 s
                        // pause so an end request during the pause skips opening new streams.
                        StopAllPlaying();
                        System.Threading.Thread.Sleep(1000);
                        if (!IsPlayPatroling)
                            break;

                        // Returns only after every play request of this round has been sent, 400
                        // ms apart.
                        StartPlayPatrolData(patrolModeData);

                        //回调等待
                        for (int i = 0; i < playTimeOut && IsPlayPatroling; i++)
                        {
                            // Re-checking the flag every second lets an end request take effect
                            // within a second instead of after the full timeout.
                            System.Threading.Thread.Sleep(1000);
                        }

                        // While paused, the current round's cameras stay on screen; the loop polls
                        // every 500 ms until resumed or ended.
                        while (IsStopPlayPatrol)
                        {
                            System.Threading.Thread.Sleep(500);
                            if (!IsPlayPatroling)
                                break;
                        }
                        if (!IsPlayPatroling)
                            break;

                        //设置轮巡状态
                        SetPrePlayDeviceDataStatus(obj);
                        // The finished round's status entries were reset to waiting just above;
                        // advancing the counter moves the next selection offset.
                        m_PatrolTimes++;
                    }
                    // Only a patrol that used up its round count ends itself here; if the flag was
                    // cleared elsewhere, EndPatrolMode is not called a second time.
                    if (IsPlayPatroling)
                        EndPatrolMode(patrolModeData);//结束播放

                    IsPlayPatroling = false;
                });
            }
            catch (Exception ex)
            {
                IsPlayPatroling = false;
                DrareTra.Helpers.LogHelper.WriteLog("直播轮巡异常：" + ex.ToString(), DrareTra.Helpers.LogType.Warn);
            }
        }
        /// <summary>
        /// Only raises the pause flag; the current round keeps playing, and the worker pauses once
        /// its playback wait ends.
        /// </summary>
        public static void StopPatrolMode(object obj)
        {
            try
            {
                IsStopPlayPatrol = true;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("暂停轮巡发生异常：" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
        }
        public static void EndPatrolMode(object obj)
        {
            // Cleared before anything else so the worker loop and any StartPlayPatrolData in
            // progress stop at their next check.
            IsPlayPatroling = false;
            try
            {
                //解注册播放状态回调
                DrareTra.Actions.SquaredAction.NotifyPlayingStatusHandler = null;
                // Logs the round count before it is reset.
                DrareTra.Helpers.LogHelper.WriteLog($"停止轮巡线程！共轮巡{m_PatrolTimes}次", DrareTra.Helpers.LogType.Error);
                m_PatrolTimes = 0;

                // Closes every pane even if the worker is in the middle of a round.
                StopAllPlaying();
                //删除轮巡信息
                ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
                // obj must be the patrol's PatrolModeData; the events carry its pane count and the
                // object itself to the grid and the patrol controls.
                patrolModeData.endTime = DateTime.Now;
                DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyLiveToStopPatrol, patrolModeData.m_SquaredNum);
                DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyHiddenPatrolControl, obj);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                IsPlayPatroling = false;
                DrareTra.Helpers.LogHelper.WriteLog("停止轮巡发生异常：" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
        }
        private static void StopAllPlaying()
        {
            // Closes every block of the current player grid, not only the panes the patrol filled.
            var allPlayBlocks = Views.MultiLivePlay.MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in allPlayBlocks)
            {
                item.CloseView();
            }
        }
        public static void ReStartPatrolMode(object obj)
        {
            try
            {
                // Clears the pause flag; the paused worker notices within 500 ms.
                IsStopPlayPatrol = false;
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("恢复轮巡发生异常：" + ex.Message, DrareTra.Helpers.LogType.Error);
            }
        }

        #region 私有方法
        /// <summary>
        /// 设置轮巡的播放状态
        /// </summary>
        private static void SetPatrolStatus(string deviceCode, LiveMsg liveMsg, int squaredNum)
        {
            // Status text follows the code: negative codes mark the device as skipped, 1 shows the
            // pane counted from 1 (pane 0 shows as screen 1), 0 means waiting; any other code
            // leaves Status unset, yet the item is still published.
            ViewModels.PatrolDeviceItem pritem = new ViewModels.PatrolDeviceItem();
            if (pritem != null)
            {
                pritem.DeviceCode = deviceCode;
                pritem.StatusCode = liveMsg.liveStatus;
                pritem.SquaredNum = squaredNum;
                switch (pritem.StatusCode)
                {
                    case -1:
                        pritem.Status = "请求失败，即将跳过";
                        break;
                    case -2:
                        pritem.Status = "设备不在线，即将跳过";
                        break;
                    case -3:
                        pritem.Status = "设备不可查看，即将跳过";
                        break;
                    case 1:
                        pritem.Status = "正在" + (squaredNum + 1) + "屏显示";
                        break;
                    case 0:
                        pritem.Status = "等待轮巡" ;
                        break;
                    default:
                        break;
                }
            }

            // Listeners update the group entry matching DeviceCode.
            DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyUpdatePatrolMyGroupData, pritem);
        }
        /// <summary>
        /// 获取单组播放的数据
        /// </summary>

        private static List<ViewModels.CameraItemVM> GetSingleModePatrolData(object obj)
        {
            List<ViewModels.CameraItemVM> lstItem = new List<ViewModels.CameraItemVM>();
            ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                // Only the first group is used. The start is round times pane count, wrapped to
                // the group size, then cameras are taken in order: with 10 cameras, 4 panes and
                // round 2 the start is 8, taking cameras 8 and 9.
                for (int i = (m_PatrolTimes * patrolModeData.m_SquaredNum) % patrolModeData.MyGroupDataList[0].Children.Count; i < patrolModeData.MyGroupDataList[0].Children.Count; i++)
                {
                    lstItem.Add(patrolModeData.MyGroupDataList[0].Children[i]);
                    if (lstItem.Count >= patrolModeData.m_SquaredNum)
                        break;
                }

                //不够分屏数，再取前面的
                if (lstItem.Count < patrolModeData.m_SquaredNum && lstItem.Count < patrolModeData.MyGroupDataList[0].Children.Count)
                {
                    // Wraps to the start of the group and stops at the pane count or the group
                    // size, so no camera repeats. The example above adds 0 and 1, giving 8, 9, 0,
                    // 1; with 3 cameras, 4 panes and round 1 the result is 1, 2, 0.
                    for (int i = 0; i < patrolModeData.MyGroupDataList[0].Children.Count; i++)
                    {
                        lstItem.Add(patrolModeData.MyGroupDataList[0].Children[i]);
                        if (lstItem.Count >= patrolModeData.m_SquaredNum || lstItem.Count >= patrolModeData.MyGroupDataList[0].Children.Count)
                            break;
                    }
                }
            }
            return lstItem;
        }
        /// <summary>
        /// 获取多组并行模式的数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<ViewModels.CameraItemVM> GetMoreParallelPatrolData(object obj)
        {
            List<ViewModels.CameraItemVM> lstItem = new List<ViewModels.CameraItemVM>();
            ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                for (int i = 0; i < patrolModeData.MyGroupDataList.Count; i++)
                {
                    // One camera per group, at round modulo that group's size, skipping an id
                    // already chosen from an earlier group; groups of 3 and 5 in round 4 give
                    // indexes 1 and 4.
                    int index = m_PatrolTimes % patrolModeData.MyGroupDataList[i].Children.Count;
                    if (index < patrolModeData.MyGroupDataList[i].Children.Count && !lstItem.Exists((p) => { return p.id == patrolModeData.MyGroupDataList[i].Children[index].id; }))
                    {
                        lstItem.Add(patrolModeData.MyGroupDataList[i].Children[index]);
                    }
                    // Groups beyond the pane count are not shown this round.
                    if (lstItem.Count >= patrolModeData.m_SquaredNum)
                        break;
                }
            }
            return lstItem;
        }
        /// <summary>
        /// 获取多组串行模式的数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<ViewModels.CameraItemVM> GetMoreSerialPatrolData(object obj)
        {
            List<ViewModels.CameraItemVM> lstItem = new List<ViewModels.CameraItemVM>();
            List<ViewModels.CameraItemVM> deviceSumList = new List<ViewModels.CameraItemVM>();//所有组设备
            ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                for (int i = 0; i < patrolModeData.MyGroupDataList.Count; i++)
                {
                    // Flattening all groups in order lets the rotation run across group
                    // boundaries.
                    deviceSumList.AddRange(patrolModeData.MyGroupDataList[i].Children);
                }
                //获取播放数据
                for (int i = (m_PatrolTimes * patrolModeData.m_SquaredNum) % deviceSumList.Count; i < deviceSumList.Count; i++)
                {
                    // The same camera may sit in several groups, so ids are deduplicated; a
                    // skipped duplicate still uses up its place in the sequence.
                    if (!lstItem.Exists((p) => { return p.id == deviceSumList[i].id; }))
                    {
                        lstItem.Add(deviceSumList[i]);
                    }
                    // With 7 cameras in total, 4 panes and round 1 the start is 4, picking 4, 5
                    // and 6; the wrap below adds 0.
                    if (lstItem.Count >= patrolModeData.m_SquaredNum)
                        break;
                }

                //不够分屏数，再取前面的
                if (lstItem.Count < patrolModeData.m_SquaredNum && lstItem.Count < deviceSumList.Count)
                {
                    // Wraps to the beginning with the same deduplication, stopping at the pane
                    // count or the total size.
                    for (int i = 0; i < deviceSumList.Count; i++)
                    {
                        if (!lstItem.Exists((p) => { return p.id == deviceSumList[i].id; }))
                        {
                            lstItem.Add(deviceSumList[i]);
                        }
                        if (lstItem.Count >= patrolModeData.m_SquaredNum || lstItem.Count >= deviceSumList.Count)
                            break;
                    }
                }
            }
            return lstItem;
        }
        /// <summary>
        /// 获取播放数据
        /// </summary>
        /// <returns></returns>
        private static List<ViewModels.CameraItemVM> GetPattrolData(object obj)
        {
            ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
            // The list is replaced each round; callbacks and SetPrePlayDeviceDataStatus read
            // whichever list is current. An unknown patrol type leaves it empty.
            m_PlayingDeviceList = new List<ViewModels.CameraItemVM>();//重置播放设备数据
            switch (patrolModeData.m_PatrolType)
            {
                case 0://单组轮巡
                    m_PlayingDeviceList = GetSingleModePatrolData(obj);
                    break;
                case 1://多组轮巡 并行
                    m_PlayingDeviceList = GetMoreParallelPatrolData(obj);
                    break;
                case 2://多组轮巡 串行
                    m_PlayingDeviceList = GetMoreSerialPatrolData(obj);
                    break;
            }
            return m_PlayingDeviceList;
        }
        /// <summary>
        /// 轮巡播放设备
        /// </summary>
        /// <param name="obj"></param>
        private static void StartPlayPatrolData(object obj)
        {
            int squaredIndex = 0;
            ViewModels.PatrolModeData patrolModeData = obj as ViewModels.PatrolModeData;
            // Definition 0 sets BD and 1 sets HD as the default resolution for panes opened
            // afterwards; other values keep the previous default.
            switch (patrolModeData.m_Definition)
            {
                case 0:
                    Views.MultiLivePlay.VlcPlayerBlockItemVM.DefaultSettingResolution = Views.MultiLivePlay.ResolutionTypeEnum.BD;
                    break;
                case 1:
                    Views.MultiLivePlay.VlcPlayerBlockItemVM.DefaultSettingResolution = Views.MultiLivePlay.ResolutionTypeEnum.HD;
                    break;
            }

            System.Threading.Thread.Sleep(200);//此处时间需要大于上次刷新时间，否则还是会播放上次选中数据的会选
            List<ViewModels.CameraItemVM> listDevice = GetPattrolData(obj);
            string str = "";
            foreach (var itemChild in listDevice)
            {
                // Stops sending open requests as soon as the patrol ends.
                if (!IsPlayPatroling)
                    break;

                //记录播放的次数
                patrolModeData.MyGroupPatrolDevice.FirstOrDefault((t) => { return t.DeviceCode == itemChild.id; }).PatrolTimes++;
                // Cameras go to panes 0, 1, 2 in list order with code 1, meaning open directly.
                LiveControl(itemChild, squaredIndex, 1);
                squaredIndex++;
                str += itemChild.id + "，";
                // With 4 panes this spends about 1.6 s per round, the 0.4 s per pane counted in
                // the worker's timeout.
                System.Threading.Thread.Sleep(400);//模拟点击开启视频间隔
            }
            // If the patrol ended part-way, a close request (code -1) is sent for every camera of
            // this round so streams already opened are shut.
            if (!IsPlayPatroling)
            {
                foreach (var item in listDevice)
                {
                    LiveControl(item, squaredIndex, -1);
                    squaredIndex++;
                }
            }

        }

        /// <summary>
        /// 设置之前播放设备状态，这步很难挪
        /// </summary>
        /// <returns></returns>
        private static void SetPrePlayDeviceDataStatus(object obj)
        {
            // Marks every camera of the finished round as waiting (code 0) with its pane index in
            // list order, 50 ms apart; this writes the shared liveMsg that callbacks also fill.
            int squaredIndex = 0;
            #region 设置之前播放设备状态，这步很难挪
            //无限轮巡
            foreach (var itemChild in m_PlayingDeviceList)
            {
                liveMsg.liveStatus = 0;
                SetPatrolStatus(itemChild.id, liveMsg, squaredIndex);

                System.Threading.Thread.Sleep(50);
                squaredIndex++;
            }
            #endregion
        }
        /// <summary>
        /// 标记已经播放的设备数据
        /// </summary>
        /// <param name="itemChild"></param>
        private static void MarkOverPlayDeviceData(int squaredNum, ViewModels.CameraItemVM itemChild)
        {
            List<ViewModels.CameraItemVM> lstItem = null;
            m_OverPlayDeviceListDict.TryGetValue(squaredNum, out lstItem);
            // Appends to the pane's list, creating it on first use; only the constructor clears
            // the dictionary.
            if (lstItem != null)
            {
                m_OverPlayDeviceListDict[squaredNum].Add(itemChild);
            }
            else
            {
                lstItem = new List<ViewModels.CameraItemVM>();
                lstItem.Add(itemChild);
                m_OverPlayDeviceListDict.Add(squaredNum, lstItem);
            }
        }
        /// <summary>
        /// 请求设备播放
        /// </summary>
        /// <param name="deviceItem">直播设备</param>
        /// <param name="squaredIndex">设备对应的分屏索引</param>
        /// <param name="videoType">播放视频的类型码  -1直接关闭，1直接开启，0走平常逻辑（开启或关闭）</param>
        private static void LiveControl(ViewModels.CameraItemVM deviceItem, int squaredIndex, int videoType)
        {
            // Cleared before raising the request; the playing-status callback sets it again.
            IsCallBackLivePlay = false; // 重设回调标志
            LivePlayData data = new LivePlayData();
            data.deviceItem = deviceItem;
            data.squaredIndex = squaredIndex;
            data.playCode = videoType;
            // Flags the request as a patrol request for the NotifyLiveToPlayDevice listeners,
            // which do the actual opening or closing.
            data.isPatrol = true;
            DrareTra.Event.EventMgr.TriggerEvent(Event.EventId.NotifyLiveToPlayDevice, data);
        }
        /// <summary>
        /// 设备播放状态回调接口
        /// </summary>
        /// <param name="deviceCode">设备监控码</param>
        /// <param name="liveStatus">播放状态 1.:播放成功 -1.请求失败 -2.设备不在线</param>
        private static void CallBackPlayingStatus(string deviceCode, int liveStatus)
        {
            // The message text is filled inside the delegate passed to AsyncExecuteAppUIInvoke;
            // codes outside -3 to 1 keep the previous text.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置轮巡设备播放状态", () =>
            {
                liveMsg.liveStatus = liveStatus;
                switch (liveMsg.liveStatus)
                {
                    case -1:
                        liveMsg.liveMessage = "请求失败";
                        break;
                    case -2:
                        liveMsg.liveMessage = "设备不在线";
                        break;
                    case -3:
                        liveMsg.liveMessage = "设备不可查看";
                        break;
                    case 0:
                        liveMsg.liveMessage = "等待轮巡";
                        break;
                    case 1:
                        liveMsg.liveMessage = "播放成功";
                        break;
                    default:
                        break;
                }
            });

            // The pane index is the device's position in the current round's list; a device not in
            // that list gets no status update.
            IsCallBackLivePlay = true;
            for (int i = 0; i < m_PlayingDeviceList.Count; i++)
            {
                if (deviceCode == m_PlayingDeviceList[i].id)
                {
                    SetPatrolStatus(deviceCode, liveMsg, i);
                    break;
                }
            }
        }
        #endregion

        #endregion----------------
    }
}
