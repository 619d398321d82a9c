// Stand-in for Windows' OLE DB providers (Jet 4.0 / ACE 12.0) on workbooks: an .xlsx (through ClosedXML)
// is read into an SQLite database in memory, each sheet a table [Name$] over its used range; with HDR=Yes
// (the default) the first row names the columns, else they are F1, F2, ...; a column whose cells are all
// numbers, dates or yes/no takes that type, any other column is text. Jet 4.0 reads no .xlsx, as on Windows.
// A cell range named in a statement ([Name$C6:AV6]) becomes a table of its own when the statement first names it.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace System.Data.OleDb
{
    internal static class Workbook
    {
        /// <summary>
        /// 各工作簿连接的文件与首行是否为列名
        /// </summary>
        private static readonly ConditionalWeakTable<SQLiteConnection, Tuple<string, bool>> s_books = new ConditionalWeakTable<SQLiteConnection, Tuple<string, bool>>();

        public static SQLiteConnection Load(string strPath, bool bJet, string strExtProps)
        {
            string strExt = Path.GetExtension(strPath).ToLowerInvariant();
            if (strExt != ".xlsx" && strExt != ".xlsm")
            {
                throw new OleDbException(string.Format("the OLE DB stand-in reads .xlsx workbooks only: '{0}'", strPath));
            }
            if (bJet)
            {
                throw new OleDbException("External table is not in the expected format.");
            }
            bool bHeader = !strExtProps.Split(';').Any(s => s.Replace(" ", "").Equals("HDR=No", StringComparison.OrdinalIgnoreCase));
            SQLiteConnection conn = new SQLiteConnection("Data Source=:memory:");
            conn.Open();
            try
            {
                using (FileStream stream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (XLWorkbook book = new XLWorkbook(stream))
                using (SQLiteTransaction trans = conn.BeginTransaction())
                {
                    foreach (IXLWorksheet sheet in book.Worksheets)
                    {
                        AddSheet(conn, sheet, bHeader);
                    }
                    trans.Commit();
                }
                s_books.Add(conn, Tuple.Create(strPath, bHeader));
            }
            catch
            {
                conn.Dispose();
                throw;
            }
            return conn;
        }

        private static string Quote(string strName)
        {
            return "\"" + strName.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 语句中的单元格区域[表名$左上:右下]尚未成表的，由工作簿读成表
        /// </summary>
        public static void AddRanges(SQLiteConnection conn, string strSql)
        {
            Tuple<string, bool> book;
            if (!s_books.TryGetValue(conn, out book))
            {
                return;
            }
            foreach (Match m in Regex.Matches(strSql, @"\[([^\]]+)\$([A-Za-z]+[0-9]+:[A-Za-z]+[0-9]+)\]"))
            {
                using (SQLiteCommand cmd = new SQLiteCommand("select count(*) from sqlite_master where name = ?", conn))
                {
                    cmd.Parameters.AddWithValue("name", m.Groups[1].Value + "$" + m.Groups[2].Value);
                    if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                    {
                        continue;
                    }
                }
                using (FileStream stream = new FileStream(book.Item1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (XLWorkbook wb = new XLWorkbook(stream))
                {
                    IXLWorksheet sheet;
                    if (wb.TryGetWorksheet(m.Groups[1].Value, out sheet))
                    {
                        AddRange(conn, sheet.Range(m.Groups[2].Value), m.Groups[1].Value + "$" + m.Groups[2].Value, book.Item2);
                    }
                }
            }
        }

        private static void AddSheet(SQLiteConnection conn, IXLWorksheet sheet, bool bHeader)
        {
            AddRange(conn, sheet.RangeUsed(), sheet.Name + "$", bHeader);
        }

        private static void AddRange(SQLiteConnection conn, IXLRange range, string strTableName, bool bHeader)
        {
            int nCols = range == null ? 1 : range.ColumnCount();
            int nFirst = bHeader ? 2 : 1;
            int nRows = range == null ? 0 : range.RowCount();
            List<string> lstName = new List<string>();
            List<string> lstType = new List<string>();
            for (int c = 1; c <= nCols; c++)
            {
                string strName = bHeader && range != null ? range.Cell(1, c).GetFormattedString().Trim().Replace('.', '#') : "";
                if (strName == "" || lstName.Contains(strName, StringComparer.OrdinalIgnoreCase))
                {
                    strName = (strName == "" ? "F" : strName) + c;
                }
                lstName.Add(strName);
                List<XLCellValue> lstValue = new List<XLCellValue>();
                for (int r = nFirst; r <= nRows; r++)
                {
                    XLCellValue value = range.Cell(r, c).Value;
                    if (!value.IsBlank)
                    {
                        lstValue.Add(value);
                    }
                }
                string strType = "TEXT";
                if (lstValue.Count > 0 && lstValue.All(v => v.IsNumber))
                {
                    strType = "DOUBLE";
                }
                else if (lstValue.Count > 0 && lstValue.All(v => v.IsDateTime))
                {
                    strType = "DATETIME";
                }
                else if (lstValue.Count > 0 && lstValue.All(v => v.IsBoolean))
                {
                    strType = "BIT";
                }
                lstType.Add(strType);
            }
            string strTable = Quote(strTableName);
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("create table {0} ({1})", strTable,
                string.Join(", ", lstName.Select((s, i) => Quote(s) + " " + lstType[i]))), conn))
            {
                cmd.ExecuteNonQuery();
            }
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("insert into {0} values ({1})", strTable,
                string.Join(", ", lstName.Select(s => "?"))), conn))
            {
                for (int c = 0; c < nCols; c++)
                {
                    cmd.Parameters.Add(new SQLiteParameter());
                }
                for (int r = nFirst; r <= nRows; r++)
                {
                    for (int c = 1; c <= nCols; c++)
                    {
                        IXLCell cell = range.Cell(r, c);
                        XLCellValue value = cell.Value;
                        object objValue = DBNull.Value;
                        if (!value.IsBlank)
                        {
                            switch (lstType[c - 1])
                            {
                                case "DOUBLE": objValue = value.GetNumber(); break;
                                case "DATETIME": objValue = value.GetDateTime(); break;
                                case "BIT": objValue = value.GetBoolean(); break;
                                default: objValue = value.IsNumber ? value.GetNumber().ToString(CultureInfo.InvariantCulture) : cell.GetFormattedString(); break;
                            }
                        }
                        cmd.Parameters[c - 1].Value = objValue;
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
