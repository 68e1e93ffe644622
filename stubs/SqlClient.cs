// Stand-in for SQL Server's client, System.Data.SqlClient, as this code reaches it: no server runs
// on these machines. The connection string's Data Source names the stand-in server's folder and
// its Initial Catalog a database in it, the catalog file <database>.xml. Commands keep each
// statement that they execute, with its parameters' values, in <database>.statements.sql beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

namespace System.Data.SqlClient
{
    public class SqlConnection : DbConnection
    {
        private string _connectionString;
        private ConnectionState _state = ConnectionState.Closed;

        public SqlConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public override string DataSource
        {
            get { return Setting("Data Source"); }
        }

        public override string Database
        {
            get { return Setting("Initial Catalog"); }
        }

        public override string ServerVersion
        {
            // A fixed text; real SqlConnection reports the server's version and throws
            // InvalidOperationException while the connection is closed.
            get { return "stand-in"; }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        /// <summary>
        /// The catalog file of the connection's database.
        /// </summary>
        private string CatalogFileName
        {
            get { return Path.Combine(DataSource, Database + ".xml"); }
        }

        /// <summary>
        /// Fails when the database is not in the server's folder.
        /// </summary>
        public override void Open()
        {
            // Only the catalog file's presence is checked and no server is reached; real
            // SqlConnection throws SqlException when it cannot connect and
            // InvalidOperationException when already open, while this stub opens again without
            // complaint.
            if (!File.Exists(CatalogFileName))
            {
                throw new InvalidOperationException(String.Format("Cannot open database \"{0}\" on server \"{1}\".", Database, DataSource));
            }
            _state = ConnectionState.Open;
        }

        public override void Close()
        {
            _state = ConnectionState.Closed;
        }

        /// <summary>
        /// Real SqlConnection switches databases and begins transactions; this stub supports
        /// neither and throws NotSupportedException, as BeginDbTransaction below does.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCommand() { Connection = this };
        }

        private string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder() { ConnectionString = _connectionString };
            object value;
            return builder.TryGetValue(key, out value) ? (string)value : String.Empty;
        }
    }

    public class SqlCommand : DbCommand
    {
        private string _commandText;
        private int _commandTimeout = 30;
        private CommandType _commandType = CommandType.Text;
        private bool _designTimeVisible;
        private UpdateRowSource _updatedRowSource;
        private SqlConnection _connection;
        private DbTransaction _transaction;
        private SqlParameterCollection _parameters = new SqlParameterCollection();

        public override string CommandText
        {
            get { return _commandText; }
            set { _commandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _commandTimeout; }
            set { _commandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _designTimeVisible; }
            set { _designTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _updatedRowSource; }
            set { _updatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        /// <summary>
        /// Keeps the statement, then one comment line a parameter with its value, in the
        /// database's statement file; answers the one statement kept.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            if (_connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("ExecuteNonQuery requires an open connection.");
            }
            StringBuilder sb = new StringBuilder().AppendLine(_commandText);
            foreach (DbParameter p in _parameters)
            {
                sb.AppendLine(String.Format("-- {0} = {1}", p.ParameterName, p.Value));
            }
            // Nothing runs; the text is only appended to the statement file, each entry ending
            // with a GO line.
            File.AppendAllText(Path.Combine(_connection.DataSource, _connection.Database + ".statements.sql"), sb.AppendLine("GO").ToString());
            // Fixed at 1, whereas real SqlCommand returns the number of rows the statement
            // affected, or -1 for statements that affect none.
            return 1;
        }

        /// <summary>
        /// Scalar queries and readers throw here; real SqlCommand runs them on the server.
        /// </summary>
        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlParameter();
        }
    }

    public class SqlParameter : DbParameter
    {
        private DbType _dbType = DbType.String;
        private ParameterDirection _direction = ParameterDirection.Input;
        private bool _isNullable;
        private string _parameterName;
        private int _size;
        private string _sourceColumn;
        private bool _sourceColumnNullMapping;
        private object _value;

        public override DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public override ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public override bool IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; }
        }

        public override string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        public override int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public override string SourceColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value; }
        }

        public override bool SourceColumnNullMapping
        {
            get { return _sourceColumnNullMapping; }
            set { _sourceColumnNullMapping = value; }
        }

        /// <summary>
        /// Setting a value leaves DbType as it was, whereas real SqlParameter infers its type from
        /// the value unless one was set.
        /// </summary>
        public override object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override void ResetDbType()
        {
            _dbType = DbType.String;
        }
    }

    /// <summary>
    /// A command's parameters in the order added; only adding and walking them are called.
    /// </summary>
    public class SqlParameterCollection : DbParameterCollection
    {
        private List<DbParameter> _items = new List<DbParameter>();

        public override int Count
        {
            get { return _items.Count; }
        }

        public override object SyncRoot
        {
            get { return _items; }
        }

        /// <summary>
        /// Any DbParameter, even null, is accepted; real SqlParameterCollection throws
        /// InvalidCastException for anything but a non-null SqlParameter.
        /// </summary>
        public override int Add(object value)
        {
            _items.Add((DbParameter)value);
            return _items.Count - 1;
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        public override void AddRange(Array values)
        {
            throw new NotSupportedException();
        }

        public override void Clear()
        {
            throw new NotSupportedException();
        }

        public override bool Contains(object value)
        {
            throw new NotSupportedException();
        }

        public override bool Contains(string value)
        {
            throw new NotSupportedException();
        }

        public override void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        public override int IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        public override int IndexOf(string parameterName)
        {
            throw new NotSupportedException();
        }

        public override void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public override void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public override void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public override void RemoveAt(string parameterName)
        {
            throw new NotSupportedException();
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            throw new NotSupportedException();
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            throw new NotSupportedException();
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            throw new NotSupportedException();
        }
    }
}
