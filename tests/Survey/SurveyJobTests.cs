using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 启动程序的宿主：样例工作空间建在临时文件夹，所有测试共用一个宿主
    /// </summary>
    public class HostFixture
    {
        public readonly StartContext Context = new StartContext();
        public readonly List<StartJob> Jobs;

        public HostFixture()
        {
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N")));
            Program.OpenHost(Context);
            Jobs = JobList.GetAll();
        }

        /// <summary>
        /// 运行功能；功能弹出的模态提示框在几秒后关闭，测试不会停在那里
        /// </summary>
        public object Run(string strPart, string strName)
        {
            using (Timer timer = new Timer { Interval = 3000 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form frm in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        frm.Close();
                    }
                };
                timer.Start();
                return Jobs.First(j => j.Part == strPart && j.Name == strName).Run(Context);
            }
        }
    }

    [CollectionDefinition("宿主")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }

    /// <summary>
    /// 003、004各界面、控件与地图工具：由启动程序列出，经它创建、打开或装到地图控件上
    /// </summary>
    [Collection("宿主")]
    public class SurveyJobTests
    {
        private readonly HostFixture m_host;

        public SurveyJobTests(HostFixture host)
        {
            m_host = host;
        }

        public static IEnumerable<object[]> Jobs(string strPart)
        {
            return JobList.GetAll().Where(j => j.Part == strPart).Select(j => new object[] { j.Part, j.Name });
        }

        [Theory]
        [MemberData(nameof(Jobs), "调查界面")]
        [MemberData(nameof(Jobs), "调查控件")]
        [MemberData(nameof(Jobs), "变更窗口")]
        public void ScreenOpens(string strPart, string strName)
        {
            using (Form frm = Assert.IsAssignableFrom<Form>(m_host.Run(strPart, strName)))
            {
                frm.Show();
                Assert.True(frm.Visible);
                frm.Close();
            }
        }

        [Theory]
        [MemberData(nameof(Jobs), "调查地图工具")]
        [MemberData(nameof(Jobs), "变更工具")]
        public void MapToolIsInstalled(string strPart, string strName)
        {
            m_host.Run(strPart, strName);
            Assert.NotNull(m_host.Context.App.ActiveMapControl.ActiveTool);
        }

        [Fact]
        public void AlterActionStopsAtTheLicenceCheck()
        {
            Assert.Equal("变更数据管理未授权", m_host.Run("变更", "赋标识码"));
        }
    }
}
