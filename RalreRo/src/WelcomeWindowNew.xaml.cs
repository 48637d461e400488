using System;
using System.Windows;
using System.Windows.Threading;

namespace Ralrero
{
    /// <summary>
    /// The start window: shows the sponsors (filled by SponsorUpdate) and closes by itself after
    /// C_WAIT_TIME_WELCOME_WINDOW seconds.
    /// </summary>
    public partial class WelcomeWindowNew : Window
    {
        public WelcomeWindowNew()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            new SponsorUpdate(this).Update();

            DispatcherTimer close_timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(ProgramSetting.C_WAIT_TIME_WELCOME_WINDOW) };
            close_timer.Tick += (t_sender, t_e) =>
            {
                close_timer.Stop();
                Close();
            };
            close_timer.Start();
        }
    }
}
