/*
 * Holds four members with empty bodies, so calling any of them has no effect.
 */
using System.Windows;

namespace RalreRo {
    internal class OldStuff {
        public void ReadBlockFromFile() {
        }

        private void Button_ClickReadBlock(object sender, RoutedEventArgs e) {
        }

        private void ButtonReadBlock_Click(object sender, RoutedEventArgs e) {

        }

        public void WriteChangesToFile() {
        }
    }
}
