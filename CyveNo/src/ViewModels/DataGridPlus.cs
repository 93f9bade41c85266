/*
 * Locates elements inside a WPF DataGrid's generated visual tree. A cell lookup goes from the row
 * container to the row's cells presenter to the cell container, and a control lookup then searches
 * that cell by Name. Rows and cells not yet generated by virtualization are scrolled into view and
 * asked for again, so these calls can move the grid's scroll position. The other helpers are
 * depth-first visual-tree searches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CyveNo.ViewModels
{
    public class DataGridPlus
    {
        public static T FindCellControl<T>(DataGrid datagrid, string name, int rowIndex, int cellIndex) where T : Visual
        {
            // A negative row index returns null before any container lookup.
            if (rowIndex < 0)
            {
                return null;
            }
            DataGridCell cell = GetCell(datagrid, rowIndex, cellIndex);
            return FindVisualChildByName<T>(cell, name);
        }

        public static DataGridCell GetCell(DataGrid datagrid, int rowIndex, int columnIndex)
        {
            DataGridRow row = GetRow(datagrid, rowIndex);
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter != null)
                {
                    // ContainerFromIndex returns null for a column whose cell has not been
                    // generated.
                    DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                    if (cell == null)
                    {
                        // Scrolling the column into view makes the grid generate the cell so the
                        // second lookup can find it; the result can still be null.
                        datagrid.ScrollIntoView(row, datagrid.Columns[columnIndex]);
                        cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                    }
                    return cell;
                }
            }
            return null;
        }

        public static DataGridRow GetRow(DataGrid datagrid, int rowIndex)
        {
            DataGridRow row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            // A null container means the row is not generated; UpdateLayout and ScrollIntoView
            // generate it before the retry, and Items[rowIndex] needs an index within the item
            // count.
            if (row == null)
            {
                datagrid.UpdateLayout();
                datagrid.ScrollIntoView(datagrid.Items[rowIndex]);
                row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            return row;
        }

        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            // Depth-first: each child is tested, then its subtree, before the next sibling, so the
            // first T in that order wins; null if there is none.
            for (int i = 0; i < childrenCount; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public static T FindVisualChildByName<T>(Visual parent, string name) where T : Visual
        {
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i) as Visual;
                    string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                    // The first element with a matching Name ends the search; if it is not a T,
                    // null is returned rather than searching further.
                    if (controlName == name)
                    {
                        return child as T;
                    }
                    else
                    {
                        T result = FindVisualChildByName<T>(child, name);
                        if (result != null)
                            return result;
                    }
                }
            }
            return null;
        }

        public static T GetVisualChild<T>(DependencyObject parent, Func<T, bool> predicate)
                where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                // Only non-T children are searched into; a T that fails the predicate is skipped
                // together with its descendants.
                if (element == null)
                {
                    element = GetVisualChild<T>(child, predicate);
                    if (element != null)
                    {
                        return element;
                    }
                }
                else if (predicate(element))
                {
                    return element;
                }
            }
            return null;
        }
    }
}
