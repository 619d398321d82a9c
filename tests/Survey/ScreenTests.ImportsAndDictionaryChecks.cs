/*
 * Drives five survey screens through their main action and checks what each one writes. Each test
 * opens a screen on a sample workspace through OpenScreen and sets private controls or DataTable
 * rows through Member. It then invokes handlers by name with Press and compares the messages Press
 * returns. Results are read back with Flds, which joins each record's fields with " | ", or with
 * ReadDb on a database file. Tests that change files outside the workspace, such as the shared
 * SysData.db or a tool configuration, run inside KeepFile for that path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensImportsAndDictionaryChecks = { "调查界面:FormProvincialLevelKZMJ_GJXF", "调查界面:FormEvaByDldj", "调查界面:FrmImportQLR", "变更窗口:ChkAlterFldForm", "调查界面:FormRegionZone" };

        [Fact]
        public void ProvincialControlAreaIsCheckedThenSaved()
        {
            // 系统库（程序配置文件夹中的SysData.db）为各测试共用
            string strDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "SysData.db");
            KeepFile(strDb, () =>
            {
                StartContext c;
                FormProvincialLevelKZMJ_GJXF frm = OpenScreen<FormProvincialLevelKZMJ_GJXF>(out c);
                Press(frm, "btnAdd_Click");
                // btnAdd_Click must leave exactly one row in m_dtFormShow; Single fails the test
                // if the add produced none or several.
                DataRow dr = Member<DataTable>(frm, "m_dtFormShow").Rows.Cast<DataRow>().Single();
                dr["年度"] = "20231231";
                dr["省级行政区代码"] = "33";
                dr["省级行政区陆地总面积(平米)"] = 1200.5;
                dr["省级行政区海岛总面积(平米)"] = 35.2;
                dr["省级行政区总面积(平米)"] = 1235.8;
                // The land area 1200.5 plus the island area 35.2 is 1235.7, so a total of 1235.8
                // fails the sum check and Confirm reports row 1; the form stays open, and the same
                // row is corrected below.
                Assert.Equal(new[] { "：第1行省级行政区陆地总面积与海岛总面积之和与省级行政区总面积不等，请手工维护！" }, Press(frm, "btnConfirm_Click"));
                dr["省级行政区总面积(平米)"] = 1235.7;
                // With the total at 1235.7, Confirm returns no message and hides the form, and the
                // saved row reads back in table column order: year, province code, total, land,
                // island.
                Assert.Empty(Press(frm, "btnConfirm_Click"));
                Assert.False(frm.Visible);
                Assert.Equal("20231231,33,1235.7,1200.5,35.2", ReadDb(strDb, "select * from KZMJ_GJXFSJXZQ"));
            });
        }

        [Fact]
        public void FirstLevelClassIsTakenWhereTheCodeDictionaryAgrees()
        {
            // 村级调查区带code（二调一级地类名称）与地类编码字段：东坡路社区为林地，劳动路社区为城镇村及工矿用地
            string strDir = EditedSample((s, l) => !s.StartsWith("类|村级调查区|") ? l : l == s ? l + ",code:Str,地类编码:Str"
                : l + (l.Contains("|东坡路社区|") ? "|林地|" : "|城镇村及工矿用地|"));
            StartContext c;
            FormEvaByDldj frm = OpenScreen<FormEvaByDldj>(out c, strDir);
            Member<Control>(frm, "m_cboEvaLayer").Text = "村级调查区";
            Member<Control>(frm, "m_cboEvaField").Text = "地类编码";
            Member<Control>(frm, "m_cboPickLayer").Text = "地类图斑";
            Member<Control>(frm, "m_cboPickField").Text = "地类编码";
            Member<Control>(frm, "txt_MJZB").Text = "0.8";
            // The run reports completion as a single message; the three zones then read back in
            // record order, with MJBFB giving each listed class's share as a percentage.
            Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "Btn_StartEva_Click"));
            // 乔木林地的一级地类（03）与代码字典中林地的相同，取之；农村宅基地（07）与城镇村及工矿用地（20）不同，不取
            Assert.Equal("地类编码=,地类编码_all=0101;0103,MJBFB=50%;50% | 地类编码=,地类编码_all=0702,MJBFB=100% | 地类编码=0301,地类编码_all=0301,MJBFB=100%",
                Flds("村级调查区", "地类编码", "地类编码_all", "MJBFB"));
        }

        [Fact]
        public void LayerAttributesCheckTheFirstLevelClassInTheCodeDictionary()
        {
            // The tool configuration sits under the program folder and is deleted inside KeepFile,
            // so the screen opens without a saved configuration; the 一级 level checked below is
            // what it starts with then.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "根据面积占比属性赋值.xml");
            KeepFile(strCfg, () =>
            {
                File.Delete(strCfg);
                // This is the same sample edit as in the previous test, so both screens are
                // compared on identical zones and parcels.
                string strDir = EditedSample((s, l) => !s.StartsWith("类|村级调查区|") ? l : l == s ? l + ",code:Str,地类编码:Str"
                    : l + (l.Contains("|东坡路社区|") ? "|林地|" : "|城镇村及工矿用地|"));
                StartContext c;
                FormLayerBetweenAtt frm = OpenScreen<FormLayerBetweenAtt>(out c, strDir);
                DataRow dr = Member<DataTable>(frm, "m_dtItems").Rows.Cast<DataRow>().Single();
                dr["赋值图层"] = "村级调查区";
                dr["赋值字段"] = "地类编码";
                dr["提取图层"] = "地类图斑";
                dr["提取字段"] = "地类编码";
                // With no configuration file, the single item row starts at 一级, the level at which
                // the picked class is compared with the code dictionary.
                Assert.Equal("一级", dr["地类级别"]);
                Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "btnExecute_Click"));
                // 代码字典：林地的一级地类为03，取乔木林地；城镇村及工矿用地为20，不取过半的水田、旱地（01）与农村宅基地（07）
                Assert.Equal("地类编码=,地类编码_all=0101;0103,MJBFB=50%;50% | 地类编码=,地类编码_all=0702,MJBFB=100% | 地类编码=0301,地类编码_all=0301,MJBFB=100%",
                    Flds("村级调查区", "地类编码", "地类编码_all", "MJBFB"));
            });
        }
            [Fact]
        public void RightsHoldersAreImportedFromAWorkbookAndLinkedToTheirParcels()
        {
            // 样例的权利人扩展表带宗地代码字段：导入时按它找宗地，取其标识码为宗地标识码
            StartContext c;
            FrmImportQLR frm = OpenScreen<FrmImportQLR>(out c);
            // The workbook is written next to the workspace that the context from OpenScreen
            // points at.
            string strXlsx = Path.Combine(Path.GetDirectoryName(c.Workspace), "权利人.xlsx");
            // The first save carries only a name column, so the import can be shown rejecting it;
            // the same workbook object then gains the code column and a second row, and it is
            // saved over the same path before it is disposed.
            using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook())
            {
                ClosedXML.Excel.IXLWorksheet sheet = book.AddWorksheet("Sheet1");
                sheet.Cell(1, 1).Value = "权利人名称";
                sheet.Cell(2, 1).Value = "李四";
                book.SaveAs(strXlsx);
                Member<Control>(frm, "btnEditSelFile").Text = strXlsx;
                // The import stops with this prompt when the sheet has no 宗地代码 column.
                Assert.Equal(new[] { "提示：Excel文件中缺少宗地代码字段" }, Press(frm, "simpleButtonOK_Click"));
                sheet.Cell(1, 2).Value = "宗地代码";
                // The blank inside this code is there for checkEdit_removeBlank; the stored value
                // checked below has it removed.
                sheet.Cell(2, 2).Value = "330102001001JA 00001";
                sheet.Cell(3, 1).Value = "王五";
                sheet.Cell(3, 2).Value = "330102001001JA00009";
                book.Save();
            }
            // checkEditClear empties the extension table first, so only the two rows from the
            // workbook remain.
            Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditClear").Checked = true;
            Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEdit_removeBlank").Checked = true;
            Assert.Equal(new[] { "提示：导入完成" }, Press(frm, "simpleButtonOK_Click"));
            // The extension table is read back through a recordset, one comma-joined line per
            // record in record order; a record whose code matched no parcel reads back with an
            // empty 宗地标识码.
            MapGIS.GeoDataBase.RecordSet rs = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表").Select(new MapGIS.GeoDataBase.QueryDef());
            List<string> lstRows = new List<string>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRows.Add(string.Join(",", new[] { "宗地标识码", "权利人名称", "宗地代码", "TO_STATEID" }.Select(f => rs.Att.GetFldToStr(f))));
            }
            // 原有的张三已清除；王五的宗地代码没有宗地
            Assert.Equal("330102001000100001,李四,330102001001JA00001,100000000 | ,王五,330102001001JA00009,100000000", string.Join(" | ", lstRows));
        }
            [Fact]
        public void ChangeLayerFieldCheckRepairsTheStateRange()
        {
            // 地类图斑4的TO_STATEID为0（不在值域内）：检查（AlterCommonOper.MapUnitInfo）写入业务库的ChkTable，检查结果窗口列出地类图斑
            string strDir = EditedSample((s, l) => s.StartsWith("类|地类图斑|") ? l.Replace("|1600||0|100000000||031|", "|1600||0|0||031|") : l);
            string strOutput;
            // Try runs the screen by its job name against the edited workspace and must return 0;
            // the collected output is passed as the failure message, so a failing run shows what
            // the screen printed.
            Assert.True(Try("变更窗口:ChkAlterFldForm", strDir, out strOutput) == 0, strOutput);
            // 修改：TO_STATEID改为100000000，重新检查后记为正确
            Assert.Contains("提示框：：修改完成，所有字段已满足变更要求", strOutput);
            // The output records the error, then the old and new state value and the parcel, here
            // 4.
            Assert.Contains("地类图斑：错误（TO_STATEID字段值不在值域范围之内;）→ 0/100000000×4", strOutput);
            // After the repair, the workspace's data.db must list 地类图斑 as correct with an empty
            // error text.
            Assert.Equal("地类图斑,正确,", ReadDb(Path.Combine(strDir, "data.db"), "select 图层名称,检查结果,错误描述 from ChkTable where 图层名称='地类图斑'"));
        }
            [Fact]
        public void RegionZonesAreImportedFromAWorkbookAndKeptInTheWorkspaceSystemLibrary()
        {
            // 宿主交给窗口工作空间的系统库（样例中即业务库data.db），没有行政区与带号表时由窗口建
            StartContext c;
            FormRegionZone frm = OpenScreen<FormRegionZone>(out c);
            // 导入Excel 97-2003工作簿的Sheet1（首行为列名）
            string strXls = Path.Combine(Path.GetDirectoryName(c.Workspace), "带号.xls");
            NPOI.HSSF.UserModel.HSSFWorkbook xls = new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = xls.CreateSheet("Sheet1");
            // The rows mix types: 40 is written as a numeric cell, while 0330108 and 07 are
            // strings whose leading zeros the screen has to keep.
            object[][] arrRows = { new object[] { "行政区代码", "行政区名", "带号" }, new object[] { "330102001", "清波街道", 40 }, new object[] { "0330108", "湖滨街道", "07" } };
            for (int i = 0; i < arrRows.Length; i++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(i);
                for (int j = 0; j < 3; j++)
                {
                    // Only int values become numeric cells and everything else is cast to string,
                    // so any other type in arrRows would throw here.
                    if (arrRows[i][j] is int)
                    {
                        row.CreateCell(j).SetCellValue((int)arrRows[i][j]);
                    }
                    else
                    {
                        row.CreateCell(j).SetCellValue((string)arrRows[i][j]);
                    }
                }
            }
            // The stream is closed before the import opens the file, so the whole workbook is on
            // disk when it is read.
            using (FileStream stream = File.Create(strXls))
            {
                xls.Write(stream);
            }
            // Press collects the prompt asking for the mapping table, and SaveTo(strXls) answers
            // it with the new workbook.
            Assert.Equal(new[] { "请选择行政区代码与带号映射关系表：" }, Press(frm, "btnImport_Click", SaveTo(strXls)));
            Press(frm, "btnConfirm_Click");
            Assert.False(frm.Visible);
            // 再打开时读出保存的两行（三列为文本：代码0330108、带号07留着前导0）；删去一行后确定，表中只留一行
            frm = OpenScreen<FormRegionZone>(c);
            DataTable dt = Member<DataTable>(frm, "m_rz_dt");
            Assert.Equal("330102001,清波街道,40 | 0330108,湖滨街道,07", string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray))));
            // Removing the first row and confirming rewrites the table, leaving only the second
            // row in BRIDADOR_RegionZoneCfg.
            dt.Rows.RemoveAt(0);
            Press(frm, "btnConfirm_Click");
            Assert.Equal("0330108,湖滨街道,07", ReadDb(Path.Combine(Path.GetDirectoryName(c.Workspace), "data.db"), "select * from BRIDADOR_RegionZoneCfg"));
        }
    }
}
