using System.Windows.Controls;
using System.Windows;

namespace Ralrero
{
    /// <summary> Checkbox for a boolean program setting.</summary>
    public partial class Settings_Checkbox : UserControl
    {
        public string Control_Name;
        public string Control_Directory;
        public bool IsNew_Value;
        private bool Start_Value;
 
        /// <summary>
        /// The setting key is used both as the identifier and as the visible label.
        /// </summary>
        public Settings_Checkbox(string name, string value)
        {
            InitializeComponent();
            
            Control_Name = name;
            Control_CheckBox.Content = name; 
            Start_Value = SharedFunctions.StringToBool(value);
            Control_CheckBox.IsChecked = SharedFunctions.StringToBool(value);
        }

        /// <summary>
        /// Runs on Checked and Unchecked, so IsNew_Value tells whether the box differs from its start.
        /// </summary>
        private void Control_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (Control_CheckBox.IsChecked == Start_Value)
                IsNew_Value = false;
            else
                IsNew_Value = true;
        }

    }
}
