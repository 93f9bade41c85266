/*
 * Shows a device's focus and zoom controls, or a tip when the device has none, for the device
 * whose data arrives through events. The constructor subscribes to two events: one shows or hides
 * the panel, and the other carries a UserInfor. When the panel is visible, that data sets the
 * header and chooses which of three areas to show. The two static callbacks take results of focus
 * or zoom requests. On success they schedule a step that clears the matching static flag on
 * FocusZoomPan, unregisters the callback and sends a Stop request for the same uid. On failure
 * they only clear the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Actions;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using System.Web.Script.Serialization;
using static IModelDataHandle.NetData.CloudEyes;
using DrareTra.UserInfors;
using IModelDataHandle;
using CyveNo.Styles.Controls;
using static IModelDataHandle.NetData.Login;
using CyveNo.Live;

namespace CyveNo.Views.LeftDevicesTreeViews
{
    /// <summary>
    /// FocusZoomPanCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class FocusZoomPanCtrl : UserControl
    {
        /// <summary>
        /// Hiding uses Collapsed rather than Hidden, so the panel frees its layout space; a Hidden
        /// panel would also read as false here.
        /// </summary>
        public bool IsShow
        {
            get
            {
                return this.Visibility == Visibility.Visible;
            }
            set
            {
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A null value is stored as an empty string.
        /// </summary>
        public string Header
        {
            get
            {
                return tFocusZoomDeviceName.Text;
            }
            set
            {
                tFocusZoomDeviceName.Text = value??string.Empty;
            }
        }

        public FocusZoomPanCtrl()
        {
            InitializeComponent();

            focusZoomBtnClose.Click += BtnClose_Click;

            // Both subscriptions are made once per instance, in the constructor.
            EventMgr.AddListener(CyveNo.Event.EventId.LeftFocusZoomPanBarSwitchShow, HandleLeftFocusZoomPanBarShow);
            EventMgr.AddListener(CyveNo.Event.EventId.NotifyCameraPanDataContextChanged, HandleNotifyFocusZoomPanDataContextChanged);


        }

        /// <summary>
        /// A null argument toggles the current state; otherwise Convert.ToBoolean decides, so true
        /// or "True" shows the panel. The work runs through Dispatcher.Invoke so the UI is always
        /// touched on its own thread.
        /// </summary>
        private void HandleLeftFocusZoomPanBarShow(object obj)
        {
            this.Dispatcher.Invoke(() =>
            {
                bool isShow = !IsShow;
                if(obj!=null)
                {
                    isShow = Convert.ToBoolean(obj);
                }
                IsShow = isShow;
            });
        }

        private void HandleNotifyFocusZoomPanDataContextChanged(object obj)
        {
            // The visibility check runs on the UI thread. While the panel is hidden, updates are
            // dropped, so reopening it shows whatever the last accepted update left.
            if(!this.Dispatcher.Invoke(() => IsShow))
            {
                return;
            }

            UserInfor playInfo = obj as UserInfor;
            // A null or non-UserInfor argument clears the header and shows only the generic tip.
            if(playInfo==null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    Header = "";
                    fsFocusZoomPan.Visibility = Visibility.Collapsed;
                    tFocusZoomTips.Visibility = Visibility.Visible;
                    tGBTips.Visibility = Visibility.Collapsed;
                });
                return;
            }

            this.Dispatcher.Invoke(() =>
            {
                Header = playInfo.currentDevice;
                fsFocusZoomPan.IsFocusEnabled = playInfo.focusControlStatus;
                fsFocusZoomPan.IsZoomEnabled = playInfo.zoomControlStatus;
                // Device sources "6", "7" and "8" always show the control area, even with both
                // capabilities off, and also show tGBTips. tFocusZoomTips is visible exactly when
                // the control area is collapsed. Example: focus false, zoom true, source "1" gives
                // the controls with only zoom enabled and both tips collapsed.
                fsFocusZoomPan.Visibility = playInfo.focusControlStatus || playInfo.zoomControlStatus||playInfo.deviceSource== "8"|| playInfo.deviceSource == "7"|| playInfo.deviceSource == "6" ? Visibility.Visible : Visibility.Collapsed;
                tFocusZoomTips.Visibility =!playInfo.focusControlStatus && !playInfo.zoomControlStatus && playInfo.deviceSource != "8" && playInfo.deviceSource != "7" && playInfo.deviceSource != "6" ? Visibility.Visible : Visibility.Collapsed;
                tGBTips.Visibility =  playInfo.deviceSource=="8"||playInfo.deviceSource=="7"|| playInfo.deviceSource == "6" ? Visibility.Visible : Visibility.Collapsed;

            });
        }

        /// <summary>
        /// Expects an object[] whose first item is a NetDataBase result and whose second is the
        /// device uid. Arrays with fewer than two items are ignored.
        /// </summary>
        public static void CallBackFocusControl(object obj)
        {
            if(obj==null)
            {
                return;
            }

            object[] ps = obj as object[];
            if (ps.Length > 1)
            {
                var state = ps[0] as IModelDataHandle.NetDataBase;

                string uid = ps[1] as string;
                if (state.code == 0)
                {
                    // On success, a delayed action runs with 3000 as its delay argument. It clears
                    // the focus flag, removes this callback from S_FocusControl._ID so it handles
                    // one response, and sends Stop to the same uid.
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("变焦回调", new Action(() =>
                    {
                        CyveNo.Styles.Controls.FocusZoomPan.IsFocusControl = false;
                        DrareTra.Event.EventMgr.RemoveListener(S_FocusControl._ID, CallBackFocusControl);
                        //访问服务器，停止变焦
                        SquaredAction.NotifyFocusControl(Convert.ToInt32(FocusControlType.Stop), uid);
                    }), 3000);
                }
                else
                {
                    // On an error code, only the flag is cleared. The listener stays registered
                    // and no Stop request is sent.
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("变焦回调接口报错", () =>
                    {
                        CyveNo.Styles.Controls.FocusZoomPan.IsFocusControl = false;

                    });
                }
            }
        }

        /// <summary>
        /// Mirrors CallBackFocusControl for zoom, using IsZoomControl, S_ZoomControl._ID and
        /// ZoomControlType.Stop.
        /// </summary>
        public static void CallBackZoomControl(object obj)
        {
            if (obj == null)
            {
                return;
            }

            object[] ps = obj as object[];
            if (ps.Length > 1)
            {
                var state = ps[0] as IModelDataHandle.NetDataBase;

                string uid = ps[1] as string;
                if (state.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("变倍回调", new Action(() =>
                    {
                        CyveNo.Styles.Controls.FocusZoomPan.IsZoomControl = false;
                        DrareTra.Event.EventMgr.RemoveListener(S_ZoomControl._ID, CallBackZoomControl);
                        //访问服务器，停止变倍
                        SquaredAction.NotifyZoomControl(Convert.ToInt32(ZoomControlType.Stop), uid);
                    }), 3000);
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("变倍回调接口报错", () =>
                    {
                        CyveNo.Styles.Controls.FocusZoomPan.IsZoomControl = false;

                    });
                }
            }
        }

        /// <summary>
        /// Closing only collapses the panel. The header and area states remain until the next data
        /// event.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            //Collapse 事件
            IsShow = false;
        }
    }
}
