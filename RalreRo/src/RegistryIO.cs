/*
 * Caches settings stored as values under one registry key and writes settings back to that key
 * under the current user. Load fills registry_data from the local machine hive first and then from
 * the user hive. It then checks that every key in var_validate_list is present, moving a mapped
 * older key into place where it can, and creates a GUID user id when none is set. Get answers only
 * from the cache, so values written by setters that skip registry_data stay unseen through Get.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;



namespace  Ralrero
{   
    public class RegistryIO
    {
        private Dictionary<string, string> registry_data;

        private Dictionary<string, string> registry_old_vs_new;

        private string[] var_list;

        private string[] var_validate_list;

        public string User_ID;

        /// <summary>
        /// Each construction writes empty strings for the AutoCAD default version, plugin directory
        /// and run-in-background values under the user location. A later Load therefore reads them
        /// as empty unless the machine key holds them.
        /// </summary>
        public RegistryIO()
        {
            registry_data  = new Dictionary<string, string>();

            // init autocad default ver
            Update_Autocad_Default_Version("");

            // init autocad plugin dir
            Update_Autocad_PluginDir("");

            // init autocad run in backgroun
            Update_Autocad_Run_Background("");
            
            var_list = new string[] {
                "autocad_default_version", 
                "autocad_run_background",
                "autocad_ready",
                "plugin_directory",
                "temp_directory",
                "work_session_id",
                "user_id",
                "program_directory",
                "lastversion",
                "install",
                "version"
                };

            var_validate_list = new string[] { 
                "program_directory", 
                "version" };

        }
        
        private void Import_All()
        {   
            // Strips the hive root prefix from the full key path, giving the subkey path that
            // OpenSubKey expects relative to CurrentUser and LocalMachine.
            string key_name = MyTexts.StrReg_cmLocation_Key.Remove(0, MyTexts.StrReg_cmLocation_Root.Length);

            // -=- Window registry key user & computer specific -=-
            RegistryKey registry_window_user = Registry.CurrentUser.OpenSubKey(key_name);
            string [] str_registry_window_user_values = registry_window_user.GetValueNames();
            registry_window_user.Close();

            RegistryKey registry_window_computer = Registry.LocalMachine.OpenSubKey(key_name);
            string [] str_registry_window_computer_values = registry_window_computer.GetValueNames();
            registry_window_computer.Close();

            // Check computer values and copy to dictionairy
            foreach (string value in str_registry_window_computer_values)
            {
                // Machine values are added first and existing names are never overwritten. When
                // both hives hold a name such as version, the local machine value is the one
                // cached, and a second call keeps every value already loaded.
                if (!registry_data.ContainsKey(value))
                {
                    // Registry.GetValue returns the supplied default "" when the value name is
                    // absent, and ToString turns non-string value kinds into text.
                    registry_data.Add(value, Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key_name, value, "").ToString());
                }
            }   
            // Check user values and copy to dictionairy
            foreach (string value in str_registry_window_user_values)
            {
                if (!registry_data.ContainsKey(value))
                {
                    // User values are read through the full path in
                    // MyTexts.StrReg_cmLocation_User, which includes the hive, rather than through
                    // key_name.
                    registry_data.Add(value, Registry.GetValue(MyTexts.StrReg_cmLocation_User, value, "").ToString());
                }
            } 
        }

        public void Load()
        {   
            // Import_All has to run first because Validate_Settings and Get look only at
            // registry_data.
            Import_All();

            if (Validate_Settings())
            {
                // Control if user has unique ID
                if (Get("user_id") == "")
                {   
                    // Get returns "" both for a missing user_id and for an empty one, and either
                    // case leads here to a fresh GUID.
                    Uppdate_UserID(New_User_ID());
                }
            }
            // Registry is incomplete
            else
            {   
                throw new ArgumentException("(RegistryIO,001) Registry is not complete, try reinstall." + Environment.NewLine, "");
            }
        }

        private void Remove_Old_Keys()
        {   
            Delete_Key("install");
            Delete_Key("program_directory");
            Delete_Key("version");
        }

        private bool Validate_Settings()
        {   
            bool output = true;

            // Every listed key is checked without stopping at the first failure. Each missing key
            // therefore still gets its chance at migration, while output records whether any key
            // stayed missing.
            foreach (string validate_key in var_validate_list)
            {   
                // Control if key exists
                if (!registry_data.ContainsKey(validate_key))
                {   

                    //Check if any old key can be transfered
                    if (registry_old_vs_new != null && registry_old_vs_new.ContainsKey(validate_key))
                    {
                        // A migration happens only when the missing key is mapped in
                        // registry_old_vs_new and the mapped old name was itself loaded into the
                        // cache.
                        if (registry_data.ContainsKey(registry_old_vs_new[validate_key]))
                            Fix_Old_Key(registry_old_vs_new[validate_key], validate_key);
                        else
                            output = false;
                    }
                    else
                    {
                        output = false;
                    }
                }
            }
            return output;
        }

        private void Fix_Old_Key(string old_key, string new_key)
        {   
            // The old value is dropped from both the cache and the user key before the same value
            // is written under the new name, first to the user key and then to the cache.
            string value = registry_data[old_key];
            registry_data.Remove(old_key);
            Delete_Key(old_key);
            Add(new_key, value);
            registry_data.Add(new_key, value);

        }

        public void Add(string key, string value)
        {

            Registry.SetValue(MyTexts.StrReg_cmLocation_User, key, value);
        }

        public void Delete_Key (string key_name)
        {
            // Opens the same subkey as Import_All for writing; when the subkey is missing, nothing
            // is deleted. RegistryKey.DeleteValue(name) throws ArgumentException when the value
            // does not exist.
            string str_registry_path = MyTexts.StrReg_cmLocation_Key.Remove(0, MyTexts.StrReg_cmLocation_Root.Length) + "\\";
            
            using (RegistryKey key_delete = Registry.CurrentUser.OpenSubKey(str_registry_path, true))
            {
               if (key_delete != null)
                { 
                   key_delete.DeleteValue(key_name);
                }
            }
        }

        public string Get(string key)
        {
            // Returns "" for absent keys, so a missing setting cannot be told apart from an empty
            // one.
            if (registry_data.ContainsKey(key))
                return registry_data[key];
            return "";
        }

        public void Uppdate_UserID(string idstring)
        {   
            // Dictionary.Add throws ArgumentException when user_id is already cached, unlike the
            // indexer used by Update_Install.
            registry_data.Add("user_id", idstring);

            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "user_id", idstring);
        }

        public string Get_UserID()
        {
            // Reads straight from the registry rather than from registry_data.
            return Registry.GetValue(MyTexts.StrReg_cmLocation_User, "user_id", null).ToString();
        }

        public string New_User_ID()
        {
            // Guid.ToString gives the 36-character hyphenated form: 8-4-4-4-12 hex digits.
            return Guid.NewGuid().ToString();
        }

        public void Update_Install(string install)
        {   
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "install", install);
            // Writes to the registry and keeps the cache in step, either replacing the entry or
            // adding it.
            if(registry_data.ContainsKey("install"))
                registry_data["install"] = install;
            else
                registry_data.Add("install", install);
        }
        public void Update_LastVersion(string version_nr)
        {   
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "lastversion", version_nr);
            if (registry_data.ContainsKey("lastversion"))
                registry_data["lastversion"] = version_nr;
            else
                registry_data.Add("lastversion", version_nr);
        }

        public void Update_Work_Session_ID(string session_id)
        {
            // This setter and the ones below write only to the registry. Get keeps returning the
            // value loaded by Import_All, or "" if none was loaded.
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "work_session_id", session_id);
        }

        public void Update_Autocad_Default_Version(string ver)
        {
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "autocad_default_version", ver);
        }

        public void Update_Autocad_Run_Background(string background)
        {
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "autocad_run_background", background);
        }

        public void Update_Autocad_PluginDir(string dir)
        {
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "plugin_directory", dir);
        }
        
        public void Update_Temp_Directory(string dir)
        {
            Registry.SetValue(MyTexts.StrReg_cmLocation_User, "temp_directory", dir);
        }
    }
}
