/*
 * Shows one file as a list row with its path as tooltip. Set_Status colors the row for a status
 * string and opens the detail area for warnings and errors, and the expand button toggles that
 * area and swaps its icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;




namespace Ralrero
{
    public partial class Progress_ListItem : UserControl
    {
        private string _file_name;
        private string _file_path;
        private string status;
     

        public Progress_ListItem(string file, string file_path)
        {
            InitializeComponent();
            File_name.Content = file;
            File_name.ToolTip = file_path;
            _file_name = file;
            _file_path = file_path;
        }

        public void Set_Status(string s_status)
        {
            status = s_status;

            // Matching is case-sensitive; an unlisted status gets the error color without opening
            // the row, and "Good" or "UNKNOWN" leaves an already open row open.
            switch (status)
            {
                case "Good":
                    File_Grid.Background = Brushes.LightGreen;
                    break;
                case "UNKNOWN":
                    File_Grid.Background = Brushes.Transparent;
                    break;
                case "WARNING":
                    File_Grid.Background = Brushes.LightYellow;
                    Expand_Row(true);
                    break;
                case "ERROR":
                    File_Grid.Background = Brushes.LightSalmon;
                    Expand_Row(true);
                    break;
                case "C_ERROR":
                    File_Grid.Background = Brushes.LightPink;
                    Expand_Row(true);
                    break;
                default:
                    File_Grid.Background = Brushes.LightSalmon;
                    break;
            }



        }

        public string Get_File_Path()
        {
            return _file_path;
        }

        /// <summary>
        /// true shows Grid_List with icon 37.png, false collapses it with icon 36.png; both icons
        /// load from relative resource paths.
        /// </summary>
        private void Expand_Row(bool exp)
        {
            if (exp == true)
            {
                Grid_List.Visibility = Visibility.Visible;
                BitmapImage bitmapImage = new BitmapImage(new System.Uri("/icons/37.png", System.UriKind.Relative));
                ImageSorce.Source = bitmapImage;
            }
            else
            {
                Grid_List.Visibility = Visibility.Collapsed;
                BitmapImage bitmapImage = new BitmapImage(new System.Uri("/icons/36.png", System.UriKind.Relative));
                ImageSorce.Source = bitmapImage;
            }


        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a collapsed area opens; Visible and Hidden both count as open and collapse.
            if (Grid_List.Visibility == Visibility.Collapsed)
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
