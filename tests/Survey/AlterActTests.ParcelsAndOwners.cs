using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddParcelsAndOwners()
        {
            // 所绘区在图斑1之中（默认交互）；划归选择窗口的代码对照表中统赋为劳动路社区（代码补足19位，座落联动到权属）：图斑1划入劳动路社区，其余照旧
            m_dicDialog["地类图斑工作分类变更"] = UserFills(f => HgJoinAll(f, "330102001002"));
            m_dicCheck["地类图斑工作分类变更"] = c =>
            {
                DcExec("DELETE FROM XZQ_INDEX");
                Assert.Equal("3301020010020000000 劳动路社区 3301020010020000000 劳动路社区", string.Join(" ", new[] { "座落单位代码", "座落单位名称", "权属单位代码", "权属单位名称" }
                    .Select(s => Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr(s))));
                Assert.Equal(3, Current("地类图斑", "length(座落单位代码)=12").Count);
            };
            // 范围划归：所绘区整个围住图斑1（BaseSpaRegContainReg 只取围住的图斑），又盖着图斑2、3的边；划归同上，只图斑1划入劳动路社区
            m_dicDialog["范围划归"] = m_dicDialog["地类图斑工作分类变更"];
            m_dicCheck["范围划归"] = m_dicCheck["地类图斑工作分类变更"];
            m_dicInteract["范围划归"] = c =>
            {
                MapControl ctrl = c.App.ActiveMapControl;
                foreach (double[] pt in new[] { new[] { 499980.0, 3299980 }, new[] { 500220.0, 3299980 }, new[] { 500220.0, 3300220 }, new[] { 499980.0, 3300220 } })
                {
                    Click(ctrl, pt[0], pt[1], MouseButtons.Left);
                }
                Click(ctrl, 500100, 3300100, MouseButtons.Right);
            };
            // 新增图斑：所绘区（新增地类图斑绘闭合的线，横穿的线围不出）在图斑1之中，图斑1切为两块，图斑面积按图形调平（合为40000）；
            // 属性窗口中不改属性（按“确定”），两块属性相同而相邻，又合为一块，图斑面积为两块之和：40000（变更动作的步骤没有调平字段时各带40000，合为80000）
            m_dicInteract["新增地类图斑"] = c =>
            {
                MapControl ctrl = c.App.ActiveMapControl;
                foreach (double[] pt in new[] { new[] { 500050.0, 3300050 }, new[] { 500150.0, 3300050 }, new[] { 500150.0, 3300150 }, new[] { 500050.0, 3300150 }, new[] { 500050.0, 3300050 } })
                {
                    Click(ctrl, pt[0], pt[1], MouseButtons.Left);
                }
                Click(ctrl, 500100, 3300100, MouseButtons.Right);
            };
            // 新增宗地同样绘闭合的线（在宗地1中），新增宗地(区域)默认绘的区也在此处：宗地1切为所绘的一块与余下的一块，各取新标识码，
            // 原宗地成为历史；所绘一块的界址点、界址线是新的（没有原ID），由层中最大的标识码、界址点号起编
            m_dicInteract["新增宗地"] = m_dicInteract["新增地类图斑"];
            foreach (string strAct in new[] { "新增宗地", "新增宗地(区域)" })
            {
                m_dicCheck[strAct] = c =>
                {
                    Assert.Equal(new[] { "330102001000100002", "330102001000100003" }, Current("宗地", "").Select(r => r.GetFldToStr("标识码")).OrderBy(x => x));
                    Assert.Equal(40000, Areas("宗地").Sum(), 3);
                    Assert.Equal(new[] { "330102001000500003 1", "330102001000500004 2", "330102001000500005 3" },
                        Current("界址点", "TO_STATEID<100000000").Select(r => r.GetFldToStr("标识码") + " " + r.GetFldToStr("界址点号")).OrderBy(x => x));
                    Assert.Equal(2, Current("界址线", "标识码>'330102001000600001'").Count);
                };
            }
            // 显示宗地属性：在属性窗口中改所选宗地的权利人名称
            m_dicDialog["显示宗地属性"] = f => EditInAttWindow(f, "权利人名称", "李四");
            m_dicCheck["显示宗地属性"] = c => Assert.Equal("330102001000100001", Current("宗地", "权利人名称='李四'").Single().GetFldToStr("标识码"));
            foreach (string strAct in new[] { "新增地类图斑", "区域新增地类图斑" })
            {
                // 变更地类选择中点“其他”
                m_dicDialog[strAct] = f =>
                {
                    if (f is FormAlterDl)
                    {
                        SurveyJobTests.Click(f, "其他");
                        return true;
                    }
                    return false;
                };
                m_dicCheck[strAct] = c =>
                {
                    Assert.Equal(40000, Convert.ToDouble(Current("地类图斑", "标识码='330102001000001'").Single().get_FldVal("图斑面积")), 3);
                    Assert.Equal(new[] { 40000.0, 40000, 80000, 160000 }, Areas("地类图斑").Select(d => Math.Round(d, 3)).OrderBy(d => d));
                };
            }
            // 合并要选中两个相邻图斑：在图斑1、2之间拖框（同用户框选）；合成的图斑取先选中的图斑1的属性
            m_dicInteract["合并地类图斑"] = c => Drag(c.App.ActiveMapControl, 500100, 3300050, 500300, 3300150);
            m_dicCheck["合并地类图斑"] = c =>
            {
                Assert.Empty(Current("地类图斑", "标识码='330102001000002'"));
                Assert.Equal("0101", Current("地类图斑", "标识码='330102001000001'").Single().GetFldToStr("地类编码"));
                Assert.Contains(Areas("地类图斑"), d => Math.Abs(d - 80000) < 0.001);
            };
            // 样例的图斑2改为与相邻的图斑1属性相同（水田，国有，1级坡）：两者合为一个，图斑面积为两者之和
            foreach (string strAct in new[] { "地类图斑合并", "合并相邻属性相同地类图斑" })
            {
                m_dicBefore[strAct] = c => SetAtt("地类图斑", 2, new Dictionary<string, string> { { "地类编码", "0101" }, { "地类名称", "水田" }, { "权属性质", "10" }, { "扣除地类系数", "0" }, { "耕地坡度级别", "1" } });
                m_dicCheck[strAct] = c =>
                {
                    Assert.Empty(Current("地类图斑", "标识码='330102001000002'"));
                    Assert.Equal(80000, Convert.ToDouble(Current("地类图斑", "标识码='330102001000001'").Single().get_FldVal("图斑面积")), 3);
                    Assert.Contains(Areas("地类图斑"), d => Math.Abs(d - 80000) < 0.001);
                };
            }
            // 提取权利人：所选宗地的权利人记录选为变更前的记录，临时权利人表中没有它们，提交后成为历史；宗地照旧
            m_dicCheck["提取权利人"] = c =>
            {
                Assert.Equal(0, OwnerCount("FROM_STATEID=0"));
                Assert.Equal(1, OwnerCount("FROM_STATEID>0 and 宗地标识码='330102001000100001'"));
                Assert.Single(Current("宗地", "标识码='330102001000100001'"));
            };
        }

        /// <summary>
        /// 权利人扩展表中满足条件的记录数
        /// </summary>
        private static int OwnerCount(string strFilter)
        {
            ObjectCls ocls = BaseGlobalOper.bridadorMapCurGetLayer("权利人扩展表").GetData() as ObjectCls;
            return ocls.Select(new QueryDef { Filter = strFilter }).Count;
        }

        /// <summary>
        /// 在地图上从(dX1, dY1)按下鼠标左键拖到(dX2, dY2)松开
        /// </summary>
        internal static void Drag(MapControl ctrl, double dX1, double dY1, double dX2, double dY2)
        {
            double dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
            ctrl.Transformation.LpToDp(dX1, dY1, ref dx1, ref dy1);
            ctrl.Transformation.LpToDp(dX2, dY2, ref dx2, ref dy2);
            GISBasTool tool = ctrl.ActiveTool;
            tool.OnMouseDown(ctrl, new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(dx1), (int)Math.Round(dy1), 0));
            tool.OnMouseUp(ctrl, new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(dx2), (int)Math.Round(dy2), 0));
        }

        /// <summary>
        /// 合并地类图斑只点选了一个图斑：提示至少选中两个图元，不提交变更，图斑照旧
        /// </summary>
        [Fact]
        public void MergingOneParcelIsRefused()
        {
            m_dicInteract["合并地类图斑"] = c => Click(c.App.ActiveMapControl, 500100, 3300100, MouseButtons.Left);
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck("合并地类图斑", out strMsg, out c));
                Assert.Equal("不符合合并要求，至少选中两个图元", AO_Driver.m_strErrorContent);
                Assert.Single(Current("地类图斑", "标识码='330102001000002'"));
            }
            finally
            {
                m_dicInteract["合并地类图斑"] = c => Drag(c.App.ActiveMapControl, 500100, 3300050, 500300, 3300150);
            }
        }

        /// <summary>
        /// 合并相邻属性相同地类图斑时相邻的图斑3与合成的图斑有一窄条（宽0.01米）重叠：合成的图斑面积仍为图斑1、2之和，不计入图斑3的
        /// </summary>
        [Fact]
        public void MergedAreaLeavesOutANeighboursSliver()
        {
            const string strAct = "合并相邻属性相同地类图斑";
            Action<StartContext> before = m_dicBefore[strAct];
            m_dicBefore[strAct] = c =>
            {
                before(c);
                Assert.True(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").UpdateGeometry(3, MapGIS.GeoObjects.Geometry.GeomUtil.FromWkt(
                    "POLYGON((500000 3300199.99,500400 3300199.99,500400 3300400,500000 3300400,500000 3300199.99))")));
            };
            try
            {
                string strMsg;
                StartContext c;
                Assert.True(RunBehindCheck(strAct, out strMsg, out c) != null, strMsg);
                Assert.Equal(80000, Convert.ToDouble(Current("地类图斑", "标识码='330102001000001'").Single().get_FldVal("图斑面积")), 3);
            }
            finally
            {
                m_dicBefore[strAct] = before;
            }
        }

        /// <summary>
        /// 提取权利人点在没有宗地处：选择工具留着等再选，不提交变更，权利人记录照旧
        /// </summary>
        [Fact]
        public void OwnersWithNoParcelPickedWait()
        {
            m_dicInteract["提取权利人"] = c => Click(c.App.ActiveMapControl, 500300, 3300300, MouseButtons.Left);
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck("提取权利人", out strMsg, out c));
                Assert.IsType<Bridador.JxEdit.SelectDataEx>(c.App.ActiveMapControl.ActiveTool);
                Assert.Equal(1, OwnerCount("FROM_STATEID=0"));
            }
            finally
            {
                m_dicInteract.Remove("提取权利人");
            }
        }
    }
}
