/*
 * Holds the tab selection and sidebar width for the passenger statistics workspace. It listens for
 * NotifySwitchPassengerDBMsg to switch tabs and copies every tab change into the main window's
 * CommonBase.SelectedPatrolTab. Both listeners are removed when the window-closing event fires.
 */
using System.Windows;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.PassengerStatistics.VM
{
    public class PassengerStatisticsVM : ViewModelBase
    {
        private int _selectedTab;

        /// <summary>
        /// Finds the main window's CommonBase on first set and keeps it. If that lookup yields
        /// null, only the local value changes.
        /// </summary>
        public int SelectedTab
        {
            set
            {
                _selectedTab = value;

                if (MyBase == null)
                {
                    MainWindowVM mainWindowVM = (Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM;
                    MyBase = mainWindowVM?.CommonBase;
                }

                if (MyBase != null)
                    MyBase.SelectedPatrolTab = _selectedTab;
                OnPropertyChanged(() => SelectedTab);
            }
            get { return _selectedTab; }
        }

        private int _barWidth = 150;

        public int BarWidth
        {
            set
            {
                _barWidth = value;
                OnPropertyChanged(() => BarWidth);
            }
            get { return _barWidth; }
        }

        private bool _barStatus;

        /// <summary>
        /// true narrows the bar to width 40 and false widens it to 150; BarWidth changes before
        /// BarStatus.
        /// </summary>
        public bool BarStatus
        {
            set
            {
                if (value)
                {
                    BarWidth = 40;
                }
                else
                {
                    BarWidth = 150;
                }
                _barStatus = value;
                OnPropertyChanged(() => BarStatus);
            }
            get { return _barStatus; }
        }

        public PassengerStatisticsVM()
        {
            EventMgr.AddListener(EventId.NotifySwitchPassengerDBMsg, NotifySwitchTabCallBack);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifySwitchPassengerDBMsg, NotifySwitchTabCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// The payload must be a boxed int, as ShowAlarmMessageCallBack sends; any other type makes
        /// the cast throw.
        /// </summary>
        private void NotifySwitchTabCallBack(object pArg)
        {
            SelectedTab = (int)pArg;
        }
    }
}
