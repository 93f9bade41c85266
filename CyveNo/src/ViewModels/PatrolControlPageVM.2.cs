/*
 * Runs the patrol control panel and records each finished patrol run in the database. One shared
 * instance registers its event listeners when the page loads and removes them when it closes. A
 * "show patrol" event builds the device list from the group data and starts the run. Status events
 * then update rows in that list, and the pause and end buttons drive the live patrol. When a
 * "hide" event arrives, a summary row and one detail row per device are stored in the database and
 * mirrored into in-memory lists. PatrolDeviceItem is the bindable row shown for each device.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.Views;
using CyveNo.Views.MultiLivePlay;
using static CyveNo.SaveData.SaveDataMyGroup;

namespace CyveNo.ViewModels
{
    public class PatrolControlPageVM : ViewModelBase
    {
        /// <summary>
        /// The page whose btnStopPatrol caption StopPatrolExcute reads and rewrites, because that
        /// caption doubles as the pause state.
        /// </summary>
        public PatrolControlPage win;
        /// <summary>
        /// Set once by GetInstance; later calls get this same object even when they pass a
        /// different page.
        /// </summary>
        public static PatrolControlPageVM Instance = null;
        public static readonly object lockObj = new object();
        /// <summary>
        /// Resolution saved when a patrol is shown and written back to VlcPlayerBlockItemVM when
        /// the panel is hidden, so the player returns to its earlier window mode.
        /// </summary>
        public ResolutionTypeEnum m_beforeResolutionType;
        /// <summary>
        /// Comes from the "show patrol" event payload and is passed to every LivePatrol call; its
        /// start and end times and square count feed the stored record.
        /// </summary>
        public PatrolModeData m_patrolModeData;
        /// <summary>
        /// The setter raises no change notification, so bindings to this value do not refresh by
        /// themselves; it is written through the NotifyPatrolTimes event.
        /// </summary>
        public int CurrentPatrolTimes { get => m_currentpatrolTimes; 
            set
            {
                m_currentpatrolTimes = value;
            } }

        /// <summary>
        /// Starts at 1 and is set to 0 through NotifyPatrolTimes after each finished run.
        /// </summary>
        private int m_currentpatrolTimes = 1;

        /// <summary>
        /// This one collection instance is also stored on m_patrolModeData.MyGroupPatrolDevice, so
        /// it is cleared and refilled rather than replaced.
        /// </summary>
        private ObservableCollection<PatrolDeviceItem> _patrolDeviceList = new ObservableCollection<PatrolDeviceItem>();
        /// <summary>
        /// 列表属性
        /// </summary>
        public ObservableCollection<PatrolDeviceItem> PatrolDeviceList
        {
            get
            {
                return _patrolDeviceList;
            }
            set
            {
                _patrolDeviceList = value;
                this.OnPropertyChanged<ObservableCollection<PatrolDeviceItem>>(() => this.PatrolDeviceList);
            }
        }
        private bool _isShowPatrolControl = false;
        /// <summary>
        /// 轮巡控制，名称、方向等等数据，界面状态属性
        /// </summary>
        public bool IsShowPatrolControl
        {
            get
            {
                return _isShowPatrolControl;

            }
            set
            {
                _isShowPatrolControl = value;
                this.OnPropertyChanged<bool>(() => this.IsShowPatrolControl);
            }
        }
        private bool _isShowPatrolControlDetail = false;
        /// <summary>
        /// 轮巡详情日志显示属性
        /// </summary>
        public bool IsShowPatrolControlDetail
        {
            get
            {
                return _isShowPatrolControlDetail;

            }
            set
            {
                _isShowPatrolControlDetail = value;
                this.OnPropertyChanged<bool>(() => this.IsShowPatrolControlDetail);
            }
        }
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase StopPatrolCmd { get; set; }
        public CommandBase EndPatrolCmd { get; set; }
        public CommandBase PatrolDataDetailCmd { get; set; }

        /// <summary>
        /// Only wires the commands; no events are received until Window_LoadedCommand runs
        /// AddListener.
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
        /// The lock keeps two threads from both seeing null and each creating an instance.
        /// </summary>
        public static PatrolControlPageVM GetInstance(PatrolControlPage obj)
        {
            lock (lockObj)
            {
                if (Instance == null)//判断是否已经实例化过，没有则实例化
                {
                    Instance = new PatrolControlPageVM(obj);
                }
                return Instance;
            }
        }

        /// <summary>
        ///  添加响应监听
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyUpdatePatrolMyGroupData, CallBackUpdatePatrolData);
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            EventMgr.AddListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);
            // The ready-to-end and ready-to-pause events reach the same handlers as the buttons,
            // so they behave exactly like a click, including the confirmation dialog.
            EventMgr.AddListener(EventId.NotifyPatrolReadyToEnd, EndPatrolExcute);
            EventMgr.AddListener(EventId.NotifyPatrolReadyToPause, StopPatrolExcute);
        }
        /// <summary>
        /// 移除响应监听
        /// </summary>
        private void RemoveListener()
        {
            // The same method groups as in AddListener are passed, so each removal matches the
            // handler that was added.
            EventMgr.RemoveListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.RemoveListener(EventId.NotifyUpdatePatrolMyGroupData, CallBackUpdatePatrolData);
            EventMgr.RemoveListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
            EventMgr.RemoveListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);
            EventMgr.RemoveListener(EventId.NotifyPatrolReadyToEnd, EndPatrolExcute);
            EventMgr.RemoveListener(EventId.NotifyPatrolReadyToPause, StopPatrolExcute);
        }
        /// <summary>
        /// 轮巡轮次变更
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackPatrolTimes(object pArgs)
        {
            // Unboxes the payload, so it must be a boxed int; any other type throws
            // InvalidCastException.
            CurrentPatrolTimes = (int)pArgs;
        }
        private void Window_Loaded(object obj)
        {
            // Paired with RemoveListener on closing, so a closed page stops reacting to patrol
            // events.
            AddListener();
          
        }
        private void Window_Closing(object obj)
        {
            RemoveListener();
        }

        /// <summary>
        /// 停止轮播开始轮播
        /// </summary>
        /// <param name="obj"></param>
        private void StopPatrolExcute(object obj)
        {
            // The caption is the only pause state. With "暂停轮巡" showing, the run is paused and the
            // caption becomes "恢复轮巡"; any other text resumes the run and sets it back.
            Button button = win.btnStopPatrol;
            if (button.Content.ToString() == "暂停轮巡")
            {
                LivePatrol.StopPatrolMode(m_patrolModeData);
                button.Content = "恢复轮巡";
                // Mirrors the caption onto the preview control's own pause button, so both buttons
                // always name the same next action.
                PreviewLivePlayVM.GetInstance(null).PreviewCtl.btnStopPatrol.Content = "恢复轮巡";
            }
            else
            {
                LivePatrol.ReStartPatrolMode(m_patrolModeData);
                button.Content = "暂停轮巡";
                PreviewLivePlayVM.GetInstance(null).PreviewCtl.btnStopPatrol.Content = "暂停轮巡";
            }
          

        }
        /// <summary>
        /// 结束轮播
        /// </summary>
        /// <param name="obj"></param>
        private void EndPatrolExcute(object obj)
        {
            // Only OK continues; Cancel or a null result leaves the patrol running.
            bool? result = MessageBox_Ext.Show("确认是否停止轮巡？", "提示", MessageBox_ExtButton.OKCancel);
            if (result.HasValue && result.Value)
            {
                IsShowPatrolControl = false;
                LivePatrol.IsPlayPatroling = false;
                // The IsPlayPatroling flag is cleared before LivePatrol is told to end the mode.
                LivePatrol.EndPatrolMode(m_patrolModeData);
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);
                List<string> playingDeviceList = SaveDataPlayDevice.GetPlayingDeviceList();
                // Snapshot count; every playing device gets a stop event.
                int playCount = playingDeviceList.Count();
                // 关闭正在播放的设备
                if (playCount > 0)
                {
                    // Walks the list from the back: with 3 devices, i = 0, 1, 2 gives index 2, 1,
                    // 0.
                    for(int i = 0; i < playCount; i++)
                    {
                        int index = playCount - i - 1;
                        EventMgr.TriggerEvent(EventId.NotifyStopPlaying, playingDeviceList[index]);
                    }
                }
            }

        }

        private void CallBackHiddenPatrolControl(object obj)
        {
            // All the work runs inside this action, which is handed to AsyncExecuteHelper with a
            // zero-second delay.
            Action action = () =>
            {
                IsShowPatrolControl = false;
                EventMgr.TriggerEvent(EventId.NotifyLockPreViewControl, true);
                // Called for effect only; its return value is discarded.
                MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                LivePatrol.IsPlayPatroling = false;
                // 上一次窗口模式
                VlcPlayerBlockItemVM.DefaultSettingResolution = m_beforeResolutionType;
                // Payload for NotifyPatrolEnd: message, mode data, round count and the device
                // list.
                object[] finishTips = { "轮巡结束，轮巡报告已生成" , this.m_patrolModeData, CurrentPatrolTimes, this.PatrolDeviceList };

                // 记录一次轮巡记录，自增Id，轮巡次数，轮巡设备总数，区域数，轮次开始时间，结束时间均保存进数据库
                int patrolTable = 0;
                PatrolItem patrolItem;
                // A failed insert is only printed to the console; the ID lookup below still runs
                // and takes the highest existing ID.
                try
                {
                    Dictionary<string, string> patrolData = new Dictionary<string, string>();
                    patrolData.Add("PatrolTimes", Convert.ToString(CurrentPatrolTimes));
                    patrolData.Add("UserID", Convert.ToString(DrareTra.LoginUserModel.userTableId));
                    patrolData.Add("DeviceCount", Convert.ToString(PatrolDeviceList.Count));
                    patrolData.Add("SquareCount", Convert.ToString(m_patrolModeData.m_SquaredNum));
                    // Same text format as the PatrolItem fields below, so the stored row and the
                    // in-memory item match.
                    patrolData.Add("StartTime", Convert.ToString(m_patrolModeData.startTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    patrolData.Add("EndTime", Convert.ToString(m_patrolModeData.endTime.ToString("yyyy-MM-dd HH:mm:ss")));

                    App.db.Insert("PatrolTable", patrolData);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // The new summary ID is read back as the largest ID in PatrolTable; the first
                // column of the single result row holds it.
                patrolTable = Convert.ToInt32(App.db.GetDataTable("SELECT MAX(ID) from PatrolTable;").AsEnumerable().Last()[0]);
                patrolItem = new PatrolItem();
                patrolItem.Id = patrolTable;
                patrolItem.PatrolTimes = CurrentPatrolTimes;
                patrolItem.DeviceCount = PatrolDeviceList.Count;
                patrolItem.SquareCount = m_patrolModeData.m_SquaredNum;
                patrolItem.StartTime = m_patrolModeData.startTime.ToString("yyyy-MM-dd HH:mm:ss");
                patrolItem.EndTime = m_patrolModeData.endTime.ToString("yyyy-MM-dd HH:mm:ss");

                // Index 0 keeps the newest run first in PatrolLists.
                PatrolLists.Insert(0, patrolItem);
                ObservableCollection<PatrolDetailItem> itemDetailList = new ObservableCollection<PatrolDetailItem>();
                // 记录本轮结束后，轮巡的所有记录
                // 轮巡对应Id，轮巡次数，设备名字，设备编号，设备所在组名，设备所在Id
                try
                {
                    // Each device gets its own detail row, whose ID is read back by MAX(ID) right
                    // after the insert. An exception stops the loop: devices already added stay in
                    // itemDetailList and the rest are skipped.
                    foreach ( PatrolDeviceItem item in PatrolDeviceList)
                    {
                        Dictionary<string, string> patrolDetailData = new Dictionary<string, string>();
                        patrolDetailData.Add("PatrolTimes", Convert.ToString(item.PatrolTimes));
                        patrolDetailData.Add("DeviceName", item.DeviceName.ToString());
                        patrolDetailData.Add("DeviceCode", item.DeviceCode.ToString());
                        patrolDetailData.Add("GroupId", item.GroupId.ToString());
                        patrolDetailData.Add("GroupName", item.GroupName.ToString());
                        // 新增ID，用于同个设备进行多轮轮巡之后查看的时候进行文件区分
                        patrolDetailData.Add("PatrolTableID", Convert.ToString(patrolTable));

                        App.db.Insert("PatrolDetailTable", patrolDetailData);

                        int id = Convert.ToInt32(App.db.GetDataTable("SELECT MAX(ID) from PatrolDetailTable;").AsEnumerable().Last()[0]);

                        var itemDetail = new PatrolDetailItem();
                        itemDetail.Id = id; ;
                        itemDetail.PatrolTableID = patrolTable;
                        itemDetail.PatrolTimes = item.PatrolTimes;
                        itemDetail.DeviceName = item.DeviceName.ToString();
                        itemDetail.DeviceCode = item.DeviceCode.ToString();
                        itemDetail.GroupName = item.GroupName.ToString();
                        itemDetail.GroupId = item.GroupId.ToString();
                        itemDetailList.Add(itemDetail);
                    }
                    
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // Keyed by summary ID; Dictionary.Add throws ArgumentException if that ID is
                // already a key.
                PatrolItemDictionary.Add(patrolTable, itemDetailList);
                EventMgr.TriggerEvent(EventId.NotifyPatrolEnd, finishTips);
                // Resets the round counter to 0 through the same event CallBackPatrolTimes listens
                // to.
                EventMgr.TriggerEvent(EventId.NotifyPatrolTimes, 0);
            };
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("轮巡结束", action, 0);

        }

        private void PatrolDataDetailExcute(object obj)
        {
            // The detail page gets the configured round count and the current round. The device
            // list is sent by event before ShowDialog blocks until the dialog closes.
            PatrolControlDetailPage page = new PatrolControlDetailPage(m_patrolModeData.m_PatrolTimes, CurrentPatrolTimes);
            EventMgr.TriggerEvent(EventId.NotifyMyGroupShowPatrolDetail, PatrolDeviceList);

            page.ShowDialog();
        }
 
        private void CallBacShowPatrolData(object pArgs)
        {
            m_patrolModeData = pArgs as PatrolModeData;
            // Saves the current resolution, which CallBackHiddenPatrolControl restores when the
            // run ends.
            m_beforeResolutionType = VlcPlayerBlockItemVM.DefaultSettingResolution;
            m_beforeResolutionType = VlcPlayerBlockItemVM.DefaultSettingResolution;
            ObservableCollection<CameraItemVM> cameraItemVMs = m_patrolModeData.MyGroupDataList;
            // When there are no groups, the old list contents stay and the panel is not shown, yet
            // the list is still attached and the start event still fires.
            if (cameraItemVMs!=null && cameraItemVMs.Count > 0)
            {
                // The bound collection is rebuilt on the UI thread. Each top-level entry is a
                // group and its Children are devices. Groups A with 2 devices and B with 1 give
                // rows numbered 1, 2, 3, with group fields taken from the parent.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取轮巡设备列表数据", () =>
                {
                    int number = 1;
                    PatrolDeviceList.Clear();
                    foreach (CameraItemVM cameraItemVM in cameraItemVMs)
                    {
                        foreach (CameraItemVM item in cameraItemVM.Children)
                        {
                            PatrolDeviceItem listItem = new PatrolDeviceItem();
                            listItem.Number = number++;
                            listItem.GroupName = cameraItemVM.DisplayName;
                            listItem.GroupId = cameraItemVM.id;
                            listItem.DeviceName = item.DisplayName;
                            listItem.DeviceCode = item.id;
                            // StatusCode keeps its default 0, which matches the "等待轮巡" text.
                            listItem.Status = "等待轮巡";

                            PatrolDeviceList.Add(listItem);
                        }
                    }
               
              
                IsShowPatrolControl = true;
                });
            }

            // The shared instance is attached, so rows added by the UI work appear in the mode
            // data as well.
            m_patrolModeData.MyGroupPatrolDevice = PatrolDeviceList;

            // The live patrol starts from the mode data, which now carries this device list.
            EventMgr.TriggerEvent(EventId.NotifyLiveToStartPatrol, m_patrolModeData);
        }
        /// <summary>
        /// 通过界面更新按钮数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackUpdatePatrolData(object pArgs)
        {
            // Only PatrolDeviceItem payloads are handled; a row is matched by DeviceCode, and
            // unknown codes are ignored.
            PatrolDeviceItem item = pArgs as PatrolDeviceItem;
            if (item != null)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("轮巡过程中更新设备状态", () =>
                {
                    
                    PatrolDeviceItem deviceItem = PatrolDeviceList.FirstOrDefault(t => t.DeviceCode == item.DeviceCode);
                    if (deviceItem != null)
                    {
                        // 如果是更新之前正在轮巡的设备状态
                        // 那么在设备列表内也会显示出来
                        // 删除原来轮巡的正在设备
                        if (item.StatusCode == 1)
                        {
                            // Status 1 in a square resets any other row already at 1 in that
                            // square to waiting. If device X holds square 3 and device Y arrives
                            // with code 1 for square 3, X goes back to 0 and Y takes 1.
                            PatrolDeviceItem patrolDeviceItems = PatrolDeviceList.FirstOrDefault(p => (p != deviceItem) && p.StatusCode == 1 && p.SquaredNum == item.SquaredNum);
                            if (patrolDeviceItems != null)
                            {
                                patrolDeviceItems.Status = "等待轮巡";
                                patrolDeviceItems.StatusCode = 0;
                            }

                        }
                        
                        // Copies status, code and square; the incoming PatrolTimes is not copied.
                        deviceItem.Status = item.Status;
                        deviceItem.StatusCode = item.StatusCode;
                        deviceItem.SquaredNum = item.SquaredNum;
                        Console.WriteLine("DeviceName:" + deviceItem.DeviceName + " PatrolTimes:" + deviceItem.PatrolTimes + " Status:" + deviceItem.Status); ;
                    }

                });
            }
        }
    }
    /// <summary>
    /// 轮巡设备图层绑定数据项
    /// </summary>
    public class PatrolDeviceItem : ViewModelBase
    {
        private int _Number;
        private string _GroupName;
        private string _GroupId;
        private string _DeviceName;
        private string _Status;
        private string _DeviceCode;
        private int _PatrolTimes;
        /// <summary>
        /// StatusCode and SquaredNum are plain fields without change notification; they are used
        /// only to match and reset rows, not for display.
        /// </summary>
        public int StatusCode = 0;
        public int SquaredNum = 0;
        /// <summary>
        /// 序号
        /// </summary>
        public int Number
        {
            get
            {
                return _Number;
            }
            set
            {
                // Each setter notifies unconditionally, without comparing to the old value.
                _Number = value;
                this.OnPropertyChanged<int>(() => this.Number);
            }
        }
        /// <summary>
        /// 所属组名
        /// </summary>
        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                _GroupName = value;
                this.OnPropertyChanged<string>(() => this.GroupName);
            }
        }
        /// <summary>
        /// 所述组ID
        /// </summary>
        public string GroupId
        {
            get
            {
                return _GroupId;
            }
            set
            {
                _GroupId = value;
                this.OnPropertyChanged<string>(() => this.GroupId);
            }
        }
        /// <summary>
        /// 设备名字
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                _DeviceName = value;
                this.OnPropertyChanged<string>(() => this.DeviceName);
            }
        }
        /// <summary>
        /// 轮巡状态
        /// </summary>
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                this.OnPropertyChanged<string>(() => this.Status);
            }
        }
        /// <summary>
        /// 设备code
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return _DeviceCode;
            }
            set
            {
                _DeviceCode = value;
                this.OnPropertyChanged<string>(() => this.DeviceCode);
            }
        }

        /// <summary>
        /// 轮巡轮数
        /// </summary>
        public int PatrolTimes
        {
            get
            {
                return _PatrolTimes;
            }
            set
            {
                // Each detail row written at the end of a run copies this value.
                _PatrolTimes = value;
                this.OnPropertyChanged<int>(() => this.PatrolTimes);
            }
        }
    }
}
