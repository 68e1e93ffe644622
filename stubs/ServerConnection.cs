// Stand-in for SQL Server Management Objects' ServerConnection
// (Microsoft.SqlServer.Management.Common), as this code reaches it: it hands the stand-in
// SqlConnection to the stand-in Server and reports the connection's timeout settings.
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private SqlConnection _connection;
        private int _lockTimeout = -1;
        private int _pooledConnectionLifetime = 0;
        private int _statementTimeout = 600;

        public ServerConnection()
        {
        }

        public ServerConnection(SqlConnection connection)
        {
            _connection = connection;
        }

        public SqlConnection Connection
        {
            get { return _connection; }
        }

        public int LockTimeout
        {
            get { return _lockTimeout; }
        }

        public int PooledConnectionLifetime
        {
            get { return _pooledConnectionLifetime; }
        }

        public int StatementTimeout
        {
            get { return _statementTimeout; }
        }
    }
}
