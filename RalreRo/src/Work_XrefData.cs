using System;
using System.Windows.Controls;
using Ralrero.PG;
using System.Windows.Media.Effects;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Windows.Documents;
using System.Text;

namespace Ralrero
{
    /// <summary>
    /// Work that lists xref data of drawings
    /// </summary>
    internal class Work_XrefData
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
        public Panel_Sides pt_side_panel_left_old;
        // Main panel
        public Panel_Main_XrefData pt_main_panel;
        // Side panels
        private Grid pt_side_panel_child;
        private Panel_Child_FileList pt_side_panel_file;

        public TabItem pt_parent_tabitem;

        string file_name;
        ListBox File_List;
        RichTextBox pt_layer_textbox;
        public class XREFDATA_SETTINGS
        {
            public const string GET_XREF_NAME = "XREF_NAME";
            public const string GET_XREF_PATH = "XREF_PATH";
        }

        #region Base layout

        /// <summary>
        /// Constructor for the Work_XrefData class
        /// </summary>
        public Work_XrefData(string workname , Panel_Sides p_ps, bool one_file_list)
        {
            // Both side panels are built before the mouse handlers are registered, since the
            // handlers bind to the panel instances.
            Work_Name = workname;

            pt_side_panel_child = new Grid();
            pt_side_panel_file = new Panel_Child_FileList(one_file_list);

            Create_Side_Panel();
            Create_FileListPanel(p_ps);
            Reg_Event_to_MainWindow();
        }

