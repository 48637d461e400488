/*
 * Keeps the program's settings as key/value strings. The constructor finds the common application
 * data folder, ProgramSetting_Load reads the install directory from the local machine registry,
 * and Import_Settings then either loads config.ini from that folder or builds defaults and writes
 * them back. Validate_Settings demands every key in Settings_List, so an incomplete file is
 * replaced by defaults. Get_Setting is the lookup for callers, and Update_File_Path turns the '#'
 * templates into work file names for one session.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Windows;
using Microsoft.Win32;

namespace Ralrero
{
    public class ProgramSetting
    {
        /// <summary>
        /// Prefix of every message box text this class shows.
        /// </summary>
        public string Error_Label = "ProgramSetting Error - ";

        /// <summary>
        /// Constats HTML
        /// </summary>
        public const string C_CALVETIA_RALRERO_URL_INFO_TEXT = "http://www.vendor.example/ralrero_info.txt";
        public const string C_CALVETIA_RALRERO_URL = "http://www.vendor.example";
        public const string C_CALVETIA_RALRERO_MAIL = "info@vendor.example";
        public const string C_CALVETIA_RALRERO_URL_DONATE = "http://vendor.example/wp/?p=159";

        /// <summary>
        /// Constats for File work directory
        /// </summary>
        public const string C_FILE_WORK_LIST = "work_list-#.dat";
        /// <summary>
        /// Each work file name holds one '#' that Update_File_Path replaces with the session id;
        /// the names carry no directory.
        /// </summary>
        public const string C_FILE_WORK_FILE = "work_file-#.dat";
        public const string C_FILE_WORK_REPORT_LOG = "work_report_log-#.txt";
        public const string C_FILE_WORK_BLOCK_DATA = "block_data-#.dat";
        public const string C_FILE_WORK_BLOCK_CHANGES = "block_changes-#.dat";
        public const string C_FILE_WORK_LOG = "work-#.log";
        public const string C_FILE_WORK_SCRIPT = "script-#.scr";
        public const string C_FILE_WORK_SCRIPT_OPTIONS = "script_options-#.dat";
        public const string C_FILE_WORK_LAYERDATA = "layerdata-#.dat";
        public const string C_FILE_WORK_LAYERDATA_OPTIONS = "layerdata-options-#.dat";
        public const string C_FILE_WORK_XREFDATA = "xrefdata-#.dat";
        public const string C_FILE_WORK_XREFDATA_OPTIONS = "xrefdata-options-#.dat";

        /// <summary>
        /// Constats for GarriZo global user directory
        /// </summary>
        public const string C_DIRECTORY_GARRIZO_RALRERO = "\\CalveTia\\RalreRo\\";

        /// <summary>
        /// Constats for Register files
        /// </summary>
        public const string C_REG_DIR_RALRERO = "\\RalreRo\\";
        public const string C_REG_CU_DIR_ROT = "HKEY_CURRENT_USER\\Software\\CalveTia\\Ralrero";
        /// <summary>
        /// ProgramSetting_Load reads C_REG_VAR_PROGRAM_DIRECTORY under this key; the path begins
        /// with the hive name, the form Registry.GetValue expects.
        /// </summary>
        public const string C_REG_LM_DIR_ROT = "HKEY_LOCAL_MACHINE\\Software\\CalveTia\\Ralrero";
        public const string C_REG_VAR_AUTOCAD_DEFAULT_VERSION = "autocad_default_version";
        public const string C_REG_VAR_AUTOCAD_RUN_BACKGROUND = "autocad_run_background";
        public const string C_REG_VAR_AUTOCAD_READY = "autocad_ready";
        public const string C_REG_VAR_PLUGIN = "plugin_directory";
        public const string C_REG_VAR_TEMP_DIR = "temp_directory";
        public const string C_REG_VAR_WORK_SESSION_ID = "work_session_id";
        public const string C_REG_VAR_USERID = "user_id";
        public const string C_REG_VAR_PROGRAM_DIRECTORY = "program_directory";
        public const string C_REG_VAR_INSTALL = "install";
        public const string C_REG_VAR_VERSION = "version"; ///Current-running-version
        public const string C_REG_VAR_LASTVERSION = "lastversion"; ///Latest-downloaded-version
        public const string C_FILE_LISP = "load.scr";
        public const string C_FILE_SETTINGS = "config.ini";
        public const string C_FILE_LOG = "RalreRo.log";
        public const string C_FILE_DWGTEMPLATE = "acadiso.dwt";

        public const int C_WAIT_TIME_SCRIPT_COMMAND = 100;  ///count in ms
        public const int C_WAIT_TIME_FILE_READ = 1000;  ///count in ms
        public const int C_WAIT_COUNT_FILE = 3;
        public const int C_WAIT_TIME_WELCOME_WINDOW = 2;  ///count in s
        public const int C_COMMAND_DELAY_TIME = 500;  ///Standard delay time when sending a command to AutoCAD. count in ms

        /// <summary>
        /// Key of the time stamp CreateSettings stores; it is not in Settings_List, so a file
        /// without it still passes Validate_Settings.
        /// </summary>
        public const string C_SETTINGS_Program_Data_Update_Date = "Program_Data_Update_Date";
        public const string C_SETTINGS_Program_Directory_Temp = "Program_Directory_Temp";
        public const string C_SETTINGS_Program_Directory = "Program_Directory";
        public const string C_SETTINGS_User_Directory_Temp = "User_Directory_Temp";
        public const string C_SETTINGS_User_Directory_AutoCad = "User_Directory_AutoCad";
        public const string C_SETTINGS_User_Directory_Scrip_Standard = "User_Directory_Scrip_Standard";
        public const string C_SETTINGS_User_Directory_Scrip_Favorite = "User_Directory_Scrip_Favorite";
        public const string C_SETTINGS_User_Autocad_Default_Version = "User_Autocad_Default_Version";
        public const string C_SETTINGS_User_Autocad_Run_Background = "User_Autocad_Run_Background";
        public const string C_SETTINGS_User_Autocad_Use_Open = "User_Autocad_Use_Open";
        /// <summary>
        /// The stored key is spelled "User_One_FileList" with a capital L, and dictionary lookups
        /// are case-sensitive, so the file must use that spelling.
        /// </summary>
        public const string C_SETTINGS_User_One_Filelist = "User_One_FileList";
        public const string C_SETTINGS_User_ATTSYNC = "User_ATTSYNC";
        public const string C_SETTINGS_User_AcadBlock_Grid = "User_AcadBlock_Grid";
        public const string C_SETTINGS_User_WorkProgress_AutoScroll = "User_WorkProgress_AutoScroll";
        public const string C_SETTINGS_User_WorkProgress_OnTop = "User_WorkProgress_OnTop";


        /// <summary>
        /// Session-specific work file names, null until Update_File_Path runs.
        /// </summary>
        public string File_Work_List;
        public string File_Work_File;
        public string File_Work_Report_Log;
        public string File_Work_Block_Data;
        public string File_Work_Block_Changes;
        public string File_Work_Log;
        public string File_Work_Script;
        public string File_Work_Script_Options;
        public string FILE_Work_Layerdata;
        public string FILE_Work_Layerdata_Options;
        public string FILE_Work_Xrefdata;
        public string FILE_Work_Xrefdata_Options;

        private List<int> _p_setting_list = new List<int>();
        /// <summary>
        /// Keys Validate_Settings demands; filled in the constructor.
        /// </summary>
        private string[] Settings_List;
        public string VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Install directory, null until ProgramSetting_Load finds the registry value;
        /// CreateSettings builds the default script folders from it.
        /// </summary>
        public string Program_Directory;
        /// <summary>
        /// Set by the constructor; config.ini sits in the C_DIRECTORY_GARRIZO_RALRERO subfolder
        /// below it, and while it is null Import_Settings loads nothing.
        /// </summary>
        public string Program_ApplicationData_Directrory;
        public string User_EnKey;
        public string User_ID;
        /// <summary>
        /// Settings read from or written to config.ini; every insert uses Add, so each key may
        /// appear only once.
        /// </summary>
        public Dictionary<string, string> Setting_Dictionary;




       /// <summary>
       /// No settings are read here; ProgramSetting_Load and then Import_Settings fill them.
       /// </summary>
       public ProgramSetting()
        {
            this.Setting_Dictionary = new Dictionary<string, string>();
            this.Get_ApplicationData_Directrory();
            this.Settings_List = new string[]
            {
                C_SETTINGS_Program_Directory_Temp,
                C_SETTINGS_Program_Directory,
                C_SETTINGS_User_Directory_Temp,
                C_SETTINGS_User_Directory_AutoCad,
                C_SETTINGS_User_Directory_Scrip_Standard,
                C_SETTINGS_User_Directory_Scrip_Favorite,
                C_SETTINGS_User_Autocad_Default_Version,
                C_SETTINGS_User_Autocad_Run_Background,
                C_SETTINGS_User_Autocad_Use_Open,
                C_SETTINGS_User_One_Filelist,
                C_SETTINGS_User_ATTSYNC,
                C_SETTINGS_User_AcadBlock_Grid,
                C_SETTINGS_User_WorkProgress_AutoScroll,
                C_SETTINGS_User_WorkProgress_OnTop
            };
        }

        /// <summary>
        /// Returns true and sets Program_Directory when the local machine key holds the
        /// program_directory value; when the key or value is missing GetValue yields the null
        /// default, so it returns false and leaves the field unchanged. Call it before
        /// Import_Settings so the defaults hold the install path.
        /// </summary>
        public bool ProgramSetting_Load()
        {
           
            object value = Microsoft.Win32.Registry.GetValue(ProgramSetting.C_REG_LM_DIR_ROT, ProgramSetting.C_REG_VAR_PROGRAM_DIRECTORY, null);
            
            if(value != null)
            {
                this.Program_Directory = (string)value;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Creatr or Read settings form uder prefrence and save to file
        /// </summary>
        public void Import_Settings()
        {
            /// If the setting are null create the setting
            if (Program_ApplicationData_Directrory != null)
            {
                // This path is the same as Program_ApplicationData_Directrory +
                // C_DIRECTORY_GARRIZO_RALRERO + C_FILE_SETTINGS, written out in full; change it in
                // every method at once.
                if (System.IO.File.Exists(Program_ApplicationData_Directrory + "\\CalveTia\\RalreRo\\config.ini"))
                {
                    // Reached only when the file exists; with no file the defaults are built and
                    // written instead, and with a null data folder nothing loads, so every later
                    // Get_Setting shows a message and returns an empty string.
                    ReadSettingFromFile();
                    if(Validate_Settings() == false)
                    {
                        // Cleared first because CreateSettings adds each key with Add, which
                        // throws on a key already present.
                        this.Setting_Dictionary.Clear();
                        CreateSettings();
                        MessageBox.Show(this.Error_Label + "Restoring to default settings!");
                    }
                   }
                   else
                    CreateSettings();
            }
        }

        /// <summary>
        /// True only when every key in Settings_List is present; values are not checked, so an
        /// empty one such as "Program_Directory=" passes, and extra keys are ignored.
        /// </summary>
        public bool Validate_Settings()
        {
            bool ret = true;
            foreach (string setting in this.Settings_List)
            {
                if (Setting_Dictionary.ContainsKey(setting) == false)
                    ret = false;
            }
            return ret;
        }


        /// <summary>
        /// For an unknown key it shows a message box and returns an empty string, so a caller
        /// cannot tell a missing key from a stored empty value.
        /// </summary>
        public string Get_Setting(string setting)
        {
          if (Setting_Dictionary.ContainsKey(setting) == true)
            {
                return Setting_Dictionary[setting];
            }
            else
            {
                MessageBox.Show(Error_Label + "Cant finnd setting:" + setting);
                return "";
            }
        }


        /// <summary>
        /// Each line is split on '='. A value that itself holds '=' keeps only the part before the
        /// second '='. A line with no '=', such as a blank line, is skipped. A repeated key throws,
        /// and the catch shows the message and keeps the entries read so far.
        /// </summary>
        public void ReadSettingFromFile()
        {
            // Entries are added to what the dictionary already holds, so a second call without
            // clearing throws on the first key and the catch ends the read there.
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(Program_ApplicationData_Directrory + "\\CalveTia\\RalreRo\\config.ini"))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // E.g. "User_ATTSYNC=true" gives ["User_ATTSYNC", "true"]; nothing is
                        // trimmed, so spaces around '=' become part of key or value.
                        string[] field = line.Split('=');
                        if (field.Length > 1)
                            Setting_Dictionary.Add(field[0], field[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Error_Label + ex.Message);
            }
        }


        /// <summary>
        /// Overwrites config.ini with one key=value line per entry, in dictionary enumeration
        /// order; the folder is created first because StreamWriter does not create missing
        /// directories.
        /// </summary>
        public void WriteSettings()
        {   
            string filePath = Program_ApplicationData_Directrory + "\\CalveTia\\RalreRo\\config.ini";
            //If the directory not exist create it
            if (!Directory.Exists(Program_ApplicationData_Directrory + C_DIRECTORY_GARRIZO_RALRERO))
            {
                Directory.CreateDirectory(Program_ApplicationData_Directrory + C_DIRECTORY_GARRIZO_RALRERO);
            }
            StreamWriter sw = new System.IO.StreamWriter( Program_ApplicationData_Directrory + "\\CalveTia\\RalreRo\\config.ini", false);

            foreach (KeyValuePair<string, string> item in Setting_Dictionary)
            {
                sw.WriteLine( item.Key + "=" + item.Value );
            }
            sw.Close();  
        }

        /// <summary>
        /// Creatr default settings
        /// </summary>
        public void CreateSettings()
        {
            // Adds every required key plus the time stamp, then writes the file; none of these
            // keys may already be in the dictionary. The time stamp format follows the current
            // culture.
            Setting_Dictionary.Add(C_SETTINGS_Program_Data_Update_Date, System.DateTime.Now.ToString());
            // The TEMP folder with "\RalreRo\" appended, e.g. "C:\Temp" gives "C:\Temp\RalreRo\".
            Setting_Dictionary.Add(C_SETTINGS_Program_Directory_Temp, Get_User_Directrory() + C_REG_DIR_RALRERO);
            // Null when ProgramSetting_Load found no install directory; the script defaults below
            // then become just "\script".
            Setting_Dictionary.Add(C_SETTINGS_Program_Directory, Program_Directory);
            // This and the entry above each call Get_User_Directrory, so a missing TEMP shows its
            // message twice.
            Setting_Dictionary.Add(C_SETTINGS_User_Directory_Temp, Get_User_Directrory());
            // Empty when no launch command is found; Validate_Settings still accepts it.
            Setting_Dictionary.Add(C_SETTINGS_User_Directory_AutoCad, Get_Autocad_Directory());

            Setting_Dictionary.Add(C_SETTINGS_User_Directory_Scrip_Standard, (Program_Directory + "\\script"));
            Setting_Dictionary.Add(C_SETTINGS_User_Directory_Scrip_Favorite, (Program_Directory + "\\script"));
            // The rest are fixed defaults stored as strings; the on/off options are "true" or
            // "false".
            Setting_Dictionary.Add(C_SETTINGS_User_Autocad_Default_Version, "2022");
            Setting_Dictionary.Add(C_SETTINGS_User_Autocad_Run_Background, "false");
            Setting_Dictionary.Add(C_SETTINGS_User_Autocad_Use_Open, "true");
            Setting_Dictionary.Add(C_SETTINGS_User_One_Filelist, "false");
            Setting_Dictionary.Add(C_SETTINGS_User_ATTSYNC, "true");
            Setting_Dictionary.Add(C_SETTINGS_User_AcadBlock_Grid, "Singel");
            Setting_Dictionary.Add(C_SETTINGS_User_WorkProgress_AutoScroll, "true");
            Setting_Dictionary.Add(C_SETTINGS_User_WorkProgress_OnTop, "false");

            WriteSettings();
        }


        /// <summary>
        /// Get ucu Autocad driectory 
        /// </summary>
        public string Get_Autocad_Directory()
        {
            // Character code 34 is the double quote around the executable path in the launch
            // command.
            char q = Convert.ToChar(34);
            string strKey = "HKEY_CURRENT_USER\\Software\\Autodesk\\DwgCommon\\shellex\\apps";
            // The default value of the apps key names the subkey read next; ?? "" turns a missing
            // key's null into an empty string.
            string value = (Microsoft.Win32.Registry.GetValue(strKey, "", "") ?? "").ToString();
            int index;
            if (value != "")
            {
                strKey = strKey + "\\" + value;
                value = (Microsoft.Win32.Registry.GetValue(strKey, "OpenLaunch", "") ?? "").ToString();
                if (value != "")
                {
                    // The leading quote is dropped and everything from the next quote on is cut,
                    // e.g. "\"C:\Apps\draw.exe\" /x" becomes C:\Apps\draw.exe, a full executable
                    // path rather than its folder.
                    value = value.Remove(0, 1);
                    index = value.IndexOf(q);
                    value = value.Remove(index, value.Length - index);
                    return value;
                }
                else
                    MessageBox.Show(this.Error_Label + "(code 300) - Cant finns installd Autocad direktory!");
            }
            else
                MessageBox.Show(this.Error_Label + "(code 301) - Cant finns installd Autocad direktory!");
            // Both failure branches show a message with their own code and fall through to the
            // empty result.
            return "";
        }
         

        /// <summary>
        /// Get user driectory
        /// </summary>
         public string Get_User_Directrory()
        {
            // An absent TEMP value yields the "" default, which shows a message and returns an
            // empty string.
            string strKey = "HKEY_CURRENT_USER\\Environment";
            string value = Microsoft.Win32.Registry.GetValue(strKey, "TEMP", "").ToString();
            if (value != "")
               return value;
            else
               MessageBox.Show(this.Error_Label + "Cant finnd TEMP directrory");
            return "";
        }

        /// <summary>
        /// Get common application data directory
        /// </summary>
        public void Get_ApplicationData_Directrory()
        {
            // Stores GetFolderPath for the member named CommonApplicationData; if no name matches,
            // the field stays null.
            foreach ( System.Environment.SpecialFolder et in Enum.GetValues(typeof(System.Environment.SpecialFolder)))
                if ("CommonApplicationData" == et.ToString())
                     Program_ApplicationData_Directrory =  System.Environment.GetFolderPath(et);
        }


        /// <summary>
        /// Every field is reset from its template before replacing, e.g. "work_list-#.dat" with id
        /// "7" gives "work_list-7.dat"; starting from the constants lets a later call switch to a
        /// new session instead of acting on names already replaced.
        /// </summary>
        public void Update_File_Path(String work_session_id)
        {

            File_Work_List = C_FILE_WORK_LIST;
            File_Work_File = C_FILE_WORK_FILE;
            File_Work_Report_Log = C_FILE_WORK_REPORT_LOG;
            File_Work_Block_Data = C_FILE_WORK_BLOCK_DATA;
            File_Work_Block_Changes = C_FILE_WORK_BLOCK_CHANGES;
            File_Work_Log = C_FILE_WORK_LOG;
            File_Work_Script = C_FILE_WORK_SCRIPT;
            File_Work_Script_Options = C_FILE_WORK_SCRIPT_OPTIONS;
            FILE_Work_Layerdata = C_FILE_WORK_LAYERDATA;
            FILE_Work_Layerdata_Options = C_FILE_WORK_LAYERDATA_OPTIONS;
            FILE_Work_Xrefdata = C_FILE_WORK_XREFDATA;
            FILE_Work_Xrefdata_Options = C_FILE_WORK_XREFDATA_OPTIONS;

            File_Work_List = File_Work_List.Replace("#", work_session_id);
            File_Work_File = File_Work_File.Replace("#", work_session_id);
            File_Work_Report_Log = File_Work_Report_Log.Replace("#", work_session_id);
            File_Work_Block_Data = File_Work_Block_Data.Replace("#", work_session_id);
            File_Work_Block_Changes = File_Work_Block_Changes.Replace("#", work_session_id);
            File_Work_Log = File_Work_Log.Replace("#", work_session_id);
            File_Work_Script = File_Work_Script.Replace("#", work_session_id);
            File_Work_Script_Options = File_Work_Script_Options.Replace("#", work_session_id);
            FILE_Work_Layerdata = FILE_Work_Layerdata.Replace("#", work_session_id);
            FILE_Work_Layerdata_Options = FILE_Work_Layerdata_Options.Replace("#", work_session_id);
            FILE_Work_Xrefdata = FILE_Work_Xrefdata.Replace("#", work_session_id);
            FILE_Work_Xrefdata_Options = FILE_Work_Xrefdata_Options.Replace("#", work_session_id);
        }
    }
}
