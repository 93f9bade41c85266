/*
 * Runs a repeating live-video patrol that rotates groups of camera devices through the local
 * multi-player grid or through TV-wall blocks. StartPatrolModeNew starts a task that loops in
 * rounds. Each round resets and closes unlocked blocks, picks the next batch of devices through
 * GetPattrolData (chosen by m_PatrolType and m_PatrolOrigin), opens them through LiveControl,
 * waits out the interval, holds while paused, then marks the devices as waiting and advances the
 * round count. The static fields IsPlayPatroling, IsStopPlayPatrol, startIndex, m_PatrolTimes and
 * m_PlayingDeviceList carry the state, and StopPatrolMode, ReStartPatrolMode and EndPatrolMode
 * change them to pause, resume or end a running patrol. Playback reports come back through
 * CallBackPlayingStatus, which updates liveMsg and raises per-device status events through
 * SetPatrolStatus.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Actions;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views;
using CyveNo.Views.DecodingOnWall;
using CyveNo.Views.MultiLivePlay;
using System.Collections.Concurrent;
using ResolutionTypeEnum = CyveNo.Views.MultiLivePlay.ResolutionTypeEnum;

namespace CyveNo.Live
{
    /// <summary>
    /// 直播轮巡
    /// </summary>
    public class LivePatrol
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static LivePatrol instance = null;

        // 当前轮巡次数
        private static int m_PatrolTimes = 0;

        /// <summary>
        ///视屏播放标志
        /// </summary>
        public static int startIndex = 0;

        /// <summary>
        ///是否开始轮巡
        /// </summary>
        public static bool IsPlayPatroling = false;

        /// <summary>
        /// 0：非大屏上墙方式，1：大屏上墙方式
        /// </summary>
        public static int PatrolOrigin = 0;

        /// <summary>
        /// StartPlayPatrolData copies PatrolType from m_PatrolType and PatrolWinId from m_WinId at
        /// the start of every round. PatrolType then picks how a block index is chosen for each
        /// device: a scan past locked blocks, or the block the parallel picker assigned.
        /// </summary>
        public static int PatrolType = 0;
        public static int PatrolWinId = 0;

        /// <summary>
        /// 是否暂停轮巡（true：暂停，false：轮巡）
        /// </summary>
        public static bool IsStopPlayPatrol = false;


        /// <summary>
        /// 是否回调联动播放控件
        /// </summary>
        public static bool IsCallBackLivePlay = false;

        /// <summary>
        /// 记录每一个屏轮巡结束时是否直接跳过播放（设备还未播放时确认）
        /// </summary>
        private static Dictionary<int, List<CameraItemVM>> m_OverPlayDeviceListDict = new Dictionary<int, List<CameraItemVM>>();

        /// <summary>
        /// GetPattrolData replaces this list every round with the devices chosen for that round.
        /// SetPrePlayDeviceDataStatus walks it to reset statuses, and on the TV wall page
        /// CallBackPlayingStatus uses a device's position in it as the screen number.
        /// </summary>
        public static List<CameraItemVM> m_PlayingDeviceList = new List<CameraItemVM>();

        /// <summary>
        /// 设备播放状态名
        /// </summary>
        private string _cacheDeviceStatusKey
        {
            // CallBackGatherStateInfo passes this key to CodingHelper.SetCache, so every
            // gather-state report overwrites the previous one under the same key.
            get { return "DeviceStatusKey"; }
        }


        /// <summary>
        /// This single message object is shared by the whole class. CallBackPlayingStatus writes
        /// its status and text, and SetPrePlayDeviceDataStatus sets its status to LIVE_OTHER before
        /// each SetPatrolStatus call, so its fields always hold whatever was written last.
        /// </summary>
        public static LiveMsg liveMsg = new LiveMsg();

        /// <summary>
        /// 轮巡休眠间隔
        /// </summary>
        private static int livePatrolSleepTime = Convert.ToInt32(ConfigurationManager.AppSettings["LivePatrolSleepTime"]);


        /// <summary>
        /// Holds the settings of the running patrol. The patrol task assigns it from its argument
        /// when it starts.
        /// </summary>
        private static PatrolModeData patrolModeData;
        /// <summary>
        /// Guards the lazy creation of the single instance in Instance.
        /// </summary>
        private static readonly object padlock = new object();


        /// <summary>
        /// Every field reset here is static, so constructing any instance clears the round count,
        /// all flags, the per-screen map and the playing list for the whole class. Instance
        /// constructs only one.
        /// </summary>
        public LivePatrol()
        {
            //轮巡次数归位
            m_PatrolTimes = 0;

            //轮巡停止
            IsPlayPatroling = false;

            //联动模式
            PatrolOrigin = 0;

            // 是否暂停轮巡（true：暂停，false：轮巡）
            IsStopPlayPatrol = false;

            //是否回调联动播放控件
            IsCallBackLivePlay = false;

            // Per-screen lists of devices, filled by MarkOverPlayDeviceData and emptied only here.
            m_OverPlayDeviceListDict.Clear();

            m_PlayingDeviceList.Clear();
        }

        /// <summary>
        /// 单例模式
        /// </summary>
        public static LivePatrol Instance
        {
            get
            {
                // Double-checked creation. The outer test skips the lock once the instance exists,
                // and the inner test inside the lock stops two callers that both saw null from
                // each creating an instance.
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

                //轮巡次数归位
                m_PatrolTimes = 0;

                // Every read of Instance, not only the first, has already set the round counter
                // back to zero above. Reading Instance while a patrol is running therefore
                // restarts its round count, and that count decides which devices the count-based
                // pickers choose.
                return instance;
            }
        }

        /// <summary>
        /// 开启直播轮巡模式
        /// </summary>
        /// <param name="obj">设备组名</param>
        public void StartPatrolModeNew(object obj)
        {
            // The patrol loop runs inside the lambda handed to AsyncExecuteHelper.CreateTask. The
            // catch below sets the running flag and origin back and writes the exception to the
            // log.
            try
            {
                // 异步开启轮巡模式
                AsyncExecuteHelper.CreateTask("开始轮巡", () =>
                {
                    // Set before anything else because every loop and check below runs only while
                    // this flag is true. EndPatrolMode is what clears it.
                    IsPlayPatroling = true;
                    //添加一个播报时设置播放事件
                    SquaredAction.NotifyPlayingStatusHandler = new Action<string, int>(CallBackPlayingStatus);
                    int overMillisec;

                    // The argument must be a PatrolModeData. Its origin is copied into the static
                    // PatrolOrigin, which LiveControl reads to decide whether to raise a play
                    // event or to drive the local player itself.
                    patrolModeData = obj as PatrolModeData;
                    PatrolOrigin = patrolModeData.m_PatrolOrigin;

                    // With no devices selected, the patrol is ended at once before the user is
                    // told. EndPatrolMode also closes players and raises the stop events, so the
                    // UI returns to its idle state.
                    if (patrolModeData.MyGroupPatrolDevice == null || patrolModeData.MyGroupPatrolDevice.Count == 0)
                    {
                        EndPatrolMode(patrolModeData);
                        MessageBox_Ext.Show("勾选分组中，不存在设备，请重新选择！");
                        return;
                    }
                    //判断是否存在在线设备
                    if (patrolModeData.m_IsOnlyOnline)
                    {
                        // In online-only mode, every selected group needs at least one unlocked,
                        // playable, online child. The first group without one shows a single
                        // message and stops the scan, and the patrol then ends.
                        bool hasGroupWithoutOnline = false;
                        foreach (var groupData in patrolModeData.MyGroupDataList)
                            if (groupData.GetUnlockCanPlayChildren().Where(p => p.onlineStatus).Count() == 0)
                            {
                                hasGroupWithoutOnline = true;
                                MessageBox_Ext.Show("勾选分组中，不存在在线的设备，请重新选择！");
                                break;
                            }
                        if (hasGroupWithoutOnline)
                        {
                            EndPatrolMode(patrolModeData);
                            return;
                        }
                    }


                    // Logs the definition, interval, round count, patrol type and split-screen
                    // count used for this run.
                    LogHelper.WriteLog(string.Format("开始轮巡模式——轮巡设置【清晰度】：{0} 【轮巡间隔】：{1} 【轮巡次数】：{2} 【轮巡模式】：{3} 【轮巡分屏】：{4}",
                                                patrolModeData.m_Definition,
                                                patrolModeData.m_PatrolInterval,
                                                patrolModeData.m_PatrolTimes,
                                                patrolModeData.m_PatrolType,
                                                patrolModeData.m_SquaredNum));

                    //轮巡间隔
                    overMillisec = (int)(patrolModeData.m_PatrolInterval + patrolModeData.m_SquaredNum * 0.4 + 2);
                    // overMillisec, computed above, is compared against a counter that grows by
                    // one per 1000 ms sleep, so it works as a number of seconds. Example: interval
                    // 15 with 9 screens gives 15 + 3.6 + 2 = 20.6, truncated to 20. startIndex
                    // goes back to 0 so the single and serial pickers begin at the first device.
                    startIndex = 0;
                    // An m_PatrolTimes setting of -1 runs until the patrol is stopped. Any other
                    // value runs that many rounds, compared with the static m_PatrolTimes, which
                    // counts completed rounds.
                    while (patrolModeData.m_PatrolTimes == -1 || m_PatrolTimes < patrolModeData.m_PatrolTimes)
                    {
                        // Announces the upcoming round as a 1-based number.
                        EventMgr.TriggerEvent(EventId.NotifyPatrolTimes, m_PatrolTimes + 1);

                        //  直接播放模式，直接播放不休眠，先清理小屏后，再打开下一屏，每屏休眠15s
                        if (!IsPlayPatroling)
                            break;

                        // Each round first resets the status of unlocked blocks and closes them,
                        // passing true so locked blocks keep playing. It then clears the TV-wall
                        // blocks when the origin is 1 and waits a second before opening new
                        // devices.
                        ReSetStatus();
                        StopAllPlaying(true);
                        StopAllPlayingTv(patrolModeData, true);
                        Thread.Sleep(1000);

                        // Checked again because EndPatrolMode may clear the flag during the
                        // one-second sleep.
                        if (!IsPlayPatroling)
                            break;

                        // Opens this round's devices. Sleeps between opens happen inside this
                        // call, so the interval countdown below starts only after every open has
                        // been issued.
                        StartPlayPatrolData(patrolModeData);

                        // Counts one-second ticks. Because the loop also tests the flag, ending a
                        // patrol is noticed within about a second instead of after the full
                        // interval.
                        int time = 0;
                        //当未超过轮巡时间，一直休眠
                        while (IsPlayPatroling)
                        {
                            if (time >= overMillisec)
                                break;

                            Thread.Sleep(1000);
                            time++;
                        }

                        //停止标志为真时，一直休眠(等待停止标志为否)
                        while (IsPlayPatroling)
                        {
                            // Pause is honoured only after the interval has run out. While
                            // IsStopPlayPatrol stays true, the current devices stay on screen and
                            // the flag is polled every 200 ms, and ending the patrol still breaks
                            // out.
                            if (!IsStopPlayPatrol)
                                break;

                            Thread.Sleep(200);
                        }

                        // Before the next round, every device just played is reported as waiting
                        // again and the round count goes up. That count moves the rotation in the
                        // parallel and wall pickers.
                        if (!IsPlayPatroling) break;

                        //设置轮巡信令播放设备标识提示
                        SetPrePlayDeviceDataStatus(obj);
                        //设置轮巡次数
                        m_PatrolTimes++;
                    }

                    // If the loop used up its rounds with the flag still set, the patrol closes
                    // itself here. A cleared flag means EndPatrolMode has already run.
                    if (IsPlayPatroling)
                        EndPatrolMode(patrolModeData);

                    //  执行轮巡模式完成后，系统
                    IsPlayPatroling = false;
                    // Setting the origin back to 0 sends later LiveControl calls down the local
                    // play path.
                    PatrolOrigin = 0;
                });
            }
            catch (Exception ex)
            {
                // Only failures that reach this handler land here. It returns the running flag and
                // origin to idle and logs the full exception.
                IsPlayPatroling = false;
                PatrolOrigin = 0;
                LogHelper.WriteLog("直播轮巡异常：" + ex.ToString());
            }

        }

        /// <summary>
        /// 暂停直播轮巡模式
        /// </summary>
        /// <param name="obj">设备组名</param>
        public static void StopPatrolMode(object obj)
        {
            try
            {
                // Only raises the pause flag. The running loop honours it once its current
                // interval has elapsed, and the devices on screen keep playing.
                IsStopPlayPatrol = true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("暂停轮巡发生异常：" + ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// 关闭直播轮巡模式
        /// </summary>
        /// <param name="obj">设备组名</param>
        public static void EndPatrolMode(object obj)
        {
            // Cleared first so the patrol loop, the open loop in StartPlayPatrolData and the
            // buffering wait in LiveControl all stop at their next check.
            IsPlayPatroling = false;
            try
            {
                //取消播报时关闭播放事件
                SquaredAction.NotifyPlayingStatusHandler = null;
                // Logs how many rounds finished before the counter is set back to zero.
                LogHelper.WriteLog(string.Format("停止轮巡线程！共轮巡{0}次", m_PatrolTimes), LogType.ERROR);
                m_PatrolTimes = 0;
                ReSetStatus();
                //云眼直播控件停止播放任务
                //休眠300毫秒发送关闭命令
                Thread.Sleep(300);
                // Passing false closes every block, locked ones included, and clears their lock
                // flag. The 300 ms sleep just before gives in-flight opens time before the close
                // commands go out.
                StopAllPlaying(false);

                PatrolModeData patrolModeData = obj as PatrolModeData;

                // Records when the patrol ended.
                patrolModeData.endTime = System.DateTime.Now;
                // For a TV-wall patrol this stops the wall blocks and clears their patrol marks,
                // passing false as the patrol state. Both calls return at once for other origins.
                StopAllPlayingTv(patrolModeData);
                SetPatrolStatusTv(patrolModeData);

                // Tells listeners the patrol stopped, passing the screen count, and asks for the
                // patrol controls to be hidden.
                EventMgr.TriggerEvent(EventId.NotifyLiveToStopPatrol, patrolModeData.m_SquaredNum);
                EventMgr.TriggerEvent(EventId.NotifyHiddenPatrolControl, obj);

                // The remembered group of each player block is cleared so the next parallel patrol
                // does not put groups back into their old blocks. The collection is copied to an
                // array before the loop.
                VlcPlayerBlockItemVM[] array = MultiLivePlayersCtr.VlcPlayerBlockItems.ToArray();
                foreach (var item in array)
                {
                    if (!string.IsNullOrWhiteSpace(item?.LastGroupUid))
                    {
                        item.LastGroupUid = null;
                    }
                }

                // On the TV wall page, living blocks are stopped as well and the current TV's
                // windows are released.
                if (PageHelper.IsPage("TvWallCtrl"))
                {
                    //停止前端播放
                    MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAllLivingBlock();
                    //释放窗口播放
                    TvManagerRemoteService.Instance.BatchReleaseAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);
                }
            }
            catch (Exception ex)
            {
                // Even when teardown fails partway, the running flag stays false so the patrol
                // loop exits.
                IsPlayPatroling = false;
                LogHelper.WriteLog("停止轮巡发生异常：" + ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// 恢复直播轮巡模式
        /// </summary>
        /// <param name="obj">设备组名</param>
        public static void ReStartPatrolMode(object obj)
        {
            try
            {
                // Clears the pause flag. The waiting loop polls it every 200 ms and then continues
                // to the next round.
                IsStopPlayPatrol = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("恢复轮巡发生异常：" + ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// 回调播放的设备状态
        /// </summary>
        /// <param name="deviceCode">设备code</param>
        /// <param name="liveMsg">播放状态</param>
        /// <param name="squaredNum">屏号</param>
        public static void SetPatrolStatus(string deviceCode, LiveMsg liveMsg, int squaredNum)
        {
            // A new item is built for every report, its status code is turned into display text,
            // and it is sent out with NotifyUpdatePatrolMyGroupData. A code outside the cases
            // below leaves Status unset.
            PatrolDeviceItem patrolDeviceItem = new PatrolDeviceItem();
            if (patrolDeviceItem != null)
            {
                patrolDeviceItem.DeviceCode = deviceCode;
                patrolDeviceItem.StatusCode = liveMsg.liveStatus;
                patrolDeviceItem.SquaredNum = squaredNum;

                switch (patrolDeviceItem.StatusCode)
                {
                    case (int)LiveStatus.LIVE_ERROR:
                        patrolDeviceItem.Status = "请求失败，即将跳过";
                        break;
                    case (int)LiveStatus.UNLIVE_ONLINE:
                        patrolDeviceItem.Status = "设备不在线，即将跳过";
                        break;
                    case (int)LiveStatus.UNLIVE_USED:
                        patrolDeviceItem.Status = "设备不可查看，即将跳过";
                        break;
                    case (int)LiveStatus.LIVE_OTHER:
                        patrolDeviceItem.Status = "等待轮巡";
                        break;
                    case (int)LiveStatus.LIVE_SUCCESS:
                        // On the preview page the 0-based screen index is shown 1-based, so index
                        // 0 reads as screen 1. On the TV wall page the living block playing this
                        // device supplies the window number and a 1-based block id. Any exception
                        // here leaves Status unset, and the event below is still raised.
                        try
                        {
                            if (PageHelper.IsPage("PreViewCtl"))
                                patrolDeviceItem.Status = "正在" + (squaredNum + 1).ToString() + "屏显示";
                            else if (PageHelper.IsPage("TvWallCtrl"))
                            {
                                var blockItem = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids()
                                    .FirstOrDefault(obj => obj.UserInfo?.uid == deviceCode);
                                if (blockItem != null)
                                {
                                    patrolDeviceItem.Status = $"正在{blockItem.DeviceFormItem.WinNumber}窗口，{blockItem.BlockGridItem.Id + 1}屏显示";
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }

            EventMgr.TriggerEvent(EventId.NotifyUpdatePatrolMyGroupData, patrolDeviceItem);
        }

        /// <summary>
        /// 停止所有屏幕的播放
        /// </summary>
        /// <param name="isPatrol"></param>
        private static void StopAllPlaying(bool isPatrol)
        {
            // With isPatrol true, locked blocks are skipped and keep playing. With false, every
            // block is unlocked and closed.
            var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in playBlocks)
            {
                //当不为轮巡消息，且锁定状态不允许关闭
                if (item.IsLock && isPatrol)
                    continue;
                item.IsLock = false;
                item.CloseView();
            }
        }
        /// <summary>
        /// 停止所有屏幕的播放
        /// </summary>
        /// <param name="patrolModeData"></param>
        private static void StopAllPlayingTv(PatrolModeData patrolModeData, bool isPatrol = false)
        {
            // Acts only for TV-wall patrols (origin 1). Type 0 stops every wall block, type 2
            // stops only the blocks of m_WinId, and type 1 does nothing here.
            if (patrolModeData.m_PatrolOrigin != 1)
                return;

            if (patrolModeData.m_PatrolType == 0)
            {
                MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAll(isPatrol);
            }
            else if (patrolModeData.m_PatrolType == 2)
            {
                MultiTvWallManager<IBlockGridItemSelector>.Instance.StopBlockByWinId(patrolModeData.m_WinId, isPatrol);
            }
        }

        /// <summary>
        /// Same origin and type rules as StopAllPlayingTv. Type 0 passes -1 to mark every window,
        /// type 2 passes the patrol window id, and isPatrol turns the mark on or off.
        /// </summary>
        private static void SetPatrolStatusTv(PatrolModeData patrolModeData, bool isPatrol = false)
        {
            if (patrolModeData.m_PatrolOrigin != 1)
                return;

            if (patrolModeData.m_PatrolType == 0)
            {
                MultiTvWallManager<IBlockGridItemSelector>.Instance.SetAllPatrol(-1, isPatrol);
            }
            else if (patrolModeData.m_PatrolType == 2)
            {
                MultiTvWallManager<IBlockGridItemSelector>.Instance.SetAllPatrol(patrolModeData.m_WinId, isPatrol);
            }
        }

        /// <summary>
        /// 重置状态
        /// </summary>
        private static void ReSetStatus()
        {
            // Locked blocks keep their state. All other blocks are reset before each round.
            var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in playBlocks)
            {
                if (item.IsLock)
                    continue;
                item.ReSetStatus();
            }
        }

        #region 获得轮巡数据

        /// <summary>
        /// 获取 单屏轮巡模式数据
        /// </summary>
        /// <returns></returns>
        private static List<CameraItemVM> GetSingleModePatrolData(object obj)
        {
            // Picks the next batch from the first group only. The batch is sized to the unlocked
            // blocks below m_SquaredNum, continues from the static startIndex and wraps around to
            // the start of the list.
            List<CameraItemVM> listData = new List<CameraItemVM>();
            //开启轮巡模式
            PatrolModeData patrolModeData = obj as PatrolModeData;

            int squaredNum = patrolModeData.m_SquaredNum;//轮巡分屏个数
            // Counts the unlocked blocks among the first m_SquaredNum. Example: 4 screens with
            // block 1 locked gives 3, so at most three devices are chosen.
            int unlockNum = 0;
            var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in playBlocks)
            {
                if (!item.IsLock && item.Id < squaredNum)
                {
                    unlockNum++;
                }
            }

            ///当分组数据集合不为空时
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                // Devices in the group's locked list are never chosen, because they stay on their
                // locked blocks.
                List<CameraItemVM> children = patrolModeData.MyGroupDataList[0].GetCanPlayChildren();
                List<CameraItemVM> lockChildren = patrolModeData.MyGroupDataList[0].GetlockCanPlayChildren();
                //1、轮巡数据获取：如果轮巡数量正好等于分屏数，则直接获取，否则向后依次获取
                //2、若轮巡不足，则首位循环
                while (startIndex < children.Count)
                {
                    // Walks forward from where the last round stopped. A device is skipped if it
                    // is locked, already chosen, or offline in online-only mode.
                    var item = children[startIndex];
                    if (patrolModeData.m_IsOnlyOnline)
                    {
                        if (item.onlineStatus && !lockChildren.Contains(item) && !listData.Contains(item))
                        {
                            listData.Add(item);
                        }
                    }
                    else
                    {
                        if (!listData.Contains(item) && !lockChildren.Contains(item))
                        {
                            listData.Add(item);
                        }
                    }
                    // Leaves startIndex on the last device taken. The else branch below then moves
                    // it one past that device.
                    if (listData.Count >= unlockNum)
                    {
                        break;
                    }
                    startIndex++;
                }
                // When the end of the list comes first, a second pass starts at 0 to fill the
                // rest. startIndex keeps counting and is wrapped below. Example: 5 devices, 4
                // blocks, startIndex 4 takes device 4, then devices 0 to 2 in the second pass,
                // leaving startIndex at 8.
                if (listData.Count < unlockNum && listData.Count < children.Count)
                {
                    for (int i = 0; i < children.Count; i++)
                    {
                        startIndex++;
                        var item = children[i];

                        if (patrolModeData.m_IsOnlyOnline)
                        {
                            if (item.onlineStatus && !lockChildren.Contains(item) && !lockChildren.Contains(item) && !listData.Contains(item))
                            {
                                listData.Add(item);
                            }
                        }
                        else
                        {
                            if (!listData.Contains(item) && !lockChildren.Contains(item))
                            {
                                listData.Add(item);
                            }
                        }

                        if (listData.Count >= unlockNum || listData.Count >= children.Count)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    startIndex++;
                }
            }
            // The wrap uses the group's full Children count, not the playable list. With 5
            // children, the 8 from the example above becomes 3.
            startIndex = startIndex % patrolModeData.MyGroupDataList[0].Children.Count();
            return listData;
        }

        /// <summary>
        /// 获取 单屏轮巡模式数据
        /// </summary>
        /// <returns></returns>
        private static List<CameraItemVM> GetWallSingleModePatrolData(object obj)
        {
            // TV-wall version of the single-group picker. The batch is sized to the wall's patrol
            // block grids, and the start point comes from the round count instead of startIndex.
            List<CameraItemVM> listData = new List<CameraItemVM>();
            //开启轮巡模式
            PatrolModeData patrolModeData = obj as PatrolModeData;

            // The number of patrol grids decides both the batch size and how far each round moves
            // on.
            var patrolList = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllPatrolBlockGrids();

            ///当分组数据集合不为空时
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                List<CameraItemVM> children = patrolModeData.MyGroupDataList[0].GetCanPlayChildren();

                // 根据循环次数跳过已播放的列表
                for (int i = (m_PatrolTimes * patrolList.Count) % children.Count; i < children.Count; ++i)
                {
                    var item = children[i];

                    if (patrolModeData.m_IsOnlyOnline)
                    {
                        if (item.onlineStatus && !listData.Contains(item))
                        {
                            listData.Add(item);
                        }
                    }
                    else
                    {
                        if (!listData.Contains(item))
                        {
                            listData.Add(item);
                        }
                    }
                    // GetPattrolData calls this only when m_PatrolOrigin is 1, so from there the
                    // batch is capped by the grid count. The m_SquaredNum cap applies to other
                    // origins.
                    if (patrolModeData.m_PatrolOrigin == 1)
                    {
                        if (listData.Count >= patrolList.Count)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (listData.Count >= patrolModeData.m_SquaredNum)
                        {
                            break;
                        }
                    }

                }
                // Fills any remaining grids from the start of the list. Duplicates are skipped, so
                // a group smaller than the grid count yields each device only once.
                if (listData.Count < patrolList.Count && listData.Count < children.Count)
                {
                    for (int i = 0; i < children.Count; i++)
                    {
                        var item = children[i];

                        if (patrolModeData.m_IsOnlyOnline)
                        {
                            if (item.onlineStatus && !listData.Contains(item))
                            {
                                listData.Add(item);
                            }
                        }
                        else
                        {
                            if (!listData.Contains(item))
                            {
                                listData.Add(item);
                            }
                        }

                        if (listData.Count >= patrolList.Count || listData.Count >= children.Count)
                        {
                            break;
                        }
                    }
                }
            }
            return listData;
        }

        /// <summary>
        /// 获取多屏同时播放轮巡数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<CameraItemVM> GetMoreParallelPatrolData(object obj)
        {
            // Takes at most one device per group and pins each group to a player block. Which
            // device a group offers moves with the round count.
            List<CameraItemVM> listData = new List<CameraItemVM>();
            PatrolModeData patrolModeData = obj as PatrolModeData;
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                int squaredNum = patrolModeData.m_SquaredNum;//轮巡分屏个数
                // Counts the unlocked blocks below m_SquaredNum. The existing check further down
                // stops adding groups once this many devices are chosen.
                int unlockNum = 0;
                var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                foreach (var item in playBlocks)
                {
                    if (!item.IsLock && item.Id < squaredNum)
                    {
                        unlockNum++;
                    }
                }

                //尝试恢复上次播放的分组
                Dictionary<string, int> ids = new Dictionary<string, int>();
                foreach (var item in playBlocks)
                {
                    if (item.Id >= squaredNum)
                        continue;
                    if (!string.IsNullOrEmpty(item.LastGroupUid))
                    {
                        ids.Add(item.LastGroupUid, item.Id);
                    }
                }

                //普通分组
                for (int i = 0; i < patrolModeData.MyGroupDataList.Count; i++)
                {
                    // In online-only mode the group's list is narrowed to online devices before
                    // one is picked.
                    List<CameraItemVM> children = patrolModeData.MyGroupDataList[i].GetCanPlayChildren();
                    //在线设备
                    if (patrolModeData.m_IsOnlyOnline == true)
                    {
                        List<CameraItemVM> listOnline = new List<CameraItemVM>();

                        foreach (var h in children)
                        {
                            if (h.onlineStatus == true)
                            {
                                listOnline.Add(h);
                            }
                        }

                        children = listOnline;
                    }
                    // A group whose devices' parentId matches a remembered group reuses that
                    // block. Otherwise it takes the block numbered like its position in
                    // MyGroupDataList.
                    var canUseItem = children.FirstOrDefault(a => ids.Keys.Contains(a.parentId));
                    int index = i;
                    if (canUseItem != null)
                    {
                        index = ids[canUseItem.parentId];
                    }

                    // Remembers this group on the chosen block for the next round. EndPatrolMode
                    // clears these marks.
                    MultiLivePlayersCtr.Current.GetPlayBlockItem(index)
                        .LastGroupUid = children[0].parentId;

                    // This local index hides the static startIndex. Round count modulo group size
                    // picks the device, so round 5 with 3 devices picks device 2.
                    int startIndex = m_PatrolTimes % children.Count;

                    // 根据循环次数跳过已播放的列表
                    if (startIndex < children.Count && !listData.Exists(p => p.id == children[startIndex].id))
                    {
                        // StartPlayPatrolData reads blockIndex for type 1 to decide which block
                        // the device opens in. A device whose id is already in the list is not
                        // added a second time.
                        children[startIndex].blockIndex = index;
                        if (patrolModeData.m_IsOnlyOnline)
                        {
                            if (children[startIndex].onlineStatus && !listData.Contains(children[startIndex]))
                            {
                                listData.Add(children[startIndex]);
                            }
                        }
                        else if (!listData.Contains(children[startIndex]))
                        {
                            listData.Add(children[startIndex]);
                        }
                    }

                    // Stops once the list reaches unlockNum. Groups after that point get no
                    // device this round.
                    if (listData.Count >= unlockNum)
                    {
                        break;
                    }
                }
            }
            return listData;
        }

        /// <summary>
        /// 获取多屏顺序播放轮巡数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<CameraItemVM> GetMoreSerialPatrolData(object obj)
        {
            // Merges the playable children of every group into one de-duplicated list and walks it
            // from the static startIndex, wrapping like the single-group picker. Locked children
            // of any group are left out.
            List<CameraItemVM> listData = new List<CameraItemVM>();
            List<CameraItemVM> deviceSumList = new List<CameraItemVM>();
            PatrolModeData patrolModeData = obj as PatrolModeData;
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                int squaredNum = patrolModeData.m_SquaredNum;//轮巡分屏个数
                int unlockNum = 0;
                var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                foreach (var item in playBlocks)
                {
                    if (!item.IsLock && item.Id < squaredNum)
                    {
                        unlockNum++;
                    }
                }
                // Adds up the full Children counts of all groups. This total, not the length of
                // the merged list, wraps startIndex at the end.
                int childrenNum = 0;
                List<CameraItemVM> lockList = new List<CameraItemVM>();
                for (int i = 0; i < patrolModeData.MyGroupDataList.Count; i++)
                {
                    List<CameraItemVM> children = patrolModeData.MyGroupDataList[i].GetCanPlayChildren();

                    // Locked children from every group are collected so the walk below can skip
                    // them.
                    var lockChildren = patrolModeData.MyGroupDataList[i].GetlockCanPlayChildren();
                    foreach (var c in lockChildren)
                    {

                        lockList.Add(c);

                    }
                    childrenNum += patrolModeData.MyGroupDataList[i].Children.Count();

                    //统计所有设备
                    if (patrolModeData.m_IsOnlyOnline == true)
                    {
                        foreach (var h in children)
                        {
                            if (h.onlineStatus == true)
                            {
                                if (!deviceSumList.Contains(h))
                                {
                                    deviceSumList.Add(h);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var h in children)
                        {
                            if (!deviceSumList.Contains(h))
                            {
                                deviceSumList.Add(h);
                            }
                        }
                    }
                }

                // Stops once the batch fills the unlocked blocks below m_SquaredNum. Otherwise a
                // second pass from index 0 fills the rest, and a device with an id already chosen
                // is skipped.
                while (startIndex < deviceSumList.Count)
                {
                    if (!listData.Exists(p => p.id == deviceSumList[startIndex].id) && !lockList.Contains(deviceSumList[startIndex]))
                    {
                        listData.Add(deviceSumList[startIndex]);
                    }

                    if (listData.Count >= unlockNum)
                    {
                        break;
                    }
                    startIndex++;
                }
                if (listData.Count < unlockNum && listData.Count < deviceSumList.Count)
                {
                    for (int i = 0; i < deviceSumList.Count; i++)
                    {
                        startIndex++;
                        if (!listData.Exists(p => p.id == deviceSumList[i].id) && !lockList.Contains(deviceSumList[i]))
                        {
                            listData.Add(deviceSumList[i]);
                        }

                        if (listData.Count >= unlockNum || listData.Count >= deviceSumList.Count)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    startIndex++;
                }
                // Example: 10 children in total and startIndex at 12 after a wrap gives 2 for the
                // next round.
                startIndex = startIndex % childrenNum;
            }
            return listData;
        }

        /// <summary>
        /// 获取多屏顺序播放轮巡数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<CameraItemVM> GetWallMoreSerialPatrolData(object obj)
        {
            // TV-wall version of the merged serial picker. It fills the wall's patrol grids from
            // all groups with no lock filtering, and its start point comes from the round count.
            List<CameraItemVM> listData = new List<CameraItemVM>();
            List<CameraItemVM> deviceSumList = new List<CameraItemVM>();
            PatrolModeData patrolModeData = obj as PatrolModeData;
            var patrolList = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllPatrolBlockGrids();
            if (patrolModeData.MyGroupDataList != null && patrolModeData.MyGroupDataList.Count > 0)
            {
                int childrenNum = 0;
                for (int i = 0; i < patrolModeData.MyGroupDataList.Count; i++)
                {
                    List<CameraItemVM> children = patrolModeData.MyGroupDataList[i].GetCanPlayChildren();

                    // The sum of the groups' full Children counts is used as the wrap modulus
                    // below.
                    childrenNum += patrolModeData.MyGroupDataList[i].Children.Count();

                    //统计所有设备
                    if (patrolModeData.m_IsOnlyOnline == true)
                    {
                        foreach (var h in children)
                        {
                            if (h.onlineStatus == true)
                            {
                                if (!deviceSumList.Contains(h))
                                {
                                    deviceSumList.Add(h);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var h in children)
                        {
                            if (!deviceSumList.Contains(h))
                            {
                                deviceSumList.Add(h);
                            }
                        }
                    }
                }


                // Example: 2 grids in round 3 with 10 children in total start at 6 % 10 = 6 in the
                // merged list.
                int startIndex = (m_PatrolTimes * patrolList.Count) % childrenNum;
                while (startIndex < deviceSumList.Count)
                {
                    if (!listData.Exists(p => p.id == deviceSumList[startIndex].id))
                    {
                        listData.Add(deviceSumList[startIndex]);
                    }

                    if (listData.Count >= patrolList.Count)
                    {
                        break;
                    }
                    startIndex++;
                }
                // If the walk reaches the end before every grid has a device, a second pass from
                // index 0 fills the rest, skipping ids already taken.
                if (listData.Count < patrolList.Count && listData.Count < deviceSumList.Count)
                {
                    for (int i = 0; i < deviceSumList.Count; i++)
                    {
                        startIndex++;
                        if (!listData.Exists(p => p.id == deviceSumList[i].id))
                        {
                            listData.Add(deviceSumList[i]);
                        }

                        if (listData.Count >= patrolList.Count || listData.Count >= deviceSumList.Count)
                        {
                            break;
                        }
                    }
                }
            }
            return listData;
        }
        #endregion

        /// <summary>
        /// 获取轮巡数据
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static List<CameraItemVM> GetPattrolData(object obj)
        {
            //开启轮巡模式
            PatrolModeData patrolModeData = obj as PatrolModeData;
            // The result is also stored in the static list so later status callbacks and
            // SetPrePlayDeviceDataStatus work on this round's devices. Type 0 uses the single
            // picker, type 1 the parallel picker for both origins, and type 2 the serial picker.
            // Any other type gives an empty list.
            m_PlayingDeviceList = new List<CameraItemVM>();
            switch (patrolModeData.m_PatrolType)
            {
                case 0:
                    if (patrolModeData.m_PatrolOrigin != 1)
                    {
                        m_PlayingDeviceList = GetSingleModePatrolData(obj);
                    }
                    else
                    {
                        m_PlayingDeviceList = GetWallSingleModePatrolData(obj);
                    }
                    break;
                case 1:
                    m_PlayingDeviceList = GetMoreParallelPatrolData(obj);
                    break;
                case 2:
                    if (patrolModeData.m_PatrolOrigin != 1)
                    {
                        m_PlayingDeviceList = GetMoreSerialPatrolData(obj);
                    }
                    else
                    {
                        m_PlayingDeviceList = GetWallMoreSerialPatrolData(obj);
                    }
                    break;
            }
            return m_PlayingDeviceList;
        }


        /// <summary>
        /// 开始轮巡播放
        /// </summary>
        /// <param name="obj"></param>
        private static void StartPlayPatrolData(object obj)
        {
            // Runs on the patrol thread, so the waits between opens leave the UI thread free;
            // LiveControl hands only the play and close calls to the UI thread.
            try
            {
                // squaredIndex is the block position for the next open. It moves up by one after
                // each device and can be moved further past locked blocks. Before any device is
                // picked, wall blocks are marked as patrolling for origin 1.
                int squaredIndex = 0;
                //开启轮巡模式
                PatrolModeData patrolModeData = obj as PatrolModeData;

                //设置大屏轮巡开启状态
                SetPatrolStatusTv(patrolModeData, true);

                //配置视频清晰度
                switch (patrolModeData.m_Definition)
                {
                    // Definition 0 sets the default resolution to BD and 1 sets HD. Any other
                    // value keeps the previous default.
                    case 0:
                        VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                        break;

                    case 1:
                        VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                        break;
                }

                //轮巡数据
                List<CameraItemVM> playingDeviceList = GetPattrolData(obj);

                //获得需要轮巡的设备列表
                string patrolledIds = "";
                // These are copied into statics because LiveControl and other code read them, not
                // the patrol settings object.
                PatrolType = patrolModeData.m_PatrolType;
                PatrolOrigin = patrolModeData.m_PatrolOrigin;
                PatrolWinId = patrolModeData.m_WinId;

                foreach (CameraItemVM itemChild in playingDeviceList)
                {
                    //当前状态不处于轮巡时则返回
                    if (!IsPlayPatroling)
                        break;

                    // 将该设备轮巡次数+1
                    var device = patrolModeData.MyGroupPatrolDevice.FirstOrDefault(t => t.DeviceCode == itemChild.id);
                    // The device's patrol count goes up each time it is opened. It is looked up by
                    // code in MyGroupPatrolDevice.
                    device.PatrolTimes = device.PatrolTimes + 1;

                    // For local patrols with type 0 or 2, squaredIndex moves past locked blocks.
                    // Example: 4 screens with blocks 0 and 1 locked go 0 to 1 to 2 and open in
                    // block 2. If every remaining block is locked, the method returns and the rest
                    // of the list is not opened.
                    if (LivePatrol.PatrolOrigin == 0)
                    {
                        switch (PatrolType)
                        {
                            case 0:
                            case 2:
                                for (int j = 0; j < patrolModeData.m_SquaredNum; j++)
                                {
                                    if (PreviewLivePlayVM.Instance.PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(squaredIndex).IsLock)
                                    {
                                        squaredIndex++;
                                        if (squaredIndex == patrolModeData.m_SquaredNum)
                                        {
                                            return;
                                        }
                                    }
                                    else break;
                                }
                                break;
                            // Type 1 uses the block the parallel picker stored on the device. If
                            // that block is locked, the method returns and the rest of the round
                            // is not opened.
                            case 1:
                                squaredIndex = itemChild.blockIndex;
                                if (PreviewLivePlayVM.Instance.PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(squaredIndex).IsLock)
                                {
                                    return;
                                }
                                break;
                        }
                    }
                    // 开闭设备视频轮巡
                    LiveControl(itemChild, squaredIndex, (int)VideoCode.PLAY_LIVE, patrolModeData.m_PullFlowType);
                    squaredIndex++;
                    patrolledIds += (itemChild.id + "，");
                    // With pull type 0 the pause between opens is a fixed number of milliseconds
                    // read from the LivePatrolSleepTime app setting. With pull type 1 the wait
                    // happens inside LiveControl.
                    if (patrolModeData.m_PullFlowType == 0)
                    {
                        Thread.Sleep(livePatrolSleepTime);
                    }
                }
                // If the patrol ended while devices were being opened, a stop command is sent for
                // each device in this round's list before returning.
                if (!IsPlayPatroling)
                {
                    foreach (CameraItemVM itemChild in playingDeviceList)
                    {
                        LiveControl(itemChild, squaredIndex, (int)VideoCode.STOP_LIVE);
                        squaredIndex++;
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打开联动直播窗口 任务报错！" + ex.ToString(), LogType.ERROR);
            }
        }

        /// <summary>
        /// 在视屏拉取之前设置所有屏幕播放设备数据状态为等待轮巡状态
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static void SetPrePlayDeviceDataStatus(object obj)
        {
            // A device's position in the list is used as its screen number. Devices with isLock
            // set are skipped, and a 50 ms pause separates the status events.
            int squaredIndex = 0;
            foreach (CameraItemVM itemChild in m_PlayingDeviceList)
            {
                // Setting the shared message to LIVE_OTHER makes SetPatrolStatus show the waiting
                // text for each device.
                liveMsg.liveStatus = (int)LiveStatus.LIVE_OTHER;
                if (!itemChild.isLock)
                {
                    SetPatrolStatus(itemChild.id, liveMsg, squaredIndex);
                }
                Thread.Sleep(50);
                squaredIndex++;
            }
        }

        /// <summary>
        /// 记录每一个屏轮巡结束时是否直接跳过播放（设备还未播放时确认设备状态）
        /// </summary>
        /// <param name="squaredIndex"></param>
        /// <param name="itemChild"></param>
        private static void MarkOverPlayDeviceData(int squaredIndex, CameraItemVM itemChild)
        {
            // Appends the device to the list kept for this screen index, creating that list on
            // first use.
            List<CameraItemVM> playingDeviceList = null;
            m_OverPlayDeviceListDict.TryGetValue(squaredIndex, out playingDeviceList);
            if (playingDeviceList != null)
            {
                m_OverPlayDeviceListDict[squaredIndex].Add(itemChild);
            }
            else
            {
                playingDeviceList = new List<CameraItemVM>();
                playingDeviceList.Add(itemChild);
                m_OverPlayDeviceListDict.Add(squaredIndex, playingDeviceList);
            }
        }

        /// <summary>
        /// 进行暂停|播放|关闭视频操作
        /// </summary>
        /// <param name="deviceItem">设备信息</param>
        /// <param name="squaredIndex">当前屏号</param>
        /// <param name="videoType">视频类型</param>
        private static void LiveControl(CameraItemVM deviceItem, int squaredIndex, int videoType, int pullType = 0)
        {
            /***
		    *  注意：RTMP为UDP传输，不支持断线重连，当其挂死或直接跳过时，必须及时释放内存空间
		    *  否则内存者积累超过3G时，程序会直接闪退
		    */
            /// 当处于轮巡状态时，不要控制直播事件
            IsCallBackLivePlay = false;

            // Packs the device, block index, play code and pull type into the request that either
            // path below uses.
            LivePlayData livePlayData = new LivePlayData();
            livePlayData.deviceItem = deviceItem;
            livePlayData.squaredIndex = squaredIndex;
            livePlayData.playCode = videoType;
            livePlayData.pullType = pullType;

            // 非播放模式下，不再使用
            if (LivePatrol.IsPlayPatroling == true && LivePatrol.PatrolOrigin != 0)
            {
                //console支持触发播放事件环境下进行
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("轮巡播放设备", () => EventMgr.TriggerEvent(EventId.NotifyLiveToPlayDevice, livePlayData));
            }
            else
            {
                CameraItemVM playDevice = livePlayData.deviceItem;
                // The device records which block it was sent to, and that block is looked up
                // before the UI call so the lambda works on a fixed block.
                playDevice.blockIndex = livePlayData.squaredIndex;
                int playCode = livePlayData.playCode;
                if (playDevice == null)
                {
                    LogHelper.WriteLog("轮巡播放对象信息为空", LogType.ERROR);
                    return;
                }
                VlcPlayerBlockItemVM vlcPlayerBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(playDevice.blockIndex);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("轮巡控制设备视频", () =>
                {
                    // Pause calls the block's VLC player, play opens the device through
                    // LivePlayHelper, and stop closes the block. Any other code does nothing.
                    switch (playCode)
                    {
                        //暂停视频推拉流
                        case (int)VideoCode.PAUS_LIVE:
                            //[2018-01-23]此时间段为暂停，为暂未处理防止报错停止闪退
                            vlcPlayerBlockItem.VlcPlayerCtl.VlcPlayer.Pause();
                            break;

                        //播放视频推拉流
                        case (int)VideoCode.PLAY_LIVE:
                            LivePlayHelper.GetInstance().OpenDevice(playDevice, false);
                            break;

                        //停止视频推拉流
                        case (int)VideoCode.STOP_LIVE:
                            //[2018-01-23]此时间段为停止播放，未注销播放事件导致系统崩溃！
                            vlcPlayerBlockItem.CloseView();
                            break;
                    }
                });
                // Pull type 1 waits only when the block already holds a uid. It polls every 10 ms
                // until the player state reaches buffering or later, which means comparing
                // PlayerState numeric values. The wait gives up after 500 polls, about 5 s, or as
                // soon as the patrol ends.
                if (1 == livePlayData.pullType)
                {
                    if (vlcPlayerBlockItem != null)
                    {
                        if (string.IsNullOrWhiteSpace(vlcPlayerBlockItem.PlayInfo?.uid))
                        {
                            //空方块不等待
                        }
                        else
                        {
                            int waitNum = 1;

                            while ((int)vlcPlayerBlockItem.m_lastPlayerState < (int)Sdk.Constants.PlayerState.buffering)
                            {
                                Thread.Sleep(10);
                                waitNum++;

                                if (waitNum > 500 || !IsPlayPatroling)
                                {
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 信令回调设置轮巡状态
        /// </summary>
        /// <param name="deviceCode">设备code</param>
        /// <param name="liveStatus">设备播放状态</param>
        private static void CallBackPlayingStatus(string deviceCode, int liveStatus)
        {
            // The status code and its text are written into the shared liveMsg through an
            // asynchronous UI call. Codes outside these cases keep the previous text.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置轮巡设备播放状态", () =>
            {
                //获取LiveStatus播放状态对象
                liveMsg.liveStatus = liveStatus;

                switch (liveMsg.liveStatus)
                {
                    case (int)LiveStatus.LIVE_ERROR:
                        liveMsg.liveMessage = "请求失败";
                        break;
                    case (int)LiveStatus.UNLIVE_ONLINE:
                        liveMsg.liveMessage = "设备不在线";
                        break;
                    case (int)LiveStatus.UNLIVE_USED:
                        liveMsg.liveMessage = "设备不可查看";
                        break;
                    case (int)LiveStatus.LIVE_OTHER:
                        liveMsg.liveMessage = "等待轮巡";
                        break;
                    case (int)LiveStatus.LIVE_SUCCESS:
                        liveMsg.liveMessage = "播放成功";
                        break;
                }
            });

            // Records that a play-status callback arrived. LiveControl clears this flag before
            // each request.
            IsCallBackLivePlay = true;//当回调有值时代表直播事件正常被回调
            // On the TV wall page the screen number is the device's position in this round's list.
            // Only the first match is reported, and nothing is reported if the device is not in
            // the list.
            if (PageHelper.IsPage("TvWallCtrl"))
            {
                for (int i = 0; i < m_PlayingDeviceList.Count; i++)
                {
                    if (deviceCode == m_PlayingDeviceList[i].id)
                    {
                        SetPatrolStatus(deviceCode, liveMsg, i);

                        break;
                    }
                }
                return;
            }

            // Otherwise the player block currently showing this device supplies the screen number.
            // A locked block's status is left unchanged, and an empty device code never matches.
            var playBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in playBlocks)
            {
                if (string.IsNullOrEmpty(deviceCode))
                    continue;
                if (item.PlayInfo?.uid == deviceCode)
                {
                    if (item.IsLock)
                    {
                        //锁定禁止修改状态
                        break;
                    }
                    SetPatrolStatus(deviceCode, liveMsg, item.Id);
                    break;
                }
            }
        }

        /***
         * 相应数据
         */

        /// <summary>
        /// 处理视频请求的回调信令
        /// </summary>
        /// <param name="pArg">回调参数</param>
        private void CallBackGatherStateInfo(object pArg)
        {
            // Expects an object array whose first element is an S_GatherStateInfo. A null argument
            // does nothing, and each call overwrites the cached value under the device status key.
            if (pArg == null)
            {
                return;
            }
            object[] recvData = pArg as object[];
            S_GatherStateInfo gatherStateInfo = recvData[0] as S_GatherStateInfo;
            object szEntString = recvData[1];

            CodingHelper.SetCache(_cacheDeviceStatusKey, gatherStateInfo);
        }

        // members carried over from LivePatrol.2.cs, a repeat of this class left out of the build
        private static void StopAllPlaying()
        {
            // Closes every player block, locked or not, without clearing the IsLock flags, unlike
            // StopAllPlaying(false).
            var allPlayBlocks = Views.MultiLivePlay.MultiLivePlayersCtr.Current.GetAllPlayBlocks();
            foreach (var item in allPlayBlocks)
            {
                item.CloseView();
            }
        }
    }
}
