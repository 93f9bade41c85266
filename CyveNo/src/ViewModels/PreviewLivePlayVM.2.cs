/*
 * A single shared view model runs the live-preview screen, which is a grid of video player blocks.
 * It tracks which block is selected, binds commands to the grid control, and reacts to app-wide
 * events and SquaredAction callbacks by opening, pausing or closing devices in blocks. The
 * constructor wires commands and subscribes every handler at once, so GetInstance must first be
 * called with a control. Selection changes from MultiBlocksGridTool refresh the toolbar on the
 * control's dispatcher and broadcast the selected play info. Device-list responses also fill
 * SnapPictureList with thumbnails, and a server image request tagged with an id lets only the
 * newest response update them.
 */
using HandyControl.Controls;
using IModelDataHandle.RunData;
using ICSharpCode.SharpZipLib.Zip;
using CALVOTEC.Views.Controls;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using System.Web.UI.WebControls;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Models;
using CyveNo.VM;
using CyveNo.Views.MultiLivePlay;
using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.Net;
using System.Diagnostics;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using CyveNo.Views.LeftDevicesTreeViews.Widgets;
using CyveNo.Views.LeftDevicesTreeViews;
using DrareTra;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData;
using IModelDataHandle.ResponseModel;
using IModelDataHandle;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ResolutionTypeEnum = CyveNo.Views.MultiLivePlay.ResolutionTypeEnum;

namespace CyveNo.ViewModels
{
    public class PreviewLivePlayVM : ViewModelBase
    {
        /// <summary>
        /// Shared singleton. GetInstance creates it once under lockObj and returns it on every
        /// later call.
        /// </summary>
        public static PreviewLivePlayVM Instance = null;
        public static readonly object lockObj = new object();

        private VlcPlayerBlockItemVM _SelectedBlockItem;
        /// <summary>
        /// 当前选中项
        /// </summary>
        public VlcPlayerBlockItemVM SelectedBlockItem
        {
            get { return _SelectedBlockItem; }
            // This setter raises PropertyChanged on every assignment and never compares values.
            // Several places assign the current value back to itself, or assign null and then the
            // item, only to make bindings re-read the selected block.
            set { _SelectedBlockItem = value; OnPropertyChanged(() => SelectedBlockItem); }
        }

        /// <summary>
        /// Set by the constructor and replaced by BindUI. Nearly every handler below dereferences
        /// it, so it must hold a control before any subscribed event fires.
        /// </summary>
        public PreviewLivePlayCtr PreviewCtl { get; private set; }
        public CommandBase PreviousBlocksModeCmd { get; set; }
        public CommandBase NextBlocksModeCmd { get; set; }
        public CommandBase SelectBlocksModeCmd { get; set; }
        public CommandBase FullScreenCmd { get; set; }
        public CommandBase LastPlayCmd { get; set; }
        public CommandBase StopPatrolCmd { get; set; }
        public CommandBase EndPatrolCmd { get; set; }

        /// <summary>
        /// Backing field for IsToolbarEnabled. It starts enabled until
        /// HandleNotifyLockPreViewControl changes it.
        /// </summary>
        bool _IsToolbarEnabled = true;
        /// <summary>
        /// SelectedId is reset to 0 before AddEvents, which ends by re-raising the selection for
        /// that id. The control is stored first because the selection handler reads PreviewCtl.
        /// </summary>
        private PreviewLivePlayVM(PreviewLivePlayCtr ctl)
        {
            MultiBlocksGridTool.SelectedId = 0;
            PreviewCtl = ctl;
            ctl.Loaded += Ctl_Loaded;
            ctl.Unloaded += Ctl_Unloaded;
            InitCmds();
            AddEvents();
        }
        /// <summary>
        /// Creates an instance with no control, no commands and no subscriptions. GetInstance never
        /// calls it.
        /// </summary>
        private PreviewLivePlayVM() { }
        /// <summary>
        /// Only the first call uses ctl. Later calls ignore the argument and return the existing
        /// instance, and BindUI is what switches the control afterwards. The first call needs a
        /// non-null control, because the constructor subscribes to its Loaded event.
        /// </summary>
        public static PreviewLivePlayVM GetInstance(PreviewLivePlayCtr ctl = null)
        {
            lock (lockObj)
            {
                if (Instance == null)
                {
                    Instance = new PreviewLivePlayVM(ctl);
                }
            }
            return Instance;
        }

