/*
 * Holds the collapsible side-menu state for the EpitomeTime view, where BarStatus sets BarWidth.
 * On creation the VM subscribes to WindowCloing, and its handler removes that same subscription
 * when the event fires.
 */
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.EpitomeTime.VM
{
    public class EpitomeTimeVM : ViewModelBase
    {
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
        /// True shrinks the bar to width 40 and false restores 150. BarWidth is set first, so its
        /// change notice goes out before the one for BarStatus.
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

        public EpitomeTimeVM()
        {
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// Removing its own listener means the handler runs at most once for this VM.
        /// </summary>
        private void WindowCloing(object obj)
        {
            //移除绑定
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }
    }
}
