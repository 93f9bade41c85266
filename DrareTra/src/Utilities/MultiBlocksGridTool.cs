/*
 * The static base class is a process-wide event hub: views call the Invoke methods, every
 * subscriber of every generic variant receives the event, and SelectedId keeps the last selected
 * id. The generic subclass lays out a list of items on a 12-by-12 grid through caller-supplied
 * delegates that create items and read or write each item's cell and spans. SwitchMode hides
 * items, runs the layout action registered for the block count, then broadcasts the visible ids
 * and the mode. Each instance subscribes to swap and double-click events in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Helpers;

namespace DrareTra.Utilities
{
    public class MultiBlocksGridTool
    {
        /// <summary>
        /// Events are static, so one hub is shared by every MultiBlocksGridTool&lt;T&gt; instance
        /// whatever T is; each subscribed instance gets every swap and double-click request and
        /// looks the ids up in its own list.
        /// </summary>
        public static event Action<int, int> ExchangeBlockRequest;
        public static event Action<int?> FullScreenRequest;
        public static event Action<IBlockGridItem,int?> ItemDoubleClicked;
        public static event Action<int?> SelectedItemChanged;
        public static event Action<int> ContextMenuRequest;

        public static event Action<int[]> ViewingItemsChanged;
        public static event Action<int> ModeChanged;

        /// <summary>
        /// InvokeSelectedItemChanged stores null as -1; SwitchMode reads this value when entering
        /// mode 1, so with nothing selected it reports -1.
        /// </summary>
        public static int SelectedId { get; set; }

        /// <summary>
        /// Apart from InvokeSelectedItemChanged these methods do not catch, so an exception from a
        /// handler propagates to the caller.
        /// </summary>
        public static void InvokeExchangeBlockRequest(int id1, int id2)
        {
            ExchangeBlockRequest?.Invoke(id1, id2);
        }
        public static void InvokeFullScreenRequest(int? id)
        {
            FullScreenRequest?.Invoke(id);
        }
        public static void InvokeSelectedItemChanged(int? id)
        {
            // A throwing handler is logged and swallowed; handlers after it in the multicast list
            // are not called for this change.
            try
            {
                // Stored before raising the event so handlers already see the new SelectedId.
                SelectedId = id ?? -1;
                SelectedItemChanged?.Invoke(id);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("InvokeSelectedItemChanged：" + e.Message, LogType.Error);
            }
        }

        public static void InvokeItemDoubleClicked(IBlockGridItem blockItem, int? id)
        {
            ItemDoubleClicked?.Invoke(blockItem, id);
        }
        public static void InvokeContextMenuRequest(int id)
        {
            ContextMenuRequest?.Invoke(id);
        }
        /// <summary>
        /// params lets callers pass one id or an array; with no arguments handlers receive an empty
        /// array, not null.
        /// </summary>
        public static void InvokeViewingItemsChanged(params int[] ids)
        {
            ViewingItemsChanged?.Invoke(ids);
        }
        public static void InvokeModeChanged(int mode)
        {
            ModeChanged?.Invoke(mode);
        }
    }

    /// <summary>
    /// 宫格切换工具，是用于处理由子项组成的宫格问题;  其主要功能有切换模式、解析并初始化、插入播放器控件，交置播放器控件（便于拖拽功能实现）
    /// 预定义支持1，4，5，6，8，9，16，36宫格
    /// </summary>
    public class MultiBlocksGridTool<T> : MultiBlocksGridTool where T : IBlockGridItem, new()
    {
        /// <summary>
        /// Maps a block count to its layout action; SwitchMode indexes it directly, so an
        /// unregistered count throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, Action> BlocksModeActionsDict { get; private set; }

        /// <summary>
        /// Cell and (column span, row span) of the item enlarged by double-click, used to put it
        /// back; assigned only when an item is enlarged.
        /// </summary>
        private Tuple<int, int> _lastBeforeViewingPos;
        private Tuple<int, int> _lastBeforeViewingColRowSpan;

        /// <summary>
        /// Starts at 4, but nothing is laid out until SwitchMode or InitWithMode runs; it changes
        /// only after the layout action has run without throwing.
        /// </summary>
        public int Mode { get; set; } = 4;

        /// <summary>
        /// -1 means no item is enlarged; otherwise it holds the id that fills the whole grid.
        /// </summary>
        public int ViewingItemId { get; private set; } = -1;

        /// <summary>
        /// Items are matched by their Id property, not by list index, since ExchangeBlock swaps Ids
        /// without reordering the list.
        /// </summary>
        public List<T> BlockItemList { get; private set; } = new List<T>();

        /// <summary>
        /// Position setters take (column, row) in grid units, as the layouts show: InitMode_9
        /// passes j * 4 for column j and i * 4 for row i.
        /// </summary>
        private Action<T, int, int> _setPositionOfGridAction;
        private Action<T, int> _setRowSpanAction;
        private Action<T, int> _setColumnSpanAction;
        private Func<int, T> _createTFunc;

        private Func<T, Tuple<int, int>> _getPositionOfGridFunc;
        private Func<T, int> _getRowSpanFunc;
        private Func<T, int> _getColumnSpanFunc;

        /// <summary>
        /// The layouts and swaps call all seven delegates without null checks, so each must be
        /// supplied.
        /// </summary>
        public MultiBlocksGridTool(Func<int, T> createTFunc, Action<T, int, int> setPositionOfGridAction, Action<T, int> setRowSpanAction,
            Action<T, int> setColumnSpanAction, Func<T, Tuple<int, int>> getPositionOfGridFunc,
            Func<T, int> getRowSpanFunc, Func<T, int> getColumnSpanFunc)
        {
            this._getPositionOfGridFunc = getPositionOfGridFunc;
            this._getRowSpanFunc = getRowSpanFunc;
            this._getColumnSpanFunc = getColumnSpanFunc;
            this._setPositionOfGridAction = setPositionOfGridAction;
            this._setRowSpanAction = setRowSpanAction;
            this._setColumnSpanAction = setColumnSpanAction;
            this._createTFunc = createTFunc;
            InitBlocksModeActionsDict();

            // Subscribes to static events until Release, so an instance keeps handling swaps and
            // double clicks and stays reachable from the static events until its view releases it.
            ExchangeBlockRequest += ExchangeBlock;
            ItemDoubleClicked += HandleItemDoubleClicked;
        }

        /// <summary>
        /// Unsubscribes from the static events, for the view to call when it is destroyed.
        /// </summary>
        public void Release()
        {
            ExchangeBlockRequest -= ExchangeBlock;
            ItemDoubleClicked -= HandleItemDoubleClicked;
        }

        /// <summary>
        /// 改變宮格模式
        /// </summary>
        /// <param name="mode"></param>
        public void SwitchMode(int mode)
        {
            // Clearing ViewingItemId and hiding every item first leaves nothing from an enlarged
            // view or the previous layout showing; the layout action then shows only its own
            // items.
            ViewingItemId = -1;
            HideItems(null);
            // An unregistered count throws here, after items are already hidden but before Mode is
            // updated, so Mode keeps its old value.
            BlocksModeActionsDict[mode]();
            Mode = mode;
            var ids = new List<int>();
            // Mode 1 reports the current SelectedId, -1 when none is selected; any other mode
            // reports ids 0 to mode-1, so mode 9 gives 0..8.
            if(Mode == 1)
            {
                ids.Add(SelectedId);
            }
            else
            {
                for(int i = 0; i < mode; i++)
                {
                    ids.Add(i);
                }
            }
            // Viewing ids are raised before the mode change, so ModeChanged handlers run after the
            // viewing list has been sent.
            InvokeViewingItemsChanged(ids.ToArray());
            InvokeModeChanged(mode);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="mode"></param>
        public void InitWithMode(int mode,int maxBlocks = 16)
        {
            // Pre-creates items with ids 0 to maxBlocks-1 so the list is filled in id order; a
            // larger mode such as 36 with the default 16 creates the rest on demand in its layout.
            for (int i = 0; i < maxBlocks; i++)
            {
                this.GetVlcPlayerCtl(i);
            }
            this.SwitchMode(mode);
        }

        /// <summary>
        /// 交换两个宫格的播放器
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public void ExchangeBlock(int id1, int id2)
        {
            // Both items are found by current Id; an unknown id on either side makes the call do
            // nothing, and with id1 equal to id2 both refer to one item whose place is unchanged.
            var p1 = BlockItemList.FirstOrDefault(p => p.Id == id1);
            var p2 = BlockItemList.FirstOrDefault(p => p.Id == id2);
            if (p1 == null || p2 == null)
                return;
            // Ids stay tied to cells while controls move: the control found as id1 now carries id2
            // and takes id2's cell, so layouts and HideItems, which address ids, still address the
            // same cells.
            p2.Id = id1;
            p1.Id = id2;
            // Both items are hidden while their cells change and shown afterwards, so items that
            // were hidden before the swap end up visible.
            p2.Visible = false;
            p1.Visible = false;
            // Every cell and span is read before any setter runs, because p1's original values are
            // still needed after p1 has been moved.
            var p2Pos = _getPositionOfGridFunc(p2);
            var p2RowSpan = _getRowSpanFunc(p2);
            var p2ColumnSpan = _getColumnSpanFunc(p2);
            var p1Pos = _getPositionOfGridFunc(p1);
            var p1RowSpan = _getRowSpanFunc(p1);
            var p1ColumnSpan = _getColumnSpanFunc(p1);
            this._setPositionOfGridAction(p1, p2Pos.Item1, p2Pos.Item2);
            this._setColumnSpanAction(p1, p2ColumnSpan);
            this._setRowSpanAction(p1, p2RowSpan);
            this._setPositionOfGridAction(p2, p1Pos.Item1, p1Pos.Item2);
            this._setColumnSpanAction(p2, p1ColumnSpan);
            this._setRowSpanAction(p2, p1RowSpan);
            p2.Visible = true;
            p1.Visible = true;
            LogHelper.WriteLog($"宫格交换{id1}-{id2}", LogType.Info);
        }

        /// <summary>
        /// 全屏显示处理事件
        /// </summary>
        /// <param name="blockItem"></param>
        /// <param name="id"></param>
        public void HandleItemDoubleClicked(IBlockGridItem blockItem, int? id)
        {
            Console.WriteLine("HandleItemDoubleClicked");
            // Ignored when no id is given or in mode 1, where the single item already fills the
            // grid.
            if (id == null)
                return;
            if (Mode != 1)
            {
                // While an item is enlarged, a double-click puts the clicked item back into the
                // saved cell and spans, then shows ids 0 to Mode-1 and reports them.
                if (ViewingItemId > -1)
                {
                    if (_lastBeforeViewingPos != null) 
                    {
                        T player = this.GetVlcPlayerCtl(id.Value);
                        this._setPositionOfGridAction(player, _lastBeforeViewingPos.Item1, _lastBeforeViewingPos.Item2);
                        this._setColumnSpanAction(player, _lastBeforeViewingColRowSpan.Item1);
                        this._setRowSpanAction(player, _lastBeforeViewingColRowSpan.Item2);
                        HideItems(Mode,true);
                        InvokeViewingItemsChanged(Enumerable.Range(0, Mode).ToArray());
                    }
                    else 
                    {
                        // Without saved values the current mode is laid out again from scratch.
                        SwitchMode(Mode);
                    }
                    ViewingItemId = -1;
                }
                else
                {
                    // Enlarging hides every item, saves the clicked item's cell and spans, then
                    // gives it the whole grid; in mode 4, id 3 at cell (6,6) with spans (6,6) is
                    // saved and moved to (0,0) with spans 12.
                    HideItems(null);
                    T player = this.GetVlcPlayerCtl(id.Value);
                    _lastBeforeViewingPos = _getPositionOfGridFunc(player);
                    _lastBeforeViewingColRowSpan = new Tuple<int, int>(_getColumnSpanFunc(player), _getRowSpanFunc(player));
                    this.InitViewBlock(id.Value);
                    ViewingItemId = id.Value;
                    InvokeViewingItemsChanged(ViewingItemId);
                }
            }
        }

        /// <summary>
        /// 初始化動作字典：key宮格數,Value對應的處理創建切換動作
        /// </summary>
        private void InitBlocksModeActionsDict()
        {
            // Registered counts are 1, 4, 5, 6, 8, 9, 16 and 36; each key matches the number of
            // items its layout places.
            this.BlocksModeActionsDict = new Dictionary<int, Action>();
            BlocksModeActionsDict.Add(1, this.InitMode_1);
            BlocksModeActionsDict.Add(4, this.InitMode_4);
            BlocksModeActionsDict.Add(5, this.InitMode_5);
            BlocksModeActionsDict.Add(6, this.InitMode_6);
            BlocksModeActionsDict.Add(8, this.InitMode_8);
            BlocksModeActionsDict.Add(9, this.InitMode_9);
            BlocksModeActionsDict.Add(16, this.InitMode_16);
            BlocksModeActionsDict.Add(36, this.InitMode_36);
        }

        /// <summary>
        /// 初始化顯示（盤查對應id的播放控件，若無則新增）
        /// </summary>
        /// <param name="id"></param>
        private void InitViewBlock(int id)
        {
            // Fetches or creates the item, then spans the full 12-by-12 grid from cell (0,0);
            // other items keep their visibility.
            var vlc = this.GetVlcPlayerCtl(id);
            vlc.Visible = true;
            this._setPositionOfGridAction(vlc, 0, 0);
            this._setRowSpanAction(vlc, 12);
            this._setColumnSpanAction(vlc, 12);
        }

        /// <summary>
        /// 單畫面
        /// </summary>
        private void InitMode_1()
        {
            this.InitViewBlock(0);
        }

        /// <summary>
        /// 四宮格
        /// </summary>
        private void InitMode_4()
        {
            // Four 6-by-6 blocks: ids 0 and 1 in row 0 at columns 0 and 6, ids 2 and 3 in row 6 at
            // columns 0 and 6.
            for (int i = 0; i < 4; i++)
            {
                var player = this.GetVlcPlayerCtl(i);
                player.Visible = true;
                if (i < 2)
                {
                    this._setPositionOfGridAction(player, i * 6, 0);
                }
                else
                {
                    this._setPositionOfGridAction(player, (i - 2) * 6, 6);
                }
                this._setRowSpanAction(player, 6);
                this._setColumnSpanAction(player, 6);
            }
            // Hides ids from 4 up to the list count so only the four placed items stay visible.
            for (int i = 4; i < this.BlockItemList.Count; i++)
            {
                T player = this.GetVlcPlayerCtl(i);
                if (player != null)
                {
                    player.Visible = false;
                }
            }
        }

        /// <summary>
        /// 五畫面模式（大中小）
        /// </summary>
        private void InitMode_5()
        {
            // One 9-column by 12-row block at (0,0) and four 3-by-3 blocks stacked in column 9 at
            // rows 0, 3, 6 and 9, filling the 12-by-12 grid.
            for (int i = 0; i < 5; i++)
            {
                var player = this.GetVlcPlayerCtl(i);
                player.Visible = true;
                if (i == 0)
                {
                    this._setPositionOfGridAction(player, 0, 0);
                    this._setRowSpanAction(player, 12);
                    this._setColumnSpanAction(player, 9);
                }
                else
                {
                    this._setPositionOfGridAction(player, 9, (i - 1) * 3);
                    this._setRowSpanAction(player, 3);
                    this._setColumnSpanAction(player, 3);
                }
            }

            for (int i = 5; i < this.BlockItemList.Count; i++)
            {
                T player = this.GetVlcPlayerCtl(i);
                if (player != null)
                {
                    player.Visible = false;
                }
            }

        }

        /// <summary>
        /// 六畫面模式（大小）
        /// </summary>
        private void InitMode_6()
        {
            // One 8-by-8 block at (0,0); ids 1 and 2 are 4-by-4 at column 8, rows 0 and 4; ids 3
            // to 5 are 4-by-4 along row 8 at columns 0, 4 and 8.
            for (int i = 0; i < 6; i++)
            {
                var player = this.GetVlcPlayerCtl(i);
                player.Visible = true;
                if (i == 0)
                {
                    this._setPositionOfGridAction(player, 0, 0);
                    this._setColumnSpanAction(player, 8);
                    this._setRowSpanAction(player, 8);

                }
                else
                {
                    if (i < 3)
                    {
                        this._setPositionOfGridAction(player, 8, (i - 1) * 4);
                    }
                    else
                    {
                        this._setPositionOfGridAction(player, (i - 3) * 4, 8);
                    }
                    this._setColumnSpanAction(player, 4);
                    this._setRowSpanAction(player, 4);
                }
            }
            for (int i = 6; i < this.BlockItemList.Count; i++)
            {
                T player = this.GetVlcPlayerCtl(i);
                if (player != null)
                {
                    player.Visible = false;
                }
            }
        }
        /// <summary>
        /// 均分六畫面模式
        /// </summary>
        private void InitMode_6_2()
        {
            for (int i = 0; i < 6; i++)
            {
                var player = this.GetVlcPlayerCtl(i);
                player.Visible = true;
                if (i < 3)
                {
                    this._setPositionOfGridAction(player, i * 4, 0);
                }
                else
                {
                    this._setPositionOfGridAction(player, (i - 3) * 4, 6);
                }
                this._setRowSpanAction(player, 6);
                this._setColumnSpanAction(player, 4);
            }
        }
        /// <summary>
        /// 八畫面模式
        /// </summary>
        private void InitMode_8()
        {
            // One 9-by-9 block at (0,0); ids 1 to 3 are 3-by-3 at column 9, rows 0, 3 and 6; ids 4
            // to 7 are 3-by-3 along row 9 at columns 0, 3, 6 and 9.
            for (int i = 0; i < 8; i++)
            {
                var player = this.GetVlcPlayerCtl(i);
                player.Visible = true;
                if (i == 0)
                {
                    this._setPositionOfGridAction(player, 0, 0);
                    this._setColumnSpanAction(player, 9);
                    this._setRowSpanAction(player, 9);
                }
                else
                {
                    if (i < 4)
                    {
                        this._setPositionOfGridAction(player, 9, (i - 1) * 3);
                    }
                    else
                    {
                        this._setPositionOfGridAction(player, (i - 4) * 3, 9);
                    }
                    this._setColumnSpanAction(player, 3);
                    this._setRowSpanAction(player, 3);
                }
            }
            for (int i = 8; i < this.BlockItemList.Count; i++)
            {
                T player = this.GetVlcPlayerCtl(i);
                if (player != null)
                {
                    player.Visible = false;
                }
            }
        }
        /// <summary>
        /// 九畫面模式
        /// </summary>
        private void InitMode_9()
        {
            // Row-major 3-by-3 of 4-unit blocks with index = row * 3 + column, so id 5 sits at row
            // 1, column 2, cell (8, 4); with no loop hiding higher ids, this layout and the 16 and
            // 36 ones rely on SwitchMode hiding items first.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    int index = i * 3 + j;
                    var player = this.GetVlcPlayerCtl(index);
                    player.Visible = true;
                    this._setPositionOfGridAction(player, j * 4, i * 4);
                    this._setColumnSpanAction(player, 4);
                    this._setRowSpanAction(player, 4);
                }
            }
        }
        /// <summary>
        /// 16畫面模式（4X4）
        /// </summary>
        private void InitMode_16()
        {
            // Row-major 4-by-4 of 3-unit blocks; id 6 sits at row 1, column 2, cell (6, 3).
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    int index = i * 4 + j;
                    var player = this.GetVlcPlayerCtl(index);
                    player.Visible = true;
                    this._setPositionOfGridAction(player, j * 3, i * 3);
                    this._setColumnSpanAction(player, 3);
                    this._setRowSpanAction(player, 3);
                }
            }
        }
        /// <summary>
        /// 36畫面模式（6X6）
        /// </summary>
        private void InitMode_36()
        {
            // Row-major 6-by-6 of 2-unit blocks covering ids 0 to 35; ids missing from the list
            // are created here.
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    int index = i * 6 + j;
                    var player = this.GetVlcPlayerCtl(index);
                    player.Visible = true;
                    this._setPositionOfGridAction(player, j * 2, i * 2);
                    this._setColumnSpanAction(player, 2);
                    this._setRowSpanAction(player, 2);
                }
            }
        }

        /// <summary>
        /// Finds the item whose Id matches; when none exists and notToNew is true, the default, it
        /// creates one through the supplied factory and appends it, otherwise a missing id returns
        /// default(T).
        /// </summary>
        public T GetVlcPlayerCtl(int id, bool notToNew = true, bool isVisible = false)
        {
            var p = BlockItemList.FirstOrDefault(o => o.Id == id);
            if (p == null && notToNew)
            {
                p = this._createTFunc(id);
                BlockItemList.Add(p);
            }
            return p;
        }

        /// <summary>
        /// Looks items up by Id for ids 0 to count-1, or up to the list length when count is null,
        /// so it addresses cells correctly after swaps; ids with no item are skipped, and isShow
        /// true shows them instead of hiding.
        /// </summary>
        public void HideItems(int? count = null,bool isShow = false)
        {
            var length = BlockItemList.Count;
            if(count != null)
            {
                length = count.Value;
            }
            for (int i = 0; i < length; i++)
            {
                var k = i;
                var item = BlockItemList.FirstOrDefault(p => p.Id == k);
                if(item != null)
                    item.Visible = isShow;
            }
        }
    }
}
