namespace RalreRo.Tests
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// A work session as the program sets it up for the plug-in: temp_directory and work_session_id
    /// under HKCU\Software\CalveTia\Ralrero, and a temp folder for the session files and drawings.
    /// </summary>
    internal sealed class PluginSession : IDisposable
    {
        public const string C_REG_DIR_ROT = @"HKEY_CURRENT_USER\Software\CalveTia\Ralrero";

        /// <summary>First line of a drawing in the AutoCAD stand-in's format (an older version).</summary>
        public const string DrawingHeader = "AUTOCAD-STAND-IN-DRAWING\tAC1024";

        public readonly string Id = Guid.NewGuid().ToString();
        public readonly string TempDir;

        public PluginSession()
        {
            TempDir = Path.Combine(Path.GetTempPath(), "ralrero-" + Id) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(TempDir);
            Registry.SetValue(C_REG_DIR_ROT, "temp_directory", TempDir);
            Registry.SetValue(C_REG_DIR_ROT, "work_session_id", Id);
        }

        /// <summary>Full path of a session file; '#' is the session id.</summary>
        public string FilePath(string name)
        {
            return TempDir + name.Replace("#", Id);
        }

        public void Write(string name, params string[] lines)
        {
            File.WriteAllLines(FilePath(name), lines);
        }

        public string[] Lines(string name)
        {
            return File.ReadAllLines(FilePath(name));
        }

        /// <summary>Writes a drawing (records after the header) and returns its path.</summary>
        public string Drawing(string name, params string[] records)
        {
            Write(name, DrawingHeader);
            File.AppendAllLines(FilePath(name), records);
            return FilePath(name);
        }

        /// <summary>Writes work_file-#.dat, the files of the current plug-in call.</summary>
        public void WorkFile(params string[] paths)
        {
            Write("work_file-#.dat", "[FILELIST]", "{");
            File.AppendAllLines(FilePath("work_file-#.dat"), paths);
            File.AppendAllLines(FilePath("work_file-#.dat"), new[] { "}" });
        }

        public void Dispose()
        {
            Directory.Delete(TempDir, true);
        }
    }
}
