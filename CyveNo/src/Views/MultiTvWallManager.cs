/*
 * Keeps one shared registry per block type of the TV-wall grid blocks, and answers queries over
 * it: which blocks are visible, selected, live, grouped by window or by decoder and channel.
 * Blocks enter through Add, leave only through Clear, and keep list order, which decides which
 * block every FirstOrDefault lookup picks. Selection, stopping and decoder lifecycle calls
 * (disconnect, delete, reconnect) fan out from here to the matching blocks and their players. A
 * background wait flips a completion flag once the expected number of blocks has been added, and
 * decoder reconnection recovery waits on that flag before re-syncing windows. Selection and
 * pre-use picking are serialized on a static lock, and recoveries run one at a time through a
 * semaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Utilities;
using CyveNo.Function;
using CyveNo.Live;
using CyveNo.Views;
using CyveNo.Views.DecodingOnWall;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Event;

namespace CyveNo.Views
{
    public class MultiTvWallManager<T> where T : class, IBlockGridItemSelector
    {
        /// <summary>
        /// Static, so each closed generic type has its own lock, shared by selection and pre-use
        /// picking but not by the stop handler.
        /// </summary>
        private static readonly object Loc = new object();
        /// <summary>
        /// False after Clear and until CheckedBlockLoadCompleted sees enough blocks;
        /// OnDecoderConnectedRecovery polls it before touching any block.
        /// </summary>
        private bool _isCompleted;

        /// <summary>
        /// Runs once per closed type T, after the Instance initializer, so Instance is already
        /// built when the listener is registered.
        /// </summary>
        static MultiTvWallManager()
        {
            Console.WriteLine("MultiTvWallManager<T> where T : class, IBlockGridItemSelector");
            EventMgr.AddListener(EventId.UpdateDeviceBackground, Instance.OnUpdateDeviceBackground);
        }

        public static MultiTvWallManager<T> Instance { get; } = new MultiTvWallManager<T>();
        public event Action<T> OnBlockGridItemSeletorChanged;

        /// <summary>
        /// Order matters: lookups return the first match in this list, and Swap reorders it.
        /// </summary>
        private readonly List<T> _itemSelectors = new List<T>();
        /// <summary>
        /// Count of one, so at most one decoder recovery is pending or running at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        /// <summary>
        /// The stop handler is hooked before the block is stored; Clear unhooks it again for blocks
        /// whose player is still set.
        /// </summary>
        public void Add(T item)
        {
            item.Player.OnStopped += Player_OnStopped;
            _itemSelectors.Add(item);
        }

        /// <summary>
        /// Releases the device form's ability once no block on the same decoder is still living.
        /// The sender is cast to the selector interface, so a player that is not itself a block
        /// triggers nothing.
        /// </summary>
        private void Player_OnStopped(IDecoderPlayer obj)
        {
            IBlockGridItemSelector itemBlock = obj as IBlockGridItemSelector;
            if (itemBlock != null)
            {
                lock (this)
                {
                    if (_itemSelectors.Where(item => item.DecoderId == itemBlock.DecoderId && item.IsLiving).ToList().Count == 0)
                    {
                        TvManagerRemoteService.Instance.ReleaseAbility(itemBlock.DeviceFormItem);
                    }
                }
            }
        }

        public void Clear()
        {
            foreach (T b in _itemSelectors)
            {
                if (b.Player != null)
                {
                    b.Player.OnStopped -= Player_OnStopped;
                }
            }
            _itemSelectors.Clear();
            // Resetting the flag makes later recoveries wait until CheckedBlockLoadCompleted runs
            // again for the new set of blocks.
            _isCompleted = false;
        }

        /// <summary>
        /// Distinct window ids, in the order each first appears in the list.
        /// </summary>
        public List<int> GetAllWinId()
        {
            return _itemSelectors.GroupBy(obj => obj.WinId).Select(g => g.Key).ToList();
        }

        /// <summary>
        /// A block counts only if it passes four checks: channel available, visible, decoder online
        /// and device form holding ability.
        /// </summary>
        public int AvailableBlockCount()
        {
            IEnumerable<T> availableBlocks = _itemSelectors.Where(obj => obj.IsChannelAvailable && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true && obj.DeviceFormItem?.HasAbility == true);
            if (availableBlocks == null) return 0;
            return availableBlocks.Count();
        }

        /// <summary>
        /// Counts decoder-and-channel groups whose first block's device form has ability; each
        /// group counts once, however many blocks it holds. Both null branches lead to a result of
        /// 0.
        /// </summary>
        public int HasAbilityCount()
        {
            List<List<T>> decoderGroups = BlockSplitByDecoder();
            int? a, e;
            if (decoderGroups == null)
            {
                a = default(int?);
                e = a;
            }
            else
            {
                IEnumerable<List<T>> abilityGroups = decoderGroups.Where(obj => obj[0]?.DeviceFormItem?.HasAbility == true);
                if (abilityGroups == null)
                {
                    a = default(int?);
                    e = a;
                }
                else
                {
                    e = new int?(abilityGroups.Count());
                }
            }
            a = e;
            return a.GetValueOrDefault();
        }

        /// <summary>
        /// Returns a new list each call, empty when no block has that window id, so callers may
        /// modify it freely.
        /// </summary>
        public List<T> GetBlockByWinId(int winId)
        {
            return _itemSelectors.GroupBy(obj => obj.WinId).FirstOrDefault(p => p.Key == winId)?.ToList() ?? new List<T>();
        }

        public int GetSquaredNumByWinId(int winId)
        {
            return GetBlockByWinId(winId).Count();
        }

        /// <summary>
        /// Same four checks as AvailableBlockCount, applied only to the blocks of one window.
        /// </summary>
        public int AvailableBlockCountByWinId(int winId)
        {
            IEnumerable<T> availableBlocks = GetBlockByWinId(winId).Where(obj => obj.IsChannelAvailable && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true && obj.DeviceFormItem?.HasAbility == true);
            if (availableBlocks == null) return 0;
            return availableBlocks.Count();
        }

        /// <summary>
        /// Unlike AvailableBlockCount, ability is not checked here. Groups are keyed by the decoder
        /// id followed directly by the channel text, e.g. decoder 12 and channel "3" give the key
        /// "123".
        /// </summary>
        public List<List<T>> BlockSplitByDecoder()
        {
            IEnumerable<T> availableBlocks = _itemSelectors.Where(obj => obj.IsChannelAvailable && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true);
            if (availableBlocks == null) return null;
            return availableBlocks.GroupBy(obj => obj.DecoderId.ToString() + obj.Channel).Select(x => x.ToList()).ToList();
        }

        /// <summary>
        /// Leaves only the given block selected (it is not set selected here), refreshes its PTZ,
        /// focus, zoom and speed permissions, then shows at most one side control bar. The changed
        /// event fires even when the block or its user info is null.
        /// </summary>
        public void OnSelected(T blockGrid)
        {
            // ToList takes a snapshot before the IsSelected setters run, so changes made by those
            // setters do not disturb the enumeration.
            foreach (T g in _itemSelectors.Where(obj => obj.IsSelected && !ReferenceEquals(obj, blockGrid)).ToList())
            {
                g.IsSelected = false;
            }

            if (blockGrid != null && blockGrid.UserInfo != null)
            {
                blockGrid.UserInfo.deviceControlStatus = DeviceTreeFunction.CanPtzControlNew(blockGrid.UserInfo.uid, blockGrid.UserInfo.treeType);
                blockGrid.UserInfo.focusControlStatus = DeviceTreeFunction.CanFocusControlNew(blockGrid.UserInfo.uid, blockGrid.UserInfo.treeType);
                blockGrid.UserInfo.zoomControlStatus = DeviceTreeFunction.CanZoomControlNew(blockGrid.UserInfo.uid, blockGrid.UserInfo.treeType);
                blockGrid.UserInfo.IsSupportYuntaiSpeed = DeviceTreeFunction.CanSpeedControlNew(blockGrid.UserInfo.uid, blockGrid.UserInfo.treeType, blockGrid.UserInfo.deviceSource);

                EventMgr.TriggerEvent(EventId.NotifyYuntaiDeviceNameChanged, blockGrid.UserInfo?.currentDevice, false);
                EventMgr.TriggerEvent(EventId.NotifyCameraPanDataContextChanged, blockGrid.UserInfo, false);

                // Pan plus zoom or focus: the combined zoom/PTZ bar may be shown and the other two
                // bars hidden. For example, pan allowed, zoom not, focus allowed takes this
                // branch.
                if (blockGrid.UserInfo.deviceControlStatus && (blockGrid.UserInfo.zoomControlStatus || blockGrid.UserInfo.focusControlStatus))
                {
                    if (blockGrid.UserInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true, false);
                    }
                    // The bar is only switched on if one of the three control panels is already
                    // open, so selecting a block never opens a closed panel.
                    if (Views.LeftDevicesTreeViews.Widgets.ZoomAndPtzCtrl.Instance().IsShow || Views.LeftDevicesTreeViews.CameraPanCtrl.Instance().IsShow || Views.LeftDevicesTreeViews.FocusZoomPanCtrl.Instance().IsShow)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, true, false);
                    }
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false, false);
                }
                else if (blockGrid.UserInfo.deviceControlStatus)
                {
                    if (blockGrid.UserInfo.IsSupportYuntaiSpeed)
                    {
                        EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, true, false);
                    }
                    if (Views.LeftDevicesTreeViews.Widgets.ZoomAndPtzCtrl.Instance().IsShow || Views.LeftDevicesTreeViews.CameraPanCtrl.Instance().IsShow || Views.LeftDevicesTreeViews.FocusZoomPanCtrl.Instance().IsShow)
                    {
                        EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, true, false);
                    }
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false, false);
                    EventMgr.TriggerEvent(EventId.LeftFocusZoomPanBarSwitchShow, false, false);
                }
                else if (blockGrid.UserInfo.zoomControlStatus || blockGrid.UserInfo.focusControlStatus)
                {
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSpeedSwitchShow, false, false);
                    EventMgr.TriggerEvent(EventId.LeftZoomAndPtzBarSwitchShow, false, false);
                    EventMgr.TriggerEvent(EventId.LeftCameraPanBarSwitchShow, false, false);
                }
            }

            OnBlockGridItemSeletorChanged?.Invoke(blockGrid);
        }

        /// <summary>
        /// True once any visible block has a decoder, a device form with both decoder and channel
        /// set, and a non-blank channel.
        /// </summary>
        public bool IsDecoderConfig()
        {
            return _itemSelectors.FirstOrDefault(obj => (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem != null && obj.DeviceFormItem?.DecoderItem != null && obj.DeviceFormItem?.channel != null && !string.IsNullOrWhiteSpace(obj.Channel)) != null;
        }

        public bool IsAvailableDecoder()
        {
            return _itemSelectors.FirstOrDefault(obj => (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true && obj.DeviceFormItem?.DecoderItem?.IsOnline == true) != null;
        }

        /// <summary>
        /// Picks a block for new playback in three tiers: first a free usable block, then the
        /// selected block, then a block already pre-used. For example, with all blocks pre-used and
        /// none selected, the third tier returns the first available block on an online decoder,
        /// which is reused. The result is marked pre-used inside the lock so two callers do not get
        /// the same free block.
        /// </summary>
        public T GetNextNotBlockGrid()
        {
            lock (Loc)
            {
                T item = _itemSelectors.FirstOrDefault(obj => obj.IsChannelAvailable && !obj.IsPreUsed && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true && obj.DeviceFormItem?.DecoderItem?.IsOnline == true);
                if (item == null)
                {
                    // The second and third tiers skip the visibility and device-form decoder
                    // checks of the first tier.
                    item = _itemSelectors.FirstOrDefault(obj => obj.IsChannelAvailable && obj.IsSelected && (obj.DecoderItem?.IsOnline ?? false));
                    if (item == null)
                    {
                        item = _itemSelectors.FirstOrDefault(obj => obj.IsChannelAvailable && obj.DecoderItem?.IsOnline == true && obj.IsPreUsed);
                    }
                }
                if (item != null)
                {
                    item.IsPreUsed = true;
                }
                return item;
            }
        }

        /// <summary>
        /// Same three-tier choice as GetNextNotBlockGrid, restricted to the blocks of one window.
        /// </summary>
        public T GetNextNotBlockGridByWinId(int winId)
        {
            lock (Loc)
            {
                List<T> winItems = GetBlockByWinId(winId);
                T item = winItems.FirstOrDefault(obj => obj.IsChannelAvailable && !obj.IsPreUsed && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true && obj.DeviceFormItem?.DecoderItem?.IsOnline == true);
                if (item == null)
                {
                    item = winItems.FirstOrDefault(obj => obj.IsChannelAvailable && obj.IsSelected && (obj.DecoderItem?.IsOnline ?? false));
                    if (item == null)
                    {
                        item = winItems.FirstOrDefault(obj => obj.IsChannelAvailable && obj.DecoderItem?.IsOnline == true && obj.IsPreUsed);
                    }
                }
                if (item != null)
                {
                    item.IsPreUsed = true;
                }
                return item;
            }
        }

        /// <summary>
        /// Exchanges two blocks' list positions, which changes which one the first-match lookups
        /// reach first; IndexOf finds each block by equality.
        /// </summary>
        public void Swap(T fromElement, T toElement)
        {
            int fromIndex = _itemSelectors.IndexOf(fromElement);
            int toIndex = _itemSelectors.IndexOf(toElement);
            T fromItem = _itemSelectors[fromIndex];
            T toItem = _itemSelectors[toIndex];
            _itemSelectors[fromIndex] = toItem;
            _itemSelectors[toIndex] = fromItem;
        }

        /// <summary>
        /// Checked once without the lock to skip the common case, then again under it so two
        /// callers cannot both select a block.
        /// </summary>
        public void SelectFirst()
        {
            if (_itemSelectors.Count > 0 && !_itemSelectors.Any(obj => obj.IsSelected))
            {
                lock (Loc)
                {
                    if (!_itemSelectors.Any(obj => obj.IsSelected))
                    {
                        T firstBlock = _itemSelectors.FirstOrDefault();
                        if (firstBlock != null)
                        {
                            firstBlock.IsSelected = true;
                            OnBlockGridItemSeletorChanged?.Invoke(firstBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Differs from GetCurrentBlockGrid only by marking the found block pre-used, which adds it
        /// to GetAllLivingBlockGrids.
        /// </summary>
        public T GetCurrentSelectorBlockGrid()
        {
            T selectedBlock = _itemSelectors.FirstOrDefault(obj => obj.IsSelected && (obj as IBlockGridItem)?.Visible == true);
            if (selectedBlock != null)
            {
                selectedBlock.IsPreUsed = true;
            }
            return selectedBlock;
        }

        public T GetCurrentBlockGrid()
        {
            return _itemSelectors.FirstOrDefault(obj => obj.IsSelected && (obj as IBlockGridItem)?.Visible == true);
        }

        /// <summary>
        /// Polls every 20 ms until at least count blocks have been added, then sets the flag
        /// recovery waits on. It does not time out, so a count never reached keeps the loop
        /// running.
        /// </summary>
        public Task CheckedBlockLoadCompleted(int count)
        {
            return Task.Run(async () =>
            {
                while (_itemSelectors.Count < count)
                {
                    await Task.Delay(20);
                }
                _isCompleted = true;
            });
        }

        public T GetBlockGridByGuid(string guid)
        {
            if (string.IsNullOrWhiteSpace(guid)) return null;
            return _itemSelectors.FirstOrDefault(obj => obj.Guid == guid);
        }

        /// <summary>
        /// A block matches only if decoder number, channel and the block's own Id all match; a
        /// block not implementing the grid item interface never matches.
        /// </summary>
        public T GetBlockGridDecoder(string identify, string channel, int squareNum)
        {
            if (string.IsNullOrWhiteSpace(identify) || string.IsNullOrWhiteSpace(channel) || squareNum < 0) return null;
            return _itemSelectors.FirstOrDefault(obj =>
            {
                if (obj.DecoderItem?.deviceNumber == identify && obj.Channel == channel)
                {
                    IBlockGridItem block = obj as IBlockGridItem;
                    if (block == null) return false;
                    return block.Id == squareNum;
                }
                return false;
            });
        }

        /// <summary>
        /// Channels is tested with string Contains, so a block channel matches any substring, e.g.
        /// "1" matches within "1,2". Blank number or channel list returns null, not an empty list.
        /// </summary>
        public List<T> GetBlockGridDecoders(DecoderItem decoderItem)
        {
            if (string.IsNullOrWhiteSpace(decoderItem.deviceNumber) || string.IsNullOrWhiteSpace(decoderItem.Channels)) return null;
            return _itemSelectors.Where(obj => obj.DecoderItem?.deviceNumber == decoderItem.deviceNumber && decoderItem.Channels.Contains(obj.Channel)).ToList();
        }

        /// <summary>
        /// All visible blocks sharing the selected block's decoder and channel, including the
        /// selected one; empty when nothing visible is selected.
        /// </summary>
        public List<T> GetCurrentSelectorAllBlockGrids()
        {
            T blockGrid = _itemSelectors.FirstOrDefault(obj => obj.IsSelected && (obj as IBlockGridItem)?.Visible == true);
            if (blockGrid != null)
            {
                return _itemSelectors.Where(obj => obj.DecoderId == blockGrid.DecoderId && obj.Channel == blockGrid.Channel && (obj as IBlockGridItem)?.Visible == true).ToList();
            }
            return new List<T>();
        }

        /// <summary>
        /// Only sets the match as selected; other blocks keep their selection and no change event
        /// fires.
        /// </summary>
        public void setCurrentSelectorBlockGrids(int decoderId, int id)
        {
            T matchingBlock = _itemSelectors.FirstOrDefault(obj => obj.WinId == id && obj.DecoderId == decoderId);
            if (matchingBlock != null)
            {
                matchingBlock.IsSelected = true;
            }
        }

        /// <summary>
        /// Every block on the same decoder and channel gets the same flag: true when any of them is
        /// living or pre-used.
        /// </summary>
        public void NotifyClosed(T block)
        {
            List<T> sameChannelBlocks = _itemSelectors.Where(obj => obj.DecoderItem == block.DecoderItem && obj.Channel == block.Channel).ToList();
            List<T> livingItems = sameChannelBlocks?.Where(obj => obj.IsLiving || obj.IsPreUsed).ToList();
            foreach (T m in sameChannelBlocks)
            {
                m.CanCloseWindow(livingItems != null && livingItems.Any());
            }
        }

        /// <summary>
        /// Pre-used is the test here, not IsLiving, so blocks picked for playback but not yet
        /// started are included.
        /// </summary>
        public List<T> GetAllLivingBlockGrids()
        {
            return _itemSelectors.Where(obj => obj.IsPreUsed && (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true).ToList();
        }

        public List<T> GetAllVisibleBlockGrids()
        {
            return _itemSelectors.Where(obj => (obj as IBlockGridItem)?.Visible == true).ToList();
        }

        public List<T> GetAllPatrolBlockGrids()
        {
            return _itemSelectors.Where(obj => (obj as IBlockGridItem)?.Visible == true && obj.DecoderItem?.IsOnline == true).ToList();
        }

        public void StopAllLivingBlock()
        {
            foreach (T b in GetAllLivingBlockGrids())
            {
                b.Player.Stop(false);
            }
        }

        /// <summary>
        /// Every block receives the deletion, visible or not; each block decides whether the
        /// decoder concerns it.
        /// </summary>
        public void OnDecoderDeleted(DecoderItem decoder)
        {
            foreach (T b in _itemSelectors)
            {
                b.DeleteDecoder(decoder);
            }
        }

        public void OnDecoderDisconnected(DecoderItem decoder)
        {
            // The patrol finish event is raised only while the wall page is shown and only for
            // patrol types 0 and 2. The MainWindow cast assumes the main window is a RalleRel.
            CommonBase commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;
            if (commonBase != null && commonBase.CurrentPage == "TvWallCtrl")
            {
                if (LivePatrol.PatrolType == (int)PatrolType.OneWindow)
                {
                    EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToFinish, null, false);
                }
                else if (LivePatrol.PatrolType == (int)PatrolType.MultiWindow)
                {
                    EventMgr.TriggerEvent(EventId.NotifyPatrolReadyToFinish, null, false);
                }
            }
            // Runs after the patrol check, so the patrol event is raised even when no block uses
            // this decoder.
            List<T> decoderBlocks = _itemSelectors.Where(obj => obj.DecoderItem == decoder).ToList();
            if (decoderBlocks.Count == 0) return;
            foreach (T g in decoderBlocks)
            {
                g.OnDecoderDisConnected();
            }
        }

        /// <summary>
        /// Returns once the semaphore is acquired; the recovery work runs on a background task that
        /// is not awaited, and its finally block releases the semaphore. So a second call waits
        /// until the first recovery has finished, not merely started.
        /// </summary>
        public async Task OnDecoderConnectedRecovery(DecoderItem decoder)
        {
            await _semaphoreSlim.WaitAsync();
            Task.Run(async () =>
            {
                try
                {
                    // Waits until the block set is complete, so recovery does not act on a partly
                    // loaded wall.
                    while (!_isCompleted)
                    {
                        await Task.Delay(20);
                    }
                    List<T> itemList = _itemSelectors.Where(obj => obj.DecoderItem == decoder).ToList();
                    if (itemList.Count == 0) return;

                    DecoderController decoderController = new DecoderController();
                    // One square-layout sync per window: e.g. two windows of four blocks give two
                    // ChangeSquare calls, then eight reconnect calls at least 100 ms apart.
                    List<IGrouping<int, T>> groups = itemList.GroupBy(obj => obj.WinId).ToList();
                    foreach (var group in groups)
                    {
                        List<T> items = group.ToList();
                        T first = items.FirstOrDefault();
                        // The first block of a window supplies channel and square count; if it
                        // lacks either, the layout sync is skipped but its blocks are still
                        // reconnected.
                        if (first != null && !string.IsNullOrWhiteSpace(first.Channel) && first.DeviceFormItem != null)
                        {
                            try
                            {
                                LogHelper.WriteLog(decoder.DecoderName + " 重连，同步宫格", LogType.Info, "", "");
                                decoderController.ChangeSquare(decoder, first.Channel, first.DeviceFormItem.squareCount);
                                EventMgr.TriggerEvent(EventId.NotifyWallZoomRecovery, first.DeviceFormItem, false);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                        }
                        foreach (T item in items)
                        {
                            await Task.Delay(100);
                            item.DecoderConnected();
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
                finally
                {
                    _semaphoreSlim.Release();
                }
            });
        }

        /// <summary>
        /// A block is stopped through its own player interface. Ability is kept while patrol
        /// playback runs, unlike StopBlockByWinId and StopDecoder, which release it
        /// unconditionally.
        /// </summary>
        public void StopAll(bool isPatrol = false)
        {
            foreach (T b in GetAllVisibleBlockGrids())
            {
                IDecoderPlayer player = b as IDecoderPlayer;
                if (player != null)
                {
                    player.Stop(isPatrol);
                }
                if (b.DeviceFormItem?.HasAbility == true && !LivePatrol.IsPlayPatroling)
                {
                    TvManagerRemoteService.Instance.ReleaseAbility(b.DeviceFormItem);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the helper. A winId of -1 flags every visible block; any
        /// other value flags all blocks of that window, visible or not.
        /// </summary>
        public void SetAllPatrol(int winId = -1, bool isPatrol = false)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置电视墙窗口的轮巡状态", delegate
            {
                if (winId == -1)
                {
                    foreach (T p in GetAllVisibleBlockGrids())
                    {
                        p.IsPlayPatroling = isPatrol;
                    }
                    return;
                }
                foreach (T p in GetBlockByWinId(winId))
                {
                    p.IsPlayPatroling = isPatrol;
                }
                return;
            });
        }

        public List<T> getAllPatrol()
        {
            return _itemSelectors.Where(obj => obj.IsPlayPatroling).ToList();
        }

        public void StopBlockByWinId(int winId, bool isPatrol = false)
        {
            foreach (T b in GetBlockByWinId(winId))
            {
                IDecoderPlayer player = b as IDecoderPlayer;
                if (player != null)
                {
                    player.Stop(isPatrol);
                }
                if (b.DeviceFormItem?.HasAbility == true)
                {
                    TvManagerRemoteService.Instance.ReleaseAbility(b.DeviceFormItem);
                }
            }
        }

        public void StopDecoder(DecoderItem item)
        {
            foreach (T b in GetAllVisibleBlockGrids().Where(obj => obj.DecoderItem == item))
            {
                IDecoderPlayer player = b as IDecoderPlayer;
                if (player != null)
                {
                    player.Stop(false);
                }
                if (b.DeviceFormItem?.HasAbility == true)
                {
                    TvManagerRemoteService.Instance.ReleaseAbility(b.DeviceFormItem);
                }
            }
        }

        /// <summary>
        /// Acts synchronously and returns an already completed task; infoSquareNum is not used.
        /// </summary>
        public Task RecoveryWindow(DecoderItem decoder, string infoOutput, int infoSquareNum)
        {
            foreach (T c in _itemSelectors.Where(obj => obj.DecoderItem == decoder && obj.Channel == infoOutput))
            {
                c.OnRecoveryWindow();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Expects an object array of exactly two items, a user id and a background value, and
        /// updates matching living blocks on the UI thread. The blocks come from the
        /// IBlockGridItemSelector instance whatever T is, and the length check throws inside the
        /// dispatcher call.
        /// </summary>
        private void OnUpdateDeviceBackground(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                object[] args = obj as object[];
                if (2 != args.Length)
                {
                    throw new ArgumentException("OnUpdateDeviceBackground 参数异常!");
                }
                foreach (IBlockGridItemSelector c in MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids())
                {
                    if (c.UserInfo != null && c.UserInfo.uid == args[0].ToString())
                    {
                        c.UpdateBackground(args[1].ToString());
                    }
                }
            });
        }
    }
}
