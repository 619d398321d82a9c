/*
 * Registers two survey jobs: one assigns survey areas and then reads back the seat-unit code and
 * survey-area fields of the land ownership layer, the other runs the control-area calculation and
 * balancing as a chain of steps. CtrlArea fills a CtrlAreaOper with the current map's layers and
 * with the national land and island control areas summed by SumKzmj. It then calls the steps in a
 * fixed order, each reading fields written by the one before. The first step that returns false
 * stops the chain, and every step's outcome is collected into the returned text.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;

namespace Bridador.Start
{
    /// <summary>
    /// 宿主不按“…Oper”“…Api”列出的调查操作：调查面积赋值（AssignDCAreaCls）、控制面积计算调平（CtrlAreaOper）
    /// </summary>
    public static partial class SurveyOperJobs
    {
        static partial void AddAreaAssignAndControl(List<StartJob> lstJobs)
        {
            // 调查面积赋值：按入口的默认图层土地权属区，以座落单位代码汇总其中地类图斑的图斑面积，在进度窗中写入调查面积（完成的提示框由用户确定）
            lstJobs.Add(new StartJob("调查操作", "AssignDCAreaCls.AssignDCArea", c =>
            {
                AssignDCAreaCls.AssignDCArea();
                return "土地权属区 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地权属区"), "座落单位代码", "调查面积");
            }));
            // 控制面积计算调平：如设置它的界面，由样例的图层给出各类与国家下发的控制面积，依次做各步
            lstJobs.Add(new StartJob("调查操作", "CtrlAreaOper", c => CtrlArea()));
        }

        /// <summary>
        /// 控制面积计算调平（CtrlAreaOper）作为一项工作：政府接合图表（下发的图幅按省界所分的块）与省级行政区、县级行政区（样例的县域），
        /// 国家下发的陆地与海岛控制面积取省级行政区按描述说明（0陆地、1海岛，如CalLandAndIslandArea所分）的控制面积之和；
        /// 按各步读写的字段依次：生成省级破幅接合图表、按县生成破幅接合图表，算破幅面积，按图幅面积平差，陆地与海岛面积平差到下发的控制面积，
        /// 汇总到省级破幅接合图表，再按县由省级破幅生成破幅接合图表并汇总县级面积，最后生成基础图件；一步失败即停。返回各步写入的面积
        /// </summary>
        private static string CtrlArea()
        {
            SFeatureCls sfclsSJXZQ = BaseGlobalOper.bridadorMapCurGetSfcls("省级行政区");
            CtrlAreaOper oper = new CtrlAreaOper
            {
                sfclsSJXZQ = sfclsSJXZQ,
                sfclsXJXZQ = BaseGlobalOper.bridadorMapCurGetSfcls("县域"),
                sfclsZFJHTB = BaseGlobalOper.bridadorMapCurGetSfcls("政府接合图表"),
                sfclsSJPFJHTB = BaseGlobalOper.bridadorMapCurGetSfcls("省级破幅接合图表"),
                sfclsPFJHTB = BaseGlobalOper.bridadorMapCurGetSfcls("破幅接合图表"),
                dGJXF_LD_KZMJ = SumKzmj(sfclsSJXZQ, "0"),
                dGJXF_HD_KZMJ = SumKzmj(sfclsSJXZQ, "1")
            };
            List<string> lstRslt = new List<string> { string.Format("下发控制面积：陆地{0}，海岛{1}", oper.dGJXF_LD_KZMJ, oper.dGJXF_HD_KZMJ) };
            // Records each step as name=result and calls read only when the step succeeded, so a
            // failed step adds no field dump; returning bOk lets the && chain stop at that step.
            Func<string, bool, Func<string>, bool> step = (strStep, bOk, read) =>
            {
                lstRslt.Add(strStep + "=" + bOk + (bOk && read != null ? "：" + read() : ""));
                return bOk;
            };
            // Returns a reader rather than a string, so the breakdown sheet is read after its step
            // has written the fields, not when the argument is built.
            Func<string[], Func<string>> pf = arrFlds => () => "破幅接合图表 " + ReadFlds(oper.sfclsPFJHTB, arrFlds);
            // CalLandAndIslandArea fills these through out parameters; because && evaluates left
            // to right, they already hold its results when BalLandAndislandArea receives them.
            double dLand = 0, dIsland = 0;
            bool bDone = step("GenProJHTB", oper.GenProJHTB(), () => "省级破幅接合图表 " + ReadFlds(oper.sfclsSJPFJHTB, "图幅号", "破幅面积"))
                && step("GenPFJHTB", oper.GenPFJHTB(), pf(new[] { "图幅号", "行政区代码", "描述说明" }))
                && step("CalPFMJ", oper.CalPFMJ(), pf(new[] { "破幅面积" }))
                && step("BalPFMJ", oper.BalPFMJ(), pf(new[] { "图幅调平后破幅面积" }))
                && step("CalLandAndIslandArea", oper.CalLandAndIslandArea(out dLand, out dIsland), () => string.Format("陆地{0}，海岛{1}", dLand, dIsland))
                && step("BalLandAndislandArea", oper.BalLandAndislandArea(dLand, dIsland, oper.dGJXF_LD_KZMJ, oper.dGJXF_HD_KZMJ), pf(new[] { "按下发调平后面积" }))
                && step("CalSJPFMJ", oper.CalSJPFMJ(), () => "省级破幅接合图表 " + ReadFlds(oper.sfclsSJPFJHTB, "按下发调平后面积"))
                && step("GenPFJHTB_County", oper.GenPFJHTB_County(), pf(new[] { "行政区代码", "破幅面积", "按下发调平后面积" }))
                && step("CalXJXZQMJ", oper.CalXJXZQMJ(), () => "县域 " + ReadFlds(oper.sfclsXJXZQ, "行政区代码", "省级计算县级面积"))
                && step("EvaXJXZQ_JSMJ", oper.EvaXJXZQ_JSMJ(), () => "县域 " + ReadFlds(oper.sfclsXJXZQ, "行政区代码", "计算面积"))
                && step("GenJCTJ", oper.GenJCTJ(), pf(new[] { "标识码", "图幅号", "旧图幅号", "行政区代码", "椭球面积", "控制面积", "界内总面积" }));
            lstRslt.Add(bDone ? "各步完成" : "一步失败，其后各步未做");
            return string.Join("\n", lstRslt);
        }

        /// <summary>
        /// 省级行政区中描述说明为strMssm（或其两位的写法）的各块的控制面积之和
        /// </summary>
        private static double SumKzmj(SFeatureCls sfcls, string strMssm)
        {
            double dSum = 0;
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                string strVal = rs.Att.GetFldToStr("描述说明");
                double dArea;
                // Accepts both the one-digit and the zero-padded code: for strMssm "1", rows
                // marked "1" or "01" count, and one whose control area reads "12.5" adds 12.5;
                // rows whose control area doesn't parse are skipped, and with no match the sum
                // stays 0.
                if ((strVal == strMssm || strVal == "0" + strMssm) && double.TryParse(rs.Att.GetFldToStr("控制面积"), out dArea))
                {
                    dSum += dArea;
                }
            }
            return dSum;
        }
    }
}
