/*
 * Drives a patrol report window. It shows the configured and current patrol round counts and the
 * patrol time span, and fills a device list that arrives through an event. The constructor
 * subscribes to two events and Window_Closing unsubscribes them, so the view must raise its
 * closing command to release the handlers. Device items are not added in one batch: AddItem
 * appends one item per background dispatcher pass and re-queues itself until the source collection
 * is used up. A round count of zero from NotifyPatrolTimes closes the window stored by
 * Window_Loaded.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Views.VideoPatrolPage;

using System.Windows;
using System.Windows.Threading;
using CyveNo.Device;

namespace CyveNo.ViewModels
{
    public class PatrolReportVM : ViewModelBase
    {
        private Window window;
        /// <summary>
        /// -1 stands for unlimited rounds; Window_Loaded turns it into the "无限" text and any other
        /// value into its digits.
        /// </summary>
        private int m_PatrolTimes = -1;
        private int m_SquareCount = -1;
        private int m_DeviceListCount = -1;
        /// <summary>
        /// Index of the next source item for AddItem; it carries the position from one dispatcher
        /// pass to the next.
        /// </summary>
        private int m_patrolDeviceItemsCount = 0;
        public int PatrolTimes
        {
            get { return m_PatrolTimes; }
            set { m_PatrolTimes = value; }
        }
        public int SquareCount
        {
            get { return m_SquareCount; }
            set { m_SquareCount = value; }
        }
        public int DeviceListCount
        {
            get { return m_DeviceListCount; }
            set { m_DeviceListCount = value; }
        }

        private string m_patrolTimesStr = "无限";
        public string PatrolTimesStr
        {
            get
            {
                return m_patrolTimesStr;
            }
            set
            {
                m_patrolTimesStr = value;
                OnPropertyChanged(() => PatrolTimesStr);
            }
        }

        private string m_currentPatrolTimesStr = "1";
        public string CurrentPatrolTimesStr
        {
            get
            {
                return m_currentPatrolTimesStr;
            }
            set
            {
                m_currentPatrolTimesStr = value;
                OnPropertyChanged(() => CurrentPatrolTimesStr);
            }
        }
        /// <summary>
        /// Both time fields start as the current time and are overwritten by the constructor with
        /// the patrol's start and end.
        /// </summary>
        private string m_StartTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
        public string StartTime
        {
            get
            {
                return m_StartTime;
            }
            set
            {
                m_StartTime = value;
                OnPropertyChanged(() => StartTime);
            }
        }
        private string m_EndTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
        public string EndTime
        {
            get
            {
                return m_EndTime;
            }
            set
            {
                m_EndTime = value;
                OnPropertyChanged(() => EndTime);
            }
        }

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase PatrolDataDetailCmd { get; set; }

        private ObservableCollection<PatrolDeviceItem> _patrolDeviceList = new ObservableCollection<PatrolDeviceItem>();
        public ObservableCollection<PatrolDeviceItem> PatrolDeviceList
        {
            get
            {
                return _patrolDeviceList;
            }
            set
            {
                _patrolDeviceList = value;
                OnPropertyChanged(() => PatrolDeviceList);
            }
        }
        PatrolReportWindow uc_PatrolControlDetailPage;
        /// <summary>
        /// BeginInvoke with an argument needs a delegate whose signature matches AddItem, which is
        /// what this type supplies.
        /// </summary>
        private delegate void AddItemDelegate(ObservableCollection<PatrolDeviceItem> patrolDeviceItems);
        public PatrolReportVM(PatrolModeData patrolModeData, int currentPatrolTimes)
        {
            // Listeners are registered at construction, before Window_Loaded has stored the
            // window.
            AddListener();
            Window_LoadedCommand = new CommandBase(Window_Loaded);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PatrolDataDetailCmd = new CommandBase(PatrolDataDetailExcute);

            PatrolTimes = patrolModeData.m_PatrolTimes;
            CurrentPatrolTimesStr = currentPatrolTimes.ToString();
            SquareCount = patrolModeData.m_SquaredNum;

            StartTime = patrolModeData.startTime.ToString("yyyy年MM月dd日 HH:mm");
            EndTime = patrolModeData.endTime.ToString("yyyy年MM月dd日 HH:mm");
        }
        private void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrolDetail, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);
        }
        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyMyGroupShowPatrolDetail, CallBacShowPatrolData);
            EventMgr.RemoveListener(EventId.NotifyPatrolTimes, CallBackPatrolTimes);
        }
        /// <summary>
        /// 窗口加载完成，初始化轮巡次数显示
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Loaded(object obj)
        {
            // The command parameter is expected to be the window itself; the "as" casts leave both
            // fields null for anything else.
            window = obj as Window;
            PatrolDeviceList.Clear();
            uc_PatrolControlDetailPage = obj as PatrolReportWindow;
            if (PatrolTimes == -1)
            {
                PatrolTimesStr = "无限";
            }
            else
            {
                PatrolTimesStr = PatrolTimes.ToString();
            }
        }
        private void Window_Closing(object obj)
        {
            // Pairs with AddListener in the constructor; without it both handlers stay registered
            // with the event manager after the window closes.
            RemoveListener();
        }
        /// <summary>
        /// 点击关闭详细轮巡数据按钮
        /// </summary>
        /// <param name="obj"></param>
        private void PatrolDataDetailExcute(object obj)
        {
           window.Close();
        }

        /// <summary>
        /// 渲染展示数据
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBacShowPatrolData(object pArgs)
        {
            ObservableCollection<PatrolDeviceItem> patrolDeviceItems = pArgs as ObservableCollection<PatrolDeviceItem>;
            // Only the count is taken right away; the items are copied into PatrolDeviceList
            // later, one per background pass.
            DeviceListCount = patrolDeviceItems.Count;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(AddItem), patrolDeviceItems);
        }
        /// <summary>
        /// 收到根据轮巡的方针及设备个数展示有几次轮巡
        /// 如果是0次，则将轮巡播放界面关闭
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackPatrolTimes(object pArgs)
        {
            // The payload is unboxed to int, so it must be a boxed int; 0 means no rounds remain.
            if ((int)pArgs == 0)
            {
                // The close is queued on the UI thread at background priority instead of running
                // inline in the event callback.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭详细轮巡数据", () =>
                {
                    window.Close();
                }, DispatcherPriority.Background);
            }
            else
            {
                // Any non-zero value is shown as the current round.
                CurrentPatrolTimesStr = pArgs.ToString();
            }
        }
        private void AddItem(ObservableCollection<PatrolDeviceItem> PatrolDeviceListOld)
        {
            // Each call appends at most one item and then re-queues itself, so rendering and input
            // can run between additions. For example, with a three-item source and the index at 0,
            // passes one to three add items 0, 1 and 2, and the fourth pass finds the index equal
            // to Count and stops.
            if (PatrolDeviceListOld != null && PatrolDeviceListOld.Count > 0)
            {
                if (m_patrolDeviceItemsCount < PatrolDeviceListOld.Count)
                {
                    PatrolDeviceList.Add(PatrolDeviceListOld[m_patrolDeviceItemsCount]);
                    m_patrolDeviceItemsCount++;
                    // The same source collection is passed again, so the chain keeps reading from
                    // it and not from PatrolDeviceList.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(AddItem), PatrolDeviceListOld);
                }
            }
        }
    }
}
