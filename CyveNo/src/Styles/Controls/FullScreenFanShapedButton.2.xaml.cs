/*
 * Four arrow buttons that pan a camera in full-screen view. Each click first registers
 * MultiVlcPlayersLayer's device-control reply handler with EventMgr. It then sends one turn
 * command (up, right, down or left) through SquaredAction. One static flag covers all four
 * directions and every instance, so only one pan command can be pending. This class sets that flag
 * but never clears it, which leaves the reset to other code.
 */
using CefSharp;
using CefSharp.Wpf;
using IModelDataHandle;
using IModelDataHandle.NetData;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Live;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FullScreenFanShapedButton.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenFanShapedButton : UserControl
    {
        /// <summary>
        /// True while a pan command is pending; while it is set, every arrow click is ignored.
        /// </summary>
        public static bool IsCameraPanControl = false;
        public FullScreenFanShapedButton()
        {
            InitializeComponent();
        }

        private void TopMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                IsCameraPanControl = true;
                // Registered before the command goes out, so the reply handler is ready when the
                // reply comes back.
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                // The enum value is cast to int, the form the notifier takes.
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnUp);
            }
        }

        private void RightMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnRight);
            }
        }

        private void BottomMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnDown);
            }
        }

        private void LeftMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnLeft);
            }
        }



    }
}
