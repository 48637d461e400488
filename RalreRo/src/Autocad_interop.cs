/*
 * Drives AutoCAD from a BackgroundWorker. A command string such as "Block_Write-Task1" is parsed
 * in DoWork, and a dash-separated result string is handed to RunWorkerCompleted, which raises
 * program command events on the UI dispatcher. APIReadyCheck picks one version-specific interop
 * object (2015–2023) and stores it in i_bgw_acad, either from a running AutoCAD or by starting
 * one; the file and script calls go through that object. Each run first reads its parameters from
 * the registry, and reads file lists and script options from session-named files in the temp
 * directory. On a busy result the worker returns "Busy-" plus its argument so the caller can
 * resend it as "Retry-…" and resume from the file where it stopped.
 */
using CaIAcad;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using System.Timers;
using Ralrero.Work.Script;

namespace Ralrero {
  /// <summary>
  /// Owns the AutoCAD connection, the worker thread that uses it and the interactive Tool_ helpers,
  /// which run on the caller's thread.
  /// </summary>
  public class Autocad_interop {

    /// <summary>
    /// Brings a window to the foreground from its handle; used with the AutoCAD main window handle.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern void SwitchToThisWindow(IntPtr hWnd);

    /// <summary>
    /// The interop object for the AutoCAD instance in use, set by LookforOpenAutoCAD or
    /// TryStartAutoCAD; null until one succeeds. The Tool_ getters and AutoCad_Visible check it for
    /// null before use.
    /// </summary>
    public CaIAcad.IAcad i_bgw_acad;
    /// <summary>
    /// One interop object per supported version, created together by New_Versions on the first
    /// DoWork and null before it.
    /// </summary>
    public Acad2023.Autocad_interop_2023 bgw_acad_2023;
    public Acad2022.Autocad_interop_2022 bgw_acad_2022;
    public Acad2021.Autocad_interop_2021 bgw_acad_2021;
    public Acad2020.Autocad_interop_2020 bgw_acad_2020;
    public Acad2019.Autocad_interop_2019 bgw_acad_2019;
    public Acad2018.Autocad_interop_2018 bgw_acad_2018;
    public Acad2017.Autocad_interop_2017 bgw_acad_2017;
    public Acad2016.Autocad_interop_2016 bgw_acad_2016;
    public Acad2015.Autocad_interop_2015 bgw_acad_2015;
    /// <summary>
    /// One-shot timer (AutoReset false) shared by all instances; each constructor replaces it, and
    /// Set_timmer starts it.
    /// </summary>
    static System.Timers.Timer workTimer;


    /// <summary>
    /// Runs all AutoCAD work off the UI thread; it reports progress and supports cancellation.
    /// </summary>
    private System.ComponentModel.BackgroundWorker pr_backgroundWorkerAutocad;

    /// <summary>
    /// Registry key that Import_Work_Info reads the work parameters from, and that holds the plugin
    /// handshake flag.
    /// </summary>
    public const string C_REG_DIR_ROT = @"HKEY_CURRENT_USER\Software\CalveTia\Ralrero";
    /// <summary>
    /// Value name of the flag that APIReadyCheck clears to "False" and then expects the plugin to
    /// set to "True".
    /// </summary>
    public const string C_REG_VAR_AUTOCAD_READY = @"autocad_ready";
    /// <summary>
    /// Null until the first DoWork and "Skipp" after it, so the interop objects and the logger are
    /// created only once per instance.
    /// </summary>
    string bgw_IsFirstTime;
    bool bgw_pluggin_loaded;
    /// <summary>
    /// Version string of the instance i_bgw_acad points at, or "" when none has been found yet or
    /// the default version changed.
    /// </summary>
    string bgw_lastfound;
    string bgw_work_session_id;
    string bgw_temp_dir;
    List<string> bgw_file_list;
    string bgw_autocad_default_version;
    /// <summary>
    /// Fallback search order, oldest version first, used when the default version can be neither
    /// found nor started.
    /// </summary>
    string[] bgw_version_list;
    /// <summary>
    /// True means AutoCAD is shown; it is the inverse of the registry value autocad_run_background.
    /// </summary>
    bool bgw_autoCad_visible;
    /// <summary>
    /// Key/value pairs read from the script options file; Run_Script looks up "option",
    /// "sub_option" and "sub_option_text".
    /// </summary>
    Dictionary<string, string> script_options = new Dictionary<string, string>();
    // 0=Run in Active_Sheet   1=Run in ALL_Sheets    2=Run in The_Work_Sheet   3=Run in ALL_Sheets_and_Model   4=Run in the Sheet constains XXXX  
    // Sub_Option=0=Run in the Sheet constains XXXX   Sub_Option=1=Run in the Sheet NOT constains XXXX   Sub_Option_Text=XXXX

    Work_Logger bgw_work_logger;
    /// <summary>
    /// One-based position in the file list at which the last run stopped as busy, or 0 when
    /// APIReadyCheck reported busy; a Retry run skips the files before it.
    /// </summary>
    public int retry_counter;

    /// <summary>
    /// Wires the worker's three handlers and the timer; the interop objects are created later by
    /// the first DoWork, not here.
    /// </summary>
    public Autocad_interop() {
      pr_backgroundWorkerAutocad = new BackgroundWorker();
      pr_backgroundWorkerAutocad.WorkerReportsProgress = true;
      pr_backgroundWorkerAutocad.ProgressChanged += backgroundWorkerAutocad_ProgressChanged;
      pr_backgroundWorkerAutocad.WorkerSupportsCancellation = true;
      pr_backgroundWorkerAutocad.DoWork += backgroundWorkerAutocad_DoWork;
      pr_backgroundWorkerAutocad.RunWorkerCompleted += backgroundWorkerAutocad_RunWorkerCompleted;

      workTimer = new System.Timers.Timer();
      workTimer.Elapsed += OnTimedEvent;
      workTimer.AutoReset = false;
    }

