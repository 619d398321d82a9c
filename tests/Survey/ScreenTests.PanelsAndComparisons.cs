/*
 * Drives single survey screens and controls inside the test process. Each test opens a screen
 * through the partial class's helpers, reaches inner controls by member name, triggers handlers,
 * and asserts the prompts, grid rows and stored field values that follow. The array below names
 * these screens so that the generic try-run theory in Jobs skips them. SaveTo and XlsxTexts work
 * as a pair: the first answers a Mono save dialog with a path, and the second reads back the
 * workbook written there. The comparison tests go past their dialog by calling SurveyJobs.AfterOk,
 * as the launcher would, and then inspect the result panel it hosts.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
        private static readonly string[] m_arrScreensPanelsAndComparisons = { "调查控件:BaseSortNumberControl", "调查控件:EditProCtl", "调查控件:OidUserControl",
            "调查控件:LegendTreeCtrl", "调查控件:ucExtendAttGridControl", "调查控件:UcXFSJCompareResult", "调查控件:UcRegionCompareResult",
            "调查控件:UcClassifyArea", "调查界面:FormCompareGJXFJHTBData", "调查界面:FormRegionCompareSelYear", "调查界面:FormJHTBMapOut_HD_gauss" };

        /// <summary>
        /// 回答导出对话框：如用户填入文件名strFile（以“/”连接，如 Mono 的对话框给出的路径），按“保存”
        /// </summary>
        private static Func<Form, DialogResult?> SaveTo(string strFile)
        {
            // Mono 的对话框打开上次的文件夹，它已删去时打开桌面；桌面也没有时其提示在回答中弹出，无人回答
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // The callback looks at each form it is given but acts only on Mono's DialogForm
            // wrapper. It reads the wrapper's private owner field by reflection to get the
            // FileDialog. It always returns null, so the dialog is finished by pressing its own
            // save button rather than by a returned result.
            return f =>
            {
                // Any other form, or a wrapper whose owner is not a FileDialog, leaves dlg null,
                // and that form is left untouched.
                FileDialog dlg = f.GetType().Name == "DialogForm" ? f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f) as FileDialog : null;
                if (dlg != null)
                {
                    // 对话框先在后台列出文件夹的内容（列出中关闭对话框会中止该线程）
                    System.Threading.Thread.Sleep(1000);
                    // This reads a private instance field of FileDialog by its Mono name. If the
                    // name is missing, GetField returns null and GetValue throws, so the combo and
                    // button names must match Mono's internals.
                    Func<string, object> fld = n => typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    ((ComboBox)fld("fileNameComboBox")).Text = strFile;
                    ((Button)fld("openSaveButton")).PerformClick();
                }
                return null;
            };
        }

        /// <summary>
        /// 导出的表格中各单元格的文字
        /// </summary>
        private static List<string> XlsxTexts(string strFile)
        {
            // Disposing the workbook releases the exported file once its texts have been read.
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(strFile))
            {
                // Only the first worksheet is read. CellsUsed leaves out empty cells, so the list
                // holds the text of the cells that have content.
                return book.Worksheet(1).CellsUsed().Select(v => v.GetString()).ToList();
            }
        }

        [Fact]
        public void SheetsOfTwoYearsAreComparedAndShownInTheResultPanel()
        {
            // 数据中心的调查成果目录按年度登记样例的陆地接合图表（2022、2023）与2023年的变更图幅
            StartContext c = NewSample();
            // The old and new year combos both start on 2022, so the first press compares a year
            // with itself.
            FormCompareGJXFJHTBData frm = OpenScreen<FormCompareGJXFJHTBData>(c);
            // 两个年度都取2022：提示选不同年度
            Assert.Equal(new[] { "：请选择两个不同年度" }, Press(frm, "simpleBtnOK_Click"));
            // 成果中没有海岛接合图表：提示，清空海岛图层名称后只比较陆地接合图表
            Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "cboEditNewYear").SelectedItem = 2023;
            // With 2023 chosen as the new year, both years are checked for the island sheet layer
            // named in txtHDJHTB, and the missing layer is reported for both.
            Assert.Equal(new[] { "：【2022】年度和【2023】年度均不存在图层【国家下发海岛接合图表】" }, Press(frm, "simpleBtnOK_Click"));
            // An empty island layer name skips the island comparison, so the third press raises no
            // prompt and closes the dialog with OK.
            Member<Control>(frm, "txtHDJHTB").Text = "";
            Assert.Empty(Press(frm, "simpleBtnOK_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 第一幅的理论面积不同；第二幅的破幅面积不同，但它是下发的变更图幅，不列出
            Assert.Equal("1,【2023】年度【OID=1】【理论面积=159000】与【2022】年度【OID=1】的图斑【理论面积=160000】的不一致；理论面积不一致；,国家下发陆地接合图表,H51G053001",
                string.Join(" | ", frm.CheckResultDt.Rows.Cast<DataRow>().Select(r => string.Join(",", r[0], r[1], r[2], r[4]))));

            // 启动程序如调用者打开结果面板，显示两个年度与结果，导出表格
            Form frmHost = (Form)SurveyJobs.AfterOk(frm, c);
            // Showing the host creates its child controls before the labels are read.
            frmHost.Show();
            // The host form holds the result panel as its first control. The cast fails if AfterOk
            // hosts anything else.
            UcXFSJCompareResult ctrl = (UcXFSJCompareResult)frmHost.Controls[0];
            Assert.Equal("2022-2023", Member<Control>(ctrl, "lblOldYear").Text + "-" + Member<Control>(ctrl, "lblNewYear").Text);
            // The file name is typed with the .xls extension into the folder that holds the
            // workspace.
            string strFile = Path.Combine(Path.GetDirectoryName(c.Workspace), "接合图表对比.xls");
            // The sheet comparison panel reports success after the save dialog. The region panel,
            // by contrast, shows only the dialog's title.
            Assert.Equal(new[] { "Save As：", "：导出成功!" }, Press(ctrl, "btnExportExcel_Click", SaveTo(strFile)));
            // The workbook is read at the same path with the extension changed to .xlsx, which is
            // where the export is expected to write it.
            Assert.Contains("H51G053001", XlsxTexts(Path.ChangeExtension(strFile, ".xlsx")));
        }

        [Fact]
        public void RegionsOfTwoYearsArePickedComparedAndShownInTheResultPanel()
        {
            // 数据中心的调查成果目录按年度登记样例的行政区（2022）与调整后行政区（2023）
            StartContext c = NewSample();
            // The sample registers the administrative regions for 2022 and the adjusted regions
            // for 2023 in the data centre's result catalogue.
            FormRegionCompareSelYear frm = OpenScreen<FormRegionCompareSelYear>(c);
            Control cboOld = Member<Control>(frm, "comboBoxEditOldYear"), cboNew = Member<Control>(frm, "comboBoxEditNewYear");
            // The year is written in Chinese numerals, which the screen rejects as not a number
            // before it looks up any map.
            cboOld.Text = "二〇二二";
            Assert.Equal(new[] { "：年度必须为数字" }, Press(frm, "btnOK_Click"));
            // 2021 is numeric but has no registered map, so the lookup by year fails with its own
            // prompt.
            cboOld.Text = "2021";
            cboNew.Text = "2023";
            Assert.Equal(new[] { "：根据年度[2021]获取图件失败!" }, Press(frm, "btnOK_Click"));
            cboOld.Text = "2022";
            // Only a pair of years that both have maps passes, leaving no prompt and DialogResult
            // OK.
            Assert.Empty(Press(frm, "btnOK_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);

            // 启动程序如调用者：比较两个年度成果中的行政区，交给结果面板，导出表格
            Form frmHost = (Form)SurveyJobs.AfterOk(frm, c);
            frmHost.Show();
            UcRegionCompareResult ctrl = (UcRegionCompareResult)frmHost.Controls[0];
            Assert.Equal("2022-2023", Member<Control>(ctrl, "labelOldYear").Text + "-" + Member<Control>(ctrl, "labelNewYear").Text);
            // Each grid row is read as old name → new name, followed by the area in column 2. One
            // region changed name, with an area of 40000.
            Assert.Equal("湖滨街道→清波街道 40000", string.Join(" | ", ((DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "gridControl1").DataSource).Rows.Cast<DataRow>().Select(r => r[0] + "→" + r[1] + " " + r[2])));
            string strFile = Path.Combine(Path.GetDirectoryName(c.Workspace), "区划对比.xls");
            // Only the save dialog's title is expected here; this export shows no success message.
            Assert.Equal(new[] { "Save As：" }, Press(ctrl, "btnExportExcel_Click", SaveTo(strFile)));
            Assert.Contains("湖滨街道", XlsxTexts(Path.ChangeExtension(strFile, ".xlsx")));
        }

        [Fact]
        public void SheetRegionWindowHandsOnTheTickedCountyOfTheLandLayer()
        {
            // 样例的县级行政区带描述说明（01 陆地）
            StartContext c = NewSample();
            // The window is opened through its job key rather than OpenScreen, and the returned
            // form is cast to its concrete type.
            FormJHTBMapOut_HD_gauss frm = (FormJHTBMapOut_HD_gauss)OpenForm("调查界面:FormJHTBMapOut_HD_gauss", c);
            // 区划树只列出图层中的县：勾选上城区，不用高斯投影，按“确定”
            DevExpress.XtraTreeList.TreeList tree = frm.regionTree.Tree;
            // The tree lists only the counties present in the layer; the sample has one node,
            // 330102.
            Assert.Equal("330102", string.Join(",", tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(RegionCode)));
            tree.Nodes[0].Checked = true;
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditUseGauss"), false);
            // Clicking confirm inside Answer must raise no prompt. The checked county is then
            // handed on through LstRegionOut, together with the Gauss flag.
            Assert.Empty(Answer(Member<Button>(frm, "btnConfirm").PerformClick));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.Equal("330102", string.Join(",", frm.LstRegionOut.Select(r => r.RegionCode)));
            Assert.False(frm.bUseGauss);
        }

        [Fact]
        public void AreaPanelsShowTheLevelsAndFeedTheBalanceCheck()
        {
            StartContext c;
            // OpenLandKzArea2 returns both the area form and the context it ran in.
            FrmKzArea2 frm = OpenLandKzArea2(out c);
            // 三个面板各显示总面积、陆地面积、海岛面积
            Func<string, string> show = s => string.Join(",", new[] { EnumAreaType.TotalArea, EnumAreaType.LdArea, EnumAreaType.HdArea }.Select(t => Member<UcClassifyArea>(frm, s).GetTextEditDoubleValue(t)));
            // All three panels show 320000 in total, all of it land and 0 on islands, which is the
            // sum of the four sample parcels.
            Assert.Equal("320000,320000,0|320000,320000,0|320000,320000,0", string.Join("|", new[] { "uclClassifyAreaDltb", "uclClassifyAreaCjdcq", "uclClassifyAreaXzq" }.Select(show)));
            // 下发的陆地控制面积与面板中的图斑陆地面积相差超过1000：询问，选“否”不调平
            Member<Control>(frm, "txtEditGjxfLdKzmj").Text = "330000";
            // A land control area of 330000 differs from the panel's 320000 by 10000, which is
            // over the 1000 threshold, so the screen asks before balancing.
            Member<Control>(frm, "txtEditGjxfHdKzmj").Text = "0";
            // Answering No to the prompt stops the balancing.
            Assert.Equal(new[] { "提示：国家下发的陆地控制面积与地类图斑图层中的陆地面积差值的绝对值大于1000，是否继续调平?" }, Press(frm, "simpleBtnGjxfLdArea_Click", f => DialogResult.No));
            // 与面板相等：询问数据是平的，选“否”
            Member<Control>(frm, "txtEditGjxfLdKzmj").Text = "320000";
            // With 320000 entered, the difference is 0 and the screen reports the data as already
            // balanced. No again declines.
            Assert.Equal(new[] { "提示：地类图斑图层陆地面积数据是平的，是否继续?" }, Press(frm, "simpleBtnGjxfLdArea_Click", f => DialogResult.No));
            // Both refusals leave the parcels untouched: 40000 + 40000 + 80000 + 160000 = 320000.
            Assert.Equal("图斑面积=40000 | 图斑面积=40000 | 图斑面积=80000 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
        }

        [Fact]
        public void SortSchemeSwitchSavesTheOutgoingPanelQuietly()
        {
            // The outgoing panel's step is written to this numbering config file, so the test
            // works inside KeepFile with that path.
            string strXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "XmlConfig", "编号设置.xml");
            KeepFile(strXml, () =>
            {
                StartContext c;
                FrmReSort frm = null;
                // frm is assigned inside the action because Answer takes a delegate. The form must
                // exist before its members are read below.
                Answer(() => frm = OpenScreen<FrmReSort>(out c));
                // 在基本农田保护片块的面板中填步长50，按工具栏上的“地类图斑”（其按钮随配置所读的图标而有）
                Member<Control>(Member<BaseSortNumberControl>(frm, "_sortControl"), "textEdit_y").Text = "50";
                // The toolbar button is found by its text, and Single throws if the configuration
                // produced no such button or more than one.
                List<string> lstShown = Answer(() => Member<ToolStrip>(frm, "toolStrip_left").Items.OfType<ToolStripButton>().Single(b => b.Text == "地类图斑").PerformClick());
                // 离开的面板不提示地写入其设置，换上地类图斑的面板
                Assert.Empty(lstShown);
                // After the switch, _sortControl holds the parcel panel type.
                Assert.IsType<DltbSortControl>(Member<BaseSortNumberControl>(frm, "_sortControl"));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strXml);
                // The XPath picks the item whose sfcls attribute names the protection block layer.
                // A step of 50 shows that the outgoing panel was saved without a prompt.
                Assert.Equal("50", doc.SelectSingleNode("root/item[@sfcls='基本农田保护片块']/step").InnerText);
                frm.Close();
            });
        }

        [Fact]
        public void EditManagerWritesOnlyTheFieldsAllowedForTheLandClass()
        {
            StartContext c;
            // The host form's first control is the EditManager panel, showing parcel 1.
            Form frmHost = OpenForm("调查控件:EditProCtl", out c);
            EditProCtl ctrl = (EditProCtl)frmHost.Controls[0];
            // 启动程序如宿主以 EditManager 显示图斑1（水田，耕地类可编辑耕地类型、扣除地类系数、描述说明）
            Assert.Equal("耕地类型|扣除地类系数|描述说明", string.Join("|", ctrl._listEditFld));
            // 没有改值：不写
            Assert.False(ctrl.ModifyAtt());
            DataTable dt = ctrl.GetData();
            foreach (string strFld in new[] { "描述说明", "地类名称" })
            {
                // The grid rows are located in GetData's table by the 属性字段名 column, so row index n
                // matches the view's row handle.
                int n = dt.Rows.Cast<DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == strFld);
                // Each row is focused before its value is set, as a user would do. One editable
                // field and one non-editable field both receive the same text.
                ctrl.entityProGridView.FocusedRowHandle = n;
                ctrl.entityProGridView.SetRowCellValue(n, "属性值", "控件中改");
            }
            // Focus is moved off the edited rows before saving.
            ctrl.entityProGridView.FocusedRowHandle = 0;
            // 按“保存”：只写可编辑的描述说明
            Click(ctrl.SaveBtn);
            // The editable 描述说明 field takes the new text, while 地类名称 keeps 水田 even though its cell
            // was changed too.
            Assert.Equal("控件中改|水田", BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(1).GetFldToStr("描述说明") + "|" + BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(1).GetFldToStr("地类名称"));
        }

        [Fact]
        public void LegendTreeGroupsRenamesAndDeletesTheLegendItems()
        {
            StartContext c;
            // The host form's first control is the legend tree, already filled from the legend
            // board.
            Form frmHost = OpenForm("调查控件:LegendTreeCtrl", out c);
            LegendTreeCtrl tree = (LegendTreeCtrl)frmHost.Controls[0];
            // 启动程序交给它按分类组织的图例板
            Func<string> show = () => string.Join(" | ", tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetDisplayText(0) + ":"
                + string.Join(",", n.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(m => m.GetDisplayText(0)))));
            // Each root shows its category with its item count in brackets, followed by its
            // children's names.
            Assert.Equal("交通(1):农村道路 | 耕地(2):水田,旱地", show());
            // 图例列（图片）显示为节点的图，不作文字
            TreeNode tn = tree.Controls.OfType<TreeView>().Single().Nodes[1].Nodes[0];
            // The node counts as showing a picture when its ImageKey is found in the tree's
            // ImageList, not in its text.
            Assert.Equal("水田:True", tn.Text + ":" + (tn.TreeView.ImageList != null && tn.TreeView.ImageList.Images.ContainsKey(tn.ImageKey)));
            // 分类改名写入各项；删去旱地
            Assert.Empty(Answer(() => { tree.RenameNode(tree.Nodes[1], "农用地"); tree.ExcuteDeleteNode(tree.Nodes[1].Nodes[1]); }));
            Assert.Equal("交通(1):农村道路 | 农用地(1):水田", show());
            // The rename reaches the 图例板 feature rows themselves, not only the tree. The deleted
            // 旱地 row is gone.
            Assert.Equal("图例分类=农用地,图例名称=水田 | 图例分类=交通,图例名称=农村道路", Flds("图例板", "图例分类", "图例名称"));
            // 按类型组织（类型的根节点不带分类标记）：在区图例下加一项
            tree.SetLegendObj(new Bridador.DcMainUI.LandMapLegend(BaseGlobalOper.bridadorMapCurGetSfcls("图例板"), 1));
            tree.BuildTree();
            // Root 1 is the region legend, and a new region item with an empty RegInfo is added
            // under it.
            Assert.Empty(Answer(() => tree.ExcuteAddNode(tree.Nodes[1], new Bridador.DcMainUI.SLegItem { chLegType = MapGIS.GeoObjects.GeomType.Reg, szLegCls = "农用地", szLegName = "旱地", info = new MapGIS.GeoObjects.Info.RegInfo() })));
            Assert.Equal("线图例(1):农村道路 | 区图例(1):水田,旱地", show());
        }

        [Fact]
        public void ExtendAttGridEditIsKeptForUpdateOrAppend()
        {
            // 样例的地类图斑扩展属性表：图斑2有一条
            StartContext c = NewSample();
            // 启动程序以编辑方式打开的查看窗口（如按条件编辑扩展属性）：列出各图斑，标识码只读
            Form frm = null;
            // The job is picked by its "Part:Name" key including the (编辑) suffix, so the window
            // opens in edit mode.
            Answer(() => { frm = (Form)JobList.GetAll().First(j => j.Part + ":" + j.Name == "调查界面:FormExtendAttView(编辑)").Run(c); frm.Show(); });
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(frm, "treeListAttType");
            // The grid control and its inner DataGridView are each expected exactly once among the
            // nested controls.
            ucExtendAttGridControl grid = AlterActTests.AllControls(frm).OfType<ucExtendAttGridControl>().Single();
            DataGridView dgv = AlterActTests.AllControls(grid).OfType<DataGridView>().Single();
            // The private map from parcel OID to pending extend-attribute records is the state
            // checked after editing.
            Dictionary<long, List<ExtendAttRecord>> dic = Member<Dictionary<long, List<ExtendAttRecord>>>(frm, "_dicOIDToObjRecord");
            // 在表格中改图斑2、3的种植属性名称：图斑2的记录待更新，图斑3的新记录待追加
            Assert.Empty(Answer(() =>
            {
                // Tree nodes 1 and 2 stand for parcels 2 and 3, so parcel 2 gets 水稻1 and parcel 3
                // gets 水稻2.
                foreach (int i in new[] { 1, 2 })
                {
                    tree.FocusedNode = tree.Nodes[i];
                    // The attribute row is found by its field name in cell 0, and its value is set
                    // in cell 1.
                    dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells[0].Value.ToString() == "种植属性名称").Cells[1].Value = "水稻" + i;
                }
            }));
            // Parcel 2 already had a record, so it is marked Update. Parcel 3 had none, so a new
            // record is marked Append, with the parcel's 标识码 filled in.
            Assert.Equal("Update:水稻1:330102001000002 | Append:水稻2:330102001000003",
                string.Join(" | ", new long[] { 2, 3 }.Select(l => dic[l][0]).Select(r => r.enumAttAppendOrUpdate + ":" + r.record.GetFldToStr("种植属性名称") + ":" + r.record.GetFldToStr("标识码"))));
            frm.Close();
        }

        [Fact]
        public void ExtendAttGridGivesBackTheStoredValuesOfShownRecord()
        {
            // 布尔字段显示“是”，下拉列表字段显示项名：读回的记录仍是true与代码
            MapGIS.GeoObjects.Att.Fields flds = new MapGIS.GeoObjects.Att.Fields();
            // The records are built in memory without a workspace: one Boolean field, and one
            // string field shaped as a list whose item 01 is shown as 耕地.
            flds.AppendField(new MapGIS.GeoObjects.Att.Field { FieldName = "已核实", FieldType = MapGIS.GeoObjects.Att.FieldType.Boolean });
            MapGIS.GeoObjects.Att.Field fldList = new MapGIS.GeoObjects.Att.Field { FieldName = "类型", FieldType = MapGIS.GeoObjects.Att.FieldType.Str };
            MapGIS.GeoObjects.Att.ExtField ext = new MapGIS.GeoObjects.Att.ExtField { Shape = MapGIS.GeoObjects.Att.FieldShape.List };
            ext.ComboItems.Add("01", "耕地");
            fldList.SetExtField(ext);
            flds.AppendField(fldList);
            MapGIS.GeoObjects.Att.Record rcd = new MapGIS.GeoObjects.Att.Record { Fields = flds };
            rcd.set_FldVal("已核实", true);
            rcd.set_FldVal("类型", "01");
            // The grid is created bare, with no form or data source, and only the CurrentRecord
            // setter and getter are exercised.
            ucExtendAttGridControl grid = new ucExtendAttGridControl();
            grid.CurrentRecord = rcd;
            // The record read back holds true and the code 01, not the texts 是 and 耕地 that the
            // grid shows.
            Assert.Equal("True,01", grid.CurrentRecord.get_FldVal("已核实") + "," + grid.CurrentRecord.get_FldVal("类型"));
        }

        [Fact]
        public void JudgeListGroupsParcelsAndFollowsThePropertyPanelsSave()
        {
            StartContext c;
            // 启动程序如宿主登记判绘查询与属性编辑两个停靠窗口，一起显示，判绘查询加载地类图斑
            Form frmHost = OpenForm("调查控件:OidUserControl", out c);
            // The host holds both docked panels, and each is expected exactly once in its nested
            // controls.
            OidUserControl ctrl = AlterActTests.AllControls(frmHost).OfType<OidUserControl>().Single();
            UcPropertyEdit prop = AlterActTests.AllControls(frmHost).OfType<UcPropertyEdit>().Single();
            // 地类图斑按判别类型（地类名称）分类；选水田：列出已判绘、未判绘的图斑（标识码），选中第一个，属性面板显示它
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            DevExpress.XtraEditors.ComboBoxEdit cbo = Member<DevExpress.XtraEditors.ComboBoxEdit>(ctrl, "cboEditDl");
            // The classes offered are the distinct 地类名称 values of the parcel layer.
            Assert.Equal("乔木林地,农村宅基地,旱地,水田", string.Join(",", cbo.Properties.Items.Cast<object>()));
            Assert.Empty(Answer(() => cbo.SelectedItem = "水田"));
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(ctrl, "treeLstResult");
            Func<string> show = () => string.Join(" | ", tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetDisplayText(0) + ":"
                + string.Join(",", n.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(m => m.GetDisplayText(0)))));
            // Only parcel 1 is 水田, and it has not been judged yet.
            Assert.Equal("已判绘(0个): | 未判绘(1个):330102001000001", show());
            DataTable dtProp = (DataTable)Member<DevExpress.XtraGrid.GridControl>(prop, "gridCtrlProperty").DataSource;
            // In the property table, column 0 holds the field name and column 1 holds its value.
            // The first listed parcel is shown there.
            Assert.Equal("330102001000001|否", string.Join("|", new[] { "标识码", "是否判绘" }.Select(f => dtProp.Rows.Cast<DataRow>().Single(r => r[0].ToString() == f)[1])));
            // 查询：没有输入提示；没有的标识码提示未查到
            Control txt = Member<Control>(ctrl, "txtEditQueryContent");
            // An empty query text is rejected before any search is made.
            Assert.Equal(new[] { "：请输入预查询的内容" }, Press(ctrl, "btn_Query_Click"));
            txt.Text = "999";
            // A code that matches no parcel produces the not-found prompt instead of an empty
            // list.
            Assert.Equal(new[] { "：未查询到结果!" }, Press(ctrl, "btn_Query_Click"));
            // 属性面板按“保存”：图斑1记为已判绘，判绘查询的列表随之重建
            Assert.Empty(Answer(() => Click(Member<Control>(prop, "simpleBtnSave"))));
            // Saving in the property panel writes Y to 是否判绘 on parcel 1.
            Assert.Equal("Y", sfcls.GetAtt(1).GetFldToStr("是否判绘"));
            // The query panel rebuilds its list after that save, so parcel 1 moves to the judged
            // group.
            Assert.Equal("已判绘(1个):330102001000001 | 未判绘(0个):", show());
            frmHost.Close();
        }
    }
}
