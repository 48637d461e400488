/*
 * Renames the files in the rename panel's list one at a time, either by replacing text in each
 * file name or by adding text before or after the name. Rename_Files_Start resets the index
 * rename_count. Each Rename_One_File call starts the background worker for the item at that index,
 * or raises the done command once the index is past the end. The worker's result string,
 * "Replace|path", "Add|path" or "Error|message", comes back as a command event.
 * Rename_One_File_Done, given the new path, updates the list item, advances the index and raises
 * the command that asks for the next file. Both side panels stay hooked to main-window mouse
 * events until Dispose removes them.
 */
using System;
using System.Windows.Controls;
using Ralrero.PG;
using System.Windows.Media.Effects;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Linq;

namespace Ralrero
{
    /// <summary>
    /// Work that renames a list of files
    /// </summary>
    internal class Work_Rename
    {
        /// <summary>
        /// Work name
        /// </summary>
        public string Work_Name;
        /// <summary>
        /// Work change count
        /// </summary>
        public int Work_Change_Count;
        public Panel_Sides pt_side_panel_right;
        public Panel_Sides pt_side_panel_left;
        /// <summary>
        /// Create_FileListPanel sets this and pt_side_panel_left to the same panel.
        /// </summary>
        public Panel_Sides pt_side_panel_left_old;
        // Main panel
        public Panel_Main_Rename pt_main_panel;
        // Side panels
        public Grid pt_side_panel_child;
        public Grid pt_side_panel_file;

        public ListBox pt_file_list;

        public TabItem pt_parent_tabitem;

        string file_name;
        /// <summary>
        /// Zero-based index of the list item being renamed. Only Rename_Files_Start resets it and
        /// only Rename_One_File_Done advances it.
        /// </summary>
        int rename_count;
        /// <summary>
        /// Does each file move off the calling thread. Its two handlers are wired in the
        /// constructor.
        /// </summary>
        BackgroundWorker backgroundWorkerRename;

        #region Base layout

        /// <summary>
        /// Constructor for the Work_Rename class
        /// </summary>
        public Work_Rename(string workname)
        {
            Work_Name = workname;
            

            // Both grids must exist before the two Create calls, because each side panel wraps one
            // of them.
            pt_side_panel_child = new Grid();
            pt_side_panel_file = new Grid();

            Create_Side_Panel();
            Create_FileListPanel();
            // Must come after both panels are created, since it subscribes their handlers.
            Reg_Event_to_MainWindow();


            backgroundWorkerRename = new BackgroundWorker();
            backgroundWorkerRename.DoWork += backgroundWorkerRename_DoWork;
            backgroundWorkerRename.RunWorkerCompleted += backgroundWorkerRename_RunWorkerCompleted;

        }

        /// <summary>
        /// Removes the events registered on the main window.
        /// </summary>
        public void Dispose()
        {
            // Unhooks the main-window mouse handlers. Without this, the side panels keep receiving
            // those events after the work ends.
            Remove_Event_to_MainWindow();
        }
        /// <summary>
        /// Creates the right side panel.
        /// </summary>
        public void Create_Side_Panel()
        {
            Panel_Sides panel_right = new Panel_Sides(false, pt_side_panel_child);
            panel_right.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_right = panel_right;
        }
        public void Create_FileListPanel()
        {
            Panel_Sides panel_left = new Panel_Sides(true, pt_side_panel_file);
            panel_left.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_left = panel_left;
            this.pt_side_panel_left_old = panel_left;
        }
        /// <summary>
        /// Registers events to mainwindow.
        /// </summary>
        public void Reg_Event_to_MainWindow()
        {
            // Main-window mouse events are forwarded to both side panels. The remove method must
            // unsubscribe these same six handlers.
            ProgramManager.This.pt_MainWindow.MouseMove += new MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove += new MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }
        /// <summary>
        /// Removes events from mainwindow.
        /// </summary>
        public void Remove_Event_to_MainWindow()
        {
            // A new delegate for the same instance and method compares equal to the one added, so
            // this removes the earlier subscriptions. It relies on the side panel fields still
            // pointing at the same panels as at registration.
            ProgramManager.This.pt_MainWindow.MouseMove -= new MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove -= new MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }

