/*
 * Direction handlers move a camera through SquaredAction.NotifyDeviceControl and share the static
 * list MultiVlcPlayersLayer.cmdList. Pressing a direction clears the list, registers
 * MultiVlcPlayersLayer.CallBackDeviceControl for the S_ExecutePTZ and S_DeviceControl replies,
 * then records and sends the direction. Releasing sends Stop at once if the list is empty, or
 * otherwise only appends Stop to it. All access to the list happens under a lock on the list
 * itself. A second set of click handlers sends one turn command only while the static
 * IsCameraPanControl flag is false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Live;
using CyveNo.Views.MultiLivePlay;
using CefSharp.Wpf;
using CefSharp;
using IModelDataHandle.NetData;
using IModelDataHandle;
using CloudEyes = IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// FullScreenFanShapedButton.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenFanShapedButton : UserControl
    {
        /// <summary>
        /// Shared by all instances. turn sets it to true without checking it, while the
        /// *MoveButton_Click handlers act only when it is false; nothing in this class sets it back
        /// to false.
        /// </summary>
        public static bool IsCameraPanControl;

        public FullScreenFanShapedButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 方向键上键事件
        /// </summary>
        private void Top_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview events tunnel, so the press is seen before child elements can handle it; the
            // matching button-up handler on the same element sends the stop.
            turn(Convert.ToInt32(DeviceControlType.TurnUp));
        }
        /// <summary>
        /// 方向键上键停止事件
        /// </summary>
        private void Top_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stop();
        }
        /// <summary>
        /// 方向键右键事件
        /// </summary>
        private void Right_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnRight));
        }
        /// <summary>
        /// 方向键右键停止事件
        /// </summary>
        private void Right_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stop();
        }
        /// <summary>
        /// 方向键下键事件
        /// </summary>
        private void Bottom_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnDown));
        }
        /// <summary>
        /// 方向键下键停止事件
        /// </summary>
        private void Bottom_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stop();
        }
        /// <summary>
        /// 方向键左键事件
        /// </summary>
        private void Left_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnLeft));
        }
        /// <summary>
        /// 方向键左键停止事件
        /// </summary>
        private void Left_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stop();
        }

        /// <summary>
        /// NDK摄像机转动
        /// </summary>
        private void turn(int direction)
        {
            // Other users of cmdList must lock the same object for the clear, add and count check
            // to stay consistent.
            lock (MultiVlcPlayersLayer.cmdList)
            {
                // Clearing drops commands left over from earlier presses, such as a Stop queued on
                // the last release, so the new direction replaces them and is sent straight away.
                MultiVlcPlayersLayer.cmdList.Clear();

                IsCameraPanControl = true;

                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new EventCallBack(MultiVlcPlayersLayer.CallBackDeviceControl));
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_DeviceControl._ID, new EventCallBack(MultiVlcPlayersLayer.CallBackDeviceControl));

                if (MultiVlcPlayersLayer.cmdList.Count == 0)
                {
                    // The direction is recorded before it is sent, so the list stays non-empty
                    // while it remains there, and a release in that time queues Stop instead of
                    // sending it.
                    MultiVlcPlayersLayer.cmdList.Add(direction);
                    SquaredAction.NotifyDeviceControl(direction);
                }
                else
                {
                    MultiVlcPlayersLayer.cmdList.Add(direction);
                }
            }
        }
        /// <summary>
        /// NDK摄像机转停
        /// </summary>
        private void stop()
        {
            lock (MultiVlcPlayersLayer.cmdList)
            {
                // Example: pressing Up leaves the list as [TurnUp]; on release the count is 1, so
                // the list becomes [TurnUp, Stop] and no Stop is sent here. Only when the list is
                // already empty is Stop both recorded and sent.
                if (MultiVlcPlayersLayer.cmdList.Count == 0)
                {
                    MultiVlcPlayersLayer.cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                    SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                }
                else
                {
                    MultiVlcPlayersLayer.cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                }
            }
        }

        // members carried over from FullScreenFanShapedButton.2.xaml.cs, a repeat of this class left out of the build

        private void TopMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                IsCameraPanControl = true;
                // Only the S_DeviceControl reply is registered here, not S_ExecutePTZ as in turn;
                // the method group converts implicitly to the callback delegate.
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                // Casting with (int) gives the same value as the Convert.ToInt32 used in turn.
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnUp);
            }
        }

        private void RightMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                // Same as TopMoveButton_Click, with TurnRight.
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnRight);
            }
        }

        private void BottomMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                // Same as TopMoveButton_Click, with TurnDown.
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnDown);
            }
        }

        private void LeftMoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsCameraPanControl == false)
            {
                // Same as TopMoveButton_Click, with TurnLeft.
                IsCameraPanControl = true;
                EventMgr.AddListener(CloudEyes.S_DeviceControl._ID, MultiVlcPlayersLayer.CallBackDeviceControl);
                DrareTra.Actions.SquaredAction.NotifyDeviceControl((int)DeviceControlType.TurnLeft);
            }
        }
    }
}
