/*
 * Full-screen version of the focus/zoom panel. Its plus and minus buttons register
 * MultiVlcPlayersLayer's reply handlers with EventMgr, then send the command through
 * SquaredAction. Each click is gated by a static flag for its kind, shared by all instances. The
 * click sets the flag and only other code can clear it, so further clicks of that kind are ignored
 * in the meantime. These flags are separate fields from those on FocusZoomPan, so a command
 * pending in one panel does not block the other.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Live;
using DrareTra.Actions;
using CyveNo.Views.MultiLivePlay;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle.NetData;
using IModelDataHandle;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FullScreenFocusZoomPan.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenFocusZoomPan : UserControl
    {
        /// <summary>
        /// Each flag stays true from a click until something else resets it; focus and zoom block
        /// independently.
        /// </summary>
        public static bool IsFocusControl = false;
        public static bool IsZoomControl = false;

        public bool IsFocusEnabled
        {
            set { this.brFocus.IsEnabled = value; }
        }

        public bool IsZoomEnabled
        {
            set { this.brZoom.IsEnabled = value; }
        }
        public FullScreenFocusZoomPan()
        {
            InitializeComponent();
        }

        private void FocusAddButton_Click(object sender, RoutedEventArgs e)
        {
            // Dropped, not queued, while a focus command is outstanding.
            if (IsFocusControl == false)
            {
                IsFocusControl = true;
                EventMgr.AddListener(CloudEyes.S_FocusControl._ID, MultiVlcPlayersLayer.CallBackFocusControl);
                SquaredAction.NotifyFocusControl((int)CyveNo.Live.FocusControlType.Plus, null);
            }

        }

        private void FocusMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsFocusControl == false)
            {
                IsFocusControl = true;
                EventMgr.AddListener(CloudEyes.S_FocusControl._ID, MultiVlcPlayersLayer.CallBackFocusControl);
                SquaredAction.NotifyFocusControl((int)CyveNo.Live.FocusControlType.Minus, null);
            }
        }

        private void ZoomAddButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsZoomControl == false)
            {
                IsZoomControl = true;
                EventMgr.AddListener(CloudEyes.S_ZoomControl._ID, MultiVlcPlayersLayer.CallBackZoomControl);
                SquaredAction.NotifyZoomControl((int)CyveNo.Live.ZoomControlType.Plus, null);
            }
        }

        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsZoomControl == false)
            {
                IsZoomControl = true;
                EventMgr.AddListener(CloudEyes.S_ZoomControl._ID, MultiVlcPlayersLayer.CallBackZoomControl);
                SquaredAction.NotifyZoomControl((int)CyveNo.Live.ZoomControlType.Minus, null);
            }
        }


    }
}
