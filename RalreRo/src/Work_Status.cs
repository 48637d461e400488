/*
 * Rebuilds per-file results from a job's report log, where each line is a tag, an '=' and a
 * message, in the form Work_Logger writes. Uppdate_From_File rereads the whole log. A FILE_OPEN
 * line makes that file the active item, creating it the first time the name appears. WARNING,
 * ERROR and C_ERROR lines go into the active item's lists, and FILE_CLOSE marks the item closed
 * and ends it. Callers then query by file name, and until a read has happened every file is
 * unknown to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace Ralrero
{
    public class Work_Status
    {
        private string Work_ID;

        /// <summary>
        /// While this is null, which is between a FILE_CLOSE and the next FILE_OPEN, warning and
        /// error lines are dropped.
        /// </summary>
        private Work_Log_Item activ_item;

        private List<Work_Log_Item> work_list = new List<Work_Log_Item>();

        public Work_Status()
        {
        }

        public void Uppdate_From_File()
        {
            this.Read_From_Log_File();
        }
        /// <summary>
        /// The flag is recomputed before it is returned, so it reflects the current lists; a name
        /// that is not listed gives false.
        /// </summary>
        public bool Get_Status_On_File(string file_name)
        {
            foreach (Work_Log_Item item in work_list)
            {
                if (file_name == item.File_Name)
                {
                    item.Uppdate_Status();
                    return item.Good;
                }
            }
            return false;
        }

        /// <summary>
        /// Används för att hämta objektet. 
        /// </summary>
        /// <param name="file_name">Filnamnet som söks.</param>
        /// <returns>Objektet eller null om det inte finns.</returns>
        private Work_Log_Item Get_Work_Log_Item(string file_name)
        {
            foreach (Work_Log_Item item in work_list)
            {
                if (file_name == item.File_Name)
                {
                    return item;
                }
            }
            return null;
        }

        private void Read_From_Log_File()
        {
            // The whole log is read each time, so the items from the last read are dropped first.
            this.work_list.Clear();
            try
            {
                // FileShare.ReadWrite lets the log be read while it is still open for appending.
                using (var stream = new FileStream(ProgramManager.This.Program_Settings.Get_Setting("User_Directory_Temp") + @"\RalreRo\" + ProgramManager.This.Program_Settings.File_Work_Report_Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    while (!reader.EndOfStream)
                    {
                        // Split at the first '=' only, so a message containing '=' is kept whole.
                        string[] split_line = reader.ReadLine().Split(new char[] { '=' }, 2);
                        // A line without '=' yields one part and is skipped.
                        if (split_line.Length > 1)
                        {
                            this.Interpret_Line(split_line[0], split_line[1]);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // The list was cleared first, so a missing log leaves it empty, while a failure
                // partway through keeps the items read so far.
                SharedFunctions.ShowWarrningMessage("Work_Status-Read_From_Log_File", e.Message, false);
            }
        }
        /// <summary>
        /// s1 is the tag and s2 the message. Tags are matched exactly, and unknown tags fall to
        /// default and are ignored.
        /// </summary>
        private void Interpret_Line(string s1, string s2)
        {
            switch (s1)
            {
                case "FILE_OPEN":
                    this.Add_File(s2);
                    break;
                case "FILE_CLOSE":
                    // A FILE_CLOSE with no open file is ignored. Otherwise the file is marked
                    // closed and its good flag is set, and no file is active until the next
                    // FILE_OPEN.
                    if (this.activ_item != null)
                    {
                        this.activ_item.Close = true;
                        this.activ_item.Uppdate_Status();
                        this.activ_item = null;
                    }
                    break;

                case "WARNING":
                    if (this.activ_item != null)
                    {
                        this.activ_item.Warning.Add(s2);
                    }
                    break;
                case "ERROR":
                    if (this.activ_item != null)
                    {
                        this.activ_item.Error.Add(s2);
                    }
                    break;
                case "C_ERROR":
                    if (this.activ_item != null)
                    {
                        this.activ_item.C_Error.Add(s2);
                    }
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Undersöker filen efter med fel eller varningar. 
        /// </summary>
        /// <param name="filename">Filnamnet som undersöks.</param>
        /// <returns>Den högsta nivån som hittats, annars "Good".</returns>
        public string Get_Higest_Warning(string filename)
        {
            // The order of the checks decides the level: a file with two errors and one warning
            // returns ERROR, and any C_ERROR outranks both.
            Work_Log_Item item1 = this.Get_Work_Log_Item(filename);
            if (item1 != null)
            {
                if (item1.C_Error.Count > 0)
                    return "C_ERROR";
                else if (item1.Error.Count > 0)
                    return "ERROR";
                else if (item1.Warning.Count > 0)
                    return "WARNING";
                else
                    return "Good";
            }
            else
            {
                // An unknown file counts as Good here, though Get_Status_On_File returns false for
                // the same name.
                return "Good";
            }
        }
        /// <summary>
        /// Lägg till filens fel och varningar på listan.
        /// </summary>
        /// <param name="pt_listbox">Listan som raderna läggs till i.</param>
        /// <param name="filename">Filnamnet som raderna hämtas för.</param>
        public void Add_Status_To_ListBox(ListBox pt_listbox, string filename)
        {
            Work_Log_Item item1 = this.Get_Work_Log_Item(filename);
            // An unknown file adds no rows. The placeholder row is added only when the box is
            // still empty after the loops, so a box that already held rows gets none.
            if (item1 != null)
            {
                foreach (string s1 in item1.C_Error)
                {
                    pt_listbox.Items.Add("Critical Error -" + s1);
                }
                foreach (string s1 in item1.Error)
                {
                    pt_listbox.Items.Add("Error -" + s1);
                }
                foreach (string s1 in item1.Warning)
                {
                    pt_listbox.Items.Add("Warning -" + s1);
                }
                if (pt_listbox.Items.Count == 0)
                {
                    pt_listbox.Items.Add("No error or warnings detected.");
                }
            }
        }
        /// <summary>
        /// A FILE_OPEN for a name already listed reuses that item, so messages from a second run of
        /// the file are added to the earlier ones, and its Close flag stays set from before.
        /// </summary>
        private void Add_File(string file_name)
        {
            bool find = false;
            foreach (Work_Log_Item item in work_list) {
                if(file_name == item.File_Name)
                {
                    find = true;
                    this.activ_item = item;
                }
            }
            if (find == false) {
                Work_Log_Item item1 = new Work_Log_Item();
                item1.File_Name = file_name;
                work_list.Add(item1);
                this.activ_item = item1;
            }
        }

    }
    /// <summary>
    /// Holds one file's collected messages and flags; Good only reflects the lists after
    /// Uppdate_Status has run.
    /// </summary>
    internal class Work_Log_Item
    {
        public string File_Name = "";
        public List<string> Warning;
        public List<string> Error;
        public List<string> C_Error;
        public Boolean Close;
        public Boolean Good;

        public Work_Log_Item()
        {
            this.Warning  = new List<string>();
            this.Error    = new List<string>();
            this.C_Error  = new List<string>();
        }

        public void Uppdate_Status()
        {
            // Good needs all three lists empty and Close set; a closed file with one warning is
            // not good, and neither is an unclosed file with no messages.
            if (this.Warning.Count == 0 && this.Error.Count == 0 && this.C_Error.Count == 0 && this.Close)
            {
                this.Good = true;
            }
            else
            {
                this.Good = false;
            }
        }
    }
}
