/*
 * Holds one cross-reference work session: it builds the main panel and two side panels, forwards
 * main-window mouse events to the side panels, and fills two list boxes with file entries.
 * Match_Drawings and Match_XrefDrawings turn a list box into a DWG_Collection and run Compare,
 * which groups neighbouring file names into numbered families by where their characters differ.
 * Match_XrefDrawings_test scores every drawing name against every xref name and labels each
 * drawing with its best match. CreateContent must run before any method that touches pt_main_panel
 * or pt_file_list, and Dispose must run before the session is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ralrero
{
    class Work_Xref
    {
        /// <summary>
        /// Name given at construction; no code in this class reads it.
        /// </summary>
        public string Work_Name;
        /// <summary>
        /// Set by Write_Files to the number of file entries it wrote.
        /// </summary>
        public int Work_Change_Count;
        int nummer;

        public System.Windows.Controls.DataGrid pt_datagrid;
        public Panel_Sides pt_side_panel_right;
        public Panel_Sides pt_side_panel_left;

        /// <summary>
        /// Refers to the same Panel_Sides instance as pt_side_panel_left when Create_FileListPanel
        /// runs; reassigning one field does not change the other.
        /// </summary>
        public Panel_Sides pt_side_panel_left_old;

        public Panel_Main_Xref pt_main_panel;
        public System.Windows.Controls.Grid pt_side_panel_child;
        public System.Windows.Controls.Grid pt_side_panel_file;
        public System.Windows.Controls.ListBox pt_file_list;
        public System.Windows.Controls.TabItem pt_parent_tabitem;

        int max_string_size;

        /// <summary>
        /// The order matters: the two grids must exist before the panels are built around them, and
        /// both panel fields must be set before Reg_Event_to_MainWindow reads them.
        /// </summary>
        public Work_Xref(string workname)
        {
            this.Work_Name = workname;

            pt_side_panel_child = new System.Windows.Controls.Grid();
            pt_side_panel_file = new System.Windows.Controls.Grid();

            Create_Side_Panel();
            Create_FileListPanel();
            Reg_Event_to_MainWindow();
        }

        /// <summary>
        /// Unsubscribes the side panels from the main window. Without this, the window's events
        /// keep references to the panels, so they stay alive and keep reacting to the mouse.
        /// </summary>
        public void Dispose()
        {
            Remove_Event_to_MainWindow();
        }

        public void Create_Side_Panel()
        {
            // The right panel wraps pt_side_panel_child and shares the main middle grid as its
            // pt_midstack.
            Panel_Sides ps = new Panel_Sides(false, this.pt_side_panel_child);
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;

            this.pt_side_panel_right = ps;
        }

        public void Create_FileListPanel()
        {
            // The left panel is built the same way but with true and the file grid.
            Panel_Sides ps = new Panel_Sides(true, this.pt_side_panel_file);
            ps.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;

            this.pt_side_panel_left = ps;
            this.pt_side_panel_left_old = ps;
        }

        public bool WorkReady()
        {
            return false;
        }

        /// <summary>
        /// Hooks both side panels to window-level mouse events, so moves and releases are seen even
        /// when the pointer is outside the panels. A second call would subscribe every handler
        /// twice.
        /// </summary>
        public void Reg_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove += pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += pt_side_panel_right.UserControl_MouseLeav;

            ProgramManager.This.pt_MainWindow.MouseMove += pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += pt_side_panel_left.UserControl_MouseLeav;
        }

        /// <summary>
        /// Removes exactly the handlers added above. Calling it again is harmless, because removing
        /// a delegate that is not subscribed does nothing.
        /// </summary>
        public void Remove_Event_to_MainWindow()
        {
            ProgramManager.This.pt_MainWindow.MouseMove -= pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= pt_side_panel_right.UserControl_MouseLeav;

            ProgramManager.This.pt_MainWindow.MouseMove -= pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= pt_side_panel_left.UserControl_MouseLeav;
        }

        /// <summary>
        /// Creates the main panel and returns it inside a new grid. Until this runs, pt_main_panel
        /// and pt_file_list are null, and the add, match and write methods would throw
        /// NullReferenceException.
        /// </summary>
        public System.Windows.Controls.Grid CreateContent()
        {
            System.Windows.Controls.Grid MyGrid = new System.Windows.Controls.Grid();
            Panel_Main_Xref main_panel = new Panel_Main_Xref();
            this.pt_main_panel = main_panel;

            MyGrid.Children.Add(main_panel);

            this.pt_file_list = pt_main_panel.Drawing_and_Xref_Listbox;

            return MyGrid;
        }

        /// <summary>
        /// Adds one entry per path to the drawing list box, using the file name as its name and the
        /// full path as its second value. An empty array adds nothing, and duplicate paths are
        /// added again.
        /// </summary>
        public void Add_files(string[] file_list)
        {
            foreach (var item in file_list)
            {
                Item_Drawing item_drawing = new Item_Drawing();
                item_drawing.Add_Info(System.IO.Path.GetFileName(item), item);
                pt_file_list.Items.Add(item_drawing);
            }
        }

        public void Remove_files()
        {

        }

        /// <summary>
        /// Same as Add_files, but IsDrawing chooses the target: the drawing list box when true, the
        /// xref list box when false.
        /// </summary>
        public void Add_files_Special(string[] file_list, Boolean IsDrawing)
        {
            foreach (var item in file_list)
            {
                Item_Drawing item_drawing = new Item_Drawing();
                item_drawing.Add_Info(System.IO.Path.GetFileName(item), item);

                if (IsDrawing)
                {
                    pt_main_panel.Drawing_and_Xref_Listbox.Items.Add(item_drawing);
                }
                else
                {
                    pt_main_panel.Xref_Listbox.Items.Add(item_drawing);
                }
            }
        }

        /// <summary>
        /// Per-name working data for matching. The name is split into characters so that names of
        /// equal length can be compared position by position.
        /// </summary>
        public class Drawing_Data
        {
            public string file_name;
            public int char_count;
            public char[] char_list;

            public Item_Drawing item_Drawing;

            /// <summary>
            /// Maps each character position where this name differed from a neighbouring name of
            /// the same length to a character from the earlier name of that pair.
            /// </summary>
            public Dictionary<int, char> not_same_index = new Dictionary<int, char>();

            public double best_score;
            public string best_match;
            /// <summary>
            /// Keyed by xref file name and filled with scores by Score_Drawings. Best_score and
            /// best_match are taken from it by Find_Match.
            /// </summary>
            public Dictionary<string, double> score_xref_list;

            public int family_index;

            public Drawing_Data(string f_name)
            {
                this.file_name = f_name;
                this.char_count = f_name.Length;
                this.char_list = f_name.ToCharArray();
                this.family_index = 0;

                this.score_xref_list = new Dictionary<string, double>();
            }
        }

        /// <summary>
        /// A list of names plus the results Compare writes back to it. low_count and high_count
        /// stay -1 until Compare has run.
        /// </summary>
        public class DWG_Collection
        {
            public List<Drawing_Data> Drawing_Data_List = new List<Drawing_Data>();
            public int Families_Count;
            public int low_count = -1;
            public int high_count = -1;
        }

        DWG_Collection Drawing_Collection = new DWG_Collection();
        DWG_Collection Xref_Collection = new DWG_Collection();

        /// <summary>
        /// Works only on neighbours in list order (entry i against entry i-1), so the result
        /// depends on how the list box is sorted. Lists with fewer than two entries skip both pair
        /// loops.
        /// </summary>
        public void Compare(DWG_Collection dWG_Collection)
        {
            //Check for flise like forskelle
            int t = 0;
            for (int i = 1; i < dWG_Collection.Drawing_Data_List.Count; i++)
            {
                if (dWG_Collection.Drawing_Data_List[t].char_count == dWG_Collection.Drawing_Data_List[i].char_count)
                {
                    // Runs only when both lengths are equal, so indexing both char arrays with j
                    // stays in range.
                    for (int j = 0; j < dWG_Collection.Drawing_Data_List[t].char_count; j++)
                    {
                        if (dWG_Collection.Drawing_Data_List[t].char_list[j] != dWG_Collection.Drawing_Data_List[i].char_list[j])
                        {
                            if (!dWG_Collection.Drawing_Data_List[t].not_same_index.ContainsKey(j))
                            {
                                dWG_Collection.Drawing_Data_List[t].not_same_index.Add(j, dWG_Collection.Drawing_Data_List[t].char_list[j]);
                            }
                            if (!dWG_Collection.Drawing_Data_List[i].not_same_index.ContainsKey(j))
                            {
                                dWG_Collection.Drawing_Data_List[i].not_same_index.Add(j, dWG_Collection.Drawing_Data_List[t].char_list[j]);
                            }
                        }
                    }
                }
                t++;
            }

            //Check the spread of the counts
            int leastcount, highcount;
            // On an empty list no entry updates these values, so low_count ends at 1000 and
            // high_count at 0.
            leastcount = 1000; highcount = 0;
            for (int i = 0; i < dWG_Collection.Drawing_Data_List.Count; i++)
            {
                if (dWG_Collection.Drawing_Data_List[i].not_same_index.Count > highcount)
                {
                    highcount = dWG_Collection.Drawing_Data_List[i].not_same_index.Count;
                }
                if (dWG_Collection.Drawing_Data_List[i].not_same_index.Count < leastcount)
                {
                    leastcount = dWG_Collection.Drawing_Data_List[i].not_same_index.Count;
                }
            }
            dWG_Collection.low_count = leastcount;
            dWG_Collection.high_count = highcount;

            //Starting to find the "Families"
            int z_count = 0;
            int x;
            int z_next = 0;

            // A new family starts when a name's length differs from the previous name, or when the
            // two differ at more positions than the smallest difference count. For example,
            // "A-01.dwg", "A-02.dwg" and "B-100.dwg" give difference counts 1, 1 and 0, so
            // leastcount is 0. The first pair differs at one position (1 > 0) and the next pair
            // differs in length, so the families become 0, 1 and 2.
            for (int i = 1; i < dWG_Collection.Drawing_Data_List.Count; i++)
            {
                x = 0;
                if (dWG_Collection.Drawing_Data_List[z_next].char_count == dWG_Collection.Drawing_Data_List[i].char_count)
                {
                    for (int j = 0; j < dWG_Collection.Drawing_Data_List[z_next].char_count; j++)
                    {
                        if (dWG_Collection.Drawing_Data_List[z_next].char_list[j] != dWG_Collection.Drawing_Data_List[i].char_list[j])
                        {
                            x++;
                        }
                    }
                    dWG_Collection.Drawing_Data_List[z_next].family_index = z_count;
                    if (x > leastcount)
                    {
                        z_count++;
                    }
                }
                else
                {
                    z_count++;
                }
                if (i < dWG_Collection.Drawing_Data_List.Count) dWG_Collection.Drawing_Data_List[i].family_index = z_count;
                z_next++;
            }
            // This is the highest zero-based family index, so a non-empty list has Families_Count
            // + 1 families.
            dWG_Collection.Families_Count = z_count;

            Dictionary<int, int> s_dic = new Dictionary<int, int>();
            for (int i = 0; i < dWG_Collection.Drawing_Data_List.Count; i++)
            {
                foreach (var dic_index in dWG_Collection.Drawing_Data_List[i].not_same_index.Keys)
                {
                    if (s_dic.ContainsKey(dic_index))
                    {
                        s_dic[dic_index] += 1;
                    }
                    else
                    {
                        s_dic.Add(dic_index, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the collection from the current list box contents every time, so earlier
        /// results are dropped.
        /// </summary>
        public void Match_Drawings()
        {
            Drawing_Collection = new DWG_Collection();
            //Make Drawing Data
            foreach (Item_Drawing item in pt_main_panel.Drawing_and_Xref_Listbox.Items)
            {
                Drawing_Data DD = new Drawing_Data(item.file_name);
                DD.item_Drawing = item;
                Drawing_Collection.Drawing_Data_List.Add(DD);
            }

            Match(Drawing_Collection);

            pt_main_panel.Drawing_Debug_Label.Content = "Family:" + Drawing_Collection.Families_Count.ToString();
        }

        public void Match_XrefDrawings()
        {
            Xref_Collection = new DWG_Collection();
            //Make Drawing Data
            foreach (Item_Drawing item in pt_main_panel.Xref_Listbox.Items)
            {
                Drawing_Data DD = new Drawing_Data(item.file_name);
                DD.item_Drawing=item;
                Xref_Collection.Drawing_Data_List.Add(DD);
            }

            Match(Xref_Collection);

            pt_main_panel.Xref_Debug_Label.Content = "Family:" + Xref_Collection.Families_Count.ToString();
        }

        /// <summary>
        /// Runs Compare, then writes each entry's family index and its differing positions, joined
        /// by ", ", into that entry's debug label.
        /// </summary>
        void Match(DWG_Collection dWG_Collection)
        {
            Compare(dWG_Collection);

            foreach (var DD in dWG_Collection.Drawing_Data_List)
            {
                string debug_text = "";
                foreach (var item in DD.not_same_index.Keys)
                {
                    debug_text = debug_text + item.ToString() + ", ";
                }

                DD.item_Drawing.Label_Debug.Content = "Family: " + DD.family_index.ToString() + " | " + debug_text;
            }
        }

        /// <summary>
        /// Both collections are rebuilt first, because every drawing needs the full set of xref
        /// names as score keys before scoring starts. Xref names that repeat collapse into one key.
        /// </summary>
        public void Match_XrefDrawings_test()
        {
            Xref_Collection = new DWG_Collection();
            Drawing_Collection = new DWG_Collection();
            //Make Xref Data
            foreach (Item_Drawing item in pt_main_panel.Xref_Listbox.Items)
            {
                Drawing_Data DD = new Drawing_Data(item.file_name);
                DD.item_Drawing=item;
                Xref_Collection.Drawing_Data_List.Add(DD);
            }

            //Make Drawing Data
            foreach (Item_Drawing item in pt_main_panel.Drawing_and_Xref_Listbox.Items)
            {
                Drawing_Data DD = new Drawing_Data(item.file_name);
                DD.item_Drawing = item;

                foreach (Drawing_Data item_X in Xref_Collection.Drawing_Data_List)
                {
                    // Every drawing starts with a zero score for each xref name.
                    DD.score_xref_list[item_X.file_name] = 0;
                }

                Drawing_Collection.Drawing_Data_List.Add(DD);
            }

            // Each drawing is scored and then matched on its own; one drawing's result never
            // affects another's.
            foreach (var item in Drawing_Collection.Drawing_Data_List)
            {
                Score_Drawings(item);
                Find_Match(item);
                item.item_Drawing.Label_Debug.Content = "Math: " + item.best_match + " | " + item.best_score;
            }
        }

        /// <summary>
        /// For each xref name, every character pair that matches between the xref name and the
        /// drawing name adds to that name's score. Scores are gathered in a separate dictionary and
        /// copied back afterwards, because changing score_xref_list values while enumerating its
        /// keys would throw.
        /// </summary>
        void Score_Drawings(Drawing_Data d_d)
        {
            string t = d_d.file_name;
            Dictionary<string, double> D = new Dictionary<string, double>();

            foreach (string item in d_d.score_xref_list.Keys)
            {
                D.Add(item, 0);
                for (int i = 0; i < item.Length; i++)
                {
                    for (int j = 0; j < t.Length; j++)
                    {
                        // Separator characters in the xref name never score, so shared punctuation
                        // cannot make unrelated names look alike.
                        if ((item[i] != '-' && item[i] != '.' && item[i] != '_') && item[i] == t[j])
                        {
                            // The weight drops with the fourth root of the distance between
                            // positions: the same position adds 10000, and positions 15 apart add
                            // 10000 / 16^0.25 = 5000. Each repeated character matches every equal
                            // character in the other name.
                            D[item] += 10000 / Math.Sqrt(Math.Sqrt((Math.Abs(i - j) + 1)));
                        }
                    }
                }
            }

            foreach (string item in D.Keys)
            {
                d_d.score_xref_list[item] = D[item];
            }
        }

        /// <summary>
        /// Picks the xref with the strictly highest score, so on a tie the first key in enumeration
        /// order wins. If there are no xrefs, or every score is 0, best_match stays empty and
        /// best_score stays 0.
        /// </summary>
        public void Find_Match(Drawing_Data d_d)
        {
            double best_score_xeref = 0;
            string best_match_xrefname = "";
            foreach (var item in d_d.score_xref_list.Keys)
            {
                if (d_d.score_xref_list[item] > best_score_xeref)
                {
                    best_match_xrefname = item;
                    best_score_xeref = d_d.score_xref_list[item];
                }
            }
            d_d.best_match = best_match_xrefname;
            d_d.best_score = best_score_xeref;
        }

        public void Cleanup_Families()
        {

        }

        public void Smart_Match_X_To_D()
        {
            for (int i = 0; i <= Drawing_Collection.Families_Count; i++)
            {

            }
        }

        /// <summary>
        /// Bubble sort that puts the array in ascending order in place, making Length passes of
        /// adjacent swaps. Empty and one-element arrays are left as they are.
        /// </summary>
        public void Sort_Int(int[] i_array)
        {
            int temp = 0;
            for (int write = 0; write < i_array.Length; write++)
            {
                for (int sort = 0; sort < i_array.Length - 1; sort++)
                {
                    if (i_array[sort] > i_array[sort + 1])
                    {
                        temp = i_array[sort + 1];
                        i_array[sort + 1] = i_array[sort];
                        i_array[sort] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the work file under the temp user directory with a [FILELIST] block that
        /// holds one tooltip line per list entry. It casts each item to ListBoxItem.
        /// </summary>
        public void Write_Files()
        {
            StreamWriter SW = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo" + "\\" + ProgramManager.This.Program_Settings.File_Work_File, false);
            SW.WriteLine("[FILELIST]");
            SW.WriteLine("{");
            foreach (ListBoxItem item in this.pt_file_list.Items)
            {
                SW.WriteLine(item.ToolTip);
            }
            SW.WriteLine("}");
            SW.Close();

            // Records how many entries were just written.
            Work_Change_Count = this.pt_file_list.Items.Count;

            //Settings File
            SW = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo" + "\\" + ProgramManager.This.Program_Settings.File_Work_Script_Options, false);
            // The options file is opened with append set to false and closed at once, so any
            // earlier content is cut and the file is left empty.
            SW.Close();
        }
    }
}
