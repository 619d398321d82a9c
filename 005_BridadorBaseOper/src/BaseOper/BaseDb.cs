/*
 * Builds the system database connection string from the frame's SysSet.ini and decodes UTF-8
 * Base64 text. The ini lookup prefers an explicit 连接 entry in section 系统库. Otherwise it turns the
 * 数据库 file path into an OLE DB ACE connection string.
 */
using System;
using System.IO;
using System.Text;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 系统库连接与编码
    /// </summary>
    public class BaseDb
    {
        /// <summary>
        /// 框架SysSet.ini中配置的系统库连接字符串
        /// </summary>
        public static string acGetSysDBConnectString()
        {
            return acGetSysDBConnectString(Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini"));
        }

        /// <summary>
        /// SysSet.ini中[系统库]的连接字符串：有“连接”时直接用，否则“数据库”是SQLite文件（相对路径相对ini所在文件夹），
        /// 同业务库以Access的OLE DB连接串给出
        /// </summary>
        public static string acGetSysDBConnectString(string strIniPath)
        {
            StringBuilder sb = new StringBuilder(1024);
            BaseOperate.GetPrivateProfileString("系统库", "连接", "", sb, 1024, strIniPath);
            // A non-empty 连接 value is returned as it stands, so it can be any string that
            // CreateConnection accepts, OLE DB or SQLite.
            if (sb.Length > 0)
            {
                return sb.ToString();
            }
            // Reusing sb works because GetPrivateProfileString clears it before appending.
            BaseOperate.GetPrivateProfileString("系统库", "数据库", "", sb, 1024, strIniPath);
            if (sb.Length == 0)
            {
                return "";
            }
            string strDb = sb.ToString();
            if (!Path.IsPathRooted(strDb))
            {
                // A relative path is resolved against the ini's own folder: an ini in folder D
                // with 数据库=data\sys.mdb gives D\data\sys.mdb.
                strDb = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(strIniPath)), strDb);
            }
            return string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}", strDb);
        }

        /// <summary>
        /// Base64解码（UTF-8），不是合法Base64时原样返回
        /// </summary>
        public static string DecodeBase64(string strCode)
        {
            if (string.IsNullOrEmpty(strCode))
            {
                return strCode;
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(strCode));
            }
            catch (FormatException)
            {
                // Text that is not valid Base64 comes back unchanged. Valid Base64 whose bytes are
                // not valid UTF-8 still decodes, using replacement characters.
                return strCode;
            }
        }
    }
}
