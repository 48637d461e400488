using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    /// <summary>
    /// Dialogs, messages and file-list helpers shared by the works and panels.
    /// </summary>
    public static class SharedFunctions
    {
        /// <summary>
        /// Shows a warning; a program error (a command nothing handles) says so in the title.
        /// Works are also run on the worker thread, so the message is shown on the UI thread.
        /// </summary>
        public static void ShowWarrningMessage(string title, string message, bool isProgramError)
        {
            string caption = isProgramError ? "Program error: " + title : title;
            MessageBoxImage image = isProgramError ? MessageBoxImage.Error : MessageBoxImage.Warning;
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, caption, MessageBoxButton.OK, image));
        }

        /// <summary>
        /// Returns the chosen drawings, or null on cancel.
        /// </summary>
        public static string[] OpenFiles_Dialog_DWG()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Drawing (.dwg)|*.dwg", Multiselect = true };
            return dialog.ShowDialog() == true ? dialog.FileNames : null;
        }

        /// <summary>
        /// Returns the chosen files, or null on cancel.
        /// </summary>
        public static string[] OpenFiles_Dialog_AllTypes()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "All files (*.*)|*.*", Multiselect = true };
            return dialog.ShowDialog() == true ? dialog.FileNames : null;
        }

        /// <summary>
        /// Returns the chosen file, or "" on cancel.
        /// </summary>
        public static string OpenFile_Dialog_AllType()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "All files (*.*)|*.*" };
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }

        /// <summary>
        /// Opens one file with the given filter list, the default filter selected first. Returns
        /// "" on cancel.
        /// </summary>
        public static string BrowseFiles(string defaultFilter, string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = filter };
            // FilterIndex counts the "name|pattern" pairs of the filter from 1.
            string[] parts = filter.Split('|');
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                if (parts[i] + "|" + parts[i + 1] == defaultFilter)
                {
                    dialog.FilterIndex = i / 2 + 1;
                    break;
                }
            }
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }

        /// <summary>
        /// Returns the path to save a script to, or null on cancel.
        /// </summary>
        public static string OpenFile_Save_Script_Dialog()
        {
            return OpenFile_Save_File_Dialog("Script (.scr)|*.scr|All (*.*)|*.*");
        }

        /// <summary>
        /// Returns the path to save to, or null on cancel.
        /// </summary>
        public static string OpenFile_Save_File_Dialog(string filter)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Returns the chosen folder, or "" on cancel.
        /// </summary>
        public static string Open_Directory_Dialog()
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : "";
            }
        }

        public static void ShowAboutWindow()
        {
            new AboutWindow() { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// Adds one item per file: the file name is shown and the full path is kept in ToolTip,
        /// which is where every work reads the path back from.
        /// </summary>
        public static void AddFilesToList(string[] files, ListBox listBox)
        {
            foreach (string file in files)
            {
                ListBoxItem item = new ListBoxItem();
                item.ToolTip = file;
                item.Content = Path.GetFileName(file);
                listBox.Items.Add(item);
            }
        }

        public static void Remove_Selected_from_ListBox(ListBox listBox)
        {
            foreach (object item in listBox.SelectedItems.Cast<object>().ToList())
            {
                listBox.Items.Remove(item);
            }
        }

        /// <summary>
        /// "true" and "True" (as bool.ToString writes it) are true; anything else is false.
        /// </summary>
        public static bool StringToBool(string value)
        {
            return bool.TryParse(value, out bool result) && result;
        }

        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            return MainWindow.FindVisualChild<T>(depObj);
        }
    }
}
