using System;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Live;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// Eight-way pan pad of the left PTZ panel, shown for devices whose source takes diagonal moves.
    /// </summary>
    public partial class EightFanShapedButton : UserControl
    {
        /// <summary>
        /// Set whenever a turn starts; CameraPanCtrl.CallBackDeviceControl clears it when the Stop is
        /// answered. Static, so it is shared by every instance.
        /// </summary>
        public static bool IsCameraPanControl;

        public EightFanShapedButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 方向键上键事件
        /// </summary>
        private void Top_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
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
        /// 方向键右上键事件
        /// </summary>
        private void RightTop_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnRightUp));
        }
        /// <summary>
        /// 方向键右上键停止事件
        /// </summary>
        private void RightTop_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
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
        /// 方向键右下键事件
        /// </summary>
        private void RightBottom_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnRightDown));
        }
        /// <summary>
        /// 方向键右下键停止事件
        /// </summary>
        private void RightBottom_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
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
        /// 方向键左下键事件
        /// </summary>
        private void LeftBottom_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnLeftDown));
        }
        /// <summary>
        /// 方向键左下键停止事件
        /// </summary>
        private void LeftBottom_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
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
        /// 方向键左上键事件
        /// </summary>
        private void LeftTop_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            turn(Convert.ToInt32(DeviceControlType.TurnLeftUp));
        }
        /// <summary>
        /// 方向键左上键停止事件
        /// </summary>
        private void LeftTop_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            stop();
        }

        /// <summary>
        /// 摄像机转动: pressing and holding turns the camera, releasing the button sends Stop.
        /// </summary>
        private void turn(int direction)
        {
            lock (CameraPanCtrl.cmdList)
            {
                // Commands still queued from earlier presses are dropped, so the new direction is
                // sent at once.
                CameraPanCtrl.cmdList.Clear();

                IsCameraPanControl = true;

                // Listeners are registered before sending, so the reply has a handler.
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, new EventCallBack(CameraPanCtrl.CallBackDeviceControl));
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_DeviceControl._ID, new EventCallBack(CameraPanCtrl.CallBackDeviceControl));

                CameraPanCtrl.cmdList.Add(direction);
                SquaredAction.NotifyDeviceControl(direction);
            }
        }
        /// <summary>
        /// 摄像机转停: sent at once only when nothing is queued, otherwise appended behind the
        /// queued commands.
        /// </summary>
        private void stop()
        {
            lock (CameraPanCtrl.cmdList)
            {
                if (CameraPanCtrl.cmdList.Count == 0)
                {
                    CameraPanCtrl.cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                    SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                }
                else
                {
                    CameraPanCtrl.cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                }
            }
        }
    }
}
