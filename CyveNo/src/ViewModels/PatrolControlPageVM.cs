/*
 * The view model behind the patrol control panel: it starts a patrol run when a group-show event
 * arrives, keeps a status row for each patrolled device, lets the user pause, resume or end the
 * run, and saves a finished run into PatrolTable and PatrolDetailTable. One shared instance is
 * built through GetInstance. Its event subscriptions are added by the Loaded command and removed
 * by the Closing command, so event callbacks only reach it between the two. m_patrolModeData, set
 * when a run starts, is the state that the pause, end, finish, lock and report paths all read, so
 * those paths expect a run to have been started first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.SaveData;
using static CyveNo.Device.PatrolMgr;
using CyveNo.Live;
using CyveNo.VM;
using CyveNo.Views;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.ViewModels
{

    
    /// <summary>
    /// Panel state and commands for one patrol run at a time; list changes are pushed to the UI
    /// thread through AsyncExecuteUIHelper.
    /// </summary>
    public class PatrolControlPageVM : ViewModelBase
    {
        /// <summary>
        /// Public and writable; once set, every later GetInstance call returns it and ignores the
        /// page it is given.
        /// </summary>
        public static PatrolControlPageVM Instance = null;

            /// <summary>
            /// Guards the null check and the construction in GetInstance, so two threads cannot
            /// each build an instance.
            /// </summary>
            public static readonly object lockObj = new object();

            /// <summary>
            /// StopPatrolExcute reads and rewrites this page's btnStopPatrol caption, which is how
            /// it tells pause from resume.
            /// </summary>
            public PatrolControlPage win;

            /// <summary>
            /// The default resolution saved when a run starts and restored when the run's report is
            /// written, because a start from the preview page overwrites that default.
            /// </summary>
            public ResolutionTypeEnum m_beforeResolutionType;

            /// <summary>
            /// The current run's settings, groups and times; it stays null until the first
            /// NotifyMyGroupShowPatrol event.
            /// </summary>
            public PatrolModeData m_patrolModeData;

            private bool _isShowPatrolControl;

            private bool _isShowPatrolControlDetail;

        /// <summary>
        /// Starts at 1 and is then overwritten by NotifyPatrolTimes events, which the report path
        /// itself raises with 0 once it has saved a run.
        /// </summary>
        private int m_currentpatrolTimes = 1;

            public int CurrentPatrolTimes
            {
                get { return m_currentpatrolTimes; }
                set { m_currentpatrolTimes = value; }
            }

        public CommandBase Window_LoadedCommand { get; set; }

        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase StopPatrolCmd { get; set; }

        public CommandBase EndPatrolCmd { get; set; }

        public CommandBase PatrolDataDetailCmd { get; set; }

        /// <summary>
        /// Only wires each command to its handler; listeners are added later, when
        /// Window_LoadedCommand runs.
        /// </summary>
        public PatrolControlPageVM(PatrolControlPage obj)
        {
            win = obj;

            Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);

            StopPatrolCmd = new CommandBase(StopPatrolExcute, null);
            EndPatrolCmd = new CommandBase(EndPatrolExcute, null);
            PatrolDataDetailCmd = new CommandBase(PatrolDataDetailExcute, null);
        }

        /// <summary>
        /// 单例唯一实现
        /// </summary>
        /// <returns></returns>
        public static PatrolControlPageVM GetInstance(PatrolControlPage obj)
        {
            lock (lockObj)
            {
                if (Instance == null)
                {
                    // Only the first caller's page is kept; a page passed in by any later call is
                    // ignored.
                    Instance = new PatrolControlPageVM(obj);
                }

                return Instance;
            }
        }

        /// <summary>
        /// The pause, end and finish events reuse the button handlers, so an end request from an
        /// event also shows the confirmation prompt.
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyUpdatePatrolMyGroupData, CallBackUpdatePatrolData);
            
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);

            //轮巡当前次数
            EventMgr.AddListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);

            //轮巡结束
            EventMgr.AddListener(EventId.NotifyPatrolReadyToEnd, EndPatrolExcute);
            //轮巡暂停
            EventMgr.AddListener(EventId.NotifyPatrolReadyToPause, StopPatrolExcute);
            //轮巡完毕
            EventMgr.AddListener(EventId.NotifyPatrolReadyToFinish, FinishPatrolExcute);

            // Lock changes arrive as an object[] of type code, flag and uid, which LockExcute
            // unpacks.
            EventMgr.AddListener(EventId.NotifyLockChanged, LockExcute);
        }

        /// <summary>
        /// Mirrors AddListener handler for handler; it runs when the window closes so a closed page
        /// stops reacting to patrol events.
        /// </summary>
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.RemoveListener(EventId.NotifyUpdatePatrolMyGroupData, CallBackUpdatePatrolData);
            
            EventMgr.RemoveListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);

            //轮巡当前次数
            EventMgr.RemoveListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);

            //轮巡结束
            EventMgr.RemoveListener(EventId.NotifyPatrolReadyToEnd, EndPatrolExcute);
            //轮巡暂停
            EventMgr.RemoveListener(EventId.NotifyPatrolReadyToPause, StopPatrolExcute);
            //轮巡完毕
            EventMgr.RemoveListener(EventId.NotifyPatrolReadyToFinish, FinishPatrolExcute);

            EventMgr.RemoveListener(EventId.NotifyLockChanged, LockExcute);
        }


        /// <summary>
        /// 轮巡锁定
        /// </summary>
        /// <param name="obj"></param>
        public void LockExcute(object obj)
        {
            // The payload must be an object[] with at least three items: a type code string, a
            // value Convert.ToBoolean accepts, and a device uid; a shorter array or another
            // payload type throws here.
            object[] array = (obj) as object[];
            string type = array[0] as string;
            bool isLock = Convert.ToBoolean(array[1]);
            string uid = array[2] as string;
            //0视频墙分组,1实时视频，2本地视频，3分享给我的视频，4我分享的视频,5本地视频通道，6分享给我的通道 7回放分组
            if (type == "1")
            {
                // Type "1" changes only the device list's selected item, and only when one is
                // selected.
                if (DeviceListVM.GetInstance().SelectItem!=null)
                {
                    DeviceListVM.GetInstance().SelectItem.isLock = isLock;
                }
                
            }
            else if (type == "2" || type == "6")
            {
                // Types "2" and "6" change the cascade list's selected item instead.
                if (CascadeListVM.GetInstance().SelectItem != null)
                {
                    CascadeListVM.GetInstance().SelectItem.isLock = isLock;
                }
            }
            else
            {
                // Every other code, including "0" and "7", sets the group tree selection and also
                // updates the matching device inside the running patrol's groups.
                if (GroupsTreeVM.GetInstance().SelectItem != null)
                {
                    GroupsTreeVM.GetInstance().SelectItem.isLock = isLock;
                }

                if (m_patrolModeData != null && m_patrolModeData.MyGroupDataList != null && m_patrolModeData.MyGroupDataList.Count > 0)
                {
                    foreach (CameraItemVM childItem in m_patrolModeData.MyGroupDataList)
                    {
                        // Only the direct children of each group are searched by id, and each
                        // group's match gets the flag, so a device listed in two groups is updated
                        // in both.
                        CameraItemVM item = childItem.Children.FirstOrDefault(p => p.id == uid);
                        if (item != null)
                        {
                            item.isLock = isLock;
                        }
                    }
                }
            }
        }


        private void CallBackPatrolTimes(object pArgs)
        {
            // The payload must be a boxed int, or the cast throws.
            CurrentPatrolTimes = (int)pArgs;
                }


        private void Window_Loaded(object obj)
        {
            // Subscriptions begin only when the page loads, so events raised before that are not
            // seen here.
            AddListener();
        }

        private void Window_Closing(object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// 停止轮巡
        /// </summary>
        /// <param name="obj"></param>
        private void StopPatrolExcute(object obj)
        {
            // The caption is the only pause state kept here: the pause text means the run is
            // playing, and any other caption is taken as paused.
            var item = win.btnStopPatrol;
            if (item.Content.ToString() == "暂停轮巡")
            {
                // Pauses the run, then switches both this button and the preview control's button
                // to the resume caption so the two stay in step.
                LivePatrol.StopPatrolMode(m_patrolModeData);

                item.Content = "恢复轮巡";

                //卡口联动
                PreviewLivePlayVM.Instance.PreviewCtl.btnStopPatrol.Content = "恢复轮巡";
            }
            else
            {
                // Resumes the run and puts the pause caption back on both buttons.
                LivePatrol.ReStartPatrolMode(m_patrolModeData);
                item.Content = "暂停轮巡";

                //卡口联动
                PreviewLivePlayVM.Instance.PreviewCtl.btnStopPatrol.Content = "暂停轮巡";
            }
        }

        /// <summary>
        /// 结束轮巡
        /// </summary>
        /// <param name="obj"></param>
        private void EndPatrolExcute(object obj)
        {
            // Ends the run only on a confirmed dialog; a null or false result leaves it running.
            var result = MessageBox_Ext.Show("确认是否停止轮巡？", "提示", MessageBox_ExtButton.OKCancel);
            if (result != null && (bool)result)
            {
                {
                    IsShowPatrolControl = false;
                    // Clearing the flag before EndPatrolMode makes a later finish event skip its
                    // own teardown of the same run.
                    LivePatrol.IsPlayPatroling = false;
                    LivePatrol.EndPatrolMode(m_patrolModeData);

                    //结束轮巡-解锁
                    EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);

                    //结束轮巡-直接关掉正在播放的设备
                    var lstPlayDevices = SaveDataPlayDevice.GetPlayingDeviceList();
                    // Every player still listed is stopped, not only the ones the patrol opened.
                    var playCount = lstPlayDevices.Count();
                    if (playCount > 0)
                    {
                        for (int i = 0; i < playCount; i++)
                        {
                            // Walks the list from its end; with three players, indexes 2, 1 and 0
                            // are sent in that order.
                            var currentIndex = playCount - i - 1;
                            EventMgr.TriggerEvent(EventId.NotifyStopPlaying, lstPlayDevices[currentIndex]);
                        }
                    }




                }

            }


        }



        /// <summary>
        /// The same teardown as EndPatrolExcute but without a prompt, and only while a run is still
        /// flagged as playing, so a run the user already ended is not torn down a second time.
        /// </summary>
        public void FinishPatrolExcute(object obj)
        {
            if (LivePatrol.IsPlayPatroling)
            {
                IsShowPatrolControl = false;
                LivePatrol.IsPlayPatroling = false;
                LivePatrol.EndPatrolMode(m_patrolModeData);

                //结束轮巡-解锁
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);



                //结束轮巡-直接关掉正在播放的设备
                var lstPlayDevices = SaveDataPlayDevice.GetPlayingDeviceList();
                var playCount = lstPlayDevices.Count();
                if (playCount > 0)
                {
                    for (int i = 0; i < playCount; i++)
                    {
                        var currentIndex = playCount - i - 1;
                        EventMgr.TriggerEvent(EventId.NotifyStopPlaying, lstPlayDevices[currentIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏轮巡控制
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackHiddenPatrolControl(object obj)
        {
            // All of the work runs inside AsyncExecuteWaitForSeconds: hide the panel, unlock the
            // preview controls, restore the resolution, store the run and its device rows, then
            // raise NotifyPatrolEnd and reset the loop count.
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("轮巡结束", () =>
            {
                IsShowPatrolControl = false;
                //窗口按钮-解锁
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);

                //更新轮巡设备状态
                MultiLivePlayersCtr.Current.GetAllPlayBlocks();

                LivePatrol.IsPlayPatroling = false;

                //还原轮巡默认清晰度
                VlcPlayerBlockItemVM.DefaultSettingResolution = m_beforeResolutionType;

                var message = "轮巡结束，轮巡报告已生成";

                // Built before the database writes, so listeners get the message, the run data,
                // the loop count and the device list even if the writes fail.
                var patrolEndArgs = new object[] { message, m_patrolModeData, CurrentPatrolTimes, PatrolDeviceList };

                //轮巡历史表
                try
                {
                    // One summary row per run; the dictionary keys are the PatrolTable column
                    // names.
                    Dictionary<string, string> PatrolParamDictionary = new Dictionary<string, string>();
                    PatrolParamDictionary.Add("PatrolTimes", CurrentPatrolTimes.ToString());//轮巡次数
                    PatrolParamDictionary.Add("UserID", LoginUserModel.userTableId.ToString());//登录的用户Id
                    PatrolParamDictionary.Add("DeviceCount", PatrolDeviceList.Count.ToString());//设备数量
                    PatrolParamDictionary.Add("SquareCount", m_patrolModeData.m_SquaredNum.ToString());//分屏数量
                    PatrolParamDictionary.Add("StartTime", m_patrolModeData.startTime.ToString("yyyy-MM-dd HH:mm:ss"));//开始时间
                    PatrolParamDictionary.Add("EndTime", m_patrolModeData.endTime.ToString("yyyy-MM-dd HH:mm:ss"));//结束时间
                    if(PageHelper.IsPage("TvWallCtrl"))
                    {
                        // On the TV wall page the stored mode is shifted by 3, so patrol type 1 is
                        // saved as 4, which keeps wall runs apart from preview runs.
                        PatrolParamDictionary.Add("PatrolMode", (3 + m_patrolModeData.m_PatrolType).ToString());//轮巡方式
                    }
                    else
                    {
                        PatrolParamDictionary.Add("PatrolMode", m_patrolModeData.m_PatrolType.ToString());//轮巡方式
                    }
                    PatrolParamDictionary.Add("Resolution", m_patrolModeData.m_Definition.ToString());//清晰度
                    PatrolParamDictionary.Add("PatrolInterval", m_patrolModeData.m_PatrolInterval.ToString());//轮巡间隔
                    // The online-only setting is stored as "1" or "0".
                    PatrolParamDictionary.Add("isOnline", m_patrolModeData.m_IsOnlyOnline ? "1" : "0");//是否在线
                    PatrolParamDictionary.Add("PullFlowMethod", m_patrolModeData.m_PullFlowType.ToString());//取流方式
                    PatrolParamDictionary.Add("TotalPatrolTimes", m_patrolModeData.m_PatrolTimes.ToString());//轮巡总次数
                    App.db.Insert("PatrolTable", PatrolParamDictionary);
                }
                catch (Exception ex)
                {
                    // A failed insert is only written to the console; the steps below still run.
                    Console.WriteLine(ex.Message.ToString());
                }
                // The new row's id is taken as the highest ID in PatrolTable, read from the last
                // row of the query result.
                int pId = Convert.ToInt32(App.db.GetDataTable("SELECT MAX(ID) from PatrolTable;").AsEnumerable().Last()[0]);
                PatrolItem patrolItem = new PatrolItem();
                patrolItem.Id = pId;
                patrolItem.PatrolTimes = CurrentPatrolTimes;
                patrolItem.DeviceCount = PatrolDeviceList.Count;
                patrolItem.SquareCount = m_patrolModeData.m_SquaredNum;
                patrolItem.StartTime = m_patrolModeData.startTime.ToString("yyyy-MM-dd HH:mm:ss");
                patrolItem.EndTime = m_patrolModeData.endTime.ToString("yyyy-MM-dd HH:mm:ss");
                // The newest run goes to the front of PatrolLists.
                PatrolLists.Insert(0, patrolItem);

                ObservableCollection<PatrolDetailItem> observableCollection = new ObservableCollection<PatrolDetailItem>();
                //明细表
                try
                {
                    // One detail row per listed device, linked to the summary row through
                    // PatrolTableID, with each row's own id read back as the table's highest ID
                    // right after its insert.
                    foreach (PatrolDeviceItem patrolDeviceItem in PatrolDeviceList)
                    {
                        Dictionary<string, string> PatrolDetailParamDictionary = new Dictionary<string, string>();
                        PatrolDetailParamDictionary.Add("PatrolTimes", patrolDeviceItem.PatrolTimes.ToString());//轮巡次数
                        PatrolDetailParamDictionary.Add("DeviceName", patrolDeviceItem.DeviceName.ToString());//设备名称
                        PatrolDetailParamDictionary.Add("DeviceCode", patrolDeviceItem.DeviceCode.ToString());//设备Code
                        PatrolDetailParamDictionary.Add("GroupId", patrolDeviceItem.GroupId.ToString());//分组Code
                        PatrolDetailParamDictionary.Add("GroupName", patrolDeviceItem.GroupName.ToString());//分组名称
                        PatrolDetailParamDictionary.Add("PatrolTableID", pId.ToString());//轮巡表ID
                        App.db.Insert("PatrolDetailTable", PatrolDetailParamDictionary);
                        int pdId = Convert.ToInt32(App.db.GetDataTable("SELECT MAX(ID) from PatrolDetailTable;").AsEnumerable().Last()[0]);

                        PatrolDetailItem patrolDetailItem = new PatrolDetailItem();
                        patrolDetailItem.Id = pdId;
                        patrolDetailItem.PatrolTableID = pId;
                        patrolDetailItem.PatrolTimes = patrolDeviceItem.PatrolTimes;
                        patrolDetailItem.DeviceName = patrolDeviceItem.DeviceName.ToString();
                        patrolDetailItem.DeviceCode = patrolDeviceItem.DeviceCode.ToString();
                        patrolDetailItem.GroupName = patrolDeviceItem.GroupName.ToString();
                        patrolDetailItem.GroupId = patrolDeviceItem.GroupId.ToString();
                        observableCollection.Add(patrolDetailItem);
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the loop, but rows already added stay in the collection,
                    // which is still stored below.
                    Console.WriteLine(ex.Message.ToString());
                }

                // Keyed by the summary row id; Dictionary.Add throws if that id is already a key.
                PatrolItemDictionary.Add(pId, observableCollection);

                EventMgr.TriggerEvent(EventId.NotifyPatrolEnd, patrolEndArgs);

                // Resets every loop count listener, this page's CallBackPatrolTimes included, to
                // 0.
                EventMgr.TriggerEvent(EventId.NotifyPatrolTimes, 0);
            });
        }

        /// <summary>
        /// 轮巡数据详情
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolDataDetailExcute(object obj)
        {
            // The dialog gets the run's total loop count and the current loop.
            PatrolControlDetailPage patrolControlDetailPage = new PatrolControlDetailPage(m_patrolModeData.m_PatrolTimes, CurrentPatrolTimes);

            //更新轮巡设备数据
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, PatrolDeviceList);

            patrolControlDetailPage.ShowDialog();

        }

        /// <summary>
        /// The payload must be a PatrolModeData; anything else leaves m_patrolModeData null and the
        /// member access below throws.
        /// </summary>
        private void CallBacShowPatrolData(object pArgs)
        {
            //轮巡数据
            m_patrolModeData = pArgs as PatrolModeData;

            //记录当前清晰度
            m_beforeResolutionType = VlcPlayerBlockItemVM.DefaultSettingResolution;
            m_beforeResolutionType = VlcPlayerBlockItemVM.DefaultSettingResolution;


            ObservableCollection<CameraItemVM> groupList = m_patrolModeData.MyGroupDataList;

            if (groupList != null && groupList.Count > 0)
            {
                // The device list is rebuilt on the UI thread, and the panel is shown only when
                // the run has at least one group.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取轮巡设备列表数据", () =>
                {
                    // Numbering runs across all groups and skips excluded devices without gaps;
                    // groups of 2 and 3 devices give rows 1 to 5.
                    int number = 1;
                    //清空集合
                    PatrolDeviceList.Clear();
                    foreach (CameraItemVM groupItem in groupList)
                    {
                        foreach (CameraItemVM deviceItem in groupItem.Children)
                        {
                            //轮巡设备列表去掉p2p设备
                            if (deviceItem.deviceSource != 13)
                            {
                                PatrolDeviceItem item = new PatrolDeviceItem();
                                item.Number = number++;
                                item.GroupName = groupItem.DisplayName;
                                item.GroupId = groupItem.id;
                                item.DeviceName = deviceItem.DisplayName;
                                item.DeviceCode = deviceItem.id;
                                // With online-only set, offline devices get the offline text and
                                // online ones the waiting text; without it, every device starts as
                                // waiting.
                                item.Status = m_patrolModeData.m_IsOnlyOnline ? deviceItem.onlineStatus ? "等待轮巡" : "设备不在线" : "等待轮巡";
                                PatrolDeviceList.Add(item);

                            }
                        }
                    }
                    IsShowPatrolControl = true;
                });
            }

            // The run data holds this same collection, so later status updates are visible through
            // it.
            m_patrolModeData.MyGroupPatrolDevice = PatrolDeviceList;

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("在非实时视频页面发起时，先切到实时视频页面", () =>
            {
                // The main window must be a RalleRel; its DataContext may still not be a
                // MainWindowVM, hence the null checks below.
                var mainvm = (Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
             

                var commonBase = mainvm?.CommonBase;
                if (commonBase != null)
                {
                    // Only tab 0 is moved to the live tab 1; any other selected tab stays.
                    if (commonBase.SelectedTab == (int)CommonBase.EWorkSpaceTab.WorkBenchWorkSpace)
                    {
                        commonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
                    }
                }
            });

            //记录轮巡启动时间
            m_patrolModeData.startTime = DateTime.Now;


            // Only on the preview page: every play block is closed and unlocked, the split count
            // switched, and the resolution taken from m_Definition.
            if (PageHelper.IsPage("PreViewCtl"))
            {
                var tmpList = MultiLivePlayersCtr.Current.GetAllPlayBlocks();

                foreach (var t in tmpList)
                {
                    t.CloseView();
                    t.IsLock = false;
                }

                //先切模式
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("切换分屏数量", () =>
                 {
                     //切到设置的分屏方式
                     MultiLivePlayersCtr.Current.SwitchMode(m_patrolModeData.m_SquaredNum, false);
                 });

                //设置清晰度
                switch (m_patrolModeData.m_Definition)
                {
                    // Definition 0 selects BD and 1 selects HD; any other value keeps the current
                    // default.
                    case 0:
                        VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                        break;
                    case 1:
                        VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                        break;
                    default:
                        break;
                }
            }

            //开始轮巡
            LivePatrol.Instance.StartPatrolModeNew(m_patrolModeData);

            //发送开始轮巡传递的数据
            EventMgr.TriggerEvent(EventId.NotifyLiveToStartPatrol, m_patrolModeData);
        }

        /// <summary>
        /// 更新设备状态
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackUpdatePatrolData(object pArgs)
        {
            // Payloads that are not a PatrolDeviceItem are ignored; the rest are matched to a list
            // row by DeviceCode.
            PatrolDeviceItem item = pArgs as PatrolDeviceItem;
            if (item != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("轮巡过程中更新设备状态", () =>
                    {
                        PatrolDeviceItem updateitem = PatrolDeviceList.FirstOrDefault(t => t.DeviceCode == item.DeviceCode);
                        if (updateitem != null)
                        {
                            //如果轮巡当前设备(新的维护者)和当前集合中某个轮巡设备维护者相同，则把当前部分更新到当前集合中的该设备
                            if (item.StatusCode == 1)
                            {
                                // When the update marks a device as playing, another device
                                // already marked as playing in the same screen slot is looked for.
                                PatrolDeviceItem olditem = PatrolDeviceList.FirstOrDefault(p => p!=updateitem && p.StatusCode == 1 && p.SquaredNum == item.SquaredNum);
                                if(olditem != null)
                                {
                                    // The slot is taken again from the play block whose uid is the
                                    // older device's code, and that older device's status names
                                    // the screen 1-based, so block Id 2 shows as screen 3.
                                    foreach (var playBlock in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                                    {
                                        if (!string.IsNullOrEmpty(olditem.DeviceCode))
                                        {
                                            if (playBlock.PlayInfo?.uid == olditem.DeviceCode)
                                            {
                                                item.SquaredNum = playBlock.Id;
                                                olditem.Status = "正在" + (item.SquaredNum + 1).ToString() + "屏显示";
                                                break;
                                            }
                                        }

                                    }
                                }
                            }
                            // Status, status code and slot are copied onto the list row; a code
                            // with no matching row is dropped.
                            updateitem.Status = item.Status;

                            updateitem.StatusCode = item.StatusCode;
                            updateitem.SquaredNum = item.SquaredNum;
                            Console.WriteLine("DeviceName:" + updateitem.DeviceName + " PatrolTimes:" + updateitem.PatrolTimes.ToString() + " Status:" + updateitem.Status);
                        }
                    });
            }
        }

        /// <summary>
        /// 轮巡设备列表
        /// </summary>
        public ObservableCollection<PatrolDeviceItem> PatrolDeviceList
        {
            // m_patrolModeData.MyGroupPatrolDevice holds the current instance, so replacing it
            // through this setter would leave the run data pointing at the old collection; the
            // list is cleared and refilled instead.
            get => _patrolDeviceList;
            set
            {
                _patrolDeviceList = value;
                OnPropertyChanged(() => PatrolDeviceList);
            }
        }

        private ObservableCollection<PatrolDeviceItem> _patrolDeviceList = new ObservableCollection<PatrolDeviceItem>();

        /// <summary>
        /// 显示轮巡控制
        /// </summary>
        public bool IsShowPatrolControl
        {
            // Set true after the device list is built, and false when a run is ended, finished or
            // reported.
            get => _isShowPatrolControl;
            set
            {
                _isShowPatrolControl = value;
                OnPropertyChanged(() => IsShowPatrolControl);
            }
        }

        public bool IsShowPatrolControlDetail
        {
            get => _isShowPatrolControlDetail;
            set
            {
                _isShowPatrolControlDetail = value;
                OnPropertyChanged(() => IsShowPatrolControlDetail);
            }
        }
    }
}
