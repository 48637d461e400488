/*
 * Forwards clicks from this panel's buttons, chosen by the button's Name, to
 * ProgramManager.This.RaiseCommandEvent. The two add buttons first show a DWG file dialog and pass
 * its result along with the clicked button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    /// <summary>
    /// Interaction logic for Panel_Main_Xref.xaml
    /// </summary>
    public partial class Panel_Main_Xref : UserControl
    {
        public string[] listoffiles;
        #region Constructor
        public Panel_Main_Xref()
        {
            InitializeComponent();
        }
        #endregion

        private void ButtonClickEvent(object sender, RoutedEventArgs e)
        {
            // Names not listed are ignored, and the two test commands are raised without any
            // arguments.
            switch (((Button)sender).Name)
            {
                case "Drawing_AddFiles":                     
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Xref_AddDrawings", Ralrero.SharedFunctions.OpenFiles_Dialog_DWG(), sender);
                    break;
                case "Xref_AddFiles":                   
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Xref_AddXrefs", Ralrero.SharedFunctions.OpenFiles_Dialog_DWG(), sender);
                    break;
                case "Xref_Test":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Xref_WorkXrefTest");
                    break;
                case "Drawing_Test":
                    ProgramManager.This.RaiseCommandEvent("Work_Command_Xref_WorkDrawingTest");
                    break;
            }
        }
    }
}
