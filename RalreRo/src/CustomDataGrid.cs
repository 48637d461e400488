/*
 * A DataGrid that handles Copy and Paste itself through class command bindings. Both commands walk
 * SelectedCells to check that the selection is contiguous, then take the lowest and highest row
 * and column. Each display column is mapped to an index into BlockGridCollection.Properties by
 * parsing its binding path "Properties[n]". Copy writes the block to the clipboard as
 * tab-separated text with CRLF line breaks. Paste reads rows from ClipboardHelper, writes them
 * through each property's Value, and repeats the clipboard data when the selection is larger. Rows
 * of any other type are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ralrero
{
    public class CustomDataGrid : DataGrid
    {

        /// <summary>
        /// Registers once for the type, so every instance sends Ctrl+C and Ctrl+V to the handlers
        /// below instead of the default DataGrid ones.
        /// </summary>
        static CustomDataGrid()
        {
            CommandManager.RegisterClassCommandBinding(typeof(CustomDataGrid), new CommandBinding(ApplicationCommands.Paste, new ExecutedRoutedEventHandler(OnExecutedPaste), new CanExecuteRoutedEventHandler(OnCanExecutePaste)));
            CommandManager.RegisterClassCommandBinding(typeof(CustomDataGrid), new CommandBinding(ApplicationCommands.Copy, new ExecutedRoutedEventHandler(OnExecutedCopy), new CanExecuteRoutedEventHandler(OnCanExecuteCopy)));

        }
        /// <summary>
        /// Static handlers forward to the instance methods so that derived grids can override them.
        /// </summary>
        private static void OnCanExecutePaste(object target, CanExecuteRoutedEventArgs args)
        {
            CustomDataGrid dataGridCtrl = (CustomDataGrid)target;
            dataGridCtrl.OnCanExecutePaste(args);
        }

        protected virtual void OnCanExecutePaste(CanExecuteRoutedEventArgs args)
        {

            // Enabled whenever there is a current cell. Setting Handled stops the command from
            // routing further.
            args.CanExecute = CurrentCell != null;
           
            args.Handled = true;
        }
        private static void OnExecutedPaste(object target, ExecutedRoutedEventArgs args)
        {
            CustomDataGrid dataGridCtrl = (CustomDataGrid)target;
            dataGridCtrl.OnExecutedPaste(args);
        }

        protected virtual void OnExecutedPaste(ExecutedRoutedEventArgs args)
        {

            List<string[]> clipboardData = ClipboardHelper.ParseClipboardData();
            Int32 low_rowId, high_rowId;
            bool pastetoRow = true;

            int numSelcells = SelectedCells.Count;


            List<int> listRowIdxs = new List<int>();
            List<int> listColIdxs = new List<int>();

            // We need to make sure that all of the selected cells are in a continuous form. For example no selected rows?
            int lastRowId = -1;
            int lastColId = -1;
            int firstColId = -1;
            // Walks cells in the order SelectedCells returns them. Each cell must be on the same
            // row as the previous cell or the next row. Its column must be the same, the next one,
            // or lower, which allows a wrap back to the start of a row. At the first wrap,
            // firstColId keeps the highest column reached, and any later cell to the right of it
            // breaks the rectangle. For example, cells (0,1) (0,2) (1,1) (1,2) pass, but adding
            // (1,3) fails. A skipped row or column also fails.
            foreach (DataGridCellInfo cell in this.SelectedCells)
            {
                int rowidx = this.Items.IndexOf(cell.Item);
                int colidx = cell.Column.DisplayIndex;

                if (lastRowId == -1)
                {
                    lastRowId = rowidx;
                    lastColId = colidx;


                }

                if (rowidx == lastRowId || rowidx == (lastRowId + 1))
                {
                    if (lastColId == colidx || lastColId + 1 == colidx || colidx < lastColId) // account for reverse copy and paste
                    {
                        //we may need to get the min and max values

                        if (colidx < lastColId && firstColId == -1) { firstColId = lastColId; }


                        if (firstColId < colidx && firstColId != -1)
                        {
                            pastetoRow = false;
                        }






                        listRowIdxs.Add(rowidx);
                        listColIdxs.Add(colidx);
                    }
                    else
                    {
                        pastetoRow = false;
                    }

                    lastRowId = rowidx;
                    lastColId = colidx;

                }
                else
                {
                    pastetoRow = false;
                }




            }

            // Nothing is pasted unless the whole selection passed the check.
            if (pastetoRow == true && listRowIdxs.Count > 0)
            {



                int low_colId;
                high_rowId = listRowIdxs[0];




                low_rowId = listRowIdxs[0];
                foreach (int i in listRowIdxs)
                {

                    if (i > high_rowId)
                    {
                        high_rowId = i;
                    }

                    if (i < low_rowId)
                    {
                        low_rowId = i;
                    }


                }
                low_colId = listColIdxs[0];
                int high_colId = listColIdxs[0];

                foreach (int si in listColIdxs)
                {

                    if (si > high_colId)
                    {
                        high_colId = si;
                    }

                    if (si < low_colId)
                    {
                        low_colId = si;
                    }
                }



                int clip_Idx = 0;

                // Repeats the clipboard data over the selection. clip_Idx wraps over clipboard
                // rows and rd_Idx over the values in a row. For example, a single copied value
                // fills a 3x2 selection entirely, and two copied rows pasted into three rows give
                // clipboard rows 0, 1, 0.
                for (int i = low_rowId; i <= high_rowId; i++)
                {
                    if (clip_Idx >= clipboardData.Count)
                    {
                        clip_Idx = 0;
                    }

                    int rd_Idx = 0;
                    for (int s = low_colId; s <= high_colId; s++)
                    {


                        if (rd_Idx >= clipboardData[clip_Idx].Length)
                        {
                            rd_Idx = 0;
                        }





                        // Each column in the range must be a DataGridBoundColumn bound to a path
                        // such as "Properties[3]". Stripping the text around the number leaves
                        // "3", and Convert.ToInt32 throws a FormatException for any other path
                        // shape.
                        string iname = (((Binding)((DataGridBoundColumn)this.ColumnFromDisplayIndex(s)).Binding).Path.Path);




                        var rowitem = this.Items[i];
                        var coldata = clipboardData[clip_Idx][rd_Idx++];

                        String strIndex = iname.Replace("Properties[", "").Replace("]", "");

                        // Matches the row item by its full type name. For other row types the
                        // clipboard value is still used up, because rd_Idx has already advanced.
                        if (rowitem.GetType().ToString() == "Ralrero.BlockGridCollection")
                        {
                            BlockGridCollection prop = (BlockGridCollection)rowitem;

                            int indexOfItem = Convert.ToInt32(strIndex);
                            if (indexOfItem >= 0)
                            {
                                // Writes through the Value setter, so the File Name and Layout
                                // rules, HasChange and the row's change count all apply to pasted
                                // data.
                                prop.Properties[indexOfItem].Value = coldata;
                            }






                        }



                    }
                    clip_Idx++;
                }


            }
        }
        private static void OnCanExecuteCopy(object target, CanExecuteRoutedEventArgs args)
        {
            CustomDataGrid dataGridCtrl = (CustomDataGrid)target;
            dataGridCtrl.OnCanExecuteCopy(args);
        }
        protected override void OnCanExecuteCopy(CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = CurrentCell != null;
            args.Handled = true;
       
        }
        private static void OnExecutedCopy(object target, ExecutedRoutedEventArgs args)
        {
            CustomDataGrid dataGridCtrl = (CustomDataGrid)target;
            dataGridCtrl.OnExecutedCopy(args);
        }

        /// <summary>
        /// Uses the same contiguity check and bounds as paste, with rowsel as the pass/fail flag.
        /// If the check fails, the clipboard is left unchanged.
        /// </summary>
        protected override void OnExecutedCopy(ExecutedRoutedEventArgs args)
        {
            
                List<string> rowItems = new List<string>();
                Boolean rowsel = true;

                int numSelcells = SelectedCells.Count;

                int low_rowId;
                int high_rowId;

                List<int> listRowIdxs = new List<int>();
                List<int> listColIdxs = new List<int>();

                // We need to make sure that all of the selected cells are in a continuous form. For example no selected rows?
                int lastRowId = -1;
                int lastColId = -1;
                int firstColId = -1;

                foreach (DataGridCellInfo cell in this.SelectedCells)
                {
                    int rowidx = this.Items.IndexOf(cell.Item);
                    int colidx = cell.Column.DisplayIndex;

                    if (lastRowId == -1)
                    {
                        lastRowId = rowidx;
                        lastColId = colidx;


                    }

                    if (rowidx == lastRowId || rowidx == (lastRowId + 1))
                    {
                        if (lastColId == colidx || lastColId + 1 == colidx || colidx < lastColId) // account for reverse copy and paste
                        {
                            //we may need to get the min and max values

                            if (colidx < lastColId && firstColId == -1) { firstColId = lastColId; }


                            if (firstColId < colidx && firstColId != -1)
                            {
                                rowsel = false;
                            }


                        
        
                        listRowIdxs.Add(rowidx);
                        listColIdxs.Add(colidx);
                        }
                    else
                   {
                     rowsel = false;
                   }

                    lastRowId = rowidx;
                    lastColId = colidx;

                    }
                    else
                   {
                     rowsel = false;
                   }


                }

                if (listRowIdxs.Count > 0 && listColIdxs.Count >0 )
                {
                   if(rowsel==true) 
                   {


                    high_rowId = listRowIdxs[0];
                    low_rowId = listRowIdxs[0];


                    foreach (int i in listRowIdxs)
                    {

                        if (i > high_rowId)
                        {
                            high_rowId = i;
                        }

                        if (i < low_rowId)
                        {
                            low_rowId = i;
                        }


                    }
                    int low_colId = listColIdxs[0];
                    int high_colId = listColIdxs[0];

                    foreach (int si in listColIdxs)
                    {

                        if (si > high_colId)
                        {
                            high_colId = si;
                        }

                        if (si < low_colId)
                        {
                            low_colId = si;
                        }
                    }

                    // Every value is followed by a tab, including the last one on a line. For
                    // example, a 2x2 block of a, b / c, d becomes "a\tb\t\r\nc\td\t\r\n".
                    char rowDelim = '\t';
                    string lineDelim = "\r\n";
                    string accumStr = "";




                    for (int i = low_rowId; i <= high_rowId; i++)
                    {




                        for (int s = low_colId; s <= high_colId; s++)
                        {


                            
                            string iname = (((Binding)((DataGridBoundColumn)this.ColumnFromDisplayIndex(s)).Binding).Path.Path);
                     



                            var rowitem = this.Items[i];

                            String strIndex = iname.Replace("Properties[", "").Replace("]", "");


                            // Cells of rows that are not BlockGridCollection add nothing, not even
                            // a tab, so their columns collapse in the copied text.
                            if(rowitem.GetType().ToString() == "Ralrero.BlockGridCollection")
                            {
                                BlockGridCollection prop = (BlockGridCollection)rowitem;

                                int indexOfItem =Convert.ToInt32(strIndex);


                                if (indexOfItem >= 0)
                                {
                                    string colvalue = prop.Properties[indexOfItem].Value;

                          

                                    accumStr += colvalue + rowDelim;
                              

                                };
                            }
                        };

                        accumStr += lineDelim;

                    }

                    Clipboard.SetData(DataFormats.Text, accumStr);
                }

            }

        }
    }
}
