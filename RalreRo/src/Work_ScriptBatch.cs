using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit;

namespace Ralrero
{
    /// <summary>
    /// Batch-script job: file list on the left, script editor on the right, options and test file
    /// in the middle.
    /// </summary>
    internal class Work_ScriptBatch
    {

        public string Work_Name;
        public int Work_Change_Count;
        private int nummer;

        /// <summary>
        /// Ej använd än så länge,
        /// </summary>
        public DataGrid pt_datagrid;
        /// <summary>
        /// Höger sida, skript redigerings panel.
        /// </summary>
        public Panel_Sides pt_side_panel_right;
        /// <summary>
        /// Sida filer panelen. Översta 2:an panel.
        /// </summary>
        public Panel_Sides pt_side_panel_left;

        /// <summary>
        /// Det gamla sättet med vertikala rutor hela vägen upp används när inte hela batchfunktionen är aktiv.
        /// </summary>
        public Panel_Sides pt_side_panel_left_old;

        /// <summary>
        /// Det mellanliggande gränssnittet.
        /// </summary>
        public Panel_Main_BatchScript pt_main_panel;
        /// <summary>
        /// Gui för child, skriptredigeraren.
        /// </summary>
        private Panel_Child_BatchScript pt_side_panel_child;
        private Panel_Child_FileList pt_side_panel_file;

        /// <summary>
        /// Detta anges om man kan välja en layout på ett jobb.
        /// </summary>
        public ComboBox pt_layout_combobox;

        /// <summary>
        /// Anges när flikrutan ändras i minnet när losladdat klickas eller laddas upp från minne.
        /// </summary>
        public TabItem pt_parent_tabitem;

        private string file_name;

        public TextEditor Script_textbox;

        public Window_Test_Script pt_window_Test_Script;



        public Work_ScriptBatch(string workname, Panel_Sides p_ps, bool one_file_list)
        {


            Work_Name = workname;
            this.pt_side_panel_child = new Panel_Child_BatchScript();
            this.pt_side_panel_file = new Panel_Child_FileList(one_file_list);
            this.Create_Side_Panel();
            this.Create_FileListPanel(p_ps);

            // Registered in the constructor, so Dispose must be called before this object is
            // dropped, or the main window keeps it alive.
            this.Reg_Event_to_MainWindow();            // HÖger och vänster panel 

        }

        /// <summary>
        /// Används när man byter sida i huvudprogrammet, Dissa eventhandlers som är aktiva. FInns bara eventhandlers för aktiv sida.
        /// </summary>
        public void Dispose()
        {
            this.Remove_Event_to_MainWindow();
        }

        /// <summary>
        /// Panels with a structure to draw. Here we call the panel and tells it where we are and what content is allowed in the panel.
        /// </summary>
        public void Create_Side_Panel()
        {
            Panel_Sides ps1 = new Panel_Sides(false, this.pt_side_panel_child);
            ps1.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
            this.pt_side_panel_right = ps1;
        }
        public void Create_FileListPanel(Panel_Sides p_ps)
        {

            
            // A shared left panel passed in is used for events and the file list, while the job's
            // own panel is kept in pt_side_panel_left_old.
            if (p_ps != null)
            {
                Panel_Sides ps1 = new Panel_Sides(true, this.pt_side_panel_file);
                ps1.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
                this.pt_side_panel_left = p_ps;
                this.pt_side_panel_left_old = ps1;

            }
            else
            {
                Panel_Sides ps1 = new Panel_Sides(true, this.pt_side_panel_file);
                ps1.pt_midstack = ProgramManager.This.pt_MainMiddelGrid;
                this.pt_side_panel_left = ps1;
                this.pt_side_panel_left_old = ps1;

            }
        }


        /// <summary>
        /// All events need to be registrated else the panels wont work once we haver pullet it out before.
        /// </summary>

        public void Reg_Event_to_MainWindow()
        {
            // Höger panel
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_right.UserControl_MouseLeav;
            // Vänster panel
            ProgramManager.This.pt_MainWindow.MouseMove += this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp += this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave += this.pt_side_panel_left.UserControl_MouseLeav;


        }
        public void Remove_Event_to_MainWindow()
        {
            // Höger panel
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_right.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_right.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_right.UserControl_MouseLeav;
            // Vänster panel
            ProgramManager.This.pt_MainWindow.MouseMove -= this.pt_side_panel_left.UserControl_MouseMove;
            ProgramManager.This.pt_MainWindow.MouseLeftButtonUp -= this.pt_side_panel_left.UserControl_MouseLeftButtonUp;
            ProgramManager.This.pt_MainWindow.MouseLeave -= this.pt_side_panel_left.UserControl_MouseLeav;

        }

