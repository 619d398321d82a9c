/*
 * Appends text lines to one log file, optionally putting a second-resolution timestamp in front of
 * each entry. The constructor creates the file's directory and can delete an existing log. Each
 * WriteLog call then opens the file, appends one line and closes it again.
 */
using System;
using System.IO;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 日志：把信息追加写到日志文件
    /// </summary>
    public class LogHelper
    {
        private readonly string m_strLogFile;
        private readonly bool m_bWithTime;
        private readonly object m_lock = new object();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="strLogFile">日志文件</param>
        /// <param name="bClear">是否清空已有日志</param>
        /// <param name="bWithTime">每条日志前是否加时间</param>
        public LogHelper(string strLogFile, bool bClear, bool bWithTime)
        {
            m_strLogFile = strLogFile;
            m_bWithTime = bWithTime;
            string strDir = Path.GetDirectoryName(strLogFile);
            // An empty directory means a bare file name relative to the current directory, so no
            // directory is created.
            if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
            // Clearing is done by deleting the file; the first WriteLog creates it again.
            if (bClear && File.Exists(strLogFile))
            {
                File.Delete(strLogFile);
            }
        }

        /// <summary>
        /// 写一条日志
        /// </summary>
        public void WriteLog(string strMsg)
        {
            if (m_bWithTime)
            {
                strMsg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strMsg;
            }
            // The lock belongs to this instance, so two LogHelper objects on the same file do not
            // serialize against each other.
            lock (m_lock)
            {
                File.AppendAllText(m_strLogFile, strMsg + Environment.NewLine);
            }
        }
    }
}
