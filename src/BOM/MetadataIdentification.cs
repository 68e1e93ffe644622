using System;
using System.Xml.Serialization;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// The kinds of object that a model holds.
    /// </summary>
    public enum MetadataType
    {
        Table,
        Column,
        PkConstraint,
        UkContraint,
        FkConstraint,
        CkConstraint,
        DoContraint,
        NnConstraint,
        Index,
        Trigger,
        View,
        Procedure,
        Function,
        Role,
        User,
        Schema,
        Storage
    }

    /// <summary>
    /// Names an object of the model; items refer to one another through it.
    /// </summary>
    [XmlInclude(typeof(TableOwnedMetadataIdentification))]
    [XmlInclude(typeof(ColumnOwnedMetadataIdentification))]
    public class MetadataIdentification
    {
        private MetadataType _metadataType;
        private string _name;
        private string _schemaName = String.Empty;

        public MetadataIdentification()
        {
        }

        public MetadataIdentification(MetadataType metadataType, string name, string schemaName)
        {
            _metadataType = metadataType;
            _name = name;
            _schemaName = schemaName;
        }

        public MetadataType MetadataType
        {
            get { return _metadataType; }
            set { _metadataType = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SchemaName
        {
            get { return _schemaName; }
            set { _schemaName = value; }
        }

        /// <summary>
        /// The name qualified by its schema; an object outside any schema, such as a role or a
        /// user, is known by its name alone.
        /// </summary>
        public virtual string GetUniqueName()
        {
            if (String.IsNullOrEmpty(_schemaName))
            {
                return _name;
            }
            return _schemaName + "." + _name;
        }
    }

    /// <summary>
    /// Names an object that belongs to a table: a column, an index, a constraint or a trigger.
    /// </summary>
    public class TableOwnedMetadataIdentification : MetadataIdentification
    {
        private string _ownerTableName;

        public TableOwnedMetadataIdentification()
        {
        }

        public TableOwnedMetadataIdentification(MetadataType metadataType, string name, string schemaName, string ownerTableName)
            : base(metadataType, name, schemaName)
        {
            _ownerTableName = ownerTableName;
        }

        public string OwnerTableName
        {
            get { return _ownerTableName; }
            set { _ownerTableName = value; }
        }

        public override string GetUniqueName()
        {
            return SchemaName + "." + _ownerTableName + "." + Name;
        }
    }

    /// <summary>
    /// Names an object that belongs to a column, such as its default constraint.
    /// </summary>
    public class ColumnOwnedMetadataIdentification : TableOwnedMetadataIdentification
    {
        private string _ownerColumnName;

        public ColumnOwnedMetadataIdentification()
        {
        }

        public ColumnOwnedMetadataIdentification(MetadataType metadataType, string name, string schemaName, string ownerTableName, string ownerColumnName)
            : base(metadataType, name, schemaName, ownerTableName)
        {
            _ownerColumnName = ownerColumnName;
        }

        public string OwnerColumnName
        {
            get { return _ownerColumnName; }
            set { _ownerColumnName = value; }
        }
    }
}
