/*
 * Checks rules of the main program directly on its classes: the use counts of User_Activity, the
 * numeric version comparison of Update.IsNewer, lookups in an Acad_Command list, one script run of
 * Autocad_interop and the registry entries written for demand loading. The script run is reached
 * through reflection, with its private fields filled in and an IAcad implementation that counts
 * drawing opens. The demand-loading test builds a minimal AutoCAD profile chain under HKCU only
 * when none exists, and deletes it afterwards.
 */
namespace RalreRo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Microsoft.Win32;
    using Ralrero;
    using Xunit;

    /// <summary>
    /// The program's (003) rules that run without WPF: use counts, the update check's version
    /// comparison, the script editor's command list, the script run of one drawing and the
    /// demand-loading entry.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void GetActivity_CountsRunsAndFilesPerJobType()
        {
            var activity = new User_Activity();
            // Counters start from zero here; script_runs=0 below shows that a job type never added
            // to still appears in the report.
            activity.Create_Zero_Data();

            // Two block calls with 3 and 2 files give block_runs=2 and block_files=5.
            activity.Add_Block(1, 3);
            activity.Add_Block(1, 2);
            activity.Add_Rename(1, 4);

            // GetActivity gives key=value lines joined by Environment.NewLine, and empty entries
            // are dropped so only counter lines are compared.
            string[] lines = activity.GetActivity().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("block_runs=2", lines);
            Assert.Contains("block_files=5", lines);
            Assert.Contains("rename_runs=1", lines);
            Assert.Contains("rename_files=4", lines);
            Assert.Contains("script_runs=0", lines);
        }

        [Theory]
        [InlineData("1.2.10.0", "1.2.9.0", true)]
        [InlineData("1.2.9.0", "1.2.9.0", false)]
        public void IsNewer_ComparesVersionsByParts(string latest, string running, bool expected)
        {
            Assert.Equal(expected, Update.IsNewer(latest, running));
        }

        [Fact]
        public void Add_Command_Duplicate_ThrowsAndKeepsFirstEntry()
        {
            var commands = new Acad_Command("2021");
            commands.Add_Command("LINE", "Draws lines", "http://localhost/help/line", "command");

            // A second Add_Command with the same name throws ArgumentException and keeps the first
            // tooltip, URL and type.
            Assert.Throws<ArgumentException>(() => commands.Add_Command("LINE", "Other", "http://localhost/other", "sysvar"));
            Assert.True(commands.Exist("LINE"));
            Assert.Equal("Draws lines", commands.Get_Toltip("LINE"));
            Assert.Equal("http://localhost/help/line", commands.Get_Url("LINE"));
            Assert.Equal("command", commands.Get_Type("LINE"));
        }

        [Fact]
        public void UnknownCommand_IsNotFoundAndHasNoHelp()
        {
            var commands = new Acad_Command("2021");
            commands.Add_Command("LINE", "Draws lines", "http://localhost/help/line", "command");

            Assert.False(commands.Exist("CIRCLE"));
            // Every lookup of an unknown command gives an empty string rather than null or an
            // exception.
            Assert.Equal("", commands.Get_Toltip("CIRCLE"));
            Assert.Equal("", commands.Get_Url("CIRCLE"));
            Assert.Equal("", commands.Get_Type("CIRCLE"));
        }

        [Fact]
        public void Run_Script_FailingScript_OpensTheFileOnce()
        {
            // A fresh folder per run keeps this run's options file and log apart from other runs.
            string dir = Path.Combine(Path.GetTempPath(), "ralrero-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // No "option" line, so the script run fails with an error other than retry-later.
            File.WriteAllLines(dir + "script_options-s.dat", new[] { "[SCRIPT OPTIONS]" });
            var acad = new OpenCountingAcad();
            var api = new Autocad_interop { i_bgw_acad = acad };
            // Run_Script reads its version, temp folder, session id and logger from these private
            // fields; session id s makes it look for script_options-s.dat in dir.
            var fields = new Dictionary<string, object> { { "bgw_lastfound", "2022" }, { "bgw_temp_dir", dir }, { "bgw_work_session_id", "s" }, { "bgw_work_logger", new Work_Logger(dir) } };
            foreach (var field in fields)
            {
                // Each key must name a non-public instance field of Autocad_interop; otherwise
                // GetField returns null and SetValue throws.
                typeof(Autocad_interop).GetField(field.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(api, field.Value);
            }

            // Run_Script is private, so reflection calls it. a.dwg is never created, because
            // OpenCountingAcad never touches the file. An exception inside, such as the third
            // open, arrives wrapped in TargetInvocationException.
            object result = typeof(Autocad_interop).GetMethod("Run_Script", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(api, new object[] { dir + "a.dwg" });

            // Exactly one open: the failed run must not reopen the drawing, and a result of Good
            // would mean the missing option line went unnoticed.
            Assert.Equal(1, acad.Opens);
            Assert.NotEqual("Good", result);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RegisterForDemandLoading_StoresCommandNamesWithoutQuotes()
        {
            const string acadKey = @"Software\Autodesk\AutoCAD";
            // The profile of an installed AutoCAD is left untouched.
            if (Registry.CurrentUser.OpenSubKey(acadKey) != null) { return; }
            // The AutoCAD key's CurVer names the release key, and the release key's CurVer names
            // the profile key; the assertion below reads Applications under that profile, so this
            // chain must be followed.
            Registry.SetValue(@"HKEY_CURRENT_USER\" + acadKey, "CurVer", "R24.1");
            Registry.SetValue(@"HKEY_CURRENT_USER\" + acadKey + @"\R24.1", "CurVer", "ACAD-5101");
            Registry.CurrentUser.CreateSubKey(acadKey + @"\R24.1\ACAD-5101").Close();
            try
            {
                // The command name must be stored as both the value name and the value data, with
                // no quotes around the data.
                Assert.True(RegistryUpdate.RegisterForDemandLoading(typeof(RalreRo_IO_2122.Ralrero_AutoCad_IO).Assembly, true, false, true));

                using (RegistryKey commands = Registry.CurrentUser.OpenSubKey(acadKey + @"\R24.1\ACAD-5101\Applications\RalreRo_IO_2122\Commands"))
                {
                    Assert.Contains("Ralrero_EB", commands.GetValueNames());
                    Assert.Equal("Ralrero_EB", commands.GetValue("Ralrero_EB"));
                }
            }
            finally
            {
                // Deletes the whole AutoCAD tree, which this test created, since the early return
                // ensures none existed before.
                Registry.CurrentUser.DeleteSubKeyTree(acadKey);
            }
        }

        /// <summary>
        /// An AutoCAD whose drawings open, are writable and take scripts; opening a drawing a
        /// third time throws, so a run that keeps reopening the same drawing stops.
        /// </summary>
        private sealed class OpenCountingAcad : CaIAcad.IAcad
        {
            /// <summary>
            /// Counted before the check, so a throwing third call still counts; the test needs the
            /// final count to be 1.
            /// </summary>
            public int Opens;
            public string Last_Error { get; set; } = "";
            public string Last_Error_Message { get; set; } = "";
            public bool AutoCAD_Visual { get; set; }
            public bool IsAutocadReady() { return true; }
            public bool Command(string main_command, string sub_command) { return true; }
            public bool Open_Template_If_There_Is_No_Doc() { return true; }
            public bool API_Open_file(string file_name)
            {
                // The third open throws, so a run that keeps reopening the drawing ends there
                // instead of looping.
                if (++Opens > 2) { throw new InvalidOperationException("The drawing was opened again: " + file_name); }
                return true;
            }
            public bool API_File_ReadOnly() { return true; }
            public bool API_Script_Run(string file) { return true; }
            /// <summary>
            /// Only Model is returned, so a run goes through a single layout.
            /// </summary>
            public List<string> API_Get_Layouts() { return new List<string> { "Model" }; }
            public bool API_Change_Layout(string layout_name) { return true; }
            public bool API_Save_Close_file(bool save) { return true; }
            public long Get_AutoCAD_HWND() { return 0; }
            public void OpenFile(string file) { }
            public bool CloseFile(string file, bool save) { return true; }
            public string GetPoint(string message) { return ""; }
            public string GetBlockName() { return ""; }
        }
    }
}
