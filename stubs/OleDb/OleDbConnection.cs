// Stand-in for Windows' OLE DB providers (Jet 4.0 / ACE 12.0), which this host lacks: an Access file
// (.mdb/.accdb) or an SQLite connection string opens that file with System.Data.SQLite (the project keeps
// Access's databases as SQLite files, see the ADOX stand-in); a workbook (Extended Properties Excel x.0)
// is read into an SQLite database in memory, one table [Name$] per sheet (Workbook.cs). Other providers
// (SQL Server, Oracle) fail to open as an unreachable server does.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string m_strConn = "";
        private SQLiteConnection m_conn;
        private ConnectionState m_state = ConnectionState.Closed;

        /// <summary>
        /// 在此连接上打开着的读取器：关闭连接时一并关闭，如 OLE DB（否则未关的读取器使SQLite库的连接留着，读锁一直在，别的连接写不进）
        /// </summary>
        private readonly System.Collections.Generic.List<OleDbDataReader> m_lstReader = new System.Collections.Generic.List<OleDbDataReader>();

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return m_strConn; }
            set { m_strConn = value ?? ""; }
        }

        public override string Database
        {
            get { return ""; }
        }

        public override string DataSource
        {
            get { return Builder().DataSource; }
        }

        public override string ServerVersion
        {
            // The value is fixed whatever the provider, even while closed. OleDbConnection reports
            // the provider's version and throws InvalidOperationException when the connection is
            // closed.
            get { return "04.00.0000"; }
        }

        public override ConnectionState State
        {
            get { return m_state; }
        }

        /// <summary>
        /// 打开的SQLite连接（Access库文件或工作簿在内存中的库）
        /// </summary>
        internal SQLiteConnection Inner
        {
            get
            {
                if (m_conn == null)
                {
                    throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
                }
                return m_conn;
            }
        }

        private OleDbConnectionStringBuilder Builder()
        {
            return new OleDbConnectionStringBuilder(m_strConn);
        }

        public override void Open()
        {
            if (m_state == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            }
            OleDbConnectionStringBuilder builder = Builder();
            string strProvider = builder.Provider.Trim().ToLowerInvariant();
            string strPath = builder.DataSource.Trim();
            if (Path.DirectorySeparatorChar == '/')
            {
                strPath = strPath.Replace('\\', '/');
            }
            object objExt;
            string strExt = builder.TryGetValue("Extended Properties", out objExt) ? Convert.ToString(objExt) : "";
            bool bJet = strProvider.StartsWith("microsoft.jet.oledb") || strProvider.StartsWith("microsoft.ace.oledb");
            if (!bJet && strProvider != "" && strProvider.IndexOf("sqlite", StringComparison.Ordinal) < 0)
            {
                throw new OleDbException(string.Format("[{0}] the server '{1}' does not exist or access is denied.", builder.Provider, strPath));
            }
            if (!File.Exists(strPath))
            {
                throw new OleDbException(string.Format("Could not find file '{0}'.", strPath));
            }
            if (bJet && strExt.IndexOf("excel", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                m_conn = Workbook.Load(strPath, strProvider.StartsWith("microsoft.jet.oledb"), strExt);
            }
            else
            {
                m_conn = new SQLiteConnection(string.Format("Data Source={0};FailIfMissing=True", strPath));
                m_conn.Open();
            }
            AccessSql.BindFunctions(m_conn);
            m_state = ConnectionState.Open;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        internal void AddReader(OleDbDataReader reader)
        {
            m_lstReader.Add(reader);
        }

        internal void RemoveReader(OleDbDataReader reader)
        {
            m_lstReader.Remove(reader);
        }

        public override void Close()
        {
            foreach (OleDbDataReader reader in m_lstReader.ToArray())
            {
                reader.Close();
            }
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
            if (m_state == ConnectionState.Open)
            {
                m_state = ConnectionState.Closed;
                OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("ChangeDatabase");
        }

        public new OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(this, Inner.BeginTransaction());
        }

        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return new OleDbTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel);
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand("", this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>
        /// 架构表：只有OleDbSchemaGuid.Tables（TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE），
        /// 限制值依次为目录、架构、表名、表类型
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            if (schema != OleDbSchemaGuid.Tables)
            {
                throw new ArgumentException("schema " + schema + " is not supported");
            }
            DataTable dt = new DataTable("Tables");
            dt.Columns.Add("TABLE_CATALOG", typeof(string));
            dt.Columns.Add("TABLE_SCHEMA", typeof(string));
            dt.Columns.Add("TABLE_NAME", typeof(string));
            dt.Columns.Add("TABLE_TYPE", typeof(string));
            // Only the table-name and table-type restrictions filter rows; the catalog and schema
            // restrictions are ignored. The rows also lack the other columns of OLE DB's tables
            // rowset, such as DESCRIPTION and DATE_CREATED.
            string strName = restrictions != null && restrictions.Length > 2 ? restrictions[2] as string : null;
            string strType = restrictions != null && restrictions.Length > 3 ? restrictions[3] as string : null;
            using (SQLiteCommand cmd = new SQLiteCommand("select name, upper(type) from sqlite_master where type in ('table','view') and name not like 'sqlite!_%' escape '!' order by rowid", Inner))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string strTable = reader.GetString(0);
                    string strTableType = reader.GetString(1);
                    if ((strName == null || string.Equals(strName, strTable, StringComparison.OrdinalIgnoreCase))
                        && (strType == null || string.Equals(strType, strTableType, StringComparison.OrdinalIgnoreCase)))
                    {
                        dt.Rows.Add(null, null, strTable, strTableType);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 架构集合：只有 Tables（同 GetOleDbSchemaTable 的 OleDbSchemaGuid.Tables）
        /// </summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (!string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("collection " + collectionName + " is not supported");
            }
            return GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictionValues);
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

    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder()
        {
        }

        public OleDbConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Provider
        {
            get { object obj; return TryGetValue("Provider", out obj) ? Convert.ToString(obj) : ""; }
            set { this["Provider"] = value; }
        }

        public string DataSource
        {
            get { object obj; return TryGetValue("Data Source", out obj) ? Convert.ToString(obj) : ""; }
            set { this["Data Source"] = value; }
        }
    }

    public static class OleDbSchemaGuid
    {
        /// <summary>
        /// OLE DB 的 DBSCHEMA_TABLES
        /// </summary>
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbException : DbException
    {
        internal OleDbException(string message) : base(message)
        {
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection m_conn;

        internal OleDbTransaction(OleDbConnection conn, SQLiteTransaction trans)
        {
            m_conn = conn;
            Inner = trans;
        }

        internal SQLiteTransaction Inner { get; private set; }

        public new OleDbConnection Connection
        {
            // Still returns the connection after Commit or Rollback, whereas
            // OleDbTransaction.Connection returns null once the transaction is finished.
            get { return m_conn; }
        }

        protected override DbConnection DbConnection
        {
            get { return m_conn; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
