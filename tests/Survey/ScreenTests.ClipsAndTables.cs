/*
 * Runs the survey screens for holders of a parcel, packaging results, cutting layers by districts,
 * change flow tables and slope maps. Each test builds or edits the sample, opens a screen through
 * the shared helpers and fills controls by member name. It then presses the handlers and reads
 * back the written classes, object tables, files or workbooks. The EditedSample callbacks rewrite
 * the sample line by line, for example to add a post-change parcel class just before the
 * line-feature section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        private static readonly string[] m_arrScreensClipsAndTables = { "调查界面:FrmZDRelevanceQLR", "调查界面:FrmPackageData",
            "调查界面:FormExportIntersectRegionByXZQ", "调查界面:FormExportIntersectRegionByXZQ2", "调查界面:FrmOutTable", "调查界面:FrmCreatePDT" };

        [Fact]
        public void ZDRelevanceQLRAddsAHolderOfTheFocusedParcel()
        {
            StartContext c;
            // 如启动程序所开（如宗地属性查看）：交给宗地及选中的宗地1、编辑状态，其权利人（宗地标识码相同）显示在第二页
            FrmZDRelevanceQLR frm = OpenScreen<FrmZDRelevanceQLR>(out c);
            EntityProUserCtrl ctrl = Member<EntityProUserCtrl>(frm, "entityProUserCtrlQLR");
            // The focused parcel has one holder when the screen opens, so the first root has one
            // child node.
            Assert.Equal(1, ctrl.entityTree.Nodes[0].Nodes.Count);
            // Adding a holder, naming it and pressing OK writes a second row to the holder table.
            Press(frm, "simpleButtonAdd_Click");
            ctrl.SetCurAtt("权利人名称", "李四");
            Press(frm, "simpleButtonOK_Click");
            ObjectCls objcls = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
            RecordSet rs = objcls.Select(new QueryDef());
            List<string> lstRows = new List<string>();
            // Walks every record of the holder table in order and joins the three fields of each
            // record.
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRows.Add(string.Join(",", new[] { "宗地标识码", "宗地代码", "权利人名称" }.Select(f => rs.Att.GetFldToStr(f))));
            }
            // The new row carries the same parcel identifier and parcel code as the existing
            // holder.
            Assert.Equal("330102001000100001,330102001001JA00001,张三 | 330102001000100001,330102001001JA00001,李四", string.Join(" | ", lstRows));
        }

        [Fact]
        public void ZDRelevanceQLRDropsTheEditsOnCancel()
        {
            StartContext c;
            // 改宗地1的权利人名称，按“取消”：权利人扩展表不变
            FrmZDRelevanceQLR frm = OpenScreen<FrmZDRelevanceQLR>(out c);
            Member<EntityProUserCtrl>(frm, "entityProUserCtrlQLR").SetCurAtt("权利人名称", "李四");
            // Cancel discards the unsaved name change, so the first record keeps its original
            // holder name.
            Press(frm, "simpleButtonCancel_Click");
            RecordSet rs = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表").Select(new QueryDef());
            rs.MoveFirst();
            Assert.Equal("张三", rs.Att.GetFldToStr("权利人名称"));
        }

        [Fact]
        public void PackageDataCopiesTheSummaryTablesIntoTheResultFolder()
        {
            StartContext c = NewSample();
            // 统计出表中的汇总表格（样例中没有，本程序也不写到“公顷”之下：用户放入的表）：去掉行政区代码与名称后
            // 复制到用户在路径框选的成果包路径的I\汇总表格中；权属单位代码表不列出
            string strTbl = Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "统计出表", "330102", "公顷");
            Directory.CreateDirectory(strTbl);
            File.WriteAllText(Path.Combine(strTbl, "土地利用现状一级分类面积汇总表(330102上城区).xls"), "一级");
            File.WriteAllText(Path.Combine(strTbl, "权属单位代码表.xls"), "代码");
            string strPackage = Path.Combine(Path.GetDirectoryName(c.Workspace), "成果包");
            // The expected file name is the source name with its bracketed region code and name
            // removed.
            string strOut = Path.Combine(strPackage, "I", "汇总表格", "土地利用现状一级分类面积汇总表.xls");
            FrmPackageData frm = OpenScreen<FrmPackageData>(c);
            Member<Control>(frm, "btnDirPath").Text = strPackage;
            // Answer runs the click and collects the messages it raised.
            Assert.Equal(new[] { "：生成完成！" }, Answer(() => Click(Member<Control>(frm, "btnOutPut"))));
            Assert.Equal("一级", File.ReadAllText(strOut));
            // The code table placed in the same folder is not copied.
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(strOut), "权属单位代码表.xls")));
            frm.Close();
        }

        [Fact]
        public void ExportIntersectRegionByXZQClipsTheLayerByDistricts()
        {
            StartContext c = NewSample();
            FormExportIntersectRegionByXZQ frm = OpenScreen<FormExportIntersectRegionByXZQ>(c);
            Assert.Equal(new[] { "：未选择提取的图层" }, Press(frm, "simpleBtnOk_Click"));
            DevExpress.XtraEditors.ComboBoxEdit cbo = Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "cboLayer");
            // Selects the item whose text matches the parcel layer, since the items are compared
            // by their string form.
            cbo.SelectedIndex = cbo.Properties.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "地类图斑");
            Member<Control>(frm, "btnEditExportDir").Text = Path.Combine(Path.GetDirectoryName(c.Workspace), "提取");
            Assert.Empty(Press(frm, "simpleBtnOk_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // The result is read from this local class, not from the folder typed above.
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls("gdbp://MapGisLocal/IntersectResult/sfcls/提取结果");
            // 各图斑在行政区内的部分，座落单位取所在行政区的代码与名称，行政区的字段删去
            Assert.Equal("标识码=330102001000001,座落单位代码=330102001,座落单位名称=清波街道 | 标识码=330102001000002,座落单位代码=330102001,座落单位名称=清波街道 | "
                + "标识码=330102001000003,座落单位代码=330102001,座落单位名称=清波街道 | 标识码=330102002000004,座落单位代码=330102002,座落单位名称=湖滨街道",
                SurveyOperJobs.ReadFlds(sfcls, "标识码", "座落单位代码", "座落单位名称"));
            // The district's own code field is dropped from the result.
            Assert.Null(sfcls.Fields.GetItem("行政区代码"));
        }

        [Fact]
        public void ExportIntersectRegionByXZQ2CutsTheLayerIntoANewClass()
        {
            StartContext c = NewSample();
            FormExportIntersectRegionByXZQ2 frm = OpenScreen<FormExportIntersectRegionByXZQ2>(c);
            Assert.Equal(new[] { "：未选择待裁剪的图层" }, Press(frm, "simpleBtnOk_Click"));
            ComboBox cbo = Member<ComboBox>(frm, "layerSelectComboBoxSrc");
            cbo.SelectedIndex = cbo.FindStringExact("地类图斑");
            Member<Control>(frm, "btnSave").Text = "gdbp://MapGisLocal/样例/sfcls/裁剪结果";
            Assert.Equal(new[] { "：裁剪完成!" }, Press(frm, "simpleBtnOk_Click"));
            // 图斑按行政区切分，座落单位取行政区的代码与名称；行政区的字段删去，图斑的同名字段复原其名
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GDataBase.GetXClass(XClsType.SFCls) as SFeatureCls;
            Assert.True(sfcls.Open("裁剪结果", 0));
            // Each piece also carries a TO_STATEID of 100000000.
            Assert.Equal("标识码=330102001000001,座落单位代码=330102001,座落单位名称=清波街道,TO_STATEID=100000000 | 标识码=330102001000002,座落单位代码=330102001,座落单位名称=清波街道,TO_STATEID=100000000 | "
                + "标识码=330102001000003,座落单位代码=330102001,座落单位名称=清波街道,TO_STATEID=100000000 | 标识码=330102002000004,座落单位代码=330102002,座落单位名称=湖滨街道,TO_STATEID=100000000",
                SurveyOperJobs.ReadFlds(sfcls, "标识码", "座落单位代码", "座落单位名称", "TO_STATEID"));
            Assert.Null(sfcls.Fields.GetItem("行政区代码"));
        }

        [Fact]
        public void OutTableSumsTheFlowsBetweenTwoParcelLayers()
        {
            // 变更后的地类图斑：图斑1由水田变为农村宅基地；图斑2旱地（扣除地类系数0.08）前后相同
            List<string> lstCopy = new List<string>();
            // Copies each line of the parcel section into lstCopy, renaming the header to the
            // post-change class and turning the paddy parcel into rural homestead. The copies are
            // then inserted before the line-feature header, which adds a new parcel class.
            string strDir = EditedSample((s, l) =>
            {
                if (s.StartsWith("类|地类图斑|"))
                {
                    lstCopy.Add(l == s ? l.Replace("类|地类图斑|", "类|变更后地类图斑|") : l.Replace("|0101|水田|", "|0702|农村宅基地|"));
                }
                return s.StartsWith("类|线状地物|") && l == s ? string.Join("\n", lstCopy) + "\n" + l : l;
            });
            StartContext c;
            FrmOutTable frm = OpenScreen<FrmOutTable>(out c, strDir);
            Assert.Equal(new[] { "：选择的图层相同，请重新选择！" }, Press(frm, "btnOK_Click"));
            Member<Control>(frm, "cmb_Layer1").Text = "地类图斑";
            Member<Control>(frm, "cmb_Layer2").Text = "变更后地类图斑";
            Member<Control>(frm, "cmb_unit").Text = "公顷";
            // 叠加、按地类汇总流量、出表；随后以系统的关联程序打开表格（Windows外壳的一步，此处没有）
            Assert.IsType<System.ComponentModel.Win32Exception>(Record.Exception(() => Press(frm, "btnOK_Click")));
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "统计出表", "土地利用现状变更表.xlsx")))
            {
                // 前后相同的旱地列出其净面积（扣除部分不变，不是流量）
                Assert.Equal("AreaUnit,公顷, | 变更前地类编码,变更后地类编码,变更面积 | ,0103,0 | 0101,0702,4 | 0103,0103,3.68 | 0301,0301,16 | 0702,0702,8",
                    string.Join(" | ", book.Worksheet(1).RowsUsed().Skip(2).Select(r => string.Join(",", r.Cells(1, 3).Select(v => v.GetString())))));
            }
            // 同一窗口改选行政区为变更后图层再按“确定”：没有地类字段，出表失败，不打开前一次的表格
            Member<Control>(frm, "cmb_Layer2").Text = "行政区";
            // With the district layer there is no land class field, so the run ends with the
            // analysis message and no shell exception.
            Assert.Equal(new[] { "：分析完成" }, Press(frm, "btnOK_Click"));
        }

        [Theory]
        [InlineData("0.08", "0103,0103,3.68 | 1203,0103,0")]
        [InlineData("0.1", "0103,0103,3.6 | 0103,1203,0.08")]
        public void OutTableFlowsOnlyTheDeductionDifferenceOfTheSameDeductionClass(string strCoef, string strFlows)
        {
            // 图斑2旱地前后都扣除田坎（1203），变更后扣除地类系数为strCoef：旱地净面积为主流量，只有扣除面积之差在旱地与田坎间
            List<string> lstCopy = new List<string>();
            string strDir = EditedSample((s, l) =>
            {
                if (s.StartsWith("类|地类图斑|") && l.Contains("|330102001000002|"))
                {
                    string[] arrVal = l.Split('|');
                    // Field 21 is set to 1203 on the original line before it is joined, so both
                    // layers deduct ridges.
                    arrVal[21] = "1203";
                    l = string.Join("|", arrVal);
                    // The coefficient is changed only on the copy, so only the post-change layer
                    // uses strCoef.
                    arrVal[11] = strCoef;
                    lstCopy.Add(string.Join("|", arrVal));
                }
                else if (s.StartsWith("类|地类图斑|"))
                {
                    lstCopy.Add(l == s ? l.Replace("类|地类图斑|", "类|变更后地类图斑|") : l);
                }
                return s.StartsWith("类|线状地物|") && l == s ? string.Join("\n", lstCopy) + "\n" + l : l;
            });
            StartContext c;
            FrmOutTable frm = OpenScreen<FrmOutTable>(out c, strDir);
            Member<Control>(frm, "cmb_Layer1").Text = "地类图斑";
            Member<Control>(frm, "cmb_Layer2").Text = "变更后地类图斑";
            Member<Control>(frm, "cmb_unit").Text = "公顷";
            Assert.IsType<System.ComponentModel.Win32Exception>(Record.Exception(() => Press(frm, "btnOK_Click")));
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "统计出表", "土地利用现状变更表.xlsx")))
            {
                // Trace for 0.1: the net area drops from 3.68 to 4 × 0.9 = 3.6, and the deduction
                // grows by 0.4 − 0.32 = 0.08, which flows from dry land to ridge. With 0.08
                // nothing changes, so the ridge row shows 0.
                Assert.Equal(strFlows, string.Join(" | ", book.Worksheet(1).RowsUsed().Skip(2).Select(r => string.Join(",", r.Cells(1, 3).Select(v => v.GetString())))
                    .Where(r => r.Contains("1203") || r.StartsWith("0103"))));
            }
        }

        [Fact]
        public void OutTableStopsAtOkWithoutFeatureLayers()
        {
            // 地图中没有简单要素类图层：两个图层框都空，按“确定”什么也不做
            StartContext c = NewSample();
            // Clearing the map leaves both layer boxes empty.
            BaseGlobalOper.bridadorGetCurMap().Clear();
            FrmOutTable frm = OpenScreen<FrmOutTable>(c);
            Assert.Empty(Press(frm, "btnOK_Click"));
            frm.Close();
        }

        [Fact]
        public void OutTableAsksForTheToleranceWhenItsBoxIsEmpty()
        {
            StartContext c;
            FrmOutTable frm = OpenScreen<FrmOutTable>(out c);
            // 选了两个图层、清空容差框，按“确定”：提示输入容差，不做叠加
            Member<Control>(frm, "cmb_Layer1").Text = "地类图斑";
            Member<Control>(frm, "cmb_Layer2").Text = "线状地物";
            // The tolerance box is checked after the two layers are picked, so an empty box stops
            // the run before any overlay.
            Member<Control>(frm, "txtTolerance").Text = "";
            Assert.Equal(new[] { "：请输入需要叠加分析的容差！" }, Press(frm, "btnOK_Click"));
            frm.Close();
        }

        [Fact]
        public void CreatePDTGradesTheSlopesBetweenContours()
        {
            // 样例的等高线：0米、12.5米与40米，南坡约2.4度、北坡约15.4度
            StartContext c = NewSample();
            // 生成坡度图的程序集在程序文件夹中统计库旁（测试宿主的影子副本只带已加载的程序集）
            string strBaseStatDir = Path.GetDirectoryName(typeof(Bridador.BaseStat.CommApi).Assembly.Location);
            // Copies the raster assembly beside the statistics assembly, overwriting any copy
            // already there, so the slope screen can find it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bridador.RasterOper.dll"), Path.Combine(strBaseStatDir, "Bridador.RasterOper.dll"), true);
            FrmCreatePDT frm = OpenScreen<FrmCreatePDT>(c);
            Assert.Equal(new[] { "提示：请选择坡度图" }, Press(frm, "simpleButtonOK_Click"));
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("等高线").URL;
            // 点选“等高线转坡度图”：等高线与高程字段可填
            Click(Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroup"), "等高线转坡度图");
            Assert.True(Member<Control>(frm, "buttonEditDGX").Enabled && Member<Control>(frm, "buttonEditGCFld").Enabled);
            Member<Control>(frm, "buttonEditDGX").Text = strUrl;
            Member<Control>(frm, "buttonEditGCFld").Text = "高程";
            Member<Control>(frm, "buttonEditPDT").Text = strUrl.Replace("/等高线", "/新坡度图");
            Assert.Equal(new[] { "提示：完成" }, Press(frm, "simpleButtonOK_Click"));
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl.Replace("/等高线", "/新坡度图"));
            // 南坡2级、北坡4级各一区；取专题模板库中坡度图的结构（去掉级别代码与坡度范围），带生成时加的状态字段
            Assert.Equal("坡度级别=2,mpArea=240000 | 坡度级别=4,mpArea=80000", SurveyOperJobs.ReadFlds(sfcls, "坡度级别", "mpArea"));
            // Lists the field names from index 3 onward, skipping the first three fields of the
            // class.
            Assert.Equal("坡度级别,FROM_STATEID,TO_STATEID,标识码,要素代码", string.Join(",", Enumerable.Range(3, sfcls.Fields.Count - 3).Select(k => sfcls.Fields.GetItem(k).FieldName)));
        }
    }
}
