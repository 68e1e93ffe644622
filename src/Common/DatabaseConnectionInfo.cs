/*
 * Carries the target DBMS, server, database and logon credentials needed to reach a database, as
 * plain settable properties with no validation or defaults; each string starts null and TargetDBMS
 * holds its type's default until set.
 */
namespace BrariVan.Deployment.Common
{
    /// <summary>
    /// Where a user's database is and how to log on to it; read from XML.
    /// </summary>
    public class DatabaseConnectionInfo
    {
        private TargetDBMS _targetDBMS;
        private string _serverName;
        private string _databaseName;
        private string _userName;
        /// <summary>
        /// Kept exactly as assigned; nothing here transforms or clears it.
        /// </summary>
        private string _password;

        public TargetDBMS TargetDBMS
        {
            get { return _targetDBMS; }
            set { _targetDBMS = value; }
        }

        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
