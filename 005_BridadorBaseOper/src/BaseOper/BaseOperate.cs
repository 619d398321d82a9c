/*
 * Finds the framework config folder: first the BRIDADOR_CONFIG environment variable, then the
 * FrameConfigPath app setting, then a Config folder under the program base directory. The result
 * never ends in a slash or backslash, so callers can append a backslash and a name.
 */
using System;
using System.Configuration;
using System.IO;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 框架的路径与配置
    /// </summary>
    public partial class BaseOperate
    {
        /// <summary>
        /// 框架配置文件夹：环境变量 BRIDADOR_CONFIG，或程序配置 FrameConfigPath，否则为程序目录下的 Config
        /// </summary>
        public static string GetFrameConfigPath()
        {
            string strPath = Environment.GetEnvironmentVariable("BRIDADOR_CONFIG");
            if (string.IsNullOrEmpty(strPath))
            {
                strPath = ConfigurationManager.AppSettings["FrameConfigPath"];
            }
            if (string.IsNullOrEmpty(strPath))
            {
                // 程序的路径按 Windows 的习惯以反斜杠连接（调用方按最后一个反斜杠截取模块目录）
                strPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + "\\Config";
            }
            return strPath.TrimEnd('\\', '/');
        }
    }
}
