/*
 * Dialog for choosing a default version from a combo box and storing it in the settings object the
 * caller passes in. The OK button writes the choice into that shared object's dictionary, saves it
 * and closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralrero {
    /// <summary>
    /// Interaction logic for AutoCADVerWindow.xaml
    /// </summary>
    public partial class AutoCADVerWindow : System.Windows.Window {

        /// <summary>
        /// Held by reference, so changes made here are visible to whoever created the dialog.
        /// </summary>
        public ProgramSetting pt_ProgramSetting;   

        public AutoCADVerWindow(ProgramSetting p_ps) {
            InitializeComponent();

            pt_ProgramSetting = p_ps;
        }

        // Execute on [OK] button (save argument values)
        private void Button_Click(object sender, RoutedEventArgs e) {
            // Only an existing key is updated; otherwise nothing is saved, but the window still
            // closes.
            if (pt_ProgramSetting.Setting_Dictionary.ContainsKey("User_Autocad_Default_Version")) {
                // Stores the text content of the selected combo box item.
                pt_ProgramSetting.Setting_Dictionary["User_Autocad_Default_Version"] = (User_Autocad_Default_Version.SelectedItem as ComboBoxItem).Content.ToString();
                pt_ProgramSetting.WriteSettings();
            }
            this.Close();
        }
    }
}
