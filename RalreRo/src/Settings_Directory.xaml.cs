using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    /// <summary> Text box with a browse button for a directory program setting.</summary>
    public partial class Settings_Directory : UserControl
    {
        public string Control_Name;
        private string Start_Value;

        /// <summary>
        /// The setting key is used both as the identifier and as the visible label.
        /// </summary>
        public Settings_Directory(string name, string value)
        {
            InitializeComponent();

            Control_Name = name;
            Control_Label.Content = name;
            Directory_TextBox.Text = value;
            Start_Value = value;
        }

        public bool IsNew_Value()
        {
            return Directory_TextBox.Text != Start_Value;
        }

        /// <summary>
        /// A cancelled dialog leaves the text as it is.
        /// </summary>
        private void Button_Click_Browse(object sender, RoutedEventArgs e)
        {
            string new_path = SharedFunctions.Open_Directory_Dialog();
            if (new_path != "")
            {
                Directory_TextBox.Text = new_path;
            }
        }
    }
}