        void Ctl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void Ctl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reacts only when the changed block is the selected one and the state is one of the
        /// listed values. The refresh runs synchronously on the control's dispatcher thread.
        /// </summary>
        void VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged(VlcPlayerBlockItemVM itemVM, PlayerStateTypeEnum stateTypeEnum)
        {
            if (SelectedBlockItem == itemVM && (PlayerStateTypeEnum.SetPlayer == stateTypeEnum
                                             || PlayerStateTypeEnum.None == stateTypeEnum
                                             || PlayerStateTypeEnum.Opening == stateTypeEnum
                                             || PlayerStateTypeEnum.Opened == stateTypeEnum
                                             || PlayerStateTypeEnum.Buffering == stateTypeEnum
                                             || PlayerStateTypeEnum.Playing == stateTypeEnum
                                             || PlayerStateTypeEnum.Error == stateTypeEnum
                                             || PlayerStateTypeEnum.MediaEnded == stateTypeEnum
                                             || PlayerStateTypeEnum.Paused == stateTypeEnum
                                             || PlayerStateTypeEnum.Stoped == stateTypeEnum
                                             || PlayerStateTypeEnum.Stoping == stateTypeEnum
                                             || PlayerStateTypeEnum.Closed == stateTypeEnum))
                PreviewCtl.Dispatcher.Invoke(new Action(() =>
                {
                    //更新当前屏
                    if (System.Windows.Application.Current.MainWindow == null)
                    {
                        // The event is static and keeps this instance reachable. Once the main
                        // window is gone, the handler detaches itself instead of touching UI.
                        VlcPlayerBlockItemVM.ItemPlayerStateTypeChanged -= VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged;
                        return;
                    }
                    // Assigning null and then the same item raises two notifications. Bindings
                    // therefore rebind and re-read the block's current player state, even though
                    // the reference does not change.
                    SelectedBlockItem = null;
                    SelectedBlockItem = itemVM;
                }));
        }

        /// <summary>
        /// obj holds the ids of the blocks still in view. Each block outside that set that has a
        /// device uid has its voices closed. For example, with four blocks and obj = {2}, blocks 0,
        /// 1 and 3 are silenced if they hold a device, and block 2 keeps its audio.
        /// </summary>
        void MultiBlocksGridTool_ViewingItemsChanged(int[] obj)
        {
            foreach (var item in MultiLivePlayersCtr.VlcPlayerBlockItems)
            {
                if (!obj.Contains(item.Id))
                {
                    if (!string.IsNullOrWhiteSpace(item.PlayInfo?.uid))
                        item.CloseAllVoices();
                }
            }
        }

        /// <summary>
        /// First the old block's control is deselected. The new block is found by id, and block 0
        /// is used when none matches. For example, a null obj becomes -1 for the lookup, so block 0
        /// is chosen. Next the global current-device fields and the control flags are updated.
        /// Last, the toolbar is refreshed on the UI thread.
        /// </summary>
        void MultiBlocksGridTool_SelectedItemChanged(int? obj)
        {
            if (SelectedBlockItem != null)
            {
                SelectedBlockItem.VlcPlayerCtl.IsSelected = false;
            }
            SelectedBlockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault(p => p.Id == (obj ?? -1));
            if (SelectedBlockItem == null)
            {
                SelectedBlockItem = MultiLivePlayersCtr.VlcPlayerBlockItems.FirstOrDefault(p => p.Id == 0);
            }
            if (SelectedBlockItem == null)
            {
                // If even block 0 is missing, the handler stops here. The previous block stays
                // deselected and the toolbar is left as it was.
                LogHelper.WriteLog(string.Format("MultiBlocksGridTool_SelectedItemChanged想设置选中项时找不到分屏{0}", obj), LogType.ERROR);
                return;
            }
            SelectedBlockItem.VlcPlayerCtl.IsSelected = true;


            // Copies the selected device's name and uid into RunDataMgr. Other parts of the
            // program can then read the current device without holding this view model.
            if (SelectedBlockItem?.PlayInfo != null)
            {
                RunDataMgr.CurrentDeviceName = SelectedBlockItem?.PlayInfo.currentDevice;
                RunDataMgr.CurrentDeviceCode = SelectedBlockItem?.PlayInfo.uid;
            }
            //此时可控性是正常的
            if (SelectedBlockItem != null && SelectedBlockItem.PlayInfo != null)
            {
                // PTZ, focus and zoom permissions are looked up in the device tree again on every
                // selection. They are not kept from when the device was opened.
                SelectedBlockItem.PlayInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                SelectedBlockItem.PlayInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                SelectedBlockItem.PlayInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(SelectedBlockItem?.PlayInfo.uid, SelectedBlockItem?.PlayInfo.treeType);
                // A block that cannot switch HD/SD is only logged here. The button itself is
                // disabled in HandleNotifyHDSDEnable.
                if (!SelectedBlockItem.CanBeHDSDControl)
                {
                    LogHelper.WriteLog("CanBeHDSDControl：" + SelectedBlockItem.CanBeHDSDControl.ToString());
                }
            }
            else if (!SelectedBlockItem.CanBeHDSDControl)
            {
                LogHelper.WriteLog("CanBeHDSDControl：" + SelectedBlockItem.CanBeHDSDControl.ToString());

            }

            // Button state and visibility belong to UI elements, so this block is marshalled to
            // the control's dispatcher. Invoke waits until it finishes.
            PreviewCtl.Dispatcher.Invoke(new Action(() =>
        {
            SelectedBlockItem = SelectedBlockItem;
            //HDSD
            PreviewCtl.HDSDBtn.IsEnabled = SelectedBlockItem?.PlayInfo?.deviceSource != "6" && SelectedBlockItem?.PlayInfo?.deviceSource != "7" && SelectedBlockItem?.PlayInfo?.deviceSource != "8";
            if (PreviewCtl.multiLivePlayersCtr.Mode == 36)
            {
                PreviewCtl.HDSDBtn.IsEnabled = false;
            }

            // Resolution 0 shows "高清" and any other value shows "标清". With no PlayInfo the
            // comparison is null == 0, which is false, so the label becomes "标清".
            PreviewCtl.HDSDBtn.Content = SelectedBlockItem?.PlayInfo?.resolution == 0 ? "高清" : "标清";


            DeviceTreeFunction.GetCurrentDeviceItem(SelectedBlockItem?.PlayInfo?.uid, SelectedBlockItem?.PlayInfo?.treeType);

            //RecordingBtn
            if (SelectedBlockItem != null)
            {
                // Exactly one of the two record buttons is visible, chosen by whether the selected
                // block is recording now.
                if (SelectedBlockItem.IsRecording())
                {
                    PreviewCtl.recordingBtn.Visibility = Visibility.Visible;
                    PreviewCtl.recordBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PreviewCtl.recordingBtn.Visibility = Visibility.Collapsed;
                    PreviewCtl.recordBtn.Visibility = Visibility.Visible;
                }
            }
            // Raised even when PlayInfo is null, so listeners must accept a null argument.
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, SelectedBlockItem?.PlayInfo);
        }));
        }


