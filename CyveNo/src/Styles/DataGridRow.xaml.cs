/*
 * Marks each bring-into-view request handled, so ancestor scroll viewers never scroll to reveal
 * the element.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Styles
{
    public partial class DataGridRow
    {
        public void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
