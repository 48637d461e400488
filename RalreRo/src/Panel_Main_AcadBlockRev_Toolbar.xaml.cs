/*
 * Toolbar whose check boxes forward their checked state as commands on ProgramManager.This. The
 * check box names carry no "Rev" in them, but the commands raised do, so this toolbar's handlers
 * feed the block revision commands.
 */
using System.Windows;
using Windows = System.Windows;

namespace Ralrero {
    /// <summary>
    /// Interaction logic for Panel_Main_AcadBlockRev_Toolbar.xaml
    /// </summary>
    public partial class Panel_Main_AcadBlockRev_Toolbar : System.Windows.Controls.UserControl {
        public Panel_Main_AcadBlockRev_Toolbar() {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, Windows.RoutedEventArgs e) {
            // Chooses the command by the check box's Name; a name not listed here raises nothing.
            switch (((Windows.Controls.CheckBox)sender).Name) {
                case "Work_Command_AcadBlock_Tools_ShowPosition":
                    // IsChecked is a nullable bool, passed as is in the second argument.
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_Tools_ShowPosition", ((Windows.Controls.CheckBox)sender).IsChecked, null);
                    break;
                case "Work_Command_AcadBlock_Tools_ShowLayout":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_Tools_ShowLayout", ((Windows.Controls.CheckBox)sender).IsChecked, null);
                    break;
            }
        }
    }
}
