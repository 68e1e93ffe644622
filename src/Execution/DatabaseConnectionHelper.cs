using System.Data.Common;
using System.Data.SqlClient;
using BrariVan.Deployment.Common;

namespace BrariVan.Deployment.Database.Execution
{
    /// <summary>
    /// Opens connections to a user's database.
    /// </summary>
    public class DatabaseConnectionHelper
    {
        /// <summary>
        /// SqlConnection is the only provider in use, whatever the TargetDBMS.
        /// </summary>
        public DbConnection GetOpenDbConnection(DatabaseConnectionInfo connectionInfo)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["Data Source"] = connectionInfo.ServerName;
            builder["Initial Catalog"] = connectionInfo.DatabaseName;
            builder["User ID"] = connectionInfo.UserName;
            builder["Password"] = connectionInfo.Password;

            DbConnection connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
