/*
 * Code-behind for a panel that turns button clicks, key presses, double-clicks and layout changes
 * into named commands raised on the shared ProgramManager.This instance, which does the actual
 * work. Most handlers pass null for both extra arguments; the Delete-key handler passes the
 * manager's file list box instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Windows = System.Windows;

namespace Ralrero {
    /// <summary>
    /// Interaction logic for Panel_Child_AcadBlockRev.xaml
    /// </summary>
    public partial class Panel_Child_AcadBlockRev : System.Windows.Controls.UserControl {
        public String Panel_Name = "BLOCK ";
        public System.Windows.Controls.ListBox pt_BlockListBox;
        public Panel_Child_AcadBlockRev() {
            InitializeComponent();
        }

        private void Button_Click(object sender, Windows.RoutedEventArgs e) {
            // Dispatches on the clicked button's Name, so the names set in XAML must match these
            // case strings exactly; any other name raises nothing.
            switch (((Windows.Controls.Button)sender).Name) {
                case "Work_Command_AcadBlockRev_StartReadBlock":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_StartReadBlock", null, null);
                    break;
                case "Work_Command_AcadBlockRev_GenerateGridMatrix":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_GenerateGridMatrix", null, null);
                    break;
            }
        }

        private void ListBoxFiles_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Delete) {
                // Passes the manager's file list box, not a list of this control, as the target of
                // the removal.
                ProgramManager.This.RaiseCommandEvent("FileList_Remove", null, ProgramManager.This.pt_ListBoxFiles);
            }
        }


        private void BlockListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // SelectedIndex is -1 when nothing is selected, so a double-click on an empty
            // selection raises no command.
            if (this.BlockListBox.SelectedIndex >= 0) {
                ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_GenerateGridMatrix", null, null);
            }
        }

        private void Layout_Select_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Every change of layout selection asks for the block list to be refreshed.
            ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlockRev_UppdateBlockList", null, null);            
        }
    }
}
