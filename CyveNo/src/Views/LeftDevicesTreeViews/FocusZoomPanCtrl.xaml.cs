/*
 * Shows a bar of focus, zoom and pan controls for the selected video item, kept as a lazily
 * created shared instance. The constructor subscribes only to the close and show events. Showing
 * then subscribes to the bar-switch event, the data-context-changed event and the tv-wall
 * selection change. Each selection change recomputes the item's control capabilities and then
 * redraws the header, the control panel and the two tip texts on the UI thread. The static
 * callbacks handle replies to focus and zoom commands: they clear the busy flag and, on success,
 * detach themselves and send a stop command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.UserInfors;
using CyveNo.Live;
using CyveNo.Styles.Controls;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// FocusZoomPanCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FocusZoomPanCtrl : UserControl
    {
        /// <summary>
        /// volatile so the unlocked first null check sees a fully published instance made by
        /// another thread.
        /// </summary>
        private static volatile FocusZoomPanCtrl _instance = null;
        private static readonly object Obj = new object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from each building one.
        /// </summary>
        public static FocusZoomPanCtrl Instance()
        {
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new FocusZoomPanCtrl();
                    }
                }
            }
            return _instance;
        }


        /// <summary>
        /// Hiding collapses the control so it takes no layout space; any state other than Visible
        /// reads as hidden.
        /// </summary>
        public bool IsShow
        {
            get => Visibility == Visibility.Visible;
            set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Header
        {
            get => tFocusZoomDeviceName.Text;
            set => tFocusZoomDeviceName.Text = value ?? string.Empty;
        }

        public FocusZoomPanCtrl()
        {
            InitializeComponent();
            this.focusZoomBtnClose.Click += this.BtnClose_Click;
            // The switch, data-context and selection listeners are not attached until ShowBar
            // runs.
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarClose, this.CloseBar);
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarShow, this.ShowBar);
        }

        private void HandleLeftFocusZoomPanBarShow(object obj)
        {
            // Marshals to the UI thread before touching Visibility. A null argument toggles
            // visibility; otherwise the argument is converted to bool, e.g. 1 shows and 0 hides.
            Dispatcher.Invoke(() =>
            {
                var show = !IsShow;
                if (obj != null)
                {
                    show = Convert.ToBoolean(obj);
                }

                IsShow = show;
            });
        }

        private void HandleNotifyFocusZoomPanDataContextChanged(object obj)
        {
            // IsShow is read through the dispatcher because Visibility belongs to the UI thread;
            // nothing is updated while the bar is hidden.
            if (!Dispatcher.Invoke(() => IsShow))
                return;

            var playInfo = obj as UserInfor;
            // A null argument, or one that is not a UserInfor, clears the header, hides the
            // controls and shows only the focus/zoom tip.
            if (playInfo == null)
            {
                Dispatcher.Invoke(() =>
                {
                    Header = "";
                    this.fsFocusZoomPan.Visibility = Visibility.Collapsed;
                    this.tFocusZoomTips.Visibility = Visibility.Visible;
                    this.tGBTips.Visibility = Visibility.Collapsed;
                });
                return;
            }

            Dispatcher.Invoke(() =>
            {
                Header = playInfo.currentDevice;
                // These capability flags are the ones Instance_OnBlockGridItemSeletorChanged
                // recomputes just before calling here.
                this.fsFocusZoomPan.IsFocusEnabled = playInfo.focusControlStatus;
                this.fsFocusZoomPan.IsZoomEnabled = playInfo.zoomControlStatus;
                //云台的样式显示 : 一个输入源控制三个功能
                if (playInfo.focusControlStatus || playInfo.zoomControlStatus || playInfo.deviceSource == "20" || playInfo.deviceSource == "8"
                    || playInfo.deviceSource == "7" || playInfo.deviceSource == "6")
                {
                    this.fsFocusZoomPan.Visibility = Visibility.Visible;
                }
                else
                {
                    this.fsFocusZoomPan.Visibility = Visibility.Collapsed;
                }

                //云台不可用
                if (!playInfo.focusControlStatus && !playInfo.zoomControlStatus && playInfo.deviceSource != "20" && playInfo.deviceSource != "8"
                    && playInfo.deviceSource != "7" && playInfo.deviceSource != "6")
                {
                    // Its condition is the exact negation of the one above, so the tip shows
                    // precisely when the panel is collapsed.
                    this.tFocusZoomTips.Visibility = Visibility.Visible;
                }
                else
                {
                    this.tFocusZoomTips.Visibility = Visibility.Collapsed;
                }

                //如果是国标 显示提示文字
                if (playInfo.deviceSource == "20" || playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6")
                {
                    // Depends on deviceSource alone, so for these four values this tip shows even
                    // when neither focus nor zoom is enabled.
                    this.tGBTips.Visibility = Visibility.Visible;
                }
                else
                {
                    this.tGBTips.Visibility = Visibility.Collapsed;
                }
            });
        }


        /// <summary>
        /// 聚焦回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackFocusControl(object obj)
        {
            if (obj == null)
            {
                return;
            }

            // Element 0 carries the reply state and element 1 the device uid; arrays with fewer
            // than two elements are ignored.
            Object[] objArr = obj as Object[];
            if (objArr.Length > 1)
            {
                IModelDataHandle.NetDataBase state = objArr[0] as IModelDataHandle.NetDataBase;
                string uid = objArr[1] as string;

                // Code 0 ends the operation: the busy flag is cleared on the UI thread, this
                // callback is detached from both reply events, and a Stop focus command is sent
                // for the same uid.
                if (state.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"变焦回调", () =>
                    {
                        FocusZoomPan.IsFocusControl = false;
                    });
                    EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, CallBackFocusControl);
                    EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_FocusControl._ID, CallBackFocusControl);
                    DrareTra.Actions.SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Stop), uid);
                }
                else
                {
                    // Any other code only clears the busy flag; the listeners stay attached and no
                    // stop command is sent.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"变焦回调接口报错", () =>
                    {
                        FocusZoomPan.IsFocusControl = false;
                    });
                }
            }
            return;
        }

        /// <summary>
        /// 变倍回调
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackZoomControl(object obj)
        {
            if (obj == null)
            {
                return;
            }

            Object[] objArr = obj as Object[];
            if (objArr.Length > 1)
            {
                IModelDataHandle.NetDataBase state = objArr[0] as IModelDataHandle.NetDataBase;
                string uid = objArr[1] as string;

                // Same flow as the focus callback, but for zoom: the zoom flag is cleared, both
                // zoom reply listeners are removed, and a Stop zoom command goes to uid.
                if (state.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"变倍回调", () =>
                    {
                        FocusZoomPan.IsZoomControl = false;
                    });
                    EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ExecutePTZ._ID, CallBackZoomControl);
                    EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_ZoomControl._ID, CallBackZoomControl);
                    DrareTra.Actions.SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Stop), uid);
                }
                else
                {
                    // A failing code clears only the zoom flag.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(@"变倍回调接口报错", () =>
                    {
                        FocusZoomPan.IsZoomControl = false;
                    });
                }
            }
            return;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseBar(sender);
            // Hides the bar locally first, then raises the close event so its other listeners are
            // told as well.
            EventMgr.TriggerEvent(EventId.LeftFocusZoomAndPtzPanBarClose, null, false);
        }

        private void CloseBar(object sender)
        {
            IsShow = false;
        }

        private void ShowBar(object sender)
        {
            // Removing before adding keeps each handler registered once, however many times the
            // show event fires.
            EventMgr.RemoveListener(EventId.LeftFocusZoomPanBarSwitchShow, HandleLeftFocusZoomPanBarShow);
            EventMgr.RemoveListener(EventId.NotifyCameraPanDataContextChanged, HandleNotifyFocusZoomPanDataContextChanged);

            EventMgr.AddListener(EventId.LeftFocusZoomPanBarSwitchShow, HandleLeftFocusZoomPanBarShow);

            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, HandleNotifyFocusZoomPanDataContextChanged);

            // The same remove-then-add pattern, applied to the shared manager's selection event.
            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged -= Instance_OnBlockGridItemSeletorChanged;
            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged += Instance_OnBlockGridItemSeletorChanged;
        }

        private void Instance_OnBlockGridItemSeletorChanged(IBlockGridItemSelector obj)
        {
            if (obj.UserInfo!= null)
            {
                // The flags are recomputed from uid and treeType on each selection change, so the
                // redraw uses fresh values rather than the ones already on the item.
                obj.UserInfo.deviceControlStatus = Function.DeviceTreeFunction.CanPtzControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.focusControlStatus = Function.DeviceTreeFunction.CanFocusControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.zoomControlStatus = Function.DeviceTreeFunction.CanZoomControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.IsSupportYuntaiSpeed = Function.DeviceTreeFunction.CanSpeedControlNew(obj.UserInfo.uid, obj.UserInfo.treeType, obj.UserInfo.deviceSource);
            }
            // Runs even when UserInfo is null, which puts the bar into its tip-only state.
            HandleNotifyFocusZoomPanDataContextChanged(obj.UserInfo);
        }

    }
}
