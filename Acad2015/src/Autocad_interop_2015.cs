/*
 * Drives an AutoCAD 2015 process over COM automation behind the CaIAcad.IAcad interface. A caller
 * first attaches with FindActivAutocad or starts a new process with StartAutocad; either one sets
 * objAcApp, which the document methods read, so they need that connection first. Command makes
 * sure a drawing is open, loading the template from the program directory read from the registry
 * when none is, and then sends plugin or raw command strings to the active document. Nearly every
 * COM call sits in a retry loop that sleeps 100 ms after each failure and records the cause in
 * Last_Error and Last_Error_Message instead of throwing.
 */
namespace Acad2015
{
    using System;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;

    using System.Runtime.CompilerServices;
    using Microsoft.CSharp.RuntimeBinder;
    /// <summary>
    /// One instance holds one AutoCAD connection. No method is synchronized, and most of them
    /// overwrite the shared objAcDoc, so calls should come from one thread at a time.
    /// </summary>
    public class Autocad_interop_2015 : CaIAcad.IAcad
    {
        #region defines
        // Set by the constructors of the later versions (Acad2016 ... Acad2023).
        protected string AUTOCAD_VERSION = "AutoCAD.Application.20";
        /// <summary>
        /// File name appended to PLUGIN_DIR when the plugin is loaded through NETLOAD.
        /// </summary>
        protected string DLL_TO_LOAD = "RalreRo_IO_1920.dll";
        #endregion
        #region Objects
        /// <summary>
        /// Set only by GetActivAutocad or StartAutocad. Any method that dereferences it before then
        /// hits a null reference, which the retry loops catch as an ordinary failure.
        /// </summary>
        private AcadApplication objAcApp;
        /// <summary>
        /// The document that API_Save_Close_file closes. Most other methods overwrite it with the
        /// current active document, so it reflects whichever call ran last.
        /// </summary>
        private AcadDocument objAcDoc;
        private AcadDocuments objAcDocs;
        /// <summary>
        /// Static, so an attach made by one instance stores the COM object in a field that every
        /// instance of this class shares.
        /// </summary>
        private static dynamic _application;
        #endregion

        #region Variables
        /// <summary>
        /// Read once in the constructor. It is used only to build the template path.
        /// </summary>
        String RALRERO_DIR; // Installationsverzeichnis speichern
        String RALRERO_TEMP_DIR;
        /// <summary>
        /// Rewritten in place with forward slashes the first time the plugin is loaded, so later
        /// loads find nothing left to replace.
        /// </summary>
        String PLUGIN_DIR;
        /// <summary>
        /// Retry limit for most loops. Depending on whether a loop checks the counter before or
        /// after incrementing it, this gives 51 or 52 tries of about 100 ms each, roughly five
        /// seconds in total.
        /// </summary>
        private const int C_DELAY_COUNT = 50;
        #endregion

        #region Keys
        private const string C_REG_DIR_RALRERO = "\\RalreRo\\";
        /// <summary>
        /// Includes the hive name, because Registry.GetValue expects the full key path with its
        /// root.
        /// </summary>
        private const string C_REG_DIR_ROT = @"HKEY_CURRENT_USER\Software\CalveTia\Ralrero";
        private const string C_FILE_LISP = "load.scr";
        private const string C_FILE_DWGTEMPLATE = "acadiso.dwt";
        private const string C_REG_VAR_PLUGIN = "plugin_directory";
        private const string C_REG_VAR_TEMP_DIR = "temp_directory";
        private const string C_REG_VAR_WORK_SESSION_ID = "work_session_id";
        private const string C_REG_VAR_PROGRAM_DIR = "program_directory";
        #endregion