        /// <summary>
        /// Each command wraps a private method below. This runs from the constructor before the
        /// view can bind to the command properties.
        /// </summary>
        void InitCmds()
        {
            PreviousBlocksModeCmd = new CommandBase(PreviousBlocksMode);
            NextBlocksModeCmd = new CommandBase(NextBlocksMode);
            SelectBlocksModeCmd = new CommandBase(SelectBlocksMode);
            FullScreenCmd = new CommandBase(FullScreen);
            LastPlayCmd = new CommandBase(SetLastPlay);
            StopPatrolCmd = new CommandBase(StopPatrolExcute);
            EndPatrolCmd = new CommandBase(EndPatrolExcute);
        }

        void PreviousBlocksMode(object obj)
        {
            // false steps to the previous layout. NextBlocksMode passes true for the next one.
            PreviewCtl.multiLivePlayersCtr.SwitchBlocksMode(false);
        }
        void NextBlocksMode(object obj)
        {
            PreviewCtl.multiLivePlayersCtr.SwitchBlocksMode(true);
        }
        void SelectBlocksMode(object obj)
        {
            // obj is unboxed straight to int, so the command parameter must be a boxed int.
            // SwitchMode gets true here, while the patrol start handler passes false.
            int switchMod = (int)obj;

            PreviewCtl.multiLivePlayersCtr.SwitchMode(switchMod, true);
        }
        void FullScreen(object obj)
        {
        }
        /// <summary>
        /// Reads the saved layout from an ini file under the user's Documents folder, named after
        /// RunDataMgr.login.mobileName. The value "curInfo" in section "Info" is XXTEA-decrypted
        /// with NetConfig.appsecret and deserialized as JSON. The method then restores the grid
        /// size, closes every block and reopens each saved view. Any exception, such as a missing
        /// file or failed decryption, is logged and the grid is left wherever it got to.
        /// </summary>
        private void SetLastPlay(object obj)
        {
            try
            {
                PreViewModel preViewInfo = JsonConvert.DeserializeObject<PreViewModel>(XXTeaHelper.Decrypt(new IniHelper(string.Format(@"{0}\{1}\{2}\{3}.ini", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CyveNo", "PreViewInfo", RunDataMgr.login.mobileName)).IniReadValue("Info", "curInfo"), NetConfig.appsecret));

                // The grid layout is changed only when the saved view count differs from 4. It
                // goes through SelectBlocksModeCmd, so the count must reach SelectBlocksMode as an
                // int.
                if (preViewInfo.viewCount != 4)
                {
                    SelectBlocksModeCmd.Execute(preViewInfo.viewCount);
                }


                // Every block is emptied before the restore. HandleOpenDevice, which AddEvents
                // installs as the UserToMultiPlay handler, refuses a uid already open in a block
                // while no patrol runs.
                foreach (VlcPlayerBlockItemVM blocks in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
                {
                    blocks.CloseView();
                }

                if (preViewInfo != null && preViewInfo.viewInfoList != null)
                {
                    foreach (ViewModel viewModel in preViewInfo.viewInfoList)
                    {
                        // Each device goes back into its saved viewId. isSetResolution is true so
                        // the saved resolution is kept instead of the default. Online and cloud
                        // status are set to true without a check.
                        SquaredAction.UserToMultiPlay(new UserInfor()
                        {
                            uid = viewModel.uid,
                            currentDevice = viewModel.deviceName,
                            resolution = (int)viewModel.resolution,
                            onlineStatus = true,
                            cloudStatus = true,
                            deviceControlStatus = viewModel.canDeviceCtrl
                        }, viewModel.viewId, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SetLastPlay：" + ex.ToString(), LogType.ERROR);

            }
        }

        /// <summary>
        /// Changes no state here. It only raises the pause notification for patrol listeners.
        /// </summary>
        void StopPatrolExcute(object obj)
        {
            //向预览界面发送监听事件
            EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToPause, null);
        }
        /// <summary>
        /// Like StopPatrolExcute, this only raises the end notification with a null argument.
        /// </summary>
        void EndPatrolExcute(object obj)
        {
            //向预览界面发送监听事件
            EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToEnd, null);
        }
        /// <summary>
        /// Subscribes the static grid and block events, the EventMgr listeners and the
        /// SquaredAction callbacks. It runs once from the constructor. A second run would make each
        /// C# event invoke its handler twice.
        /// </summary>
        void AddEvents()
        {
            MultiBlocksGridTool.SelectedItemChanged += MultiBlocksGridTool_SelectedItemChanged;
            MultiBlocksGridTool.ViewingItemsChanged += MultiBlocksGridTool_ViewingItemsChanged;
            VlcPlayerBlockItemVM.ItemPlayerStateTypeChanged += VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged;
            VlcPlayerBlockItemVM.PropertyChanged += VlcPlayerBlockItemVM_PropertyChanged;
            // Re-raises the current selection, 0 after the constructor, so the toolbar and
            // selected block are set up without waiting for a click.
            MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
            //**** Event ****
            EventMgr.AddListener(EventId.NotifyLiveToPlayDevice, HandleNotifyLiveToPlayDevice);
            EventMgr.AddListener(EventId.NotifyLiveToStartPatrol, HandleNotifyLiveToStartPatrol);
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.AddListener(EventId.WindowCloing, HandleWindowCloseing);
            EventMgr.AddListener(EventId.NotifyLivePage, OpenDevice);
            EventMgr.AddListener(EventId.NotifyLiveToStopPatrol, HandleNotifyLiveToStopPatrol);

            EventMgr.AddListener(EventId.NotifyMainWindowEnableHDSD, HandleNotifyHDSDEnable);
            EventMgr.AddListener(EventId.TreeNodeExpandNotify, HandleTreeNodeExpandNotify);
            EventMgr.AddListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.AddListener(S_GetDevicemediaImg._ID, OnGetDevicemediaImgCallBack);
            EventMgr.AddListener(EventId.NotifyLiveListBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.AddListener(S_MyGroupDeviceList._ID, QueryGroupDeviceInfoCallBack);

            //**** Action ****
            SquaredAction.UserToMultiPlayHandler = HandleOpenDevice;
            //主动控制
            SquaredAction.NotifyDeviceControlHandler = HandleNotifyDeviceControl;
            SquaredAction.NotifyFocusControlHandler = HandleNotifyFocusControl;
            SquaredAction.NotifyZoomControlHandler = HandleNotifyZoomControl;
        }
        /// <summary>
        /// Undoes the subscriptions made in AddEvents and clears the three control callbacks.
        /// </summary>
        void RemoveEvents()
        {
            MultiBlocksGridTool.SelectedItemChanged -= MultiBlocksGridTool_SelectedItemChanged;
            MultiBlocksGridTool.ViewingItemsChanged -= MultiBlocksGridTool_ViewingItemsChanged;
            VlcPlayerBlockItemVM.ItemPlayerStateTypeChanged -= VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged;
            VlcPlayerBlockItemVM.PropertyChanged -= VlcPlayerBlockItemVM_PropertyChanged;

            EventMgr.RemoveListener(EventId.NotifyLiveToPlayDevice, HandleNotifyLiveToPlayDevice);
            EventMgr.RemoveListener(EventId.NotifyLiveToStartPatrol, HandleNotifyLiveToStartPatrol);
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.RemoveListener(EventId.WindowCloing, HandleWindowCloseing);
            EventMgr.RemoveListener(EventId.NotifyLivePage, OpenDevice);
            EventMgr.RemoveListener(EventId.NotifyLiveToStopPatrol, HandleNotifyLiveToStopPatrol);
            EventMgr.RemoveListener(EventId.NotifyMainWindowEnableHDSD, HandleNotifyHDSDEnable);
            EventMgr.RemoveListener(EventId.TreeNodeExpandNotify, HandleTreeNodeExpandNotify);
            EventMgr.RemoveListener(S_GetDeviceList._ID, OnAllDeviceCallBack);
            EventMgr.RemoveListener(S_GetDevicemediaImg._ID, OnGetDevicemediaImgCallBack);
            EventMgr.RemoveListener(EventId.NotifyLiveListBackgroundChanged, CallBackLiveBackgroundChanged);
            EventMgr.RemoveListener(S_MyGroupDeviceList._ID, QueryGroupDeviceInfoCallBack);

            SquaredAction.NotifyDeviceControlHandler = null;
            SquaredAction.NotifyFocusControlHandler = null;
            SquaredAction.NotifyZoomControlHandler = null;
        }

        /// <summary>
        /// Any property change on any block is treated as a SetPlayer state change. So only changes
        /// on the selected block trigger a refresh.
        /// </summary>
        void VlcPlayerBlockItemVM_PropertyChanged(VlcPlayerBlockItemVM itemVm, string property)
        {
            VlcPlayerBlockItemVM_ItemPlayerStateTypeChanged(itemVm, PlayerStateTypeEnum.SetPlayer);
        }

        /// <summary>
        /// When the window closes, every block's player is closed through the grid control's
        /// current instance.
        /// </summary>
        public void HandleWindowCloseing(object obj)
        {
            MultiLivePlayersCtr.Current.CloseAll();
        }

        #region**** "其他事"发过来的处理 ****
        public void HandleNotifyDeviceControl(int action)
        {
            // The int is cast to the enum without a range check, and the command goes only to the
            // selected block. With nothing selected the call does nothing.
            DeviceControlType deviceControlType = (DeviceControlType)action;
            SelectedBlockItem?.SetCameraPan(deviceControlType);
        }

        public void HandleNotifyFocusControl(int action, string uid)
        {
            // Same pattern as the pan handler, but the uid is passed on so the block can act on
            // that device.
            FocusControlType focusControlType = (FocusControlType)action;
            SelectedBlockItem?.SetFocusPan(focusControlType, uid);
        }


        public void HandleNotifyZoomControl(int action, string uid)
        {
            ZoomControlType zoomControlType = (ZoomControlType)action;
            SelectedBlockItem?.SetZoomPan(zoomControlType, uid);

        }

        public void HandleNotifyLiveToFastPlay(object obj)
        {

        }

        public void OpenDevice(object obj)
        {
            // obj must be a CameraItemVM. The tree item is highlighted before the device is
            // opened.
            CameraItemVM item = obj as CameraItemVM;
            item.IsHighlight = true;
            this.OpenCameras(item);
        }

        /// <summary>
        /// Does nothing while MyBase is null. Otherwise it builds the play info from the tree item
        /// and asks for the next free block: blockId -1 and isSetResolution false, so the default
        /// resolution applies.
        /// </summary>
        protected void OpenCameras(CameraItemVM item)
        {
            if (MyBase == null)
            {
                return;
            }
            UserInfor selectPlayInfo = new UserInfor()
            {
                uid = item.id,
                onlineStatus = item.onlineStatus,
                cloudStatus = item.cloudStatus,
                deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType),
                focusControlStatus = DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType),
                zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType),
                currentDevice = item.DisplayName,
                treeType = item.treeType,
            };
            /* *******兼容数组转字符串数组  3.5*/

            selectPlayInfo.deviceSource = item.deviceSource.ToString() ?? "";
            selectPlayInfo.fwVersion = item.fwVersion;
            // A null SourceTypeFlag maps to 0, and any other value goes through Convert.ToInt32.
            selectPlayInfo.deviceBind = item.SourceTypeFlag == null ? 0 : Convert.ToInt32(item.SourceTypeFlag);

            SquaredAction.UserToMultiPlay(selectPlayInfo, -1, false);
        }
        /// <summary>
        /// Checks that squaredIndex is below the current block count. For example, with Mode 4,
        /// index 4 is logged and rejected. playCode 0 pauses that block, 1 opens the device in it
        /// and -1 closes it. Other codes do nothing. The play info is built even for pause and
        /// close, where it is not used.
        /// </summary>
        public void HandleNotifyLiveToPlayDevice(object pArg)
        {
            LivePlayData livePlayData = pArg as LivePlayData;
            CameraItemVM item = livePlayData.deviceItem;
            int squaredIndex = livePlayData.squaredIndex;
            int playCode = livePlayData.playCode;
            bool isPatrol = livePlayData.isPatrol;
            if (squaredIndex >= PreviewCtl.multiLivePlayersCtr.Mode)
            {
                LogHelper.WriteLog("Error:指定的分屏ID大于当前的分屏数", LogType.ERROR);
                return;
            }
            if (item == null)
            {
                LogHelper.WriteLog("Error:轮巡播放信息为空", LogType.ERROR);
                return;
            }
            var selectPlayInfo = SetUserInfo(item, isPatrol);
            var blockItem = PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(squaredIndex);
            switch (playCode)
            {
                case 0://暂停当前播放
                    blockItem.VlcPlayerCtl.VlcPlayer.Pause();
                    break;
                case 1://请求新设备播放
                    HandleOpenDevice(selectPlayInfo, squaredIndex);

                    break;
                case -1://关闭当前播放
                    blockItem.CloseView();
                    break;
            }
        }

        /// <summary>
        /// Runs the same checks as HandleNotifyLiveToPlayDevice but always opens the device through
        /// HandleFastPlayDevice. Because it returns a Task, callers can wait for the open to
        /// finish.
        /// </summary>
        public async Task HandleNotifyFastPlay(object pArg)
        {
            LivePlayData livePlayData = pArg as LivePlayData;
            CameraItemVM item = livePlayData.deviceItem;
            int squaredIndex = livePlayData.squaredIndex;
            int playCode = livePlayData.playCode;
            bool isPatrol = livePlayData.isPatrol;
            if (squaredIndex >= PreviewCtl.multiLivePlayersCtr.Mode)
            {
                LogHelper.WriteLog("指定的分屏ID大于当前的分屏数", LogType.ERROR);
                return;
            }
            if (item == null)
            {
                LogHelper.WriteLog("轮巡播放信息对象为空", LogType.ERROR);
                return;
            }
            var selectPlayInfo = SetUserInfo(item, isPatrol);
            await HandleFastPlayDevice(selectPlayInfo, squaredIndex);
        }

        /// <summary>
        /// Builds play info with the current default resolution. During patrol, the &amp;&amp;
        /// short-circuits, so the device tree is never asked and PTZ, focus and zoom stay false.
        /// Unlike OpenCameras, it also sets resolution and isDisable but leaves cloudStatus unset.
        /// </summary>
        UserInfor SetUserInfo(CameraItemVM item, bool isPlayDevicePatrol)
        {
            UserInfor selectPlayInfo = new UserInfor()
            {
                uid = item.id,
                onlineStatus = item.onlineStatus,
                currentDevice = item.DisplayName,
                resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution,
                isPatrol = isPlayDevicePatrol
            };

            selectPlayInfo.deviceControlStatus = !isPlayDevicePatrol && DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType);
            selectPlayInfo.focusControlStatus = !isPlayDevicePatrol && DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType);
            selectPlayInfo.zoomControlStatus = !isPlayDevicePatrol && DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType);
            selectPlayInfo.treeType = item.treeType;
            ////兼容数组转字符串数组  3.5
            selectPlayInfo.deviceSource = item.deviceSource.ToString() ?? "";
            selectPlayInfo.fwVersion = item.fwVersion;
            selectPlayInfo.deviceBind = item.SourceTypeFlag == null ? 0 : Convert.ToInt32(item.SourceTypeFlag);
            selectPlayInfo.isDisable = item.isDisable;
            return selectPlayInfo;
        }

        void HandleNotifyLiveToStartPatrol(object obj)
        {



            Console.WriteLine("处理HandleNotifyLiveToStartPatrol---" + DateTime.Now.ToString("HH:mm:ss"));

            // Any argument that is not PatrolModeData is ignored.
            PatrolModeData patrolModeData = obj as PatrolModeData;
            if (patrolModeData == null)
            {
                return;
            }
            // The direct cast throws if the main window is not a RalleRel, and this handler
            // has no catch.
            CommonBase commonBase = ((RalleRel)System.Windows.Application.Current.MainWindow).DataContext is VM.MainWindowVM vMMainWindow ? vMMainWindow.CommonBase : null;
            if (commonBase != null)
            {
                if (commonBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                    commonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
            }

            // The order matters. The grid is emptied, resized and given its resolution before
            // StartPatrolModeNew, so the patrol opens devices into empty blocks at the chosen
            // resolution.
            patrolModeData.startTime = DateTime.Now;
            foreach (VlcPlayerBlockItemVM blocks in MultiLivePlayersCtr.Current.GetAllPlayBlocks())
            {
                blocks.CloseView();
            }
            PreviewCtl.multiLivePlayersCtr.SwitchMode(patrolModeData.m_SquaredNum, false);
            // m_Definition 0 selects BD and 1 selects HD. Any other value leaves the previous
            // default in place.
            switch (patrolModeData.m_Definition)
            {
                case 0:
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    break;
                case 1:
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                    break;
            }
            LivePatrol.Instance.StartPatrolModeNew(patrolModeData);
        }
        void HandleNotifyLiveToStopPatrol(object obj)
        {
            try
            {

                // obj is unboxed as an int block count. The layout is restored with SwitchMode(…,
                // true). A bad argument is caught and logged.
                int m_SquaredNum = (int)obj;
                PreviewCtl.multiLivePlayersCtr.SwitchMode(m_SquaredNum, true);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("停止分组轮巡线程发生异常：" + ex.Message, LogType.ERROR);
            }
        }

        void HandleNotifyHDSDEnable(object obj)
        {
            // Assigns only when the value differs. A selected block that cannot switch HD/SD then
            // forces the button off, even when enable is true.
            bool enable = System.Convert.ToBoolean(obj);
            if (PreviewCtl.HDSDBtn.IsEnabled != enable)
            {
                PreviewCtl.HDSDBtn.IsEnabled = enable;
            }
            if (SelectedBlockItem != null && !SelectedBlockItem.CanBeHDSDControl)
            {
                PreviewCtl.HDSDBtn.IsEnabled = false;
            }

        }

        public bool IsToolbarEnabled
        {
            get => _IsToolbarEnabled;
            set
            {
                // Raises a change only when the value really changes.
                if (_IsToolbarEnabled == value)
                {
                    return;
                }

                _IsToolbarEnabled = value;
                OnPropertyChanged(() => this.IsToolbarEnabled);
            }
        }
        void HandleNotifyLockPreViewControl(object obj)
        {
            // true means unlocked, so the toolbar is enabled. The patrol toolbar is hidden for
            // either value, and the self-assignment refreshes anything bound to the selected
            // block.
            bool isUnlock = Convert.ToBoolean(obj);
            PreviewCtl.Dispatcher.Invoke(new Action(() =>
            {
                this.IsToolbarEnabled = isUnlock;
                PreviewCtl.patrolToolsBar.Visibility = Visibility.Collapsed;
                SelectedBlockItem = SelectedBlockItem;
            }));

        }
        #endregion


        /// <summary>
        /// It is async void, so callers cannot wait for it. Outside patrol, a uid already open in
        /// any block is refused with a message that numbers windows from 1; for example, block Id 2
        /// shows window 3. The method then sets the resolution, picks a block, releases that
        /// block's previous device and opens the new one.
        /// </summary>
        private async void HandleOpenDevice(UserInfor user, int blockId, bool isSetResolution = false)
        {
            VlcPlayerBlockItemVM blockItem = null;
            if (!LivePatrol.IsPlayPatroling)
            {
                foreach (var item in MultiLivePlayersCtr.VlcPlayerBlockItems)
                {
                    if (item.PlayInfo?.uid == user.uid)
                    {
                        Console.WriteLine(string.Format("设备【{0}】已在第{1}-{2}中打开", user.currentDevice, item.Id + 1, user.uid));
                        if (item.PlayInfo == null)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                        MessageBox_Ext.Show(string.Format("设备【{0}】已在第{1}视窗中打开", user.currentDevice, item.Id + 1));
                        return;
                    }
                }
            }
            if (!isSetResolution && user != null)
            {
                // Without isSetResolution, the default resolution replaces whatever the caller
                // sent. In mode 16 with a viewing item, such as ViewingItemId 3, it is forced to 0
                // instead. With ViewingItemId -1 the default stays.
                user.resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution;
                if (PreviewCtl.multiLivePlayersCtr.Mode == 16 && PreviewCtl.multiLivePlayersCtr.ViewingItemId != -1)
                {
                    user.resolution = 0;
                }
            }

            if (!LivePatrol.IsPlayPatroling)
            {
                LogHelper.WriteLog($"打开设备：{user}，准备拿分屏", LogType.DEBUG);
            }
            // A block from GetNextPlayBlockItem is the fallback. A blockId in [0, Mode) overrides
            // it. For example, with Mode 4, blockId 2 uses block 2, while -1 or 5 keep the next
            // block.
            blockItem = PreviewCtl.multiLivePlayersCtr.GetNextPlayBlockItem();
            if (blockId >= 0 && blockId < PreviewCtl.multiLivePlayersCtr.Mode)
            {
                blockItem = PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(blockId);
            }
            //将正在播放设备设置为准备播放
            if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                // Both the device tree and the group list are told about the outgoing uid. That
                // uid is also taken out of the saved playing-device list, so the cache matches
                // what the block will play.
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
                //宫格缓存
                SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.PlayInfo.uid);
            }
            if (!LivePatrol.IsPlayPatroling)
            {
                LogHelper.WriteLog($"拿到了分屏{blockItem.Id}", LogType.DEBUG);
            }

            // The block's reconnect timer is set with false before OpenDevice starts the new
            // device.
            blockItem.SetReconnectTimer(false);

            await blockItem.OpenDevice(user);

        }
        /// <summary>
        /// Unlike HandleOpenDevice, this has no duplicate check, no resolution adjustment and no
        /// fallback block. It trusts a blockId that the caller has already checked against Mode.
        /// </summary>
        private async Task HandleFastPlayDevice(UserInfor user, int blockId, bool isSetResolution = false)
        {
            Console.WriteLine($"请求打开设备--HandleOpenDevice{blockId}-{user.uid}");

            VlcPlayerBlockItemVM blockItem = PreviewCtl.multiLivePlayersCtr.GetPlayBlockItem(blockId);

            //将正在播放设备设置为准备播放
            if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
            {
                EventMgr.TriggerEvent(EventId.NotifyDeviceTreeDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
                EventMgr.TriggerEvent(EventId.NotifyMyGroupDevicePlaying, new string[] { "1", blockItem.PlayInfo?.uid });
                //宫格缓存
                SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.PlayInfo.uid);
            }
            LogHelper.WriteLog($"打开设备：{user.uid}，获取播放宫格位置：{blockItem.Id}", LogType.DEBUG);
            blockItem.SetReconnectTimer(false);

            await blockItem.OpenDevice(user);
        }


