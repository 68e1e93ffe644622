/*
 * Checks the exact DDL text that SqlServerSqlBuilder produces for a small model built in the
 * constructor. The model has an identity key column, a sized varchar, a decimal with two length
 * parameters and a clustered primary key. Each test adds what it needs, such as an index, a child
 * table with a foreign key, a default or a grant, and compares the builder output with strings
 * joined by the platform newline. Between statements the tests call Flush and use its result,
 * expecting only the newest statement in the output.
 */
using System;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using Xunit;
using Index = BrariVan.Deployment.Database.BOM.Index;

namespace BrariVan.Deployment.Database.Design.Tests
{
    /// <summary>
    /// SQL Server DDL for a small model: Parent(Id identity, Name, Price) and Child(ParentId).
    /// </summary>
    public class SqlServerSqlBuilderTests
    {
        /// <summary>
        /// Expected text uses Environment.NewLine, so the assertions hold with any platform's line
        /// ending.
        /// </summary>
        private static readonly string NL = Environment.NewLine;
        private DataModel _model = new DataModel(new DatabaseSource() { Name = "Test" });
        private SqlServerSqlBuilder _sql = new SqlServerSqlBuilder();
        private Table _parent;
        private Column _name;

        public SqlServerSqlBuilderTests()
        {
            Schema schema = _model.GetOrAddSchema("app");
            _parent = schema.AddTable("Parent");
            Column id = _parent.AddColumn("Id", "int", null, null, "NOT NULL");
            // A seed of 1 and an increment of 1 render as IDENTITY(1,1) in the CREATE TABLE text.
            id.IdentitySeed = 1;
            id.IdentityIncrement = 1;
            // The null second length parameter yields varchar(50), while Price's two parameters
            // yield decimal(10,2).
            _name = _parent.AddColumn("Name", "varchar", 50, null, "NULL");
            _parent.AddColumn("Price", "decimal", 10, 2, "NOT NULL");
            Index pk = _parent.AddIndex("PK_Parent");
            pk.ClusterOption = ClusterOption.Clustered;
            // The key holds the identity column alone, ascending, which both the PK and the FK
            // statements render as (Id Ascending).
            pk.AddColumn((TableOwnedMetadataIdentification)id.Identification, SortOrder.Ascending, 1);
            _parent.AddPrimaryKey(pk);
        }

        [Fact]
        public void Create_Table()
        {
            // The table name is not schema-qualified here, whereas the GRANT statement below
            // writes app.Parent.
            Assert.Equal("CREATE TABLE Parent(" + NL + "Id int IDENTITY(1,1) NOT NULL," + NL + "Name varchar(50) NULL," + NL + "Price decimal(10,2) NOT NULL" + NL + ")",
                _sql.Create(_parent).ToString());
        }

        [Fact]
        public void Keys_AndIndexes()
        {
            Assert.Equal("ALTER TABLE Parent" + NL + "ADD CONSTRAINT PK_Parent PRIMARY KEY Clustered" + NL + "(Id Ascending)",
                _sql.AlterTableAddPk(_parent.PrimaryKeyConstraint, true).ToString());

            Index byName = _parent.AddIndex("IX_Parent_Name");
            byName.IsUnique = true;
            byName.AddColumn((TableOwnedMetadataIdentification)_name.Identification, SortOrder.Descending, 1);
            Assert.Equal("CREATE UNIQUE INDEX IX_Parent_Name ON Parent" + NL + "(Name Descending)", _sql.Flush().CreateIndex(byName).ToString());

            Table child = _model.GetOrAddSchema("app").AddTable("Child");
            Column parentId = child.AddColumn("ParentId", "int", null, null, "NOT NULL");
            // The foreign key names PK_Parent, so its REFERENCES clause lists the parent key
            // columns taken from that index.
            ForeignKeyConstraint fk = child.AddForeignKey(_parent, "PK_Parent", "FK_Child_Parent");
            fk.AddColumn((TableOwnedMetadataIdentification)parentId.Identification, 1);
            fk.ParentDeleteAction = ReferentialIntegrityAction.Cascade;
            fk.ParentUpdateAction = ReferentialIntegrityAction.Cascade;
            // Each cascade action adds its own tab-indented ON DELETE or ON UPDATE line.
            Assert.Equal("ALTER TABLE Child" + NL + "ADD CONSTRAINT FK_Child_Parent FOREIGN KEY (ParentId)" + NL + "\tREFERENCES Parent (Id Ascending)" + NL + "\tON DELETE CASCADE" + NL + "\tON UPDATE CASCADE",
                _sql.Flush().AlterTableAddFk(fk, _model, true).ToString());
        }