        #region Properties
        /// <summary>
        /// Short code such as "Busy", "Unknown" or "ReadOnly", with the full text in
        /// last_error_message. No method clears either field on success, so they keep the last
        /// failure seen.
        /// </summary>
        private string last_error = "";
        private string last_error_message = "";
        /// <summary>
        /// Applied only when StartAutocad creates a new process. An attached instance keeps its own
        /// visibility.
        /// </summary>
        private bool autoCAD_visual = true;
        private string autcad_filepath = "";
        #endregion

        #region Constructor
        public Autocad_interop_2015()
        {
            GetDirectorys();
        }
        #endregion

        #region Properties

        public string Last_Error
        {
            get
            {
                return this.last_error;
            }
            set 
            {
                this.last_error = value;
            }
        }
        public string Last_Error_Message
        {
            get
            {
                return this.last_error_message;
            }
            set
            {
                this.last_error_message = value;
            }
        }
        public bool AutoCAD_Visual
        {
            get {
                return autoCAD_visual;
            }
            set
            {
                this.autoCAD_visual = value;
            }
        }

        /// <summary>
        /// Attaches to an already running instance registered under the ProgID
        /// AUTOCAD_VERSION (AutoCAD.Application.20 for 2015), and returns false when none is found.
        /// </summary>
        public bool FindActivAutocad()
        {
            Boolean value = false;
            if(GetActivAutocad(AUTOCAD_VERSION))
            {
                value = true;
            }
            else
            {
                value = false;
            }
            return value;
        }

        /// <summary>
        /// Returns an empty string before a connection exists, instead of throwing.
        /// </summary>
        public string GetAutocadVersion()
        {
            if (objAcApp != null)
                return objAcApp.Version;
            return "";
        }


        #endregion

        #region Autocad Befehle
        #region Start
        private bool GetActivAutocad(string appstring)
        {
            bool value = false;
            try
            {
                // GetActiveObject throws when no object is registered under the ProgID. The catch
                // below turns that into false.
                object activeObject = System.Runtime.InteropServices.Marshal.GetActiveObject(appstring);

                if (activeObject != null)
                {
                    // The object is stored twice: as a dynamic in the static field and as the
                    // typed interop interface that the other methods use.
                    _application = activeObject;
                    objAcApp = (AcadApplication)_application;
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            catch (Exception e)
            {
                value = false;
            }
            return value;
        }


        /// <summary>
        /// Creates a new AutoCAD process from the ProgID in AUTOCAD_VERSION. Startup is
        /// asynchronous, so IsAutocadReady is the way to wait until the process accepts calls.
        /// </summary>
        public bool StartAutocad(string appstring)
        {
            string value = null;
            try
            {
                Type autocadType = Type.GetTypeFromProgID(AUTOCAD_VERSION);
                objAcApp = (Autodesk.AutoCAD.Interop.AcadApplication)Activator.CreateInstance(autocadType, true);
                objAcApp.Visible = autoCAD_visual;
            }
            catch (System.Exception ex)
            {
                // A non-null message marks failure for the check below. Both error fields carry
                // the same prefix and text.
                value = ex.Message;
                last_error = "Error - StartAutocad - " + ex.Message;
            }

            if (value == null)
            {
                return true;
            }
            else
            {
                last_error_message = "Error - StartAutocad - " + value;
                return false;
            }
        }

        /// <summary>
        /// Polls the application state until AutoCAD is idle. The counter is checked before it is
        /// incremented, so the loop gives up on the 52nd failed or busy poll, counter 51 &gt; 50,
        /// after about 5.2 seconds, and then returns false.
        /// </summary>
        public bool IsAutocadReady()
        {
            bool value = false;

            bool exit_bool = false;
            int bool_counter = 0;
            while(!exit_bool)
            {
                try
                {
                    // IsQuiescent is true when AutoCAD is not running a command and can accept
                    // automation calls.
                    if (objAcApp.GetAcadState().IsQuiescent)
                    {
                        value = true;
                        exit_bool = true;
                    }
                    else
                    {
                        value = false;
                        if (bool_counter > C_DELAY_COUNT)
                        {
                            exit_bool = true;
                        }
                        else
                        {
                            exit_bool = false;
                        }
                        bool_counter++;
                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    // SERVERCALL_RETRYLATER is the COM rejection a busy server returns. It is
                    // reported as "Busy" so callers can tell it apart from other errors.
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "AutoCAD is not ready - " + e.Message;
                    }
                
                    System.Threading.Thread.Sleep(100);
                }
            }

            return value;
        }


        /// <summary>
        /// Makes sure objAcDoc refers to a drawing. It takes the active document when one is open;
        /// otherwise it opens the template and uses that.
        /// </summary>
        public bool Open_Template_If_There_Is_No_Doc()
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            // Here value only ends the loop, while exit_bool carries the result. After 51 failures
            // value is forced true to stop, and false is returned.
            while (!value)
            {
                try
                {
                    if (objAcApp.Documents.Count > 0)
                    {
                        objAcDoc = objAcApp.ActiveDocument;
                    }
                    else
                    {
                        // Depends on RALRERO_DIR already ending with a backslash, which
                        // GetDirectorys guarantees.
                        string transTemplate = RALRERO_DIR + C_FILE_DWGTEMPLATE;
                        // Type.Missing leaves the optional read-only and password arguments at
                        // their defaults.
                        objAcApp.Documents.Open(transTemplate, Type.Missing, Type.Missing);
                        objAcDoc = objAcApp.ActiveDocument;
                    }
                    exit_bool = true;
                    value = true;
                }
                catch (System.Exception e)
                {
                    bool_counter++;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        value = true;
                    }
                    exit_bool = false;
                    System.Threading.Thread.Sleep(100);
                }
            }
            return exit_bool;
        }