        /// <summary>
        ///  Kolla om allt is ok. Det måste finnas filer i listan och ett skript.
        /// </summary>
        /// <returns>True om jobbet kan köras.</returns>
        public Boolean WorkReady()
        {

            // Script_textbox is null until CreateContent runs. Text consisting only of one line
            // break counts as empty.
            if (this.Script_textbox != null
                && this.pt_side_panel_left.pt_listbox.Items.Count > 0
                && this.Script_textbox.Text != ""
                && this.Script_textbox.Text != "\r\n")
            {
                // The test button is only enabled while the job is ready.
                this.pt_main_panel.Button_Test_Script.IsEnabled = true;
                return true;
            }
            else
            {
                if (this.pt_main_panel != null)
                    this.pt_main_panel.Button_Test_Script.IsEnabled = false;
                return false;
            }
        }



        /// <summary>
        /// Content that is placed in the middel of the programs area.
        /// </summary>
        public Grid CreateContent()
        {
            Grid g1 = new Grid();
            Panel_Main_BatchScript userlist_gui = new Panel_Main_BatchScript();
            this.pt_main_panel = userlist_gui;

            this.Script_textbox = userlist_gui.Script_textbox;
            g1.Children.Add(userlist_gui);
            // Needs pt_main_panel set above, or the combobox cannot be reached.
            this.Uppdate_TestScript_List();
            return g1;
        }

