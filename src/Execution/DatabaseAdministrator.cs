/*
 * Records a product name, version and comment as one row of the ProductVersion table in the
 * database that the stored connection details name. Each call opens its own connection through
 * DatabaseConnectionHelper and disposes it and the command when the using blocks end, so nothing
 * stays open between calls.
 */
using System.Data.Common;
using BrariVan.Deployment.Common;

namespace BrariVan.Deployment.Database.Execution
{
    /// <summary>
    /// Administers the product's own records in a user's database.
    /// </summary>
    public class DatabaseAdministrator
    {
        private DatabaseConnectionInfo _connectionInfo;

        public DatabaseAdministrator(DatabaseConnectionInfo connectionInfo)
        {
            _connectionInfo = connectionInfo;
        }

        /// <summary>
        /// Records the product's name and version, with a comment, in the user's database.
        /// </summary>
        public void WriteProductVersionInfo(ProductVersionInfo productVersionInfo, string comment)
        {
            using (DbConnection connection = new DatabaseConnectionHelper().GetOpenDbConnection(_connectionInfo))
            using (DbCommand command = connection.CreateCommand())
            {
                // Values go in as named parameters, which AddParameter attaches under the same
                // names the statement uses.
                command.CommandText = "INSERT INTO ProductVersion (ProductName, Version, Comment) VALUES (@ProductName, @Version, @Comment)";
                AddParameter(command, "@ProductName", productVersionInfo.ProductName);
                AddParameter(command, "@Version", productVersionInfo.Version);
                AddParameter(command, "@Comment", comment);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds the parameter from the command itself so that it suits the command's provider.
        /// </summary>
        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