        /// <summary>
        /// Every command first runs Open_Template_If_There_Is_No_Doc, so a drawing is open before
        /// anything is sent. If that fails, false is returned and nothing is sent.
        /// </summary>
        public bool Command(string main_command, string sub_command)
        {
            bool value = Open_Template_If_There_Is_No_Doc();
            if (value)
            {
                // A main_command that matches no case sends nothing and returns true, the result
                // of the template step.
                switch (main_command)
                {
                    #region
                    case "LoadPlugin":
                        // The return value is not checked here, so LoadPlugin always reports true
                        // once a drawing is open.
                        Run_Load_Ralrero_Plugin();
                        value = true;
                        break;
                    case "BlockRead":
                        // The trailing space submits the command on the AutoCAD command line, as
                        // Enter would.
                        value = SendCommandString_AutoRetry("Ralrero_EB ");
                        break;
                    case "BlockWrite":
                        value = SendCommandString_AutoRetry("Ralrero_WB ");
                        break;
                    case "LayerData":
                        value = SendCommandString_AutoRetry("Ralrero_LayerData ");
                        break;
                    case "XrefData":
                        value = SendCommandString_AutoRetry("Ralrero_XrefData ");
                        break;
                    case "SendCommande":
                        // sub_command is sent verbatim, so the caller must include its own space
                        // or carriage return to submit it.
                        value = SendCommandString_AutoRetry(sub_command);
                        break;
                    #endregion
                }
            }
            return value;
        }

        #region Objekt Methoden
        #region DOC
        /// <summary>
        /// Makes a single attempt with no retry; any COM exception reaches the caller.
        /// </summary>
        public void SendCommandString(string command)
        {
            objAcApp.ActiveDocument.SendCommand(command);
        }

        /// <summary>
        /// Retries SendCommand for up to 51 failures, about five seconds. value only ends the loop;
        /// exit_bool is the result and stays false when every attempt failed.
        /// </summary>
        public bool SendCommandString_AutoRetry(string command)
        {
            bool value = false;

            bool exit_bool = false;
            int bool_counter = 0;
            while (!value)
            {
                try
                {
                    objAcApp.ActiveDocument.SendCommand(command);
                    exit_bool = true;
                    value = true;
                }
                catch (System.Exception e)
                {
                    bool_counter++;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        value = true;
                    }
                    exit_bool = false;
                    System.Threading.Thread.Sleep(100);

                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "AutoCAD is not ready - " + e.Message;
                    }
                }
            }

