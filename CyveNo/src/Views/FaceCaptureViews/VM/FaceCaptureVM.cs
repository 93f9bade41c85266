/*
 * View model for a collapsible side bar: setting BarStatus true narrows BarWidth to 40, and false
 * restores 150, which matches the initial width for the default false state.
 */
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Effects;
using DrareTra.Event;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceCaptureViews.VM
{
    public class FaceCaptureVM:ViewModelBase
    {
        private int _barWidth = 150;
        public int BarWidth
        {
            get {
                return _barWidth;
            }
            set {
                _barWidth = value;
                OnPropertyChanged(() => BarWidth);
            }
        }

        private bool _barStatus;

        public bool BarStatus {
            get {
                return _barStatus;
            }
            set {
                // BarWidth is set, and its change notification raised, before _barStatus changes,
                // so BarWidth listeners still see the old status.
                if (value) {
                    BarWidth = 40;
                }
                else {
                    BarWidth = 150;
                }
                _barStatus = value;
                OnPropertyChanged(() => BarStatus);
            }

        }
    }
}
