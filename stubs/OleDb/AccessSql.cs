// Stand-in for Windows' OLE DB providers (Jet 4.0 / ACE 12.0): the Access SQL that the parts send, made
// readable for SQLite as far as they need it (a column typed AUTOINCREMENT becomes SQLite's). Parameter markers (? and @name) become SQLite's positional ?,
// keeping their order; Access's functions that SQLite lacks are bound on each connection.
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
                else if (IsWord(strSql, i, "autoincrement") && !sb.ToString().TrimEnd().EndsWith("key", StringComparison.OrdinalIgnoreCase))
                {
                    // 列类型AUTOINCREMENT（自动编号）
                    sb.Append("integer primary key autoincrement");
                    i += "autoincrement".Length - 1;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // Access的 DELETE * FROM 表：SQLite不写*
            return Regex.Replace(sb.ToString(), @"^\s*delete\s+\*\s*from\b", "delete from", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// strSql在nPos处是否为整词strWord（不分大小写）
        /// </summary>
        private static bool IsWord(string strSql, int nPos, string strWord)
        {
            int nEnd = nPos + strWord.Length;
            return string.Compare(strSql, nPos, strWord, 0, strWord.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (nPos == 0 || !char.IsLetterOrDigit(strSql[nPos - 1]) && strSql[nPos - 1] != '_')
                && (nEnd >= strSql.Length || !char.IsLetterOrDigit(strSql[nEnd]) && strSql[nEnd] != '_');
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
