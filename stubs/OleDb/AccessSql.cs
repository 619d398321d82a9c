// Stand-in for Windows' OLE DB providers (Jet 4.0 / ACE 12.0): the Access SQL that the parts send, made
// readable for SQLite as far as they need it. Parameter markers (? and @name) become SQLite's positional ?,
// keeping their order; Access's counter columns become SQLite's autoincrement keys and its text types text columns; Access's functions that
// SQLite lacks are bound on each connection.
using System;
using System.Data.SQLite;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal static class AccessSql
    {
        /// <summary>
        /// 译Access语句：字符串与[名称]之外的参数标记改为?，DELETE * FROM 去掉*
        /// </summary>
        public static string Translate(string strSql)
        {
            StringBuilder sb = new StringBuilder(strSql.Length);
            for (int i = 0; i < strSql.Length; i++)
            {
                char c = strSql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    char cEnd = c == '[' ? ']' : c;
                    int nEnd = strSql.IndexOf(cEnd, i + 1);
                    nEnd = nEnd < 0 ? strSql.Length - 1 : nEnd;
                    sb.Append(strSql, i, nEnd - i + 1);
                    i = nEnd;
                }
                else if (c == '@' && i + 1 < strSql.Length && (char.IsLetterOrDigit(strSql[i + 1]) || strSql[i + 1] == '_'))
                {
                    while (i + 1 < strSql.Length && (char.IsLetterOrDigit(strSql[i + 1]) || strSql[i + 1] == '_'))
                    {
                        i++;
                    }
                    sb.Append('?');
                }
                else
                {
                    sb.Append(c);
                }
            }
            string strRtn = sb.ToString();
            // 建表、改表时Access的自动编号类型COUNTER/AUTOINCREMENT为SQLite的自增主键；Jet的文本类型STRING、ALPHANUMERIC、MEMO、NOTE
            // 为text（SQLite按类型名定亲和性，这几个名称中没有CHAR/TEXT，会成数值亲和，代码丢了前导0）
            if (Regex.IsMatch(strRtn, @"^\s*(create|alter)\s+table\b", RegexOptions.IgnoreCase))
            {
                strRtn = Regex.Replace(strRtn, @"\b(counter|(?<!\bkey\s+)autoincrement)\b(\s+primary\s+key\b)?", "integer primary key autoincrement", RegexOptions.IgnoreCase);
                strRtn = Regex.Replace(strRtn, @"\b(string|alphanumeric|memo|note)\b(?=\s*(\(\s*\d+\s*\))?\s*([,)]|$|not\b|null\b|default\b|primary\b|unique\b))", "text", RegexOptions.IgnoreCase);
            }
            // Access的 DELETE * FROM 表：SQLite不写*
            return Regex.Replace(strRtn, @"^\s*delete\s+\*\s*from\b", "delete from", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 连接上补Access的函数
        /// </summary>
        public static void BindFunctions(SQLiteConnection conn)
        {
            conn.BindFunction(new SQLiteFunctionAttribute("len", 1, FunctionType.Scalar), new Len());
        }

        /// <summary>
        /// Len(字符串)：字符数
        /// </summary>
        private class Len : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] == null || args[0] is DBNull ? (object)DBNull.Value : args[0].ToString().Length;
            }
        }
    }
}
