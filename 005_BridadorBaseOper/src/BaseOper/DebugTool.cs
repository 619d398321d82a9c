/*
 * Forwards timestamped debug messages to BaseServerDebug.yDebugStrTime; the other shown classes
 * call this to log their failures.
 */
using Bridador.ServerDebugOper;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 调试工具
    /// </summary>
    public partial class DebugTool
    {
        /// <summary>
        /// 输出带时间的调试信息
        /// </summary>
        public static void yDebugStrTime(string strMsg)
        {
            BaseServerDebug.yDebugStrTime(strMsg);
        }
    }
}
