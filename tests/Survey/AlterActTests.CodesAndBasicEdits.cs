using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddCodesAndBasicEdits()
        {
            // 编号分配 BaseDistributeNum 要18位的标识码（县代码6位、层代码4位、顺序号8位），样例的是15位：如用户此前已统赋标识码，业务库记着层的最大标识码
            foreach (string strAct in new[] { "赋标识码", "地类图斑属性赋值", "行政区划改属性维护" })
            {
                m_dicBefore[strAct] = c => MaxBsm("地类图斑", "330102100100000004");
            }
            m_dicBefore["其他要素属性赋值"] = c => MaxBsm("临时用地", "330102300100000001");
            // 所选的图斑1取业务库中最大标识码的下一个
            m_dicCheck["赋标识码"] = c =>
            {
                Assert.Equal("1", Current("地类图斑", "标识码='330102100100000005'").Single().GetFldToStr("图斑编号"));
                Assert.Empty(Current("地类图斑", "标识码='330102001000001'"));
            };
            // 图斑1另取标识码，图斑编号取其座落村（柳翠井社区，已有图斑1、2）的下一个
            foreach (string strAct in new[] { "地类图斑属性赋值", "行政区划改属性维护" })
            {
                m_dicCheck[strAct] = c => Assert.Equal("3", Current("地类图斑", "标识码='330102100100000005'").Single().GetFldToStr("图斑编号"));
            }
            // 新增界址点：放大到样例范围（一个像素一米），在界址线（x=500400）中点处绘点
            m_dicInteract["新增界址点"] = c =>
            {
                c.App.ActiveMapControl.DispRect = new MapGIS.GeoObjects.Geometry.Rect(500000, 3300000, 500800, 3300400);
                Click(c.App.ActiveMapControl, 500400, 3300200, MouseButtons.Left);
            };
            // 新点由层中最大的标识码、界址点号起编；所在的界址线在新点处分为两条各200米，各取新标识码
            m_dicCheck["新增界址点"] = c =>
            {
                Assert.Equal("1", Current("界址点", "标识码='330102001000500003'").Single().GetFldToStr("界址点号"));
                Assert.Empty(Current("界址线", "标识码='330102001000600001'"));
                Assert.Equal(new[] { "330102001000600002 200", "330102001000600003 200" },
                    Current("界址线", "").Select(r => r.GetFldToStr("标识码") + " " + r.GetFldToStr("界址线长度")).OrderBy(x => x));
            };
            // 行政区名称变更窗口：如用户按原行政区的按钮，在区划树中选清波街道（目的代码随之为原代码，代码框只读），键入新名称望江街道，按“变更”
            m_dicDialog["修改行政区属性"] = UserFills(f => !(f is FormModifyXZQName) ? (Action)null : () =>
            {
                ClickButton(SurveyJobTests.Member<Control>(f, "textEditOldOid"), "330102001");
                TypeIn(((FormModifyXZQName)f).textEditDesName, "望江街道");
                ClickButton(SurveyJobTests.Member<Control>(f, "simpleButton1"));
            });
            // 清波街道的图斑1至3的座落、权属单位都改为望江街道（代码为街道代码补足19位），湖滨街道的图斑4照旧；行政区清波街道改名
            m_dicCheck["修改行政区属性"] = c =>
            {
                DcExec("DELETE FROM XZQ_INDEX");
                Assert.Equal(3, Current("地类图斑", "座落单位代码='3301020010000000000' and 座落单位名称='望江街道' and 权属单位代码='3301020010000000000' and 权属单位名称='望江街道'").Count);
                Assert.Single(Current("地类图斑", "座落单位名称='东坡路社区'"));
                Assert.Equal("望江街道", Current("行政区", "行政区代码='330102001'").Single().GetFldToStr("行政区名称"));
            };
            // 所绘线横穿图斑1：分为两块，合起来仍为40000平方米（其余图斑都不小于它）
            m_dicCheck["分割区"] = c =>
            {
                Assert.Equal(2, Current("地类图斑", "标识码='330102001000001'").Count);
                Assert.Equal(40000, Areas("地类图斑").Where(d => d < 39999).Sum(), 3);
            };
            // 所选的界址点J1删去（成为历史），J2照旧
            m_dicCheck["删除界址点"] = c =>
            {
                Assert.Empty(Current("界址点", "界址点号='J1'"));
                Assert.Single(Records("界址点", "界址点号='J1' and FROM_STATEID>0"));
                Assert.Single(Current("界址点", "界址点号='J2'"));
            };
            // 所选的图斑1取层中最大图斑编号的下一个
            m_dicCheck["赋图斑编号"] = c => Assert.Equal("5", Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr("图斑编号"));
            // 所选的图斑1按参数赋要素代码
            m_dicCheck["更改区划层属性"] = c => Assert.Equal("2001010100", Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr("要素代码"));
            // 所选的宗地删去（成为历史），界址点、界址线照旧
            m_dicCheck["删除宗地"] = c =>
            {
                Assert.Empty(Current("宗地", ""));
                Assert.Single(Records("宗地", "FROM_STATEID>0"));
                Assert.Equal(2, Current("界址点", "").Count);
            };
            // 所绘点处的宗地、所绘区所在的图斑1记为变更，属性不变（属性窗口按“确定”）
            // 所绘点处的宗地在属性窗口中改权利人名称，原宗地成为历史
            m_dicDialog["新增点显示属性"] = f => EditInAttWindow(f, "权利人名称", "王五");
            m_dicCheck["新增点显示属性"] = c =>
            {
                Assert.Equal("330102001000100001", Current("宗地", "权利人名称='王五'").Single().GetFldToStr("标识码"));
                Assert.Single(Records("宗地", "FROM_STATEID>0 and 权利人名称='张三'"));
            };
            // 所绘区在图斑1中：临时层只留图斑1（记着原ID），图斑照旧，提交时无增删，不记变更
            m_setNoCommit.Add("移除范围外图斑");
            m_dicCheck["移除范围外图斑"] = c =>
            {
                MG_AlterEngine engine = (MG_AlterEngine)GApp.g_driverobj.m_EngineObj;
                MG_AlterOper oper = (MG_AlterOper)engine.GetAlterObj("地类图斑", typeof(HG_MG_RemoveXlDltb).FullName, "Bridador.SurveyAlter.dll");
                MapGIS.GeoDataBase.RecordSet rs = oper.mg_contextObj.GetTmpLayerInfo("地类图斑").TmpSFCls.Select(new MapGIS.GeoDataBase.QueryDef());
                rs.MoveFirst();
                Assert.Equal("1 1", rs.Count + " " + rs.Att.GetFldToStr("OLDOID"));
                Assert.Empty(Records("地类图斑", "FROM_STATEID>0"));
            };
            // 所绘区（图斑1中部的四分之一）从图斑1裁出一块10000平方米
            m_dicCheck["裁剪图层"] = c => Assert.Contains(Areas("地类图斑"), d => Math.Abs(d - 10000) < 0.001);
            // 所选的农村道路（沿图斑2、3与图斑4的分界）记下与之相交的图斑的标识码
            m_dicCheck["赋关联标识码"] = c => Assert.Equal("330102001000002,330102001000003,330102002000004",
                Current("线状地物", "").Single().GetFldToStr("关联图斑标识码"));
            m_dicCheck["其他要素属性赋值"] = c => Assert.Single(Current("临时用地", "标识码='330102300100000002'"));
        }

        /// <summary>
        /// 业务库的编号表 MaxNo_Distribute 记下层 strLyr 的最大标识码 strBsm（同统赋标识码之后）
        /// </summary>
        private static void MaxBsm(string strLyr, string strBsm)
        {
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(BaseGlobalOper.bridadorGetCurConnectionStr(null)))
            {
                conn.Open();
                new System.Data.SQLite.SQLiteCommand("create table if not exists MaxNo_Distribute (分组代码 VARCHAR(30), 类型 VARCHAR(30), 最大值 VARCHAR(30))", conn).ExecuteNonQuery();
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("insert into MaxNo_Distribute values (?, 'BSM', ?)", conn);
                cmd.Parameters.AddWithValue(null, strLyr);
                cmd.Parameters.AddWithValue(null, strBsm);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 赋关联标识码要选中线状地物：点在没有线状地物处，选择工具留着等再选，不提交变更
        /// </summary>
        [Fact]
        public void LinkCodeWithNoLinePickedWaits()
        {
            m_dicInteract["赋关联标识码"] = c =>
            {
                // 放大到样例范围（一个像素一米）再点在两块图斑中部，离线状地物三百米
                c.App.ActiveMapControl.DispRect = new MapGIS.GeoObjects.Geometry.Rect(500000, 3300000, 500800, 3300400);
                Click(c.App.ActiveMapControl, 500100, 3300100, MouseButtons.Left);
            };
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck("赋关联标识码", out strMsg, out c));
                Assert.IsType<Bridador.JxEdit.SelectDataEx>(c.App.ActiveMapControl.ActiveTool);
            }
            finally
            {
                m_dicInteract.Remove("赋关联标识码");
            }
        }
    }
}
