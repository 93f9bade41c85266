/*
 * Places T items in a WPF Grid by setting and reading the Grid attached properties, and rebuilds a
 * grid's rows and columns for a tile layout. The class keeps no state of its own; all position
 * data lives on the items and the grid.
 */
using IModelDataHandle;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Utilities;

namespace CyveNo.Styles.Controls.FastPlayerCtrl
{
    /// <summary>
    /// 支持WPF Grid的宏块界面展示
    /// </summary>
    public class FastPlayerMutiGridHelper<T> : UserControl where T : UIElement, IBlockGridItem, new()
    {

        /// <summary>
        ///  设置行列
        /// </summary>
        /// <param name="item"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        internal static void SetPositionOfGridHandler(T item, int column, int row)
        {
            // Arguments come in column-then-row order, the same order as the Tuple that
            // GetPositionOfGridHandler returns.
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        internal static void SetRowSpanHandler(T item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }
        internal static void SetColumnSpanHander(T item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }
        internal static Tuple<int, int> GetPositionOfGridHandler(T item)
        {
            var column = Grid.GetColumn(item);
            var row = Grid.GetRow(item);
            // Item1 is the column and Item2 the row. An item that was never placed reads back (0,
            // 0), the attached properties' defaults.
            return new Tuple<int, int>(column, row);
        }

        internal static int GetRowSpanHandler(T item)
        {
            // An unset span reads back as 1.
            return Grid.GetRowSpan(item);
        }
        internal static int GetColumnSpanHander(T item)
        {
            return Grid.GetColumnSpan(item);
        }
        /// <summary>
        /// Every row and column gets the same 100-star weight, so the cells share space evenly. For
        /// example, row 2 and col 3 give six cells, each half the height and a third of the width.
        /// A count of zero leaves no definitions, and a Grid then treats its whole area as one
        /// cell.
        /// </summary>
        internal static void CreateDynamicLayout(Grid grid, int row, int col)
        {
            grid.RowDefinitions.Clear();
            for (int i = 0; i < row; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });
            }

            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < col; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
            }
        }
    }
}
