/*
 * Registers four alter-menu commands and the incremental-merge runner as start jobs, and provides
 * the helpers that read back what each one changed. Every command first calls the host operation,
 * then compares the last recorded alter act from LastAct before and after the call. It then
 * reports the features whose TO_STATEID or FROM_STATEID equals that act's ID, using ReadChanged.
 * DataCenterLayers registers the sample geodatabase and its layers in the data-center and system
 * databases only for the length of a using block, so the online action can find them. StartUnion
 * takes its paths from FormIncrementUnion, or from the form's defaults when unattended, prepares
 * the result folder, runs the merge, switches the map control to the merge map and summarizes it
 * through ReadUnion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

namespace Bridador.Start
{
    public static partial class SurveyAlterJobs
    {
        /// <summary>
        /// 多个动作合为一次变更（GApp.RunMulAlter）所执行的动作：按地类图斑重建行政区与城镇村等用地
        /// </summary>
        public static readonly List<string> MulActs = new List<string> { "按地类图斑更新行政区", "城镇村等用地更新" };

        /// <summary>
        /// 批量变更窗口（MultiAlterOperNew.BeginMultiplyAlter）所执行的动作
        /// </summary>
        public const string MultiplyAct = "批量修改地类图斑属性";

        /// <summary>
        /// 数据中心执行的变更动作（MG_AO_Driver.ExcuteActOnline）
        /// </summary>
        public const string OnlineAct = "城镇村等用地更新";

        static partial void AddCommandsBatchAndUnion(List<StartJob> lstJobs)
        {
            // The command body after ?? runs only when Start(c) returns null; any non-null value
            // from Start becomes the job's result instead.
            lstJobs.Add(new StartJob("变更操作", "GApp.RunMulAlter", c => Start(c) ?? RunMulAlter()));
            lstJobs.Add(new StartJob("变更操作", "MultiAlterOperNew.BeginMultiplyAlter", c => Start(c) ?? BeginMultiply()));
            lstJobs.Add(new StartJob("变更操作", "MG_AO_Driver.ExcuteActOnline", c => Start(c) ?? ExcuteOnline()));
            lstJobs.Add(new StartJob("变更操作", "MG_AO_OffLineDriver.UnLockHisRange", c => Start(c) ?? UnLockHisRange()));
        }

        #region 变更插件菜单的命令

        /// <summary>
        /// 如插件的菜单：把MulActs作为一次变更执行，读回记下的变更动作与它改的行政区、城镇村等用地
        /// </summary>
        private static object RunMulAlter()
        {
            // The act is captured before the call so that an unchanged act ID afterwards can be
            // told apart from a new one; without it an older act would be reported as this call's
            // result.
            AlterAct actLast = LastAct();
            GApp.RunMulAlter(MulActs);
            AlterAct act = LastAct();
            // Failure covers both no act at all and an unchanged last act, e.g. last ID 12 before
            // and still 12 after means nothing was recorded.
            if (act == null || (actLast != null && act.lActID == actLast.lActID))
            {
                // The error text is requested with code -1 because RunMulAlter gives no return
                // code here.
                return "GApp.RunMulAlter：未记下变更动作，" + AO_Driver.GetErrMsg(-1, enumErrType.ERR_MSG);
            }
            // Both layers are read for the same act ID, one by code and name, the other by
            // land-use type.
            return string.Format("GApp.RunMulAlter：变更动作{0}“{1}”（图层{2}）；行政区{3}；城镇村等用地{4}", act.lActID, act.strActName, act.strLayerName,
                ReadChanged("行政区", act.lActID, "行政区代码", "行政区名称"), ReadChanged("城镇村等用地", act.lActID, "城镇村等用地类型"));
        }

        /// <summary>
        /// 如插件的菜单打开批量变更窗口（动作MultiplyAct，按各变更范围的项目名称变更）：先查授权，未授权时返回其说明
        /// </summary>
        private static object BeginMultiply()
        {
            // Only UnauthorizedAccessException is turned into a result message; any other
            // exception propagates to the job runner.
            try
            {
                MultiAlterOperNew.BeginMultiplyAlter(MultiplyAct);
            }
            catch (UnauthorizedAccessException ex)
            {
                return ex.Message;
            }
            // Only the opening of the window is reported; nothing done in it is read back here.
            return "MultiAlterOperNew.BeginMultiplyAlter：已打开批量变更窗口（" + MultiplyAct + "）";
        }

        /// <summary>
        /// 如数据中心：执行动作OnlineAct，图层按分类信息从数据中心的图层入库表中取（样例的地类图斑与城镇村等用地在此入库，
        /// 执行后撤去）；读回记下的变更动作与城镇村等用地中它新增与使之成为历史的图元
        /// </summary>
        private static object ExcuteOnline()
        {
            // Same before/after act comparison as in RunMulAlter.
            AlterAct actLast = LastAct();
            int iRtn;
            // The registrations exist only inside this block; Dispose deletes them even if
            // ExcuteActOnline throws, so the sample layers do not stay registered.
            using (new DataCenterLayers(SampleGdb(), "地类图斑", "城镇村等用地"))
            {
                // ClassifyInfo is built from the same subject, region and year that
                // DataCenterLayers wrote into the layer table, which is how this call matches the
                // registered layers.
                iRtn = GApp.g_driverobj.ExcuteActOnline(OnlineAct, DataCenterLayers.ClassifyInfo);
            }
            AlterAct act = LastAct();
            // A return code of zero or less counts as failure, as does a missing or unchanged last
            // act.
            if (iRtn <= 0 || act == null || (actLast != null && act.lActID == actLast.lActID))
            {
                return string.Format("MG_AO_Driver.ExcuteActOnline：{0}，未记下变更动作", AO_Driver.GetErrMsg(iRtn, enumErrType.ERR_MSG));
            }
            // 数据中心登记的是样例中的（入库）类本身：在变更状态下地图中的同名图层是其变更层，读回按类名从地理数据库打开的类
            SFeatureCls sfclsCzc = new SFeatureCls(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase);
            // When the class cannot be opened, null is passed and ReadChanged reports the layer as
            // absent.
            string strCzc = ReadChanged(sfclsCzc.Open("城镇村等用地", 0) ? sfclsCzc : null, act.lActID, "城镇村等用地类型");
            // The class was opened only for this read, so it is closed here.
            sfclsCzc.Close();
            return string.Format("MG_AO_Driver.ExcuteActOnline：变更动作{0}“{1}”；城镇村等用地{2}", act.lActID, act.strActName, strCzc);
        }

        /// <summary>
        /// 如其调用者：解除打开的变更项目的历史导出范围（此前离线导出时所锁，在宿主调阅的成果所在的库中），读回历史导出范围图层中
        /// 各范围的项目与锁
        /// </summary>
        private static object UnLockHisRange()
        {
            // Without a history export range class there is nothing to unlock, so the method
            // returns instructions instead of calling UnLockHisRange.
            SFeatureCls sfcls = MG_AO_OffLineDriver.GetHisRange();
            if (sfcls == null)
            {
                return "MG_AO_OffLineDriver.UnLockHisRange：没有历史导出范围图层（离线导出时建：先运行“离线变更 离线导出”，在地图上绘出范围导出）";
            }
            // Project name and PRJ_LOCK are read from the same open class before and after the
            // unlock, so the result shows each range's lock change side by side.
            string strBefore = SurveyOperJobs.ReadFlds(sfcls, "项目名称", "PRJ_LOCK");
            bool bUnLock = GApp.g_offdriverobj.UnLockHisRange();
            // The boolean from UnLockHisRange is reported as it is, whatever the before and after
            // reads show.
            return string.Format("MG_AO_OffLineDriver.UnLockHisRange={0}：历史导出范围（项目名称,锁）解除前 {1}；解除后 {2}", bUnLock, strBefore, SurveyOperJobs.ReadFlds(sfcls, "项目名称", "PRJ_LOCK"));
        }

        #endregion

        #region 增量合并

        /// <summary>
        /// 增量合并，如其调用者：用户在窗口中给出基础数据（VCT）、各乡镇增量成果包所在的文件夹（IncrementUnionDataOper.AnalysisVCTFolder
        /// 从中找出各乡镇的更新层与更新过程层VCT）与合并结果的文件夹（窗口先填样例的：程序文件夹 Sample\增量合并 中的县级基础数据与清波街道的
        /// 增量成果包，工作空间旁的“增量合并”文件夹；无人值守时即用这些），IncrementUnionAlter.StartUnionOper 转换并打开它们后执行增量合并。
        /// 合并结果的文件夹如宿主的工程文件夹：旁边的 SysSet.ini 以其中的 data.db 为系统库。之后地图控件显示合并工程的地图；
        /// 读回转换成的基础数据与打开的各乡镇增量数据。授权检查未通过时返回其说明（接着读回）
        /// </summary>
        internal static object StartUnion(StartContext c)
        {
            // The sample folder under the program's base directory supplies the default base VCT
            // and package folder. The result folder defaults to a sibling of the workspace path.
            string strSample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "增量合并");
            FormIncrementUnion frm = new FormIncrementUnion(Path.Combine(strSample, "330102基础数据.vct"), strSample, Path.Combine(Path.GetDirectoryName(c.Workspace), "增量合并"));
            // When Program.Unattended is true the dialog is never shown and the form's default
            // texts are used unchanged.
            if (!Program.Unattended && frm.ShowDialog() != DialogResult.OK)
            {
                return "增量合并：已取消";
            }
            List<InreamentVct> lstVct = null;
            // AnalysisVCTFolder fills lstVct and returns a count; zero or a negative value ends
            // the command with the folder and that value in the message.
            short nFound = IncrementUnionDataOper.AnalysisVCTFolder(frm.PackDir, ref lstVct);
            if (nFound <= 0)
            {
                return string.Format("增量合并：{0} 中没有各乡镇的增量成果包（{1}）", frm.PackDir, nFound);
            }
            // 合并结果的文件夹为空时不建，由 StartUnionOper 说明
            string strIni = Path.Combine(frm.DesDir, "SysSet.ini");
            // The folder is prepared only when a path is given and it has no SysSet.ini yet. An
            // existing SysSet.ini and its database are left untouched, so a second run reuses
            // them.
            if (frm.DesDir != "" && !File.Exists(strIni))
            {
                Directory.CreateDirectory(frm.DesDir);
                File.WriteAllText(strIni, "[系统库]\n数据库=data.db\n");
                // CreateFile creates an empty SQLite database file for the system database named
                // in the ini.
                System.Data.SQLite.SQLiteConnection.CreateFile(Path.Combine(frm.DesDir, "data.db"));
            }
            IncrementUnionAlter union = new IncrementUnionAlter();
            string strRtn;
            // 各步的进度窗口在其工作线程结束后自己关闭，无人值守时也不代关
            Program.Answering.UnionWith(m_arrUnionSteps);
            try
            {
                // The boolean result only picks the completion text; details come from ReadUnion.
                strRtn = union.StartUnionOper(frm.BaseVct, 1, lstVct, frm.DesDir, frm.Union, frm.UpdateXzq) ? "增量合并完成" : "增量合并未完成";
            }
            catch (UnauthorizedAccessException ex)
            {
                strRtn = ex.Message;
            }
            finally
            {
                Program.Answering.ExceptWith(m_arrUnionSteps);
            }
            // map is non-null only when the merge left GApp.g_map different from the displayed
            // map. In that case it is shown and redrawn, otherwise ReadUnion gets null and omits
            // the map entry.
            Map map = GApp.g_map != c.App.ActiveMapControl.ActiveMap ? GApp.g_map : null;
            if (map != null)
            {
                c.App.ActiveMapControl.ActiveMap = map;
                c.App.ActiveMapControl.Refresh();
            }
            // Read-back runs even after an authorization failure, so partially converted data is
            // still reported.
            return string.Format("增量合并：{0}；{1}", strRtn, ReadUnion(map, lstVct));
        }

        /// <summary>
        /// StartUnionOper 各步的进度窗口的标题
        /// </summary>
        private static readonly string[] m_arrUnionSteps = { "基础数据转换", "增量数据转换", "数据检查", "创建地图文档", "数据结构升级", "图例参数统改", "获取增量数据", "初始化合并工具" };

        /// <summary>
        /// 增量合并转换成的各库中的类与图元数、打开的各乡镇增量数据、合并工程的地图
        /// </summary>
        private static string ReadUnion(Map map, List<InreamentVct> lstVct)
        {
            List<string> lstRead = new List<string>();
            // classes opens a database by URL and lists its simple feature classes sorted by name
            // with their counts. An empty URL or failed open yields the not-converted text, and a
            // class that fails to open is listed without a count.
            Func<string, string> classes = strDbUrl =>
            {
                DataBase db = string.IsNullOrEmpty(strDbUrl) ? null : DataBase.OpenByURL(strDbUrl);
                if (db == null)
                {
                    return "（未转换）";
                }
                return string.Join("，", db.GetXclses(XClsType.SFCls).Select(id => db.GetXclsName(XClsType.SFCls, id)).OrderBy(x => x)
                    .Select(x => { SFeatureCls sfcls = new SFeatureCls(db); return sfcls.Open(x) ? x + ":" + sfcls.Count : x; }));
            };
            if (map != null)
            {
                // Only layers backed by an SFeatureCls are listed; the database name comes from
                // the first such layer, or is empty when there is none.
                List<MapLayer> lstLyr = map.GetAllLayers().Where(l => l.GetData() is SFeatureCls).ToList();
                lstRead.Add(string.Format("合并工程的地图（基础数据转换成的库 {0}）：{1}", lstLyr.Count == 0 ? "" : ((SFeatureCls)lstLyr[0].GetData()).GDataBase.Name,
                    string.Join("，", lstLyr.Select(l => string.Format("{0}={1}:{2}", l.Name, ((SFeatureCls)l.GetData()).ClsName, ((SFeatureCls)l.GetData()).Count)))));
            }
            // One entry per package found in the folder, with its file name, converted database
            // URL and classes.
            foreach (InreamentVct vct in lstVct)
            {
                lstRead.Add(string.Format("增量成果包 {0} 转换为 {1}：{2}", Path.GetFileName(vct.strVctAchievePath), vct.strDbUrl, classes(vct.strDbUrl)));
            }
            // _increDatalst is static state left behind by StartUnionOper. Each item shows the
            // update layer and update-process layer as class:count pairs joined by a slash.
            if (IncrementUnionAlter._increDatalst != null)
            {
                lstRead.Add("打开的增量数据 " + string.Join("，", IncrementUnionAlter._increDatalst.Select(i => i.sfclsGx_dltb.ClsName + ":" + i.sfclsGx_dltb.Count + "/" + i.sfclsGxgc_dltb.ClsName + ":" + i.sfclsGxgc_dltb.Count)));
            }
            return string.Join("；", lstRead);
        }

        #endregion

        #region 读回

        /// <summary>
        /// 打开的变更项目最后记下的变更动作；没有时为null
        /// </summary>
        private static AlterAct LastAct()
        {
            // LastOrDefault gives null when the open project has no acts, which both callers treat
            // as failure.
            return GApp.g_alterManageObj.GetActInfoList(GApp.g_alterManageObj.m_openPrjObj.lPrjID).LastOrDefault();
        }

        /// <summary>
        /// 地图中图层strLyr里变更动作lActID新增的图元（TO_STATEID为其ID）与使之成为历史的图元（FROM_STATEID为其ID）的字段值
        /// </summary>
        private static string ReadChanged(string strLyr, long lActID, params string[] arrFlds)
        {
            // The layer is resolved by name in the current map; a missing layer gives null and
            // therefore the absent text.
            return ReadChanged(BaseGlobalOper.bridadorMapCurGetSfcls(strLyr), lActID, arrFlds);
        }

        /// <summary>
        /// 类sfcls里变更动作lActID新增的图元与使之成为历史的图元的字段值
        /// </summary>
        private static string ReadChanged(SFeatureCls sfcls, long lActID, params string[] arrFlds)
        {
            if (sfcls == null)
            {
                return "：地图中没有此图层";
            }
            // read runs one attribute filter and joins the requested fields of each matching
            // record with commas. Sorting the rows makes the text independent of record order. For
            // act 15 the two filters are TO_STATEID=15 and FROM_STATEID=15.
            Func<string, string> read = strFilter =>
            {
                List<string> lstRows = new List<string>();
                RecordSet rs = sfcls.Select(new QueryDef { Filter = strFilter });
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    Record rcd = rs.Att;
                    lstRows.Add(string.Join(",", arrFlds.Select(f => rcd.GetFldToStr(f))));
                }
                return string.Join(" | ", lstRows.OrderBy(s => s));
            };
            return string.Format("新增：{0}；成为历史：{1}", read("TO_STATEID=" + lActID), read("FROM_STATEID=" + lActID));
        }

        /// <summary>
        /// 样例工作空间（地图中地类图斑所在）的地理数据库名
        /// </summary>
        private static string SampleGdb()
        {
            // This is the database that DataCenterLayers registers as the data source of the
            // sample layers.
            return BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase.Name;
        }

        #endregion
    }

    /// <summary>
    /// 数据中心中入库的样例图层：建时如数据中心的入库把地理数据库登记为数据源（数据中心库 DC_PHYDS）、把各图层登记在系统库的
    /// 图层入库表 BRIDADOR_STORAGEDLYR1（专题、行政区划代码、年度与比例尺为 Subject、Region、Year、Scale），释放时撤去这些登记
    /// </summary>
    public class DataCenterLayers : IDisposable
    {
        /// <summary>
        /// 入库图层的专题、行政区划代码、年度与比例尺（I 为 1:1万）
        /// </summary>
        public const string Subject = "样例入库";
        /// <summary>
        /// ClassifyInfo is composed from Subject, Region and Year, so changing any of them keeps
        /// the layer rows and the classify text in step.
        /// </summary>
        public const string Region = "330102";
        public const string Year = "2023";
        public const string Scale = "I";

        /// <summary>
        /// 数据中心交给变更驱动的分类信息：专题、行政区划代码与年度
        /// </summary>
        public const string ClassifyInfo = "专题:" + Subject + ",行政区划代码:" + Region + ",年度:" + Year;

        /// <summary>
        /// One name ties the DC_PHYDS row to every layer row; Dispose deletes by this name, so any
        /// other rows using it are removed too.
        /// </summary>
        private const string m_strDs = "样例入库";

        public DataCenterLayers(string strGdb, params string[] arrLyrs)
        {
            // The data source goes into the data-center database, and each layer row goes into the
            // system database. The layer's short name and full name both take strLyr because @p4
            // appears twice.
            Exec(false, "INSERT INTO DC_PHYDS ([数据源名], [服务器], [服务], [用户], [密码]) VALUES (@p0, 'MapGisLocal', @p1, '', '')", m_strDs, strGdb);
            foreach (string strLyr in arrLyrs)
            {
                Exec(true, "INSERT INTO BRIDADOR_STORAGEDLYR1 ([专题], [行政区划代码], [年度], [比例尺], [图层简称标注], [数据源名], [GDB类型], [图层全名]) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 'sfcls', @p4)",
                    Subject, Region, Year, Scale, strLyr, m_strDs);
            }
        }

        public void Dispose()
        {
            // Both deletes match on the data source name only, undoing every row the constructor
            // inserted.
            Exec(false, "DELETE FROM DC_PHYDS WHERE [数据源名]=@p0", m_strDs);
            Exec(true, "DELETE FROM BRIDADOR_STORAGEDLYR1 WHERE [数据源名]=@p0", m_strDs);
        }

        /// <summary>
        /// 在系统库（bSys）或数据中心库中以arrVals为参数@p0、@p1…执行SQL
        /// </summary>
        private static void Exec(bool bSys, string strSql, params string[] arrVals)
        {
            // For the system database the connection string is cut so it starts at "Data Source=",
            // and that connection is opened here. The data-center connection from DcDataBase.Open
            // is not opened here.
            string strSysConn = Bridador.BaseOper.BaseDb.acGetSysDBConnectString();
            using (System.Data.SQLite.SQLiteConnection conn = bSys ? new System.Data.SQLite.SQLiteConnection(strSysConn.Substring(strSysConn.IndexOf("Data Source="))) : Bridador.BaseDC.DC.DcDataBase.Open())
            using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(strSql, conn))
            {
                if (bSys)
                {
                    conn.Open();
                }
                // Values bind by index to @p0, @p1 …, so the order of arrVals must match the
                // placeholders in strSql.
                for (int i = 0; i < arrVals.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, arrVals[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 增量合并窗口（IncrementUnionAlter.StartUnionOper 的调用者的窗口）：基础数据（VCT）、各乡镇增量成果包所在的文件夹、合并结果的文件夹，
    /// 是否合并相邻属性相同的图斑、是否更新村级调查区与行政区
    /// </summary>
    public class FormIncrementUnion : Form
    {
        private readonly TextBox m_txtBase = new TextBox();
        private readonly TextBox m_txtPack = new TextBox();
        private readonly TextBox m_txtDes = new TextBox();
        private readonly CheckBox m_chkUnion = new CheckBox { Text = "合并相邻属性相同的图斑", AutoSize = true };
        private readonly CheckBox m_chkXzq = new CheckBox { Text = "更新村级调查区和行政区", AutoSize = true };

        /// <summary>
        /// All paths are trimmed; an empty result folder is passed on as empty, and StartUnion then
        /// skips preparing it.
        /// </summary>
        public string BaseVct { get { return m_txtBase.Text.Trim(); } }
        public string PackDir { get { return m_txtPack.Text.Trim(); } }
        public string DesDir { get { return m_txtDes.Text.Trim(); } }
        public bool Union { get { return m_chkUnion.Checked; } }
        public bool UpdateXzq { get { return m_chkXzq.Checked; } }

        public FormIncrementUnion(string strBase, string strPack, string strDes)
        {
            Text = "增量合并";
            ClientSize = new Size(560, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            // Row 0 browses for a VCT file; rows 1 and 2 browse folders starting from the current
            // text.
            AddRow(0, "基础数据(VCT)：", m_txtBase, strBase, () =>
            {
                OpenFileDialog dlg = new OpenFileDialog { Filter = "VCT文件|*.vct;*.VCT" };
                return dlg.ShowDialog(this) == DialogResult.OK ? dlg.FileName : null;
            });
            AddRow(1, "增量成果包文件夹：", m_txtPack, strPack, () => PickFolder(m_txtPack.Text));
            AddRow(2, "合并结果文件夹：", m_txtDes, strDes, () => PickFolder(m_txtDes.Text));
            m_chkUnion.Location = new Point(12, 118);
            m_chkXzq.Location = new Point(260, 118);
            // Setting DialogResult on the buttons closes the modal dialog with that result, which
            // StartUnion checks.
            Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(360, 160), Size = new Size(80, 28) };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(460, 160), Size = new Size(80, 28) };
            Controls.AddRange(new Control[] { m_chkUnion, m_chkXzq, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void AddRow(int iRow, string strLabel, TextBox txt, string strText, Func<string> pick)
        {
            // Rows are 34 px apart from y=14, so rows 0, 1 and 2 sit at 14, 48 and 82 and the
            // check boxes at 118 fall below them.
            int y = 14 + iRow * 34;
            txt.Text = strText;
            txt.Location = new Point(130, y);
            txt.Width = 370;
            Button btn = new Button { Text = "...", Location = new Point(508, y - 1), Size = new Size(36, 24) };
            btn.Click += (s, e) =>
            {
                string strPicked = pick();
                // A cancelled picker returns null, leaving the current text unchanged.
                if (!string.IsNullOrEmpty(strPicked))
                {
                    txt.Text = strPicked;
                }
            };
            Controls.AddRange(new Control[] { new Label { Text = strLabel, Location = new Point(12, y + 3), AutoSize = true }, txt, btn });
        }

        private string PickFolder(string strStart)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = strStart };
            return dlg.ShowDialog(this) == DialogResult.OK ? dlg.SelectedPath : null;
        }
    }
}
