/*
 * Registers the before hooks, interactions and checks for actions that change no layer data and
 * for actions that recompute derived parcel fields. Most hooks either spoil one field of parcel 1
 * (a 200 × 200 m paddy field) or seed rows into data-center tables. The matching check deletes
 * those rows again before it asserts the recomputed value. DcExec runs such SQL against the
 * data-center database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using Record = MapGIS.GeoObjects.Att.Record;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddNoCommitAndComputedFields()
        {
            m_dicNotHere.Add("重置地类图斑属性值", "动作不改数据：AO_MG_ResetDltbValue.Oper 只在批中遍历临时层，不读不写任何记录，提交时无改动，MG_AlterEngine.Commit 不记动作");

            // 不改图层的动作，检查各自改的别处或给的回答
            m_setNoCommit.UnionWith(new[] { "清空界址点线编辑专题", "关闭变更", "变更乡镇范围检查", "图例统改参数" });
            // 点选的图斑1（水田0101）在临时层中按图例（Legend\地类图斑.xml）取填充色2；提交只比图形与属性，不记动作
            m_dicCheck["图例统改参数"] = c =>
            {
                // The legend operation is fetched from the engine by layer, type name and assembly
                // so its temporary layer can be read.
                MG_AlterEngine engine = (MG_AlterEngine)GApp.g_driverobj.m_EngineObj;
                MG_AlterOper oper = (MG_AlterOper)engine.GetAlterObj("地类图斑", typeof(AO_MG_LEGMODPARINFO_subject).FullName, "Bridador.SurveyAlter.dll");
                RecordSet rs = oper.mg_contextObj.GetTmpLayerInfo("地类图斑").TmpSFCls.Select(new QueryDef());
                rs.MoveFirst();
                Assert.Equal("0101", rs.Att.GetFldToStr("地类编码"));
                // The temporary feature's graphic info is cast to RegInfo to read the fill color
                // taken from the legend.
                Assert.Equal(2, ((MapGIS.GeoObjects.Info.RegInfo)rs.Info).FillClr);
            };
            // 界址点1在界址编辑专题中（编辑窗口开着）：动作清空专题并关窗
            m_dicBefore["清空界址点线编辑专题"] = c => Bridador.JxEdit.JxEditTool.Show(true, BaseGlobalOper.bridadorMapCurGetSfcls("界址点"), new List<long> { 1 }, false);
            // A count of zero shows the editing theme's point layer was emptied.
            m_dicCheck["清空界址点线编辑专题"] = c => Assert.Equal(0, Bridador.JxEdit.JxEditTool.PntSFCls.Count);
            // 多专题变更开着（Flag.ini 状态为开）：动作把状态改为关，专题与名称不变
            // 检查后写回随程序发布的 Flag.ini（别的测试读它）
            string strFlag = Path.Combine(BaseOperate.GetMainConfigPath(), "template", "Flag.ini");
            // This holds the file as shipped. The before hook fills it, and the check writes it
            // back.
            string strShipped = "";
            m_dicBefore["关闭变更"] = c =>
            {
                strShipped = File.ReadAllText(strFlag);
                File.WriteAllText(strFlag, "[多专题变更]\r\n专题=土地利用\r\n名称=地类图斑\r\n状态=开\r\n");
            };
            m_dicCheck["关闭变更"] = c =>
            {
                // The result is read and the shipped file restored before the asserts, so the file
                // is restored even when an assert fails.
                string strText = File.ReadAllText(strFlag);
                File.WriteAllText(strFlag, strShipped);
                Assert.Contains("状态=关", strText);
                Assert.Contains("专题=土地利用", strText);
                Assert.Contains("名称=地类图斑", strText);
            };
            // 分乡镇变更，只许变更湖滨街道（330102002）：所选的图斑1在清波街道，检查不过并说出图层
            m_dicBefore["变更乡镇范围检查"] = c => File.AppendAllText(Path.Combine(BaseGlobalOper.bridadorGetCurDocumetPath(null), "SysSet.ini"), "[变更模式]\r\n分乡镇变更=true\r\n变更乡镇代码=330102002\r\n");
            m_dicCheck["变更乡镇范围检查"] = c => Assert.Equal("图层[地类图斑]的变更图元超出了设置的变更乡镇范围", AO_Driver.m_strErrorContent);

            // 默认交互点选地类图斑1（水田，柳翠井社区，200×200米）：用户此前只改了一个字段，由动作按代码补算其余字段
            const string strTb1 = "标识码='330102001000001'";

            // 地类名称与地类编码0101不符，按数据字典（地类代码）改回水田；数据中心的字典为空，执行时临时录入地类代码0101
            const string strDic = "DELETE FROM BRIDADOR_DATADICTIONARY WHERE 代码类型='地类代码' AND 代码='0101'";
            m_dicBefore["根据代码给名称赋值"] = c =>
            {
                // Deleting before inserting means a repeated run does not leave two rows for code
                // 0101.
                DcExec(strDic, "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称) VALUES ('地类代码', '0101', '水田')");
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "地类名称", "旱地" } });
            };
            m_dicCheck["根据代码给名称赋值"] = c =>
            {
                DcExec(strDic);
                Assert.Equal("水田", Current("地类图斑", strTb1).Single().GetFldToStr("地类名称"));
            };

            // 图斑1改为2级坡梯田（耕地坡度级别2、耕地类型TT）而扣除地类系数仍为0：按田坎系数表（DC_TKXS，行政区330102）取0.08；
            // 数据中心的田坎系数表为空，执行时临时录入
            const string strTkxs = "DELETE FROM DC_TKXS WHERE 行政区代码='330102' AND 坡度级别='2' AND 耕地类型='TT'";
            m_dicBefore["修改扣除地类系数"] = c =>
            {
                // The inserted values are, in order, district 330102, slope grade 2, field type TT
                // and coefficient 0.08.
                DcExec(strTkxs, "INSERT INTO DC_TKXS VALUES ('330102', '2', 'TT', 0.08)");
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "耕地坡度级别", "2" }, { "耕地类型", "TT" } });
            };
            m_dicCheck["修改扣除地类系数"] = c =>
            {
                DcExec(strTkxs);
                // Checked to 6 decimal places, since the coefficient is stored as a double.
                Assert.Equal(0.08, Convert.ToDouble(Current("地类图斑", strTb1).Single().get_FldVal("扣除地类系数")), 6);
            };

            // 改了扣除地类系数而未重算面积：扣除地类面积 = 图斑面积 × 系数，图斑地类面积 = 图斑面积 - 扣除地类面积
            m_dicBefore["计算地类图斑面积"] = c => SetAtt("地类图斑", 1, new Dictionary<string, string> { { "扣除地类系数", "0.1" } });
            m_dicCheck["计算地类图斑面积"] = c =>
            {
                Record rcd = Current("地类图斑", strTb1).Single();
                // Deducted area = 40000 × 0.1 = 4000.
                Assert.Equal(4000, Convert.ToDouble(rcd.get_FldVal("扣除地类面积")), 2);
                // Parcel land area = 40000 − 4000 = 36000.
                Assert.Equal(36000, Convert.ToDouble(rcd.get_FldVal("图斑地类面积")), 2);
            };

            // 图斑面积过时（图形改过）：按椭球重算，保留两位；参照系的东偏移少300千米，图斑1在中央经线以东约300千米，椭球面积比平面面积40000小约89
            m_dicBefore["计算椭球面积"] = c =>
            {
                // Setting the area to 1 makes the stored value clearly stale.
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "1" } });
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + c.Workspace))
                {
                    conn.Open();
                    // Every row in gdb_sref gets x = -300000, which shifts the false easting of
                    // the workspace's spatial reference.
                    new System.Data.SQLite.SQLiteCommand("UPDATE gdb_sref SET x = -300000", conn).ExecuteNonQuery();
                }
            };
            m_dicCheck["计算椭球面积"] = c =>
            {
                // 另行手算：40000除以高斯投影的面积比k²，k = 1 + y²/2MN + y⁴/24(MN)²，y为离中央经线300100米，底点纬度29.82°
                double dArea = Convert.ToDouble(Current("地类图斑", strTb1).Single().get_FldVal("图斑面积"));
                Assert.InRange(dArea, 39911.2, 39911.4);
                // Rounding to two decimals must leave the value unchanged, which shows the result
                // was stored with two decimals.
                Assert.Equal(Math.Round(dArea, 2), dArea);
            };

            // 图斑1的面积与备份的面积（OLD图斑面积）不同：数据年份记为当年（未配默认值）
            m_dicBefore["设置变更记录号和变更日期"] = c =>
            {
                // The backup runs first so OLD图斑面积 holds 40000, and the new 39000 then differs
                // from it.
                BackupArea();
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "39000" } });
            };
            m_dicCheck["设置变更记录号和变更日期"] = c =>
                Assert.Equal(DateTime.Now.Year.ToString(), Current("地类图斑", strTb1).Single().GetFldToStr("数据年份"));

            // 图斑1、2（座落单位代码同组）面积之和80000而与椭球面积不符：框选两者，按椭球面积（中国2000坐标系）分得80000
            m_dicBefore["图斑面积调平"] = c =>
            {
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "39000" } });
                SetAtt("地类图斑", 2, new Dictionary<string, string> { { "图斑面积", "41000" } });
            };
            // The drag box runs from (500100, 3300050) to (500300, 3300150) and selects parcels 1
            // and 2.
            m_dicInteract["图斑面积调平"] = c => Drag(c.App.ActiveMapControl, 500100, 3300050, 500300, 3300150);
            m_dicCheck["图斑面积调平"] = c =>
            {
                List<double> lstArea = Current("地类图斑", "座落单位代码='330102001001'").Select(r => Convert.ToDouble(r.get_FldVal("图斑面积"))).ToList();
                Assert.Equal(80000, lstArea.Sum(), 2);
                // The sum is rebalanced to 39000 + 41000 = 80000, and each parcel must land within
                // 400 of 40000.
                Assert.All(lstArea, d => Assert.InRange(d, 39600, 40400));
            };

            // 座落单位名称写错：按位置（Label提取，最近的村级调查区）取回柳翠井社区
            m_dicBefore["图层间属性赋值"] = c => SetAtt("地类图斑", 1, new Dictionary<string, string> { { "座落单位名称", "劳动路社区" } });
            m_dicCheck["图层间属性赋值"] = c =>
                Assert.Equal("柳翠井社区", Current("地类图斑", strTb1).Single().GetFldToStr("座落单位名称"));
        }

        /// <summary>
        /// 在数据中心库（Config/DataCenter.sqlite）执行SQL
        /// </summary>
        internal static void DcExec(params string[] arrSql)
        {
            // The connection is disposed when the using block ends. The statements run in the
            // order given, and one that throws stops the rest.
            using (System.Data.SQLite.SQLiteConnection conn = Bridador.BaseDC.DC.DcDataBase.Open())
            {
                foreach (string strSql in arrSql)
                {
                    using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(strSql, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
