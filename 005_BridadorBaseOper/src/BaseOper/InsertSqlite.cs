/*
 * Inserts rows into a SQLite table by reusing one parameterized insert statement for every row
 * inside a single transaction. InsertDataTableSQLite turns a DataTable's column names into the
 * field list and each row's ItemArray into one value array. It then hands both to
 * InsertSqlite.Insert, which opens the shared connection if needed and returns the sum of the
 * affected-row counts.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 向SQLite数据库插入记录：按字段名生成带参数的插入语句，在一个事务中执行
    /// </summary>
    public class InsertSqlite
    {
        private readonly SQLiteConnection m_conn;

        public InsertSqlite(SQLiteConnection conn)
        {
            m_conn = conn;
        }

        /// <summary>
        /// 把若干行（字段名与值）插入表中，返回插入的行数
        /// </summary>
        public int Insert(string strTableName, IList<string> lstFields, IEnumerable<object[]> rows)
        {
            // The connection is opened on demand and is left open afterwards; this class only
            // stores it and never disposes it.
            if (m_conn.State != ConnectionState.Open)
            {
                m_conn.Open();
            }
            // The table and field names are placed into the SQL text, while the values become
            // positional @p parameters. For example, fields A and B give "insert into T ([A],[B])
            // values (@p0,@p1)".
            string strSql = string.Format("insert into {0} ({1}) values ({2})", strTableName,
                string.Join(",", lstFields.Select(f => "[" + f + "]")),
                string.Join(",", lstFields.Select((f, i) => "@p" + i)));
            int nCount = 0;
            using (SQLiteTransaction trans = m_conn.BeginTransaction())
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn, trans))
            {
                for (int i = 0; i < lstFields.Count; i++)
                {
                    // The parameters are created once, and each row below only replaces their
                    // values, so the statement text is built a single time.
                    cmd.Parameters.Add(new SQLiteParameter("@p" + i));
                }
                foreach (object[] values in rows)
                {
                    for (int i = 0; i < lstFields.Count; i++)
                    {
                        // Each row must supply at least lstFields.Count values in field order. A
                        // shorter array throws, and extra trailing values are ignored.
                        cmd.Parameters[i].Value = values[i];
                    }
                    nCount += cmd.ExecuteNonQuery();
                }
                // Nothing is committed until every row has run. An exception leaves the using
                // block before this line, so the undisposed transaction rolls back every row.
                trans.Commit();
            }
            return nCount;
        }
    }

    /// <summary>
    /// 把DataTable的行插入SQLite表
    /// </summary>
    public class InsertDataTableSQLite
    {
        private readonly InsertSqlite m_insert;

        public InsertDataTableSQLite(InsertSqlite insert)
        {
            m_insert = insert;
        }

        /// <summary>
        /// 把dt的全部行按同名字段插入表strTableName
        /// </summary>
        public int InsertTableData(DataTable dt, string strTableName)
        {
            // A null or empty table returns 0 without touching the connection.
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }
            List<string> lstFields = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            // ItemArray follows the order of Columns, so each value lines up with the @p index of
            // its column name.
            return m_insert.Insert(strTableName, lstFields, dt.Rows.Cast<DataRow>().Select(r => r.ItemArray));
        }
    }
}