            return exit_bool;
        }

        /// <summary>
        /// Runs a script without file dialogs. FILEDIA 0 stops the SCRIPT command from opening a
        /// dialog, and each later step runs only if the one before it succeeded.
        /// </summary>
        public bool API_Script_Run(string file)
        {
            bool value = SendCommandString_AutoRetry("FILEDIA 0 ");
            if(value)
            {
                // The quotes keep a path with spaces as one argument, and the carriage return ends
                // the command.
                value = SendCommandString_AutoRetry("script \"" + file + "\"\r");
            }
            if (value)
            {
                value = SendCommandString_AutoRetry("FILEDIA 1 ");
            }
            return value;
        }

        /// <summary>
        /// Collects the names of the active drawing's layouts. After 52 failed tries the list is
        /// cleared, so callers get an empty list rather than null.
        /// </summary>
        public List<string>  API_Get_Layouts()
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            List<string> layouts = new List<string>();
            while (!exit_bool)
            {
                try
                {
                    // The active document is fetched again on every try, so a drawing switched
                    // during the retries is picked up.
                    objAcDoc = objAcApp.ActiveDocument;
                    foreach (AcadLayout layout in objAcDoc.Layouts)
                    {
                        layouts.Add(layout.Name);
                    }
                    value = true;
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    bool_counter++;
                    System.Threading.Thread.Sleep(100);
                    last_error = "Unknown";
                    last_error_message = "Error - API_Get_Layouts - " + e.Message;
                }
            }
            if(value)
            {
                return layouts;
            }
            else
            {
                layouts.Clear();
                return layouts;
            }
        }

        /// <summary>
        /// Activates the layout whose name matches exactly, with case counted. A name that matches
        /// no layout changes nothing and still returns true.
        /// </summary>
        public bool API_Change_Layout(string layout_name)
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDoc = objAcApp.ActiveDocument;
                    foreach (AcadLayout layout in objAcDoc.Layouts)
                    {
                        if (layout.Name == layout_name)
                            objAcDoc.ActiveLayout = layout;
                    }
                    value = true;
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    // This loop uses its own limit: checked before incrementing, it stops after
                    // 102 failures, about ten seconds.
                    if (bool_counter > 100)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }

                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "API_Change_Layout - " + e.Message;
                    }

                    System.Threading.Thread.Sleep(100);
                    bool_counter++;
                }
            }
            return value;
        }

        /// <summary>
        /// Opens the file in AutoCAD as a new document with up to 52 tries. It does not check
        /// whether the file is already open; OpenFile does that first.
        /// </summary>
        public bool API_Open_file(string file_name)
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDocs = objAcApp.Documents;
                    objAcDocs.Open(file_name, System.Type.Missing, System.Type.Missing);
                    value = true;
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "API_Open_file - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            return value;
        }

        /// <summary>
        /// Returns true when the active drawing can be written and false when it is read-only. It
        /// also returns false after 52 failed tries, and both cases set Last_Error to "ReadOnly".
        /// </summary>
        public bool API_File_ReadOnly()
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDoc = objAcApp.ActiveDocument;

                    if (objAcDoc.ReadOnly)
                    {
                        value = false;
                        last_error = "ReadOnly";
                    }
                    else
                    {
                        value = true;
                    }
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    System.Threading.Thread.Sleep(100);
                    last_error = "ReadOnly";
                    last_error_message = "Error: API_File_ReadOnly = " + e.Message;
                }
            }
            return value;
        }

        /// <summary>
        /// Closes the document held in objAcDoc, so the caller must first point it at the right
        /// drawing, as CloseFile does. Makes up to 52 tries.
        /// </summary>
        public bool API_Save_Close_file(bool save)
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    if (save)
                    {
                        // Close(true) saves before closing; Close(false) discards changes.
                        objAcDoc.Close(true);
                    }
                    else
                    {
                        objAcDoc.Close(false);
                    }
                    value = true;
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "API_Save_Close_file" + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            return value;
        }
        #endregion

         #region App

        /// <summary>
        /// Loads the plugin through a LISP command expression so NETLOAD takes the path as an
        /// argument instead of asking for a file. PLUGIN_DIR must already end with a separator,
        /// because the file name is appended directly. Backslashes become forward slashes, as a
        /// backslash starts an escape inside a LISP string.
        /// </summary>
        public void Run_Load_Ralrero_Plugin()
        {
            PLUGIN_DIR = PLUGIN_DIR.Replace("\\", "/");

            objAcDoc = objAcApp.ActiveDocument;

            objAcApp.ActiveDocument.SendCommand("(command \"NETLOAD\" \"" + PLUGIN_DIR + DLL_TO_LOAD + "\")\r");
        }

        /// <summary>
        /// Called from the constructor, so the registry values are read once per instance. A value
        /// missing from the key, or a missing key, comes back as an empty string.
        /// </summary>
        public void GetDirectorys()
        {

            RALRERO_TEMP_DIR = Convert.ToString(Microsoft.Win32.Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_TEMP_DIR, ""));
            // A separator is added here so the template name can be appended. For example,
            // C:\RalreRo becomes C:\RalreRo\acadiso.dwt.
            RALRERO_DIR = Convert.ToString(Microsoft.Win32.Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_PROGRAM_DIR, "")) + @"\";
            PLUGIN_DIR = Convert.ToString(Microsoft.Win32.Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_PLUGIN, ""));
        }

        /// <summary>
        /// Returns the handle of AutoCAD's main window, for example for bringing it to the front.
        /// Needs a connection.
        /// </summary>
        public long Get_AutoCAD_HWND()
        {
            return objAcApp.HWND;
        }

        #endregion

        /// <summary>
        /// Like SendCommandString_AutoRetry, but it refreshes objAcDoc first and checks the counter
        /// before incrementing it, so it makes 52 tries. It returns false if they all fail.
        /// </summary>
        public bool Send_Comand_Line(string line)
        {
            bool value = false;
            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDoc = objAcApp.ActiveDocument;
                    objAcDoc.SendCommand(line);
                    value = true;
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "Send_Comand_Line - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                    bool_counter++;
                }
            }
            return value;
        }

        /// <summary>
        /// Brings a drawing forward, opening it if it is not already open. The match is an exact,
        /// case-sensitive comparison with each document's FullName, so the same file written with
        /// different casing opens a second time.
        /// </summary>
        public void OpenFile(string file)
        {

            bool value = false;

            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDocs = objAcApp.Documents;
                    for (int i = 0; i < objAcDocs.Count; i++)
                    {
                        if (objAcDocs.Item(i).FullName == file)
                        {
                            value = true;
                            // Each matching document is activated; the loop does not stop at the
                            // first match.
                            objAcDocs.Item(i).Activate();
                            objAcApp.Application.Visible = true;
                        }
                    }

                    if (!value)
                    {
                        // API_Open_file runs its own retry loop and leaves its outcome in
                        // Last_Error. AutoCAD is made visible either way.
                        API_Open_file(file);
                        objAcApp.Application.Visible = true;
                    }

                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "API_Open_file - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Activates the open drawing whose FullName equals file, then saves or discards and closes
        /// it. Returns false when no drawing matches or the close fails.
        /// </summary>
        public bool CloseFile(string file, bool save)
        {
            bool value = false;
            bool value_closed = false;

            bool exit_bool = false;
            int bool_counter = 0;
            while (!exit_bool)
            {
                try
                {
                    objAcDocs = objAcApp.Documents;
                    for (int i = 0; i < objAcDocs.Count; i++)
                    {
                        if (objAcDocs.Item(i).FullName == file)
                        {
                            value = true;
                            objAcDocs.Item(i).Activate();
                        }
                    }

                    if (value)
                    {
                        // Points objAcDoc at the drawing just activated, because
                        // API_Save_Close_file closes whatever objAcDoc holds.
                        objAcDoc = objAcApp.ActiveDocument;
                        value_closed = API_Save_Close_file(save);
                    }
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    value_closed = false;
                    if (bool_counter > C_DELAY_COUNT)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    bool_counter++;
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "API_Open_file - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }

            return value_closed;
        }

        /// <summary>
        /// Returns true without contacting AutoCAD.
        /// </summary>
        public bool UndoChanges()
        {
            return true;
        }

        /// <summary>
        /// Asks the user to pick a point and returns it as "x,y,z" with dots as decimal marks. It
        /// returns an empty string when the result is not a double array, or after 102 failed
        /// tries.
        /// </summary>
        public string GetPoint(string message)
        {
            bool exit_bool = false;
            int bool_counter = 0;
            object point;
            double[] coordinates;
            string value_point = "";

            while (!exit_bool)
            {
                try
                {
                    objAcDoc = objAcApp.ActiveDocument;
                    point = objAcDoc.Utility.GetPoint(Type.Missing, message);

                    // On success the COM call returns the point as a boxed double array of three
                    // coordinates.
                    if (point.GetType().ToString() == "System.Double[]")
                    {
                        coordinates = (double[])point;
                        // The replacements undo a comma decimal separator from the current
                        // culture. For example, on a German system 12.5, 3, 0 formats as "12,5",
                        // "3", "0" and becomes "12.5,3,0", which keeps the comma free to separate
                        // the values.
                        value_point = coordinates[0].ToString().Replace(",", ".") + "," + coordinates[1].ToString().Replace(",", ".") + "," +coordinates[2].ToString().Replace(",", ".");
                        return value_point;
                    }
                    else
                    {
                        value_point = "";
                    }
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    if (bool_counter > 100)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "GetPoint - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                    bool_counter++;
                }
            }

            return value_point;
        }


        /// <summary>
        /// Asks the user to pick an entity and returns its block name, or an empty string when
        /// nothing was returned.
        /// </summary>
        public string GetBlockName()
        {
            bool exit_bool = false;
            int bool_counter = 0;
            object objBlock = null;
            string value_blockname = "";

            while (!exit_bool)
            {
                try
                {
                    objAcDoc = objAcApp.ActiveDocument;

                    // GetEntity waits for the user to click in the drawing. The pick point is not
                    // used.
                    objAcDoc.Utility.GetEntity(out objBlock, out var pickPoints, "Select a block");

                    if (objBlock != null)
                    {
                       // An entity that is not a block reference makes this cast throw, and the
                       // catch below counts that as a failed try.
                       var blockReference = (AcadBlockReference)objBlock;
                       value_blockname = blockReference.Name;
                    }
                    else
                    {
                        value_blockname = "";
                    }
                    exit_bool = true;
                }
                catch (System.Exception e)
                {
                    // A much shorter limit than elsewhere: checked before incrementing, it stops
                    // after 7 failed tries, so the user is not prompted again and again.
                    if (bool_counter > 5)
                    {
                        exit_bool = true;
                    }
                    else
                    {
                        exit_bool = false;
                    }
                    if (e.Message.Contains("SERVERCALL_RETRYLATER"))
                    {
                        last_error = "Busy";
                        last_error_message = e.Message;
                    }
                    else
                    {
                        last_error = "Unknown";
                        last_error_message = "GetPoint - " + e.Message;
                    }
                    System.Threading.Thread.Sleep(100);
                    bool_counter++;
                }
            }

            return value_blockname;
        }

        #endregion


        #endregion
        #endregion

        #region Funktionen
        #endregion

    }
}
