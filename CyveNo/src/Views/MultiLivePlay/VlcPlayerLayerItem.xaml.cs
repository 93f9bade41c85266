/*
 * Overlay for one tile of the multi-screen live view. It draws the tile's loading and error tips,
 * the recording and intercom marks, the device name, the coordinates and the background, and it
 * owns the tile's right-click menu. Each tile finds its view model by matching `Id` through
 * `MultiLivePlayersCtr`. Loaded builds the menu and adds the EventMgr listeners, and Unloaded
 * removes the same listeners. `PlayerStateChangedHandle` is the main path: it records the player
 * state, adjusts it to the block's PlayInfo, sets the tip text, reports patrol results and ends by
 * turning menu items on or off. Most menu lookups search by header text, because headers change as
 * features are toggled.
 */
#pragma warning disable SA1600 // Elements should be documented
namespace CyveNo.Views.MultiLivePlay
{
    using CALVOTEC.Views.Controls;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Remoting.Messaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using DrareTra.Actions;
    using DrareTra.Enums;
    using DrareTra.Event;
    using DrareTra.Utilities;
    using DrareTra.Helpers;
    using TELNERIO.Jpush;
    using CyveNo.Device;
    using CyveNo.Function;
    using CyveNo.Live;
    using CyveNo.SaveData;
    using CyveNo.ViewModels;
    using CyveNo.Views.CascadeTreeView.Vms;
    using CyveNo.Views.SettingPage;
    using IModelDataHandle;
    using Newtonsoft.Json;
    using IModelDataHandle.RunData;
    using System.Diagnostics;
    using IModelDataHandle.NetData.CloudEyes;
    using Ionic.Zip;
using CyveNo.Event;
using CyveNo.Styles.Controls;
using DrareTra.Net;
using DrareTra;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;

    public partial class VlcPlayerLayerItem : UserControl, IBlockGridItem
    {
        /// <summary>
        /// Read once from the application resources when the type is first used. It is the starting
        /// `Background` of every tile and the fallback picture in `ImgBackground_ImageFailed`.
        /// </summary>
        static ImageSource DefaultPic = Application.Current.Resources["LiveBackBackgroundNomarl"] as ImageSource;
        /// <summary>
        /// Set as the first step of `PlayerStateChangedHandle`, before any early return or
        /// remapping, so it always holds the raw state the player reported. `SizeChanged` and
        /// `ResetHDSDMenuEnable` read it.
        /// </summary>
        private PlayerStateTypeEnum m_LastPlayType;
        //上一个播放状态
        public PlayerStateTypeEnum getLastPlayType()
        {
            return m_LastPlayType;
        }
        /// <summary>
        /// Only read in `SizeChanged`, where the value 1 together with the watermark setting allows
        /// the coordinate texts to appear.
        /// </summary>
        private int IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// Follows the `ToMulitLivingFullScreen` event and decides whether the full-screen menu
        /// item reads "exit" or "enter".
        /// </summary>
        internal bool isFullScreen { get; private set; }
        /// <summary>
        /// Positions of the items that `InitContextMenu` adds, counting separators. 0 and 1 are
        /// close items, 2 is a separator, 3 to 5 are full screen, refresh and locate, 6 is a
        /// separator, 7 switches resolution, and so on up to 20 for voice monitoring. Only
        /// `NameSizeChange` and `ChangeResolution` are used as indexes in this class. Any change to
        /// the menu order must be matched here.
        /// </summary>
        enum menuItemList
        {
            CloseWin = 0,
            CloseAllWin = 1,
            FullScreen = 3,
            UpdateWin = 4,
            LocateToTree = 5,
            ChangeResolution = 7,
            VideoFilter = 8,
            DeviceInfo = 10,
            DeviceName = 11,
            DeviceVolume = 11,
            NameSizeChange = 12,
            DebugInfo = 14,
            SnapShot = 16,
            Record = 17,
            Intercom = 18,
            PTZControl = 19,
            Volume = 20
        }
        /// <summary>
        /// Tile index. It is matched against `VlcPlayerBlockItemVM.Id` and against the tile number
        /// carried in event arguments, so handlers can ignore events meant for other tiles.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Maps to Visible or Collapsed, not Hidden, so a hidden tile takes no layout space.
        /// </summary>
        public bool Visible
        {
            get
            {
                return Visibility == Visibility.Visible;
            }
            set
            {
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The recording mark's visibility is the stored state. The setter also relabels the record
        /// menu item between "停止录像" (stop) and "开始录像" (start).
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return grRecording.Visibility == Visibility.Visible;
            }
            set
            {
                grRecording.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                // Finds the record item by either of its two labels, because its position is not
                // fixed once items are relabeled. If neither label is found, the loop ends with
                // index equal to the item count.
                var index = 0;
                foreach (MenuItem item in ContextMenu.Items)
                {
                    if (item.Header == "停止录像")
                    {
                        break;
                    }
                    else if (item.Header == "开始录像")
                    {
                        break;
                    }
                    index++;
                }
                if (this.ContextMenu.Items.Count > index - 1)
                {
                    (this.ContextMenu.Items[index] as MenuItem).Header = value ? "停止录像" : "开始录像";
                }
            }
        }


        /// <summary>
        /// Backed only by the intercom mark's visibility. `UpdateContextMenuEnable` reads it to
        /// decide whether to reset the intercom label to "start".
        /// </summary>
        public bool IsIntercom
        {
            get
            {
                return grIntercom.Visibility == Visibility.Visible;
            }
            set
            {
                grIntercom.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Selection is stored as the border thickness: the tile counts as selected when the left
        /// border is wider than 0. When `IsEnableSelected` is false, setting true still leaves the
        /// thickness at 0, so the getter then returns false.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return brLayout.BorderThickness.Left > 0;
            }
            set
            {
                brLayout.BorderThickness = new Thickness(value && IsEnableSelected ? 2 : 0);
            }
        }

        /// <summary>
        /// Static, so one switch governs every tile. It also picks the layout brush in the
        /// constructor and gates the selection loop in `brLayout_PreviewDrop`.
        /// </summary>
        public static bool IsEnableSelected { get; set; } = true;


