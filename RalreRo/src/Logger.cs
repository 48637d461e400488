/*
 * Appends timestamped entries to Log.txt in the program directory set in ProgramManager's
 * settings. Write passes each message to Log, which writes a time-and-date line and an indented
 * message line under a lock. It then flushes, so each entry reaches the file at once. If an
 * IOException occurs, Write shows a warning, then closes and reopens the file.
 */
using System;
using System.IO;
namespace Ralrero
{
    public class Logger
    {
        private TextWriter tw;
        private readonly object _syncObject = new object();
        public Logger()
        {
             // Log.txt is opened for appending and stays open, reopened only after a failed write;
             // a missing program directory throws here.
             tw = TextWriter.Synchronized(File.AppendText(P_Path() + "Log.txt"));
        }
        public string P_Path() => ProgramManager.This.Program_Settings.Program_Directory + "\\";
        public void Write(string logMessage)
        {
            try
            {
                Log(logMessage, tw);
            }
            catch (IOException er)
            {
                SharedFunctions.ShowWarrningMessage("Work_Status-Read_From_Log_File", er.Message, false);
                tw.Close();
                // The failed entry is not written again; only later calls use the reopened writer.
                tw = TextWriter.Synchronized(File.AppendText(P_Path() + "Log.txt"));
            }
        }
        public void Log(string logMessage, TextWriter w)
        {
            lock (_syncObject)
            {
                w.WriteLine("  {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                w.WriteLine("    :{0}", logMessage);
                w.Flush();
            }
        }
    }
}
