/*
 * Forwards plug-in UI debug messages unchanged to the base library's DebugTool.
 */
namespace Bridador.PlugInUI
{
    /// <summary>
    /// 插件界面的调试输出(转到基础库的调试工具)
    /// </summary>
    public class DebugTool
    {
        public static void yDebugStr(string strMsg)
        {
            Bridador.BaseOper.DebugTool.yDebugStr(strMsg);
        }
    }
}
