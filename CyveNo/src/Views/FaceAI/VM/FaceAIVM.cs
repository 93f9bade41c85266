/*
 * View model for the face AI area. It holds the selected tab index and the width of a collapsible
 * side bar. The constructor subscribes to NotifySwitchFaceDBMsg, so any trigger of that event sets
 * SelectedFaceTab, which is then copied to the shared CommonBase when one can be found.
 */
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using System.Windows;

namespace CyveNo.Views.FaceAI.VM
{
   public class FaceAIVM : ViewModelBase
    {
        private int _selectedTab = 0;

        private bool _barStatus = false;
        private int _barWidth = 150;

        public int SelectedFaceTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                // MyBase is looked up lazily from the main window, which must be RalleRel
                // with a MainWindowVM DataContext, otherwise the cast throws or yields null.
                if (MyBase == null)
                {
                    MyBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
                }
                // If no CommonBase is found, the local tab still changes and is still notified.
                if (MyBase != null)
                    MyBase.SelectedFaceAITab = _selectedTab;
                this.OnPropertyChanged(() => this.SelectedFaceTab);
            }
        }
        public int BarWidth
        {
            get
            {
                return _barWidth;
            }
            set
            {
                _barWidth = value;
                this.OnPropertyChanged(() => this.BarWidth);
            }
        }
        public bool BarStatus
        {
            get => _barStatus;
            set
            {
                // True collapses the bar to 40 and false expands it to 150. BarWidth is assigned
                // first, so its change notification fires before the one for BarStatus.
                if (value == true)
                {
                    this.BarWidth = 40;
                }
                else
                {
                    this.BarWidth = 150;
                }
                _barStatus = value;
                this.OnPropertyChanged(() => this.BarStatus);
            }
        }
        public FaceAIVM()
        {
            this.AddListener();
        }
        public void AddListener()
        {
            EventMgr.AddListener(EventId.NotifySwitchFaceDBMsg, new EventCallBack(NotifySwitchTabCallBack)); ;
        }
        public void RemoveListen()
        {
            // A new delegate for the same method and target compares equal to the one added in
            // AddListener.
            EventMgr.RemoveListener(EventId.NotifySwitchFaceDBMsg, new EventCallBack(NotifySwitchTabCallBack));
        }
        private void NotifySwitchTabCallBack(object pArg)
        {
            // The payload must be a boxed int, otherwise the unboxing cast throws
            // InvalidCastException. For example, fmFaceConfig triggers the event with 0, which
            // selects tab 0.
            this.SelectedFaceTab = (int)pArg;
        }


    }
}
