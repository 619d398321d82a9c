/*
 * Exchanges data between CAD files and databases, and copies tables between databases. The CAD
 * conversions in ConvTool have no AutoCAD to run in, so they always throw NotSupportedException.
 * DbConv first reads the whole source table into memory through one connection and closes it. It
 * then opens the target, creates the target table from the source columns if the table is missing,
 * and inserts every row, using only the columns both tables share, inside a single transaction.
 * The private Open helper picks OLE DB or SQLite separately for each connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Linq;
using Bridador.BaseOper;

namespace Bridador.AutoCadOutProcess
{
    /// <summary>
    /// 与AutoCAD交换数据。转换要由运行中的AutoCAD完成，这里没有AutoCAD，各转换抛出NotSupportedException
    /// (调用方把异常作为"加载CAD插件失败"处理)
    /// </summary>
    public class ConvTool
    {
        private const string strNoCad = "没有可用的AutoCAD，无法进行CAD数据转换";

        /// <summary>CAD文件strCadFile转入库strDbUrl</summary>
        public void AutoCadToCls(string strDbUrl, string strCadFile, string strReserve)
        {
            // Always throws, so nothing is written to strDbUrl and the arguments are never looked
            // at.
            throw new NotSupportedException(strNoCad);
        }

        /// <summary>各要素类(URL以;分隔)转出为CAD文件</summary>
        public void SfclsToAutoCad(string strUrls, string strCadFile, bool bOverWrite, bool bShowCad)
        {
            throw new NotSupportedException(strNoCad);
        }

        /// <summary>关闭AutoCAD(没有打开的AutoCAD时无事可做)</summary>
        public void CloseAutoCad()
        {
        }
    }

    /// <summary>
    /// 库间复制表。连接串含Provider=时为OLE DB，否则为SQLite
    /// </summary>
    public static class DbConv
    {
        /// <summary>
        /// 把源库表strSrcTbl的全部行追加到目标库表strDesTbl(目标表没有时按源表的列建表)，
        /// 只复制两表同名的列；返回复制的行数，出错返回-1
        /// </summary>
        public static int ConvTableDataBase(string strSrcConn, string strSrcTbl, string strDesConn, string strDesTbl)
        {
            // Any exception while reading, creating or inserting is logged and becomes -1, while
            // an empty source table returns 0, so callers can tell "nothing to copy" from
            // "failed".
            try
            {
                // The whole source table is buffered before the target is opened, so the source
                // connection is already closed when the writes start.
                DataTable dtSrc = new DataTable();
                using (DbConnection conn = Open(strSrcConn))
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select * from " + strSrcTbl;
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        dtSrc.Load(reader);
                    }
                }
                using (DbConnection conn = Open(strDesConn))
                {
                    // A null list means the probe query threw, and that is taken to mean the
                    // target table does not exist.
                    List<string> lstDesCol = GetColumns(conn, strDesTbl);
                    if (lstDesCol == null)
                    {
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            // Column types are reduced to three. Strings become TEXT, double,
                            // float and decimal become DOUBLE, and every other type becomes
                            // INTEGER. For example, source columns Name (string) and Area (double)
                            // give "create table T ([Name] TEXT, [Area] DOUBLE)".
                            cmd.CommandText = string.Format("create table {0} ({1})", strDesTbl,
                                string.Join(", ", dtSrc.Columns.Cast<DataColumn>().Select(c => "[" + c.ColumnName + "] " + (c.DataType == typeof(string) ? "TEXT" : (c.DataType == typeof(double) || c.DataType == typeof(float) || c.DataType == typeof(decimal) ? "DOUBLE" : "INTEGER")))));
                            cmd.ExecuteNonQuery();
                        }
                        // A freshly created target has exactly the source columns, so every source
                        // column is copied.
                        lstDesCol = dtSrc.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                    }
                    // Keeps the source columns whose names also appear in the target, ignoring
                    // case, in source order. That order is what lets parameter i line up with
                    // lstCol[i] below.
                    List<DataColumn> lstCol = dtSrc.Columns.Cast<DataColumn>().Where(c => lstDesCol.Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase)).ToList();
                    int nCount = 0;
                    // All inserts share one transaction on the target connection. If any insert
                    // throws, the transaction is disposed without Commit and the method returns -1
                    // instead of a partial count.
                    using (DbTransaction trans = conn.BeginTransaction())
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        // The ? placeholders are positional, so the parameters are matched by
                        // order and not by name; they are added in lstCol order for that reason.
                        cmd.CommandText = string.Format("insert into {0} ({1}) values ({2})", strDesTbl,
                            string.Join(",", lstCol.Select(c => "[" + c.ColumnName + "]")), string.Join(",", lstCol.Select(c => "?")));
                        // One unnamed parameter is created per copied column; the same parameters
                        // are reused for every row, with only their values changing.
                        foreach (DataColumn col in lstCol)
                        {
                            DbParameter par = cmd.CreateParameter();
                            cmd.Parameters.Add(par);
                        }
                        foreach (DataRow row in dtSrc.Rows)
                        {
                            for (int i = 0; i < lstCol.Count; i++)
                            {
                                cmd.Parameters[i].Value = row[lstCol[i]];
                            }
                            // The affected-row counts are summed, so the result counts inserted
                            // rows, normally one per source row.
                            nCount += cmd.ExecuteNonQuery();
                        }
                        trans.Commit();
                    }
                    return nCount;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("复制表{0}到{1}失败：{2}", strSrcTbl, strDesTbl, ex.Message));
                return -1;
            }
        }

        private static DbConnection Open(string strConn)
        {
            // A connection string that contains "Provider=" in any case is opened with OLE DB, and
            // any other string with SQLite. The connection is returned already open, and the
            // caller disposes it.
            DbConnection conn = strConn.IndexOf("Provider=", StringComparison.OrdinalIgnoreCase) >= 0
                ? (DbConnection)new OleDbConnection(strConn) : new SQLiteConnection(strConn);
            conn.Open();
            return conn;
        }

        /// <summary>表的列名，表不存在时为null</summary>
        private static List<string> GetColumns(DbConnection conn, string strTbl)
        {
            try
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // "where 1=0" returns no rows but still exposes the column schema, so the
                    // names are read without fetching any data.
                    cmd.CommandText = "select * from " + strTbl + " where 1=0";
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        return Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                    }
                }
            }
            catch (DbException)
            {
                // Any DbException, not only one for a missing table, yields null, and the caller
                // then tries to create the table.
                return null;
            }
        }
    }
}
