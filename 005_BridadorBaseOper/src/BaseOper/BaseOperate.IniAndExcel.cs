/*
 * Provides the framework's path aliases, managed ini reading and writing with the same signatures
 * as the Win32 profile calls, and export of a DataTable as an Excel XML spreadsheet. Each read
 * scans the whole file, matching section and key names case-insensitively. Each write rewrites the
 * whole file in the system default encoding. The export writes a header row of column names, then
 * one row per record, with numeric values typed as Number. Write and export failures are logged to
 * the debug trace and reported through the return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 框架的路径、ini文件读写与表格导出
    /// </summary>
    public partial class BaseOperate
    {
        /// <summary>
        /// 主配置文件夹（与框架配置文件夹相同）
        /// </summary>
        public static string GetMainConfigPath()
        {
            // Both path helpers resolve to GetFrameConfigPath, so the main config folder and the
            // ini folder are always the same place.
            return GetFrameConfigPath();
        }

        /// <summary>
        /// 框架ini文件（SysSet.ini、Flag.ini等）所在的文件夹
        /// </summary>
        public static string GetFrameIniPath()
        {
            return GetFrameConfigPath();
        }

        #region ini文件

        /// <summary>
        /// 读ini文件中节strSection下键strKey的值，没有时取strDefault；返回写入retVal的字符数
        /// </summary>
        public static int GetPrivateProfileString(string strSection, string strKey, string strDefault, StringBuilder retVal, int nSize, string strFilePath)
        {
            // A missing file, section or key makes ReadIniValue return null, so strDefault
            // applies, and a null default becomes an empty string.
            string strValue = ReadIniValue(strSection, strKey, strFilePath) ?? strDefault ?? "";
            // As in the Win32 call, the value is cut to nSize-1 characters to leave room for a
            // terminator. With nSize 1024, a 2000-character value keeps 1023 characters. An nSize
            // of 0 or less means no truncation.
            if (nSize > 0 && strValue.Length > nSize - 1)
            {
                strValue = strValue.Substring(0, nSize - 1);
            }
            // retVal is cleared first, so one StringBuilder can be reused across calls.
            retVal.Clear();
            retVal.Append(strValue);
            return strValue.Length;
        }

        /// <summary>
        /// 写ini文件中节strSection下键strKey的值（strValue为null时删除该键），成功返回1，失败返回0
        /// </summary>
        public static long WritePrivateProfileString(string strSection, string strKey, string strValue, string strFilePath)
        {
            try
            {
                // A missing file starts as an empty list, so writing to a new path creates a file
                // holding just this section and key.
                List<string> lstLines = File.Exists(strFilePath) ? File.ReadAllLines(strFilePath, Encoding.Default).ToList() : new List<string>();
                int nSection = -1;
                // By default the target section runs to the end of the file, unless another header
                // follows it.
                int nEnd = lstLines.Count;
                for (int i = 0; i < lstLines.Count; i++)
                {
                    string strLine = lstLines[i].Trim();
                    if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                    {
                        // Once the target section has been found, the next header ends it. Headers
                        // before it are only compared by name, so only the first matching section
                        // is edited.
                        if (nSection >= 0)
                        {
                            nEnd = i;
                            break;
                        }
                        if (string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase))
                        {
                            nSection = i;
                        }
                    }
                }
                if (nSection < 0)
                {
                    // Deleting a key from a section that does not exist writes nothing and still
                    // counts as success.
                    if (strValue == null)
                    {
                        return 1;
                    }
                    lstLines.Add("[" + strSection + "]");
                    lstLines.Add(strKey + "=" + strValue);
                }
                else
                {
                    int nKey = -1;
                    // Only lines inside the section are searched. A key is the trimmed text before
                    // the first '=', so a line that starts with '=' never matches.
                    for (int i = nSection + 1; i < nEnd; i++)
                    {
                        int nPos = lstLines[i].IndexOf('=');
                        if (nPos > 0 && string.Equals(lstLines[i].Substring(0, nPos).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                        {
                            nKey = i;
                            break;
                        }
                    }
                    if (strValue == null)
                    {
                        if (nKey >= 0)
                        {
                            lstLines.RemoveAt(nKey);
                        }
                    }
                    else if (nKey >= 0)
                    {
                        lstLines[nKey] = strKey + "=" + strValue;
                    }
                    else
                    {
                        int nInsert = nEnd;
                        // A new key goes after the section's last non-blank line, so blank
                        // separator lines stay before the next header. Example: for the lines [A],
                        // x=1, blank, [B], nEnd is 3 and drops to 2, so the key is inserted before
                        // the blank line.
                        while (nInsert > nSection + 1 && lstLines[nInsert - 1].Trim().Length == 0)
                        {
                            nInsert--;
                        }
                        lstLines.Insert(nInsert, strKey + "=" + strValue);
                    }
                }
                // The folder is created before writing, so a first write into a new config folder
                // works.
                string strDir = Path.GetDirectoryName(strFilePath);
                if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // Every untouched line, comments included, is written back as read, in the default
                // encoding.
                File.WriteAllLines(strFilePath, lstLines, Encoding.Default);
                return 1;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime("写ini失败:" + strFilePath + " " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns the trimmed text after the first '=' of the first matching key, or null when the
        /// file or key is missing. Unlike the writer, it keeps searching through repeated sections
        /// with the same name.
        /// </summary>
        private static string ReadIniValue(string strSection, string strKey, string strFilePath)
        {
            if (string.IsNullOrEmpty(strFilePath) || !File.Exists(strFilePath))
            {
                return null;
            }
            bool bInSection = false;
            foreach (string strRaw in File.ReadAllLines(strFilePath, Encoding.Default))
            {
                string strLine = strRaw.Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    bInSection = string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int nPos = strLine.IndexOf('=');
                // Lines with no '=', or starting with '=', are skipped.
                if (bInSection && nPos > 0 && string.Equals(strLine.Substring(0, nPos).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                {
                    return strLine.Substring(nPos + 1).Trim();
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 把表导出为Excel文件（XML电子表格，一个工作表，首行为列名）
        /// </summary>
        public static bool ExportToExcel(DataTable dt, string strSheetName, string strFilePath)
        {
            if (dt == null || string.IsNullOrEmpty(strFilePath))
            {
                return false;
            }
            // ss is the SpreadsheetML namespace, and every element and ss: attribute is written in
            // it.
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
                using (XmlWriter w = XmlWriter.Create(strFilePath, settings))
                {
                    // This processing instruction lets Excel recognise the XML file as a workbook.
                    w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                    w.WriteStartElement("Workbook", ss);
                    w.WriteAttributeString("xmlns", "ss", null, ss);
                    w.WriteStartElement("Worksheet", ss);
                    w.WriteAttributeString("Name", ss, string.IsNullOrEmpty(strSheetName) ? "Sheet1" : strSheetName);
                    w.WriteStartElement("Table", ss);
                    w.WriteStartElement("Row", ss);
                    foreach (DataColumn col in dt.Columns)
                    {
                        WriteCell(w, ss, "String", col.ColumnName);
                    }
                    w.WriteEndElement();
                    foreach (DataRow row in dt.Rows)
                    {
                        w.WriteStartElement("Row", ss);
                        foreach (DataColumn col in dt.Columns)
                        {
                            object obj = row[col];
                            // Only these CLR numeric types become Number cells; dates, booleans,
                            // bytes and text go out as String, and DBNull becomes empty text. The
                            // invariant culture keeps '.' as the decimal separator, so 3.5 is
                            // written as 3.5.
                            bool bNum = obj is double || obj is float || obj is decimal || obj is int || obj is long || obj is short;
                            WriteCell(w, ss, bNum ? "Number" : "String", Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        w.WriteEndElement();
                    }
                    // These three calls close Table, Worksheet and Workbook, in that order.
                    w.WriteEndElement();
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any I/O or XML error is logged and reported as false.
                DebugTool.yDebugStrTime("导出Excel失败:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes one Cell holding a Data element with the ss:Type attribute; a null value gives
        /// empty cell text.
        /// </summary>
        private static void WriteCell(XmlWriter w, string ss, string strType, string strValue)
        {
            w.WriteStartElement("Cell", ss);
            w.WriteStartElement("Data", ss);
            w.WriteAttributeString("Type", ss, strType);
            w.WriteString(strValue ?? "");
            w.WriteEndElement();
            w.WriteEndElement();
        }
    }
}
