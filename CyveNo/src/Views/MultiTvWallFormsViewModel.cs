/*
 * Drives a TV wall page, where camera devices are played through hardware decoders laid out as
 * blocks in the shared Viewer grid manager. The single instance subscribes in its constructor to
 * play requests, pan-tilt, focus and zoom commands and event-manager callbacks. InitDatas loads a
 * wall's rows, columns and decoder-linked forms into Viewer and hides the loading overlay once
 * every block has reported loaded. A single play request goes through HandleOpenDevice, which runs
 * one call at a time: it checks duplicates and patrol rules, checks the decoder, channel and
 * ability, picks a resolution, then opens the device. Batch one-key-on-wall runs in
 * HandleNotifyFastPlay and can be cancelled through the isCancelOnWall flag. Media URLs are
 * requested with a block Guid; CallBackMediaUrl matches the reply back to that block.
 */
using IModelDataHandle.NetData.CloudEyes;
using Newtonsoft.Json;
using Stylet;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Helpers;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.VM;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using DrareTra.Actions;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using CyveNo.Device;
using CyveNo.Views;
using CyveNo.ViewModels;
using CyveNo.Views.DecodingOnWall;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Views.MultiLivePlay.Addins;
using ResolutionTypeEnum = DrareTra.Helpers.ResolutionTypeEnum;
using CyveNo.Event;
using DrareTra;

namespace CyveNo.Views
{
    /// <summary>
    /// 电视墙窗口视图模型
    /// </summary>
    public class MultiTvWallFormsViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled only by the NotifyLiveToStartPatrol event through an "as" cast, so it stays null
        /// until that event arrives, and becomes null if the event carries anything else.
        /// HandleOpenDevice reads m_PatrolType, m_WinId and MyGroupPatrolDevice from it whenever
        /// LivePatrol.IsPlayPatroling is true.
        /// </summary>
        public PatrolModeData patrolModeData;//记录轮巡数据

        /// <summary>
        /// Cancellation flag for one-key-on-wall. The StopAllOnWall event sets it to true and
        /// PreviewOnWall sets it back to false. The batch loop checks it between items, and
        /// OneKeyOnWall checks it just before opening a player.
        /// </summary>
        private bool isCancelOnWall = false;

