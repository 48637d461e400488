using System;
using System.Collections.Generic;
using System.Text;

namespace Ralrero
{
    /// <summary>
    /// Counts, per job type, how many times a job was run and on how many files. The counts are
    /// sent when the program closes.
    /// </summary>
    public class User_Activity
    {
        private static readonly string[] Work_Types = { "block", "script", "layerdata", "xrefdata", "rename" };
        private Dictionary<string, int> activity;

        public void Create_Zero_Data()
        {
            activity = new Dictionary<string, int>();
            foreach (string work in Work_Types)
            {
                activity[work + "_runs"] = 0;
                activity[work + "_files"] = 0;
            }
        }

        public void Add_Block(int runs, int files) { Add("block", runs, files); }
        public void Add_Script(int runs, int files) { Add("script", runs, files); }
        public void Add_LayerData(int runs, int files) { Add("layerdata", runs, files); }
        public void Add_XrefData(int runs, int files) { Add("xrefdata", runs, files); }
        public void Add_Rename(int runs, int files) { Add("rename", runs, files); }

        private void Add(string work, int runs, int files)
        {
            activity[work + "_runs"] += runs;
            activity[work + "_files"] += files;
        }

        /// <summary>
        /// One "key=value" line per count, for example "block_runs=2".
        /// </summary>
        public string GetActivity()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string work in Work_Types)
            {
                sb.Append(work + "_runs=" + activity[work + "_runs"] + Environment.NewLine);
                sb.Append(work + "_files=" + activity[work + "_files"] + Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
