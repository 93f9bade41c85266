/*
 * DataGrid column that draws each cell from a data template but still uses the column's Binding.
 * Display and edit modes share one helper and differ only in which template it applies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CyveNo.Styles.Controls
{
    public class DataGridBoundTemplateColumn : DataGridBoundColumn
    {
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditingTemplate { get; set; }


        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return Generate(dataItem, CellTemplate);
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return Generate(dataItem, CellEditingTemplate);
        }

        private FrameworkElement Generate(object dataItem, DataTemplate template)
        {
            ContentControl contentControl = new ContentControl()
            {
                ContentTemplate = template,
                Content = dataItem
            };

            // Replaces the raw row item set above with the Binding's result, so the template sees
            // the bound value. A null Binding makes SetBinding throw.
            BindingOperations.SetBinding(contentControl, ContentControl.ContentProperty, Binding);

            return contentControl;
        }
    }
}
