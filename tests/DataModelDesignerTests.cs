/*
 * Round-trips the designer's fabricated sample model through an XML file, and checks that a failed
 * write surfaces as a DeploymentException naming the model source and the target path.
 */
using System.IO;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using Xunit;

namespace BrariVan.Deployment.Database.Design.Tests
{
    public class DataModelDesignerTests
    {
        private DataModelDesigner _designer = new SqlServerDataModelDesigner(null, ".*", ".*");

        [Fact]
        public void Fabricate_SurvivesWriteAndRead()
        {
            // GetTempFileName creates an empty file, so the finally block deletes it whether or
            // not the assertions pass.
            string file = Path.GetTempFileName();
            try
            {
                _designer.WriteDataModel(_designer.Fabricate(), file);
                DataModel model = _designer.ReadDataModel(file);

                Assert.Equal("My BS Source", model.DataModelSource.Name);
                Schema schema = model.Schemas["MySchema"];
                Assert.Equal(100, schema.Tables["MyFirstTable"].Id);
                Assert.True(schema.Tables["MyFirstTable"].IsGenerated);
                Assert.Equal(200, schema.Tables["AnotherTable"].Id);
                Assert.IsType<Tablespace>(model.Storages["MyTableSpace"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WriteDataModel_NamesSourceAndFileWhenItFails()
        {
            // This test never creates the folder under the temp path, so writing there has to
            // fail.
            string file = Path.Combine(Path.GetTempPath(), "no-such-folder", "model.xml");

            DeploymentException e = Assert.Throws<DeploymentException>(() => _designer.WriteDataModel(_designer.Fabricate(), file));
            // The message puts the source name and then the path after the SerializationError
            // prefix.
            Assert.Equal("SerializationError: My BS Source, " + file, e.Message);
        }
    }
}
