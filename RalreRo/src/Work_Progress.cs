/*
 * Holds the parts of a job's progress view: a right and a left side panel, each wrapping its own
 * Grid and tied to the main window's middle grid, and a progress panel that CreateContent builds
 * on request. The side panels react to mouse events raised on the main window. The constructor
 * registers none of them, so Reg_Event_to_MainWindow must be called for the panels to respond, and
 * Remove_Event_to_MainWindow, also reached through Dispose, detaches them. Change_Button_Content
 * acts only once CreateContent has set pt_main_panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    public class Work_Progress
    {
        public string Work_Name;
        public int Work_Change_Count;

        public Panel_Sides pt_side_panel_right;
        public Panel_Sides pt_side_panel_left;

        public Panel_Main_Work_Progress pt_main_panel;


        public Grid pt_side_panel_child;
        public Grid pt_side_panel_file;


        public TabItem pt_parent_tabitem;

        /// <summary>
        /// ProgramManager.This must already be set, because both side panels read its middle grid
        /// while being built.
        /// </summary>
        public Work_Progress(string workname)
        {

            Work_Name = workname;
            // The grids are created before the Create_ calls because each side panel is built
            // around one of them.
            this.pt_side_panel_child = new Grid();
            this.pt_side_panel_file = new Grid();
            this.Create_Side_Panel();
            this.Create_FileListPanel();

        }

        public void Dispose()
        {
            this.Remove_Event_to_MainWindow();
        }

        /// <summary>
        /// Panels with a structure to draw. Here we call the panel and tells it where we are and what content is allowed in the panel.
        /// </summary>
        public void Create_Side_Panel()
        {
            Panel_Sides ps1 = new Panel_Sides(false, this.pt_side_panel_child);
            ps1.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_right = ps1;
        }
        public void Create_FileListPanel()
        {

            // The left panel is built with true as its first argument, where the right one gets
            // false.
            Panel_Sides ps1 = new Panel_Sides(true, this.pt_side_panel_file);
            ps1.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_left = ps1;
        }






        /// <summary>
        /// All events need to be registrated else the panels wont work once we haver pullet it out before.
        /// </summary>

        public void Reg_Event_to_MainWindow()
        {
            // Höger panel
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_right.UserControl_MouseLeav;
            // Vänster panel
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_left.UserControl_MouseLeav;


        }
        /// <summary>
        /// Removal mirrors registration handler for handler. Removing a delegate that was never
        /// added changes nothing, but registering twice adds each handler twice, and one removal
        /// then takes off only one copy.
        /// </summary>
        public void Remove_Event_to_MainWindow()
        {
            // Höger panel
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_right.UserControl_MouseLeav;
            // Vänster panel
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_left.UserControl_MouseLeav;

        }

        /// <summary>
        ///  Kolla om allt is ok.
        /// </summary>
        /// <returns>Alltid false.</returns>
        public Boolean WorkReady()
        {
            return false;
        }


        /// <summary>
        /// Before CreateContent has run, pt_main_panel is null and the call does nothing.
        /// </summary>
        public void Change_Button_Content(bool close)
        {
            if (pt_main_panel != null)
            {
                if (close)
                {
                    pt_main_panel.Button_CanselOrClose.Content = "Close";
                }
                else
                {
                    pt_main_panel.Button_CanselOrClose.Content = "Cancel";
                }
            }
        }

        /// <summary>
        /// Content that is placed in the middel of the programs area.
        /// </summary>
        public Grid CreateContent()
        {
            // Each call makes a new progress panel and replaces pt_main_panel, so later button
            // changes reach only the newest panel.
            Grid g1 = new Grid();
            Panel_Main_Work_Progress wpgui = new Panel_Main_Work_Progress();
            this.pt_main_panel = wpgui;

            g1.Children.Add(wpgui);

            return g1;
        }
    }
}