        public void Add_files(string[] file_list)
        {
            SharedFunctions.AddFilesToList(file_list, this.pt_side_panel_left.pt_listbox);
            this.Uppdate_TestScript_List();
        }
        public void Remove_files()
        {
            SharedFunctions.Remove_Selected_from_ListBox(this.pt_side_panel_left.pt_listbox);
            this.Uppdate_TestScript_List();
        }
        /// <summary>
        /// Detta är för att ladda in ett skript man sparat på sin dator. Dvs Load File Script knappen. Denna metod används också när man trycker på en av knapparna i det senast
        /// använda filvalet.
        /// </summary>
        /// <param name="file_name">Sökväg till filen och filnamnet som skall laddas in i programmet.</param>
        public void Load_File_Script(string file_name)
        {
            if (File.Exists(file_name))
            {

                // Read as UTF-8, the same encoding the save methods write.
                StreamReader sr1 = new StreamReader(file_name,System.Text.Encoding.UTF8);
                this.Script_textbox.Text = sr1.ReadToEnd();
                sr1.Close();
                this.pt_main_panel.File_Name.Content = file_name;
                ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File Loaded", Path.GetFileName(file_name));
            }


        }
        /// <summary>
        /// Denna metoden används för att spara på den fil man redan laddat in i programmet.
        /// Är filen skrivskyddad visas ett meddelande och inget sparas.
        /// </summary>
        public void Save_Script_File(string file_name)
        {
            try
            {

                FileInfo Info = new FileInfo(file_name);

                // A read-only file is reported and left unchanged; a missing file throws and
                // reaches the catch below.
                if (Info.IsReadOnly == false)
                {
                    using StreamWriter sw1 = new StreamWriter(file_name, false, System.Text.Encoding.UTF8);
                    sw1.Write(this.Script_textbox.Text);
                    sw1.Close();
                    ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                }
                else
                {
                    MessageBox.Show("File is readonly!");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + ex.Message);
            }

        }
        /// <summary>
        /// Används då man skall spara en ny fil eller skriva över en befintlig fil som inte är skrivskyddad.
        /// </summary>
        public void SaveAs_Script_File(string file_name)
        {
            try
            {
                // Only an existing file can be read-only; a new one is written straight away.
                if (File.Exists(file_name))
                {
                    FileInfo Info = new FileInfo(file_name);

                    if (Info.IsReadOnly == false)
                    {
                        using StreamWriter sw1 = new StreamWriter(file_name, false, System.Text.Encoding.UTF8);
                        sw1.Write(this.Script_textbox.Text);
                        sw1.Close();
                        this.pt_main_panel.File_Name.Content = file_name;
                        ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                    }
                    else
                    {
                        MessageBox.Show("File is readonly!");
                    }
                }
                else
                {
                    using StreamWriter sw1 = new StreamWriter(file_name, false, System.Text.Encoding.UTF8);
                    sw1.Write(this.Script_textbox.Text);
                    sw1.Close();
                    this.pt_main_panel.File_Name.Content = file_name;
                    ProgramManager.This.RaiseMessageEvent("Overlay_PopNewMessage", "File saved", Path.GetFileName(file_name));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Skriver fillistan, skriptinställningarna och skriptet till filer i temp-mappen.
        /// </summary>
        public void Write_Files()
        {
            
            // Paths are joined under the temp setting's RalreRo folder; each list entry's ToolTip
            // holds the full path, between braces under a [FILELIST] header.
            StreamWriter sw1 = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_List, false);
            sw1.WriteLine("[FILELIST]");
            sw1.WriteLine("{");
            foreach (ListBoxItem item in this.pt_side_panel_left.pt_listbox.Items)
            {
                sw1.WriteLine(item.ToolTip);
            }
            sw1.WriteLine("}");
            sw1.Close();
            // Remembers how many files were written.
            this.Work_Change_Count = this.pt_side_panel_left.pt_listbox.Items.Count;

            // Spara skriptinställningar och skriptet.
            sw1 = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_Script_Options, false);
            sw1.WriteLine("[SCRIPT OPTIONS]");
            // SelectedIndex is -1 when nothing is selected, and is written as such.
            var line = "option:" + this.pt_main_panel.Layout_Combobox.SelectedIndex.ToString();
            sw1.WriteLine(line);
            line = "sub_option:" + this.pt_main_panel.Layout_Combobox_Exoptions.SelectedIndex.ToString();
            sw1.WriteLine(line);
            line = "sub_option_text:" + this.pt_main_panel.Layout_Textbox_ExOptions.Text;
            sw1.WriteLine(line);
            sw1.Close();

            sw1 = new StreamWriter(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_Script, false,System.Text.Encoding.UTF8);
            sw1.Write(this.Script_textbox.Text);
            sw1.Close();


        }

        /// <summary>
        /// Skriver skriptet till filen som ska testköras.
        /// </summary>
        public void Write_Files_Test_File(string file)
        {
            StreamWriter sw1 = new StreamWriter(file, false, System.Text.Encoding.UTF8);
            sw1.Write(this.Script_textbox.Text);
            sw1.Close();
        }

        public int Get_File_Count()
        {
            return this.pt_side_panel_left.pt_listbox.Items.Count;
        }

        public void Uppdate_TestScript_List()
        {
            string selected_item="";
            
            // The selection is saved before clearing, because Items.Clear drops it.
            if(this.pt_main_panel.Combobox_Test_File.SelectedItem != null)
            {
                selected_item = this.pt_main_panel.Combobox_Test_File.SelectedValue.ToString();
            }

            
            this.pt_main_panel.Combobox_Test_File.Items.Clear();
            // An empty file list leaves the combobox empty and with no selection.
            if (this.pt_side_panel_left.pt_panel_Child_FileList.ListBoxFiles.Items.Count > 0)
            {
                foreach (var Item in this.pt_side_panel_left.pt_panel_Child_FileList.ListBoxFiles.Items) 
                {
                    
                    this.pt_main_panel.Combobox_Test_File.Items.Add(((ListBoxItem)Item).Content);
                        
                    
                }
                // Restores the selection by matching content; if the name is gone the first file
                // is picked.
                this.pt_main_panel.Combobox_Test_File.SelectedItem = selected_item;
                    
                if(this.pt_main_panel.Combobox_Test_File.SelectedItem == null)
                {
                    this.pt_main_panel.Combobox_Test_File.SelectedIndex = 0;
                }

                    
            }
        }

        public Boolean Pre_Test_Script()
        {
            if (this.pt_main_panel.Combobox_Test_File.SelectedItem != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the chosen display name back to the path in the ToolTip; returns "" if no entry
        /// matches. SelectedItem must not be null, so call Pre_Test_Script first.
        /// </summary>
        public string Get_Test_File_URL()
        {
            var Name_Content = this.pt_main_panel.Combobox_Test_File.SelectedItem.ToString();
            foreach (ListBoxItem item in this.pt_side_panel_left.pt_panel_Child_FileList.ListBoxFiles.Items)
            {

                if (item.Content.ToString() == Name_Content) {
                    return item.ToolTip.ToString();

                }


            }
            return "";
            
        }

        public void Tool_PointCoord_Insert(string string_point)
        {
            // Replacing the whole Text inserts at the caret but resets undo history and caret
            // position.
            this.Script_textbox.Text = this.Script_textbox.Text.Insert(this.Script_textbox.SelectionStart, string_point);
        }
        public void Tool_BoxCoord_Insert(string string_point)
        {
            this.Script_textbox.Text = this.Script_textbox.Text.Insert(this.Script_textbox.SelectionStart, string_point);
        }
        public void Tool_BlockName_Insert(string name)
        {
            this.Script_textbox.Text = this.Script_textbox.Text.Insert(this.Script_textbox.SelectionStart, name);
        }
        public void Tool_URL()
        {
            var string_url = SharedFunctions.OpenFile_Dialog_AllType();
            if (string_url != "")
            {
                var ischeckTrue = this.pt_main_panel.IsURL_CheckBox.IsChecked;
                // Null (indeterminate) counts as unchecked, so only the file name is inserted.
                if (ischeckTrue != true)
                {
                    string_url = Path.GetFileName(string_url);
                }
                if (string_url != "")
                {
                    this.Script_textbox.Text = this.Script_textbox.Text.Insert(this.Script_textbox.SelectionStart, string_url);
                }
            }
        }
    }
}
