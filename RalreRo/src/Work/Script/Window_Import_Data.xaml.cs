/*
 * Modal choice dialog: each button records its own Name as the result and closes the window, and
 * the caller reads the result afterwards.
 */
using System.Windows;
using System.Windows.Controls;


namespace Ralrero.Work.Script {
    /// <summary>
    /// Window_Import_Data.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Import_Data : Window {

        /// <summary>
        /// Stays empty when the window is closed without pressing any of the three buttons.
        /// </summary>
        public string dlg_Result = "";


        public Window_Import_Data() {
            InitializeComponent();
        }

       


        private void Button_Yes_Click(object sender, RoutedEventArgs e) {
            // 输出相应命令结果
            dlg_Result = ((Button)sender).Name;

            // The result is set before closing, so a caller reading it after ShowDialog returns
            // sees the pressed button.
            Close();
        }
        private void Button_Try_Again_Click(object sender, RoutedEventArgs e) {
            // 输出相应命令结果
            dlg_Result = ((Button)sender).Name;

            Close();
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e) {
            // 输出相应命令结果
            dlg_Result = ((Button)sender).Name;

            Close();
        }

    }
}
