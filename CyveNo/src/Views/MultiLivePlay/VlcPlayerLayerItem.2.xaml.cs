/*
 * Overlays one tile of the multi-window live-video grid and turns that tile's player state
 * callbacks into screen changes, timing figures and report records. Each instance finds its own
 * VlcPlayerBlockItemVM through MultiLivePlayersCtr by Id, so Id must be set before any callback
 * arrives. Player states come in through PlayerStateChangedHandle. It updates the loading, tips
 * and background layers, stores per-stage durations in the static dtBegin/dtEnd/dtTdi/dtTd
 * dictionaries keyed by device uid, sends playing-status and log reports, and finally re-evaluates
 * the right-click menu. The menu is built in a fixed order whose positions are the values of
 * menuItemList, and menu clicks are dispatched by header text. EventMgr listeners are added on
 * Loaded and removed on Unloaded, so broadcast events reach only tiles that are in the visual
 * tree.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.SaveData;
using CyveNo.Styles.Controls;
using CyveNo.ViewModels;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.SettingPage;
using DrareTra.Utilities;

namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// VlcPlayerLayerItem.xaml 的交互逻辑
    /// </summary>
    public partial class VlcPlayerLayerItem : UserControl, IBlockGridItem
    {
        /// <summary>
        /// 上一次回调状态值存储
        /// </summary>
        private PlayerStateTypeEnum m_LastPlayType = PlayerStateTypeEnum.PlayStateStart;

        /// <summary>
        /// Shared by every tile. When false, the IsSelected setter always writes a zero border, and
        /// the constructor gives the overlay a fully transparent background; the constructor reads
        /// it only once, at construction.
        /// </summary>
        public static bool IsEnableSelected { get; set; } = true;

        /// <summary>
        /// Only read by the size handler, where the value 1 (together with the watermark setting)
        /// lets the longitude and latitude labels become visible.
        /// </summary>
        private int IsDefault { get; set; }

        /// <summary>
        /// Set only from the full-screen broadcast, which also decides whether the full-screen menu
        /// item reads as enter or exit.
        /// </summary>
        internal bool isFullScreen { get; private set; } = false;

        /// <summary>
        /// 播放状态时间统计
        /// </summary>
        private string playStateTimeContent = "";

        /// <summary>
        /// Each value is a position in ContextMenu.Items as built by InitContextMenu, and the gaps
        /// are the styled separator items. Adding, removing or moving a menu entry means changing
        /// both places, or every indexed header and visibility update will hit the wrong item.
        /// </summary>
        private enum menuItemList
        {
            CloseWin = 0,
            CloseAllWin,
            /// <summary>
            /// The explicit 3 skips position 2, the first separator.
            /// </summary>
            FullScreen = 3,
            UpdateWin,
            LocateToTree,
            /// <summary>
            /// The explicit 7 skips position 6, the second separator; UpdateContextMenuEnable also
            /// starts its live-only loop at 6.
            /// </summary>
            ChangeResolution = 7,
            VideoFilter,
            /// <summary>
            /// The explicit 10 skips position 9, the third separator.
            /// </summary>
            DeviceInfo = 10,
            DeviceName,
            DeviceVolume,
            /// <summary>
            /// The explicit 14 skips position 13, the last separator; the rest run on to Volume at
            /// 19, the final item.
            /// </summary>
            SnapShot = 14,
            Record,
            Intercom,
            Zoom,
            PTZControl,
            Volume,

        }

        /// <summary>
        /// 视窗ID
        /// </summary>
        public int Id { get; set; } = 0;

        /// <summary>
        /// 设备视窗是否显示
        /// </summary>
        public bool Visible
        {
            // Setting false collapses rather than hides, so the tile gives up its layout space.
            get => this.Visibility == Visibility.Visible;
            set => this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 视窗是否正在录像
        /// </summary>
        public bool IsRecording
        {
            // Reports the recording indicator overlay, not the recorder itself; the setter changes
            // only this overlay and the menu header.
            get => grRecording.Visibility == Visibility.Visible;
            set
            {
                grRecording.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                // Keeps the Record menu entry in step with the indicator: true shows the
                // stop-recording label, false the start-recording label.
                if (ContextMenu.Items.Count > Convert.ToInt32(menuItemList.Record) - 1)
                {
                    (ContextMenu.Items[Convert.ToInt32(menuItemList.Record)] as MenuItem).Header = value ? "停止录像" : "开始录像";
                }
            }
        }
        /// <summary>
        /// 视窗是否开启对讲
        /// </summary>
        public bool IsIntercom
        {
            // Only the talk overlay. UpdateContextMenuEnable reads it to put the intercom header
            // back to its "open" label whenever the overlay is hidden.
            get => grIntercom.Visibility == Visibility.Visible;
            set => grIntercom.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// 视窗是否显示设备名称
        /// </summary>
        public bool IsShowDeviceName
        {
            // UpdateContextMenuEnable reads this to relabel the name entry as "show" when the name
            // is hidden.
            get => tDeviceName.Visibility == Visibility.Visible;
            set => tDeviceName.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 是否选中边框显示
        /// </summary>
        public bool IsSelected
        {
            // Derived from the left border width. With IsEnableSelected false, setting true writes
            // 0, so the getter then returns false.
            get => brLayout.BorderThickness.Left > 0;
            set => brLayout.BorderThickness = new Thickness(value && IsEnableSelected ? 2 : 0);
        }

        /// <summary>
        /// 画面是否破损
        /// </summary>
        private bool _illegal = false;
        public bool Illegal
        {
            get => _illegal;
            set
            {
                // The write and the overlay change run on the application dispatcher, so the
                // setter can be called from a player thread. The getter reads the field directly,
                // without dispatching.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _illegal = value;
                    tipsIllegal.Visibility = _illegal ? Visibility.Visible : Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VlcPlayerLayerItem()
        {
            // InitContextMenu needs the XAML parts and application resources to exist, so it must
            // follow InitializeComponent.
            InitializeComponent();
            InitContextMenu();
            // PropertyChanged is reached through the type, so every tile receives changes from
            // every view model; the handler filters by Id.
            VlcPlayerBlockItemVM.PropertyChanged += VlcPlayerBlockItemVM_PropertyChanged;
            // With selection enabled the background is black at alpha 1 of 255, visually clear but
            // a distinct brush from Transparent.
            brLayout.Background = new SolidColorBrush(IsEnableSelected ? Color.FromArgb(1, 0, 0, 0) : Colors.Transparent);
            // Broadcast listeners are tied to Loaded/Unloaded rather than to the constructor, so a
            // tile taken out of the tree stops reacting and one put back registers again.
            Loaded += VlcPlayerLayerItem_Loaded;
            Unloaded += VlcPlayerLayerItem_Unloaded;
            SizeChanged += VlcPlayerLayerItem_SizeChanged;
        }

        /// <summary>
        /// Removes exactly the five listeners added in the Loaded handler; the two lists must stay
        /// paired.
        /// </summary>
        private void VlcPlayerLayerItem_Unloaded(object sender, RoutedEventArgs e)
        {
            EventMgr.RemoveListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.RemoveListener(EventId.NotifyRreshVideo, CallBackRreshVideo);
            EventMgr.RemoveListener(S_GetCameraVolume._ID, CallBackGetCameraVolume);
            EventMgr.RemoveListener(EventId.NotifyLiveBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.RemoveListener(EventId.SwitchIntercomTalkOpen, CallBackSwitchIntercomTalkOpen);
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VlcPlayerLayerItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Five broadcast subscriptions: full screen, refresh, camera volume reply, background
            // setting change and intercom switch.
            EventMgr.AddListener(EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener(EventId.NotifyRreshVideo, CallBackRreshVideo);
            EventMgr.AddListener(S_GetCameraVolume._ID, CallBackGetCameraVolume);
            EventMgr.AddListener(EventId.NotifyLiveBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.AddListener(EventId.SwitchIntercomTalkOpen, CallBackSwitchIntercomTalkOpen);
            // Applies the current background setting and snapshot as soon as the tile is shown.
            InitBackgroundPic();
        }
        /// <summary>
        /// 视窗大小发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VlcPlayerLayerItem_SizeChanged(object sender, RoutedEventArgs e)
        {
            // Scales the coordinate labels with tile width from a 14 pt base at 400 px: 800 px
            // gives 28, 200 px gives 7.
            tLongitude.FontSize = tLatitude.FontSize = 14 * ActualWidth / 400;
            // This handler only ever reveals the labels, and only those with non-blank text; it
            // never collapses them. ReSetStatus clears their text.
            if (IsDefault == 1 && SaveSettingData.IsWaterMarkEnable)
            {
                if (!string.IsNullOrWhiteSpace(tLongitude.Text))
                {
                    tLongitude.Visibility = Visibility.Visible;
                }
                if (!string.IsNullOrWhiteSpace(tLatitude.Text))
                {
                    tLatitude.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 处理窗体的全屏操作
        /// </summary>
        /// <param name="obj"></param>
        private void HandleToMulitLivingFullScreen(object obj)
        {
            // A null payload converts to false; a payload that is not convertible to bool makes
            // Convert throw here.
            isFullScreen = Convert.ToBoolean(obj);
            // The type test skips the header change if position 3 is not a MenuItem.
            if (ContextMenu.Items[Convert.ToInt32(menuItemList.FullScreen)] is MenuItem menuItem)
            {
                menuItem.Header = isFullScreen ? "退出全屏" : "全屏模式";
            }

            // Entering full screen changes only the header. Leaving it hides both the camera pan
            // and the focus/zoom panel by passing false to each.
            if (!isFullScreen)
            {
                MultiLivePlayersCtr.Current.ShowCameraPan(isFullScreen);
                MultiLivePlayersCtr.Current.ShowFocusZoomPan(isFullScreen);
            }

        }

        /// <summary>
        /// 回调实时视频刷新
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackRreshVideo(object pArgs)
        {
            // Every loaded tile hears this broadcast, and each one stops its reconnect timer and
            // reopens its own current PlayInfo, so all tiles restart together.
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            blockItem.SetReconnectTimer(false);
            blockItem.OpenDevice(blockItem.PlayInfo);
        }

        private void CallBackLiveBackgroundChanged(object pArgs)
        {
            // The payload is not used; the setting is read from SaveSettingData instead, which
            // lets InitBackgroundPic pass any value.
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置分屏背景图可见性", () =>
            {
                // Hidden when the default background is configured; otherwise hidden while a
                // picture is on screen and shown when it is not. Queued at Background priority, so
                // it runs after pending higher-priority UI work.
                grBackgroundPic.Visibility = imgBackgroundPic.Visibility = SaveSettingData.IsDefaultLiveBackground ? Visibility.Collapsed : blockItem.VlcPlayerCtl.IsPictureShow ? Visibility.Collapsed : Visibility.Visible;
            }, System.Windows.Threading.DispatcherPriority.Background);
            // Per-user temp folder: Documents\<assembly name>\<mobileName>\PictureTemp.
            var snapshotCurrentFileDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Assembly.GetExecutingAssembly().GetName().Name + @"\" + RunDataMgr.login.mobileName + @"\" + "PictureTemp";
            // One image per tile position, for example Id 3 reads Block_3.jpg.
            var filename = "Block_" + Id.ToString() + ".jpg";
            // If no file exists, the image source is left as it was, so an older picture stays in
            // place.
            if (File.Exists(snapshotCurrentFileDirPath + "\\" + filename))
            {
                AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("设置背景图内容", () =>
                {
                    imgBackgroundPic.Source = UIHelper.GetImage(snapshotCurrentFileDirPath + "\\" + filename);
                });
            }
        }

        /// <summary>
        /// Reply handler for the volume request sent by the volume menu entry. Every tile receives
        /// it, so the request carries the sender's Id and only the matching tile acts on the reply.
        /// </summary>
        private void CallBackGetCameraVolume(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            try
            {
                // A payload that is not an object array ends in the catch below, which only logs
                // it.
                object[] obj = pArgs as object[];
                if (obj.Length != 2)
                {
                    return;
                }

                // The second element is the window id that the menu entry attached to its request.
                int id = Convert.ToInt32(obj[1]);
                if (Id != id)//判断是否是当前对应解码器
                {
                    return;
                }
                S_GetCameraVolume loginVo = obj[0] as S_GetCameraVolume;
                // A non-zero code shows the server message and opens no window.
                if (loginVo.code != 0)
                {
                    //Tip: 请求是否成功
                    ViewModels.NetDataCommon.ShowNetMsg(loginVo);
                    return;
                }
                else
                {
                    // A volumeControl of 0 means the device gives no volume control, so the user
                    // gets a notice instead of the dialog.
                    if (loginVo.data.volumeControl == 0)
                    {
                        ViewModels.MessageBox_Ext.Show("该设备不支持控制音量调节。", "温馨提示");
                        return;
                    }
                    //刷新界面
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("增加广播设备我的分组列表更新checkBox数据回调", () =>
                    {
                        var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
                        // The dialog starts at the current volume from the reply and targets this
                        // tile's uid and binding.
                        CameraVolumeWindow cameraVolumeWindow = new CameraVolumeWindow(loginVo.data.volumeSize, blockItem.PlayInfo.uid, blockItem.PlayInfo.deviceBind);
                        // Modal, so this UI callback waits until the user closes the window.
                        cameraVolumeWindow.ShowDialog();
                    });
                }
            }
            catch(Exception e)
            {
                LogHelper.WriteLog("CallBackGetCameraVolume throw Exception：" + e.ToString());
            }
        }

        /// <summary>
        /// 重置视窗状态（状态及内容）
        /// </summary>
        public void ReSetStatus()
        {
            // Reads the static list directly; SingleOrDefault returns null when no block has this
            // Id and throws if two blocks share it.
            var blockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.SingleOrDefault(p => p.Id == this.Id);
            if (blockItem == null)
                return;
            // Returns the overlay to its idle look and clears name, coordinates and watermark.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"初始化多分屏{Id}浮层内容状态", () =>
            {
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Collapsed;
                // While patrol playback runs, the default poster and the tips panel keep their
                // current visibility.
                if (!LivePatrol.IsPlayPatroling)
                {
                    imgDefault.Visibility = Visibility.Visible;
                    spTips.Visibility = Visibility.Visible;
                }
                tTips.Text = "";
                tNetTips.Visibility = Visibility.Collapsed;
                grIntercom.Visibility = Visibility.Collapsed;
                grRecording.Visibility = Visibility.Collapsed;
                waterMark.Visibility = Visibility.Collapsed;
                // 设备名称
                tDeviceName.Text = string.Empty;
                // 经纬度清空
                tLongitude.Text = string.Empty;
                tLatitude.Text = string.Empty;
            });

            // 移除给此视窗的计时信息
            if (!(String.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid)))
            {
                // Dropping both timestamps matters because PlayerStateChangedHandle seeds dtBegin
                // and dtEnd only when they are missing; without this, the next play of the same
                // uid would measure from the old start time.
                if (VlcPlayerBlockItemVM.dtBegin.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtBegin.Remove(blockItem.PlayInfo?.uid);
                }
                if (VlcPlayerBlockItemVM.dtEnd.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtEnd.Remove(blockItem.PlayInfo?.uid);
                }
            }
            
            //写通知正在播放实体
            if (!LivePatrol.IsPlayPatroling)
            {
                // The leading "1" marks a stop, as opposed to the "0" that NotifyDeviceTreeSetting
                // sends when a device starts. The device tree is left unchanged during patrol,
                // while the group list below is always told.
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
            }

            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
            // Undoes the AddPlayingDeviceList done by NotifyDeviceTreeSetting.
            SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.PlayInfo?.uid);
            // Status 0 here; elsewhere in this file 1 marks playing, -1 and -2 mark failures.
            SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, 0); //设备离线
            // Also collapses the damaged-picture tip through the Illegal setter.
            Illegal = false;
        }
        /// <summary>
        /// 临时性的重置视窗状态（状态及内容）
        /// </summary>
        public void ReSetStatusTemp()
        {
            // A lighter reset than ReSetStatus. It leaves the name, coordinates, watermark, saved
            // playing list and Illegal flag as they are, and tells the device tree even during
            // patrol. It runs synchronously on this control's dispatcher.
            this.Dispatcher.Invoke(() =>
            {
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Collapsed;
                if (!LivePatrol.IsPlayPatroling)
                {
                    imgDefault.Visibility = Visibility.Visible;
                    spTips.Visibility = Visibility.Visible;
                }
                tTips.Text = "";
                tNetTips.Visibility = Visibility.Collapsed;
                grIntercom.Visibility = Visibility.Collapsed;
                grRecording.Visibility = Visibility.Collapsed;
            });

            // 移除给此视窗的计时信息
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            // The same timestamp clean-up as ReSetStatus, so the next attempt for this uid starts
            // a new timing cycle.
            if (!(String.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid)))
            {
                if (VlcPlayerBlockItemVM.dtBegin.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtBegin.Remove(blockItem.PlayInfo?.uid);
                }
                if (VlcPlayerBlockItemVM.dtEnd.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtEnd.Remove(blockItem.PlayInfo?.uid);
                }
            }
            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });

            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
            // Reports the device as not playing even though the saved playing list keeps it.
            SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, 0); //设备离线
        }

        /// <summary>
        /// Runs synchronously on the UI thread. A return inside a case leaves only the lambda, so
        /// changes from other tiles' view models are simply ignored, as are property names not
        /// listed here.
        /// </summary>
        private void VlcPlayerBlockItemVM_PropertyChanged(VlcPlayerBlockItemVM itemVm, string property)
        {
            this.Dispatcher.Invoke(() =>
            {
            switch (property)
            {
                // Keeps the Volume entry's label in step with the listening state.
                case "IsVolumeEnable"://语音监听状态
                    if (Id != itemVm.Id)
                        return;
                    (ContextMenu.Items[Convert.ToInt32(menuItemList.Volume)] as MenuItem).Header = itemVm.IsVolumeEnable ? "关闭语音监听" : "开启语音监听";
                    break;
                // Keeps the Intercom entry's label in step with the talk state.
                case "IsIntercom"://语音对讲状态
                    if (Id != itemVm.Id)
                        return;
                    (ContextMenu.Items[Convert.ToInt32(menuItemList.Intercom)] as MenuItem).Header = itemVm.IsIntercom ? "关闭语音对讲" : "开启语音对讲";
                    break;
                // Shows or hides the watermark and refreshes its text from the view model.
                case "IsShowWaterMark":
                        if (Id == itemVm.Id)
                        {
                            waterMark.Visibility = itemVm.IsShowWaterMark ? Visibility.Visible : Visibility.Collapsed;
                            waterMark.Mark = itemVm.MarkContent;
                        }
                            
                        break;
            }
            });
        }

        /// <summary>
        /// 视频状态变更通知
        /// </summary>
        /// <param name="playerStateType"></param>
        /// <param name="msg"></param>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType, string msg = null)
        {
            // Records the raw incoming state before the remapping below. ResetHDSDMenuEnable
            // relies on it, so a DeviceIframe callback leaves DeviceIframe here even though the
            // menus are later treated as playing.
            m_LastPlayType = playerStateType;
            // 获取操作视窗对象
            if (MultiLivePlayersCtr.Current == null)
                return;
            if (String.IsNullOrWhiteSpace(playerStateType.ToString()))
                return;
            // Later steps use blockItem without null checks, so a tile whose Id has no block fails
            // here.
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);

            //过滤播放停止状态
            if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                playerStateType = PlayerStateTypeEnum.PlayStateStart;
            }
            else if (blockItem.IsSuspend && playerStateType == PlayerStateTypeEnum.PlayStateNoMediaPacketRebuilding)
            {
                //当挂起下用 遇到VLC 需要更多缓存状态是需要屏蔽； 防止刷成屏播放不流畅； 
                playerStateType = PlayerStateTypeEnum.PlayStateStart;
            }
            else if (!String.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                //当上一次有播放缓存之后状态不是 播放中或者设备不在线时无论如何显示无法播放
                if (!(String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice)) && playerStateType == PlayerStateTypeEnum.PlayStateStart)
                {
                    return;
                }
            }

            // Common first pass for every state; the case blocks below run after it and override
            // parts of it. For example Requesting hides the default poster again and fills in the
            // tips text.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"分屏{Id}的PlayerStateChangedHandle状态回调{playerStateType}对UI显示处理", () =>
            {
                // A picture counts as shown for Playing, DeviceIframe and DeviceIframeToIFrmFail;
                // every other state shows the tips panel instead.
                blockItem.VlcPlayerCtl.IsPictureShow = (playerStateType == PlayerStateTypeEnum.Playing ||
    playerStateType == PlayerStateTypeEnum.DeviceIframe || playerStateType == PlayerStateTypeEnum.PlayStateDeviceIframeToIFrmFail);
                spTips.Visibility = blockItem.VlcPlayerCtl.IsPictureShow ? Visibility.Collapsed : Visibility.Visible;
                // Applies the same background rule as CallBackLiveBackgroundChanged, using the
                // flag set just above.
                grBackgroundPic.Visibility = imgBackgroundPic.Visibility = SaveSettingData.IsDefaultLiveBackground ? Visibility.Collapsed : blockItem.VlcPlayerCtl.IsPictureShow ? Visibility.Collapsed : Visibility.Visible;
                imgDefault.Visibility = Visibility.Visible;
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Visible;
                tNetTips.Visibility = Visibility.Collapsed;
            });

            // 记录时间戳
            if (!(string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid)))
            {
                if (!VlcPlayerBlockItemVM.dtEnd.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtEnd.Add(blockItem.PlayInfo?.uid, DateTime.Now);
                }
                if (!VlcPlayerBlockItemVM.dtBegin.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtBegin.Add(blockItem.PlayInfo?.uid, DateTime.Now);
                }
            }

            //状态处理
            switch (playerStateType)
            {
                // Hands the error to the view model with no tip or report.
                case PlayerStateTypeEnum.ProRenderUrlError:
                    blockItem?.PlayErrorOccur();
                    break;
                // Also reached through the remaps above whenever a tile has no uid.
                case PlayerStateTypeEnum.PlayStateStart:
                    ReSetStatus();
                    break;
                // Shows the message from the player if there is one, else the device-offline text,
                // and reports status -2.
                case PlayerStateTypeEnum.PlayStateResLmt:
                    this.Dispatcher.Invoke(() =>
                    {
                        if (String.IsNullOrEmpty(msg))
                        {
                            tTips.Text = "设备不在线";
                        }
                        else
                        {
                            tTips.Text = msg;
                        }
                    });
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -2);   //播放失败
                    break;
                // Forces the tips line visible before writing the no-permission text.
                case PlayerStateTypeEnum.PlayStateNoRights:
                    this.Dispatcher.Invoke(() =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        tTips.Text = "设备不在您管辖范围无权播放";
                    });
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -2);   //播放失败
                    // Pattern repeated in several branches: a tile with no device name and index
                    // -1 is closed after the failure is handled.
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    break;
                // Without a message, only the tip changes. With one, the error is passed on,
                // status -2 is sent and a fail record is logged.
                case PlayerStateTypeEnum.PlayStateRequestFailed:    //Requesting 获取链接失败,
                    this.Dispatcher.Invoke(() =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        if (String.IsNullOrEmpty(msg))
                        {
                            tTips.Text = "获取视频地址失败";
                        }
                        else
                        {
                            tTips.Text = msg;
                        }
                    });
                    if (!String.IsNullOrEmpty(msg))
                    {
                        blockItem?.PlayErrorOccur();
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -2);   //播放失败

                        //上报播放失败信息   （获取视频地址失败）
                        NetDataBase nDataBase6 = new NetDataBase() { code = 300001, msg = "获取视频地址失败" };
                        // Seconds since the attempt began; Convert.ToInt64 rounds to the nearest
                        // whole number, so 12.6 becomes 13.
                        nDataBase6.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                        // tdi is the request-to-connect time in milliseconds that the Connecting
                        // branch stored; 0 when that stage was never reached.
                        if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            nDataBase6.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                        }
                        else
                        {
                            nDataBase6.tdi = 0;
                        }
                        nDataBase6.td = 0;
                        nDataBase6.at = TalleViaLogHelper.actionType;
                        // Fail records stop after five retries: only PlayFailTimes 0 to 4 are
                        // logged.
                        if (blockItem.PlayFailTimes < 5)
                        {
                            TalleViaLogHelper.AddTalleViaLog(nDataBase6, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                        }
                    }
                    break;
                // Reporting pattern shared by most failure branches: after a successful play the
                // failure goes out as 30041/live_PlayingToError; on the first try as the branch's
                // opening code; on retries 1 to 4 as live_PlayingReconnect; from the fifth retry
                // on, nothing.
                case PlayerStateTypeEnum.PlayStateConnectFail:    //Connecting
                    if (blockItem.PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "无法与服务端建立连接", "live_PlayingToError");
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "无法与服务端建立连接", "live_openUrlFail");
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "无法与服务端建立连接", "live_PlayingReconnect");
                    }
                    // Forces the tips line visible before writing the connection-failure text.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        tTips.Text = "无法与服务端建立连接";
                    });

                    // Hands the failure to the view model before status -1 and the fail record.
                    blockItem?.PlayErrorOccur();
                    // Tiles are numbered from 1 in console text, so Id 0 prints as window 1.
                    Console.WriteLine($"视窗【{blockItem.Id + 1}】视频渲染失败！");
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败

                    //上报播放失败信息   （无法与服务端建立连接）
                    NetDataBase nDataBase = new NetDataBase() { code = 300002, msg = "无法与服务端建立连接" };
                    nDataBase.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase.tdi = 0;
                    }
                    nDataBase.td = 0;
                    nDataBase.at = TalleViaLogHelper.actionType;
                    if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.AddTalleViaLog(nDataBase, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                    }

                    // The play URL goes through LogHelper.RetEncrptMsg before being printed.
                    Console.WriteLine($"视窗【{blockItem.Id + 1}】视频渲染失败！ 设备码【{blockItem.PlayInfo?.uid}】 Playurl:【{LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url)}】 - {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:zzz")}");
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    break;
                // These two states only log and report. Unlike the neighbouring failures they
                // change no tip, playing status or view model state.
                case PlayerStateTypeEnum.PlayStateRTSPFailed:     //播放失败
                case PlayerStateTypeEnum.PlayStateOpenErr:    //播放失败
                    Console.WriteLine($"视窗【{blockItem.Id + 1}】{tDeviceName.Text}{playerStateType}");
                    LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url) + "】");
                    if (blockItem.PlaySuccess)
                    {
                        // The report text tells an RTSP connection failure apart from a session
                        // set-up failure after connecting.
                        if (PlayerStateTypeEnum.PlayStateRTSPFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "无法与rtsp服务端建立连接", "live_PlayingToError");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "鉴权失败，与服务端连接建立成功，但是建立rtsp session失败,可能是地址过期导致", "live_PlayingToError");
                        }
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        if (PlayerStateTypeEnum.PlayStateRTSPFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "无法与rtsp服务端建立连接", "live_openUrlFail");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "鉴权失败，与服务端连接建立成功，但是建立rtsp session失败,可能是地址过期导致", "live_openUrlFail");
                        }
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        if (PlayerStateTypeEnum.PlayStateRTSPFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "无法与rtsp服务端建立连接", "live_PlayingReconnect");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30004", "鉴权失败，与服务端连接建立成功，但是建立rtsp session失败,可能是地址过期导致", "live_PlayingReconnect");
                        }
                    }
                    break;
                // Four player errors share one flow and differ only in the report code and text
                // chosen below: 30008, 30012, 30007 or 30013 on a first try, and 30041 after a
                // successful play.
                case PlayerStateTypeEnum.PlayStateError:
                case PlayerStateTypeEnum.PlayStateVideoFrameError:
                case PlayerStateTypeEnum.PlayStateEarlyPictureSkip:
                case PlayerStateTypeEnum.PlayStateMediaPlayerError:
                    if (blockItem.PlaySuccess)
                    {
                        if (PlayerStateTypeEnum.PlayStateVideoFrameError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "视频时间戳和操作系统时间戳的差值远远大于可延迟的时间阈值", "live_PlayingToError");
                        }
                        else if (PlayerStateTypeEnum.PlayStateEarlyPictureSkip == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "解码器无法进入开始等待状态", "live_PlayingToError");
                        }
                        else if (PlayerStateTypeEnum.PlayStateError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "其他未知错误", "live_PlayingToError");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "播放器内部MediaPlayerEncounteredError触发的错误", "live_PlayingToError");
                        }
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        if (PlayerStateTypeEnum.PlayStateVideoFrameError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30008", "视频时间戳和操作系统时间戳的差值远远大于可延迟的时间阈值", "live_VideoFrameError");
                        }
                        else if (PlayerStateTypeEnum.PlayStateEarlyPictureSkip == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30012", "解码器无法进入开始等待状态", "live_EarlyPictureSkip");
                        }
                        else if (PlayerStateTypeEnum.PlayStateError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30007", "其他未知错误", "live_playError");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30013", "播放器内部MediaPlayerEncounteredError触发的错误", "live_MediaPlayerEncounteredError");
                        }
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        if (PlayerStateTypeEnum.PlayStateVideoFrameError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30008", "视频时间戳和操作系统时间戳的差值远远大于可延迟的时间阈值", "live_PlayingReconnect");
                        }
                        else if (PlayerStateTypeEnum.PlayStateEarlyPictureSkip == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30012", "解码器无法进入开始等待状态", "live_PlayingReconnect");
                        }
                        else if (PlayerStateTypeEnum.PlayStateError == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30007", "其他未知错误", "live_PlayingReconnect");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30013", "播放器内部MediaPlayerEncounteredError触发的错误", "live_PlayingReconnect");
                        }
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        // Writes four spaces, leaving a blank but non-empty tip line.
                        tTips.Text = "    ";
                    });
                    blockItem?.PlayErrorOccur();
                    Console.WriteLine($"视窗【{blockItem.Id + 1}】视频渲染失败！");
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败

                    //上报播放失败信息
                    NetDataBase nDataBase2 = new NetDataBase() { code = 300002, msg = "PlayerError" };
                    nDataBase2.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase2.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase2.tdi = 0;
                    }
                    nDataBase2.td = 0;
                    nDataBase2.at = TalleViaLogHelper.actionType;
                    if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.AddTalleViaLog(nDataBase2, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                    }

                    Console.WriteLine($"视窗【{blockItem.Id + 1}】视频渲染失败！ 设备码【{blockItem.PlayInfo?.uid}】 Playurl:【{LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url)}】 - {DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:zzz")}");
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }

                    break;
                //播放 通过telnet或者HTTP向EasyDarwin拉流,重连4次 都没有 NoMediaPacket
                case PlayerStateTypeEnum.PlayStateNoMediaPacket:    //播放失败
                    if (blockItem.PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "流媒体超时错误，超过30秒没有获取到rtp", "live_PlayingToError");
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30006", "流媒体超时错误，超过30秒没有获取到rtp", "live_openNoVideoFrame");
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30006", "流媒体超时错误，超过30秒没有获取到rtp", "live_PlayingReconnect");
                    }
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败
                    this.Dispatcher.Invoke(() =>
                    {
                        tTips.Text = @"网络不稳定，建议检查网络情况，减少路数播放";
                    });
                    blockItem?.PlayErrorOccur();
                    break;
                // Decoder creation and D3D11 device failures share one flow; only the report text
                // differs.
                case PlayerStateTypeEnum.PlayStateDecodeCreateFail:    //播放失败
                case PlayerStateTypeEnum.PlayStateCreateD3D11DeviceFailed:
                    if (blockItem.PlaySuccess)
                    {
                        if (PlayerStateTypeEnum.PlayStateCreateD3D11DeviceFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "d3d11渲染器无法正常渲染画面", "live_PlayingToError");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "解码器无法正常打开", "live_PlayingToError");
                        }
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        if (PlayerStateTypeEnum.PlayStateCreateD3D11DeviceFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30005", "d3d11渲染器无法正常渲染画面", "live_openDecoderError");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30005", "解码器无法正常打开", "live_openDecoderError");
                        }
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        if (PlayerStateTypeEnum.PlayStateCreateD3D11DeviceFailed == playerStateType)
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30005", "d3d11渲染器无法正常渲染画面", "live_PlayingReconnect");
                        }
                        else
                        {
                            TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30005", "解码器无法正常打开", "live_PlayingReconnect");
                        }
                    }
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败
                    this.Dispatcher.Invoke(() =>
                    {
                        tTips.Text = @"视频解码失败";
                    });
                    //上报播放失败信息   （视频渲染失败）
                    NetDataBase nDataBase3 = new NetDataBase() { code = 300002, msg = "DecoderError" };
                    nDataBase3.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase3.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase3.tdi = 0;
                    }
                    // Unlike the earlier failure records, this one includes td, the
                    // connect-to-playing time measured so far.
                    if (VlcPlayerBlockItemVM.dtTd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase3.td = Convert.ToInt64(VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase3.td = 0;
                    }
                    nDataBase3.at = TalleViaLogHelper.actionType;
                    if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.AddTalleViaLog(nDataBase3, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                    }

                    blockItem?.PlayErrorOccur();
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    break;
                // Sends status -1 and clears the tip only when it still shows the exact 85% text
                // written by the Loaded branch; change both strings together.
                case PlayerStateTypeEnum.PlayStateNoMediaPacketRebuilding:
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败
                    this.Dispatcher.Invoke(() =>
                    {
                        if (tTips.Text == "加载中...85%")
                        {
                            tTips.Text = "";
                        }
                    });
                    blockItem?.PlayErrorOccur();
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    break;
                // Shows the no-stream tip and always logs the fail record, with no retry limit.
                case PlayerStateTypeEnum.PlayStateNoIFrame:    //播放失败
                    if (blockItem.PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "5分钟没有收到i帧", "live_PlayingToError");
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30011", "5分钟没有收到i帧", "live_NoVideoFrame");
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30011", "5分钟没有收到i帧", "live_PlayingReconnect");
                    }
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);   //播放失败
                    this.Dispatcher.Invoke(() =>
                    {
                        tTips.Text = "客户端接收不到设备视频流";
                    });

                    //上报播放失败信息   （客户端接收不到设备视频流）
                    NetDataBase nDataBase4 = new NetDataBase() { code = 300003, msg = "客户端接收不到设备视频流" };
                    nDataBase4.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase4.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase4.tdi = 0;
                    }
                    if (VlcPlayerBlockItemVM.dtTd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase4.td = Convert.ToInt64(VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid]);
                    }
                    else
                    {
                        nDataBase4.td = 0;
                    }
                    nDataBase4.at = TalleViaLogHelper.actionType;
                    TalleViaLogHelper.AddTalleViaLog(nDataBase4, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                    blockItem?.PlayErrorOccur();
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    break;
                // Both early stages show the loading image only on tiles taller than 170 px and
                // only outside patrol. The tip shows 10% while requesting and 60% while
                // connecting.
                case PlayerStateTypeEnum.PlayStateRequesting:     //请求地址
                case PlayerStateTypeEnum.PlayStateConnecting:    //Connecting
                    // 获取操作视窗对象
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!LivePatrol.IsPlayPatroling)
                        {
                            if (ActualHeight > 170)
                            {
                                imgLoading.Visibility = Visibility.Visible;
                            }
                            tTips.Text = "加载中..." + (playerStateType == PlayerStateTypeEnum.PlayStateRequesting ? "10%" : "60%");
                            imgDefault.Visibility = Visibility.Collapsed;
                        }
                        // The counter work sits inside the synchronous Invoke, so it is finished
                        // before the timing code below runs.
                        if (playerStateType == PlayerStateTypeEnum.PlayStateRequesting)
                        {
                            // 切换设备后重置播放计数
                            if (String.IsNullOrWhiteSpace(blockItem.LastUid) || blockItem.LastUid != blockItem.PlayInfo?.uid)
                            {
                                blockItem.LastUid = blockItem.PlayInfo?.uid;
                                blockItem.PlayFailTimes = 0;
                                blockItem.PlaySuccess = false;
                                blockItem.PlayFirstTime = true;
                            }
                            playStateTimeContent = "";
                            // Marks the device as playing and sets the name text at request time,
                            // before any picture arrives.
                            NotifyDeviceTreeSetting(blockItem);
                            // The first request after a device change only uses up the first-try
                            // flag; each later request counts as a retry. A new uid gives 0 on its
                            // first request, then 1 and 2 on the next two, until Loaded or Playing
                            // puts it back to 0.
                            if (blockItem.PlayFirstTime)
                            {
                                blockItem.PlayFirstTime = false;
                            }
                            else
                            {
                                blockItem.PlayFailTimes++;
                            }
                        }
                    });

                    // Request stage: time from the seeded dtBegin to now, which is near zero when
                    // Requesting is the first state seen for the uid. dtEnd moves to now to start
                    // the connect stage.
                    if (playerStateType == PlayerStateTypeEnum.PlayStateRequesting)
                    {
                        VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                        var playRequest = VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid];
// For example dtBegin 10:00:00 and Requesting at 10:00:01.5 gives "1.5".
string tempRe = playRequest.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                        if (!LivePatrol.IsPlayPatroling)
                        {
                           Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Requesting耗时：" + tempRe + "秒");
                           LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Requesting耗时：" + tempRe + "秒");
                        }
                        // Starts a new stage summary; the later stages append to it and Playing
                        // prints it with the total.
                        playStateTimeContent = "Requesting耗时：" + tempRe + "秒";
                    }
                    else
                    {
                        // Connect stage: seconds since the Requesting boundary, stored in dtTdi as
                        // milliseconds (0.8 s becomes 800), then dtEnd moves on.
                        var playConneting = DateTime.Now;
double logDouble = playConneting.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;
string tempCo = logDouble.ToString();
                        if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid] = logDouble * 1000;
                        }
                        else
                        {
                            VlcPlayerBlockItemVM.dtTdi.Add(blockItem.PlayInfo?.uid, logDouble * 1000);
                        }
                        if (!LivePatrol.IsPlayPatroling)
                        {
                           Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Requesting-Connecting耗时：" + tempCo + "秒");
                           LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Requesting-Connecting耗时：" + tempCo + "秒");
                        }
                        VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                        playStateTimeContent += " Connecting耗时：" + tempCo + "秒";
                    }
                    break;
                // Load stage: seconds from Connecting to Loaded, stored in dtTd as milliseconds
                // and replacing any earlier value.
                case PlayerStateTypeEnum.PlayStateLoaded:     //视频缓存完毕，开始解码
                    var _time4 = DateTime.Now;
double _Connecting_PlayMs = _time4.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;
string _temp4 = _Connecting_PlayMs.ToString();
                    if (VlcPlayerBlockItemVM.dtTd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid] = _Connecting_PlayMs * 1000;
                    }
                    else
                    {
                        VlcPlayerBlockItemVM.dtTd.Add(blockItem.PlayInfo?.uid, _Connecting_PlayMs * 1000);
                    }
                    if (!LivePatrol.IsPlayPatroling)
                    {
                       Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Connecting-Play耗时：" + _temp4 + "秒");
                       LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Connecting-Play耗时：" + _temp4 + "秒");
                    }
                    VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                    playStateTimeContent += " Play耗时：" + _temp4 + "秒";

                    // Hides the default poster and, outside patrol, shows the 85% loading text
                    // that the rebuilding branch later checks for.
                    this.Dispatcher.Invoke(() =>
                    {
                        // 隐藏默认海报
                        imgDefault.Visibility = Visibility.Collapsed;
                        if (!LivePatrol.IsPlayPatroling)
                        {
                            if (ActualHeight > 170)
                            {
                                imgLoading.Visibility = Visibility.Visible;
                            }
                            tTips.Text = "加载中...85%";
                        }
                    });
                    // Status 1 goes out as soon as the stream has loaded, before Playing arrives.
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo.uid, 1);   //播放成功

                    DeviceItem device = DeviceTreeFunction.GetCurrentDeviceItem(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.treeType);
                    // Devices whose channelAbility is 1 get a fixed 32:9 tile; all others use the
                    // decoded picture size.
                    if (device != null && device.channelAbility == 1)
                    {
                        //视窗设置成32：9（多通道设备专用10个设备使用）
                        blockItem.SetAspectRatio(32, 9);
                    }
                    else
                    {
                        blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                    }

                    // A completed load clears the retry count, so the next failure is treated as a
                    // first try again.
                    blockItem.PlayFailTimes = 0;//播放成功后次数恢复为0
                    break;
                case PlayerStateTypeEnum.Playing:
                    // Re-applies the saved hue, brightness, contrast and saturation each time
                    // playback starts.
                    blockItem.VideoSetHue(blockItem.PlayInfo.Hue);
                    blockItem.VideoSetBrightness(blockItem.PlayInfo.Brightness);
                    blockItem.VideoSetContrast(blockItem.PlayInfo.Contrast);
                    blockItem.VideoSetSaturation(blockItem.PlayInfo.Saturation);
                    // From here on, failures are reported under the after-success codes.
                    blockItem.PlaySuccess = true;//播放成功后标识为true
                    TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30000", "", "live_playingDevice");

                    var _time6 = DateTime.Now;
// The Loaded-to-Playing time is added to the load time already in dtTd, so td spans connect to
// live. For example 0.4 s plus 0.6 s gives 1000.
double _Play_LivingMs = _time6.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;
string _temp6 = _Play_LivingMs.ToString();
                    if (VlcPlayerBlockItemVM.dtTd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid] += _Play_LivingMs * 1000;
                    }
                    else
                    {
                        VlcPlayerBlockItemVM.dtTd.Add(blockItem.PlayInfo?.uid, _Play_LivingMs * 1000);
                    }
                    VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                    if (!LivePatrol.IsPlayPatroling)
                    {
                       Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Play-Living耗时：" + _temp6 + "秒");
                       LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Play-Living耗时：" + _temp6 + "秒");
                    }
                    playStateTimeContent += " Living耗时：" + _temp6 + "秒";
// Total is dtEnd minus dtBegin, that is, from the first state seen to now.
var _temp7 = VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid].Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                    if (!LivePatrol.IsPlayPatroling)
                    {
                       Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Total耗时：" + _temp7 + "秒——" + playStateTimeContent);
                       LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Total耗时：" + _temp7 + "秒——" + playStateTimeContent);
                    }
                    // One record is sent twice, as a success entry and as a timing entry with the
                    // record serialized.
                    NetDataBase playDataBase = new NetDataBase() { code = 300000, msg = "实时视频链接播放耗时" };
                    playDataBase.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        playDataBase.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                        // Zeroed after reading so a later report for the same uid does not reuse
                        // this attempt's figure; the key itself stays.
                        VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid] = 0;
                    }
                    else
                    {
                        playDataBase.tdi = 0;
                    }
                    if (VlcPlayerBlockItemVM.dtTd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        playDataBase.td = Convert.ToInt64(VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid]);
                        // Same reset for the connect-to-live total.
                        VlcPlayerBlockItemVM.dtTd[blockItem.PlayInfo?.uid] = 0;
                    }
                    else
                    {
                        playDataBase.td = 0;
                    }
                    playDataBase.at = TalleViaLogHelper.actionType;
                    TalleViaLogHelper.AddTalleViaLog(playDataBase, "30000", "", "pc_live_play_success", blockItem.PlayInfo?.uid);
                    TalleViaLogHelper.AddTalleViaLog(playDataBase, "30000", "", "pc_live_play_time", blockItem.PlayInfo?.uid, playDataBase.JsonSerializerByObj(false));

                    //新加通道设备特殊处理（一台设备包含多个通道）
                    DeviceItem device2 = DeviceTreeFunction.GetCurrentDeviceItem(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.treeType);
                    if (device2 != null && device2.channelAbility == 1)
                    {
                        //视窗设置成32：9（多通道设备专用10个设备使用）
                        blockItem.SetAspectRatio(32, 9);
                    }
                    else
                    {
                        blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                    }
                    if (!LivePatrol.IsPlayPatroling)
                    {
                        // Outside patrol, a delayed job refreshes the cascading permissions and
                        // the device binding, and re-enables the focus/zoom button only when this
                        // tile is the selected one.
                        AsyncExecuteHelper.AsyncExecuteWaitForSeconds("设置实时视频比例及获取设备能力集", () =>
                        {
                            //获取云台能力集 修改通道设备入参
                            GroupDataMgr.GetDeviceCascadingPermission(blockItem.PlayInfo?.uid);
                            CusDeviceMgr.GetDeviceCascadingPermission(blockItem.PlayInfo?.uid);
                            Task.Delay(800);

                            blockItem.PlayInfo.deviceBind = DeviceTreeFunction.DeviceBindInfo(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.treeType);
                            if (Id == MultiBlocksGridTool.SelectedId)
                            {
                                EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, blockItem.PlayInfo.focusControlStatus || blockItem.PlayInfo.zoomControlStatus);
                            }

                        }, 800);
                    }

                    //通知获取设备正在播放状态
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo.uid, 1);   //正在播放


                    // 播放过程写入成功日志，发送通知，刷新默认数据
                    NotifyDeviceTreeSetting(blockItem);

                    // Per-user name hiding is kept in Documents\<assembly
                    // name>\DeviceNameConfig.ini, with the login phone as section and the uid as
                    // key. The value "1", written by the name menu entry, means hidden.
                    var _iniHelper = new IniHelper(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Assembly.GetExecutingAssembly().GetName().Name + @"\DeviceNameConfig.ini");
                    var hideStr = _iniHelper.IniReadValue(LoginUserModel.phone, blockItem.PlayInfo?.uid);
                    bool isHide = hideStr == "1";
                    if (isHide)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"读取本地配置控制设备名称隐藏：{blockItem.PlayInfo?.uid}", () =>
                        {
                            tDeviceName.Visibility = Visibility.Collapsed;
                        });
                    }
                    // Clears the retry count again once the picture is live.
                    blockItem.PlayFailTimes = 0;//播放成功后次数恢复为0
                    if (String.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (blockItem.PlayInfo?.index == -1)
                        {
                            blockItem.CloseView();
                        }
                    }
                    // With custom backgrounds, the block is queued for a snapshot at most once,
                    // and the shared worker is started only when idle, so one worker drains the
                    // queue.
                    if (!SaveSettingData.IsDefaultLiveBackground)
                    {
                        if (!MultiLivePlayersCtr.Current.VlcPlayerBlockItemsForSnap.Contains(blockItem))
                            MultiLivePlayersCtr.Current.VlcPlayerBlockItemsForSnap.Enqueue(blockItem);
                        if (!MultiLivePlayersCtr.Current.snapBackgroundWorker.IsBusy)
                            MultiLivePlayersCtr.Current.snapBackgroundWorker.RunWorkerAsync();
                    }

                    break;
                // A background task waits 2 s and shows the network tip if the picture is showing,
                // then hides it 5 s later.
                case PlayerStateTypeEnum.DeviceIframe:
                    Task.Run(async () =>
                    {
                       await Task.Delay(2000);

                       Action action = () =>
                       {
                           if (blockItem.VlcPlayerCtl.IsPictureShow)
                           {
                               tNetTips.Visibility = Visibility.Visible;
                           }
                       }; 
                       Dispatcher.Invoke(action);
                       await Task.Delay(5000);
                       Dispatcher.Invoke(() =>
                       {
                           tNetTips.Visibility = Visibility.Collapsed;
                       }); 
                    });
                    LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url) + "】");
                    // Treated as Playing only for the final log and menu update; none of the
                    // Playing branch's work runs.
                    playerStateType = PlayerStateTypeEnum.Playing;
                    break;
                // Shows loading on tiles taller than 170 px outside patrol and hides the default
                // poster.
                case PlayerStateTypeEnum.Next:
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!LivePatrol.IsPlayPatroling && ActualHeight > 170)
                        {
                            imgLoading.Visibility = Visibility.Visible;
                        }
                        imgDefault.Visibility = Visibility.Collapsed;
                    });

                    break;
                // Only logs, then counts as Playing for the final menu update.
                case PlayerStateTypeEnum.PlayStateDeviceIframeToIFrmFail:   //视频分辨率为0 叫I帧5分钟后触发
                    this.Dispatcher.Invoke(() =>
                    {
                        Console.WriteLine($"视窗【{blockItem.Id + 1}】{tDeviceName.Text}的i帧来啦");
                    });
                    LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url) + "】");
                    playerStateType = PlayerStateTypeEnum.Playing;
                    break;
                case PlayerStateTypeEnum.PlayStateGetMediaUrlError:     // 获取视频地址失败
                    if (blockItem.PlaySuccess)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30041", "获取视频地址失败", "live_PlayingToError");
                    }
                    else if (blockItem.PlayFailTimes == 0)
                    {
                        // On a first try the count is raised here, so a first failure logs with
                        // PlayFailTimes 1 and still passes the under-five check below.
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30002", "获取视频地址失败", "live_getMediaUrlError");
                        blockItem.PlayFailTimes++;
                    }
                    else if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.playInfoToReport(blockItem.PlayInfo, "30002", "获取视频地址失败", "live_PlayingReconnect");
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        tTips.Text = "获取视频地址失败";
                    });
                    SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1); // 播放失败

                    //上报播放失败信息   （获取视频地址失败）
                    NetDataBase nDataBase5 = new NetDataBase() { code = 300001, msg = "获取视频地址失败" };
                    nDataBase5.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                    if (VlcPlayerBlockItemVM.dtTdi.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        nDataBase5.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid]);
                        // dtTdi is cleared after reading, as in the success path.
                        VlcPlayerBlockItemVM.dtTdi[blockItem.PlayInfo?.uid] = 0;
                    }
                    else
                    {
                        nDataBase5.tdi = 0;
                    }
                    nDataBase5.td = 0;
                    nDataBase5.at = TalleViaLogHelper.actionType;
                    if (blockItem.PlayFailTimes < 5)
                    {
                        TalleViaLogHelper.AddTalleViaLog(nDataBase5, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                    }
                    break;
                default:
                    //other states
                    break;

            }

            // Outside patrol, logs the state after any remap and sets the menu. Live items are
            // enabled only for Playing, DeviceIframe and DeviceIframeToIFrmFail. During patrol the
            // menu is left alone, since the opening hook blocks it anyway.
            if (!LivePatrol.IsPlayPatroling)
            {
                LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url) + "】");
                this.Dispatcher.Invoke(() =>
                {
                    UpdateContextMenuEnable(playerStateType == PlayerStateTypeEnum.Playing);
                });
            }
            }


        /// <summary>
        /// 刷新默认数据
        /// </summary>
        /// <param name="blockItem"></param>
        private void NotifyDeviceTreeSetting(VlcPlayerBlockItemVM blockItem)
        {
            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "0", blockItem.PlayInfo?.uid, "PreViewCtl" });

            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "0", blockItem.PlayInfo?.uid, "PreViewCtl" });
            // Shows currentDevice as the tile's name text.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"设置分屏显示设备名称（{blockItem.PlayInfo?.currentDevice}）", () => tDeviceName.Text = blockItem.PlayInfo?.currentDevice);
            // Pairs with RemovePlayingDeviceList in ReSetStatus.
            SaveDataPlayDevice.AddPlayingDeviceList(blockItem.PlayInfo.uid);

        }

        /// <summary>
        /// 视窗切换切换索引快照
        /// </summary>
        /// <param name="chooseBlock"></param>
        /// <param name="changeBlock"></param>
        public void ChangeBlockSnapShotIndex(int chooseBlock, int changeBlock)
        {
            // Each of the two blocks gets the other's index. Swapping 2 and 5 calls block 2 with 5
            // and block 5 with 2, and a side without a block or PlayInfo is skipped.
            var chooseBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(chooseBlock);
            if (chooseBlockItem != null && chooseBlockItem.PlayInfo != null)
            {
                chooseBlockItem.SnapShotTemp(changeBlock);
            }
            var changeBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(changeBlock);
            if (changeBlockItem != null && changeBlockItem.PlayInfo != null)
            {
                changeBlockItem.SnapShotTemp(chooseBlock);
            }
        }

        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        private void InitContextMenu()
        {
            // Add order sets the positions that menuItemList names, with the separators at 2, 6, 9
            // and 13.
            ContextMenu test = new ContextMenu();
            test.Items.Add(UIHelper.CreateMenuItem("关闭视窗", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("关闭全部视窗", HandleMenuItemClick));
            // Separators are styled MenuItem objects, so the MenuItem type tests elsewhere also
            // match them.
            test.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            test.Items.Add(UIHelper.CreateMenuItem("全屏模式", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("刷新视窗", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("定位到组织树", HandleMenuItemClick));
            test.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            test.Items.Add(UIHelper.CreateMenuItem("切换至高清", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("视频画面设置", HandleMenuItemClick));
            test.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            test.Items.Add(UIHelper.CreateMenuItem("获取设备信息", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("隐藏设备名称", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("设备音量调节", HandleMenuItemClick));
            test.Items.Add(new MenuItem() { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            test.Items.Add(UIHelper.CreateMenuItem("截图", "LiveplayIconScreenShot", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("开始录像", "LiveplayIconRecord", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("开启语音对讲", "LiveplayIconVoicecall", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("变焦变倍", "LiveplayIconPtz", HandleMenuItemClick));
            test.Items.Add(UIHelper.CreateMenuItem("云台控制", "LiveplayIconYuntai", HandleMenuItemClick));
            // The last entry, position 19 (Volume), is hidden right after being added.
            test.Items.Add(UIHelper.CreateMenuItem("开启语音监听", HandleMenuItemClick));
            (test.Items.GetItemAt(19) as MenuItem).Visibility = Visibility.Collapsed;
            ContextMenu = test;
            ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            // Lets the opening hook block the menu during patrol playback.
            ContextMenuOpening += VlcPlayerLayerItem_ContextMenuOpening;
            // Starts in the not-playing layout; this lookup uses the Id the tile has at
            // construction time.
            UpdateContextMenuEnable(false);
        }

        /// <summary>
        /// 右键菜单显示的钩子加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VlcPlayerLayerItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Refuses the menu in patrol mode, and explains why only when the tile holds a device.
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (LivePatrol.IsPlayPatroling)
            {
                e.Handled = true;
                if (!string.IsNullOrEmpty(blockItem.PlayInfo?.uid))
                {
                    MessageBox_Ext.Show("轮巡模式下，不支持右键菜单.");
                }
            }
        }

        /// <summary>
        /// 更新右键菜单可用状态
        /// </summary>
        /// <param name="isLiving">是否正在播放</param>
        private void UpdateContextMenuEnable(bool isLiving)
        {
            // Returns without changes when no block has this Id.
            var blockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.SingleOrDefault(p => p.Id == this.Id);
            if (blockItem == null)
                return;
            // enable means the tile has a device; isLiving means that device is showing a picture.
            var enable = !String.IsNullOrEmpty(blockItem?.PlayInfo?.uid);

            //解码器对应点击选项是否可用
            for (int i = 0; i <= Convert.ToInt32(menuItemList.LocateToTree); i++)
            {
                // Positions 0 to 5 (close, close all, full screen, refresh, locate) follow enable
                // only.
                if (ContextMenu.Items[i] is MenuItem menuItem)
                {
                    menuItem.IsEnabled = enable;
                }
            }
            // From position 6 on, every entry follows isLiving, except that resolution switching
            // follows enable and is always disabled when the grid mode is 36.
            for (int i = 6; i < ContextMenu.Items.Count; i++)
            {
                var menuItem = ContextMenu.Items[i] as MenuItem;
                if (menuItem != null)
                {
                    menuItem.IsEnabled = isLiving;
                }
                if (i == Convert.ToInt32(menuItemList.ChangeResolution))
                {
                    menuItem.IsEnabled = enable;
                }
                if (i == Convert.ToInt32(menuItemList.ChangeResolution) && MultiLivePlayersCtr.Current.Mode == 36)
                {
                    menuItem.IsEnabled = false;
                }
            }

            // A resolution value of 0 labels the entry "切换至标清"; any other value labels it "切换至高清".
            // The click handler matches these exact strings.
            if (enable)
            {
                //分辨率
                (ContextMenu.Items[Convert.ToInt32(menuItemList.ChangeResolution)] as MenuItem).Header = blockItem.PlayInfo.resolution == 0 ? "切换至标清" : "切换至高清";
            }
            // Resets the intercom and name labels when their overlays are hidden; visible overlays
            // keep their current labels.
            if (!IsIntercom)
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Intercom)] as MenuItem).Header = "开启语音对讲";
            }
            if (!IsShowDeviceName)
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.DeviceName)] as MenuItem).Header = "显示设备名称";
            }
            // Device information stays usable whenever the tile has a device, even when not live.
            if (enable)
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.DeviceInfo)] as MenuItem).IsEnabled = true;
            }
            var deviceSource = blockItem?.PlayInfo?.deviceSource;
            // Device sources "6", "7" and "8" get no resolution entry; this method only ever
            // collapses it.
            if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8")
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.ChangeResolution)] as MenuItem).Visibility = Visibility.Collapsed;
            }
            // The PTZ, zoom and intercom entries below depend on this device record.
            var device = DeviceTreeFunction.GetCurrentDeviceItem(blockItem?.PlayInfo?.uid, blockItem?.PlayInfo?.treeType);
            //云台控制
            if (isLiving && device != null && !String.IsNullOrWhiteSpace(device.ptzAbility) && device.ptzAbility != "0")
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.PTZControl)] as MenuItem).Visibility = Visibility.Visible;
            }
            else
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.PTZControl)] as MenuItem).Visibility = Visibility.Collapsed;
            }

            //变倍控制
            if (isLiving && device!=null && (device.focalFlag == "1" || device.zoomFlag == "1"))
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Zoom)] as MenuItem).Visibility = Visibility.Visible;
            }
            else
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Zoom)] as MenuItem).Visibility = Visibility.Collapsed;
            }
            //语音控制
            if (isLiving && device != null && !DeviceTreeFunction.CanVoicecall(device.voicePlayFlag))
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Intercom)] as MenuItem).Visibility = Visibility.Collapsed;
            }
            else
            {
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Intercom)] as MenuItem).Visibility = Visibility.Visible;
            }
            (ContextMenu.Items[Convert.ToInt32(menuItemList.FullScreen)] as MenuItem).IsEnabled = true;
        }

        /// <summary>
        /// 更新右键某项菜单状态
        /// </summary>
        /// <param name="index">右键项索引</param>
        /// <param name="enable">可用性状态</param>
        public void UpdateContextMenuEnable(int index, bool enable)
        {
            try
            {
                // An index outside the menu throws inside the try and is only logged.
                if (ContextMenu.Items[index] is MenuItem menuItem)
                {
                    menuItem.IsEnabled = enable;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置右键菜单可用性出现异常:" + ex.Message, LogType.ERROR);
            }
        }
        /// <summary>
        /// 播放中时恢复标高清切换菜单可用
        /// </summary>
        public void ResetHDSDMenuEnable()
        {
            try
            {
                // Only a last raw state of Playing counts; DeviceIframe or any other last state
                // leaves the entry unchanged.
                if (this.m_LastPlayType == PlayerStateTypeEnum.Playing)
                {
                    if (ContextMenu.Items[Convert.ToInt32(menuItemList.ChangeResolution)] is MenuItem menuItem)
                    {
                        menuItem.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置右键菜单标高清切换可用性出现异常:" + ex.Message, LogType.ERROR);
            }
        }

        /// <summary>
        /// 回调设置语音开关按钮状态
        /// </summary>
        /// <param name="obj"></param>
        public void CallBackSwitchIntercomTalkOpen(object obj)
        {
            object[] args = obj as object[];
            // Payload is [window id, open flag]; other tiles return here.
            if (Convert.ToInt32(args[0]) != Id)
                return;
            bool isOpen = Convert.ToBoolean(args[1]);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("语音对讲菜单", () =>
            {
                // Marks the view model before the intercom label is switched to match the flag.
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).isSwitchIntercomMouseDown = true;
                (ContextMenu.Items[Convert.ToInt32(menuItemList.Intercom)] as MenuItem).Header = isOpen ? "关闭语音对讲" : "开启语音对讲";
            });
        }
        /// <summary>
        /// 右键菜单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Items are matched on their current header text, so the paired labels such as start
            // and stop recording must both be listed as cases.
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            MenuItem mItem = sender as MenuItem;
            //获取额外的当前组件名称
            Button senderButton = sender as Button;
            //拼接Header值
            switch (mItem?.Header + senderButton?.Content?.ToString())
            {
                case "关闭视窗":
                    blockItem.CloseView();
                    EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false);
                    break;
                case "关闭全部视窗":
                    // Cancels any fast-play sequence first so it does not reopen tiles while they
                    // are being closed.
                    MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel(true);

                    var blockItems = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                    foreach (var item in blockItems)
                    {
                        item.CloseView();
                    }

                    EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false); //左侧变焦变倍

                    break;
                case "全屏模式":
                    MultiLivePlayersCtr.Current.SwitchFullScreen(true);
                    break;
                case "退出全屏":
                    MultiLivePlayersCtr.Current.SwitchFullScreen(false);
                    break;
                case "刷新视窗":
                    // Sets the view model's wait interval before reopening the current PlayInfo.
                    blockItem.TSIndex = VlcPlayerBlockItemVM.TimerInterval.wait5Sec;
                    blockItem.OpenDevice(blockItem.PlayInfo);
                    break;
                case "定位到组织树":
                    // The bring-into-view flag is raised only for the duration of the locate call.
                    ListVMAbstract.IsRequestBringIntoView = true;
                    blockItem.LocateToTree();
                    ListVMAbstract.IsRequestBringIntoView = false;
                    break;
                case "切换至标清":     //必须使用播放返回地址切换
                case "切换至高清":
                    ResolutionTypeEnum resolutionNew = blockItem.SwitchResolution();
                    // The label offers the opposite of the returned resolution: BD makes it read
                    // "切换至高清".
                    mItem.Header = resolutionNew == ResolutionTypeEnum.BD ? "切换至高清" : "切换至标清";
                    break;
                case "云台控制":
                    var deviceTemp = ShareDeviceMgr.GetDevice(blockItem?.PlayInfo?.uid);
                    // Refused only for tree type "3" when the shared-device record exists with a
                    // blank ptzAbility; otherwise the camera pan is toggled.
                    if (deviceTemp != null && String.IsNullOrWhiteSpace(deviceTemp.ptzAbility) && deviceTemp.ptzAbility != "0")
                    {
                        if (blockItem?.PlayInfo?.treeType == "3")
                        {
                            MessageBox_Ext.Show("您暂无云台控制权限");
                            return;
                        }
                    }
                    blockItem.SwitchCameraPanEnable();
                    break;
                case "变焦变倍":
                    var deviceTemp2 = ShareDeviceMgr.GetDevice(blockItem?.PlayInfo?.uid);
                    // First check: a shared-device record lacking both flags refuses tree type "3"
                    // and closes the focus panel.
                    if (deviceTemp2 != null && deviceTemp2.focalFlag != "1" && deviceTemp2.zoomFlag != "1")
                    {
                        if (blockItem?.PlayInfo?.treeType == "3")
                        {
                            MessageBox_Ext.Show("您暂无变焦变倍控制权限");
                            MultiLivePlayersCtr.Current.ShowFocusZoomPan(false);
                            return;
                        }
                    }
                    var device2 = DeviceTreeFunction.GetCurrentDeviceItem(blockItem?.PlayInfo?.uid, blockItem?.PlayInfo?.treeType);
                    // Second check on the tree record: without a focus or zoom flag of "1", the
                    // panel is closed and the refusal logged.
                    if (!(device2?.focalFlag == "1" || device2?.zoomFlag == "1"))
                    {
                        MessageBox_Ext.Show("您暂无变焦变倍控制权限");
                        MultiLivePlayersCtr.Current.ShowFocusZoomPan(false);
                        LogHelper.WriteLog($"您暂无变焦变倍控制权限！设备码：{blockItem?.PlayInfo?.uid}，PlayInfo.deviceBind={blockItem?.PlayInfo?.deviceBind}，DeviceItem.sourceTypeFlag={device2?.sourceTypeFlag}");
                        return;
                    }
                    blockItem.SwitchFocusZoomPanEnable();
                    break;
                case "视频画面设置":
                    VideoFilterWindow videoFilterWindow = new VideoFilterWindow(Id);
                    videoFilterWindow.ShowDialog();
                    break;
                case "截图":
                    blockItem.SnapShot();
                    break;
                case "停止录像":
                case "开始录像":
                    // Awaited, and the label follows the resulting state rather than the previous
                    // one.
                    var isRecording = await blockItem.CheckAccessThenSwitchRecord();
                    mItem.Header = isRecording ? "停止录像" : "开始录像";
                    break;
                case "关闭语音监听":
                case "开启语音监听":
                    // Toggles listening and logs the action; the view model's change event then
                    // relabels this entry.
                    blockItem.IsVolumeEnable = !blockItem.IsVolumeEnable;
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_sound", blockItem?.PlayInfo?.uid);
                    break;
                case "关闭语音对讲":
                case "开启语音对讲":
                    {
                        // The switch goes through the wait helper with a condition that returns
                        // true at once.
                        AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("停止对讲", () =>
                        {
                            blockItem.SwitchIntercom(Id);
                            return true;
                        });
                    }
                    break;
                case "获取设备信息":
                    // Tree type "4" opens the detail window with type "2"; other types pass their
                    // own tree type.
                    if (blockItem.PlayInfo?.treeType == "4")
                    {
                        DeviceDetailWindow deviceInfoWindow1 = new DeviceDetailWindow(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.currentDevice, "2");
                        deviceInfoWindow1.ShowDialog();
                    }
                    else
                    {
                        DeviceDetailWindow deviceInfoWindow = new DeviceDetailWindow(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.currentDevice, blockItem.PlayInfo?.treeType);
                        deviceInfoWindow.ShowDialog();
                    }
                    break;
                case "隐藏设备名称":
                case "显示设备名称":
                    var isHide = false;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"控制设备名称隐藏或显示", () =>
                    {
                        // The flag is read and flipped inside the UI call, and the ini write below
                        // uses the isHide value set there.
                        isHide = tDeviceName.Visibility == Visibility.Visible;
                        tDeviceName.Visibility = isHide ? Visibility.Collapsed : Visibility.Visible;
                        mItem.Header = isHide ? "显示设备名称" : "隐藏设备名称";
                    });
                    var _iniHelper = new IniHelper(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Assembly.GetExecutingAssembly().GetName().Name + @"\DeviceNameConfig.ini");
                    // Hiding stores "1" under the login phone and uid, and showing writes null for
                    // that key; the Playing branch reads the same key.
                    if (isHide)
                    {
                        _iniHelper.IniWriteValue(LoginUserModel.phone, blockItem?.PlayInfo?.uid, "1");
                    }
                    else
                    {
                        _iniHelper.IniWriteValue(LoginUserModel.phone, blockItem?.PlayInfo?.uid, null);
                    }
                    break;
                case "设备音量调节":
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // The reply comes back through CallBackGetCameraVolume, which matches it to
                    // this tile by the Id passed as the extra argument.
                    parameters.Add("deviceCode", blockItem.PlayInfo.uid);
                    HttpMgr.SendPost(S_GetCameraVolume._ID, S_GetCameraVolume._URL, parameters, new object[] { Id });
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// 关闭视窗按钮按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloseView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes this tile's view model directly, without the focus/zoom notification that the
            // close menu entry sends.
            MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).CloseView();
        }

        /// <summary>
        /// 初始化海报图片
        /// </summary>
        void InitBackgroundPic()
        {
            // The argument is not used by the callback; the call re-applies background visibility
            // and reloads Block_<Id>.jpg if it exists.
            CallBackLiveBackgroundChanged(SaveSettingData.IsDefaultLiveBackground);
        }
    }
}
