/*
 * Checks a SQL WHERE clause against a field list. It creates an empty in-memory SQLite table with
 * an OID column plus one column per field, then runs a count query filtered by the clause. Any
 * failure, whether in syntax or from an unknown column, is reported as 0, so the clause is judged
 * by SQLite's dialect.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using MapGIS.GeoObjects.Att;

namespace Bridador.BaseClrCls.Edit
{
    /// <summary>
    /// 检查SQL条件子句：按字段结构建内存表，在其上执行该条件
    /// </summary>
    public class SQLClauseParser
    {
        private readonly string m_strClause;
        private readonly Fields m_flds;

        public SQLClauseParser(string strClause, Fields flds)
        {
            m_strClause = strClause;
            m_flds = flds;
        }

        /// <summary>
        /// 条件合法(语法正确且只用到已有字段)返回1，否则返回0
        /// </summary>
        public int Check()
        {
            if (string.IsNullOrWhiteSpace(m_strClause))
            {
                return 0;
            }
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=:memory:"))
                {
                    conn.Open();
                    // Field names are wrapped in double quotes with inner quotes doubled, so names
                    // with spaces or reserved words still make valid columns; no column types are
                    // declared.
                    string strCols = m_flds == null || m_flds.Count == 0 ? "OID"
                        : "OID," + string.Join(",", Enumerable.Range(0, m_flds.Count).Select(i => "\"" + m_flds.GetItem(i).FieldName.Replace("\"", "\"\"") + "\""));
                    using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE t (" + strCols + ")", conn))
                    {
                        cmd.ExecuteNonQuery();
                        // The table is empty, so only parsing and column lookup are tested. For
                        // example, with field AREA, "AREA > 5" returns 1, while "LEN > 5" fails on
                        // an unknown column and returns 0.
                        cmd.CommandText = "SELECT count(*) FROM t WHERE " + m_strClause;
                        cmd.ExecuteScalar();
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
