/*
 * A DataGrid column that shows each cell as a ContentControl bound to the column's binding path on
 * that row's item. The editing element is built the same way.
 */
using System;

using System.Windows ;
using System.Windows.Data ;
using System.Windows.Controls ;

namespace Ralrero
{
    public class CustomBoundColumn : DataGridBoundColumn
    {
        public String TemplateName { get; set; }
        public Binding valuebinding { get; set; }

   

        protected override System.Windows.FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Binding must be a Binding. Only its path is copied, and Source is set to the row
            // item, so the cell binds to the item directly and not through DataContext. SetBinding
            // then replaces the initial Content.
            Binding bind = new Binding(((Binding)Binding).Path.Path);
            bind.Source = dataItem;
            ContentControl cc = new ContentControl
            {
                Content = new DataGridTextColumn { Binding = valuebinding }
            };
            cc.SetBinding(ContentControl.ContentProperty, bind);
            return cc;
        }

        protected override System.Windows.FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }

    



    }
}
