using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Ralrero
{
    /// <summary> List of files for AutoCAD to work with.</summary>
    public partial class Panel_Child_FileList : UserControl
    {
        public string Panel_Name = "PROJECT DRAWINGS";        
        public Panel_Child_FileList(bool one_file_list)
        {
            InitializeComponent();

            CheckBox_FileList.IsChecked = one_file_list;
            
        }

        /// <summary>
        /// Sends a command to main to update file list.
        /// </summary>
        /// <param name="sender">Sender Button.</param>
        /// <param name="e">Routed</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Dispatch relies on the button names in the XAML; renaming a button silently drops
            // its command.
            switch (((Button)sender).Name)
            {
                case "Button_FileList_Add":
                    ProgramManager.This.RaiseCommandEvent("FileList_Add", SharedFunctions.OpenFiles_Dialog_DWG(), sender);
                    break;
                case "Button_FileList_Remove":
                    // Remove passes the main window's list box, not this control's, so the
                    // selection removed is the one main holds.
                    ProgramManager.This.RaiseCommandEvent("FileList_Remove", null, ProgramManager.This.pt_ListBoxFiles);
                    break;
                default:    
                    break;
            }
        }

        /// <summary>
        /// Sends a command to main to update file list.
        /// </summary>
        /// <param name="sender">Sender ListBox.</param>
        /// <param name="e">Dropped data.</param>
        private void ListBoxFiles_Drop(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; any other dragged data is ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                ProgramManager.This.RaiseCommandEvent("FileList_Add", (string[])e.Data.GetData(DataFormats.FileDrop), sender);
        }

        private void ListBoxFiles_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                ProgramManager.This.RaiseCommandEvent("FileList_Remove", null, ProgramManager.This.pt_ListBoxFiles);
            }
        }

        /// <summary>
        /// Sends a command to main to update file list.
        /// </summary>
        /// <param name="sender">Sender Button.</param>
        /// <param name="e">Routed</param>
        private void CheckBox_FileList_Checked(object sender, RoutedEventArgs e)
        {
            // Wired to Click, so it fires on every toggle and sends the new state as the text
            // "true" or "false".
            if (CheckBox_FileList.IsChecked == true)
            {
                ProgramManager.This.RaiseCommandEvent("FileList_CheckBox", "true", ProgramManager.This.pt_ListBoxFiles);
                return;
            } else {
                ProgramManager.This.RaiseCommandEvent("FileList_CheckBox", "false", ProgramManager.This.pt_ListBoxFiles);
                return;
            }
        }
    }
}   
