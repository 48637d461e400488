using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Ralrero
{
    /// <summary>
    /// Shows the latest message in the status bar's message item (StatusBar_Message).
    /// </summary>
    public class StatusBarMessenger
    {
        private TextBlock message_text;

        public StatusBarMessenger(StatusBar statusBar)
        {
            message_text = (TextBlock)statusBar.FindName("StatusBar_Message");
        }

        /// <summary>
        /// Replaces the message; colour is "Black", "Red" (alerts) or "Debug" (grey).
        /// </summary>
        public void NewMessage(string text, string colour)
        {
            message_text.Text = text;
            message_text.Foreground = colour == "Red" ? Brushes.Red : colour == "Debug" ? Brushes.Gray : Brushes.Black;
        }
    }
}
