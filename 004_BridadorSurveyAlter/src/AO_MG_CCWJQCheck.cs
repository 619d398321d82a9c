/*
 * Blocks a change when the region in GApp.g_iaTool._sfclsReg overlaps a 地类图斑 piece whose 地类编码
 * BaseDLBMOper.JudgeIsJSYD rejects, unless that code is 1202. Oper first requires a change
 * context, a layer-name parameter, a non-empty 地类图斑 class, a temporary layer entry for that name
 * and a non-empty _sfclsReg. It then overlays the region with 地类图斑 into a new class in the
 * temporary database and reads the pieces back. It returns true only when pieces were read and
 * none failed the code test. Failures leave their text in strErrorContent.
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
    /// 存储未清图时的检查:处理省站跟不上问题,不允许范围内出现非建设用地地类图斑进行变更
    /// </summary>
    public class AO_MG_CCWJQCheck : MG_AlterOper
    {
        public AO_MG_CCWJQCheck()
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
            // mg_curLyr is only checked for presence here. The overlay below reads the region from
            // GApp.g_iaTool._sfclsReg, not from mg_curLyr.TmpSFCls.
            if (mg_curLyr == null || mg_curLyr.TmpSFCls == null || GApp.g_iaTool._sfclsReg == null || GApp.g_iaTool._sfclsReg.Count == 0)
            {
                strErrorContent = string.Format("当前{0}区图层不存在！", curAltLryName);
                return false;
            }
            //处理省站跟不上的问题:存储未清图时范围内不允许变更非建设用地图斑
            bool bflag = false;
            //分析对象
            SpatialAnalysis SPA = new SpatialAnalysis();
            SPA.Tolerance = 0.0001;
            SPOverlayOption spo = new SPOverlayOption();
            spo.AttOptType = OverlayAttOptType.DefaultL1;
            spo.OverlayType = OverlayType.DefaultOR;
            DataBase tempDB = DataBase.OpenTempDB();
            SFeatureCls tempCls = new SFeatureCls(tempDB);
            // The GUID in the name keeps each call's output class distinct inside the temporary
            // database. A return value below 1 means creation failed, and bflag stays false.
            int flag = tempCls.Create("temp-" + Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);
            if (flag < 1)
            {
                strErrorContent = string.Format("新增前检查失败:获取当前范围地类图斑失败");
            }
            else
            {
                // bflag starts true and is only ever lowered after this, so one failing piece is
                // enough to reject the whole change.
                bflag = true;
                bool bSuc = SPA.SP_OverLay(GApp.g_iaTool._sfclsReg, sfclsDLTB, tempCls, spo);
                if (bSuc)
                {
                    // Only pieces with a positive GIS_FID_Class2 are selected. The loop tests the
                    // value again and skips pieces whose value is missing or not a number, where
                    // curClass2 stays -1 or TryParse gives 0.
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
                            // Example: a piece coded 1202 passes, and so does one that JudgeIsJSYD
                            // accepts. A third piece that JudgeIsJSYD rejects sets bflag false.
                            // The scan still continues to the last piece.
                            if (!BaseSurvey.BaseDLBMOper.JudgeIsJSYD(dlbm) && dlbm != "1202")
                            {
                                strErrorContent = string.Format("当前新增范围内的存在非建设用地非设施农用地，不允许变更");
                                bflag = false;
                            }
                            rcdSet.MoveNext();
                        }
                        rcdSet.Detach();
                        rcdSet.Dispose();
                    }
                    else
                    {
                        // An empty or null selection also counts as failure, so a region that
                        // overlaps no 地类图斑 piece is rejected.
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
            // Cleanup runs on every path after the temporary database is opened. The temporary
            // class is closed before FreeTempDB releases its database.
            SPA.Dispose();
            spo.Dispose();
            if (tempCls != null)
            {
                tempCls.Close();
                tempCls.Dispose();
            }
            DataBase.FreeTempDB(tempDB);
            return bflag;
        }
    }
}
