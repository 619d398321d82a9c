/*
 * Runs the offline export job end to end in a fresh host whose geodatabase directory is a new temp
 * folder, draws the export range on the map, and reads the produced data.mdb with SQLite to check
 * the project name, layer list, dictionary and region index. The environment and the export folder
 * are restored in finally so other tests see the original state.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Bridador.BaseOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GISControl;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        /// <summary>
        /// 离线变更的导出（离线驱动不查授权）：如用户在启动程序中开始“离线导出”，在地图上绘出范围；导出的 data.mdb 记下
        /// 项目、导出的图层与业务库的字典
        /// </summary>
        [Fact]
        public void OffLineExportWritesTheProjectLayersAndDictionaryToDataMdb()
        {
            // A new folder per run, so the export never reuses an earlier geodatabase.
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_alter_" + Guid.NewGuid().ToString("N")));
            // Snapshot taken after the override, used in finally to restore every variable.
            System.Collections.IDictionary dicEnv = Environment.GetEnvironmentVariables();
            StartContext c = new StartContext();
            Program.OpenHost(c);
            MapControl ctrl = c.App.ActiveMapControl;
            // A fixed size and full extent give Interact a known map frame to draw in.
            ctrl.Size = new System.Drawing.Size(800, 600);
            ctrl.Restore();
            string strDir = Path.Combine(BaseOperate.GetMainConfigPath(), "..", "OffLine", SurveyAlterJobs.SamplePrjName);
            try
            {
                StartJob job = JobList.GetAll().First(j => j.Part == "离线变更" && j.Name == "离线导出");
                Assert.Contains("已启动交互工具", Convert.ToString(job.Run(c)));
                // Answer collects the messages shown while the interaction runs, so the success
                // message can be found.
                List<string> lstShown = SurveyJobTests.Answer(() => Interact(ctrl, GApp.g_offdriverobj.m_AoInfo.aoAiTool));
                Assert.True(lstShown.Any(s => s.EndsWith("导出成功")), string.Join(" | ", lstShown));
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(strDir, "data.mdb")))
                {
                    conn.Open();
                    // ExecuteScalar returns the first column of the first row only, joined into a
                    // string.
                    Func<string, string> read = sql => string.Join(" ", new SQLiteCommand(sql, conn).ExecuteScalar());
                    Assert.Equal(SurveyAlterJobs.SamplePrjName, read("select 项目名称 from OFFLIN_CURDATASOURCE"));
                    Assert.StartsWith("地类图斑 gdbp://MapGisLocal/" + SurveyAlterJobs.SamplePrjName + "/sfcls/地类图斑_", read("select 图层名 || ' ' || 图层URL from OFFLIN_LYRNAME"));
                    Assert.Equal("0101 水田 Survey", read("select 代码 || ' ' || 代码名称 || ' ' || 专题描述 from BRIDADOR_DATADICTIONARY where 代码类型='地类代码' order by 代码"));
                    Assert.Equal("柳翠井社区", read("select 行政区名称 from BRIDADOR_REGIONINDEX where 行政区代码='330102001001'"));
                }
            }
            finally
            {
                // Variables absent from the snapshot are set to null, which removes them; the
                // others get their recorded value back.
                foreach (string strVar in Environment.GetEnvironmentVariables().Keys.Cast<string>().ToList())
                {
                    Environment.SetEnvironmentVariable(strVar, dicEnv.Contains(strVar) ? (string)dicEnv[strVar] : null);
                }
                // The export folder is deleted so a later run starts without an earlier data.mdb.
                if (Directory.Exists(strDir))
                {
                    Directory.Delete(strDir, true);
                }
            }
        }
    }
}
