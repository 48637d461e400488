/*
 * Loads block and attribute data from a work file in the user's temp folder, shows block names in
 * a side list box grouped by paper or model space, and builds a data grid with one row per
 * matching block instance and one column per property. Edited grid values are copied back into the
 * loaded data objects and written as a changes file plus a file list. The constructor builds the
 * side panels before hooking main-window mouse events, because those handlers belong to the
 * panels. CreateContent must run before any grid method, since it stores the grid and toolbar. The
 * usual order is ReadBlockFromFile, then LinkDataToGrid, then ConvetGridDataToDataClassTabel, then
 * WriteChangesToFile.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ralrero
{
    /// <summary>
    /// One work session for block attributes: it owns the parsed data, the grid rows built from it,
    /// and the side panels that drive block selection and the file list.
    /// </summary>
    class Work_AcadBlock
    {
        #region Var

        public string work_session_id = "";
        /// <summary>
        /// Parsed contents of the work data file, a list of files each holding blocks with
        /// attributes. It is refilled by ReadBlockInfoFromFile and read by the grid, dictionary and
        /// write-back code.
        /// </summary>
        private AcadBlockDataCollection pr_acadblockdatacollection = new AcadBlockDataCollection();
        /// <summary>
        /// Per-space block counts feeding the block list box; rebuilt from the parsed data on every
        /// successful read.
        /// </summary>
        public Block_Layout_Dictionary block_layout_dictionary = new Block_Layout_Dictionary();
        /// <summary>
        /// Resource key used twice: as the grid's item template and as the template name of every
        /// generated column.
        /// </summary>
        private const string DATAGRIDTEMPLAT_NAME = "CS_CustomTemplate";
        private const string SCROLLVIEWER_NAME = "CS_StyleScrollViewer";
        /// <summary>
        /// Rows currently bound to the grid; LinkDataToGrid replaces the whole collection on every
        /// call.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BlockGridCollection> pr_blockGridCollection;

        public string Work_Name;
        /// <summary>
        /// Set to the number of files written to the file list by either writer method.
        /// </summary>
        public int Work_Change_Count;

        private CustomDataGrid pt_datagrid;                                     // Added
        private Panel_Main_AcadBlock_Toolbar pt_panel_main_toolbar;						// Added
        /// <summary>
        /// Right panel, wrapping the block child panel; built in Create_Side_Panel.
        /// </summary>
        public Panel_Sides pt_side_panel_right;						// Added
        /// <summary>
        /// Left panel; either this work's own file-list panel or one passed in by the caller.
        /// </summary>
        public Panel_Sides pt_side_panel_left;                      // Added to Mainwindow top_sideholder
        public Panel_Sides pt_side_panel_left_old;                  // Added to Mainwindow top_sideholder
        private Panel_Child_AcadBlock pt_side_panel_child;				// Added 
        private Panel_Child_FileList pt_side_panel_file;			   // Added 

        /// <summary>
        /// One-shot timer that ends the Ctrl lockout window in KeyUp_Event; replaced on each
        /// LeftCtrl release.
        /// </summary>
        private System.Timers.Timer command_timmer;
        /// <summary>
        /// True while typing into a cell is blocked after a LeftCtrl release; cleared by
        /// OnTimedEvent.
        /// </summary>
        private bool command_ctrl = false;

        #endregion Var


        #region General

        public System.Windows.Controls.TabItem pt_parent_tabitem ;				// TabItem for this work ... used to make work visible or not
        /// <summary>
        /// Builds the child panels first because Create_Side_Panel and Create_FileListPanel wrap
        /// them. Both side-panel fields must be set before Reg_Event_to_MainWindow, which reads
        /// them.
        /// </summary>
        public Work_AcadBlock(string workname, Panel_Sides p_ps, bool one_file_list)
        {
            pr_acadblockdatacollection = new AcadBlockDataCollection();
            pr_blockGridCollection = new System.Collections.ObjectModel.ObservableCollection<BlockGridCollection>();
            Work_Name = workname;
            pt_side_panel_child = new Panel_Child_AcadBlock();
            pt_side_panel_file = new Panel_Child_FileList(one_file_list);
            Create_Side_Panel();
            Create_FileListPanel(p_ps);
            Reg_Event_to_MainWindow ();
        }
        public void Reg_Event_to_MainWindow()
        {
            // Window-level mouse events are forwarded to each side panel's own handlers, so the
            // panels receive moves and button releases that happen anywhere over the main window.
            ProgramManager.This.pt_MainWindow.MouseMove += new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove += new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave += new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);

        }
        /// <summary>
        /// Detaching works because a delegate to the same method on the same panel instance
        /// compares equal to the one attached earlier; the panel fields must still point to those
        /// instances.
        /// </summary>
        public void Remove_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove -= new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_right.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new System.Windows.Input.MouseEventHandler(pt_side_panel_right.UserControl_MouseLeav);

            ProgramManager.This.pt_MainWindow.MouseMove -= new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseMove);
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(pt_side_panel_left.UserControl_MouseLeftButtonUp);
            ProgramManager.This.pt_MainWindow.MouseLeave -= new System.Windows.Input.MouseEventHandler(pt_side_panel_left.UserControl_MouseLeav);
        }

        /// <summary>
        /// Unhooks the window handlers so the main window stops calling into these panels, then
        /// drops the data. Afterwards only WorkReady and Reset_Data_Old_is_New tolerate the null
        /// grid collection.
        /// </summary>
        public void Dispose()
        {
            Remove_Event_to_MainWindow();
            pr_acadblockdatacollection = null;
            pr_blockGridCollection = null;
        }


        #endregion  /// == General == //

        #region UI

        /// <summary>
        /// Toolbar and scroll viewer share one grid cell; the scroll viewer's top margin pushes it
        /// below the toolbar. The grid's own scroll bars are disabled so the outer scroll viewer
        /// does all scrolling.
        /// </summary>
        public Grid CreateContent()
        {
            // Var
            object resData = null;
            Grid panel_grid = new Grid();
            ScrollViewer scrollViewer = new ScrollViewer();
            CustomDataGrid dataGrid = new CustomDataGrid();
            Panel_Main_AcadBlock_Toolbar toolbar = new Panel_Main_AcadBlock_Toolbar();
            dataGrid.LostFocus += new RoutedEventHandler(LostFocus_Event);
            dataGrid.KeyUp += new System.Windows.Input.KeyEventHandler(KeyUp_Event);
            /// Settings

            dataGrid.AutoGenerateColumns = false;
            dataGrid.CanUserAddRows = false;
            dataGrid.CanUserDeleteRows = false;
            dataGrid.SelectionMode = DataGridSelectionMode.Extended;
            dataGrid.SelectionUnit = DataGridSelectionUnit.CellOrRowHeader;
            dataGrid.CanUserSortColumns = false;

            // get templat
            resData = System.Windows.Application.Current.TryFindResource(DATAGRIDTEMPLAT_NAME);
            // With the resource missing the grid keeps its default item template.
            if (resData != null)
            {
                dataGrid.ItemTemplate = (DataTemplate)resData;
            }
            /// Added ----
            /// 
            scrollViewer.Margin = new Thickness(0, 28, 0, 0);

            /// ---------

            //Sette til panel_grid
            panel_grid.Children.Add(toolbar);
            panel_grid.Children.Add(scrollViewer);

            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            // Kept for LinkDataToGrid, Show_Hide_Column and DataGrid_Ini_ShowHide, which all
            // assume this method has already run.
            pt_datagrid = dataGrid;
            pt_panel_main_toolbar = toolbar;
            dataGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            dataGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            scrollViewer.Content = dataGrid;
            return panel_grid;
        }

        /// <summary>
        /// Changes only the first column whose header equals the name; with no match nothing
        /// happens. Collapsed also frees the column's width, unlike Hidden.
        /// </summary>
        public void Show_Hide_Column(string c_name, bool isVisible)
        {
            Visibility visibility;
            if (isVisible)
            {
                visibility = Visibility.Visible;
            }
            else
            {
                visibility = Visibility.Collapsed;
            }
            DataGridColumn yourColumn = pt_datagrid.Columns.FirstOrDefault(c => c.Header == c_name);
            if (yourColumn != null)
            {
                yourColumn.Visibility = visibility;
            }
        }

        private void LostFocus_Event(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raised on a thread-pool thread by System.Timers.Timer, so it only clears the flag and
        /// touches no UI.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            command_ctrl = false;
        }
        /// <summary>
        /// A LeftCtrl release keeps typing from reaching the cell for one second. Each release
        /// disposes the earlier timer and creates a new one.
        /// </summary>
        private void KeyUp_Event(object sender, KeyEventArgs e)
        {
            // Only the left Ctrl key starts the lockout; the right Ctrl key does not.
            if (e.Key == Key.LeftCtrl)
            {
                // Set command ctrl for one second
                if (command_timmer != null) command_timmer.Dispose();
                command_timmer = new System.Timers.Timer();
                command_timmer.Interval = 1000;
                command_timmer.Elapsed += OnTimedEvent;
                // AutoReset false makes the timer fire once, one second after the latest LeftCtrl
                // release.
                command_timmer.AutoReset = false;
                command_timmer.Enabled = true;
                command_ctrl = true;
            }

            // Typing is forwarded only when LeftCtrl is up and the lockout has expired, so Ctrl
            // shortcuts do not write letters into cells.
            if (!System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) && command_ctrl == false)
            {
                // The key source is recognised as a grid cell by its type name text, then cast to
                // reach the cell's visual tree.
                if (e.OriginalSource.ToString().Contains("System.Windows.Controls.DataGridCell"))
                {
                    // The cell's TextBox may be absent; every branch below then does nothing.
                    TextBox tb = SharedFunctions.FindVisualChild<TextBox>((DataGridCell)e.OriginalSource);

                    // Only letter keys and the top-row digit keys start typing; numeric keypad,
                    // punctuation and other keys are ignored here.
                    if ((e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.D0 && e.Key <= Key.D9))
                    {
                        if (tb != null)
                        {
                            tb.Focus();
                            // Replaces the whole cell text with the key's name, so pressing A
                            // turns any content into "A"; the converter gives the key name, not
                            // the shifted character.
                            tb.Text = new KeyConverter().ConvertToString(e.Key);
                            // Puts the caret after the typed text so further typing appends.
                            tb.SelectionStart = tb.Text.Length + 1;
                        }
                        
                    }
                    else if (e.Key == Key.Space)
                    {
                        if (tb != null)
                        {
                            tb.Focus();
                            tb.SelectAll();
                        }
                    }
                    
                }
            }
        }
        #endregion /// == UI ======== ///        

        #region DataGrid



        /// <summary>
        /// Rebuilds the grid for the block selected in the side list box: one row per matching
        /// block instance across all files, one column per property.
        /// </summary>
        public void LinkDataToGrid()
        {

            // Next free slot in a row's property array; slots 0 to 2 are the fixed File Name,
            // Position and Layout columns.
            int fill_start = 2;
            int row_color = 1;
            // File name of the previous row, used to alternate row colours per file.
            string sw1 = "";
            string my_block_name = "";
            bool has_block_id = false;

            // A fresh collection is bound even when nothing is selected, so the grid empties; the
            // old columns stay in that case.
            pr_blockGridCollection = null;
            pr_blockGridCollection = new System.Collections.ObjectModel.ObservableCollection<BlockGridCollection>();
            /// sett datagrid
            pt_datagrid.ItemsSource = pr_blockGridCollection;

            if (pt_side_panel_child.BlockListBox.SelectedIndex >= 0)
            {
                pt_datagrid.Columns.Clear();
                my_block_name = ((ListBoxItem)pt_side_panel_child.BlockListBox.SelectedItem).Content.ToString();
                // A leading '*' marks a list entry keyed by block id instead of name, as produced
                // in Update_Layout_Dictionary; the star is stripped before matching.
                if (my_block_name[0] == '*')
                {
                    my_block_name = my_block_name.Remove(0,1);
                    has_block_id = true;
                }
                else
                {
                    has_block_id = false;
                }

                /// Hent data
                //
                foreach (AcadFile my_f in pr_acadblockdatacollection)
                {
                    foreach (AcadBlock my_b in my_f)
                    {
                        // Name entries match on Block_Name and starred entries on Block_Id, never
                        // both.
                        if ((my_b.Block_Name == my_block_name && has_block_id == false) || (my_b.Block_Id == my_block_name && has_block_id != false))
                        {
                            fill_start = 3;
                            // Three fixed columns plus one per attribute; a block with two
                            // attributes gives five properties, indices 0 to 4.
                            BlockGridProperty[] fill_property = new BlockGridProperty[my_b.Count + 3];
                            // fyll først ut file om file
                            fill_property[0] = new BlockGridProperty("File Name", my_f.File_Name, "1");
                            fill_property[1] = new BlockGridProperty("Position", my_b.Ins_Point_S, "1");
                            fill_property[2] = new BlockGridProperty("Layout", my_b.Layout_Name, "2");
                            foreach (AcadAttribute my_a in my_b)
                            {
                                fill_property[fill_start] = new BlockGridProperty(my_a.Tag, my_a.Att_Value, "2" );
                                fill_start++;
                            };

                            // Name, file path, layout and id are stored on the row so
                            // ConvetGridDataToDataClassTabel can find the source block again.
                            BlockGridCollection my_bgc = new BlockGridCollection(fill_property);
                            my_bgc.BlockName = my_b.Block_Name;
                            my_bgc.FileName = my_f.File_Name;
                            my_bgc.File_Path = my_f.File_Path;
                            my_bgc.Layout_Name = my_b.Layout_Name;
                            my_bgc.Block_ID = my_b.Block_Id;
                            
                            /// sett row color
                            if (sw1 == my_f.File_Name)
                            {
                                my_bgc.Row_Color = row_color;
                            }
                            else
                            {
                                if (row_color == 1) { row_color = 2; } else { row_color = 1; }
                                my_bgc.Row_Color = row_color;
                            }
                            
                            pr_blockGridCollection.Add(my_bgc);
                            sw1 = my_f.File_Name;
                        }
                    }
                }

                /// Create datacolumn
                /// 
                var columns = pr_blockGridCollection.First().Properties.Select((x, i) => new { Name = x.Name, Index = i }).ToArray();

                foreach (var k_col in columns)
                {

                    // property for the Properties property
                    var byName = new Binding(string.Format("Properties[{0}]", k_col.Index));

                    pt_datagrid.Columns.Add(new CustomBoundColumnTest
                    {
                        Header = k_col.Name,
                        Binding = byName,
                        TemplateName = DATAGRIDTEMPLAT_NAME
                    });
                }



            }
        }

        /// <summary>
        /// Hides the Layout and Position columns when their toolbar toggles are unchecked. It never
        /// shows them, and an indeterminate toggle (null) is not equal to false, so the column
        /// stays visible. It must run after LinkDataToGrid, which recreates the columns.
        /// </summary>
        public void DataGrid_Ini_ShowHide()
        {
            // View Layout

            if (pt_panel_main_toolbar != null)
            {
                if (pt_panel_main_toolbar.Work_Command_AcadBlock_Tools_ShowLayout.IsChecked == false)
                {
                    Show_Hide_Column("Layout", false);
                }

                if (pt_panel_main_toolbar.Work_Command_AcadBlock_Tools_ShowPosition.IsChecked == false)
                {
                    Show_Hide_Column("Position", false);
                }
            }
        }

        #endregion  // == DataGrid == //


        #region Data_Import

        // Read the workfile
        public bool ReadBlockFromFile()
        { 
            // The returned flag is true on failure, not on success. The path is the temp directory
            // setting, a RalreRo subfolder, and the data file name setting.
            bool error = ReadBlockInfoFromFile(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.File_Work_Block_Data, pr_acadblockdatacollection);
            // On success the list box is cleared, the dictionary rebuilt from the new data, and
            // the list refilled for the current space filter. The grid button is enabled only when
            // that list has entries.
            if (!error) 
            { 
                /// Clear block name listbox    
                pt_side_panel_child.BlockListBox.Items.Clear();

                // Uppdate Dictionary
                Update_Layout_Dictionary();

                // Uppdate Listbox
                Update_Layout_Block_List();

                if (pt_side_panel_child.BlockListBox.Items.Count > 0)
                {
                    pt_side_panel_child.Work_Command_AcadBlock_GenerateGridMatrix.IsEnabled = true; // enable the button.

                } else
                {
                    pt_side_panel_child.Work_Command_AcadBlock_GenerateGridMatrix.IsEnabled = false; // disable the button.
                }

            }
            return error;
        }

        public void Update_Layout_Block_List()
        {
            // The filter's selected index picks the source: 0 paper-space layouts, 1 model space,
            // 2 the combined dictionary; any other index, such as -1, leaves the list empty.
            block_layout_dictionary.Uppdate_ListBox(pt_side_panel_child.BlockListBox, pt_side_panel_child.Layout_Select.SelectedIndex);
        }

        /// <summary>
        /// Counts blocks per key and per space. A block name containing '*' is replaced by "*" plus
        /// its Block_Id; a block named "*U1" with id "A1" is counted under "*A1", other names under
        /// themselves.
        /// </summary>
        public void Update_Layout_Dictionary()
        {
            block_layout_dictionary.ClearAll();
            foreach (AcadFile my_f in pr_acadblockdatacollection)
            {
                foreach (AcadBlock my_b in my_f)
                {
                    string sw = my_b.Block_Name;

                    if (sw.Contains("*"))
                    {
                        sw = "*" + my_b.Block_Id;
                    } else
                    {
                        sw = my_b.Block_Name;
                    }

                    block_layout_dictionary.Add_Block(sw, my_b.Layout_Name);
                }
            }
        }

        /// <summary>
        /// Parses the work data file into acad_BDC and returns true on error. It waits for the file
        /// to appear, sleeping between checks; with an allowed count of C the error is raised after
        /// C+1 misses. The collection is cleared only once the file exists, so on error the old
        /// data stay.
        /// </summary>
        public bool ReadBlockInfoFromFile(string File_Path, AcadBlockDataCollection acad_BDC)
        {
            bool retry = false;
            bool error = false;
            int antal_retry = 0;
            while (retry == false)
            {
                if (File.Exists(File_Path))
                {
                    string sw;

                    // Open the data file
                    using StreamReader myfile = new StreamReader(File_Path);
                    // Clearing before parsing makes every read a full replacement, never a merge.
                    acad_BDC.Clear();
                    AcadFile acad_f;
                    AcadBlock acad_b;
                    AcadAttribute acad_a;
                    while (!myfile.EndOfStream)
                    {
                        sw = myfile.ReadLine();
                        // Lines outside a [FILE] header are skipped; a header not followed by "{"
                        // skips that file, and the outer loop reads on.
                        if (sw == "[FILE]")
                        {
                            if (myfile.ReadLine() == "{")
                            {
                                //start fil her
                                sw = myfile.ReadLine();
                                // The line after "{" is the drawing's full path; the display name
                                // is its last path segment.
                                acad_f = new AcadFile(Path.GetFileName(sw), sw);
                                acad_BDC.Add(acad_f);
                                sw = myfile.ReadLine();
                                //slutt data
                                while (sw != "}" && sw != null) //while inner
                                {
                                    if (sw == "[BLOCK]")
                                    {
                                        if (myfile.ReadLine() == "{")
                                        {
                                            // Start block data
                                            acad_b = new AcadBlock(myfile.ReadLine(), myfile.ReadLine(), myfile.ReadLine());
                                            acad_f.Add(acad_b);
                                            sw = myfile.ReadLine();
                                            // The optional [POSITION] section holds X, Y and Z on
                                            // separate lines. They are parsed with invariant
                                            // culture, so a decimal point is expected, and a
                                            // non-numeric line throws FormatException. The text
                                            // form joins the raw strings with commas.
                                            if (sw == "[POSITION]")
                                            {
                                                if (myfile.ReadLine() == "{")
                                                {
                                                    acad_b.Point_X = myfile.ReadLine();
                                                    acad_b.Point_Y = myfile.ReadLine();
                                                    acad_b.Point_Z = myfile.ReadLine();
                                                    double dX = Convert.ToDouble(acad_b.Point_X, System.Globalization.NumberFormatInfo.InvariantInfo);
                                                    double dY = Convert.ToDouble(acad_b.Point_Y, System.Globalization.NumberFormatInfo.InvariantInfo);
                                                    double dZ = Convert.ToDouble(acad_b.Point_Z, System.Globalization.NumberFormatInfo.InvariantInfo);
                                                    acad_b.Ins_Point_D = new System.Windows.Media.Media3D.Point3D(dX, dY, dZ);
                                                    acad_b.Ins_Point_S = acad_b.Point_X + "," + acad_b.Point_Y + "," + acad_b.Point_Z;
                                                }
                                                //Block point
                                                sw = myfile.ReadLine();             // Read way from point
                                                sw = myfile.ReadLine();
                                            }
                                            // Attributes are tag and value line pairs up to "}". A
                                            // tag line is read as sw and its value as the next
                                            // line.
                                            if (sw == "[ATTRIBUTES]")
                                            {
                                                if (myfile.ReadLine() == "{")
                                                {
                                                    //attributer
                                                    sw = myfile.ReadLine();
                                                    while (sw != "}" && sw != null)
                                                    {
                                                        acad_a = new AcadAttribute();
                                                        acad_a.Tag = sw;
                                                        acad_a.Att_Value = myfile.ReadLine();

                                                        // Add Attribute to acad_b
                                                        acad_b.Add(acad_a);

                                                        sw = myfile.ReadLine();
                                                    }
                                                }
                                            }
                                        }
                                        // Consumes the block's closing "}" after the attributes
                                        // section; the read below then moves to the next [BLOCK]
                                        // or the file's "}".
                                        sw = myfile.ReadLine();  //Post
                                    }
                                    sw = myfile.ReadLine();
                                }
                            }
                        }

                    }
                    myfile.Close();
                    retry = true;
                }
                else
                {
                    // The file is missing, so wait and retry; the counter bounds the total wait.
                    Thread.Sleep(ProgramSetting.C_WAIT_TIME_FILE_READ);
                    antal_retry = antal_retry + 1;
                    if (antal_retry > ProgramSetting.C_WAIT_COUNT_FILE)
                    {
                        // retry alt for mye, sett error cant read data file
                        retry = true;
                        error = true;
                    }
                }
            }
            if (error)
            { 
                MessageBox.Show("Error! - Cant read data file (" + File_Path + ")!");
            }
            return error;
        }

        #endregion

        #region AutoCAD_interact

        /// <summary>
        /// Copies edited grid values back into the loaded data. A row is matched to its block by
        /// file path, block name, block id and Old_Layout_Name, so a block whose layout was already
        /// changed is still found by its original layout. It must run before WriteChangesToFile,
        /// which reads only the data objects.
        /// </summary>
        public void ConvetGridDataToDataClassTabel()
        {
            foreach (BlockGridCollection my_bgc in pr_blockGridCollection)
            {
                if (my_bgc.HasChanges())
                {
                    foreach (AcadFile my_f in pr_acadblockdatacollection)
                    {
                        if (my_f.File_Path == my_bgc.File_Path)
                        {
                            foreach (AcadBlock my_b in my_f)
                            {
                                if ((my_b.Block_Name == my_bgc.BlockName) && (my_b.Old_Layout_Name == my_bgc.Layout_Name) && (my_b.Block_Id == my_bgc.Block_ID))
                                {
                                    foreach (BlockGridProperty my_bgp in my_bgc.Properties)
                                    {
                                        // Only changed properties are copied. Layout sets the
                                        // block's layout; other properties go to every attribute
                                        // with the same tag. File Name and Position find no target
                                        // unless an attribute carries that tag.
                                        if (my_bgp.HasChange)
                                        {
                                            if (my_bgp.Name == "Layout")
                                            {
                                                // Sett layout name
                                                my_b.Layout_Name = my_bgp.Value;
                                            } else
                                            {
                                                foreach (AcadAttribute my_a in my_b)
                                                {
                                                    if (my_a.Tag == my_bgp.Name)
                                                    {
                                                        my_a.Att_Value = my_bgp.Value;
                                                        my_a.Has_Change = my_bgp.HasChange;
                                                        my_a.Old_Value = my_bgp.Oldvalue;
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


        // Save the changes datagrid -> database.Write data to changes file
        public void WriteChangesToFile()
        {
            /// Create new list file
            /// 
            List<string> filenames = new List<string>();

            /// Create a fil and write the changes to the file
            /// 
            StreamWriter myfile = new System.IO.StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.File_Work_Block_Changes, false);
            foreach (AcadFile my_f in pr_acadblockdatacollection)
            {
                if (my_f.Has_Changes)
                {
                    filenames.Add(my_f.File_Path);
                    myfile.WriteLine("[FILE]");
                    myfile.WriteLine("{");
                    myfile.WriteLine(my_f.File_Path);
                    foreach (AcadBlock my_b in my_f)
                    {
                        if (my_b.Has_Attribute_Changes || my_b.Has_Layout_Changes)
                        {
                            myfile.WriteLine("[BLOCK]");
                            myfile.WriteLine("{");
                            myfile.WriteLine(my_b.Block_Id);
                            myfile.WriteLine(my_b.Block_Name);
                            myfile.WriteLine(my_b.Layout_Name);
                            myfile.WriteLine(my_b.Old_Layout_Name);
                            // The attributes section is always written, empty when only the layout
                            // changed, so the block layout stays fixed.
                            myfile.WriteLine("[ATTRIBUTES]");
                            myfile.WriteLine("{");
                            if (my_b.Has_Attribute_Changes)
                            {
                                foreach (AcadAttribute my_a in my_b)
                                {
                                    if (my_a.Has_Change)
                                    {
                                        myfile.WriteLine(my_a.Tag);
                                        myfile.WriteLine(my_a.Att_Value);
                                        myfile.WriteLine(my_a.Old_Value);
                                    }
                                }

                            }

                            myfile.WriteLine("}");
                            myfile.WriteLine("}");
                        }

                    }
                    myfile.WriteLine("}");
                }

            }
            myfile.Close();

            /// Write list of file in FILELIST
            /// 
            myfile = new System.IO.StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\"  + ProgramManager.This.Program_Settings.File_Work_List, false);
            myfile.WriteLine("[FILELIST]");
            myfile.WriteLine("{");
            foreach (string file in filenames)
            {
                myfile.WriteLine(file);
            }

            myfile.WriteLine("}");
            myfile.Close();
            Work_Change_Count = filenames.Count;

        }

        /// <summary>
        /// True when the grid rows report at least one change in total; false with no rows, a null
        /// collection or zero changes.
        /// </summary>
        public bool WorkReady()
        {
            int changesMade = 0;
            if (pr_blockGridCollection != null)
            {
                foreach (BlockGridCollection blockJitter in pr_blockGridCollection)
                {
                    changesMade = changesMade + blockJitter.Changes_Count;
                }
            }

            if (changesMade == 0)
            {
                return false;
            } else
            {
                return true;
            }
        }

        /// <summary>
        /// Accepts current values as the new baseline only for rows and files whose highest warning
        /// in the status is "Good"; others keep their pending changes. File data are reset only
        /// when the grid collection exists.
        /// </summary>
        public void Reset_Data_Old_is_New(Work_Status ws)
        {
            if (pr_blockGridCollection != null)
            {
                foreach (BlockGridCollection blockJitter in pr_blockGridCollection)
                {
                    if (ws.Get_Higest_Warning(blockJitter.File_Path) == "Good")
                    {
                        blockJitter.Reset_Old_is_New();
                    }
                }

                /// Reset AcadFile data
                ///
                foreach (AcadFile my_f in pr_acadblockdatacollection)
                {
                    if (ws.Get_Higest_Warning(my_f.File_Path) == "Good")
                    {
                        my_f.Reset_Old_New();
                    }
                }
            }
        }
        /// <summary>
        /// Counts entries in the left panel's list, or 0 when that list does not exist.
        /// </summary>
        public int Get_File_Count()
        {
            int file_count = 0;
            if (pt_side_panel_left.pt_listbox != null)
            {
                file_count = pt_side_panel_left.pt_listbox.Items.Count;
            }
            return file_count;
        }

        public void Autocad_MakeChanges()
        {
        }
        #endregion /// == AutoCAD_Comunication == //


        #region Filelist

        /// Create file_list panel
        /// 
        public void Create_FileListPanel(Panel_Sides p_ps)
        {
            // Always builds this work's own file-list panel. When a shared panel is passed in, it
            // becomes the active left panel and the own one is kept in pt_side_panel_left_old;
            // otherwise both fields hold the own panel.
            Panel_Sides ps = new Panel_Sides(true, pt_side_panel_file);    // True tar og bredden som vist settes
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            if (p_ps != null)
            {
                // tar pointer from other object
                pt_side_panel_left = p_ps;
                pt_side_panel_left_old = ps;

            }
            else
            {
                pt_side_panel_left = ps;
                pt_side_panel_left_old = ps;
            }
        }

        #endregion /// == FILELIST == /// 


        #region SidePanels_Child
        /// <summary>
        /// Wraps the block child panel in a side panel and attaches it to the main middle grid as
        /// the right panel.
        /// </summary>
        public void Create_Side_Panel()
        {
            Panel_Sides ps = new Panel_Sides(false, pt_side_panel_child); 
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            pt_side_panel_right = ps ;
        }
        #endregion /// == SidePanels_Child == //


        #region Fileman
        /// <summary>
        /// Writes every file in the left list, changed or not, to the file list, overwriting the
        /// list that WriteChangesToFile creates. Each item's ToolTip is written through its string
        /// form, and the item count becomes Work_Change_Count.
        /// </summary>
        public void AutoCad_Write_Files()
        {
            StreamWriter myfile = new System.IO.StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\" + ProgramManager.This.Program_Settings.File_Work_List,false);
            myfile.WriteLine("[FILELIST]");
            myfile.WriteLine("{");
            foreach (ListBoxItem lbi in pt_side_panel_left.pt_listbox.Items)
            {
                myfile.WriteLine (lbi.ToolTip);
            }
            myfile.WriteLine("}");
            myfile.Close();
            Work_Change_Count = pt_side_panel_left.pt_listbox.Items.Count;
        }

        /// <summary>
        /// Adds the given paths to the active left panel's list through the shared helper.
        /// </summary>
        public void Add_files(string[] file_list)
        {
            SharedFunctions.AddFilesToList(file_list, pt_side_panel_left.pt_listbox);
        }

        /// <summary>
        /// Removes the selected entries from the active left panel's list.
        /// </summary>
        public void Remove_files()
        {
           SharedFunctions.Remove_Selected_from_ListBox(pt_side_panel_left.pt_listbox);
        }


        #endregion  ///  == Fileman == 

        



    }

    /// <summary>
    /// Counts block keys separately for model space and for all other layouts, and fills a list box
    /// from one of the counts.
    /// </summary>
    public class Block_Layout_Dictionary
    {
        private System.Collections.Generic.Dictionary<string, int> Dictionary_Layout;
        private System.Collections.Generic.Dictionary<string, int> Dictionary_Model;
        private System.Collections.Generic.Dictionary<string, int> Dictionary_Combinde;
        public Block_Layout_Dictionary()
        {
            Dictionary_Layout = new Dictionary<string, int>();
            Dictionary_Model = new Dictionary<string, int>();
            Dictionary_Combinde = new Dictionary<string, int>();
        }

        public void ClearAll()
        {
            Dictionary_Layout.Clear();
            Dictionary_Model.Clear();
            Dictionary_Combinde.Clear();
        }

        /// <summary>
        /// Only the exact, case-sensitive layout name "Model" counts as model space; every other
        /// layout name goes to the layout dictionary. A key's first sighting stores 1 and later
        /// ones increment it.
        /// </summary>
        public void Add_Block(string block_name, string layout_name)
        {
            if (layout_name == "Model")
            {
                if (Dictionary_Model.ContainsKey(block_name))
                {
                    int collect = Dictionary_Model[block_name];
                    collect = collect + 1;
                    Dictionary_Model[block_name] = collect; // ikke nødvendig men for å være sikker
                } else
                {
                    Dictionary_Model.Add(block_name, 1);
                }
            } else
            {
                if (Dictionary_Layout.ContainsKey(block_name))
                {
                    int collect2 = Dictionary_Layout[block_name];
                    collect2 = collect2 + 1;
                    Dictionary_Layout[block_name] = collect2; // ikke nødvendig men for å være sikker
                } else
                {
                    Dictionary_Layout.Add(block_name, 1);
                }
            }
        }

        /// <summary>
        /// Clears the list box before refilling, so an unknown index leaves it empty.
        /// </summary>
        public void Uppdate_ListBox(System.Windows.Controls.ListBox lt, int index)
        {
            lt.Items.Clear();
            switch (index)
            {
                case 0:
                    Add_Dictionary_To_Listbox(lt, Dictionary_Layout);
                    break;
                case 1:
                    Add_Dictionary_To_Listbox(lt, Dictionary_Model);
                    break;
                case 2:
                    Add_Dictionary_To_Listbox(lt, Dictionary_Combinde);
                    break;
                default:
                    break;
            }  
        }

        /// <summary>
        /// One item per key in the dictionary's enumeration order, with no sorting. Content is the
        /// key; the tooltip is the count, so a block seen three times in model space shows 3.
        /// </summary>
        public void Add_Dictionary_To_Listbox(System.Windows.Controls.ListBox lt, System.Collections.Generic.Dictionary<string,int> dic)
        {
            foreach (var item in dic)
            {
                var lbitem = new System.Windows.Controls.ListBoxItem();
                lbitem.Content = item.Key;
                lbitem.ToolTip = item.Value;
                lt.Items.Add(lbitem);
            }
        }


    }


}
