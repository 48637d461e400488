/*
 * Shows a prompt whose text and Skip button depend on the type string passed to the constructor,
 * and records in Result which button closed it, for the caller to read after the window closes.
 * The type is stored at construction and only applied in Window_Loaded, once the controls are
 * loaded. Any click through Button_Click closes the window.
 */
using System;
using System.Windows;

namespace Ralrero
{
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Stays empty if the window closes without one of the three named buttons, so "" means
        /// none of them was pressed.
        /// </summary>
        public string Result = "";
        private string Message_Typ = "";            
        public MessageWindow(string typ)
        {
            InitializeComponent();
            Message_Typ = typ;            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The runtime type name is compared exactly, so a subclass of Button is not matched
            // and its click only closes the window.
            if (sender.GetType().ToString() == "System.Windows.Controls.Button")
            {
                var button = (System.Windows.Controls.Button)sender;
                // Maps the button's name to the result, e.g. Button_Retry gives "Retry".
                switch (button.Name)
                {
                    case "Button_Retry":
                        Result = "Retry";
                        break;
                    case "Button_Skip":
                        Result = "Skip";
                        break;
                    case "Button_Cancel":
                        Result = "Cancel";
                        break;
                    default:
                        break;
                }
            }
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any other type leaves the text and button visibility unchanged.
            switch (Message_Typ)
            {
                case "Script":
                    {
                        TextBox_Main.Text = "AutoCAD seams stuck in a command, maybe a script have failed!" + Environment.NewLine + Environment.NewLine
                            + "Try open AutoCAD and abort the command by pressing “ESC” key. Close the Drawing and press retry if you want to try again on the same file." + Environment.NewLine
                            + "Skip jumps over current file and continues with the next in the file list." + Environment.NewLine
                            + "Cancel work stops all further work.";
                        Button_Skip.Visibility = Visibility.Visible;
                        Button_Skip.IsEnabled = false;
                    }
                    break;
                case "Block":
                    {
                        TextBox_Main.Text = "AutoCAD seams stuck in a command! " + Environment.NewLine + Environment.NewLine
                            + "Try open AutoCAD and abort the command by pressing “ESC” key. Press retry if you want to try again." + Environment.NewLine                            
                            + "Cancel work stops all further work.";
                        Button_Skip.Visibility = Visibility.Hidden;
                    }
                    break;
                default:
                    break;
                    
            }
        }


    }
}
