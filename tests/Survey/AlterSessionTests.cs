using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 一次会话中先后运行的变更功能（如用户在主窗口中一项接一项）：前一项留下的不妨碍后一项，后一项不改前一项的历史
    /// </summary>
    public class AlterSessionTests
    {
        /// <summary>
        /// 在新建的样例工作空间上如宿主打开启动程序（变更临时库如新装的宿主），做check；之后还原进程的环境变量
        /// </summary>
        private static void OnSample(Action<StartContext> check)
        {
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_session_" + Guid.NewGuid().ToString("N")));
            System.Collections.IDictionary dicEnv = Environment.GetEnvironmentVariables();
            if (MG_AO_Driver._tmpDataBase != null) { MG_AO_Driver._tmpDataBase.Close(); MG_AO_Driver._tmpDataBase = null; }
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(MG_AO_Driver).Assembly.Location), "AlterTmp.hdf"));
            StartContext c = new StartContext();
            Program.OpenHost(c);
            c.App.ActiveMapControl.Size = new System.Drawing.Size(800, 600);
            c.App.ActiveMapControl.Restore();
            try
            {
                check(c);
            }
            finally
            {
                foreach (string strVar in Environment.GetEnvironmentVariables().Keys.Cast<string>().ToList())
                {
                    Environment.SetEnvironmentVariable(strVar, dicEnv.Contains(strVar) ? (string)dicEnv[strVar] : null);
                }
            }
        }

        /// <summary>
        /// 运行“变更操作”中的功能strJob，其间的窗口按“确定”关闭；返回其结果
        /// </summary>
        private static string RunJob(StartContext c, string strJob)
        {
            string strResult = null;
            SurveyJobTests.Answer(() => strResult = Convert.ToString(JobList.GetAll().First(j => j.Part == "变更操作" && j.Name == strJob).Run(c)));
            return strResult;
        }

        /// <summary>
        /// 地图中图层strLyr里满足条件的图元的字段值（排序）
        /// </summary>
        private static string[] Values(string strLyr, string strFilter, string strFld)
        {
            RecordSet rs = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr).Select(new QueryDef { Filter = strFilter });
            List<string> lst = new List<string>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lst.Add(rs.Att.GetFldToStr(strFld));
            }
            return lst.OrderBy(s => s).ToArray();
        }

        private static AlterAct LastAct()
        {
            return GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).Last();
        }

        [Fact]
        public void MenuChangeAfterTheDataCentresRunTakesTheMapsLayers()
        {
            // 数据中心执行动作（图层取自其入库表，执行后撤去登记）之后，菜单的变更仍取地图中的图层：行政区按地类图斑重建为三个村
            OnSample(c =>
            {
                RunJob(c, "MG_AO_Driver.ExcuteActOnline");
                string strResult = RunJob(c, "GApp.RunMulAlter");
                Assert.True(LastAct().strActName == "按地类图斑更新行政区;城镇村等用地更新", strResult);
                Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, Values("行政区", "FROM_STATEID=0", "行政区代码"));
            });
        }

        [Fact]
        public void SecondUpdateLeavesTheFirstUpdatesHistory()
        {
            // 第二次按地类图斑更新：第一次成为历史的两个街道与城镇村等用地仍结束于第一次的动作，现状的三个村不再重复加入，城镇村等用地现状只一块
            OnSample(c =>
            {
                RunJob(c, "GApp.RunMulAlter");
                long lFirst = LastAct().lActID;
                string strResult = RunJob(c, "GApp.RunMulAlter");
                Assert.True(LastAct().lActID > lFirst, strResult);
                Assert.Equal(new[] { "330102001", "330102002" }, Values("行政区", "FROM_STATEID=" + lFirst, "行政区代码"));
                Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, Values("行政区", "FROM_STATEID=0", "行政区代码"));
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "FROM_STATEID=" + lFirst + " and TO_STATEID=100000000", "城镇村等用地类型"));
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "FROM_STATEID=0", "城镇村等用地类型"));
            });
        }
    }
}
