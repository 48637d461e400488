/*
 * A row control that shows one file's name above a cross-reference list that the user can open and
 * close. Add_Info stores the name and path and puts the name on the label. The expand button calls
 * Expand_Row, which switches the list's visibility and the icon together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Ralrero
{
    /// <summary>
    /// Interaction logic for Item_Drawing.xaml
    /// </summary>
    public partial class Item_Drawing : UserControl
    {
        public string file_name;
        public string file_path;
        public int file_match_index;

       
        public Item_Drawing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the name is put on screen; the path is kept in file_path for code that reads the
        /// field.
        /// </summary>
        public void Add_Info(string name,string path)
        {
            this.file_name = name;
            this.file_path = path;

            this.Label_File_Name.Content = name;

        }
        // Bildad event, Kör denna kod efter formuläret redan har körts in i parentcontrollen.
        // item_drawing.Parent för att få fatt på parentcontrollen.
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Visibility and icon are always set in the same call, so the icon cannot drift from the
        /// list's state; true opens the list.
        /// </summary>
        public void Expand_Row(bool exp)
        {
            if (exp == true)
            {
                StackPanel_Xref_List.Visibility = Visibility.Visible;
                BitmapImage imgSrc1 = new BitmapImage(new Uri("/icons/37.png", UriKind.Relative));
                ImageSorce.Source = imgSrc1;

            }
            else
            {
                StackPanel_Xref_List.Visibility = Visibility.Collapsed;
                BitmapImage imgSrc1 = new BitmapImage(new Uri("/icons/36.png", UriKind.Relative));
                ImageSorce.Source = imgSrc1;
            }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            // Only Collapsed counts as closed, so a list set to Hidden elsewhere would be
            // collapsed by a click rather than opened.
            if (this.StackPanel_Xref_List.Visibility == Visibility.Collapsed)
            {
                Expand_Row(true);
            }
            else
            {
                Expand_Row(false);
            }
        }
    }
}
