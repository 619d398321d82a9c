/*
 * Tests that drive survey screens against a sample workspace and check what they write. Most tests
 * open a screen through OpenScreen, set its controls through Member, and press its handlers
 * through Press, which returns the texts of the messages shown. Results are then read back from
 * the map's classes (Flds, ClsFlds, ReadFlds) or from database and spreadsheet files. Some tests
 * pass the closed dialog to SurveyJobs.AfterOk, as the launcher would, so the work the dialog only
 * collects input for is also checked. VillageRegionSample and OpenLandKzArea2 prepare edited
 * samples for the area-balancing tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensAreasAndExtraction = { "调查界面:FrmCreateDltbByP", "调查界面:FrmCreateDltbFhzj", "调查界面:FrmCreateJHTB", "调查界面:FrmExtractCoal",
            "调查界面:FrmDltbKzArea", "调查界面:FrmDltbToXzq", "调查界面:FrmKzArea", "调查界面:FrmExportDb", "调查界面:FrmImportDb",
            "调查界面:FrmImportData2", "调查界面:FrmNewPrj", "调查界面:FrmGetZDByDltb",
            "调查界面:FrmGenJztbxxb", "调查界面:FrmGetAtt_SD", "调查界面:FrmParmView", "调查界面:FrmMergeBuilding", "调查界面:FrmMergeGdb", "调查界面:FrmProjTrans", "调查界面:FrmProduceAnnotation",
            "调查界面:FrmPickLinAndSetAtt", "调查界面:FrmKzArea2", "调查界面:FrmFrmBgbTblByStep", "调查界面:FrmLyrToTbl", "调查界面:FrmExTable" };

        /// <summary>
        /// 样例改为村级行政区：行政区为村级（12位代码），柳翠井社区的调查面积为strArea
        /// </summary>
        public static string VillageRegionSample(string strArea)
        {
            // In the EditedSample callback, lines outside the 行政区 section and the section's own
            // header line (where s equals l) are kept. The line containing |330102002| yields
            // null. Any other data line is replaced by the three lines after the 类|村级行政区| header
            // in Sample/workspace.txt, each with "|0|100000000" appended. In those lines, 柳翠井社区's
            // 80000 becomes strArea; for example, "80030" gives "柳翠井社区||80030".
            return EditedSample((s, l) => !s.StartsWith("类|行政区|") || l == s ? l
                : l.Contains("|330102002|") ? null : string.Join("\n", File.ReadLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "workspace.txt"))
                    .SkipWhile(r => !r.StartsWith("类|村级行政区|")).Skip(1).Take(3).Select(r => r + "|0|100000000")).Replace("柳翠井社区||80000", "柳翠井社区||" + strArea));
        }

        /// <summary>
        /// 在陆地样例上打开面积调平窗口：图斑、村级调查区、行政区均为陆地（描述说明00），村级调查区的座落单位代码为19位；
        /// 窗口的调用者先Init（取三个图层并检查字段）再显示：启动程序如调用者所做
        /// </summary>
        public static FrmKzArea2 OpenLandKzArea2(out StartContext c)
        {
            // mark sets field n of a pipe-separated data line to "00". For n == 3 it also
            // right-pads field 1 with '0' to 19 characters, so "330102001001" becomes
            // "3301020010010000000".
            Func<string, int, string> mark = (l, n) => { string[] arr = l.Split('|'); arr[n] = "00"; arr[1] = n == 3 ? arr[1].PadRight(19, '0') : arr[1]; return string.Join("|", arr); };
            // Only data lines are marked, because s != l excludes each section's header line. 地类图斑
            // rows get field 23 set and 村级调查区 rows get field 3 set, so only village rows get the
            // 19-character code.
            c = NewSample(EditedSample((s, l) => s.StartsWith("类|地类图斑|") && s != l ? mark(l, 23) : s.StartsWith("类|村级调查区|") && s != l ? mark(l, 3) : l));
            return OpenScreen<FrmKzArea2>(c);
        }

        [Fact]
        public void ManagedParcelsAreCutByApprovedLand()
        {
            StartContext c;
            FrmCreateDltbByP frm = OpenScreen<FrmCreateDltbByP>(out c);
            // The output class goes into the same database as 地类图斑, found by replacing the class
            // name at the end of its URL.
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/管理层图斑");
            // With no save path set, the first press only prompts. The path is filled in
            // afterwards, so the same handler is checked on both branches.
            Assert.Equal(new[] { "：请输入保存路径！" }, Press(frm, "btnCreate_Click"));
            Member<Control>(frm, "cmbEditSave").Text = strUrl;
            Assert.Equal(new[] { "：生成完成！" }, Press(frm, "btnCreate_Click"));
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl);
            // 批准范围内的部分留原属性；其外的部分权属性质为20，按座落单位接着最大图斑编号编号
            Assert.Equal("图斑编号=1,地类编码=0101,权属性质=10,mpArea=2500 | 图斑编号=2,地类编码=0103,权属性质=30,mpArea=2500 | 图斑编号=3,地类编码=0702,权属性质=30,mpArea=5000 | "
                + "图斑编号=3,地类编码=,权属性质=20,mpArea=37500 | 图斑编号=4,地类编码=,权属性质=20,mpArea=37500 | 图斑编号=4,地类编码=,权属性质=20,mpArea=75000 | 图斑编号=5,地类编码=,权属性质=20,mpArea=160000",
                SurveyOperJobs.ReadFlds(sfcls, "图斑编号", "地类编码", "权属性质", "mpArea"));
        }

        [Fact]
        public void LandClassSymbolNotesAreCreatedForTheTickedCodes()
        {
            // The parcels in the sample are 40000, 40000, 80000 and 160000 in area (see the import
            // test below). Several expected sums in this file rest on these figures.
            StartContext c = NewSample();
            FrmCreateDltbFhzj frm = OpenScreen<FrmCreateDltbFhzj>(c);
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dtDlbm");
            // All ticks are cleared first, so the empty-selection message can be reached whatever
            // the configuration ticks by default.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                dr["选择"] = false;
            }
            Assert.Equal(new[] { "：请选择需要生成符号注记的地类！" }, Press(frm, "btnUpdate_Click"));
            dt.Select("地类编码 in ('0101','0301')").ToList().ForEach(dr => dr["选择"] = true);
            // 前一次已建（空的）注记类DLTBFHZJ：问是否重新生成，答“是”
            Assert.Equal(new[] { "提示：地类图斑符号注记已经存在,是否重新生成？", "：生成完成" }, Press(frm, "btnUpdate_Click", f => DialogResult.Yes));
            // 所选地类的图斑各在其注记点上得一个注记，加入地图
            Assert.Equal("要素代码=0101,注记内容=0101,左下角X坐标=500100,左下角Y坐标=3300100 | 要素代码=0301,注记内容=0301,左下角X坐标=500600,左下角Y坐标=3300200",
                Flds("地类图斑符号注记", "要素代码", "注记内容", "左下角X坐标", "左下角Y坐标"));
        }

        [Fact]
        public void SheetsOverEitherPolygonOfTheRefinementLayerAreRefined()
        {
            // 细分范围为行政区的两个街道：与其中任一个相交的1:1000图幅都按1:500细分，湖滨街道一侧的也是
            StartContext c = NewSample();
            string strRange = BaseGlobalOper.bridadorMapCurGetLayer("行政区").URL;
            string strJhtb = BaseGlobalOper.bridadorMapCurGetLayer("接合图表").URL;
            // The 行政区 layer serves both as the range and as the refinement polygons for scale K.
            // Refinement therefore applies to every sheet that meets either street.
            Answer(() => new MapBreathOper().GenerateJhtb(strRange, "J", strJhtb, new Dictionary<string, string> { { "K", strRange } }));
            // 两行两列共4幅1:1000，各分为4幅1:500
            Assert.Equal(Enumerable.Repeat("比例尺=K", 16), ClsFlds(strJhtb, "比例尺").Split(new[] { " | " }, StringSplitOptions.None));
        }

        [Fact]
        public void SheetEdgeOnATwentyMinuteLatitudeGivesWholeMinutes()
        {
            // 1:10万图幅的南边在40°20′：度分秒为40度20分0秒，不是19分60秒
            int nDegree, nMinute;
            double dSecond;
            // 20 / 60.0 is not exact in binary floating point. A conversion that truncates minutes
            // could yield 19 minutes and about 60 seconds, so the expected text pins the result to
            // 40 20 0.
            MapBreathOper.CoorConvert(40 + 20 / 60.0, out nDegree, out nMinute, out dSecond);
            Assert.Equal("40 20 0", nDegree + " " + nMinute + " " + dSecond);
        }

        [Fact]
        public void ThousandScaleSheetNumberHasFourDigitRowAndColumn()
        {
            // 1:1000（J）每4度有1152行：东经117.5°北纬39.9°在第29行第673列，行列号各4位
            double dStartX, dStartY;
            // The expected number shows the row (0029) and the column (0673) each written with
            // four digits after the J50J prefix.
            Assert.Equal("J50J00290673", new MapBreathOper().CountBreadthSerialNumber(117.5, 39.9, 9, "J", out dStartX, out dStartY));
        }

        [Fact]
        public void InputDialogsHandOnTheirChoices()
        {
            // 接合图表生成的输入：范围图层行政区、存放图层接合图表（按名预选），比例尺取首字母
            StartContext c;
            FrmCreateJHTB frmJhtb = OpenScreen<FrmCreateJHTB>(out c);
            Control cboDes = Member<Control>(frmJhtb, "layerSelectComboBoxDesLayer");
            // The destination combo is cleared so the missing-destination prompt appears before a
            // valid layer is chosen.
            cboDes.Text = "";
            Assert.Equal(new[] { "：请选择存放位置" }, Press(frmJhtb, "stbOK_Click"));
            // Selecting by layer handle picks the 接合图表 layer itself; text alone was just shown not
            // to be enough to pass validation.
            Member<MapGIS.Desktop.UI.Controls.LayerSelectComboBox>(frmJhtb, "layerSelectComboBoxDesLayer").SelectItemByHandle(BaseGlobalOper.bridadorMapCurGetLayer("接合图表").Handle);
            // An empty message list together with DialogResult.OK means the dialog closed without
            // prompting.
            Assert.Empty(Press(frmJhtb, "stbOK_Click"));
            Assert.Equal(DialogResult.OK, frmJhtb.DialogResult);
            // The scale is checked as "H", the initial letter of the chosen scale, followed by the
            // two layer URLs.
            Assert.Equal("H " + BaseGlobalOper.bridadorMapCurGetLayer("行政区").URL + " " + BaseGlobalOper.bridadorMapCurGetLayer("接合图表").URL,
                frmJhtb.m_strScale + " " + frmJhtb.m_strUrlRange + " " + frmJhtb.m_strUrlJhtb);
            // 范围与中央经线取自范围图层
            Assert.Equal("500000 3300000 500800 3300400 1200000", string.Join(" ", new[] { "txt_x1", "txt_y1", "txt_x2", "txt_y2", "textEdit1" }.Select(s => Member<Control>(frmJhtb, s).Text)));
            // 启动程序按所选生成：行政区范围内的1:5000图幅（默认勾选整秒处打点：图廓由MapSheetTool按图幅的秒数得出）
            Answer(() => SurveyJobs.AfterOk(frmJhtb, c));
            // After AfterOk, exactly one 1:5000 sheet is written. Its area is derived from the
            // sheet's second-based outline, not from the range.
            Assert.Equal("图幅号=H51H105001,比例尺=H,图幅面积=6975515", ClsFlds(frmJhtb.m_strUrlJhtb, "图幅号", "比例尺", "图幅面积"));

            // 采煤塌陷地提取的输入：默认存到地类图斑所在库的采煤塌陷地
            FrmExtractCoal frmCoal = OpenScreen<FrmExtractCoal>(c);
            // The first press comes before any range is chosen, so it only prompts.
            Assert.Equal(new[] { "：请选择提范围" }, Press(frmCoal, "smbtnConfrim_Click"));
            Member<Control>(frmCoal, "layerSelectComboBoxRange").Text = "行政区";
            Assert.Empty(Press(frmCoal, "smbtnConfrim_Click"));
            Assert.Equal(DialogResult.OK, frmCoal.DialogResult);
            // The default output is the 采煤塌陷地 class under /sfcls/ in the database of 地类图斑.
            Assert.Equal("裁剪 地类图斑 行政区 " + BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase.URL + "/sfcls/采煤塌陷地",
                frmCoal.m_strMode + " " + frmCoal.m_strLayer + " " + frmCoal.m_strRange + " " + frmCoal.m_strUrl);

            // 居民点聚合的输入：源与存放图层、距离与空洞面积容差
            FrmMergeBuilding frmMerge = OpenScreen<FrmMergeBuilding>(c);
            Member<Control>(frmMerge, "layerSelectComboBoxSrc").Text = "地类图斑";
            Member<Control>(frmMerge, "layerSelectComboBoxSave").Text = "居民点合并";
            // Emptying the distance box triggers the tolerance prompt; 5 is then entered to pass.
            Member<Control>(frmMerge, "textEditDis").Text = "";
            Assert.Equal(new[] { "：请填写距离容差" }, Press(frmMerge, "btnOK_Click"));
            Member<Control>(frmMerge, "textEditDis").Text = "5";
            Assert.Empty(Press(frmMerge, "btnOK_Click"));
            Assert.Equal(DialogResult.OK, frmMerge.DialogResult);
            // The hole-area tolerance 400 and the flag True are the form's defaults, since this
            // test never sets them.
            Assert.Equal(BaseGlobalOper.bridadorMapCurGetLayer("地类图斑").URL + " " + BaseGlobalOper.bridadorMapCurGetLayer("居民点合并").URL + " 5 400 True",
                frmMerge.strSrcUrl + " " + frmMerge.strSaveUrl + " " + frmMerge.dis + " " + frmMerge.dHoleArea + " " + frmMerge.bUnionPre);
            // 启动程序按所填聚合：相距5米以内的四个图斑聚为一个
            Answer(() => SurveyJobs.AfterOk(frmMerge, c));
            // All four parcels fall within 5 m of one another, so one feature remains: 40000 +
            // 40000 + 80000 + 160000 = 320000.
            Assert.Equal("地类编码=0101,mpArea=320000", Flds("居民点合并", "地类编码", "mpArea"));
        }

        [Fact]
        public void ParcelAreasAreBalancedToTheControlArea()
        {
            StartContext c;
            FrmDltbKzArea frm = OpenScreen<FrmDltbKzArea>(out c);
            // The label starts at the current parcel total, 320000. Pressing OK with the control
            // area left unchanged gives the possible-error warning.
            Assert.Equal("320000", Member<Control>(frm, "lblTbmj").Text);
            Assert.Equal(new[] { "提示：您输入的国家下发控制面积可能存在错误！" }, Press(frm, "btnOK_Click"));
            // 如用户逐字键入（每个字替换选中的文字，经过编辑框的掩码）
            foreach (char ch in "320050")
            {
                Member<DevExpress.XtraEditors.TextEdit>(frm, "txtGjKzmj").SelectedText = ch.ToString();
            }
            Assert.Equal(new[] { "：调平完成！" }, Press(frm, "btnOK_Click"));
            Assert.Equal("320050", Member<Control>(frm, "lblTbmj").Text);
            // 差额按0.01步长均分到各村，村内再分到图斑
            Assert.Equal("图斑面积=40008.33 | 图斑面积=40008.33 | 图斑面积=80016.67 | 图斑面积=160016.67", Flds("地类图斑", "图斑面积"));
            // 仅处理陆地调到320100，再不区分陆地和海岛调到320200：各村的面积取陆地调平后的图斑面积，总面积调到控制面积
            DevExpress.XtraEditors.RadioGroup radio = Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroup1");
            // The second and third runs start from the already balanced areas. Each run must move
            // the label to its new control area.
            Click(radio, "仅处理陆地");
            Member<Control>(frm, "txtGjKzmj").Text = "320100";
            Assert.Equal(new[] { "：调平完成！" }, Press(frm, "btnOK_Click"));
            Assert.Equal("320100", Member<Control>(frm, "lblTbmj").Text);
            Click(radio, "不区分陆地和海岛");
            Member<Control>(frm, "txtGjKzmj").Text = "320200";
            Assert.Equal(new[] { "：调平完成！" }, Press(frm, "btnOK_Click"));
            Assert.Equal("320200", Member<Control>(frm, "lblTbmj").Text);
        }

        [Fact]
        public void RegionControlAreasAreBalancedToTheParcels()
        {
            // 柳翠井社区的调查面积比其图斑多30
            StartContext c;
            FrmDltbToXzq frm = OpenScreen<FrmDltbToXzq>(out c, VillageRegionSample("80030"));
            // The control label is the sum of the region areas, 80030 + 80000 + 160000 = 320030.
            // The parcel total stays at 320000.
            Assert.Equal("320030 320000", Member<Control>(frm, "lblKzmj").Text + " " + Member<Control>(frm, "lblTbmj").Text);
            Assert.Equal(new[] { "：调平完成！" }, Press(frm, "btnOK_Click"));
            // 行政区的调查面积改为其图斑面积之和
            Assert.Equal("调查面积=80000 | 调查面积=80000 | 调查面积=160000", Flds("行政区", "调查面积"));
            Assert.Equal("320000", Member<Control>(frm, "lblKzmj").Text);

            // 再按国家下发的控制面积调平（图斑与行政区）
            FrmKzArea frmKz = OpenScreen<FrmKzArea>(c);
            // This screen's warning text differs from FrmDltbKzArea's by having no trailing "！".
            Assert.Equal(new[] { "提示：您输入的国家下发控制面积可能存在错误" }, Press(frmKz, "btnOK_Click"));
            Member<Control>(frmKz, "txtGjKzmj").Text = "320050";
            Assert.Equal(new[] { "：调平完成！" }, Press(frmKz, "btnOK_Click"));
            // 差额按0.01步长分到图斑，各行政区取其范围内图斑面积之和
            Assert.Equal("图斑面积=40008.33 | 图斑面积=40008.33 | 图斑面积=80008.34 | 图斑面积=160025", Flds("地类图斑", "图斑面积"));
            Assert.Equal("调查面积=80016.66 | 调查面积=80008.34 | 调查面积=160025", Flds("行政区", "调查面积"));
        }

        [Fact]
        public void RegionClassesAreExportedToAnSqliteDbAndBack()
        {
            StartContext c;
            FrmExportDb frm = OpenScreen<FrmExportDb>(out c);
            // ChooseData answers the class-selection dialog with the 地类图斑 URL, which becomes the
            // first tree node.
            Press(frm, "btnSelect_Click", ChooseData(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL));
            Assert.Equal(new[] { "：当前未指定保存的Db文件的路径!" }, Press(frm, "simpleBtnSave_Click"));
            // The .db file is placed next to the workspace file, so the import below can read it
            // back from the same path.
            string strDb = Path.Combine(Path.GetDirectoryName(c.Workspace), "导出.db");
            Member<Control>(frm, "btnEditSelectSavePath").Text = strDb;
            // 表名改为图斑备份，几何以WKT写入TBFW
            Member<DevExpress.XtraTreeList.TreeList>(frm, "trlSfclsShow").Nodes[0].SetValue("DbTblName", "图斑备份");
            Assert.Empty(Press(frm, "simpleBtnSave_Click"));
            // The WKT is the first parcel's 200 m square, which matches its mpArea of 40000 after
            // import.
            Assert.Equal("1,0101,POLYGON Z ((500000 3300000 0, 500200 3300000 0, 500200 3300200 0, 500000 3300200 0, 500000 3300000 0))",
                ReadDb(strDb, "select 图斑编号, 地类编码, TBFW from 图斑备份 where 图斑编号='1'"));

            // 再由Db导入工作空间的库：表成为同名区类
            FrmImportDb frmImp = OpenScreen<FrmImportDb>(c);
            Assert.Equal(new[] { "：当前未选择任何待导入为简单要素类的表!" }, Press(frmImp, "simpleBtnImport_Click"));
            // 如选了Db文件（选择文件对话框之后的处理）
            MethodInfo fill = typeof(FrmImportDb).GetMethod("FillTrlByTblNames", BindingFlags.NonPublic | BindingFlags.Instance);
            fill.Invoke(frmImp, new object[] { new List<string> { "图斑备份" } });
            Member<Control>(frmImp, "btnSelectDbPath").Text = strDb;
            string strGdb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase.URL;
            // 点MapGIS数据库框，在本机地理数据库中选工作空间的库
            Answer(() => Click(Member<Control>(frmImp, "btnEditSelectSaveHdfPath")), f =>
            {
                ListBox lst = f.Controls.OfType<ListBox>().Single();
                lst.SelectedItem = lst.Items.Cast<string>().Single(u => string.Equals(u, strGdb, StringComparison.OrdinalIgnoreCase));
                return null;
            });
            Assert.Empty(Press(frmImp, "simpleBtnImport_Click"));
            // The imported class has the same name as the table and keeps all four rows and their
            // areas.
            Assert.Equal("图斑编号=1,地类编码=0101,mpArea=40000 | 图斑编号=2,地类编码=0103,mpArea=40000 | 图斑编号=3,地类编码=0702,mpArea=80000 | 图斑编号=4,地类编码=0301,mpArea=160000",
                SurveyOperJobs.ReadFlds((SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strGdb + "/sfcls/图斑备份"), "图斑编号", "地类编码", "mpArea"));
        }

        [Fact]
        public void NewProjectImportsDataThenUpgradesIt()
        {
            StartContext c;
            FrmNewPrj frm = OpenScreen<FrmNewPrj>(out c);
            Assert.Equal(new[] { "提示：请先选择需要导入的数据！" }, Press(frm, "btnUpdate_Click"));
            // 另一个库中的地类图斑（追加到同名图层）与地图中没有的类（建在工作空间的库中并加入地图）
            string strText = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(strText, new[] { "参照系|CGCS2000 3度带 120E|1200000|40", "类|地类图斑|Reg|地类编码:Str,地类名称:Str,座落单位代码:Str",
                "POLYGON((500800 3300000,500900 3300000,500900 3300100,500800 3300100,500800 3300000))|0601|工业用地|330102002001", "类|外来图斑|Reg|地类编码:Str",
                "POLYGON((500800 3300100,500900 3300100,500900 3300200,500800 3300200,500800 3300100))|1101" });
            SampleWorkspace.Build(strText, Path.Combine(MapGIS.GeoDataBase.Server.GdbDir, "外来.hdf"));
            // 导入窗口：没有选数据时提示
            FrmImportData2 frmImp = Member<FrmImportData2>(frm, "_frmImportData");
            // Clicking the import form's only panel's 确定 button before anything is chosen yields
            // the no-data prompt.
            Assert.Equal(new[] { "：请选择需要导入的数据！" }, Answer(() => Raise(frmImp.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == "确定"), "Click", EventArgs.Empty)));
            // The callback fills the dialog's URL list with both classes of 外来 as if the user had
            // chosen them, and returns null.
            Press(frm, "simpleButton1_Click", f =>
            {
                Member<ListBox>(f, "m_lstBoxUrl").Items.AddRange(new object[] { "gdbp://MapGisLocal/外来/sfcls/地类图斑", "gdbp://MapGisLocal/外来/sfcls/外来图斑" });
                return null;
            });
            // 第一步导入，第二步的结构升级窗口按“确定”，其后各步依次做完（第三步的地类编码升级配置属于其窗口FrmUpdateDlbm）
            List<string> lstShown = Press(frm, "btnUpdate_Click");
            // The first message is the structure-upgrade window; the last is the completion
            // message, after all steps have run.
            Assert.Equal("结构升级：", lstShown.First());
            Assert.Equal("：数据导入完成！", lstShown.Last());
            // The appended parcel comes last in 地类图斑, so only the final record is compared.
            Assert.Equal("地类编码=0601,座落单位代码=330102002001", Flds("地类图斑", "地类编码", "座落单位代码").Split('|').Last().Trim());
            Assert.Equal("地类编码=1101", Flds("外来图斑", "地类编码"));
            // Row 0 of the step table, the import step, is marked 完成.
            Assert.Equal("完成", Member<System.Data.DataTable>(frm, "m_dtStep").Rows[0]["状态"]);
        }

        [Fact]
        public void LandLotsAreMergedFromParcelsWithEqualFields()
        {
            StartContext c = NewSample();
            FrmGetZDByDltb frm = OpenScreen<FrmGetZDByDltb>(c);
            Assert.Equal(new[] { "提示：请选择保存路径！" }, Press(frm, "btnOutPut_Click"));
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/提取宗地");
            Member<Control>(frm, "btnSave").Text = strUrl;
            // 权属性质、座落单位代码、权属单位代码相等的相邻图斑合为一宗：柳翠井社区的两个图斑同为集体（30）
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "权属性质", "30" } });
            Assert.Equal(new[] { "：合并成功" }, Press(frm, "btnOutPut_Click"));
            Assert.Equal("座落单位代码=330102001001,mpArea=80000 | 座落单位代码=330102001002,mpArea=80000 | 座落单位代码=330102002001,mpArea=160000",
                SurveyOperJobs.ReadFlds((SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl), "座落单位代码", "mpArea"));
            Assert.NotNull(BaseGlobalOper.bridadorMapCurGetLayer("提取宗地"));
        }

        [Fact]
        public void EvidenceParcelTableIsPrepared()
        {
            // 举证图斑（带图斑预编号TBYBH）压盖旱地与宅基地
            string strDir = EditedSample((s, l) => l.StartsWith("类|监测图斑|") ? "类|举证图斑|Reg|TBYBH:Str\nPOLYGON((500250 3300150,500350 3300150,500350 3300250,500250 3300250,500250 3300150))|JZ001\n" + l : l);
            StartContext c;
            FrmGenJztbxxb frm = OpenScreen<FrmGenJztbxxb>(out c, strDir);
            Assert.Equal(new[] { "提示：[举证图斑] [举证图斑预编号] [保存路径]不能为空！" }, Press(frm, "btnGen_Click"));
            ComboBox cbo = Member<ComboBox>(frm, "layerSelectCbo");
            // Selecting the layer fills the pre-number field combo. The assertion shows that TBYBH
            // is picked by name.
            cbo.SelectedIndex = cbo.FindStringExact("举证图斑");
            Assert.Equal("TBYBH", Member<Control>(frm, "cboJztbybhFld").Text);
            Assert.Empty(Press(frm, "btnGen_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 初始化（检查两层的属性与空间范围）通过，结果表的路径按区县代码与名称
            Assert.True(frm.oper.BIsInit);
            // The result path goes in the sample folder and is named from county code 330102 and
            // county name 上城区.
            Assert.Equal(Path.Combine(strDir, "(330102)上城区举证图斑信息表.mdb"), frm.oper.SaveFilePath);
            // 启动程序如调用者生成：举证图斑与地类图斑叠加，压盖到的两个图斑（各5000平方米）连同预编号写入该 .mdb（OLE DB）
            Assert.EndsWith("举证图斑信息表 2 条", (string)SurveyJobs.AfterOk(frm, c));
            Assert.Equal("330102,上城区,330102001000002,JZ001 | 330102,上城区,330102001000003,JZ001", ReadDb(frm.oper.SaveFilePath, "select 行政区划代码, 县名, 对应三调图斑标识码, 举证图斑预编号 from 举证图斑信息表 order by 序号"));
        }

        [Fact]
        public void WetlandParcelsAreExtractedByLandClass()
        {
            StartContext c;
            FrmGetAtt_SD frm = OpenScreen<FrmGetAtt_SD>(out c);
            Assert.Equal(new[] { "：请选择存放路径" }, Press(frm, "btnCreate_Click"));
            // 东坡路社区的图斑改为内陆滩涂（湿地）
            AlterActTests.SetAtt("地类图斑", 4, new Dictionary<string, string> { { "地类编码", "1106" }, { "地类名称", "内陆滩涂" } });
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/湿地图斑");
            Member<Control>(frm, "buttonEdit2").Text = strUrl;
            Assert.Equal(new[] { "：生成完成" }, Press(frm, "btnCreate_Click"));
            Assert.Equal("地类编码=1106,座落单位代码=330102002001,mpArea=160000", SurveyOperJobs.ReadFlds((SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl), "地类编码", "座落单位代码", "mpArea"));
        }

        [Fact]
        public void YearlyChangeParametersAreShownFromItsIniFile()
        {
            // 年度变更流量对比写下的参数文件（工程文档旁的流量对比结果\Ndchange.ini）
            StartContext c = NewSample();
            // The parameter file lives in 流量对比结果 next to the workspace file; the folder must exist
            // before writing.
            string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), "流量对比结果");
            Directory.CreateDirectory(strDir);
            File.WriteAllLines(Path.Combine(strDir, "Ndchange.ini"), new[] { "[汇总信息]", "DLTB2=gdbp://MapGisLocal/二调/sfcls/DLTB", "DLTB3=gdbp://MapGisLocal/样例/sfcls/地类图斑", "PRE=N2026" });
            FrmParmView frm = OpenScreen<FrmParmView>(c);
            // 各结果类的URL由三调地类图斑所在库与前缀得出
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dt");
            // Rows with an empty URL are skipped. Each result URL combines the DLTB3 database with
            // the PRE prefix and a fixed suffix, such as N2026DltbHis.
            Assert.Equal("二调地类图斑=gdbp://MapGisLocal/二调/sfcls/DLTB | 三调地类图斑=gdbp://MapGisLocal/样例/sfcls/地类图斑 | 地类图斑历史=gdbp://MapGisLocal/样例/sfcls/N2026DltbHis | "
                + "地类图斑更新=gdbp://MapGisLocal/样例/sfcls/N2026DltbGx | 地类图斑更新过程=gdbp://MapGisLocal/样例/sfcls/N2026DltbGxgc | 流量表=gdbp://MapGisLocal/样例/ocls/N2026Ndchange",
                string.Join(" | ", dt.Rows.Cast<System.Data.DataRow>().Where(r => r[1].ToString() != "").Select(r => r[0] + "=" + r[1])));
        }

        [Fact]
        public void WorkspacesAreMergedIntoANewDocument()
        {
            StartContext c;
            FrmMergeGdb frm = OpenScreen<FrmMergeGdb>(out c);
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dt");
            // 合并结果存在另一个文件夹中
            string strMapx = Path.Combine(Path.GetDirectoryName(c.Workspace), "合并结果", "合并.mapx");
            // The output folder 合并结果 does not exist beforehand, so the merge must create it.
            Member<Control>(frm, "btneSavePath").Text = strMapx;
            Assert.Equal(new[] { "提示：请先添加需要合并的mapx文件！" }, Press(frm, "btnMarge_Click"));
            // 如“添加”选了工作空间的地图文档（mapx与hdf同名同目录）
            dt.Rows.Add(true, "样例", Path.ChangeExtension(c.Workspace, ".mapx"));
            Assert.Empty(Press(frm, "btnMarge_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 启动程序如调用者合并（初始化已检查各图层的参考系）：按第一个文档建合并.mapx与其旁的同名库，图层数据抄入该库文件
            Assert.Equal("合并完成", SurveyJobs.AfterOk(frm, c));
            Assert.True(File.Exists(strMapx));
            // The merged .hdf is opened directly as SQLite. group_concat returns the parcel codes
            // in stored order.
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.ChangeExtension(strMapx, ".hdf")))
            {
                conn.Open();
                Assert.Equal("0101,0103,0702,0301", string.Join(",", new System.Data.SQLite.SQLiteCommand("SELECT group_concat(地类编码) FROM 地类图斑", conn).ExecuteScalar()));
            }
        }

        [Fact]
        public void ParcelsAreProjectedIntoAnotherZone()
        {
            StartContext c;
            FrmProjTrans frm = OpenScreen<FrmProjTrans>(out c);
            Assert.Equal(new[] { "：[源数据][目的数据目录][目的数据名称][目的参考系]不能为空！" }, Press(frm, "btnProjTrans_Click"));
            ComboBox cbo = Member<ComboBox>(frm, "srcLayerSelectCbo");
            cbo.SelectedIndex = cbo.FindStringExact("地类图斑");
            Member<MapGIS.Desktop.UI.Controls.LayerSelectComboBox>(frm, "desLayerSelectCbo").AddItemByUrl("gdbp://MapGisLocal/样例");
            Member<Control>(frm, "txtDesName").Text = "地类图斑39";
            // 如在参照系对话框中选了39带（中央经线117度）
            MapGIS.GeoObjects.SpatialRef.SRefData sref = new MapGIS.GeoObjects.SpatialRef.SRefData { SRSName = "CGCS2000 3度带 117E", GCSName = "中国2000坐标系", ProjName = "Gauss", Lon = 1170000, Zone = 39, ZoneType = 3 };
            // m_DesSref is private and normally set by the reference dialog, so it is set through
            // reflection; the button text mirrors the name.
            typeof(FrmProjTrans).GetField("m_DesSref", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frm, sref);
            Member<Control>(frm, "btnDesSres").Text = sref.SRSName;
            Assert.Equal(new[] { "提示：转换成功！" }, Press(frm, "btnProjTrans_Click"));
            // 向西换带3度：东坐标约增29万米，离中央经线远了，高斯投影的面积略增
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(frm.m_strDesUrl);
            // The extent moves east by about 290000 m, from 500000 to 790041, and the southern
            // edge shifts to 3303778.
            Assert.Equal("790041 3303778", Math.Round(sfcls.Range.XMin) + " " + Math.Round(sfcls.Range.YMin));
            Assert.Equal("图斑编号=1,mpArea=40083 | 图斑编号=2,mpArea=40083 | 图斑编号=3,mpArea=80166 | 图斑编号=4,mpArea=160334",
                string.Join(" | ", SurveyOperJobs.ReadFlds(sfcls, "图斑编号", "mpArea").Split('|').Select(r => r.Trim()).Select(r => r.Substring(0, r.IndexOf("mpArea=") + 7) + Math.Round(double.Parse(r.Substring(r.IndexOf("mpArea=") + 7))))));
        }

        [Fact]
        public void AnnotationSettingsAreSavedBackToTheirFile()
        {
            // KeepFile restores the configuration file afterwards, because the test rewrites it.
            string strXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "XmlConfig", "注记设置.xml");
            string strOld = File.ReadAllText(strXml);
            KeepFile(strXml, () =>
            {
                StartContext c;
                FrmProduceAnnotation frm = OpenScreen<FrmProduceAnnotation>(out c);
                // 打开后文件被改动：保存写回窗口的地类图斑注记控件中各段的注记成员
                File.WriteAllText(strXml, strOld.Replace("{图斑编号}", "{标识码}"));
                Assert.Equal(new[] { "：设置成功！" }, Press(frm, "simpleButton2_Click"));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strXml);
                Assert.Equal("{图斑编号} {地类编码} {座落单位代码} 'R'", string.Join(" ", new[] { "top", "bottom", "left", "right" }.Select(
                    s => doc.SelectSingleNode("root/item[@name='地类图斑']/" + s + "/member/name").InnerText)));
            });
        }

        [Fact]
        public void BoundaryLinesArePickedFromRegions()
        {
            StartContext c;
            FrmPickLinAndSetAtt frm = OpenScreen<FrmPickLinAndSetAtt>(out c);
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dtItems");
            // 样例有行政区与行政区界线：只列行政区界线一项；先清空界线层，再由行政区的边线提取并赋界线类型、性质
            Assert.Equal("行政区界线", string.Join(",", dt.Rows.Cast<System.Data.DataRow>().Select(r => r[1])));
            // Ticking the clear option empties the line layer first, so only the newly extracted
            // lines are counted.
            dt.Rows[0]["是否清空线图层"] = true;
            Assert.Equal(new[] { "提示：提取完毕！" }, Press(frm, "Btn_OK_Click"));
            // Four boundary segments are extracted, with lengths 400, 400, 800 and 1200.
            Assert.Equal("界线类型=650200,界线性质=600001,mpLength=400 | 界线类型=650200,界线性质=600001,mpLength=400 | 界线类型=650200,界线性质=600001,mpLength=800 | "
                + "界线类型=650200,界线性质=600001,mpLength=1200", Flds("行政区界线", "界线类型", "界线性质", "mpLength"));
        }

        [Fact]
        public void LandControlAreaIsBalancedThroughAllLevels()
        {
            StartContext c;
            FrmKzArea2 frm = OpenLandKzArea2(out c);
            // Both control areas are zero, so balancing refuses to start.
            Member<Control>(frm, "txtEditGjxfLdKzmj").Text = "0";
            Member<Control>(frm, "txtEditGjxfHdKzmj").Text = "0";
            Assert.Equal(new[] { "：国家下发的陆地或海岛的控制面积都为0,无法完成调平!" }, Press(frm, "simpleBtnGjxfLdArea_Click"));
            // 陆地多30：按面积分到图斑，再由图斑汇到村级调查区、由村汇到行政区
            Member<Control>(frm, "txtEditGjxfLdKzmj").Text = "320030";
            Assert.Equal(new[] { "：完成调平" }, Press(frm, "simpleBtnGjxfLdArea_Click"));
            // The 30 surplus becomes +5, +5, +10, +10 on the parcels, so each village gains 10
            // (80010, 80010, 160010).
            Assert.Equal("图斑面积=40005 | 图斑面积=40005 | 图斑面积=80010 | 图斑面积=160010", Flds("地类图斑", "图斑面积"));
            Assert.Equal("调查面积=80010 | 调查面积=80010 | 调查面积=160010", Flds("村级调查区", "调查面积"));
            // Region areas are the sums of their villages: 80010 + 80010 = 160020, and 160010.
            Assert.Equal("调查面积=160020 | 调查面积=160010", Flds("行政区", "调查面积"));
        }

        [Fact]
        public void ChangeTableStepsAreChosenOverTheYearlyChangeResults()
        {
            // 年度变更流量对比的结果类（前缀N2026）与其参数文件
            string strDir = EditedSample((s, l) => l.StartsWith("类|监测图斑|") ? string.Join("\n", new[] { "DltbHis", "DltbGx", "DltbGxgc" }.Select(n => "类|N2026" + n + "|Reg|地类编码:Str"))
                + "\n类|N2026Ndchange|Tab|地类编码:Str\n" + l : l);
            // With no ini yet, pressing only reports empty parameters. The form is then closed and
            // reopened after the file is written.
            FrmFrmBgbTblByStep frm = OpenScreen<FrmFrmBgbTblByStep>(out _, strDir);
            Assert.Equal(new[] { "：汇总参数为空！" }, Press(frm, "btnUpdate_Click"));
            frm.Close();
            Directory.CreateDirectory(Path.Combine(strDir, "流量对比结果"));
            File.WriteAllLines(Path.Combine(strDir, "流量对比结果", "Ndchange.ini"), new[] { "[汇总信息]", "DLTB2=gdbp://MapGisLocal/样例/sfcls/地类图斑", "DLTB3=gdbp://MapGisLocal/样例/sfcls/地类图斑", "PRE=N2026" });
            StartContext c;
            frm = OpenScreen<FrmFrmBgbTblByStep>(out c, strDir);
            // 参数文件所指的各类都打开了：取第二步不做，交出各步的选择与参数
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dtStep");
            // Unticking row index 1 shows up as DicStep[2] being false, so the dictionary keys run
            // one ahead of the row indexes.
            dt.Rows[1]["选择"] = false;
            Assert.Empty(Press(frm, "btnUpdate_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal(dt.Rows.Count, frm.DicStep.Count);
            Assert.False(frm.DicStep[2]);
            // The change-class URL comes from DLTB3's database plus the N2026 prefix.
            Assert.Equal("gdbp://MapGisLocal/样例/sfcls/N2026DltbGx", frm.BgbDataCls.strDltbGxUrl);
        }

        [Fact]
        public void LayerAttributesAreWrittenToSpreadsheets()
        {
            StartContext c;
            FrmLyrToTbl frm = OpenScreen<FrmLyrToTbl>(out c);
            System.Data.DataTable dt = Member<System.Data.DataTable>(frm, "m_dt");
            Assert.Equal(new[] { "：请选择图层！" }, Press(frm, "btnOutPut_Click"));
            // 如用户点击地类图斑一行的勾选框
            DataGridView dgv = Member<DevExpress.XtraGrid.GridControl>(frm, "gridCtrlLyr").Controls.OfType<DataGridView>().Single();
            System.Drawing.Rectangle rc = dgv.GetCellDisplayRectangle(0, dt.Rows.IndexOf(dt.Select("图层='地类图斑'").Single()), false);
            Click(dgv, rc.Location + new System.Drawing.Size(rc.Width / 2, rc.Height / 2));
            // 辖区版工作模式：表格写在工程文档旁，按图层名的模板取列
            Assert.Equal(new[] { "提示：生成完成，是否浏览目录？" }, Press(frm, "btnOutPut_Click", f => DialogResult.No));
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(Path.Combine(Path.GetDirectoryName(c.Workspace), "地类图斑.xlsx")))
            {
                // Columns 1 to 4 of the used rows hold a title row, a header row, and then one row
                // per parcel.
                Assert.Equal("地类图斑,,, | 标识码,图斑编号,地类编码,地类名称 | 330102001000001,1,0101,水田 | 330102001000002,2,0103,旱地 | 330102001000003,3,0702,农村宅基地 | 330102002000004,4,0301,乔木林地",
                    string.Join(" | ", book.Worksheet(1).RowsUsed().Select(r => string.Join(",", r.Cells(1, 4).Select(v => v.GetString())))));
            }
        }

        [Fact]
        public void ExtendedAttributeTableIsExtractedFromParcels()
        {
            // 按配置的默认勾选由有细化地类编码的图斑生成扩展表
            StartContext c = NewSample();
            FrmExTable frm = OpenScreen<FrmExTable>(c);
            Assert.Equal(new[] { "：提取完成" }, Press(frm, "btnGetExAtt_Click"));
            // XHDLKZB is an object class in the 地类图斑 database. Each record's four fields are read
            // by field number.
            ObjectCls ocls = new ObjectCls(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase);
            Assert.True(ocls.Open("XHDLKZB", 0));
            List<string> lstRows = new List<string>();
            RecordSet rs = ocls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRows.Add(string.Join(",", new[] { "标识码", "XHDLBM", "XHDLMC", "XHDLMJ" }.Select(f => f + "=" + rs.Att.GetFldToStr(BaseFldOper.bridadorGetFieldNo(ocls, f)))));
            }
            ocls.Close();
            Assert.Equal("标识码=330102001000001,XHDLBM=011,XHDLMC=水田,XHDLMJ=40000 | 标识码=330102001000002,XHDLBM=013,XHDLMC=旱地,XHDLMJ=36800 | "
                + "标识码=330102001000003,XHDLBM=203,XHDLMC=村庄,XHDLMJ=80000 | 标识码=330102002000004,XHDLBM=031,XHDLMC=有林地,XHDLMJ=160000", string.Join(" | ", lstRows));
        }
    }
}
