/*
 * Keeps a list of grid items created on demand through caller-supplied delegates and moves them on
 * a 12-by-12 grid: InitViewBlock makes one item span the whole grid, ExchangeBlock swaps two
 * items' ids and cells, and HideItems sets visibility. There are no layout modes and no event
 * subscriptions, so callers invoke these methods directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrareTra.Utilities
{
    /// <summary>
    /// 单宫格工具，是用于处理由子项组成的宫格问题;  其主要功能有插入播放器控件，交换播放器控件（便于拖拽功能实现）
    /// </summary>
    public partial class SingleBlocksGridTool<T> : SingleBlocksGridTool where T : IBlockGridItem, new()
    {
        private Tuple<int, int> _lastBeforeViewingPos;
        private Tuple<int, int> _lastBeforeViewingColRowSpan;

        public int ViewingItemId { get; private set; } = -1;

        /// <summary>
        /// Lookups match the Id property while HideItems walks list positions; after swaps the two
        /// orders differ.
        /// </summary>
        public List<T> BlockItemList { get; private set; } = new List<T>();

        private Action<T, int, int> _setPositionOfGridAction;
        private Action<T, int> _setRowSpanAction;
        private Action<T, int> _setColumnSpanAction;
        private Func<int, T> _createTFunc;

        private Func<T, Tuple<int, int>> _getPositionOfGridFunc;
        private Func<T, int> _getRowSpanFunc;
        private Func<T, int> _getColumnSpanFunc;

        public SingleBlocksGridTool(
            Func<int, T> createTFunc,
            Action<T, int, int> setPositionOfGridAction,
            Action<T, int> setRowSpanAction,
            Action<T, int> setColumnSpanAction,
            Func<T, Tuple<int, int>> getPositionOfGridFunc,
            Func<T, int> getRowSpanFunc,
            Func<T, int> getColumnSpanFunc)
        {
            this._getPositionOfGridFunc = getPositionOfGridFunc;
            this._getRowSpanFunc = getRowSpanFunc;
            this._getColumnSpanFunc = getColumnSpanFunc;
            this._setPositionOfGridAction = setPositionOfGridAction;
            this._setRowSpanAction = setRowSpanAction;
            this._setColumnSpanAction = setColumnSpanAction;
            this._createTFunc = createTFunc;
        }

        /// <summary>
        /// 交换两个宫格的播放器
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public void ExchangeBlock(int id1, int id2)
        {
            // An unknown id on either side leaves both items untouched; otherwise ids are swapped
            // so each id stays with its cell while the controls move.
            var p1 = BlockItemList.FirstOrDefault(p => p.Id == id1);
            var p2 = BlockItemList.FirstOrDefault(p => p.Id == id2);
            if (p1 == null || p2 == null)
                return;
            p2.Id = id1;
            p1.Id = id2;
            // Both items are hidden during the move and end visible whatever their state was
            // before.
            p2.Visible = false;
            p1.Visible = false;
            // Every cell and span is read before any setter runs so p1's original values are still
            // available when p2 is moved.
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
        }

        /// <summary>
        /// 初始化顯示（盤查對應id的播放控件，若無則新增）
        /// </summary>
        /// <param name="id"></param>
        public void InitViewBlock(int id)
        {
            // Creates the item if missing; other items keep their visibility, so callers hide them
            // first if this item must show alone.
            var vlc = this.GetVlcPlayerCtl(id);
            vlc.Visible = true;
            this._setPositionOfGridAction(vlc, 0, 0);
            this._setRowSpanAction(vlc, 12);
            this._setColumnSpanAction(vlc, 12);
        }

        /// <summary>
        /// Returns the item with this Id, creating and appending one when it is missing and
        /// notToNew is true; otherwise a missing id returns default(T).
        /// </summary>
        public T GetVlcPlayerCtl(int id, bool notToNew = true, bool isVisible = false)
        {
            var p = BlockItemList.FirstOrDefault(o => o.Id == id);
            if (p == null && notToNew)
            {
                p = _createTFunc(id);
                BlockItemList.Add(p);
            }
            return p;
        }

        /// <summary>
        /// Indexes the list by position, not by Id, so it touches the first count items in
        /// insertion order; a count above the list size throws ArgumentOutOfRangeException, and
        /// null covers the whole list.
        /// </summary>
        public void HideItems(int? count = null,bool isShow = false)
        {
            var length = BlockItemList.Count;
            if (count != null)
            {
                length = count.Value;
            }
            for (int i = 0; i < length; i++)
            {
                var item = BlockItemList[i];
                item.Visible = isShow;
            }
        }
    }
}
