// Stand-in for SQL Server Management Objects' Server and Database
// (Microsoft.SqlServer.Management.Smo), as this code reaches them. The server is the folder that
// the connection's Data Source names; a database's catalog is one XML file there,
// <database>.xml, read whole with XmlSerializer when the database is asked for by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        private DatabaseCollection _databases;
        private Configuration _configuration = new Configuration();

        public Server(ServerConnection serverConnection)
        {
            _databases = new DatabaseCollection(serverConnection.Connection.DataSource);
        }

        public DatabaseCollection Databases
        {
            get { return _databases; }
        }

        public Configuration Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// A catalog file is read whole, so there is nothing to fetch ahead.
        /// </summary>
        public void SetDefaultInitFields(Type typeObject, params string[] fields)
        {
        }
    }

    /// <summary>
    /// The server's settings that this code reports.
    /// </summary>
    public class Configuration
    {
        private int _queryWait = -1;
        private int _remoteQueryTimeout = 600;

        public int QueryWait
        {
            get { return _queryWait; }
        }

        public int RemoteQueryTimeout
        {
            get { return _remoteQueryTimeout; }
        }
    }

    /// <summary>
    /// The catalog files in the server's folder, by database name.
    /// </summary>
    public class DatabaseCollection
    {
        private string _serverFolder;

        public DatabaseCollection(string serverFolder)
        {
            _serverFolder = serverFolder;
        }

        /// <summary>
        /// Reads the database's catalog and sets each foreign key's and trigger's Parent; fails
        /// when the file is not there.
        /// </summary>
        public Database this[string name]
        {
            get
            {
                Database database;
                using (StreamReader reader = new StreamReader(Path.Combine(_serverFolder, name + ".xml")))
                {
                    database = (Database)new XmlSerializer(typeof(Database)).Deserialize(reader);
                }
                foreach (Table table in database.Tables)
                {
                    table.ForeignKeys.ForEach(fk => fk.Parent = table);
                    table.Triggers.ForEach(trigger => trigger.Parent = table);
                }
                return database;
            }
        }
    }

    public class Database
    {
        private string _name;
        private FileGroupCollection _fileGroups = new FileGroupCollection();
        private DatabaseRoleCollection _roles = new DatabaseRoleCollection();
        private UserCollection _users = new UserCollection();
        private TableCollection _tables = new TableCollection();
        private StoredProcedureCollection _storedProcedures = new StoredProcedureCollection();
        private ViewCollection _views = new ViewCollection();
        private UserDefinedFunctionCollection _userDefinedFunctions = new UserDefinedFunctionCollection();

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement("FileGroup")]
        public FileGroupCollection FileGroups
        {
            get { return _fileGroups; }
            set { _fileGroups = value; }
        }

        [XmlElement("DatabaseRole")]
        public DatabaseRoleCollection Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        [XmlElement("User")]
        public UserCollection Users
        {
            get { return _users; }
            set { _users = value; }
        }

        [XmlElement("Table")]
        public TableCollection Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        [XmlElement("StoredProcedure")]
        public StoredProcedureCollection StoredProcedures
        {
            get { return _storedProcedures; }
            set { _storedProcedures = value; }
        }

        [XmlElement("View")]
        public ViewCollection Views
        {
            get { return _views; }
            set { _views = value; }
        }

        [XmlElement("UserDefinedFunction")]
        public UserDefinedFunctionCollection UserDefinedFunctions
        {
            get { return _userDefinedFunctions; }
            set { _userDefinedFunctions = value; }
        }
    }

    public class FileGroupCollection : List<FileGroup>
    {
    }

    public class DatabaseRoleCollection : List<DatabaseRole>
    {
    }

    public class UserCollection : List<User>
    {
    }

    public class TableCollection : List<Table>
    {
    }

    public class ForeignKeyCollection : List<ForeignKey>
    {
    }

    public class StoredProcedureCollection : List<StoredProcedure>
    {
    }

    public class ViewCollection : List<View>
    {
    }

    public class UserDefinedFunctionCollection : List<UserDefinedFunction>
    {
    }

    public enum ScriptOption
    {
        Default,
        NoCollation
    }

    /// <summary>
    /// The options asked for when scripting; a catalog holds each definition as it is scripted,
    /// so they change nothing.
    /// </summary>
    public class ScriptingOptions
    {
        public ScriptingOptions(ScriptOption option)
        {
        }

        public void Add(ScriptOption option)
        {
        }
    }
}
