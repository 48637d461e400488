/*
 * Drives one block-attribute revision job for drawing files. It polls for a text data file in the
 * temp folder and parses it into AcadBlockDataCollection (files holding blocks holding
 * attributes). It then lists the blocks by layout in the right side panel and builds a DataGrid
 * with one row per instance of the selected block and one column per property. Edited cells are
 * copied back into that collection, and the changed blocks, plus the list of files they belong to,
 * are written to further temp files. CreateContent must run before LinkDataToGrid,
 * Show_Hide_Column or DataGrid_Ini_ShowHide, since those use the grid and toolbar it stores. A
 * typical order is ReadBlockFromFile, LinkDataToGrid, ConvetGridDataToDataClassTabel,
 * WriteChangesToFile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Timers;

namespace Ralrero
{
    // --------------------------------------------------------------------
    // Work_AcadBlockRev
    // --------------------------------------------------------------------
    class Work_AcadBlockRev
    {
        /// <summary>
        /// Application resource key, looked up in CreateContent and passed as TemplateName to every
        /// column LinkDataToGrid creates.
        /// </summary>
        const string DATAGRIDTEMPLAT_NAME = "CS_CustomTemplate";
        public string Work_Name;

        /// <summary>
        /// Set by WriteChangesToFile to the number of changed files and by AutoCad_Write_Files to
        /// the number of listed files.
        /// </summary>
        public int Work_Change_Count;
        // --------------------------------------------------------------------

        private CustomDataGrid pt_datagrid;
        /// <summary>
        /// Null until CreateContent runs; DataGrid_Ini_ShowHide checks for that.
        /// </summary>
        private Panel_Main_AcadBlockRev_Toolbar pt_panel_main_rev_toolbar;

        public Panel_Sides pt_side_panel_right;
        /// <summary>
        /// The constructor points pt_side_panel_left either at a panel passed in by the caller or
        /// at its own new file-list panel, while pt_side_panel_left_old always holds the new one.
        /// </summary>
        public Panel_Sides pt_side_panel_left;

        // for one file mode
        public Panel_Sides pt_side_panel_left_old;

        private Panel_Child_AcadBlockRev pt_side_panel_child;
        private Panel_Child_FileList pt_side_panel_file;

        /// <summary>
        /// A new one-shot timer is made on each Left Ctrl release; it clears command_ctrl one
        /// second later.
        /// </summary>
        private System.Timers.Timer command_timmer;
        /// <summary>
        /// True for about one second after Left Ctrl is released. While set, KeyUp_Event does not
        /// start typing into a cell.
        /// </summary>
        private bool command_ctrl;
        // --------------------------------------------------------------------
        public System.Windows.Controls.TabItem pt_parent_tabitem;

        /// <summary>
        /// Replaced on every LinkDataToGrid call and bound to the grid; it holds one row per
        /// matching block instance.
        /// </summary>
        ObservableCollection<BlockGridCollection> pr_blockGridCollection;

        private AcadBlockDataCollection pr_acadblockdatacollection = new AcadBlockDataCollection();

        public string work_session_id = "";
        /// <summary>
        /// Maps block keys (block name, or "*" plus id) to their layouts; it fills the side panel's
        /// block list.
        /// </summary>
        public Block_Layout_Dictionary block_layout_dictionary = new Block_Layout_Dictionary();

        /// <summary>
        /// The child panels are created before Create_Side_Panel and Create_FileListPanel wrap
        /// them. Both side panels must exist before Reg_Event_to_MainWindow subscribes their
        /// handlers. A null p_ps gives this job its own file panel.
        /// </summary>
        public Work_AcadBlockRev(string workname, Panel_Sides p_ps, bool one_file_list)
        {
            pr_acadblockdatacollection = new AcadBlockDataCollection();
            pr_blockGridCollection = new ObservableCollection<BlockGridCollection>();

            Work_Name = workname;
            pt_side_panel_child = new Panel_Child_AcadBlockRev();
            pt_side_panel_file = new Panel_Child_FileList(one_file_list);

            Create_Side_Panel();
            Create_FileListPanel(p_ps);

            // redister to main window to make panel movable
            Reg_Event_to_MainWindow();
        }

        // redister to main window to make panel movable ----------------------
        public void Reg_Event_to_MainWindow()
        {
            // Hooks the main window, not the panels, so move, release and leave are seen wherever
            // the pointer is while a panel is dragged. Each call adds another set of
            // subscriptions.
            ProgramManager.This.pt_MainWindow.MouseMove += new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);
            ProgramManager.This.pt_MainWindow.MouseMove += new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }

        public void Remove_Event_to_MainWindow()
        {
            // Removing with new delegate instances works because delegates compare equal by target
            // and method. Each call removes one subscription per handler.
            ProgramManager.This.pt_MainWindow.MouseMove -= new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove -= new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }

        /// <summary>
        /// Detaches the window handlers so the window no longer calls into these panels, then drops
        /// both collections. After this, WorkReady returns false and Reset_Data_Old_is_New does
        /// nothing, because both check for null.
        /// </summary>
        public void Dispose()
        {
            Remove_Event_to_MainWindow();
            pr_acadblockdatacollection = null;
            pr_blockGridCollection = null;
        }

        /// <summary>
        /// Builds the job's content: toolbar and scroll viewer share one Grid cell, and the
        /// DataGrid sits inside the viewer. It stores the grid and toolbar for later calls. Columns
        /// are created later by LinkDataToGrid.
        /// </summary>
        public Grid CreateContent()
        {
            object item = null;
            Grid grid = new Grid();
            ScrollViewer viewer = new ScrollViewer();
            CustomDataGrid datagrid = new CustomDataGrid();
            Panel_Main_AcadBlockRev_Toolbar rev_toolbar = new Panel_Main_AcadBlockRev_Toolbar();

            // The LostFocus handler is empty; only KeyUp has an effect.
            datagrid.LostFocus += new System.Windows.RoutedEventHandler(this.LostFocus_Event);
            datagrid.KeyUp += new System.Windows.Input.KeyEventHandler(this.KeyUp_Event);

            // create datagrid
            datagrid.AutoGenerateColumns = false;
            // Rows mirror the parsed blocks, so users can't add or delete them. Extended selection
            // over cells or row headers allows multi-cell selection.
            datagrid.CanUserAddRows = false;
            datagrid.CanUserDeleteRows = false;
            datagrid.SelectionMode = DataGridSelectionMode.Extended;
            datagrid.SelectionUnit = DataGridSelectionUnit.CellOrRowHeader;



            // Sorting is off, so rows keep the order LinkDataToGrid built, which the alternating
            // per-file Row_Color depends on.
            datagrid.CanUserSortColumns = false;

            // TryFindResource returns null when the key is missing; the template is then left
            // unset instead of throwing.
            item = Application.Current.TryFindResource(DATAGRIDTEMPLAT_NAME);
            if (item != null)
            {
                datagrid.ItemTemplate = (DataTemplate)item;
            }

            // set datagrid in view
            viewer.Margin = new Thickness(0, 28, 0, 0);


            // add to stacktpanel
            grid.Children.Add(rev_toolbar);
            // The viewer is added second and has a top margin of 28, so it sits below the toolbar
            // in the same cell.
            grid.Children.Add(viewer);

            // sett viewr 
            viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            // tildel dataGrid
            pt_datagrid = datagrid;
            pt_panel_main_rev_toolbar = rev_toolbar;



            // Ini correct scrolling issues
            datagrid.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            // With the grid's own scrollbars off, only the outer ScrollViewer scrolls.
            datagrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            viewer.Content = datagrid;
            return grid;
        }

        /// <summary>
        /// Hides or shows the first column whose Header is c_name. A missing column is ignored.
        /// Needs CreateContent to have run.
        /// </summary>
        public void Show_Hide_Column(string c_name, bool isVisible)
        {
            Visibility v;

            if (isVisible)
            {
                v = Visibility.Visible;
            }
            else
            {
                v = Visibility.Collapsed;
            }

            var test = pt_datagrid.Columns.FirstOrDefault(c => c.Header == c_name);
            if (test != null) test.Visibility = v;
        }

        // -------------------------------------------------------------------- 
        private void LostFocus_Event(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        // -----------------------------------------------------------------------
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Fires once, one second after the last Left Ctrl release, ending the window in which
            // typing is ignored.
            command_ctrl = false;
        }

        // -------------------------------------------------------------------- 
        private void KeyUp_Event(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only a key-up of Left Ctrl starts the timer; Right Ctrl does not.
            if (e.Key == Key.LeftCtrl)
            {
                command_timmer = new System.Timers.Timer(1000);
                command_timmer.Elapsed += OnTimedEvent;
                command_timmer.AutoReset = false;
                command_timmer.Enabled = true;
                command_ctrl = true;
            }

            // om man trykker på en knap uden CTRL = start direkte rediger mode med tast

            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !command_ctrl)
            {
                // A key pressed on a cell, with Left Ctrl neither held nor just released, starts
                // editing. The source's type is checked by its ToString text containing the
                // DataGridCell type name.
                if (e.OriginalSource.ToString().Contains("System.Windows.Controls.DataGridCell"))
                {
                    TextBox t = SharedFunctions.FindVisualChild<TextBox>((DataGridCell)e.OriginalSource);

                    // D0..Z is one contiguous span of the Key enum: digits D0–D9 followed by
                    // letters A–Z. Other keys, apart from Space below, are ignored.
                    if (e.Key >= Key.D0 && e.Key <= Key.Z)
                        {
                            if (t != null)
                            {
                                t.Focus();
                                // Replaces the cell text with the key's name as given by
                                // KeyConverter; pressing A gives "A" whatever the Shift state.
                                t.Text = new System.Windows.Input.KeyConverter().ConvertToString(e.Key);
                                // Moves the caret past the inserted character so further typing
                                // appends.
                                t.SelectionStart = t.Text.Length + 1;
                            }
                        }
                        else if (e.Key == Key.Space && t != null)
                        {
                            // Space keeps the old text but selects it all, so the next keystroke
                            // overwrites it.
                            t.Focus();
                            t.SelectAll();
                        }
                    }
                }
        }

        // -------------------------------------------------------------------- 
        public void LinkDataToGrid()
        {
            // Rebuilds rows and columns for the block chosen in the side panel. With no selection,
            // the grid gets an empty collection but keeps its old columns.
            int colum_num = 2;
            string file_name_old = "";
            int row_color = 1;

            // vælg sektion der skal vises
            string sideName = "";
            bool isID = false;

            pr_blockGridCollection = null;
            pr_blockGridCollection = new ObservableCollection<BlockGridCollection>();

            pt_datagrid.ItemsSource = pr_blockGridCollection;

            if (pt_side_panel_child.BlockListBox.SelectedIndex >= 0)
            {
                pt_datagrid.Columns.Clear();

                // A leading '*' marks an id key, as Update_Layout_Dictionary builds them; for
                // example "*2F" matches blocks whose Block_Id is "2F".
                sideName = ((System.Windows.Controls.ListBoxItem)pt_side_panel_child.BlockListBox.SelectedItem).Content.ToString();

                if (sideName[0] == '*')
                {
                    sideName = sideName.Remove(0, 1);
                    isID = true;
                }
                else
                {
                    isID = false;
                }

                foreach (AcadFile file in pr_acadblockdatacollection)
                {
                    foreach (AcadBlock block_data in file)
                    {
                        // Name keys match by Block_Name, id keys by Block_Id; every match in every
                        // file becomes one row.
                        if ((block_data.Block_Name == sideName && isID == false) || (block_data.Block_Id  == sideName && isID != false))
                        {
                            colum_num = 3;
                            // Three fixed properties come first, then one per attribute, in the
                            // block's order.
                            BlockGridProperty[] v = new BlockGridProperty[block_data.Count + 3];

                            v[0] = new BlockGridProperty("File Name", file.File_Name, "1");
                            v[1] = new BlockGridProperty("Position", block_data.Ins_Point_S, "1");
                            v[2] = new BlockGridProperty("Layout", block_data.Layout_Name, "2");
                            foreach (AcadAttribute attribute in block_data)
                            {
                                v[colum_num] = new BlockGridProperty(attribute.Tag, attribute.Att_Value, "2");
                                colum_num++;
                            }

                            BlockGridCollection who = new BlockGridCollection(v);
                            who.BlockName = block_data.Block_Name;
                            who.FileName = file.File_Name;
                            who.File_Path = file.File_Path;

                            who.Layout_Name = block_data.Layout_Name;
                            who.Block_ID = block_data.Block_Id;

                            // Row_Color flips between 1 and 2 whenever File_Name differs from the
                            // previous row's. Files A, A, B, C give 2, 2, 1, 2. The comparison is
                            // by file name, not path.
                            if (file_name_old == file.File_Name)
                            {
                                who.Row_Color = row_color;
                            }
                            else
                            {
                                if (row_color == 1)
                                {
                                    row_color = 2;
                                }
                                else
                                {
                                    row_color = 1;
                                }
                                who.Row_Color = row_color;
                            }

                            pr_blockGridCollection.Add(who);

                            file_name_old = file.File_Name;
                        }
                    }
                }

                // Columns come only from the first row and bind by index, Properties[i]. Rows with
                // more attributes than the first show only as many columns as it has.
                foreach (var x in pr_blockGridCollection.First().Properties.Select((x, i) => new { Name = x.Name, Index = i }).ToArray())
                {
                    var binding = new Binding(String.Format("Properties[{0}]", x.Index));

                    var dgc = new CustomBoundColumnTest { Header = x.Name, Binding = binding, TemplateName = DATAGRIDTEMPLAT_NAME };

                    pt_datagrid.Columns.Add(dgc);
                }
            }
        }

        // -------------------------------------------------------------------- 
        public void DataGrid_Ini_ShowHide()
        {
            // Newly created columns are visible, so this is called after LinkDataToGrid. Only an
            // unchecked state (false) hides a column; null leaves it shown.
            if (pt_panel_main_rev_toolbar != null)
            {
                if (pt_panel_main_rev_toolbar.Work_Command_AcadBlock_Tools_ShowLayout.IsChecked == false)
                {
                    Show_Hide_Column("Layout", false);
                }

                if (pt_panel_main_rev_toolbar.Work_Command_AcadBlock_Tools_ShowPosition.IsChecked == false)
                {
                    Show_Hide_Column("Position", false);
                }
            }
        }

        // -------------------------------------------------------------------- 
        public bool ReadBlockFromFile()
        {
            // Reads from the temp folder setting plus \RalreRo\ plus the data file name. The bool
            // is true on failure; on failure the block list is left as it was.
            bool Massage_Error = ReadBlockInfoFromFile(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_Block_Data, pr_acadblockdatacollection);

            if (Massage_Error == false)
            {
                pt_side_panel_child.BlockListBox.Items.Clear();

                // The dictionary is rebuilt before the list because the list is filled from it.
                Update_Layout_Dictionary();
                Update_Layout_Block_List();

                // The grid-generation button is enabled only when at least one block is listed.
                if (pt_side_panel_child.BlockListBox.Items.Count > 0)
                {
                    pt_side_panel_child.Work_Command_AcadBlockRev_GenerateGridMatrix.IsEnabled = true;
                    return Massage_Error;
                }
                else
                {
                    pt_side_panel_child.Work_Command_AcadBlockRev_GenerateGridMatrix.IsEnabled = false;
                }

            }

            return Massage_Error;
        }

        // --------------------------------------------------------------------
        public void Update_Layout_Block_List()
        {
            // The layout combo's selected index chooses which layouts' blocks go into the list.
            block_layout_dictionary.Uppdate_ListBox(pt_side_panel_child.BlockListBox, pt_side_panel_child.Layout_Select.SelectedIndex);
        }

        // --------------------------------------------------------------------
        public void Update_Layout_Dictionary()
        {
            // A name containing '*' is keyed by "*" plus Block_Id, so each such block instance has
            // its own entry. For example, a block whose name contains '*' and whose id is "2F"
            // gets the key "*2F".
            block_layout_dictionary.ClearAll();

            foreach (AcadFile file in pr_acadblockdatacollection)
            {
                foreach (AcadBlock block_data in file)
                {
                    string block_key = block_data.Block_Name;
                    if (block_key.Contains("*"))
                    {
                        block_key = "*" + block_data.Block_Id;
                    }
                    else
                    {
                        block_key = block_data.Block_Name;
                    }

                    block_layout_dictionary.Add_Block(block_key, block_data.Layout_Name);
                }
            }
        }

        /// <summary>
        /// Waits for the file to appear, sleeping C_WAIT_TIME_FILE_READ between tries, and gives up
        /// after more than C_WAIT_COUNT_FILE misses. Giving up shows a message and returns true;
        /// success returns false. acad_BDC is cleared only once the file exists, so a failed wait
        /// leaves the old data.
        /// </summary>
        public bool ReadBlockInfoFromFile(string File_Path, AcadBlockDataCollection acad_BDC)
        {
            bool x_ok = false;
            bool massageerror = false;
            int failcount = 0;

            // -- Læs block Info filen

            while (x_ok == false)
            {
                if (System.IO.File.Exists(File_Path))
                {
                    using StreamReader l_stream = new StreamReader(File_Path);
                    string l_l;

                    acad_BDC.Clear();

                    while (!l_stream.EndOfStream)
                    {
                        // FILE
                        AcadFile acad_file;
                        // Block
                        AcadBlock acad_block;
                        AcadAttribute acad_attribute;

                        l_l = l_stream.ReadLine();

                        // Each file section is [FILE], "{", the path, then blocks until "}".
                        // Unexpected lines outside a section are skipped.
                        if (l_l == "[FILE]")
                        {
                            if (l_stream.ReadLine() == "{")
                            {
                                l_l = l_stream.ReadLine();

                                // Stores the bare file name for display and the full line as the
                                // path.
                                acad_file = new AcadFile(System.IO.Path.GetFileName(l_l), l_l);
                                acad_BDC.Add(acad_file);
                                l_l = l_stream.ReadLine();

                                // ---------------------------------------------------------------------
                                while (l_l != "}" && l_l != null)
                                {
                                    //Block

                                    if (l_l == "[BLOCK]")
                                    {
                                        if (l_stream.ReadLine() == "{")
                                        {
                                            // C# evaluates arguments left to right, so the three
                                            // lines after "{" are passed in file order.
                                            acad_block = new AcadBlock(l_stream.ReadLine(), l_stream.ReadLine(), l_stream.ReadLine());

                                            acad_file.Add(acad_block);

                                            // After "[POSITION]", "{" and three coordinate lines,
                                            // the next read consumes the section's closing line.
                                            if (l_stream.ReadLine() == "[POSITION]")
                                            {
                                                if (l_stream.ReadLine() == "{")
                                                {
                                                    acad_block.Point_X = l_stream.ReadLine();
                                                    acad_block.Point_Y = l_stream.ReadLine();
                                                    acad_block.Point_Z = l_stream.ReadLine();

                                                    // Invariant culture makes '.' the decimal separator
                                                    // on every machine; a malformed coordinate throws
                                                    // FormatException.
                                                    double px = Convert.ToDouble(acad_block.Point_X, NumberFormatInfo.InvariantInfo);
                                                    double py = Convert.ToDouble(acad_block.Point_Y, NumberFormatInfo.InvariantInfo);
                                                    double pz = Convert.ToDouble(acad_block.Point_Z, NumberFormatInfo.InvariantInfo);

                                                    acad_block.Ins_Point_D = new Point3D(px, py, pz);
                                                    // The raw coordinate text joined with commas is what
                                                    // the Position column shows.
                                                    acad_block.Ins_Point_S = acad_block.Point_X + "," + acad_block.Point_Y + "," + acad_block.Point_Z;
                                                }
                                                l_l = l_stream.ReadLine();
                                            }

                                            // [ATTRIBUTES] holds tag and value line pairs until
                                            // "}"; a tag at end of file gets a null value.
                                            if (l_stream.ReadLine() == "[ATTRIBUTES]")
                                            {
                                                if (l_stream.ReadLine() == "{")
                                                {
                                                    l_l = l_stream.ReadLine();
                                                    while (l_l != "}" && l_l != null)
                                                    {
                                                        acad_attribute = new AcadAttribute();
                                                        acad_attribute.Tag = l_l;
                                                        acad_attribute.Att_Value = l_stream.ReadLine();
                                                        acad_block.Add(acad_attribute);

                                                        l_l = l_stream.ReadLine();
                                                    }
                                                }
                                            }
                                        }
                                        // Consumes the block's closing line; the read after it
                                        // gets the next [BLOCK] or the file's "}".
                                        l_l = l_stream.ReadLine();
                                    }

                                    l_l = l_stream.ReadLine();
                                }
                            }
                        }
                    }
                    l_stream.Close();
                    x_ok = true;
                }
                else
                {
                    // Each miss waits and counts; the loop ends at success or when the count
                    // passes the limit.
                    Thread.Sleep(ProgramSetting.C_WAIT_TIME_FILE_READ);
                    failcount++;
                    if (failcount > ProgramSetting.C_WAIT_COUNT_FILE)
                    {
                        x_ok = true;
                        massageerror = true;
                    }
                }
            }


            if (massageerror == true)
            {
                MessageBox.Show("Error! - Cant read data file (" + File_Path + ")!");
            }

            return massageerror;
        }

        // --------------------------------------------------------------------
        public void ConvetGridDataToDataClassTabel()
        {
            // alle block
            foreach (BlockGridCollection item in pr_blockGridCollection)
            {
                // Copies edited grid cells back into the parsed data. A row is matched to its
                // block by file path, name, id, and the row's Layout_Name against the block's
                // Old_Layout_Name.
                if (item.HasChanges() == true) // vidis der er ændring på blokken
                {
                    // alle filer
                    foreach (AcadFile file in pr_acadblockdatacollection)
                    {
                        if (file.File_Path == item.File_Path) // vi er i den rigtige file
                        {
                            // hvis det er den
                            foreach (AcadBlock block in file)
                            {
                                // sørger for at det er den rigtige (navn+layout+id - det skal være det samme)
                                if (block.Block_Name == item.BlockName && block.Old_Layout_Name == item.Layout_Name && block.Block_Id == item.Block_ID)
                                {
                                    foreach (BlockGridProperty prop in item.Properties)
                                    {
                                        if (prop.HasChange == true) // ændring på attributen
                                        {
                                            // A changed "Layout" cell moves the block to another
                                            // layout. Other cells go to every attribute with the
                                            // same tag, carrying the change flag and old value.
                                            if (prop.Name == "Layout")
                                            {
                                                block.Layout_Name = prop.Value;
                                            }
                                            else
                                            {
                                                foreach (AcadAttribute attribut in block)
                                                {
                                                    if (attribut.Tag == prop.Name)
                                                    {
                                                        attribut.Att_Value = prop.Value;
                                                        attribut.Has_Change = prop.HasChange;
                                                        attribut.Old_Value = prop.Oldvalue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // --------------------------------------------------------------------
        public void WriteChangesToFile()
        {
            // liste af filer der skal behandles
            List<string> file_change_list = new List<string>();

            // Overwrites the changes file. Each changed file gets [FILE], "{", its path, its
            // changed blocks, then "}". Each block section holds id, name, new and old layout,
            // then [ATTRIBUTES] with tag, new value and old value triples.
            StreamWriter l_stream = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_Block_Changes, false);

            foreach (AcadFile file in pr_acadblockdatacollection)
            {
                if (file.Has_Changes == true)
                {
                    file_change_list.Add(file.File_Path);
                    l_stream.WriteLine("[FILE]");
                    l_stream.WriteLine("{");
                    l_stream.WriteLine(file.File_Path);

                    foreach (AcadBlock block in file)
                    {
                        // A block with only a layout change still writes an empty attribute
                        // section.
                        if (block.Has_Attribute_Changes == true || block.Has_Layout_Changes == true)
                        {
                            l_stream.WriteLine("[BLOCK]");
                            l_stream.WriteLine("{");
                            l_stream.WriteLine(block.Block_Id);
                            l_stream.WriteLine(block.Block_Name);
                            l_stream.WriteLine(block.Layout_Name);
                            l_stream.WriteLine(block.Old_Layout_Name);

                            l_stream.WriteLine("[ATTRIBUTES]");
                            l_stream.WriteLine("{");
                            
                            
                            if (block.Has_Attribute_Changes == true)
                            {
                                foreach (AcadAttribute attribut in block)
                                {
                                    if (attribut.Has_Change == true)
                                    {
                                        l_stream.WriteLine(attribut.Tag);
                                        l_stream.WriteLine(attribut.Att_Value);
                                        l_stream.WriteLine(attribut.Old_Value);
                                    }
                                }
                            }
                            
                            l_stream.WriteLine("}");
                            l_stream.WriteLine("}");
                        }
                    }

                    l_stream.WriteLine("}");
                }
            }

            l_stream.Close();


            // Skriv filelist
            l_stream = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_List, false);

            // Overwrites the file list with the paths of the files written above, in the same
            // order; Work_Change_Count becomes their number.
            l_stream.WriteLine("[FILELIST]");
            l_stream.WriteLine("{");

            foreach (string file in file_change_list)
            {
                l_stream.WriteLine(file);
            }

            l_stream.WriteLine("}");
            l_stream.Close();

            // opdater antal change et work har
            Work_Change_Count = file_change_list.Count;
        }

        // --------------------------------------------------------------------
        public bool WorkReady()
        {
            // True when the summed Changes_Count over all rows is nonzero; no rows, or a disposed
            // job, gives false.
            int changec = 0;
            if (pr_blockGridCollection != null)
            {
                foreach (BlockGridCollection item in pr_blockGridCollection)
                {
                    changec = changec + item.Changes_Count;
                }
            }
            if (changec == 0)
            {
                return false;
            }
            return true;
        }

        // --------------------------------------------------------------------
        public void Reset_Data_Old_is_New(Work_Status ws)
        {
            if (pr_blockGridCollection != null)
            {
                foreach (BlockGridCollection item in pr_blockGridCollection)
                {
                    // Only rows whose file's highest warning is "Good" take their new values as
                    // the old ones; other rows stay marked as changed.
                    if (ws.Get_Higest_Warning(item.File_Path) == "Good")
                    {
                        item.Reset_Old_is_New();
                    }
                }
            }
        }

        // --------------------------------------------------------------------
        public int Get_File_Count()
        {
            int out_n = 0;

            // Returns 0 while the left panel has no list box.
            if (pt_side_panel_left.pt_listbox != null)
            {
                out_n = pt_side_panel_left.pt_listbox.Items.Count;
            }

            return out_n;
        }

        // --------------------------------------------------------------------
        public void Autocad_MakeChanges()
        {
        }
        // --------------------------------------------------------------------
        // File panel
        public void Create_FileListPanel(Panel_Sides p_ps)
        {
            // The file panel is built with true and the block panel with false; both get the
            // shared middle grid from ProgramManager.
            Panel_Sides PS = new Panel_Sides(true, pt_side_panel_file);

            // midstock hent fra programmanager som holder styr på den
            PS.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;

            if (p_ps != null)
            {
                pt_side_panel_left = p_ps;
                pt_side_panel_left_old = PS;
            }
            else
            {
                pt_side_panel_left = PS;
                pt_side_panel_left_old = PS;
            }
        }

        // --------------------------------------------------------------------
        // Side panel
        public void Create_Side_Panel()
        {
            // The right panel wraps the block list child and always belongs to this job.
            Panel_Sides PS = new Panel_Sides(false, pt_side_panel_child);

            // midstock hent fra programmanager som holder styr på den
            PS.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;

            pt_side_panel_right = PS;
        }

        // --------------------------------------------------------------------
        public void AutoCad_Write_Files()
        {
            // Overwrites the same file-list file as WriteChangesToFile, but lists every item in
            // the left panel, written through each item's ToolTip, whether changed or not.
            StreamWriter l_stream = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_List, false);

            l_stream.WriteLine("[FILELIST]");
            l_stream.WriteLine("{");

            foreach (System.Windows.Controls.ListBoxItem item in pt_side_panel_left.pt_listbox.Items)
            {
                l_stream.WriteLine(item.ToolTip);
            }

            l_stream.WriteLine("}");
            l_stream.Close();

            // opdater antal change et work har
            Work_Change_Count = pt_side_panel_left.pt_listbox.Items.Count;
        }

        // --------------------------------------------------------------------
        public void Add_files(String[] file_list)
        {
            // Acts on pt_side_panel_left, which may be a panel passed in by the constructor's
            // caller rather than this job's own.
            SharedFunctions.AddFilesToList(file_list, pt_side_panel_left.pt_listbox);
        }

        // --------------------------------------------------------------------
        public void Remove_files()
        {
            SharedFunctions.Remove_Selected_from_ListBox(pt_side_panel_left.pt_listbox);
        }
    }
}
