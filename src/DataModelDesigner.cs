using System;
using System.Data.Common;
using System.IO;
using System.Xml.Serialization;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using BrariVan.Deployment.Database.Execution;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Deployment.Database.Design
{
    /// <summary>
    /// Base for designers that read a database design into a DataModel; XML read and write are
    /// shared, only CreateDataModel varies by DBMS.
    /// </summary>
    public abstract class DataModelDesigner
    {
        public DataModelDesigner()
        {
        }

        /// <summary>
        /// Create a DataModel from a BrariVan database design.
        /// </summary>
        /// <param name="databaseConnectionInfo"></param>
        /// <param name="productVersionInfo"></param>
        /// <returns></returns>
        abstract public DataModel CreateDataModel(DatabaseConnectionInfo databaseConnectionInfo, ProductVersionInfo productVersionInfo);

        /// <summary>
        /// Read a DataModel from XML.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DataModel ReadDataModel(string fileName)
        {
            var serializer = new XmlSerializer(typeof(DataModel));
            // The reader is closed when Deserialize succeeds, and disposed when its exception
            // propagates on malformed XML.
            using TextReader reader = new StreamReader(fileName);
            DataModel dataModel = (DataModel)serializer.Deserialize(reader);
            reader.Close();

            return dataModel;
        }

        /// <summary>
        /// Write a DataModel's XML persistent representation.
        /// </summary>
        /// <param name="dataModel"></param>
        /// <param name="fileName"></param>
        public void WriteDataModel(DataModel dataModel, string fileName)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(DataModel));
                using TextWriter writer = new StreamWriter(fileName);
                serializer.Serialize(writer, dataModel);
                writer.Close();
            }
            catch (Exception e)
            {
                // Any serialization or file failure is rewrapped with the source name and file
                // name, so callers see only DeploymentException here.
                throw new DeploymentException(e, DeploymentErrorCode.SerializationError, dataModel.DataModelSource.Name, fileName);
            }
        }

        /// <summary>
        /// Quickly build a simple DataModel to support experimentation.
        /// </summary>
        /// <returns></returns>
        public DataModel Fabricate()
        {
            // Builds a fixed in-memory model with one schema, two tables and one tablespace; it
            // never touches a database.
            DatabaseSource ds = new DatabaseSource()
            {
                TargetDBMS = TargetDBMS.SqlServer2005,
                Name = "My BS Source"
            };
            DataModel dm = new DataModel(ds);

            var schema = dm.GetOrAddSchema("MySchema");
            var t = schema.AddTable("MyFirstTable");
            t.TargetDBMS = ds.TargetDBMS;
            t.Id = 100;
            t.IsGenerated = true;

            var t2 = schema.AddTable("AnotherTable");
            t2.Id = 200;
            // The second table copies TargetDBMS from the first but stays at the default
            // IsGenerated.
            t2.TargetDBMS = t.TargetDBMS;

            dm.Storages.Add(new Tablespace("MyTableSpace"));

            return dm;
        }
    }
}
