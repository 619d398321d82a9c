using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GISControl;
using MapGIS.PluginEngine;

namespace Bridador.Start
{
    /// <summary>
    /// Bridador的启动程序：Bridador.exe [-w 工作空间] [功能名]。没有给出工作空间时打开样例工作空间；给出功能名时直接打开或运行该功能
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            StartContext context = new StartContext();
            string strJob = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-w" && i + 1 < args.Length)
                {
                    context.Workspace = Path.GetFullPath(args[++i]);
                }
                else
                {
                    strJob = args[i];
                }
            }
            Application.EnableVisualStyles();
            OpenHost(context);
            if (string.IsNullOrEmpty(strJob))
            {
                Application.Run(new MainForm(context));
                return 0;
            }
            StartJob job = JobList.GetAll().FirstOrDefault(j => j.Name == strJob);
            if (job == null)
            {
                Console.Error.WriteLine("没有这项功能：" + strJob);
                return 2;
            }
            object objResult = job.Run(context);
            Form frm = objResult as Form;
            if (frm != null)
            {
                Application.Run(frm);
            }
            else
            {
                Console.WriteLine(objResult);
            }
            return 0;
        }

        /// <summary>
        /// 做宿主桌面的事：建宿主应用与地图控件，打开工作空间（未给出时用样例工作空间），设为当前应用
        /// </summary>
        public static void OpenHost(StartContext context)
        {
            context.ConfigPath = BaseOperate.GetFrameConfigPath();
            context.App = new HostApplication(new MapControl { Dock = DockStyle.Fill });
            if (string.IsNullOrEmpty(context.Workspace))
            {
                context.Workspace = SampleWorkspace.Ensure();
            }
            context.App.OpenWorkSpace(context.Workspace);
            BaseGlobalOper.bridadorSetCurApplication(context.App);
        }
    }
}