        /// <summary>
        /// Removes the events registered on the main window.
        /// </summary>
        public void Dispose()
        {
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
        public void Create_FileListPanel(Panel_Sides p_ps)
        {
            Panel_Sides panel_left = new Panel_Sides(true, pt_side_panel_file);
            panel_left.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            // A panel passed in replaces the new file-list panel as the left panel, but the new
            // one is still kept in pt_side_panel_left_old.
            if (p_ps != null)
            {
                this.pt_side_panel_left = p_ps;
                this.pt_side_panel_left_old = panel_left;
            }
            else
            {
                this.pt_side_panel_left = panel_left;
                this.pt_side_panel_left_old = panel_left;
            }
            panel_left.UpdateLayout();
        }

        public void Reg_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove += new MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            // The handlers bind to whatever pt_side_panel_left holds now; it must not change
            // before Remove_Event_to_MainWindow runs, or the old handlers stay attached.
            ProgramManager.This.pt_MainWindow.MouseMove += new MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }
        public void Remove_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove -= new MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove -= new MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }

        /// <summary>
        /// Enables the start button when the file list holds files.
        /// </summary>
        /// <returns>Always false.</returns>
        public bool WorkReady()
        {
            //set ready flag for work
            if (pt_main_panel != null)
            {
                // Unlike the rename work, this also disables the button again when the list
                // becomes empty.
                if (pt_side_panel_left.pt_listbox.Items.Count > 0)
                {
                    pt_main_panel.Button_Start_Reading.IsEnabled = true;
                    Anime.ButtonFlash_Green(pt_main_panel.Button_Start_Reading);
                }
                else
                {
                    pt_main_panel.Button_Start_Reading.IsEnabled = false;
                }
            }
            return false;
        }
        /// <summary>
        /// Creates the visual content for the work.
        /// </summary>
        /// <returns>A Grid object containing the content.</returns>
        public Grid CreateContent()
        {
            Grid page = new Grid();
            Panel_Main_XrefData work_panel = new Panel_Main_XrefData();
            pt_main_panel = work_panel;
            // The report box reference is kept here; saving and listing before CreateContent runs
            // would fail on a null box.
            pt_layer_textbox = work_panel.Layer_textbox;


            page.Children.Add(work_panel);

            return page;
        }

        #endregion
        #region  XrefData work bas

        /// <summary>
        /// Adds files to the file list box.
        /// </summary>
        /// <param name="file_list">The list of files to be added.</param>
        public void Add_files(string[] file_list)
        {
            SharedFunctions.AddFilesToList(file_list, pt_side_panel_left.pt_listbox);
        }
        /// <summary>
        /// Removes the selected files from the file list box.
        /// </summary>
        public void Remove_files()
        {
            SharedFunctions.Remove_Selected_from_ListBox(pt_side_panel_left.pt_listbox);
        }
        /// <summary>
        /// Saves the text of the report box to a file.
        /// </summary>
        /// <param name="file_name">The name of the file to save.</param>
        public void Save_Text_File(string file_name)
        {
            try
            {
                if (File.Exists(file_name))
                {
                    FileInfo F = new FileInfo(file_name);
                    // A read-only target is reported and not overwritten; a new file is written
                    // without that check.
                    if (F.IsReadOnly == false)
                    {
                        // UTF-8 output matches the encoding List_XrefData uses to read the report.
                        StreamWriter sw = new StreamWriter(file_name, false, System.Text.Encoding.UTF8);
                        TextRange textRange = new TextRange(
                        // TextPointer to the start of content in the RichTextBox.
                        pt_layer_textbox.Document.ContentStart,
                        // TextPointer to the end of content in the RichTextBox.
                        pt_layer_textbox.Document.ContentEnd
                        );
                        sw.Write(textRange.Text);
                        sw.Close();
                        ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                    }
                    else
                    {
                        MessageBox.Show("File is readonly!");
                    }
                }
                else
                {
                    StreamWriter sw = new StreamWriter(file_name, false, System.Text.Encoding.UTF8);
                    TextRange textRange = new TextRange(
                    // TextPointer to the start of content in the RichTextBox.
                    pt_layer_textbox.Document.ContentStart,
                    // TextPointer to the end of content in the RichTextBox.
                    pt_layer_textbox.Document.ContentEnd
                    );
                    sw.Write(textRange.Text);
                    sw.Close();
                    ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + ex.Message);
            }

        }
        /// <summary>
        /// Writes the file list and the xref data options.
        /// </summary>
        /// <returns>None.</returns>
        public void Write_Files()
        {
            //FILELIST
            StreamWriter sw = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" +
                ProgramManager.This.Program_Settings.File_Work_List, false);
            // The list is written as a [FILELIST] block in braces, one full path per line, taken
            // from each item's ToolTip.
            sw.WriteLine("[FILELIST]");
            sw.WriteLine("{");
            foreach (ListBoxItem ListBox_item in pt_side_panel_left.pt_listbox.Items)
            {
                sw.WriteLine(ListBox_item.ToolTip);
            }
            sw.WriteLine("}");
            sw.Close();

            // The change count is the number of listed files written out.
            Work_Change_Count = pt_side_panel_left.pt_listbox.Items.Count;

            //XREF data files
            sw = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" +
                ProgramManager.This.Program_Settings.FILE_Work_Xrefdata_Options, false);
            // Options are written as KEY=True or KEY=False; a nullable checkbox writes an empty
            // value when its state is undetermined.
            sw.WriteLine("XREF_NAME=" + this.pt_main_panel.CB_Xref_Name.IsChecked.ToString());
            sw.WriteLine("XREF_PATH=" + this.pt_main_panel.CB_Xref_Path.IsChecked.ToString());
            sw.Close();
        }

        /// <summary>
        /// Gets the count of files in the file ListBox.
        /// </summary>
        /// <returns>The count of files.</returns>
        public int Get_File_Count()
        {
            return pt_side_panel_left.pt_listbox.Items.Count;
        }
        public void List_XrefData()
        {
            file_name = ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" +
                ProgramManager.This.Program_Settings.FILE_Work_Xrefdata;

            if (File.Exists(file_name))
            {
                TextRange textRange = new TextRange(
                // TextPointer to the start of content in the RichTextBox.
                pt_layer_textbox.Document.ContentStart,
                // TextPointer to the end of content in the RichTextBox.
                pt_layer_textbox.Document.ContentEnd
                );
                StreamReader sr = new StreamReader(file_name, Encoding.UTF8);
                // Setting the range text replaces the whole document, so the old report is cleared
                // before the new one is loaded.
                textRange.Text = "";
                textRange.Text = sr.ReadToEnd();
                textRange.Text += "\r\n";
                sr.Close();
            }
            else
            {
                System.Windows.MessageBox.Show("File (" + file_name + ") not found!");
            }
        }

        #endregion

    }
}
