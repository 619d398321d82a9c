/*
 * Opens a business database connection and queries a current table, using OLE DB when the
 * connection string names a provider and SQLite otherwise. A constructor connects and can also
 * open a table. OpenTbl must succeed before the table-bound methods are used, or they return false
 * or null. Errors are written to the debug trace and returned as false or null rather than thrown,
 * and Close resets every state flag. ExecuteSqlList runs a batch in one transaction on a
 * connection the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Linq;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum BaseDbType
    {
        ACCESS,
        SQLITE,
        SQLSERVER,
        ORACLE
    }

    /// <summary>
    /// 业务库的表操作。连接字符串含Provider=时走OLE DB（Access等，Mono下没有Jet/ACE提供程序），
    /// 否则为SQLite连接字符串（Data Source=文件;Version=3;）
    /// </summary>
    public class CBaseOleDb
    {
        /// <summary>
        /// 连接是否已打开
        /// </summary>
        public bool m_bOpen = false;
        /// <summary>
        /// 连接是否有效（同m_bOpen）
        /// </summary>
        public bool m_isConnecValid = false;
        /// <summary>
        /// 是否已打开表
        /// </summary>
        public bool m_bTblOpen = false;
        /// <summary>
        /// 当前表名
        /// </summary>
        public string m_strTblName = "";
        /// <summary>
        /// 数据库连接
        /// </summary>
        public DbConnection m_objConnection = null;

        /// <summary>
        /// Keeps the raw connection string so that GetDBType can look for provider names after
        /// connecting.
        /// </summary>
        private string m_strConn = "";

        /// <summary>
        /// 连接系统库（SysSet.ini中配置的库）
        /// </summary>
        public CBaseOleDb()
            : this("", BaseDb.acGetSysDBConnectString())
        {
        }

        /// <summary>
        /// 连接系统库并打开表strTblName
        /// </summary>
        public CBaseOleDb(string strTblName)
            : this(strTblName, BaseDb.acGetSysDBConnectString())
        {
        }

        /// <summary>
        /// 连接库strConn并打开表strTblName（为空时只连接）
        /// </summary>
        public CBaseOleDb(string strTblName, string strConn)
        {
            // A table is opened only if the connection succeeds. After a failure every flag stays
            // false until a later SetConnection succeeds.
            if (SetConnection(strConn) && !string.IsNullOrEmpty(strTblName))
            {
                OpenTbl(strTblName);
            }
        }

        /// <summary>
        /// 按连接字符串创建连接：含Provider=为OLE DB，否则为SQLite
        /// </summary>
        public static DbConnection CreateConnection(string strConn)
        {
            // "provider=" anywhere in the string, in any letter case, selects OLE DB; every other
            // string goes to SQLite.
            if (strConn.IndexOf("provider=", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return new OleDbConnection(strConn);
            }
            // 库文件不存在时打开失败，不新建空库
            if (strConn.IndexOf("failifmissing", StringComparison.OrdinalIgnoreCase) < 0)
            {
                // Example: "Data Source=a.db;Version=3;" becomes "Data
                // Source=a.db;Version=3;FailIfMissing=True". Trailing spaces and semicolons are
                // trimmed first so no empty pair is created.
                strConn = strConn.TrimEnd(' ', ';') + ";FailIfMissing=True";
            }
            SQLiteConnection conn = new SQLiteConnection(strConn);
            // len is bound each time the connection reaches Open, so a reopened connection gets it
            // too, and conditions that use the Access len function also run on SQLite.
            conn.StateChange += (s, e) =>
            {
                if (e.CurrentState == ConnectionState.Open)
                {
                    conn.BindFunction(new SQLiteFunctionAttribute("len", 1, FunctionType.Scalar), new SQLiteLen());
                }
            };
            return conn;
        }

        /// <summary>
        /// 业务库的条件按Access方言写：SQLite连接上补Access的len(字符串长度)
        /// </summary>
        private class SQLiteLen : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                // A NULL argument gives NULL, and any other value gives the length of its text, so
                // len('abc') is 3.
                return args[0] == null || args[0] is DBNull ? (object)DBNull.Value : args[0].ToString().Length;
            }
        }

        /// <summary>
        /// 关闭原连接，打开新连接
        /// </summary>
        public bool SetConnection(string strConn)
        {
            // The previous connection is closed first, so a failed call leaves the object
            // disconnected rather than still on the old connection.
            Close();
            m_strConn = strConn ?? "";
            if (string.IsNullOrWhiteSpace(m_strConn))
            {
                return false;
            }
            try
            {
                m_objConnection = CreateConnection(m_strConn);
                m_objConnection.Open();
                // Both open flags are set together, and only after Open succeeds.
                m_bOpen = m_isConnecValid = true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("打开数据库失败:" + ex.Message);
                // m_bOpen is still false from Close, so the return value reports the failure.
                m_objConnection = null;
            }
            return m_bOpen;
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public BaseDbType GetDBType()
        {
            // Any connection that is not OLE DB, including having no connection at all, reports
            // SQLITE.
            if (!(m_objConnection is OleDbConnection))
            {
                return BaseDbType.SQLITE;
            }
            // Provider names are matched after upper-casing. For example, Provider=OraOLEDB.Oracle
            // gives ORACLE, and an ACE or Jet provider falls through to ACCESS.
            string strConn = m_strConn.ToUpper();
            if (strConn.Contains("ORAOLEDB") || strConn.Contains("MSDAORA"))
            {
                return BaseDbType.ORACLE;
            }
            if (strConn.Contains("SQLOLEDB") || strConn.Contains("SQLNCLI"))
            {
                return BaseDbType.SQLSERVER;
            }
            return BaseDbType.ACCESS;
        }

        /// <summary>
        /// 打开表：表存在时设为当前表
        /// </summary>
        public bool OpenTbl(string strTblName)
        {
            // If the new table does not exist, the current table stays unchanged.
            if (!IsExitTab(strTblName))
            {
                return false;
            }
            m_strTblName = strTblName;
            m_bTblOpen = true;
            return true;
        }

        /// <summary>
        /// 表是否存在
        /// </summary>
        public bool IsExitTab(string strTblName)
        {
            if (!m_bOpen || string.IsNullOrWhiteSpace(strTblName))
            {
                return false;
            }
            try
            {
                // The table is probed with a query that returns no rows. Any DbException, such as
                // for a missing table, means it was not found.
                using (DbCommand cmd = CreateCommand(string.Format("select * from {0} where 1=0", strTblName)))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    return true;
                }
            }
            catch (DbException)
            {
                return false;
            }
        }

        /// <summary>
        /// 执行SQL语句（增删改、建表等）
        /// </summary>
        public bool ExecSql(string strSql)
        {
            if (!m_bOpen)
            {
                return false;
            }
            try
            {
                using (DbCommand cmd = CreateCommand(strSql))
                {
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("执行SQL失败:" + strSql + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 删除当前表中满足条件的记录
        /// </summary>
        public bool Delete(string strWhere)
        {
            // The condition goes straight into the statement, so an empty strWhere produces
            // invalid SQL and the method returns false.
            return m_bTblOpen && ExecSql(string.Format("delete from {0} where {1}", m_strTblName, strWhere));
        }

        /// <summary>
        /// 删除表
        /// </summary>
        public bool DeleteTab(string strTblName)
        {
            if (!IsExitTab(strTblName))
            {
                // A table that is already absent counts as deleted.
                return true;
            }
            bool bRtn = ExecSql("drop table " + strTblName);
            // Dropping the current table also clears m_bTblOpen, so the table-bound methods stop
            // using its name.
            if (bRtn && strTblName == m_strTblName)
            {
                m_bTblOpen = false;
            }
            return bRtn;
        }

        /// <summary>
        /// 按条件查询当前表
        /// </summary>
        public DataTable GetDataTable(string strWhere)
        {
            // Returns null when no table is open or the query fails; a blank condition selects all
            // rows.
            return m_bTblOpen ? Query(WhereSql(strWhere)) : null;
        }

        /// <summary>
        /// 按条件查询当前表；OLE DB连接时adapter带上查询与生成的增删改命令，可用于回写
        /// </summary>
        public DataTable GetDataTable(string strWhere, ref OleDbDataAdapter adapter)
        {
            if (!m_bTblOpen)
            {
                return null;
            }
            OleDbConnection conn = m_objConnection as OleDbConnection;
            if (conn == null)
            {
                // SQLite has no OleDbDataAdapter, so this falls back to a plain query and leaves
                // adapter as it was passed.
                return GetDataTable(strWhere);
            }
            try
            {
                if (adapter == null)
                {
                    adapter = new OleDbDataAdapter();
                }
                adapter.SelectCommand = new OleDbCommand(WhereSql(strWhere), conn);
                // Constructing the builder attaches it to the adapter, so a later adapter.Update
                // can generate insert, update and delete commands from the select. Update and
                // delete need a primary key in the table.
                new OleDbCommandBuilder(adapter);
                DataTable dt = new DataTable(m_strTblName);
                adapter.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("查询失败:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 取记录：以select开头时作为SQL语句执行，否则作为当前表的条件
        /// </summary>
        public DataRow[] GetDataRow(string strSqlOrWhere)
        {
            // Text that begins with "select " is run as full SQL, ignoring leading spaces and
            // letter case. Anything else, such as 代码='1', is treated as a condition on the current
            // table.
            return GetDataRow(strSqlOrWhere, !strSqlOrWhere.TrimStart().StartsWith("select ", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 取记录：bWhere为真时strSql是当前表的条件，否则是SQL语句
        /// </summary>
        public DataRow[] GetDataRow(string strSql, bool bWhere)
        {
            DataTable dt = bWhere ? GetDataTable(strSql) : Query(strSql);
            // Select() with no filter returns every row of the table as an array.
            return dt == null ? null : dt.Select();
        }

        /// <summary>
        /// 按条件查询当前表，结果放在DataSet中
        /// </summary>
        public DataSet GetDataSet(string strWhere)
        {
            return ToDataSet(GetDataTable(strWhere));
        }

        /// <summary>
        /// 执行查询语句，结果放在DataSet中
        /// </summary>
        public DataSet GetDataSetBySql(string strSql)
        {
            return ToDataSet(Query(strSql));
        }

        /// <summary>
        /// 向当前表插入一条记录（字段名与值）
        /// </summary>
        public bool Insert(Dictionary<string, object> dicValues)
        {
            if (!m_bTblOpen || dicValues == null || dicValues.Count == 0)
            {
                return false;
            }
            // Example: keys 代码 and 名称 give "insert into T ([代码],[名称]) values (?,?)". Values are
            // bound as positional parameters in the dictionary's enumeration order, which matches
            // the key order.
            string strSql = string.Format("insert into {0} ({1}) values ({2})", m_strTblName,
                string.Join(",", dicValues.Keys.Select(k => "[" + k + "]")), string.Join(",", dicValues.Keys.Select(k => "?")));
            try
            {
                using (DbCommand cmd = CreateCommand(strSql))
                {
                    foreach (object objValue in dicValues.Values)
                    {
                        DbParameter par = cmd.CreateParameter();
                        // A null value is sent as DBNull, so the column is stored as NULL.
                        par.Value = objValue ?? DBNull.Value;
                        cmd.Parameters.Add(par);
                    }
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("插入记录失败:" + m_strTblName + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 向当前表插入一条记录（字段名与文本值）
        /// </summary>
        public bool Insert(Dictionary<string, string> dicValues)
        {
            return dicValues != null && Insert(dicValues.ToDictionary(p => p.Key, p => (object)p.Value));
        }

        /// <summary>
        /// 向当前表插入一条记录，值为null的字段不写
        /// </summary>
        public bool Insert2(Dictionary<string, object> dicValues)
        {
            // Skipping null and DBNull entries lets those columns take their defaults. If every
            // value is null, the dictionary is empty and Insert returns false.
            return dicValues != null && Insert(dicValues.Where(p => p.Value != null && p.Value != DBNull.Value).ToDictionary(p => p.Key, p => p.Value));
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            if (m_objConnection != null)
            {
                m_objConnection.Dispose();
                m_objConnection = null;
            }
            // Resetting every flag makes the other methods refuse work until SetConnection
            // succeeds again.
            m_bOpen = m_isConnecValid = m_bTblOpen = false;
        }

        /// <summary>
        /// 执行查询，失败时返回null
        /// </summary>
        protected DataTable Query(string strSql)
        {
            if (!m_bOpen)
            {
                return null;
            }
            try
            {
                using (DbCommand cmd = CreateCommand(strSql))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // The result table takes the current table's name when one is open, and
                    // otherwise the name Table.
                    DataTable dt = new DataTable(m_bTblOpen ? m_strTblName : "Table");
                    // Load reads the whole result before the reader and command are disposed.
                    dt.Load(reader);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("查询失败:" + strSql + " " + ex.Message);
                return null;
            }
        }

        private DbCommand CreateCommand(string strSql)
        {
            // Callers check m_bOpen first, because m_objConnection is null when there is no
            // connection.
            DbCommand cmd = m_objConnection.CreateCommand();
            cmd.CommandText = strSql;
            return cmd;
        }

        private string WhereSql(string strWhere)
        {
            // Example: the condition 代码类型='a' on table T gives "select * from T where 代码类型='a'".
            return string.IsNullOrWhiteSpace(strWhere) ? "select * from " + m_strTblName
                : string.Format("select * from {0} where {1}", m_strTblName, strWhere);
        }

        private static DataSet ToDataSet(DataTable dt)
        {
            if (dt == null)
            {
                return null;
            }
            DataSet ds = new DataSet();
            // The table goes into a new DataSet. This needs a table that belongs to no other
            // DataSet, which holds for the new tables from Query and GetDataTable.
            ds.Tables.Add(dt);
            return ds;
        }
    }

    /// <summary>
    /// 在一个事务中执行多条SQL语句
    /// </summary>
    public class ExecuteSqlList
    {
        /// <summary>
        /// 依次执行，全部成功时提交并返回true，任一失败时回滚并返回false
        /// </summary>
        public static bool ExecuteMultiSql(List<string> lstSql, DbConnection conn)
        {
            if (lstSql == null || conn == null)
            {
                return false;
            }
            // A closed connection is opened here and left open afterwards; the caller still owns
            // it and closes it.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            using (DbTransaction trans = conn.BeginTransaction())
            {
                // strCur records the statement being run, so the log names the one that failed.
                string strCur = "";
                try
                {
                    foreach (string strSql in lstSql)
                    {
                        strCur = strSql;
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            // Every command is enlisted in the one transaction, so all the
                            // statements commit or roll back together.
                            cmd.Transaction = trans;
                            cmd.CommandText = strSql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStrTime("批量执行SQL失败:" + strCur + " " + ex.Message);
                    // Rollback undoes the statements already run, so the batch is all or nothing.
                    // An empty list simply commits and returns true.
                    trans.Rollback();
                    return false;
                }
            }
        }
    }
}
