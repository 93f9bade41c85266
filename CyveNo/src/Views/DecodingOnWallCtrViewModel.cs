/*
 * Drives the control panel for decoding video onto a TV wall. It follows the pane selected in
 * MultiTvWallManager and subscribes to that pane's user-info and playback events. From those it
 * recomputes DefinitionContent and CanBeHDSDControl, unsubscribing from the previous pane first.
 * The TV wall management panel appears once TvWallService reports existing walls or an addition,
 * and collapses when a deletion leaves none. Commands close every pane on the current wall and
 * restore each decoder's split layout, and choose which camera pan bars to show by publishing
 * EventMgr events based on the selected device's control abilities.
 */
using HandyControl.Controls;
using Lierda.WPFHelper;
using Microsoft.Expression.Interactivity.Core;
using Newtonsoft.Json;
using Stylet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Utilities;
using CyveNo.Event;

namespace CyveNo.Views
{
    public class DecodingOnWallCtrViewModel : ViewModels.ViewModelBase
    {
        /// <summary>
        /// Backing field for CanBeHDSDControl; it is false until a pane with user info is selected,
        /// and the selection, user-info and playback handlers below rewrite it.
        /// </summary>
        bool _canBeHDSDControl = false;
        public bool CanBeHDSDControl
        {
            get => _canBeHDSDControl;
            set
            {
                _canBeHDSDControl = value;
                this.OnPropertyChanged(() => this.CanBeHDSDControl);
            }
        }
        /// <summary>
        /// 左侧树管理
        /// </summary>
        public TvWallManage TvWallManage => TvWallManage.Instance;
        /// <summary>
        /// 设置分辨率
        /// </summary>
        /// <param name="resolution"></param>
        public void SetResolution(MultiLivePlay.ResolutionTypeEnum resolution, MultiTvWallFormsViewModel multiTvWallFormsViewModel)
        {
            // With no selected pane, or a pane carrying no user info, the call does nothing.
            if (CurrentBlockGrid == null || CurrentBlockGrid.UserInfo == null)
                return;
            // Stored as an int on the user info; the handlers below read 0 as "高清" and any other
            // value as "标清".
            CurrentBlockGrid.UserInfo.resolution = (int)resolution;
            // The whole pane is passed on, so the forms view model reads the new resolution from
            // the user info written just above.
            multiTvWallFormsViewModel.SetResolution(CurrentBlockGrid);
        }
        TvWallTreeItem _TvWallTreeSelectItem;
        /// <summary>
        /// 当前选择的树
        /// </summary>
        public TvWallTreeItem TvWallTreeSelectItem
        {
            get
            {
                return _TvWallTreeSelectItem;
            }
            set
            {
                if (_TvWallTreeSelectItem == value) return;
                _TvWallTreeSelectItem = value;
                this.OnPropertyChanged(() => TvWallTreeSelectItem);
            }
        }

        /// <summary>
        /// Raised with the new DefinitionContent text after a pane with user info is selected, or
        /// after the selected pane reports playback state 9 or 19.
        /// </summary>
        public event Action<string> OnResolutionChanged;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DecodingOnWallCtrViewModel()
        {
            MultiTvWallManager<IBlockGridItemSelector>.Instance.OnBlockGridItemSeletorChanged
              += Instance_OnBlockGridItemSeletorChanged;
            // The wall list is fetched on a worker thread so construction does not wait on the
            // service; the add and delete handlers are subscribed only after that fetch completes.
            Task.Run(async () =>
            {
                var existsTvWall = await TvWallService.Instance.GetTvWallItemsAsync();
                if (existsTvWall != null && existsTvWall.Count > 0)
                {
                    // This code runs on a thread-pool thread, so the bound property is set through
                    // the application dispatcher.
                    Application.Current.Dispatcher.Invoke(() => TvWallManageVisibility = Visibility.Visible);
                }
                TvWallService.Instance.OnAddCompleted += Instance_OnAddCompleted;
                TvWallService.Instance.OnDeleteCompleted += Instance_OnDeleteCompleted;
            });
        }
        private void Instance_OnDeleteCompleted(TvWallTreeItem obj, List<TvWallTreeItem> sourceItems)
        {
            // The panel stays visible while at least one wall remains; a null or empty list
            // collapses it.
            if (sourceItems != null && sourceItems.Count > 0)
            {
                Application.Current.Dispatcher.Invoke(() => TvWallManageVisibility = Visibility.Visible);
            }
            else
            {
                TvWallManageVisibility = Visibility.Collapsed;
            }
        }

