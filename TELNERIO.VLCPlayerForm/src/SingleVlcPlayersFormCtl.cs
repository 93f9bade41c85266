/*
 * Lays out video blocks in a 12 by 12 table for SingleBlocksGridTool, giving it a factory plus
 * getters and setters for cell position and spans that all act on _table. The table is not docked;
 * instead, SizeChanged copies this control's size onto it. Each block reacts only to a
 * right-button release, which raises a static context menu request with the block's id. The
 * control paints with double buffering through its styles, and the table gets double buffering on
 * Load.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DrareTra;
using DrareTra.Utilities;

namespace TELNERIO.VLCPlayerForm
{
    /// <summary>
    /// 主视频窗口
    /// </summary>
    public class SingleVlcPlayersFormCtl : UserControl
    {
        public SingleBlocksGridTool<VlcPlayerFromCtl> SingleBlocksTool { get; private set; }
        public SingleVlcPlayersFormCtl()
        {
            this.BackColor = VlcPlayerFromCtl.PanelBgColor;
            // Equal percent styles give 12 equal rows and columns. Because no Dock is set on the
            // table here, the SizeChanged handler below sizes it.
            DynamicLayout(_table, 12, 12);
            this.Controls.Add(_table);

            this.Load += SingleVlcPlayersFormCtl_Load;
            this.SizeChanged += SingleVlcPlayersFormCtl_SizeChanged;

            SingleBlocksTool = new SingleBlocksGridTool<VlcPlayerFromCtl>(
            CreateTHandler, SetPositionOfGridHandler, SetRowSpanHandler, SetColumnSpanHander,
            GetPositionOfGridHandler, GetRowSpanHandler, GetColumnSpanHander);


            // Turns on double-buffered user painting that repaints the control on every resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// This is a field initializer, so the table exists before the constructor body lays it out
        /// and adds it.
        /// </summary>
        TableLayoutPanel _table = new TableLayoutPanel();

        private void SingleVlcPlayersFormCtl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the table the same size as this control, standing in for the docking the
            // layout method leaves out.
            _table.Width = (sender as Control).Width;
            _table.Height = (sender as Control).Height;
        }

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
        /// Blocks start hidden and filling their cell. Only MouseUp is handled, so this view has no
        /// selection and no drag exchange.
        /// </summary>
        private VlcPlayerFromCtl CreateTHandler(int id)
        {
            var item = new VlcPlayerFromCtl() { Id = id };
            item.CornerRadius = 4;
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            item.MouseUp += Pb_MouseUp;
            _table.Controls.Add(item);
            return item;
        }

        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            var item = sender as VlcPlayerFromCtl;
            // Any right-button release over a block requests the menu, whether the block is
            // selected or not.
            if (e.Button == MouseButtons.Right)
            {
                SingleBlocksGridTool.InvokeContextMenuRequest(item.Id);
            }
        }


        private void SingleVlcPlayersFormCtl_Load(object sender, EventArgs e)
        {
            // DoubleBuffered is protected on Control, so reflection is used to turn it on for the
            // table.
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
            // Adds one 100 percent style per row and per column to whatever styles the table
            // already has, which makes 12 equal rows and columns for a fresh table.
            layoutPanel.BorderStyle = BorderStyle.None;
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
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
