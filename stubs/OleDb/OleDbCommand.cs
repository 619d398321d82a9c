// Stand-in for Windows' OLE DB providers (Jet 4.0 / ACE 12.0): commands, parameters, readers, adapters and
// the command builder over the SQLite connection that OleDbConnection opens. Statements are Access SQL,
// translated by AccessSql where SQLite reads them otherwise; parameters bind by position, as in OLE DB.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand, ICloneable
    {
        private OleDbConnection m_conn;
        private OleDbTransaction m_trans;
        private readonly OleDbParameterCollection m_params = new OleDbParameterCollection();

        public OleDbCommand()
        {
            CommandText = "";
            CommandTimeout = 30;
            CommandType = CommandType.Text;
            UpdatedRowSource = UpdateRowSource.Both;
            DesignTimeVisible = true;
        }

        public OleDbCommand(string cmdText) : this()
        {
            CommandText = cmdText ?? "";
        }

        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText)
        {
            m_conn = connection;
        }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection)
        {
            m_trans = transaction;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OleDbConnection Connection
        {
            get { return m_conn; }
            set { m_conn = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return m_conn; }
            set { m_conn = (OleDbConnection)value; }
        }

        public new OleDbParameterCollection Parameters
        {
            get { return m_params; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_params; }
        }

        public new OleDbTransaction Transaction
        {
            get { return m_trans; }
            set { m_trans = value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return m_trans; }
            set { m_trans = (OleDbTransaction)value; }
        }

        public new OleDbParameter CreateParameter()
        {
            return new OleDbParameter();
        }

        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }

        /// <summary>
        /// 译成SQLite语句的命令，参数按位置绑定
        /// </summary>
        private SQLiteCommand Inner()
        {
            if (m_conn == null)
            {
                throw new InvalidOperationException("The Connection property has not been initialized.");
            }
            string strSql = CommandText;
            if (CommandType == CommandType.TableDirect)
            {
                strSql = "select * from [" + CommandText + "]";
            }
            Workbook.AddRanges(m_conn.Inner, strSql);
            SQLiteCommand cmd = new SQLiteCommand(AccessSql.Translate(strSql), m_conn.Inner);
            // A command whose Transaction is unset still runs when its connection has an open
            // transaction, and it runs inside that SQLite transaction. OleDbCommand instead throws
            // InvalidOperationException in that case, and also when the transaction belongs to
            // another connection.
            if (m_trans != null)
            {
                cmd.Transaction = m_trans.Inner;
            }
            cmd.CommandTimeout = CommandTimeout;
            // Only Value is bound; Direction, DbType and Size are ignored. Output and ReturnValue
            // parameters therefore never get a value back, unlike OLE DB. A null Value is sent as
            // DBNull here, whereas OLE DB fails on a parameter that has no value.
            foreach (OleDbParameter para in m_params)
            {
                cmd.Parameters.Add(new SQLiteParameter { Value = para.Value ?? DBNull.Value });
            }
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            using (SQLiteCommand cmd = Inner())
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public override object ExecuteScalar()
        {
            using (SQLiteCommand cmd = Inner())
            {
                return cmd.ExecuteScalar();
            }
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            SQLiteCommand cmd = Inner();
            try
            {
                return new OleDbDataReader(cmd.ExecuteReader(behavior), cmd, m_conn);
            }
            catch
            {
                cmd.Dispose();
                throw;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        /// <summary>
        /// Does nothing, unlike OleDbCommand.Prepare, which prepares the statement at the provider
        /// and throws InvalidOperationException while the connection is not open.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Does nothing, so a running command is never stopped, unlike OleDbCommand.Cancel, which
        /// asks the provider to stop it.
        /// </summary>
        public override void Cancel()
        {
        }

        public object Clone()
        {
            OleDbCommand cmd = new OleDbCommand(CommandText, m_conn, m_trans);
            cmd.CommandType = CommandType;
            cmd.CommandTimeout = CommandTimeout;
            cmd.UpdatedRowSource = UpdatedRowSource;
            foreach (OleDbParameter para in m_params)
            {
                cmd.Parameters.Add((OleDbParameter)para.Clone());
            }
            return cmd;
        }
    }

    public sealed class OleDbParameter : DbParameter, ICloneable
    {
        private string m_strName = "";
        private string m_strSourceColumn = "";

        public OleDbParameter()
        {
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
            DbType = DbType.Object;
        }

        public OleDbParameter(string name, object value) : this()
        {
            ParameterName = name;
            Value = value;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override int Size { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        public override string ParameterName
        {
            get { return m_strName; }
            set { m_strName = value ?? ""; }
        }

        public override string SourceColumn
        {
            get { return m_strSourceColumn; }
            set { m_strSourceColumn = value ?? ""; }
        }

        public override void ResetDbType()
        {
            DbType = DbType.Object;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_lstPara = new List<OleDbParameter>();

        public override int Count
        {
            get { return m_lstPara.Count; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)m_lstPara).SyncRoot; }
        }

        public new OleDbParameter this[int index]
        {
            get { return m_lstPara[index]; }
            set { m_lstPara[index] = value; }
        }

        public new OleDbParameter this[string parameterName]
        {
            // A name that is not in the list makes IndexOf return -1, so the list throws
            // ArgumentOutOfRangeException. The same holds for the setter, RemoveAt(string) and
            // SetParameter(string). OleDbParameterCollection throws IndexOutOfRangeException for
            // an unknown name.
            get { return m_lstPara[IndexOf(parameterName)]; }
            set { m_lstPara[IndexOf(parameterName)] = value; }
        }

        /// <summary>
        /// There is no check for null or for a parameter already held by another collection.
        /// OleDbParameterCollection throws ArgumentNullException and ArgumentException for these.
        /// </summary>
        public OleDbParameter Add(OleDbParameter value)
        {
            m_lstPara.Add(value);
            return value;
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            return Add(new OleDbParameter(parameterName, value));
        }

        public override int Add(object value)
        {
            m_lstPara.Add((OleDbParameter)value);
            return m_lstPara.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            m_lstPara.Clear();
        }

        public override bool Contains(object value)
        {
            return m_lstPara.Contains(value as OleDbParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)m_lstPara).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return m_lstPara.GetEnumerator();
        }

        protected override DbParameter GetParameter(int index)
        {
            return m_lstPara[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return this[parameterName];
        }

        public override int IndexOf(object value)
        {
            return m_lstPara.IndexOf(value as OleDbParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return m_lstPara.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            m_lstPara.Insert(index, (OleDbParameter)value);
        }

        public override void Remove(object value)
        {
            m_lstPara.Remove(value as OleDbParameter);
        }

        public override void RemoveAt(int index)
        {
            m_lstPara.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            m_lstPara.RemoveAt(IndexOf(parameterName));
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            m_lstPara[index] = (OleDbParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            m_lstPara[IndexOf(parameterName)] = (OleDbParameter)value;
        }
    }

    /// <summary>
    /// 读取器：转交SQLite的读取器，关闭时一并释放其命令；关闭其连接时它也关闭（同 OLE DB）
    /// </summary>
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader m_reader;
        private readonly IDisposable m_cmd;
        private readonly OleDbConnection m_conn;

        internal OleDbDataReader(DbDataReader reader, IDisposable cmd, OleDbConnection conn)
        {
            m_reader = reader;
            m_cmd = cmd;
            m_conn = conn;
            m_conn.AddReader(this);
        }

        public override int Depth { get { return m_reader.Depth; } }
        public override int FieldCount { get { return m_reader.FieldCount; } }
        public override bool HasRows { get { return m_reader.HasRows; } }
        public override bool IsClosed { get { return m_reader.IsClosed; } }
        public override int RecordsAffected { get { return m_reader.RecordsAffected; } }
        public override object this[int ordinal] { get { return m_reader[ordinal]; } }
        public override object this[string name] { get { return m_reader[name]; } }
        public override bool GetBoolean(int ordinal) { return m_reader.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return m_reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return m_reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return m_reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return m_reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return m_reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return m_reader.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override Type GetFieldType(int ordinal) { return m_reader.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return m_reader.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return m_reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return m_reader.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return m_reader.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return m_reader.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return m_reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return m_reader.GetOrdinal(name); }
        public override string GetString(int ordinal) { return m_reader.GetString(ordinal); }
        public override object GetValue(int ordinal) { return m_reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return m_reader.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return m_reader.IsDBNull(ordinal); }
        public override bool NextResult() { return m_reader.NextResult(); }
        public override bool Read() { return m_reader.Read(); }
        public override DataTable GetSchemaTable() { return m_reader.GetSchemaTable(); }

        public override void Close()
        {
            m_reader.Close();
            m_cmd.Dispose();
            m_conn.RemoveReader(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter, IDbDataAdapter
    {
        private OleDbCommand m_select;
        private OleDbCommand m_insert;
        private OleDbCommand m_update;
        private OleDbCommand m_delete;

        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            m_select = selectCommand;
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            m_select = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            m_select = new OleDbCommand(selectCommandText, new OleDbConnection(selectConnectionString));
        }

        public new OleDbCommand SelectCommand { get { return m_select; } set { m_select = value; } }
        public new OleDbCommand InsertCommand { get { return m_insert; } set { m_insert = value; } }
        public new OleDbCommand UpdateCommand { get { return m_update; } set { m_update = value; } }
        public new OleDbCommand DeleteCommand { get { return m_delete; } set { m_delete = value; } }

        IDbCommand IDbDataAdapter.SelectCommand { get { return m_select; } set { m_select = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.InsertCommand { get { return m_insert; } set { m_insert = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.UpdateCommand { get { return m_update; } set { m_update = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.DeleteCommand { get { return m_delete; } set { m_delete = (OleDbCommand)value; } }

        /// <summary>
        /// 逐行更新前（命令生成器借此生成命令）
        /// </summary>
        internal event EventHandler<RowUpdatingEventArgs> RowUpdating;

        /// <summary>
        /// RowUpdating reaches only the command builder, because the event is internal, and
        /// RowUpdated is never raised. OleDbDataAdapter exposes both as public events.
        /// </summary>
        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            if (RowUpdating != null)
            {
                RowUpdating(this, value);
            }
        }
    }

    /// <summary>
    /// 按查询命令生成单表的插入、更新、删除命令（参数为?，按位置绑定）
    /// </summary>
    public sealed class OleDbCommandBuilder : DbCommandBuilder
    {
        public OleDbCommandBuilder()
        {
            QuotePrefix = "[";
            QuoteSuffix = "]";
        }

        public OleDbCommandBuilder(OleDbDataAdapter adapter) : this()
        {
            DataAdapter = adapter;
        }

        /// <summary>
        /// Empty, so parameters built by the command builder keep DbType.Object.
        /// OleDbCommandBuilder sets their type, precision and scale from the schema row.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return "?";
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            // 换下原适配器时 adapter 即 DataAdapter
            OleDbDataAdapter oleAdapter = (OleDbDataAdapter)adapter;
            if (adapter == DataAdapter)
            {
                oleAdapter.RowUpdating -= OnRowUpdating;
            }
            else
            {
                oleAdapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
