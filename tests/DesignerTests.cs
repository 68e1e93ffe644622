/*
 * Drives Designer.Run end to end. Each test gets a fresh temporary folder holding a copy of
 * BrariVanSample.xml, and the Run helper writes the connection and product-version XML files
 * there. It then invokes the CreateDataModelFile action and reads the resulting model file back
 * with a SQL Server designer. The tests check which catalog objects reached the model, which ones
 * the filters dropped, and the statements file that records the product version. They also check
 * that argument and target errors surface as DeploymentException.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using Xunit;

namespace BrariVan.Deployment.Database.Design.Tests
{
    /// <summary>
    /// Designer.Run's CreateDataModelFile on a copy of the sample catalog in a temporary folder.
    /// </summary>
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own randomly named
        /// folder.
        /// </summary>
        private string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DesignerTests()
        {
            Directory.CreateDirectory(_folder);
            // The sample catalog is read relative to the working directory, and its file name
            // matches the database name that Run passes in.
            File.Copy("BrariVanSample.xml", Path.Combine(_folder, "BrariVanSample.xml"));
        }

        public void Dispose()
        {
            // The recursive delete removes the sample, the written inputs, the model and the
            // statements file together.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Run_RejectsBadArguments()
        {
            // Run below passes the program name, the action, UseArguments and three paths. These
            // cases instead lack the mode or the paths, use another action, give too few paths, or
            // name a connection file that does not exist.
            string[][] cases =
            {
                new[] { "program", "CreateDataModelFile" },
                new[] { "program", "CreateDataModelFile", "UseFiles" },
                new[] { "program", "CreateDataModelFile", "UseSettings" },
                new[] { "program", "DropDatabase", "UseArguments" },
                new[] { "program", "CreateDataModelFile", "UseArguments", "a.xml", "b.xml" },
                new[] { "program", "CreateDataModelFile", "UseArguments", Path.Combine(_folder, "none.xml"), "b.xml", "c.xml" }
            };
            foreach (string[] args in cases)
            {
                Assert.Throws<DeploymentException>(() => new Designer().Run(args));
            }
        }

        [Fact]
        public void CreateDataModelFile_WritesTheDesignAndRecordsTheVersion()
        {
            DataModel model = Run(TargetDBMS.SqlServer2005, "BrariVanSample");

            Assert.Equal("BrariVanSample", model.DataModelSource.Name);
            Assert.Equal(new[] { "PRIMARY", "BRARIVAN_DATA" }, model.Storages.Select(s => s.Name));
            Assert.Equal(new[] { "db_owner", "BRARIVAN_READER" }, model.Roles.Select(r => r.Name));
            Assert.Equal("BRARIVAN_READER", model.Users["BRARIVAN_APP"].RoleGrants.Single().GrantOf.Name);

            Schema app = model.Schemas["BRARIVAN_APP"];
            Table customer = app.Tables["Customer"];
            Assert.Equal("BRARIVAN_DATA", customer.StorageOn.Name);
            Column creditLimit = customer.Columns["CreditLimit"];
            Assert.Equal(new short?[] { 10, 2 }, new[] { creditLimit.LengthParameter1, creditLimit.LengthParameter2 });
            Assert.Equal("((0))", creditLimit.DefaultConstraint.DefaultValue);
            Assert.Equal("NULL", customer.Columns["Email"].NullSpecification);
            Assert.Equal(ClusterOption.Clustered, customer.PrimaryKeyConstraint.Index.ClusterOption);
            Assert.Equal("UK_Customer_Email", customer.UniqueConstraints.Single().Name);
            Assert.Equal(new[] { "Insert", "Select" }, customer.Grants.Select(g => g.PermissionTypes.Single().ToString()));

            Table order = app.Tables["CustomerOrder"];
            ForeignKeyConstraint fk = order.ForeignKeys.Single();
            // The foreign key holds only a reference to a constraint, so the model resolves that
            // reference back to its table.
            Assert.Equal("Customer", model.FindTable(fk.ReferencesConstraint).Name);
            Assert.Equal("CustomerId", fk.Columns.Single().ColumnIdentification.Name);
            Assert.Equal(SortOrder.Descending, order.Indexes[1].IndexColumns[1].SortOrder);
            Assert.StartsWith("CREATE TRIGGER", order.Triggers.Single().SqlText);

            Table note = model.Schemas["dbo"].Tables["CustomerNote"];
            // This foreign key crosses schemas: a dbo table refers to a constraint in
            // BRARIVAN_APP.
            Assert.Equal("BRARIVAN_APP", note.ForeignKeys.Single().ReferencesConstraint.SchemaName);
            Assert.Null(note.Columns["Flagged"].DefaultConstraint);

            Assert.Equal("GetCustomerOrders", app.Procedures.Single().Name);
            Assert.Equal("CustomerOrderTotals", app.Views.Single().Name);
            Assert.Equal("OrderCount", model.Schemas["dbo"].Functions.Single().Name);

            string statements = File.ReadAllText(Path.Combine(_folder, "BrariVanSample.statements.sql"));
            Assert.Contains("INSERT INTO ProductVersion", statements);
            // 2.1 is the Version that Run writes to product-version.xml.
            Assert.Contains("@Version = 2.1", statements);
        }

        [Fact]
        public void CreateDataModelFile_LeavesOutWhatTheFiltersReject()
        {
            DataModel model = Run(TargetDBMS.SqlServer2005, "BrariVanSample");

            // Each check covers an object the design leaves out: the reporting user, any dbo
            // procedure and a Delete grant on Customer.
            Assert.False(model.Users.Contains("reporting"));
            Assert.Empty(model.Schemas["dbo"].Procedures);
            Assert.DoesNotContain(model.Schemas["BRARIVAN_APP"].Tables["Customer"].Grants, g => g.PermissionTypes.Single().ToString() == "Delete");
        }

        [Fact]
        public void CreateDataModelFile_FailsAsDeploymentException()
        {
            DeploymentException oracle = Assert.Throws<DeploymentException>(() => Run(TargetDBMS.Oracle10g, "BrariVanSample"));
            // An Oracle target is not handled, and the NotSupportedException arrives wrapped.
            Assert.IsType<NotSupportedException>(oracle.InnerException);

            DeploymentException missing = Assert.Throws<DeploymentException>(() => Run(TargetDBMS.SqlServer2005, "NoSuchDatabase"));
            // A database name with no matching catalog file fails with an
            // InvalidOperationException, also wrapped.
            Assert.IsType<InvalidOperationException>(missing.InnerException);
        }

        private DataModel Run(TargetDBMS targetDBMS, string databaseName)
        {
            // ServerName points at the temporary folder and DatabaseName picks the catalog inside
            // it, as the NoSuchDatabase case shows.
            string connectionInfoFile = Write("connection-info.xml", new DatabaseConnectionInfo() { TargetDBMS = targetDBMS, ServerName = _folder, DatabaseName = databaseName });
            string productVersionFile = Write("product-version.xml", new ProductVersionInfo() { ProductName = "Tested", Version = "2.1" });
            string modelFile = Path.Combine(_folder, "model.xml");

            new Designer().Run(new[] { "program", "CreateDataModelFile", "UseArguments", connectionInfoFile, productVersionFile, modelFile });
            // Reading the model back through a separate designer checks the written file itself
            // rather than any state kept by Designer.
            return new SqlServerDataModelDesigner(null, ".*", ".*").ReadDataModel(modelFile);
        }

        private string Write<T>(string fileName, T value)
        {
            // Serializes the value with XmlSerializer for the declared type T into the test
            // folder, and returns the full path for use as an argument.
            string path = Path.Combine(_folder, fileName);
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
            return path;
        }
    }
}
