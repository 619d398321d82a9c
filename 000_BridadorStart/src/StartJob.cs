/*
 * Defines a job entry, the context shared by every job's Run, and the builder of the full job
 * list. GetAll first loads the plugin assembly and, on Unix, the native libraries. It then asks
 * each part's job class to append its entries, so the list order follows those calls. Because both
 * MainForm and the lookup by name call GetAll, plugin loading runs every time the list is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Bridador.BaseOper;
using MapGIS.PluginEngine;

namespace Bridador.Start
{
    /// <summary>
    /// 启动程序列出的一项功能：所属部分、名称和运行它的方法。运行结果是要打开的窗体，或要显示的文字
    /// </summary>
    public class StartJob
    {
        public string Part;
        public string Name;
        /// <summary>
        /// A Form result is opened; any other result is shown as text. In MainForm, null shows as
        /// empty text, because Convert.ToString returns an empty string for null.
        /// </summary>
        public Func<StartContext, object> Run;
        /// <summary>
        /// 试运行时启动程序如用户回答功能打开的窗口（在窗口模态打开前安排）；没有时窗口打开后即关闭
        /// </summary>
        public Action<StartContext> TryAnswer;

        public StartJob(string strPart, string strName, Func<StartContext, object> run)
        {
            Part = strPart;
            Name = strName;
            Run = run;
        }

        /// <summary>
        /// This is the text the ListBox shows for each job.
        /// </summary>
        public override string ToString()
        {
            return Part + "  " + Name;
        }
    }

    /// <summary>
    /// 功能运行时可用的环境：宿主应用（地图控件、当前地图）、工作空间与配置文件夹
    /// </summary>
    public class StartContext
    {
        public string Workspace;
        public string ConfigPath;
        public HostApplication App;
    }

    /// <summary>
    /// 各部分的功能列表
    /// </summary>
    public static class JobList
    {
        public static List<StartJob> GetAll()
        {
            // Plugins are loaded before any part adds its jobs.
            LoadPlugins();
            List<StartJob> lstJobs = new List<StartJob>();
            StatJobs.Add(lstJobs);
            SurveyJobs.Add(lstJobs, "Bridador.Survey", "调查");
            SurveyOperJobs.Add(lstJobs);
            SurveyAlterJobs.Add(lstJobs);
            return lstJobs;
        }

        /// <summary>
        /// 如宿主加载插件：按变更插件自己的路径写法（配置文件夹所在的文件夹加“\文件名”）加载它，
        /// 插件再按同一路径取其引擎、交互工具与变更操作的类时得到的是同一个程序集
        /// </summary>
        public static void LoadPlugins()
        {
            string strConfig = BaseOperate.GetMainConfigPath();
            // Everything up to the last backslash of the config path is kept. For "C:\app\config"
            // the result is "C:\app\Bridador.SurveyAlter.dll". A path with no backslash makes
            // Substring throw.
            Assembly.LoadFile(strConfig.Substring(0, strConfig.LastIndexOf('\\')) + "\\Bridador.SurveyAlter.dll");
            // 插件的本机函数库在程序文件夹（如 Windows 先在程序文件夹找 DLL）：先按路径载入，插件按库名调用时即用它
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Windows 宿主函数的替身 libWinApi.so 也如此（Bridador.Survey.dll.config 把 kernel32 等映射到它）
                foreach (string strLib in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "libBase*.so").Concat(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "libWinApi.so")))
                {
                    // RTLD_NOW resolves all symbols when the library loads, and RTLD_GLOBAL makes
                    // them visible to libraries loaded later.
                    dlopen(strLib, RTLD_NOW | RTLD_GLOBAL);
                }
            }
        }

        private const int RTLD_NOW = 0x2;
        private const int RTLD_GLOBAL = 0x100;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string strFile, int nMode);
    }
}
