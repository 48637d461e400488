/*
 * Defines AutoCAD commands that work on a list of drawings named in a work file. The work file
 * sits in a temp directory taken from the current user's registry. Each drawing is read as a side
 * database without being opened in the editor. The commands either export data to session-named
 * text files (block references, layer names and properties, xref names and paths) or write
 * recorded changes back and save over the drawing. Setup_Ralrero resolves the directory and
 * session id and fills the session into the file names. It starts a new Work_Logger whenever the
 * id changes. Outputs are opened in append mode, so repeated runs within one session add to the
 * same files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using Microsoft.Win32;
using Autodesk.AutoCAD.LayerManager;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RalreRo_IO_2122
{
    public class Ralrero_AutoCad_IO
    {
        /// <summary>
        /// Both are set by GetTempDirectory. The temp directory is joined directly to file names,
        /// so its stored value must end with a path separator.
        /// </summary>
        public String RALRERO_DIR = "";
        public String RALRERO_TEMP_DIR = "";
        /// <summary>
        /// work_session_id is read from the registry on each command. last_work_session_id keeps
        /// the id from the previous setup, so a changed id triggers a new logger and reloaded
        /// options.
        /// </summary>
        public String work_session_id = "";
        public String last_work_session_id = "";
        /// <summary>
        /// Session-specific file names, built from the C_ templates by Update_File_Path. They hold
        /// names only and are prefixed with RALRERO_TEMP_DIR where used.
        /// </summary>
        public String FILE_WORK_LIST;
        public String FILE_WORK_FILE;
        public String FILE_WORK_REPORT_LOG;
        public String FILE_WORK_BLOCK_DATA;
        public String FILE_WORK_BLOCK_CHANGES;
        public String FILE_WORK_LOG;
        public String FILE_WORK_SCRIPT;
        public String FILE_WORK_LAYERDATA;
        public String FILE_WORK_LAYERDATA_OPTIONS;
        public String FILE_WORK_XREFDATA;
        public String FILE_WORK_XREFDATA_OPTIONS;

        /// <summary>
        /// Templates in which "#" becomes the session id; for example, session 42 gives
        /// "work_list-42.dat".
        /// </summary>
        public const String C_FILE_WORK_LIST = "work_list-#.dat";
        public const String C_FILE_WORK_FILE = "work_file-#.dat";
        public const String C_FILE_WORK_REPORT_LOG = "work_report_log-#.txt";
        public const String C_FILE_WORK_BLOCK_DATA = "block_data-#.dat";
        public const String C_FILE_WORK_BLOCK_CHANGES = "block_changes-#.dat";
        public const String C_FILE_WORK_LOG = "work-#.log";
        public const String C_FILE_WORK_SCRIPT = "scrip-#.scr";
        public const String C_FILE_WORK_LAYERDATA = "layerdata-#.dat";
        public const String C_FILE_WORK_LAYERDATA_OPTIONS = "layerdata-options-#.dat";
        public const String C_FILE_WORK_XREFDATA = "xrefdata-#.dat";
        public const String C_FILE_WORK_XREFDATA_OPTIONS = "xrefdata-options-#.dat";


        /// <summary>
        /// Value names under C_REG_DIR_ROT. The shown commands read temp_directory,
        /// program_directory and work_session_id, and write autocad_ready.
        /// </summary>
        public const String C_REG_VAR_AUTOCAD_DEFAULT_VERSION = "autocad_default_version";
        public const String C_REG_VAR_AUTOCAD_RUN_BACKGROUND = "autocad_run_background";
        public const String C_REG_VAR_AUTOCAD_READY = "autocad_ready";
        public const String C_REG_VAR_PLUGIN = "plugin_directory";
        public const String C_REG_VAR_TEMP_DIR = "temp_directory";
        public const String C_REG_VAR_WORK_SESSION_ID = "work_session_id";
        public const String C_REG_VAR_USERID = "user_id";
        public const String C_REG_VAR_PROGRAM_DIRECTORY = "program_directory";
        public const String C_REG_VAR_INSTALL = "install";
        public const String C_REG_VAR_VERSION = "version";
        public const String C_REG_DIR_RALRERO = @"\RalreRo\";
        /// <summary>
        /// Registry.GetValue and SetValue take a full key path that starts with the hive name, as
        /// this one does.
        /// </summary>
        public const String C_REG_DIR_ROT = @"HKEY_CURRENT_USER\Software\CalveTia\Ralrero";
        /// <summary>
        /// Created only when the session id differs from last_work_session_id, which starts empty.
        /// </summary>
        Work_Logger work_logger;
        /// <summary>
        /// Block changes parsed from file, reused by Ralrero_WB while its session field matches the
        /// current id.
        /// </summary>
        private AcadBlockDataCollection myAcadBlockDataCollection;
        /// <summary>
        /// Option keys in the xref options file. Both keys must be in the file or the lookup
        /// throws.
        /// </summary>
        public class XREFDATA_SETTINGS
        {
            public const String GET_XREF_NAME = "XREF_NAME";
            public const String GET_XREF_PATH = "XREF_PATH";
        }

        /// <summary>
        /// Keys and values of the layer options file. Keys read through the indexer must be present
        /// when reached, or a KeyNotFoundException ends the command. Values are compared with
        /// "True" exactly, so "true" counts as off.
        /// </summary>
        public class LAYERDATA_SETTINGS
        {
            public const String INC_XREF_LAYER = "INC_XREF_LAYER";
            public const String INC_LAYER_PROP = "INC_LAYER_PROP";
            public const String SEPERATOR = "SEPERATOR";
            public const String PROP_ON = "PROP_ON";
            public const String PROP_FREEZE = "PROP_FREEZE";
            public const String PROP_LOCK = "PROP_LOCK";
            public const String PROP_PLOT = "PROP_PLOT";
            public const String PROP_COLOR = "PROP_COLOR";
            public const String PROP_LINETYPE = "PROP_LINETYPE";
            public const String PROP_LINEWEIGHT = "PROP_LINEWEIGHT";
            public const String SEPARATOR_NAMING_TAB = "TAB";
            public const String SEPARATOR_NAMING_COMMA = "COMMA";
            /// <summary>
            /// TAB and COMMA are the names found in the options file; these two are the characters
            /// actually written.
            /// </summary>
            public const String SEPERATOR_TYPE_TAB = "\t";
            public const String SEPERATOR_TYPE_COMMA = ",";
        }

        /// <summary>
        /// Loaded by ReadOptions. Either one is null after a failed read, which makes its command
        /// write nothing.
        /// </summary>
        private Dictionary<string, string> Layer_Options_Dic;
        private Dictionary<string, string> Xref_Options_Dic;



        /// <summary>
        /// For each listed drawing, writes a ";File:" header, then one line per xref graph node
        /// with its name and/or path as the options ask. A graph without nodes gives "No XREF
        /// found." instead. Each drawing's block ends with two line breaks.
        /// </summary>
        [CommandMethod("Ralrero_XrefData")]
        public void Ralrero_XrefData()
        {
            // Stays a tab: the xref options have no separator key.
            String seperator = LAYERDATA_SETTINGS.SEPERATOR_TYPE_TAB;

            /* RALRERO START */
            if (Setup_Ralrero() || Xref_Options_Dic == null)
            {
                // Options load when the session id has changed since the last run, or when none
                // are loaded yet; otherwise the dictionary from the previous run is reused.
                Xref_Options_Dic = ReadOptions(RALRERO_TEMP_DIR + FILE_WORK_XREFDATA_OPTIONS);

            }
            // An options file that failed to load, or that held no KEY=VALUE lines, makes the
            // command do nothing.
            if (Xref_Options_Dic != null && Xref_Options_Dic.Count > 0)
            {
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                List<String> ListOfFiles = new List<string>();
                Readfilelist(ListOfFiles);
                // Opened in append mode, so a second run in the same session adds after the first.
                StreamWriter writer = new StreamWriter(RALRERO_TEMP_DIR + FILE_WORK_XREFDATA, true);
                using (writer)
                foreach (String file in ListOfFiles)
                {
                    // Blank entries, which Readfilelist keeps, are skipped here.
                    if (file != "")
                    {

                        work_logger.Write_File_Open(file);
                        writer.WriteLine(";File: " + file);
                        // Builds a side database with no default contents and no document, so the
                        // drawing is read without opening it in the editor.
                        Database db = new Database(false, true);
                        using (db)
                        {
                            try
                            {
                                db.ReadDwgFile(file, System.IO.FileShare.ReadWrite, false, "");
                            }
                            catch (System.Exception)
                            {
                                ed.WriteMessage("\nUnable to read drawing file. ");
                                work_logger.Write_C_Error("Unable to read drawing file.");
                                // A single unreadable drawing ends the whole command; the
                                // writer is closed first so the output is flushed and released.
                                writer.Close();
                                return;
                            }
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                // Resolves the xrefs before the graph is built.
                                // GetHostDwgXrefGraph(true) also includes ghost nodes.
                                db.ResolveXrefs(true, false);
                                XrefGraph GraphXref = db.GetHostDwgXrefGraph(true);
                                if (GraphXref != null)
                                {
                                    if (GraphXref.NumNodes > 0)
                                    {
                                        // Every node, the host drawing's included, produces one
                                        // output line.
                                        for (Int32 i = 0; i < GraphXref.NumNodes; i++)
                                        {
                                            XrefGraphNode xrefNode = GraphXref.GetXrefNode(i);
                                            if (xrefNode != null)
                                            {
                                                BlockTableRecord btr = null;
                                                // The numbered messages are progress traces on the
                                                // command line, printed once per node.
                                                ed.WriteMessage(" 1 ( " + xrefNode.BlockTableRecordId.ToString() + " )");
                                                ed.WriteMessage(" 2 ");
                                                // "(0)" is the text of a null ObjectId. Such a node
                                                // gets no record opened, so nothing but the line
                                                // break is written for it.
                                                if (xrefNode.BlockTableRecordId.ToString() != "(0)")
                                                {
                                                    btr = (BlockTableRecord)tr.GetObject(
                                                        xrefNode.BlockTableRecordId
                                                        , OpenMode.ForRead
                                                        );
                                                    ed.WriteMessage(" 2.1 ");
                                                }
                                                ed.WriteMessage(" 3 ");
                                                // With both options on, the line is name, tab, path.
                                                // With only the path option on, the line holds just
                                                // the path with no leading separator.
                                                if (btr != null && Xref_Options_Dic[XREFDATA_SETTINGS.GET_XREF_NAME] == "True")
                                                {

                                                    writer.Write(xrefNode.Name + seperator);
                                                    ed.WriteMessage(" 3.1 ");
                                                }
                                                ed.WriteMessage(" 4 ");
                                                if (btr != null && Xref_Options_Dic[XREFDATA_SETTINGS.GET_XREF_PATH] == "True")
                                                {
                                                    writer.Write(btr.PathName);
                                                    ed.WriteMessage(" 4.1 ");
                                                }
                                                ed.WriteMessage("5");

                                            }
                                            // Ends the node's line even when nothing was written
                                            // for it, so the line count matches the node count.
                                            writer.Write(System.Environment.NewLine);
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteLine("No XREF found.");
                                    }
                                }
                            }
                            try
                            {
                                // Dropping the reference does not dispose the database; the
                                // enclosing using block does that on exit.
                                db = null;
                                work_logger.Write_File_Close("True");
                            }
                            catch
                            {
                                ed.WriteMessage("Fail!!!!");
                                work_logger.Write_File_Close("False");
                            }
                        }
                        writer.WriteLine(System.Environment.NewLine);

                    }
                }
                writer.Close();
            }

        }

        /// <summary>
        /// Writes every block reference of the listed drawings (handle, name, layout, position and
        /// attributes) to the block data file that the program reads.
        /// </summary>
        [CommandMethod("Ralrero_EB")]
        public void Ralrero_EB()
        {
            /* RALRERO START */
            Setup_Ralrero();
            List<String> ListOfFiles = new List<string>();
            Readfilelist(ListOfFiles);
            // Opens in append mode, as the other output files.
            StreamWriter writer = new StreamWriter(RALRERO_TEMP_DIR + FILE_WORK_BLOCK_DATA, true);
            using (writer)
            foreach (String file in ListOfFiles)
            {
                // Every entry is opened, blank ones included. A blank or unreadable path makes
                // ReadDwgFile throw, which logs an error and ends the command for all remaining
                // files.
                work_logger.Write_File_Open(file);
                using (Database db = new Database(false, true))
                {
                    try
                    {
                        db.ReadDwgFile(file, System.IO.FileShare.ReadWrite, false, "");
                    }
                    catch (System.Exception)
                    {
                        work_logger.Write_Error("Unable to read drawing file.");
                        writer.Close();
                        return;
                    }
                    // Each drawing's record is [FILE], "{", the path, its [BLOCK] records and "}".
                    // ReadBlockInfoFromFile expects a different block layout (an old layout line,
                    // and tag/new/old triples), so it parses the changes file, not this output.
                    writer.WriteLine("[FILE]");
                    writer.WriteLine("{");
                    writer.WriteLine(file);
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        DBDictionary layoutsDictionary = tr.GetObject(db.LayoutDictionaryId
                                                        , OpenMode.ForRead
                                                        , false
                                                         ) as DBDictionary;
                        // Walks every layout, Model included, so block references in both model
                        // space and paper space are written. References nested inside block
                        // definitions are not visited.
                        foreach (DBDictionaryEntry item in layoutsDictionary)
                        {
                            Layout layout = tr.GetObject(item.Value, OpenMode.ForRead) as Layout;
                            BlockTableRecord psblock = (BlockTableRecord)tr.GetObject(layout.BlockTableRecordId, OpenMode.ForRead);
                            foreach (ObjectId id in psblock)
                            {
                                // The as-cast yields null for entities that are not block
                                // references, and those entities are skipped.
                                BlockReference br = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                                if (br != null)
                                {
                                    writer.WriteLine("[BLOCK]");
                                    writer.WriteLine("{");
                                    // Decimal handle: Ralrero_WB matches on Handle.Value.ToString().
                                    writer.WriteLine(br.Handle.Value.ToString());
                                    writer.WriteLine(br.Name);
                                    // LayoutName looks the layout up again through the reference's
                                    // owner. For these entities that gives the layout being
                                    // walked.
                                    writer.WriteLine(LayoutName(br, tr));
                                    writer.WriteLine("[POSITION]");
                                    writer.WriteLine("{");
                                    // Invariant culture always writes a dot as the decimal
                                    // separator, whatever the system locale.
                                    writer.WriteLine(br.Position.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    writer.WriteLine(br.Position.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    writer.WriteLine(br.Position.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    writer.WriteLine("}");
                                    writer.WriteLine("[ATTRIBUTES]");
                                    writer.WriteLine("{");
                                    // Writes two lines per attribute, tag then text, in the
                                    // collection's order.
                                    foreach (ObjectId attId in br.AttributeCollection)
                                    {
                                        AttributeReference attRef = (AttributeReference)tr.GetObject(attId, OpenMode.ForRead);
                                        writer.WriteLine(attRef.Tag);
                                        writer.WriteLine(attRef.TextString);
                                    }
                                    writer.WriteLine("}");
                                    writer.WriteLine("}");
                                }
                            }
                        }
                    }
                    // Closes the [FILE] record opened above.
                    writer.WriteLine("}");
                }
                work_logger.Write_File_Close("True");
            }
            writer.Close();
            /* RALRERO END */
        }

        /// <summary>
        /// Writes the layer names of the listed drawings, with the chosen properties, to the layer
        /// data file; options come from the layer options file.
        /// </summary>
        [CommandMethod("Ralrero_LayerData")]
        public void Ralrero_LayerData()
        {
            // Starts as a tab and changes only when the SEPERATOR value is exactly "COMMA".
            String seperator = LAYERDATA_SETTINGS.SEPERATOR_TYPE_TAB;

            /* RALRERO START */
            if (Setup_Ralrero() || Layer_Options_Dic == null)
            {
                Layer_Options_Dic = ReadOptions(RALRERO_TEMP_DIR + FILE_WORK_LAYERDATA_OPTIONS);
            }
            if (Layer_Options_Dic != null && Layer_Options_Dic.Count > 0)
            {
                // A missing separator key keeps the tab.
                String seperator_name;
                if (Layer_Options_Dic.TryGetValue(LAYERDATA_SETTINGS.SEPERATOR, out seperator_name)
                    && seperator_name == LAYERDATA_SETTINGS.SEPARATOR_NAMING_COMMA)
                {
                    seperator = LAYERDATA_SETTINGS.SEPERATOR_TYPE_COMMA;
                }
                List<String> ListOfFiles = new List<string>();
                Readfilelist(ListOfFiles);
                // Opened in append mode, as in the other export commands.
                StreamWriter writer = new StreamWriter(RALRERO_TEMP_DIR + FILE_WORK_LAYERDATA, true);
                using (writer)
                foreach (String file in ListOfFiles)
                {
                    work_logger.Write_File_Open(file);
                    using (Database db = new Database(false, true))
                    {
                        try
                        {
                            db.ReadDwgFile(file, System.IO.FileShare.ReadWrite, false, "");
                        }
                        catch (System.Exception)
                        {
                            work_logger.Write_Error("Unable to read drawing file.");
                            writer.Close();
                            return;
                        }
                        // Writes a ";File:" header, then one line per layer: the name, followed by
                        // each enabled property with the separator in front. For example
                        // "Walls\tFalse\tFalse\tFalse\tTrue\t7".
                        writer.WriteLine(";File: " + file);
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                            foreach (ObjectId layerId in lt)
                            {
                                LayerTableRecord layer = (LayerTableRecord)tr.GetObject(layerId, OpenMode.ForRead);
                                // Xref layers ("XREF|LAYER") are written only when asked for.
                                if (!layer.IsDependent || Layer_Options_Dic[LAYERDATA_SETTINGS.INC_XREF_LAYER] == "True")
                                {
                                    writer.Write(layer.Name);
                                    if (Layer_Options_Dic[LAYERDATA_SETTINGS.INC_LAYER_PROP] == "True")
                                    {
                                        WriteProp(writer, layer, seperator);
                                    }
                                    // Ends the layer's line, with or without properties.
                                    writer.WriteLine();
                                }
                            }
                        }
                        // An empty line separates one drawing's layers from the next.
                        writer.WriteLine();
                    }
                    work_logger.Write_File_Close("True");
                }
                writer.Close();
            }
            /* RALRERO END */
        }

        /// <summary>
        /// Signals readiness by writing "True" to autocad_ready under the program's key. Nothing in
        /// this class sets it back.
        /// </summary>
        [CommandMethod("Ralrero_RC")]
        public void CommandReadyCheck()
        {
            Registry.SetValue(C_REG_DIR_ROT, C_REG_VAR_AUTOCAD_READY, "True");
        }



        /// <summary>
        /// Reads each listed drawing and opens its layouts for write inside a transaction that is
        /// disposed without Commit, so nothing in the drawing changes. It then saves each drawing
        /// over itself in the AC1027 format.
        /// </summary>
        [CommandMethod("Ralrero_Script")]
        public void Ralrero_Script()
        {

            // Repeats the steps of Setup_Ralrero inline, and handles the session change below
            // itself.
            GetTempDirectory();
            Get_Work_Session_ID();
            Update_File_Path();
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;

            List<String> ListOfFiles = new List<string>();

            /* RALRERO START */

            if (last_work_session_id == work_session_id)
            {
                Readfilelist(ListOfFiles);
            }
            else
            {
                // A new logger empties the session's report log, although this command writes no
                // log lines.
                work_logger = new Work_Logger(this.RALRERO_TEMP_DIR, this);
                last_work_session_id = work_session_id;
                Readfilelist(ListOfFiles);
            }
            /* RALRERO END */

            foreach (String file in ListOfFiles)
            {

                using (Database db = new Database(false, true))
                {
                    try
                    {
                        db.ReadDwgFile(file, System.IO.FileShare.ReadWrite, false, "");

                    }
                    catch (System.Exception)
                    {
                        // A read failure ends the command with no message, leaving the remaining
                        // files unsaved.
                        return;
                    }

                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        LayoutManager lm = LayoutManager.Current;
                        DBDictionary layoutsDictionary = tr.GetObject(db.LayoutDictionaryId
                                                        , OpenMode.ForRead
                                                        , false
                                                         ) as DBDictionary;

                        BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId
                                                        , OpenMode.ForRead);

                        foreach (DBDictionaryEntry item in layoutsDictionary)
                        {
                            Layout layout = tr.GetObject(item.Value
                                                        , OpenMode.ForWrite
                                                        ) as Layout;
                        }
                    }


                    try
                    {
                       
                        // Saves over the source file in a fixed drawing format; a failed save
                        // is reported and skips to the next file.
                        db.SaveAs(file, DwgVersion.AC1027);
                    }
                    catch
                    {
                        // A failed save is reported on the command line only, and processing moves
                        // on to the next file.
                        ed.WriteMessage("\nUnable to save drawing file. ");
                        continue;
                    }
                    
                    
                }
            }
        }


        /// <summary>
        /// Rebuilds every name from its template on each call, so a changed session id never leaves
        /// an old id in a name. Every "#" is replaced; an empty session id gives "work_list-.dat".
        /// </summary>
        public void Update_File_Path()
        {
            FILE_WORK_LIST = C_FILE_WORK_LIST;
            FILE_WORK_FILE = C_FILE_WORK_FILE;
            FILE_WORK_REPORT_LOG = C_FILE_WORK_REPORT_LOG;
            FILE_WORK_BLOCK_DATA = C_FILE_WORK_BLOCK_DATA;
            FILE_WORK_BLOCK_CHANGES = C_FILE_WORK_BLOCK_CHANGES;
            FILE_WORK_LOG = C_FILE_WORK_LOG;
            FILE_WORK_SCRIPT = C_FILE_WORK_SCRIPT;
            FILE_WORK_LAYERDATA = C_FILE_WORK_LAYERDATA;
            FILE_WORK_LAYERDATA_OPTIONS = C_FILE_WORK_LAYERDATA_OPTIONS;
            FILE_WORK_XREFDATA = C_FILE_WORK_XREFDATA;
            FILE_WORK_XREFDATA_OPTIONS = C_FILE_WORK_XREFDATA_OPTIONS;

            FILE_WORK_LIST = FILE_WORK_LIST.Replace("#", work_session_id);
            FILE_WORK_FILE = FILE_WORK_FILE.Replace("#", work_session_id);
            FILE_WORK_REPORT_LOG = FILE_WORK_REPORT_LOG.Replace("#", work_session_id);
            FILE_WORK_BLOCK_DATA = FILE_WORK_BLOCK_DATA.Replace("#", work_session_id);
            FILE_WORK_BLOCK_CHANGES = FILE_WORK_BLOCK_CHANGES.Replace("#", work_session_id);
            FILE_WORK_LOG = FILE_WORK_LOG.Replace("#", work_session_id);
            FILE_WORK_SCRIPT = FILE_WORK_SCRIPT.Replace("#", work_session_id);
            FILE_WORK_LAYERDATA = FILE_WORK_LAYERDATA.Replace("#", work_session_id);
            FILE_WORK_LAYERDATA_OPTIONS = FILE_WORK_LAYERDATA_OPTIONS.Replace("#", work_session_id);
            FILE_WORK_XREFDATA = FILE_WORK_XREFDATA.Replace("#", work_session_id);
            FILE_WORK_XREFDATA_OPTIONS = FILE_WORK_XREFDATA_OPTIONS.Replace("#", work_session_id);


        }

        /// <summary>
        /// Expects "[FILELIST]" and "{" as the first two lines of the work file, then one path per
        /// line and a closing "}". Any other opening leaves the list empty. The loop stops only on
        /// a "}" line. A missing work file throws out of the calling command.
        /// </summary>
        private void Readfilelist(List<String> ListOfFiles)
        {
            StreamReader sr = new StreamReader(RALRERO_TEMP_DIR + FILE_WORK_FILE);
            String line = sr.ReadLine();
            if (line == "[FILELIST]")
            {
                if (sr.ReadLine() == "{")
                {
                    while (line != "}")
                    {
                        line = sr.ReadLine();

                        if (line != "}")
                        {
                            // Blank lines are added too; Ralrero_XrefData skips them but the other
                            // commands do not.
                            ListOfFiles.Add(line);
                        }
                    }
                }
            }
            sr.Close();
        }
        /// <summary>
        /// Applies the block changes file to each listed drawing that matches a recorded file path.
        /// In every layout it updates attributes of references whose handle and old layout match a
        /// recorded block. It then renames the layouts whose recorded name changed, commits, and
        /// saves the drawing over itself.
        /// </summary>
        [CommandMethod("Ralrero_WB")]
        public void WriteBlockFromFile()
        {
            Setup_Ralrero();
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;

            List<String> ListOfFiles = new List<string>();

            /* RALRERO START */
            if (myAcadBlockDataCollection == null)
            {
                myAcadBlockDataCollection = new AcadBlockDataCollection();
            }
            if (myAcadBlockDataCollection.session == work_session_id)
            {
                Readfilelist(ListOfFiles);
            }
            else
            {
                myAcadBlockDataCollection = new AcadBlockDataCollection();
                // ReadBlockInfoFromFile clears the collection before filling it.
                ReadBlockInfoFromFile(RALRERO_TEMP_DIR + FILE_WORK_BLOCK_CHANGES, myAcadBlockDataCollection);
                myAcadBlockDataCollection.session = work_session_id;
                Readfilelist(ListOfFiles);
            }
            /* RALRERO END */
            foreach (String file in ListOfFiles)
            {

                // An open entry is logged for every listed file, but a close entry only for files
                // that match a recorded path.
                work_logger.Write_File_Open(file);

                foreach (AcadFile myAcadFile in myAcadBlockDataCollection)
                {
                    // Exact, case-sensitive comparison of full path strings. If two AcadFiles
                    // share a path, each one opens, edits and saves the drawing in turn.
                    if (file == myAcadFile.File_Path)
                    {
                        using (Database db = new Database(false, true))
                        {
                            try
                            {
                                db.ReadDwgFile(myAcadFile.File_Path, System.IO.FileShare.ReadWrite, false, "");

                            }
                            catch (System.Exception)
                            {
                                work_logger.Write_Error("Unable to read drawing file.");
                                // A read failure ends the whole command, skipping the remaining
                                // files and records.
                                return;
                            }

                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                LayoutManager lm = LayoutManager.Current;
                                DBDictionary layoutsDictionary = tr.GetObject(db.LayoutDictionaryId
                                                                , OpenMode.ForRead
                                                                , false
                                                                 ) as DBDictionary;


                                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId
                                                                , OpenMode.ForRead);
                                foreach (DBDictionaryEntry item in layoutsDictionary)
                                {
                                    // Layouts are opened for write so the renaming pass below can
                                    // set LayoutName.
                                    Layout layout = tr.GetObject(item.Value
                                                                , OpenMode.ForWrite
                                                                ) as Layout;
                                    if (layout.LayoutName != "")
                                    {

                                        // Get Paperspace block
                                        BlockTableRecord psblock = (BlockTableRecord)tr.GetObject(layout.BlockTableRecordId, OpenMode.ForRead);


                                        foreach (ObjectId id in psblock)
                                        {
                                            Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);

                                            // Strips the namespace so only the exact type name is
                                            // compared. Types derived from BlockReference, such as
                                            // tables and multi-inserts, do not match and are
                                            // skipped.
                                            String objecttype = ent.GetType().ToString();
                                            if (objecttype.Contains("Autodesk.AutoCAD.DatabaseServices."))
                                            {
                                                objecttype = objecttype.Substring("Autodesk.AutoCAD.DatabaseServices.".Length);
                                            }
                                            if (objecttype == "BlockReference")
                                            {
                                                BlockReference br = null;
                                                try
                                                {
                                                    // Upgrades the reference to write. If that open
                                                    // fails, for example on a locked layer, br stays
                                                    // null and the reference is skipped.
                                                    br = (BlockReference)tr.GetObject(ent.ObjectId, OpenMode.ForWrite);

                                                }
                                                catch (Autodesk.AutoCAD.Runtime.Exception)
                                                {
                                                    br = null;
                                                }


                                                if (br != null)
                                                {
                                                    AttributeCollection attCol = br.AttributeCollection;
                                                    foreach (AcadBlock myAcadBlock in myAcadFile)
                                                    {
                                                        // A trace line on the command line for every pair of
                                                        // drawing reference and recorded block.
                                                        ed.WriteMessage(br.Name + " == " + myAcadBlock.Block_Name + " ||| " + br.Handle.Value.ToString() + " == " + myAcadBlock.Block_Id + "\n");
                                                        // Matches on the layout's name before any renaming,
                                                        // and on the decimal handle text that Ralrero_EB
                                                        // writes.
                                                        if (myAcadBlock.Old_Layout_Name == layout.LayoutName)
                                                        {


                                                            if (br.Handle.Value.ToString() == myAcadBlock.Block_Id)
                                                            {

                                                                ed.WriteMessage("Handle: " + br.Handle.Value + " || (ändring) " + myAcadBlock.Block_Id + "\n");
                                                                foreach (ObjectId attId in attCol)
                                                                {
                                                                    AttributeReference attRef = (AttributeReference)tr.GetObject(attId,
                                                                                               OpenMode.ForWrite);

                                                                    foreach (AcadAttribute myAcadAttribute in myAcadBlock)
                                                                    {
                                                                        // Updates only when the drawing still holds the
                                                                        // recorded old value. With tag "REV", old "A" and
                                                                        // new "B", an "A" becomes "B" but a "C" is left
                                                                        // unchanged.
                                                                        if (attRef.Tag == myAcadAttribute.Tag && attRef.TextString == myAcadAttribute.Old_Value)
                                                                        {
                                                                            ent = (Entity)attId.GetObject(OpenMode.ForRead);
                                                                            AttributeDefinition attDef = ent as AttributeDefinition;

                                                                            // Changing the text can shift a justified attribute,
                                                                            // so AdjustAlignment below recomputes its placement
                                                                            // for this database.
                                                                            attRef.TextString = myAcadAttribute.Att_Value;
                                                                            if (attDef != null)
                                                                            {
                                                                                ed.WriteMessage("AttDef.Position: " + attDef.Position + "\n");
                                                                            }

                                                                            /* ATTPOSUPDATE */
                                                                            attRef.AdjustAlignment(db);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Renaming runs after the entity pass for this layout, so
                                        // the layout's blocks were matched under its old name. If
                                        // two blocks give different new names for one old name,
                                        // the first one renames the layout, and the second no
                                        // longer matches.
                                        foreach (AcadBlock myAcadBlock in myAcadFile)
                                        {
                                            if (myAcadBlock.Has_Layout_Changes)
                                            {
                                                if (myAcadBlock.Old_Layout_Name == layout.LayoutName)
                                                {
                                                    layout.LayoutName = myAcadBlock.Layout_Name;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Commits the attribute and layout edits; disposing the
                                // transaction without this would roll them back.
                                tr.Commit();
                            }
                            try
                            {
                                // The changes were committed above, so the saved file holds them.
                                db.SaveAs(myAcadFile.File_Path, DwgVersion.AC1027);
                            }
                            catch
                            {
                                work_logger.Write_Error("Unable to Save file.");
                                work_logger.Write_File_Close("False");
                                continue;
                            }
                            work_logger.Write_File_Close("True");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the registry session id differs from the id seen last. That case
        /// also starts a new logger, which empties the session's report log. Callers use true to
        /// reload their options. The file paths are rebuilt on every call.
        /// </summary>
        private bool Setup_Ralrero()
        {
            bool ShouldARalreroUpdate = true;
            GetTempDirectory();
            Get_Work_Session_ID();
            Update_File_Path();
            if (work_session_id != last_work_session_id)
            {
                work_logger = new Work_Logger(this.RALRERO_TEMP_DIR, this);
                last_work_session_id = work_session_id;
                ShouldARalreroUpdate = true;  // IF TRUE THEN RUN RALRERO
            }
            else
            {
                ShouldARalreroUpdate = false;  // IF FALSE DO NOT RUN RALRERO, STOP PRINT
            }
            return ShouldARalreroUpdate;
        }

        /// <summary>
        /// Each file record is [FILE], "{", the full path, its blocks and "}". Each block is
        /// [BLOCK], "{", then the handle, name, new layout and old layout lines. An optional
        /// [ATTRIBUTES] "{" section follows, holding tag/new value/old value triples up to "}", and
        /// then the block's closing line. Lines outside a [FILE] record are ignored.
        /// </summary>
        private void ReadBlockInfoFromFile(String File_Path, AcadBlockDataCollection acad_BDC)
        {
            StreamReader myStreamReader = new StreamReader(File_Path);
            acad_BDC.Clear();
            while (!myStreamReader.EndOfStream)
            {
                AcadFile myAcadFile;
                AcadBlock myAcadBlock;
                AcadAttribute m_attributes;
                String line = myStreamReader.ReadLine();
                if (line == "[FILE]")
                {
                    if (myStreamReader.ReadLine() == "{")
                    {
                        line = myStreamReader.ReadLine();
                        // The file name is taken from the path; matching in Ralrero_WB uses the
                        // full path.
                        myAcadFile = new AcadFile(Path.GetFileName(line), line);
                        acad_BDC.Add(myAcadFile);

                        line = myStreamReader.ReadLine();

                        while (line != "}")
                        {

                            if (line == "[BLOCK]")
                            {
                                if (myStreamReader.ReadLine() == "{")
                                {
                                    // C# evaluates arguments left to right, so the handle, name
                                    // and new layout lines are read in that order. The new layout
                                    // also seeds the old name until the next line overwrites it.
                                    myAcadBlock = new AcadBlock(myStreamReader.ReadLine(), myStreamReader.ReadLine(), myStreamReader.ReadLine());
                                    myAcadBlock.Old_Layout_Name = myStreamReader.ReadLine();
                                    // Has_Layout_Changes also recomputes this on every read.
                                    if (myAcadBlock.Old_Layout_Name == myAcadBlock.Layout_Name)
                                    {
                                        myAcadBlock.Has_Layout_Changes = false;
                                    }
                                    else
                                    {
                                        myAcadBlock.Has_Layout_Changes = true;
                                    }
                                    myAcadFile.Add(myAcadBlock);

                                    // A block with no attributes must have its closing line right
                                    // after the old layout name. That line is read here and the
                                    // one after it below.
                                    line = myStreamReader.ReadLine();
                                    if (line == "[ATTRIBUTES]")
                                    {
                                        if (myStreamReader.ReadLine() == "{")
                                        {
                                            line = myStreamReader.ReadLine();
                                            while (line != "}")
                                            {

                                                m_attributes = new AcadAttribute();
                                                m_attributes.Tag = line;
                                                m_attributes.Att_Value = myStreamReader.ReadLine();
                                                m_attributes.Old_Value = myStreamReader.ReadLine();
                                                myAcadBlock.Add(m_attributes);
                                                line = myStreamReader.ReadLine();
                                            }
                                        }
                                        // Reads the line after the attribute section, which is
                                        // taken to be the block's closing brace.
                                        line = myStreamReader.ReadLine();
                                    }
                                }

                            }
                            // Moves to the next line of the file record. The loop ends on the
                            // file's "}".
                            line = myStreamReader.ReadLine();
                        }
                    }
                }
            }
            myStreamReader.Close();
        }
        /// <summary>
        /// Works for entities owned directly by a layout's block record, which is how Ralrero_EB
        /// calls it; the owner's LayoutId leads to the Layout object.
        /// </summary>
        private string LayoutName(Entity ent, Transaction tr)
        {
            BlockTableRecord blk = (BlockTableRecord)tr.GetObject(ent.BlockId, OpenMode.ForRead);
            Layout lay = (Layout)tr.GetObject(blk.LayoutId, OpenMode.ForRead);
            return lay.LayoutName;
        }

        private void GetTempDirectory()
        {

            // Registry.GetValue returns the "" default when the value is missing, but null when
            // the key itself is missing, and then ToString throws.
            RALRERO_TEMP_DIR = Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_TEMP_DIR, "").ToString();
            // Adds the trailing backslash that the temp directory value does not get here.
            RALRERO_DIR = Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_PROGRAM_DIRECTORY, "").ToString() + "\\";

        }

        public void Get_Work_Session_ID()
        {
            // Empty when the value is missing. An empty id then fills "#" with nothing in every
            // file name.
            work_session_id = Registry.GetValue(C_REG_DIR_ROT, C_REG_VAR_WORK_SESSION_ID, "").ToString();
        }



        /// <summary>
        /// Appends each enabled property with the separator in front, in a fixed order: on, freeze,
        /// lock, plot, color. All five PROP_ keys must exist in the options. The PROP_ON column
        /// holds IsOff, so "True" there means the layer is off. Color is written as its index
        /// number.
        /// </summary>
        private void WriteProp(StreamWriter writer, LayerTableRecord layer, String separator)
        {
            if (Layer_Options_Dic[LAYERDATA_SETTINGS.PROP_ON] == "True")
            {
                writer.Write(separator + layer.IsOff.ToString());
            }
            if (Layer_Options_Dic[LAYERDATA_SETTINGS.PROP_FREEZE] == "True")
            {
                writer.Write(separator + layer.IsFrozen.ToString());
            }
            if (Layer_Options_Dic[LAYERDATA_SETTINGS.PROP_LOCK] == "True")
            {
                writer.Write(separator + layer.IsLocked.ToString());
            }
            if (Layer_Options_Dic[LAYERDATA_SETTINGS.PROP_PLOT] == "True")
            {
                writer.Write(separator + layer.IsPlottable.ToString());
            }
            if (Layer_Options_Dic[LAYERDATA_SETTINGS.PROP_COLOR] == "True")
            {
                writer.Write(separator + layer.Color.ColorIndex.ToString());
            }
        }

        /// <summary>
        /// Parses lines of the form "KEY=VALUE". Lines without exactly one "=" are skipped:
        /// "PROP_ON=True" is kept, "A=B=C" is dropped. Keys and values are not trimmed, so "PROP_ON
        /// = True" stores key "PROP_ON " and lookups fail. A missing file, or a repeated key that
        /// makes Add throw, returns null for the whole read.
        /// </summary>
        static Dictionary<String, String> ReadOptions(String file)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            try
            {


                StreamReader read_options = new StreamReader(file);

                using (read_options)
                while (!read_options.EndOfStream)
                {
                    String line = read_options.ReadLine();
                    String[] arrayLine = line.Split('=');
                    if (arrayLine.Length == 2)
                    {
                        options.Add(arrayLine[0], arrayLine[1]);
                    }

                }
                read_options.Close();

            }
            catch (System.Exception)
            {
                return null;
            }
            return options;
        }



    }
}
