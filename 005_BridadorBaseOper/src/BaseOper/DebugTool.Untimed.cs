/*
 * Adds untimed debug output to DebugTool, forwarding to BaseServerDebug.yDebugStr.
 */
using Bridador.ServerDebugOper;

namespace Bridador.BaseOper
{
    public partial class DebugTool
    {
        /// <summary>
        /// 输出调试信息
        /// </summary>
        public static void yDebugStr(string strMsg)
        {
            BaseServerDebug.yDebugStr(strMsg);
        }

        /// <summary>
        /// 输出调试信息：有参数时按格式串填入
        /// </summary>
        public static void yDebugStr(string strFormat, params object[] args)
        {
            // With no arguments the text is passed through unformatted, so literal braces in a
            // plain message do not make string.Format throw.
            yDebugStr(args == null || args.Length == 0 ? strFormat : string.Format(strFormat, args));
        }
    }
}
