/*
 * Full-screen variant of the focus and zoom step buttons: each click sends one plus or minus step
 * through SquaredAction, and only while this class's static flag for that kind is false. Replies
 * for the command ID and for S_ExecutePTZ are routed to callbacks on MultiVlcPlayersLayer. The
 * flags are separate static fields from those in FocusZoomPan, so the two controls do not block
 * each other. Nothing in this class clears them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Live;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FullScreenFocusZoomPan.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenFocusZoomPan : UserControl
    {
        public bool IsFocusEnabled
        {
            set
            {
                // Setting false disables brFocus and all of its children; the property has no
                // getter.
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
        /// Static, so the flag applies to every instance. Once true, focus clicks are ignored until
        /// other code resets it.
        /// </summary>
        public static bool IsFocusControl;
        public static bool IsZoomControl;

        public FullScreenFocusZoomPan()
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
                // The flag is set before the listeners and the command, so repeated clicks send
                // only one request.
                IsFocusControl = true;

                // Listeners are registered before sending so a fast reply is not missed; both
                // message IDs go to the same focus callback.
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackFocusControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackFocusControl));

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
                // Same sequence as the plus handler, with FocusControlType.Minus.
                IsFocusControl = true;

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackFocusControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackFocusControl));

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
                // Zoom has its own flag and callback, so a zoom step is not blocked by an active
                // focus step.
                IsZoomControl = true;

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackZoomControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackZoomControl));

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

                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackZoomControl));
                DrareTra.Event.EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new DrareTra.Event.EventCallBack(Views.MultiLivePlay.MultiVlcPlayersLayer.CallBackZoomControl));

                DrareTra.Actions.SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Minus), null);
            }
        }
    }
}