        private void Instance_OnAddCompleted(TvWallTreeItem obj)
        {
            Application.Current.Dispatcher.Invoke(() => TvWallManageVisibility = Visibility.Visible);
        }

        /// <summary>
        /// Handlers are detached from the previous pane before attaching to the new one, so only
        /// the selected pane's user-info and playback events update this panel.
        /// </summary>
        private void Instance_OnBlockGridItemSeletorChanged(IBlockGridItemSelector blockGrid)
        {
            if (CurrentBlockGrid != null)
            {
                CurrentBlockGrid.OnUserInforChanged -= CurrentBlockGrid_OnUserInforChanged;

                if (CurrentBlockGrid is IDecoderPlayer oldPlayer)
                {
                    oldPlayer.OnPalyCallback -= Player_OnPalyCallback;
                }
            }
            CurrentBlockGrid = blockGrid;
            IsLiving = blockGrid.IsLiving;
            CurrentBlockGrid.OnUserInforChanged += CurrentBlockGrid_OnUserInforChanged;
            // A pane without user info leaves DefinitionContent and CanBeHDSDControl at their
            // previous values.
            if (CurrentBlockGrid.UserInfo != null)
            {
                // Queued on the UI thread because these properties are bound to the view.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    DefinitionContent = CurrentBlockGrid.UserInfo.resolution == 0 ? "高清" : "标清";
                    // HD/SD switching is allowed only when deviceSource is not "6", "7" or "8" and
                    // the decoder's Channels string holds no comma; for example Channels "1"
                    // passes, "1,2" does not.
                    bool result = CurrentBlockGrid.UserInfo.deviceSource != "6"
                               && CurrentBlockGrid.UserInfo.deviceSource != "7"
                               && CurrentBlockGrid.UserInfo.deviceSource != "8";
                    bool resultDecoderUniq = !CurrentBlockGrid.DecoderItem.Channels.Contains(",");
                    result &= resultDecoderUniq;
                    CanBeHDSDControl = result;
                    OnResolutionChanged?.Invoke(DefinitionContent);

                    // Layout overrides: 9 or more squares always disables switching, and more than
                    // 4 squares disables it for any pane whose Id is above 0. For example
                    // squareCount 6 keeps the computed value for pane 0 but sets false for pane 2.
                    if (blockGrid.DeviceFormItem.squareCount >= 9)
                    {
                        CanBeHDSDControl = false;
                    }

                    if (blockGrid.DeviceFormItem.squareCount > 4 && blockGrid.BlockGridItem.Id > 0)
                    {
                        Console.WriteLine($"==============《《《《{blockGrid.BlockGridItem.Id.ToString()}");
                        CanBeHDSDControl = false;
                    }
                });
            }

