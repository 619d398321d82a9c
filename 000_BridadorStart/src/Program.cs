/*
 * Parses the command line, prepares the host application and workspace with OpenHost, and then
 * either shows MainForm or runs one job found by name. A named job runs in one of two ways. Open
 * shows the job's forms modally in a chain and prints the final text, or falls back to MainForm
 * when the job left a map tool active. Try runs the job without a user, closing windows and
 * message boxes on a timer and reporting the outcome through the exit code. Answering and
 * Unattended are public static state that holds for the whole process during a try run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GISControl;
using MapGIS.PluginEngine;

namespace Bridador.Start
{
    /// <summary>
    /// Bridador的启动程序：Bridador.exe [-w 工作空间] [--try] [功能名或“部分:功能名”]。没有给出工作空间时打开样例工作空间；给出功能名时直接打开或运行该功能，--try 时打开后即关闭（无人值守的试运行）
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            StartContext context = new StartContext();
            string strJob = null;
            bool bTry = false;
            // Any argument other than -w and --try is taken as the job name, so with several names
            // the last one wins, and a -w with no following path is itself taken as a name.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-w" && i + 1 < args.Length)
                {
                    // GetFullPath resolves a relative path against the current directory before
                    // OpenHost opens the workspace and saves the map document beside it.
                    context.Workspace = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--try")
                {
                    bTry = true;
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
                // Exit codes are 0 for success, 2 for an unknown job name, and 1 when a try run
                // throws anything other than an authorisation refusal.
                Application.Run(new MainForm(context));
                return 0;
            }
            // 直接打开功能时主窗口不显示：地图控件仍如桌面的地图视图有其大小（界面按它定位）
            context.App.ActiveMapControl.Size = new System.Drawing.Size(800, 600);
            // 功能名可带部分：“部分:名称”
            StartJob job = JobList.GetAll().FirstOrDefault(j => j.Name == strJob || j.Part + ":" + j.Name == strJob);
            if (job == null)
            {
                Console.Error.WriteLine("没有这项功能：" + strJob);
                return 2;
            }
            return bTry ? Try(job, context) : Open(job, context);
        }

        /// <summary>
        /// 试运行时由功能自己回答的窗口标题：试运行不关闭这些窗口
        /// </summary>
        public static readonly HashSet<string> Answering = new HashSet<string>();

        /// <summary>
        /// 是否无人值守地试运行（--try）：只有这时启动程序才代用户回答功能的窗口与提示框；从主窗口或按名运行时由用户回答
        /// </summary>
        public static bool Unattended;

        private static int Open(StartJob job, StartContext context)
        {
            object objResult = job.Run(context);
            Form frm = objResult as Form;
            // A non-form result together with an active map tool means the job is waiting for
            // input on the map, so printing and exiting would end it unused.
            if (frm == null && context.App.ActiveMapControl.ActiveTool != null)
            {
                // 功能把地图工具装在了地图控件上：打开主窗口，在它的地图上使用工具；主窗口非模态，工具已打开的窗口（如双线宽度）仍可输入
                Application.Run(new MainForm(context, Convert.ToString(objResult)));
                return 0;
            }
            // Each form is shown modally, and only a form result from AfterOk keeps the loop
            // going. Text, or null, ends it.
            while (frm != null)
            {
                frm.ShowDialog();
                // 以确定关闭的窗口：做其调用者的下一步，其结果是窗体时再打开
                objResult = SurveyJobs.AfterOk(frm, context);
                frm = objResult as Form;
            }
            // Null, which is what AfterOk returns when there is no next step, prints nothing.
            if (objResult != null)
            {
                Console.WriteLine(objResult);
            }
            return 0;
        }

        /// <summary>
        /// 试运行（无人值守，如在 xvfb-run 下）：运行功能，打开的窗口显示后即关闭，弹出的模态提示框打印后关闭；
        /// 授权检查拒绝时打印其说明，功能出错时返回1
        /// </summary>
        private static int Try(StartJob job, StartContext context)
        {
            Unattended = true;
            // A Windows Forms timer ticks on the UI thread, so its handler runs only while a
            // message loop is pumping, for example inside ShowDialog or a modal message box opened
            // by the job. That is exactly when a modal window needs closing.
            Timer timer = new Timer { Interval = 2000 };
            timer.Tick += (s, e) =>
            {
                // 功能自己要答的提示框（如同用户的回答）留给它答
                foreach (Form frmModal in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !Answering.Contains(f.Text)).ToList())
                {
                    // 提示框的正文（Mono 的 MessageBox 窗体记在 msgbox_text 中）
                    System.Reflection.FieldInfo fldText = frmModal.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // When the private field is absent, the title alone is printed. Closing each
                    // window returns control to the code that opened it.
                    Console.WriteLine("提示框：" + frmModal.Text + (fldText == null ? "" : "：" + fldText.GetValue(frmModal)));
                    frmModal.Close();
                }
            };
            timer.Start();
            try
            {
                object objResult = job.Run(context);
                Form frm = objResult as Form;
                // TryAnswer has to be arranged before ShowDialog, because ShowDialog blocks until
                // the form closes.
                if (frm != null && job.TryAnswer != null)
                {
                    // 启动程序如用户回答窗口，以确定关闭后做其调用者的下一步
                    job.TryAnswer(context);
                    frm.ShowDialog();
                    // When AfterOk has no next step, the printed line still names the form that
                    // was closed.
                    objResult = SurveyJobs.AfterOk(frm, context) ?? "已关闭：" + frm.Text;
                }
                else if (frm != null)
                {
                    // Show followed by DoEvents lets the form load and paint once before it is
                    // closed, so a failure while it opens surfaces as an exception here.
                    frm.Show();
                    Application.DoEvents();
                    frm.Close();
                    objResult = "已打开：" + frm.Text;
                }
                Console.WriteLine(objResult);
                return 0;
            }
            catch (UnauthorizedAccessException ex)
            {
                // 授权检查拒绝：功能运行到授权检查为止，这是它在没有授权时应有的结果
                Console.WriteLine(ex.Message);
                // The refusal counts as success, so the exit code stays 0.
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 1;
            }
            finally
            {
                // Disposing stops the timer, so no tick can close windows after the run has
                // returned.
                timer.Dispose();
            }
        }

        /// <summary>
        /// 做宿主桌面的事：建宿主应用与地图控件，打开工作空间（未给出时用样例工作空间）并把地图文档存在它旁边，设为当前应用
        /// </summary>
        public static void OpenHost(StartContext context)
        {
            context.ConfigPath = BaseOperate.GetFrameConfigPath();
            // The map control is docked Fill so it takes the free area when MainForm adds it. A
            // named job without MainForm sets its size directly instead.
            context.App = new HostApplication(new MapControl { Dock = DockStyle.Fill });
            if (string.IsNullOrEmpty(context.Workspace))
            {
                // Ensure returns the existing sample file, or builds it first.
                context.Workspace = SampleWorkspace.Ensure();
            }
            // 专题模板库如安装所做，在任何功能运行之前备好（样例工作空间之后：两者共用旁边的业务库）
            SurveyOperJobs.EnsureSurveyTable();
            context.App.OpenWorkSpace(context.Workspace);
            // 打开的工作空间旁的业务库为当前的（此前在本进程中设为当前的，如增量合并的工程的，不再是）
            BaseGlobalOper.m_strCurBusinessDb = null;
            // 地图文档存在工作空间旁（路径按 Windows 的习惯以反斜杠连接，调用方由它找旁边的文件夹）
            context.App.Document.SaveAs(Path.GetDirectoryName(context.Workspace) + "\\" + Path.GetFileNameWithoutExtension(context.Workspace) + ".mapx");
            // The application is made current only after the workspace is open and the document
            // has been saved, so anything reading it later sees both.
            BaseGlobalOper.bridadorSetCurApplication(context.App);
        }
    }
}
