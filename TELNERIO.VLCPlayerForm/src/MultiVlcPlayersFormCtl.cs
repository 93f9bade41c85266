/*
 * Shows video blocks in a 12 by 12 table and drives them through MultiBlocksGridTool. The tool
 * receives a factory plus getters and setters for cell position and row and column span, all
 * acting on _table. Blocks made by the factory start hidden and carry mouse handlers. These
 * handlers turn clicks, double clicks, right clicks on the selected block, and drags from one
 * block onto another into static MultiBlocksGridTool notifications. Double buffering is switched
 * on for the table when the control loads, and the tool is released when the control is disposed.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Utilities;

namespace TELNERIO.VLCPlayerForm
{
    /// <summary>
    /// 主视频窗口
    /// </summary>
    public class MultiVlcPlayersFormCtl : UserControl
    {
        public MultiBlocksGridTool<VlcPlayerFromCtl> MultiBlocksTool { get; private set; }

        public MultiVlcPlayersFormCtl()
        {
            this.BackColor = VlcPlayerFromCtl.PanelBgColor;
            // Twelve rows and twelve columns all at 100 percent split the space evenly, so a
            // 600-pixel-high control gives rows of 50 pixels. Spans set through the tool join
            // cells.
            DynamicLayout(_table, 12, 12);
            this.Controls.Add(_table);

            this.Load += MultiVlcPlayersFormCtl_Load;

            MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerFromCtl>(
            CreateTHandler, SetPositionOfGridHandler, SetRowSpanHandler, SetColumnSpanHander,
            GetPositionOfGridHandler, GetRowSpanHandler, GetColumnSpanHander);
            this.Disposed += (sender, e) => MultiBlocksTool.Release();
        }

        /// <summary>
        /// This is a field initializer, so the table exists before the constructor body lays it out
        /// and adds it.
        /// </summary>
        TableLayoutPanel _table = new TableLayoutPanel();

        private void SetPositionOfGridHandler(VlcPlayerFromCtl item, int column, int row)
        {
            _table.SetCellPosition(item, new TableLayoutPanelCellPosition(column, row));
        }
        private void SetRowSpanHandler(VlcPlayerFromCtl item, int rowSpan)
        {
            _table.SetRowSpan(item, rowSpan);
        }
        private void SetColumnSpanHander(VlcPlayerFromCtl item, int columnSpan)
        {
            _table.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// Item1 is the column and Item2 the row, matching the column-then-row order of
        /// SetPositionOfGridHandler.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerFromCtl item)
        {
            TableLayoutPanelCellPosition result = _table.GetCellPosition(item);
            return new Tuple<int, int>(result.Column, result.Row);
        }
        private int GetRowSpanHandler(VlcPlayerFromCtl item)
        {
            return _table.GetRowSpan(item);
        }

        private int GetColumnSpanHander(VlcPlayerFromCtl item)
        {
            return _table.GetColumnSpan(item);
        }

        /// <summary>
        /// Called with the id the tool supplies. The block is added to the table hidden and filling
        /// its cell, and its mouse events feed the handlers below.
        /// </summary>
        private VlcPlayerFromCtl CreateTHandler(int id)
        {
            var item = new VlcPlayerFromCtl() { Id = id };
            item.CornerRadius = 4;
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            _table.Controls.Add(item);

            item.Click += Pb_Click;
            item.MouseDown += Pb_MouseDown;
            item.MouseUp += Pb_MouseUp;
            item.MouseDoubleClick += Pb_MouseDoubleClick;

            return item;
        }

        /// <summary>
        /// WinForms raises Click before MouseUp, for either button, and only when the button is
        /// released over the same block. Setting the flag here tells Pb_MouseUp that this release
        /// ended a click rather than a drag.
        /// </summary>
        private void Pb_Click(object sender, EventArgs e)
        {
            var item = sender as VlcPlayerFromCtl;
            MultiBlocksGridTool.InvokeSelectedItemChanged(item.Id);
            _lastMouseIsClick = true;
            foreach (var i in MultiBlocksTool.BlockItemList)
            {
                // Only the clicked block ends up selected; every other block in the tool's list is
                // cleared.
                i.IsSelected = i == item;
            }
        }

        private void Pb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerFromCtl;
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);
            _lastMouseIsClick = true;
        }

        /// <summary>
        /// Reset on every MouseDown and set by Click and DoubleClick; Pb_MouseUp reads it to tell a
        /// click from a drag.
        /// </summary>
        private bool _lastMouseIsClick = false;

        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerFromCtl;
            if (_lastMouseIsClick)
            {
                // A right click has already selected the block in Pb_Click, so a right click
                // inside a block leads to the context menu request.
                if (e.Button == MouseButtons.Right && item.IsSelected)
                {
                    MultiBlocksGridTool.InvokeContextMenuRequest(item.Id);
                }
            }
            else
            {
                // With no Click, the button was released away from the pressed block. The release
                // point is converted from block coordinates through screen coordinates to table
                // coordinates to find the block under it.
                Point screenPoint = item.PointToScreen(e.Location);
                Point tablePoint = _table.PointToClient(screenPoint);
                var targetItem = _table.GetChildAtPoint(tablePoint) as VlcPlayerFromCtl;
                // Releasing where no block is found, or on the pressed block itself, requests no
                // exchange.
                if (item == targetItem || targetItem == null)
                {
                    //不处理
                } else {
                    MultiBlocksGridTool.InvokeExchangeBlockRequest(item.Id, targetItem.Id);
                }
            }
        }

        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {
            _lastMouseIsClick = false;
        }

        private void MultiVlcPlayersFormCtl_Load(object sender, EventArgs e)
        {
            // DoubleBuffered is protected on Control, so it is found and set through reflection.
            var tableType = _table.GetType();
            PropertyInfo tableDoubleBuffered = tableType.GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);//获取table的DoubleBuffered属性
            tableDoubleBuffered.SetValue(_table, true, null);//将table的DoubleBuffered属性设置为true

            var controlType = this.GetType();
            PropertyInfo controlDoubleBuffered = controlType.GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);//获取table的DoubleBuffered属性
            controlDoubleBuffered.SetValue(_table, true, null);//将table的DoubleBuffered属性设置为true
        }

        /// <summary>
        /// 添加表格式布局
        /// </summary>
        /// <param name="layoutPanel"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        private void DynamicLayout(TableLayoutPanel layoutPanel, int row, int col)
        {
            // Clears the borders, fills the parent, and adds one equal percent style per row and
            // per column to the style lists the table already has.
            layoutPanel.BorderStyle = BorderStyle.None;
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.RowCount = row;
            for (int i = 0; i < row; i++)
            {
                layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100));
            }
            layoutPanel.ColumnCount = col;
            for (int i = 0; i < col; i++)
            {
                layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100));
            }
        }
    }



}
