/*
 * Edits the Setting_Dictionary of the ProgramSetting passed in, working on that same dictionary
 * object. When loaded, the window builds one editor control per User_Directory_* and
 * User_Program_* key and then sets the fixed controls from a few named keys. OK copies changed
 * values back only for keys that already exist, then calls WriteSettings and closes. Cancel closes
 * and leaves the dictionary untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Ralrero
{
    public partial class SettingsWindow : Window
    {
        ProgramSetting pt_ProgramSetting;
        public SettingsWindow(ProgramSetting pt_ps)
        {
            InitializeComponent();
            pt_ProgramSetting = pt_ps;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Controls are created first; Populate_Settings only sets the fixed controls declared
            // in XAML.
            Create_Settings_Controls();
            Populate_Settings();
        }
        private void Create_Settings_Controls()
        {
            foreach (KeyValuePair<string, string> kp in pt_ProgramSetting.Setting_Dictionary)
            {   
                // A key such as User_Directory_Temp splits into User, Directory and Temp, and the
                // second part picks the control. Keys such as User_One_FileList fall to default
                // and are handled by the fixed controls.
                string[] key_name = kp.Key.Split('_');

                if(key_name[0] == "User")
                {
                    switch (key_name[1])
                    {
                        case "Directory":
                            // Panels receive controls in dictionary enumeration order.
                            User_Directories_StackPanel.Children.Add(new Settings_Directory(kp.Key, kp.Value));
                            break;
                        case "Program":
                            Program_Directories_StackPanel.Children.Add(new Settings_Checkbox(kp.Key, kp.Value));
                            break; 
                        default:
                            break;
                    }
                }    
            }  
            
            
        }

        private void Populate_Settings()
        {   
            // Toggle view settings
            if (pt_ProgramSetting.Setting_Dictionary.TryGetValue("User_One_FileList", out string current_value))
            {
                // Lower-casing makes both True and true check the box; any other text, including
                // an empty string, unchecks it.
                if (current_value.ToLower() == "true")
                {  
                    User_One_FileList.IsChecked = true;
                } else {
                    User_One_FileList.IsChecked = false;
                }
            }
            
            // Set Autocad Settings
            // Select default selected item in combobox by parsing String to ComboBox items
            if (pt_ProgramSetting.Setting_Dictionary.TryGetValue("User_Autocad_Default_Version", out current_value))
            {
                foreach (ComboBoxItem CBItem in User_Autocad_Default_Version.Items)
                {
                    // Content must equal the stored text exactly. With no match nothing is
                    // selected, and with several matches the last one wins.
                    if ((string)CBItem.Content == current_value)
                    {
                        User_Autocad_Default_Version.SelectedItem = CBItem;
                    }
                }
            }  

            if (pt_ProgramSetting.Setting_Dictionary.TryGetValue("User_Autocad_Run_Background", out current_value))
            {
                if (current_value.ToLower() == "true")
                {
                    User_Autocad_Run_Background.IsChecked = true;
                }
                else
                {
                    User_Autocad_Run_Background.IsChecked = false;
                }

            }

            // Select way to open AutoCAD setting

            // Toggle Use New / Use existing instance
            if (pt_ProgramSetting.Setting_Dictionary.TryGetValue("User_Autocad_Use_Open", out current_value))
            {
                // Only the chosen option's content is enabled, so the other option's controls
                // cannot be edited.
                if (current_value.ToLower() == "true")
                {
                    User_Autocad_Use_OpenAutoCAD_True.IsChecked = true;
                    User_Autocad_Use_OpenAutoCAD_True_Content.IsEnabled = true;
                    User_Autocad_Use_OpenAutoCAD_False.IsChecked = false;
                    User_Autocad_Use_OpenAutoCAD_False_Content.IsEnabled = false;
                }
                else
                {
                    User_Autocad_Use_OpenAutoCAD_True.IsChecked = false;
                    User_Autocad_Use_OpenAutoCAD_True_Content.IsEnabled = false;
                    User_Autocad_Use_OpenAutoCAD_False.IsChecked = true;
                    User_Autocad_Use_OpenAutoCAD_False_Content.IsEnabled = true;
                }

            }

            
        }
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            // close window without saving
            this.Close();
        }
        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // The foreach casts every child to Settings_Directory, so any other control type in
            // this panel would throw InvalidCastException.
            foreach (Settings_Directory SD in User_Directories_StackPanel.Children)
            {   
                // If any changes were made = update dict
                if (SD.IsNew_Value())
                {
                    pt_ProgramSetting.Setting_Dictionary[SD.Control_Name] = SD.Directory_TextBox.Text;
                    // The works and AutoCAD's plug-in use the program's folder inside the temp folder.
                    if (SD.Control_Name == ProgramSetting.C_SETTINGS_User_Directory_Temp)
                    {
                        // The program temp directory is the chosen directory with
                        // C_REG_DIR_RALRERO appended by plain concatenation, with no separator
                        // added. CreateDirectory does nothing when the directory already exists.
                        pt_ProgramSetting.Setting_Dictionary[ProgramSetting.C_SETTINGS_Program_Directory_Temp] = SD.Directory_TextBox.Text + ProgramSetting.C_REG_DIR_RALRERO;
                        System.IO.Directory.CreateDirectory(pt_ProgramSetting.Setting_Dictionary[ProgramSetting.C_SETTINGS_Program_Directory_Temp]);
                    }
                }
            }

            foreach (Settings_Checkbox SC in Program_Directories_StackPanel.Children)
            {
                if (SC.IsNew_Value)
                {
                    // bool?.ToString gives True or False, which Populate_Settings reads back
                    // case-insensitively; an indeterminate box gives an empty string.
                    pt_ProgramSetting.Setting_Dictionary[SC.Control_Name] = SC.Control_CheckBox.IsChecked.ToString();
                }
            }

            // Updates changes one by one
            if (pt_ProgramSetting.Setting_Dictionary.ContainsKey("User_One_FileList"))
            {
                // Fixed settings are stored only when their key already exists, so OK never adds
                // keys to the dictionary.
                pt_ProgramSetting.Setting_Dictionary["User_One_FileList"] = User_One_FileList.IsChecked.ToString();
            }  

            // With no version item selected, for example when the stored version matched none of
            // the items, the stored version is kept.
            if (pt_ProgramSetting.Setting_Dictionary.ContainsKey("User_Autocad_Default_Version") && User_Autocad_Default_Version.SelectedItem != null)
            {
                pt_ProgramSetting.Setting_Dictionary["User_Autocad_Default_Version"] = ((ComboBoxItem)User_Autocad_Default_Version.SelectedItem).Content.ToString();
            }
            
            if (pt_ProgramSetting.Setting_Dictionary.ContainsKey("User_Autocad_Run_Background"))
            {
                pt_ProgramSetting.Setting_Dictionary["User_Autocad_Run_Background"] = User_Autocad_Run_Background.IsChecked.ToString();
            }
            
            if (pt_ProgramSetting.Setting_Dictionary.ContainsKey("User_Autocad_Use_Open"))
            {   
                // Only the True option's state is stored; the False option is its implied opposite
                // on the next load.
                pt_ProgramSetting.Setting_Dictionary["User_Autocad_Use_Open"] = User_Autocad_Use_OpenAutoCAD_True.IsChecked.ToString();
            }
            

            // The dictionary is persisted once, after every update above.
            pt_ProgramSetting.WriteSettings();
            this.Close(); 
        }
    }
}
