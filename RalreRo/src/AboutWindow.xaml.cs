using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Ralrero
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            // GetEntryAssembly returns null when called from unmanaged code, which would throw
            // here.
            labelVersion.Content = Assembly.GetEntryAssembly().GetName().Version.ToString();
            labelCopyright.Content = "Copyright © 2017 Jane Example";
            labelCompanyName.Content = "Example Software";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
