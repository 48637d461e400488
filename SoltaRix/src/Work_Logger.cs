/*
 * Keeps a plain-text work report log in a temporary folder. Construction empties the file, and
 * each Write method appends one line with a tag such as FILE_OPEN= or ERROR=. The path joins the
 * folder with a file name from the shared IO object. Failures never throw: the private helpers
 * return false, and callers ignore that result.
 */
using System;
using System.IO;
using RalreRo_IO_2122;

namespace SoltaRix
{
    public class Work_Logger
    {
        private string RalreRoTempDir;

        public Ralrero_AutoCad_IO pt_Ralrero_IO = null;

        public Work_Logger(string temp_dir, Ralrero_AutoCad_IO pt_ralrero_io)
        {
            // The folder is joined to the file name by plain concatenation, so it must end with a
            // path separator.
            RalreRoTempDir = temp_dir;
            pt_Ralrero_IO = pt_ralrero_io;
            Reset_Work_Logger();
        }

        private void Reset_Work_Logger()
        {
            Reset_Logg();
        }

        private bool Reset_Logg()
        {
            try
            {
                // Opening with append set to false empties an existing file or creates a new one.
                // A missing folder or a null IO object only makes this return false.
                StreamWriter log = new StreamWriter(RalreRoTempDir + pt_Ralrero_IO.FILE_WORK_REPORT_LOG, false);
                log.Close();
            }
            catch (Exception)
            { 
                return false;
            }

            return true;
        }

        public void Write(string logMessage)
        {
            Log(logMessage);
        }

        public void Write_File_Open(string logMessage)
        {
            Log("FILE_OPEN=" + logMessage);
        }

        public void Write_File_Close(string logMessage)
        {
            Log("FILE_CLOSE=" + logMessage);
        }

        public void Write_Warning(string logMessage)
        {
            Log("WARNING=" + logMessage);
        }

        public void Write_Error(string logMessage)
        {
            Log("ERROR=" + logMessage);
        }

        public void Write_C_Error(string logMessage)
        {
            Log("C_ERROR=" + logMessage);
        }

        private bool Log(string line)
        {
            try
            {
                StreamWriter log = File.AppendText(RalreRoTempDir + pt_Ralrero_IO.FILE_WORK_REPORT_LOG);
                using (log)
                log.WriteLine(line);
                log.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
