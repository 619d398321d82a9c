/*
 * Runs alter-plugin commands inside an opened host on a fresh sample, then checks the edited
 * layers, the recorded actions and the business tables. OnSample points BRIDADOR_GDB_DIR at a new
 * temp folder, resets the alter temporary store and opens the host with an 800×600 map. It then
 * runs the check and puts the process environment variables back afterwards. RunJob finds a 变更操作
 * job by name and runs it while SurveyJobTests.Answer presses OK on the dialogs it raises. Values
 * and Geoms read attribute strings or NTS geometries back through the current map's classes, and
 * Acts lists the open project's actions. The internal helpers are shared with the other alter test
 * classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 变更插件菜单的命令（启动程序的“变更操作”）：各在新建的样例工作空间上由启动程序的功能运行，检查它改了的数据
    /// </summary>
    public class AlterCommandTestsBatchAndUnion
    {
        /// <summary>
        /// 在新建的样例工作空间上如宿主打开启动程序（变更临时库如新装的宿主），运行“变更操作”中的功能strJob（其间的提示框按“确定”），做check；
        /// 之后还原进程的环境变量
        /// </summary>
        internal static void OnSample(Action<StartContext> check)
        {
            // Each call gets a new geodatabase folder. The snapshot on the next line is taken
            // after this assignment, so the restore in finally returns the variables to this
            // state.
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", Path.Combine(Path.GetTempPath(), "bridador_alterc_" + Guid.NewGuid().ToString("N")));
            System.Collections.IDictionary dicEnv = Environment.GetEnvironmentVariables();
            // The alter temporary store is made before OpenHost, so the host starts on it the way
            // a newly installed host would.
            AlterActTests.NewAlterTmp();
            StartContext c = new StartContext();
            Program.OpenHost(c);
            // The map control gets a fixed size and a full extent, which the tests that draw or
            // interact with the map rely on.
            c.App.ActiveMapControl.Size = new System.Drawing.Size(800, 600);
            c.App.ActiveMapControl.Restore();
            try
            {
                check(c);
            }
            finally
            {
                // Keys are copied to a list first because the loop sets variables while walking
                // them. A variable missing from the snapshot is set to null, which removes it; a
                // changed one gets its snapshot value back.
                foreach (string strVar in Environment.GetEnvironmentVariables().Keys.Cast<string>().ToList())
                {
                    Environment.SetEnvironmentVariable(strVar, dicEnv.Contains(strVar) ? (string)dicEnv[strVar] : null);
                }
            }
        }

        /// <summary>
        /// 运行“变更操作”中的功能strJob，其间的提示框按“确定”；返回其结果
        /// </summary>
        internal static string RunJob(StartContext c, string strJob)
        {
            string strResult = null;
            // First takes the first 变更操作 job with that exact name. The job's result object is
            // turned to text inside the Answer call, so dialogs raised during Run are answered.
            SurveyJobTests.Answer(() => strResult = Convert.ToString(JobList.GetAll().First(j => j.Part == "变更操作" && j.Name == strJob).Run(c)));
            return strResult;
        }

        /// <summary>
        /// 图层strLyr中满足条件的图元的字段值（排序）
        /// </summary>
        internal static string[] Values(string strLyr, string strFilter, string strFld)
        {
            // This public overload takes the filter before the field and passes them in the
            // private overload's order.
            return Values(BaseGlobalOper.bridadorMapCurGetSfcls(strLyr), strFld, strFilter);
        }

        /// <summary>
        /// 类sfcls中（满足条件的）各图元的字段值（排序）
        /// </summary>
        private static string[] Values(SFeatureCls sfcls, string strFld, string strFilter = null)
        {
            // A null filter selects every feature of the class.
            RecordSet rs = sfcls.Select(new QueryDef { Filter = strFilter });
            List<string> lst = new List<string>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lst.Add(rs.Att.GetFldToStr(strFld));
            }
            // Values are sorted, so the assertions don't depend on the order in which features are
            // stored.
            return lst.OrderBy(s => s).ToArray();
        }

        internal static List<AlterAct> Acts()
        {
            // Only the actions of the project currently open in the alter manager are listed.
            return GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID);
        }

        /// <summary>
        /// 两个动作合为一次变更：记下一个变更动作，行政区按地类图斑重建为三个村（两个街道成为历史），城镇村等用地按图斑3的203新增一块
        /// </summary>
        [Fact]
        public void RunMulAlterCommitsBothActionsAsOneChange()
        {
            OnSample(c =>
            {
                string strResult = RunJob(c, "GApp.RunMulAlter");
                AlterAct act = Acts().Single();
                // The job's result text is the failure message, so an unexpected action name comes
                // with what the job reported.
                Assert.True(act.strActName == "按地类图斑更新行政区;城镇村等用地更新", strResult);
                // The three villages are found by TO_STATEID equal to the new action's id. The two
                // streets on the next line are found by FROM_STATEID equal to it.
                Assert.Equal(new[] { "330102001001", "330102001002", "330102002001" }, Values("行政区", "TO_STATEID=" + act.lActID, "行政区代码"));
                Assert.Equal(new[] { "330102001", "330102002" }, Values("行政区", "FROM_STATEID=" + act.lActID, "行政区代码"));
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "TO_STATEID=" + act.lActID, "城镇村等用地类型"));
                // 合并的柳翠井社区内不留界线（两图斑间切开的弧段随合并删去，原为空类型的一条），两街道间与两村间的外边界线留下
                Assert.Equal(new[] { "660200", "670500", "670500" }, Values("行政区界线", "FROM_STATEID=0", "界线类型"));
            });
        }

        /// <summary>
        /// 图斑1切为左块与三角块（同属柳翠井社区），图斑2改属新的甲新社区：两图斑间切出的弧段连成一条V形线，一半在合并的柳翠井社区内、
        /// 一半在它与甲新社区之间；合并后只留后一半，区内不留界线
        /// </summary>
        [Fact]
        public void RunMulAlterKeepsThePartOfASplitLineOnTheNewOutline()
        {
            OnSample(c =>
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                // Parcel 1 becomes a quadrilateral whose east edge runs from (500200,3300000) up
                // to (500100,3300200).
                sfcls.Update(1, GeomUtil.FromWkt("POLYGON((500000 3300000,500200 3300000,500100 3300200,500000 3300200,500000 3300000))"));
                // This triangle fills the gap between that edge and (500300,3300200). It copies
                // parcel 1's attributes, so it belongs to the same community.
                sfcls.Append(GeomUtil.FromWkt("POLYGON((500200 3300000,500300 3300200,500100 3300200,500200 3300000))"), sfcls.GetAtt(1));
                MapGIS.GeoObjects.Att.Record rcd = sfcls.GetAtt(2);
                rcd.SetFldValByName("座落单位代码", "330102001009");
                rcd.SetFldValByName("座落单位名称", "甲新社区");
                // Parcel 2 is moved to code 330102001009. Its west edge,
                // (500200,3300000)-(500300,3300200), is the triangle's east edge, so the two cut
                // edges meet at (500200,3300000) as a V.
                sfcls.Update(2, GeomUtil.FromWkt("POLYGON((500200 3300000,500400 3300000,500400 3300200,500300 3300200,500200 3300000))"), rcd);
                RunJob(c, "GApp.RunMulAlter");
                List<Geometry> lstLine = Geoms("行政区界线"), lstReg = Geoms("行政区");
                // The half of the V between the triangle and parcel 2 must remain as a current
                // boundary line. EqualsTopologically ignores vertex order and direction.
                Assert.Contains(lstLine, g => g.EqualsTopologically(new WKTReader().Read("LINESTRING(500200 3300000,500300 3300200)")));
                // Shrinking each region by 0.01 leaves only its inside, so no current line may
                // cross any region's interior. This rules out the half inside the merged
                // community.
                Assert.DoesNotContain(lstLine, g => lstReg.Any(r => r.Buffer(-0.01).Intersects(g)));
            });
        }

        /// <summary>
        /// 图层strLyr中现状（FROM_STATEID为0）各图元的图形
        /// </summary>
        private static List<Geometry> Geoms(string strLyr)
        {
            // Only features with FROM_STATEID=0 are read, and each is converted to an NTS geometry
            // through GeomUtil.ToNts.
            RecordSet rs = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr).Select(new QueryDef { Filter = "FROM_STATEID=0" });
            List<Geometry> lst = new List<Geometry>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lst.Add(GeomUtil.ToNts(rs.Geometry));
            }
            return lst;
        }

        /// <summary>
        /// 批量变更窗口：启动程序的功能停在授权检查；其后如 BeginMultiplyAlter 打开窗口并挂上它的处理，用户选样例的外业变更范围、点“开始变更”：
        /// 按各范围的项目名称（样例的即当前项目）变更，与范围相交的图斑1、2、3改为范围的地类（0601），变更范围记入业务库的ALTERBGFW
        /// </summary>
        [Fact]
        public void BeginMultiplyAlterChangesTheParcelsInTheRanges()
        {
            OnSample(c =>
            {
                // The job itself stops at the licence check. The rest of the test wires up the
                // window by reflection, the way the job would after passing it.
                Assert.Equal("变更数据管理未授权", RunJob(c, "MultiAlterOperNew.BeginMultiplyAlter"));
                AlterMuitiDltbForm frm = new AlterMuitiDltbForm(SurveyAlterJobs.MultiplyAct, true, "");
                Type type = typeof(MultiAlterOperNew);
                // The form goes into MultiAlterOperNew's private static field, which the private
                // handlers bound below then use.
                type.GetField("alterMuitiDltbForm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, frm);
                // The private static handlers are bound as delegates of the event types and
                // attached as the job would attach them.
                frm.OnBeginAlterClicked += (AlterMuitiDltbForm.BeginAlterClickedHandler)Delegate.CreateDelegate(typeof(AlterMuitiDltbForm.BeginAlterClickedHandler), type.GetMethod("AlterMuitiDltbForm_OnBeginAlterClicked", BindingFlags.NonPublic | BindingFlags.Static));
                frm.FormClosed += (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), type.GetMethod("AlterMuitiDltbForm_FormClosed", BindingFlags.NonPublic | BindingFlags.Static));
                // 同宿主：变更管理面板已显示（有窗口句柄），批量变更经它刷新项目
                _ = AO_Driver._fp.Handle;
                frm.Show();
                // The first ButtonEdit takes the range class path, here the URL of the sample's
                // 外业变更范围 class.
                frm.Controls.OfType<ButtonEdit>().First().Text = BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围").URL;
                // Answer collects every dialog raised by the click as "title：content" and presses
                // OK on it.
                List<string> lstShown = SurveyJobTests.Answer(() => SurveyJobTests.Click(frm.Controls.OfType<SimpleButton>().First(x => x.Text == "开始变更")));
                Assert.True(lstShown.Contains("：全部数据变更成功！"), string.Join(" | ", lstShown));
                // All three parcels touching the range must now be current features with 地类编码
                // 0601.
                Assert.Equal(new[] { "330102001000001", "330102001000002", "330102001000003" }, Values("地类图斑", "FROM_STATEID=0 and 地类编码='0601'", "标识码"));
                string strConn = GApp.g_alterManageObj.StrConnection;
                // Only the part of the manager's connection string from "Data Source=" onward is
                // handed to SQLite.
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(strConn.Substring(strConn.IndexOf("Data Source="))))
                {
                    conn.Open();
                    // group_concat over ALTERBGFW must give exactly the sample project name, that
                    // is, one range row.
                    Assert.Equal("样例变更", Convert.ToString(new System.Data.SQLite.SQLiteCommand("select group_concat(XMMC) from ALTERBGFW", conn).ExecuteScalar()));
                }
            });
        }

        /// <summary>
        /// 如数据中心执行变更：图层按分类信息从数据中心的图层入库表中取（启动程序如数据中心把样例的图层入库），
        /// 城镇村等用地按图斑3的203新增一块，记为一个变更动作
        /// </summary>
        [Fact]
        public void ExcuteActOnlineChangesTheDataCentreLayers()
        {
            OnSample(c =>
            {
                string strResult = RunJob(c, "MG_AO_Driver.ExcuteActOnline");
                // SingleOrDefault yields null when no action was recorded, so the next assertion
                // reports strResult instead of throwing.
                AlterAct act = Acts().SingleOrDefault();
                Assert.True(act != null && act.strActName == SurveyAlterJobs.OnlineAct, strResult);
                Assert.Equal(new[] { "203" }, Values("城镇村等用地", "TO_STATEID=" + act.lActID, "城镇村等用地类型"));
            });
        }

        /// <summary>
        /// 离线导出（如用户在地图上绘出范围）锁定的历史导出范围，由 UnLockHisRange 为当前变更项目解除：其锁（PRJ_LOCK）写回为0
        /// </summary>
        [Fact]
        public void UnLockHisRangeClearsTheProjectLock()
        {
            // Offline export writes into OffLine/<sample project> beside the main config folder.
            // The finally block removes it.
            string strDir = Path.Combine(BaseOperate.GetMainConfigPath(), "..", "OffLine", SurveyAlterJobs.SamplePrjName);
            // 离线导出时宿主调阅的成果（进程的状态，表名前缀随它）：做完后还原
            Bridador.BaseDC.PrjInfo prjOld = Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo;
            // The selected project is process-wide and decides table-name prefixes, so it is
            // restored even if an assertion fails.
            try
            {
                OnSample(c =>
                {
                    // The export job only starts an interactive tool. Interact then drives that
                    // tool on the map control to draw the range.
                    Assert.Contains("已启动交互工具", Convert.ToString(JobList.GetAll().First(j => j.Part == "离线变更" && j.Name == "离线导出").Run(c)));
                    SurveyJobTests.Answer(() => AlterActTests.Interact(c.App.ActiveMapControl, GApp.g_offdriverobj.m_AoInfo.aoAiTool));
                    string strLock = GApp.g_alterManageObj.m_openPrjObj.lPrjID.ToString();
                    // After export, the history range holds exactly one feature, locked with the
                    // open project's id.
                    Assert.Equal(new[] { strLock }, Values(MG_AO_OffLineDriver.GetHisRange(), "PRJ_LOCK"));
                    string strResult = RunJob(c, "MG_AO_OffLineDriver.UnLockHisRange");
                    // After unlocking, the single feature's PRJ_LOCK must read 0. The job's result
                    // text is the failure message.
                    Assert.True(Values(MG_AO_OffLineDriver.GetHisRange(), "PRJ_LOCK").SequenceEqual(new[] { "0" }), strResult);
                });
            }
            finally
            {
                Bridador.BaseDC.BridadorDocOperator.SetCurSelectPrj(prjOld);
                if (Directory.Exists(strDir))
                {
                    Directory.Delete(strDir, true);
                }
            }
        }

        /// <summary>
        /// 变更:增量合并，用户清空合并结果的文件夹后按“确定”：StartUnionOper 说明其为空，不合并
        /// </summary>
        [Fact]
        public void StartUnionWithoutResultFolderSaysSo()
        {
            OnSample(c =>
            {
                string strResult = null;
                // The extra callback runs for every shown form. For FormIncrementUnion it clears
                // the result folder box, and it returns null for every form.
                List<string> lstShown = SurveyJobTests.Answer(() => strResult = Convert.ToString(JobList.GetAll().First(j => j.Part == "变更" && j.Name == "增量合并").Run(c)),
                    f => { if (f is FormIncrementUnion) { SurveyJobTests.Member<TextBox>(f, "m_txtDes").Text = ""; } return null; });
                Assert.Contains(lstShown, s => s.Contains("合并结果保存路径为空!"));
                // The job must report that the union wasn't finished.
                Assert.Contains("增量合并未完成", strResult);
            });
        }
    }
}
