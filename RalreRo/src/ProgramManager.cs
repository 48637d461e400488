/*
 * Acts as the hub of a WPF front end that drives AutoCAD batch work. UI code and background
 * callbacks raise string-keyed message and command events, and the constructor wires both to one
 * handler. That handler splits each key on underscores and switches segment by segment. Events are
 * raised synchronously, so a case that raises another key runs that key to the end before its own
 * next line. Long jobs form a chain: a start case checks the file list, opens a session id and
 * locks the window, then queues a ready check with AutoCad_API that carries the key of the
 * follow-up case. The chain ends in Work_Event_WorkCompleted, which unlocks according to
 * work_type; the static This, project and the status fields carry state between steps.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System;
using System.Threading.Tasks;

namespace Ralrero
{
    public class ProgramManager
    {
        /// <summary>
        /// Shared instance that many dispatcher cases and helpers reach through This
        /// (This.RaiseCommandEvent, This.project, This.Program_Settings). It starts null, so it
        /// must point at the live instance before any of those paths runs, or the calls throw
        /// NullReferenceException.
        /// </summary>
        public static ProgramManager This = null;

        //COMPONENT 
        public TabControl pt_MainTabControl;
        /// <summary>
        /// Must be set before Initialize, which builds the status bar messenger from it. Without
        /// it, Statusbar_* messages have no messenger to write to.
        /// </summary>
        public StatusBar pt_StatusBar;
        public ListBox pt_ListBoxFiles;
        public Grid pt_MainMiddelGrid;
        /// <summary>
        /// Window whose overlay labels, menu, toolbar, dock panel and storyboard resources the
        /// dispatcher and the lock helpers change directly, so those paths need it assigned first.
        /// </summary>
        public MainWindow pt_MainWindow;
        public StackPanel pt_Right_Panel;
        public StackPanel pt_Left_Panel;

        //CLASS
        public RegistryIO pt_RegIO;
        public Work_Progress pt_Work_Progress;
        public Update pt_update;
        public User_Activity user_activity;
        /// <summary>
        /// Holds Can_Work_StartOne_Executed, which WorkStatusChange sets from the active work's
        /// readiness. It is not created in this class, so it must be assigned before
        /// WorkStatusChange runs.
        /// </summary>
        public CommandParameter parameter;
        /// <summary>
        /// Created in ProgramManager_Load. Initialize, the Project_New and Work_New cases,
        /// New_Work_Session_ID and Start_Test_Script all read it, so Load must run first.
        /// </summary>
        public ProgramSetting Program_Settings;
        /// <summary>
        /// Carries the AutoCAD side: ready checks and jobs are queued as strings through
        /// SendComandsToBackgroundWorker, and the script tools call it directly for points, boxes
        /// and block names.
        /// </summary>
        public Autocad_interop AutoCad_API;
        private OLog pt_olog;
        StreamReader workreader;
        List<string> workprogreslist = new List<string>();
        List<string> workprogreslist_new = new List<string>();
        /// <summary>
        /// Filled from the embedded command list by Script_Load_Resource during
        /// ProgramManager_Load.
        /// </summary>
        public Acad_Command pt_Acad_Command;
        public Acad_Command pt_Acad_SysVar;
        /// <summary>
        /// Created only in MakeChanges StartOne, after the ready check has been queued. The
        /// progress and WorkComplet cases read it, and the progress case checks it for null, so
        /// reports from read jobs started before any StartOne still work.
        /// </summary>
        Work_Status work_status;

        //STATUS
        public event EventHandler<MessageEventArgs> RaiseMessageEventHandler;
        /// <summary>
        /// Both events are subscribed to HandleCustomEvent in the constructor and invoked on the
        /// raising thread, so RaiseCommandEvent calls nested inside a case run depth first, before
        /// the case continues.
        /// </summary>
        public event EventHandler<CommandEventArgs> RaiseCommandEventHandler;
        bool IsBusy;
        /// <summary>
        /// Set true by the WorkStart and PreWorkStart events and back to false by WorkCompleted and
        /// WorkToolDone.
        /// </summary>
        bool IsWorking;
        /// <summary>
        /// Cancel flag. WorkCanceling sets it, StartOne clears it, and RunOne returns early while
        /// it is set, so a cancel during the AutoCAD ready check keeps the write step from
        /// starting.
        /// </summary>
        bool cansel_work;
        /// <summary>
        /// GUID string from New_Work_Session_ID. It names the test script file and stays empty
        /// until the first session starts.
        /// </summary>
        string work_session_id = "";
        /// <summary>
        /// Records which UI lock is in force, one of the two constants below. WorkCompleted,
        /// WorkCanceling, WorkCancelled and WorkToolDone choose their path from it; while it is
        /// still empty none of their cases match, so no unlock runs.
        /// </summary>
        string work_type = "";
        string[] work_type_list = { C_STATUS_PRE_WORK, C_STATUS_WORK };
        /// <summary>
        /// Pre_Work dims and disables the whole dock panel behind the overlay. Work locks only the
        /// menu, toolbar, work tabs and progress button, and leaves the dock panel enabled.
        /// </summary>
        const string C_STATUS_PRE_WORK = "Pre_Work";
        const string C_STATUS_WORK = "Work";
        //Datat
        StatusBarMessenger statusBarMessenger;
        /// <summary>
        /// Current project, null until Project_New runs; Work_New raises that itself when needed.
        /// The FileList, Project update, Task and cancel cases use it without a null check, so it
        /// must exist before they run.
        /// </summary>
        Project project;
        /// <summary>
        /// Reset to zero when a read job or script tool starts, and on each progress report.
        /// </summary>
        int work_retry_count = 0;
        /// <summary>
        /// Numbers new project names, so the first is New_Project1. It advances only when
        /// Project_New actually creates a project.
        /// </summary>
        int projekt_counter = 1;
        /// <summary>
        /// One suffix shared by all work types: after Acad_Block1 the next script work is Script2.
        /// Every recognised type advances it, including the unnumbered Work Progress tab; an
        /// unknown type does not.
        /// </summary>
        int work_counter = 1;

        /// <summary>
        /// Subscribing the one handler to both events here means the Raise methods reach it without
        /// any outside wiring.
        /// </summary>
        public ProgramManager()
        {
            this.RaiseMessageEventHandler += new System.EventHandler<MessageEventArgs>(HandleCustomEvent);
            this.RaiseCommandEventHandler += new System.EventHandler<CommandEventArgs>(HandleCustomEvent);
        }

        #region Initialize

        /// <summary>
        /// Builds the service objects in dependency order. Settings load first because the updater
        /// is given Program_Settings.VERSION; then come the AutoCAD bridge, the log, the activity
        /// counters and the command list from the embedded resource. The result of
        /// ProgramSetting_Load is returned unchanged, and the later steps run whatever it returned.
        /// </summary>
        public bool ProgramManager_Load()
        {
            Program_Settings = new ProgramSetting();
            bool error = Program_Settings.ProgramSetting_Load();
            AutoCad_API = new Autocad_interop();
            pt_update = new Update("http://updates.example/ralrero_info.txt", Program_Settings.VERSION);
            pt_olog = new OLog();
            user_activity = new User_Activity();
            // Puts the activity counters at zero before any Add_Block, Add_Script or other
            // counting call can run.
            user_activity.Create_Zero_Data();

            //Comand text file
            pt_Acad_Command = new Acad_Command("2021");
            // The key selects the manifest resource whose name contains it; see
            // Script_Load_Resource for how a match is chosen.
            Script_Load_Resource("Autocad_Commands_2021", pt_Acad_Command);
            return error;
        }

        /// <summary>
        /// Second start-up step, run after ProgramManager_Load because it uses Program_Settings. A
        /// missing status bar only shows a message box; the rest of start-up goes on, but later
        /// Statusbar messages have no messenger.
        /// </summary>
        public void Initialize()
        {
            bool error = false;
            if (pt_StatusBar != null)
            {
                statusBarMessenger = new StatusBarMessenger(pt_StatusBar);
            }
            else
            {
                error = true;
            }
            if (error) { MessageBox.Show("Initialize Faild!"); }

            // Runs whether or not the status bar check failed.
            Program_Settings.Import_Settings();
        }
        #endregion

        #region Event
        /// <summary>
        /// Single handler behind both events. Each key is split on '_' and each segment selects one
        /// switch level: Work_Command_AcadBlock_StartReadBlock gives Work, Command, AcadBlock,
        /// StartReadBlock. A key with fewer segments than its branch indexes throws
        /// IndexOutOfRangeException, and no segment may contain an underscore itself. Most unknown
        /// segments end in ShowWarrningMessage, given the full key and a segment.
        /// </summary>
        public void HandleCustomEvent(object sender, EventArgs e)
        {
            string e_type = e.GetType().ToString();
            // Both EventArgs classes are nested in ProgramManager, so their full type names are
            // "Ralrero.ProgramManager+MessageEventArgs" and "Ralrero.ProgramManager+CommandEventArgs".
            // Stripping the prefix leaves the bare class name to switch on. Renaming or moving
            // either class breaks this match silently.
            e_type = e_type.Replace("Ralrero.ProgramManager+", "");
            switch (e_type)
            {
                case "MessageEventArgs":
                    {
                        MessageEventArgs a = (MessageEventArgs)e;
                        // Message keys have two levels. For example, Statusbar_UserAlert gives
                        // m[0] Statusbar and m[1] UserAlert, which prints Sub_Message in red.
                        // Message carries the heading and Sub_Message the detail line or status
                        // text.
                        string[] m = a.Message_Typ.Split('_');
                        switch (m[0])
                        {
                            case "Statusbar":
                                {
                                    // An unknown status bar level still prints the text in black
                                    // instead of raising a warning.
                                    switch (m[1])
                                    {
                                        case "UserInfo":
                                            statusBarMessenger.NewMessage(a.Sub_Message, "Black");
                                            break;
                                        case "UserAlert":
                                            statusBarMessenger.NewMessage(a.Sub_Message, "Red");
                                            break;
                                        case "Debug":
                                            statusBarMessenger.NewMessage(a.Sub_Message, "Debug");
                                            break;
                                        default:
                                            statusBarMessenger.NewMessage(a.Sub_Message, "Black");
                                            break;
                                    }
                                    break;
                                }
                            case "Overlay":
                                {
                                    switch (m[1])
                                    {
                                        case "NewMessage":
                                            // NewMessage fills both overlay labels.
                                            // UppdateProgress below overwrites only the lower
                                            // label, so the heading from the last NewMessage
                                            // stays; for example, Reading files sits above file
                                            // 3/12.
                                            pt_MainWindow.WatingLabelMain.Content = a.Message;
                                            pt_MainWindow.WatingLabelSub.Content = a.Sub_Message;
                                            break;

                                        case "UppdateProgress":
                                            pt_MainWindow.WatingLabelSub.Content = a.Message;
                                            break;

                                        // Sets both labels, then shows the overlay and fades it
                                        // straight out, so the message flashes once without a
                                        // cancel button.
                                        case "PopNewMessage":
                                            pt_MainWindow.WatingLabelMain.Content = a.Message;
                                            pt_MainWindow.WatingLabelSub.Content = a.Sub_Message;
                                            Message_ShowOverlay_Pop();
                                            break;

                                        default:
                                            SharedFunctions.ShowWarrningMessage(a.Message, m[1], true);
                                            break;
                                    }
                                    break;
                                }
                            case "Message":
                                {
                                    // An unknown Message level matches nothing and is dropped with
                                    // no warning.
                                    switch (m[1])
                                    {
                                        case "ShowWarrning":
                                            SharedFunctions.ShowWarrningMessage(a.Message, a.Sub_Message, false);
                                            break;
                                    }
                                    break;
                                }
                            default:
                                {
                                    SharedFunctions.ShowWarrningMessage(a.Message, m[0], true);
                                    break;
                                }
                        }
                        break;
                    }
                case "CommandEventArgs":
                    {

                        CommandEventArgs b = (CommandEventArgs)e;
                        // Command keys have up to six segments;
                        // Work_Command_ScriptBatch_Tools_AutoCAD_PointCoord gives c[5] PointCoord.
                        // Command_Data and Command_Pt are untyped, and each case casts them to
                        // what it expects, so a payload of the wrong type throws
                        // InvalidCastException.
                        string[] c = b.Command_Typ.Split('_');
                        switch (c[0])
                        {
                            case "General":
                                {
                                    switch (c[1])
                                    {
                                        case "AlwaysOnTop":
                                            {
                                                // AlwaysOnTop flips the current state, while the
                                                // AlwaysOnTopON and AlwaysOnTopOFF variants set it
                                                // regardless of its current value.
                                                if (pt_MainWindow.Topmost == true)
                                                {
                                                    pt_MainWindow.Topmost = false;
                                                }
                                                else
                                                {
                                                    pt_MainWindow.Topmost = true;
                                                }
                                                break;
                                            }
                                        case "AlwaysOnTopOFF":
                                            {
                                                pt_MainWindow.Topmost = false;
                                                break;
                                            }
                                        case "AlwaysOnTopON":
                                            {
                                                pt_MainWindow.Topmost = true;
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                break;
                                            }

                                    }
                                    break;
                                }
                            case "Debug":
                                {
                                    switch (c[1])
                                    {
                                        case "Convert":
                                            {
                                                // Debug_Convert runs the system variable converter,
                                                // which first asks for an input file.
                                                Convet_File_SysVar();
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                break;
                                            }

                                    }
                                    break;
                                }
                            case "FileList":
                                {
                                    switch (c[1])
                                    {
                                        case "Add":
                                            {
                                                // Only a string[] payload is added. A null payload
                                                // or another type is ignored, but WorkStatusChange
                                                // still runs so the start command reflects the
                                                // current list.
                                                if (b.Command_Data != null)
                                                {
                                                    if (b.Command_Data.GetType() == typeof(string[]))
                                                    {
                                                        this.project.Add_files_to_Activ_Work((string[])b.Command_Data);
                                                    }
                                                }
                                                WorkStatusChange();
                                                break;
                                            }
                                        case "CheckBox":
                                            {
                                                // The payload is cast to string for
                                                // Use_One_file_list, so anything else throws
                                                // InvalidCastException.
                                                this.project.Use_One_file_list((string)b.Command_Data);
                                                WorkStatusChange();
                                                break;
                                            }
                                        case "Remove":
                                            {
                                                this.project.Remove_files_from_Acriv_work();
                                                WorkStatusChange();
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                WorkStatusChange();
                                                break;
                                            }
                                    }
                                    break;
                                }
                            case "Project":
                                {
                                    switch (c[1])
                                    {
                                        case "New":
                                            {
                                                // Only one project exists at a time. A second
                                                // Project_New is ignored, and the counter and title
                                                // stay unchanged.
                                                if (this.project != null) { break; } //There is already a project
                                                this.project = new Project("New_Project" + this.projekt_counter.ToString());
                                                this.projekt_counter += 1;
                                                SetProgramName();

                                                // The setting is lower-cased before comparison, so
                                                // True or TRUE turn on the shared file list for the
                                                // new project; any other value turns it off.
                                                if (Program_Settings.Get_Setting("User_One_FileList").ToLower() == "true")
                                                {
                                                    project.one_Filelist_Status = true;
                                                }
                                                else { project.one_Filelist_Status = false; }
                                                break;
                                            }
                                        case "UppdateActivWork":
                                            {
                                                project.Uppdate_ActivWork();
                                                WorkStatusChange();
                                                break;
                                            }
                                        case "UppdateTabIndex":
                                            {
                                                // Command_Data must be a boxed int tab index. The
                                                // active work is then refreshed through a nested
                                                // UppdateActivWork, which also re-evaluates the
                                                // start command.
                                                project.Uppdate_ActivTabIndex((int)b.Command_Data);
                                                This.RaiseCommandEvent("Project_UppdateActivWork", null, null);
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                break;
                                            }
                                    }
                                    break;
                                }
                            case "Work":
                                {
                                    switch (c[1])
                                    {
                                        case "New":
                                            {
                                                // Work_New_<Type> adds a work tab. t_side stays null
                                                // unless the project is in shared file list mode and
                                                // already has a recorded shared panel side, which is
                                                // then passed to the new work.
                                                Panel_Sides t_side = null;

                                                //if there is no project open then make one
                                                if (project == null)
                                                {
                                                    // Raised synchronously, so project is set by the
                                                    // next line.
                                                    RaiseCommandEvent("Project_New", null, null);
                                                }
                                                pt_MainWindow.Start_Help_StackPanel.Visibility = Visibility.Collapsed;
                                                // With the setting on and no work using the shared
                                                // list yet, the project switches into shared-list
                                                // mode. Once such works exist, the status is left as
                                                // it is.
                                                if (Program_Settings.Get_Setting("User_One_FileList").ToLower() == "true" && this.project.Get_Number_Of_Works_With_OneFilelist() == 0)
                                                {
                                                    this.project.one_Filelist_Status = true;
                                                }
                                                // Reuse needs all three conditions: shared mode, a
                                                // recorded side, and at least one existing shared
                                                // work. The first shared work therefore receives
                                                // null, and its side is recorded after it is added,
                                                // below.
                                                if (this.project.one_Filelist_Status && project.one_Flielist_Panel_Side != null && this.project.Get_Number_Of_Works_With_OneFilelist() > 0)
                                                {
                                                    t_side = (Panel_Sides)this.project.one_Flielist_Panel_Side;
                                                }

                                                // c[2] picks the work type. Xref, WorkProgress and
                                                // Rename take only a name and do not receive the
                                                // side or the shared-list status.
                                                switch (c[2])
                                                {
                                                    case "AcadBlock":
                                                        this.project.Add_Work(new Work_AcadBlock("Acad_Block" + work_counter.ToString(), t_side, this.project.one_Filelist_Status));
                                                        work_counter += 1;
                                                        break;

                                                    case "AcadBlockRev":
                                                        this.project.Add_Work(new Work_AcadBlockRev("Acad_BlockRev" + work_counter.ToString(), t_side, this.project.one_Filelist_Status));
                                                        work_counter += 1;
                                                        break;

                                                    case "ScriptBatch":
                                                        this.project.Add_Work(new Work_ScriptBatch("Script" + work_counter.ToString(), t_side, this.project.one_Filelist_Status));
                                                        work_counter += 1;
                                                        break;

                                                    case "Xref":
                                                        this.project.Add_Work(new Work_Xref("Xref" + work_counter.ToString()));
                                                        work_counter += 1;
                                                        break;

                                                    case "WorkProgress":
                                                        // Raised by StartOne as Work_New_WorkProgress. The
                                                        // tab name has no number, but the counter still
                                                        // advances.
                                                        this.project.Add_Work(new Work_Progress("Work Progress"));
                                                        work_counter += 1;
                                                        break;

                                                    case "LayerData":
                                                        this.project.Add_Work(new Work_LayerData("Layer_Data" + work_counter.ToString(), t_side, this.project.one_Filelist_Status));
                                                        work_counter += 1;
                                                        break;

                                                    case "XrefData":
                                                        this.project.Add_Work(new Work_XrefData("Xref_Data" + work_counter.ToString(), t_side, this.project.one_Filelist_Status));
                                                        work_counter += 1;
                                                        break;

                                                    case "Rename":
                                                        this.project.Add_Work(new Work_Rename("Rename" + work_counter.ToString()));
                                                        work_counter += 1;
                                                        break;

                                                    default:
                                                        {
                                                            SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[2], true);
                                                            break;
                                                        }
                                                }
                                                // When the project holds exactly one shared-list
                                                // work after the add, the active work's file panel
                                                // side is recorded as the shared side. Example: the
                                                // first AcadBlock work records its side, and a later
                                                // ScriptBatch work receives it as t_side.
                                                if (this.project.Get_Number_Of_Works_With_OneFilelist() == 1 && this.project.one_Filelist_Status == true)
                                                {
                                                    this.project.one_Flielist_Panel_Side = this.project.Get_Activ_Side_FilePanel();
                                                }
                                                break;
                                            }
                                        case "MakeChanges":
                                            {
                                                // MakeChanges needs an open project; without one,
                                                // every sub-step here is ignored.
                                                if (project == null) { break; }
                                                switch (c[2])
                                                {
                                                    case "StartOne":
                                                        // StartOne is the first half of a write run. It
                                                        // clears the cancel flag, locks the window for
                                                        // pre-work, shows the waiting overlay and adds a
                                                        // Work Progress tab. It then queues a ready check
                                                        // whose follow-up key is Work_MakeChanges_RunOne,
                                                        // and creates a fresh Work_Status last.
                                                        cansel_work = false;
                                                        This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                        This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD " + this.AutoCad_API.Get_AutoCAD_Version(), "please wait...");
                                                        This.RaiseCommandEvent("Work_New_WorkProgress", null, null);
                                                        Check_AutoCadReady("Work_MakeChanges_RunOne");
                                                        this.work_status = new Work_Status();
                                                        break;

                                                    case "RunOne":
                                                        {
                                                            // RunOne is the follow-up step and does nothing if a
                                                            // cancel arrived during the ready check. It casts
                                                            // the active work to Work_Progress, so the tab added
                                                            // by StartOne must still be active. The pre-work
                                                            // overlay is lifted before WorkStart applies the
                                                            // work lock, so work_type ends as Work.
                                                            if (cansel_work) { break; }
                                                            EnableMainWindow_After_PRE_WORK();
                                                            This.RaiseCommandEvent("Work_Event_WorkStart", null, null);
                                                            ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label.Content = "0 %";
                                                            New_Work_Session_ID();
                                                            // A new session id and file path are set just before
                                                            // MakeChanges_Run writes the files for
                                                            // pt_work_to_run. The count label is filled
                                                            // afterwards and shows 0 of the total, for example
                                                            // 0/12.
                                                            MakeChanges_Run();
                                                            ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label_Count.Content = "0/" + Get_Tot_Work_Count().ToString();
                                                            break;
                                                        }
                                                    case "Completed":
                                                        {
                                                            // Completed unlocks the window first, then puts Work
                                                            // Complet into the overlay heading.
                                                            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                            This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "");
                                                            break;
                                                        }
                                                    case "StartAll":
                                                        {
                                                            System.Windows.MessageBox.Show("Sorry is not working in this version! Maybe next time! :)");
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            break;
                                                        }
                                                }

                                                break;
                                            }
                                        case "ReadData":
                                            {
                                                break;
                                            }
                                        case "Close":
                                            {
                                                if (project == null) { break; }
                                                // Command_Data is the tab index. The project entry
                                                // and the TabItem are removed at the same index,
                                                // project first, so both lists stay in step;
                                                // answering No keeps both. WorkStatusChange runs
                                                // either way, and an empty tab control brings back
                                                // the start help panel.
                                                int tabindex = (int)b.Command_Data;
                                                var data = ((TabItem)pt_MainTabControl.Items[tabindex]).Header;
                                                if (MessageBox.Show("Delete tab (" + data + ")?", "DELETE TAB", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                                {
                                                    project.Remove_Work_at_TabIndex(tabindex);
                                                    pt_MainTabControl.Items.RemoveAt(tabindex);
                                                }
                                                WorkStatusChange();
                                                if (pt_MainTabControl.Items.Count == 0) { pt_MainWindow.Start_Help_StackPanel.Visibility = Visibility.Visible; }
                                                break;
                                            }
                                        case "Command":
                                            {
                                                switch (c[2])
                                                {
                                                    case "AcadBlock":
                                                        {
                                                            switch (c[3])
                                                            {
                                                                case "StartReadBlock":
                                                                    // Read start. An empty file list stops here with a
                                                                    // status bar alert. Otherwise retries are reset, a
                                                                    // new session starts, the window is locked behind
                                                                    // the overlay, and a ready check is queued with
                                                                    // follow-up Work_Command_AcadBlock_ReadBlock,
                                                                    // handled just below.
                                                                    if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                    this.work_retry_count = 0;
                                                                    New_Work_Session_ID();
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD  " + this.AutoCad_API.Get_AutoCAD_Version(), "please wait...");
                                                                    Check_AutoCadReady("Work_Command_AcadBlock_ReadBlock");
                                                                    break;

                                                                case "ReadBlock":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Reading files", "...");
                                                                    // ReadBlock writes the job files and queues
                                                                    // Block_Read with ListBlock as its follow-up.
                                                                    // ListBlock then reads the results back after a
                                                                    // delay.
                                                                    Start_Work_AcadBlock();
                                                                    break;

                                                                case "ListBlock":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate block list", "please wait...");
                                                                    Work_AcadBlock_ListBlock();
                                                                    break;

                                                                // Applies the pre-work lock itself, builds the grid
                                                                // after a delay, and unlocks through WorkCompleted.
                                                                case "GenerateGridMatrix":
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate grid list", "please wait...");
                                                                    Work_AcadBlock_GenerateGridMatrix();
                                                                    break;

                                                                // Follow-up key of the Block_Write job queued by
                                                                // MakeChanges_Run. It works on pt_work_to_run, which
                                                                // stays the job's work while the Work Progress tab
                                                                // is active, and needs the work_status created by
                                                                // StartOne.
                                                                case "WorkComplet":
                                                                    ((Work_AcadBlock)This.project.pt_work_to_run).Reset_Data_Old_is_New(this.work_status);
                                                                    This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                    break;

                                                                case "UppdateBlockList":
                                                                    // Refreshes only when the active tab is an AcadBlock
                                                                    // work, compared by full type name, so the same key
                                                                    // does nothing from other tabs.
                                                                    if (project.pt_activ_work != null)
                                                                    {
                                                                        if (project.pt_activ_work.GetType().ToString() == "Ralrero.Work_AcadBlock")
                                                                        {
                                                                            ((Work_AcadBlock)project.pt_activ_work).Update_Layout_Block_List();
                                                                        }
                                                                    }
                                                                    break;

                                                                case "Tools":
                                                                    {
                                                                        // ShowPosition and ShowLayout need a bool payload
                                                                        // for the column's visibility, and the active tab
                                                                        // must be an AcadBlock work.
                                                                        switch (c[4])
                                                                        {
                                                                            case "ShowPosition":
                                                                                ((Work_AcadBlock)project.pt_activ_work).Show_Hide_Column("Position", (bool)b.Command_Data);
                                                                                break;

                                                                            case "ShowLayout":
                                                                                ((Work_AcadBlock)project.pt_activ_work).Show_Hide_Column("Layout", (bool)b.Command_Data);
                                                                                break;
                                                                            default:
                                                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                                break;
                                                                        }
                                                                        break;
                                                                    }
                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    // Mirrors the AcadBlock branch step for step, with
                                                    // the Rev work type and its own follow-up keys such
                                                    // as Work_Command_AcadBlockRev_ReadBlock.
                                                    case "AcadBlockRev":
                                                        {
                                                            switch (c[3])
                                                            {
                                                                case "StartReadBlock":
                                                                    if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                    this.work_retry_count = 0;
                                                                    New_Work_Session_ID();
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD  " + this.AutoCad_API.Get_AutoCAD_Version(), "please wait...");
                                                                    Check_AutoCadReady("Work_Command_AcadBlockRev_ReadBlock");
                                                                    break;

                                                                case "ReadBlock":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Reading files", "...");
                                                                    Start_Work_AcadBlockRev();
                                                                    break;

                                                                case "ListBlock":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate rev block list", "please wait...");
                                                                    Work_AcadBlockRev_ListBlock();
                                                                    break;

                                                                case "GenerateGridMatrix":
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate grid list", "please wait...");
                                                                    Work_AcadBlockRev_GenerateGridMatrix();
                                                                    break;

                                                                case "WorkComplet":
                                                                    ((Work_AcadBlockRev)This.project.pt_work_to_run).Reset_Data_Old_is_New(this.work_status);
                                                                    This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                    break;

                                                                case "UppdateBlockList":
                                                                    if (project.pt_activ_work != null)
                                                                    {
                                                                        if (project.pt_activ_work.GetType().ToString() == "Ralrero.Work_AcadBlockRev")
                                                                        {
                                                                            ((Work_AcadBlockRev)project.pt_activ_work).Update_Layout_Block_List();
                                                                        }
                                                                    }
                                                                    break;

                                                                case "Tools":
                                                                    {
                                                                        switch (c[4])
                                                                        {
                                                                            case "ShowPosition":
                                                                                ((Work_AcadBlockRev)project.pt_activ_work).Show_Hide_Column("Position", (bool)b.Command_Data);
                                                                                break;

                                                                            case "ShowLayout":
                                                                                ((Work_AcadBlockRev)project.pt_activ_work).Show_Hide_Column("Layout", (bool)b.Command_Data);
                                                                                break;
                                                                            default:
                                                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                                break;
                                                                        }
                                                                        break;
                                                                    }
                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    case "ScriptBatch":
                                                        {
                                                            switch (c[3])
                                                            {
                                                                // Shows a file picker for .scr scripts and passes
                                                                // the chosen path straight to the active script
                                                                // work.
                                                                case "OpenFile":
                                                                    {
                                                                        string url = SharedFunctions.BrowseFiles("Script (.scr)|*.scr", "Script (.scr)|*.scr|All (*.*)|*.*");
                                                                        ((Work_ScriptBatch)This.project.pt_activ_work).Load_File_Script(url);
                                                                        break;
                                                                    }
                                                                // Loads a path supplied as the payload, which must
                                                                // be non-null because ToString is called on it.
                                                                case "OpenFileName":
                                                                    {
                                                                        ((Work_ScriptBatch)This.project.pt_activ_work).Load_File_Script(b.Command_Data.ToString());
                                                                        break;
                                                                    }

                                                                // Save writes to the path in the payload, and an
                                                                // empty path is handed on to SaveAs, which asks for
                                                                // one. The payload must not be null. A cancelled
                                                                // SaveAs dialog returns null, and nothing is
                                                                // written.
                                                                case "Save":
                                                                    {
                                                                        if (b.Command_Data.ToString() != "")
                                                                        {
                                                                            ((Work_ScriptBatch)This.project.pt_activ_work).Save_Script_File(b.Command_Data.ToString());
                                                                        }
                                                                        else
                                                                        {
                                                                            This.RaiseCommandEvent("Work_Command_ScriptBatch_SaveAs", b.Command_Data.ToString(), null);
                                                                        }

                                                                        break;
                                                                    }
                                                                case "SaveAs":
                                                                    {
                                                                        string url = SharedFunctions.OpenFile_Save_Script_Dialog();
                                                                        if (url != null)
                                                                        {
                                                                            ((Work_ScriptBatch)This.project.pt_activ_work).SaveAs_Script_File(url);
                                                                        }

                                                                        break;
                                                                    }
                                                                // Script test chain, all through this dispatcher.
                                                                // Test queues a ready check for TestPre. TestPre
                                                                // switches to AutoCAD and raises TestDo, which opens
                                                                // the drawing and runs the test script. TestDo then
                                                                // raises TestPreDone, which opens the test window
                                                                // and queues a second ready check for TestDone.
                                                                // TestPre, TestDo and TestPreDone run nested within
                                                                // one call.
                                                                case "Test":
                                                                    {
                                                                        if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                        ScriptBatch_Tool_Autocad_Setup();
                                                                        Check_AutoCadReady("Work_Command_ScriptBatch_TestPre");
                                                                        break;
                                                                    }
                                                                case "TestPre":
                                                                    {
                                                                        This.RaiseMessageEvent("Overlay_NewMessage", "Switch to Autocad to continue!", "");
                                                                        ScriptBatch_AutoCAD_Show();
                                                                        This.RaiseCommandEvent("Work_Command_ScriptBatch_TestDo", null, null);
                                                                        break;
                                                                    }
                                                                case "TestDo":
                                                                    {
                                                                        Start_Test_Script();
                                                                        This.RaiseCommandEvent("Work_Command_ScriptBatch_TestPreDone", null, null);
                                                                        break;
                                                                    }
                                                                case "TestPreDone":
                                                                    {
                                                                        Start_Test_Script_PreDone();
                                                                        break;
                                                                    }
                                                                case "TestDone":
                                                                    {
                                                                        Start_Test_Script_Done();
                                                                        break;
                                                                    }
                                                                // Every button of the test window ends the job with
                                                                // WorkCompleted. Only Close also closes the test
                                                                // drawing in AutoCAD; Undo and Cancel do nothing
                                                                // more.
                                                                case "TestScriptWindow":
                                                                    {
                                                                        switch (c[4])
                                                                        {
                                                                            case "Close":
                                                                                Close_TestScript_File();
                                                                                break;
                                                                            case "Undo":
                                                                                break;
                                                                            case "Cancel":
                                                                                break;
                                                                        }
                                                                        This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                        break;
                                                                    }
                                                                case "Refresh":
                                                                    {
                                                                        ((Work_ScriptBatch)This.project.pt_activ_work).Uppdate_TestScript_List();
                                                                        break;
                                                                    }
                                                                case "Tools":
                                                                    {
                                                                        switch (c[4])
                                                                        {
                                                                            case "AutoCAD":
                                                                                {
                                                                                    switch (c[5])
                                                                                    {
                                                                                        // Each AutoCAD tool has three steps. The first
                                                                                        // checks the file list and queues a ready check for
                                                                                        // its Pre step; Pre switches to AutoCAD and raises
                                                                                        // Do nested; Do reads the pick and inserts it into
                                                                                        // the script. PointCoord and BoxCoord finish with
                                                                                        // WorkCompleted, BlockName with WorkToolDone.
                                                                                        case "PointCoord":
                                                                                            {
                                                                                                if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                                                ScriptBatch_Tool_Autocad_Setup();
                                                                                                Check_AutoCadReady("Work_Command_ScriptBatch_Tools_AutoCAD_PointCoordPre");
                                                                                                break;
                                                                                            }
                                                                                        case "PointCoordPre":
                                                                                            {
                                                                                                This.RaiseMessageEvent("Overlay_NewMessage", "Switch to Autocad to continue!", "Get a coordinate in Autocad");
                                                                                                ScriptBatch_AutoCAD_Show();
                                                                                                This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_PointCoordDo", null, null);
                                                                                                break;
                                                                                            }
                                                                                        case "PointCoordDo":
                                                                                            {
                                                                                                Start_Script_Tools_Point();
                                                                                                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                                                break;
                                                                                            }
                                                                                        case "BoxCoord":
                                                                                            {
                                                                                                if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                                                ScriptBatch_Tool_Autocad_Setup();
                                                                                                Check_AutoCadReady("Work_Command_ScriptBatch_Tools_AutoCAD_BoxCoordPre");
                                                                                                break;
                                                                                            }
                                                                                        case "BoxCoordPre":
                                                                                            {
                                                                                                This.RaiseMessageEvent("Overlay_NewMessage", "Switch to Autocad to continue!", "Get two coordinates in Autocad.");
                                                                                                ScriptBatch_AutoCAD_Show();
                                                                                                This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_BoxCoordDo", null, null);
                                                                                                break;
                                                                                            }
                                                                                        case "BoxCoordDo":
                                                                                            {
                                                                                                Start_Script_Tools_Box();
                                                                                                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                                                break;
                                                                                            }
                                                                                        case "BlockName":
                                                                                            {
                                                                                                if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                                                ScriptBatch_Tool_Autocad_Setup();
                                                                                                Check_AutoCadReady("Work_Command_ScriptBatch_Tools_AutoCAD_BlockNamePre");
                                                                                                // Here the overlay text is set right after the ready
                                                                                                // check is queued, and BlockNamePre replaces it.
                                                                                                This.RaiseMessageEvent("Overlay_NewMessage", "Switch to Autocad to continue!", "");
                                                                                                break;
                                                                                            }
                                                                                        case "BlockNamePre":
                                                                                            {
                                                                                                This.RaiseMessageEvent("Overlay_NewMessage", "Switch to Autocad to continue!", "Get block name by clicking on an object in Autocad!");
                                                                                                ScriptBatch_AutoCAD_Show();
                                                                                                This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_BlockNameDo", null, null);
                                                                                                break;
                                                                                            }
                                                                                        case "BlockNameDo":
                                                                                            {
                                                                                                Start_Script_Tools_BlockName();
                                                                                                This.RaiseCommandEvent("Work_Command_ScriptBatch_Tools_AutoCAD_WorkToolDone", null, null);
                                                                                                break;
                                                                                            }
                                                                                        // Repeats the WorkCompleted unlock inline. Because
                                                                                        // it is not routed through the Event branch, the
                                                                                        // main window is not activated first.
                                                                                        case "WorkToolDone":
                                                                                            {
                                                                                                switch (this.work_type)
                                                                                                {
                                                                                                    case C_STATUS_PRE_WORK:
                                                                                                        EnableMainWindow_After_PRE_WORK();
                                                                                                        break;

                                                                                                    case C_STATUS_WORK:
                                                                                                        EnableMainWindow_After_WORK();
                                                                                                        break;
                                                                                                }
                                                                                                pt_MainWindow.Topmost = false;
                                                                                                pt_MainWindow.Show();
                                                                                                IsWorking = false;
                                                                                                break;
                                                                                            }
                                                                                        default:
                                                                                            SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[5], true);
                                                                                            break;
                                                                                    }
                                                                                    break;
                                                                                }
                                                                            case "URL":
                                                                                {
                                                                                    ((Work_ScriptBatch)This.project.pt_activ_work).Tool_URL();
                                                                                    break;
                                                                                }
                                                                            default:
                                                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                                break;
                                                                        }
                                                                        break;
                                                                    }
                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                    break;
                                                            }

                                                            break;
                                                        }
                                                    case "Xref":
                                                        {
                                                            switch (c[3])
                                                            {
                                                                // Both add a string[] payload to the active Xref
                                                                // work, with the flag true for drawings and false
                                                                // for xrefs. Other payloads are ignored.
                                                                case "AddDrawings":
                                                                    {
                                                                        if (b.Command_Data != null)
                                                                        {
                                                                            if (b.Command_Data.GetType() == typeof(string[]))
                                                                            {
                                                                                ((Work_Xref)This.project.pt_activ_work).Add_files_Special((string[])b.Command_Data, true);
                                                                            }
                                                                        }
                                                                        break;
                                                                    }
                                                                case "AddXrefs":
                                                                    {
                                                                        if (b.Command_Data != null)
                                                                        {
                                                                            if (b.Command_Data.GetType() == typeof(string[]))
                                                                            {
                                                                                ((Work_Xref)This.project.pt_activ_work).Add_files_Special((string[])b.Command_Data, false);
                                                                            }
                                                                        }
                                                                        break;
                                                                    }
                                                                // The match routines run directly on the active
                                                                // work, with no window lock and no AutoCAD step.
                                                                case "WorkXrefTest":
                                                                    {
                                                                        ((Work_Xref)This.project.pt_activ_work).Match_Drawings();
                                                                        break;
                                                                    }
                                                                case "WorkDrawingTest":
                                                                    {
                                                                        ((Work_Xref)This.project.pt_activ_work).Match_XrefDrawings_test();
                                                                        break;
                                                                    }
                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    case "LayerData":
                                                        {
                                                            switch (c[3])
                                                            {
                                                                // Same read pipeline as the block works: file check,
                                                                // new session, lock, then a ready check with
                                                                // ReadLayerData as follow-up. That step queues a
                                                                // LayerData job, and its follow-up ListLayerData
                                                                // reads the results after a delay.
                                                                case "StartReadLayer":
                                                                    if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                    this.work_retry_count = 0;
                                                                    New_Work_Session_ID();
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD", "please wait...");
                                                                    Check_AutoCadReady("Work_Command_LayerData_ReadLayerData");
                                                                    break;

                                                                case "ReadLayerData":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Reading files", "...");
                                                                    Start_Work_LayerData();
                                                                    break;

                                                                case "ListLayerData":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate list", "please wait...");
                                                                    Work_LayerData_ListData();
                                                                    break;

                                                                // Asks for a .txt target. A cancelled dialog returns
                                                                // null, and nothing is saved.
                                                                case "SaveAs":
                                                                    {
                                                                        string url = SharedFunctions.OpenFile_Save_File_Dialog("Txt (.txt)|*.txt|All files (*.*)|*.*");
                                                                        if (url != null)
                                                                        {
                                                                            ((Work_LayerData)This.project.pt_activ_work).Save_Text_File(url);
                                                                        }

                                                                        break;
                                                                    }


                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[3], true);
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    case "XrefData":
                                                        {
                                                            // Follows the LayerData pipeline with its own keys:
                                                            // StartReadXref, then ReadXrefData, then
                                                            // ListXrefData.
                                                            switch (c[3])
                                                            {
                                                                case "StartReadXref":
                                                                    if (this.Work_Filelist_Ready("Read") == false) { break; }
                                                                    this.work_retry_count = 0;
                                                                    New_Work_Session_ID();
                                                                    This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD " + this.AutoCad_API.Get_AutoCAD_Version(), "please wait...");
                                                                    Check_AutoCadReady("Work_Command_XrefData_ReadXrefData");
                                                                    break;

                                                                case "ReadXrefData":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Reading files", "...");
                                                                    Start_Work_XrefData();
                                                                    break;

                                                                case "ListXrefData":
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Generate list", "please wait...");
                                                                    Work_XrefData_ListData();
                                                                    break;

                                                                case "SaveAs":
                                                                    {
                                                                        string url = SharedFunctions.OpenFile_Save_File_Dialog("Txt (.txt)|*.txt|All files (*.*)|*.*");
                                                                        if (url != null)
                                                                        {
                                                                            ((Work_XrefData)This.project.pt_activ_work).Save_Text_File(url);
                                                                        }

                                                                        break;
                                                                    }

                                                                default:
                                                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                    case "Rename":
                                                        {
                                                            // This branch has no default case, so an unknown
                                                            // Rename sub-key does nothing.
                                                            switch (c[3])
                                                            {
                                                                // Locks the window and prepares the rename, then
                                                                // raises RemaneOneFile nested, so one file has been
                                                                // renamed before this case continues. The activity
                                                                // is counted once per start, with the work's file
                                                                // count.
                                                                case "Start":
                                                                    {
                                                                        This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
                                                                        This.RaiseMessageEvent("Overlay_NewMessage", "Renaming files", "please wait...");
                                                                        ((Work_Rename)This.project.pt_activ_work).Rename_Files_Start();
                                                                        This.RaiseCommandEvent("Work_Command_Rename_RemaneOneFile", null, null);


                                                                        user_activity.Add_Rename(1, ((Work_Rename)this.project.pt_activ_work).Get_File_Count());
                                                                        break;
                                                                    }
                                                                case "RemaneOneFile":
                                                                    {
                                                                        ((Work_Rename)this.project.pt_activ_work).Rename_One_File();
                                                                        break;
                                                                    }
                                                                case "RemaneOneFileDone":
                                                                    ((Work_Rename)This.project.pt_activ_work).Rename_One_File_Done(b.Command_Data.ToString());
                                                                    break;

                                                                case "Done":
                                                                    {
                                                                        This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                        break;
                                                                    }
                                                                // Erorr unlocks first, then shows the payload as the
                                                                // warning text.
                                                                case "Erorr":
                                                                    {
                                                                        This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                                        SharedFunctions.ShowWarrningMessage("Error Rename", b.Command_Data.ToString(), false);
                                                                        break;
                                                                    }

                                                                case "OpenFile":
                                                                    {
                                                                        if (b.Command_Data != null)
                                                                        {
                                                                            if (b.Command_Data.GetType() == typeof(string[]))
                                                                            {
                                                                                ((Work_Rename)This.project.pt_activ_work).Add_files((string[])b.Command_Data, true);
                                                                            }
                                                                        }
                                                                        break;
                                                                    }
                                                            }
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                            break;
                                                        }
                                                }
                                                break;
                                            }
                                        case "Task":
                                            {
                                                switch (c[2])
                                                {
                                                    case "UpdateProgres":
                                                        {
                                                            // Progress report. Command_Data is a boxed int of
                                                            // files done, and Command_Pt is a ';'-separated
                                                            // record whose first field is a file path. The case
                                                            // clears the retry count and, when a Work_Status
                                                            // exists, refreshes it from its file.
                                                            this.work_retry_count = 0;
                                                            if (this.work_status != null)
                                                            {
                                                                this.work_status.Uppdate_From_File();
                                                            }

                                                            if (project.pt_activ_work.GetType().ToString() == "Ralrero.Work_Progress")
                                                            {
                                                                if ((string)b.Command_Pt != null)
                                                                {
                                                                    string[] t_arr = ((string)b.Command_Pt).Split(';');
                                                                    // Field 0 is the full path, and the list item shows
                                                                    // only its file name: C:\dwg\a.dwg;... gives a.dwg.
                                                                    Progress_ListItem e_pli = new Progress_ListItem(System.IO.Path.GetFileName(t_arr[0]), t_arr[0]);
                                                                    if (this.work_status != null)
                                                                    {
                                                                        // The highest warning recorded for that path sets
                                                                        // the item's status, and the detail rows go into the
                                                                        // item's own list box.
                                                                        string warnning_status = this.work_status.Get_Higest_Warning(t_arr[0]);
                                                                        e_pli.Set_Status(warnning_status);
                                                                        this.work_status.Add_Status_To_ListBox(e_pli.List_Box, t_arr[0]);
                                                                    }
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ListBox.Items.Add(e_pli);

                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar.Maximum = Get_Tot_Work_Count();
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar.Value = (int)b.Command_Data;
                                                                    // Maximum is set before Value so that Value is not
                                                                    // clamped against an older maximum. ProgressBar
                                                                    // Value and Maximum are doubles, so this is not
                                                                    // integer division: 3 done of 12 gives 3 / 12 * 100
                                                                    // = 25, shown as 25 %.
                                                                    double t_current = ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar.Value / ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar.Maximum * 100;
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label.Content = t_current.ToString() + " %";
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label_Count.Content = ((int)b.Command_Data).ToString() + "/" + Get_Tot_Work_Count().ToString();
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // When the Work Progress tab is not active, as in
                                                                // read jobs, progress goes into the overlay's lower
                                                                // label, for example file 3/12 under the Reading
                                                                // files heading.
                                                                This.RaiseMessageEvent("Overlay_UppdateProgress", "file " + ((int)b.Command_Data).ToString() + "/" + Get_Tot_Work_Count().ToString(), "");

                                                            }
                                                            break;
                                                        }
                                                    default:
                                                        SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                        break;
                                                }
                                                break;//"Task"
                                            }
                                        case "Event":
                                            {
                                                // Every Work_Event key first brings the main window
                                                // to the front.
                                                This.pt_MainWindow.Activate();
                                                switch (c[2])
                                                {
                                                    case "WorkStart":
                                                        // WorkStart and PreWorkStart record which lock they
                                                        // applied, so WorkCompleted can undo the matching
                                                        // one.
                                                        IsWorking = true;
                                                        this.work_type = C_STATUS_WORK;
                                                        DisabellMainWindow_For_WORK();
                                                        break;

                                                    case "PreWorkStart":
                                                        IsWorking = true;
                                                        this.work_type = C_STATUS_PRE_WORK;
                                                        DisabellMainWindow_For_PRE_WORK();
                                                        break;

                                                    case "WorkRetry":
                                                        {
                                                            SharedFunctions.ShowWarrningMessage("Work_Event_WorkRetry", "Funktionen är inte klar!", true);
                                                            break;
                                                        }
                                                    case "WorkBusy":
                                                        {
                                                            MessageWindow m = null;
                                                            // Picks the dialog from the busy job string, which
                                                            // must be a string. Script gives the script dialog,
                                                            // and Block, LayerData or XrefData give the block
                                                            // dialog. When both match, the later check wins.
                                                            if (((string)b.Command_Data).Contains("Script"))
                                                            {
                                                                m = new MessageWindow("Script");
                                                            }
                                                            if (((string)b.Command_Data).Contains("Block") || ((string)b.Command_Data).Contains("LayerData") || ((string)b.Command_Data).Contains("XrefData"))
                                                            {
                                                                m = new MessageWindow("Block");
                                                            }
                                                            if (m != null)
                                                            {
                                                                m.ShowDialog();
                                                                switch (m.Result)
                                                                {
                                                                    case "Skip":
                                                                        break;

                                                                    case "Retry":
                                                                        // Retry sends the job again. A string that already
                                                                        // contains Retry is sent as it is; any other gets a
                                                                        // Retry- prefix. So Block_Read-X becomes
                                                                        // Retry-Block_Read-X once and never Retry-Retry-.
                                                                        // Skip does nothing, and Cancel raises
                                                                        // WorkCanceling.
                                                                        if (((string)b.Command_Data).Contains("Retry"))
                                                                        {
                                                                            AutoCad_API.SendComandsToBackgroundWorker((string)b.Command_Data);
                                                                        }
                                                                        else
                                                                            AutoCad_API.SendComandsToBackgroundWorker("Retry-" + (string)b.Command_Data);
                                                                        break;
                                                                    case "Cancel":
                                                                        {
                                                                            This.RaiseCommandEvent("Work_Event_WorkCanceling", null, null);
                                                                            break;
                                                                        }
                                                                    default:
                                                                        SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                                        break;
                                                                }
                                                                // Leaves the case after a dialog has run. The
                                                                // warning below is reached only when the job string
                                                                // matched neither dialog.
                                                                break;
                                                            }
                                                            SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                            break;
                                                        }
                                                    case "WorkCompleted":
                                                        {
                                                            // Common end of the job chains. It undoes the lock
                                                            // named by work_type, clears Topmost set during
                                                            // AutoCAD steps, and shows the window.
                                                            switch (this.work_type)
                                                            {
                                                                case C_STATUS_PRE_WORK:
                                                                    EnableMainWindow_After_PRE_WORK();
                                                                    break;

                                                                case C_STATUS_WORK:
                                                                    EnableMainWindow_After_WORK();
                                                                    break;
                                                            }
                                                            pt_MainWindow.Topmost = false;
                                                            pt_MainWindow.Show();
                                                            this.IsWorking = false;
                                                            break;
                                                        }
                                                    case "WorkCanceling":
                                                        {
                                                            // The cancel notice goes where the current lock
                                                            // leaves room: overlay text during pre-work, or the
                                                            // progress label during work, which requires the
                                                            // Work Progress tab to be active. The cancel flag is
                                                            // then set and the background worker is told to
                                                            // stop.
                                                            switch (this.work_type)
                                                            {
                                                                case C_STATUS_PRE_WORK:
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Canceling work!", "please wait..");
                                                                    break;

                                                                case C_STATUS_WORK:
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label.Content = "Canceling work! Please wait..";
                                                                    break;
                                                            }
                                                            this.cansel_work = true;
                                                            AutoCad_API.SendComandsToBackgroundWorker("Canceling");
                                                            break;
                                                        }
                                                    case "WorkCancelled":
                                                        {
                                                            // WorkCancelled shows the matching notice, then
                                                            // finishes through WorkCompleted.
                                                            switch (this.work_type)
                                                            {
                                                                case C_STATUS_PRE_WORK:
                                                                    This.RaiseMessageEvent("Overlay_NewMessage", "Work Cancelled!", "");
                                                                    break;

                                                                case C_STATUS_WORK:
                                                                    ((Work_Progress)project.pt_activ_work).pt_main_panel.Work_ProgressBar_Label.Content = "Work Cancelled!";
                                                                    break;
                                                            }
                                                            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                            break;
                                                        }
                                                    case "WorkFail":
                                                        {
                                                            // WorkFail reads its detail from Command_Data and
                                                            // WorkError from Command_Pt. Both show it in the
                                                            // overlay and in a warning before unlocking.
                                                            This.RaiseMessageEvent("Overlay_NewMessage", "Work Fail", (string)b.Command_Data);
                                                            SharedFunctions.ShowWarrningMessage("AutoCAD Fail: ", (string)b.Command_Data + "\rCheck if autocad has started correctly and is not locked in a command!", false);
                                                            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                            break;
                                                        }
                                                    case "WorkError":
                                                        {
                                                            This.RaiseMessageEvent("Overlay_NewMessage", "Work Error", (string)b.Command_Pt);
                                                            SharedFunctions.ShowWarrningMessage("AutoCAD Error: ", (string)b.Command_Pt, false);
                                                            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                                                            break;
                                                        }
                                                    case "WorkChangeCount":
                                                        {
                                                            WorkStatusChange();
                                                            break;
                                                        }
                                                    default:
                                                        SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                                        break;
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                break;
                                            }
                                    }
                                    break;
                                }
                            case "Show":
                                {
                                    switch (c[1])
                                    {
                                        case "About":
                                            SharedFunctions.ShowAboutWindow();
                                            break;

                                        case "Settings":
                                            {
                                                // Opens the settings dialog modally on the shared
                                                // ProgramSetting instance.
                                                SettingsWindow t = new SettingsWindow(Program_Settings);
                                                t.ShowDialog();
                                                break;
                                            }
                                        case "Update":
                                            {
                                                This.pt_update.CheckForUpdate();
                                                break;
                                            }
                                        default:
                                            {
                                                SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[1], true);
                                                break;
                                            }
                                    }
                                    break;
                                }
                            default:
                                {
                                    SharedFunctions.ShowWarrningMessage(b.Command_Typ, c[0], true);
                                    break;
                                }
                        }
                        break;
                    }

            }

        }
        /// <summary>
        /// Write step of a change run, chosen by the exact runtime type of pt_work_to_run, so at
        /// most one branch matches. Block works convert grid rows to their data table, write the
        /// change files and queue Block_Write; script works write their files and queue Script.
        /// Each counts one activity with its file count. The text after the dash is a dispatcher
        /// key, WorkComplet for blocks and Work_Event_WorkCompleted for scripts. Other types queue
        /// nothing.
        /// </summary>
        private void MakeChanges_Run()
        {
            if (project.pt_work_to_run.GetType() == typeof(Work_AcadBlock))
            {
                ((Work_AcadBlock)project.pt_work_to_run).ConvetGridDataToDataClassTabel();
                ((Work_AcadBlock)project.pt_work_to_run).WriteChangesToFile();
                this.user_activity.Add_Block(1, ((Work_AcadBlock)project.pt_work_to_run).Get_File_Count());
                AutoCad_API.SendComandsToBackgroundWorker("Block_Write-Work_Command_AcadBlock_WorkComplet");
            }
            if (project.pt_work_to_run.GetType() == typeof(Work_AcadBlockRev))
            {
                ((Work_AcadBlockRev)project.pt_work_to_run).ConvetGridDataToDataClassTabel();
                ((Work_AcadBlockRev)project.pt_work_to_run).WriteChangesToFile();
                this.user_activity.Add_Block(1, ((Work_AcadBlockRev)project.pt_work_to_run).Get_File_Count());
                // As in the AcadBlock branch, WorkComplet resets the grid's old values before
                // completion.
                AutoCad_API.SendComandsToBackgroundWorker("Block_Write-Work_Command_AcadBlockRev_WorkComplet");
            }
            if (project.pt_work_to_run.GetType() == typeof(Work_ScriptBatch))
            {
                This.RaiseMessageEvent("Overlay_NewMessage", "Runing scripts on file", "...");
                ((Work_ScriptBatch)project.pt_work_to_run).Write_Files();
                this.user_activity.Add_Script(1, ((Work_ScriptBatch)project.pt_work_to_run).Get_File_Count());
                AutoCad_API.SendComandsToBackgroundWorker("Script-Work_Event_WorkCompleted");
            }
        }
        #endregion

        #region Pop_up
        #endregion

        #region Function
        /// <summary>
        /// This sets whether the start-one command is enabled for the active work. Work Progress and
        /// the layer data, xref data and xref works, which run from their own panels, are never
        /// started by Start.
        /// </summary>
        public void WorkStatusChange()
        {
            // Requires project and parameter to be set. The active work's full type name selects
            // the readiness check, and an unlisted type leaves the flag as it was.
            // Uppdate_Work_Status runs even when no work is active.
            if (project.pt_activ_work != null)
            {
                switch (project.pt_activ_work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        if (((Work_AcadBlock)project.pt_activ_work).WorkReady())
                        {
                            this.parameter.Can_Work_StartOne_Executed = true;
                        }
                        else { this.parameter.Can_Work_StartOne_Executed = false; }
                        break;

                    case "Ralrero.Work_AcadBlockRev":
                        if (((Work_AcadBlockRev)project.pt_activ_work).WorkReady())
                        {
                            this.parameter.Can_Work_StartOne_Executed = true;
                        }
                        else { this.parameter.Can_Work_StartOne_Executed = false; }
                        break;

                    case "Ralrero.Work_ScriptBatch":
                        if (((Work_ScriptBatch)project.pt_activ_work).WorkReady())
                        {
                            this.parameter.Can_Work_StartOne_Executed = true;
                        }
                        else { this.parameter.Can_Work_StartOne_Executed = false; }
                        break;

                    case "Ralrero.Work_Progress":
                    case "Ralrero.Work_LayerData":
                    case "Ralrero.Work_XrefData":
                    case "Ralrero.Work_Xref":
                        this.parameter.Can_Work_StartOne_Executed = false;
                        break;
                    case "Ralrero.Work_Rename":
                        if (((Work_Rename)project.pt_activ_work).WorkReady())
                        {
                            this.parameter.Can_Work_StartOne_Executed = true;
                        }
                        else { this.parameter.Can_Work_StartOne_Executed = false; }
                        break;

                    default:
                        break;
                }
            }
            project.Uppdate_Work_Status();
        }

        /// <summary>
        /// Total used as the denominator of n/total. While the Work Progress tab is active, the
        /// count comes from pt_work_to_run, the work being run; otherwise it comes from the active
        /// work. Any unlisted type yields -1, for example a Rename or Xref work.
        /// </summary>
        public int Get_Tot_Work_Count()
        {
            int work_count = -1;
            if (this.project.pt_activ_work.GetType().ToString() == "Ralrero.Work_Progress")
            {
                switch (this.project.pt_work_to_run.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        work_count = ((Work_AcadBlock)this.project.pt_work_to_run).Work_Change_Count;
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        work_count = ((Work_AcadBlockRev)this.project.pt_work_to_run).Work_Change_Count;
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        work_count = ((Work_ScriptBatch)this.project.pt_work_to_run).Work_Change_Count;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (this.project.pt_activ_work.GetType().ToString())
                {
                    case "Ralrero.Work_AcadBlock":
                        work_count = ((Work_AcadBlock)this.project.pt_activ_work).Work_Change_Count;
                        break;
                    case "Ralrero.Work_AcadBlockRev":
                        work_count = ((Work_AcadBlockRev)this.project.pt_activ_work).Work_Change_Count;
                        break;
                    case "Ralrero.Work_ScriptBatch":
                        work_count = ((Work_ScriptBatch)this.project.pt_activ_work).Work_Change_Count;
                        break;
                    case "Ralrero.Work_LayerData":
                        work_count = ((Work_LayerData)this.project.pt_activ_work).Work_Change_Count;
                        break;
                    case "Ralrero.Work_XrefData":
                        work_count = ((Work_XrefData)this.project.pt_activ_work).Work_Change_Count;
                        break;
                    default:
                        break;
                }
            }
            return work_count;
        }
        /// <summary>
        /// Read needs at least one entry in the active work's file list box, and an empty list
        /// raises a status bar alert. Write asks the active work, cast as an AcadBlock work,
        /// whether it has changes. Any other command string returns false without a message.
        /// </summary>
        private bool Work_Filelist_Ready(string command)
        {
            bool work_is_ready = false;
            switch (command)
            {
                case "Read":
                    if (this.project.Get_ListBox_form_Activ_Work().Items.Count > 0)
                    {
                        work_is_ready = true;
                    }
                    else
                    {
                        This.RaiseMessageEvent("Statusbar_UserAlert", "", "Add DWG files to the file list!");
                        work_is_ready = false;
                    }
                    break;
                case "Write":
                    if (((Work_AcadBlock)this.project.pt_activ_work).WorkReady() == true)
                    {
                        work_is_ready = true;
                    }
                    else
                    {
                        This.RaiseMessageEvent("Statusbar_UserAlert", "", "The work dont have any changes!");
                        work_is_ready = false;
                    }
                    break;
            }
            return work_is_ready;
        }
        /// <summary>
        /// Queues APIReadyCheck- followed by a dispatcher key that names the follow-up case, for
        /// example APIReadyCheck-Work_Command_AcadBlock_ReadBlock for the block read.
        /// </summary>
        private void Check_AutoCadReady(string command)
        {
            AutoCad_API.SendComandsToBackgroundWorker("APIReadyCheck-" + command);
        }
        /// <summary>
        /// Debug converter for a two-line record format. Each record is a pipe-separated line
        /// followed by one more line that fills the second Add_Command argument, so the loop
        /// consumes two lines per pass. It writes two files beside the input: cmds.txt gives
        /// cmds_fixt.txt with pipe-joined fields per command and cmds_work.txt with each name in
        /// &lt;Word&gt; tags.
        /// </summary>
        private void Convet_File_Commands()
        {
            //debug
            string myfile = SharedFunctions.OpenFile_Dialog_AllType();
            Acad_Command fromfile = new Acad_Command("2021");
            if (File.Exists(myfile))
            {
                StreamReader sr = new StreamReader(myfile, System.Text.Encoding.UTF8);
                while (!sr.EndOfStream)
                {
                    // The first line needs at least three pipe fields; a shorter one throws
                    // IndexOutOfRangeException.
                    string[] line = sr.ReadLine().Split('|');
                    string url = sr.ReadLine();
                    fromfile.Add_Command(line[0], url, line[2], line[1]);
                }
                sr.Close();
            }
            // Replace changes every .txt in the path, not only the extension.
            string outfile = myfile.Replace(".txt", "_fixt.txt");
            string workfile = myfile.Replace(".txt", "_work.txt");
            try
            {
                using (StreamWriter sw = new StreamWriter(outfile, false, System.Text.Encoding.UTF8))
                using (StreamWriter work = new StreamWriter(workfile, false, System.Text.Encoding.UTF8))
                {
                    foreach (string item in fromfile.Command_List)
                    {
                        sw.WriteLine(item + "|" + fromfile.Get_Toltip(item) + "|" + fromfile.Get_Url(item) + "|" + fromfile.Get_Type(item));
                        work.WriteLine("<Word>" + item + "</Word>");
                    }
                    sw.Close();
                    work.Close();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + e.Message);
            }
        }
        /// <summary>
        /// Single-line variant. Each line needs at least four pipe fields, passed to Add_Command in
        /// the order 0, 3, 2, 1. A name already added is skipped, so its first occurrence wins.
        /// Output names follow the same _fixt and _work pattern.
        /// </summary>
        private void Convet_File_SysVar()
        {
            //debug
            string myfile = SharedFunctions.OpenFile_Dialog_AllType();
            Acad_Command fromfile = new Acad_Command("2021");
            if (File.Exists(myfile))
            {
                StreamReader sr = new StreamReader(myfile, System.Text.Encoding.UTF8);
                while (!sr.EndOfStream)
                {
                    string[] line = sr.ReadLine().Split('|');
                    if (!fromfile.Exist(line[0]))
                    {
                        fromfile.Add_Command(line[0], line[3], line[2], line[1]);

                    }

                }
                sr.Close();
            }
            string outfile = myfile.Replace(".txt", "_fixt.txt");
            string workfile = myfile.Replace(".txt", "_work.txt");
            try
            {
                // A failure to create or write either output file is reported in a message box
                // instead of being thrown.
                using (StreamWriter sw = new StreamWriter(outfile, false, System.Text.Encoding.UTF8))
                using (StreamWriter work = new StreamWriter(workfile, false, System.Text.Encoding.UTF8))
                {
                    foreach (string item in fromfile.Command_List)
                    {
                        sw.WriteLine(item + "|" + fromfile.Get_Toltip(item) + "|" + fromfile.Get_Url(item) + "|" + fromfile.Get_Type(item));
                        work.WriteLine("<Word>" + item + "</Word>");
                    }
                    sw.Close();
                    work.Close();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Cant save file!" + Environment.NewLine + "Message: " + e.Message);
            }
        }
        /// <summary>
        /// Shared start of the script tools: the same reset, new session and pre-work lock as the
        /// read jobs, but without the file list check, which the callers run first.
        /// </summary>
        private void ScriptBatch_Tool_Autocad_Setup()
        {
            this.work_retry_count = 0;
            New_Work_Session_ID();
            This.RaiseCommandEvent("Work_Event_PreWorkStart", null, null);
            This.RaiseMessageEvent("Overlay_NewMessage", "Waiting for AutoCAD", "please wait...");

        }
        /// <summary>
        /// Stores the test window on the work so that TestDone and the window's buttons can reach
        /// it. It shows the window above others, then queues the second ready check that ends in
        /// TestDone.
        /// </summary>
        private void Start_Test_Script_PreDone()
        {
            Window_Test_Script wts = new Window_Test_Script();
            ((Work_ScriptBatch)project.pt_activ_work).pt_window_Test_Script = wts;
            wts.Topmost = true;
            wts.Show();
            Check_AutoCadReady("Work_Command_ScriptBatch_TestDone");
        }
        private void Start_Test_Script_Done()
        {
            ((Work_ScriptBatch)project.pt_activ_work).pt_window_Test_Script.textBlock_Status.Text = "Script is done!";
        }
        private void ScriptBatch_AutoCAD_Show()
        {
            AutoCad_API.Switch_to_AutoCAD_Window();
        }
        private void Start_Test_Script()
        {
            // Needs a non-empty test drawing path. It opens that drawing in AutoCAD, writes the
            // script under the session-named file, and runs it with the layout choice, option
            // choice and option text from the script panel. A false result only shows a message
            // box, and the chain goes on.
            string file = ((Work_ScriptBatch)project.pt_activ_work).Get_Test_File_URL();
            if (file != "")
            {
                AutoCad_API.Tool_Open_File(file);
                // The test script is named after the current session GUID. For example, the
                // session id "abc" gives "<temp>\RalreRo\Test_Scrip-abc.scr", so a new session never
                // overwrites an older test file.
                string save_url = This.Program_Settings.Get_Setting("User_Directory_Temp") + "\\RalreRo\\Test_Scrip-" + This.work_session_id + ".scr";
                ((Work_ScriptBatch)project.pt_activ_work).Write_Files_Test_File(save_url);
                // The two combo box choices are passed as index strings, for example 0 for the
                // first entry.
                if (AutoCad_API.Tool_TestScript_Line(save_url
                    , ((Work_ScriptBatch)project.pt_activ_work).pt_main_panel.Layout_Combobox.SelectedIndex.ToString()
                    , ((Work_ScriptBatch)project.pt_activ_work).pt_main_panel.Layout_Combobox_Exoptions.SelectedIndex.ToString()
                    , ((Work_ScriptBatch)project.pt_activ_work).pt_main_panel.Layout_Textbox_ExOptions.Text) == false)
                {
                    MessageBox.Show("Error, AutoCad_API.Tool_TestScript_Line. isGood=False");
                }
                else
                {
                    //Passed
                }
            }
            else
            {
                MessageBox.Show("Error, Start_Test_Script: target_file");
            }
        }

        /// <summary>
        /// Closes the test drawing with false as the second argument. A false result only tells the
        /// user, and the TestScriptWindow case still ends with WorkCompleted.
        /// </summary>
        private void Close_TestScript_File()
        {
            string file = ((Work_ScriptBatch)project.pt_activ_work).Get_Test_File_URL();
            if (file != "")
            {
                if (!AutoCad_API.Tool_Close_File(file, false))
                {
                    MessageBox.Show("Error, Something went wrong while closing the file. Maybe it was already closed or something else wrong. Check Auotcad for manual error handling.");
                }
                else
                {
                    //Passed
                }
            }
            else
            {
                MessageBox.Show("Error, Start_Test_Script: target_file");
            }
        }

        /// <summary>
        /// The point, box and block name tools share one shape: ask AutoCAD for a pick in the test
        /// drawing, then hand the returned string to the work's matching Tool_*_Insert method.
        /// </summary>
        private void Start_Script_Tools_Point()
        {
            string file = ((Work_ScriptBatch)project.pt_activ_work).Get_Test_File_URL();
            if (file != "")
            {
                string coord = AutoCad_API.Tool_GetPoint(file);
                ((Work_ScriptBatch)project.pt_activ_work).Tool_PointCoord_Insert(coord);
            }
            else
            {
                MessageBox.Show("Error, Start_Script_Tools_Point: target_file");
            }
        }
        private void Start_Script_Tools_Box()
        {
            string file = ((Work_ScriptBatch)project.pt_activ_work).Get_Test_File_URL();
            if (file != "")
            {
                string coord = AutoCad_API.Tool_GetBox(file);
                ((Work_ScriptBatch)project.pt_activ_work).Tool_BoxCoord_Insert(coord);
            }
            else
            {
                MessageBox.Show("Error, Start_Script_Tools_Box: target_file");
            }
        }
        private void Start_Script_Tools_BlockName()
        {
            string file = ((Work_ScriptBatch)project.pt_activ_work).Get_Test_File_URL();
            if (file != "")
            {
                string coord = AutoCad_API.Tool_GetBlockName(file);
                ((Work_ScriptBatch)project.pt_activ_work).Tool_BlockName_Insert(coord);
            }
            else
            {
                MessageBox.Show("Error, Start_Script_Tools_BlockName: target_file");
            }
        }
        /// <summary>
        /// Loads the command list from the assembly's embedded resources. Every resource name that
        /// contains the key is checked, and the last match wins. No match loads nothing, with no
        /// message. A name already in the list is reported in a message box and not added again.
        /// </summary>
        private void Script_Load_Resource(string version, Acad_Command t_pt_Acad_Command)
        {
            System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string[] t_str = thisExe.GetManifestResourceNames();
            string file = "";
            foreach (var item in t_str)
            {
                if (item.Contains(version))
                {
                    file = item;
                }
            }
            if (file != "")
            {
                using (System.IO.Stream file_stream = thisExe.GetManifestResourceStream(file))
                {
                    if (file_stream == null)
                    {
                        MessageBox.Show("Cant find " + file);
                    }
                    else
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(file_stream))
                        {
                            while (!sr.EndOfStream)
                            {
                                // Each line needs at least four pipe fields; a shorter line throws
                                // IndexOutOfRangeException.
                                string[] w = sr.ReadLine().Split('|');
                                if (!t_pt_Acad_Command.Exist(w[0]))
                                {
                                    t_pt_Acad_Command.Add_Command(w[0], w[1], w[2], w[3]);
                                }
                                else { MessageBox.Show("Exists: " + w[0]); }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Writes the job files and queues LayerData with ListLayerData as its follow-up. The
        /// activity is counted when the job is queued, not when it finishes.
        /// </summary>
        private void Start_Work_LayerData()
        {
            ((Work_LayerData)project.pt_activ_work).Write_Files();
            this.AutoCad_API.SendComandsToBackgroundWorker("LayerData-Work_Command_LayerData_ListLayerData");
            user_activity.Add_LayerData(1, ((Work_LayerData)this.project.pt_activ_work).Get_File_Count());
        }
        /// <summary>
        /// async void: the dispatcher case returns at the await, and after the delay the list is
        /// built and the window unlocked. The continuation resumes on the context captured at the
        /// await, so when started on the UI thread the control updates stay on it.
        /// </summary>
        private async void Work_LayerData_ListData()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            ((Work_LayerData)project.pt_activ_work).List_LayerData();
            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "");
        }
        private void Start_Work_XrefData()
        {
            ((Work_XrefData)project.pt_activ_work).Write_Files();
            this.AutoCad_API.SendComandsToBackgroundWorker("XrefData-Work_Command_XrefData_ListXrefData");
            user_activity.Add_XrefData(1, ((Work_XrefData)this.project.pt_activ_work).Get_File_Count());
        }
        private async void Work_XrefData_ListData()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            ((Work_XrefData)project.pt_activ_work).List_XrefData();
            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "");
        }

        private void Start_Work_AcadBlock()
        {
            ((Work_AcadBlock)project.pt_activ_work).AutoCad_Write_Files();
            this.AutoCad_API.SendComandsToBackgroundWorker("Block_Read-Work_Command_AcadBlock_ListBlock");
        }
        /// <summary>
        /// Both outcomes unlock the window. A false read also puts Select block in the overlay's
        /// lower label.
        /// </summary>
        private async void Work_AcadBlock_ListBlock()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            if (((Work_AcadBlock)project.pt_activ_work).ReadBlockFromFile() == false)
            {
                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "Select block");
            }
            else
            {
                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            }
        }
        /// <summary>
        /// Binds the read data to the grid and applies the column visibility before unlocking.
        /// </summary>
        private async void Work_AcadBlock_GenerateGridMatrix()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            ((Work_AcadBlock)project.pt_activ_work).LinkDataToGrid();
            ((Work_AcadBlock)project.pt_activ_work).DataGrid_Ini_ShowHide();
            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "");
        }

        /// <summary>
        /// Same as Start_Work_AcadBlock for the Rev work, with ListBlock of the AcadBlockRev branch
        /// as the follow-up.
        /// </summary>
        private void Start_Work_AcadBlockRev()
        {
            ((Work_AcadBlockRev)project.pt_activ_work).AutoCad_Write_Files();
            this.AutoCad_API.SendComandsToBackgroundWorker("Block_Read-Work_Command_AcadBlockRev_ListBlock");
        }
        /// <summary>
        /// Both outcomes unlock the window; a false read also leaves Select block in the overlay.
        /// </summary>
        private async void Work_AcadBlockRev_ListBlock()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            if (((Work_AcadBlockRev)project.pt_activ_work).ReadBlockFromFile() == false)
            {
                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
                This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "Select block");
            }
            else
            {
                This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            }
        }
        /// <summary>
        /// Binds the Rev data to the grid and applies column visibility before unlocking.
        /// </summary>
        private async void Work_AcadBlockRev_GenerateGridMatrix()
        {
            await Task.Delay(ProgramSetting.C_COMMAND_DELAY_TIME);
            ((Work_AcadBlockRev)project.pt_activ_work).LinkDataToGrid();
            ((Work_AcadBlockRev)project.pt_activ_work).DataGrid_Ini_ShowHide();
            This.RaiseCommandEvent("Work_Event_WorkCompleted", null, null);
            This.RaiseMessageEvent("Overlay_NewMessage", "Work Complet", "");
        }

        //Script and pre work
        private void New_Work_Session_ID()
        {
            // A new GUID for each job start is passed to the registry helper and the settings file
            // path, so both follow the same session. Start_Test_Script names its script after it.
            this.work_session_id = System.Guid.NewGuid().ToString();
            this.pt_RegIO.Update_Work_Session_ID(this.work_session_id);
            this.Program_Settings.Update_File_Path(this.work_session_id);
        }
        private void SetProgramName()
        {
            // The first project gives the title RalreRo - New_Project1.
            pt_MainWindow.Title = "RalreRo - " + this.project.Name;
        }
        /// <summary>
        /// Work lock: shows the cancel button and disables the menu, toolbar, work tabs and
        /// progress button, while the dock panel stays active.
        /// </summary>
        private void DisabellMainWindow_For_WORK()
        {
            pt_MainWindow.WatingCancelButton.Visibility = Visibility.Visible;
            pt_MainWindow.Main_Meny.IsEnabled = false;
            pt_MainWindow.Main_ToolBar.IsEnabled = false;
            this.project.Disabel_All_Work_Tabs();
            this.project.Change_WorkProgress_Button(false);
        }
        /// <summary>
        /// Undoes the work lock. The cancel button's visibility is left as it is.
        /// </summary>
        private void EnableMainWindow_After_WORK()
        {
            pt_MainWindow.Main_Meny.IsEnabled = true;
            pt_MainWindow.Main_ToolBar.IsEnabled = true;
            this.project.Enabled_All_Work_Tabs();
            this.project.Change_WorkProgress_Button(true);
        }
        /// <summary>
        /// Pre-work lock: the dock panel is disabled and dimmed to 0.2 opacity, and the overlay is
        /// shown and faded in by the animate_fadin_0_to_1 storyboard. FindResource throws if a
        /// named storyboard is missing.
        /// </summary>
        private void DisabellMainWindow_For_PRE_WORK()
        {
            pt_MainWindow.WatingCancelButton.Visibility = Visibility.Visible;
            pt_MainWindow.MainDockPanel.IsEnabled = false;
            pt_MainWindow.MainDockPanel.Opacity = 0.2;
            pt_MainWindow.StackPanelOverlay.Visibility = Visibility.Visible;
            Storyboard fadein_0_to_1 = pt_MainWindow.FindResource("animate_fadin_0_to_1") as Storyboard;
            Storyboard.SetTarget(fadein_0_to_1, pt_MainWindow.StackPanelOverlay);
            fadein_0_to_1.Begin();

        }
        /// <summary>
        /// Reverses the pre-work lock: the overlay fades out, and the dock panel fades back in from
        /// its dimmed state through the named storyboards.
        /// </summary>
        private void EnableMainWindow_After_PRE_WORK()
        {
            pt_MainWindow.MainDockPanel.IsEnabled = true;
            Storyboard fadeout_1_to_0 = pt_MainWindow.FindResource("animate_fadeout_1_to_0") as Storyboard;
            Storyboard.SetTarget(fadeout_1_to_0, pt_MainWindow.StackPanelOverlay);
            fadeout_1_to_0.Begin();
            Storyboard fadein_02_to_1 = pt_MainWindow.FindResource("animate_fadein_02_to_1") as Storyboard;
            Storyboard.SetTarget(fadein_02_to_1, pt_MainWindow.MainDockPanel);
            fadein_02_to_1.Begin();
        }
        /// <summary>
        /// Pop message: the overlay appears without a cancel button and starts fading out at once.
        /// </summary>
        private void Message_ShowOverlay_Pop()
        {
            pt_MainWindow.WatingCancelButton.Visibility = Visibility.Collapsed;
            pt_MainWindow.StackPanelOverlay.Visibility = Visibility.Visible;
            Storyboard fadeout_1_to_0 = pt_MainWindow.FindResource("animate_fadeout_1_to_0") as Storyboard;
            Storyboard.SetTarget(fadeout_1_to_0, pt_MainWindow.StackPanelOverlay);
            fadeout_1_to_0.Begin();
        }
        #endregion

        #region EventHandle
        /// <summary>
        /// Wraps the three strings and raises the event synchronously, so HandleCustomEvent has
        /// finished with the message when this returns.
        /// </summary>
        public void RaiseMessageEvent(string message_typ, string message, string sub_message)
        {
            MessageEventArgs args = new MessageEventArgs(message_typ, message, sub_message);
            OnRaiseMessageEvent(args);
        }
        /// <summary>
        /// Both payloads are optional. Callers pass whatever the target case casts them to, for
        /// example an int tab index or a string[] of files.
        /// </summary>
        public void RaiseCommandEvent(string command_typ, Object command_data = null, Object command_pt = null)
        {
            CommandEventArgs args = new CommandEventArgs(command_typ, command_data, command_pt);
            OnRaiseCommandEvent(args);
        }

        // Wrap event invocations inside a protected virtual method
        // to allow derived classes to override the event invocation behavior
        protected virtual void OnRaiseMessageEvent(MessageEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler<MessageEventArgs> raiseEvent = RaiseMessageEventHandler;

            // Event will be null if there are no subscribers
            if (raiseEvent != null)
            {
                raiseEvent(this, e);
            }
        }
        protected virtual void OnRaiseCommandEvent(CommandEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler<CommandEventArgs> raiseEvent = RaiseCommandEventHandler;

            // Event will be null if there are no subscribers
            if (raiseEvent != null)
            {
                raiseEvent(this, e);
            }
        }
        /// <summary>
        /// A file system change callback may arrive on a worker thread. Dispatcher.Invoke runs the
        /// raise synchronously on the UI thread, where the dispatcher cases can touch WPF controls.
        /// </summary>
        private void WorkOnChanged(object source, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(
            new Action(
            delegate ()
                {
                    This.RaiseCommandEvent("Work_Task_ReadFromWorkLog", null, null);
                }
                )
            );
        }

        #endregion

        #region EventArgs
        /// <summary>
        /// Payload of a message key: the type holds the underscore key, Message the heading or main
        /// text, and Sub_Message the detail line or status bar text.
        /// </summary>
        public class MessageEventArgs : EventArgs
        {
            private string message_typ;
            private string message;
            private string sub_message;

            public MessageEventArgs(string t, string s, string subs)
            {
                this.message_typ = t;
                this.message = s;
                this.sub_message = subs;
            }

            public string Message_Typ
            {
                get { return message_typ; }
                set { message_typ = value; }
            }
            public string Message
            {
                get { return message; }
                set { message = value; }
            }
            public string Sub_Message
            {
                get { return sub_message; }
                set { sub_message = value; }
            }
        }
        /// <summary>
        /// Payload of a command key. Command_Data and Command_Pt are untyped, and each case decides
        /// what they hold; for example, a progress report puts the count in Data and a file record
        /// in Pt.
        /// </summary>
        public class CommandEventArgs : EventArgs
        {
            private string command_typ;
            private object command_data;
            private object command_pt;

            public CommandEventArgs(string ct, Object cd, Object cp)
            {
                this.command_typ = ct;
                this.command_data = cd;
                this.command_pt = cp;
            }

            public string Command_Typ
            {
                get { return command_typ; }
                set { command_typ = value; }
            }
            public Object Command_Data
            {
                get { return command_data; }
                set { command_data = value; }
            }
            public Object Command_Pt
            {
                get { return command_pt; }
                set { command_pt = value; }
            }
        }
        #endregion
    }
}