        /// <summary>
        /// Enables the rename button when the work is ready.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool WorkReady()
        {
            // Needs CreateContent to have run first, since it reads pt_main_panel. Option 0
            // (replace) needs both From and To text, and option 1 (add) needs the added text. This
            // method only turns the button on, never off.
            if (pt_main_panel.ListBox_Filelist.Items.Count > 0)
            {

                switch (pt_main_panel.Option_ComboBox.SelectedIndex)
                {
                    case 0:
                        if (pt_main_panel.Replace_Texbox_From.Text.Length > 0 && pt_main_panel.Replace_Texbox_To.Text.Length > 0)
                        {
                            pt_main_panel.Button_Rename.IsEnabled = true;
                            Anime.ButtonFlash_Green(pt_main_panel.Button_Rename);
                        }
                        break;
                    case 1:
                        if (pt_main_panel.Add_Texbox.Text.Length > 0)
                        {
                            pt_main_panel.Button_Rename.IsEnabled = true;
                            Anime.ButtonFlash_Green(pt_main_panel.Button_Rename);
                        }
                        break;
                    default:
                        break;
                }
            }
            // The result is false in every case; callers learn readiness only from the button.
            return false;
        }
        /// <summary>
        /// Creates the visual content for the work.
        /// </summary>
        /// <returns>A Grid object containing the content.</returns>
        public Grid CreateContent()
        {
            Grid page = new Grid();
            Panel_Main_Rename work_panel = new Panel_Main_Rename();
            // pt_main_panel is set only here, so every method that reads the panel depends on this
            // call.
            this.pt_main_panel = work_panel;


            page.Children.Add(work_panel);

            return page;
        }

        #endregion
        #region  Rename work bas

        /// <summary>
        /// Gets the count of files in the file ListBox.
        /// </summary>
        /// <returns>The count of files.</returns>
        public int Get_File_Count()
        {
            int result = 0;
            if (pt_main_panel.ListBox_Filelist != null)
            {
                result = pt_main_panel.ListBox_Filelist.Items.Count;
            }
            return result;
        }
        /// <summary>
        /// Adds files to the file ListBox.
        /// </summary>
        /// <param name="file_list">The list of file paths to be added.</param>
        /// <param name="IsDrawing">Not used.</param>
        /// <returns>None</returns>
        public void Add_files(string[] file_list, bool IsDrawing)
        {
            // The full path is stored in ToolTip and only the file name is shown; for example,
            // folder\A1.dwg shows A1.dwg. Rename_One_File reads the path back from ToolTip.
            // IsDrawing is not read.
            foreach (string file in file_list)
            {
                ListBoxItem ListBox_item = new System.Windows.Controls.ListBoxItem();
                ListBox_item.ToolTip = file;
                ListBox_item.Content = Path.GetFileName(file);

                pt_main_panel.ListBox_Filelist.Items.Add(ListBox_item);
            }
        }
        /// <summary>
        /// Starts the rename file process.
        /// </summary>
        public void Rename_Files_Start()
        {
            // Only resets the index. The first rename starts with a Rename_One_File call.
            rename_count = 0;
        }
        /// <summary>
        /// Renames a single file in the ListBox.
        /// </summary>
        public void Rename_One_File()
        {
            ListBoxItem ListBox_item = null;
            // Once the index reaches the item count, the done command is raised. An empty list
            // therefore finishes at once.
            if (pt_main_panel.ListBox_Filelist.Items.Count > rename_count)
            {
                ListBox_item = (ListBoxItem)pt_main_panel.ListBox_Filelist.Items.GetItemAt(rename_count);
                switch (pt_main_panel.Option_ComboBox.SelectedIndex)
                {
                    case 0: // Replace 
                        // If the worker is still busy, this call starts nothing. The array passes
                        // the kind, the full path and the two texts.
                        if (!backgroundWorkerRename.IsBusy)
                            backgroundWorkerRename.RunWorkerAsync(new string[] { "Replace", (string)ListBox_item.ToolTip, pt_main_panel.Replace_Texbox_From.Text, pt_main_panel.Replace_Texbox_To.Text });
                        break;
                    case 1: // Add
                        if (!backgroundWorkerRename.IsBusy)
                            backgroundWorkerRename.RunWorkerAsync(new string[] { "Add", (string)ListBox_item.ToolTip, pt_main_panel.Add_Texbox.Text, pt_main_panel.Add_ComboBox.SelectedIndex.ToString() });
                        break;
                    // Any other option index starts no worker and raises no command.
                    default:
                        break;
                }
            }
            else
            {
                ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_Done", null, null);
            }
        }
        /// <summary>
        /// Updates the list item of the renamed file and continues with the next file.
        /// </summary>
        /// <param name="path">The new path of the renamed file.</param>
        public void Rename_One_File_Done(string path)
        {
            // Reads the item at rename_count, so the list must not change while the worker runs,
            // or a different item gets the new path.
            ListBoxItem ListBox_item = (ListBoxItem)pt_main_panel.ListBox_Filelist.Items.GetItemAt(rename_count);
            ListBox_item.ToolTip = path;
            ListBox_item.Content = Path.GetFileName(path);
            // The counter is one-based for display; with rename_count 2 and ten files it shows
            // "3/10".
            ProgramManager.This.RaiseMessageEvent("Overlay_NewMessage", "Renaming files", (rename_count + 1).ToString() + "/" + pt_main_panel.ListBox_Filelist.Items.Count.ToString());

            // The index must advance before the next-file command, or the same item would be
            // renamed again.
            rename_count++;
            ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_RemaneOneFile", null, null);
        }
        public static string Rename_Replace_File(string old_path, string replace_text, string replace_with)
        {

            string result = "";
            string finalPath = "";
            string R_NAME = "";
            try
            {
                string PATH = Path.GetDirectoryName(old_path);
                // Replaces every match in the file name only, never in the folder path; for
                // example, A1-old.dwg with "old" to "new" gives A1-new.dwg. An empty replace_text
                // makes String.Replace throw, which the catch turns into an Error result.
                R_NAME = Path.GetFileName(old_path).Replace(replace_text, replace_with);

                finalPath =Path.Combine(PATH, R_NAME);

                // If the name does not change, nothing moves. The old path is still returned as a
                // Replace result so the loop goes on.
                if (old_path != finalPath)
                {
                    // An existing target is reported as an Error result instead of being
                    // overwritten; the same file under another letter case is renamed.
                    if (!File.Exists(finalPath) || string.Equals(old_path, finalPath, StringComparison.OrdinalIgnoreCase))
                    {
                        File.Move(old_path, finalPath);
                        result = "Replace|" + finalPath;
                    }
                    else
                    {
                        result = "Error|The file already exists, " + finalPath;
                    }
                }
                else
                {
                    result = "Replace|" + old_path;
                }
            }
            catch (Exception ex)
            { result = "Error|" + ex.ToString(); }
            return result;
        }
        public static string Add_Replace_File(string old_path, string add_text, string position)
        {
 
                string result = "";
                string finalPath = "";
                // finalPath is still empty at this point, so this only skips an empty old_path.
                // That case returns an empty string, which the completion handler matches to no
                // case.
                if (old_path != finalPath)
                {
                    try
                    {
                        string Path_only = Path.GetDirectoryName(old_path);
                        string Name_only = Path.GetFileName(old_path);

                        string finalname = "";
                        switch (position)
                        {
                            case "0":
                                // Position "0" puts the text before the name, e.g. "A1.dwg" with
                                // "X_" gives "X_A1.dwg"; position "1" puts it after the name,
                                // before the extension, giving "A1X_.dwg".
                                finalname = Name_only.Insert(0, add_text);
                                break;
                            case "1":
                                finalname = Path.GetFileNameWithoutExtension(old_path) + add_text + Path.GetExtension(old_path);
                                break;
                            default:
                                // Any other position gives an empty name, so the target becomes
                                // the folder path itself.
                                finalname = "";
                                break;
                        }

                        finalPath = Path.Combine(Path_only, finalname);

                        // An empty add_text leaves the path unchanged, so no move happens and a
                        // Replace result is returned; the completion handler treats Replace and
                        // Add alike.
                        if (old_path != finalPath)
                        {
                            // An existing target is reported as an Error result and is not
                            // overwritten.
                            if (!File.Exists(finalPath))
                            {
                                File.Move(old_path, finalPath);
                                result = "Add|" + finalPath;
                            }
                            else
                            {
                                result = "Error|The file already exists, " + finalPath;
                            }
                        }
                        else
                        {
                            result = "Replace|" + old_path;
                        }
                    }
                    catch (Exception ex)
                    { result = "Error|" + ex.ToString(); }
                }
            return result;
        }

