/*
 * Chooses and constructs the DataModelDesigner for a connection's target DBMS, handing it an
 * already opened connection along with schema name and environment patterns.
 */
using System.Data.Common;
using System.Data.SqlClient;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.Execution;

namespace BrariVan.Deployment.Database.Design
{
    public class DataModelDesignerFactory
    {
        public DataModelDesigner GetDataModelDesigner(DatabaseConnectionInfo connectionInfo, string schemaNamePattern, string schemaEnvironmentPattern)
        {
            DataModelDesigner dmd;
            DatabaseConnectionHelper dbcHelper = new DatabaseConnectionHelper();
            // The connection is opened before the DBMS is inspected, so even the Oracle10g case
            // opens one before it throws NotSupportedException.
            DbConnection dbc = dbcHelper.GetOpenDbConnection(connectionInfo);

            switch (connectionInfo.TargetDBMS)
            {
                case TargetDBMS.Oracle10g:
                    throw new System.NotSupportedException();

                case TargetDBMS.SqlServer2005:
                // Every TargetDBMS value other than Oracle10g falls through to the SQL Server
                // designer.
                default:
                    dmd = new SqlServerDataModelDesigner(dbc as SqlConnection, schemaNamePattern, schemaEnvironmentPattern);
                    break;
            }

            return dmd;
        }

        public DataModelDesigner GetDataModelDesigner(DatabaseConnectionInfo connectionInfo)
        {
            //Default values for the patterns
            return GetDataModelDesigner(connectionInfo, "BRARIVAN*", "BRARIVAN*");
        }
    }
}
