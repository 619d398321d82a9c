/*
 * Rejects a change when the region in GApp.g_iaTool._sfclsReg overlaps any 地类图斑 piece whose 地类编码
 * BaseDLBMOper.JudgeIsJSYD does not accept. Oper needs all of these before it does any work: a
 * change context, the layer-name parameter, a non-empty 地类图斑 class, a temporary layer entry for
 * that name and a non-empty _sfclsReg. It overlays the region with 地类图斑 into a new region class in
 * the temporary database and scans the resulting pieces. It returns true only when at least one
 * piece was read and none failed. The reason for a false result is left in strErrorContent for the
 * caller.
 */
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.PlugInUI;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System;
using System.Data;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 临时用地范围内地类约束检查
    /// </summary>
    public class AO_MG_LSYDCheck : MG_AlterOper
    {
        public AO_MG_LSYDCheck()
        { }

        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
            {
                strErrorContent = "获取变更上下文对象失败:无法检查";
                return false;
            }
            //获取变更图层名称
            string curAltLryName = "";
            if (!dicPar.TryGetValue(OPER_PARNAME.strLyrName, out curAltLryName))
            {
                strErrorContent = "获取变更图层名称失败:无法检查";
                return false;
            }
            //地类图斑
            SFeatureCls sfclsDLTB = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfclsDLTB == null || sfclsDLTB.Count == 0)
            {
                strErrorContent = "新增前检查失败:地类图斑为空图层";
                return false;
            }
            //当前拉开范围
            MG_LayerInfo mg_curLyr = mg_contextObj.GetTmpLayerInfo(curAltLryName);
            // mg_curLyr must exist with a TmpSFCls, but it is not used further. The region that is
            // actually overlaid comes from GApp.g_iaTool._sfclsReg.
            if (mg_curLyr == null || mg_curLyr.TmpSFCls == null || GApp.g_iaTool._sfclsReg == null || GApp.g_iaTool._sfclsReg.Count == 0)
            {
                strErrorContent = string.Format("当前{0}区图层不存在！", curAltLryName);
                return false;
            }
            //处理新增时检查临时用地范围内非建设用地,提示无法新增
            bool bflag = false;
            //分析对象
            SpatialAnalysis SPA = new SpatialAnalysis();
            SPA.Tolerance = 0.0001;
            SPOverlayOption spo = new SPOverlayOption();
            spo.AttOptType = OverlayAttOptType.DefaultL1;
            spo.OverlayType = OverlayType.DefaultOR;
            //打开临时库
            DataBase tempDB = DataBase.OpenTempDB();
            SFeatureCls tempCls = new SFeatureCls(tempDB);
            // The GUID suffix keeps repeated checks from reusing one class name in the temporary
            // database. A result below 1 skips the overlay, and the method returns false.
            int flag = tempCls.Create("temp-" + Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);
            if (flag < 1)
            {
                strErrorContent = string.Format("新增前检查失败:获取当前范围地类图斑失败");
            }
            else
            {
                // From here bflag can only change from true to false, so any single rejected piece
                // decides the result.
                bflag = true;
                bool bSuc = SPA.SP_OverLay(GApp.g_iaTool._sfclsReg, sfclsDLTB, tempCls, spo);
                if (bSuc)
                {
                    //分析之后要素地类图斑要素,属性表增加GIS几个字段更深一层的要素来自哪个分析对象
                    string strQueryfilter = string.Format("{0}>0", "GIS_FID_Class2");
                    QueryDef qf = new QueryDef();
                    qf.CursorType = SetCursorType.Update;
                    qf.Filter = strQueryfilter;
                    RecordSet rcdSet = tempCls.Select(qf);
                    if (rcdSet != null && rcdSet.Count > 0)
                    {
                        rcdSet.MoveFirst();
                        while (!rcdSet.IsBOF && !rcdSet.IsEOF)
                        {
                            Record rcd = rcdSet.Att;
                            if (rcd == null)
                            {
                                rcdSet.MoveNext();
                                continue;
                            }
                            //检查是否是缺陷图斑(Gis_FID_Class2>0)
                            long curClass2 = -1;
                            object oclass = rcd.get_FldVal("GIS_FID_Class2");
                            if (oclass != null)
                            {
                                long.TryParse(oclass.ToString(), out curClass2);
                            }
                            if (curClass2 < 1)
                            {
                                rcdSet.MoveNext();
                                continue;
                            }
                            string dlbm = rcd.GetFldToStr("地类编码");
                            // Example: with three pieces where only the second is rejected by
                            // JudgeIsJSYD, bflag ends false. The loop still reads the third piece,
                            // and strErrorContent keeps the same message.
                            if (!BaseSurvey.BaseDLBMOper.JudgeIsJSYD(dlbm))
                            {
                                strErrorContent = string.Format("当前新增范围内的存在非建设用地,不允许变更");
                                bflag = false;
                            }
                            rcdSet.MoveNext();
                        }
                        rcdSet.Detach();
                        rcdSet.Dispose();
                    }
                    else
                    {
                        // No selected pieces, or a null record set, fails the check. A region
                        // touching no 地类图斑 piece therefore cannot pass.
                        strErrorContent = "新增前检查失败:获取当前范围地类图斑失败";
                        bflag = false;
                    }
                    qf.Dispose();
                }
                else
                {
                    DebugTool.yDebugStr("与地类图斑叠加失败");
                    strErrorContent = "新增前检查失败:获取当前范围地类图斑失败";
                    bflag = false;
                }
            }
            // The analysis objects are disposed and the temporary class is closed and disposed
            // before its temporary database is freed.
            SPA.Dispose();
            spo.Dispose();
            if (tempCls != null)
            {
                tempCls.Close();
                tempCls.Dispose();
            }
            //临时库关闭
            DataBase.FreeTempDB(tempDB);
            return bflag;
        }
    }
}
