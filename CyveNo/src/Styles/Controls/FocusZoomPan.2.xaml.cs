/*
 * Focus and zoom plus/minus buttons that send camera lens commands. Each click checks a static
 * busy flag that all instances of this control share, then sets it. It then registers
 * FocusZoomPanCtrl's reply handler with EventMgr under the matching message id and sends the
 * request through SquaredAction. Focus and zoom have separate flags, so one command of each kind
 * may be pending at once. This class only sets the flags, so clicks of a kind do nothing until
 * other code resets its flag.
 */
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Live;
using DrareTra.Actions;
using CyveNo.Views.LeftDevicesTreeViews;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle.NetData;
using IModelDataHandle;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FocusZoomPan.xaml 的交互逻辑
    /// </summary>
    public partial class FocusZoomPan : UserControl
    {
        /// <summary>
        /// Write-only; enables or disables the whole focus button group.
        /// </summary>
        public bool IsFocusEnabled
        {
            set { this.brFocus.IsEnabled = value; }
        }

        public bool IsZoomEnabled
        {
            set { this.brZoom.IsEnabled = value; }
        }

        public static bool IsFocusControl = false;
        public static bool IsZoomControl = false;

        public FocusZoomPan()
        {
            InitializeComponent();

        }

        private void FocusAddButton_Click(object sender, RoutedEventArgs e)
        {
            // A click while a focus command is pending is dropped, not queued.
            if (IsFocusControl == false)
            {
                IsFocusControl = true;
                // The listener is added before the request is sent, so it is in place whenever the
                // reply arrives.
                EventMgr.AddListener(CloudEyes.S_FocusControl._ID, FocusZoomPanCtrl.CallBackFocusControl);
                SquaredAction.NotifyFocusControl((int)CyveNo.Live.FocusControlType.Plus, null);
            }

        }

        private void FocusMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsFocusControl == false)
            {
                IsFocusControl = true;
                EventMgr.AddListener(CloudEyes.S_FocusControl._ID, FocusZoomPanCtrl.CallBackFocusControl);
                SquaredAction.NotifyFocusControl((int)CyveNo.Live.FocusControlType.Minus, null);
            }
        }

        private void ZoomAddButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsZoomControl == false)
            {
                IsZoomControl = true;
                EventMgr.AddListener(CloudEyes.S_ZoomControl._ID, FocusZoomPanCtrl.CallBackZoomControl);
                SquaredAction.NotifyZoomControl((int)CyveNo.Live.ZoomControlType.Plus, null);
            }
        }

        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsZoomControl == false)
            {
                IsZoomControl = true;
                EventMgr.AddListener(CloudEyes.S_ZoomControl._ID, FocusZoomPanCtrl.CallBackZoomControl);
                SquaredAction.NotifyZoomControl((int)CyveNo.Live.ZoomControlType.Minus, null);
            }
        }
    }
}
