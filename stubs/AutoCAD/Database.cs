// Stand-in for the AutoCAD .NET API (the drawing database and its transactions), because AutoCAD
// itself can't be had here and no served package reads DWG. Only the members the plug-in (001)
// calls.
//
// A drawing file is plain text, one record a line, fields split by tabs; empty lines are skipped:
//   AUTOCAD-STAND-IN-DRAWING <version>        first line; SaveAs writes its DwgVersion, e.g. AC1027
//   LAYER <name> <off> <frozen> <locked> <plottable> <colour index> <linetype> <lineweight>
//   XREF <name> <path>
//   LAYOUT <name>                             starts a layout; model space is "Model"
//   INSERT <handle> <block name> <x> <y> <z>  a block reference on the last LAYOUT; handle in hex
//   ATTRIB <tag> <text>                       an attribute reference of the last INSERT
// Booleans are True/False; numbers use the invariant culture. ReadDwgFile throws on anything else.
// Example (\t is a tab):
//   AUTOCAD-STAND-IN-DRAWING\tAC1027
//   LAYER\t0\tFalse\tFalse\tFalse\tTrue\t7\tContinuous\tDefault
//   XREF\tSite\t/drawings/site.dwg
//   LAYOUT\tModel
//   INSERT\t2A\tDOOR\t10.5\t20\t0
//   ATTRIB\tNO\tD1
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A drawing held in memory: a block table, a layer table and a layout dictionary.
    /// </summary>
    public sealed class Database : IDisposable
    {
        private const string FileHeader = "AUTOCAD-STAND-IN-DRAWING";
        internal readonly List<DBObject> Objects = new List<DBObject>();
        private string fileName = "";

        /// <summary>
        /// The drawing starts empty whatever the flags say; ReadDwgFile fills it.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            BlockTableId = Add(new BlockTable(), 0);
            LayerTableId = Add(new LayerTable(), 0);
            LayoutDictionaryId = Add(new DBDictionary(), 0);
        }

        public TransactionManager TransactionManager { get; }

        public ObjectId BlockTableId { get; }

        public ObjectId LayerTableId { get; }

        public ObjectId LayoutDictionaryId { get; }

        internal DBObject this[ObjectId id]
        {
            get { return Objects[id.Index - 1]; }
            set { Objects[id.Index - 1] = value; }
        }

        private ObjectId Add(DBObject obj, long handle)
        {
            Objects.Add(obj);
            obj.ObjectId = new ObjectId(this, Objects.Count);
            obj.Handle = new Handle(handle);
            return obj.ObjectId;
        }

        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            List<string> lines = new List<string>();
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, fileSharing))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line != "")
                    {
                        lines.Add(line);
                    }
                }
            }
            if (lines.Count == 0 || !lines[0].StartsWith(FileHeader + "\t"))
            {
                throw new Runtime.Exception("eBadDwgHeader: " + fileName);
            }
            BlockTable blockTable = (BlockTable)this[BlockTableId];
            BlockTableRecord block = null;
            BlockReference insert = null;
            for (int i = 1; i < lines.Count; i++)
            {
                string[] field = lines[i].Split('\t');
                switch (field[0])
                {
                    case "LAYER" when field.Length == 9:
                        LayerTableRecord layer = new LayerTableRecord(field[1], bool.Parse(field[2]), bool.Parse(field[3]),
                            bool.Parse(field[4]), bool.Parse(field[5]), new Color(short.Parse(field[6], CultureInfo.InvariantCulture)));
                        layer.Linetype = field[7];
                        layer.LineWeight = field[8];
                        ((LayerTable)this[LayerTableId]).Records.Add(Add(layer, 0));
                        break;
                    case "XREF" when field.Length == 3:
                        blockTable.Records.Add(Add(new BlockTableRecord(field[1], field[2]), 0));
                        break;
                    case "LAYOUT" when field.Length == 2:
                        block = new BlockTableRecord(null, null);
                        blockTable.Records.Add(Add(block, 0));
                        block.LayoutId = Add(new Layout(field[1], block.ObjectId), 0);
                        ((DBDictionary)this[LayoutDictionaryId]).Entries.Add(block.LayoutId);
                        insert = null;
                        break;
                    case "INSERT" when field.Length == 6 && block != null:
                        insert = new BlockReference(field[2], new Point3d(double.Parse(field[3], CultureInfo.InvariantCulture),
                            double.Parse(field[4], CultureInfo.InvariantCulture), double.Parse(field[5], CultureInfo.InvariantCulture)));
                        insert.BlockId = block.ObjectId;
                        block.Entities.Add(Add(insert, long.Parse(field[1], NumberStyles.HexNumber)));
                        break;
                    case "ATTRIB" when field.Length == 3 && insert != null:
                        AttributeReference attribute = new AttributeReference(field[1], field[2]);
                        attribute.BlockId = block.ObjectId;
                        insert.AttributeCollection.Ids.Add(Add(attribute, 0));
                        break;
                    default:
                        throw new Runtime.Exception("eBadDwgFile: " + fileName + " line " + (i + 1));
                }
            }
            // Objects other than block references get handles above those read from the file.
            long next = 0;
            foreach (DBObject obj in Objects)
            {
                next = Math.Max(next, obj.Handle.Value);
            }
            foreach (DBObject obj in Objects)
            {
                if (obj.Handle.Value == 0)
                {
                    obj.Handle = new Handle(++next);
                }
            }
            this.fileName = fileName;
        }

        /// <summary>
        /// Writes the drawing as it is in memory, including changes not yet committed.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            List<string> lines = new List<string> { FileHeader + "\t" + version };
            foreach (ObjectId id in (LayerTable)this[LayerTableId])
            {
                LayerTableRecord layer = (LayerTableRecord)this[id];
                lines.Add(string.Join("\t", "LAYER", layer.Name, layer.IsOff, layer.IsFrozen, layer.IsLocked, layer.IsPlottable,
                    layer.Color.ColorIndex.ToString(CultureInfo.InvariantCulture), layer.Linetype, layer.LineWeight));
            }
            foreach (ObjectId id in ((BlockTable)this[BlockTableId]).Records)
            {
                BlockTableRecord block = (BlockTableRecord)this[id];
                if (block.PathName != null)
                {
                    lines.Add(string.Join("\t", "XREF", block.Name, block.PathName));
                }
            }
            foreach (ObjectId layoutId in ((DBDictionary)this[LayoutDictionaryId]).Entries)
            {
                Layout layout = (Layout)this[layoutId];
                lines.Add("LAYOUT\t" + layout.LayoutName);
                foreach (ObjectId id in (BlockTableRecord)this[layout.BlockTableRecordId])
                {
                    BlockReference insert = (BlockReference)this[id];
                    lines.Add(string.Join("\t", "INSERT", insert.Handle.Value.ToString("X"), insert.Name,
                        insert.Position.X.ToString("R", CultureInfo.InvariantCulture),
                        insert.Position.Y.ToString("R", CultureInfo.InvariantCulture),
                        insert.Position.Z.ToString("R", CultureInfo.InvariantCulture)));
                    foreach (ObjectId attributeId in insert.AttributeCollection)
                    {
                        AttributeReference attribute = (AttributeReference)this[attributeId];
                        lines.Add(string.Join("\t", "ATTRIB", attribute.Tag, attribute.TextString));
                    }
                }
            }
            File.WriteAllLines(fileName, lines);
        }

        /// <summary>
        /// Xrefs are kept as name and path only; there is nothing to load.
        /// </summary>
        public void ResolveXrefs(bool useThreadEngine, bool doNewOnly)
        {
        }

        /// <summary>
        /// Node 0 is this drawing (no block record); then one node per xref.
        /// </summary>
        public XrefGraph GetHostDwgXrefGraph(bool includeGhosts)
        {
            List<XrefGraphNode> nodes = new List<XrefGraphNode> { new XrefGraphNode(Path.GetFileNameWithoutExtension(fileName), new ObjectId()) };
            foreach (ObjectId id in ((BlockTable)this[BlockTableId]).Records)
            {
                BlockTableRecord block = (BlockTableRecord)this[id];
                if (block.PathName != null)
                {
                    nodes.Add(new XrefGraphNode(block.Name, id));
                }
            }
            return new XrefGraph(nodes);
        }

        /// <summary>
        /// Nothing is held open: ReadDwgFile reads the whole file at once.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class TransactionManager
    {
        private readonly Database database;

        internal TransactionManager(Database database)
        {
            this.database = database;
        }

        internal Transaction Top { get; set; }

        public Transaction StartTransaction()
        {
            Top = new Transaction(database);
            return Top;
        }
    }

    /// <summary>
    /// Objects opened for write can be changed; Commit keeps the changes, disposing without Commit
    /// puts back each such object as it was when opened.
    /// </summary>
    public sealed class Transaction : IDisposable
    {
        private readonly Database database;
        private readonly Dictionary<ObjectId, DBObject> before = new Dictionary<ObjectId, DBObject>();

        internal Transaction(Database database)
        {
            this.database = database;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            DBObject obj = database[id];
            if (mode == OpenMode.ForWrite && !before.ContainsKey(id))
            {
                before.Add(id, obj.Copy());
                obj.IsWriteEnabled = true;
            }
            return obj;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            return GetObject(id, mode);
        }

        public void Commit()
        {
            foreach (ObjectId id in before.Keys)
            {
                database[id].IsWriteEnabled = false;
            }
            before.Clear();
        }

        public void Dispose()
        {
            foreach (KeyValuePair<ObjectId, DBObject> pair in before)
            {
                database[pair.Key] = pair.Value;
            }
            before.Clear();
            database.TransactionManager.Top = null;
        }
    }
}
