/*
 * Tests three screens against ArcGIS-style personal geodatabases and one that splits a multi-part
 * parcel. Each test starts from a fresh sample workspace, drives a screen through its private
 * click handlers, and then reads back the layers, database tables or spreadsheets it wrote. The
 * tests answer the screen's prompts along the way. They also depend on the sample's four parcels
 * of 40000, 40000, 80000 and 160000 square metres, numbered 1 to 4.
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
        [Fact]
        public void MultiPartParcelIsSplitWithNewCodes()
        {
            // 图斑4由两块组成；“分解”：两块各成一个图斑，标识码与图斑编号由 BaseDistributeNum 新分配（OLE DB）
            StartContext c = NewSample();
            // Parcel 4 (originally 400 by 400, 160000 square metres) is replaced by two 400 by 100
            // rectangles, each 40000 square metres, so that it becomes a multi-part feature for
            // the split screen.
            Assert.True(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").UpdateGeometry(4, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt(
                "MULTIPOLYGON(((500400 3300000,500800 3300000,500800 3300100,500400 3300100,500400 3300000)),((500400 3300300,500800 3300300,500800 3300400,500400 3300400,500400 3300300)))")));
            // Parcel 1 is given the largest identifier in the layer, so the two new parts must
            // continue from it with ...002 and ...003.
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "标识码", "330102100000000001" } });
            FrmResolveDltbMutliPoly frm = OpenScreen<FrmResolveDltbMutliPoly>(c);
            Assert.Equal(new[] { "：分解完成！" }, Press(frm, "btnResolve_Click"));
            // 标识码接图层中最大的（图斑1的）往下编，图斑编号在座落单位中重新从1编，图斑面积按两块的面积分
            Assert.Equal("标识码=330102100000000001,图斑编号=1,座落单位代码=330102001001,图斑面积=40000 | 标识码=330102001000002,图斑编号=2,座落单位代码=330102001001,图斑面积=40000 | "
                + "标识码=330102001000003,图斑编号=3,座落单位代码=330102001002,图斑面积=80000 | 标识码=330102100000000002,图斑编号=1,座落单位代码=330102002001,图斑面积=80000 | "
                + "标识码=330102100000000003,图斑编号=2,座落单位代码=330102002001,图斑面积=80000", Flds("地类图斑", "标识码", "图斑编号", "座落单位代码", "图斑面积"));
        }

        [Fact]
        public void ParcelsAreExportedToAnArcGisMdb()
        {
            // 汇交矢量成果以MDB格式输出地类图斑：写成ArcGIS个人地理数据库（OLE DB），要素类登记为面
            StartContext c = NewSample();
            // The output path sits in a 汇交 folder beside the workspace. Only the 地类图斑 layer is
            // selected, and it must come out as table DLTB.
            VectorInfo vecInfo = new VectorInfo { OutType = OutPutVecType.MDB, Category = "landuse", XzqCode = "330102", XzqName = "上城区", Year = "2026",
                strOutputPath = Path.GetDirectoryName(c.Workspace) + "\\汇交\\LANDUSE.mdb", lstLyrName = new List<string> { "地类图斑" } };
            OutPutVector oper = new OutPutVector(vecInfo);
            oper.SetMap(c.App.ActiveMapControl.ActiveMap);
            Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => oper.OutPut()));
            oper.Free();
            // Single() also checks that the export wrote exactly one .mdb anywhere under the
            // workspace folder.
            string strMdb = Directory.GetFiles(Path.GetDirectoryName(c.Workspace), "*.mdb", SearchOption.AllDirectories).Single();
            Assert.Equal("LANDUSE.mdb", Path.GetFileName(strMdb));
            Assert.Equal("DLTB,4", ReadDb(strMdb, "select TableName, ShapeType from GDB_GeomColumns"));
            Assert.Equal("330102001000001,0101 | 330102001000002,0103 | 330102001000003,0702 | 330102002000004,0301", ReadDb(strMdb, "select 标识码, 地类编码 from DLTB"));
            // The square read back for parcel 4 is written with a Z of 0 on every vertex, though
            // the source geometry had none.
            Assert.Equal("POLYGON Z((500400 3300000 0, 500800 3300000 0, 500800 3300400 0, 500400 3300400 0, 500400 3300000 0))", ReadDb(strMdb, "select SHAPE from DLTB where 标识码='330102002000004'"));
        }

        [Fact]
        public void FlowTableImportsTheEarlierSurveyFromAnArcGisMdb()
        {
            // 二调成果为ArcGIS个人地理数据库（字段为二调的英文名，同样例的二调地类图斑与线状地物）；流量表窗口选“Access”数据，“确定”转入后自动汇总
            StartContext c = NewSample();
            string strDir = Path.GetDirectoryName(c.Workspace);
            string strMdb = Path.Combine(strDir, "二调.mdb");
            // Builds the earlier-survey database before the screen opens. GDB_GeomColumns
            // registers DLTB and XZDW with their SHAPE columns, and the rows use the earlier
            // survey's English field names.
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + strMdb))
            {
                conn.Open();
                new System.Data.SQLite.SQLiteCommand("create table GDB_GeomColumns (TableName text, FieldName text, ShapeType integer);"
                    + "insert into GDB_GeomColumns values ('DLTB', 'SHAPE', 4), ('XZDW', 'SHAPE', 3);"
                    + "create table DLTB (OBJECTID integer primary key autoincrement, SHAPE text, DLBM text, QSXZ text, QSDWDM text, ZLDWDM text, TKMJ double, TBDLMJ double);"
                    + "insert into DLTB (SHAPE, DLBM, QSXZ, QSDWDM, ZLDWDM, TKMJ, TBDLMJ) values "
                    + "('POLYGON((500000 3300000,500200 3300000,500200 3300200,500000 3300200,500000 3300000))', '011', '30', '330102001001', '330102001001', 2000, 38000),"
                    + "('POLYGON((500000 3300200,500400 3300200,500400 3300400,500000 3300400,500000 3300200))', '203', '30', '330102001002', '330102001002', 0, 78560),"
                    + "('POLYGON((500400 3300000,500800 3300000,500800 3300400,500400 3300400,500400 3300000))', '031', '20', '330102002001', '330102002001', 0, 160000);"
                    + "create table XZDW (OBJECTID integer primary key autoincrement, SHAPE text, DLBM text, XZDWMJ double, KCBL double, QSXZ text, QSDWDM1 text, KCTBDWDM1 text, QSDWDM2 text, KCTBDWDM2 text);"
                    + "insert into XZDW (SHAPE, DLBM, XZDWMJ, KCBL, QSXZ, QSDWDM1, KCTBDWDM1, QSDWDM2, KCTBDWDM2) values ('LINESTRING(500020 3300300,500380 3300300)', '104', 1440, 1, '30', '330102001002', '330102001002', '', '')", conn).ExecuteNonQuery();
            }
            // A zero-byte file is created only so that the path given to bntXzfl exists.
            string strXzfl = Path.Combine(strDir, "三调现状分类面积汇总表.xls");
            File.WriteAllBytes(strXzfl, new byte[0]);
            FrmBgbTbl2 frm = OpenScreen<FrmBgbTbl2>(c);
            // The data-choice dialog is answered by typing the .mdb path into its first text box.
            // The lambda returns null, so no dialog result is forced.
            Assert.Equal(new[] { "选择数据：" }, Answer(Member<DevExpress.XtraBars.BarButtonItem>(frm, "barBtnItem_Mdb").PerformClick, f => { f.Controls.OfType<TextBox>().First().Text = strMdb; return null; }));
            Member<Control>(frm, "bntXzfl").Text = strXzfl;
            Assert.Empty(Press(frm, "Btn_OK_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 转入的二调地类图斑（DLTB_2）按模板的别名升级为中文字段；自动汇总的县级行：土地总面积与田坎（公顷）
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/DLTB_2");
            // DLTB_2 sits beside 地类图斑 in the same database. The English fields DLBM, TKMJ and
            // ZLDWDM are read back under the template's Chinese names.
            Assert.Equal("地类编码=011,扣除地类面积=2000,座落单位代码=330102001001 | 地类编码=203,扣除地类面积=0,座落单位代码=330102001002 | 地类编码=031,扣除地类面积=0,座落单位代码=330102002001",
                SurveyOperJobs.ReadFlds((SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl), "地类编码", "扣除地类面积", "座落单位代码"));
            // The summary workbook is the path the screen left in bntEjfl after OK. Backslashes
            // are turned into forward slashes before ClosedXML opens it.
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(Member<Control>(frm, "bntEjfl").Text.Replace('\\', '/')))
            {
                ClosedXML.Excel.IXLCell cellHead = book.Worksheet(1).CellsUsed().First(x => x.GetString() == "XZQDM");
                // Finds the header row through its XZQDM cell, then reads the cell under the named
                // header in the next row.
                Func<string, string> value = strCol => cellHead.WorksheetRow().RowBelow().Cell(cellHead.WorksheetRow().CellsUsed().First(x => x.GetString() == strCol).Address.ColumnNumber).GetString();
                // Values are in hectares. 40000 + 80000 + 160000 = 280000 square metres gives 28.
                // TBDLMJ 38000 gives 3.8 for D011, TKMJ 2000 gives 0.2 for D123, and the line area
                // 1440 gives 0.14 for D104.
                Assert.Equal("330102,28,3.8,0.2,0.14", string.Join(",", new[] { "XZQDM", "土地总面积", "D011", "D123", "D104" }.Select(value)));
            }
        }

        [Fact]
        public void FlowTableSplitsAnEarlierSurveyParcelWithAShortUnitCode()
        {
            // 二调地类图斑1由两块组成，座落单位代码只有9位；“确定”时答“是”分解：两块各成一个图斑，图斑编号接该代码下最大的（图斑1的）往下编。
            // 一条扣除比例0.5、面积100.153的线状地物压在第一块上：分解后该块的线状地物面积取下半 50.07
            StartContext c = NewSample(EditedSample((s, l) => s.StartsWith("类|二调地类图斑|") && l.Contains("|330102001000101|") ? "MULTIPOLYGON(((500000 3300000,500200 3300000,500200 3300100,500000 3300100,500000 3300000)),"
                + "((500000 3300150,500200 3300150,500200 3300200,500000 3300200,500000 3300150)))|330102001000101|1|011|30|330102001001|330102001|40000|123|0.05|2000|0|0|38000"
                : s.StartsWith("类|二调线状地物|") && l.StartsWith("LINESTRING") ? "LINESTRING(500020 3300050,500180 3300050)|330102001100001|104|160|0.63|100.153|0.5|30|330102001|330102001|1|||" : l));
            string strEjfl = Path.Combine(Path.GetDirectoryName(c.Workspace), "二调二级分类面积汇总表.xls");
            string strXzfl = Path.Combine(Path.GetDirectoryName(c.Workspace), "三调现状分类面积汇总表.xls");
            File.WriteAllBytes(strEjfl, new byte[0]);
            File.WriteAllBytes(strXzfl, new byte[0]);
            FrmBgbTbl2 frm = OpenScreen<FrmBgbTbl2>(c);
            // The tree nodes are pointed straight at the sample's earlier-survey layers, so no
            // data dialog is needed.
            Member<DevExpress.XtraTreeList.Nodes.TreeListNode>(frm, "m_nodeDltb").SetValue(1, BaseGlobalOper.bridadorMapCurGetSfcls("二调地类图斑").URL);
            Member<DevExpress.XtraTreeList.Nodes.TreeListNode>(frm, "m_nodeXzdw").SetValue(1, BaseGlobalOper.bridadorMapCurGetSfcls("二调线状地物").URL);
            Member<Control>(frm, "bntEjfl").Text = strEjfl;
            Member<Control>(frm, "bntXzfl").Text = strXzfl;
            // Answering Yes lets the screen rewrite the source layer. Otherwise the split and the
            // summary would not run.
            Assert.Equal(new[] { "提示：二调地类图斑存在复合要素，自动处理会修改原数据，是否继续？" }, Press(frm, "Btn_OK_Click", f => DialogResult.Yes));
            // The pieces are 200×100 = 20000 and 200×50 = 10000 square metres. The nine-digit unit
            // 330102001 already held number 1, so they take 2 and 3.
            Assert.Equal("座落单位代码=330102001002,图斑编号=3,mpArea=80000 | 座落单位代码=330102002001,图斑编号=4,mpArea=160000 | 座落单位代码=330102001,图斑编号=2,mpArea=20000 | 座落单位代码=330102001,图斑编号=3,mpArea=10000",
                Flds("二调地类图斑", "座落单位代码", "图斑编号", "mpArea"));
            // Half of 100.153 is 50.0765. The piece under the line keeps 50.07, and the other
            // piece, which the line does not cross, gets 0.
            Assert.Equal("座落单位代码=330102001002,线状地物面积=1440 | 座落单位代码=330102002001,线状地物面积=0 | 座落单位代码=330102001,线状地物面积=50.07 | 座落单位代码=330102001,线状地物面积=0",
                Flds("二调地类图斑", "座落单位代码", "线状地物面积"));
        }
    }
}
