/*
 * Holds the list of tv walls bound to the view, along with the selected wall. The list is loaded
 * from TvWallService on a background task and applied on the UI thread. Changing the selection
 * turns the old wall off (stops live blocks, releases devices, stops its decoders) and turns the
 * new one on (reapplies grid sizes, stores its in-use state). Add, update and delete events from
 * TvWallService keep the list and the selection in step, and a decoder deletion reloads the whole
 * list. Callers can await IniTask or IniData to wait for the latest load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// 电视墙管理器
    /// </summary>
    public class TvWallManage : ViewModelBase
    {
        /// <summary>
        /// 电视墙改变
        /// </summary>
        public event Action<TvWallTreeItem> OnTvWallTreeItemChanged;

        /// <summary>
        /// 首次加载电视墙的回调
        /// </summary>
        public event Action<TvWallTreeItem> OnFisrtLoadTvWall;
        /// <summary>
        /// Built on first use; the constructor subscribes to the service events and starts the
        /// first load.
        /// </summary>
        public static TvWallManage Instance { get; } = new TvWallManage();
        private readonly TvWallService _service = TvWallService.Instance;
        private readonly DecoderService _decoderService = DecoderService.Instance;
        private readonly DeviceFormService _deviceFormService = DeviceFormService.Instance;
        /// <summary>
        /// Set to false after the first load that finds a wall, so OnFisrtLoadTvWall fires at most
        /// once.
        /// </summary>
        private bool isFirstLoadTvWall = true;
        private Task _initDatasTask;
        public TvWallTreeItem _TvWallTreeSelectItem;
        /// <summary>
        /// Refers to the most recent load; ReloadData and decoder deletion replace it with a new
        /// task.
        /// </summary>
        public Task IniTask { get { return _initDatasTask; } }
        public ObservableCollection<TvWallTreeItem> _TvWallTreeItems = new ObservableCollection<TvWallTreeItem>();

        private TvWallManage()
        {       
            _service.OnAddCompleted += _service_OnAddCompleted;
            _service.OnDeleteCompleted += _service_OnDeleteCompleted;
            _service.OnUpdateCompleted += _service_OnUpdateCompleted;

            CreateTask();
        }

        private void _service_OnUpdateCompleted(TvWallTreeItem obj)
        {
            // Only the local variable is replaced, so OnWallOn below works on the updated object;
            // the collection entry itself is not changed.
            var item = TvWallTreeItems.FirstOrDefault(tvWall => tvWall.TvId == obj.TvId);
            item = obj;
            // Only an update to the selected wall turns it off and back on; the selection field
            // keeps its old reference.
            if (TvWallTreeSelectItem != null && obj.TvId == TvWallTreeSelectItem.TvId)
            {
                OnWallOff(_TvWallTreeSelectItem);
                OnWallOn(item);
            }
        }

        private void _service_OnDeleteCompleted(TvWallTreeItem obj, List<TvWallTreeItem> sourItems)
        {
            var wasSelected = TvWallTreeSelectItem != null && obj.TvId == TvWallTreeSelectItem.TvId;
            if (wasSelected)
            {
                OnWallOff(obj);
            }

            var oldCount = TvWallTreeItems.Count;
            TvWallTreeItems.Remove(obj);
            // If obj is not the stored instance, Remove leaves the count unchanged, so the item
            // with the same TvId is removed instead.
            if (oldCount == TvWallTreeItems.Count && oldCount !=0)
            {
                var sameIdItem = TvWallTreeItems.FirstOrDefault(item => item.TvId == obj.TvId);
                TvWallTreeItems.Remove(sameIdItem);
            }

            if (TvWallTreeItems.Count > 0 )
            {
                // Example: with three walls, deleting the selected one selects the first remaining
                // wall through the setter, which may ask for confirmation while blocks are live.
                if (wasSelected || TvWallTreeSelectItem == null)
                {
                    TvWallTreeSelectItem = TvWallTreeItems.First();
                }
            }
            else
            {
                TvWallTreeSelectItem = null;
            }
            
        }

        private void _service_OnAddCompleted(TvWallTreeItem obj)
        {
            TvWallTreeItems.Add(obj);
        }

        private void CreateTask()
        {
            _initDatasTask = Task.Run(async () =>
            {
                var tvWallItems = await _service.GetTvWallItemsAsync();
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载电视墙列表", () =>
                {
                    // Replaces the whole collection, so the setter raises a property change and
                    // the bound views rebind.
                    TvWallTreeItems = new ObservableCollection<TvWallTreeItem>(tvWallItems);
                    if (TvWallTreeItems.Count > 0)
                    {
                        // Prefers the wall marked IsUsing and falls back to the first; the setter
                        // turns the chosen wall on.
                        TvWallTreeSelectItem = TvWallTreeItems.FirstOrDefault(obj => obj.IsUsing) ?? TvWallTreeItems.First();
                        if (isFirstLoadTvWall && TvWallTreeSelectItem!=null)
                        {
                            isFirstLoadTvWall = false;
                            OnFisrtLoadTvWall?.Invoke(TvWallTreeSelectItem);
                        }
                    }
                });

                // Unsubscribing before subscribing keeps a single subscription however many times
                // CreateTask runs.
                _decoderService.OnDecoderItemsDeleted -= Instance_OnDecoderItemDeleted;
                _decoderService.OnDecoderItemsDeleted += Instance_OnDecoderItemDeleted;
            });


        }

        private async void Instance_OnDecoderItemDeleted(List<DecoderItem> decoderItems)
        {
            // Any decoder deletion reloads the full list; the new task is not awaited.
            CreateTask();
        }

        /// <summary>
        /// 显示所有电视墙
        /// </summary>
        /// <returns></returns>
        public async Task ReloadData()
        {
            // Starts a new load and waits for it, whereas IniData waits for whichever load is
            // current.
            CreateTask();
            await _initDatasTask;
        }

        public async Task IniData()
        {
            await _initDatasTask;
        }

        /// <summary>
        /// 当前视图绑定的集合
        /// </summary>
        public ObservableCollection<TvWallTreeItem> TvWallTreeItems
        {
            get
            {
                return _TvWallTreeItems;
            }
            set
            {
                _TvWallTreeItems = value;
                OnPropertyChanged(() => TvWallTreeItems);
            }
        }

        /// <summary>
        /// Reads the same field as TvWallTreeSelectItem, without any setter side effects.
        /// </summary>
        public TvWallTreeItem CurrentSelectItem {
            get
            {
                return _TvWallTreeSelectItem;
            }
        }
        public TvWallTreeItem TvWallTreeSelectItem
        {
            get
            {
                return _TvWallTreeSelectItem;
            }
            set
            {
                // Assigning the current wall again does nothing, so it neither prompts nor
                // restarts the wall.
                if (_TvWallTreeSelectItem == value) return;

                // While any block grid is live, the user must confirm; cancelling leaves the
                // selection unchanged and returns.
                if (MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids().Count>0)
                {    
                    var confirmed = MessageBox_Ext.Show("当前电视墙正在播放中，更换电视墙将中止当前的电视墙设备播放", "更换电视墙", MessageBox_ExtButton.OKCancel);
                    if (confirmed == false)
                    {
                        return;
                    }
                }
                // The old wall is turned off before the field changes, so OnWallOff receives the
                // previous item; either side may be null.
                OnWallOff(_TvWallTreeSelectItem);
                if (value != null)
                {
                    value.IsUsing = true;
                }
                OnWallOn(value);
                _TvWallTreeSelectItem = value;
                OnPropertyChanged(() => TvWallTreeSelectItem);
                OnTvWallTreeItemChanged?.Invoke(value);

            }
        }

        /// <summary>
        /// 电视墙选中
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        private void OnWallOn(TvWallTreeItem tvWallTreeItem)
        {
            if (tvWallTreeItem == null) return;

            var decoderController = new DecoderController();
            foreach (var deviceFormItem in tvWallTreeItem.DeviceFormItems)
            {
                var decoder = tvWallTreeItem.DecoderItems.FirstOrDefault(obj => obj.DecoderId == deviceFormItem.DecoderId);

                //宫格信息需要保存以免后续批量挂接时获取不到通道
                if (decoder != null)
                {
                    // The grid size of each device form goes to the decoder with the same
                    // DecoderId; forms without a matching decoder are skipped.
                    decoderController.ChangeSquare(decoder, deviceFormItem.channel, deviceFormItem.squareCount);
                }
            }

            // The in-use state is stored in the background; a failure is only logged.
            Task.Run(() =>
            {
                try
                {
                    TvWallService.Instance.UpdateTvWallUsing(tvWallTreeItem);
                }
                catch (Exception e)
                {
                    DrareTra.Helpers.LogHelper.WriteLog("更新电视墙使用状态异常：" + e.Message, DrareTra.Helpers.LogType.Error);
                }
            });
        }

        /// <summary>
        /// 取消当前电视墙
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        private void OnWallOff(TvWallTreeItem tvWallTreeItem)
        {
            if (tvWallTreeItem == null || tvWallTreeItem == null) return;
            
            var decoderController = new DecoderController();
            // Stops every live block, not only those of this wall.
            MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAllLivingBlock();

            foreach (var deviceFormItem in tvWallTreeItem.DeviceFormItems)
            {
                var decoder = tvWallTreeItem.DecoderItems.FirstOrDefault(obj => obj.DecoderId == deviceFormItem.DecoderId);

                //释放设备
                if (deviceFormItem.HasAbility)
                {
                    // Devices that hold an ability are released before the decoder's outputs are
                    // stopped.
                    CyveNo.Views.DecodingOnWall.TvManagerRemoteService.Instance.ReleaseAbility(deviceFormItem);
                }

                if (decoder != null)
                {
                    decoderController.StopAll(decoder);
                }
            }
        }
    }
}