        [Fact]
        public void Defaults_AndGrants()
        {
            _name.AddDefaultConstraint("('none')", "DF_Parent_Name");
            Assert.Equal("ALTER TABLE Parent" + NL + "ADD CONSTRAINT DF_Parent_Name DEFAULT ('none') FOR Name WITH VALUES",
                _sql.AlterTableAddDefault(_name.DefaultConstraint, true).ToString());
            // AlterColumnProperties rejects this combination of flags with a DeploymentException
            // instead of producing text.
            Assert.Throws<DeploymentException>(() => _sql.Flush().AlterColumnProperties(_name, true, false, false, true));

            ObjectLevelGrant grant = new ObjectLevelGrant() { GrantOn = _parent.Identification, GrantTo = new Role("Readers").Identification };
            grant.PermissionTypes.Add(PermissionType.ObjectSelect);
            grant.PermissionTypes.Add(PermissionType.ObjectInsert);
            // Permissions appear in the order they were added to PermissionTypes.
            Assert.Equal("GRANT Select, Insert ON app.Parent TO Readers", _sql.Flush().Create(grant).ToString());
        }

        [Fact]
        public void Logins_AndStorage()
        {
            User user = new User("reader") { Password = "secret" };
            // With only a password the login has a single clause. DefaultStorage and
            // DefaultLanguage each append a comma-separated line, and DefaultStorage renders as
            // DEFAULT_DATABASE.
            Assert.Equal("CREATE LOGIN reader WITH PASSWORD = 'secret'", _sql.CreateLogin(user).ToString());
            user.DefaultStorage = "Sales";
            user.DefaultLanguage = "English";
            Assert.Equal("CREATE LOGIN reader WITH PASSWORD = 'secret'," + NL + "DEFAULT_DATABASE = 'Sales'," + NL + "DEFAULT_LANGUAGE = 'English'",
                ((SqlServerSqlBuilder)_sql.Flush()).CreateLogin(user).ToString());

            DatabaseConnectionInfo connectionInfo = new DatabaseConnectionInfo() { DatabaseName = "Sales" };
            Filegroup filegroup = new Filegroup("DATA");
            // A filegroup with no file path yields only ADD FILEGROUP, ending in a newline.
            Assert.Equal("ALTER DATABASE Sales" + NL + "ADD FILEGROUP DATA" + NL, _sql.Flush().CreateStorage(filegroup, connectionInfo).ToString());
            filegroup.FileNameWithPath = "/data/sales.ndf";
            filegroup.LogicalFileName = "sales_data";
            // Once a path and a logical name are set, a GO-separated ALTER DATABASE batch follows
            // that adds the file to the filegroup.
            Assert.Equal("ALTER DATABASE Sales" + NL + "ADD FILEGROUP DATA" + NL + NL + "GO" + NL + NL
                + "ALTER DATABASE Sales" + NL + "ADD FILE" + NL + "( NAME = sales_data," + NL + "FILENAME = '/data/sales.ndf'" + NL + ")" + NL + "TO FILEGROUP DATA",
                _sql.Flush().CreateStorage(filegroup, connectionInfo).ToString());
        }
    }
}
