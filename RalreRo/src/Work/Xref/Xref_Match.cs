/*
 * Holds arrays of drawing names and a nested per-drawing record with parent and change indices, a
 * file name and its own name list.
 */
using Microsoft.Win32;
using System.Security.Cryptography;

using System.Windows;
using System.IO;

using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Application = System.Windows.Application;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Path = System.IO.Path;
namespace Ralrero.Work.Xref {
     class Xref_Match {
        private class Drawing {            
            int parent_index;

            int change_index;


            string file_name;

            string[] drawing_list_u;
        }

        string[] drawing_list_org;

        string[] drawing_list_u;
        public void Populate_List() {

        }
        /// <summary>
        /// Being private, only code inside Xref_Match can create instances.
        /// </summary>
        private Xref_Match() {

        }
    }
}
