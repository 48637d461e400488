/*
 * Passes clicks on the xref data panel to the program's command event, so the work itself runs
 * elsewhere.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;

using Ralrero.PG;

namespace Ralrero
{
    /// <summary>
    /// Main panel of the xref data work
    /// </summary>
    public partial class Panel_Main_XrefData : UserControl
    {
        public Panel_Main_XrefData()
        {
            InitializeComponent();
        }
        private void Button_Click_Tolbar(object sender, RoutedEventArgs e)
        {
            Button butt = (Button)sender;


            // Only a toolbar button named Work_Command_Layer_SaveAs does anything: it raises the
            // xref data save command. Any other button name falls through.
            switch (butt.Name)
            {
                case "Work_Command_Layer_SaveAs":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_XrefData_SaveAs", null, null);
                    break;
                default:
                    break;
            }


        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Command_XrefData_StartReadXref", null, null);
        }

        private void ComboBox_Sort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }
}
