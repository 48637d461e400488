/*
 * Code-behind for the layer data panel. It turns the panel's button and sort-combo events into
 * string keys raised through ProgramManager.This.RaiseCommandEvent, while the checkbox handlers
 * only toggle controls locally.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
	///<summary>
	/// Interaction logic for Panel_Main_LayerData.xaml
	///</summary>
	public partial class Panel_Main_LayerData : UserControl
	{
		public Panel_Main_LayerData()
		{
			this.InitializeComponent();
		}

        private void Button_Click_Tolbar(object sender, RoutedEventArgs e)
        {
            // Dispatches on the button's Name, so any other button wired to this handler does
            // nothing.
            if (((Button)sender).Name == "Work_Command_Layer_SaveAs")
            {
                ProgramManager.This.RaiseCommandEvent("Work_Command_LayerData_SaveAs", null, null);
            }
        }

        /// <summary>
        /// Sort index 0 is the raw listing in Work_LayerData.List_LayerData, so while layer
        /// properties are included, the listing stays unsorted and the combo is locked. Setting the
        /// index can itself fire ComboBox_Sort_SelectionChanged.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.SP_LayerProperties.IsEnabled = true;
            ComboBox_Sort.SelectedIndex = 0;
            ComboBox_Sort.IsEnabled = false;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.SP_LayerProperties.IsEnabled = false;
            ComboBox_Sort.IsEnabled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Command_LayerData_StartReadLayer", null, null);
        }

        private void ComboBox_Sort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
        }
    }
}
