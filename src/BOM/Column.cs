/*
 * Holds one table column as the model sees it: data type, up to two length parameters, null
 * specification, identity settings and an optional default constraint. Table.AddColumn builds it
 * with a table-owned identification, and AddDefaultConstraint relies on that identification to
 * name the default.
 */
namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// A table's column: its data type with up to two length parameters, its null specification
    /// ("NULL" or "NOT NULL"), identity and default.
    /// </summary>
    public class Column : MetadataItem
    {
        private string _dataType;
        /// <summary>
        /// Table.AddColumn fills this from its length argument and LengthParameter2 from its scale;
        /// null means the parameter is absent.
        /// </summary>
        private short? _lengthParameter1;
        private short? _lengthParameter2;
        private string _nullSpecification;
        private short? _identitySeed;
        private short? _identityIncrement;
        private ColumnDefaultConstraint _defaultConstraint;

        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public short? LengthParameter1
        {
            get { return _lengthParameter1; }
            set { _lengthParameter1 = value; }
        }

        public short? LengthParameter2
        {
            get { return _lengthParameter2; }
            set { _lengthParameter2 = value; }
        }

        public string NullSpecification
        {
            get { return _nullSpecification; }
            set { _nullSpecification = value; }
        }

        public short? IdentitySeed
        {
            get { return _identitySeed; }
            set { _identitySeed = value; }
        }

        public short? IdentityIncrement
        {
            get { return _identityIncrement; }
            set { _identityIncrement = value; }
        }

        public ColumnDefaultConstraint DefaultConstraint
        {
            get { return _defaultConstraint; }
            set { _defaultConstraint = value; }
        }

        public void AddDefaultConstraint(string value, string name)
        {
            // The cast throws InvalidCastException unless the identification is table-owned, as it
            // is for columns made by Table.AddColumn.
            TableOwnedMetadataIdentification id = (TableOwnedMetadataIdentification)Identification;
            // Replaces any earlier default; the new identification adds this column's name as
            // owner, so for column Id of dbo.Orders it holds schema dbo, table Orders, column Id.
            _defaultConstraint = new ColumnDefaultConstraint()
            {
                Identification = new ColumnOwnedMetadataIdentification(MetadataType.DoContraint, name, id.SchemaName, id.OwnerTableName, Name),
                DefaultValue = value
            };
        }
    }
}
