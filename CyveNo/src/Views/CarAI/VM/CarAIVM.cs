/*
 * Holds the car AI view's selected tab and side-bar width, and copies the tab into the main
 * window's shared state. Listeners added in the constructor let a NotifySwitchCarDBMsg event
 * switch tabs, and both are removed when WindowCloing fires.
 */
using System.Linq.Expressions;
using System.Windows;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.CarAI.VM
{
    public class CarAIVM : ViewModelBase
    {
        private int _selectedTab;
        /// <summary>
        /// Setting the tab also writes it to MyBase.SelectedCarAITab, and MyBase is looked up once
        /// and then reused.
        /// </summary>
        public int SelectedTab
        {
            get { return _selectedTab; }
            set
            {

                _selectedTab = value;
                if (MyBase == null)
                {

                    // The main window's shared state is looked up on first use; if the cast or
                    // DataContext gives null, the tab is not copied.
                    MyBase = ((Application.Current.MainWindow as RalleRel).DataContext as MainWindowVM)
                        ?.CommonBase;
                }


                if (MyBase != null)
                    MyBase.SelectedCarAITab = _selectedTab;
                OnPropertyChanged(() => SelectedTab);
            }
        }
        private int _barWidth = 150;
        public int BarWidth
        {
            get { return _barWidth; }
            set { _barWidth = value; OnPropertyChanged(() => BarWidth); }
        }

        private bool _barStatus;

        /// <summary>
        /// True collapses the bar to width 40, and false restores 150, which is also the starting
        /// width; BarWidth is updated before BarStatus raises its own notification.
        /// </summary>
        public bool BarStatus
        {
            get
            {
                return _barStatus;
            }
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
                _barStatus = value; OnPropertyChanged(() => BarStatus);
            }
        }


        public CarAIVM()
        {
            EventMgr.AddListener(CyveNo.Event.EventId.NotifySwitchCarDBMsg, NotifySwitchTabCallBack);
            EventMgr.AddListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
        }

        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(CyveNo.Event.EventId.NotifySwitchCarDBMsg, NotifySwitchTabCallBack);
            EventMgr.RemoveListener(CyveNo.Event.EventId.WindowCloing, WindowCloing);
        }

        private void NotifySwitchTabCallBack(object pArg)
        {
            // The event argument must be a boxed int; any other type makes this cast throw.
            SelectedTab = (int)pArg;
        }

    }
}
