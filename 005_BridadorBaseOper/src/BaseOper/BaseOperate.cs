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
                strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
            }
            return strPath.TrimEnd('\\', '/');
        }
    }
}
