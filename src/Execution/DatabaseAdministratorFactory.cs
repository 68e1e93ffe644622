/*
 * Gives a new DatabaseAdministrator for the given connection details on each call and keeps
 * nothing between calls.
 */
using BrariVan.Deployment.Common;

namespace BrariVan.Deployment.Database.Execution
{
    public class DatabaseAdministratorFactory
    {
        public DatabaseAdministrator GetDatabaseAdministrator(DatabaseConnectionInfo connectionInfo)
        {
            return new DatabaseAdministrator(connectionInfo);
        }
    }
}
