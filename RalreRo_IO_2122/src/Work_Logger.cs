/*
 * Writes the session's report log. The constructor empties the file named by the owning instance's
 * FILE_WORK_REPORT_LOG in the temp directory. Each Write method then appends one "PREFIX=message"
 * line, with prefixes such as FILE_OPEN, FILE_CLOSE, ERROR and C_ERROR. I/O failures are caught,
 * and the callers ignore the returned flag.
 */
using System;
using System.IO;

namespace RalreRo_IO_2122
{
    public class Work_Logger
    {
        private string RalreRoTempDir;
        /// <summary>
        /// The file name is read from this instance on every write, so later calls to
        /// Update_File_Path redirect the log lines that follow.
        /// </summary>
        public Ralrero_AutoCad_IO pt_Ralrero_IO;
        public Work_Logger(
            string temp_dir,
            Ralrero_AutoCad_IO pt_ralrero_io
            )
        { // Set Default Value
            this.RalreRoTempDir = temp_dir;
            this.pt_Ralrero_IO = pt_ralrero_io;
            Reset_Work_Logger();
        }

        private void Reset_Work_Logger()
        {
            Reset_Logg();
        }

        /// <summary>
        /// Opens without append, which truncates the log to empty; a failure returns false and is
        /// ignored.
        /// </summary>
        private bool Reset_Logg()
        {
            try
            {
                StreamWriter writer = new StreamWriter(RalreRoTempDir + pt_Ralrero_IO.FILE_WORK_REPORT_LOG, false);
                writer.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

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

        /// <summary>
        /// Opens, appends and closes for every line, so each entry is on disk once the call
        /// returns.
        /// </summary>
        private bool Log(string line)
        {
            
            try
            {
                
                StreamWriter writer = File.AppendText(RalreRoTempDir + pt_Ralrero_IO.FILE_WORK_REPORT_LOG);
                using (writer)
                writer.WriteLine(line);
                
                writer.Close();
                return true;
            }
            catch (Exception)
            {
                
                return false;
            }


        }

    }
}
