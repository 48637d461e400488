/*
 * Runs the main WPF window. On load it creates the shared ProgramManager instance and gives it
 * references to the window's tab control, panels, status bar and registry reader. It then checks
 * that the OS bitness matches the build before running the first-start dialogs, privilege and OS
 * checks, command binding and a silent update check. Several UI handlers turn a control's type and
 * Name (split on '_') into a command string for ProgramManager.This.RaiseCommandEvent, so XAML
 * names act as command keys. Token helpers call NativeMethods to report admin group membership,
 * elevation and integrity level. Closing asks for confirmation unless force_close is set, then
 * sends the user's activity text.
 */
using ICSharpCode.AvalonEdit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Ralrero
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Cached results of the three privilege checks, filled in RalreroWindow_Loaded; only the
        /// elevated and run-as-admin values decide whether the administrator warning is shown.
        /// </summary>
        private bool isUserInAdminGroup;
        private bool isProcessElevated;
        private bool isRunAsAdmin;
        /// <summary>
        /// Set before every shutdown that RalreroWindow_Loaded starts, so RalreroWindow_Closing
        /// skips its OK/Cancel prompt and treats the close as confirmed.
        /// </summary>
        private bool force_close;
        /// <summary>
        /// Registry reader shared with ProgramManager through pt_RegIO; it is loaded during startup
        /// before Get is used for lastversion here and for user_id when closing.
        /// </summary>
        private RegistryIO myReg = new RegistryIO();
        private AcadBlockDataCollection acadblockdatacollection = new AcadBlockDataCollection();
        /// <summary>
        /// Bitness this build targets. Startup continues only when
        /// Environment.Is64BitOperatingSystem equals it, e.g. a 32-bit OS with this value true gets
        /// the wrong-version message and shutdown.
        /// </summary>
        private static bool ProgramIsSystem64 = true;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void RalreroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                bool hasError = false;
                string errorText = "";
                // The instance is published through the static This before loading, because the
                // handlers in this window reach it through that property.
                ProgramManager.This = new ProgramManager();
                // A false result from ProgramManager_Load takes the registry-error branch at the
                // end and shuts the application down.
                if (ProgramManager.This.ProgramManager_Load())
                {
                    // Hands the manager references to this window's controls and the registry
                    // reader, so code outside the window can work with them.
                    ProgramManager.This.pt_MainTabControl = Main_TabControl;
                    ProgramManager.This.pt_StatusBar = myStatusBar;
                    ProgramManager.This.pt_MainMiddelGrid = MiddelGrid;
                    ProgramManager.This.pt_MainWindow = this;
                    ProgramManager.This.pt_Right_Panel = RightStackPanel;
                    ProgramManager.This.pt_Left_Panel = LeftStackPanel;
                    ProgramManager.This.pt_RegIO = myReg;
                    if (Environment.Is64BitOperatingSystem == MainWindow.ProgramIsSystem64)
                    {
                        try
                        {
                            // A failure here is shown and recorded in hasError. Initialize still
                            // runs below, but the rest of startup is skipped and the application
                            // shuts down.
                            myReg.Load();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error Reg " + ex.Message + " | " + ex.InnerException?.ToString());
                            hasError = true;
                            errorText += ex.Message;
                        }
                        ProgramManager.This.Initialize();
                        if (!hasError)
                        {
                            new WelcomeWindowNew()
                            {
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            }.ShowDialog();
                            // When the stored lastversion differs from the entry assembly's
                            // version, the user log and AutoCAD version dialogs are shown. The
                            // stored version is updated afterwards, so the dialogs do not return
                            // until the version changes again.
                            if (myReg.Get("lastversion") != Assembly.GetEntryAssembly().GetName().Version.ToString())
                            {
                                UserLogWindow userLogWindow = new UserLogWindow();
                                userLogWindow.ShowDialog();
                                AutoCADVerWindow autoCADVerWindow = new AutoCADVerWindow(ProgramManager.This.Program_Settings);
                                autoCADVerWindow.ShowDialog();
                                myReg.Update_LastVersion(Assembly.GetEntryAssembly().GetName().Version.ToString());
                            }
                            // The temp directory path comes from the loaded settings;
                            // CreateDirectory leaves an existing directory as it is.
                            Directory.CreateDirectory(ProgramManager.This.Program_Settings.Setting_Dictionary["Program_Directory_Temp"]);
                            isUserInAdminGroup = IsUserInAdminGroup();
                            isProcessElevated = IsProcessElevated();
                            isRunAsAdmin = IsRunAsAdmin();
                            // The warning needs elevation or Administrators in the current token,
                            // and also an OS ranked 2 by GetOSVersion_Aktion. For example, Windows
                            // 10 (major 10) shows it, but Windows 7 (6.1, rank 1) does not.
                            if (isProcessElevated || isRunAsAdmin)
                            {
                                if (GetOSVersion_Aktion() > 1)
                                {
                                    MessageBox.Show("You are have started RalreRo as an administrator, it’s not recommended please restart the application without the administrator privileges. You might get problems whit network drives if you continues! ", "Warning!");
                                }
                            }
                            // Rank 0 covers 5.x, 6.0, unrecognized 6.x minors and any other major
                            // version, and triggers the untested-OS warning.
                            if (GetOSVersion_Aktion() < 1)
                            {
                                MessageBox.Show("Operating system (" + GetOSVersion() + ") it’s not recommended or tested for this application!", "Warning!!");
                            }
                            // Fresh command state: closing a tab is allowed and both start
                            // commands stay disabled. It is set up before the commands are bound
                            // to the window.
                            ProgramManager.This.parameter = new CommandParameter();
                            ProgramManager.This.parameter.Can_Window_CloseTab_Executed = true;
                            ProgramManager.This.parameter.Can_Work_StartOne_Executed = false;
                            ProgramManager.This.parameter.Can_Work_StartAll_Executed = false;
                            AppComands.BindCommandsToWindow(this);
                            ProgramManager.This.pt_update.CheckForUpdate_Silent();
                        }
                        else
                        {
                            force_close = true;
                            Close_Ralrero();
                        }
                    }
                    else
                    {
                        // The message names the bitness the build expects, not the one the OS
                        // reports.
                        string bitness = ProgramIsSystem64 ? "64" : "32";
                        MessageBox.Show("Programet är gjort för " + bitness + " bitars system. Var god och starta med rätt system version. Programet kommer avslutas.", "WRONG VERSION", MessageBoxButton.OK);
                        force_close = true;
                        Close_Ralrero();
                    }
                }
                else
                {
                    MessageBox.Show("Registry error, dint not finnd content. Try reinstall RalreRo to solv the problem!");
                    force_close = true;
                    Close_Ralrero();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                force_close = true;
                Close_Ralrero();
            }
            // Runs after the try block on every path, including the ones that have already asked
            // for shutdown.
            Tolbar_debug.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Lets one click on an editable cell that is not editing focus and select it. When
        /// SelectionUnit is FullRow, the containing row is selected instead of the cell. A cell or
        /// row that is already selected is left as it is.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGridCell dataGridCell = sender as System.Windows.Controls.DataGridCell;
            if (dataGridCell != null && !dataGridCell.IsEditing && !dataGridCell.IsReadOnly)
            {
                if (!dataGridCell.IsFocused)
                    dataGridCell.Focus();
                System.Windows.Controls.DataGrid dataGrid = MainWindow.FindVisualParent<System.Windows.Controls.DataGrid>(dataGridCell);
                if (dataGrid != null)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (dataGridCell.IsSelected)
                            return;
                        dataGridCell.IsSelected = true;
                    }
                    else
                    {
                        System.Windows.Controls.DataGridRow dataGridRow = MainWindow.FindVisualParent<System.Windows.Controls.DataGridRow>(dataGridCell);
                        if (dataGridRow == null || dataGridRow.IsSelected)
                            return;
                        dataGridRow.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the value from GetProcessIntegrityLevel to a name. Only these five exact values get
        /// a name, e.g. 8192 gives "Medium"; anything else gives "Unknown".
        /// </summary>
        private string GetLevel()
        {
            string level;
            switch (GetProcessIntegrityLevel())
            {
                case 0:
                    level = "Untrusted";
                    break;
                case 4096:
                    level = "Low";
                    break;
                case 8192:
                    level = "Medium";
                    break;
                case 12288:
                    level = "High";
                    break;
                case 16384:
                    level = "System";
                    break;
                default:
                    level = "Unknown";
                    break;
            }
            return level;
        }

        /// <summary>
        /// Names the OS from the major and minor numbers of Environment.OSVersion. Major 6 is split
        /// by minor, e.g. 6.1 gives "Windows 7", and a 6.x minor above 3 gives "Windows Vista &amp;
        /// above".
        /// </summary>
        public string GetOSVersion()
        {
            int major = Environment.OSVersion.Version.Major;
            switch (major)
            {
                case 5:
                    return "Windows XP";
                case 6:
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return "Windows Vista";
                        case 1:
                            return "Windows 7";
                        case 2:
                            return "Windows 8";
                        case 3:
                            return "Windows 8.1";
                        default:
                            return "Windows Vista & above";
                    }
                case 10:
                    return "Windows 10";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Ranks the same version numbers for RalreroWindow_Loaded: 0 for 5.x, 6.0, other 6.x
        /// minors and unknown majors; 1 for 6.1; 2 for 6.2, 6.3 and 10.
        /// </summary>
        public int GetOSVersion_Aktion()
        {
            int major = Environment.OSVersion.Version.Major;
            switch (major)
            {
                case 5:
                    return 0;
                case 6:
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return 0;
                        case 1:
                            return 1;
                        case 2:
                            return 2;
                        case 3:
                            return 2;
                        default:
                            return 0;
                    }
                case 10:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reports whether the user belongs to Administrators even when the process runs with a
        /// filtered token. When the elevation type read from the token is
        /// TokenElevationTypeLimited, the linked token is checked instead of the current one.
        /// </summary>
        internal bool IsUserInAdminGroup()
        {
            bool isAdmin = false;
            SafeTokenHandle TokenHandle = null;
            SafeTokenHandle safeTokenHandle = null;
            IntPtr elevationTypeInfo = IntPtr.Zero;
            IntPtr linkedTokenInfo = IntPtr.Zero;
            int TokenInformationLength = 0;
            try
            {
              // A failed open throws a Win32Exception built from the last Win32 error; the finally
              // block still releases whatever was already allocated.
              if (!NativeMethods.OpenProcessToken(Process.GetCurrentProcess().Handle, 10U, out TokenHandle))
                throw new Win32Exception();
              // Elevation type and linked token are only queried on major version 6 or later; on
              // older systems the duplicate-token path below is used.
              if (Environment.OSVersion.Version.Major >= 6)
              {
                // The elevation type is read as a 4-byte integer from a buffer of exactly that
                // size.
                TokenInformationLength = 4;
                elevationTypeInfo = Marshal.AllocHGlobal(TokenInformationLength);
                if (elevationTypeInfo == IntPtr.Zero)
                  throw new Win32Exception();
                if (!NativeMethods.GetTokenInformation(TokenHandle, TOKEN_INFORMATION_CLASS.TokenElevationType, elevationTypeInfo, TokenInformationLength, out TokenInformationLength))
                  throw new Win32Exception();
                if (Marshal.ReadInt32(elevationTypeInfo) == (int)TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited)
                {
                  // The linked token comes back as a handle, so the buffer is pointer sized (4 or
                  // 8 bytes, depending on process bitness).
                  TokenInformationLength = IntPtr.Size;
                  linkedTokenInfo = Marshal.AllocHGlobal(TokenInformationLength);
                  if (linkedTokenInfo == IntPtr.Zero)
                    throw new Win32Exception();
                  if (!NativeMethods.GetTokenInformation(TokenHandle, TOKEN_INFORMATION_CLASS.TokenLinkedToken, linkedTokenInfo, TokenInformationLength, out TokenInformationLength))
                    throw new Win32Exception();
                  // Wrapping the linked handle in SafeTokenHandle lets the finally block close it
                  // in the same way as a duplicated token.
                  safeTokenHandle = new SafeTokenHandle(Marshal.ReadIntPtr(linkedTokenInfo));
                }
              }
              // Still null when the elevation type was not Limited or the OS is older than 6. In
              // that case a duplicate of the process token at identification level is used for the
              // role check.
              if (safeTokenHandle == null)
              {
                if (!NativeMethods.DuplicateToken(TokenHandle, SECURITY_IMPERSONATION_LEVEL.SecurityIdentification, out safeTokenHandle))
                  throw new Win32Exception();
              }
              // The role check uses whichever token was chosen, so with a limited token it reports
              // the membership of the full linked token.
              isAdmin = new WindowsPrincipal(new WindowsIdentity(safeTokenHandle.DangerousGetHandle())).IsInRole(WindowsBuiltInRole.Administrator);
            }
            finally
            {
              // Cleanup runs on success and after any thrown Win32Exception, closing both handles
              // and freeing both unmanaged buffers.
              if (TokenHandle != null)
              {
                TokenHandle.Close();
                TokenHandle = null;
              }
              if (safeTokenHandle != null)
              {
                safeTokenHandle.Close();
                safeTokenHandle = null;
              }
              if (elevationTypeInfo != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(elevationTypeInfo);
                elevationTypeInfo = IntPtr.Zero;
              }
              if (linkedTokenInfo != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(linkedTokenInfo);
                linkedTokenInfo = IntPtr.Zero;
              }
            }
            return isAdmin;
        }

        /// <summary>
        /// Checks Administrators membership on the token the process actually runs with, without
        /// the linked-token lookup of IsUserInAdminGroup.
        /// </summary>
        internal bool IsRunAsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Reads a TOKEN_ELEVATION structure sized with Marshal.SizeOf from the process token; a
        /// nonzero TokenIsElevated gives true. A failing native call throws instead of returning
        /// false, and the handle and buffer are still released.
        /// </summary>
        internal bool IsProcessElevated()
        {
            bool isElevated = false;
            SafeTokenHandle TokenHandle = null;
            int TokenInformationLength = 0;
            IntPtr TokenInformation = IntPtr.Zero;
            try
            {
              if (!NativeMethods.OpenProcessToken(Process.GetCurrentProcess().Handle, 8U, out TokenHandle))
                throw new Win32Exception();
              TokenInformationLength = Marshal.SizeOf(typeof(TOKEN_ELEVATION));
              TokenInformation = Marshal.AllocHGlobal(TokenInformationLength);
              if (TokenInformation == IntPtr.Zero)
                throw new Win32Exception();
              if (!NativeMethods.GetTokenInformation(TokenHandle, TOKEN_INFORMATION_CLASS.TokenElevation, TokenInformation, TokenInformationLength, out TokenInformationLength))
                throw new Win32Exception();
              isElevated = ((TOKEN_ELEVATION) Marshal.PtrToStructure(TokenInformation, typeof(TOKEN_ELEVATION))).TokenIsElevated != 0;
            }
            finally
            {
              if (TokenHandle != null)
              {
                TokenHandle.Close();
                TokenHandle = null;
              }
              if (TokenInformation != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(TokenInformation);
                TokenInformation = IntPtr.Zero;
                TokenInformationLength = 0;
              }
            }
            return isElevated;
        }

        /// <summary>
        /// Gets the integrity value with two GetTokenInformation calls, one to learn the size and
        /// one to read the data. Any failed step throws, so callers such as GetLevel see an
        /// exception rather than a fallback value.
        /// </summary>
        internal int GetProcessIntegrityLevel()
        {
            int integrityLevel = -1;
            SafeTokenHandle TokenHandle = null;
            int TokenInformationLength = 0;
            IntPtr TokenInformation = IntPtr.Zero;
            try
            {
              if (!NativeMethods.OpenProcessToken(Process.GetCurrentProcess().Handle, 8U, out TokenHandle))
                throw new Win32Exception();
              // The first query passes no buffer and is expected to fail while reporting the
              // length it needs. Only error code 122 is let through; any other error is thrown.
              if (!NativeMethods.GetTokenInformation(TokenHandle, TOKEN_INFORMATION_CLASS.TokenIntegrityLevel, IntPtr.Zero, 0, out TokenInformationLength))
              {
                int lastWin32Error = Marshal.GetLastWin32Error();
                if (lastWin32Error != 122)
                  throw new Win32Exception(lastWin32Error);
              }
              // The buffer is sized from the length reported by that first call.
              TokenInformation = Marshal.AllocHGlobal(TokenInformationLength);
              if (TokenInformation == IntPtr.Zero)
                throw new Win32Exception();
              if (!NativeMethods.GetTokenInformation(TokenHandle, TOKEN_INFORMATION_CLASS.TokenIntegrityLevel, TokenInformation, TokenInformationLength, out TokenInformationLength))
                throw new Win32Exception();
              // Reads sub-authority index 0 of the label's SID as a 32-bit integer. GetLevel
              // matches this value, e.g. 12288 becomes "High".
              integrityLevel = Marshal.ReadInt32(NativeMethods.GetSidSubAuthority(((TOKEN_MANDATORY_LABEL) Marshal.PtrToStructure(TokenInformation, typeof(TOKEN_MANDATORY_LABEL))).Label.Sid, 0U));
            }
            finally
            {
              if (TokenHandle != null)
              {
                TokenHandle.Close();
                TokenHandle = null;
              }
              if (TokenInformation != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(TokenInformation);
                TokenInformation = IntPtr.Zero;
                TokenInformationLength = 0;
              }
            }
            return integrityLevel;
        }

        /// <summary>
        /// Walks up the visual tree starting with the element itself, so a matching element is
        /// returned as is. Returns null once a parent is missing or is not a UIElement.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            for (UIElement reference = element; reference != null; reference = VisualTreeHelper.GetParent(reference) as UIElement)
            {
                switch (reference)
                {
                    case T obj:
                        return obj;
                    default:
                        continue;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Depth-first search that tests each child before searching its subtree, so it returns the
        /// first match in that order. Returns null when nothing matches or depObj is null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int index = 0; index < VisualTreeHelper.GetChildrenCount(depObj); ++index)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, index);
                    if (child != null)
                    {
                        switch (child)
                        {
                            case T _:
                                return (T) child;
                        }
                    }
                    T visualChild = MainWindow.FindVisualChild<T>(child);
                    if (visualChild != null)
                        return visualChild;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Ends the whole application, not only this window; the callers in RalreroWindow_Loaded
        /// set force_close first so the closing prompt is skipped.
        /// </summary>
        private void Close_Ralrero()
        {
            Application.Current.Shutdown();
        }

        public void ConvetGridDataToDataClassTabel()
        {
        }

        private void ButtonDoChanges_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Refocuses the cell only while left Shift is held; otherwise it returns without changing
        /// anything.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, EventArgs e)
        {
            System.Windows.Controls.DataGridCell dataGridCell = sender as System.Windows.Controls.DataGridCell;
            System.Windows.Controls.TextBox visualChild = MainWindow.FindVisualChild<System.Windows.Controls.TextBox>(dataGridCell);
            if (!Keyboard.IsKeyDown(Key.LeftShift))
                return;
            dataGridCell.Focus();
        }

        private void dg_LostFocus(object sender, RoutedEventArgs e)
        {
            MainWindow.FindVisualParent<System.Windows.Controls.DataGrid>((System.Windows.Controls.DataGridRow) sender);
        }

        private void DataGridCell_Unselected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Dispatches by the exact runtime type names of sender and args, so derived types do not
        /// match. For RoutedEventArgs from a Button, its Name picks the command:
        /// Button_FileList_Add passes the result of the DWG file dialog, while the Remove and
        /// New_Work_AcadBlock buttons pass the manager's file list box. Other names and types are
        /// ignored.
        /// </summary>
        public void HandleProgramImputEvent(object sender, EventArgs e)
        {
            string senderType = sender.GetType().ToString();
            string argsType = e.GetType().ToString();
            if (!(argsType == "System.Windows.RoutedEventArgs"))
            {
                if (!(argsType == "System.Windows.DragEventArgs"))
                    return;
            }
            else
            {
                if (senderType == "System.Windows.Controls.Button")
                {
                    string AktionName = ((System.Windows.Controls.Button) sender).Name;
                    if (!(AktionName == "Button_FileList_Add"))
                    {
                        if (!(AktionName == "Button_FileList_Remove"))
                        {
                            if (AktionName == "Button_New_Work_AcadBlock")
                            {
                                ProgramManager.This.RaiseCommandEvent("Work_New_AcadBlock", null, ProgramManager.This.pt_ListBoxFiles);
                                return;
                            }
                        }
                        else
                        {
                            ProgramManager.This.RaiseCommandEvent("FileList_Remove", null, ProgramManager.This.pt_ListBoxFiles);
                            return;
                        }
                    }
                    else
                    {
                        ProgramManager.This.RaiseCommandEvent("FileList_Add", SharedFunctions.OpenFiles_Dialog_DWG(), sender);
                        return;
                    }
                }
                return;
            }
            // A drag is acted on only when it is dropped on a ListBox and carries files; the
            // dropped paths become the FileList_Add parameter.
            if (!(senderType == "System.Windows.Controls.ListBox") || !((DragEventArgs) e).Data.GetDataPresent(DataFormats.FileDrop))
                return;
            ProgramManager.This.RaiseCommandEvent("FileList_Add", (string[]) ((DragEventArgs) e).Data.GetData(DataFormats.FileDrop), sender);
        }

        /// <summary>
        /// Passes the routed event's original source instead of the handling container, so
        /// HandleProgramImputEvent sees the actual child button. The event is then marked handled
        /// so it routes no further.
        /// </summary>
        private void HandleChildEvent(object sender, RoutedEventArgs e)
        {
            object originalSource = e.OriginalSource;
            HandleProgramImputEvent(originalSource, e);
            e.Handled = true;
        }

        /// <summary>
        /// Button names are split on '_' and must start with ToolBar. Work, General and Debug names
        /// raise every part after the first, e.g. ToolBar_Work_StartAll raises "Work_StartAll".
        /// Tools_Settings and Help_About map to Show_Settings and Show_About, and other names do
        /// nothing.
        /// </summary>
        private void ToolBarItemEvent(object sender, RoutedEventArgs e)
        {
            string[] strArray = ((System.Windows.Controls.Button) sender).Name.Split('_');
            if (strArray == null || !(strArray[0] == "ToolBar"))
                return;
            string AktionName = strArray[1];
            if (!(AktionName == "Work"))
            {
                if (!(AktionName == "General"))
                {
                    if (AktionName == "Debug")
                    {
                        ProgramManager.This.RaiseCommandEvent(MainWindow.ArraytoString(0, '_', strArray), null, null);
                        return;
                    }
                    if (AktionName == "Tools")
                    {
                        if (!(strArray[2] == "Settings"))
                            return;
                        ProgramManager.This.RaiseCommandEvent("Show_Settings", null, null);
                        return;
                    }
                    if (AktionName != "Help" || !(strArray[2] == "About"))
                        return;
                    ProgramManager.This.RaiseCommandEvent("Show_About", null, null);
                    return;
                }
            }
            ProgramManager.This.RaiseCommandEvent(MainWindow.ArraytoString(0, '_', strArray), null, null);
        }

        /// <summary>
        /// Joins the elements whose index is greater than ignore_to_index, appending the separator
        /// after each one. The element at ignore_to_index is skipped too: index 0 on
        /// ["ToolBar","Debug","Run"] gives "Debug_Run".
        /// </summary>
        public static string ArraytoString(
          int ignore_to_index,
          char separator,
          string[] array)
        {
            string result = "";
            int index = 0;
            foreach (string s in array)
            {
                if (ignore_to_index < index)
                    result = result + s + separator.ToString();
                ++index;
            }
            // Drops the final character, which is the separator appended after the last kept
            // element.
            result = result.Remove(result.Length - 1);
            return result;
        }

        /// <summary>
        /// Uses the same naming scheme as the toolbar with a Menu prefix. Menu_Tools_Settings,
        /// Menu_Help_About and Menu_Help_Update raise Show_Settings, Show_About and Show_Update;
        /// every other name does nothing.
        /// </summary>
        private void MenuItemEvent(object sender, RoutedEventArgs e)
        {
            string[] strArray = ((System.Windows.Controls.MenuItem) sender).Name.Split('_');
            if (strArray == null || !(strArray[0] == "Menu"))
                return;
            string AktionName = strArray[1];
            if (AktionName == "Tools")
            {
                if (!(strArray[2] == "Settings"))
                    return;
                ProgramManager.This.RaiseCommandEvent("Show_Settings", null, null);
            }
            else if (AktionName == "Help")
            {
                switch (strArray[2])
                {
                    case "About":
                        ProgramManager.This.RaiseCommandEvent("Show_About", null, null);
                        break;
                    case "Update":
                        ProgramManager.This.RaiseCommandEvent("Show_Update", null, null);
                        break;
                }
            }
        }

        private void MainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The command parameter is the current SelectedIndex of Main_TabControl, read from the
            // control rather than from the event args.
            ProgramManager.This.RaiseCommandEvent("Project_UppdateTabIndex", Main_TabControl.SelectedIndex, null);
        }

        /// <summary>
        /// Without force_close the user confirms with OK/Cancel, and Cancel keeps the window open.
        /// After a confirmed or forced close, the registry user_id and ProgramManager's activity
        /// text are sent through OLog.quickSend under a title holding the current time.
        /// </summary>
        private void RalreroWindow_Closing(object sender, CancelEventArgs e)
        {
            MessageBoxResult messageBoxResult;
            if (!force_close)
            {
                messageBoxResult = MessageBox.Show("Do you realy want to close?", "Close", MessageBoxButton.OKCancel);
            }
            else
            {
                messageBoxResult = MessageBoxResult.OK;
            }
            if (messageBoxResult == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
            else
            {
                string str = "userid=" + myReg.Get("user_id") + Environment.NewLine;
                str += ProgramManager.This.user_activity.GetActivity();

                OLog.quickSend("localhost/RalreroLog/save_activity_post.php",
                               "Log -" + DateTime.Now.ToString(),
                               str);
            }
        }

        private void RalreroWindow_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raises the work-cancel command no matter which button sent the click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Event_WorkCanceling", null, null);
        }

        /// <summary>
        /// Only a sender whose exact type is Button is handled, and its Name is used directly as
        /// the command string.
        /// </summary>
        private void Button_Click_Start_Help(object sender, RoutedEventArgs e)
        {
            if (!(sender.GetType().ToString() == "System.Windows.Controls.Button"))
                return;
            ProgramManager.This.RaiseCommandEvent(((System.Windows.Controls.Control) sender).Name, null, null);
        }

        public delegate void ChangedEventHandler(object sender, EventArgs e);
    }
}
