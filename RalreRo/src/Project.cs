/*
 * Keeps the project's ordered list of work objects, each shown in its own tab of the main tab
 * control, and tracks which one is active. Add_Work appends a work and New_TabItem builds its tab.
 * Uppdate_ActivTabIndex switches the active work, and Uppdate_ActivWork moves that work's left and
 * right side panels into the main window's shared panels. Most methods pick a work's type by exact
 * runtime type or by full type-name string, so every work type needs its own case in each method.
 * The code treats a work's index in worklist and its tab's index in pt_MainTabControl as the same
 * number; both are appended together by Add_Work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;


namespace Ralrero
{
    /// <summary>
    /// Owns the works of one project. Much of the state here is read and written through the shared
    /// ProgramManager.This instance, which also holds the tab control and side panels this class
    /// fills.
    /// </summary>
    class Project
    {
        #region Propetys/VAR
        /// <summary>
        /// Project name, set only by the constructor.
        /// </summary>
        public string Name;
        /// <summary>
        /// Works of mixed types, stored as object. The position of a work here matches the position
        /// of its tab in pt_MainTabControl, because Add_Work appends to both in the same call.
        /// Add_Work keeps at most one Work_Progress in the list.
        /// </summary>
        public List<object> worklist = new List<object>();
        /// <summary>
        /// Every assignment in this class sets this to the same value as activ_tab_index, so the
        /// two stay equal; -1 can occur briefly while the first tab is being closed.
        /// </summary>
        public int activ_work_index;
        /// <summary>
        /// Index of the selected tab. Uppdate_ActivWork writes it to
        /// pt_MainTabControl.SelectedIndex.
        /// </summary>
        public int activ_tab_index;
        /// <summary>
        /// The work whose panels are shown. It is null once the last work is closed. Most accessor
        /// methods below call GetType on it without a null check, so they throw
        /// NullReferenceException in that state.
        /// </summary>
        public object pt_activ_work;
        /// <summary>
        /// Holds the previously active work, saved when a Work_Progress is passed to Add_Work.
        /// </summary>
        public object pt_work_to_run;
        public bool IsActiv_Work_Ready = false;
        /// <summary>
        /// Number of works whose WorkReady() returned true at the last Uppdate_Work_Status call.
        /// </summary>
        public int work_ready_count = 0;
        /// <summary>
        /// True while one-file-list mode is on. In that mode every work that has a file list uses
        /// the same left panel.
        /// </summary>
        public bool one_Filelist_Status = false;
        /// <summary>
        /// The shared left panel taken from the active work when one-file-list mode was turned on.
        /// </summary>
        public Panel_Sides one_Flielist_Panel_Side;
        /// <summary>
        /// Tab index of the work whose left panel is shared. It is set to -1 when the mode is
        /// turned off, so no tab matches in Remove_Work_at_TabIndex.
        /// </summary>
        public int one_Filelist_tabindx = 0;
        #endregion

        #region Main Functions
        /// <summary>
        /// Creates an empty project. No tab or panel is touched until the first Add_Work.
        /// </summary>
        public Project(string pr_name)
        {
            Name = pr_name;
        }

        /// <summary>
        /// Appends a work, builds its tab and makes it active. A Work_Progress is handled apart: if
        /// one already exists, the passed object is not added at all. The existing one becomes the
        /// shared progress view instead, its tab is selected and its summary list is emptied.
        /// </summary>
        public void Add_Work(object work)
        {
            // Exact type match, so a subclass of Work_Progress would take the normal path below.
            if (work.GetType() == typeof(Work_Progress))
            {
                pt_work_to_run = pt_activ_work; //Save so it can be activ again after Work_Progress sesion.
                // Looks for an existing Work_Progress. Only when none exists is the new one added,
                // so the list never holds two.
                object check_WP = Check_If_WorkProgress_Exist();
                if (check_WP == null)
                {
                    // Count before the Add is the index the new work will get. Example: with 3
                    // works present, the new one lands at index 3, and its tab also lands at index
                    // 3.
                    activ_work_index = worklist.Count;
                    activ_tab_index = worklist.Count; //Beacuse eye do not have a parent tab.
                    pt_activ_work = work;
                    worklist.Add(work);
                    // Must follow worklist.Add. New_TabItem appends the tab at the end of the tab
                    // control, keeping tab and list positions equal.
                    New_TabItem(work);
                    // Publishes the progress work through ProgramManager so other code can reach
                    // it.
                    ProgramManager.This.pt_Work_Progress = (Work_Progress)work; //Bind to SharedFunctions. (Need for Handel_Key_Events).
                }
                else
                {//Add this work to exting Work_Progress.
                    // Reuses the existing progress work; the object passed in is dropped.
                    ProgramManager.This.pt_Work_Progress = (Work_Progress)check_WP;
                    // Asks for the existing progress tab to be selected. Get_index_Worklist
                    // returns its tab index, which is also its worklist index.
                    ProgramManager.This.RaiseCommandEvent("Project_UppdateTabIndex", Get_index_Worklist(check_WP));
                    //And delete the old summary.
                    ProgramManager.This.pt_Work_Progress.pt_main_panel.Work_ListBox.Items.Clear();
                }
            }
            else
            {
                activ_work_index = worklist.Count;
                activ_tab_index = worklist.Count; //Beacuse eye do not have a parent tab.
                pt_activ_work = work;
                worklist.Add(work);
                New_TabItem(work);
            }
        }

        /// <summary>
        /// Returns the first work whose runtime type is exactly Work_Progress, or null when there
        /// is none. An empty worklist returns null.
        /// </summary>
        public object Check_If_WorkProgress_Exist()
        {
            foreach (object work in worklist)
            {
                if (work.GetType() == typeof(Work_Progress))
                {
                    return work;
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the work shown in tab i_to_Remove. First it leaves one-file-list mode if that tab
        /// owns the shared panel. Next it moves the active index to a neighbour and redraws it.
        /// Then it finds the matching work by comparing each work's tab position with i_to_Remove,
        /// disposes it and removes it from worklist. The index shift runs before the removal, while
        /// the closed work is still in the list.
        /// </summary>
        public void Remove_Work_at_TabIndex(int i_to_Remove)
        {
            // Stays null when no work's tab sits at i_to_Remove; the error branch at the end
            // handles that case.
            object work_to_Remove = null;
            // Turning the mode off restores each work's own left panel (pt_side_panel_left_old)
            // before the owner of the shared panel is disposed.
            if ((one_Filelist_tabindx == i_to_Remove) && one_Filelist_Status)
            {//Disable feature if one work is clossed.
                one_Filelist_Status = false;
                Use_One_file_list("false");
            }
            //Updapte activ Work and index if activ  work is to be removed.
            if (i_to_Remove == activ_tab_index)
            {
                // The closed tab was active, so the work to its left becomes active. Example:
                // active tab 2 is closed; the indices become 1, and worklist[1] is shown. Its
                // index stays 1 after tab 2 is removed.
                activ_tab_index -= 1;
                activ_work_index -= 1;
                // Only reaches -1 when tab 0 was the active one being closed.
                if (activ_work_index >= 0)
                {
                    pt_activ_work = worklist[activ_work_index];
                    // Redraws the side panels from the new active work and selects its tab.
                    Uppdate_ActivWork();
                }
                else if(worklist.Count > 1)
                {
                    // The first tab is closed, so the job after it becomes active and moves to
                    // position 0 once the closed one is removed.
                    activ_tab_index = 0;
                    activ_work_index = 0;
                    pt_activ_work = worklist[activ_work_index + 1];
                    Uppdate_ActivWork();
                }
                else
                {
                    // The closed tab was the only work (Count is 1), so nothing is left to show.
                    // The shared side panels are emptied and collapsed to zero width, and the
                    // active indices stay at -1 until the next Add_Work.
                    pt_activ_work = null;
                    if (ProgramManager.This.pt_Right_Panel.Children.Count > 0)
                    {
                        ProgramManager.This.pt_Right_Panel.Children.Clear();
                    }
                    if (ProgramManager.This.pt_Left_Panel.Children.Count > 0)
                    {
                        ProgramManager.This.pt_Left_Panel.Children.Clear();
                    }
                    // Width 0 hides the side columns. UpdateLayout then applies the change at
                    // once.
                    ProgramManager.This.pt_Right_Panel.Width = 0;
                    ProgramManager.This.pt_Left_Panel.Width = 0;
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                }

            }
            // A tab left of the active one moves the active tab and work one place down.
            else if (i_to_Remove < activ_tab_index)
            {
                activ_tab_index -= 1;
                activ_work_index -= 1;
            }
            //Go throu all the work and try to se what is what.
            //Calculate all index for each work parent tab item and check if its the same as i_to_Remove
            foreach (object work in worklist)
            {
                // Matches on the full type-name string, so renaming a work type or the Ralrero
                // namespace makes its works unmatched here. Each work has its own tab, so at most
                // one work's tab index equals i_to_Remove.
                switch (work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlock)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlockRev)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_ScriptBatch)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_Xref":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Xref) work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_Progress":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Progress)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_LayerData":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_LayerData)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_XrefData":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_XrefData)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                    case "Ralrero.Work_Rename":
                        if (ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Rename)work).pt_parent_tabitem) == i_to_Remove) { work_to_Remove = work; }
                        break;
                }
            }
            // The matching work is disposed and taken out of worklist by
            // Remove_Work_from_Worklist.
            if (work_to_Remove != null)
            {//If found delete.            
                Remove_Work_from_Worklist(work_to_Remove);
            }
            else
            {
                // When no work matched, nothing is removed and only this message is shown.
                System.Windows.MessageBox.Show("Error: Dident find work to remove!");
            }
        }

        /// <summary>
        /// Disposes the work and removes it from worklist at the index of its tab. This works
        /// because tab and list positions are equal. Dispose runs before the index lookup, so the
        /// tab item must still be in pt_MainTabControl at that point. An IndexOf result of -1 would
        /// make List.RemoveAt throw ArgumentOutOfRangeException. Unknown types only raise a
        /// warning.
        /// </summary>
        public void Remove_Work_from_Worklist(object work)
        {
            switch (work.GetType().ToString())
            {
                case "Ralrero.Work_AcadBlock":
                    ((Work_AcadBlock)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlock)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_AcadBlockRev":
                    ((Work_AcadBlockRev)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlockRev)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_ScriptBatch":
                    ((Work_ScriptBatch)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_ScriptBatch)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_Xref":
                    ((Work_Xref)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Xref)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_Progress":
                    ((Work_Progress)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Progress)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_LayerData":
                    ((Work_LayerData)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_LayerData)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_XrefData":
                    ((Work_XrefData)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_XrefData)work).pt_parent_tabitem));
                    work = null;
                    break;
                case "Ralrero.Work_Rename":
                    ((Work_Rename)work).Dispose();
                    worklist.RemoveAt(ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Rename)work).pt_parent_tabitem));
                    work = null;
                    break;
                default:
                    // Unknown type: a warning is shown with the method name and type name, and
                    // worklist is left unchanged.
                    SharedFunctions.ShowWarrningMessage("Remove_Work_from_Worklist", work.GetType().ToString(), true);
                    break;
            }
        }

        /// <summary>
        /// Returns the position of the work's tab in pt_MainTabControl, which is also its position
        /// in worklist. A type without a case here shows a warning and returns -1.
        /// </summary>
        public int Get_index_Worklist(object work)
        {
            switch (work.GetType().ToString())
            {
                case "Ralrero.Work_AcadBlock":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlock)work).pt_parent_tabitem);
                case "Ralrero.Work_AcadBlockRev":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_AcadBlockRev)work).pt_parent_tabitem);
                case "Ralrero.Work_ScriptBatch":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_ScriptBatch)work).pt_parent_tabitem);
                case "Ralrero.Work_Progress":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Progress)work).pt_parent_tabitem);
                case "Ralrero.Work_LayerData":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_LayerData)work).pt_parent_tabitem);
                case "Ralrero.Work_XrefData":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_XrefData)work).pt_parent_tabitem);
                case "Ralrero.Work_Rename":
                    return ProgramManager.This.pt_MainTabControl.Items.IndexOf(((Work_Rename)work).pt_parent_tabitem);
                default:
                    SharedFunctions.ShowWarrningMessage("Get_index_Worklist", work.GetType().ToString(), true);
                    return -1;
            }
        }

        public void New_TabItem(object work)
        {
            // Builds one tab per work. The work's Work_Name is the header, and its CreateContent()
            // result is the body.
            System.Windows.Controls.TabItem newTabItem = new System.Windows.Controls.TabItem();
            //Select selectet work.
            if (work.GetType() == typeof(Work_AcadBlock)) 
            { 
                // The if blocks are independent but test exact types, so at most one runs. If none
                // matches, an empty tab is still added.
                newTabItem.Header = ((Work_AcadBlock)work).Work_Name;
                newTabItem.Content = ((Work_AcadBlock)work).CreateContent();                
                ((Work_AcadBlock)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_AcadBlockRev)) 
            { 
                newTabItem.Header = ((Work_AcadBlockRev)work).Work_Name;
                newTabItem.Content = ((Work_AcadBlockRev)work).CreateContent();
                ((Work_AcadBlockRev)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_ScriptBatch)) 
            { 
                newTabItem.Header = ((Work_ScriptBatch)work).Work_Name;
                newTabItem.Content = ((Work_ScriptBatch)work).CreateContent();
                ((Work_ScriptBatch)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_Progress)) 
            { 
                newTabItem.Header = ((Work_Progress)work).Work_Name;
                newTabItem.Content = ((Work_Progress)work).CreateContent();
                ((Work_Progress)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_Xref)) 
            { 
                newTabItem.Header = ((Work_Xref)work).Work_Name;
                newTabItem.Content = ((Work_Xref)work).CreateContent();
                ((Work_Xref)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_LayerData)) 
            { 
                newTabItem.Header = ((Work_LayerData)work).Work_Name;
                newTabItem.Content = ((Work_LayerData)work).CreateContent();
                ((Work_LayerData)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_XrefData)) 
            { 
                newTabItem.Header = ((Work_XrefData)work).Work_Name;
                newTabItem.Content = ((Work_XrefData)work).CreateContent();
                ((Work_XrefData)work).pt_parent_tabitem = newTabItem;
            }
            if (work.GetType() == typeof(Work_Rename)) 
            { 
                newTabItem.Header = ((Work_Rename)work).Work_Name;
                newTabItem.Content = ((Work_Rename)work).CreateContent();
                ((Work_Rename)work).pt_parent_tabitem = newTabItem;
            }
            //Bind new tabItem height to Height of parent TabControl.
            Binding newTabItemBinding = new Binding("Height"); //Source = (Sender Height Popertie) Target = (newTabItem Height)
            newTabItemBinding.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(System.Windows.Controls.TabControl), 1);//ancestorThe valid values are 1 for the nearest ancestor of the specified type, 2 for the second nearest, and so on.
            // One-way: the tab item follows the TabControl's Height and never writes back to it.
            newTabItemBinding.Mode = BindingMode.OneWay;
            newTabItemBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Once the binding is set, the tab is appended at the end of pt_MainTabControl, the
            // same position the work took in worklist.
            newTabItem.SetBinding(System.Windows.Controls.TabItem.HeightProperty, newTabItemBinding);
            //Add new TabItem to VisualTree.
            ProgramManager.This.pt_MainTabControl.Items.Add(newTabItem);
            // Signals that the active work changed. This runs after the tab exists, so handlers
            // can find it in the tab control.
            ProgramManager.This.RaiseCommandEvent("Project_UppdateActivWork", null);
        }

        /// <summary>
        /// Places the active work's side panels into the main window's right and left panels. The
        /// left panel's size is bound to the nearest Grid ancestor's actual size, then the active
        /// tab is selected. With no active work it does nothing, so the panels and tab selection
        /// stay as they were. Each shown work hooks its main-window events through
        /// Reg_Event_to_MainWindow; Uppdate_ActivTabIndex unhooks them before switching.
        /// </summary>
        public void Uppdate_ActivWork()
        {
            // New Binding objects are built on each call. They take effect once set on the left
            // panel after it has been added under pt_Left_Panel, where the Grid ancestor can be
            // found.
            Binding Left_Panel_Height_Binding = new System.Windows.Data.Binding("ActualHeight"); //Source = (Grid ActualHeight) Target = (Panel_SIDE_Left Height)
            Left_Panel_Height_Binding.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(System.Windows.Controls.Grid), 1);//ancestorThe valid values are 1 for the nearest ancestor of the specified type, 2 for the second nearest, and so on.
            Binding Left_Panel_Width_Binding = new System.Windows.Data.Binding("ActualWidth"); //Source = (Grid ActualWidth) Target = (Panel_SIDE_Left Width)
            Left_Panel_Width_Binding.RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(System.Windows.Controls.Grid), 1);//ancestorThe valid values are 1 for the nearest ancestor of the specified type, 2 for the second nearest, and so on.

            // The shared panels hold one work at a time, so the previous work's panels are removed
            // before the new ones are added.
            if (pt_activ_work != null)
            {//if we have som work in Worklist to display
                //If there is som old work in visualtree remove it.
                if (ProgramManager.This.pt_Right_Panel.Children.Count > 0)
                {
                    // A panel element can have only one visual parent in WPF, so clearing first
                    // frees the panels of the work shown before.
                    ProgramManager.This.pt_Right_Panel.Children.Clear();
                }
                if (ProgramManager.This.pt_Left_Panel.Children.Count > 0)
                {
                    ProgramManager.This.pt_Left_Panel.Children.Clear();
                }
                //Add new work to VisualTree
                if (pt_activ_work.GetType() == typeof(Work_AcadBlock))
                {                   
                    // Right panel first: add it, size it, then lay it out so its size is final
                    // before the left panel is built.
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_AcadBlock)pt_activ_work).pt_side_panel_right);
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_AcadBlock)pt_activ_work).pt_side_panel_left);
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.pt_listbox.UpdateLayout();//Update so no Bindings go lost. Needs to go if we shal have 2 displayable panles.
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);                    
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_AcadBlock)pt_activ_work).Reg_Event_to_MainWindow();
                }
                // Same sequence as Work_AcadBlock: the list box is laid out before the size
                // bindings are set.
                if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev))
                {
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_AcadBlockRev)pt_activ_work).pt_side_panel_right);
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left);
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.pt_listbox.UpdateLayout();//Update so no Bindings go lost. Needs to go if we shal have 2 displayable panles.
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_AcadBlockRev)pt_activ_work).Reg_Event_to_MainWindow();
                }
                // Here pt_Left_Panel is laid out before the left panel is added to it, then again
                // after sizing.
                if (pt_activ_work.GetType() == typeof(Work_ScriptBatch))
                {                   
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_ScriptBatch)pt_activ_work).pt_side_panel_right);
                    ((Work_ScriptBatch)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_ScriptBatch)pt_activ_work).pt_side_panel_left);
                    ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left.pt_listbox.UpdateLayout();//Update so no Bindings go lost. Needs to go if we shal have 2 displayable panles.
                    ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_ScriptBatch)pt_activ_work).Reg_Event_to_MainWindow();
                }
                // The left panel gets no size bindings here. Both panels are minimized after the
                // events are hooked.
                if (pt_activ_work.GetType() == typeof(Work_Xref))
                {
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_Xref)pt_activ_work).pt_side_panel_right);
                    ((Work_Xref)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_Xref)pt_activ_work).pt_side_panel_left);
                    ((Work_Xref)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_Xref)pt_activ_work).Reg_Event_to_MainWindow();
                    ((Work_Xref)pt_activ_work).pt_side_panel_left.Minimize_Panel();
                    ((Work_Xref)pt_activ_work).pt_side_panel_right.Minimize_Panel();
                }
                // The progress work binds its left panel's size but has no file-list box to lay
                // out. Both panels start minimized.
                if (pt_activ_work.GetType() == typeof(Work_Progress))
                {
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_Progress)pt_activ_work).pt_side_panel_right);
                    ((Work_Progress)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_Progress)pt_activ_work).pt_side_panel_left);
                    ((Work_Progress)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_Progress)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_Progress)pt_activ_work).Reg_Event_to_MainWindow();
                    ((Work_Progress)pt_activ_work).pt_side_panel_left.Minimize_Panel();
                    ((Work_Progress)pt_activ_work).pt_side_panel_right.Minimize_Panel();
                }
                // Left panel keeps its full size; only the right panel is minimized.
                if (pt_activ_work.GetType() == typeof(Work_LayerData))
                {                   
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_LayerData)pt_activ_work).pt_side_panel_right);
                    ((Work_LayerData)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_LayerData)pt_activ_work).pt_side_panel_left);
                    ((Work_LayerData)pt_activ_work).pt_side_panel_left.pt_listbox.UpdateLayout();//Update so no Bindings go lost. Needs to go if we shal have 2 displayable panles.
                    ((Work_LayerData)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_LayerData)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ((Work_LayerData)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_LayerData)pt_activ_work).Reg_Event_to_MainWindow();
                    ((Work_LayerData)pt_activ_work).pt_side_panel_right.Minimize_Panel();
                }
                // Same as Work_LayerData: bound and sized left panel, minimized right panel.
                if (pt_activ_work.GetType() == typeof(Work_XrefData))
                {
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_XrefData)pt_activ_work).pt_side_panel_right);
                    ((Work_XrefData)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_XrefData)pt_activ_work).pt_side_panel_left);
                    ((Work_XrefData)pt_activ_work).pt_side_panel_left.pt_listbox.UpdateLayout();//Update so no Bindings go lost. Needs to go if we shal have 2 displayable panles.
                    ((Work_XrefData)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_XrefData)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ((Work_XrefData)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_XrefData)pt_activ_work).Reg_Event_to_MainWindow();
                    ((Work_XrefData)pt_activ_work).pt_side_panel_right.Minimize_Panel();
                }
                // The left panel is bound and sized, then both panels are minimized.
                if (pt_activ_work.GetType() == typeof(Work_Rename))
                {
                    ProgramManager.This.pt_Right_Panel.Children.Add(((Work_Rename)pt_activ_work).pt_side_panel_right);
                    ((Work_Rename)pt_activ_work).pt_side_panel_right.Uppdate_PanelSize();
                    ProgramManager.This.pt_Right_Panel.UpdateLayout();
                    ProgramManager.This.pt_Left_Panel.Children.Add(((Work_Rename)pt_activ_work).pt_side_panel_left);
                    ((Work_Rename)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.HeightProperty, Left_Panel_Height_Binding); //When we bind Heigt and Widht To update the ColumnOne_Height_Binding and ColumnTwo_Widht_Binding mus be availeble.
                    ((Work_Rename)pt_activ_work).pt_side_panel_left.SetBinding(Panel_Sides.WidthProperty, Left_Panel_Width_Binding);
                    ((Work_Rename)pt_activ_work).pt_side_panel_left.Uppdate_PanelSize();
                    ProgramManager.This.pt_Left_Panel.UpdateLayout();
                    ((Work_Rename)pt_activ_work).Reg_Event_to_MainWindow();
                    ((Work_Rename)pt_activ_work).pt_side_panel_right.Minimize_Panel();
                    ((Work_Rename)pt_activ_work).pt_side_panel_left.Minimize_Panel();
                }
                // The tab index doubles as the work index, so this selects the tab that belongs to
                // pt_activ_work.
                ProgramManager.This.pt_MainTabControl.SelectedIndex = activ_tab_index;
            }
        }

        /// <summary>
        /// Counts ready works and writes "ready/total" to the toolbar counter. Work_Progress has no
        /// case in the switch, so it is never counted as ready.
        /// </summary>
        public void Uppdate_Work_Status()
        {
            // Local flag, set to true as soon as any work reports ready.
            bool IsActiv_Work_Ready_temp = false;
            // Reset first, so the count reflects only this pass over worklist.
            work_ready_count = 0; //nullfy.
            // Each work's WorkReady() is called once per pass.
            foreach (var work in worklist)
            {
                switch (work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        if (((Work_AcadBlock)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        if (((Work_AcadBlockRev)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        if (((Work_ScriptBatch)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_Xref":
                        if (((Work_Xref)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_LayerData":
                        if (((Work_LayerData)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_XrefData":
                        if (((Work_XrefData)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                    case "Ralrero.Work_Rename":
                        if (((Work_Rename)work).WorkReady()) { IsActiv_Work_Ready_temp = true; work_ready_count += 1; }
                        break;
                }
            }
            // Sets the run-all permission in the shared parameter object from the ready flag.
            if (IsActiv_Work_Ready_temp)
            {//Work_StartAll stays disabled.
                ProgramManager.This.parameter.Can_Work_StartAll_Executed = false;
            }
            else
            {//Status to disable Work_StartAll.
                ProgramManager.This.parameter.Can_Work_StartAll_Executed = false;
            }
            // The progress work is left out of the total. Example: 4 entries including a
            // Work_Progress, 2 of them ready, shows "2/3"; without a Work_Progress, 3 entries with
            // 1 ready shows "1/3".
            if (Check_If_WorkProgress_Exist() != null)
            {//If Work_Progress exists do not count it as a Work.
                ProgramManager.This.pt_MainWindow.ToolBar_Work_RunAll_Count.Content = work_ready_count.ToString() + "/" + (worklist.Count - 1).ToString();
            }
            else
            {//No work_progress, count all (Work+Script).
                ProgramManager.This.pt_MainWindow.ToolBar_Work_RunAll_Count.Content = work_ready_count.ToString() + "/" + worklist.Count.ToString();
            }
        }

        /// <summary>
        /// Makes the work at new_index active. A negative index is ignored. The change only happens
        /// when some work is already active. It first unhooks the current work's main-window
        /// events, then sets both indices and pt_activ_work. It does not redraw the panels;
        /// Uppdate_ActivWork does that. An index at or past worklist.Count throws
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        public void Uppdate_ActivTabIndex(int new_index)
        {
            if (new_index >= 0)
            {
                if (pt_activ_work != null)
                {//Check if we hav something going on!
                    // Exact type tests; the matching work removes the handlers it added in
                    // Reg_Event_to_MainWindow.
                    if (pt_activ_work.GetType() == typeof(Work_AcadBlock))
                    {
                        ((Work_AcadBlock)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev))
                    {
                        ((Work_AcadBlockRev)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_ScriptBatch))
                    {
                        ((Work_ScriptBatch)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_Xref))
                    {
                        ((Work_Xref)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_LayerData))
                    {
                        ((Work_LayerData)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_XrefData))
                    {
                        ((Work_XrefData)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    if (pt_activ_work.GetType() == typeof(Work_Rename))
                    {
                        ((Work_Rename)pt_activ_work).Remove_Event_to_MainWindow();
                    }
                    // Both indices take the same value, keeping tab and list positions aligned.
                    activ_work_index = new_index;
                    activ_tab_index = new_index;
                    pt_activ_work = worklist[activ_work_index];
                }
            }
        }

        /// <summary>
        /// Returns the active work's left panel for the five work types that have a file list. For
        /// any other type it returns null. Throws NullReferenceException when no work is active.
        /// </summary>
        public Panel_Sides Get_Activ_Side_FilePanel()
        {
            Panel_Sides temp_pannel = null;
            if (pt_activ_work.GetType() == typeof(Work_AcadBlock)) { temp_pannel = ((Work_AcadBlock)pt_activ_work).pt_side_panel_left; }
            if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev)) { temp_pannel = ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left; }
            if (pt_activ_work.GetType() == typeof(Work_ScriptBatch)) { temp_pannel = ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left; }
            if (pt_activ_work.GetType() == typeof(Work_LayerData)) { temp_pannel = ((Work_LayerData)pt_activ_work).pt_side_panel_left; }
            if (pt_activ_work.GetType() == typeof(Work_XrefData)) { temp_pannel = ((Work_XrefData)pt_activ_work).pt_side_panel_left; }

            if (temp_pannel != null)
            {
                return temp_pannel;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the file list box from the active work's left panel for the same five types, or
        /// null for other types.
        /// </summary>
        public System.Windows.Controls.ListBox Get_ListBox_form_Activ_Work()
        {
            Panel_Child_FileList temp_pannel = null;
            if (pt_activ_work.GetType() == typeof(Work_AcadBlock)) { temp_pannel = ((Work_AcadBlock)pt_activ_work).pt_side_panel_left.pt_panel_Child_FileList; }
            if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev)) { temp_pannel = ((Work_AcadBlockRev)pt_activ_work).pt_side_panel_left.pt_panel_Child_FileList; }
            if (pt_activ_work.GetType() == typeof(Work_ScriptBatch)) { temp_pannel = ((Work_ScriptBatch)pt_activ_work).pt_side_panel_left.pt_panel_Child_FileList; }
            if (pt_activ_work.GetType() == typeof(Work_LayerData)) { temp_pannel = ((Work_LayerData)pt_activ_work).pt_side_panel_left.pt_panel_Child_FileList; }
            if (pt_activ_work.GetType() == typeof(Work_XrefData)) { temp_pannel = ((Work_XrefData)pt_activ_work).pt_side_panel_left.pt_panel_Child_FileList; }

            if(temp_pannel != null)
            {
                return temp_pannel.ListBoxFiles;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Forwards the file paths to the active work's Add_files. The list is passed as is to each
        /// type. Types without a case here ignore the call.
        /// </summary>
        public void Add_files_to_Activ_Work(string[] list_of_files)
        {
            if (pt_activ_work.GetType() == typeof(Work_AcadBlock))      { ((Work_AcadBlock)     pt_activ_work).Add_files(list_of_files); }
            if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev))   { ((Work_AcadBlockRev)  pt_activ_work).Add_files(list_of_files); }
            if (pt_activ_work.GetType() == typeof(Work_ScriptBatch))    { ((Work_ScriptBatch)   pt_activ_work).Add_files(list_of_files); }
            if (pt_activ_work.GetType() == typeof(Work_Xref))           { ((Work_Xref)          pt_activ_work).Add_files(list_of_files); }
            if (pt_activ_work.GetType() == typeof(Work_LayerData))      { ((Work_LayerData)     pt_activ_work).Add_files(list_of_files); }
            if (pt_activ_work.GetType() == typeof(Work_XrefData))       { ((Work_XrefData)      pt_activ_work).Add_files(list_of_files); }
        }

        /// <summary>
        /// Asks the active work to remove its files. It uses the same six types as
        /// Add_files_to_Activ_Work, and other types are ignored.
        /// </summary>
        public void Remove_files_from_Acriv_work()
        {
            if (pt_activ_work.GetType() == typeof(Work_AcadBlock))      { ((Work_AcadBlock)     pt_activ_work).Remove_files(); }
            if (pt_activ_work.GetType() == typeof(Work_AcadBlockRev))   { ((Work_AcadBlockRev)  pt_activ_work).Remove_files(); }
            if (pt_activ_work.GetType() == typeof(Work_ScriptBatch))    { ((Work_ScriptBatch)   pt_activ_work).Remove_files(); }
            if (pt_activ_work.GetType() == typeof(Work_Xref))           { ((Work_Xref)          pt_activ_work).Remove_files(); }
            if (pt_activ_work.GetType() == typeof(Work_LayerData))      { ((Work_LayerData)     pt_activ_work).Remove_files(); }
            if (pt_activ_work.GetType() == typeof(Work_XrefData))       { ((Work_XrefData)      pt_activ_work).Remove_files(); }
        }

        /// <summary>
        /// Switches one-file-list mode. Only the exact string "true" turns it on; any other value,
        /// null included, turns it off. When on, every work with a file list points its
        /// pt_side_panel_left at the active work's panel. When off, each work gets its own panel
        /// back from pt_side_panel_left_old, its checkbox is cleared, and the view is redrawn.
        /// </summary>
        public void Use_One_file_list(string value_string)
        {
            if(value_string == "true")
            {
                // Taken from the active work, so it throws when no work is active.
                var temp_panel_panel = Get_Activ_Side_FilePanel();
                one_Flielist_Panel_Side = temp_panel_panel;
                one_Filelist_Status = true;
                // Recorded so that closing this tab in Remove_Work_at_TabIndex turns the mode off
                // first.
                one_Filelist_tabindx = activ_tab_index;
                // Covers the same five file-list types as Get_Activ_Side_FilePanel.
                foreach (object work in worklist)
                {
                    //Set all left panel to same [we sart with same so no need to move or update anything.]
                    if (work.GetType() == typeof(Work_AcadBlock))   { ((Work_AcadBlock)     work).pt_side_panel_left = temp_panel_panel; }
                    if (work.GetType() == typeof(Work_AcadBlockRev)){ ((Work_AcadBlockRev)  work).pt_side_panel_left = temp_panel_panel; }
                    if (work.GetType() == typeof(Work_ScriptBatch)) { ((Work_ScriptBatch)   work).pt_side_panel_left = temp_panel_panel; }
                    if (work.GetType() == typeof(Work_LayerData))   { ((Work_LayerData)     work).pt_side_panel_left = temp_panel_panel; }
                    if (work.GetType() == typeof(Work_XrefData))    { ((Work_XrefData)      work).pt_side_panel_left = temp_panel_panel; }
                }
            }
            else
            {
                one_Filelist_Status = false;
                // -1 matches no tab, so later tab closes no longer trigger the switch-off.
                one_Filelist_tabindx = -1;

                // Turning the mode off depends on pt_side_panel_left_old holding each work's own
                // panel. Uppdate_ActivWork runs after the loop, so the active work's own panel is
                // shown again.
                foreach (object work in worklist)
                {
                    //Tilbake til all panler ortignal
                    if (work.GetType() == typeof(Work_AcadBlock))   
                    { 
                        ((Work_AcadBlock)work).pt_side_panel_left = ((Work_AcadBlock)work).pt_side_panel_left_old;
                        ((Work_AcadBlock)work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = false;
                    }
                    if (work.GetType() == typeof(Work_AcadBlockRev))
                    {
                        ((Work_AcadBlockRev)work).pt_side_panel_left = ((Work_AcadBlockRev)work).pt_side_panel_left_old;
                        ((Work_AcadBlockRev)work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = false;
                    }
                    if (work.GetType() == typeof(Work_ScriptBatch))
                    {
                        ((Work_ScriptBatch)work).pt_side_panel_left = ((Work_ScriptBatch)work).pt_side_panel_left_old;
                        ((Work_ScriptBatch)work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = false;
                    }
                    if (work.GetType() == typeof(Work_LayerData))
                    {
                        ((Work_LayerData)work).pt_side_panel_left = ((Work_LayerData)work).pt_side_panel_left_old;
                        ((Work_LayerData)work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = false;
                    }
                    if (work.GetType() == typeof(Work_XrefData))
                    {
                        ((Work_XrefData)work).pt_side_panel_left = ((Work_XrefData)work).pt_side_panel_left_old;
                        ((Work_XrefData)work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = false;
                    }
                }
                //Get Work that should be display back.
                Uppdate_ActivWork();
            }
        }

        /// <summary>
        /// Sets the file-list checkbox on each file-list work's current left panel. In
        /// one-file-list mode several works share one panel, so that checkbox is set once per work,
        /// always to the same value.
        /// </summary>
        public void One_file_List_Change_CheckBox(bool value)
        {
            foreach (object work in worklist)
            {
                if (work.GetType() == typeof(Work_AcadBlock))   { ((Work_AcadBlock)     work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = value; }
                if (work.GetType() == typeof(Work_AcadBlockRev)){ ((Work_AcadBlockRev)  work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = value; }
                if (work.GetType() == typeof(Work_ScriptBatch)) { ((Work_ScriptBatch)   work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = value; }
                if (work.GetType() == typeof(Work_LayerData))   { ((Work_LayerData)     work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = value; }
                if (work.GetType() == typeof(Work_XrefData))    { ((Work_XrefData)      work).pt_side_panel_left.pt_panel_Child_FileList.CheckBox_FileList.IsChecked = value; }
            }
        }

        /// <summary>
        /// Disables the tab items of seven work types. Work_Progress has no case, so its tab keeps
        /// its enabled state.
        /// </summary>
        public void Disabel_All_Work_Tabs()
        {
            foreach (object work in worklist)
            {
                switch (work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        ((Work_AcadBlock)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        ((Work_AcadBlockRev)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        ((Work_ScriptBatch)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_Xref":
                        ((Work_Xref)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_LayerData":
                        ((Work_LayerData)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_XrefData":
                        ((Work_XrefData)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                    case "Ralrero.Work_Rename":
                        ((Work_Rename)work).pt_parent_tabitem.IsEnabled = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Re-enables the same seven work types' tabs that Disabel_All_Work_Tabs disables. The
        /// Work_Progress tab is again left as it is.
        /// </summary>
        public void Enabled_All_Work_Tabs()
        {
            foreach (object work in worklist)
            {
                switch (work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        ((Work_AcadBlock)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        ((Work_AcadBlockRev)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        ((Work_ScriptBatch)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_Xref":
                        ((Work_Xref)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_LayerData":
                        ((Work_LayerData)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_XrefData":
                        ((Work_XrefData)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                    case "Ralrero.Work_Rename":
                        ((Work_Rename)work).pt_parent_tabitem.IsEnabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Passes the flag to the existing Work_Progress so it can change its button content. Does
        /// nothing when no progress work exists.
        /// </summary>
        public void Change_WorkProgress_Button(bool close)
        {
            object temp_WP = Check_If_WorkProgress_Exist();
            if(temp_WP != null)
            {///Change to Close button on Progress bar.
                ((Work_Progress)temp_WP).Change_Button_Content(close);
            }
        }

        /// <summary>
        /// Counts every entry, including a Work_Progress if present.
        /// </summary>
        public int Get_Number_Of_Works()
        {
            return worklist.Count;
        }

        /// <summary>
        /// Counts only the five types that take part in one-file-list mode. This is the same set
        /// Use_One_file_list rewires, so it tells how many works share the panel.
        /// </summary>
        public int Get_Number_Of_Works_With_OneFilelist()
        {
            int work_count = 0;
            foreach (object work in worklist)
            {
                switch (work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        work_count += 1;
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        work_count += 1;
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        work_count += 1;
                        break;
                    case "Ralrero.Work_LayerData":
                        work_count += 1;
                        break;
                    case "Ralrero.Work_XrefData":
                        work_count += 1;
                        break;
                }
            }
            return work_count;
        }

        #endregion
    }
}
