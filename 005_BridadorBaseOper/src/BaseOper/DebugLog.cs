/*
 * Appends text lines to log files. DebugLog does the writing under one static lock, creating the
 * folder when needed and sending IO errors to the debug output instead of throwing. BridadorLog
 * builds a per-day file path under the program directory. It writes one tab-separated line of
 * operation, current user name, object and content.
 */
using System;
using System.IO;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 把日志追加写到指定文件
    /// </summary>
    public class DebugLog
    {
        /// <summary>
        /// One lock for the whole process keeps concurrent appends from interleaving; other
        /// processes writing the same file are not covered.
        /// </summary>
        private static readonly object m_lock = new object();

        /// <summary>
        /// 向文件strFullPath追加一行日志，bAddTime为真时行首加时间
        /// </summary>
        public static void AddLogByFullPath(string strMsg, string strFullPath, bool bAddTime = true)
        {
            // A null or empty path drops the message without any output.
            if (string.IsNullOrEmpty(strFullPath))
            {
                return;
            }
            if (bAddTime)
            {
                strMsg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strMsg;
            }
            try
            {
                lock (m_lock)
                {
                    string strDir = Path.GetDirectoryName(strFullPath);
                    if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
                    {
                        Directory.CreateDirectory(strDir);
                    }
                    File.AppendAllText(strFullPath, strMsg + Environment.NewLine);
                }
            }
            catch (IOException ex)
            {
                DebugTool.yDebugStrTime("写日志失败:" + ex.Message);
            }
        }
    }

    /// <summary>
    /// 系统操作日志：写到程序目录下Log文件夹中按日期命名的文件
    /// </summary>
    public class BridadorLog
    {
        /// <summary>
        /// 记一条操作日志（操作、对象、内容）
        /// </summary>
        public static void AppendLog(string strOper, string strObject, string strContent)
        {
            // GetCurTime(3) gives the yyyyMMdd form, so each calendar day gets its own file under
            // the Log folder.
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "BridadorLog" + GetCurTime(3) + ".log");
            DebugLog.AddLogByFullPath(string.Join("\t", strOper, Environment.UserName, strObject, strContent), strFile, true);
        }

        /// <summary>
        /// 当前时间的文本：0 日期与时间，1 日期，2 时间，3 yyyyMMdd，4 yyyyMMddHHmmss（可作文件名）
        /// </summary>
        public static string GetCurTime(int nType)
        {
            // Any type other than 1 to 4, including 0 and negative numbers, falls to the full
            // date-and-time default.
            switch (nType)
            {
                case 1: return DateTime.Now.ToString("yyyy-MM-dd");
                case 2: return DateTime.Now.ToString("HH:mm:ss");
                case 3: return DateTime.Now.ToString("yyyyMMdd");
                case 4: return DateTime.Now.ToString("yyyyMMddHHmmss");
                default: return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
    }
}