        /// <summary>
        /// Handles the DoWork event of the backgroundWorkerRename control. Renames the files.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The DoWorkEventArgs instance containing the event data.</param>
        private void backgroundWorkerRename_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and only calls the static rename methods with plain
            // strings, without touching the panel. An unknown kind leaves the result empty.
            string[] prop = (string[])e.Argument;
            string result = "";
            switch (prop[0])
            {
                case "Replace":
                    result = Rename_Replace_File(prop[1], prop[2], prop[3]);
                    break;
                case "Add":
                    result = Add_Replace_File(prop[1], prop[2], prop[3]);

                    break;
                default:
                    break;
            }
            e.Result = result;

        }
        /// <summary>
        /// Handles the RunWorkerCompleted event of the backgroundWorkerRename control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void backgroundWorkerRename_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Splits on '|' and passes on only the second part, so any text after a further '|' in
            // an exception message is dropped.
            string[] result = ((string)e.Result).Split(new char[] { '|' });
            switch (result[0])
            {
                // Success passes the new path on; the same done command serves both kinds.
                case "Replace":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_RemaneOneFileDone", result[1], null);
                    break;
                case "Add":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_RemaneOneFileDone", result[1], null);
                    break;
                case "Error":
                    // On error, rename_count is not advanced here, and no command for the next
                    // file is raised from this handler.
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Rename_Erorr", result[1], null);
                    break;
                default:
                    break;
            }
        }


        #endregion
    }
}
