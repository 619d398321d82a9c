using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 003、004的界面、控件、地图工具与操作入口：各由启动程序试运行（Bridador.exe --try，打开后即关闭），
    /// 功能出错时启动程序返回1
    /// </summary>
    public class SurveyJobTests
    {
        /// <summary>
        /// 要用 Access 数据库（OLE DB）的功能：Mono 没有 OLE DB，连接对象回收时进程即退出，这里不试（README 列出）
        /// </summary>
        private static readonly string[] m_arrNeedAccess = { "调查界面:FormProvincialLevelKZMJ_GJXF", "变更窗口:ChkAlterFldForm" };

        public static IEnumerable<object[]> Jobs(string strPart)
        {
            return JobList.GetAll().Where(j => j.Part == strPart).Select(j => j.Part + ":" + j.Name)
                .Where(s => !m_arrNeedAccess.Contains(s)).Select(s => new object[] { s });
        }

        /// <summary>
        /// 在新进程中、在新建的样例工作空间上试运行启动程序的一项功能，返回退出码与输出
        /// </summary>
        public static int Try(string strJob, out string strOutput)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" --try \"{1}\"", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bridador.exe"), strJob))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["BRIDADOR_GDB_DIR"] = Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N"));
            using (Process proc = Process.Start(info))
            {
                System.Threading.Tasks.Task<string> err = proc.StandardError.ReadToEndAsync();
                strOutput = proc.StandardOutput.ReadToEnd();
                if (!proc.WaitForExit(120000))
                {
                    proc.Kill();
                    return -1;
                }
                strOutput += err.Result;
                return proc.ExitCode;
            }
        }

        [Theory]
        [MemberData(nameof(Jobs), "调查界面")]
        [MemberData(nameof(Jobs), "调查控件")]
        [MemberData(nameof(Jobs), "调查地图工具")]
        [MemberData(nameof(Jobs), "调查操作")]
        [MemberData(nameof(Jobs), "变更窗口")]
        [MemberData(nameof(Jobs), "变更工具")]
        public void JobRunsFromTheStart(string strJob)
        {
            string strOutput;
            Assert.True(Try(strJob, out strOutput) == 0, strOutput);
        }

        [Fact]
        public void AlterActionStopsAtTheLicenceCheck()
        {
            string strOutput;
            Assert.Equal(0, Try("变更:赋标识码", out strOutput));
            Assert.Contains("变更数据管理未授权", strOutput);
        }
    }
}