        bool _illegal;
        /// <summary>
        /// The setter runs synchronously on the application dispatcher. This keeps the field and
        /// the warning tip in step and lets callers set it from any thread. Both `ReSetStatus`
        /// overloads clear it.
        /// </summary>
        public bool Illegal
        {
            get { return _illegal; }
            set
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _illegal = value;
                    tipsIllegal.Visibility = _illegal ? Visibility.Visible : Visibility.Collapsed;

                });
            }
        }

        bool _isCar;
        /// <summary>
        /// Set by the `BigScreenNotifyToActived` event. The next `UnKnowNull` state sees it, skips
        /// the tile reset once and clears it again.
        /// </summary>
        public bool IsCar
        {
            get { return _isCar; }
            set
            {
                _isCar = value;
            }
        }

        ImageSource _Background = DefaultPic;
        /// <summary>
        /// Clears the image source before assigning, so the image is reassigned even when the same
        /// instance is set again.
        /// </summary>
        public ImageSource Background
        {
            get { return _Background; }
            set
            {
                _Background = value;
                ImgBackground.Source = null;
                ImgBackground.Source = _Background;
            }
        }

        public VlcPlayerLayerItem()
        {
            InitializeComponent();

            // A black brush with alpha 1 when selection is enabled, fully transparent otherwise.
            // It is chosen once at construction, so changing `IsEnableSelected` later does not
            // repaint it.
            brLayout.Background = new SolidColorBrush(IsEnableSelected ? Color.FromArgb(1, 0, 0, 0) : Colors.Transparent);

            // Listeners are added on Loaded and removed on Unloaded rather than in the
            // constructor, so they are paired each time the control enters or leaves the visual
            // tree. Each Loaded also rebuilds the context menu.
            Loaded += VlcPlayerLayerItem_Loaded;
            Unloaded += VlcPlayerLayerItem_Unloaded;
            this.SizeChanged += VlcPlayerLayerItem_SizeChanged;
        }

        /// <summary>
        /// Removes exactly the listeners that Loaded adds, including the static view-model
        /// PropertyChanged subscription. A tile taken out of the tree then stops reacting to shared
        /// events, and a reload does not add them twice.
        /// </summary>
        private void VlcPlayerLayerItem_Unloaded(object sender, RoutedEventArgs e)
        {

            EventMgr.RemoveListener(CyveNo.Event.EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.RemoveListener(EventId.NotifyRreshVideo, CallBackRreshVideo);
            EventMgr.RemoveListener(S_GetCameraVolume._ID, CallBackGetCameraVolume);
            EventMgr.RemoveListener(EventId.NotifyLiveBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.RemoveListener(EventId.SwitchIntercomTalkOpen, CallBackSwitchIntercomTalkOpen);
            EventMgr.RemoveListener(IModelDataHandle.Remote.RemoteEventId.BigScreenNotifyToActived, OnClientActivateHandler);
            EventMgr.RemoveListener(EventId.NotifyDeviceNameDisplay, OnDeviceNameVisHandler);
            VlcPlayerBlockItemVM.PropertyChanged -= VlcPlayerBlockItemVM_PropertyChanged;

        }

        private void VlcPlayerLayerItem_Loaded(object sender, RoutedEventArgs e)
        {

            // Must come first: the handlers added below (full screen, intercom, property changes)
            // index into `ContextMenu.Items`, which is null until this runs.
            InitContextMenu();

            // `PropertyChanged` is reached through the type name, so it is a static event. Every
            // tile receives every view model's changes and filters them by Id.
            VlcPlayerBlockItemVM.PropertyChanged += VlcPlayerBlockItemVM_PropertyChanged;
            EventMgr.AddListener(CyveNo.Event.EventId.ToMulitLivingFullScreen, HandleToMulitLivingFullScreen);
            EventMgr.AddListener(EventId.NotifyRreshVideo, CallBackRreshVideo);
            EventMgr.AddListener(S_GetCameraVolume._ID, CallBackGetCameraVolume);
            EventMgr.AddListener(EventId.NotifyLiveBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.AddListener(EventId.SwitchIntercomTalkOpen, CallBackSwitchIntercomTalkOpen);
            EventMgr.AddListener(IModelDataHandle.Remote.RemoteEventId.BigScreenNotifyToActived, OnClientActivateHandler);
            EventMgr.AddListener(EventId.NotifyDeviceNameDisplay, OnDeviceNameVisHandler);

            InitBackgroundPic();
        }

        /// <summary>
        /// Only sets the flag. Its effect appears at the next `UnKnowNull` in
        /// `PlayerStateChangedHandle`.
        /// </summary>
        private void OnClientActivateHandler(object obj)
        {
            IsCar = true;
        }

        private void OnDeviceNameVisHandler(object obj)
        {
            // The event payload is converted with `Convert.ToBoolean`, then the device-name label
            // is shown or collapsed on the UI thread through the helper.
            bool isVisible = Convert.ToBoolean(obj);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("读取设备名", () =>
            {
                tDeviceName.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            });
        }


        private void VlcPlayerLayerItem_SizeChanged(object sender, RoutedEventArgs e)
        {
            // Coordinate text scales linearly with tile width against a base of 14 at 400 px. A
            // width of 800 gives 28, 400 gives 14 and 200 gives 7.
            tLongitude.FontSize = tLatitude.FontSize = 14 * this.ActualWidth / 400;

            // Coordinates are only ever made visible here, and only when `IsDefault` is 1, the
            // watermark setting is on and the text is not blank. Hiding is left to the resets.
            if (IsDefault == 1 && SaveSettingData.IsWaterMarkEnable)
            {
                if (!string.IsNullOrWhiteSpace(tLongitude.Text)) tLongitude.Visibility = Visibility.Visible;
                if (!string.IsNullOrWhiteSpace(tLatitude.Text)) tLatitude.Visibility = Visibility.Visible;
            }

            // 添加文本框的大小限制缩略
            if (ActualWidth < 320)
            {
                // Compact mode for tiles narrower than 320 px: smaller signal and power icons and
                // smaller AOV detail, and the loading spinner is hidden so it does not cover a
                // small tile.
                SignalImg.Height = LimmitedpowerImg.Height = 4.8;
                SignalImg.Width = LimmitedpowerImg.Width = 7.2;
                LimmitedpowerText.FontSize = 6;
                SignalLine.Height = 3.6;
                AovDetail.Height = AovDetailBorder.Height = 12;

                imgLoading.Visibility = Visibility.Collapsed;
            }

            else
            {
                // Full sizes for tiles 320 px or wider.
                SignalImg.Height = LimmitedpowerImg.Height = 8;
                SignalImg.Width = LimmitedpowerImg.Width = 12;
                LimmitedpowerText.FontSize = 11;
                SignalLine.Height = 10;
                AovDetail.Height = AovDetailBorder.Height = 20;

                // The spinner comes back only while the last raw state is one of the connecting or
                // buffering states, outside patrol and when the tile is taller than 170 px. This
                // is the same 170 px threshold that `PlayerStateChangedHandle` uses.
                if (m_LastPlayType == PlayerStateTypeEnum.PlaySocketSuccess || m_LastPlayType == PlayerStateTypeEnum.Connecting || m_LastPlayType == PlayerStateTypeEnum.OPENING || m_LastPlayType == PlayerStateTypeEnum.MediaPlayerBuffering)
                {
                    if (!LivePatrol.IsPlayPatroling && ActualHeight > 170)
                        imgLoading.Visibility = Visibility.Visible;
                }
            }
        }

        private void HandleToMulitLivingFullScreen(object obj)
        {
            // The payload is converted to bool. The full-screen item is then found by either of
            // its labels and relabeled to match.
            isFullScreen = Convert.ToBoolean(obj);
            var index = 0;



            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "退出全屏")
                {
                    break;
                }
                else if (items.Header == "全屏模式")
                {
                    break;
                }
                index++;
            }

            var menuItem = this.ContextMenu.Items[index] as MenuItem;

            if (menuItem != null)
            {
                menuItem.Header = isFullScreen ? "退出全屏" : "全屏模式";
            }



            //退出全局需要隐藏
            if (!isFullScreen)
            {
                // When full screen ends, both the PTZ panel and the focus/zoom panel are hidden by
                // passing false. Entering full screen leaves them as they are.
                MultiLivePlayersCtr.Current.ShowCameraPan(isFullScreen);
                MultiLivePlayersCtr.Current.ShowFocusZoomPan(isFullScreen);
            }
        }

        /// <summary>
        /// Every tile receives the refresh event. Only a tile whose block item exists and is
        /// currently playing reopens its stream.
        /// </summary>
        private void CallBackRreshVideo(object pArgs)
        {
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);

            if (blockItem == null)
            {
                return;
            }
            if (blockItem.IsPlaying == false)
            {
                return;
            }

            // Stops the block's reconnect timer, then writes the tile Id into `PlayInfo.index`
            // before handing PlayInfo to `OpenDevice`.
            blockItem.SetReconnectTimer(false);
            blockItem.PlayInfo.index = blockItem.Id;

            LivePlayHelper.GetInstance().OpenDevice(blockItem.PlayInfo, false);
        }

        private void CallBackLiveBackgroundChanged(object pArgs)
        {
            // The payload is `object[] { tileId, filePath }`. Other tiles return at once, so one
            // event changes one tile.
            if (Convert.ToInt32((pArgs as object[])[0]) != Id)
            {
                return;
            }

            string path = (pArgs as object[])[1] as string;
            // Nothing happens unless the path is non-blank and the file exists. A missing file
            // leaves the current picture.
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
            {
                //处理视频背景色
                var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);

                // The path and device uid are forwarded to the list view as
                // `NotifyLiveListBackgroundChanged`, but only when the block has PlayInfo.
                if (blockItem.PlayInfo != null)
                {
                    Dictionary<string, string> dicResults = new Dictionary<string, string>();
                    dicResults.Add("filePath", path);
                    dicResults.Add("deviceCode", blockItem.PlayInfo?.uid);
                    EventMgr.TriggerEvent(EventId.NotifyLiveListBackgroundChanged, dicResults, false);
                }

                // Loading runs on the UI thread at Background priority. An idle tile with no uid
                // keeps its picture, and any load error is only logged.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("通知实时视频分屏背景发生改变", () =>
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
                        {
                            return;
                        }

                        // Setting Background to null first drops the old bitmap from the Image
                        // before the new one is built.
                        Background = null;
                        BitmapImage bImg = new BitmapImage();
                        bImg.BeginInit();
                        bImg.UriCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.CacheIfAvailable);
                        // `IgnoreImageCache` makes WPF read the file again even when the same path
                        // was shown before. `OnLoad` reads the whole file at `EndInit`, so the
                        // file is not kept open afterwards.
                        bImg.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                        bImg.CacheOption = BitmapCacheOption.OnLoad;
                        bImg.UriSource = new Uri((pArgs as object[])[1] as string);
                        bImg.EndInit();
                        Background = bImg;
                    }
                    catch (Exception error)
                    {
                        DrareTra.Helpers.LogHelper.WriteLog("通知实时视频分屏背景发生改变异常：" + error.ToString(), LogType.Error);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);

            }
        }

        /// <summary>
        /// Response handler for the volume query sent from the "设备音量调节" menu item with `object[] {
        /// Id }`. The payload arrives as `{ response, tileId }`, so anything other than two
        /// elements, or another tile's Id, is ignored.
        /// </summary>
        private void CallBackGetCameraVolume(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            try
            {
                object[] paras = pArgs as object[];
                if (paras.Length != 2)
                {
                    return;
                }
                var blockIndex = Convert.ToInt32(paras[1]);

                if (this.Id != blockIndex)
                {
                    return;
                }

                var item = paras[0] as S_GetCameraVolume;

                // A non-zero code is shown as a network message. A successful reply with
                // `volumeControl` 0 tells the user the device cannot adjust volume. Only otherwise
                // is the volume dialog opened with the current `volumeSize`.
                if (item.code != 0)
                {
                    NetDataCommon.ShowNetMsg(item);
                }
                else
                {
                    if (item.data.volumeControl == 0)
                    {
                        MessageBox_Ext.Show("该设备不支持控制音量调节。", "温馨提示");
                        return;
                    }
                    //这里测试发现，如果下列代码放在UI线程执行，窗体会有卡顿的情况
                    AsyncExecuteUIHelper.AsyncExecuteTaskUIBeginInvoke("增加广播设备我的分组列表更新checkBox数据回调", () =>
                    {
                        VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
                        CameraVolumeWindow volumeWindow = new CameraVolumeWindow(item.data.volumeSize, blockItem.PlayInfo.uid, blockItem.PlayInfo.deviceBind);

                        volumeWindow.ShowDialog();
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CallBackGetCameraVolume throw Exception：" + ex.ToString(), LogType.Exception);
            }

        }

        /// <summary>
        /// Full reset of the tile after playback stops. `reserveBackground` true keeps the current
        /// background picture, which the patrol path uses. Both `SingleOrDefault` calls here need
        /// tile Ids to be unique: two items with the same Id make it throw.
        /// </summary>
        public void ReSetStatus(bool reserveBackground)
        {
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.SingleOrDefault(p => p.Id == this.Id);

            if (blockItem == null)
            {
                return;
            }

            // The visual reset runs through the UI helper. The notifications after it run on the
            // caller's thread.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"初始化多分屏{Id}浮层内容状态", () =>
            {
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Collapsed;


                if (!reserveBackground)
                    ImgBackground.Source = Application.Current.Resources["LiveBackBackgroundNomarl"] as ImageSource;
                if (!LivePatrol.IsPlayPatroling)
                {
                    spTips.Visibility = Visibility.Visible;
                }
                tTips.Text = "";
                tNetTips.Visibility = Visibility.Collapsed;
                grIntercom.Visibility = Visibility.Collapsed;
                grRecording.Visibility = Visibility.Collapsed;
                waterMark.Visibility = Visibility.Collapsed;
                tDeviceName.Text = string.Empty;
                tLongitude.Text = string.Empty;
                tLatitude.Text = string.Empty;
            });

            //界面值重置名称
            if (!LivePatrol.IsPlayPatroling)
            {
                // The tree is told the device stopped (flag "1") only outside patrol. The group
                // list is told every time. `NotifyDeviceTreeSetting` sends flag "0" for the
                // opposite case.
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);
            }
            //界面值重置名称
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);
            // Removes the uid from the saved playing list and reports NotPlaying. A null uid is
            // passed through unchanged when the tile had no device.
            SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.PlayInfo?.uid);
            SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.NotPlaying);
            Illegal = false;
        }

        /// <summary>
        /// A lighter reset: it clears the tips and the recording and intercom marks. It keeps the
        /// device name, watermark, coordinates and background, and does not remove the device from
        /// the playing list. It also drops the device's TalleviaReport begin and end times.
        /// </summary>
        public void ReSetStatusTemp()
        {
            // Runs synchronously on this control's dispatcher, so the visual changes are done
            // before the timing entries are removed.
            this.Dispatcher.Invoke(() =>
            {
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Collapsed;
                if (!LivePatrol.IsPlayPatroling)
                {
                    spTips.Visibility = Visibility.Visible;
                }
                tTips.Text = "";
                tNetTips.Visibility = Visibility.Collapsed;
                grIntercom.Visibility = Visibility.Collapsed;
                grRecording.Visibility = Visibility.Collapsed;
            });
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            // The timing dictionaries are keyed by device uid. A tile without a uid skips this
            // step.
            if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                if (TalleviaReport.dtBegin.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    TalleviaReport.dtBegin.Remove(blockItem.PlayInfo?.uid);
                }
                if (TalleviaReport.dtEnd.ContainsKey(blockItem.PlayInfo?.uid))
                {
                    TalleviaReport.dtEnd.Remove(blockItem.PlayInfo?.uid);
                }
            }

            //界面值重置名称
            EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);
            //界面值重置名称
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid }, false);
            SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.NotPlaying);
        }

        /// <summary>
        /// Runs synchronously on the UI thread. Each case acts only when the changed view model's
        /// Id matches this tile, because all tiles share the static event.
        /// </summary>
        private void VlcPlayerBlockItemVM_PropertyChanged(VlcPlayerBlockItemVM itemVm, string property)
        {
            this.Dispatcher.Invoke(() =>
            {
                switch (property)
                {
                    // Voice monitoring: the item is found by either label and relabeled to "关闭"
                    // (close) when monitoring is on and "开启" (open) when it is off. Toggling in
                    // `HandleMenuItemClick` reaches the menu through this path.
                    case nameof(itemVm.IsVolumeEnable):
                        if (this.Id == itemVm.Id)
                        {
                            var index = 0;
                            foreach (MenuItem item in ContextMenu.Items)
                            {
                                if (item.Header == "关闭语音监听")
                                {
                                    break;
                                }
                                else if (item.Header == "开启语音监听")
                                {
                                    break;
                                }
                                index++;
                            }
                            (this.ContextMenu.Items[index] as MenuItem).Header = itemVm.IsVolumeEnable ? "关闭语音监听" : "开启语音监听";
                        }
                        break;
                    // Intercom: same search-and-relabel pattern, driven by the view model's
                    // `IsIntercom`.
                    case nameof(itemVm.IsIntercom):
                        if (this.Id == itemVm.Id)
                        {
                            var index = 0;
                            foreach (MenuItem item in ContextMenu.Items)
                            {
                                if (item.Header == "开启语音对讲")
                                {
                                    break;
                                }
                                else if (item.Header == "关闭语音对讲")
                                {
                                    break;
                                }
                                index++;
                            }
                            (this.ContextMenu.Items[index] as MenuItem).Header = itemVm.IsIntercom ? "关闭语音对讲" : "开启语音对讲";
                        }
                        break;
                    // Watermark: visibility and text both come from the view model, so
                    // `MarkContent` is reapplied on every change of `IsShowWaterMark`.
                    case nameof(itemVm.IsShowWaterMark):
                        if (this.Id == itemVm.Id)
                        {
                            waterMark.Visibility = itemVm.IsShowWaterMark ? Visibility.Visible : Visibility.Collapsed;
                            waterMark.Mark = itemVm.MarkContent;
                        }
                        break;
                }
            });

        }

        /// <summary>
        /// Writes the tip as message followed by the code in parentheses and logs the same pair.
        /// `ConnectionFailed` gives "无法与服务端建立连接(-10978)". Callers run it inside a UI dispatch, and
        /// any failure is logged instead of thrown.
        /// </summary>
        private void SetErrorText(string errorMessage, int errorCode)
        {
            try
            {
                tTips.Text = $"{errorMessage}({errorCode})";
                LogHelper.WriteLog($"Error occurred: {errorMessage} ({errorCode})", LogType.Exception);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog($"Failed to set error text{e}", LogType.Error);
            }
        }

        /// <summary>
        /// Codes shown after the matching error tips in `PlayerStateChangedHandle`.
        /// </summary>
        public enum ErrorCode
        {
            ConnectionFailed = -10978,
            StreamNotFound = -10975,
            RendererCreationFailed = -10969
        }

        /// <summary>
        /// Casts the enum to its int value for `SetErrorText`.
        /// </summary>
        private int GetErrorCode(ErrorCode errorCode)
        {
            return (int)errorCode;
        }

        /// <summary>
        /// Central handler for player state reports. It records the raw state, then rewrites it
        /// against the block's PlayInfo. A missing uid becomes `UnKnowNull` and closes the view. A
        /// suspended `Loading` becomes `UnKnowNull`. A stale `UnKnowNull` on a named device is
        /// ignored. Next it shows or hides the picture, sets the tip per state, reports patrol
        /// results to `SquaredAction`, logs, and finally turns the menu on only for `Playing`.
        /// `msg` replaces the default tip text in two states.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType, string msg = null)
        {
            // Stored before the null and state checks, so even ignored reports update the state
            // that `SizeChanged` and `ResetHDSDMenuEnable` rely on.
            m_LastPlayType = playerStateType;
            if (MultiLivePlayersCtr.Current == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(playerStateType.ToString()))
            {
                return;
            }

            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            // A tile without a device uid cannot show a stream. The state becomes `UnKnowNull`, so
            // the switch below also resets the tile's overlay.
            if (string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                playerStateType = PlayerStateTypeEnum.UnKnowNull;
                blockItem.CloseView();
            }
            else if (blockItem.IsSuspend && playerStateType == PlayerStateTypeEnum.Loading)
            {
                // A suspended tile that reports `Loading` is reset instead of taking the Loading
                // branch, which would count it as a play error.
                playerStateType = PlayerStateTypeEnum.UnKnowNull;
            }
            else
            {
                // When the tile still has a device name, a raw `UnKnowNull` report is dropped, so
                // it cannot wipe a tile that is playing.
                if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice) && playerStateType == PlayerStateTypeEnum.UnKnowNull)
                {
                    return;
                }
                // A tile with no device name and index -1 is closed without any further UI or menu
                // update.
                if (string.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice) && blockItem.PlayInfo?.index == -1)
                {
                    blockItem.CloseView();
                    return;
                }
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"分屏{Id}的PlayerStateChangedHandle状态回调{playerStateType}对UI显示处理", () =>
            {
                // The video picture is shown only for `Playing`, `Reconnecting` and
                // `MediaPlayerPausedCarry`, and the tips panel is its exact opposite. The spinner
                // is hidden on every report and shown again only by the connecting branch below.
                blockItem.VlcPlayerCtl.IsPictureShow = playerStateType == PlayerStateTypeEnum.Playing || playerStateType == PlayerStateTypeEnum.Reconnecting || playerStateType == PlayerStateTypeEnum.MediaPlayerPausedCarry;
                spTips.Visibility = blockItem.VlcPlayerCtl.IsPictureShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                imgLoading.Visibility = Visibility.Collapsed;
                tTips.Visibility = Visibility.Visible;
                tNetTips.Visibility = Visibility.Collapsed;
            });

            switch (playerStateType)
            {
                // Error only notifies the block. No tip text is set here.
                case PlayerStateTypeEnum.Error:
                    blockItem?.PlayErrorOccur();
                    break;
                case PlayerStateTypeEnum.UnKnowNull://未知或者null  
                    // Resets the tile unless `IsCar` was set by the activation event. During
                    // patrol the background is kept, and `IsCar` is cleared in both cases. After a
                    // `BigScreenNotifyToActived` event, exactly one `UnKnowNull` passes without a
                    // reset.
                    if (!IsCar)
                    {
                        if (!LivePatrol.IsPlayPatroling)
                        {
                            ReSetStatus(false);
                        }
                        else
                        {
                            ReSetStatus(true);
                        }
                    }
                    IsCar = false;

                    break;
                // The device is not ready: the tip uses `msg` or the default offline text. During
                // patrol it is reported as Timeout. This branch does not call `PlayErrorOccur`.
                case PlayerStateTypeEnum.PlayFalseReady:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        imgLoading.Visibility = Visibility.Collapsed;
                        if (string.IsNullOrEmpty(msg))
                        {
                            tTips.Text = "设备不在线";
                        }
                        else
                        {
                            tTips.Text = msg;
                        }
                    }, System.Windows.Threading.DispatcherPriority.Background);

                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Timeout);
                    }
                    break;

                // Unauthorized and `NotExists1` follow the same pattern: force the tip visible,
                // set its text (NotExists1 prefers `msg`) and report Timeout during patrol, with
                // no `PlayErrorOccur`.
                case PlayerStateTypeEnum.Unauthorized:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        tTips.Text = "设备不在您管辖范围无权播放";
                    }, System.Windows.Threading.DispatcherPriority.Background);

                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Timeout);
                    }
                    break;

                case PlayerStateTypeEnum.NotExists1:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        if (string.IsNullOrEmpty(msg))
                        {
                            tTips.Text = "获取视频地址失败";
                        }
                        else
                        {
                            tTips.Text = msg;
                        }

                    }, System.Windows.Threading.DispatcherPriority.Background);

                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Timeout);
                    }
                    break;

                // Three connection failures share one tip with the `ConnectionFailed` code. The
                // block is then notified and patrol reports Error.
                case PlayerStateTypeEnum.Timeout:
                case PlayerStateTypeEnum.ConnectFailed:
                case PlayerStateTypeEnum.ServerDisconnected:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        if (tTips.Visibility != Visibility.Visible)
                        {
                            tTips.Visibility = Visibility.Visible;
                        }
                        SetErrorText("无法与服务端建立连接", GetErrorCode(ErrorCode.ConnectionFailed));
                    }, System.Windows.Threading.DispatcherPriority.Background);

                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;
                // These four states leave the tip text as it is. They only notify the block and
                // report Error during patrol.
                case PlayerStateTypeEnum.ResourceNotExists:
                case PlayerStateTypeEnum.NoPicture:
                case PlayerStateTypeEnum.NoPictureAudio:
                case PlayerStateTypeEnum.NoResourse:
                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;
                // Shows the `StreamNotFound` code after the tip text, then notifies the block.
                case PlayerStateTypeEnum.Exists:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        SetErrorText("视频流信息缺失", GetErrorCode(ErrorCode.StreamNotFound));
                    }, System.Windows.Threading.DispatcherPriority.Background);


                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;
                // Shows the `RendererCreationFailed` code after the tip text, then notifies the
                // block.
                case PlayerStateTypeEnum.PlayOrEncoding:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        SetErrorText("创建渲染器失败", GetErrorCode(ErrorCode.RendererCreationFailed));
                    }, System.Windows.Threading.DispatcherPriority.Background);


                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;

                case PlayerStateTypeEnum.Loading:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        // The tip is cleared only when it is exactly the 85% progress text. Any
                        // other text stays, and the state still counts as a play error.
                        if (tTips.Text == "加载中...85%")
                            tTips.Text = "";
                    }, System.Windows.Threading.DispatcherPriority.Background);

                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;
                // Only sets the tip text. The block is notified and patrol reports Error as for
                // the other failures.
                case PlayerStateTypeEnum.PlayEncodingNotSupported:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置提示文案", () =>
                    {
                        tTips.Text = "客户端接收不到设备视频流";
                    }, System.Windows.Threading.DispatcherPriority.Background);

                    blockItem?.PlayErrorOccur();
                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Error);
                    }
                    break;
                // Progress tip: `PlaySocketSuccess` shows 10% and the other two states show 60%.
                // Outside patrol the spinner appears only when the tile is taller than 170 px, and
                // the menu is disabled while loading.
                case PlayerStateTypeEnum.PlaySocketSuccess: //拉流成功 (设备连通)
                case PlayerStateTypeEnum.Connecting:
                case PlayerStateTypeEnum.MediaPlayerOpening:
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置提示文案", () =>
                    {
                        if (!LivePatrol.IsPlayPatroling)
                        {
                            if (this.ActualHeight > 170)
                            {
                                imgLoading.Visibility = Visibility.Visible;
                            }
                            tTips.Text = "加载中..." + (playerStateType == PlayerStateTypeEnum.PlaySocketSuccess ? "10%" : "60%");
                            UpdateContextMenuEnable(false);
                        }
                    });
                    //界面值
                    if (playerStateType == PlayerStateTypeEnum.PlaySocketSuccess)
                    {
                        // LastUid records which device the counters belong to. A new or first uid
                        // resets them and marks the next socket success as the first. Example:
                        // device A connects (PlayFailTimes 0) and reconnects twice (PlayFailTimes
                        // 2). Switching to device B resets it to 0, and Playing also resets
                        // it to 0.
                        if (!string.IsNullOrWhiteSpace(blockItem.LastUid) && blockItem.LastUid != blockItem.PlayInfo?.uid)
                        {
                            blockItem.LastUid = blockItem.PlayInfo?.uid;
                            blockItem.PlayFailTimes = 0;
                            blockItem.PlaySuccess = false;
                            blockItem.PlayFirstTime = true;
                        }
                        else if (string.IsNullOrWhiteSpace(blockItem.LastUid))
                        {
                            blockItem.LastUid = blockItem.PlayInfo?.uid;
                            blockItem.PlayFailTimes = 0;
                            blockItem.PlaySuccess = false;
                            blockItem.PlayFirstTime = true;
                        }
                        // Marks the device as playing in the tree and group list and shows its
                        // name on each socket success, before the first-time or failure-count
                        // update below.
                        NotifyDeviceTreeSetting(blockItem);
                        if (blockItem.PlayFirstTime)
                        {
                            blockItem.PlayFirstTime = false;
                        }
                        else
                        {
                            blockItem.PlayFailTimes++;
                        }
                    }
                    break;
                case PlayerStateTypeEnum.Playing:
                    // On success the wake-up UI is hidden and `FirstClick` is cleared, so the next
                    // user-started open is marked again. The failure counter is reset too.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("隐藏唤醒按钮", () => blockItem.HideWakeupUi());
                    blockItem.FirstClick = false;
                    //界面值重置
                    blockItem.PlayFailTimes = 0;
                    blockItem.PlaySuccess = true;
                    // Reapplies the hue, brightness, contrast and saturation saved in PlayInfo, so
                    // a new stream keeps the tile's picture settings.
                    blockItem.VideoSetHue(blockItem.PlayInfo.Hue);
                    blockItem.VideoSetBrightness(blockItem.PlayInfo.Brightness);
                    blockItem.VideoSetContrast(blockItem.PlayInfo.Contrast);
                    blockItem.VideoSetSaturation(blockItem.PlayInfo.Saturation);

                    // A device whose tree entry has `channelAbility` 1 is forced to 32:9. Any
                    // other device, or one not found in the tree, uses the decoded picture width
                    // and height, for example 1920 by 1080.
                    var curr = DeviceTreeFunction.GetCurrentDeviceItem(blockItem.PlayInfo?.uid, blockItem.PlayInfo?.treeType);
                    if (curr != null && curr.channelAbility == 1)
                    {
                        blockItem.SetAspectRatio(32, 9);
                    }
                    else
                    {
                        blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                    }

                    if (LivePatrol.IsPlayPatroling)
                    {
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, (int)PlayResultStatus.Playing);
                    }

                    NotifyDeviceTreeSetting(blockItem);

                    #region 分屏截图部分
                    // The snapshot queue is shared by all tiles. A tile is queued only once, even
                    // if it reaches Playing repeatedly.
                    if (!MultiLivePlayersCtr.Current.VlcPlayerBlockItemsForSnap.Contains(blockItem))
                    {
                        //这里放入的时候做拉取图片处理去重处理
                        MultiLivePlayersCtr.Current.VlcPlayerBlockItemsForSnap.Enqueue(blockItem);
                    }

                    // `BackgroundWorker.RunWorkerAsync` throws when the worker is already busy,
                    // hence the check. A running worker takes the newly queued tile from the
                    // shared queue.
                    if (!MultiLivePlayersCtr.Current.snapBackgroundWorker.IsBusy)
                    {
                        MultiLivePlayersCtr.Current.snapBackgroundWorker.RunWorkerAsync();
                    }
                    #endregion
                    // The per-user settings file sits in the Personal folder under a directory
                    // named after the running assembly, and its file name is the login's
                    // `mobileName` plus ".ini". It is read again on every Playing, so a changed
                    // setting applies at the next successful play.
                    IniHelper iniHelper = new IniHelper(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + @"\" + RunDataMgr.login.mobileName + ".ini");
                    var IsDeviceNameVis = iniHelper.IniReadValue("PlayerSetting", "IsDeviceNameVis");
                    //设备名称是否显示
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"读取本地配置控制设备名称隐藏以及右键菜单处理：{blockItem.PlayInfo?.uid}", () =>
                    {
                        // The name is shown only when `IsDeviceNameVis` reads exactly "1". A
                        // missing key or any other value hides it.
                        tDeviceName.Visibility = IsDeviceNameVis == "1" ? Visibility.Visible : Visibility.Collapsed;
                        UpdateContextMenuEnable(true);
                    });
                    break;

                case PlayerStateTypeEnum.MediaPlayerPausedCarry:
                    // From here on this counts as Playing. The log below reports
                    // Playing, and the final menu update enables the live items.
                    // IsPictureShow above already treated this state as playing.
                    playerStateType = PlayerStateTypeEnum.Playing;
                    break;
            }

            #region 视频状态打印

            // Logging is skipped during patrol. The URL goes through `LogHelper.RetEncrptMsg`
            // before it is written.
            if (!LivePatrol.IsPlayPatroling)
            {
                LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】 Playurl:【" + LogHelper.RetEncrptMsg(blockItem.PlayInfo?.url) + "】");
            }

            #endregion
            // During patrol the menu is left as it is. `VlcPlayerLayerItem_ContextMenuOpening`
            // blocks the menu in that mode anyway.
            if (!LivePatrol.IsPlayPatroling)
            {
                this.Dispatcher.Invoke(() =>
                { //分屏重置时，把菜单项禁用
                    // Outside patrol, the live-stream items are enabled only on Playing.
                    // Every other state, including the loading states, disables them again.
                    UpdateContextMenuEnable(playerStateType == PlayerStateTypeEnum.Playing);
                });
            }
        }

        /// <summary>
        /// The counterpart of the reset notifications: flag "0" plus the "PreViewCtl" source marks
        /// the device as playing. The name is padded with one space on each side. `PlayInfo` must
        /// not be null here, because the last line reads `uid` without a null check.
        /// </summary>
        private void NotifyDeviceTreeSetting(VlcPlayerBlockItemVM blockItem)
        {
            EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "0", blockItem.PlayInfo?.uid, "PreViewCtl" }, false);
            //界面值重置名称
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "0", blockItem.PlayInfo?.uid, "PreViewCtl" }, false);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置分屏显示设备名称（" + blockItem.PlayInfo?.currentDevice + "）", () =>
            {
                tDeviceName.Text = " " + blockItem.PlayInfo?.currentDevice + " ";
            });
            SaveDataPlayDevice.AddPlayingDeviceList(blockItem.PlayInfo.uid);
        }

        /// <summary>
        /// Swaps snapshot positions between two tiles. Each side calls `SnapShotTemp` with the
        /// other tile's index, and a side without a block or PlayInfo is skipped. With 2 and 5,
        /// tile 2's item gets `SnapShotTemp(5)` and tile 5's gets `SnapShotTemp(2)`.
        /// </summary>
        public void ChangeBlockSnapShotIndex(int chooseBlock, int changeBlock)
        {
            VlcPlayerBlockItemVM blockItemSource = MultiLivePlayersCtr.Current.GetPlayBlockItem(chooseBlock);
            if (blockItemSource != null && blockItemSource.PlayInfo != null)
            {
                blockItemSource.SnapShotTemp(changeBlock);
            }
            VlcPlayerBlockItemVM blockItemDes = MultiLivePlayersCtr.Current.GetPlayBlockItem(changeBlock);
            if (blockItemDes != null && blockItemDes.PlayInfo != null)
            {
                blockItemDes.SnapShotTemp(chooseBlock);
            }
        }



        private void InitContextMenu()
        {
            //1、创建ContextMenu右键菜单
            ContextMenu cm = new ContextMenu();
            // The order here must match `menuItemList`. Separators are MenuItems with a separator
            // style, so `foreach (MenuItem ...)` loops over `Items` do not meet a non-MenuItem
            // element.
            cm.Items.Add(UIHelper.CreateMenuItem("关闭视窗", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("关闭全部视窗", HandleMenuItemClick));
            cm.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            cm.Items.Add(UIHelper.CreateMenuItem("全屏模式", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("刷新视窗", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("定位到组织树", HandleMenuItemClick));
            cm.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            cm.Items.Add(UIHelper.CreateMenuItem("切换至高清", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("视频画面设置", HandleMenuItemClick));
            cm.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            cm.Items.Add(UIHelper.CreateMenuItem("获取设备信息", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("设备音量调节", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("调整名称大小", HandleMenuItemClick));
            cm.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            cm.Items.Add(UIHelper.CreateMenuItem("开启调试信息", HandleMenuItemClick));
            cm.Items.Add(new MenuItem { Style = Application.Current.Resources["CommonCMenuSperStyle"] as Style });
            cm.Items.Add(UIHelper.CreateMenuItem("截图", "LiveplayIconScreenShot", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("开始录像", "LiveplayIconRecord", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("开启语音对讲", "LiveplayIconVoicecall", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("云台控制", "LiveplayIconYuntai", HandleMenuItemClick));
            cm.Items.Add(UIHelper.CreateMenuItem("开启语音监听", "LiveplayIconVoiceMonitor", HandleMenuItemClick));

            // Item 19 is the "云台控制" (PTZ) entry. It starts collapsed, and
            // `UpdateContextMenuEnable` shows it again under one of three headers when the device
            // has PTZ or focus/zoom ability.
            MenuItem cameraVolumeMenu = cm.Items.GetItemAt(19) as MenuItem;
            cameraVolumeMenu.Visibility = Visibility.Collapsed;

            ContextMenu = cm;
            ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            this.ContextMenuOpening += VlcPlayerLayerItem_ContextMenuOpening;

            //2、创建 名称大小变化下拉菜单
            MenuItem menuItem = this.ContextMenu.Items[(int)menuItemList.NameSizeChange] as MenuItem;
            // Font-size choices for the device name. The "px" suffix is stripped again in
            // `SubHandleMenuItemClick`.
            menuItem.Items.Add(UIHelper.CreateMenuItem("12px", SubHandleMenuItemClick));
            menuItem.Items.Add(UIHelper.CreateMenuItem("14px", SubHandleMenuItemClick));
            menuItem.Items.Add(UIHelper.CreateMenuItem("16px", SubHandleMenuItemClick));
            menuItem.Items.Add(UIHelper.CreateMenuItem("17px", SubHandleMenuItemClick));
            menuItem.Items.Add(UIHelper.CreateMenuItem("20px", SubHandleMenuItemClick));

            // A new menu starts with the live-stream items disabled until a `Playing` report
            // arrives.
            UpdateContextMenuEnable(false);

        }

        /// <summary>
        /// During patrol the menu is suppressed by marking the event handled. The explanation box
        /// appears only when the tile has a device, so empty tiles fail silently.
        /// </summary>
        private void VlcPlayerLayerItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            //轮巡下禁用右键菜单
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
        /// Sets which menu items are usable. `isLiving` is true only for Playing. The local
        /// `isStop` is true whenever the tile holds a device uid, playing or not.
        /// </summary>
        private void UpdateContextMenuEnable(bool isLiving)
        {
            if (this.ContextMenu == null || this.ContextMenu.Items.IsEmpty)
            {
                return;
            }
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.SingleOrDefault(p => p.Id == this.Id);
            if (blockItem == null)
            {
                return;
            }
            // Items from 0 up to and including "定位到组织树" (indexes 0–5) follow `isStop`. Item 0
            // ("关闭视窗", close this tile) stays disabled for a locked tile.
            bool isStop = !string.IsNullOrEmpty(blockItem.PlayInfo?.uid);
            int index = 0;
            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "定位到组织树")
                {
                    break;
                }
                index++;
            }
            for (var i = 0; i < index + 1; i++)
            {
                MenuItem item = this.ContextMenu.Items[i] as MenuItem;
                if (item == null)
                {
                    continue;
                }
                if (i == 0 && blockItem.IsLock)
                {
                    item.IsEnabled = false;
                    continue;
                }
                item.IsEnabled = isStop;
            }

            //标清高清切换
            int resolutionMenuIndex = 0;
            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "切换至标清")
                {
                    break;
                }
                else if (items.Header == "切换至高清")
                {
                    break;
                }
                resolutionMenuIndex++;
            }
            // From index 6 on, every item follows `isLiving`. Two exceptions follow: the
            // resolution item at index 7 is disabled in 25- and 36-tile modes unless `isDbClick`
            // is set, and the record item is disabled for devices where `Is35114Device` is true.
            for (var i = 6; i < this.ContextMenu.Items.Count; i++)
            {
                MenuItem item = this.ContextMenu.Items[i] as MenuItem;

                if (i == resolutionMenuIndex && item != null)
                {
                    item.IsEnabled = isStop;
                }

                if (item != null)
                {
                    item.IsEnabled = isLiving;
                }
                if (i == (int)menuItemList.ChangeResolution)
                {
                    if (MultiLivePlayersCtr.Current.Mode == IModelDataHandle.PublicParam.PlayMode.mode36 || MultiLivePlayersCtr.Current.Mode == IModelDataHandle.PublicParam.PlayMode.mode25)
                    {
                        if (!MultiLivePlayersCtr.Current.isDbClick)
                        {
                            item.IsEnabled = false;
                        }
                    }
                }
                if (blockItem.PlayInfo != null && (item.Header as string) == "开始录像")
                {
                    if (blockItem.Is35114Device)
                    {
                        item.IsEnabled = false;
                    }
                }

            }

            // Relabels the resolution item from PlayInfo: resolution 0 shows "切换至标清", any other
            // value shows "切换至高清". `HandleMenuItemClick` accepts both labels.
            if (isStop)
            {
                foreach (MenuItem items in this.ContextMenu.Items)
                {
                    if ((items.Header == "切换至标清") || (items.Header == "切换至高清"))
                    {
                        items.Header = blockItem.PlayInfo.resolution == 0 ? "切换至标清" : "切换至高清";
                        break;
                    }
                }
            }

            //语音对讲
            if (!IsIntercom)
            {
                // When no intercom is running, the label goes back to "开启语音对讲" (start). The item
                // stays enabled only when `IsPriNetWorkTwo` is true.
                foreach (MenuItem items in this.ContextMenu.Items)
                {
                    if ((items.Header == "开启语音对讲") || (items.Header == "关闭语音对讲"))
                    {
                        items.Header = "开启语音对讲";
                        if (blockItem.IsPriNetWorkTwo)
                        {
                            break;
                        }
                        items.IsEnabled = false;
                        break;
                    }
                }
            }

            //设备信息
            if (isStop)
            {
                // Device info stays available whenever the tile holds a device, even while it is
                // not playing.
                foreach (MenuItem items in this.ContextMenu.Items)
                {
                    if (items.Header == "获取设备信息")
                    {
                        items.IsEnabled = true;
                        break;
                    }
                }
            }

            // For `deviceSource` "6", "7" or "8" the resolution switch is always disabled,
            // whatever the earlier steps set.
            if (blockItem?.PlayInfo?.deviceSource == "6" || blockItem?.PlayInfo?.deviceSource == "7" || blockItem?.PlayInfo?.deviceSource == "8")
            {
                foreach (MenuItem items in this.ContextMenu.Items)
                {
                    if ((items.Header == "切换至标清") || (items.Header == "切换至高清"))
                    {
                        items.IsEnabled = false;
                        break;
                    }
                }
            }


            var currDevice = DeviceTreeFunction.GetCurrentDeviceItem(blockItem?.PlayInfo?.uid, blockItem?.PlayInfo?.treeType);

            int ptzIndex = 0;
            // The PTZ item is found by any of its three possible headers, because earlier calls
            // may have renamed it.
            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "变焦/变倍")
                {
                    break;
                }
                else if (items.Header == "云台/变焦")
                {
                    break;
                }
                else if (items.Header == "云台控制")
                {
                    break;
                }
                ptzIndex++;
            }

            // Both abilities count only while playing. PTZ needs a non-blank `ptzAbility` other
            // than "0", and focus/zoom needs `focalFlag` or `zoomFlag` equal to "1". Both give
            // "云台/变焦", focus only gives "变焦/变倍", PTZ only gives "云台控制", and neither collapses the
            // item. Each header selects its own branch in `HandleMenuItemClick`.
            bool hasPtz = isLiving && currDevice != null && !string.IsNullOrWhiteSpace(currDevice.ptzAbility) && currDevice.ptzAbility != "0";
            bool hasFocusZoom = isLiving && currDevice != null && (currDevice.focalFlag == "1" || currDevice.zoomFlag == "1");
            if (hasPtz && hasFocusZoom)
            {
                //ptz和focal同时具备要合二为一
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Visibility = Visibility.Visible;
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Header = "云台/变焦";
            }
            else if (hasFocusZoom)
            {
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Visibility = Visibility.Visible;
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Header = "变焦/变倍";
            }
            else if (hasPtz)
            {
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Visibility = Visibility.Visible;
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Header = "云台控制";
            }
            else
            {
                (this.ContextMenu.Items[ptzIndex] as MenuItem).Visibility = Visibility.Collapsed;
            }
            //判断语音播放权限位处理
            int voiceindex = 0;
            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "开启语音对讲")
                {
                    break;
                }
                else if (items.Header == "关闭语音对讲")
                {
                    break;
                }
                voiceindex++;
            }
            // The intercom item is hidden only while playing a known device whose `voicePlayFlag`
            // fails `CanVoicecall`. In every other case it is visible.
            if (isLiving && currDevice != null && !DeviceTreeFunction.CanVoicecall(currDevice.voicePlayFlag))
            {
                (this.ContextMenu.Items[voiceindex] as MenuItem).Visibility = Visibility.Collapsed;
            }
            else
            {
                (this.ContextMenu.Items[voiceindex] as MenuItem).Visibility = Visibility.Visible;
            }

            // The full-screen item ends enabled in every state, overriding the `isLiving` loop
            // above.
            int fullScreenIndex = 0;
            foreach (MenuItem items in this.ContextMenu.Items)
            {
                if (items.Header == "退出全屏")
                {
                    break;
                }
                else if (items.Header == "全屏模式")
                {
                    break;
                }
                fullScreenIndex++;
            }
            (this.ContextMenu.Items[fullScreenIndex] as MenuItem).IsEnabled = true;
        }

        /// <summary>
        /// Overload that sets an item by raw position, as listed in `menuItemList`. A bad index or
        /// a non-MenuItem is caught and logged instead of thrown.
        /// </summary>
        public void UpdateContextMenuEnable(int index, bool enable)
        {
            try
            {
                (this.ContextMenu.Items[index] as MenuItem).IsEnabled = enable;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置右键菜单可用性出现异常:" + ex.Message, LogType.Error);
            }
        }

        public void ResetHDSDMenuEnable()
        {
            try
            {
                // The item is re-enabled only when the last state was Playing. Otherwise it
                // is left as it is.
                if (m_LastPlayType == PlayerStateTypeEnum.Playing)
                {
                    // The item is found by either resolution label, then enabled.
                    int index = 0;
                    foreach (MenuItem items in this.ContextMenu.Items)
                    {
                        if (items.Header == "切换至标清")
                        {
                            break;
                        }
                        else if (items.Header == "切换至高清")
                        {
                            break;
                        }
                        index++;
                    }
                    (this.ContextMenu.Items[index] as MenuItem).IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("设置右键菜单标高清切换可用性出现异常:" + ex.Message, LogType.Error);
            }
        }

        public void CallBackSwitchIntercomTalkOpen(object obj)
        {
            // The payload is `{ tileId, isOpen }`. The switch flag on the block is set and the
            // intercom item relabeled on the UI thread.
            object[] args = obj as object[];
            if (Convert.ToInt32(args[0]) != Id)
            {
                return;
            }

            bool isOpen = Convert.ToBoolean(args[1]);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("语音对讲菜单", () =>
            {
                MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).isSwitchIntercomMouseDown = true;
                var index = 0;
                foreach (MenuItem item in ContextMenu.Items)
                {
                    if (item.Header == "开启语音对讲")
                    {
                        break;
                    }
                    else if (item.Header == "关闭语音对讲")
                    {
                        break;
                    }
                    index++;
                }
                (this.ContextMenu.Items[index] as MenuItem).Header = isOpen ? "关闭语音对讲" : "开启语音对讲";
            });
        }

        /// <summary>
        /// Dispatches on the clicked item's header text. A Button's content is appended, so the
        /// same handler works for either sender, and a null part adds nothing to the text. The
        /// method is `async void` because the record branch awaits.
        /// </summary>
        private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(this.Id);
            MenuItem mItem = sender as MenuItem;
            Button button = sender as Button;
            var contextItem = mItem?.Header?.ToString() + button?.Content?.ToString();

            switch (contextItem)
            {
                case "关闭视窗":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010501", "实时视频_监控目录_图像右键_关闭视窗");

                    blockItem.CloseView();
                    EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false, false);
                    break;
                case "关闭全部视窗":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010502", "实时视频_监控目录_图像右键_关闭全部视窗");

                    // Cancels any pending fast-play run before closing. Locked tiles stay open,
                    // and the focus/zoom and PTZ side panels are switched off afterwards.
                    MultiLivePlayersCtr.Current._cancellationTokenSourceByFastPlay?.Cancel(true);
                    foreach (var item in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                    {
                        if (!item.IsLock)
                        {
                            item.CloseView();
                        }
                    }
                    EventMgr.TriggerEvent(EventId.NotifyFocusZoomBtnIsEnabled, false, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false, false);
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false, false);
                    break;
                case "全屏模式":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010503", "实时视频_监控目录_图像右键_全屏模式");

                    MultiLivePlayersCtr.Current.SwitchFullScreen(true);
                    break;
                case "退出全屏":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010503", "实时视频_监控目录_图像右键_全屏模式");

                    MultiLivePlayersCtr.Current.SwitchFullScreen(false);
                    break;
                case "刷新视窗":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010504", "实时视频_监控目录_图像右键_刷新视窗");

                    // Refresh marks the open as user-started and writes the tile Id into PlayInfo
                    // before reopening the same PlayInfo.
                    blockItem.TSIndex = VlcPlayerBlockItemVM.TimerInterval.wait5Sec;
                    blockItem.PlayInfo.index = blockItem.Id;
                    blockItem.FirstClick = true;
                    LivePlayHelper.GetInstance().OpenDevice(blockItem.PlayInfo, false);
                    break;

                case "定位到组织树":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010505", "实时视频_监控目录_图像右键_定位到组织树");

                    // The bring-into-view request is turned on only for the duration of
                    // `LocateToTree`.
                    ListVMAbstract.IsRequestBringIntoView = true;
                    blockItem.LocateToTree();
                    ListVMAbstract.IsRequestBringIntoView = false;
                    break;
                case "切换至标清":
                case "切换至高清":
                    blockItem.FirstClick = true;
                    // `SwitchResolution` returns the new resolution. BD relabels the item "切换至高清",
                    // and any other value relabels it "切换至标清".
                    var resolution = blockItem.SwitchResolution();
                    mItem.Header = resolution == ResolutionTypeEnum.BD ? "切换至高清" : "切换至标清";
                    break;
                case "云台控制":
                    blockItem.SwitchCameraPanEnable(null);
                    break;
                case "变焦/变倍":
                    blockItem.SwitchFocusZoomPanEnable(null);
                    break;
                case "云台/变焦":
                    blockItem.SwitchFocusZoomAndCameraPanEnable(null);
                    break;
                case "视频画面设置":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010506", "实时视频_监控目录_图像右键_视频画面设置");

                    VideoFilterWindow vFilter = new VideoFilterWindow(Id);
                    vFilter.ShowDialog();
                    break;
                case "截图":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010510", "实时视频_监控目录_图像右键_截图");

                    blockItem.SnapShot();
                    break;
                case "停止录像":
                case "开始录像":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010511", "实时视频_监控目录_图像右键_开始录像");

                    // The label follows the recording state that the awaited call returns, whether
                    // that call started or stopped the recording.
                    bool isRecording = await blockItem.CheckAccessThenSwitchRecord();
                    mItem.Header = isRecording ? "停止录像" : "开始录像";
                    break;
                case "关闭语音监听":
                case "开启语音监听":
                    // Only flips the view-model flag. The label is updated by
                    // `VlcPlayerBlockItemVM_PropertyChanged`.
                    blockItem.IsVolumeEnable = !blockItem.IsVolumeEnable;
                    break;
                case "关闭语音对讲":
                case "开启语音对讲":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010512", "实时视频_监控目录_图像右键_开启语音对讲");
                    //防止长时间点击会弹出多个窗口
                    AsyncExecuteHelper.AsyncExecuteWaitForTrueOrCancel("语音对讲", () =>
                    {
                        blockItem.SwitchVoiceIntercom(this.Id);
                        return true;
                    }, 0);
                    break;
                case "获取设备信息":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010507", "实时视频_监控目录_图像右键_获取设备信息");

                    // Adds the response listener on each click. `OnDeviceAbility2` removes it once
                    // a valid response arrives. The extra arguments come back as `args[1..5]`:
                    // uid, name, tree type, region id and source.
                    EventMgr.AddListener(S_GetDeviceAbility2._ID, OnDeviceAbility2);
                    Dictionary<string, string> dicParams = new Dictionary<string, string>();
                    string param = JsonConvert.SerializeObject(new RequestDevice { deviceId = blockItem.PlayInfo?.uid, type = 5 });
                    dicParams.Add("reqParam", param);

                    // For tree type "4" the string "2" is sent in place of the tree type. The
                    // detail window then receives "2".
                    if (blockItem.PlayInfo?.treeType == "4")
                    {
                        HttpMgr.SendPost(S_GetDeviceAbility2._ID, S_GetDeviceAbility2._URL, dicParams, new object[] { blockItem.PlayInfo?.uid, blockItem.PlayInfo?.currentDevice, "2", blockItem.PlayInfo?.regionId, blockItem.PlayInfo?.deviceSource });
                    }
                    else
                    {
                        HttpMgr.SendPost(S_GetDeviceAbility2._ID, S_GetDeviceAbility2._URL, dicParams, new object[] { blockItem.PlayInfo?.uid, blockItem.PlayInfo?.currentDevice, blockItem.PlayInfo?.treeType, blockItem.PlayInfo?.regionId, blockItem.PlayInfo?.deviceSource });
                    }
                    break;

                case "设备音量调节":
                    TalleViaLogHelper.AddTalleViaLogByAction("02010509", "实时视频_监控目录_图像右键_设备音量调节");
                    Dictionary<string, string> dicS_GetCameraVolumeParams = new Dictionary<string, string>();
                    dicS_GetCameraVolumeParams.Add("deviceCode", blockItem.PlayInfo.uid);
                    // The tile Id travels with the request, so that `CallBackGetCameraVolume` in
                    // each tile can keep only its own reply.
                    HttpMgr.SendPost(S_GetCameraVolume._ID, S_GetCameraVolume._URL, dicS_GetCameraVolumeParams, new object[] { this.Id });
                    break;

                case "开启调试信息":
                case "关闭调试信息":
                    //调试信息

                    VlcPlayerBlockItemVM debugItem = this.DataContext as VlcPlayerBlockItemVM;
                    // Uses the DataContext view model, not the block item looked up by Id. The
                    // label is flipped to match the new flag.
                    debugItem.OnOffDebugInfo = !debugItem.OnOffDebugInfo;
                    mItem.Header = debugItem.OnOffDebugInfo ? "关闭调试信息" : "开启调试信息";
                    break;
            }
        }

        /// <summary>
        /// Static, so it is one shared delegate for every tile. A payload that is null, not six
        /// elements long or without a response returns before the listener is removed. Code 10002
        /// shows the server message and stops. Otherwise a device whose first ability entry has
        /// `aovAbility` 1 opens the AOV detail window, and any other device opens the standard one.
        /// </summary>
        private static void OnDeviceAbility2(object pArg)
        {
            if (pArg == null) { return; }
            object[] args = pArg as object[];
            if (args == null) { return; }

            if (args.Length != 6)
            { return; }

            var ret = args[0] as S_GetDeviceAbility2;

            string uid = args[1] as string;
            if (ret == null)
            { return; }


            EventMgr.RemoveListener(S_GetDeviceAbility2._ID, OnDeviceAbility2);

            if (ret.code == 10002)
            {
                NetDataCommon.ShowNetMsg(ret);
                LogHelper.WriteLog("S_GetDeviceAbility接口请求异常！" + JsonHelper.JsonSerializerByObj(ret), LogType.Warn);
                return;
            }
            // The argument order follows the arrays sent in `HandleMenuItemClick`: `args[4]`
            // carries the region id and is passed to the window as its last argument.
            string currentDevice = args[2] as string;
            string treeType = args[3] as string;
            string regioncode = args[4] as string;
            string deviceSource = args[5] as string;
            if (ret.data.getDeviceAbility2[0].ai?.aovAbility == 1)
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备详情", () =>
                {
                    AOVDeviceDetailWindow window = new AOVDeviceDetailWindow(uid, currentDevice, treeType, deviceSource, regioncode);
                    window.ShowDialog();
                });

            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("获取设备详情", () =>
                {
                    DeviceDetailWindow window = new DeviceDetailWindow(uid, currentDevice, treeType, deviceSource, regioncode);
                    window.ShowDialog();
                });
            }

        }

        private async void SubHandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            string fontSizeText = (sender as MenuItem).Header.ToString();
            // Drops the two-character "px" suffix before parsing. "16px" becomes "16", which
            // becomes 16.0.
            tDeviceName.FontSize = Convert.ToDouble(fontSizeText.Substring(0, fontSizeText.Length - 2));
        }

        private void btnCloseView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The close button's path to `CloseView`, the same one the "关闭视窗" menu item uses.
            MultiLivePlayersCtr.Current.GetPlayBlockItem(this.Id).CloseView();
        }

        public void InitBackgroundPic()
        {

        }

        private void brLayout_PreviewDrop(object sender, DragEventArgs e)
        {
            // Any drop first makes this tile the selected one. When selection display is on, it
            // also clears the border on every other tile.
            MultiBlocksGridTool.InvokeSelectedItemChanged(Id);
            if (IsEnableSelected)
            {
                foreach (var item in MultiLivePlayersCtr.Current._multiVlcPlayersLayer.MultiBlocksTool.BlockItemList)
                {
                    item.IsSelected = item.Id == Id;
                }
            }

            var snapPictureItemVM = e.Data.GetData(typeof(PreviewLivePlayVM.SnapPictureItemVM)) as PreviewLivePlayVM.SnapPictureItemVM;
            // A camera dragged from a device list (DragHelper) comes as the CameraItemVM itself.
            var cameraItemVM = snapPictureItemVM?.cameraItemVM ?? e.Data.GetData(typeof(CameraItemVM)) as CameraItemVM;
            if (cameraItemVM == null)
                return;

            MultiBlocksGridTool.SelectedId = this.Id;
            #region 设备重复点击判断
            // Outside patrol a device may play in only one tile. The message shows the other
            // tile's number counting from 1, so tile Id 3 is reported as tile 4.
            if (!LivePatrol.IsPlayPatroling)
            {
                foreach (var playingItem in MultiLivePlayersCtr.VlcPlayerBlockItems)
                {
                    if (playingItem.PlayInfo?.uid == cameraItemVM.id)
                    {
                        Console.WriteLine($"设备【{cameraItemVM.DisplayName}】已在第{playingItem.Id + 1}-{cameraItemVM.id}中打开");
                        if (playingItem.PlayInfo == null)
                            Debugger.Break();
                        MessageBox_Ext.Show($"设备【{cameraItemVM.DisplayName}】已在第{playingItem.Id + 1}视窗中打开");
                        return;
                    }
                }
            }
            #endregion



            //不具备视频播放权限位，墙编辑到当前分屏编辑内容禁用，同时分屏内容清除
            if (!TreeDataManager.Instance().CheckIsDisable(cameraItemVM))
            {
                return;
            }
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(this.Id);
            // A locked tile keeps its current device, and the drop is dropped with only a console
            // line.
            if (blockItem.IsLock)
            {
                Console.WriteLine(blockItem.PlayInfo?.uid + " 设备已锁定");
                return;
            }

            // FirstClick marks an open started by the user. Playing clears it.
            blockItem.FirstClick = true;
            LivePlayHelper.GetInstance().OpenDevice(cameraItemVM, false);
        }

        private void ImgBackground_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            (sender as Image).Source = null;
            (sender as Image).Source = DefaultPic;
        }

        // members carried over from VlcPlayerLayerItem.2.xaml.cs, a repeat of this class left out of the build

        /// <summary>
        /// 播放状态时间统计
        /// </summary>
        private string playStateTimeContent = "";
        /// <summary>
        /// 视窗是否显示设备名称
        /// </summary>
        public bool IsShowDeviceName
        {
            // Shares the label that `OnDeviceNameVisHandler` and the Playing branch toggle.
            get => tDeviceName.Visibility == Visibility.Visible;
            set => tDeviceName.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 重置视窗状态（状态及内容）
        /// </summary>
        public void ReSetStatus()
        {
            // Parameterless reset. Unlike the bool overload it shows `imgDefault`, leaves
            // `ImgBackground` alone, removes the uid's entries from `VlcPlayerBlockItemVM.dtBegin`
            // and `dtEnd`, raises the two events without the third argument, and reports status 0.
            var blockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.SingleOrDefault(p => p.Id == this.Id);
            if (blockItem == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke($"初始化多分屏{Id}浮层内容状态", () =>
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
                // Entries are keyed by device uid and removed only when the tile held a non-blank
                // uid.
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
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
            }

            //写通知正在播放实体
            EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
            SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.PlayInfo?.uid);
            SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, 0); //设备离线
            Illegal = false;
        }
    }



#pragma warning restore SA1600
}
