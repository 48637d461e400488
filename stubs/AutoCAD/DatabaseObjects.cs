// Stand-in for the AutoCAD .NET API (the objects of a drawing database, points and colours),
// because AutoCAD itself can't be had here. Only the members the plug-in (001) calls; Database.cs
// holds the database, its transactions and its drawing file format.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public enum DwgVersion
    {
        AC1027
    }

    /// <summary>
    /// Points at an object of one database; the null id prints "(0)".
    /// </summary>
    public struct ObjectId
    {
        internal readonly Database Database;
        internal readonly int Index;

        internal ObjectId(Database database, int index)
        {
            Database = database;
            Index = index;
        }

        /// <summary>
        /// Opens the object through the database's running transaction.
        /// </summary>
        public DBObject GetObject(OpenMode mode)
        {
            if (Database == null || Database.TransactionManager.Top == null)
            {
                throw new Runtime.Exception("eNoActiveTransactions");
            }
            return Database.TransactionManager.Top.GetObject(this, mode);
        }

        public override string ToString()
        {
            return "(" + Index + ")";
        }
    }

    public struct Handle
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    /// <summary>
    /// An object of the database. Properties can only be set while it is open for write.
    /// </summary>
    public abstract class DBObject
    {
        internal bool IsWriteEnabled;

        public ObjectId ObjectId { get; internal set; }

        public Handle Handle { get; internal set; }

        internal void AssertWriteEnabled()
        {
            if (!IsWriteEnabled)
            {
                throw new Runtime.Exception("eNotOpenForWrite");
            }
        }

        internal DBObject Copy()
        {
            return (DBObject)MemberwiseClone();
        }
    }

    public abstract class Entity : DBObject
    {
        /// <summary>
        /// The block table record (model space, a sheet) that holds the entity.
        /// </summary>
        public ObjectId BlockId { get; internal set; }
    }

    public sealed class BlockReference : Entity
    {
        internal BlockReference(string name, Point3d position)
        {
            Name = name;
            Position = position;
        }

        public string Name { get; }

        public Point3d Position { get; }

        public AttributeCollection AttributeCollection { get; } = new AttributeCollection();
    }

    public sealed class AttributeCollection : IEnumerable<ObjectId>
    {
        internal readonly List<ObjectId> Ids = new List<ObjectId>();

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return Ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class AttributeReference : Entity
    {
        private string textString;

        internal AttributeReference(string tag, string text)
        {
            Tag = tag;
            textString = text;
        }

        public string Tag { get; }

        public string TextString
        {
            get { return textString; }
            set
            {
                AssertWriteEnabled();
                textString = value;
            }
        }

        /// <summary>
        /// An attribute here has no text geometry to realign; as in AutoCAD it must be open for
        /// write.
        /// </summary>
        public void AdjustAlignment(Database db)
        {
            AssertWriteEnabled();
        }
    }

    /// <summary>
    /// Drawings of the stand-in hold no attribute definitions; the type is here for the casts.
    /// </summary>
    public sealed class AttributeDefinition : Entity
    {
        public Point3d Position { get; }
    }

    public sealed class BlockTable : DBObject
    {
        internal readonly List<ObjectId> Records = new List<ObjectId>();
    }

    /// <summary>
    /// A layout's block (its entities, in order) or an xref's block (PathName set).
    /// </summary>
    public sealed class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        internal readonly string Name;
        internal readonly List<ObjectId> Entities = new List<ObjectId>();

        internal BlockTableRecord(string name, string pathName)
        {
            Name = name;
            PathName = pathName;
        }

        public string PathName { get; }

        public ObjectId LayoutId { get; internal set; }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return Entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Layout : DBObject
    {
        private string layoutName;

        internal Layout(string name, ObjectId blockTableRecordId)
        {
            layoutName = name;
            BlockTableRecordId = blockTableRecordId;
        }

        public string LayoutName
        {
            get { return layoutName; }
            set
            {
                AssertWriteEnabled();
                layoutName = value;
            }
        }

        public ObjectId BlockTableRecordId { get; }
    }

    public sealed class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(ObjectId value)
        {
            Value = value;
        }

        public ObjectId Value { get; }
    }

    public sealed class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal readonly List<ObjectId> Entries = new List<ObjectId>();

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            foreach (ObjectId id in Entries)
            {
                yield return new DBDictionaryEntry(id);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class LayerTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly List<ObjectId> Records = new List<ObjectId>();

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return Records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class LayerTableRecord : DBObject
    {
        // Kept only so that a saved drawing keeps them; the plug-in does not read them.
        internal string Linetype;
        internal string LineWeight;

        internal LayerTableRecord(string name, bool isOff, bool isFrozen, bool isLocked, bool isPlottable, Color color)
        {
            Name = name;
            IsOff = isOff;
            IsFrozen = isFrozen;
            IsLocked = isLocked;
            IsPlottable = isPlottable;
            Color = color;
        }

        public string Name { get; }

        public bool IsOff { get; }

        public bool IsFrozen { get; }

        public bool IsLocked { get; }

        public bool IsPlottable { get; }

        public Color Color { get; }

        /// <summary>
        /// Layers that come from an xref are named "XREF|LAYER".
        /// </summary>
        public bool IsDependent
        {
            get { return Name.Contains("|"); }
        }
    }

    /// <summary>
    /// The host drawing (node 0, no block record) and its xrefs.
    /// </summary>
    public sealed class XrefGraph
    {
        private readonly List<XrefGraphNode> nodes;

        internal XrefGraph(List<XrefGraphNode> nodes)
        {
            this.nodes = nodes;
        }

        public int NumNodes
        {
            get { return nodes.Count; }
        }

        public XrefGraphNode GetXrefNode(int index)
        {
            return nodes[index];
        }
    }

    public sealed class XrefGraphNode
    {
        internal XrefGraphNode(string name, ObjectId blockTableRecordId)
        {
            Name = name;
            BlockTableRecordId = blockTableRecordId;
        }

        public string Name { get; }

        public ObjectId BlockTableRecordId { get; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public sealed class Color
    {
        internal Color(short colorIndex)
        {
            ColorIndex = colorIndex;
        }

        public short ColorIndex { get; }
    }
}
