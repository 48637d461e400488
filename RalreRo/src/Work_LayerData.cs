/*
 * Manages one layer data work item: its file list side panel, an empty right side panel, the main
 * layer data panel and the text box that shows results. The constructor builds both side panels
 * and hooks their mouse handlers onto the main window, and Dispose removes them again.
 * CreateContent must run before the saving, writing and listing methods, because they use the main
 * panel and text box it stores. Write_Files exports the file list and options as text files to a
 * temp folder, and List_LayerData reads a layer list file from that folder into the text box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Windows;
using System.Text;

namespace Ralrero
{
    class Work_LayerData
    {
        /// <summary>
        /// Option names. Write_Files writes the same keys as literal text, so renaming one here
        /// does not change the output.
        /// </summary>
        public class LAYERDATA_SETTINGS
        {
            public const string INC_XREF_LAYER = "INC_XREF_LAYER";
            public const string INC_LAYER_PROP = "INC_LAYER_PROP";
            public const string SEPERATOR = "SEPERATOR";
            public const string PROP_ON = "PROP_ON";
            public const string PROP_FREEZE = "PROP_FREEZE";
            public const string PROP_LOCK = "PROP_LOCK";
            public const string PROP_PLOT = "PROP_PLOT";
            public const string PROP_COLOR = "PROP_COLOR";
            public const string PROP_LINETYPE = "PROP_LINETYPE";
            public const string PROP_LINEWEIGHT = "PROP_LINEWEIGHT";
            public const string SEPARATOR_NAMING_TAB = "TAB";
            public const string SEPARATOR_NAMING_COMMA = "COMMA";
            public const string SEPERATOR_TYPE_TAB = "\t";
            public const string SEPERATOR_TYPE_COMMA = ",";
        }

        public string Work_Name;

        /// <summary>
        /// Set by Write_Files to the number of files written.
        /// </summary>
        public int Work_Change_Count;

        public Panel_Sides pt_side_panel_right;

        public Panel_Sides pt_side_panel_left;

        /// <summary>
        /// Always the file list panel this object created, even when a panel passed to the
        /// constructor is used as pt_side_panel_left.
        /// </summary>
        public Panel_Sides pt_side_panel_left_old;

        public Panel_Main_LayerData pt_main_panel;

        Grid pt_side_panel_child;

        Panel_Child_FileList pt_side_panel_file;

        public TabItem pt_parent_tabitem;

        string file_name;

        ListBox File_List;

        RichTextBox pt_layer_textbox;

        /// <summary>
        /// The order matters: both side panels must exist before Reg_Event_to_MainWindow subscribes
        /// their handlers. one_file_list is passed on to the file list panel.
        /// </summary>
        public Work_LayerData(string workname, Panel_Sides p_ps, bool one_file_list)
        {
            this.Work_Name = workname;
            this.pt_side_panel_child = new Grid();
            this.pt_side_panel_file = new Panel_Child_FileList(one_file_list);
            Create_Side_Panel();
            Create_FileListPanel(p_ps);
            Reg_Event_to_MainWindow();

        }

        /// <summary>
        /// Unsubscribes from the panels currently held, so pt_side_panel_left must not change
        /// between construction and this call, or the first panel's handlers stay attached to the
        /// main window.
        /// </summary>
        public void Dispose()
        {
            Remove_Event_to_MainWindow();
        }

        #region Create Logic

        public void Create_Side_Panel()
        {
            Panel_Sides ps = new Panel_Sides(false, pt_side_panel_child);
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_right = ps;
        }

        /// <summary>
        /// When p_ps is given, it becomes the active left panel, so the file list is shared with
        /// the caller; otherwise the newly built panel is used.
        /// </summary>
        public void Create_FileListPanel(Panel_Sides p_ps)
        {
            Panel_Sides ps = new Panel_Sides(true, pt_side_panel_file);
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            if (p_ps != null)
            {
                this.pt_side_panel_left = p_ps;
                this.pt_side_panel_left_old = ps;
            }
            else
            {
                this.pt_side_panel_left = ps;
                this.pt_side_panel_left_old = ps;
            }
            ps.UpdateLayout();

        }

        /// <summary>
        /// Each side panel gets the main window's mouse move, left-button-up and leave events,
        /// which fire anywhere in the window and not only over the panel.
        /// </summary>
        public void Reg_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_right.UserControl_MouseLeav;
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_left.UserControl_MouseLeav;
        }

        public void Remove_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_right.UserControl_MouseLeav;
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_left.UserControl_MouseLeav;
        }

        /// <summary>
        /// Enables and flashes the Start Reading button when the file list has at least one entry,
        /// and disables it when the list is empty. It does nothing before CreateContent and returns
        /// false in every case.
        /// </summary>
        public bool WorkReady()
        {
            if (this.pt_main_panel != null)
            {
                if (this.pt_side_panel_left.pt_listbox.Items.Count > 0)
                {
                    this.pt_main_panel.Button_Start_Reading.IsEnabled = true;
                    PG.Anime.ButtonFlash_Green(pt_main_panel.Button_Start_Reading);
                }
                else
                {
                    this.pt_main_panel.Button_Start_Reading.IsEnabled = false;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Stores the new panel and its text box in the fields that Save_Text_File, Write_Files and
        /// List_LayerData use.
        /// </summary>
        public Grid CreateContent()
        {
            Grid main_grid = new Grid();
            Panel_Main_LayerData p_main_layerdata = new Panel_Main_LayerData();
            pt_main_panel = p_main_layerdata;
            pt_layer_textbox = p_main_layerdata.Layer_textbox;

            main_grid.Children.Add(p_main_layerdata);
            return main_grid;
        }

        #region Logic

        public void Add_files(string[] file_list)
        {
            SharedFunctions.AddFilesToList(file_list, this.pt_side_panel_left.pt_listbox);
        }

        public void Remove_files()
        {
            SharedFunctions.Remove_Selected_from_ListBox(this.pt_side_panel_left.pt_listbox);
        }

        #endregion

        #region Read File

        /// <summary>
        /// Writes the text box's plain text as UTF-8 with a byte-order mark, replacing any existing
        /// content. An existing read-only file is refused with a message, and any exception, such
        /// as one from a bad path, is shown in a message box instead of being thrown.
        /// </summary>
        public void Save_Text_File(string file_name)
        {
            try
            {
                {
                    if (File.Exists(file_name))
                    {
                        FileInfo fi = new FileInfo(file_name);
                        if (!fi.IsReadOnly)
                        {
                            StreamWriter sw = new StreamWriter(file_name, false, Encoding.UTF8);
                            TextRange t1 = new TextRange(pt_layer_textbox.Document.ContentStart, pt_layer_textbox.Document.ContentEnd);
                            sw.Write(t1.Text);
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
                        StreamWriter sw = new StreamWriter(file_name, false, Encoding.UTF8);
                        TextRange t1 = new TextRange(pt_layer_textbox.Document.ContentStart, pt_layer_textbox.Document.ContentEnd);
                        sw.Write(t1.Text);
                        sw.Close();
                        ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes two files into the RalreRo folder under the User_Directory_Temp setting. The file
        /// list goes between '[FILELIST]' plus '{' and a closing '}' line, one ToolTip per item, so
        /// every item must be a ListBoxItem whose ToolTip holds the path.
        /// </summary>
        public void Write_Files()
        {
            // Filelist
            StreamWriter sw = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.File_Work_List, false);
            sw.WriteLine("[FILELIST]");
            sw.WriteLine("{");
            foreach (ListBoxItem dwg in pt_side_panel_left.pt_listbox.Items)
            {
                sw.WriteLine(dwg.ToolTip);
            }
            sw.WriteLine("}");
            sw.Close();

            Work_Change_Count = pt_side_panel_left.pt_listbox.Items.Count;

            // Layer Options
            sw = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.FILE_Work_Layerdata_Options, false);
            // IsChecked is nullable, so each line ends in True, False, or nothing when the box is
            // indeterminate.
            sw.WriteLine("INC_XREF_LAYER=" + this.pt_main_panel.CB_Xref_Layers.IsChecked);
            sw.WriteLine("INC_LAYER_PROP=" + this.pt_main_panel.CB_Inc_Layer_Prop.IsChecked);
            // Separator index 0 writes TAB and index 1 writes COMMA; any other index writes no
            // SEPERATOR line.
            switch (this.pt_main_panel.CB_Seperator.SelectedIndex)
            {
                case 0:
                    sw.WriteLine("SEPERATOR=TAB");
                    break;
                case 1:
                    sw.WriteLine("SEPERATOR=COMMA");
                    break;
            }
            sw.WriteLine("PROP_ON=" + this.pt_main_panel.CP_OPT_ON.IsChecked);
            sw.WriteLine("PROP_FREEZE=" + this.pt_main_panel.CP_OPT_FREEZE.IsChecked);
            sw.WriteLine("PROP_LOCK=" + this.pt_main_panel.CP_OPT_LOCK.IsChecked);
            sw.WriteLine("PROP_PLOT=" + this.pt_main_panel.CP_OPT_PLOT.IsChecked);
            sw.WriteLine("PROP_COLOR=" + this.pt_main_panel.CP_OPT_COLOR.IsChecked);
            sw.WriteLine("PROP_LINETYPE=" + this.pt_main_panel.CP_OPT_LINETYPE.IsChecked);
            sw.WriteLine("PROP_LINEWEIGHT=" + this.pt_main_panel.CP_OPT_LINEWEIGHT.IsChecked);

            sw.Close();
        }

        public int Get_File_Count()
        {
            return pt_side_panel_left.pt_listbox.Items.Count;
        }

        /// <summary>
        /// Reads the layer data file from the same temp folder into the text box, replacing its
        /// content. Sort index 0 shows the file as read plus a line break; index 1 shows a heading
        /// and each distinct layer line once.
        /// </summary>
        public void List_LayerData()
        {
            this.file_name = (ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.FILE_Work_Layerdata);

            if (File.Exists(file_name))
            {
                TextRange tr = new TextRange(pt_layer_textbox.Document.ContentStart, pt_layer_textbox.Document.ContentEnd);
                StreamReader sr = new StreamReader(file_name, Encoding.UTF8);

                // Any other index leaves the text box unchanged.
                switch (this.pt_main_panel.ComboBox_Sort.SelectedIndex)
                {
                    case 0:
                        tr.Text = "";
                        tr.Text = sr.ReadToEnd();
                        tr.Text = tr.Text + "\r\n";
                        break;

                    case 1:
                        {
                            tr.Text = "";
                            tr.Text = ";All layers on all drawings." + Environment.NewLine + Environment.NewLine;

                            // Keys drop repeats. Empty lines and lines starting with ';' are
                            // skipped, so the lines 'A', 'B', 'A', ';x' yield A and B, once each.
                            Dictionary <string, string > ld = new Dictionary<string, string>();

                            while (!sr.EndOfStream)
                            {
                                String ln = sr.ReadLine();
                                if (ln != "" && ln[0] != ';')
                                {
                                    if (!ld.ContainsKey(ln))
                                    {
                                        ld.Add(ln, "");
                                    }
                                }
                            }

                            foreach (string key in ld.Keys)
                            {
                                tr.Text = tr.Text + key + Environment.NewLine;
                            }
                            tr.Text += "\r\n";
                            break;
                        }
                }

                sr.Close();
            }
            else
            {
                // A missing data file is reported in a message box, not thrown.
                MessageBox.Show("File (" + this.file_name + ") not found!");
            }
        }

        #endregion

    }
}