        // members carried over from PreviewLivePlayVM.cs, a repeat of this class left out of the build
        /// <summary>
        /// Id of the latest background-image request. Responses that carry any other id are dropped
        /// as stale.
        /// </summary>
        static long _reqId = -1;

        /// <summary>
        /// Replaced by the setter, but HandleSnaps and the callbacks change it in place on the UI
        /// thread.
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

        /// <summary>
        /// 处理节点点击
        /// </summary>
        /// <param name="obj"></param>
        private void HandleTreeNodeExpandNotify(object obj)
        {
            // Only an organization node with at least one device rebuilds the thumbnails. The list
            // is reset, so earlier entries are replaced.
            var item = obj as OrganizationDeviceItem;
            if (item != null && item.deviceModelList != null && item.deviceModelList.Count != 0)
            {
                var cameraItems = new List<CameraItemVM>();
                foreach (var device in item.deviceModelList)
                {
                    var cameraItem = TreeDataManager.Instance().CreatDeviceNode(device);
                    cameraItems.Add(cameraItem);
                }
                HandleSnaps(cameraItems, true);
            }
        }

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
                // Expected layout: [0] the response and [1] the tree type string, optionally
                // followed by [2] the organization node and [3] a reset flag. With fewer than four
                // entries, reset stays true.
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
                    // objs[3] is unboxed, so it must be a boxed bool.
                    reset = (bool)objs[3];
                }
                // A non-zero code shows the server message, but processing still continues with
                // whatever list came back.
                if (deviceList.code != 0)
                {
                    NetDataCommon.ShowNetMsg(deviceList);
                }
                // Thumbnails are built only when an organization node came with the response.
                if (deviceList.deviceList != null && organizationItem != null)
                {
                    var cameraItems = new List<CameraItemVM>();

                    foreach (var item in deviceList.deviceList)
                    {
                        try
                        {
                            // The device object already in the tree is reused when found, so these
                            // assignments update the shared tree item in place. A new one is made
                            // only when none exists.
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
                            deviceItem.IsChecked = organizationItem.IsChecked;
                            deviceItem.videoIsDisable = item.videoIsDisable;
                            var deviceNode = TreeDataManager.Instance().CreatDeviceNode(deviceItem);
                            // The node's tree type is overwritten with the type that came with
                            // this callback.
                            deviceNode.treeType = trteeType;
                            cameraItems.Add(deviceNode);
                        }
                        catch (Exception ex)
                        {
                            // A device that fails is printed and skipped, and the rest of the list
                            // is still processed.
                            Console.WriteLine(ex.Message);
                        }
                    }

                    HandleSnaps(cameraItems, reset);
                }
            }
            catch (Exception ex)
            {
                // On failure, the tree's loading state is turned off before logging, so the
                // loading indicator does not stay on.
                EventMgr.TriggerEvent(EventId.DeviceTreeLoading, false);
                LogHelper.WriteLog("获取设备列表数据回调发生异常！" + ex.ToString(), LogType.Error);
            }
        }

        private void HandleSnaps(List<CameraItemVM> cameras, bool reset)
        {
            // Calls from other threads are re-queued on the UI dispatcher at Background priority,
            // because SnapPictureList is bound to the view.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("延后处理底图逻辑", () => HandleSnaps(cameras, reset), DispatcherPriority.Background);
                return;
            }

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
                        // The image path comes from the local background cache. The app's
                        // "LiveBackBackgroundName" resource is accepted as it is, and any other
                        // path whose file is missing is replaced by the skin's default image.
                        // Lookup exceptions are ignored and the tile is still added.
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
                    deviceCodeList += snapPic.DeviceCode + ",";
                    // Index is the count before Add, so it equals the tile's position. With reset
                    // false and three tiles already present, the new tiles get 3, 4 and so on.
                    snapPic.Index = SnapPictureList.Count();
                    SnapPictureList.Add(snapPic);
                }

            }

            if (deviceCodeList != "")
            {
                // The trailing comma is trimmed, so "A,B," becomes "A,B". When no tile was added,
                // no request is sent.
                deviceCodeList = deviceCodeList.Substring(0, deviceCodeList.Length - 1);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("deviceCodes", deviceCodeList);
                // The Unix-millisecond time becomes the id for the newest request.
                // OnGetDevicemediaImgCallBack drops any response carrying an older id.
                _reqId = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                HttpMgr.SendPost(S_GetDevicemediaImg._ID, S_GetDevicemediaImg._URL, parameters, _reqId);
            }
        }

        private void OnGetDevicemediaImgCallBack(object pArg)
        {
            try
            {
                if (pArg == null)
                {
                    return;
                }
                object[] objs = pArg as object[];
                // Expects exactly [response, request id]. The id is parsed from its string form.
                if (objs == null || objs.Length != 2)
                {
                    return;
                }
                S_GetDevicemediaImg devices = objs[0] as S_GetDevicemediaImg;
                long reqId = long.Parse(objs[1].ToString());
                if (reqId != _reqId)
                    return;
                if (devices?.code == 0)
                {
                    // A successful response updates tiles on the UI thread. For each returned
                    // device, the first tile with that code takes the non-null URL. Codes with no
                    // tile are ignored.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新底图逻辑", () =>
                    {
                        if (devices.data.Length != 0)
                            foreach (var resp in devices.data)
                            {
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
                // The dictionary must hold "deviceCode" and "filePath". The tile's image changes
                // only when that file exists on disk.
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
                    item.deviceName = item.deviceName?.Trim();
                    try
                    {
                        // Unlike OnAllDeviceCallBack, a fresh DeviceItem is always built, and the
                        // tree type is taken from sourceTypeFlag, with an empty string when it is
                        // null.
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
                        var deviceNode = TreeDataManager.Instance().CreatDeviceNode(deviceItem);
                        deviceNode.treeType = item.sourceTypeFlag == null ? "" : item.sourceTypeFlag.ToString();
                        cameraItems.Add(deviceNode);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                // Only an empty group type, which is the value when objs has two entries, replaces
                // the thumbnail list.
                if (groupType.Equals(""))
                {
                    HandleSnaps(cameraItems, true);
                }
            }
        }
        /// <summary>
        /// One thumbnail tile. Only Image raises change notifications, so the other properties
        /// should be set before the tile is added to SnapPictureList.
        /// </summary>
        public class SnapPictureItemVM : ViewModelBase
        {
            public string parentId { get; set; }
            public int Index { get; set; }
            public int Status { get; set; }
            public string DeviceName { get; set; }
            public string DeviceCode { get; set; }
            /// <summary>
            /// Starts empty until HandleSnaps or a callback assigns a path or URL.
            /// </summary>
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
                ImageFailed = new CommandBase(OnImageFailed);
            }
            /// <summary>
            /// When the view reports that the image failed to load, the tile switches to the app's
            /// "LiveBackBackgroundName" resource. HandleSnaps accepts that value without checking
            /// for a file.
            /// </summary>
            private void OnImageFailed(object obj)
            {
                Image = Application.Current.Resources["LiveBackBackgroundName"] as string;
            }
        }
    }
}
