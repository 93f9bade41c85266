/*
 * A WPF panel for the selected video device that holds a pan/tilt pad (fsCameraPan or
 * eightFsCameraPan), focus and zoom buttons and a speed slider. The constructor listens only for
 * the close and show events, and ShowBar then attaches the toggle, speed-toggle, context-change
 * and grid-selection handlers. A grid selection change refreshes the device's permission flags on
 * its UserInfor, stores it in PlayInfo, and passes it to HandleNotifyCameraPanDataContextChanged,
 * which sets each control's visibility, opacity and enabled state. Focus and zoom clicks set a
 * static busy flag, register response callbacks, then send the command. The slider writes its
 * speed into PlayInfo and raises an event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.UserInfors;

using CyveNo.Styles.Controls;
using IModelDataHandle;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.VM;

namespace CyveNo.Views.LeftDevicesTreeViews.Widgets
{
    /// <summary>
    /// ZoomAndPtzCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ZoomAndPtzCtrl : UserControl
    {
        /// <summary>
        /// Device whose controls are shown; while it is null, slider changes are not written or
        /// broadcast.
        /// </summary>
        UserInfor PlayInfo;
        #region 单例及公共属性
        /// <summary>
        /// 单例
        /// </summary>
        private static volatile ZoomAndPtzCtrl _instance = null;
        /// <summary>
        /// Lock object used only by Instance() while creating the shared control.
        /// </summary>
        private static readonly object Obj = new object();
        /// <summary>
        /// 单例的访问接口
        /// </summary>
        /// <returns></returns>
        public static ZoomAndPtzCtrl Instance()
        {
            if (_instance == null)
            {
                lock (Obj)
                {
                    // Second check under the lock: two threads that both passed the first check
                    // cannot create two controls, and volatile makes the stored reference visible
                    // to other threads.
                    if (_instance == null)
                    {
                        _instance = new ZoomAndPtzCtrl();
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// 两个云台共用的访问接口
        /// </summary>
        public bool IsEnable
        {
            // Reads and sets only the four-way pad fsCameraPan, not eightFsCameraPan.
            get { return this.fsCameraPan.IsEnabled; }
            set
            {
                this.fsCameraPan.IsEnabled = value;
                // The tip tTips is shown exactly when the pad is disabled.
                this.tTips.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsShow
        {
            get
            {
                // Hidden counts as not shown, the same as Collapsed.
                return this.Visibility == Visibility.Visible;
            }
            set
            {
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 头部文字
        /// </summary>
        public string Header
        {
            get { return this.tName.Text; }
            // Null becomes an empty string, so the IsNullOrWhiteSpace(Header) checks below never
            // see null.
            set { this.tName.Text = value ?? string.Empty; }
        }
        #endregion

        #region 聚焦，变倍是否可用

        /// <summary>
        /// 聚焦是否可用
        /// </summary>
        public bool IsFocusEnabled
        {
            // Write-only; it changes only the enabled state of the focus border, not its opacity.
            set
            {
                this.brFocus.IsEnabled = value;
            }
        }
        /// <summary>
        /// 变倍是否可用
        /// </summary>
        public bool IsZoomEnabled
        {
            set
            {
                this.brZoom.IsEnabled = value;
            }
        }
        #endregion

        #region 构造函数
        public ZoomAndPtzCtrl()
        {
            InitializeComponent();
            btnClose.Click += this.BtnClose_Click;

            // Until the show event has fired once, the panel ignores toggles, speed toggles,
            // selection changes and context changes, because ShowBar attaches those handlers.
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarClose, this.CloseBar);
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarShow, this.ShowBar);
        }
        #endregion

        #region 切换展开显示
        /// <summary>
        /// A null payload toggles the current visibility; otherwise Convert.ToBoolean decides, so
        /// "True" shows it and a value it cannot convert throws.
        /// </summary>
        private void HandleLeftCameraPanBarShow(Object obj)
        {
            bool isShow = !this.IsShow;
            if (obj != null)
            {
                isShow = Convert.ToBoolean(obj);
            }
            // Invoke blocks the caller until the UI thread has applied the new visibility.
            this.Dispatcher.Invoke(() =>
            {
                this.IsShow = isShow;
            });
        }

        private void HandleLeftCameraPanSpeedBarShow(Object obj)
        {
            // Off the UI thread, the method calls itself synchronously through the application
            // dispatcher, so the code below always runs on the UI thread. Unlike the toggle
            // handler, a null payload hides the slider here.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.HandleLeftCameraPanSpeedBarShow(obj);
                });
                return;
            }

            bool isShow = false;
            if (obj != null)
            {
                isShow = Convert.ToBoolean(obj);
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("异步展示ui", () =>
            {
                this.yuntaiSpeedPan.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            });
        }
        #endregion

        #region  改变上下文
        /// <summary>
        /// 改变上下文
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyCameraPanDataContextChanged(Object obj)
        {
            // IsShow is read on the UI thread; while the panel is hidden, the context is ignored
            // and PlayInfo is not changed here.
            if (!this.Dispatcher.Invoke(() => IsShow)) return;
            UserInfor playInfo = obj as UserInfor;
            // A null context resets the header, shows the tip, dims and disables fsCameraPan, and
            // disables focus and zoom; eightFsCameraPan and the speed slider keep their last
            // state.
            if (playInfo == null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Header = "";
                    this.tTips.Visibility = Visibility.Visible;
                    this.fsCameraPan.Opacity = 0.5;
                    this.fsCameraPan.IsEnabled = false;
                    this.tGBTips.Visibility = Visibility.Collapsed;
                    this.brFocus.IsEnabled = false;
                    this.brZoom.IsEnabled = false;
                });
                return;
            }

            // Stored before the UI update, so slider changes go to this device even while the
            // dispatcher call is pending.
            this.PlayInfo = playInfo;
            this.Dispatcher.Invoke(() =>
            {
                this.Header = playInfo.currentDevice;
                var win = (RalleRel)Application.Current.MainWindow;
                // On the TvWallCtrl page no stream url is needed; on any other page, every control
                // below also needs a non-blank playInfo.url.
                if ((win.DataContext as MainWindowVM)?.CommonBase?.CurrentPage == "TvWallCtrl")
                {
                    // Devices matched by IsGBDevice hide the tip even when
                    // deviceControlStatus is false.
                    this.tTips.Visibility = playInfo.deviceControlStatus || IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                    this.tGBTips.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    // Opacity follows the tip (0.5 when shown, 1 when hidden), but enabling
                    // depends only on a non-blank header. A device with deviceControlStatus false
                    // that IsGBDevice rejects therefore gets a dimmed yet enabled pad.
                    this.fsCameraPan.Opacity = this.tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    this.fsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(this.Header);
                    this.brFocus.IsEnabled = playInfo.focusControlStatus;
                    this.brZoom.IsEnabled = playInfo.zoomControlStatus;
                    this.eightFsCameraPan.Opacity = this.tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    this.eightFsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(this.Header);

                    // Exactly one of the two pads is visible, chosen by IsGBDevice.
                    this.fsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                    this.eightFsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    // The speed slider appears only for devices whose IsSupportYuntaiSpeed flag is
                    // set.
                    this.yuntaiSpeedPan.Visibility = playInfo.IsSupportYuntaiSpeed ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    // Example: url non-blank, deviceControlStatus false, IsGBDevice true gives the
                    // tip collapsed, tGBTips visible, opacity 1 and eightFsCameraPan shown. A
                    // blank url shows the tip whatever the flags are.
                    this.tTips.Visibility =  !string.IsNullOrWhiteSpace(playInfo.url) && (playInfo.deviceControlStatus || IsGBDevice(playInfo)) ? Visibility.Collapsed : Visibility.Visible;
                    this.tGBTips.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    this.fsCameraPan.Opacity = this.tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    this.fsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(playInfo.url) && !string.IsNullOrWhiteSpace(this.Header);
                    this.brFocus.IsEnabled = !string.IsNullOrWhiteSpace(playInfo.url) && playInfo.focusControlStatus;
                    this.brZoom.IsEnabled = !string.IsNullOrWhiteSpace(playInfo.url) && playInfo.zoomControlStatus;
                    this.eightFsCameraPan.Opacity = this.tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    this.eightFsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(playInfo.url) && !string.IsNullOrWhiteSpace(this.Header);

                    this.fsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                    this.eightFsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    this.yuntaiSpeedPan.Visibility = !string.IsNullOrWhiteSpace(playInfo.url) && playInfo.IsSupportYuntaiSpeed ? Visibility.Visible : Visibility.Collapsed;
                }
                // Runs in both branches. Assigning a different value raises the slider's
                // ValueChanged event.
                this.yuntaiSpeedPan.Value = playInfo.YunTaiSpeed;
            });
        }
        /// <summary>
        /// 是否是国标
        /// </summary>
        /// <param name="playInfo"></param>
        /// <returns></returns>
        private bool IsGBDevice(UserInfor playInfo)
        {
            // Plain string equality against exactly four deviceSource values, so null or padded
            // values give false; a null playInfo throws.
            return playInfo.deviceSource == "20" ||
                   playInfo.deviceSource == "8" ||
                   playInfo.deviceSource == "7" ||
                   playInfo.deviceSource == "6";
        }
        #endregion

        #region 云台控制回调
        /// <summary>
        /// 云台控制回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackDeviceControl(Object obj)
        {
            // The payload must be an object[] holding the response data and the control type.
            // Shorter arrays and other objects are ignored, and a second element that is not a
            // boxed int makes the cast throw.
            if (obj == null) return;
            var args = obj as object[];
            if (args == null || args.Length < 2) return;
            NetDataBase data = args[0] as NetDataBase;   //返回数据
            int ctrlType = (int)args[1];   //类型 0:云台控制
            if (data != null)
            {
                // Success with type 0 clears both pad button busy flags on the calling thread and
                // calls EventMgr.ClearListener for the PTZ and device-control response IDs.
                // Success with any other type does nothing.
                if (data.code == 0)
                {
                    if (ctrlType == 0)
                    {
                        FanShapedButton.IsCameraPanControl = false;
                        EightFanShapedButton.IsCameraPanControl = false;
                        EventMgr.ClearListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID);
                        EventMgr.ClearListener(IModelDataHandle.NetData.CloudEyes.S_DeviceControl._ID);
                    }
                }
                else
                {
                    // Any non-zero code clears the busy flags on the UI thread for every control
                    // type, but the listeners stay registered. Null data is ignored.
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云台控制回调接口报错", () =>
                    {
                        FanShapedButton.IsCameraPanControl = false;
                        EightFanShapedButton.IsCameraPanControl = false;
                    });
                }
            }
        }
        #endregion
        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // This control also listens to the close event, so it can receive its own broadcast;
            // setting IsShow false again changes nothing.
            CloseBar(sender);
            EventMgr.TriggerEvent(EventId.LeftFocusZoomAndPtzPanBarClose, null, false);
        }

        private void CloseBar(Object sender)
        {
            // Posted at Background priority, so the caller does not wait and the panel hides after
            // pending higher-priority UI work.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("CloseBar", () =>
            {
                this.IsShow = false;
            }, DispatcherPriority.Background);
        }


        private void ShowBar(Object sender)
        {
            // Removing before adding keeps one subscription per handler even though ShowBar runs
            // on every show event. Without it, each show would add another copy and the handlers
            // would run repeatedly.
            EventMgr.RemoveListener(EventId.LeftZoomAndPtzBarSwitchShow, this.HandleLeftCameraPanBarShow);
            EventMgr.RemoveListener(EventId.NotifyCameraPanDataContextChanged, this.HandleNotifyCameraPanDataContextChanged);

            EventMgr.AddListener(EventId.LeftZoomAndPtzBarSwitchShow, this.HandleLeftCameraPanBarShow);
            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, this.HandleNotifyCameraPanDataContextChanged);

            // The same remove-then-add for the .NET event; removing a handler that is not attached
            // does nothing.
            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged -= Instance_OnBlockGridItemSeletorChanged;
            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged += Instance_OnBlockGridItemSeletorChanged;

            EventMgr.RemoveListener(EventId.LeftZoomAndPtzBarSpeedSwitchShow, this.HandleLeftCameraPanSpeedBarShow);
            EventMgr.AddListener(EventId.LeftZoomAndPtzBarSpeedSwitchShow, this.HandleLeftCameraPanSpeedBarShow);
        }

        private void Instance_OnBlockGridItemSeletorChanged(IBlockGridItemSelector obj)
        {
            // The four permission flags are recomputed from uid and treeType (speed also uses
            // deviceSource) and written onto the selection's own UserInfo object before the panel
            // reads them.
            if (obj.UserInfo != null)
            {
                obj.UserInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(obj.UserInfo.uid, obj.UserInfo.treeType, obj.UserInfo.deviceSource);
            }

            // Assigned even when null or when the panel is hidden, so slider changes always go to
            // the latest selection, and a null selection stops them.
            this.PlayInfo = obj.UserInfo;

            // A null UserInfo takes the reset path, but only if the panel is visible.
            HandleNotifyCameraPanDataContextChanged(obj.UserInfo);
        }


        //聚焦控制中
        public static bool IsFocusControl = false;
        //变倍控制中
        public static bool IsZoomControl = false;
        /// <summary>
        /// 聚焦加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusAddButton_Click(object sender, RoutedEventArgs e)
        {
            // FocusZoomPan.IsFocusControl blocks a second focus command while one is pending;
            // until it is reset to false, further focus clicks do nothing. The response listeners
            // are added before the command is sent.
            if (!FocusZoomPan.IsFocusControl)
            {
                FocusZoomPan.IsFocusControl = true;
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, FocusZoomPanCtrl.CallBackFocusControl);
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, FocusZoomPanCtrl.CallBackFocusControl);
                // The enum value is passed as an int; the second argument is null.
                SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Plus), null);
            }
        }
        /// <summary>
        /// 聚焦减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (!FocusZoomPan.IsFocusControl)
            {
                FocusZoomPan.IsFocusControl = true;
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, FocusZoomPanCtrl.CallBackFocusControl);
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, FocusZoomPanCtrl.CallBackFocusControl);
                SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Minus), null);
            }
        }
        /// <summary>
        /// 变倍加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomAddButton_Click(object sender, RoutedEventArgs e)
        {
            // Zoom uses its own flag FocusZoomPan.IsZoomControl, so a zoom command can be sent
            // while a focus command is still pending.
            if (!FocusZoomPan.IsZoomControl)
            {
                FocusZoomPan.IsZoomControl = true;
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, FocusZoomPanCtrl.CallBackZoomControl);
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, FocusZoomPanCtrl.CallBackZoomControl);
                SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Plus), null);
            }
        }
        /// <summary>
        /// 变倍减
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (!FocusZoomPan.IsZoomControl)
            {
                FocusZoomPan.IsZoomControl = true;
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, FocusZoomPanCtrl.CallBackZoomControl);
                EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, FocusZoomPanCtrl.CallBackZoomControl);
                SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Minus), null);
            }
        }

        private void yuntaiSpeedPan_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncates to a whole speed, so 3.7 becomes 3. That assignment raises ValueChanged
            // again; the nested run already finds 3 and assigns nothing new.
            yuntaiSpeedPan.Value = (int)yuntaiSpeedPan.Value;
            if (PlayInfo != null)
            {
                PlayInfo.YunTaiSpeed = (int)yuntaiSpeedPan.Value;
                // The whole PlayInfo goes out as the payload, carrying the new speed.
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedValue, PlayInfo, false);
            }
        }
    }
}
