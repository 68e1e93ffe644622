/*
 * Holds a whole design as four name-searchable collections, schemas, storages, roles and users,
 * plus the database it was read from. GetOrAddSchema builds the schema tree one name at a time,
 * and FindTable resolves a table-owned identification back to its table by schema name and then
 * table name.
 */
using BrariVan.Deployment.Common;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// The database a model was read from.
    /// </summary>
    public class DatabaseSource
    {
        private string _name;
        private TargetDBMS _targetDBMS;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public TargetDBMS TargetDBMS
        {
            get { return _targetDBMS; }
            set { _targetDBMS = value; }
        }
    }

    /// <summary>
    /// A database design: its storages, roles, users and schemas.
    /// </summary>
    public class DataModel
    {
        private DatabaseSource _dataModelSource;
        private MetadataItemCollection<Schema> _schemas = new MetadataItemCollection<Schema>();
        private StorageCollection _storages = new StorageCollection();
        private RoleCollection _roles = new RoleCollection();
        private UserCollection _users = new UserCollection();

        /// <summary>
        /// Leaves DataModelSource null; the collections start empty with either constructor.
        /// </summary>
        public DataModel()
        {
        }

        public DataModel(DatabaseSource dataModelSource)
        {
            _dataModelSource = dataModelSource;
        }

        public DatabaseSource DataModelSource
        {
            get { return _dataModelSource; }
            set { _dataModelSource = value; }
        }

        public MetadataItemCollection<Schema> Schemas
        {
            get { return _schemas; }
            set { _schemas = value; }
        }

        public StorageCollection Storages
        {
            get { return _storages; }
            set { _storages = value; }
        }

        public RoleCollection Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        public UserCollection Users
        {
            get { return _users; }
            set { _users = value; }
        }

        public Schema GetOrAddSchema(string name)
        {
            // Makes repeated calls with one name share one schema, since
            // MetadataItemCollection.Add on its own would keep duplicates.
            if (!_schemas.Contains(name))
            {
                _schemas.Add(new Schema(name));
            }
            return _schemas[name];
        }

        /// <summary>
        /// The table that owns the identified object.
        /// </summary>
        public Table FindTable(TableOwnedMetadataIdentification id)
        {
            // Throws KeyNotFoundException when either the schema or the table is missing; the
            // identified item's own name is not checked. For a ReferencesConstraint of
            // dbo.Customers.PK_Customers it returns table Customers of schema dbo.
            return _schemas[id.SchemaName].Tables[id.OwnerTableName];
        }
    }
}
