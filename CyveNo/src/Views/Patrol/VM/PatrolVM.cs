/*
 * Holds the selected patrol sub-tab and the side menu width, and copies each tab selection to the
 * main window's CommonBase.SelectedPatrolTab. Other view models switch the tab by raising
 * NotifySwitchPatrolDBMsg with the tab index, and the listeners added in the constructor are
 * removed when the window-closing event fires.
 */
using DrareTra.Event;
using HandyControl.Data;
using System.Windows;
using CyveNo;
using CyveNo.Event;
using DrareTra.Net;
using IModelDataHandle;
using CyveNo.Models;
using DrareTra;
using DrareTra.Helpers;
using IModelDataHandle.ResponseModel.AI;
using CyveNo.VM;
using CyveNo.ViewModels;
using HandyControl.Controls;

namespace CyveNo.Views.Patrol.VM
{
    /// <summary>
    /// AI中心VM
    /// </summary>
    public class PatrolVM : ViewModelBase
    {
        /// <summary>
        /// 当前选中的Tab页
        /// </summary>
        private int _selectedTab;
        /// <summary>
        /// 150 is the expanded width; BarStatus switches it to 40 when collapsed.
        /// </summary>
        private int _barWidth = 150;
        /// <summary>
        /// True means the side menu is collapsed.
        /// </summary>
        private bool _barStatus;
        /// <summary>
        /// Every write is copied to the main window's shared state, so other view models can
        /// compare against SelectedPatrolTab.
        /// </summary>
        public int SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                _selectedTab = value;
                // The main window's CommonBase is looked up on the first set that finds MyBase
                // null; if it still can't be found, the tab changes only locally.
                if (MyBase == null)
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;


                if (MyBase != null)
                    MyBase.SelectedPatrolTab = _selectedTab;
                this.OnPropertyChanged(() => SelectedTab);
            }

        }
        /// <summary>
        /// 侧边菜单栏宽度
        /// </summary>
        public int BarWidth
        {
            get
            {
                return _barWidth;
            }
            set
            {
                _barWidth = value;
                this.OnPropertyChanged(() => BarWidth);
            }
        }
        /// <summary>
        /// 侧边菜单栏打开关闭状态
        /// </summary>
        public bool BarStatus
        {
            get
            {
                return _barStatus;
            }
            set
            {
                // True collapses the bar to 40 and false expands it to 150; BarWidth is set first
                // and raises its own change notification.
                if (value == true)
                {
                    BarWidth = 40;
                }
                else
                {
                    BarWidth = 150;
                }
                _barStatus = value;
                this.OnPropertyChanged(() => BarStatus);
            }
        }
        /// <summary>
        /// Listeners are added here, not on load, so they last until the window-closing event.
        /// </summary>
        public PatrolVM()
        {
            //注册切换至本界面Tab消息
            EventMgr.AddListener(
                EventId.NotifySwitchPatrolDBMsg, NotifySwitchTabCallBack);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// Removes both listeners, including itself, so it runs once.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifySwitchPatrolDBMsg, NotifySwitchTabCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        ///消息通知切换Tab
        /// </summary>
        private void NotifySwitchTabCallBack(object pArg)
        {
            // The event argument must be a boxed int; a null or a value of another type makes this
            // cast throw.
            SelectedTab = (int)pArg;
        }
    }
}
