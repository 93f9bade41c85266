/*
 * Keeps the regional-invasion view's tab selection and collapsible menu state. Tab changes are
 * copied to the main window view model's CommonBase as SelectedCarAITab. A NotifySwitchCarDBMsg
 * event sets the tab from outside. Both listeners are removed when WindowCloing fires.
 */
using System.Windows;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.RegionalInvasion.VM
{
    public class RegionalInvasionVM : ViewModelBase
    {
        /// <summary>
        /// 菜单tab
        /// </summary>
        private int _selectedTab;
        public int SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                _selectedTab = value;
                // MyBase is looked up lazily on the first tab set. The explicit cast throws
                // InvalidCastException if the main window is not a RalleRel. If its DataContext is
                // not a MainWindowVM, ?. leaves MyBase null, and the lookup is retried on the next
                // set.
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                }
                if (MyBase != null)
                    MyBase.SelectedCarAITab = _selectedTab;
                OnPropertyChanged(() => SelectedTab);
            }
        }
        /// <summary>
        /// 菜单收缩. 展开宽度
        /// </summary>
        private int _barWidth = 150;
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
        /// 菜单收缩. 展开状态
        /// </summary>
        private bool _barStatus = false;
        /// <summary>
        /// True narrows the bar to 40 and false widens it to 150. The BarWidth notice is raised
        /// before the BarStatus notice.
        /// </summary>
        public bool BarStatus
        {
            get { return _barStatus; }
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
        }

        public RegionalInvasionVM()
        {
            EventMgr.AddListener(EventId.NotifySwitchCarDBMsg, NotifySwitchTabCallBack);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);

        }

        private void WindowCloing(object obj)
        {
            //移除绑定
            EventMgr.RemoveListener(EventId.NotifySwitchCarDBMsg, NotifySwitchTabCallBack);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        private void NotifySwitchTabCallBack(object pArg)
        {
            // pArg must be a boxed int, or the unboxing cast throws. Going through the setter also
            // forwards the value and raises the change notice.
            SelectedTab = (int)pArg;
        }
    }
}
