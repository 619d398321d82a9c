/*
 * Turns a DataTable's columns into CREATE TABLE and parameterized INSERT statements and runs the
 * inserts row by row over an OLE DB connection. Identifier quoting and column types follow a
 * single Oracle flag held by InsertTableTool. That same tool instance quotes the names in both
 * statements, so the two always agree. The two concrete subclasses only fix that flag and pass the
 * connection to the base. InsertTableData opens the connection if needed, binds one positional
 * parameter per column, executes once per row and commits a single transaction at the end.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace BridadorGeoSqlite3
{
    /// <summary>
    /// 按DataTable的列生成建表语句(列类型随库类型)
    /// </summary>
    public class InsertTableTool
    {
        private readonly bool m_bOracle;

        public InsertTableTool(bool bOracle)
        {
            m_bOracle = bOracle;
        }

        /// <summary>
        /// 建表strTableName的SQL：整数、实数、日期、文本四类列
        /// </summary>
        public string GetCreatTableSql(DataTable dt, string strTableName)
        {
            return string.Format("create table {0} ({1})", strTableName,
                string.Join(", ", dt.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName) + " " + ColType(c.DataType))));
        }

        internal string Quote(string strName)
        {
            // Oracle names get double quotes with embedded double quotes doubled; other names get
            // brackets with ']' doubled, so a column named a]b becomes [a]]b].
            return m_bOracle ? "\"" + strName.Replace("\"", "\"\"") + "\"" : "[" + strName.Replace("]", "]]") + "]";
        }

        private string ColType(Type type)
        {
            // Only these exact CLR types map to an integer column; type matching is by equality,
            // so nullable or other numeric types fall through to the text case below.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
            {
                return m_bOracle ? "NUMBER(19)" : "BIGINT";
            }
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
            {
                return m_bOracle ? "NUMBER" : "FLOAT";
            }
            if (type == typeof(DateTime))
            {
                return m_bOracle ? "DATE" : "DATETIME";
            }
            // Every unmatched type, such as string, bool or Guid, becomes a wide text column.
            return m_bOracle ? "NVARCHAR2(2000)" : "NVARCHAR(MAX)";
        }
    }

    /// <summary>
    /// 把DataTable的行经OLE DB连接插入表(参数化，一个事务)
    /// </summary>
    public abstract class InsertDataTableOle
    {
        private readonly OleDbConnection m_conn;

        protected InsertDataTableOle(OleDbConnection conn, bool bOracle)
        {
            m_conn = conn;
            InsertTool = new InsertTableTool(bOracle);
        }

        public InsertTableTool InsertTool { get; private set; }

        /// <summary>
        /// 插入dt的全部行，返回插入的行数
        /// </summary>
        public int InsertTableData(DataTable dt, string strTableName)
        {
            // Returns 0 for a null or empty table before the connection is touched.
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }
            // The connection is opened only when it is not already open, and it is left open
            // afterwards.
            if (m_conn.State != ConnectionState.Open)
            {
                m_conn.Open();
            }
            // Placeholders are positional '?' marks, so three columns give "values (?,?,?)" and
            // parameter i binds to column i by order. The table name goes in exactly as given,
            // without Quote.
            string strSql = string.Format("insert into {0} ({1}) values ({2})", strTableName,
                string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => InsertTool.Quote(c.ColumnName))),
                string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => "?")));
            int nCount = 0;
            using (OleDbTransaction trans = m_conn.BeginTransaction())
            using (OleDbCommand cmd = new OleDbCommand(strSql, m_conn, trans))
            {
                foreach (DataColumn col in dt.Columns)
                {
                    // One parameter per column is created once and then reused for every row; only
                    // its Value changes inside the loop.
                    cmd.Parameters.Add(new OleDbParameter("@" + col.Ordinal, DBNull.Value));
                }
                foreach (DataRow row in dt.Rows)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Any null value is replaced by DBNull.Value before the row is executed.
                        cmd.Parameters[i].Value = row[i] ?? DBNull.Value;
                    }
                    nCount += cmd.ExecuteNonQuery();
                }
                // Commit runs only after every row succeeds; if any ExecuteNonQuery throws, the
                // transaction is disposed uncommitted and no rows remain.
                trans.Commit();
            }
            return nCount;
        }
    }

    /// <summary>
    /// 向SQL Server插入DataTable
    /// </summary>
    public class InsertDataTableSqlBulkCopy : InsertDataTableOle
    {
        /// <summary>
        /// Passes false, so bracket quoting and the non-Oracle column types apply.
        /// </summary>
        public InsertDataTableSqlBulkCopy(OleDbConnection conn)
            : base(conn, false)
        {
        }
    }

    /// <summary>
    /// 向Oracle插入DataTable
    /// </summary>
    public class InsertDataTableOracle : InsertDataTableOle
    {
        public InsertDataTableOracle(OleDbConnection conn)
            : base(conn, true)
        {
        }
    }
}
