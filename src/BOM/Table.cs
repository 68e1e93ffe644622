/*
 * Represents a table and everything it owns: columns, indexes, one optional primary key, unique
 * constraints, foreign keys and triggers. Every Add method creates the item with a table-owned
 * identification carrying this table's schema and name, so the table's own identification must be
 * set first. Keys are built on indexes made by AddIndex, and a foreign key names the referenced
 * table's key by identification only, for DataModel.FindTable to resolve.
 */
using System.Collections.Generic;
using BrariVan.Deployment.Common;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// A table with its columns, indexes, constraints and triggers.
    /// </summary>
    public class Table : MetadataItem
    {
        private int _id;
        private TargetDBMS _targetDBMS;
        private MetadataIdentification _storageOn;
        /// <summary>
        /// Name-searchable; a missing name throws KeyNotFoundException, and duplicates are kept
        /// with lookups returning the first.
        /// </summary>
        private MetadataItemCollection<Column> _columns = new MetadataItemCollection<Column>();
        private List<Index> _indexes = new List<Index>();
        /// <summary>
        /// At most one primary key; null when none was added.
        /// </summary>
        private PrimaryKeyConstraint _primaryKeyConstraint;
        private List<UniqueConstraint> _uniqueConstraints = new List<UniqueConstraint>();
        private List<ForeignKeyConstraint> _foreignKeys = new List<ForeignKeyConstraint>();
        private List<Trigger> _triggers = new List<Trigger>();

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public TargetDBMS TargetDBMS
        {
            get { return _targetDBMS; }
            set { _targetDBMS = value; }
        }

        public MetadataIdentification StorageOn
        {
            get { return _storageOn; }
            set { _storageOn = value; }
        }

        public MetadataItemCollection<Column> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public List<Index> Indexes
        {
            get { return _indexes; }
            set { _indexes = value; }
        }

        public PrimaryKeyConstraint PrimaryKeyConstraint
        {
            get { return _primaryKeyConstraint; }
            set { _primaryKeyConstraint = value; }
        }

        public List<UniqueConstraint> UniqueConstraints
        {
            get { return _uniqueConstraints; }
            set { _uniqueConstraints = value; }
        }

        public List<ForeignKeyConstraint> ForeignKeys
        {
            get { return _foreignKeys; }
            set { _foreignKeys = value; }
        }

        public List<Trigger> Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }

        /// <summary>
        /// length and scale go to LengthParameter1 and LengthParameter2 as given; nothing checks
        /// them against the data type.
        /// </summary>
        public Column AddColumn(string name, string dataType, short? length, short? scale, string nullSpecification)
        {
            Column column = new Column()
            {
                Identification = OwnedIdentification(MetadataType.Column, name),
                DataType = dataType,
                LengthParameter1 = length,
                LengthParameter2 = scale,
                NullSpecification = nullSpecification
            };
            _columns.Add(column);
            return column;
        }

        public Index AddIndex(string name)
        {
            // The index joins Indexes only here; AddPrimaryKey and AddUniqueConstraint just refer
            // to it.
            Index index = new Index() { Identification = OwnedIdentification(MetadataType.Index, name) };
            _indexes.Add(index);
            return index;
        }

        /// <summary>
        /// The primary key takes its index's name.
        /// </summary>
        public void AddPrimaryKey(Index index)
        {
            // Replaces any earlier primary key. For index PK_Orders on dbo.Orders the key is named
            // dbo.Orders.PK_Orders, so a foreign key naming PK_Orders matches it.
            _primaryKeyConstraint = new PrimaryKeyConstraint()
            {
                Identification = OwnedIdentification(MetadataType.PkConstraint, index.Name),
                Index = index
            };
        }

        /// <summary>
        /// The unique constraint takes its index's name.
        /// </summary>
        public void AddUniqueConstraint(Index index)
        {
            // Unlike the primary key, unique constraints accumulate.
            _uniqueConstraints.Add(new UniqueConstraint()
            {
                Identification = OwnedIdentification(MetadataType.UkContraint, index.Name),
                Index = index
            });
        }

        /// <summary>
        /// The foreign key refers to the referenced table's key by identification: its primary key
        /// when the names agree, else one of its unique constraints.
        /// </summary>
        public ForeignKeyConstraint AddForeignKey(Table referencedTable, string referencedKey, string name)
        {
            // Example: referencedKey PK_Customers on a table whose primary key is PK_Customers
            // gives a PkConstraint reference; any other name, even one matching no unique
            // constraint, gives a UkContraint reference, since unique constraints are not
            // searched.
            bool isPrimaryKey = referencedTable.PrimaryKeyConstraint != null && referencedTable.PrimaryKeyConstraint.Name == referencedKey;
            // Calls the referenced table's private OwnedIdentification, so the reference carries
            // that table's schema and name, not this table's.
            ForeignKeyConstraint foreignKey = new ForeignKeyConstraint()
            {
                Identification = OwnedIdentification(MetadataType.FkConstraint, name),
                ReferencesConstraint = referencedTable.OwnedIdentification(isPrimaryKey ? MetadataType.PkConstraint : MetadataType.UkContraint, referencedKey)
            };
            // The foreign key starts with no columns; they are added through its AddColumn.
            _foreignKeys.Add(foreignKey);
            return foreignKey;
        }

        public Trigger AddTrigger(string name, string sqlText)
        {
            Trigger trigger = new Trigger()
            {
                Identification = OwnedIdentification(MetadataType.Trigger, name),
                SqlText = sqlText
            };
            _triggers.Add(trigger);
            return trigger;
        }

        private TableOwnedMetadataIdentification OwnedIdentification(MetadataType metadataType, string name)
        {
            // Takes the schema from the table's identification and the table's own name; for
            // column Id of table Orders in schema dbo this gives dbo.Orders.Id.
            return new TableOwnedMetadataIdentification(metadataType, name, Identification.SchemaName, Name);
        }
    }
}