            if (blockGrid is IDecoderPlayer player)
            {
                player.OnPalyCallback += Player_OnPalyCallback;
            }
        }

        /// <summary>
        /// Only callbacks from the currently selected pane with state 9 or 19 are handled; every
        /// other callback is ignored.
        /// </summary>
        private void Player_OnPalyCallback(IBlockGridItemSelector gridItem, int state)
        {
            if (gridItem == CurrentBlockGrid)
            {
                if (state == 9 || state == 19)
                {
                    Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            if (CurrentBlockGrid.UserInfo != null)
                            {
                                DefinitionContent = CurrentBlockGrid.UserInfo.resolution == 0 ? "高清" : "标清";
                                OnResolutionChanged?.Invoke(DefinitionContent);
                            }
                            // Pane 0 in a layout of 5 to 8 squares gets the source-and-channel
                            // rule and returns. Other panes in layouts above 4 squares are
                            // disabled, and layouts of 4 or fewer keep the flag unchanged.
                            if (gridItem.BlockGridItem.Id == 0 && gridItem.DeviceFormItem.squareCount > 4 && gridItem.DeviceFormItem.squareCount < 9)
                            {
                                bool result = gridItem.UserInfo?.deviceSource != "6"
                                              && gridItem.UserInfo?.deviceSource != "7"
                                              && gridItem.UserInfo?.deviceSource != "8";
                                bool resultDecoderUniq = !gridItem.DecoderItem.Channels.Contains(",");
                                result &= resultDecoderUniq;
                                CanBeHDSDControl = result;
                                return;
                            }
                            if (gridItem.DeviceFormItem.squareCount > 4)
                            {
                                CanBeHDSDControl = false;
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Applies the same switching rule when the selected pane's user info is replaced: 9 or
        /// more squares returns early with false, and null user info gives false.
        /// </summary>
        private void CurrentBlockGrid_OnUserInforChanged(IBlockGridItemSelector gridItem, DrareTra.UserInfors.UserInfor userInfo)
        {
            if (gridItem.DeviceFormItem.squareCount >= 9)
            {
                CanBeHDSDControl = false;
                return;
            }
            if (userInfo == null)
            {
                CanBeHDSDControl = false;
            }
            else
            {
                bool result = userInfo?.deviceSource != "6"
                      && userInfo?.deviceSource != "7"
                      && userInfo?.deviceSource != "8";
                bool resultDecoderUniq = !gridItem.DecoderItem.Channels.Contains(",");
                result &= resultDecoderUniq;
                CanBeHDSDControl = result;
            }

            // Runs after either branch above, so a pane with Id above 0 in a layout above 4
            // squares ends disabled even when the source check passed.
            if (gridItem.DeviceFormItem.squareCount > 4 && gridItem.BlockGridItem.Id > 0)
            {
                CanBeHDSDControl = false;
            }
        }

        /// <summary>
        /// Shows "高清" until a pane with user info sets it.
        /// </summary>
        private string _definitionContent = "高清";
        IBlockGridItemSelector _currentBlockGrid;
        /// <summary>
        /// 窗口属性
        /// </summary>
        public IBlockGridItemSelector CurrentBlockGrid
        {
            get => _currentBlockGrid;
            set
            {
                _currentBlockGrid = value;
                this.OnPropertyChanged(() => this.CurrentBlockGrid);
            }
        }
        bool _isLiving;
        /// <summary>
        /// 是否为直播实时视频
        /// </summary>
        public bool IsLiving
        {
            // The getter reads the current pane's own flag (false when no pane is selected); the
            // setter raises change notification only when the value differs from the stored field.
            get => _currentBlockGrid?.IsLiving ?? false;
            set
            {
                if (_isLiving == value) return;
                _isLiving = value;
                this.OnPropertyChanged(() => IsLiving);
            }
        }
        /// <summary>
        /// 关闭全部窗口
        /// </summary>
        public ICommand CloseAllLivingForms
        {
            get
            {
                // A new command object is created on every read of this property.
                return new ActionCommand(async obj =>
                {
                    var msgBoxResult = CyveNo.ViewModels.MessageBox_Ext.Show("将关闭所有窗口，是否确认关闭？", "关闭全部窗口", CyveNo.ViewModels.MessageBox_ExtButton.OKCancel);
                    // Only an explicit false result cancels; a null result carries on with the
                    // close.
                    if (msgBoxResult.HasValue && !msgBoxResult.Value)
                    {
                        return;
                    }
                    // The order is: broadcast the stop event, release abilities held for the
                    // selected wall, stop every visible player, then reset each decoder's split
                    // layout.
                    EventMgr.TriggerEvent(EventId.StopAllOnWall);

                    // 释放上一轮占用的能力集
                    await DecodingOnWall.TvManagerRemoteService.Instance.BatchReleaseAbilityAsync(TvWallManage.Instance.CurrentSelectItem.TvId);

                    foreach (var item in MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllVisibleBlockGrids())
                    {
                        if (item is IDecoderPlayer player)
                        {
                            player.Stop(false);
                        }
                    }
                    DecoderController mDecoderController = new DecoderController();
                    foreach (var DeviceFormItem in TvWallManage.Instance.CurrentSelectItem.DeviceFormItems)
                    {
                        // Each device form is handled on its own, so one failure is written to the
                        // console and the loop moves to the next form.
                        try
                        {
                            // Forms are matched to decoders by DecoderId; a form with no matching
                            // decoder is skipped.
                            var mdecoder = TvWallManage.Instance.CurrentSelectItem.DecoderItems.FirstOrDefault(objDecoder => objDecoder.DecoderId == DeviceFormItem.DecoderId);
                            if (mdecoder == null)
                                continue;

                            mDecoderController.ChangeSquare(mdecoder, DeviceFormItem.channel, DeviceFormItem.squareCount);

                            // Sent after the split is reset, so every pane view drops its zoom
                            // state for this form.
                            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyWallZoomRecovery, DeviceFormItem);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 显示定义
        /// </summary>
        public string DefinitionContent
        {
            get => _definitionContent;
            set
            {
                _definitionContent = value;
                this.OnPropertyChanged(() => this.DefinitionContent);
            }
        }
        System.Windows.Visibility _TvWallManageVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility TvWallManageVisibility
        {
            get
            {
                return _TvWallManageVisibility;
            }
            set
            {
                _TvWallManageVisibility = value;
                this.OnPropertyChanged(() => this.TvWallManageVisibility);
            }
        }
        public ICommand SwitchCameraPanEnableCommand => new ActionCommand(SwitchCameraPanEnable);
        public void SwitchCameraPanEnable(object obj)
        {

            // 开启云台设置屏幕后通知日志系统
            switch (DrareTra.Helpers.TalleViaLogHelper.talleviaRolePrefix)
            {
                // Role prefix "01" logs action "0209", while "02" and "03" both log "0207"; any
                // other prefix logs nothing.
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0209", "实时视频_云台");
                    break;
                case "02":
                    TalleViaLogHelper.AddTalleViaLogByAction("0207", "实时视频_云台");
                    break;
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0207", "实时视频_云台");
                    break;
            }
            // A pane must be selected before this command runs, since its user info is read
            // directly.
            var userInfo = CurrentBlockGrid.UserInfo;
            var device = CyveNo.Function.DeviceTreeFunction.GetCurrentDeviceItem(userInfo?.uid, userInfo?.treeType);
            // For devices with fwVersion 2 or 3, an empty or blank ptzAbility string stops here
            // with a message; other versions go on without that check.
            if (device != null && (device.fwVersion == 2 || device.fwVersion == 3))
            {
                if (string.IsNullOrWhiteSpace(device.ptzAbility)) // 能力集为空
                {
                    CyveNo.ViewModels.MessageBox_Ext.Show("未获取到设备能力集，请稍后重试");
                    return;
                }
            }
            if (userInfo != null)
            {
                // Control abilities are refreshed from the device tree on every call, before the
                // bars are chosen.
                userInfo.deviceControlStatus = CyveNo.Function.DeviceTreeFunction.CanPtzControlNew(userInfo.uid, userInfo.treeType);
                userInfo.focusControlStatus = CyveNo.Function.DeviceTreeFunction.CanFocusControlNew(userInfo.uid, userInfo.treeType);
                userInfo.zoomControlStatus = CyveNo.Function.DeviceTreeFunction.CanZoomControlNew(userInfo.uid, userInfo.treeType);
                userInfo.IsSupportYuntaiSpeed = CyveNo.Function.DeviceTreeFunction.CanSpeedControlNew(userInfo.uid, userInfo.treeType, userInfo.deviceSource);
            }
            //调整lable显示数据
            if (userInfo != null && userInfo.deviceControlStatus)
            {
                if (userInfo.zoomControlStatus || userInfo.focusControlStatus)
                {
                    if (userInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);
                    }
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, true);
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
                }
                else
                {
                    if (userInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true);
                    }
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, true);
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false);
                }

            }
            else
            {
                if (userInfo != null && (userInfo.zoomControlStatus || userInfo.focusControlStatus))
                {
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, true);
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false);
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false);
                }
            }
            // The device name and data context are published last, even when user info is null.
            EventMgr.TriggerEvent(EventId.NotifyYuntaiDeviceNameChanged, userInfo?.currentDevice);
            EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, userInfo);
        }
        public VM.GuidInstance263 Guide => VM.GuidInstance263.Instance;
    }
}
