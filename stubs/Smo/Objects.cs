// Stand-in for SQL Server Management Objects' tables and program units
// (Microsoft.SqlServer.Management.Smo), as this code reaches them: each answers from its entry in
// the database's catalog file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>
    /// An entry of the catalog, known by its name.
    /// </summary>
    public abstract class NamedObject
    {
        private string _name;

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// An object whose definition the catalog holds as its Text.
    /// </summary>
    public abstract class ScriptableObject : NamedObject
    {
        private string _text = String.Empty;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// The definition as the catalog holds it.
        /// </summary>
        public StringCollection Script(ScriptingOptions scriptingOptions)
        {
            // This stub ignores the options and returns the catalog's Text as one string, while
            // real SMO builds the script from the server and can return several batches, such as
            // SET options ahead of the definition.
            StringCollection script = new StringCollection();
            script.Add(_text);
            return script;
        }
    }

    /// <summary>
    /// An object in a schema, with the permissions granted, denied or revoked on it.
    /// </summary>
    public abstract class SchemaObject : ScriptableObject
    {
        private string _schema;
        private bool _isSystemObject;
        private List<ObjectPermissionInfo> _permissions = new List<ObjectPermissionInfo>();

        [XmlAttribute]
        public string Schema
        {
            get { return _schema; }
            set { _schema = value; }
        }

        [XmlAttribute]
        public bool IsSystemObject
        {
            get { return _isSystemObject; }
            set { _isSystemObject = value; }
        }

        [XmlElement("Permission")]
        public List<ObjectPermissionInfo> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        /// <summary>
        /// Real SMO queries the server for the permissions; this stub hands back its stored
        /// entries, stamping each with this object's schema and name, so every call returns the
        /// same instances and a change to one shows in later calls.
        /// </summary>
        public ObjectPermissionInfo[] EnumObjectPermissions()
        {
            foreach (ObjectPermissionInfo permission in _permissions)
            {
                permission.ObjectSchema = _schema;
                permission.ObjectName = Name;
            }
            return _permissions.ToArray();
        }
    }

    public class Table : SchemaObject
    {
        private string _fileGroup;
        private List<Column> _columns = new List<Column>();
        private List<Index> _indexes = new List<Index>();
        private ForeignKeyCollection _foreignKeys = new ForeignKeyCollection();
        private List<Trigger> _triggers = new List<Trigger>();

        [XmlAttribute]
        public string FileGroup
        {
            get { return _fileGroup; }
            set { _fileGroup = value; }
        }

        [XmlElement("Column")]
        public List<Column> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        [XmlElement("Index")]
        public List<Index> Indexes
        {
            get { return _indexes; }
            set { _indexes = value; }
        }

        [XmlElement("ForeignKey")]
        public ForeignKeyCollection ForeignKeys
        {
            get { return _foreignKeys; }
            set { _foreignKeys = value; }
        }

        [XmlElement("Trigger")]
        public List<Trigger> Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }
    }

    /// <summary>
    /// A column; its Default, the name of a default object bound to it, is String.Empty where it
    /// has none, and its DefaultConstraint is null where it has none.
    /// </summary>
    public class Column : NamedObject
    {
        private bool _nullable;
        private string _default = String.Empty;
        private DataType _dataType;
        private DefaultConstraint _defaultConstraint;

        [XmlAttribute]
        public bool Nullable
        {
            get { return _nullable; }
            set { _nullable = value; }
        }

        [XmlAttribute]
        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public DataType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public DefaultConstraint DefaultConstraint
        {
            get { return _defaultConstraint; }
            set { _defaultConstraint = value; }
        }
    }

    public class DataType : NamedObject
    {
        private int _maximumLength;
        private int _numericPrecision;
        private int _numericScale;

        [XmlAttribute]
        public int MaximumLength
        {
            get { return _maximumLength; }
            set { _maximumLength = value; }
        }

        [XmlAttribute]
        public int NumericPrecision
        {
            get { return _numericPrecision; }
            set { _numericPrecision = value; }
        }

        [XmlAttribute]
        public int NumericScale
        {
            get { return _numericScale; }
            set { _numericScale = value; }
        }
    }

    /// <summary>
    /// A column's default constraint; its Text is the default value.
    /// </summary>
    public class DefaultConstraint : ScriptableObject
    {
    }

    public enum IndexKeyType
    {
        None,
        DriPrimaryKey,
        DriUniqueKey
    }

    public class Index : NamedObject
    {
        private bool _isClustered;
        private bool _isUnique;
        private string _fileGroup;
        private IndexKeyType _indexKeyType;
        private List<IndexedColumn> _indexedColumns = new List<IndexedColumn>();

        [XmlAttribute]
        public bool IsClustered
        {
            get { return _isClustered; }
            set { _isClustered = value; }
        }

        [XmlAttribute]
        public bool IsUnique
        {
            get { return _isUnique; }
            set { _isUnique = value; }
        }

        [XmlAttribute]
        public string FileGroup
        {
            get { return _fileGroup; }
            set { _fileGroup = value; }
        }

        [XmlAttribute]
        public IndexKeyType IndexKeyType
        {
            get { return _indexKeyType; }
            set { _indexKeyType = value; }
        }

        [XmlElement("IndexedColumn")]
        public List<IndexedColumn> IndexedColumns
        {
            get { return _indexedColumns; }
            set { _indexedColumns = value; }
        }
    }

    public class IndexedColumn : NamedObject
    {
        private bool _descending;

        [XmlAttribute]
        public bool Descending
        {
            get { return _descending; }
            set { _descending = value; }
        }
    }

    /// <summary>
    /// A foreign key; Parent, its table, is set when the catalog is read.
    /// </summary>
    public class ForeignKey : NamedObject
    {
        private string _referencedTable;
        private string _referencedTableSchema;
        private string _referencedKey;
        private bool _isEnabled;
        private List<ForeignKeyColumn> _columns = new List<ForeignKeyColumn>();
        private Table _parent;

        [XmlAttribute]
        public string ReferencedTable
        {
            get { return _referencedTable; }
            set { _referencedTable = value; }
        }

        [XmlAttribute]
        public string ReferencedTableSchema
        {
            get { return _referencedTableSchema; }
            set { _referencedTableSchema = value; }
        }

        [XmlAttribute]
        public string ReferencedKey
        {
            get { return _referencedKey; }
            set { _referencedKey = value; }
        }

        [XmlAttribute]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        [XmlElement("Column")]
        public List<ForeignKeyColumn> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        [XmlIgnore]
        public Table Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
    }

    public class ForeignKeyColumn : NamedObject
    {
    }

    /// <summary>
    /// A table's trigger; Parent, its table, is set when the catalog is read.
    /// </summary>
    public class Trigger : ScriptableObject
    {
        private Table _parent;

        [XmlIgnore]
        public Table Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
    }

    public class StoredProcedure : SchemaObject
    {
    }

    public class View : SchemaObject
    {
    }

    public class UserDefinedFunction : SchemaObject
    {
    }
}
