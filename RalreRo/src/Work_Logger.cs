using System;
using System.IO;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Ralrero
{
    /// <summary>
    /// En enkel logger for loggning av ett jobb. 
    /// </summary>
    public class Work_Logger
    {
        /// <summary>
        /// Filnamnet på loggen, # ersätts med session id.
        /// </summary>
        private const string WORK_STATUS_LOGG = "work_report_log-#.txt";

        /// <summary>
        /// Path till mapp som det skrivs i.
        /// </summary>
        private string RalreRoTempDir;

        /// <summary>
        /// Detta tillåter att det skrivs på samma fil under tiden som programmet kör eller kör flera gånger utan krock med klockslag.
        /// </summary>
        private string session_id="";

        /// <summary>
        /// Skicka in path till mappen RalreRoTempDir innan programmet startar.
        /// </summary>
        /// <param name="temp_dir">Sökvägen till mappen Work_temp.</param>
        public Work_Logger(string temp_dir)
        {
            this.RalreRoTempDir = temp_dir;
        }

        // Offentlig Metoder. //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Uppdaterar path till Work_Temp-mappen.
        /// </summary>
        /// <param name="temp_dir">Sökvägen till mappen Work_temp.</param>
        public void Uppdate_Temp_dir(string temp_dir)
        {
            this.RalreRoTempDir = temp_dir;
        }
        /// <summary>
        /// Denna sätter loggerns session id i början av ett jobb. Eller början av en ny session. 
        /// </summary>
        /// <param name="new_session_id">Denna kod ingår i loggfilens namn.</param>
        public void Uppdate_Session_Id(string new_session_id)
        {
            // Only a changed id empties the log, so setting the same id again keeps earlier lines
            // of that session.
            if (this.session_id != new_session_id)
            {
                this.session_id = new_session_id;
                this.Reset_Work_Logger();
            }
        }
        /// <summary>
        /// Tömmer loggen för aktuellt session id.
        /// </summary>
        private void Reset_Work_Logger()
        {
            this.Reset_Logg();

        }
        /// <summary>
        /// Använd denna metod när en ny work går igång eller samma work körs flera gånger med ett session id.
        /// </summary>
        /// <returns>Return true om filen töms annars false.</returns>
        private Boolean Reset_Logg()
        {
            // Path is a plain concatenation, so RalreRoTempDir must end with a separator; with
            // session id "A1" the name becomes "work_report_log-A1.txt".
            string path_txt = this.RalreRoTempDir + WORK_STATUS_LOGG.Replace("#", this.session_id);
            try
            {
                // Opening with append false truncates the file, so disposing an empty writer
                // leaves a zero-length log.
                using (StreamWriter writer = new StreamWriter(path_txt, false))
                {
                    // Skriv över filen med ingenting
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures are reported to the user and swallowed; the caller only sees false.
                SharedFunctions.ShowWarrningMessage("Work_Status-Reset_Logg", ex.Message, false);

                return false;
            }
        }

        // LOggningsMetoden. /////////////////////////////////////////////////////////////
        /// <summary>
        /// Log error
        /// </summary>
        /// <param name="logMessage">Skicka in ett felmeddelande eller varning som ett string</param>
        public void Write(string logMessage)
        {
            this.Log(logMessage);
        }

        /// <summary>
        /// Används för att skriva nya filnamn i loggen.
        ///  sätter FILE_OPEN, bra för att identifiera nya filer i loggen.
        /// </summary>
        /// <param name="logMessage">Skicka in ett filnamn som ett string</param>
        public void Write_File_Open(string logMessage)
        {
            // The prefix before '=' is the key Work_Status switches on; changing any of these
            // prefixes breaks reading the log back.
            this.Log("FILE_OPEN="+logMessage);
        }
        /// <summary>
        /// Används för att stänga filen i loggen.
        /// Sätter FILE_CLOSE i början på raden.
        /// </summary>
        /// <param name="logMessage">Skicka in ett filnamn som ett string</param>
        public void Write_File_Close(string logMessage)
        {
            this.Log("FILE_CLOSE=" + logMessage);
        }
        /// <summary>
        /// Använd denna för att kan visuella feldetecktera i RalreRo
        /// </summary>
        /// <param name="logMessage">Skicka in ett error som ett string</param>
        public void Write_Warning(string logMessage)
        {
            this.Log("WARNING=" + logMessage);
        }

        /// <summary>
        /// Skriver en rad med nivån ERROR.
        /// </summary>
        /// <param name="logMessage">Skicka in ett error som ett string</param>
        public void Write_Error(string logMessage)
        {
            this.Log("ERROR=" + logMessage);
        }

        /// <summary>
        /// Med kritiska error avses mindre error som inte STOPPAR jobbet. Dra in en gängstörning i det arbetet kan vara ett exempel.
        /// </summary>
        /// <param name="logMessage">Skicka in ett error som ett string</param>
        public void Write_C_Error(string logMessage)
        {
            // C_ERROR ranks above ERROR when Work_Status picks the highest level.
            this.Log("C_ERROR=" + logMessage);
        }

        /// <summary>
        /// Den innre loggen. Andra mätoder skickar in inohållet som skrivas på sin rad i loggen.
        /// </summary>
        /// <param name="line">En rad som skall skrivas som ett string.</param>
        /// <returns>Returnerar om det gick bra att skriva eller inte som en bool.</returns>
        private Boolean Log(string line)
        {

            string path_txt = this.RalreRoTempDir + WORK_STATUS_LOGG.Replace("#", this.session_id);
            try
            {

                // The file is opened and closed per line so every line is on disk before the next
                // step, and other readers can open it between writes.
                using (StreamWriter w = File.AppendText(path_txt))
                {
                    w.WriteLine(line);
                }
                return true;
            }
            catch (Exception ex)
            {
                // A failed write shows a warning on every call; the line is lost.
                SharedFunctions.ShowWarrningMessage("Work_Status-Log",ex.Message, false);

                return false;
            }
        }

    }
}
