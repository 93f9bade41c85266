/*
 * Backs the patrol report window, which shows the round limit, the current round, the start and
 * end times, and a list of patrol devices that arrives through the event bus. Both constructors
 * subscribe to two events, and those subscriptions are dropped only when the window's closing
 * command runs. The loaded command must run before any close path, because it stores the window
 * reference used by the detail command and by the round-count callback. Incoming device lists are
 * copied into PatrolDeviceList one item per dispatcher pass at background priority, so a long list
 * fills in gradually without blocking the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Controls;
using CyveNo.Device;
using CyveNo.Views.VideoPatrolPage;

namespace CyveNo.ViewModels
{
    public class PatrolReportVM : ViewModelBase
    {
        private Window window;
        /// <summary>
        /// Index of the next item to copy from the received list in AddItem. It also equals the
        /// number of items copied so far.
        /// </summary>
        private int m_patrolDeviceItemsCount = 0;


        private PatrolReportWindow uc_PatrolControlDetailPage;

        /// <summary>
        /// Window_Loaded treats -1 as no limit and shows the unlimited label for it. Any other
        /// value is shown as its number.
        /// </summary>
        private int m_PatrolTimes = -1;
        public int PatrolTimes
        {
            get { return m_PatrolTimes; }
            set { m_PatrolTimes = value; }
        }

        private int m_SquareCount = -1;
        public int SquareCount
        {
            get { return m_SquareCount; }
            set { m_SquareCount = value; }
        }

        private int m_DeviceListCount = -1;
        public int DeviceListCount
        {
            get { return m_DeviceListCount; }
            set { m_DeviceListCount = value; }
        }
        private string m_patrolTimesStr = "无限";
        /// <summary>
        /// 轮巡次数
        /// </summary>
        public string PatrolTimesStr
        {
            get { return m_patrolTimesStr; ; }
            set
            {
                m_patrolTimesStr = value;
                OnPropertyChanged(() => PatrolTimesStr);
            }
        }
        private string m_currentPatrolTimesStr = "1";
        public string CurrentPatrolTimesStr
        {
            get { return m_currentPatrolTimesStr; ; }
            set
            {
                m_currentPatrolTimesStr = value;
                OnPropertyChanged(() => CurrentPatrolTimesStr);
            }
        }

        /// <summary>
        /// Defaults to the construction time in the same format. The two-argument constructor keeps
        /// these defaults because it has no times to supply.
        /// </summary>
        private string m_StartTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
        public string StartTime
        {
            get { return m_StartTime; }
            set
            {
                m_StartTime = value;
                OnPropertyChanged(() => StartTime);
            }
        }

        private string m_EndTime = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm");
        public string EndTime
        {
            get { return m_EndTime; }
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
        /// <summary>
        /// Used when a full PatrolModeData is available. It copies the round limit, the grid count
        /// and both times, formatting the times with the same pattern as the defaults.
        /// </summary>
        public PatrolReportVM(PatrolModeData patrolModeData, int currentPatrolTimes)
        {
            AddListener();
            Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);

            PatrolDataDetailCmd = new CommandBase(PatrolDataDetailExcute, null);

            PatrolTimes = patrolModeData.m_PatrolTimes;
            CurrentPatrolTimesStr = currentPatrolTimes.ToString();
            SquareCount = patrolModeData.m_SquaredNum;

            StartTime = patrolModeData.startTime.ToString("yyyy年MM月dd日 HH:mm");
            EndTime = patrolModeData.endTime.ToString("yyyy年MM月dd日 HH:mm");
        }

        /// <summary>
        /// For the detail page of a running patrol, where only the round limit and the current
        /// round are known.
        /// </summary>
        public PatrolReportVM(int patrolTimes, int currentPatrolTimes)
        {
            AddListener();
            Window_LoadedCommand = new CommandBase(Window_Loaded, null);
            Window_ClosingCommand = new CommandBase(Window_Closing, null);

            PatrolDataDetailCmd = new CommandBase(PatrolDataDetailExcute, null);

            PatrolTimes = patrolTimes;
            CurrentPatrolTimesStr = currentPatrolTimes.ToString();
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
        /// The parameter is the window itself, stored twice: once as a plain Window for closing and
        /// once as PatrolReportWindow. Clearing PatrolDeviceList here discards anything shown
        /// before load. For example, PatrolTimes 5 shows "5", and PatrolTimes -1 shows the
        /// unlimited label.
        /// </summary>
        private void Window_Loaded(object obj)
        {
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
            RemoveListener();
        }


        #region 从查看详细平台数据

        private void PatrolDataDetailExcute(object obj)
        {
            // Relies on the reference stored by Window_Loaded, so the loaded command must have run
            // first.
            window.Close();
        }
        #endregion

        private void CallBacShowPatrolData(object pArgs)
        {
            ObservableCollection<PatrolDeviceItem> patrolDeviceListAdd = pArgs as ObservableCollection<PatrolDeviceItem>;

            // The count is taken on the calling thread, before any item has been copied into
            // PatrolDeviceList.
            DeviceListCount = patrolDeviceListAdd.Count;

            // Copying is started on the UI dispatcher, so the bound PatrolDeviceList is only
            // changed from the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(this.AddItem), patrolDeviceListAdd);
        }

        private void CallBackPatrolTimes(object pArgs)
        {
            // The argument must be a boxed int. Zero closes the window through the UI dispatcher,
            // and any other value becomes the displayed current round.
            int currentPatrolTimes = (int)pArgs;
            if (currentPatrolTimes == 0)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("关闭详细轮巡数据", () =>
                {
                    window.Close();

                }, DispatcherPriority.Background);
            }
            else
            {
                CurrentPatrolTimesStr = pArgs.ToString();
            }
        }

        private void AddItem(ObservableCollection<PatrolDeviceItem> PatrolDeviceListOld)
        {

            if (PatrolDeviceListOld != null && PatrolDeviceListOld.Count > 0
                   && m_patrolDeviceItemsCount < PatrolDeviceListOld.Count)
            {
                // With a three-item list, successive passes copy indexes 0, 1 and 2. The fourth
                // pass finds the counter equal to Count and stops without queuing again.
                PatrolDeviceList.Add(PatrolDeviceListOld[m_patrolDeviceItemsCount]);
                m_patrolDeviceItemsCount++;
                // Queuing the next item at background priority lets input and rendering run
                // between items, instead of adding the whole list in one pass.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(this.AddItem), PatrolDeviceListOld);
            }
        }


        private delegate void AddItemDelegate(ObservableCollection<PatrolDeviceItem> patrolDeviceItems);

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

    }
}
