/*
 * Holds view state for the car search side bar. It tracks the selected tab, which is also pushed
 * to the main window's shared CommonBase. It also holds a collapsed or expanded flag that sets the
 * bar width. It subscribes to WindowCloing on construction and unsubscribes when that event fires.
 */
using System;
using System.Collections.Concurrent;
using CyveNo.Event;

namespace CyveNo.Views.CarSearch.VM
{
    public class CarSearchAIVM : ViewModels.ViewModelBase
    {
        public CarSearchAIVM()
        {
            DrareTra.Event.EventMgr.AddListener(Event.EventId.WindowCloing, WindowCloing);
        }

        #region 私有字段

        private int _selectedTab;

        private bool _barStatus;
        /// <summary>
        /// 150 is the expanded width, which matches _barStatus starting as false.
        /// </summary>
        private int _barWidth = 150;
        #endregion


        #region 属性
        public int SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                _selectedTab = value;
                if (MyBase == null)
                {
                    // MyBase is resolved on the first set and then cached. The cast throws if the
                    // main window is not a RalleRel, while ?. gives null when its DataContext is
                    // not a MainWindowVM.
                    MyBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
                }
                if (MyBase != null)
                    MyBase.SelectedCarSearchTab = _selectedTab;
                OnPropertyChanged(() => SelectedTab);
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public int BarWidth
        {
            get { return _barWidth; }
            set
            {
                _barWidth = value;
                OnPropertyChanged(() => BarWidth);
            }
        }

        /// <summary>
        /// true为收起
        /// false为展开
        /// </summary>
        public bool BarStatus
        {
            get
            {
                return _barStatus;
            }
            set
            {
                // The width follows from the flag: true gives 40 and false gives 150. BarWidth
                // raises its own change notification before BarStatus does.
                if (value == true)
                    BarWidth = 40;
                else
                    BarWidth = 150;
                _barStatus = value;
                OnPropertyChanged(() => BarStatus);
            }
        }
        #endregion
        private void WindowCloing(Object obj)
        {
            // The handler removes itself, so later WindowCloing events no longer reach this
            // instance.
            DrareTra.Event.EventMgr.RemoveListener(Event.EventId.WindowCloing, WindowCloing);
           
        }
    }
}
