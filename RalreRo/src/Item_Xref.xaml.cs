using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    /// <summary>
    /// Interaction logic for Item_Xref.xaml
    /// </summary>
    public partial class Item_Xref : UserControl
    {
        /// <summary>
        /// Row shown inside a drawing's xref list.
        /// </summary>
        public Item_Xref()
        {
            InitializeComponent();
        }

    }
}
