/*
 * Copies the OID and attribute values of a vector class into a SQLite table. ToGeoSqlite4 opens
 * the connection if needed, picks the fields, and creates, drops or reuses the table. It then
 * inserts every selected record with one parameterised command inside a single transaction. Close
 * afterwards closes the connection only if this class opened it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace BridadorGeoSqlite3
{
    /// <summary>
    /// 把要素类/对象类的属性(OID和属性字段)复制到SQLite库的表中，供SQL汇总
    /// </summary>
    public class GeoSqlite3Ex
    {
        /// <summary>
        /// The connection is supplied by the caller and never created here.
        /// </summary>
        private SQLiteConnection m_conn;

        /// <summary>
        /// 连接由本类打开（交来时未打开）
        /// </summary>
        private bool m_bOpened;

        public GeoSqlite3Ex(SQLiteConnection conn)
        {
            m_conn = conn;
        }

        /// <summary>
        /// 复制类到表strTblName(空时用类名)；arrFld为要复制的字段(空时全部)，strWhere为过滤条件；
        /// bAppend时追加到已有表，否则bDropExist时删除已有表重建，表已存在且两者都否时失败
        /// </summary>
        public bool ToGeoSqlite4(IVectorCls cls, string strTblName, string[] arrFld = null, string strWhere = null, bool bAppend = false, bool bDropExist = true)
        {
            // A null class or connection fails before anything is opened or written.
            if (cls == null || m_conn == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strTblName))
            {
                strTblName = cls.ClsName;
            }
            try
            {
                if (m_conn.State != ConnectionState.Open)
                {
                    m_conn.Open();
                    // Marks the connection for Close; it stays open across several copies until
                    // Close is called.
                    m_bOpened = true;
                }
                // OID is left out of the field list because the table always gets its own OID
                // column first.
                List<Field> lstFld = GetFields(cls.Fields, arrFld);
                bool bExist = TableExists(strTblName);
                // An existing table is reused when bAppend is true, dropped when only bDropExist
                // is true, and causes failure when both are false.
                if (bExist && !bAppend)
                {
                    if (!bDropExist)
                    {
                        return false;
                    }
                    Exec("drop table " + Quote(strTblName));
                    bExist = false;
                }
                if (!bExist)
                {
                    // Example: fields 地类编码 (string) and 面积 (double) in table T give create table
                    // "T" (OID INTEGER, "地类编码" TEXT, "面积" REAL).
                    StringBuilder sb = new StringBuilder("create table " + Quote(strTblName) + " (OID INTEGER");
                    foreach (Field fld in lstFld)
                    {
                        sb.Append(", ").Append(Quote(fld.FieldName)).Append(' ').Append(SqlType(fld.FieldType));
                    }
                    Exec(sb.Append(")").ToString());
                }
                // For those fields the command is insert into "T" (OID,"地类编码","面积") values
                // (@p0,@p1,@p2).
                string strSql = string.Format("insert into {0} (OID{1}) values (@p0{2})", Quote(strTblName),
                    string.Concat(lstFld.Select(f => "," + Quote(f.FieldName))),
                    string.Concat(lstFld.Select((f, i) => ",@p" + (i + 1))));
                QueryDef def = new QueryDef();
                if (!string.IsNullOrWhiteSpace(strWhere))
                {
                    def.Filter = strWhere;
                }
                RecordSet rs = cls.Select(def);
                // Drop and create run before the transaction, so when an insert fails the rows are
                // rolled back but the new table stays, empty.
                using (SQLiteTransaction trans = m_conn.BeginTransaction())
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn, trans))
                {
                    // Uses <= to add parameter @p0 for the OID plus one parameter per field.
                    for (int i = 0; i <= lstFld.Count; i++)
                    {
                        cmd.Parameters.Add(new SQLiteParameter("@p" + i));
                    }
                    if (rs != null)
                    {
                        for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                        {
                            Record rcd = rs.Att;
                            cmd.Parameters[0].Value = rs.CurrentID;
                            for (int i = 0; i < lstFld.Count; i++)
                            {
                                object val = rcd == null ? null : rcd.get_FldVal(lstFld[i].FieldName);
                                // Missing values and a missing record are written as SQL NULL.
                                cmd.Parameters[i + 1].Value = val ?? DBNull.Value;
                            }
                            cmd.ExecuteNonQuery();
                        }
                        rs.Dispose();
                    }
                    // All rows are committed together; an exception before this point disposes the
                    // uncommitted transaction, which rolls it back.
                    trans.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("{0}导入SQLite失败：{1}", strTblName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// 同ToGeoSqlite4，字段以列表给出
        /// </summary>
        public bool ToGeoSqlite2(IVectorCls cls, string strTblName, List<string> lstFld, string strWhere, bool bAppend, bool bDropExist)
        {
            return ToGeoSqlite4(cls, strTblName, lstFld == null ? null : lstFld.ToArray(), strWhere, bAppend, bDropExist);
        }

        /// <summary>
        /// 结束复制：只关闭本类自己打开的连接，调用者交来的已打开的连接由调用者接着用、自己关闭
        /// </summary>
        public void Close()
        {
            if (m_bOpened && m_conn != null && m_conn.State != ConnectionState.Closed)
            {
                m_conn.Close();
            }
            // Always clears the flag, so a second Close does nothing.
            m_bOpened = false;
        }

        private static List<Field> GetFields(Fields flds, string[] arrFld)
        {
            List<Field> lstFld = new List<Field>();
            if (flds == null)
            {
                return lstFld;
            }
            // A null array selects every field, while an empty array selects none, leaving only
            // OID; names are trimmed and matched without regard to case.
            HashSet<string> setWant = arrFld == null ? null : new HashSet<string>(arrFld.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()), StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < flds.Count; i++)
            {
                Field fld = flds.GetItem(i);
                // Requested names that are not in the class are silently skipped.
                if (string.Equals(fld.FieldName, "OID", StringComparison.OrdinalIgnoreCase) || (setWant != null && !setWant.Contains(fld.FieldName)))
                {
                    continue;
                }
                lstFld.Add(fld);
            }
            return lstFld;
        }

        private bool TableExists(string strTblName)
        {
            // The table name is passed as a parameter, so it needs no quoting here.
            using (SQLiteCommand cmd = new SQLiteCommand("select count(*) from sqlite_master where type='table' and name=@name", m_conn))
            {
                cmd.Parameters.AddWithValue("@name", strTblName);
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        private void Exec(string strSql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, m_conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private static string Quote(string strName)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so a"b becomes
            // "a""b".
            return "\"" + strName.Replace("\"", "\"\"") + "\"";
        }

        private static string SqlType(FieldType type)
        {
            switch (type)
            {
                case FieldType.Short:
                case FieldType.Long:
                case FieldType.Int64:
                case FieldType.Int:
                case FieldType.Byte:
                case FieldType.Bool:
                    // Bool is stored as an integer column.
                    return "INTEGER";
                case FieldType.Float:
                case FieldType.Double:
                case FieldType.Decimal:
                case FieldType.FldNumeric:
                    return "REAL";
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.DateTime:
                    return "DATETIME";
                case FieldType.Blob:
                    return "BLOB";
                default:
                    // Every field type not listed, such as strings, becomes TEXT.
                    return "TEXT";
            }
        }
    }
}
