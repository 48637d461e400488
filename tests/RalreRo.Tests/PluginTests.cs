/*
 * Runs each plug-in command directly through a new Ralrero_AutoCad_IO and compares the drawing and
 * session output files, line by line, with what the command should leave. Each test uses a
 * PluginSession for the registry values, the temp folder and the work_file-#.dat list. Drawings
 * are tab-separated text records. Commands that save a drawing rewrite its header, and inserts
 * carry hexadecimal handles that the output files give in decimal. The class shares the Registry
 * collection, so xUnit does not run its registry writes in parallel with the other tests of that
 * collection.
 */
namespace RalreRo.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.Win32;
    using RalreRo_IO_2122;
    using Xunit;

    /// <summary>
    /// The plug-in's commands (001) as AutoCAD runs them: a new Ralrero_AutoCad_IO, then its
    /// [CommandMethod] methods, on the registry values and session files the program writes and on
    /// drawings in the AutoCAD stand-in's format.
    /// </summary>
    [Collection("Registry")]
    public class PluginTests
    {
        /// <summary>
        /// Header every resaved drawing carries afterwards: PluginSession writes the AC1024 header,
        /// and tests that save through Ralrero_Script or WriteBlockFromFile expect this header
        /// instead, with the records unchanged and in order.
        /// </summary>
        private const string Header1027 = "AUTOCAD-STAND-IN-DRAWING\tAC1027";

        [Fact]
        public void Ralrero_RC_SetsAutocadReady()
        {
            // Set to False first, so the assertion can only pass if CommandReadyCheck itself wrote
            // True, not because an earlier run left True behind.
            Registry.SetValue(PluginSession.C_REG_DIR_ROT, "autocad_ready", "False");

            new Ralrero_AutoCad_IO().CommandReadyCheck();

            Assert.Equal("True", Registry.GetValue(PluginSession.C_REG_DIR_ROT, "autocad_ready", null));
        }

        [Fact]
        public void Ralrero_XrefData_WritesNameAndPathOfEachXref()
        {
            using (var s = new PluginSession())
            {
                // With both options True each xref line is the name, a tab and the path, in record
                // order; b has no XREF records, so its part is only the file line and the empty
                // lines.
                string a = s.Drawing("a.dwg", "XREF\tSite\t/x/site.dwg", "XREF\tGrid\t/x/grid.dwg", "LAYOUT\tModel");
                string b = s.Drawing("b.dwg", "LAYOUT\tModel");
                s.WorkFile(a, b);
                s.Write("xrefdata-options-#.dat", "XREF_NAME=True", "XREF_PATH=True");

                new Ralrero_AutoCad_IO().Ralrero_XrefData();

                // Node 0 (the drawing itself) gives an empty line; each drawing ends with two.
                Assert.Equal(new[] { ";File: " + a, "", "Site\t/x/site.dwg", "Grid\t/x/grid.dwg", "", "",
                                     ";File: " + b, "", "", "" }, s.Lines("xrefdata-#.dat"));
            }
        }

        [Fact]
        public void Ralrero_XrefData_WithoutOptionsFile_DoesNothing()
        {
            using (var s = new PluginSession())
            {
                // No xrefdata-options-#.dat is written, and the command must then produce no
                // xrefdata-#.dat at all, not even the ;File: lines.
                s.WorkFile(s.Drawing("a.dwg", "XREF\tSite\t/x/site.dwg", "LAYOUT\tModel"));

                new Ralrero_AutoCad_IO().Ralrero_XrefData();

                Assert.False(File.Exists(s.FilePath("xrefdata-#.dat")));
            }
        }

        [Fact]
        public void Ralrero_XrefData_Failure_LeavesOutputReadable()
        {
            // Two sessions. In the first, a file that is not a drawing comes second in the list.
            // In the second, the options file lacks XREF_PATH. In both, the lines written before
            // the failure must already be readable in xrefdata-#.dat.
            using (var s = new PluginSession())
            {
                string a = s.Drawing("a.dwg", "XREF\tSite\t/x/site.dwg", "LAYOUT\tModel");
                s.Write("bad.dwg", "not a drawing");
                s.WorkFile(a, s.FilePath("bad.dwg"));
                // XREF_NAME=False leaves only the path on each xref line, as the expected
                // /x/site.dwg shows.
                s.Write("xrefdata-options-#.dat", "XREF_NAME=False", "XREF_PATH=True");

                new Ralrero_AutoCad_IO().Ralrero_XrefData();

                // The bad file still gets its ;File: line but nothing after it, and the failure
                // goes to work_report_log-#.txt as a C_ERROR line instead of ending the command
                // with an exception.
                Assert.Equal(new[] { ";File: " + a, "", "/x/site.dwg", "", "", ";File: " + s.FilePath("bad.dwg") },
                             s.Lines("xrefdata-#.dat"));
                Assert.Contains("C_ERROR=Unable to read drawing file.", s.Lines("work_report_log-#.txt"));
            }
            using (var s = new PluginSession())
            {
                string a = s.Drawing("a.dwg", "XREF\tSite\t/x/site.dwg", "LAYOUT\tModel");
                s.WorkFile(a);
                // Only XREF_NAME is given, so the lookup of XREF_PATH fails with
                // KeyNotFoundException, which the command lets through to the caller.
                s.Write("xrefdata-options-#.dat", "XREF_NAME=True");

                Assert.Throws<KeyNotFoundException>(() => new Ralrero_AutoCad_IO().Ralrero_XrefData());

                // The name and its tab were written before the missing key was looked up, so the
                // partial line Site plus a tab is what remains after the exception.
                Assert.Equal(new[] { ";File: " + a, "", "Site\t" }, s.Lines("xrefdata-#.dat"));
            }
        }

        [Fact]
        public void Commands_AfterTheScriptCommandOfTheSameSession_LogAndLoadTheirOptions()
        {
            using (var s = new PluginSession())
            {
                string a = s.Drawing("a.dwg", "XREF\tSite\t/x/site.dwg", "LAYOUT\tLayout1", "INSERT\t20\tTITLE\t0\t0\t0", "ATTRIB\tREV\tA");
                s.WorkFile(a);
                // Handle 32 here is the decimal form of the insert's hexadecimal handle 20; REV's
                // old value A matches the drawing, so it becomes B.
                s.Write("block_changes-#.dat", "[FILE]", "{", a, "[BLOCK]", "{", "32", "TITLE", "Layout1", "Layout1",
                        "[ATTRIBUTES]", "{", "REV", "B", "A", "}", "}", "}");
                s.Write("xrefdata-options-#.dat", "XREF_NAME=True", "XREF_PATH=True");
                // One Ralrero_AutoCad_IO runs the script command and then two more commands of the
                // same session; the later commands must still read their session files and
                // options, shown by the changed attribute and the xref line.
                var io = new Ralrero_AutoCad_IO();

                io.Ralrero_Script();
                io.WriteBlockFromFile();
                io.Ralrero_XrefData();

                Assert.Contains("ATTRIB\tREV\tB", File.ReadAllLines(a));
                Assert.Contains("Site\t/x/site.dwg", s.Lines("xrefdata-#.dat"));
            }
        }

        [Fact]
        public void Ralrero_Script_ResavesEachListedDrawing()
        {
            using (var s = new PluginSession())
            {
                string a = s.Drawing("a.dwg", "LAYOUT\tModel", "INSERT\t1F\tDOOR\t1.5\t2\t0", "ATTRIB\tNO\tD1");
                string b = s.Drawing("b.dwg", "LAYOUT\tLayout1");
                s.WorkFile(a, b);

                new Ralrero_AutoCad_IO().Ralrero_Script();

                // The records stay as they were and only the header changes from AC1024 to
                // Header1027, for each drawing in the work file.
                Assert.Equal(new[] { Header1027, "LAYOUT\tModel", "INSERT\t1F\tDOOR\t1.5\t2\t0", "ATTRIB\tNO\tD1" }, File.ReadAllLines(a));
                Assert.Equal(new[] { Header1027, "LAYOUT\tLayout1" }, File.ReadAllLines(b));
            }
        }

        [Fact]
        public void Ralrero_EB_WritesBlockDataOfEachDrawing()
        {
            using (var s = new PluginSession())
            {
                // Each insert is reported under the nearest LAYOUT record above it. Handles go
                // from hexadecimal to decimal, so 1F gives 31, 20 gives 32 and A gives 10.
                // Coordinates keep their written text, such as 10.5 and -2.
                string a = s.Drawing("a.dwg", "LAYOUT\tModel", "INSERT\t1F\tDOOR\t10.5\t-2\t0", "ATTRIB\tNO\tD1", "ATTRIB\tWIDTH\t900",
                                     "LAYOUT\tSheet 1", "INSERT\t20\tTITLE\t0\t0\t0");
                string b = s.Drawing("b.dwg", "LAYOUT\tModel", "INSERT\tA\tNORTH\t1\t2\t3");
                s.WorkFile(a, b);

                new Ralrero_AutoCad_IO().Ralrero_EB();

                // Attributes come as tag then value in drawing order, and an insert with no ATTRIB
                // records still gets an empty [ATTRIBUTES] block.
                Assert.Equal(new[]
                {
                    "[FILE]", "{", a,
                    "[BLOCK]", "{", "31", "DOOR", "Model", "[POSITION]", "{", "10.5", "-2", "0", "}",
                    "[ATTRIBUTES]", "{", "NO", "D1", "WIDTH", "900", "}", "}",
                    "[BLOCK]", "{", "32", "TITLE", "Sheet 1", "[POSITION]", "{", "0", "0", "0", "}",
                    "[ATTRIBUTES]", "{", "}", "}",
                    "}",
                    "[FILE]", "{", b,
                    "[BLOCK]", "{", "10", "NORTH", "Model", "[POSITION]", "{", "1", "2", "3", "}",
                    "[ATTRIBUTES]", "{", "}", "}",
                    "}"
                }, s.Lines("block_data-#.dat"));
            }
        }

        [Fact]
        public void Ralrero_WB_SavesAttributesMatchingOldValueAndRenamedLayout_Once()
        {
            using (var s = new PluginSession())
            {
                // NO's old value D1 matches, so it becomes D2. WIDTH's old value 800 differs from
                // the drawing's 900, so it stays. TITLE's old layout Layout1 matches, so that
                // layout is renamed Sheet A and REV goes from A to B.
                string a = s.Drawing("a.dwg", "LAYOUT\tModel", "INSERT\t1F\tDOOR\t0\t0\t0", "ATTRIB\tNO\tD1", "ATTRIB\tWIDTH\t900",
                                     "LAYOUT\tLayout1", "INSERT\t20\tTITLE\t0\t0\t0", "ATTRIB\tREV\tA");
                s.WorkFile(a);
                // Per block: handle, name, new layout, old layout, then tag / new value / old value.
                s.Write("block_changes-#.dat", "[FILE]", "{", a,
                        "[BLOCK]", "{", "31", "DOOR", "Model", "Model",
                        "[ATTRIBUTES]", "{", "NO", "D2", "D1", "WIDTH", "1000", "800", "}", "}",
                        "[BLOCK]", "{", "31", "DOOR", "Model", "Model", "}",
                        "[BLOCK]", "{", "32", "TITLE", "Sheet A", "Layout1",
                        "[ATTRIBUTES]", "{", "REV", "B", "A", "}", "}",
                        "}");
                // The second DOOR entry repeats handle 31 without attributes and must neither undo
                // nor repeat the first entry's change.
                var expected = new[] { Header1027, "LAYOUT\tModel", "INSERT\t1F\tDOOR\t0\t0\t0", "ATTRIB\tNO\tD2", "ATTRIB\tWIDTH\t900",
                                       "LAYOUT\tSheet A", "INSERT\t20\tTITLE\t0\t0\t0", "ATTRIB\tREV\tB" };
                var io = new Ralrero_AutoCad_IO();

                io.WriteBlockFromFile();
                Assert.Equal(expected, File.ReadAllLines(a));

                // A second run over the same change file leaves the drawing as it is: the old
                // values D1, A and Layout1 no longer match, so nothing is applied again.
                io.WriteBlockFromFile();
                Assert.Equal(expected, File.ReadAllLines(a));
            }
        }

        /// <summary>
        /// The third case passes an empty line instead of a SEPERATOR entry and gets tab-separated
        /// output, so tab is the separator without that entry.
        /// </summary>
        [Theory]
        [InlineData("SEPERATOR=COMMA", "True", "False", new[] { "0,False,False,7", "WALLS,True,True,1" })]
        [InlineData("SEPERATOR=TAB", "False", "True", new[] { "0", "WALLS", "Site|ROADS" })]
        [InlineData("", "True", "True", new[] { "0\tFalse\tFalse\t7", "WALLS\tTrue\tTrue\t1", "Site|ROADS\tFalse\tFalse\t3" })]
        public void Ralrero_LayerData_WritesLayersWithChosenSeparatorPropertiesAndXrefLayers(
            string seperator, string incLayerProp, string incXrefLayer, string[] layerLines)
        {
            using (var s = new PluginSession())
            {
                // Each LAYER record holds the name, four True/False columns, colour, linetype and
                // lineweight. The expected lines take On from the first flag column and Lock from
                // the third, so Site|ROADS with False True False True 3 gives False, False, 3.
                string a = s.Drawing("a.dwg", "LAYER\t0\tFalse\tFalse\tFalse\tTrue\t7\tContinuous\tDefault",
                                     "LAYER\tWALLS\tTrue\tTrue\tTrue\tFalse\t1\tDashed\t0.35",
                                     "LAYER\tSite|ROADS\tFalse\tTrue\tFalse\tTrue\t3\tContinuous\tDefault", "LAYOUT\tModel");
                s.WorkFile(a);
                // On, lock and colour columns; WriteProp has no linetype or lineweight column.
                s.Write("layerdata-options-#.dat", "INC_XREF_LAYER=" + incXrefLayer, "INC_LAYER_PROP=" + incLayerProp, seperator,
                        "PROP_ON=True", "PROP_FREEZE=False", "PROP_LOCK=True", "PROP_PLOT=False", "PROP_COLOR=True",
                        "PROP_LINETYPE=True", "PROP_LINEWEIGHT=True");

                // INC_XREF_LAYER=False drops Site|ROADS, the only name with a '|', and
                // INC_LAYER_PROP=False leaves the layer names alone.
                new Ralrero_AutoCad_IO().Ralrero_LayerData();

                // The output is the ;File: line, one line per kept layer in record order and a
                // closing empty line.
                Assert.Equal(new[] { ";File: " + a }.Concat(layerLines).Concat(new[] { "" }), s.Lines("layerdata-#.dat"));
            }
        }
    }
}
