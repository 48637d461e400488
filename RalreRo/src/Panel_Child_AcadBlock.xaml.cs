/*
 * Turns user actions on the block panel into named commands sent through
 * ProgramManager.This.RaiseCommandEvent, so the panel holds no work logic itself. Two buttons, a
 * double-click on the block list, a Delete key press and a layout selection change each raise one
 * fixed command string, and only the Delete case passes an extra object.
 */
namespace Ralrero
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Логика взаимодействия для Panel_Child_AcadBlock.xaml
    /// </summary>
    public partial class Panel_Child_AcadBlock
    {
        public ListBox pt_BlockListBox;

        public string Panel_Name = "BLOCK ";

        public Panel_Child_AcadBlock()
        {
            InitializeComponent();
        }

        private void Button_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            Button mButton = (Button)sender;

            // The button's Name picks the command, and each command string is the same as the
            // button name; a button with any other name raises nothing.
            switch (mButton.Name)
            {
                case "Work_Command_AcadBlock_StartReadBlock":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlock_StartReadBlock", null, null);
                    break;

                case "Work_Command_AcadBlock_GenerateGridMatrix":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlock_GenerateGridMatrix", null, null);
                    break;
            }
        }

        private void ListBoxFiles_KeyUp(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // The third argument is the shared file list held by ProgramManager, not this
                // panel's block list.
                ProgramManager.This.RaiseCommandEvent("FileList_Remove", null, ProgramManager.This.pt_ListBoxFiles);
            }
        }

        private void BlockListBox_MouseDoubleClick(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With no selection SelectedIndex is -1 and nothing is raised; otherwise this acts
            // like the GenerateGridMatrix button.
            if (this.BlockListBox.SelectedIndex >= 0)
            {
                ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlock_GenerateGridMatrix", null, null);
            }
        }

        private void Layout_Select_SelectionChanged(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Every layout selection change asks for the block list to be refreshed.
            ProgramManager.This.RaiseCommandEvent("Work_Command_AcadBlock_UppdateBlockList", null, null);
        }
    }
}
