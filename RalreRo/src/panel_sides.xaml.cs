using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ralrero
{

    /// <summary>
    /// Interaction logic for Panel_Sides.xaml
    /// </summary>
    public partial class Panel_Sides : System.Windows.Controls.UserControl
    {
        #region public fields 
        public Panel_Child_FileList pt_panel_Child_FileList;
        public ListBox pt_listbox;
        public Grid pt_midstack;
        public object pt_child_control;
        #endregion public fields

        #region private fields

        string Panel_Name = "Rubrik";

        bool IsMoveBorder;          // Om musen var tryckt vid IsLeftPanel/colisting 
        bool IsLeftPanel;           // Om två panelen är på länsa sidan av Midstack/colisting
        double OldWith;             // Gamla storlekten på panelen
        const double MAXWIDTH      = 500;      // Max storlek panel
        const double MINWIDTH      = 150;      // Min storlek panel
        const double BORDERWIDTH   =   6;      // Bredden på border i mellan de två panlena/colisting
        const double VERTIKALCOLUMN_BORDERWIDTH = 30; // Bredden på border vertikal panel
        const double MIN_WIDTH_COLAPST = 36;    // Bredden på kolapst panel
        const int DEFAULT_MIDDEL_INDEX = 2;     // Column index MiddelColumn
        #endregion private fiels

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isleftpanel"> Om panelen är i vänster sida</param>
        /// <param name="child_control"> Innehell panelen</param>
        public Panel_Sides(bool isleftpanel , object child_control)
        {
            InitializeComponent();

            // Här dirigeras olika pannel informationen, den pannel_namn bestämms väljigt sö att hanterna vilken pannel information som kommer.
            if (child_control != null)
            {
                // För Filelistan
                if (child_control.GetType() == typeof(Panel_Child_FileList))
                {
                    Uppdate_Panel_Name(((Panel_Child_FileList)child_control).Panel_Name);                             // Hantera rubrik namnen
                    Content_StackPanel.Children.Add(((Panel_Child_FileList)child_control));   // Hanterar panelen  
                    pt_child_control = child_control;                                   // Child kontroller vilka panel informationen som finns i panelen
                    // Only the file list exposes its ListBox and itself through the public fields;
                    // for other children these stay null.
                    pt_listbox = ((Panel_Child_FileList)child_control).ListBoxFiles;          // Sparar listboxen
                    pt_panel_Child_FileList = ((Panel_Child_FileList)child_control);          // Sparar child panelen

                }
                // För rubrik blocket
                if (child_control.GetType() == typeof(Panel_Child_AcadBlock))
                {   
                    Uppdate_Panel_Name(((Panel_Child_AcadBlock)child_control).Panel_Name);             // Hantera rubrik namnen
                    Content_StackPanel.Children.Add(((Panel_Child_AcadBlock)child_control));   // Hanterar panelen  
                    pt_child_control = child_control;                                   // Child kontroller vilka panel informationen som finns i panelen
                }
                // För att kolla revision blocket
                if (child_control.GetType() == typeof(Panel_Child_AcadBlockRev))
                {
                    Uppdate_Panel_Name(((Panel_Child_AcadBlockRev)child_control).Panel_Name);             // Hantera rubrik namnen
                    Content_StackPanel.Children.Add(((Panel_Child_AcadBlockRev)child_control));   // Hanterar panelen  
                    pt_child_control = child_control;                                   // Child kontroller vilka panel informationen som finns i panelen
                }
                // För Batch Scriptet
                if (child_control.GetType() == typeof(Panel_Child_BatchScript))
                {
                    Uppdate_Panel_Name(((Panel_Child_BatchScript)child_control).Panel_Name);             // Hantera rubrik namnen
                    Content_StackPanel.Children.Add(((Panel_Child_BatchScript)child_control));   // Hanterar panelen  
                    pt_child_control = child_control;                                   // Child kontroller vilka panel informationen som finns i panelen
                }
                // För Empty panelen
                if (child_control.GetType() == typeof(Grid))
                {
                    Uppdate_Panel_Name("Empty");             // Hantera rubrik namnen
                    pt_child_control = child_control;
                }
            }
            // Starts hidden; it is shown only while the panel is collapsed.
            VertikalColumn.Width = VERTIKALCOLUMN_BORDERWIDTH;
            VertikalColumn.Visibility = Visibility.Hidden;

            IsLeftPanel = isleftpanel;

            var rotate1 = new System.Windows.Media.RotateTransform();
            var rotate2 = new System.Windows.Media.RotateTransform();
            rotate1.Angle = 0;
            rotate2.Angle = 180;

            // Stalla ifall den pannel ligger i vansterpannelen eller högerpanelen
            if (IsLeftPanel == true)
            {
                // On the left panel the strip and drag edge go to the right of the content,
                // columns 3 and 4; the right panel mirrors this into columns 1 and 0.
                VertikalColumn.SetValue(Grid.ColumnProperty, 3);   
                BorderColumn.SetValue(Grid.ColumnProperty, 4);     
                // The two arrow images are turned 180 degrees apart per side, so the open and
                // collapsed buttons point in opposite directions.
                ImageSorceVertikal.RenderTransform = rotate2;
                ImageSorce.RenderTransform = rotate1;
                MainButton.SetValue(Grid.ColumnProperty, 2);       //Kolumn 2 är kolumen/Button som ska flyttas
                                                                 
                
            }
            else
            {
                VertikalColumn.SetValue(Grid.ColumnProperty, 1);
                BorderColumn.SetValue(Grid.ColumnProperty, 0);
                
                ImageSorceVertikal.RenderTransform = rotate1;
                ImageSorce.RenderTransform = rotate2;
                // On the right panel the open-state button moves to column 0 of the header grid,
                // the edge that faces the middle area.
                MainButton.SetValue(Grid.ColumnProperty, 0);       //Kolumn 0 är kolumen/Button som ska flyttas
            }
        } // close public Panel_Sides(bool isleftpanel, object child_control)
        #region Uppdate_PanelSize()
        /// <summary>
        /// Hantera Storleken på panelen
        /// </summary>
        public void Uppdate_PanelSize()
        {
            // Prånta inte 0 vilket inte funkar 
            if (MainColumn.ActualWidth > 0)
            {
                // ändra staerlen på Stackpanelen så att allt blir symetriskt
                ((StackPanel)this.Parent).Width = MainGrid.ColumnDefinitions[DEFAULT_MIDDEL_INDEX].ActualWidth + BORDERWIDTH;
            }
            else
            {
                // Kontrollera ifall Panelen är kolapsat
                ((StackPanel)this.Parent).Width = MIN_WIDTH_COLAPST;
            }
        }// close public void Uppdate_PanelSize()
        #endregion Uppdate_PanelSize()
        #region Uppdate_Panel_Name(string name)
        /// <summary>
        /// Här hanteras rubriken i panelerna
        /// </summary>
        /// <param name="name">Namnet i panelen</param>
        public void Uppdate_Panel_Name(string name)
        {
            // Both the header label and the rotated strip label show the same title, so they must
            // be updated together.
            Panel_Name = name;
            MainLabel.Content = Panel_Name;
            MainVertikalLabel.Content = Panel_Name;
        }// close public void Uppdate_Panel_Name(string name)
        #endregion Uppdate_Panel_Name(string name)
        #region Reset_MoveBorder()
        /// <summary>
        /// Sker när musen släpps eller ur panelen eller ifrån pannel scalerings läget.
        /// nollställde musen icon till normal och IsMoveBorder sättas false
        /// </summary>
        private void Reset_MoveBorder()
        {
            IsMoveBorder = false;
            // Setting null hands the cursor back to the individual elements.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }// close private void Reset_MoveBorder()
        #endregion Reset_MoveBorder()
        #region Minimize_Panel()
        /// <summary>
        /// Minimera panelen till vertikalkolumen
        /// </summary>
        public void Minimize_Panel()
        {
            // Remember the width before collapsing so Expand_Panel can restore it. It must be read
            // before the column is set to 0.
            OldWith = MainColumn.ActualWidth;
            // A width of 0 is the collapsed marker: the toggle handlers and Uppdate_PanelSize all
            // test MainColumn.ActualWidth > 0 to pick their branch.
            MainColumn.Width = new GridLength(0);
            ((StackPanel)this.Parent).Width = MIN_WIDTH_COLAPST;
            VertikalColumn.Visibility = Visibility.Visible;
        }// close public void Minimize_Panel()
        #endregion Minimize_Panel()
        #region Resize_Panel(double x_cord)
        /// <summary>
        /// Ändra storleken på panlen yttre gridden och kolisting
        /// </summary>
        /// <param name="x_cord"> Bredden som panelen ska ha</param>
        private void Resize_Panel(double x_cord)
        {
            // Column 2 is MainColumn; the parent StackPanel gets the same width plus the 6-unit
            // drag edge. Example: x_cord 300 gives a parent width of 306.
            MainGrid.ColumnDefinitions[DEFAULT_MIDDEL_INDEX].Width = new GridLength(x_cord);
            ((StackPanel)this.Parent).Width = x_cord + BORDERWIDTH;
            // Any successful resize means the panel is open, so the collapsed strip is hidden.
            VertikalColumn.Visibility = Visibility.Hidden;
        } // close private void Resize_Panel(double x_cord)
        #endregion Resize_Panel(double x_cord)
        #region Expand_Panel()
        /// <summary>
        /// Expandera panelen till senast bredd.
        /// </summary>
        private void Expand_Panel()
        {
            //Kontrollera ifall panelen har någon panel_information 
            if(pt_child_control != null && pt_child_control.GetType() != typeof(Grid))
            {
                // OldWith is 0 until the panel has been minimized once, so expanding before that
                // gives a zero-width column.
                MainColumn.Width = new GridLength(OldWith);
                ((StackPanel)this.Parent).Width = OldWith + BORDERWIDTH;
                VertikalColumn.Visibility = Visibility.Hidden;
            }
        }// close private void Expand_Panel()
        #endregion Expand_Panel()
        #region Button_Down(object sender, MouseButtonEventArgs e)
        /// <summary>
        /// Ifall muen trycks dubbelt minimerars eller maximerars panelen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Down(object sender, MouseButtonEventArgs e)
        {
            // Only a double click toggles the panel; single clicks on the header or strip do
            // nothing.
            if(e.ClickCount == 2)
            {
                // The toggle decision is taken from the laid-out width, so it is only meaningful
                // after layout has run.
                if (MainColumn.ActualWidth > 0)
                {
                    Minimize_Panel();
                }
                else
                {
                   Expand_Panel();
                }
            }
        }// close private void Button_Down(object sender, MouseButtonEventArgs e)
        #endregion Button_Down(object sender, MouseButtonEventArgs e)
        #region Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        /// <summary>
        /// Sätter på division till true och på börvar panel scaleringen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only arms resizing. The width changes in UserControl_MouseMove, which, like the
            // mouse-up and mouse-leave handlers, is public and must be wired by the owner.
            IsMoveBorder = true;
        }// close private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        #endregion Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        #region UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        /// <summary>
        /// Släpper musen i panelen och återaktivar musen cursor samt släcker av panel scaleringen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a drag and clears the global cursor override set on entering the edge.
            Reset_MoveBorder();
        }// close public void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        #endregion UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        #region private void ButtonMinMax_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// De två diffrenta knapparna utdela samma sak, antingen minimeras eller maximeras panelen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonMinMax_Click(object sender, RoutedEventArgs e)
        {
            if (MainColumn.ActualWidth > 0)
            {
                Minimize_Panel();
            }
            else
            {
                Expand_Panel();
            }
        }// close private void ButtonMinMax_Click(object sender, RoutedEventArgs e)
        #endregion private void ButtonMinMax_Click(object sender, RoutedEventArgs e)
        #region  UserControl_MouseLeav(object sender, MouseEventArgs e)
        /// <summary>
        /// När musen lämnas den givna panelen områdeten for den givna panelen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_MouseLeav(object sender, MouseEventArgs e)
        {
            Reset_MoveBorder();
        }//  public void UserControl_MouseLeav(object sender, MouseEventArgs e)
        #endregion  UserControl_MouseLeav(object sender, MouseEventArgs e)
        #region Border_MouseEnter(object sender, MouseEventArgs e)
        /// <summary>
        /// Här inom division områden ska musen ovåndlas till vänster på höger.
        /// detta tillåter panelen kan öppnas upp.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor is application-wide, so it must always be cleared by
            // Border_MouseLeave or Reset_MoveBorder.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.SizeWE;
        }// close private void Border_MouseEnter(object sender, MouseEventArgs e)
        #endregion  Border_MouseEnter(object sender, MouseEventArgs e)
        #region Border_MouseLeave(object sender, MouseEventArgs e)
        /// <summary>
        /// När musen lämnar devisionen området ändrar sig musen igen och släcker av panelen scalering
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // The SizeWE cursor stays while a drag is in progress even if the mouse slips off the
            // narrow edge. It is cleared later by Reset_MoveBorder.
            if (IsMoveBorder == false)
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }// close private void Border_MouseLeave(object sender, MouseEventArgs e)
        #endregion  Border_MouseLeave(object sender, MouseEventArgs e)
        #region UserControl_MouseMove(object sender, MouseEventArgs e)
        /// <summary>
        /// När musen rörsig över panelen och party
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if(IsMoveBorder == true)
            {
                Point pt = System.Windows.Input.Mouse.GetPosition(this);

                if (IsLeftPanel == false)
                {
                    // For a right-hand panel the drag edge sits left of the content, so the mouse
                    // X is mirrored against the current column width to get the new width.
                    // Example: column 250, mouse at X = -40 gives a new width of 290.
                    pt.X = pt.X * -1 + MainColumn.ActualWidth;
                }

                // Kontrollera ändrinsesområde finns kvar, 
                if (pt.X > MINWIDTH && pt.X < MAXWIDTH && pt_midstack.ActualWidth > 100)
                {
                    Resize_Panel(pt.X);
                }
                else
                {
                    // Utdel ifall den är i kolapst storlek
                    if (pt.X < 50)
                    {
                        Minimize_Panel();
                        // Set after Minimize_Panel, which stored the width at the moment of
                        // collapse. A later expand from a drag-collapse restores the minimum
                        // width.
                        OldWith = MINWIDTH;
                    }
                }
            }
        }// close public void UserControl_MouseMove(object sender, MouseEventArgs e)
        #endregion UserControl_MouseMove(object sender, MouseEventArgs e)
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
          
        }
    }// Close public partial class Panel_Sides : UserControl
}// Close namespace Ralrero
