/*
 * A test-script dialog that records which button closed it and reports that choice as a command
 * event. close_result starts empty. A button sets it to Close, Undo or Cancel, raises the matching
 * command and closes the window. If the window closes any other way, the result is still empty and
 * Window_Closed raises the Cancel command.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using System.Windows.Media.Effects;

namespace Ralrero
{
    /// <summary>
    /// Interaction logic for Window_Test_Script.xaml
    /// </summary>
    public partial class Window_Test_Script : Window
    {
        public string close_result = "";
        public Window_Test_Script()
        {
            InitializeComponent();
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            switch ((sender as Button).Name)
            {
                case "Button_Close_File":
                    close_result = "Close";
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_TestScriptWindow_Close", null, null);
                    break;
                case "Button_Undo_Changes":
                    close_result = "Undo";
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_TestScriptWindow_Undo", null, null);
                    break;
                case "Button_Cancel":
                    close_result = "Cancel";
                    ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_TestScriptWindow_Cancel", null, null);
                    break;
                default:
                    break;
            }

            // Close runs for every button. A button with an unmatched name leaves close_result
            // empty, so Window_Closed then reports Cancel.
            Close();

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A non-empty result means a button already raised its command, so this check stops a
            // second command on close.
            if (close_result == "")
            {
                ProgramManager.This.RaiseCommandEvent("Work_Command_ScriptBatch_TestScriptWindow_Cancel", null, null); 
            }
        }
    }
}
