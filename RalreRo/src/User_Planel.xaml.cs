/*
 * Implements a resizable side or middle panel whose width is dragged by its border strips, and
 * which reports its button clicks to ancestors as a bubbling routed event. The constructor picks
 * one layout, showing the left border strip, the right one or both. Pressing a border sets a drag
 * flag; mouse moves then resize the first grid column and the parent StackPanel, and button-up or
 * leaving the control clears the flag and the cursor override. The control relies on its Parent
 * being a StackPanel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralrero
{
    public partial class User_Planel : UserControl
    {
        /// <summary>
        /// Registered under the name MyButtonEv and exposed through the MyButtonEv event wrapper
        /// below; bubbling lets any ancestor handle clicks from buttons inside the panel.
        /// </summary>
        public static readonly RoutedEvent MyCustomEvent = EventManager.RegisterRoutedEvent("MyButtonEv", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(System.EventArgs));

        public Grid pt_midstack;
        public ListBox pt_listboxfiles;
        private bool IsMoveBorder =false;
        private const double MAXWIDTH = 500;
        private const double MINWIDTH = 150;
        private const double BORDERWIDTH = 6;
        private bool Typ_LeftPlanel = false;
        private bool Typ_RightPlanel = false;
        private bool Typ_MiddelPanel = false;
        /// <summary>
        /// The flags are checked in the order right, left, middle, so the first true one wins; all
        /// false falls back to the right layout.
        /// </summary>
        public User_Planel(bool right, bool left, bool middel)
        {
            InitializeComponent();

            if (right== true)
            {
                Make_Right();
            }
            else if(left==true)
            {
                Make_Left();
            }
            else if(middel==true)
            {
                Make_Middel();
            }
            else
            {
                Make_Right();
            }

           
        }
        // Make layout for Right Panel
        private void Make_Right()
        {
            Typ_LeftPlanel = false;
            Typ_RightPlanel = true;
            Typ_MiddelPanel = false;
            LeftControlBorder.Visibility = Visibility.Visible;
            RightControlBorder.Visibility = Visibility.Collapsed;

        }
        // Make layout for Left Panel
        private void Make_Left()
        {
            Typ_LeftPlanel = true;
            Typ_RightPlanel = false;
            Typ_MiddelPanel = false;
            LeftControlBorder.Visibility = Visibility.Collapsed;
            RightControlBorder.Visibility = Visibility.Visible;

        }
        // Make layout for Middle Panel
        private void Make_Middel()
        {
            Typ_LeftPlanel = false;
            Typ_RightPlanel = false;
            Typ_MiddelPanel = true;
            LeftControlBorder.Visibility = Visibility.Visible;
            RightControlBorder.Visibility = Visibility.Visible;

        }
        private void Reset_MoveBorder()
        {
            IsMoveBorder = false;
            Mouse.OverrideCursor = null;
        }

        private void Minimize_Panel()
        {
            // Collapsing the column to zero and shrinking the parent to BORDERWIDTH leaves only
            // the 6-unit border strip visible.
            MainColumn.Width = new GridLength(0);
            ((StackPanel)this.Parent).Width = BORDERWIDTH;
        }

        private void Expand_Panel(double x_cord)
        {
            // The parent gets the column width plus the border, e.g. a drag to X=300 makes the
            // column 300 and the parent 306.
            this.MainGrid.ColumnDefinitions[0].Width = new GridLength(x_cord);
            ((StackPanel)this.Parent).Width = x_cord + BORDERWIDTH;
        }
        public event RoutedEventHandler MyButtonEv
        {
            add { AddHandler(MyCustomEvent, value); }
            remove { RemoveHandler(MyCustomEvent, value); }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(MyCustomEvent);
            // Source is set to the clicked button so handlers can tell which button in the panel
            // was pressed.
            args.Source = sender;
            RaiseEvent(args);
        }
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMoveBorder = true;
        }

        public void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Reset_MoveBorder();
        }

        private void ButtonMinMax_Click(object sender, RoutedEventArgs e)
        {
            Minimize_Panel();
        }
              
        public void UserControl_MouseLeav(object sender, MouseEventArgs e)
        {
            Reset_MoveBorder();
        }
        
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // While dragging, the resize cursor is kept even after the pointer leaves the thin
            // border.
            if (!IsMoveBorder)
            {
                Mouse.OverrideCursor = null;
            }
        }

        public void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMoveBorder)
            {
                var position = Mouse.GetPosition(this);
                var x_cord = position.X;
                // Positions strictly between 150 and 500 resize the panel and positions below 50
                // collapse it; from 50 up to 150 and from 500 up the width stays as it is, e.g.
                // X=100 does nothing.
                if (x_cord > MINWIDTH && x_cord < MAXWIDTH)
                    Expand_Panel(x_cord);
                else if (x_cord < 50)
                {
                    Minimize_Panel();
                }
                
            }
        }

    }
}
