/*
 * Wraps one SQLite connection to a single database file, opened lazily and kept open until Close.
 * Every query method first calls Open, which reuses the current connection or opens one only if
 * the file already exists. A new database must therefore be created with CreateDB before any other
 * call. Failures are logged through DebugTool and reported as false or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace Bridador.BaseOper
{
    /// <summary>
    /// SQLite数据库文件的操作
    /// </summary>
    public class DbOpr
    {
        private readonly string m_strDbPath;
        /// <summary>
        /// Null means not open. Open sets it only on success, and Close sets it back to null.
        /// </summary>
        private SQLiteConnection m_conn = null;

        public DbOpr(string strDbPath)
        {
            m_strDbPath = strDbPath;
        }

        /// <summary>
        /// 打开已有的库文件，文件不存在或打开失败时返回false
        /// </summary>
        public bool Open()
        {
            // An open connection is reused without checking the path or file again.
            if (m_conn != null)
            {
                return true;
            }
            // Requiring the file to exist keeps Open from creating a new database file.
            if (string.IsNullOrEmpty(m_strDbPath) || !File.Exists(m_strDbPath))
            {
                return false;
            }
            try
            {
                m_conn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", m_strDbPath));
                m_conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("打开数据库失败:" + m_strDbPath + " " + ex.Message);
                // Cleared so the next call tries to open again instead of using a half-opened
                // connection.
                m_conn = null;
                return false;
            }
        }

        /// <summary>
        /// 新建空库文件（已有时覆盖）
        /// </summary>
        public bool CreateDB()
        {
            try
            {
                // Closing first releases the old file before it is overwritten. It also makes the
                // next Open connect to the new empty file instead of reusing the old connection.
                Close();
                string strDir = Path.GetDirectoryName(m_strDbPath);
                if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // A zero-length file is what SQLite treats as an empty database, so the next Open
                // succeeds and no tables exist.
                File.WriteAllBytes(m_strDbPath, new byte[0]);
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("创建数据库失败:" + m_strDbPath + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 全部用户表的表名
        /// </summary>
        public List<string> GetAllTablesName()
        {
            // The name filter excludes SQLite's internal tables, such as sqlite_sequence. A failed
            // query gives an empty list rather than null.
            DataTable dt = GetDt("select name from sqlite_master where type='table' and name not like 'sqlite_%' order by name");
            return dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }

        /// <summary>
        /// 删除全部用户表
        /// </summary>
        public bool DeleteAllTables()
        {
            foreach (string strTbl in GetAllTablesName())
            {
                // Double quotes in a name are doubled inside the quoted identifier, e.g. my"tbl
                // becomes "my""tbl". The loop stops at the first failed drop, leaving earlier
                // tables already dropped.
                if (!ExecuteNonQuery(string.Format("drop table \"{0}\"", strTbl.Replace("\"", "\"\""))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        public bool ExecuteNonQuery(string strSql)
        {
            if (!Open())
            {
                return false;
            }
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn))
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
        /// 在一个事务中把多行（字段名到值）插入表，dicFldTypes给出字段的参数类型
        /// </summary>
        public bool ExecuteBatInsert(string strTblName, List<Dictionary<string, object>> lstRows, Dictionary<string, DbType> dicFldTypes)
        {
            if (!Open() || lstRows == null || lstRows.Count == 0)
            {
                return false;
            }
            // The column list comes from the first row only. For example, if the first row has A
            // and B and a later row has only A, that row inserts B as NULL. Keys missing from the
            // first row are ignored in every row.
            List<string> lstFlds = lstRows[0].Keys.ToList();
            string strSql = string.Format("insert into \"{0}\" ({1}) values ({2})", strTblName.Replace("\"", "\"\""),
                string.Join(",", lstFlds.Select(f => "\"" + f.Replace("\"", "\"\"") + "\"")),
                string.Join(",", lstFlds.Select((f, i) => "@p" + i)));
            using (SQLiteTransaction trans = m_conn.BeginTransaction())
            {
                try
                {
                    // One command and its parameters are reused for every row; only the values
                    // change per row.
                    using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn, trans))
                    {
                        for (int i = 0; i < lstFlds.Count; i++)
                        {
                            DbType dbType;
                            SQLiteParameter par = new SQLiteParameter("@p" + i);
                            // A field without an entry in dicFldTypes keeps the parameter's
                            // default type.
                            if (dicFldTypes != null && dicFldTypes.TryGetValue(lstFlds[i], out dbType))
                            {
                                par.DbType = dbType;
                            }
                            cmd.Parameters.Add(par);
                        }
                        foreach (Dictionary<string, object> dicRow in lstRows)
                        {
                            for (int i = 0; i < lstFlds.Count; i++)
                            {
                                object objValue;
                                // Both absent keys and null values are stored as DBNull, i.e. SQL
                                // NULL.
                                cmd.Parameters[i].Value = dicRow.TryGetValue(lstFlds[i], out objValue) && objValue != null ? objValue : DBNull.Value;
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commit happens only after every row has been inserted. Any exception rolls
                    // back the whole batch, so either all rows or none are inserted.
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStrTime("批量插入失败:" + strTblName + " " + ex.Message);
                    trans.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// 执行查询，失败返回null
        /// </summary>
        public DataTable GetDt(string strSql)
        {
            if (!Open())
            {
                return null;
            }
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    // The reader is fully read into the DataTable before it is disposed, so the
                    // result does not depend on the connection afterwards.
                    DataTable dt = new DataTable();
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

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // After the first call the field is null, so repeated calls do nothing.
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
        }
    }
}
