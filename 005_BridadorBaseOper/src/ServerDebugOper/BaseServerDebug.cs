/*
 * Sends debug messages to the Trace listeners. When the BRIDADOR_DEBUGLOG environment variable
 * names a file, the message is also appended there. The timed variant adds a millisecond timestamp
 * before forwarding.
 */
using System;
using System.IO;

namespace Bridador.ServerDebugOper
{
    /// <summary>
    /// 调试跟踪：把调试信息写到跟踪输出和调试日志文件（BRIDADOR_DEBUGLOG 指定的文件，未设置时不写文件）
    /// </summary>
    public class BaseServerDebug
    {
        private static readonly object m_lock = new object();

        /// <summary>
        /// 输出调试信息
        /// </summary>
        public static void yDebugStr(string strMsg)
        {
            System.Diagnostics.Trace.WriteLine(strMsg);
            // The variable is read on every call, so setting or clearing it takes effect
            // immediately.
            string strFile = Environment.GetEnvironmentVariable("BRIDADOR_DEBUGLOG");
            if (string.IsNullOrEmpty(strFile))
            {
                return;
            }
            // The static lock serializes file appends from all threads of this process.
            lock (m_lock)
            {
                File.AppendAllText(strFile, strMsg + Environment.NewLine);
            }
        }

        /// <summary>
        /// 输出带时间的调试信息
        /// </summary>
        public static void yDebugStrTime(string strMsg)
        {
            yDebugStr(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strMsg);
        }
    }
}
