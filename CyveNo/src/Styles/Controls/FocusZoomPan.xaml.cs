/*
 * Four click handlers send one step of focus or zoom (plus or minus) through SquaredAction, and
 * each sends only while a static flag for its kind is false. Before sending, a handler sets that
 * flag and registers a LeftDevicesTreeViews.FocusZoomPanCtrl callback for the reply message ID and
 * for S_ExecutePTZ. The flags are static, so every FocusZoomPan instance shares them, and nothing
 * in this class sets them back to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Live;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FocusZoomPan.xaml 的交互逻辑
    /// </summary>
    public partial class FocusZoomPan : UserControl
    {
        public bool IsFocusEnabled
        {
            set
            {
                // Setting false disables brFocus and, through WPF's IsEnabled inheritance, every
                // control inside it; there is no getter.
                this.brFocus.IsEnabled = value;
            }
        }

        public bool IsZoomEnabled
        {
            set
            {
                this.brZoom.IsEnabled = value;
            }
        }

        /// <summary>
        /// Shared by all instances: once true, every focus click in any FocusZoomPan is ignored
        /// until other code resets it. IsZoomControl works the same way for zoom, independently, so
        /// a zoom step can still go out while a focus step is marked active.
        /// </summary>
        public static bool IsFocusControl;
        public static bool IsZoomControl;

        public FocusZoomPan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清晰度+
        /// </summary>
        private void FocusAddButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsFocusControl)
            {
                // Set before the listeners and the request, so a second click arriving meanwhile
                // falls through the guard instead of sending again.
                IsFocusControl = true;

                // Listeners are registered before the command is sent, so a reply that arrives
                // quickly still reaches the callback; the same callback handles both the focus
                // reply ID and the S_ExecutePTZ ID.
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackFocusControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackFocusControl));

                // The enum is passed as its integer value, and the second argument is null.
                DrareTra.Actions.SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Plus), null);
            }
        }
        /// <summary>
        /// 清晰度-
        /// </summary>
        private void FocusMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsFocusControl)
            {
                // Same sequence as the plus handler, differing only in sending
                // FocusControlType.Minus.
                IsFocusControl = true;

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackFocusControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackFocusControl));

                DrareTra.Actions.SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Minus), null);
            }
        }
        /// <summary>
        /// 变倍+
        /// </summary>
        private void ZoomAddButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsZoomControl)
            {
                // Zoom uses its own flag and the CallBackZoomControl callback, but otherwise
                // follows the same set-flag, register, send order as focus.
                IsZoomControl = true;

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackZoomControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackZoomControl));

                DrareTra.Actions.SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Plus), null);
            }
        }

        /// <summary>
        /// 变倍-
        /// </summary>
        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsZoomControl)
            {
                // Same as the zoom plus handler except for ZoomControlType.Minus.
                IsZoomControl = true;

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackZoomControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.LeftDevicesTreeViews.FocusZoomPanCtrl.CallBackZoomControl));

                DrareTra.Actions.SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Minus), null);
            }
        }
    }
}
