// STAND-IN: not the real System.Data.OleDb. The OLE DB provider and the Access (Jet) engine exist
// only on Windows, so this file gives the types and members that pos.ClientDataAccess calls, built
// on System.Data.Common's base classes, and hands every statement on to SQLite through
// Microsoft.Data.Sqlite. It reads the Access SQL that the DA classes send: #date# literals, TOP n,
// DateDiff, GetDate(), '+' joining text, [file.mdb;pwd=...].table for a table of another database
// file, positional '?' and '@name' parameters, and AUTOINCREMENT/memo/string column types.
// Dates are stored as 'yyyy-MM-dd HH:mm:ss' text. A table it creates keeps three of Access's rules:
// 1. text (TEXT and MEMO columns) compares without regard to case in =, <>, IN, ORDER BY, GROUP BY
//    and primary keys (COLLATE NOCASE, which folds ASCII letters);
// 2. quoted text that reads as a date, written to a DATETIME column by an insert or an update, is
//    stored as a date (two triggers call jetdate); other text is kept as it is;
// 3. a text longer than its column's TEXT(n), or a Null in a primary key column, is refused with
//    OleDbException (a CHECK on the length; a table with a primary key is made WITHOUT ROWID, so
//    that its key columns are NOT NULL and an INTEGER key does not number itself).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        BigInt = 20, Boolean = 11, Currency = 6, DBDate = 133, Decimal = 14, Double = 5,
        Integer = 3, Numeric = 131, Single = 4, TinyInt = 16, VarChar = 200, VarWChar = 202
    }

    /// <summary>
    /// Only a message and an inner exception are kept here; the library's OleDbException also lists
    /// the provider's errors in its Errors collection.
    /// </summary>
    public sealed class OleDbException : DbException
    {
        internal OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class OleDbConnection : DbConnection
    {
        private string _connectionString = string.Empty;
        private SqliteConnection _inner;
        private OleDbTransaction _transaction;
        private readonly Dictionary<string, string> _attached = new Dictionary<string, string>();

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? string.Empty; }
        }
        public override string Database { get { return string.Empty; } }
        public override string ServerVersion { get { return "SQLite " + (_inner == null ? "" : _inner.ServerVersion); } }
        public override ConnectionState State { get { return _inner == null ? ConnectionState.Closed : ConnectionState.Open; } }

        /// <summary>The database file named by Data Source; a relative name is taken from the application's base directory.</summary>
        public override string DataSource
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                object file;
                return builder.TryGetValue("Data Source", out file) ? FullPath(file.ToString()) : string.Empty;
            }
        }

        public override void Open()
        {
            if (_inner != null) throw new InvalidOperationException("The connection is already open.");
            string file = DataSource;
            if (file.Length == 0) throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            SqliteConnection inner = new SqliteConnection(new SqliteConnectionStringBuilder
                { DataSource = file, Pooling = false, DefaultTimeout = JetSql.BusySeconds }.ToString());
            try
            {
                // A Data Source naming no existing file is created as an empty database here, as
                // SQLite does. The library's Jet provider fails to open a missing file, and the
                // example's CreateDatabase relies on this difference.
                inner.Open();
            }
            catch (SqliteException ex)
            {
                inner.Dispose();
                throw new OleDbException(ex.Message, ex);
            }
            inner.CreateFunction("getdate", () => DateTime.Now.ToString(JetSql.DateFormat, CultureInfo.InvariantCulture), false);
            inner.CreateFunction<string, object, object, long?>("datediff", JetSql.DateDiff, true);
            inner.CreateFunction<object, object>("jetdate", JetSql.StoredDate, true);
            _inner = inner;
        }

        public override void Close()
        {
            if (_inner == null) return;
            if (_transaction != null) _transaction.Finish();
            _attached.Clear();
            _inner.Dispose();
            _inner = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        public new OleDbTransaction BeginTransaction()
        {
            return (OleDbTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        /// <summary>Deferred, as Jet's: no lock is taken before the first write.</summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (_inner == null) throw new InvalidOperationException("BeginTransaction requires an open and available Connection.");
            if (_transaction != null) throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
            // The isolationLevel argument is ignored, and the transaction always reports
            // ReadCommitted; the library's OleDbTransaction passes the requested level on to the
            // provider.
            _transaction = new OleDbTransaction(this, _inner.BeginTransaction(true));
            return _transaction;
        }

        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }

        internal SqliteConnection Inner { get { return _inner; } }
        internal OleDbTransaction PendingTransaction { get { return _transaction; } }
        internal void EndTransaction() { _transaction = null; }

        /// <summary>Attaches another database file to this connection and returns the name its tables go under.</summary>
        internal string Attach(string file)
        {
            string path = FullPath(file.Replace('\\', Path.DirectorySeparatorChar));
            string alias;
            if (!_attached.TryGetValue(path, out alias))
            {
                alias = "mdb" + _attached.Count;
                using (SqliteCommand cmd = _inner.CreateCommand())
                {
                    cmd.CommandText = "ATTACH DATABASE $path AS " + alias;
                    cmd.Parameters.AddWithValue("$path", path);
                    cmd.ExecuteNonQuery();
                }
                _attached[path] = alias;
            }
            return alias;
        }

        private static string FullPath(string file)
        {
            return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, file.Trim()));
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private OleDbConnection _connection;
        private readonly SqliteTransaction _inner;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            _inner = inner;
        }

        /// <summary>Null once the transaction is committed or rolled back.</summary>
        public new OleDbConnection Connection { get { return _connection; } }
        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        internal SqliteTransaction Inner { get { return _inner; } }

        public override void Commit()
        {
            CheckActive();
            try
            {
                _inner.Commit();
            }
            catch (SqliteException ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
            Finish();
        }

        public override void Rollback()
        {
            CheckActive();
            Finish();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _connection != null) Finish();
            base.Dispose(disposing);
        }

        /// <summary>Ends the transaction; what is not committed is rolled back.</summary>
        internal void Finish()
        {
            _inner.Dispose();
            if (_connection != null) _connection.EndTransaction();
            _connection = null;
        }

        private void CheckActive()
        {
            if (_connection == null) throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        private string _name = string.Empty;
        private string _sourceColumn = string.Empty;

        public OleDbParameter() { }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public OleDbParameter(string name, OleDbType dbType, int size, string srcColumn)
        {
            ParameterName = name;
            OleDbType = dbType;
            Size = size;
            SourceColumn = srcColumn;
        }

        public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable,
            byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
            : this(parameterName, dbType, size, srcColumn)
        {
            Direction = direction;
            IsNullable = isNullable;
            Precision = precision;
            Scale = scale;
            SourceVersion = srcVersion;
            Value = value;
        }

        /// <summary>
        /// OleDbType and DbType are unlinked here, so setting one leaves the other unchanged,
        /// whereas the library keeps them in step. Neither affects how the value is sent.
        /// </summary>
        public OleDbType OleDbType { get; set; } = OleDbType.VarWChar;
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get { return _name; } set { _name = value ?? string.Empty; } }
        public override int Size { get; set; }
        public override string SourceColumn { get { return _sourceColumn; } set { _sourceColumn = value ?? string.Empty; } }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> _items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value)
        {
            _items.Add(value);
            return value;
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            return Add(new OleDbParameter(parameterName, value));
        }

        public override int Count { get { return _items.Count; } }
        public override object SyncRoot { get { return ((ICollection)_items).SyncRoot; } }
        public override int Add(object value) { Add((OleDbParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return IndexOf(value) >= 0; }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string parameterName) { return _items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { _items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { _items.Remove(value as OleDbParameter); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { SetParameter(IndexOf(parameterName), value); }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private string _commandText = string.Empty;
        private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();

        public OleDbCommand() { }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public override string CommandText { get { return _commandText; } set { _commandText = value ?? string.Empty; } }
        /// <summary>Kept for callers; a busy database gives up after JetSql.BusySeconds whatever it says.</summary>
        public override int CommandTimeout { get; set; } = 30;
        /// <summary>
        /// CommandType is never read: the text is always run as SQL, so StoredProcedure and
        /// TableDirect do not call a procedure or open a table as they do in the library.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        public new OleDbParameterCollection Parameters { get { return _parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }
        public new OleDbTransaction Transaction { get; set; }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        public override int ExecuteNonQuery()
        {
            using (OleDbDataReader reader = ExecuteReader(CommandBehavior.Default))
            {
                // Each result is stepped through because SQLite runs the statements of a
                // ';'-separated text one at a time as the reader advances. Jet takes only one
                // statement per command.
                while (reader.NextResult()) { }
                reader.Close();
                return reader.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader(CommandBehavior.Default))
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return (OleDbDataReader)ExecuteDbDataReader(behavior);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command requires an open and available Connection.");
            // A transaction that is already committed or rolled back no longer counts, as in OLE DB.
            OleDbTransaction transaction = Transaction != null && Transaction.Connection != null ? Transaction : null;
            if (transaction != Connection.PendingTransaction)
                throw new InvalidOperationException("The command's transaction is not the pending transaction of its connection.");
            SqliteCommand cmd = Connection.Inner.CreateCommand();
            try
            {
                int markers;
                cmd.CommandText = JetSql.Translate(CommandText, Connection, out markers);
                if (markers > _parameters.Count)
                    throw new OleDbException("No value given for one or more required parameters.", null);
                for (int i = 0; i < markers; i++)
                    cmd.Parameters.AddWithValue("$p" + i, JetSql.ToSqlite(((OleDbParameter)_parameters[i]).Value));
                if (transaction != null) cmd.Transaction = transaction.Inner;
                return new OleDbDataReader(cmd, cmd.ExecuteReader(),
                    (behavior & CommandBehavior.CloseConnection) != 0 ? Connection : null);
            }
            catch (SqliteException ex)
            {
                cmd.Dispose();
                throw new OleDbException(ex.Message, ex);
            }
            catch
            {
                cmd.Dispose();
                throw;
            }
        }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SqliteCommand _command;
        private SqliteDataReader _reader;
        private readonly OleDbConnection _closeWith;
        private int _recordsAffected = -1;
        private Type[] _types;

        internal OleDbDataReader(SqliteCommand command, SqliteDataReader reader, OleDbConnection closeWith)
        {
            _command = command;
            _reader = reader;
            _closeWith = closeWith;
        }

        public override int FieldCount { get { return _reader.FieldCount; } }
        public override bool HasRows { get { return _reader.HasRows; } }
        public override bool IsClosed { get { return _reader == null; } }
        public override int RecordsAffected { get { return _reader == null ? _recordsAffected : _reader.RecordsAffected; } }
        public override int Depth { get { return 0; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read() { return _reader.Read(); }

        public override bool NextResult()
        {
            _types = null;
            try
            {
                return _reader.NextResult();
            }
            catch (SqliteException ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
        }

        public override void Close()
        {
            if (_reader == null) return;
            _recordsAffected = _reader.RecordsAffected;
            _reader.Dispose();
            _command.Dispose();
            _reader = null;
            if (_closeWith != null) _closeWith.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override string GetName(int ordinal) { return _reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return _reader.GetDataTypeName(ordinal); }

        /// <summary>The column's declared Access type decides the .NET type, as Jet's column types do.</summary>
        public override Type GetFieldType(int ordinal)
        {
            if (_types == null) _types = new Type[FieldCount];
            if (_types[ordinal] == null)
            {
                switch (_reader.GetDataTypeName(ordinal).ToUpperInvariant())
                {
                    // An INTEGER column reads as long here. Jet's INTEGER is a 32-bit Long
                    // Integer, which the library reads as int, so a cast of such a value to int
                    // fails here.
                    case "INTEGER": _types[ordinal] = typeof(long); break;
                    case "DOUBLE": _types[ordinal] = typeof(double); break;
                    case "DATETIME": _types[ordinal] = typeof(DateTime); break;
                    case "BYTE": _types[ordinal] = typeof(byte); break;
                    case "TEXT": _types[ordinal] = typeof(string); break;
                    default: _types[ordinal] = _reader.GetFieldType(ordinal); break;
                }
            }
            return _types[ordinal];
        }

        /// <summary>A stored value that the column's type cannot hold reads as DBNull.</summary>
        public override object GetValue(int ordinal)
        {
            // SQLite lets a column hold a value of any type, so a mismatched value can be stored
            // here; Jet refuses it when it is written.
            object value = _reader.GetValue(ordinal);
            Type type = GetFieldType(ordinal);
            if (value is DBNull || value.GetType() == type) return value;
            if (type == typeof(DateTime)) return (object)JetSql.AsDate(value) ?? DBNull.Value;
            try
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return DBNull.Value;
            }
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }
        /// <summary>
        /// These getters go through Convert, so GetInt32 on a double or text column succeeds here,
        /// rounding a double. The library's typed getters throw InvalidCastException for a value of
        /// another type.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        /// <summary>
        /// GetBytes and GetChars always throw here; the library's versions read a column's bytes or
        /// characters in pieces.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }

    /// <summary>Reads the Access SQL that the code sends and writes it as SQLite's.</summary>
    internal static class JetSql
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        internal const int BusySeconds = 5;
        private static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
        private static readonly Regex CreateTable = new Regex(@"^\s*create\s+table\s", RegexOptions.IgnoreCase);
        private static readonly Regex AutoIncrement = new Regex(@"\bautoincrement\b", RegexOptions.IgnoreCase);
        private static readonly Regex TextType = new Regex(@"\b(memo|string)\b", RegexOptions.IgnoreCase);
        private static readonly Regex TableName = new Regex(@"^\s*create\s+table\s+(\[[^\]]+\]|\w+)", RegexOptions.IgnoreCase);
        private static readonly Regex TextColumn = new Regex(@"(\[[^\]]+\]|\w+)\s+text\b(\s*\(\s*(\d+)\s*\))?", RegexOptions.IgnoreCase);
        private static readonly Regex DateColumn = new Regex(@"(\[[^\]]+\]|\w+)\s+datetime\b", RegexOptions.IgnoreCase);
        private static readonly Regex PrimaryKey = new Regex(@"\bprimary\s+key\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Quoted literals and bracketed names are copied as they are; markers counts the '?' and
        /// '@name' parameters, which become $p0, $p1, ... in their order.
        /// </summary>
        internal static string Translate(string sql, OleDbConnection connection, out int markers)
        {
            StringBuilder text = new StringBuilder(sql.Length + 16);
            markers = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int end = EndOfQuoted(sql, i);
                    text.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', i);
                    if (end < 0) end = sql.Length - 1;
                    // Only the file name before ';' is kept, so a pwd= given in the brackets is
                    // never checked; Jet needs the right password to open a protected file.
                    string file = sql.Substring(i + 1, end - i - 1).Split(';')[0];
                    if (end + 1 < sql.Length && sql[end + 1] == '.' && file.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase))
                        text.Append(connection.Attach(file));
                    else
                        text.Append(sql, i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '#')
                {
                    int end = sql.IndexOf('#', i + 1);
                    // Jet reads a #...# literal as month/day/year. AsDate tries the stored and
                    // yyyy-MM-dd forms first, then the current culture, so under a day-first
                    // culture the day and month of a #03/04/...# literal are swapped here.
                    DateTime? date = end < 0 ? null : AsDate(sql.Substring(i + 1, end - i - 1));
                    if (date == null) throw new OleDbException("Syntax error in date in query expression '" + sql.Substring(i) + "'.", null);
                    text.Append('\'').Append(date.Value.ToString(DateFormat, CultureInfo.InvariantCulture)).Append('\'');
                    i = end + 1;
                }
                else if (c == '?' || (c == '@' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_')))
                {
                    text.Append("$p").Append(markers++);
                    i++;
                    if (c == '@') while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_')) i++;
                }
                else
                {
                    text.Append(c == '+' && JoinsText(text, sql, i) ? "||" : c.ToString());
                    i++;
                }
            }
            string result = text.ToString();
            Match top = Top.Match(result);
            // Only a TOP at the very start becomes LIMIT, so a TOP in a subquery is passed on
            // unchanged. LIMIT returns exactly n rows, whereas Access's TOP also returns rows tied
            // with the last one.
            if (top.Success) result = "select " + result.Substring(top.Length) + " limit " + top.Groups[1].Value;
            if (CreateTable.IsMatch(result))
                result = AccessRules(TextType.Replace(AutoIncrement.Replace(result, "INTEGER PRIMARY KEY AUTOINCREMENT"), "TEXT"));
            return result;
        }

        /// <summary>Gives a new table the three Access rules that the file's header lists.</summary>
        private static string AccessRules(string create)
        {
            string result = TextColumn.Replace(create, m => m.Value + " COLLATE NOCASE"
                + (m.Groups[3].Success ? " CHECK (length(" + m.Groups[1].Value + ") <= " + m.Groups[3].Value + ")" : ""));
            if (PrimaryKey.IsMatch(result) && !AutoIncrement.IsMatch(create))
                result = result.TrimEnd().TrimEnd(';') + " WITHOUT ROWID";
            string table = TableName.Match(result).Groups[1].Value;
            StringBuilder dates = new StringBuilder();
            List<string> columns = new List<string>();
            foreach (Match m in DateColumn.Matches(result))
            {
                columns.Add(m.Groups[1].Value);
                dates.AppendFormat(" UPDATE {0} SET {1} = jetdate({1}) WHERE {1} = NEW.{1};", table, m.Groups[1].Value);
            }
            if (columns.Count == 0) return result;
            string name = table.Trim('[', ']');
            return result + ";\nCREATE TRIGGER [" + name + "_insert_dates] AFTER INSERT ON " + table + " BEGIN" + dates + " END"
                + ";\nCREATE TRIGGER [" + name + "_update_dates] AFTER UPDATE OF " + string.Join(", ", columns) + " ON " + table + " BEGIN" + dates + " END";
        }

        /// <summary>Quoted text that reads as a date becomes the stored date form; any other value is kept.</summary>
        internal static object StoredDate(object value)
        {
            DateTime? date = value is string ? AsDate(value) : null;
            return date == null ? value : date.Value.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>A binary '+' with a text literal on either side joins text, as in Access.</summary>
        private static bool JoinsText(StringBuilder before, string sql, int at)
        {
            int b = before.Length - 1;
            while (b >= 0 && char.IsWhiteSpace(before[b])) b--;
            int a = at + 1;
            while (a < sql.Length && char.IsWhiteSpace(sql[a])) a++;
            char prev = b < 0 ? ' ' : before[b];
            if (prev == '\'') return true;
            // Only a '+' with a quoted literal beside it becomes '||'. A '+' between two text
            // columns stays '+', which SQLite adds as numbers, whereas Access joins the text.
            return a < sql.Length && sql[a] == '\'' && (char.IsLetterOrDigit(prev) || prev == '_' || prev == ']' || prev == ')');
        }

        private static int EndOfQuoted(string sql, int start)
        {
            char quote = sql[start];
            int i = start + 1;
            while (i < sql.Length)
            {
                if (sql[i] == quote)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == quote) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        internal static DateTime? AsDate(object value)
        {
            if (value is DateTime) return (DateTime)value;
            string text = value as string;
            if (text == null) return null;
            text = text.Trim();
            DateTime date;
            if (DateTime.TryParseExact(text, new[] { DateFormat, "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }

        /// <summary>Access DateDiff: the number of interval boundaries between the two dates.</summary>
        internal static long? DateDiff(string interval, object start, object end)
        {
            DateTime? from = AsDate(start), to = AsDate(end);
            if (from == null || to == null) return null;
            long unit;
            switch ((interval ?? "").ToLowerInvariant())
            {
                case "s": unit = TimeSpan.TicksPerSecond; break;
                case "n": unit = TimeSpan.TicksPerMinute; break;
                case "h": unit = TimeSpan.TicksPerHour; break;
                case "d": unit = TimeSpan.TicksPerDay; break;
                // Only s, n, h and d are known here. Access's DateDiff also takes yyyy, q, m, y, w
                // and ww, which throw here.
                default: throw new ArgumentException("Invalid DateDiff interval '" + interval + "'.");
            }
            return to.Value.Ticks / unit - from.Value.Ticks / unit;
        }

        internal static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            // True is stored as 1 here, while Jet's Yes/No stores True as -1, so SQL that compares
            // with -1 finds nothing.
            if (value is bool) return (bool)value ? 1 : 0;
            // A decimal is stored as a double here, so amounts lose the exactness that Jet's
            // Currency type keeps.
            if (value is decimal) return (double)(decimal)value;
            return value;
        }
    }
}
