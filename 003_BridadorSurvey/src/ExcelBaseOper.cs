/*
 * Reads one worksheet of an .xls or .xlsx file into a DataTable through the ACE OLE DB provider,
 * then optionally narrows the rows with a DataTable filter expression. Every failure path returns
 * null: a missing file, another extension, a workbook with no sheets, or any exception while
 * opening or reading, which is also logged.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Excel 文件读取(经 OLE DB 的 Excel 驱动)
    /// </summary>
    public class ExcelBaseOper
    {
        /// <summary>
        /// 读 Excel 的一张表为 DataTable
        /// </summary>
        /// <param name="strPath">.xls 或 .xlsx 文件</param>
        /// <param name="strSheetName">表名，为空时取第一张表</param>
        /// <param name="bFirstRowHeader">首行是否为列名</param>
        /// <param name="strFilter">行筛选条件(DataTable 表达式，如 "1=1")，为空时不筛选</param>
        /// <returns>失败为 null</returns>
        public static DataTable FileToDataTable(string strPath, string strSheetName, bool bFirstRowHeader, string strFilter)
        {
            if (string.IsNullOrWhiteSpace(strPath) || !File.Exists(strPath))
            {
                return null;
            }
            // ToLower makes the extension check case-insensitive, so "A.XLSX" is accepted.
            string strExt = Path.GetExtension(strPath).ToLower();
            if (strExt != ".xls" && strExt != ".xlsx")
            {
                return null;
            }
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = "Microsoft.ACE.OLEDB.12.0";
            builder.DataSource = strPath;
            // Excel 8.0 selects the old binary format and Excel 12.0 the xlsx format. HDR decides
            // whether row one becomes the column names, and IMEX=1 makes the driver read
            // mixed-type columns as text.
            builder["Extended Properties"] = string.Format("{0};HDR={1};IMEX=1", strExt == ".xls" ? "Excel 8.0" : "Excel 12.0", bFirstRowHeader ? "Yes" : "No");
            DataTable dt = new DataTable();
            try
            {
                using (OleDbConnection conn = new OleDbConnection(builder.ConnectionString))
                {
                    conn.Open();
                    // Trailing $ signs are stripped and one is put back, so "Sheet1" and "Sheet1$"
                    // both become "Sheet1$", the sheet-table name the driver expects.
                    string strTable = string.IsNullOrWhiteSpace(strSheetName) ? null : strSheetName.Trim().TrimEnd('$') + "$";
                    if (strTable == null)
                    {
                        // The fourth restriction limits the schema rows to TABLE entries, and the
                        // first row's TABLE_NAME is used as the default sheet.
                        DataTable dtSheet = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                        if (dtSheet == null || dtSheet.Rows.Count == 0)
                        {
                            return null;
                        }
                        strTable = dtSheet.Rows[0]["TABLE_NAME"].ToString();
                    }
                    // Doubling ] escapes it inside the bracketed identifier, so a sheet named a]b
                    // is queried as [a]]b$].
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter(string.Format("select * from [{0}]", strTable.Replace("]", "]]")), conn))
                    {
                        adapter.Fill(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(string.Format("读取Excel失败：{0} {1}", strPath, ex.Message));
                return null;
            }
            if (string.IsNullOrWhiteSpace(strFilter))
            {
                return dt;
            }
            // ToTable copies only the rows that match the filter into a new table; an expression
            // such as "1=1" keeps every row.
            DataView view = new DataView(dt) { RowFilter = strFilter };
            return view.ToTable();
        }
    }
}