        /// <summary>
        /// Private, so the static Instance is the only object that ever subscribes these handlers.
        /// That keeps each static event from getting a second copy of the same handler.
        /// </summary>
        private MultiTvWallFormsViewModel()
        {
            //一键上墙进来播放
            LivePlayHelper.GetInstance().Init();
            // LivePlayHelper.Init runs before this subscription, so the helper is set up before
            // any play request can reach HandleOpenDevice.
            LivePlayHelper.UserToMultiPlayHandler += HandleOpenDevice;//指定开始设备播放
            SquaredAction.NotifyDeviceControlHandler += HandleNotifyDeviceControl; //云台控制
            SquaredAction.NotifyFocusControlHandler += HandleNotifyFocusControl;//焦距控制
            SquaredAction.NotifyZoomControlHandler += HandleNotifyZoomControl;//变倍控制
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID, CallBackMediaUrl); //获取设备地址回调
            EventMgr.AddListener(EventId.NotifyLiveToPlayDevice, HandleNotifyLiveToPlayDevice);//事件回调，播放设备            
            EventMgr.AddListener(EventId.NotifyLiveToStartPatrol, CallBacShowPatrolData);
            // The handler only raises the flag. Running loops see it at their next check, and any
            // player already opened keeps playing.
            EventMgr.AddListener(EventId.StopAllOnWall, (obj) =>
            {
                isCancelOnWall = true;
            });
            // Builds a default 2×2 set of placeholder windows. Index = j + 1 + 2·i numbers them
            // row by row: i=0 gives 1 and 2, and i=1, j=0 gives 3, titled 窗口3.
            var list = new List<FormItem>();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    var formItem = new FormItem() { Index = j + 1 + (2 * i) };
                    formItem.Title = $"窗口{formItem.Index}";
                    list.Add(formItem);
                }
            }
            this.Forms = new ObservableCollection<FormItem>(list);

            // The first wall that TvWallManage loads goes straight to InitDatas, even if Init has
            // not been called yet.
            TvWallManage.Instance.OnFisrtLoadTvWall += Instance_OnFisrtLoadTvWall;
        }
        private void CallBacShowPatrolData(object pArgs)
        {
            patrolModeData = pArgs as PatrolModeData;
        }
        private void Instance_OnFisrtLoadTvWall(TvWallTreeItem obj)
        {
            InitDatas(obj);
        }

        /// <summary>
        /// Must run before a new batch after a StopAllOnWall event. Otherwise the flag is still
        /// true and HandleNotifyFastPlay breaks at its first check.
        /// </summary>
        public void PreviewOnWall()
        {
            isCancelOnWall = false;
        }

        /// <summary>
        /// 当前电视墙的画面窗口
        /// </summary>
        public ObservableCollection<FormItem> Forms
        {
            get => _Forms;
            set
            {
                _Forms = value;
                OnPropertyChanged(() => Forms);
            }
        }
        ObservableCollection<FormItem> _Forms = new ObservableCollection<FormItem>();

        /// <summary>
        /// Eagerly created singleton. The Viewer initializer runs before the constructor body, so
        /// Viewer is already set when the handlers are wired.
        /// </summary>
        public static MultiTvWallFormsViewModel Instance { get; } = new MultiTvWallFormsViewModel();
        /// <summary>
        /// 显示默认电视墙表单
        /// </summary>
        public Visibility DefaultFormVisibility
        {
            get => _DefaultFormVisibility;
            set
            {
                _DefaultFormVisibility = value;
                OnPropertyChanged(() => DefaultFormVisibility);
            }
        }
        private Visibility _DefaultFormVisibility;


        /// <summary>
        /// CameraId对应的DeviceFormItem 
        /// </summary>
        public ObservableCollection<DeviceFormItem> DeviceFormItems
        {
            get => _deviceFormItems;
            set
            {
                _deviceFormItems = value;
                OnPropertyChanged(() => DeviceFormItems);
            }
        }
        private ObservableCollection<DeviceFormItem> _deviceFormItems;
        /// <summary>
        /// 窗口行数
        /// </summary>
        public int Row
        {
            get => row;
            set
            {
                row = value;
                this.OnPropertyChanged(() => Row);
            }
        }
        /// <summary>
        /// 窗口列数
        /// </summary>
        public int Column
        {
            get { return column; }
            set
            {
                column = value;
                this.OnPropertyChanged(() => Column);
            }
        }
        private int row;
        private int column;

        /// <summary>
        /// Process-wide block manager. Every lookup in this class goes through it: selected block,
        /// next free block, block by Guid, and living or patrol blocks.
        /// </summary>
        public MultiTvWallManager<IBlockGridItemSelector> Viewer { get; } = MultiTvWallManager<IBlockGridItemSelector>.Instance;

        /// <summary>
        /// 当前电视墙树对象
        /// </summary>
        public TvWallTreeItem TvWallTreeItem
        {
            get => _tvWallTreeItem;
            set
            {
                _tvWallTreeItem = value;
                this.OnPropertyChanged(() => this.TvWallTreeItem);
            }
        }
        private TvWallTreeItem _tvWallTreeItem;
        /// <summary>
        /// 电视墙对象
        /// </summary>
        private TvWallTreeItem _currenTvWallTreeItem;

        /// <summary>
        /// 显示加载电视墙进度条
        /// </summary>
        public Visibility LoadingVisibility
        {
            get => _LoadingVisibility;
            set
            {
                _LoadingVisibility = value;
                OnPropertyChanged(() => LoadingVisibility);
            }
        }
        private Visibility _LoadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Subscribes by removing each handler before adding it, so calling Init more than once
        /// leaves one subscription per event. InitDatas runs first, so the layout is loaded before
        /// any change or update notice can arrive.
        /// </summary>
        public void Init(TvWallTreeItem tvWallTreeItem)
        {
            InitDatas(tvWallTreeItem);

            TvWallManage.Instance.OnTvWallTreeItemChanged -= Instance_OnTvWallTreeItemChanged;
            TvWallManage.Instance.OnTvWallTreeItemChanged += Instance_OnTvWallTreeItemChanged;

            TvWallService.Instance.OnUpdateCompleted -= Instance_OnUpdateCompleted;
            TvWallService.Instance.OnUpdateCompleted += Instance_OnUpdateCompleted;

            DecoderService.Instance.OnDecoderItemDeleted -= Instance_OnDecoderItemDeleted;
            DecoderService.Instance.OnDecoderItemDeleted += Instance_OnDecoderItemDeleted;
        }

        /// <summary>
        /// A deleted decoder is passed on to Viewer, which owns the blocks bound to decoders.
        /// </summary>
        private void Instance_OnDecoderItemDeleted(DecoderItem obj)
        {
            Viewer.OnDecoderDeleted(obj);
        }

        private void Instance_OnUpdateCompleted(TvWallTreeItem obj)
        {
            // Updates for other walls are ignored; only a change to the wall on screen triggers a
            // full reload.
            if (this._currenTvWallTreeItem?.TvId == obj.TvId)
            {
                InitDatas(obj);
            }
        }

        /// <summary>
        /// 电视墙树改变
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnTvWallTreeItemChanged(TvWallTreeItem obj)
        {
            InitDatas(obj);
        }

        /// <summary>
        /// Default resolution that OpenDevice gives a block when it has to create its UserInfor.
        /// The play paths above read VlcPlayerBlockItemVM.DefaultSettingResolution instead.
        /// </summary>
        private static ResolutionTypeEnum _resolutionTypeEnum = ResolutionTypeEnum.HD;
        public static ResolutionTypeEnum DefaultSettingResolution
        {
            get => _resolutionTypeEnum;
            set
            {
                // The setter also writes TalleViaCommon.defaultSettingResolution so both stay in
                // step. The getter reads only the static field here.
                _resolutionTypeEnum = value;
                TalleViaCommon.defaultSettingResolution = value;
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        private void InitDatas(TvWallTreeItem tvWallTreeItem)
        {
            // Rebuilds the whole page from one wall. Order matters: old blocks are cleared,
            // decoders are linked to forms, the forms are published, and the first block is
            // selected. A background wait then hides the overlays.
            try
            {
                this._currenTvWallTreeItem = tvWallTreeItem;

                // DeviceFormItems is null before the first load, so Viewer is cleared only on
                // later loads. On a reload the old blocks disappear before the new layout is
                // published.
                if (DeviceFormItems != null)
                {
                    DeviceFormItems = new BindableCollection<DeviceFormItem>();
                    Viewer.Clear();
                }
                DefaultFormVisibility = Visibility.Visible;
                // With a null wall the default form stays visible, the loading bar is not shown,
                // and the current wall is recorded as null.
                if (tvWallTreeItem == null) return;

                LoadingVisibility = Visibility.Visible;

                Row = tvWallTreeItem.Row;
                Column = tvWallTreeItem.Column;

                //跟特定解码器关联上

                foreach (var item in tvWallTreeItem.DeviceFormItems)
                {
                    item.DecoderItem = tvWallTreeItem.DecoderItems.FirstOrDefault(obj => obj.DecoderId == item.DecoderId);
                }

                // A new collection raises the property change, so the view binds to the new set of
                // forms.
                DeviceFormItems = new ObservableCollection<DeviceFormItem>(tvWallTreeItem.DeviceFormItems);
                this.TvWallTreeItem = tvWallTreeItem;
                Viewer.SelectFirst();


                // Adds up squareCount over all forms and waits until Viewer reports that many
                // blocks loaded. For example, forms of 4 and 9 squares wait for 13. The overlays
                // are then hidden on the UI thread. Exceptions inside this task are not caught by
                // the catch below.
                Task.Run(async () =>
                {
                    int totalSquareCount = 0;
                    foreach (var deviceFormItem in DeviceFormItems)
                    {
                        totalSquareCount += deviceFormItem.squareCount;
                    }
                    await Viewer.CheckedBlockLoadCompleted(totalSquareCount);
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("电视墙应用完成", () =>
                    {
                        LoadingVisibility = Visibility.Collapsed;
                        DefaultFormVisibility = Visibility.Collapsed;
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelperExtends.Error(ex);
            }
        }

        /// <summary>
        /// 处理一键上墙
        /// </summary>
        /// <param name="livePlayData"></param>
        public async Task HandleNotifyFastPlay(LivePlayData livePlayData)
        {
            var deviceItem = livePlayData.deviceItem;
            if (deviceItem == null)
            {
                LogHelper.WriteLog("轮巡播放信息对象为空");
                return;
            }
            var squaredIndex = deviceItem.blockIndex = livePlayData.squaredIndex;
            UserInfor user = LivePlayHelper.GetInstance().InitPlayInfo(deviceItem);
            await HandleFastPlayDevice(user, squaredIndex);
            await Task.CompletedTask;
        }

        /// <summary>
        /// 一键上墙处理
        /// </summary>
        /// <param name="user"></param>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        private async Task HandleFastPlayDevice(UserInfor user, int blockIndex)
        {
            // The block comes from Viewer.GetNextNotBlockGrid; blockIndex travels along but takes
            // no part in choosing it. When no block is free, the call returns and does nothing.
            try
            {
                var blockItem = Viewer.GetNextNotBlockGrid();
                if (blockItem == null)
                {
                    return;
                }
                // From here on, blockItem.UserInfo and user are the same object, so setting a
                // resolution on either one affects both.
                blockItem.UserInfo = user;
                // Raises the playing notices with the "1" flag and drops the uid from the saved
                // playing list before opening. HandleMediaUrlResp later raises them with "0" and
                // adds the uid back once a URL arrives.
                if (!string.IsNullOrWhiteSpace(blockItem.UserInfo?.uid))
                {
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                    CyveNo.SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.UserInfo?.uid);
                }
                // Resolution rule for wall layouts. With 5, 6 or 8 squares, block Id 0 (the large
                // tile) gets HD and the rest get SD. For example, in a 6-square layout Id 0 is HD
                // and Id 3 is SD. Any other count above 4, such as 9 or 16, is all SD. Four
                // squares or fewer use VlcPlayerBlockItemVM.DefaultSettingResolution.
                if (blockItem.DeviceFormItem.squareCount > 4 && blockItem.UserInfo != null)
                {
                    if (blockItem.DeviceFormItem?.squareCount == 5 || blockItem.DeviceFormItem?.squareCount == 6 || blockItem.DeviceFormItem?.squareCount == 8)
                    {
                        if (blockItem.BlockGridItem.Id == 0)
                        {
                            blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.HD;
                        }
                        else
                        {
                            blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.SD;
                        }
                    }
                    else
                    {
                        blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.SD;
                    }
                }
                else
                {
                    user.resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution;
                }
                LogHelper.WriteLog($"打开设备：{user.uid}，获取播放宫格位置：{(blockItem as IBlockGridItem)?.Id}");
                await blockItem.Player.OpenDevice(user);
            }
            catch (Exception ex)
            {
                LogHelperExtends.Error(ex);
            }
        }
        /// <summary>
        /// Batch one-key-on-wall on a pool thread. Selectors and livePlayDatas are paired by index,
        /// so livePlayDatas needs at least as many items as there are selectors. Items run one
        /// after another.
        /// </summary>
        public Task HandleNotifyFastPlay(List<IBlockGridItemSelector> blockGridItemSeletors, List<LivePlayData> livePlayDatas)
        {
            return Task.Run(async () =>
            {
                try
                {
                    int taskLength = blockGridItemSeletors.Count;
                    Console.WriteLine(Thread.CurrentThread.ManagedThreadId);
                    for (int loop = 0; loop < taskLength; loop++)
                    {
                        var blockGridItemSelector = blockGridItemSeletors[loop];
                        LogHelper.WriteLog($"【一键上墙】{blockGridItemSelector.DecoderItem.DecoderName} {blockGridItemSelector.BlockGridItem.Id}");
                        // A cancelled decoder token, or a null device item further down, ends the
                        // whole batch with return, not just the current item.
                        if (blockGridItemSelector.DecoderItem.CancellationToken?.IsCancellationRequested == true)
                        {
                            Console.WriteLine($"=============================解码器任务已取消");
                            return;
                        }
                        // Marks the block as reserved before it is opened, so it is already
                        // claimed while the device is set up.
                        blockGridItemSelector.IsPreUsed = true;
                        var livePlayData = livePlayDatas[loop];
                        var deviceItem = livePlayData.deviceItem;
                        if (deviceItem == null)
                        {
                            LogHelper.WriteLog("轮巡播放信息对象为空");
                            return;
                        }
                        var squaredIndex = deviceItem.blockIndex = livePlayData.squaredIndex;
                        if (loop % 5 == 0 && loop != 0)
                        {
                            // Checked before each item, so a stop request stops the next device
                            // from being set up.
                            if (isCancelOnWall)//取消一键上墙
                            {
                                break;
                            }
                            var dt = DateTime.Now;
                            // OneKeyOnWall returns an already-completed task and does not wait for
                            // Player.OpenDevice. The logged milliseconds therefore cover only the
                            // setup, not the start of playback.
                            await OneKeyOnWall(deviceItem, blockGridItemSelector);
                            Console.WriteLine($"HandleNotifyFastPlay执行耗时:{DateTime.Now.Subtract(dt).TotalMilliseconds} ms");

                        }
                        else
                        {
                            if (isCancelOnWall)//取消一键上墙
                            {
                                break;
                            }
                            var dt = DateTime.Now;
                            await OneKeyOnWall(deviceItem, blockGridItemSelector);
                            Console.WriteLine($"HandleNotifyFastPlay执行耗时:{DateTime.Now.Subtract(dt).TotalMilliseconds} ms");
                        }
                        // Checked again after each item, so a stop that arrives during the setup
                        // ends the loop before the next item.
                        if (isCancelOnWall)//取消一键上墙
                        {
                            break;
                        }

                    }
                }
                catch (Exception ex)
                {

                    // Only the message is logged. Any exception ends the remaining items of the
                    // batch.
                    LogHelper.WriteLog($"{ex.Message}");
                }
            });
        }
        /// <summary>
        /// 一键上墙处理
        /// </summary>
        /// <param name="item"></param>
        /// <param name="blockItem"></param>
        /// <returns></returns>
        private Task OneKeyOnWall(CameraItemVM item, IBlockGridItemSelector blockItem)
        {
            // Assigns the play info to the block first, then applies the same squareCount
            // resolution rule as HandleFastPlayDevice. The block keeps this UserInfo even if
            // cancellation then stops the open.
            var user = LivePlayHelper.GetInstance().InitPlayInfo(item);//初始化
            blockItem.UserInfo = user;
            if (!string.IsNullOrWhiteSpace(blockItem.UserInfo?.uid))
            {
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                CyveNo.SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.UserInfo?.uid);
            }
            //根据上墙所用的Squarecount 的值决定是用高清还是标清 
            if (blockItem.DeviceFormItem.squareCount > 4 && blockItem.UserInfo != null)
            {
                if (blockItem.DeviceFormItem?.squareCount == 5 || blockItem.DeviceFormItem?.squareCount == 6 || blockItem.DeviceFormItem?.squareCount == 8)
                {
                    if (blockItem.BlockGridItem.Id == 0)
                    {
                        blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.HD;
                    }
                    else
                    {
                        blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.SD;
                    }
                }
                else
                {
                    blockItem.UserInfo.resolution = (int)ResolutionTypeEnum.SD;
                }
            }
            else
            {
                user.resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution;
            }
            LogHelper.WriteLog($"打开设备：{user.uid}，获取播放宫格位置：{(blockItem as IBlockGridItem)?.Id}");
            // The last cancellation point. After this the device is opened and cannot be stopped
            // by the flag.
            if (isCancelOnWall)
            {
                return Task.CompletedTask;
            }
            // The "1" notices and the playing-list removal run a second time here, now keyed on
            // user.uid, right before the open.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "1", user?.uid });
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "1", user?.uid });
            CyveNo.SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.UserInfo?.uid);
            // Not awaited, so the batch moves on while the player is still connecting.
            blockItem.Player.OpenDevice(user);

            return Task.CompletedTask;
        }



        /// <summary>
        /// Initial count 1, so only one HandleOpenDevice call runs at a time. Fast repeated play
        /// requests queue here instead of racing for the same block.
        /// </summary>
        private SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Validates a play request against page, duplicate and patrol rules, picks a block, checks
        /// its decoder, channel and ability, sets a resolution, and opens the device. Every early
        /// return still passes through the finally block, which releases the semaphore.
        /// </summary>
        private async void HandleOpenDevice(UserInfor user, int blockId, bool isSetResolution = false)
        {
            try
            {
                //加锁
                await _semaphoreSlim.WaitAsync();

                // Read here but used only as a non-null gate in the patrol branches below.
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                // Only acts while the TvWallCtrl page is showing; other pages handle their own
                // play requests.
                if (!PageHelper.IsPage("TvWallCtrl")) return;
                var blockItems = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids();

                // Outside patrol, a device already playing in any living block is refused. The
                // message shows that block's WinId and its 1-based block number; for example, Id 2
                // appears as 第3视窗.
                if (!LivePatrol.IsPlayPatroling)
                {
                    var existingBlock = blockItems.FirstOrDefault(obj => obj.UserInfo != null && obj.UserInfo.uid == user.uid); //是否已存在
                    if (existingBlock != null)
                    {
                        var blockGridItem = existingBlock as IBlockGridItem;
                        var tagStr = blockGridItem != null ? $"，第{blockGridItem.Id + 1}视窗" : "";
                        MessageBox_Ext.Show($"设备【{user.currentDevice}】已在第{existingBlock.WinId}窗口{tagStr}中打开");
                        return;
                    }
                }
                else
                {
                    // Patrol type 2 patrols a user's own group. The checks depend on whether a
                    // patrol block already shows this uid and whether the uid is in
                    // MyGroupPatrolDevice.
                    if (patrolModeData.m_PatrolType == 2)
                    {
                        bool isMyGroupDevice = false;
                        PatrolDeviceItem patrolDeviceItem = patrolModeData.MyGroupPatrolDevice.FirstOrDefault(obj => obj.DeviceCode == user.uid);
                        IBlockGridItemSelector blockSelector = MultiTvWallManager<IBlockGridItemSelector>.Instance.getAllPatrol().FirstOrDefault(obj => obj.UserInfo != null && obj.UserInfo.uid == user.uid);
                        if (blockSelector == null)
                        {
                            foreach (PatrolDeviceItem device in patrolModeData.MyGroupPatrolDevice)
                            {
                                if (device.DeviceCode == user.uid)
                                    isMyGroupDevice = true;
                            }
                            // A device outside the patrol group gets the same duplicate check as
                            // outside patrol.
                            if (!isMyGroupDevice)
                            {

                                var existingBlock = blockItems.FirstOrDefault(obj => obj.UserInfo != null && obj.UserInfo.uid == user.uid);
                                if (existingBlock != null)
                                {
                                    var blockGridItem = existingBlock as IBlockGridItem;
                                    var tagStr = blockGridItem != null ? $"，第{blockGridItem.Id + 1}视窗" : "";
                                    MessageBox_Ext.Show($"设备【{user.currentDevice}】已在第{existingBlock.WinId}窗口{tagStr}中打开");
                                    return;
                                }
                            }
                            else
                            {
                                if (commonBase != null)
                                {
                                    var tag = this.Viewer.GetCurrentBlockGrid();
                                    // A group device is let through when the selected block is the
                                    // patrol window or is already patrolling, or when the request
                                    // is not a double-click. Otherwise the double-click is refused
                                    // and its flag is cleared.
                                    if (tag.WinId == patrolModeData.m_WinId || tag.IsPlayPatroling || !user.isDoubleClick) { }
                                    else
                                    {
                                        MessageBox_Ext.Show($"设备【{user.currentDevice}】轮巡中");
                                        user.isDoubleClick = false;
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The device is already shown in a patrol block, so a double-click is
                            // refused. Other requests continue.
                            var tag = this.Viewer.GetCurrentBlockGrid();
                            if (user.isDoubleClick)
                            {
                                MessageBox_Ext.Show($"设备【{user.currentDevice}】轮巡中");
                                user.isDoubleClick = false;
                                return;
                            }
                        }

                    }
                    else
                    {
                        if (commonBase != null)
                        {
                            var currentBlock = this.Viewer.GetCurrentBlockGrid();
                            // Other patrol types use the same gate as the group case: a
                            // double-click outside the patrol window is refused.
                            if (currentBlock.WinId == patrolModeData.m_WinId || currentBlock.IsPlayPatroling || !user.isDoubleClick) { }
                            else
                            {
                                MessageBox_Ext.Show($"设备【{user.currentDevice}】轮巡中");
                                user.isDoubleClick = false;
                                return;
                            }
                        }
                    }
                }
                IBlockGridItemSelector blockItem = null;
                // Patrol-driven requests fill the next free block. OneWindow takes it from the
                // whole wall; MultiWindow takes it within LivePatrol.PatrolWinId. For any other
                // PatrolType blockItem stays null and the request ends. User requests and
                // double-clicks use the selected block.
                if (LivePatrol.IsPlayPatroling && !user.isDoubleClick)
                {

                    if (LivePatrol.PatrolType == (int)PatrolType.OneWindow)
                    {
                        blockItem = Viewer.GetNextNotBlockGrid();
                    }
                    else if (LivePatrol.PatrolType == (int)PatrolType.MultiWindow)
                    {
                        blockItem = Viewer.GetNextNotBlockGridByWinId(LivePatrol.PatrolWinId);
                    }
                }
                else
                {
                    blockItem = Viewer.GetCurrentSelectorBlockGrid();
                }
                if (blockItem == null)
                    return;
                // The patrol flag is set on the UI thread without waiting, so the later steps do
                // not depend on it being set yet.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置轮巡状态", () =>
                {
                    blockItem.IsPlayPatroling = LivePatrol.IsPlayPatroling;
                });

                // Checks run in order: a decoder and a non-blank channel must exist, the decoder
                // must be online, and the channel must be available. An IsOnline of null passes
                // the online check, because only an explicit false fails it.
                if (blockItem.DecoderItem == null
                    || string.IsNullOrWhiteSpace(blockItem.DeviceFormItem?.channel))
                {
                    MessageBox_Ext.Show("播放失败，请配置解码器，或选择其他宫格", "播放提示");
                    return;
                }
                var decoderItemStatus = blockItem.DecoderItem?.IsOnline;
                if (decoderItemStatus == false)
                {
                    MessageBox_Ext.Show("播放失败，请连接解码器，或选择其他宫格", "播放提示");
                    return;
                }

                if (!blockItem.IsChannelAvailable)
                {
                    MessageBox_Ext.Show("播放失败，通道未接入，请接入通道，或选择其他宫格", "播放提示");
                    return;
                }
                // Asks the server for ability once. If there is still none, the block's
                // reservation is released. The message is shown only outside patrol, so a patrol
                // run goes on without a dialog.
                if (!blockItem.DeviceFormItem.HasAbility)
                {
                    await TvManagerRemoteService.Instance.ApplyAbility(blockItem.DeviceFormItem);
                    if (!blockItem.DeviceFormItem.HasAbility)
                    {
                        blockItem.IsPreUsed = false;
                        if (!LivePatrol.IsPlayPatroling)
                        {
                            MessageBox_Ext.Show("播放失败，用户可用通道数量不足", "播放提示");
                        }
                        return;
                    }
                }
                // Outside patrol, the block's current stream is stopped and its status reset, then
                // the code waits 300 ms before opening the new device.
                if (!LivePatrol.IsPlayPatroling)
                {
                    await blockItem.Player.Stop(false);
                    blockItem.Player.TrySetStatus();
                    await Task.Delay(300);

                    LogHelper.WriteLog($"打开设备：{user}，准备拿分屏");
                }
                if (!LivePatrol.IsPlayPatroling)
                {
                    // Pan-tilt control is allowed only for manual play; patrol always turns it
                    // off.
                    user.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(user.uid, user.treeType);
                }
                else
                {
                    user.deviceControlStatus = false;
                }

                //根据上墙所用的Squarecount 的值决定是用高清还是标清 
                if (blockItem.DeviceFormItem?.squareCount > 4)
                {
                    if (blockItem.DeviceFormItem?.squareCount == 5 || blockItem.DeviceFormItem?.squareCount == 6 || blockItem.DeviceFormItem?.squareCount == 8)
                    {
                        if (blockItem.BlockGridItem.Id == 0)
                        {
                            user.resolution = (int)ResolutionTypeEnum.HD;
                        }
                        else { user.resolution = (int)ResolutionTypeEnum.SD; }
                    }
                    else
                    {
                        user.resolution = (int)ResolutionTypeEnum.SD;
                    }
                }
                else
                {
                    user.resolution = LivePatrol.IsPlayPatroling == true ? (int)ResolutionTypeEnum.HD : (int)VlcPlayerBlockItemVM.DefaultSettingResolution;
                }

                // blockItem.UserInfo has not been set to user in this method. These notices and
                // the playing-list removal therefore concern whatever device the block held
                // before, if any.
                if (!string.IsNullOrWhiteSpace(blockItem?.UserInfo?.uid))
                {
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "1", blockItem.UserInfo?.uid });
                    CyveNo.SaveData.SaveDataPlayDevice.RemovePlayingDeviceList(blockItem.UserInfo.uid);
                }

                if (!LivePatrol.IsPlayPatroling)
                {
                    LogHelper.WriteLog($"拿到了分屏{blockItem.BlockGridItem.Id}");
                }

                // The reconnect timer is turned off before the open, so it cannot reopen the old
                // stream on top of the new one.
                blockItem.Player.SetReconnectTimer(false);

                // A non-blank userName is replaced with a fresh GUID string; a blank one stays
                // blank.
                if (!string.IsNullOrWhiteSpace(user.userName))
                {
                    user.userName = Guid.NewGuid().ToString();
                }

                TalleViaLogHelper.playInfoToReport(user, "30000", "", "live_chooseDevice", ModeFactory.CurrentMode(), "", 5);

                // Not awaited. The semaphore is released while the player is still connecting, so
                // the next request can start before this one finishes.
                blockItem.Player.OpenDevice(user);

            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// 打开设备的视频窗口
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        private async Task OpenDevice(string deviceCode, string treeType, bool isPatrol, IBlockGridItemSelector blockGrid)
        {
            // A patrol request that arrives after patrol has stopped is dropped before any request
            // is sent.
            if (isPatrol && !CyveNo.Live.LivePatrol.IsPlayPatroling) { return; }
            if (string.IsNullOrWhiteSpace(deviceCode))
            {
                return;
            }

            if (!isPatrol)
            {
                //获取设备能力集
                Dictionary<string, string> abilityParams = new Dictionary<string, string>();
                abilityParams.Add("deviceCode", deviceCode);
                DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbilityBeforeLive._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceAbilityBeforeLive._URL, abilityParams, deviceCode);

                Dictionary<string, string> permissionParams = new Dictionary<string, string>();
                permissionParams.Add("deviceCode", deviceCode);
                DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_QryDevicePerBeforeLive._ID, IModelDataHandle.NetData.CloudEyes.S_QryDevicePerBeforeLive._URL, permissionParams, deviceCode, isPatrol, treeType);

                Dictionary<string, string> gatherStateParams = new Dictionary<string, string>();
                gatherStateParams.Add("deviceCodeList", deviceCode);
                gatherStateParams.Add("infoType", "2,6,9,10,12,13,15");
                DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._ID, IModelDataHandle.NetData.CloudEyes.S_GatherStateInfo._URL, gatherStateParams, deviceCode, "GroupData");

                //获取国电设备的状态数据
                Dictionary<string, string> PostDataApptype = new Dictionary<string, string>();
                PostDataApptype.Add("deviceCode", deviceCode);
                DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetGDDeviceAbility._ID, IModelDataHandle.NetData.CloudEyes.S_GetGDDeviceAbility._URL, PostDataApptype, deviceCode);

            }
            // A new UserInfor uses this class's DefaultSettingResolution. An existing one keeps
            // its resolution and tree type, and only its uid changes.
            if (blockGrid.UserInfo == null)
            {
                blockGrid.UserInfo = new UserInfor()
                {
                    uid = deviceCode,
                    treeType = treeType,
                    resolution = (int)DefaultSettingResolution,
                };
            }
            else
            {
                blockGrid.UserInfo.uid = deviceCode;
            }

            // The old URL is cleared so a stale address cannot be played while the new one is on
            // its way.
            blockGrid.UserInfo.url = string.Empty;
            GetLiveUrl(blockGrid.UserInfo.uid, (ResolutionTypeEnum)blockGrid.UserInfo.resolution, blockGrid.UserInfo.treeType, isPatrol, blockGrid.Guid);

        }

        /// <summary>
        /// Posts a media URL request. mediaType is the enum's numeric value, and encrypt is "1".
        /// The id, deviceCode, treeType and IsPatrol values go with the request; the callback reads
        /// them back after the response object at index 0. A true result only means the request was
        /// sent without throwing.
        /// </summary>
        public bool GetLiveUrl(string userDeviceCode, ResolutionTypeEnum resolution, string treeType, bool IsPatrol, string id)
        {
            try
            {

                Dictionary<string, string> PostData = new Dictionary<string, string>();

                PostData.Add("deviceCode", userDeviceCode);
                PostData.Add("mediaType", Convert.ToInt32(resolution).ToString());
                PostData.Add("encrypt", "1");
                PostData.Add("type", treeType);
                HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._ID, IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl._URL, PostData, id, userDeviceCode, treeType, IsPatrol);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取实时视频播放地址:" + ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 处理回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackMediaUrl(object pArgs)
        {
            // Needs at least the response and the block Guid. The work runs on a pool thread, and
            // a reply whose Guid no longer matches any block is ignored.
            var pArray = pArgs as object[];
            if (pArray == null || pArray.Count() < 2) return;
            Task.Run(() =>
            {
                try
                {
                    var id = pArray[1].ToString();
                    var player = Viewer.GetBlockGridByGuid(id);
                    if (player != null)
                    {
                        HandleMediaUrlResp(pArgs, player);
                    }
                }
                catch (Exception ex)
                {
                    LogHelperExtends.Error(ex);
                }
            });
        }

        /// <summary>
        /// Writes a usage log whose action code depends on the role prefix: "01" gets one code,
        /// "02" and "03" share another, and other prefixes log nothing. The player then switches
        /// its own resolution.
        /// </summary>
        public void SetResolution(IBlockGridItemSelector blockGrid)
        {
            switch (TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    TalleViaLogHelper.AddTalleViaLogByAction("0210", "实时视频_清晰度");
                    break;
                case "02":
                case "03":
                    TalleViaLogHelper.AddTalleViaLogByAction("0208", "实时视频_高清");
                    break;
                default:
                    break;
            }

            blockGrid.Player.SwitchResolution();
        }

        /// <summary>
        /// 处理媒体地址请求回调
        /// </summary>
        /// <param name="pArgs"></param>
        /// <param name="player"></param>
        /// <returns></returns>
        private bool HandleMediaUrlResp(object pArgs, IBlockGridItemSelector player)
        {
            // Reads the callback array as [response, block Guid, deviceCode, treeType, patrol
            // flag]. Indexes 1 and 3 are read but not used. CallBackMediaUrl ignores the returned
            // bool. A successful open reaches the final return false.
            try
            {
                var param = pArgs as object[];
                _ = param[1];
                var deviceCode = param[2] as string;
                _ = param[3];
                var ispatrol = Convert.ToBoolean(param[4]);
                var code = param[0] as IModelDataHandle.NetData.CloudEyes.S_GetDeviceMediaUrl;
                if (code == null)
                {
                    return false;
                }
                // A reply to a patrol request is dropped if patrol has stopped. A reply for a
                // block that was closed in the meantime is also dropped.
                if (ispatrol && !CyveNo.Live.LivePatrol.IsPlayPatroling) { return false; }
                if (player.UserInfo == null || string.IsNullOrWhiteSpace(player.UserInfo.uid))
                {
                    LogHelper.WriteLog("当前窗口已关闭，PlayInfo对象已重置CallBackMediaUrl:" + deviceCode);
                    return false;
                }

                if (!CyveNo.Live.LivePatrol.IsPlayPatroling)
                {
                    // Outside patrol, devices with fwVersion 1 also trigger an ability-and-config
                    // update request.
                    if (player.UserInfo.fwVersion == 1)
                    {
                        Dictionary<string, string> PostData = new Dictionary<string, string>();

                        PostData.Add("deviceCode", deviceCode);
                        DrareTra.Net.HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig._ID, IModelDataHandle.NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig._URL, PostData);
                    }
                }
                // The password and device type are copied before the response code is checked, so
                // they update even when the reply is an error.
                player.UserInfo.password = code.ri;
                // The reported device type is written into every device store that knows this
                // device: main, custom, my-group and shared.
                var device = CyveNo.Device.CusDeviceMgr.GetDevice(deviceCode);
                if (device != null)
                {
                    device.deviceType = code.type;
                }
                var cusDevice = CyveNo.Device.CusDeviceMgr.GetCusDevice(deviceCode);
                if (cusDevice != null)
                {
                    cusDevice.deviceType = code.type;
                }
                var groupDevice = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                if (groupDevice != null)
                {
                    groupDevice.deviceType = code.type;
                }
                var shareDevice = CyveNo.Device.ShareDeviceMgr.GetDevice(player.UserInfo?.uid);
                if (shareDevice != null)
                {
                    shareDevice.deviceType = code.type;
                }
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "0", player.UserInfo?.uid, "TvWallCtrl" });
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "0", player.UserInfo?.uid, "TvWallCtrl" });
                // Error codes are grouped. 20004, 20012 and "设备响应超时" update the player status,
                // log, and return true. 20008 and 20001 update the status only. 10002 and 10005
                // also show a network message and log the response as JSON. 20011, 20013, 20016
                // and 30040 update the status and log. Any other non-zero code returns true
                // without updating the player.
                if (code.code != 0)
                {
                    player.UserInfo.url = "";
                    var errorMsg = code.code + "#" + code.msg;
                    if (code.code == 20004 || code.code == 20012 || code.msg.Contains("设备响应超时"))
                    {
                        player.Player?.UpdateStatus(code.code, code.msg, true);
                        if (code.msg == "系统繁忙")
                        {
                            LogHelper.WriteLog(deviceCode + "系统繁忙");
                        }
                        else if (code.msg.Contains("设备响应超时"))
                        {
                            LogHelper.WriteLog(deviceCode + code.msg);
                        }
                        else
                        {
                            LogHelper.WriteLog(deviceCode + "设备离线");
                        }
                        return true;
                    }
                    //设备账号在其它地方已登录
                    else if (code.code == 20008 || code.code == 20001)
                    {
                        player.Player?.UpdateStatus(code.code, code.msg, true);
                        return false;
                    }
                    //通道已经移除，请刷新！
                    else if (code.code == 10002 || code.code == 10005)
                    {
                        player.Player?.UpdateStatus(code.code, code.msg, true);
                        CyveNo.ViewModels.NetDataCommon.ShowNetMsg(code);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(code));
                        return false;
                    }
                    else if (code.code == 20011 || code.code == 20013 || code.code == 20016 || code.code == 30040)
                    {
                        player.Player?.UpdateStatus(code.code, code.msg, true);
                        LogHelper.WriteLog("S_GetDeviceMediaUrl接口请求异常！" + JsonHelper.JsonSerializerByObj(code));
                        return false;
                    }
                    return true;
                }

                // PlayStart is reported as soon as the response code is 0, before the URL is
                // checked.
                TalleviaReport.LiveDataTargetReport(PlayerStateTypeEnum.PlayStart, player.UserInfo, true, 0, ModeFactory.CurrentMode(), 5);

                var url = string.Empty;
                if (code?.data?.url != null)
                {
                    url = code?.data?.url;
                }
                player.UserInfo.url = url;
                if (!string.IsNullOrWhiteSpace(url))
                {

                    // The URL from the response is XXTEA-encrypted with NetConfig.appsecret before
                    // it is passed to the player. The block is then announced as playing and the
                    // uid is added to the saved playing list.
                    player.Player?.OpenUrl(XXTeaHelper.Encrypt(code?.data?.url, NetConfig.appsecret));
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyDeviceTreeDevicePlaying, new[] { "0", player.UserInfo?.uid, "TvWallCtrl" });
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDevicePlaying, new[] { "0", player.UserInfo?.uid, "TvWallCtrl" });
                    CyveNo.SaveData.SaveDataPlayDevice.AddPlayingDeviceList(player.UserInfo?.uid);
                    Console.WriteLine("加密的URL：" + code?.data?.url);
                }
                else
                {
                    // A success reply with no URL leaves the block idle and does not open
                    // anything.
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("HandleMediaUrlResp Error:" + ex.Message);
                // Any exception, including a callback array shorter than five items, turns off
                // reconnect and stops the player without waiting.
                player.Player.SetReconnectTimer(false);
                player.Player.Stop(false);
                return true;
            }

            return false;
        }



        /// <summary>
        /// 焦距控制
        /// </summary>
        /// <param name="action"></param>
        public void HandleNotifyFocusControl(int action, string uid)
        {
            //只有电视墙
            bool isTvWallCtrl = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "TvWallCtrl")
                {
                    isTvWallCtrl = false;
                }
            });
            if (!isTvWallCtrl) return;
            var playInfo = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetCurrentSelectorBlockGrid();
            if (playInfo != null && playInfo.UserInfo != null)
            {
                string deviceCode = "";
                // With no uid given, the command goes to the device in the selected block. The int
                // action is cast straight to FocusControlType, and the policy is chosen from the
                // block's fwVersion and deviceSource.
                if (uid == null)
                {
                    deviceCode = playInfo.UserInfo.uid;
                }
                else
                {
                    deviceCode = uid;
                }
                DeviceControlPolicyFactory.GetPolicy(playInfo.UserInfo.fwVersion, playInfo.UserInfo.deviceSource)
                      .FocusControl((FocusControlType)action, deviceCode, playInfo.UserInfo.treeType);
            }
        }
        /// <summary>
        /// 变焦控制
        /// </summary>
        /// <param name="action"></param>
        public void HandleNotifyZoomControl(int action, string uid)
        {
            //只有电视墙
            bool isTvWallCtrl = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "TvWallCtrl")
                {
                    isTvWallCtrl = false;
                }
            });
            if (!isTvWallCtrl) return;
            var playInfo = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetCurrentSelectorBlockGrid();
            if (playInfo != null && playInfo.UserInfo != null)
            {
                string deviceCode = "";
                if (uid == null)
                {
                    deviceCode = playInfo.UserInfo.uid;
                }
                else
                {
                    deviceCode = uid;
                }
                DeviceControlPolicyFactory.GetPolicy(playInfo.UserInfo.fwVersion, playInfo.UserInfo.deviceSource)
                      .ZoomControl((ZoomControlType)action, deviceCode, playInfo.UserInfo.treeType);
            }
        }
        /// <summary>
        /// Same page gate as focus and zoom, but the command always targets the selected block's
        /// device. The block's pan-tilt speed and firmware details are passed along with it.
        /// </summary>
        private void HandleNotifyDeviceControl(int action)
        {
            //只有电视墙
            bool isTvWallCtrl = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
                if (commonBase != null && commonBase.CurrentPage != "TvWallCtrl")
                {
                    isTvWallCtrl = false;
                }
            });
            if (!isTvWallCtrl) return;
            var playInfo = MultiTvWallManager<IBlockGridItemSelector>.Instance.GetCurrentSelectorBlockGrid();
            if (playInfo != null && playInfo.UserInfo != null)
            {
                DeviceControlPolicyFactory.GetPolicy(playInfo.UserInfo.fwVersion, playInfo.UserInfo.deviceSource)
                    .DeviceControl((DeviceControlType)action, playInfo.UserInfo.uid, playInfo.UserInfo.treeType, playInfo.UserInfo.YunTaiSpeed, playInfo.UserInfo.fwVersion, playInfo.UserInfo.deviceSource);
            }
        }

        /// <summary>
        /// 处理刷新查看当前窗口获取实时视频
        /// </summary>
        /// <param name="pArg"></param>
        public void HandleNotifyLiveToPlayDevice(object pArg)
        {
            // While patrolling, requests are ignored unless PatrolOrigin is 1. A null payload ends
            // up in the same log-and-return path as a missing device item.
            var livePlayData = pArg as LivePlayData;

            if (LivePatrol.IsPlayPatroling && LivePatrol.PatrolOrigin != 1) return;
            var deviceItem = livePlayData?.deviceItem;
            if (deviceItem == null)
            {
                LogHelper.WriteLog("Error:轮巡播放信息为空");
                return;
            }
            var squaredIndex = deviceItem.blockIndex = livePlayData.squaredIndex;
            int playCode = livePlayData.playCode;
            UserInfor user = LivePlayHelper.GetInstance().InitPlayInfo(deviceItem);
            Console.WriteLine("轮询播放====================：" + user.currentDevice);
            // Only playCode 1 opens the device. HandleOpenDevice is async void, so this method
            // returns at once. -1, 0 and any other code do nothing.
            switch (playCode)
            {
                case -1:
                case 0:
                    break;
                case 1: HandleOpenDevice(user, squaredIndex); break;
            }
        }

        /// <summary>
        /// 初始化播放数据
        /// </summary>
        /// <param name="item"></param>
        private UserInfor SetUserInfo(CameraItemVM item, bool isPlayDevicePatrol)
        {
            // Builds play info from a tree item. In patrol mode all three control permissions are
            // forced to false; otherwise each is checked for this device. deviceBind is
            // SourceTypeFlag converted to an int, or 0 when the flag is null.
            return new UserInfor()
            {
                uid = item.id,
                onlineStatus = item.onlineStatus,
                currentDevice = item.DisplayName,
                resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution,
                isPatrol = isPlayDevicePatrol,
                deviceControlStatus = isPlayDevicePatrol!= true ? DeviceTreeFunction.CanPtzControlNew(item.id, item.treeType):false,
                focusControlStatus = isPlayDevicePatrol != true ? DeviceTreeFunction.CanFocusControlNew(item.id, item.treeType) : false,
                zoomControlStatus = isPlayDevicePatrol != true ? DeviceTreeFunction.CanZoomControlNew(item.id, item.treeType) : false,
                treeType = item.treeType,
                deviceSource = item.deviceSource.ToString() ?? "",
                fwVersion = item.fwVersion,
                deviceBind = item.SourceTypeFlag != null ? Convert.ToInt32(item.SourceTypeFlag) : 0,
                isDisable = item.videoIsDisable

            };
        }
    }
}
