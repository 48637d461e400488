using System.Windows;

namespace Ralrero
{
    /// <summary>
    /// Shown on the first start of a new build: what the program logs about use.
    /// </summary>
    public partial class UserLogWindow : Window
    {
        public UserLogWindow()
        {
            InitializeComponent();
            Activity_TextBox.Text = ProgramManager.This.user_activity.GetActivity();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
