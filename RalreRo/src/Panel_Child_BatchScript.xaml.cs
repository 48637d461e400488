/*
 * Lists the files of two script directories, standard and favorite, whose paths are stored in the
 * program settings, and asks ProgramManager through command events to open the file the user
 * picks. Each list item holds the file's full path in its ToolTip and the bare file name as its
 * Content. Changing a directory stores the new path, refills that list and saves the settings,
 * while reload only refills the list from the stored path.
 */
using Microsoft.Win32;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Input;
using System.Linq;


namespace Ralrero
{
	/// <summary>
	/// Interaction logic for Panel_Child_BatchScript.xaml
	/// </summary>
	public partial class Panel_Child_BatchScript : UserControl
	{

		public string Panel_Name = "Batch Script";
		public ListBox pt_BlockListBox;

		public Panel_Child_BatchScript()
		{
			// This must run first because it creates Script_ListBox_S and Script_ListBox_F, which
			// the two listing calls below fill.
			this.InitializeComponent();



			//Set user Template directory
			List_Template_Scripts(this.Script_ListBox_S, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Standard"));
			List_Template_Scripts(this.Script_ListBox_F, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Favorite"));

        }

		#region Events

		//_____________________________________________________________________Command Button


		private void Button_Click(object sender, RoutedEventArgs e)
		{
			string _Button_Name = ((Button)sender).Name;

			// The switch matches the button's XAML Name. Each template button sends the selected
			// item's ToolTip, the file's full path, and does nothing when no item is selected
			// (SelectedIndex is -1).
			switch (_Button_Name)
			{
				case "Work_Command_ScriptBatch_OpenFile":

					ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_OpenFile");
					break;

				case "Work_Command_ScriptBatch_OpenTemplate_S":

                    if (this.Script_ListBox_S.SelectedIndex >= 0)
                        ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_OpenFileName", ((ListBoxItem)this.Script_ListBox_S.SelectedItem).ToolTip);

					break;

				case "Work_Command_ScriptBatch_OpenTemplate_F":

                    if (this.Script_ListBox_F.SelectedIndex >= 0)
                        ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_OpenFileName", ((ListBoxItem)this.Script_ListBox_F.SelectedItem).ToolTip);

					break;
			}
		}



		private void ListBoxFiles_KeyUp(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Clears the list box and adds one item per file directly in dir, without subdirectories.
		/// An existing but empty directory gives a single "No files found!" item, and a missing one
		/// gives a single "Directory not found!" item, both with an empty ToolTip.
		/// </summary>
		private void List_Template_Scripts(ListBox p_listbox, string dir)
		{
			p_listbox.Items.Clear();
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);

				foreach (string _file in files)
				{
					ListBoxItem _lbItem = new ListBoxItem();
					{
						_lbItem.ToolTip = _file;
						_lbItem.Content = Path.GetFileName(_file);
						p_listbox.Items.Add(_lbItem);
					}
				}

				//Empty list_box
				if (p_listbox.Items.Count <= 0)
				{
					ListBoxItem _lbItem = new ListBoxItem();
					{
						_lbItem.ToolTip = "";
						_lbItem.Content = "No files found!";
						p_listbox.Items.Add(_lbItem);
					}
				}		
			}
			else
			{
                ListBoxItem _lbItem = new ListBoxItem();
                {
                    _lbItem.ToolTip = "";
                    _lbItem.Content = "Directory not found!";
                    p_listbox.Items.Add(_lbItem);
                }
            }
		}

		#endregion

        private void Script_ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            ListBox _listbox = (sender as ListBox);

            if (_listbox.SelectedIndex >= 0)
            {
                // The empty ToolTip marks a placeholder item, so this check keeps placeholders
                // from being sent as files to open.
                if ((string)((ListBoxItem)_listbox.SelectedItem).ToolTip != "")
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_OpenFileName", ((ListBoxItem)_listbox.SelectedItem).ToolTip);
            }
        }

        private void Button_Change_Dir_Click(object sender, RoutedEventArgs e)
        {
			string _new_path = SharedFunctions.Open_Directory_Dialog();
			// An empty result counts as no choice, so the settings and lists stay as they are.
			if (_new_path != "")
			{

                switch (((Button)sender).Name)
				{
					case "Button_Change_Dir_S":

						ProgramManager.This.Program_Settings.Setting_Dictionary["User_Directory_Scrip_Standard"] = _new_path;
						List_Template_Scripts(this.Script_ListBox_S, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Standard"));

						break;
					case "Button_Change_Dir_F":

						ProgramManager.This.Program_Settings.Setting_Dictionary["User_Directory_Scrip_Favorite"] = _new_path;
						List_Template_Scripts(this.Script_ListBox_F, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Favorite"));
						break;
				}
				// Settings are saved after either case, and also when the sender's name matches
				// neither case.
				ProgramManager.This.Program_Settings.WriteSettings();

			}
		}

		private void Button_Reload_Click(object sender, RoutedEventArgs e)
		{
			// The path is read again from the settings, so the list shows files added or removed
			// since it was last filled.
			switch (((Button)sender).Name)
			{
				case "Button_Reload_S":
					List_Template_Scripts(this.Script_ListBox_S, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Standard"));
					break;
				case "Button_Reload_F":
					List_Template_Scripts(this.Script_ListBox_F, ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Scrip_Favorite"));
					break;
			}
		}
    }
}
