/*
 * Singleton view model for the live preview page. It follows the split-screen grid tool: when the
 * selected block changes it updates global current-device data, the PTZ, focus and zoom bars and
 * overlays, the HD/SD button and the record buttons. When the viewing set changes it closes the
 * voices of blocks that are no longer shown. Control commands from SquaredAction reach the
 * selected block only while the preview page is current. Device-list callbacks fill
 * SnapPictureList with local images, then send one image request stamped with _reqId, and only the
 * reply carrying that stamp updates the tiles. Most handlers use PreviewCtl, which is set only by
 * BindUI.
 */
using IModelDataHandle;
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.Utilities;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Views.LeftDevicesTreeViews;
using CyveNo.Views.LeftDevicesTreeViews.Widgets;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.ViewModels
{
    public class PreviewLivePlayVM : ViewModelBase
    {
        /// <summary>
        /// Created eagerly when the type is first used. The constructor is private, so this is the
        /// only instance, and every subscription in AddEvents is live from the first access.
        /// </summary>
        public static PreviewLivePlayVM Instance = new PreviewLivePlayVM();
        public static readonly object lockObj = new object();
        /// <summary>
        /// Holds the stamp of the latest snapshot image request, or -1 before any.
        /// OnGetDevicemediaImgCallBack drops any reply whose stamp differs, so only the newest
        /// request updates tiles.
        /// </summary>
        static long _reqId = -1;

        /// <summary>
        /// One tile in the snapshot list, built by HandleSnaps from a CameraItemVM. Only Image
        /// raises change notification; the other properties are set once before the tile is added.
        /// </summary>
        public class SnapPictureItemVM : ViewModelBase
        {
            public string parentId { get; set; }
            public int Index { get; set; }
            public int Status { get; set; }
            public string DeviceName { get; set; }
            public string DeviceCode { get; set; }
            string deviceImage = "";

            public string Image
            {
                get => deviceImage;
                set
                {
                    deviceImage = value;
                    OnPropertyChanged(() => Image);
                }
            }
            public CameraItemVM cameraItemVM { get; set; }

            public CommandBase ImageFailed { get; set; }

            public SnapPictureItemVM()
            {
                // When executed, Image becomes the application resource "LiveBackBackgroundName"
                // read as a string. A missing resource or one of another type gives null.
                ImageFailed = new CommandBase(OnImageFailed);
            }
            private void OnImageFailed(object obj)
            {
                Image = Application.Current.Resources["LiveBackBackgroundName"] as string;
            }
        }

        /// <summary>
        /// HandleSnaps clears and fills this collection in place on the UI thread, so the setter's
        /// notification fires only when the whole collection is replaced.
        /// </summary>
        private ObservableCollection<SnapPictureItemVM> _snapPictureList = new ObservableCollection<SnapPictureItemVM>();

        public ObservableCollection<SnapPictureItemVM> SnapPictureList
        {
            get => _snapPictureList;

            set
            {
                _snapPictureList = value;
                this.OnPropertyChanged(() => SnapPictureList);
            }
        }

        VlcPlayerBlockItemVM _SelectedBlockItem;
        /// <summary>
        /// The setter raises notification even when the value is unchanged. Several handlers assign
        /// null and then the item, or assign the property to itself, to force bindings to re-read
        /// the same block.
        /// </summary>
        public VlcPlayerBlockItemVM SelectedBlockItem
        {
            get => _SelectedBlockItem;
            set
            {
                _SelectedBlockItem = value;
                this.OnPropertyChanged(() => SelectedBlockItem);
            }
        }

        public PreviewLivePlayCtr PreviewCtl { get; set; }

        public CommandBase PreviousBlocksModeCmd { get; set; }
        public CommandBase NextBlocksModeCmd { get; set; }
        public CommandBase SelectBlocksModeCmd { get; set; }
        public CommandBase FullScreenCmd { get; set; }

       

        public CommandBase StopPatrolCmd { get; set; }
        public CommandBase EndPatrolCmd { get; set; }

        /// <summary>
        /// The grid selection id is reset to 0 before AddEvents runs. AddEvents fires the selection
        /// change with that id, so the block with Id 0 is selected first.
        /// </summary>
        private PreviewLivePlayVM()
        {
            MultiBlocksGridTool.SelectedId = 0;
            InitCmds();
            AddEvents();
        }

        /// <summary>
        /// 绑定UI
        /// </summary>
        /// <param name="ctl"></param>
        public void BindUI(PreviewLivePlayCtr ctl)
        {
            PreviewCtl = ctl;
            ctl.Loaded += Ctl_Loaded;
            ctl.Unloaded += Ctl_Unloaded;
        }
        private void Ctl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Ctl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #region 事件处理

        /// <summary>
        /// Reacts only for the selected block. Setting null and then the same item makes the setter
        /// notify twice, so bound views refresh even though the reference does not change. It runs
        /// synchronously on the control's dispatcher and does nothing when there is no main window.
        /// </summary>
        private void VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged(VlcPlayerBlockItemVM itemVM, PlayerStateTypeEnum stateTypeEnum)
        {
            if (SelectedBlockItem == itemVM)
            {
                PreviewCtl.Dispatcher.Invoke(() =>
                {
                    if (App.Current.MainWindow == null)
                        return;
                    SelectedBlockItem = null;
                    SelectedBlockItem = itemVM;
                });
            }
        }

        /// <summary>
        /// The argument holds the ids of the blocks now in view. For example, with [0,1,2,3] in
        /// view, a block with Id 5 that has a non-blank uid has all its voices closed. Blocks
        /// without a uid are left alone.
        /// </summary>
        void MultiBlocksGridTool_ViewingItemsChanged(int[] obj)
        {
            //关闭没有用的实景音频
            foreach (var item in MultiLivePlayersCtr.VlcPlayerBlockItems)
            {
                if(!obj.Contains(item.Id)) //如果当前正在预览的分屏索引不存在，则关闭实景对讲
                {
                    if (!string.IsNullOrWhiteSpace(item.PlayInfo?.uid))
                    {
                        item.CloseAllVoices();
                    }
                }
            }
        }

        /// <summary>
        /// The argument is the newly selected block id, or null. Null is mapped to -1, which only a
        /// block with Id -1 could match. When nothing matches, the block with Id 0 is selected
        /// instead. If that is also missing, an error is logged and no UI is updated.
        /// </summary>
        void MultiBlocksGridTool_SelectedItemChanged(int? obj)
        {
            // The old block is deselected before the reference is replaced, so only one block is
            // highlighted.
            if (SelectedBlockItem != null)
                SelectedBlockItem.VlcPlayerCtl.IsSelected = false;


            SelectedBlockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault(p => p.Id == (obj == null ? -1 : obj));


            //找不到则选择主屏
            if (SelectedBlockItem == null)
            {
                SelectedBlockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault(p => p.Id == 0);
            }

            if (SelectedBlockItem == null)
            {
                LogHelper.WriteLog($"MultiBlocksGridTool_SelectedItemChanged想设置选中项时找不到分屏{obj}", LogType.Error);
                return;
            }
            SelectedBlockItem.VlcPlayerCtl.IsSelected = (true);
            // Publishes the selected device's name and uid as the global current device for other
            // views.
            if (SelectedBlockItem?.PlayInfo != null)
            {
                RunData.RunDataMgr.CurrentDeviceName = SelectedBlockItem?.PlayInfo.currentDevice;
                RunData.RunDataMgr.CurrentDeviceCode = SelectedBlockItem?.PlayInfo.uid;
            }
            if (SelectedBlockItem != null && SelectedBlockItem.PlayInfo != null)
            {
                // Capabilities are looked up again from the device tree on every selection, by uid
                // and tree type; speed support also uses deviceSource.
                SelectedBlockItem.PlayInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                SelectedBlockItem.PlayInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                SelectedBlockItem.PlayInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                // 设置云台速度设置控制和显示   
                SelectedBlockItem.PlayInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType, SelectedBlockItem?.PlayInfo.deviceSource);

                // Three exclusive cases: PTZ with zoom or focus uses the combined bar and overlay,
                // PTZ alone uses the camera pan bar and overlay, and zoom or focus alone uses the
                // focus-zoom pan bar and overlay. With none of these no bar event is sent. Each
                // case hides the other two bars.
                if (SelectedBlockItem.PlayInfo.deviceControlStatus && (SelectedBlockItem.PlayInfo.zoomControlStatus || SelectedBlockItem.PlayInfo.focusControlStatus))
                {
                    // The speed switch is shown only when PTZ is supported and the device supports
                    // speed. The zoom-or-focus-only case explicitly hides it.
                    if (SelectedBlockItem.PlayInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);
                    }
                    // The matching bar is shown only when one of the three panel singletons is
                    // already showing, so a selection change swaps bars but never opens one the
                    // user had closed.
                    if (ZoomAndPtzCtrl.Instance().IsShow || CameraPanCtrl.Instance().IsShow || FocusZoomPanCtrl.Instance().IsShow)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, true);
                    }
                    // The same rule applies to the on-video overlays: the matching one is shown
                    // only if any of the three overlay grids is currently visible.
                    if (MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grCameraPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility == Visibility.Visible)
                    {
                        MultiLivePlayersCtr.Current.ShowFocusZoomAndPtzPan(true);
                    }
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
                }
                else if (SelectedBlockItem.PlayInfo.deviceControlStatus)
                {
                    if (SelectedBlockItem.PlayInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);
                    }
                    if (ZoomAndPtzCtrl.Instance().IsShow || CameraPanCtrl.Instance().IsShow || FocusZoomPanCtrl.Instance().IsShow)
                    {
                        EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, true);
                    }
                    if (MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grCameraPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility == Visibility.Visible)
                    {
                        MultiLivePlayersCtr.Current.ShowCameraPan(true);
                    }
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
                }
                else if (SelectedBlockItem.PlayInfo.zoomControlStatus || SelectedBlockItem.PlayInfo.focusControlStatus)
                {
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false);
                    if (ZoomAndPtzCtrl.Instance().IsShow || CameraPanCtrl.Instance().IsShow || FocusZoomPanCtrl.Instance().IsShow)
                    {
                        EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, true);
                    }
                    if (MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grCameraPan.Visibility == Visibility.Visible || MultiLivePlayersCtr.Current._multiVlcPlayersLayer.grFocusZoomAndCameraPan.Visibility == Visibility.Visible)
                    {
                        MultiLivePlayersCtr.Current.ShowFocusZoomPan(true);
                    }
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                }
                // These checks only write to the log when a capability is false; they change no
                // state.
                if (!SelectedBlockItem.CanBeHDSDControl)
                {
                    LogHelper.WriteLog("CanBeHDSDControl：" + SelectedBlockItem.CanBeHDSDControl);
                }
                if (!SelectedBlockItem.Is35114Device)
                {
                    LogHelper.WriteLog("Is35114Device：" + SelectedBlockItem.Is35114Device);
                }
            }
            else
            {
                // Reached when the selected block has no PlayInfo, so only the capability flags
                // are logged.
                if (!SelectedBlockItem.CanBeHDSDControl)
                {
                    LogHelper.WriteLog("CanBeHDSDControl：" + SelectedBlockItem.CanBeHDSDControl);
                }

                if (!SelectedBlockItem.Is35114Device)
                {
                    LogHelper.WriteLog("Is35114Device：" + SelectedBlockItem.Is35114Device);
                }
            }
            // The UI updates run synchronously on the control's thread. They are skipped entirely
            // while PreviewCtl is null, as during the first selection fired from the constructor.
            PreviewCtl?.Dispatcher.Invoke(() =>
              {
                  // The self-assignment raises notification so that views bound to the selected
                  // block re-read it.
                  SelectedBlockItem = SelectedBlockItem;
                  // The button is disabled when deviceSource is "6", "7", "8" or "20", and enabled
                  // in every other case, including a missing PlayInfo.
                  PreviewCtl.HDSDBtn.IsEnabled =
                    (SelectedBlockItem?.PlayInfo?.deviceSource == "6" || SelectedBlockItem?.PlayInfo?.deviceSource == "7" || SelectedBlockItem?.PlayInfo?.deviceSource == "8" || SelectedBlockItem?.PlayInfo?.deviceSource == "20") ? false : true;

                  // In grid modes 36 and 25 the button is turned off again unless isDbClick is set
                  // on the current multi-player control.
                  if (PreviewCtl.multiLivePlayersCtr.Mode == 36 || PreviewCtl.multiLivePlayersCtr.Mode == 25)
                  {
                      if (!MultiLivePlayersCtr.Current.isDbClick)
                          PreviewCtl.HDSDBtn.IsEnabled = false;
                  }

                  if (SelectedBlockItem == null || SelectedBlockItem?.PlayInfo == null)
                  {
                      // A resolution of 0 gives the label "高清" and any other value gives "标清". The
                      // default resolution setting is used when there is no block or no play info.
                      PreviewCtl.HDSDBtn.Content = VlcPlayerBlockItemVM.DefaultSettingResolution == 0 ? "高清" : "标清";
                  }
                  else
                  {
                      PreviewCtl.HDSDBtn.Content = SelectedBlockItem.PlayInfo.resolution == 0 ? "高清" : "标清";
                  }

                  if (SelectedBlockItem != null)
                  {
                      // The two buttons are set to opposite states, so exactly one of them shows:
                      // recordingBtn while the block records, recordBtn otherwise.
                      PreviewCtl.recordingBtn.Visibility = SelectedBlockItem.IsRecording() ? Visibility.Visible : Visibility.Collapsed;
                      PreviewCtl.recordBtn.Visibility = SelectedBlockItem.IsRecording() ? Visibility.Collapsed : Visibility.Visible;
                  }
                  // Sends the selected PlayInfo, which may be null, so the camera pan panel can
                  // take it as its data.
                  EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, SelectedBlockItem?.PlayInfo);
              });
        }
        #endregion
        #region 命令处理

        private void PreviousBlocksMode(object obj)
        {
            // PreviousBlocksMode and NextBlocksMode differ only in the flag passed to
            // SwitchBlocksMode: false here, true in NextBlocksMode.
            PreviewCtl.multiLivePlayersCtr.SwitchBlocksMode(false); 

            }

        private void NextBlocksMode(object obj)
        {
            PreviewCtl.multiLivePlayersCtr.SwitchBlocksMode(true);
        }

        private void SelectBlocksMode(object obj)
        {
            // The command parameter must be a boxed int; any other type throws
            // InvalidCastException during the unboxing.
            int mode = (int)obj;
            PreviewCtl.multiLivePlayersCtr.SwitchMode(mode, true);
        }
        /// <summary>
        /// 全屏
        /// </summary>
        /// <param name="obj"></param>
        private void FullScreen(object obj)
        {
        }

        /// <summary>
        /// 停止轮训
        /// </summary>
        /// <param name="obj"></param>
        void StopPatrolExcute(object obj)
        {
            // Both patrol commands only raise events; the listeners decide what pausing or ending
            // does.
            EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToPause, null); //通知轮巡准备暂停
        }

        void EndPatrolExcute(object obj)
        {
            EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToEnd, null);
        }
        #endregion

        private bool _IsToolbarEnabled = true;
        /// <summary>
        /// Unlike SelectedBlockItem, this setter returns early when the value is unchanged, so no
        /// redundant notification is raised.
        /// </summary>
        public bool IsToolbarEnabled
        {
            get => _IsToolbarEnabled;
            set
            {
                if (_IsToolbarEnabled == value)
                    return;
                _IsToolbarEnabled = value;
                OnPropertyChanged(() => IsToolbarEnabled);
            }
        }

        #region 初始化命令

        /// <summary>
        /// Each command wraps one private handler; the view binds these properties.
        /// </summary>
        private void InitCmds()
        {
            PreviousBlocksModeCmd = new CommandBase(PreviousBlocksMode);
            NextBlocksModeCmd = new CommandBase(NextBlocksMode);
            SelectBlocksModeCmd = new CommandBase(SelectBlocksMode);
            FullScreenCmd = new CommandBase(FullScreen);
            StopPatrolCmd = new CommandBase(StopPatrolExcute);
            EndPatrolCmd = new CommandBase(EndPatrolExcute);
        }
        #endregion


        #region 注册删除事件

        /// <summary>
        /// Order matters here. The grid handlers are attached before InvokeSelectedItemChanged, so
        /// the first selection reaches MultiBlocksGridTool_SelectedItemChanged. The SquaredAction
        /// handlers are added with +=, next to any others already attached.
        /// </summary>
        private void AddEvents()
        {
            //加载视频信息
            LivePlayHelper.GetInstance().Init();

            MultiBlocksGridTool.SelectedItemChanged += MultiBlocksGridTool_SelectedItemChanged;

            MultiBlocksGridTool.ViewingItemsChanged += MultiBlocksGridTool_ViewingItemsChanged;

            // Any property change on any block is handled as a Filling state change; it has an
            // effect only when that block is selected.
            VlcPlayerBlockItemVM.PropertyChanged += new Action<VlcPlayerBlockItemVM, string>(VlcPlayerBlockItemVM_PropertyChanged);
            //初始化调用一次
            MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);

            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);

            EventMgr.AddListener(EventId.WindowCloing, HandleWindowCloseing);
            EventMgr.AddListener(EventId.NotifyLiveToStopPatrol, HandleNotifyLiveToStopPatrol);

            EventMgr.AddListener(EventId.NotifyMainWindowEnableHDSD, HandleNotifyHDSDEnable);
            EventMgr.AddListener(EventId.TreeNodeExpandNotify, HandleTreeNodeExpandNotify);

            EventMgr.AddListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.AddListener(S_GetDevicemediaImg._ID, OnGetDevicemediaImgCallBack);
            EventMgr.AddListener(EventId.NotifyLiveListBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.AddListener(S_MyGroupDeviceList._ID, QueryGroupDeviceInfoCallBack);

            SquaredAction.NotifyDeviceControlHandler += HandleNotifyDeviceControl;

            SquaredAction.NotifyFocusControlHandler += HandleNotifyFocusControl;

            SquaredAction.NotifyZoomControlHandler += HandleNotifyZoomControl;
        }

        /// <summary>
        /// The delegate removed is a new Action over the same method. Delegate equality compares
        /// target and method, so it matches the one added. The SquaredAction fields are set to
        /// null, which drops every handler attached to them, not only these.
        /// </summary>
        private void RemoveEvents()
        {
            MultiBlocksGridTool.SelectedItemChanged -= MultiBlocksGridTool_SelectedItemChanged;

            MultiBlocksGridTool.ViewingItemsChanged -= MultiBlocksGridTool_ViewingItemsChanged;

            VlcPlayerBlockItemVM.PropertyChanged -= new Action<VlcPlayerBlockItemVM, string>(VlcPlayerBlockItemVM_PropertyChanged);

            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);

            EventMgr.RemoveListener(EventId.WindowCloing, HandleWindowCloseing);

            EventMgr.RemoveListener(EventId.NotifyLiveToStopPatrol, HandleNotifyLiveToStopPatrol);

            EventMgr.RemoveListener(EventId.NotifyMainWindowEnableHDSD, HandleNotifyHDSDEnable);

            EventMgr.RemoveListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.RemoveListener(S_GetDevicemediaImg._ID, OnGetDevicemediaImgCallBack);
            EventMgr.RemoveListener(EventId.NotifyLiveListBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.RemoveListener(S_MyGroupDeviceList._ID, QueryGroupDeviceInfoCallBack);

            SquaredAction.NotifyDeviceControlHandler = null;
            SquaredAction.NotifyFocusControlHandler = null;
            SquaredAction.NotifyZoomControlHandler = null;
        }



        #endregion

        /// <summary>
        /// The property name is ignored; every change is forwarded as a Filling state change.
        /// </summary>
        private void VlcPlayerBlockItemVM_PropertyChanged(VlcPlayerBlockItemVM itemVm, string property)
        {
            VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged(itemVm, PlayerStateTypeEnum.Filling);
        }

        /// <summary>
        /// 处理窗口关闭事件
        /// </summary>
        /// <param name="obj"></param>
        public void HandleWindowCloseing(object obj)
        {
            // Closes every player held by the current multi-player control when the window-closing
            // event fires.
            MultiLivePlayersCtr.Current.CloseAll();//窗口关闭事件中释放资源
        }

        /// <summary>
        /// The page check runs on the UI thread. If another page is current, the command is dropped
        /// before it can reach the selected block.
        /// </summary>
        public void HandleNotifyDeviceControl(int action)
        {
            bool isPreviewCtl = true;
            // Invoke is synchronous, so the flag is settled before it is checked. The main window
            // must be a RalleRel. If CommonBase is null the command still goes through.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CommonBase commonBase = ((App.Current.MainWindow as RalleRel).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "PreViewCtl")
                {
                    isPreviewCtl = false;
                }
            });
            if (!isPreviewCtl)
            {
                return;
            }
            #region 云台动作
            // The int is cast straight to the enum. A value outside its defined members is passed
            // on unchanged, and nothing happens when no block is selected.
            DeviceControlType deviceControlType = (DeviceControlType)action;
            SelectedBlockItem?.SetCameraPan(deviceControlType);

            #endregion
        }

        /// <summary>
        /// Follows the same page check as HandleNotifyDeviceControl. The uid from the event is
        /// passed through to the selected block rather than taken from it.
        /// </summary>
        public void HandleNotifyFocusControl(int action, string uid)
        {
            bool isPreviewCtl = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                CommonBase commonBase = ((App.Current.MainWindow as RalleRel).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "PreViewCtl")
                {
                    isPreviewCtl = false;
                }
            });
            if (!isPreviewCtl)
            {
                return;
            }
            FocusControlType focusControlType = (FocusControlType)action;
            SelectedBlockItem?.SetFocusPan(focusControlType, uid);
        }

        /// <summary>
        /// Follows the same page check and pass-through as HandleNotifyFocusControl, for zoom
        /// commands.
        /// </summary>
        public void HandleNotifyZoomControl(int action, string uid)
        {
            bool isPreviewCtl = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                CommonBase commonBase = ((App.Current.MainWindow as RalleRel).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "PreViewCtl")
                {
                    isPreviewCtl = false;
                }
            });
            if (!isPreviewCtl)
            {
                return;
            }
            ZoomControlType zoomControlType = (ZoomControlType)action;
            SelectedBlockItem?.SetZoomPan(zoomControlType, uid);
        }

        /// <summary>
        /// Switches the grid mode only when the preview page is showing. The payload must be a
        /// boxed int; a cast failure or a switch error is logged, not thrown.
        /// </summary>
        private void HandleNotifyLiveToStopPatrol(object obj)
        {
            try
            {
                if (PageHelper.IsPage("PreViewCtl"))
                {
                    int mode = (int)obj;
                    PreviewCtl.multiLivePlayersCtr.SwitchMode(mode, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("停止分组轮巡线程发生异常：" + ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// 处理高标清开关
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyHDSDEnable(object obj)
        {
            // Convert.ToBoolean turns a null payload into false. Inside the UI action, a selected
            // block that cannot do HD/SD control overrides the flag and keeps the button disabled.
            var bl = Convert.ToBoolean(obj);
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("HandleNotifyHDSDEnable", () =>
             {
                 if (PreviewCtl.HDSDBtn.IsEnabled != bl)
                     PreviewCtl.HDSDBtn.IsEnabled = bl;
                 if (SelectedBlockItem != null && !SelectedBlockItem.CanBeHDSDControl)
                     PreviewCtl.HDSDBtn.IsEnabled = false;
             });
        }

        /// <summary>
        /// 处理预览控件锁定
        /// </summary>
        /// <param name="obj"></param>
        private void HandleNotifyLockPreViewControl(object obj)
        {
            // True means unlocked, so the toolbar is enabled. The patrol toolbar is collapsed in
            // both cases, and the self-assignment refreshes the bindings of the selected block.
            bool isUnlock = Convert.ToBoolean(obj);
            PreviewCtl.Dispatcher.Invoke(() =>
            {
                IsToolbarEnabled = isUnlock;
                PreviewCtl.patrolToolsBar.Visibility = Visibility.Collapsed;
                SelectedBlockItem = SelectedBlockItem;
            });
        }

        /// <summary>
        /// 处理节点点击
        /// </summary>
        /// <param name="obj"></param>
        private void HandleTreeNodeExpandNotify(object obj)
        {
            // Builds camera nodes from the expanded organization's device list and replaces the
            // snapshot list. A null payload, a non-organization payload or an empty list changes
            // nothing.
            var item = obj as OrganizationDeviceItem;
            if (item != null && item.deviceModelList != null && item.deviceModelList.Count != 0)
            {
                var cameraItems = new List<CameraItemVM>();
                foreach (var device1 in item.deviceModelList)
                {
                    var item1 = TreeDataManager.Instance().CreatDeviceNode(device1, boxShow: false, isExpandCall: true);
                    cameraItems.Add(item1);
                }
                HandleSnaps(cameraItems, true);
            }
        }

        #region 上图下图事件处理
        /// <summary>
        /// The payload is an object array: [0] the device list response, [1] the tree type, [2] an
        /// optional organization and [3] an optional reset flag, which defaults to true. With fewer
        /// than two elements deviceList stays null, and the dereference below throws. The outer
        /// catch then stops the tree loading indicator and logs the error.
        /// </summary>
        private void OnAllDeviceCallBack(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }
                string trteeType = "";
                bool reset = true;
                S_GetDeviceList deviceList = null;
                OrganizationDeviceItem organizationItem = null;
                object[] objs = pArg as object[];

                if (objs != null && objs.Length > 1)
                {
                    deviceList = objs[0] as S_GetDeviceList;
                    trteeType = objs[1] as string;
                }
                if (objs != null && objs.Length > 2)
                {
                    organizationItem = objs[2] as OrganizationDeviceItem;
                }
                if (objs != null && objs.Length >= 4)
                {
                    reset = (bool)objs[3];
                }
                // A non-zero code only shows the server message; devices that arrived are still
                // processed.
                if (deviceList.code != 0)
                {
                    NetDataCommon.ShowNetMsg(deviceList);
                }
                if (deviceList.deviceList != null && organizationItem != null)
                {
                    var cameraItems = new List<CameraItemVM>();

                    foreach (var item in deviceList.deviceList)
                    {
                        try
                        {
                            // An existing tree item for the same code and tree type is reused and
                            // its fields overwritten, so the change is visible wherever that item
                            // is shared. A new DeviceItem is made only when none is found.
                            var deviceItem = DeviceTreeFunction.GetCurrentDeviceItem(item.deviceCode, item.treeType);
                            if (deviceItem == null)
                                deviceItem = new DeviceItem();

                            deviceItem.deviceCode = item.deviceCode;
                            deviceItem.deviceName = item.deviceName == null ? "" : item.deviceName.Trim();
                            deviceItem.longitude = item.longitude;
                            deviceItem.location = item.location;
                            deviceItem.latitude = item.latitude;
                            deviceItem.onlineStatus = item.onlineStatus;
                            deviceItem.cloudStatus = item.cloudStatus;
                            deviceItem.deviceSource = item.deviceSource;
                            deviceItem.categoryId = item.categoryId;
                            deviceItem.deviceType = item.fwVersion;
                            deviceItem.fwVersion = item.fwVersion;
                            deviceItem.sourceTypeFlag = item.sourceTypeFlag;
                            deviceItem.treeNodeType = (int)EnumTreeNodeType.DeviceItem;
                            // The node sits one level below its organization. For example,
                            // TopIdPath "1,5" with device code "9" gives "1,5,9", and the name
                            // path gains the device name the same way.
                            deviceItem.treeNodeLevel = organizationItem.treeNodeLevel + 1;
                            deviceItem.parentId = organizationItem.id;
                            deviceItem.TopIdPath = organizationItem.TopIdPath + "," + deviceItem.deviceCode;
                            deviceItem.TopIdPathName = organizationItem.TopIdPathName + "," + deviceItem.deviceName;
                            // Each device takes its checked state from the organization it belongs
                            // to.
                            deviceItem.IsChecked = organizationItem.IsChecked;
                            deviceItem.videoIsDisable = item.videoIsDisable;
                            var temp = TreeDataManager.Instance().CreatDeviceNode(deviceItem, boxShow: false, isExpandCall: true);
                            temp.treeType = trteeType;
                            cameraItems.Add(temp);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one device is only written to the console; that device
                            // is skipped and the loop goes on.
                            Console.WriteLine(ex.Message);
                        }
                    }

                    // Tiles are appended when reset is false, so paged or repeated loads can add
                    // to the list instead of replacing it.
                    HandleSnaps(cameraItems, reset);
                }
            }
            catch (Exception ex)
            {
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// It can be called from any thread. Off the UI thread it queues itself again at Background
        /// priority and returns, so the list is only ever changed on the UI thread.
        /// </summary>
        private void HandleSnaps(List<CameraItemVM> cameras, bool reset)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("延后处理底图逻辑", () => HandleSnaps(cameras, reset), DispatcherPriority.Background);
                return;
            }

            // With reset true, the old tiles are dropped before the new batch is added.
            if (reset)
                SnapPictureList.Clear();
            string deviceCodeList = "";

            foreach (var item in cameras)
            {
                //不加载半球设备的底图
                if (item.deviceSource != 13)
                {
                    var snapPic = new SnapPictureItemVM();
                    snapPic.cameraItemVM = item;
                    snapPic.DeviceCode = item.id;
                    snapPic.DeviceName = item.DisplayName;
                    snapPic.parentId = item.parentId;
                    try
                    {
                        // The local image path comes from the background image manager. If it is
                        // not the app's resource path and no file exists there, the skin's default
                        // picture is used as a pack URI.
                        snapPic.Image = DeviceBackGroundImageMgr.getPicture(item.id);

                        var appLiveBackPath = Application.Current.Resources["LiveBackBackgroundName"] as string;

                        if (snapPic.Image != appLiveBackPath && (!File.Exists(snapPic.Image)))
                        {
                            snapPic.Image = "pack://application:,,,/Images/" + SkinHelper.m_currentSkin + "/CommonView/LivePlay/iMG_default.jpg";
                        }
                    }
                    catch
                    {

                    }
                    // The codes are joined with a trailing comma, which is trimmed later; for
                    // example "A," then "A,B," becomes "A,B".
                    deviceCodeList += snapPic.DeviceCode + ",";
                    // Index is the list count before the add, so indexes stay 0-based and
                    // consecutive even when a batch is appended without reset.
                    snapPic.Index = SnapPictureList.Count();
                    SnapPictureList.Add(snapPic);
                }

            }

            // Sends one request only when at least one tile was added. An empty batch sends
            // nothing and keeps the old _reqId.
            if (deviceCodeList != "")
            {
                deviceCodeList = deviceCodeList.Substring(0, deviceCodeList.Length - 1);
                Dictionary<string, string> rems = new Dictionary<string, string>();
                rems.Add("deviceCodes", deviceCodeList);
                // The stamp is the current Unix time in milliseconds. It replaces the previous
                // one, so replies to earlier requests are ignored from now on.
                _reqId = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                HttpMgr.SendPost(S_GetDevicemediaImg._ID, S_GetDevicemediaImg._URL, rems, _reqId);
            }
        }

        /// <summary>
        /// The payload must be an object array of exactly two elements: the response and the
        /// request stamp. The stamp is parsed from its string form; a non-numeric value throws and
        /// is logged.
        /// </summary>
        private void OnGetDevicemediaImgCallBack(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }
                object[] objs = pArg as object[];
                if (objs == null || objs.Length != 2)
                {
                    return;
                }
                S_GetDevicemediaImg devices = objs[0] as S_GetDevicemediaImg;
                long reqId = long.Parse(objs[1].ToString());
                if (reqId != _reqId)
                    return;
                // Tiles are updated only on a zero code. The update runs through the UI helper,
                // since tile images are bound to the view.
                if (devices?.code == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新底图逻辑", () =>
                    {
                        if (devices.data.Length != 0)
                            foreach (var resp in devices.data)
                            {
                                // Each returned image goes to the first tile with the same device
                                // code; codes with no tile and null URLs are skipped.
                                var snap = SnapPictureList.FirstOrDefault(p => p.DeviceCode == resp.deviceCode);
                                if (snap != null && resp.imgUrl != null)
                                    snap.Image = resp.imgUrl;
                            }
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        private void CallBackLiveBackgroundChanged(object pArgs)
        {
            try
            {
                // The payload is a dictionary with the keys "deviceCode" and "filePath". The tile
                // changes only if a tile with that code exists and the file is on disk.
                AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("更新底图列表的设备底图",
                    () =>
                    {
                        var dic = pArgs as Dictionary<string, string>;
                        string deviceCode = dic["deviceCode"].ToString();
                        string filePath = dic["filePath"].ToString();
                        var snap = SnapPictureList.FirstOrDefault(p => p.DeviceCode == deviceCode);
                        if (snap != null)
                        {
                            if (File.Exists(filePath))
                            {
                                snap.Image = filePath;
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CallBackLiveBackgroundChanged异常：" + ex.ToString(), LogType.Error);
            }
        }
        #endregion

        #region 我的群组摄像头
        /// <summary>
        /// 我的分组的设备
        /// </summary>
        /// <param name="pArg"></param>
        private void QueryGroupDeviceInfoCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            object[] objs = pArg as object[];
            S_MyGroupDeviceList deviceList = objs[0] as S_MyGroupDeviceList;
            LogHelper.WriteLog("获取我的分组的设备列表数据: " + JsonHelper.JsonSerializerByObj(deviceList, false));
            string treeType = objs[1].ToString();
            string groupType = "";
            if (objs.Length > 2)
            {
                groupType = objs[2].ToString();
            }
            if (deviceList.code == 0 && deviceList.data != null && deviceList.data.Count > 0)
            {
                var cameraItems = new List<CameraItemVM>();

                foreach (NetDataDeviceList item in deviceList.data)
                {
                    // The device name is trimmed in place on the response object itself, before
                    // the tree item is built.
                    item.deviceName = item.deviceName?.Trim();
                    try
                    {
                        // Unlike OnAllDeviceCallBack, a new DeviceItem is always created here; no
                        // existing tree item is reused, and no parent or path is set.
                        DeviceItem deviceItem = new DeviceItem();
                        deviceItem.deviceCode = item.deviceCode;
                        deviceItem.deviceName = item.deviceName == null ? "" : item.deviceName.Trim();
                        deviceItem.longitude = item.longitude;
                        deviceItem.location = item.location;
                        deviceItem.latitude = item.latitude;
                        deviceItem.onlineStatus = item.onlineStatus;
                        deviceItem.cloudStatus = item.cloudStatus;
                        deviceItem.deviceSource = item.deviceSource;
                        deviceItem.categoryId = item.categoryId;
                        deviceItem.deviceType = item.fwVersion;
                        deviceItem.fwVersion = item.fwVersion;
                        deviceItem.sourceTypeFlag = item.sourceTypeFlag;
                        deviceItem.treeNodeType = (int)EnumTreeNodeType.DeviceItem;
                        deviceItem.videoIsDisable = item.videoIsDisable;
                        var temp = TreeDataManager.Instance().CreatDeviceNode(deviceItem, boxShow: false, isExpandCall: true);
                        // The tree type comes from sourceTypeFlag's string form, or "" when it is
                        // null.
                        temp.treeType = item.sourceTypeFlag == null ? "" : item.sourceTypeFlag.ToString();
                        cameraItems.Add(temp);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one device is only written to the console; the remaining
                        // devices are still added.
                        Console.WriteLine(ex.Message);
                    }
                }
                if (groupType.Equals(""))
                {
                    HandleSnaps(cameraItems, true);
                }
            }
        }
        #endregion
    }
}
