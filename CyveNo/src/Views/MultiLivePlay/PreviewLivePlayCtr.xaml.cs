/*
 * Code-behind for the multi-live preview page's toolbar: layout-mode picker, HD/SD switch, volume
 * slider, message-button states, recording indicator, full-screen toolbar auto-hide and ending a
 * patrol. The constructor wires it to VM events, static events on VlcPlayerBlockItemVM and
 * MultiBlocksGridTool, and EventMgr listeners, so most methods run as callbacks, often from non-UI
 * threads, and marshal onto the dispatcher. The _isFullScreen flag is shared by the full-screen,
 * mouse-move, message and timer paths and decides whether the toolbar and message buttons may
 * show. Layout and resolution choices are forwarded to VM commands or to VM.SelectedBlockItem, and
 * the labels and buttons here are refreshed from change events.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Airhack;
using CALVOTEC.Views.Controls;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Utilities;
using CyveNo.Event;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.VM;
using System.Windows.Threading;
using IModelDataHandle.RunData;
using IModelDataHandle;
using System.Media;
using System.Drawing;
using ICSharpCode.SharpZipLib.BZip2;
using static DrareTra.Helpers.TalleViaLogHelper;
using CyveNo.Views.MultiLivePlay.Controls;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// 预览直播页面
    /// </summary>
    public partial class PreviewLivePlayCtr : UserControl, INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// Reads and writes DataContext, so a DataContext that is not a PreviewLivePlayVM makes VM
        /// null and every handler that dereferences it throws.
        /// </summary>
        public PreviewLivePlayVM VM
        {
            get => DataContext as PreviewLivePlayVM;
            set => DataContext = value;
        }

        #endregion

        #region 构造方法

        public PreviewLivePlayCtr()
        {
            InitializeComponent();

            // In the XAML designer the constructor stops after InitializeComponent, so no VM,
            // event subscriptions or listeners are created there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // VM must be set before the Init calls and subscriptions below, because their handlers
            // read VM.
            this.VM = PreviewLivePlayVM.GetInstance(this);

            Loaded += PreviewLivePlayCtr_Loaded;

            // ModeChanged on the inner player control and on MultiBlocksGridTool both route to
            // UpdateCurrentBlocksModeUI, so the highlighted layout button follows mode changes
            // from either source.
            preViewCtl.multiLivePlayersCtr.ModeChanged += MultiLivePlayersCtr_ModeChanged;
            // Static event: it fires for every block item in the process, which is why the handler
            // compares against VM.SelectedBlockItem.
            VlcPlayerBlockItemVM.ItemPlayerStateTypeChanged += VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged;
            MultiBlocksGridTool.ModeChanged += MultiBlocksGridTool_ModeChanged;

            // Both Init methods create the command properties and then set the panels' DataContext
            // to this control, so XAML command bindings resolve against this class rather than VM.
            InitBlockModeList();
            InitResolutionsList();

            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener("ShowRecordingBtn", ShowRecordingBtn);
            // The Escape key handler is attached only when an AirControl is current at
            // construction time; one created later is not hooked.
            if (Airhack.AirControl.Current != null)
                Airhack.AirControl.Current.AlphaWindow.KeyUp += AlphaWindow_KeyUp;
            EventMgr.AddListener(EventId.NotifySetMsgWindowsShowMsg, CallBackGetMsgPushWindowsVisiable);
            EventMgr.AddListener(EventId.NotifyMsgCountChange, CallBackMsgCountChange);
            EventMgr.AddListener(EventId.NotifyLiveMouseMove, HandleMouseMove);
        }

        #endregion

        /// <summary>
        /// Set true when a volume drag starts on a block whose volume is enabled.
        /// </summary>
        private bool m_IsDraggingVolumeSilder = false;

        /// <summary>
        /// 是否正在全屏
        /// </summary>
        private bool _isFullScreen = false;

        /// <summary>
        /// 回调处理
        /// </summary>
        private void CallBackAbilityChanged(object pArgs)
        {

        }

        /// <summary>
        /// 视频区域加载完成
        /// </summary>
        private void PreviewLivePlayCtr_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast assumes the main window is a RalleRel and throws otherwise; only a
            // non-MainWindowVM DataContext is tolerated, leaving MyBase null.
            VM.MyBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;

            //正在预览的设备
            var plays = SaveDataPlayDevice.GetPlayingDeviceList();
            // Loaded can fire more than once in WPF, for example when the control is re-added to
            // the tree, and each time these playing notifications are raised again for every saved
            // playing device.
            foreach (var itemCode in plays)
            {
                // Argument layout shared by both events: a "0" flag, the device code and the
                // source name "PreViewCtl".
                var args = new string[] { "0", itemCode, "PreViewCtl" };
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, args);
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, args);
            }

            // Sends false to hide the left camera pan bar while this page is shown.
            EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
        }

        #region 区域一 布局列表&音量设置

        /// <summary>
        /// 音量滑动值发生变化触发事件
        /// </summary>
        private void volumeSilder_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// 开始拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void volumeSilder_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Drags on a block with volume disabled, or with no selected block, leave the flag
            // untouched.
            if (VM.SelectedBlockItem != null && VM.SelectedBlockItem.VolumeEnable)
            {
                m_IsDraggingVolumeSilder = true;
            }
        }

        /// <summary>
        /// 停止拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void volumeSilder_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            //当禁用了声音时不做任何调节
            if (VM.SelectedBlockItem == null || !VM.SelectedBlockItem.VolumeEnable)
            {
                return;
            }
            m_IsDraggingVolumeSilder = true;
            //根据拖动调节视频的音量
            var volume = sender as Slider;
            if (VM.SelectedBlockItem != null)
            {
                VM.SelectedBlockItem.IsVolumeEnable = true;
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so a slider
                // value of 37.6 gives 38 and 42.5 gives 42.
                VM.SelectedBlockItem.VideoVolume = Convert.ToInt32(volume.Value);
            }
        }

        /// <summary>
        /// 画面显示模式改变
        /// </summary>
        /// <param name="obj"></param>
        private void MultiBlocksGridTool_ModeChanged(int obj)
        {
            UpdateCurrentBlocksModeUI();
        }

        /// <summary>
        /// 切换全屏显示模式
        /// </summary>
        /// <param name="obj"></param>
        private void HandleToMulitLivingFullScreen(object obj)
        {
            // Dispatcher.Invoke blocks the raising thread until the UI update finishes, so the
            // event may be triggered from any thread.
            this.Dispatcher.Invoke(() =>
            {
                // The payload goes through Convert.ToBoolean: a null payload counts as false, and
                // a string payload must be "True" or "False" or it throws.
                _isFullScreen = Convert.ToBoolean(obj);
                grToolsBar.Visibility = _isFullScreen
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                GridSpace.Visibility = _isFullScreen ? Visibility.Visible : Visibility.Collapsed;
                // The patrol bar shows only when both full screen and patrol playback are active;
                // leaving full screen always hides it.
                if (_isFullScreen && LivePatrol.IsPlayPatroling)
                {
                    patrolToolsBar.Visibility = Visibility.Visible;
                }
                else
                {
                    patrolToolsBar.Visibility = Visibility.Collapsed;
                }
                // Stopping the auto-hide timer here means no tick from an earlier full-screen
                // session collapses the toolbar after this switch.
                _toolbarCountDown?.Stop();
                if (_isFullScreen)
                {
                    line.Visibility = Visibility.Collapsed;
                    messageBtn.Visibility = Visibility.Collapsed;
                    messageGifBtn.Visibility = Visibility.Collapsed;
                    messageHaveBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    line.Visibility = Visibility.Visible;
                    messageBtn.Visibility = Visibility.Visible;
                    messageGifBtn.Visibility = Visibility.Visible;
                    messageHaveBtn.Visibility = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// Escape raises the same EventMgr event with false, so exiting full screen goes through
        /// HandleToMulitLivingFullScreen and any other listeners of that event.
        /// </summary>
        private void AlphaWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                EventMgr.TriggerEvent(EventId.ToMulitLivingFullScreen, false);
        }

        private void gifMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement element = (MediaElement)sender;
            // The sender is cast directly, so this handler must only be attached to MediaElement
            // instances; it moves Position forward by one millisecond from where playback ended.
            element.Position = element.Position.Add(TimeSpan.FromMilliseconds(1));
        }

        private void CallBackGetMsgPushWindowsVisiable(object obj)
        {
            // In full screen the message buttons stay hidden, so new-message notifications are
            // ignored.
            if (_isFullScreen)
                return;
            // First shows the animated button alone, then, through the awaiting helper with
            // _countDown (3000), switches to the has-messages button; both updates carry the same
            // "新增消息" label.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                messageBtn.Visibility = Visibility.Collapsed;
                messageHaveBtn.Visibility = Visibility.Collapsed;
                messageGifBtn.Visibility = Visibility.Visible;
            });
            AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIBeginInvoke("新增消息", () =>
            {
                messageBtn.Visibility = Visibility.Collapsed;
                messageHaveBtn.Visibility = Visibility.Visible;
                messageGifBtn.Visibility = Visibility.Collapsed;
            }, _countDown);
        }

        /// <summary>
        /// Throws InvalidCastException for an ImageSource that is not a BitmapSource. The caller
        /// owns the returned Bitmap and must dispose it.
        /// </summary>
        public static System.Drawing.Bitmap ImageSourceToBitmap(System.Windows.Media.ImageSource imageSource)
        {
            System.Windows.Media.Imaging.BitmapSource bmpSource = (System.Windows.Media.Imaging.BitmapSource)imageSource;
            // The target is always 32-bit premultiplied ARGB whatever the source format, so
            // CopyPixels below writes 4 bytes per pixel into it.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bmpSource.PixelWidth, bmpSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(
                                new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source. The buffer size is Height times Stride: a
            // 100x50 image has stride 400 and takes 20000 bytes.
            bmpSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bmp.UnlockBits(data);
            return bmp;
        }

        private void CallBackMsgCountChange(object obj)
        {
            // Convert.ToInt32 turns a null payload into 0, which shows the plain message button.
            int msgCount = Convert.ToInt32(obj);
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("新增消息", () =>
            {
                if (msgCount == 0)
                {
                    messageBtn.Visibility = Visibility.Visible;
                    messageGifBtn.Visibility = Visibility.Collapsed;
                    messageHaveBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    messageBtn.Visibility = Visibility.Collapsed;
                    messageGifBtn.Visibility = Visibility.Collapsed;
                    messageHaveBtn.Visibility = Visibility.Visible;
                }
            });
        }
        #endregion

        #region 布局列表
        private void InitBlockModeList()
        {
            // The commands are created before grBlockModes.DataContext is set. These properties
            // raise no change notification, so bindings read them only once, when the DataContext
            // is assigned.
            HandleScreen1SelectedCmd = new CommandBase(HandleScreen1Selected);
            HandleScreen4SelectedCmd = new CommandBase(HandleScreen4Selected);
            HandleScreen5SelectedCmd = new CommandBase(HandleScreen5Selected);
            HandleScreen6SelectedCmd = new CommandBase(HandleScreen6Selected);
            HandleScreen8SelectedCmd = new CommandBase(HandleScreen8Selected);
            HandleScreen9SelectedCmd = new CommandBase(HandleScreen9Selected);
            HandleScreen16SelectedCmd = new CommandBase(HandleScreen16Selected);
            HandleScreen36SelectedCmd = new CommandBase(HandleScreen36Selected);

            grBlockModes.DataContext = this;
            UpdateCurrentBlocksModeUI();
        }

        public CommandBase HandleScreen1SelectedCmd { get; set; }
        public CommandBase HandleScreen4SelectedCmd { get; set; }
        public CommandBase HandleScreen5SelectedCmd { get; set; }
        public CommandBase HandleScreen6SelectedCmd { get; set; }
        public CommandBase HandleScreen8SelectedCmd { get; set; }
        public CommandBase HandleScreen9SelectedCmd { get; set; }
        public CommandBase HandleScreen16SelectedCmd { get; set; }
        public CommandBase HandleScreen36SelectedCmd { get; set; }

        /// <summary>
        /// Each layout handler closes the popup first, even when the chosen mode is already active,
        /// then asks the VM to switch. The button highlight changes later through the ModeChanged
        /// events, not here.
        /// </summary>
        private void HandleScreen1Selected(object obj)
        {
            int mode = 1;
            PART_Popup.IsOpen = false;
            // Compares against the static MultiLivePlayersCtr.Current, while
            // UpdateCurrentBlocksModeUI reads the named multiLivePlayersCtr element.
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen4Selected(object obj)
        {
            int mode = 4;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen5Selected(object obj)
        {
            int mode = 5;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen6Selected(object obj)
        {
            int mode = 6;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen8Selected(object obj)
        {
            int mode = 8;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen9Selected(object obj)
        {
            int mode = 9;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;

            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen16Selected(object obj)
        {
            int mode = 16;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;
            VM.SelectBlocksModeCmd.Execute(mode);
        }

        private void HandleScreen36Selected(object obj)
        {
            int mode = 36;
            PART_Popup.IsOpen = false;
            if (MultiLivePlayersCtr.Current.Mode == mode)
                return;
            VM.SelectBlocksModeCmd.Execute(mode);
        }

        /// <summary>
        /// 更新当前选中布局模式
        /// </summary>
        private void UpdateCurrentBlocksModeUI()
        {
            // All eight mode buttons are collapsed first so that exactly one ends up visible. Mode
            // 9, for example, shows PopupBtn6.
            PopupBtn.Visibility = Visibility.Collapsed;
            PopupBtn2.Visibility = Visibility.Collapsed;
            PopupBtn3.Visibility = Visibility.Collapsed;
            PopupBtn4.Visibility = Visibility.Collapsed;
            PopupBtn5.Visibility = Visibility.Collapsed;
            PopupBtn6.Visibility = Visibility.Collapsed;
            PopupBtn7.Visibility = Visibility.Collapsed;
            PopupBtn36.Visibility = Visibility.Collapsed;
            switch (multiLivePlayersCtr.Mode)
            {
                case 1:
                    PopupBtn.Visibility = Visibility.Visible;
                    break;
                case 4:
                    PopupBtn2.Visibility = Visibility.Visible;
                    break;
                case 5:
                    PopupBtn3.Visibility = Visibility.Visible;
                    break;
                case 6:
                    PopupBtn4.Visibility = Visibility.Visible;
                    break;
                case 8:
                    PopupBtn5.Visibility = Visibility.Visible;
                    break;
                case 9:
                    PopupBtn6.Visibility = Visibility.Visible;
                    break;
                case 16:
                    PopupBtn7.Visibility = Visibility.Visible;
                    break;
                case 36:
                    PopupBtn36.Visibility = Visibility.Visible;
                    break;
                // Any mode outside the eight listed values shows the same button as mode 4.
                default:
                    PopupBtn2.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void MultiLivePlayersCtr_ModeChanged(int fromMode, int toMode)
        {
            UpdateCurrentBlocksModeUI();
        }

        private void PART_Popup_Opened(object sender, System.EventArgs e)
        {
            // Visibility of the 36-block option is re-evaluated each time the popup opens, from
            // the player control's g_IsSupport36Blocks flag.
            popup36Btn.Visibility = multiLivePlayersCtr.g_IsSupport36Blocks ? Visibility.Visible : Visibility.Collapsed;
        }

        public void BlocksPopup_OnClosed(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region 画质选择
        public CommandBase HDSD_HDCmd { get; set; }
        public CommandBase HDSD_SDCmd { get; set; }

        private void InitResolutionsList()
        {
            HDSD_HDCmd = new CommandBase(HandleHighResolutionSelected);
            HDSD_SDCmd = new CommandBase(HandleStandardResolutionSelected);
            // Same pattern as the layout list: commands first, then DataContext so the bindings
            // pick them up.
            grResolution.DataContext = this;
        }
        /// <summary>
        /// 高清
        /// </summary>
        private void HandleHighResolutionSelected(object obj)
        {
            // The button's text doubles as the current-resolution state; "高清" (HD) already showing
            // means nothing to do.
            if (HDSDBtn.Content.ToString() == "高清")
                return;

            #region 日志
            bool playmode = true;
            // Stores 2 into cr under RunDataMgr.CurrentDeviceCode, adding the key when absent; the
            // standard-definition handler stores 1.
            if (cr.ContainsKey(RunDataMgr.CurrentDeviceCode))
            {
                cr[RunDataMgr.CurrentDeviceCode] = playmode ? 2 : 1;
            }
            else
            {
                cr.Add(RunDataMgr.CurrentDeviceCode, playmode ? 2 : 1);
            }
            #endregion

            if (playmode)
            {
                // VM.SelectedBlockItem is dereferenced without a check, so this needs a selected
                // block.
                VM.SelectedBlockItem.SetResolution(ResolutionTypeEnum.HD);
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_HD_definition", RunDataMgr.CurrentDeviceCode);
            }
            else
            {
                VM.SelectedBlockItem.SetResolution(ResolutionTypeEnum.BD);
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_SD_definition", RunDataMgr.CurrentDeviceCode);
            }

            // The label is updated after SetResolution and the log call, so the early-return check
            // above sees the new state on the next click.
            HDSDBtn.Content = playmode ? "高清" : "标清";

            HDSD_Popup.IsOpen = false;
        }

        /// <summary>
        /// 标清
        /// </summary>
        private void HandleStandardResolutionSelected(object obj)
        {
            // "标清" (SD) already showing means standard definition is active, so the handler
            // returns without logging or changing anything.
            if (HDSDBtn.Content.ToString() == "标清")
                return;

            #region 日志
            bool playmode = false;
            if (cr.ContainsKey(RunDataMgr.CurrentDeviceCode))
            {
                cr[RunDataMgr.CurrentDeviceCode] = playmode ? 2 : 1;
            }
            else
            {
                cr.Add(RunDataMgr.CurrentDeviceCode, playmode ? 2 : 1);
            }
            #endregion

            if (playmode)
            {
                VM.SelectedBlockItem.SetResolution(ResolutionTypeEnum.HD);
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_HD_definition", RunDataMgr.CurrentDeviceCode);
            }
            else
            {
                VM.SelectedBlockItem.SetResolution(ResolutionTypeEnum.BD);
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_SD_definition", RunDataMgr.CurrentDeviceCode);
            }

            HDSDBtn.Content = playmode ? "高清" : "标清";

            HDSD_Popup.IsOpen = false;
        }

        /// <summary>
        /// 视频块状态发送改变
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged(VlcPlayerBlockItemVM arg1, PlayerStateTypeEnum arg2)
        {
            // Runs synchronously on the UI thread, because the static event can be raised from
            // player threads.
            this.Dispatcher.Invoke(() =>
            {
                if (arg1 == VM.SelectedBlockItem)
                {
                    // The label is reset only when the selected block stops or closes. Without
                    // PlayInfo it falls back to BD and shows "标清"; otherwise it reflects
                    // PlayInfo.resolution cast to ResolutionTypeEnum.
                    if (arg2 == PlayerStateTypeEnum.StopState || arg2 == PlayerStateTypeEnum.CloseState)
                    {
                        ResolutionTypeEnum dwResolution = ResolutionTypeEnum.BD;
                        if (arg1.PlayInfo != null)
                        {
                            dwResolution = (ResolutionTypeEnum)arg1.PlayInfo.resolution;
                        }
                        HDSDBtn.Content = dwResolution == ResolutionTypeEnum.HD ? "高清" : "标清";
                    }
                }
            });
        }

        public void HDSDBtnPopup_OnClosed(object sender, System.EventArgs e)
        {
        }

        #endregion

        private void ChooseSquared_Click(object sender, RoutedEventArgs e)
        {
            PART_Popup.IsOpen = true;
        }
        private void HDSD_Click(object sender, RoutedEventArgs e)
        {
            HDSD_Popup.IsOpen = true;
        }

        private void ShowRecordingBtn(object obj)
        {
            // A null payload is only logged; any other payload must be a boxed bool, or the cast
            // inside the UI callback throws.
            if (obj == null)
            {
                LogHelper.WriteLog("当前obj为空", LogType.DEBUG);
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("是否展示正在录制按钮", () =>
            {
                // The recording and record buttons are mutually exclusive: true shows the
                // recording indicator, false shows the record button.
                recordingBtn.Visibility = (bool)obj ? Visibility.Visible : Visibility.Collapsed;
                recordBtn.Visibility = (bool)obj ? Visibility.Collapsed : Visibility.Visible;
            });
        }

        /// <summary>
        /// Takes a lambda such as () =&gt; VM and raises PropertyChanged with the member name, "VM"
        /// in that case.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            var propertyName = GetPropertyName<T>(action);
            OnPropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The lambda body must be a member access; any other expression throws
            // InvalidCastException here.
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a handler removed on another thread between
            // the check and the call from causing a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {

                handler(this,
                  new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void messageGifBtn_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展开消息栏", () =>
            {
                messageBtn.Visibility = Visibility.Collapsed;
                messageGifBtn.Visibility = Visibility.Collapsed;
                messageHaveBtn.Visibility = Visibility.Visible;
            });
            // Clicking the animated button switches to the has-messages state and also asks the
            // message window to show its bar, the same event messageBtn_Click raises.
            EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsgBar, "");
        }

        private void messageBtn_Click(object sender, RoutedEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsgBar, "");
        }

        private void BtnHelpClicked(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks this handler until the help window closes.
            var helpWin = new LiveHelpWindow();
            helpWin.ShowDialog();
        }

        #region ToolBarAction

        /// <summary>
        /// 事件倒计时
        /// </summary>
        private const int _countDown = 3000;

        /// <summary>
        /// Created on the first mouse move in full screen and reused afterwards.
        /// </summary>
        private Timer _toolbarCountDown;

        public void OnCountDown(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI change is
            // marshalled. It collapses only while full screen, so a tick arriving after exit has
            // no effect.
            this.Dispatcher.Invoke(() =>
            {
                if (_isFullScreen)
                    grToolsBar.Visibility = Visibility.Collapsed;
            });
        }
        private void ScreenButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The flag is flipped before the call so the player control receives the new state;
            // the toolbar layout itself is updated by HandleToMulitLivingFullScreen when that
            // event fires.
            _isFullScreen = !_isFullScreen;
            multiLivePlayersCtr.SwitchFullScreen(_isFullScreen);
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="obj"></param>
        private void HandleMouseMove(object obj)
        {
            // Mouse moves outside full screen are ignored, because the toolbar is always visible
            // then.
            this.Dispatcher.Invoke(() =>
            {
                if (!_isFullScreen)
                    return;
                // Each move stops the timer and starts it again, so the toolbar hides only after
                // 3000 ms without a move. AutoReset keeps it ticking every 3000 ms until stopped.
                if (_toolbarCountDown == null)
                {
                    _toolbarCountDown = new Timer(_countDown);
                    _toolbarCountDown.AutoReset = true;
                    _toolbarCountDown.Elapsed += OnCountDown;
                }
                else
                    _toolbarCountDown.Stop();

                // The toolbar is shown before the timer restarts, so the first tick is a full
                // interval after the latest move.
                grToolsBar.Visibility = Visibility.Visible;
                _toolbarCountDown.Start();
            });
        }

        #endregion

        #region 轮训操作

        private void BtnEndPatrol_Click(object sender, RoutedEventArgs e)
        {
            VM.EndPatrolCmd.Execute(sender);
            // After ending the patrol, StopPatrolCmd also runs with the pause button as parameter
            // whenever that button's label is anything other than "暂停轮巡".
            if (btnStopPatrol.Content as string != "暂停轮巡")
                VM.StopPatrolCmd.Execute(btnStopPatrol);
        }

        #endregion
    }
}
