/*
 * Fills the 关联图斑标识码 field of each temporary feature in a change layer with the 标识码 values of the
 * 地类图斑 pieces it overlaps. Oper reads three values from dicPar: the layer name, a separator
 * (default full-width comma) and an analysis tolerance. It looks up the layer's CurSFCls and
 * TmpSFCls in the change context and passes TmpSFCls and the map's 地类图斑 class to GLBSMEva.
 * GLBSMEva overlays the two classes into a temporary class and collects 标识码 values per
 * change-feature ID. It then writes the joined lists back into the temporary layer. The strLyrName
 * field set by Oper is also used by GLBSMEva in its log messages.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    public class OtherRelatedBsmAttOper : MG_AlterOper
    {
        //变更图层名称
        private string strLyrName = "";

        public OtherRelatedBsmAttOper()
        { }

        public override bool Oper(int iOperCode)
        {
            //分割符
            string splitchar = "，";
            if (dicPar == null || mg_contextObj == null)
            {
                strErrorContent = "变更上下文为空";
                return false;
            }
            //获取变更图层名称
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                strErrorContent = "获取当前图层名称失败!";
                return false;
            }

            // TryGetValue writes null when the key is missing, so the blank test also restores the
            // default separator in that case.
            dicPar.TryGetValue("分割符", out splitchar);
            if (string.IsNullOrWhiteSpace(splitchar)) splitchar = "，";

            string sesp = "";
            double d = 0.0001;
            // Tolerance example: a missing key leaves 0.0001. "abc" parses to 0 and "-1" to a
            // negative number, and both are reset to 0.0001. "0.01" is used as given.
            dicPar.TryGetValue(OPER_PARNAME.strEsp, out sesp);
            if (sesp != null)
            {
                double.TryParse(sesp, out d);
                if (d <= 0)
                {
                    d = 0.0001;
                }
            }

            MG_LayerInfo currLayInfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (currLayInfo == null)
            {
                strErrorContent = "属性赋值失败,获取图层相关变更数据失败:" + strLyrName;
                return false;
            }
            if (currLayInfo.CurSFCls == null || currLayInfo.TmpSFCls == null)
            {
                strErrorContent = "属性赋值失败,获取图层相关变更数据失败:" + strLyrName;
                return false;
            }
            //更新地类图斑图层
            SFeatureCls sfClsDLTB = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            //更新关联变更图层
            GLBSMEva(currLayInfo.TmpSFCls, sfClsDLTB, "关联图斑标识码", splitchar, d);
            return true;
        }

        /// <summary>
        /// 关联图斑标识码赋值
        /// </summary>
        /// <param name="sfclsTemp">变更层--标识关联图斑标识码赋值</param>
        /// <param name="sfclsCur">地类图斑</param>
        /// <param name="strFld">标识字段</param>
        /// <param name="splitChar">分割符</param>
        /// <param name="dEsp">分析容差</param>
        /// <returns></returns>
        private bool GLBSMEva(SFeatureCls sfclsTemp, SFeatureCls sfclsCur, string strFld = "关联图斑标识码", string splitChar = "，", double dEsp = 0.0001)
        {
            DebugTool.yDebugStr("进入关联图斑标识码赋值");
            if (sfclsTemp == null || sfclsCur == null)
            {
                DebugTool.yDebugStr("赋值失败,正是层或临时层为空");
                return false;
            }

            //打开临时库
            DataBase tempDB = DataBase.OpenTempDB();
            SFeatureCls tempCls = new SFeatureCls(tempDB);
            // The output class copies the change layer's geometry type and takes a GUID name so it
            // is distinct in the temporary database. If creation fails, the temporary database is
            // freed and false is returned.
            int flag = tempCls.Create("Temp" + Guid.NewGuid().ToString(), sfclsTemp.GeomType, 0, 0, null);
            if (flag < 1)
            {
                if (tempDB != null)
                {
                    MapGIS.GeoDataBase.DataBase.FreeTempDB(tempDB);
                }
                return false;
            }


            bool bflag = false;
            //分析
            SpatialAnalysis SPA = new SpatialAnalysis();
            SPA.Tolerance = dEsp;
            SPOverlayOption spo = new SPOverlayOption();
            spo.AttOptType = OverlayAttOptType.DefaultL1;
            spo.OverlayType = OverlayType.DefaultOR;
            spo.InfoOptType = OverlayInfoOptType.InfoReservedR1;
            RecordSet rcdSet = null;

            //查询
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Update;

            //叠置分析
            bool bsp = SPA.SP_OverLay(sfclsTemp, sfclsCur, tempCls, spo);

            // If the overlay fails or yields no pieces, bflag stays false and nothing is written
            // to the change layer.
            if (!(bsp && tempCls != null) || tempCls.Count == 0)
            {
                DebugTool.yDebugStr("正式层和临时层叠加失败");
            }
            else
            {
                Dictionary<long, string> dicGLBSM = new Dictionary<long, string>();

                rcdSet = tempCls.Select(queryDef);
                if (rcdSet != null)
                {
                    rcdSet.MoveFirst();
                    while (!rcdSet.IsEOF)
                    {
                        Record rcd = rcdSet.Att;
                        if (rcd == null)
                        {
                            rcdSet.MoveNext();
                            continue;
                        }
                        // Each piece's GIS_FID_Class1 is later matched against record IDs of
                        // sfclsTemp, the first overlay input. Pieces without a positive value are
                        // skipped, and so are pieces with a blank 标识码.
                        object oFID = rcd.get_FldVal("GIS_FID_Class1");
                        long curFID = -1;
                        if (oFID == null || !long.TryParse(oFID.ToString(), out curFID) || curFID < 1)
                        {
                            rcdSet.MoveNext();
                            continue;
                        }
                        string strBsm = rcd.GetFldToStr("标识码");
                        if (string.IsNullOrWhiteSpace(strBsm))
                        {
                            rcdSet.MoveNext();
                            continue;
                        }
                        // Values are appended in reading order, and repeats are kept. Example:
                        // pieces for feature 5 carrying A, B and A build "A，B，A" with the default
                        // separator.
                        if (dicGLBSM.ContainsKey(curFID))
                        {
                            string curValue = dicGLBSM[curFID];
                            if (string.IsNullOrWhiteSpace(curValue))
                            {
                                curValue = strBsm;
                            }
                            else
                            {
                                curValue = curValue + splitChar + strBsm;
                            }
                            dicGLBSM[curFID] = curValue;
                        }
                        else
                        {
                            dicGLBSM.Add(curFID, strBsm);
                        }
                        rcdSet.MoveNext();
                    }
                }
                if (dicGLBSM == null || dicGLBSM.Count == 0)
                {
                    DebugTool.yDebugStr("获取标识码信息失败!");
                }
                else
                {
                    //修改关联变更图斑标识码
                    queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.Update;
                    RecordSet rcdSet3 = sfclsTemp.Select(queryDef);
                    if (rcdSet3 != null)
                    {
                        rcdSet3.MoveFirst();
                        while (!rcdSet3.IsEOF)
                        {
                            Record rcd3 = rcdSet3.Att;
                            // Every record of the change layer is rewritten. A feature with no
                            // entry in dicGLBSM gets an empty string, which replaces any earlier
                            // value.
                            long curFID = rcdSet3.CurrentID;
                            if (rcd3 == null)
                            {
                                rcdSet3.MoveNext();
                                continue;
                            }
                            string strValue = rcd3.GetFldToStr("标识码");
                            if (strValue == null) strValue = "";
                            string curGLBSM = "";
                            if (dicGLBSM.ContainsKey(curFID))
                            {
                                curGLBSM = dicGLBSM[curFID];
                            }
                            if (curGLBSM == null) curGLBSM = "";
                            rcd3.SetFldFromStr(strFld, curGLBSM);
                            // bflag keeps only the result of the last UpdateAtt, so the return
                            // value reflects the final record. Earlier failures are only logged.
                            bflag = sfclsTemp.UpdateAtt(curFID, rcd3);
                            if (!bflag)
                            {
                                DebugTool.yDebugStr(string.Format("标识码为{0}的{1}图元,{2}更新失败", strValue, strLyrName, strFld));
                            }
                            rcdSet3.MoveNext();
                        }
                        rcdSet3.Detach();
                        rcdSet3.Dispose();
                    }
                }
            }
            // Releases the query, the overlay record set, the analysis objects and the temporary
            // database on the paths that reach this point.
            queryDef.Dispose();
            if (rcdSet != null)
            {
                rcdSet.Detach();
                rcdSet.Dispose();
            }
            SPA.Dispose();
            spo.Dispose();

            //临时库关闭
            if (tempDB != null)
            {
                DataBase.FreeTempDB(tempDB);
            }
            return bflag;
        }
    }
}
