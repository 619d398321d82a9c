/*
 * Three tests run the main action of the survey screens named in m_arrScreensOverlayAnalysis. They
 * cover assigning attributes by overlap share, writing area tables for a clip range, and
 * extracting town and village land from parcels. Each test opens a sample workspace, changes the
 * current map, a config file or the template database as its case needs, and then presses the
 * screen's handlers. It checks the prompts those handlers return and the fields or workbooks they
 * write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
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
        private static readonly string[] m_arrScreensOverlayAnalysis = { "调查界面:FormLayerBetweenAtt", "调查界面:FrmAnalysisOutTbl", "调查界面:SfclsCopyForm" };

        [Fact]
        public void AttributesAreTakenByTheShareOfOverlappingArea()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "根据面积占比属性赋值.xml");
            KeepFile(strCfg, () =>
            {
                // The config is deleted so that the window builds its single default row; KeepFile
                // wraps the test around this file.
                File.Delete(strCfg);
                // 没有配置时窗口写出默认的一行：地类图斑的要素代码取自行政区的要素代码（行政区没有此字段）
                StartContext c;
                FormLayerBetweenAtt frm = OpenScreen<FormLayerBetweenAtt>(out c);
                DataRow dr = Member<DataTable>(frm, "m_dtItems").Rows.Cast<DataRow>().Single();
                // These are the first nine cells of the default row, joined in column order.
                Assert.Equal("True,地类图斑,区,要素代码,行政区,区,要素代码,0.5,一级", string.Join(",", dr.ItemArray.Take(9)));
                // The default row fails, because the region layer has no 要素代码 field for it to take
                // from.
                Assert.Equal(new[] { "提示：请重新选择赋值字段或提取字段!" }, Press(frm, "btnExecute_Click"));
                // 座落单位名称取自调整后行政区（界线在500500）的行政区名称，不按一级地类核对
                dr["赋值字段"] = "座落单位名称";
                dr["提取图层"] = "调整后行政区";
                dr["提取字段"] = "行政区名称";
                dr["地类级别"] = "无";
                Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "btnExecute_Click"));
                // Three parcels lie wholly in 清波街道. The fourth is split 75% and 25%, so the _all
                // field and MJBFB list both parts, and the main field takes the 75% region.
                Assert.Equal("座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | 座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | 座落单位名称=清波街道,座落单位名称_all=清波街道,MJBFB=100% | "
                    + "座落单位名称=湖滨街道,座落单位名称_all=湖滨街道;清波街道,MJBFB=75%;25%", Flds("地类图斑", "座落单位名称", "座落单位名称_all", "MJBFB"));
                // Executing also writes the edited row back to the config file.
                Assert.Contains("tCorName=\"调整后行政区\" tCorFld=\"行政区名称\"", File.ReadAllText(strCfg));
            });
        }

        [Fact]
        public void ClipAnalysisWritesTheAreaTablesOfTheRange()
        {
            StartContext c;
            FrmAnalysisOutTbl frm = OpenScreen<FrmAnalysisOutTbl>(out c);
            // With no range layer chosen, the handler only warns.
            Assert.Equal(new[] { "：请选择裁剪范围图层！" }, Press(frm, "BtnOK_Click"));
            // 地图中的地类图斑层名为LU；以变更范围（200×200，压着三块图斑）裁剪，按公顷两位小数出表
            BaseGlobalOper.bridadorMapCurGetLayer("地类图斑").Name = "LU";
            // The clip range is given by the storage URL of the 变更范围 class, typed into the editor.
            Member<Control>(frm, "buttonEdit_Sfcls").Text = BaseGlobalOper.bridadorMapCurGetSfcls("变更范围").URL;
            // No is the answer to the prompt that offers to open the output folder.
            Assert.Equal(new[] { "提示：所选裁剪分析表格打印成功,是否查看出表目录？" }, Press(frm, "BtnOK_Click", f => DialogResult.No));
            string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "裁剪分析");
            Dictionary<string, string> dicTbl = new Dictionary<string, string>();
            // Subfolders are searched as well, and each workbook is keyed by its file name.
            foreach (string strXls in Directory.GetFiles(strDir, "*.xlsx", SearchOption.AllDirectories))
            {
                using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(strXls))
                {
                    // The first sheet is flattened: rows are joined by " | " and the used cells of
                    // each row by commas.
                    dicTbl[Path.GetFileNameWithoutExtension(strXls)] = string.Join(" | ", book.Worksheet(1).RowsUsed().Select(r => string.Join(",", r.CellsUsed().Select(v => v.GetString()))));
                }
            }
            // The names are sorted ordinally so that the order does not depend on the file system.
            Assert.Equal("坝区土地利用现状一级分类面积按权属性质汇总表,坝区土地利用现状一级分类面积汇总表,坝区土地利用现状分类面积汇总表,基本农田情况统计表", string.Join(",", dicTbl.Keys.OrderBy(k => k, StringComparer.Ordinal)));
            // 范围内：水田1公顷、旱地0.92公顷（图斑地类面积按相交比例）、宅基地2公顷，县、乡、村各级
            Assert.Equal("坝区土地利用现状一级分类面积汇总表 | AreaUnit,公顷 | XZQDM,土地总面积,DL01,DL07 | 330102,3.92,1.92,2 | 330102001,3.92,1.92,2 | 330102001001,1.92,1.92,0 | 330102001002,2,0,2",
                dicTbl["坝区土地利用现状一级分类面积汇总表"]);
        }

        [Fact]
        public void TownAndVillageLandIsExtractedFromParcels()
        {
            // 城镇村等用地图层带标准字段；业务库有其要素层代码
            string strDir = EditedSample((s, l) => s.StartsWith("类|城镇村等用地|") && l == s ? l + ",标识码:Str,要素代码:Str,城镇村名称:Str,备注:Str"
                : s.StartsWith("表|BRIDADOR_DATADICTIONARY|") && l == s ? l + "\n要素层代码|1002|城镇村等用地||" : l);
            StartContext c = NewSample(strDir);
            // 专题模板库中城镇村等用地的标准模板CZCDYD（别名为图层名）；图层在地图的组“城镇村”中
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(MapGIS.GeoDataBase.Server.GdbDir, "SurveyTable.hdf")))
            {
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand("UPDATE gdb_xcls SET alias=@alias WHERE name='CZCDYD'", conn);
                cmd.Parameters.AddWithValue("@alias", "城镇村等用地");
                cmd.ExecuteNonQuery();
            }
            MapGIS.GeoMap.MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer("城镇村等用地");
            // The layer is moved into a new group, so the screen shows the group 城镇村 next to the
            // alias.
            BaseGlobalOper.bridadorGetCurMap().Remove(lyr);
            MapGIS.GeoMap.GroupLayer grp = new MapGIS.GeoMap.GroupLayer { Name = "城镇村" };
            grp.Append(lyr);
            BaseGlobalOper.bridadorGetCurMap().Append(grp);
            SfclsCopyForm frm = OpenScreen<SfclsCopyForm>(c);
            Assert.Equal("城镇村等用地,城镇村", frm.AliasName + "," + Member<Control>(frm, "comboBoxEdit3").Text);
            // 村庄（203）的座落单位代码须为19位：样例的12位代码不能提取
            Assert.Equal(new[] { "警告：当前城镇村等用地已存在，是否覆盖并继续？", "：座落单位代码结构填写不规范，无法生成城镇村等用地!" }, Press(frm, "simpleButton1_Click"));
            // This gives parcel 3, the homestead, a 19-digit location code.
            AlterActTests.SetAtt("地类图斑", 3, new Dictionary<string, string> { { "座落单位代码", "3301020010020000000" } });
            Assert.Equal(new[] { "警告：当前城镇村等用地已存在，是否覆盖并继续？", "：提取成功！" }, Press(frm, "simpleButton1_Click"));
            // 宅基地图斑提取为村庄：代码取村级12位补足19位，名称按村级代码取自业务库的行政区代码，面积为图斑面积；标识码为县代码+要素层代码+顺序号
            Assert.Equal("标识码=330102100200000001,要素代码=2005010300,城镇村等用地类型=203,城镇村代码=3301020010020000000,城镇村名称=劳动路社区,城镇村面积=80000,FROM_STATEID=0",
                Flds("城镇村等用地", "标识码", "要素代码", "城镇村等用地类型", "城镇村代码", "城镇村名称", "城镇村面积", "FROM_STATEID"));
            frm.Close();
        }
    }
}
