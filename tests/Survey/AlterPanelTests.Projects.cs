/*
 * Exercises the alter project panel through the start program's 变更项目 jobs and the FrmNewPrj
 * window, in this process, and reads back the project table and layers. Each test starts from
 * SurveyJobTests.NewSample or AlterActTests.RunBehindCheck, runs "Part:Name" jobs through Run, and
 * answers modal windows in a callback while the dialog texts are collected. Query reads the
 * workspace's SQLite files in the folder named by BRIDADOR_GDB_DIR. Offline tests restore the
 * selected project with KeepSelectedPrj and delete the OffLine export folder in finally, since
 * both outlast the test.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GISControl;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 变更项目面板的项目功能（启动程序的“变更项目”各项与变更窗口 FrmNewPrj），在本进程中如启动程序运行，读回项目表与图层。
    /// 要有已提交的变更时，如用户经变更操作提交一个，或如变更动作的测试从授权检查之后提交一个（AlterActTests.RunBehindCheck）
    /// </summary>
    public class AlterPanelTestsProjects
    {
        static AlterPanelTestsProjects()
        {
            // Loads plugins once, so the 变更项目, 变更窗口 and 离线变更 jobs are listed.
            JobList.LoadPlugins();
        }

        #region 帮助方法

        /// <summary>
        /// 在宿主c中如启动程序运行功能strJob（“部分:名称”），其间弹出的模态窗口由answer回答（见SurveyJobTests.Answer）；返回功能的结果文字，
        /// lstShown为弹出的窗口“标题：内容”
        /// </summary>
        private static string Run(StartContext c, string strJob, out List<string> lstShown, Func<Form, DialogResult?> answer = null)
        {
            // Single requires the joined "Part:Name" to match exactly one job.
            StartJob job = JobList.GetAll().Single(j => j.Part + ":" + j.Name == strJob);
            string strResult = null;
            // answer may be null. lstShown holds every dialog raised while the job ran.
            lstShown = SurveyJobTests.Answer(() => strResult = Convert.ToString(job.Run(c)), answer);
            return strResult;
        }

        /// <summary>
        /// This overload drops the collected dialog texts.
        /// </summary>
        private static string Run(StartContext c, string strJob)
        {
            List<string> lstShown;
            return Run(c, strJob, out lstShown);
        }

        /// <summary>
        /// 入库层行政区的代码（排序，以空格相连）
        /// </summary>
        private const string F_FORMAL_XZQ = "select group_concat(行政区代码, ' ') from (select 行政区代码 from 行政区 order by 行政区代码)";

        /// <summary>
        /// 工作空间（地理数据库文件夹中的样例.hdf与业务库data.db）上的查询结果，各行的列以空格、行以“ | ”相连
        /// </summary>
        private static string Query(string strFile, string strSql)
        {
            // The folder comes from the environment variable on every call, so it follows
            // whichever sample workspace is current.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(Environment.GetEnvironmentVariable("BRIDADOR_GDB_DIR"), strFile)))
            {
                conn.Open();
                List<string> lstRow = new List<string>();
                using (SQLiteDataReader rd = new SQLiteCommand(strSql, conn).ExecuteReader())
                {
                    while (rd.Read())
                    {
                        lstRow.Add(string.Join(" ", Enumerable.Range(0, rd.FieldCount).Select(i => Convert.ToString(rd.GetValue(i)))));
                    }
                }
                // A query with no rows gives "".
                return string.Join(" | ", lstRow);
            }
        }

        /// <summary>
        /// 做act（离线导出或导入：启动程序如用户调阅了样例的成果），之后还原所调阅的成果：编号表名的前缀按它取，本进程中后来的测试不沿用
        /// </summary>
        private static void KeepSelectedPrj(Action act)
        {
            Bridador.BaseDC.PrjInfo prjOld = Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo;
            try
            {
                act();
            }
            finally
            {
                // Runs in finally, so later tests in the process never keep an offline test's
                // selected project.
                Bridador.BaseDC.BridadorDocOperator.SetCurSelectPrj(prjOld);
            }
        }

        #endregion

        [Fact]
        public void CommittedChangeReachesTheFormalLayerAndLeavesItOnRecall()
        {
            // 如用户在主窗口中：切到变更状态（土地利用组中的图层换为其变更层），把两个动作作为一次变更提交（变更层中行政区按地类图斑
            // 重建为三个村，两个街道成为历史）；入库：入库层行政区中两个街道删去，三个村加入，项目完成（状态1）；撤回：三个村删去，两个街道加回
            StartContext c = SurveyJobTests.NewSample();
            // A fresh alter temporary store keeps the OID numbers asserted below independent of
            // earlier tests.
            AlterActTests.NewAlterTmp();
            // The Alter state comes first, so RunMulAlter edits the alter layers and not the
            // formal ones.
            Run(c, "变更操作:AlterCommonOper.ChangeMapByAlterState(Alter)");
            Assert.Contains("行政区新增：330102001001,柳翠井社区 | 330102001002,劳动路社区 | 330102002001,东坡路社区", Run(c, "变更操作:GApp.RunMulAlter"));
            // Committing the change alone leaves the formal layer with its two streets until 入库.
            Assert.Equal("330102001 330102002", Query("样例.hdf", F_FORMAL_XZQ));
            string strCurrent = "select (select count(*) from 行政区 where from_stateid = 0), (select count(*) from 行政区界线 where from_stateid = 0), (select count(*) from 城镇村等用地 where from_stateid = 0)";
            Assert.Equal("2 1 1", Query("样例.hdf", strCurrent));
            // 入库 deletes the streets' formal OIDs 1 and 2 and adds the villages as 3, 4 and 5.
            Assert.Contains("入库层行政区删去图元[1,2]，增加图元[3,4,5]", Run(c, "变更项目:入库"));
            Assert.Equal("330102001001 330102001002 330102002001", Query("样例.hdf", F_FORMAL_XZQ));
            // The project's PrjState becomes 1 once it is in the formal layer.
            Assert.Equal("1", Query("data.db", "select PrjState from ALTERPRJ"));
            // Recall removes 3, 4 and 5 and adds the streets back under new OIDs 6 and 7, not
            // their old ones.
            Assert.Contains("入库层行政区删去图元[3,4,5]，增加图元[6,7]", Run(c, "变更项目:撤回"));
            Assert.Equal("330102001 330102002", Query("样例.hdf", F_FORMAL_XZQ));
            // The current-feature counts are the same after 入库 and 撤回, because both edit only the
            // formal layer.
            Assert.Equal("2 1 1", Query("样例.hdf", strCurrent));
        }

        [Fact]
        public void JumpToPrjAndFlashCountsEachChangedLayerOnce()
        {
            // 变更状态下提交的变更只在组中的变更层：地图第一层不再有变更类的图层（样例工作空间打开时每个类都成了图层），项目各动作所改图元按图层各数一遍
            StartContext c = SurveyJobTests.NewSample();
            Run(c, "变更操作:AlterCommonOper.ChangeMapByAlterState(Alter)");
            Run(c, "变更操作:GApp.RunMulAlter");
            // Each layer is counted once: 5, 4 and 2 features for the three layers.
            Assert.Contains("各动作所改图元（行政区 5个，行政区界线 4个，城镇村等用地 2个）", Run(c, "变更项目:JumpToPrjAndFlash"));
        }

        [Fact]
        public void CommittedProjectIsNotCommittedTwiceButAgainAfterRecall()
        {
            // 入库两次：第二次不再入库（否则两个街道已不在入库层，按重叠找到的村被删去、三个村再加入一次）；撤回后项目记回未提交，可再入库
            StartContext c = SurveyJobTests.NewSample();
            AlterActTests.NewAlterTmp();
            Run(c, "变更操作:AlterCommonOper.ChangeMapByAlterState(Alter)");
            Run(c, "变更操作:GApp.RunMulAlter");
            Run(c, "变更项目:入库");
            // A second 入库 on a committed project only reports that it is already in, and the
            // formal layer is unchanged.
            Assert.Contains("项目已入库", Run(c, "变更项目:入库"));
            Assert.Equal("330102001001 330102001002 330102002001", Query("样例.hdf", F_FORMAL_XZQ));
            Run(c, "变更项目:撤回");
            // After recall, PrjState is empty, which is how an uncommitted project reads.
            Assert.Equal("", Query("data.db", "select PrjState from ALTERPRJ"));
            // The new 入库 removes the streets' OIDs 6 and 7 and adds the villages again as 8, 9 and
            // 10.
            Assert.Contains("入库层行政区删去图元[6,7]，增加图元[8,9,10]", Run(c, "变更项目:入库"));
            Assert.Equal("330102001001 330102001002 330102002001", Query("样例.hdf", F_FORMAL_XZQ));
        }

        [Fact]
        public void NewProjectWindowCreatesTheProjectThroughTheManager()
        {
            // 变更窗口 FrmNewPrj 经变更管理对象的新建窗口打开：如用户先不填名称、再填已有的“样例变更”各按“确定”（窗口提示后仍开着），
            // 最后填“二次变更”按“确定”；项目表中新建了它，样例变更仍为打开的项目
            StartContext c = SurveyJobTests.NewSample();
            // Start must return null before the open sample project's id is taken as the baseline.
            Assert.Null(SurveyAlterJobs.Start(c));
            long lSamplePrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
            // Names are tried in order: empty, an existing name, then a new one.
            Queue<string> queNames = new Queue<string>(new[] { "", SurveyAlterJobs.SamplePrjName, "二次变更" });
            // bPressing keeps at most one press pending, since the callback is called again while
            // a press waits to run.
            bool bPressing = false;
            List<string> lstShown;
            string strResult = Run(c, "变更窗口:FrmNewPrj", out lstShown, f =>
            {
                if (!(f is FrmNewPrj))
                {
                    return null;
                }
                if (!bPressing)
                {
                    // 按钮的处理弹出的提示框在本次回答之后由下一次回答
                    bPressing = true;
                    // BeginInvoke queues the fill-and-click on the form's message loop, so it runs
                    // after this callback returns. The message box it raises is answered by a
                    // later callback.
                    f.BeginInvoke((Action)(() =>
                    {
                        SurveyJobTests.Member<Control>(f, "txtPrjName").Text = queNames.Dequeue();
                        SurveyJobTests.Member<Button>(f, "btnOK").PerformClick();
                        bPressing = false;
                    }));
                }
                // None keeps the window open after each rejected name. It closes only once the
                // form's own DialogResult is OK.
                return f.DialogResult == DialogResult.OK ? DialogResult.OK : DialogResult.None;
            });
            Assert.Contains("：项目名称不能为空！", lstShown);
            Assert.Contains("提示：已经存在同名的项目", lstShown);
            Assert.Contains("名称=二次变更，变更类型=新测", strResult);
            Assert.Equal("样例变更 | 二次变更", Query("data.db", "select PrjName from ALTERPRJ order by PrjID"));
            // Creating a project doesn't change which project is open.
            Assert.Equal(lSamplePrjID, GApp.g_alterManageObj.m_openPrjObj.lPrjID);
        }

        [Fact]
        public void ProjectWindowWritesTheEditedProjectBack()
        {
            // 修改项目：如用户在项目信息窗口中改变更类型为补测、描述为“东坡路补测”，按“确定”；项目表中的样例变更随之改了
            StartContext c = SurveyJobTests.NewSample();
            List<string> lstShown;
            string strResult = Run(c, "变更项目:修改项目", out lstShown, f =>
            {
                if (!(f is FrmNewPrj))
                {
                    return null;
                }
                // The type and description are set by control name, and btnOK's handler sets the
                // form's DialogResult, which is returned as the answer.
                SurveyJobTests.Member<Control>(f, "comboBoxEditAlterType").Text = "补测";
                SurveyJobTests.Member<Control>(f, "txtPrjDes").Text = "东坡路补测";
                SurveyJobTests.Member<Button>(f, "btnOK").PerformClick();
                return f.DialogResult;
            });
            Assert.Contains("名称=样例变更，变更类型=补测，描述=东坡路补测", strResult);
            // The single ALTERPRJ row must carry the new type and description under the unchanged
            // name.
            Assert.Equal("样例变更 补测 东坡路补测", Query("data.db", "select PrjName, AlterType, PrjDec from ALTERPRJ"));
        }

        [Fact]
        public void LockAndUnlockMarkTheProjectsFeatures()
        {
            // 项目中一个已提交的变更（赋要素代码：旧图斑1结束，新图斑5产生）；锁定后两者记上项目锁，解锁后清去
            string strMsg;
            StartContext c;
            AlterAct act = AlterActTests.RunBehindCheck("赋要素代码", out strMsg, out c);
            Assert.True(act != null, strMsg);
            // Locking marks both the ended parcel (OID 1) and the new one (OID 5) with the
            // project's id.
            Assert.Contains(string.Format("地类图斑中锁为本项目（PRJ_LOCK={0}）的图元[1,5]", act.lPrjID), Run(c, "变更项目:锁定项目"));
            // The OIDs are read back from the class itself, not from the job's text.
            Assert.Equal("1 5", string.Join(" ", BaseClsOper.bridadorGetOidsByExp(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "PRJ_LOCK=" + act.lPrjID)));
            // After unlocking, the reported list of locked OIDs is empty.
            Assert.Contains("的图元[]", Run(c, "变更项目:解锁项目"));
            Assert.Empty(BaseClsOper.bridadorGetOidsByExp(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "PRJ_LOCK=" + act.lPrjID));
        }

        [Fact]
        public void OffLineRangeOfTheProjectIsDeleted()
        {
            // 离线导出（离线驱动不查授权）在地图上绘出范围后，历史导出范围中记下本项目的范围；删除离线导出范围后没有了
            StartContext c = SurveyJobTests.NewSample();
            MapControl ctrl = c.App.ActiveMapControl;
            // The map needs a size and a full extent before Interact can draw the range.
            ctrl.Size = new System.Drawing.Size(800, 600);
            ctrl.Restore();
            string strDir = Path.Combine(BaseOperate.GetMainConfigPath(), "..", "OffLine", SurveyAlterJobs.SamplePrjName);
            try
            {
                KeepSelectedPrj(() =>
                {
                    Run(c, "离线变更:离线导出");
                    SurveyJobTests.Answer(() => AlterActTests.Interact(ctrl, GApp.g_offdriverobj.m_AoInfo.aoAiTool));
                    // The table name is bracketed because of its characters, and only ranges of
                    // the open project are counted.
                    string strCount = "select count(*) from [行政区划代码=330102(上城区)历史导出范围] where 项目ID=" + GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                    Assert.Equal("1", Query("样例.hdf", strCount));
                    Assert.Contains("本项目的范围0个（删除前1个）", Run(c, "变更项目:删除离线导出范围"));
                    Assert.Equal("0", Query("样例.hdf", strCount));
                });
            }
            finally
            {
                if (Directory.Exists(strDir))
                {
                    Directory.Delete(strDir, true);
                }
            }
        }

        [Fact]
        public void ChangeTablesAreDroppedAndMadeAgainByTheNextStart()
        {
            // 删除变更表：业务库中没有了变更项目表、动作表与动作关系表；其后的变更功能如宿主重新启动变更模块，重建它们与样例变更项目
            StartContext c = SurveyJobTests.NewSample();
            // 删除变更表 reports each of the three tables as dropped.
            Assert.Contains("ALTERPRJ已删去，ALTERACT已删去，ALTERACTREL已删去", Run(c, "变更项目:删除变更表"));
            // Of the ALTER% tables only ALTERBGFW is left.
            Assert.Equal("ALTERBGFW", Query("data.db", "select group_concat(name) from sqlite_master where type='table' and name like 'ALTER%'"));
            // The next alter job starts the module again, which recreates the tables and the
            // sample project.
            Assert.Contains("锁定项目：", Run(c, "变更项目:锁定项目"));
            Assert.Equal("样例变更", Query("data.db", "select PrjName from ALTERPRJ"));
        }

        [Fact]
        public void OffLineProjectIsImportedAsAChangeOfTheProject()
        {
            // 配置开了项目锁（离线变更要它）。离线导出（解析范围，离线驱动不查授权）：在解析编辑窗口中输入图斑1中的一块，按“应用”，
            // 导出图斑1并锁定它；导入项目：在借入项目窗口中选导出的地图文档与 data.mdb，动作名称填“外业核查”，按“确定”：
            // 离线的图斑1加入地类图斑（图元5，由该动作产生），旧图斑1结束于该动作
            string strConfig = Path.Combine(BaseOperate.GetMainConfigPath(), "Alter", "AlterManage.xml");
            // The export folder is removed in finally, even if the import assertions fail.
            string strDir = Path.Combine(BaseOperate.GetMainConfigPath(), "..", "OffLine", SurveyAlterJobs.SamplePrjName);
            // KeepFile restores AlterManage.xml afterwards. The selected project is restored
            // inside it.
            SurveyJobTests.KeepFile(strConfig, () => KeepSelectedPrj(() =>
            {
                // The project lock is turned on by a plain text replace of the attribute in the
                // config.
                File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("UsePrjLock=\"0\"", "UsePrjLock=\"1\""));
                try
                {
                    // The sample is created after the config edit, so the host reads the lock
                    // setting.
                    StartContext c = SurveyJobTests.NewSample();
                    Run(c, "离线变更:离线导出（解析范围）");
                    // The 解析编辑 window is found among the open forms by its title.
                    Form frmJx = Application.OpenForms.Cast<Form>().Single(f => f.Text == "解析编辑");
                    DataGridView grid = frmJx.Controls.OfType<DataGridView>().Single();
                    foreach (int[] arrXY in new[] { new[] { 500050, 3300050 }, new[] { 500150, 3300050 }, new[] { 500150, 3300150 }, new[] { 500050, 3300150 }, new[] { 500050, 3300050 } })
                    {
                        // Five rows (1, 0, x, y) trace a closed square, 500050–500150 on both
                        // axes, inside parcel 1.
                        grid.Rows.Add(1, 0, arrXY[0], arrXY[1]);
                    }
                    Assert.Contains("：导出成功", SurveyJobTests.Answer(() => frmJx.Controls.OfType<Button>().Single(b => b.Text == "应用").PerformClick()));
                    List<string> lstShown;
                    string strResult = Run(c, "变更项目:导入项目", out lstShown, f =>
                    {
                        if (!(f is FrmLendingInPrj))
                        {
                            return null;
                        }
                        // The text boxes of the window's first container are used by index: 0 is
                        // the map document, 1 is data.mdb, and 3 is the action name.
                        List<TextBox> lstTxt = f.Controls[0].Controls.OfType<TextBox>().ToList();
                        lstTxt[0].Text = Path.Combine(strDir, SurveyAlterJobs.SamplePrjName + ".mapx");
                        lstTxt[1].Text = Path.Combine(strDir, "data.mdb");
                        lstTxt[3].Text = "外业核查";
                        return DialogResult.OK;
                    });
                    // The import must record exactly one action in the open project.
                    AlterAct act = GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).Single();
                    Assert.Equal("外业核查", act.strActName);
                    Assert.Contains("地类图斑中结束于该动作的图元[1]，由它产生的图元[5]", strResult);
                    // Parcel code 330102001000001 must have two features touching the action: the
                    // ended OID 1 and the new OID 5.
                    Assert.Equal("1 5", Query("样例.hdf", string.Format("select group_concat(OID, ' ') from (select OID from 地类图斑 where 标识码='330102001000001' and (FROM_STATEID={0} or TO_STATEID={0}) order by OID)", act.lActID)));
                }
                finally
                {
                    if (Directory.Exists(strDir))
                    {
                        Directory.Delete(strDir, true);
                    }
                }
            }));
        }
    }
}
