/*
 * A DataGrid text column that shows each cell through a named DataTemplate in a ContentControl
 * rather than as text, binding the content to the column's binding path on the row item. Editing
 * shows the same element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ralrero
{
    public class CustomBoundColumnTest : DataGridTextColumn
    {
        public Binding BindingHasChange { get; set; }
        public string TemplateName { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The column's Binding must be a Binding, or the cast throws. Only its path is reused,
            // with the row item set as the explicit source.
            Binding binding = new Binding(((Binding)Binding).Path.Path)
            {
                Source = dataItem
            };

            // FindResource throws if TemplateName is not found in the cell's resource lookup.
            ContentControl dataCell = new ContentControl()
            {
                ContentTemplate = (DataTemplate)cell.FindResource(TemplateName)
            };

            dataCell.SetBinding(ContentControl.ContentProperty, binding);

            return dataCell;
        }
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }

    }
}
