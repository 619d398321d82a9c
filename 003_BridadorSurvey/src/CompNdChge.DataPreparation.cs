/*
 * Provides two static helpers. One runs a list of SQL statements on a SQLite connection inside
 * transactions that are committed in batches of a few thousand. The other reads a rectangular cell
 * range from an Excel workbook into a DataTable over OLE DB. Most failures come back as a false or
 * null result, with the exception text logged through DebugTool; a missing workbook file is thrown
 * as an exception instead. The static fields are shared by every part of this partial class for
 * the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridador.BaseOper;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using Bridador.GeoSqlite3;
using Bridador.ToolOper;


namespace Bridador.Survey
{
    /// <summary>
    /// 作   用：用于处理年度变更
    /// </summary>
    public partial class CompNdChge
    {
        #region 成员变量

  
        /// <summary>
        /// Static, so a single dictionary instance is shared across every CompNdChge call in the
        /// process.
        /// </summary>
        static Dictionary<string, string> m_dicDlbm = new Dictionary<string, string>();

        /// <summary>
        /// 勘测定界中其他要素错误列表
        /// </summary>
        static List<string> m_lstMsDlbm = new List<string>();

        #endregion

        #region 数据准备
        /// <summary>
        /// 执行多条Sql语句,实现数据库事务。自动检测数据库开启
        /// </summary>
        /// <param name="listSqlString">多条SQL语句</param>
        /// <returns> 是否成功</returns>
        public static bool ExecuteMultiSql(List<string> listSqlString, SQLiteConnection con)
        {
            // Starts true and turns false only in the catch below; a null list or a failed open
            // returns false before any transaction exists.
            bool bExc = true;
            if (listSqlString == null)
            {
                return false;

            }

            // The connection is opened here when needed but is not closed by this method, so the
            // caller owns its lifetime afterwards.
            if (con.State != ConnectionState.Open)
            {
                try
                {
                    con.Open();
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return false;
                }
            }
           
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                cmd.Connection = con;
                // All statements run through one command object, whose Transaction is swapped each
                // time a batch is committed.
                SQLiteTransaction tx = con.BeginTransaction();
                cmd.Transaction = tx;

                // i counts only statements actually executed in the current transaction; strCmd
                // keeps the statement being run so the catch can log it.
                int i = 0;
                string strCmd = "";

                try
                {
                    //遍历数据库操作列表
                    foreach (string str in listSqlString)
                    {
                        strCmd = str;
                        // Empty strings and one-character strings are skipped and do not count
                        // toward the batch size.
                        if (str.Trim().Length > 1)
                        {
                            cmd.CommandText = str;
                            cmd.ExecuteNonQuery();
                            i++;
                        }

                        // Commits after the 5001st executed statement and opens a fresh
                        // transaction. With 12000 statements, commits happen after statements 5001
                        // and 10002, and the last 1998 are committed after the loop.
                        if (i > 5000)
                        {
                            tx.Commit();
                            tx = con.BeginTransaction();
                            cmd.Transaction = tx;
                            i = 0;
                        }
                        

                    }
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back only the current batch; batches already committed above stay in
                    // the database, so a false result can still mean some statements were written.
                    DebugTool.yDebugStrTime(ex.Message + strCmd);
                    tx.Rollback();
                    bExc = false;
                }
                finally
                {
                    // Runs on success and failure alike, releasing whichever transaction object is
                    // current at that point.
                    cmd.Dispose();
                    tx.Dispose();
                }
                 

            }

            return bExc;
        }
       
        /// <summary>
        /// 文件转换为DataTable
        /// </summary>
        /// <param name="pathName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        static DataTable FileRangeToDataTable(string pathName, string tableName,
            string strStart, string strEnd, int nType = 1)
        {
            // The sheet name is lower-cased so the sheet match below is case-insensitive.
            pathName = pathName.Trim(); tableName = tableName.Trim().ToLower();
            //名称不能为空
            if (string.IsNullOrWhiteSpace(pathName) || string.IsNullOrWhiteSpace(tableName)
                || string.IsNullOrWhiteSpace(strStart) || string.IsNullOrWhiteSpace(strEnd))
                return null;
            // Set to null if filling fails; a range that yields no rows still returns this empty
            // table.
            DataTable dataTable = new DataTable();
            string connectStr = string.Empty;

            FileInfo fileinfo = new FileInfo(pathName);
            if (!fileinfo.Exists)
            {
                // A missing file throws instead of returning null, so callers have to handle both
                // outcomes.
                throw new Exception("文件不存在");
            }

            // HDR=No makes the first row of the range ordinary data, so columns get
            // provider-generated names rather than header text. nType matters only for .xls: 1
            // selects the ACE provider and any other value selects Jet 4.0, while .xlsx always
            // uses ACE.
            switch (fileinfo.Extension.Trim().ToLower())
            {
                case ".xls":
                    if (nType == 1)
                    {
                        connectStr = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source="
                     + pathName + ";Extended Properties='Excel 8.0;HDR=No;'";
                    }
                    else
                    {
                        connectStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
                         + pathName + ";Extended Properties='Excel 8.0;HDR=No;'";
                    }
                    // OLE DB exposes worksheets as tables whose names end in $, so the lower-cased
                    // sheet name gets the same suffix before matching.
                    tableName += "$";
                    break;
                case ".xlsx":
                    connectStr = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source="
                    + pathName + ";Extended Properties='Excel 12.0;HDR=No;'";
                    tableName += "$";
                    break;
                // Any other extension leaves the connection string empty, so the open and fill
                // below fail, are logged, and the method returns null.
                default:
                    break;
            }

            OleDbConnection connection = new OleDbConnection(connectStr);
            try
            {
                connection.Open();
                // Lists the workbook's tables; column 2 of this schema rowset is TABLE_NAME.
                DataTable dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                bool bool1 = false;
                if (dt != null && dt.Columns.Count > 2)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        object objValue = dr[2];
                        if (objValue != null)
                        {
                            string tableName1 = objValue.ToString();
                            // Matches case-insensitively against the lower-cased request, then
                            // uses the provider's own spelling in the query.
                            if (tableName1.ToLower() == tableName)
                            {
                                tableName = tableName1;
                                bool1 = true;
                                break;
                            }
                        }
                    }

                    // When no sheet matches, the first table the provider lists is used, so a name
                    // not found in the workbook reads from that table instead of failing.
                    if (!bool1 && dt.Rows.Count > 0)
                    {
                        tableName = dt.Rows[0][2].ToString();
                    }
                }

            }
            catch (SystemException ex)
            {
                // A failed open or schema read is only logged; the fill below is still attempted,
                // and its own outcome decides the result.
                DebugTool.yDebugStr(ex.Message);
            }
            // For sheet Sheet1, strStart A1 and strEnd D20, the query becomes select * from
            // [Sheet1$A1:D20], which reads just that rectangle.
            string sql1 = string.Format(" select * from [{0}{1}:{2}] ", tableName, strStart, strEnd);
            OleDbDataAdapter comm = new OleDbDataAdapter(sql1, connection);
            DataSet dt1 = new DataSet();
            try
            {
                // Uses the connection left open by the schema read; if that open failed, the
                // adapter tries to open the connection itself.
                comm.Fill(dataTable);
            }
            catch (SystemException ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                dataTable = null;
            }
            finally
            {
                // Closes the connection in every case, including when it was opened for the schema
                // read above.
                connection.Close();
                comm.Dispose();
            }

            return dataTable;
        }

        #endregion
    }
}
