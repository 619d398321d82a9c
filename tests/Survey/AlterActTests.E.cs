using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.Start;
using Record = MapGIS.GeoObjects.Att.Record;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddE()
        {
            m_dicNotHere.Add("重置地类图斑属性值", "动作不改数据：AO_MG_ResetDltbValue.Oper 只在批中遍历临时层，不读不写任何记录，提交时无改动，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("变更乡镇范围检查", "动作不改数据：AlterBoundaryCheckOper 只检查变更图元是否超出变更乡镇范围（非乡镇变更模式时直接通过），提交时无改动，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("图例统改参数", "只改图元的图形参数（无图例文件时把现状层第一个图元的参数抄给临时层，即所选图斑自己的参数），不改图形与属性，提交的比较看不出，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("图斑面积调平", "AlterCPlusOper.BalanceEllipseArea 只认参照系 GCSName 为“西安80坐标系”或“中国2000坐标系”（样例为 CGCS2000）才调原生 Balance(2000)EllipseArea(N)（未实现），否则返回0不调平；未配精度，不改数据，提交时无改动");

            // 默认交互点选地类图斑1（水田，柳翠井社区，200×200米）：用户此前只改了一个字段，由动作按代码补算其余字段
            const string strTb1 = "标识码='330102001000001'";

            // 地类名称与地类编码0101不符，按数据字典（地类代码）改回水田；数据中心的字典为空，执行时临时录入地类代码0101
            const string strDic = "DELETE FROM BRIDADOR_DATADICTIONARY WHERE 代码类型='地类代码' AND 代码='0101'";
            m_dicBefore["根据代码给名称赋值"] = c =>
            {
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
                DcExec(strTkxs, "INSERT INTO DC_TKXS VALUES ('330102', '2', 'TT', 0.08)");
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "耕地坡度级别", "2" }, { "耕地类型", "TT" } });
            };
            m_dicCheck["修改扣除地类系数"] = c =>
            {
                DcExec(strTkxs);
                Assert.Equal(0.08, Convert.ToDouble(Current("地类图斑", strTb1).Single().get_FldVal("扣除地类系数")), 6);
            };

            // 改了扣除地类系数而未重算面积：扣除地类面积 = 图斑面积 × 系数，图斑地类面积 = 图斑面积 - 扣除地类面积
            m_dicBefore["计算地类图斑面积"] = c => SetAtt("地类图斑", 1, new Dictionary<string, string> { { "扣除地类系数", "0.1" } });
            m_dicCheck["计算地类图斑面积"] = c =>
            {
                Record rcd = Current("地类图斑", strTb1).Single();
                Assert.Equal(4000, Convert.ToDouble(rcd.get_FldVal("扣除地类面积")), 2);
                Assert.Equal(36000, Convert.ToDouble(rcd.get_FldVal("图斑地类面积")), 2);
            };

            // 图斑面积过时（图形改过）：按椭球重算，约为平面面积40000，保留两位
            m_dicBefore["计算椭球面积"] = c => SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "1" } });
            m_dicCheck["计算椭球面积"] = c =>
            {
                double dArea = Convert.ToDouble(Current("地类图斑", strTb1).Single().get_FldVal("图斑面积"));
                Assert.InRange(dArea, 39600, 40400);
                Assert.Equal(Math.Round(dArea, 2), dArea);
            };

            // 图斑1的面积与备份的面积（OLD图斑面积）不同：数据年份记为当年（未配默认值）
            m_dicBefore["设置变更记录号和变更日期"] = c =>
            {
                BackupArea();
                SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "39000" } });
            };
            m_dicCheck["设置变更记录号和变更日期"] = c =>
                Assert.Equal(DateTime.Now.Year.ToString(), Current("地类图斑", strTb1).Single().GetFldToStr("数据年份"));

            // 座落单位名称写错：按位置（Label提取，最近的村级调查区）取回柳翠井社区
            m_dicBefore["图层间属性赋值"] = c => SetAtt("地类图斑", 1, new Dictionary<string, string> { { "座落单位名称", "劳动路社区" } });
            m_dicCheck["图层间属性赋值"] = c =>
                Assert.Equal("柳翠井社区", Current("地类图斑", strTb1).Single().GetFldToStr("座落单位名称"));
        }

        /// <summary>
        /// 在数据中心库（Config/DataCenter.sqlite）执行SQL
        /// </summary>
        private static void DcExec(params string[] arrSql)
        {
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
