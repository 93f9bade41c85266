/*
 * A pan-tilt control panel for the currently selected camera, shared as one lazily created
 * instance through Instance(). The constructor only listens for show and close events; ShowBar
 * then subscribes to the data-context, toggle and speed-bar events and to the TV wall selection
 * change. A selection change refreshes the item's capability flags and passes it to
 * HandleNotifyCameraPanDataContextChanged, which sets the header, tips, which direction pad is
 * shown and the speed slider. CallBackDeviceControl handles replies to pan-tilt commands, using
 * the static, locked cmdList as an ordered queue of sent command types. From that queue it decides
 * whether to send Stop, repeat a held command after 250 ms, or queue a Stop after an error.
 */
using IModelDataHandle;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.MultiLivePlay.Addins;
using IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// 云台控制界面
    /// </summary>
    public partial class CameraPanCtrl : UserControl
    {
        /// <summary>
        /// volatile works with the double-checked lock in Instance, so a thread that reads a
        /// non-null value sees a fully constructed control.
        /// </summary>
        private static volatile CameraPanCtrl _instance = null;
        private static readonly object Obj = new object();


        /// <summary>
        /// The item the panel last rendered or was given by a selection change; the speed slider
        /// writes YunTaiSpeed into it.
        /// </summary>
        private UserInfor PlayInfo;


        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static CameraPanCtrl Instance()
        {
            // The first test skips the lock once the instance exists; the second, inside the lock,
            // stops two threads that both saw null from each creating a control.
            if (_instance == null)
            {
                lock (Obj)
                {
                    if (_instance == null)
                    {
                        _instance = new CameraPanCtrl();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// Only the regular pad is affected; disabling it shows tTips, and enabling it hides them.
        /// </summary>
        public bool IsEnable
        {
            get { return fsCameraPan.IsEnabled; }
            set
            {
                fsCameraPan.IsEnabled = value;
                tTips.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public bool IsShow
        {
            get { return this.Visibility == Visibility.Visible; }
            set
            {
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string Header
        {
            get { return tName.Text; }
            set { tName.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Static, so it is shared by every instance; it holds command types as ints in the order
        /// they were sent and also serves as the lock object for CallBackDeviceControl.
        /// </summary>
        public static List<int> cmdList = new List<int>();


        public CameraPanCtrl()
        {
            InitializeComponent();
            btnClose.Click += BtnClose_Click;
            // Only show and close are subscribed here; the remaining subscriptions are made in
            // ShowBar each time the bar is shown.
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarClose, CloseBar);
            EventMgr.AddListener(EventId.LeftFocusZoomAndPtzPanBarShow, ShowBar);      //快捷菜单打开云镜时监听
        }

        /// <summary>
        /// A null argument flips the current visibility, and any other value is converted to bool.
        /// The change is made through the Dispatcher because the event can be raised off the UI
        /// thread.
        /// </summary>
        private void HandleLeftCameraPanBarShow(object obj)
        {
            bool isShow = !IsShow;
            if (obj != null)
            {
                isShow = Convert.ToBoolean(obj);
            }

            this.Dispatcher.Invoke(() =>
            {
                this.IsShow = isShow;
            });
        }

        /// <summary>
        /// 更新云台相关数据
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyCameraPanDataContextChanged(object obj)
        {
            // IsShow is read on the UI thread. While the panel is hidden the update is ignored and
            // PlayInfo is not changed here.
            if (!this.Dispatcher.Invoke(() => IsShow))
                return;

            var playInfo = obj as UserInfor;
            // With no selection, the header is cleared, the tip is shown and only the regular pad
            // is dimmed to 0.5 and disabled.
            if (playInfo == null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Header = "";
                    tTips.Visibility = Visibility.Visible;
                    fsCameraPan.Opacity = 0.5;
                    fsCameraPan.IsEnabled = false;
                    tGBTips.Visibility = Visibility.Collapsed;
                });
                return;
            }
            PlayInfo = playInfo;

            this.Dispatcher.Invoke(() =>
            {
                this.Header = playInfo.currentDevice;

                var window = System.Windows.Application.Current.MainWindow as RalleRel;
                var parent = window.DataContext as VM.MainWindowVM;
                // On the TvWallCtrl page no url is required. The tip hides when control is
                // permitted or IsGBDevice is true, the pads are enabled whenever the header is
                // non-blank, and IsSupportYuntaiSpeed alone decides the speed bar.
                if (parent?.CommonBase?.CurrentPage == "TvWallCtrl")
                {
                    tTips.Visibility = playInfo.deviceControlStatus || IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                    tGBTips.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    fsCameraPan.Opacity = tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    fsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(this.Header);
                    eightFsCameraPan.Opacity = tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                    eightFsCameraPan.IsEnabled = !string.IsNullOrWhiteSpace(this.Header);
                    // Exactly one of the two pads is visible, chosen by IsGBDevice. Both
                    // always get the same opacity and enabled state.
                    fsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                    eightFsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                    yuntaiSpeedPan.Visibility = playInfo.IsSupportYuntaiSpeed ? Visibility.Visible : Visibility.Collapsed;
                    this.yuntaiSpeedPan.Value = playInfo.YunTaiSpeed;
                    return;
                }

                // Other pages also require a non-blank url. For example, with url empty and
                // deviceControlStatus true, the tip is still shown, both pads get 0.5 opacity and
                // are disabled, and the speed bar is hidden.
                tTips.Visibility = !string.IsNullOrWhiteSpace(playInfo.url) && (playInfo.deviceControlStatus || IsGBDevice(playInfo)) ? Visibility.Collapsed : Visibility.Visible;
                tGBTips.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                fsCameraPan.Opacity = tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                fsCameraPan.IsEnabled = !(string.IsNullOrWhiteSpace(playInfo.url) || (string.IsNullOrWhiteSpace(this.Header)));
                eightFsCameraPan.Opacity = tTips.Visibility == Visibility.Visible ? 0.5 : 1;
                eightFsCameraPan.IsEnabled = !(string.IsNullOrWhiteSpace(playInfo.url) || (string.IsNullOrWhiteSpace(this.Header)));
                fsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Collapsed : Visibility.Visible;
                eightFsCameraPan.Visibility = IsGBDevice(playInfo) ? Visibility.Visible : Visibility.Collapsed;
                yuntaiSpeedPan.Visibility = !string.IsNullOrWhiteSpace(playInfo.url) && playInfo.IsSupportYuntaiSpeed ? Visibility.Visible : Visibility.Collapsed;

                this.yuntaiSpeedPan.Value = playInfo.YunTaiSpeed;
            });
        }
        /// <summary>
        /// 判断是否显示新云镜方向按钮
        /// </summary>
        /// <param name="playInfo"></param>
        /// <returns></returns>
        private bool IsGBDevice(UserInfor playInfo)
        {
            // True only when deviceSource equals one of these four strings; a null deviceSource
            // gives false.
            return playInfo.deviceSource == "20" || playInfo.deviceSource == "8" || playInfo.deviceSource == "7" || playInfo.deviceSource == "6";
        }

        /// <summary>
        /// 云台转动回调处理
        /// </summary>
        /// <param name="obj"></param>
        public static void CallBackDeviceControl(object obj)
        {
            // The whole callback runs under the cmdList lock, so replies arriving on different
            // threads update the queue one at a time.
            lock (cmdList)
            {
                if (obj == null)
                {
                    return;
                }

                // Expected layout: [0] reply NetDataBase, [1] DeviceControlType, [2] uid, [3]
                // treeType, [4] speed int, [5] fwVersion int, [6] deviceSource string. A reply
                // that is not a NetDataBase is ignored.
                object[] objs = obj as object[];

                if (objs == null || objs.Length < 2)
                {
                    return;
                }

                var netData = objs[0] as NetDataBase;
                var type = (DeviceControlType)objs[1];
                var uid = objs[2] as string;
                var treeType = objs[3] as string;
                var speed = (int)objs[4];
                var fwVersion = (int)objs[5];
                var deviceSource = objs[6] as string;

                if (netData != null)
                {
                    // The reply's type is dequeued only if it matches the head. For example, a
                    // queue of [Up, Stop] with an Up reply leaves [Stop].
                    if (cmdList.Count != 0 && cmdList[0] == Convert.ToInt32(type))
                    {
                        cmdList.RemoveAt(0);
                    }
                    if (netData.code == 0)
                    {
                        // A successful Stop ends the control session. It clears the pressed flags
                        // of both button types, drops the PTZ and device-control listeners and
                        // empties the queue.
                        if (type == DeviceControlType.Stop)
                        {
                            FanShapedButton.IsCameraPanControl = false;
                            EightFanShapedButton.IsCameraPanControl = false;

                            EventMgr.ClearListener(S_ExecutePTZ._ID);
                            EventMgr.ClearListener(S_DeviceControl._ID);
                            cmdList.Clear();
                        }
                        // For sources 6, 7, 8 and 11, a held command is never repeated; Stop is
                        // sent only if something is still queued after this reply.
                        switch (deviceSource)
                        {
                            case "6":
                            case "7":
                            case "8":
                            case "11":
                                if (cmdList.Count != 0)
                                {
                                    DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(DeviceControlType.Stop, uid, treeType, speed, fwVersion, deviceSource);
                                }
                                break;
                            // If Stop is next in the queue, it is sent at once. Otherwise, after
                            // 250 ms, the same command is queued and resent if a pad button is
                            // still held, so each successful reply to a held direction triggers
                            // the next repeat until the button is released.
                            default:
                                if (cmdList.Count != 0 && cmdList[0] == Convert.ToInt32(DeviceControlType.Stop))
                                {
                                    DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(DeviceControlType.Stop, uid, treeType, speed, fwVersion, deviceSource);
                                    break;
                                }
                                AsyncExecuteHelper.AsyncExecuteWaitForSeconds("企标云台执行", () =>
                                {
                                    if (FanShapedButton.IsCameraPanControl || EightFanShapedButton.IsCameraPanControl)
                                    {
                                        // The delayed action runs after the outer lock has been
                                        // released, so it takes the lock again before adding to
                                        // the queue.
                                        lock (cmdList)
                                        {
                                            cmdList.Add(Convert.ToInt32(type));
                                        }
                                        DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(type, uid, treeType, speed, fwVersion, deviceSource);
                                    }
                                }, 250);
                                break;
                        }
                    }
                    else
                    {
                        // A non-zero code queues a Stop on the UI thread. NotifyDeviceControl is
                        // called at once only when the queue was empty; otherwise Stop waits
                        // behind pending commands until a later reply reaches it. Both pressed
                        // flags are then cleared.
                        AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("云台控制回调接口报错", () =>
                        {
                            lock (cmdList)
                            {
                                if (cmdList.Count == 0)
                                {
                                    cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                                    SquaredAction.NotifyDeviceControl(Convert.ToInt32(DeviceControlType.Stop));
                                }
                                else
                                {
                                    cmdList.Add(Convert.ToInt32(DeviceControlType.Stop));
                                }
                            }
                            FanShapedButton.IsCameraPanControl = false;
                            EightFanShapedButton.IsCameraPanControl = false;
                        });
                    }
                }

            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // CloseBar hides this control directly; the event tells other listeners, and this
            // control's own CloseBar listener also runs.
            this.CloseBar(sender);
            EventMgr.TriggerEvent(EventId.LeftFocusZoomAndPtzPanBarClose, null, false);
        }

        private void CloseBar(object sender)
        {
            this.IsShow = false;
        }

        private void ShowBar(object sender)
        {
            // Each handler is removed before it is added, so repeated ShowBar calls leave exactly
            // one subscription of each.
            EventMgr.RemoveListener(EventId.LeftCameraPanBarSwitchShow, this.HandleLeftCameraPanBarShow);
            EventMgr.RemoveListener(EventId.NotifyCameraPanDataContextChanged, this.HandleNotifyCameraPanDataContextChanged);

            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged -= Instance_OnBlockGridItemSeletorChanged;

            EventMgr.AddListener(EventId.LeftCameraPanBarSwitchShow, this.HandleLeftCameraPanBarShow);
            EventMgr.AddListener(EventId.NotifyCameraPanDataContextChanged, this.HandleNotifyCameraPanDataContextChanged);

            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged += Instance_OnBlockGridItemSeletorChanged;

            EventMgr.RemoveListener(EventId.LeftZoomAndPtzBarSpeedSwitchShow, HandleLeftCameraPanSpeedBarShow);
            EventMgr.AddListener(EventId.LeftZoomAndPtzBarSpeedSwitchShow, HandleLeftCameraPanSpeedBarShow);
        }

        /// <summary>
        /// Off the UI thread, the method calls itself through Invoke and returns. Unlike the toggle
        /// handler, a null argument here means hide.
        /// </summary>
        private void HandleLeftCameraPanSpeedBarShow(object obj)
        {
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleLeftCameraPanSpeedBarShow(obj);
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
                yuntaiSpeedPan.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        private void Instance_OnBlockGridItemSeletorChanged(IBlockGridItemSelector obj)
        {
            // Capability flags are recomputed from DeviceTreeFunction before rendering. A null
            // UserInfo still reaches the handler and produces the disabled state.
            if (obj.UserInfo != null)
            {
                obj.UserInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(obj.UserInfo.uid, obj.UserInfo.treeType);
                obj.UserInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(obj.UserInfo.uid, obj.UserInfo.treeType, obj.UserInfo.deviceSource);
            }

            this.HandleNotifyCameraPanDataContextChanged(obj.UserInfo);
            // PlayInfo is set here even when the panel is hidden and the handler returned early,
            // so slider changes still target the selected item.
            PlayInfo = obj.UserInfo;
        }

        private void yuntaiSpeedPan_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncates the value to a whole number. For example, 3.7 becomes 3, which raises
            // ValueChanged once more with 3, and that second pass changes nothing.
            yuntaiSpeedPan.Value = (int)yuntaiSpeedPan.Value;
            if (PlayInfo != null)
            {
                PlayInfo.YunTaiSpeed = (int)yuntaiSpeedPan.Value;
                // The event carries the whole PlayInfo, with the new integer YunTaiSpeed.
                EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedValue, PlayInfo, false);
            }
        }
    }
}
