/*
 * Runs the rename view: a file list, a toolbar, and a combo box that switches between the Replace
 * and Add option panels. It does no renaming itself. File picks, the start request and list
 * changes go out as named commands through ProgramManager.This.RaiseCommandEvent, and the handler
 * for those commands does the work. Every edit to the list or to the Replace "from" text raises
 * "Work_Event_WorkChangeCount" so the pending-work count can be worked out again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    /// <summary>
    /// Interaction logic for Panel_Main_Rename.xaml
    /// </summary>
    public partial class Panel_Main_Rename : UserControl
    {
        public Panel_Main_Rename()
        {
            InitializeComponent();

            // Gives the same visibility state as Option_ComboBox_SelectionChanged sets for index
            // 0: Replace shown, Add hidden.
            Replace_StackPanel.Visibility = Visibility.Visible;
            Add_StackPanel.Visibility = Visibility.Collapsed;
        }

        // -------------------------------------------------------------------- 
        // ToolBar
        private void Button_Click_Tolbar(object sender, RoutedEventArgs e)
        {
            // Picks the action by the clicked button's Name. The sender is cast to Button, so this
            // handler only works when wired to buttons; an unknown name falls to the default
            // branch and does nothing.
            switch (((System.Windows.Controls.Button)sender).Name)
            {
                case ("Work_Command_Rename_OpenFile"):

                    // The paths from the open-file dialog go out as the command payload; the
                    // command's receiver adds them to a list.
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_OpenFile", SharedFunctions.OpenFiles_Dialog_AllTypes() , sender);
                    break;

                case ("Work_Command_Rename_Remove"):

                    // Every path that shrinks the list raises the change-count event afterwards,
                    // so the count reflects the list's new size.
                    SharedFunctions.Remove_Selected_from_ListBox(ListBox_Filelist);
                    ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
                    break;

                case ("Work_Command_Rename_ClearFiles"):
                    {
                        ListBox_Filelist.Items.Clear();
                        ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
                    }
                    break;

                default:

                    break;
            }
        }

        // -------------------------------------------------------------------- 
        private void Option_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the tree,
            // before Replace_StackPanel is assigned; this check skips that early call.
            if (Replace_StackPanel != null)
            {
                // Both panels are hidden first, so at most one is visible afterwards; any index
                // other than 0 or 1, such as -1 for no selection, leaves both collapsed.
                Replace_StackPanel.Visibility = Visibility.Collapsed;
                Add_StackPanel.Visibility = Visibility.Collapsed;

                switch (Option_ComboBox.SelectedIndex)
                {
                    case 0:
                        {
                            Replace_StackPanel.Visibility = Visibility.Visible;
                        }
                        break;

                    case 1:
                        {
                            Add_StackPanel.Visibility = Visibility.Visible;
                        }
                        break;
                }
            }
        }

        // -------------------------------------------------------------------- 
        private void Button_Rename_Click(object sender, RoutedEventArgs e)
        {
            // Sends no payload; the receiver of "Work_Command_Rename_Start" reads whatever state
            // it needs itself.
            ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_Start", null, null);
        }

        // -------------------------------------------------------------------- 
        private void Replace_Texbox_From_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A change to the search text can change how many files would be renamed, so the count
            // is requested again.
            ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
        }

        // -------------------------------------------------------------------- 

        // List control
        private void ListBoxFiles_Drop(object sender, DragEventArgs e)
        {
            // If the DataObject contains string data, extract it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // FileDrop data is an array of dropped paths; directories come through as paths
                // too and are handed on unchanged.
                SharedFunctions.AddFilesToList((String[])e.Data.GetData(DataFormats.FileDrop), ListBox_Filelist);
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
            }
        }

        private void ListBoxFiles_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Delete key does the same as the toolbar's Remove button.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                SharedFunctions.Remove_Selected_from_ListBox(ListBox_Filelist);
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkChangeCount", null, null);
            }
        }

    }
}
