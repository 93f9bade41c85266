/*
 * Shows a pan-tilt control panel for the camera that is currently playing, and keeps the panel's
 * visibility, header and enabled state in step with events from `EventMgr`. The constructor
 * subscribes to two events. One toggles the panel or sets its visibility explicitly. The other
 * pushes a `UserInfor` that decides the device name and whether the fan-shaped control can be
 * used. The static `CallBackDeviceControl` handles control replies. It clears
 * `FanShapedButton.IsCameraPanControl` when control ends or fails, and after a successful move it
 * queues a Stop command.
 */
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle;
using Lierda.WPFHelper;
using System;
using System.Windows;
using System.Windows.Controls;
using CALVOTEC.Views.Controls;
using DrareTra;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.Live;
using CyveNo.Styles.Controls;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// CameraPanCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraPanCtrl : UserControl
    {
        /// <summary>
        /// Enabling the pan control hides the `tTips` hint and disabling it shows the hint, so the
        /// two are always opposite when set through this property.
        /// </summary>
        public bool IsEnable
        {
            get => this.fsCameraPan.IsEnabled;
            set
            {
                this.fsCameraPan.IsEnabled = value;
                this.tTips.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsShow
        {
            get => this.Visibility == Visibility.Visible;
            set
            {
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设备名
        /// </summary>
        public string Header
        {
            get
            {
                return this.tName.Text;
            }
            set
            {
                this.tName.Text = value ?? string.Empty;
            }
        }


        public CameraPanCtrl()
        {
            InitializeComponent();

            this.btnClose.Click += this.BtnClose_Click;
            EventMgr.AddListener(EventId.LeftCameraPanBarSwitchShow, HandleLeftCameraPanBarShow);
            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, HandleNotifyCameraPanDataContextChanged);
        }


        /// <summary>
        /// A null payload toggles the current visibility. Any other payload is converted with
        /// `Convert.ToBoolean`, so both `true` and `"True"` show the panel. The assignment is
        /// marshalled to the UI thread because the event may be raised elsewhere.
        /// </summary>
        private void HandleLeftCameraPanBarShow(object obj)
        {
            bool isShow = !IsShow;
            if (obj != null)
                isShow = Convert.ToBoolean(obj);
            Dispatcher.Invoke(() =>
            {
                IsShow = isShow;
            });
        }

        /// <summary>
        /// Hidden panels ignore the update entirely. The visibility check itself runs through the
        /// dispatcher. A null or non-`UserInfor` payload resets the panel to an empty, disabled,
        /// half-transparent state.
        /// </summary>
        private void HandleNotifyCameraPanDataContextChanged(object obj)
        {
            if (!Dispatcher.Invoke(() => IsShow)) return;

            var playInfo = obj as DrareTra.UserInfors.UserInfor;
            if (playInfo == null)
            {
                Dispatcher.Invoke(() =>
                {
                    Header = "";
                    tTips.Visibility = Visibility.Visible;
                    fsCameraPan.Opacity = 0.5;
                    this.fsCameraPan.IsEnabled = false;
                    tGBTips.Visibility = Visibility.Collapsed;
                });
                return;
            }
            Dispatcher.Invoke(() =>
            {
                Header = playInfo.currentDevice;
                // Device sources "6", "7" and "8" hide the normal tip and show `tGBTips` instead.
                // Other sources hide the tip only when `deviceControlStatus` is true.
                tTips.Visibility = (playInfo.deviceControlStatus || playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6") ? Visibility.Collapsed : Visibility.Visible;
                tGBTips.Visibility = (playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6") ? Visibility.Visible : Visibility.Collapsed;
                fsCameraPan.Opacity = tTips.Visibility == Visibility.Collapsed ? 1 : 0.5;
                // The header was just set from `currentDevice`, so a blank or whitespace device
                // name leaves the control disabled even when the tip is hidden.
                fsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(Header);
            });
        }

        /// <summary>
        /// 控制回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackDeviceControl(object obj)
        {
            // The payload must be an `object[]` of at least two elements: a `NetDataBase` reply
            // followed by a boxed `int` control type. Any other shape is ignored. A non-int second
            // element fails at the unboxing cast.
            if (obj == null) return;
            object[] objValue = obj as object[];
            if (objValue == null || objValue.Length < 2) return;
            NetDataBase deviceControl = objValue[0] as NetDataBase;
            int type = (int)objValue[1];
            if (deviceControl != null)
            {
                if (deviceControl.code == 0)
                {
                    //停止旋转
                    if (type == 0)
                    {
                        // A successful reply of type 0 means the stop has completed. The
                        // pan-control flag is cleared, and this method unsubscribes itself from
                        // `S_DeviceControl._ID`.
                        FanShapedButton.IsCameraPanControl = false;
                        DrareTra.Event.EventMgr.RemoveListener(S_DeviceControl._ID, CallBackDeviceControl);

                        return;
                    }

                    // A successful non-stop reply schedules a Stop command through
                    // `SquaredAction.NotifyDeviceControl`, passing 500 as the wait, so the camera
                    // moves for that interval and then halts.
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("云台控制回调", () =>
                    {
                        DrareTra.Actions.SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                    }, 500);
                    return;
                }

                // A non-zero reply code clears the pan-control flag on the UI thread, so the
                // fan-shaped button stops treating the camera as under control.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云台控制回调接口报错", () =>
                {
                    FanShapedButton.IsCameraPanControl = false;
                });
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.IsShow = false;
        }
    }
}
