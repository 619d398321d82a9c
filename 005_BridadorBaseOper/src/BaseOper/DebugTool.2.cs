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
    }
}
