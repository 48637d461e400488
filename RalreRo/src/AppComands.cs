/*
 * Defines five WPF routed UI commands for window and work actions and connects each to a pair of
 * static handlers. BindCommandsToWindow must be called on a window so that these commands, when
 * raised inside it, reach the Executed and CanExecute handlers here. The Executed handlers do no
 * work themselves: each forwards a string key, plus a tab index for closing a tab, to
 * ProgramManager.This.RaiseCommandEvent. Whether a work command is available comes from the flags
 * on the CommandParameter held at ProgramManager.This.parameter, while closing a tab and pinning
 * the window are always allowed.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Ralrero
{
    /// <summary>
    /// Holds the enable flags that the work commands' CanExecute handlers in AppComands read
    /// through ProgramManager.This.parameter. WPF reads them again only when it re-queries command
    /// state, so a changed flag shows in the UI after the next re-query, which
    /// CommandManager.InvalidateRequerySuggested can force.
    /// </summary>
    public class CommandParameter
    {
        public Boolean Can_Window_CloseTab_Executed
        {
            get;
            set;
        }

        public Boolean Can_Window_Pin_Window
        {
            get;
            set;
        }

        public Boolean Can_Work_StartOne_Executed
        {
            get;
            set;
        }

        public Boolean Can_Work_StartAll_Executed
        {
            get;
            set;
        }

        public Boolean Can_Work_Script_Test
        {
            get;
            set;
        }

    }

    public static class AppComands
    {
        #region Class Variables
        static RoutedUICommand _Window_CloseTab;
        static RoutedUICommand _Window_Pin_Window;
        static RoutedUICommand _Work_StartOne;
        static RoutedUICommand _Work_StartAll;
        static RoutedUICommand _Work_Script_Test;
        #endregion // Class Variables

        #region Constructors
        /// <summary>
        /// Creates each command once, with AppComands as its owner type; the first argument is the
        /// display text and the second is the command name. The static properties below return
        /// these same instances, and CommandBinding matching relies on that.
        /// </summary>
        static AppComands()
        {
            _Window_CloseTab = new RoutedUICommand
                (
                       "Close this tab! ",
                       "Window_CloseTab",
                       typeof(AppComands)
                );

            _Window_Pin_Window = new RoutedUICommand
                (
                       "Pin Window, always on top. ",
                       "Window_Pin_Window",
                       typeof(AppComands)
                );

            _Work_StartOne = new RoutedUICommand
                (
                     "Start Activ Work",
                     "Work_StartOne",
                     typeof(AppComands)
                );

            _Work_StartAll = new RoutedUICommand
                (
                     "Start All Work",
                     "Work_StartAll",
                     typeof(AppComands)
                );

            _Work_Script_Test = new RoutedUICommand
                (
                     "Test Script",
                     "Work_Script_Test",
                     typeof(AppComands)
                );
        }

        /// <summary>
        /// Adds one CommandBinding per command to the window's CommandBindings, tying each command
        /// to its Executed and CanExecute handler below.
        /// </summary>
        public static void BindCommandsToWindow(Window window)
        {
            window.CommandBindings.Add(new CommandBinding(
                AppComands.Window_CloseTab,
                AppComands.Window_CloseTab_Executed,
                AppComands.Window_CloseTab_CanExecute));

            window.CommandBindings.Add(new CommandBinding(
                AppComands.Window_Pin_Window,
                AppComands.Window_Pin_Window_Executed,
                AppComands.Window_Pin_Window_CanExecute));

            window.CommandBindings.Add(new CommandBinding(
                AppComands.Work_StartOne,
                AppComands.Work_StartOne_Executed,
                AppComands.Work_StartOne_CanExecute));


            window.CommandBindings.Add(new CommandBinding(
                AppComands.Work_StartAll,
                AppComands.Work_StartAll_Executed,
                AppComands.Work_StartAll_CanExecute));

            window.CommandBindings.Add(new CommandBinding(
                AppComands.Work_Script_Test,
                AppComands.Work_Script_Test_Executed,
                AppComands.Work_Script_Test_CanExecute));

        }
        #endregion // Constructors

        #region Public Commands
        ////Script_Test
        public static RoutedUICommand Work_Script_Test
        {
            get { return _Work_Script_Test; }
        }

        /// <summary>
        /// Raises the key Work_Script_Test with no arguments; the receiver of ProgramManager's
        /// command event decides what happens next.
        /// </summary>
        public static void Work_Script_Test_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_Script_Test", null, null);
        }

        public static void Work_Script_Test_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProgramManager.This.parameter.Can_Work_Script_Test;
        }
        ////Work_StartAll

        public static RoutedUICommand Work_StartAll
        {
            get { return _Work_StartAll; }
        }

        /// <summary>
        /// Raises the key Work_MakeChanges_StartAll, which is not the command's own name, so the
        /// receiver must listen for this key.
        /// </summary>
        public static void Work_StartAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_MakeChanges_StartAll", null, null);
        }

        public static void Work_StartAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProgramManager.This.parameter.Can_Work_StartAll_Executed;
        }

        ////Work_StartOne

        public static RoutedUICommand Work_StartOne
        {
            get { return _Work_StartOne; }
        }

        /// <summary>
        /// Raises Work_MakeChanges_StartOne, not the command name, with no arguments.
        /// </summary>
        public static void Work_StartOne_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProgramManager.This.RaiseCommandEvent("Work_MakeChanges_StartOne",null,null);
        }

        public static void Work_StartOne_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProgramManager.This.parameter.Can_Work_StartOne_Executed;
        }

        ////Window_CloseTab

        public static RoutedUICommand Window_CloseTab
        {
            get { return _Window_CloseTab; }
        }

        /// <summary>
        /// Acts only when the routed source's runtime type is exactly TabItem, because the full
        /// type name is compared as a string, so subclasses and other sources are ignored. The
        /// tab's position in its parent TabControl's Items becomes the first argument of
        /// Work_Close; for example, the third tab gives 2.
        /// </summary>
        public static void Window_CloseTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Source.GetType().ToString() == "System.Windows.Controls.TabItem")
            {
                System.Windows.Controls.TabItem pt = (System.Windows.Controls.TabItem)e.Source;
                int t = ((System.Windows.Controls.TabControl)pt.Parent).Items.IndexOf(pt);

                ProgramManager.This.RaiseCommandEvent("Work_Close", t, null);
            }
        }

        /// <summary>
        /// Always true; unlike the work commands, no CommandParameter flag is read.
        /// </summary>
        public static void Window_CloseTab_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        ////Window_Pin_Window

        public static RoutedUICommand Window_Pin_Window
        {
            get { return _Window_Pin_Window; }
        }

        public static void Window_Pin_Window_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Raises General_AlwaysOnTop; this handler keeps no state, so the receiver of the
            // event decides whether the window ends up pinned or unpinned.
            ProgramManager.This.RaiseCommandEvent("General_AlwaysOnTop", null, null);
        }

        /// <summary>
        /// Always true, without reading any CommandParameter flag.
        /// </summary>
        public static void Window_Pin_Window_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion
    }
}
