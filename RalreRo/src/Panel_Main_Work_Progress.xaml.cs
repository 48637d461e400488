/*
 * Shows work progress in a list box and keeps two user options, auto-scroll and
 * keep-window-on-top, in the program settings as the strings "true" and "false". On load the check
 * boxes and the main window's Topmost flag are set from the stored strings; on a check box change
 * the setting dictionary is updated and the settings are written at once. One button either closes
 * the work view or cancels the running work, chosen by its current caption. When auto-scroll is
 * on, each newly added list item is scrolled into view.
 */
namespace Ralrero
{
    using System;
    using System.Windows.Controls;
    using System.Windows;
    using System.Collections.Specialized;

    /// <summary>
    /// Логика взаимодействия для Panel_Main_Work_Progress.xaml
    /// </summary>
    public partial class Panel_Main_Work_Progress
    {
        public Panel_Main_Work_Progress()
        {
            // Work_ListBox exists only after InitializeComponent, so the subscription to its Items
            // change event must stay after this call.
            InitializeComponent();

            ((INotifyCollectionChanged)this.Work_ListBox.Items).CollectionChanged += this.mListBox_CollectionChanged;
        }

        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            // Only the exact lowercase string "true" checks the box; any other stored value leaves
            // it unchecked.
            if (ProgramManager.This.Program_Settings.Get_Setting("User_WorkProgress_AutoScroll") == "true")
            {
                this.checkBox_AutoScroll.IsChecked = true;
            }
            else
            {
                this.checkBox_AutoScroll.IsChecked = false;
            }

            if (ProgramManager.This.Program_Settings.Get_Setting("User_WorkProgress_OnTop") == "true")
            {
                this.checkBox_OnTop.IsChecked = true;
                ProgramManager.This.pt_MainWindow.Topmost = true;
            }
            else
            {
                this.checkBox_OnTop.IsChecked = false;
                ProgramManager.This.pt_MainWindow.Topmost = false;
            }
        }

        private void Button_CanselOrClose_Click(Object sender, RoutedEventArgs e)
        {
            // The caption decides the action and the comparison is case-sensitive; a caption other
            // than "Close" or "Cancel" does nothing.
            if (this.Button_CanselOrClose.Content.ToString() == "Close")
            {
                // Topmost is cleared first so the main window does not stay above other windows
                // after the work view closes.
                ProgramManager.This.pt_MainWindow.Topmost = false;
                // The selected tab index is sent so the receiver knows which tab to close.
                ProgramManager.This.RaiseCommandEvent("Work_Close", ProgramManager.This.pt_MainTabControl.SelectedIndex, null);
            }

            if (this.Button_CanselOrClose.Content.ToString() == "Cancel")
            {
                ProgramManager.This.RaiseCommandEvent("Work_Event_WorkCanceling", null, null);
            }
        }

        private void mListBox_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions scroll, and only to the first new item.
            if ((this.checkBox_AutoScroll.IsChecked == true) && (e.Action == NotifyCollectionChangedAction.Add))
            {
                this.Work_ListBox.ScrollIntoView(e.NewItems[0]);
            }
        }

        private void checkBox_Checked(Object sender, RoutedEventArgs e)
        {
            // The handler reads IsChecked instead of assuming it is checked, so it serves turning
            // an option off as well as on.
            CheckBox mCheckBox = (CheckBox)sender;

            switch (mCheckBox.Name)
            {
                case "checkBox_OnTop":
                    if (mCheckBox.IsChecked == true)
                    {
                        ProgramManager.This.pt_MainWindow.Topmost = true;
                        ProgramManager.This.Program_Settings.Setting_Dictionary["User_WorkProgress_OnTop"] = "true";
                    }
                    else
                    {
                        ProgramManager.This.pt_MainWindow.Topmost = false;
                        ProgramManager.This.Program_Settings.Setting_Dictionary["User_WorkProgress_OnTop"] = "false";
                    }

                    break;

                case "checkBox_AutoScroll":
                    if (mCheckBox.IsChecked == true)
                    {
                        ProgramManager.This.Program_Settings.Setting_Dictionary["User_WorkProgress_AutoScroll"] = "true";
                    }
                    else
                    {
                        ProgramManager.This.Program_Settings.Setting_Dictionary["User_WorkProgress_AutoScroll"] = "false";
                    }

                    break;
            }

            // Settings are written on every call, even for a check box whose name matches neither
            // case.
            ProgramManager.This.Program_Settings.WriteSettings();
        }
    }
}
