/*
 * Writes one message to the timestamped debug trace and to the system operation log, under the
 * category 日志 with an empty second field.
 */
using Bridador.BaseOper;

namespace Bridador.BaseFormMsg
{
    /// <summary>
    /// 日志信息的输出
    /// </summary>
    public class LogFormMsg
    {
        /// <summary>
        /// 输出一条日志（写到调试跟踪与系统操作日志）
        /// </summary>
        public static void OutputLog(string strMsg)
        {
            DebugTool.yDebugStrTime(strMsg);
            BridadorLog.AppendLog("日志", "", strMsg);
        }
    }
}
