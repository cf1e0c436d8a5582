// Stand-in for System.Data.SqlServerCe (SQL Server Compact, a Windows-only embedded database):
// each class hands its work on to SQLite through Mono.Data.Sqlite.
// The connection string's Data Source is the database file; SQLite can't honour Encrypt Database and Password,
// so they are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : DbConnection
    {
        readonly SqliteConnection _Connection = new SqliteConnection();
        string _ConnectionString;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Connection { get { return _Connection; } }

        public override string ConnectionString
        {
            get { return _ConnectionString; }
            set
            {
                _ConnectionString = value;
                var builder = new DbConnectionStringBuilder { ConnectionString = value };
                _Connection.ConnectionString = "Data Source=" + builder["Data Source"];
            }
        }

        public override string Database { get { return _Connection.Database; } }
        public override string DataSource { get { return _Connection.DataSource; } }
        /// <summary>
        /// This reports the SQLite library's version, not a SQL Server Compact version as the real
        /// SqlCeConnection would.
        /// </summary>
        public override string ServerVersion { get { return _Connection.ServerVersion; } }
        public override ConnectionState State { get { return _Connection.State; } }

        public override void ChangeDatabase(string databaseName) { _Connection.ChangeDatabase(databaseName); }
        public override void Open() { _Connection.Open(); }
        public override void Close() { _Connection.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The result is a SqliteTransaction, whereas the real SqlCeConnection returns a
            // SqlCeTransaction. Callers that cast to SqlCeTransaction would fail here.
            return _Connection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(null, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _Connection.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeCommand : DbCommand
    {
        readonly SqliteCommand _Command = new SqliteCommand();
        readonly SqlCeParameterCollection _Parameters = new SqlCeParameterCollection();
        SqlCeConnection _Connection;

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new SqlCeParameterCollection Parameters { get { return _Parameters; } }

        public new SqlCeParameter CreateParameter()
        {
            return new SqlCeParameter();
        }

        public override string CommandText { get { return _Command.CommandText; } set { _Command.CommandText = value; } }
        public override int CommandTimeout { get { return _Command.CommandTimeout; } set { _Command.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _Command.CommandType; } set { _Command.CommandType = value; } }
        public override bool DesignTimeVisible { get { return _Command.DesignTimeVisible; } set { _Command.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return _Command.UpdatedRowSource; } set { _Command.UpdatedRowSource = value; } }

        protected override DbConnection DbConnection
        {
            get { return _Connection; }
            set
            {
                _Connection = (SqlCeConnection) value;
                _Command.Connection = _Connection == null ? null : _Connection.Connection;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _Command.Transaction; }
            // The getter returns the SqliteTransaction itself, and the setter accepts only one,
            // where the real SqlCeCommand works with SqlCeTransaction. Passing a transaction of
            // another type throws InvalidCastException.
            set { _Command.Transaction = (SqliteTransaction) value; }
        }

        public override void Cancel() { _Command.Cancel(); }
        public override void Prepare() { _Command.Prepare(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Bound().ExecuteReader(behavior); }
        public override int ExecuteNonQuery() { return Bound().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Bound().ExecuteScalar(); }

        /// <summary>
        /// the SQLite command with this command's parameters
        /// </summary>
        SqliteCommand Bound()
        {
            _Command.Parameters.Clear();
            foreach (SqlCeParameter parameter in _Parameters)
                _Command.Parameters.Add(parameter.Parameter);
            return _Command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _Command.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeParameter : DbParameter
    {
        readonly SqliteParameter _Parameter = new SqliteParameter();

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            // Unlike SQL Server Compact, where setting SqlDbType also sets the matching DbType,
            // DbType here stays at the wrapped parameter's default.
            SqlDbType = dbType;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size) : this(parameterName, dbType)
        {
            Size = size;
        }

        internal SqliteParameter Parameter { get { return _Parameter; } }

        /// <summary>
        /// kept for NHibernate's SqlServerCeDriver, which sets it on large objects; SQLite binds by DbType and value
        /// </summary>
        public SqlDbType SqlDbType { get; set; }

        public override DbType DbType { get { return _Parameter.DbType; } set { _Parameter.DbType = value; } }
        public override ParameterDirection Direction { get { return _Parameter.Direction; } set { _Parameter.Direction = value; } }
        public override bool IsNullable { get { return _Parameter.IsNullable; } set { _Parameter.IsNullable = value; } }
        public override string ParameterName { get { return _Parameter.ParameterName; } set { _Parameter.ParameterName = value; } }
        public override int Size { get { return _Parameter.Size; } set { _Parameter.Size = value; } }
        public override string SourceColumn { get { return _Parameter.SourceColumn; } set { _Parameter.SourceColumn = value; } }
        public override bool SourceColumnNullMapping { get { return _Parameter.SourceColumnNullMapping; } set { _Parameter.SourceColumnNullMapping = value; } }
        public override DataRowVersion SourceVersion { get { return _Parameter.SourceVersion; } set { _Parameter.SourceVersion = value; } }
        public override object Value { get { return _Parameter.Value; } set { _Parameter.Value = value; } }
        public override void ResetDbType() { _Parameter.ResetDbType(); }
    }

    public class SqlCeParameterCollection : DbParameterCollection
    {
        readonly List<SqlCeParameter> _List = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter value)
        {
            _List.Add(value);
            return value;
        }

        public override int Add(object value)
        {
            Add((SqlCeParameter) value);
            return _List.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override int Count { get { return _List.Count; } }
        public override object SyncRoot { get { return ((ICollection) _List).SyncRoot; } }
        public override void Clear() { _List.Clear(); }
        public override bool Contains(object value) { return IndexOf(value) >= 0; }
        public override bool Contains(string parameterName) { return IndexOf(parameterName) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection) _List).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return _List.GetEnumerator(); }
        public override int IndexOf(object value) { return _List.IndexOf(value as SqlCeParameter); }
        public override int IndexOf(string parameterName) { return _List.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { _List.Insert(index, (SqlCeParameter) value); }
        public override void Remove(object value) { _List.Remove((SqlCeParameter) value); }
        public override void RemoveAt(int index) { _List.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return _List[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _List[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _List[index] = (SqlCeParameter) value; }
        protected override void SetParameter(string parameterName, DbParameter value) { SetParameter(IndexOf(parameterName), value); }
    }
}
