/*
 * Declares the calls the program makes on an AutoCAD wrapper, so callers need not know which
 * version's wrapper they hold. Most of these calls return a bool, and callers can both read and
 * set the two error properties.
 */
namespace CaIAcad
{
    using System.Collections.Generic;

    /// <summary>
    /// What the program (003) calls on the wrapper of whichever AutoCAD version it found or started.
    /// </summary>
    public interface IAcad
    {
        string Last_Error { get; set; }
        string Last_Error_Message { get; set; }
        bool AutoCAD_Visual { get; set; }
        bool IsAutocadReady();
        bool Command(string main_command, string sub_command);
        bool Open_Template_If_There_Is_No_Doc();
        bool API_Open_file(string file_name);
        bool API_File_ReadOnly();
        bool API_Script_Run(string file);
        List<string> API_Get_Layouts();
        bool API_Change_Layout(string layout_name);
        bool API_Save_Close_file(bool save);
        /// <summary>
        /// This is a long, the same type as the HWND property of the COM AcadApplication.
        /// </summary>
        long Get_AutoCAD_HWND();
        void OpenFile(string file);
        bool CloseFile(string file, bool save);
        string GetPoint(string message);
        string GetBlockName();
    }
}