    /// <summary>
    /// Interval is in milliseconds; with AutoReset false the timer fires once per call.
    /// </summary>
    private void Set_timmer(double time) {
      workTimer.Interval = time;
      workTimer.Start();
    }

    //---------------
    // Tools

    public string Tool_GetPoint(string file) {
      // Opens the file and lets the user pick a point, shown in a confirmation dialog. "Try again"
      // picks again, and Cancel or an empty dialog result returns "". Any other dialog result also
      // leaves loop false and picks again. Returns "" at once when no instance is connected.
      string point = "";
      bool loop = false;
      if (i_bgw_acad != null) {
        i_bgw_acad.OpenFile(file);
        while (!loop) {
          point = i_bgw_acad.GetPoint("RalreRo - Get Point on screen: ");
          Window_Import_Data window = new Window_Import_Data { Data_Label = { Content = point } };
          window.ShowDialog();
          switch (window.dlg_Result) {
            case "Button_Yes": loop = true; break;
            case "Button_Try_Again": loop = false; break;
            case "Button_Cancel": loop = true; point = ""; break;
            case "": loop = true; point = ""; break;
          }
        }
      }
      return point;
    }
    /// <summary>
    /// Same confirm loop as Tool_GetPoint, but with two picked points that are shown on two lines
    /// in the dialog.
    /// </summary>
    public string Tool_GetBox(string file) {
      string point1 = "";
      string point2 = "";
      bool loop = false;
      if (i_bgw_acad != null) {
        i_bgw_acad.OpenFile(file);
        while (!loop) {
          point1 = i_bgw_acad.GetPoint("RalreRo - Get first Point on screen: ");
          point2 = i_bgw_acad.GetPoint("RalreRo - Get second Point on screen: ");
          Window_Import_Data window = new Window_Import_Data { Data_Label = { Content = point1 + Environment.NewLine + point2 } };
          window.ShowDialog();
          switch (window.dlg_Result) {
            case "Button_Yes": loop = true; break;
            case "Button_Try_Again": loop = false; break;
            case "Button_Cancel": loop = true; point1 = ""; point2 = ""; break;
            case "": loop = true; point1 = ""; point2 = ""; break;
          }
        }
      }
      // The two points are joined by one space, e.g. "1,2,0" and "5,6,0" give "1,2,0 5,6,0"; a
      // cancelled or empty first point gives "".
      if (point1 != "") {
        return point1 + " " + point2;
      } else {
        return "";
      }
    }
    /// <summary>
    /// Same confirm loop as Tool_GetPoint, with a block name picked through the interop object in
    /// place of a point.
    /// </summary>
    public string Tool_GetBlockName(string file) {
      string blockname = "";
      bool loop = false;
      if (i_bgw_acad != null) {
        i_bgw_acad.OpenFile(file);
        while (!loop) {
          blockname = i_bgw_acad.GetBlockName();
          Window_Import_Data window = new Window_Import_Data { Data_Label = { Content = blockname } };
          window.ShowDialog();
          switch (window.dlg_Result) {
            case "Button_Yes": loop = true; break;
            case "Button_Try_Again": loop = false; break;
            case "Button_Cancel": loop = true; blockname = ""; break;
            case "": loop = true; blockname = ""; break;
          }
        }
      }
      return blockname;
    }
    /// <summary>
    /// Returns true whether or not an instance was connected to open the file.
    /// </summary>
    public bool Tool_Open_File(string file) {
      if (i_bgw_acad != null) { i_bgw_acad.OpenFile(file); }
      return true;
    }
    /// <summary>
    /// Returns false when no instance is connected; otherwise returns what the interop object's
    /// CloseFile reports.
    /// </summary>
    public bool Tool_Close_File(string file, bool save) {
      bool sucsess = false;
      if (i_bgw_acad != null) {
        sucsess = i_bgw_acad.CloseFile(file, save);
      }
      return sucsess;
    }
    /// <summary>
    /// Runs one script line on the layouts selected by option, with the same option codes as
    /// Run_Script. An exception restarts the whole switch, so layouts that had already run get the
    /// line again. After three failed attempts the loop ends and false is returned: counter goes
    /// 0→1, 1→2, and on the third failure it is already 2.
    /// </summary>
    public bool Tool_TestScript_Line(string line, string option, string sub_option, string sub_option_text) {
      bool sucsess = false;
      bool loop = false;
      int counter = 0;
      while (!loop) {
        try {
          switch (option) {
            case "0": //0=Run in Active_Sheet
              i_bgw_acad.API_Script_Run(line);
              sucsess = true;
              loop = true;
              break;
            case "1": //1=Run in ALL_Sheets
              foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                // "Model" is the model-space layout name; option 1 skips it and option 2 runs only
                // on it.
                if (layout != "Model") {
                  i_bgw_acad.API_Change_Layout(layout);
                  i_bgw_acad.API_Script_Run(line);
                }
              }
              sucsess = true;
              loop = true;
              break;
            case "2": //2=Run in The_Work_Sheet
              foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                if (layout == "Model") {
                  i_bgw_acad.API_Change_Layout(layout);
                  i_bgw_acad.API_Script_Run(line);
                }
              }
              sucsess = true;
              loop = true;
              break;
            case "3": //3=Run in ALL_Sheets_and_Model
              foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                i_bgw_acad.API_Change_Layout(layout);
                i_bgw_acad.API_Script_Run(line);
              }
              sucsess = true;
              loop = true;
              break;
            case "4": //4=Run in the Sheet constains XXXX
              foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                // Example: with sub_option_text "A1", sub_option "0" selects layouts whose name
                // contains "A1" and "1" selects the rest; Contains is case-sensitive.
                if ((layout.Contains(sub_option_text) && sub_option == "0") || (!layout.Contains(sub_option_text) && sub_option == "1")) {
                  i_bgw_acad.API_Change_Layout(layout);
                  i_bgw_acad.API_Script_Run(line);
                }
              }
              sucsess = true;
              loop = true;
              break;
          }
        } catch (Exception) {
          if (counter >= 2) {
            loop = true;
          }
          counter++;
        }
      }
      return sucsess;
    }

    /// <summary>
    /// Any failure, including no connected instance, is swallowed, so the call has no effect when
    /// AutoCAD is not reachable.
    /// </summary>
    public void Switch_to_AutoCAD_Window() {
      try {
        long hwnd;
        // The handle arrives as a long and is wrapped in an IntPtr for the native call.
        hwnd = i_bgw_acad.Get_AutoCAD_HWND();
        IntPtr ptrHwnd = new IntPtr(hwnd);
        SwitchToThisWindow(ptrHwnd);
      } catch (Exception) {
      }
    }
    /// <summary>
    /// Returns true unconditionally; the real check is IsAutoCADReady.
    /// </summary>
    public bool IsAutocad_Ready() {
      return true;
    }

    //---------------

    public void SendComandsToBackgroundWorker(string command) {
      // "Canceling" and "Stop" are control words; every other string is a work command passed as
      // the worker argument.
      switch (command) {
        case "Canceling":
          if (pr_backgroundWorkerAutocad.IsBusy) {
            if (pr_backgroundWorkerAutocad.WorkerSupportsCancellation) {
              pr_backgroundWorkerAutocad.CancelAsync();
            }
          } else {
            // When no work is running there is nothing to cancel, so the cancelled event is raised
            // here, and the caller still gets the same answer as after a real cancel.
            ProgramManager.This.RaiseCommandEvent("Work_Event_WorkCancelled");
          }
          break;

        case "Stop":
          break;
        default:
          // Settings are written through pt_RegIO before the worker starts, and DoWork reads its
          // parameters from the registry.
          Uppdate_Settings();
          if (pr_backgroundWorkerAutocad.IsBusy != true) {
            pr_backgroundWorkerAutocad.RunWorkerAsync(command);
          } else {
            // A command that arrives while the worker is running is dropped after this message; it
            // is not queued.
            MessageBox.Show("Error: BackgroundWorker Is Busy!");
          }
          break;
      }
    }
    void Uppdate_Settings() {
      ProgramManager.This.pt_RegIO.Update_Autocad_Default_Version(ProgramManager.This.Program_Settings.Get_Setting("User_Autocad_Default_Version"));
      ProgramManager.This.pt_RegIO.Update_Autocad_Run_Background(ProgramManager.This.Program_Settings.Get_Setting("User_Autocad_Run_Background"));
      ProgramManager.This.pt_RegIO.Update_Temp_Directory(ProgramManager.This.Program_Settings.Get_Setting("Program_Directory_Temp"));
      // Gives the plugin directory forward slashes and a trailing slash, e.g. "C:\Prog\Ralrero"
      // becomes "C:/Prog/Ralrero/".
      string commitedExePath = ProgramManager.This.Program_Settings.Program_Directory + "/";
      commitedExePath = commitedExePath.Replace('\\', '/');
      ProgramManager.This.pt_RegIO.Update_Autocad_PluginDir(commitedExePath);
    }

    /// <summary>
    /// No SynchronizingObject is set on the timer, so this runs on a thread-pool thread, not the UI
    /// thread.
    /// </summary>
    private static void OnTimedEvent(Object source, ElapsedEventArgs e) {
      ProgramManager.This.RaiseCommandEvent("Work_Event_WorkBusy");
    }
    /// <summary>
    /// Returns "good", "busy", "error_plugin" or "error". The search order is the default version
    /// running, then starting the default version, then any listed version running, then starting
    /// any listed version. Example: if default "2022" is not running and will not start but 2019 is
    /// running, 2019 is used; on the next call "2022" differs from "2019", so the search and the
    /// plugin handshake run again every time.
    /// </summary>
    string APIReadyCheck() {
      string temp = "";
      bool lookfor_and_run = false;
      // A changed default version forgets the current instance and plugin state, so the search
      // starts over.
      if (bgw_autocad_default_version != bgw_lastfound) {
        bgw_lastfound = "";
        bgw_pluggin_loaded = false;
      }
      if (bgw_lastfound == "") {
        if (LookforOpenAutoCAD(new string[] { bgw_autocad_default_version })) {
          lookfor_and_run = true;
        } else if (TryStartAutoCAD(new string[] { bgw_autocad_default_version })) {
          lookfor_and_run = true;
        } else if (LookforOpenAutoCAD(bgw_version_list)) {
          lookfor_and_run = true;
        } else if (TryStartAutoCAD(bgw_version_list)) {
          lookfor_and_run = true;
        }
      } else {
        lookfor_and_run = true;
      }
      if (lookfor_and_run) {
        if (IsAutoCADReady()) {

          // Once the handshake has succeeded for this instance, later checks skip it.
          if (bgw_pluggin_loaded) {
            temp = "good";
          } else {
            // Plugin handshake. The flag is cleared first, so that only a "True" written during
            // this load is counted. The plugin is loaded, and then the Ralrero_RC command is sent,
            // which is expected to set the flag. The sleeps give the application time to act
            // before the next step.
            Registry.SetValue(C_REG_DIR_ROT, C_REG_VAR_AUTOCAD_READY, "False");
            Thread.Sleep(100);
            SendThroughAPI("LoadPlugin", "");
            Thread.Sleep(1000);
            SendThroughAPI("SendCommande", "Ralrero_RC ");
            Thread.Sleep(100);
            // Only "True" counts; any other value leaves the plugin marked as not loaded, so the
            // next check repeats the handshake.
            if (Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_AUTOCAD_READY, "").ToString() == "True") {
              bgw_pluggin_loaded = true;
              temp = "good";
            } else {
              bgw_pluggin_loaded = false;
              temp = "error_plugin";
            }
          }
        } else {
          temp = "busy";
        }
      } else {
        temp = "error";
      }
      return temp;
    }
    /// <summary>
    /// Takes the first version in v_list whose interop object finds a running instance, records it
    /// in bgw_lastfound and i_bgw_acad, and ignores later entries and unknown strings. Visibility
    /// is applied first, to whichever instance i_bgw_acad held before.
    /// </summary>
    bool LookforOpenAutoCAD(string[] v_list) {
      bool found = false;
      AutoCad_Visible = bgw_autoCad_visible;
      foreach (string version in v_list) {
        if (!found) {
          switch (version) {
            case "2015":
              if (bgw_acad_2015.FindActivAutocad()) {
                bgw_lastfound = "2015";
                found = true;
                i_bgw_acad = bgw_acad_2015;
              }
              break;
            case "2016":
              if (bgw_acad_2016.FindActivAutocad()) {
                bgw_lastfound = "2016";
                found = true;
                i_bgw_acad = bgw_acad_2016;
              }
              break;
            case "2017":
              if (bgw_acad_2017.FindActivAutocad()) {
                bgw_lastfound = "2017";
                found = true;
                i_bgw_acad = bgw_acad_2017;
              }
              break;
            case "2018":
              if (bgw_acad_2018.FindActivAutocad()) {
                bgw_lastfound = "2018";
                found = true;
                i_bgw_acad = bgw_acad_2018;
              }
              break;
            case "2019":
              if (bgw_acad_2019.FindActivAutocad()) {
                bgw_lastfound = "2019";
                found = true;
                i_bgw_acad = bgw_acad_2019;
              }
              break;
            case "2020":
              if (bgw_acad_2020.FindActivAutocad()) {
                bgw_lastfound = "2020";
                found = true;
                i_bgw_acad = bgw_acad_2020;
              }
              break;
            case "2021":
              if (bgw_acad_2021.FindActivAutocad()) {
                bgw_lastfound = "2021";
                found = true;
                i_bgw_acad = bgw_acad_2021;
              }
              break;
            case "2022":
              if (bgw_acad_2022.FindActivAutocad()) {
                bgw_lastfound = "2022";
                found = true;
                i_bgw_acad = bgw_acad_2022;
              }
              break;
            case "2023":
              if (bgw_acad_2023.FindActivAutocad()) {
                bgw_lastfound = "2023";
                found = true;
                i_bgw_acad = bgw_acad_2023;
              }
              break;
          }
        }
      }
      return found;
    }

    /// <summary>
    /// Returns the configured default version, which can differ from the version actually
    /// connected.
    /// </summary>
    public string Get_AutoCAD_Version() {
      return bgw_autocad_default_version;
    }

    /// <summary>
    /// Same selection as LookforOpenAutoCAD, but it tries to start each version in turn and keeps
    /// the first that starts.
    /// </summary>
    bool TryStartAutoCAD(string[] v_list) {
      AutoCad_Visible = bgw_autoCad_visible;
      bool found = false;
      foreach (string version in v_list) {
        if (!found) {
          switch (version) {
            case "2015":
              if (bgw_acad_2015.StartAutocad("2015")) {
                bgw_lastfound = "2015";
                found = true;
                i_bgw_acad = bgw_acad_2015;
              }
              break;
            case "2016":
              if (bgw_acad_2016.StartAutocad("2016")) {
                bgw_lastfound = "2016";
                found = true;
                i_bgw_acad = bgw_acad_2016;
              }
              break;
            case "2017":
              if (bgw_acad_2017.StartAutocad("2017")) {
                bgw_lastfound = "2017";
                found = true;
                i_bgw_acad = bgw_acad_2017;
              }
              break;
            case "2018":
              if (bgw_acad_2018.StartAutocad("2018")) {
                bgw_lastfound = "2018";
                found = true;
                i_bgw_acad = bgw_acad_2018;
              }
              break;
            case "2019":
              if (bgw_acad_2019.StartAutocad("2019")) {
                bgw_lastfound = "2019";
                found = true;
                i_bgw_acad = bgw_acad_2019;
              }
              break;
            case "2020":
              if (bgw_acad_2020.StartAutocad("2020")) {
                bgw_lastfound = "2020";
                found = true;
                i_bgw_acad = bgw_acad_2020;
              }
              break;
            case "2021":
              if (bgw_acad_2021.StartAutocad("2021")) {
                bgw_lastfound = "2021";
                found = true;
                i_bgw_acad = bgw_acad_2021;
              }
              break;
            case "2022":
              if (bgw_acad_2022.StartAutocad("2022")) {
                bgw_lastfound = "2022";
                found = true;
                i_bgw_acad = bgw_acad_2022;
              }
              break;
            case "2023":
              if (bgw_acad_2023.StartAutocad("2023")) {
                bgw_lastfound = "2023";
                found = true;
                i_bgw_acad = bgw_acad_2023;
              }
              break;
          }
        }
      }
      return found;
    }
    /// <summary>
    /// Reapplies the visibility setting, then asks the connected instance whether it can take
    /// commands; i_bgw_acad must be set.
    /// </summary>
    public bool IsAutoCADReady() {
      AutoCad_Visible = bgw_autoCad_visible;
      return i_bgw_acad.IsAutocadReady();
    }
    /// <summary>
    /// Every plugin command goes through the connected instance as a main command plus an optional
    /// argument.
    /// </summary>
    void SendThroughAPI(string main_command, string sub_command) {
      i_bgw_acad.Command(main_command, sub_command);
    }
    /// <summary>
    /// Reloads the work parameters on every DoWork, so registry changes made between runs take
    /// effect. If the key is missing, GetValue returns null and ToString throws, which DoWork turns
    /// into an "Error-" result.
    /// </summary>
    void Import_Work_Info() {
      bgw_version_list = new string[9] { "2015", "2016", "2017", "2018", "2019", "2020", "2021", "2022", "2023" };
      bgw_temp_dir = Registry.GetValue(C_REG_DIR_ROT, "temp_directory", "").ToString();
      bgw_work_session_id = Registry.GetValue(C_REG_DIR_ROT, "work_session_id", "").ToString();
      bgw_autocad_default_version = Registry.GetValue(C_REG_DIR_ROT, "autocad_default_version", "").ToString();
      // Only "true", in any letter case, hides AutoCAD; empty or any other value keeps it visible.
      if (Registry.GetValue(C_REG_DIR_ROT, "autocad_run_background", "").ToString().ToLower() == "true") {
        bgw_autoCad_visible = false;
      } else { bgw_autoCad_visible = true; }


    }
    /// <summary>
    /// Expects "[FILELIST]", then "{", then one path per line, then "}". A file that does not start
    /// this way gives an empty list. The path is bgw_temp_dir plus the name with no separator
    /// added, so the temp directory must end with one.
    /// </summary>
    void Import_FileList() {
      // Example: session id "17" gives "work_list-17.dat".
      string temp_comande_fil_name = "work_list-#.dat".Replace("#", bgw_work_session_id);
      string line;
      bgw_file_list = new List<string>();
      StreamReader file = new StreamReader(bgw_temp_dir + temp_comande_fil_name);
      line = file.ReadLine();
      if (line == "[FILELIST]") {
        if (file.ReadLine() == "{") {
          while (line != "}") {
            line = file.ReadLine();
            if (line != "}") {
              bgw_file_list.Add(line);
            }
          }
        }
      }
      file.Close();
    }
    /// <summary>
    /// Expects "[SCRIPT OPTIONS]" and then key:value lines. Lines without a colon are skipped, and
    /// a repeated key makes Add throw.
    /// </summary>
    void Import_Script_Options() {
      string temp_comande_fil_name = "script_options-#.dat".Replace("#", bgw_work_session_id);
      string line;
      script_options.Clear();
      StreamReader file = new StreamReader(bgw_temp_dir + temp_comande_fil_name);
      line = file.ReadLine();
      if (line == "[SCRIPT OPTIONS]") {
        while ((line = file.ReadLine()) != null) {
          // Only the text between the first and second colon is kept, e.g. "sub_option_text:A:B"
          // stores "A".
          string[] tempsplit = line.Split(':');
          if (tempsplit.Length >= 2) {
            script_options.Add(tempsplit[0], tempsplit[1]);
          }
        }
      }
      file.Close();
    }
    /// <summary>
    /// Writes a one-file work list in the same bracketed format that Import_FileList reads, then
    /// asks the plugin to run BlockWrite on it. True only means the command was sent; any exception
    /// returns false, and DoWork treats false as busy.
    /// </summary>
    bool AutoCAD_Block_Write(string file) {
      bool return_value;
      try {
        string temp_comande_fil_name = "work_file-#.dat".Replace("#", bgw_work_session_id);
        StreamWriter file_writer = new StreamWriter(bgw_temp_dir + temp_comande_fil_name, false);
        file_writer.WriteLine("[FILELIST]");
        file_writer.WriteLine("{");
        file_writer.WriteLine(file);
        file_writer.WriteLine("}");
        file_writer.Close();
        SendThroughAPI("BlockWrite", "");
        return_value = true;
      } catch (Exception) {
        return_value = false;
      }
      return return_value;
    }
    /// <summary>
    /// Same hand-off as AutoCAD_Block_Write, but the plugin command is BlockRead.
    /// </summary>
    bool AutoCAD_Block_Read(string file) {
      bool return_value;
      try {
        string temp_comande_fil_name = "work_file-#.dat".Replace("#", bgw_work_session_id);
        StreamWriter file_writer = new StreamWriter(bgw_temp_dir + temp_comande_fil_name, false);
        file_writer.WriteLine("[FILELIST]");
        file_writer.WriteLine("{");
        file_writer.WriteLine(file);
        file_writer.WriteLine("}");
        file_writer.Close();
        SendThroughAPI("BlockRead", "");
        return_value = true;
      } catch (Exception) {
        return_value = false;
      }
      return return_value;
    }
    /// <summary>
    /// Same hand-off as AutoCAD_Block_Write, but the plugin command is LayerData.
    /// </summary>
    bool AutoCAD_LayerData_Read(string file) {
      bool return_value;
      try {
        string temp_comande_fil_name = "work_file-#.dat".Replace("#", bgw_work_session_id);
        StreamWriter file_writer = new StreamWriter(bgw_temp_dir + temp_comande_fil_name, false);
        file_writer.WriteLine("[FILELIST]");
        file_writer.WriteLine("{");
        file_writer.WriteLine(file);
        file_writer.WriteLine("}");
        file_writer.Close();
        SendThroughAPI("LayerData", "");
        return_value = true;
      } catch (Exception) {
        return_value = false;
      }
      return return_value;
    }
    /// <summary>
    /// Same hand-off as AutoCAD_Block_Write, but the plugin command is XrefData.
    /// </summary>
    bool AutoCAD_XrefData_Read(string file) {
      bool return_value;
      try {
        string temp_comande_fil_name = "work_file-#.dat".Replace("#", bgw_work_session_id);
        StreamWriter file_writer = new StreamWriter(bgw_temp_dir + temp_comande_fil_name, false);
        file_writer.WriteLine("[FILELIST]");
        file_writer.WriteLine("{");
        file_writer.WriteLine(file);
        file_writer.WriteLine("}");
        file_writer.Close();
        SendThroughAPI("XrefData", "");
        return_value = true;
      } catch (Exception) {
        return_value = false;
      }
      return return_value;
    }
    /// <summary>
    /// Opens one drawing, checks that it can be written, runs the session's .scr file on the
    /// layouts chosen by the script options, then saves and closes it. Returns "Good", "Busy",
    /// "ReadOnly", "Error" or "", and DoWork reports every result except Good and Busy as an error.
    /// </summary>
    string Run_Script(string file) {
      bool work_sucsess = false;
      bool loop = false;
      bool loop2 = false;
      int counter = 0;
      string return_value = "";
      // Options are reloaded for every file, so all files of a run use whatever the options file
      // holds when each file starts.
      Import_Script_Options();
      string temp_comande_fil_name = "script-#.scr".Replace("#", bgw_work_session_id);
      string scriptpath = bgw_temp_dir + temp_comande_fil_name;

      while (!loop) {
        loop2 = false;
        if (bgw_lastfound != "") {
          // Opens a template document when none is open before opening the target drawing.
          i_bgw_acad.Open_Template_If_There_Is_No_Doc();

          bgw_work_logger.Write_File_Open(file); work_sucsess = i_bgw_acad.API_Open_file(file);

          if (work_sucsess) {
            // True here means the drawing can be written; false leads to the ReadOnly or error
            // branch below.
            work_sucsess = i_bgw_acad.API_File_ReadOnly();
            if (work_sucsess == true) {
              //------- start work ------
              try {
                // A missing "option" key throws, and the catch below logs it and stops without
                // retrying.
                switch (script_options["option"]) {
                  case "0": //0=Run in Active_Sheet
                    i_bgw_acad.API_Script_Run(scriptpath);
                    work_sucsess = true;
                    break;
                  case "1": //1=Run in ALL_Sheets
                    foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                      if (layout != "Model") {
                        i_bgw_acad.API_Change_Layout(layout);
                        i_bgw_acad.API_Script_Run(scriptpath);
                      }
                    }
                    work_sucsess = true;
                    break;
                  case "2": //2=Run in The_Work_Sheet
                    foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                      if (layout == "Model") {
                        i_bgw_acad.API_Change_Layout(layout);
                        i_bgw_acad.API_Script_Run(scriptpath);
                      }
                    }
                    work_sucsess = true;
                    break;
                  case "3": //3=Run in ALL_Sheets_and_Model
                    foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                      i_bgw_acad.API_Change_Layout(layout);
                      i_bgw_acad.API_Script_Run(scriptpath);
                    }
                    work_sucsess = true;
                    break;
                  case "4": //4=Run in the Sheet constains XXXX
                    foreach (string layout in i_bgw_acad.API_Get_Layouts()) {
                      if ((layout.Contains(script_options["sub_option_text"]) && script_options["sub_option"] == "0") || (!layout.Contains(script_options["sub_option_text"]) && script_options["sub_option"] == "1")) {
                        i_bgw_acad.API_Change_Layout(layout);
                        i_bgw_acad.API_Script_Run(scriptpath);
                      }
                    }
                    work_sucsess = true;
                    break;

                }
              } catch (Exception e) {
                work_sucsess = false;
                // A COM call rejected with SERVERCALL_RETRYLATER repeats the whole open/run cycle.
                // The first rejection sets counter to 1 and loops again; the second sets it to 2
                // and ends, and the empty return value is then reported as an error.
                if (e.Message.Contains("SERVERCALL_RETRYLATER")) {
                  loop2 = true;
                  counter++;
                } else {
                  bgw_work_logger.Write_Error(e.Message);
                  loop = true;
                }
              }
              //------- end work --------
            } else {
              if (i_bgw_acad.Last_Error == "ReadOnly") {
                return_value = "ReadOnly"; bgw_work_logger.Write_Error("Can't save file read only!");
              } else {
                bgw_work_logger.Write_Error(i_bgw_acad.Last_Error); return_value = "Error";
              }
              loop = true;
            }
          } else {
            loop = true;
            switch (i_bgw_acad.Last_Error) {
              case "Busy":
                return_value = "Busy";
                break;
              case "Unknown":
                bgw_work_logger.Write_Error("Can't open file!" + i_bgw_acad.Last_Error_Message);
                return_value = "Error";
                break;
              default:
                bgw_work_logger.Write_Error("Can't open file!");
                return_value = "Error";
                break;
            }
          }
          // On success the result becomes the save outcome, so a failed save leaves return_value
          // unset and the file counts as an error.
          if (work_sucsess) {
            loop = true;
            work_sucsess = i_bgw_acad.API_Save_Close_file(true);
            if (work_sucsess) {
              bgw_work_logger.Write_File_Close("True");
            } else {
              bgw_work_logger.Write_Error("Can't close file!");
            }
          } else {
            // A failed file is closed without saving before any retry, so the next attempt reopens
            // it unchanged.
            i_bgw_acad.API_Save_Close_file(false);
            bgw_work_logger.Write_File_Close("True");
          }
          if (loop2 == true && counter >= 2) {
            loop = true;
          }
        }
      }
      if (work_sucsess) {
        return_value = "Good";
      }
      return return_value;
    }

    /// <summary>
    /// The value is stored even with no instance connected, so the next search and readiness check
    /// apply it.
    /// </summary>
    public bool AutoCad_Visible {
      get { return bgw_autoCad_visible; }
      set {
        if (i_bgw_acad != null) {
          i_bgw_acad.AutoCAD_Visual = value;
        }
        bgw_autoCad_visible = value;
      }
    }

    /// <summary>
    /// Creates all nine version objects at once; LookforOpenAutoCAD and TryStartAutoCAD dereference
    /// them without null checks.
    /// </summary>
    void New_Versions() {
      bgw_acad_2023 = new Acad2023.Autocad_interop_2023();
      bgw_acad_2022 = new Acad2022.Autocad_interop_2022();
      bgw_acad_2021 = new Acad2021.Autocad_interop_2021();
      bgw_acad_2020 = new Acad2020.Autocad_interop_2020();
      bgw_acad_2019 = new Acad2019.Autocad_interop_2019();
      bgw_acad_2018 = new Acad2018.Autocad_interop_2018();
      bgw_acad_2017 = new Acad2017.Autocad_interop_2017();
      bgw_acad_2016 = new Acad2016.Autocad_interop_2016();
      bgw_acad_2015 = new Acad2015.Autocad_interop_2015();
    }

    /// <summary>
    /// Requests cancellation; the worker stops doing work at its next per-file CancellationPending
    /// check.
    /// </summary>
    void cancelAsyncButton_Click(Object sender, EventArgs e) {
      if (pr_backgroundWorkerAutocad.WorkerSupportsCancellation) { pr_backgroundWorkerAutocad.CancelAsync(); }
    }

    /// <summary>
    /// The argument is "Main_Sub-tree" or "Retry-Main_Sub-tree", e.g. "Block_Write-Task1" gives
    /// command_tree ["Block","Write"] and work_tree "Task1". The result is one of
    /// "Status_Ready-tree", "Status_NotReady-event-message", "Work-tree", "Busy-argument",
    /// "Cancel-…" or "Error-message". A malformed argument throws inside the try and becomes an
    /// "Error-" result.
    /// </summary>
    void backgroundWorkerAutocad_DoWork(object sender, DoWorkEventArgs e) {

      string return_value = "";
      int counter = 0;
      bool busy = false;
      bool retry = false;
      try {
        BackgroundWorker worker = sender as BackgroundWorker;
        Import_Work_Info();
        if (bgw_IsFirstTime == null) {
          bgw_lastfound = "";
          New_Versions();
          bgw_work_logger = new Work_Logger(bgw_temp_dir);
        }
        bgw_IsFirstTime = "Skipp";
        // Applies the freshly read visibility setting to the current instance, if one is
        // connected.
        AutoCad_Visible = bgw_autoCad_visible;
        string[] main_and_sub_commands = ((string)e.Argument).Split('-');
        string[] command_tree;
        string work_tree;
        if (main_and_sub_commands[0] == "Retry") {
          command_tree = main_and_sub_commands[1].Split('_');
          work_tree = main_and_sub_commands[2];
          retry = true;
        } else {
          command_tree = main_and_sub_commands[0].Split('_');
          work_tree = main_and_sub_commands[1];
        }
        //command part
        switch (command_tree[0]) {
          case "APIReadyCheck":
            switch (APIReadyCheck()) {
              case "good":
                return_value = "Status_Ready-" + work_tree;
                break;
              case "error_plugin":
                return_value = "Status_NotReady-Work_Event_WorkFail-The plugin did not load properly!";
                break;
              case "busy":
                busy = true;
                // counter is still 0 here, so a later Retry starts with the first file.
                retry_counter = counter;
                break;
              case "error":
                return_value = "Status_NotReady-Work_Event_WorkFail-AutoCAD is busy or not started correctly!";
                break;
            }
            if (worker.CancellationPending) {
              e.Cancel = true;
            }
            break;
          case "Script":
            Import_FileList();

            bgw_work_logger.Uppdate_Temp_dir(bgw_temp_dir);
            bgw_work_logger.Uppdate_Session_Id(bgw_work_session_id);

            foreach (string file in bgw_file_list) {
              if (busy == false) {
                counter++;
                // Example: retry_counter 3 skips files 1 and 2 and processes file 3 again, because
                // the comparison is >=.
                if (retry == false || (retry == true && counter >= retry_counter)) {
                  // After a cancel the loop keeps running but only sets e.Cancel for each
                  // remaining file; no more work is done.
                  if (worker.CancellationPending) {
                    e.Cancel = true;
                  } else {
                    switch (Run_Script(file)) {
                      case "Good":
                        worker.ReportProgress(counter, file + ";Good");
                        break;
                      case "Busy":
                        // Busy stops the run: the next iteration breaks, and the position is kept
                        // for the Retry command.
                        busy = true;
                        retry_counter = counter;
                        break;
                      // "ReadOnly", "Error" and "" all fall here and are reported per file as
                      // errors.
                      default:
                        worker.ReportProgress(counter, file + ";Error");
                        break;
                    }
                  }
                }
              } else break;
            }
            return_value = "Work-" + work_tree;
            break;
          case "Block":
            Import_FileList();
            switch (command_tree[1]) {
              case "Write":
                foreach (string file in bgw_file_list) {
                  if (busy == false) {
                    counter++;
                    if (retry == false || (retry == true && counter >= retry_counter)) {
                      if (worker.CancellationPending) {
                        e.Cancel = true;
                      } else if (AutoCAD_Block_Write(file)) {
                        worker.ReportProgress(counter, file + ";Good");
                      } else {
                        // A false from the hand-off helper is treated as busy, so the list can be
                        // resumed from this file.
                        busy = true;
                        retry_counter = counter;
                      }
                    }
                  } else break;
                }
                return_value = "Work-" + work_tree;
                break;
              case "Read":
                foreach (string file in bgw_file_list) {
                  if (busy == false) {
                    counter++;
                    if (retry == false || (retry == true && counter >= retry_counter)) {
                      if (worker.CancellationPending) {
                        e.Cancel = true;
                      } else if (AutoCAD_Block_Read(file)) {
                        worker.ReportProgress(counter, file + ";Good");
                      } else {
                        busy = true;
                        retry_counter = counter;
                      }
                    }
                  } else break;
                }
                return_value = "Work-" + work_tree;
                break;
            }
            break;
          case "LayerData":
            Import_FileList();
            foreach (string file in bgw_file_list) {
              if (busy == false) {
                counter++;
                if (retry == false || (retry == true && counter >= retry_counter)) {
                  if (worker.CancellationPending) {
                    e.Cancel = true;
                  } else if (AutoCAD_LayerData_Read(file)) {
                    worker.ReportProgress(counter, file + ";Good");
                  } else {
                    busy = true;
                    retry_counter = counter;
                  }
                }
              } else break;
            }
            return_value = "Work-" + work_tree;
            break;
          case "XrefData":
            Import_FileList();
            foreach (string file in bgw_file_list) {
              if (busy == false) {
                counter++;
                if (retry == false || (retry == true && counter >= retry_counter)) {
                  if (worker.CancellationPending) {
                    e.Cancel = true;
                  } else if (AutoCAD_XrefData_Read(file)) {
                    worker.ReportProgress(counter, file + ";Good");
                  } else {
                    busy = true;
                    retry_counter = counter;
                  }
                }
              } else break;
            }
            return_value = "Work-" + work_tree;
            break;
        }
      } catch (Exception ex) {
        return_value = "Error-" + ex.Message;
      }

      // Busy replaces any other result and echoes the full argument for a resend; cancel is
      // checked last, so it wins over busy.
      if (busy) { return_value = "Busy-" + (string)e.Argument; }
      // With e.Cancel set, RunWorkerCompleted sees Cancelled and returns before it reads Result.
      if (e.Cancel) { return_value = "Cancel-User aborted!"; }
      if (return_value == "") { e.Result = "Error-No Comands!"; } 
      else { e.Result = return_value; }
    }

    void backgroundWorkerAutocad_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      // The "percentage" is the one-based file index, not a percent; UserState carries "path;Good"
      // or "path;Error".
      int prg = e.ProgressPercentage;
      // The event is marshalled onto the WPF dispatcher so that listeners run on the UI thread.
      Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Task_UpdateProgres", prg, e.UserState)));
    }

    /// <summary>
    /// Splits the result on dashes and maps it to a program command event; e.Error is never raised
    /// by the shown DoWork because it catches all exceptions, and a non-null Error raises nothing
    /// here.
    /// </summary>
    void backgroundWorkerAutocad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      if (e.Cancelled == true) { Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkCancelled"))); return; }
      if (e.Error == null) {
        string[] main_and_sub_commands = ((string)e.Result).Split('-');
        string[] command_tree = main_and_sub_commands[0].Split('_');
        string sub_command_tree = main_and_sub_commands[1];
        switch (command_tree[0]) {
          case "Status":
            switch (command_tree[1]) {
              case "Ready":
                Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent(sub_command_tree)));
                break;
              case "NotReady":
                // Example: "Status_NotReady-Work_Event_WorkFail-AutoCAD is busy…" raises
                // Work_Event_WorkFail with the message text.
                Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent(sub_command_tree, main_and_sub_commands[2])));
                break;
            }
            break;
          case "Work":
            Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent(sub_command_tree)));
            break;
          case "Cancel":
            Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkCancelled")));
            break;
          case "Error":
            // Only the text up to the next dash is passed, so a message containing "-" arrives cut
            // short.
            Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkError", "Error", sub_command_tree)));
            break;
          case "Busy":
            // "Busy-Retry-Script-Task1" gives "Script-Task1", so the Retry prefix is dropped and
            // the caller can add it again on resend.
            if (main_and_sub_commands[1] == "Retry") {
              Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkBusy", main_and_sub_commands[2] + "-" + main_and_sub_commands[3])));
            } else {
              Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkBusy", main_and_sub_commands[1] + "-" + main_and_sub_commands[2])));
            }
            break;
          default:
            Application.Current.Dispatcher.Invoke((Action)(() => ProgramManager.This.RaiseCommandEvent("Work_Event_WorkError", "Error", sub_command_tree)));
            break;
        }
      }
    }


  }








}
