using System.Windows;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Acad = Autodesk.AutoCAD.Internal.Utils;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace RalreRo {
    /// <summary>
    /// Holds empty handlers and methods with no callers in the shown code; nothing here runs, so
    /// removing or filling them changes no shown behaviour.
    /// </summary>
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
