/*
 * Splits the temporary 地类图斑 layer along the change-range polygons, copies range attributes onto
 * the pieces that overlap a range, recomputes and balances their areas, and then dissolves
 * features that share group-field values. Oper drives the sequence. SpUnionDltb overlays the layer
 * with the ranges into a scratch class and records which pieces came from which range. MergeXzdw
 * re-joins the split pieces recorded in dicXwSplitOids, and the scratch result is copied into the
 * temporary layer. UnionDltb then dissolves that layer and restores summed areas through
 * OverlapUnionArea. The instance fields strFilter and dicXwSplitOids carry state between these
 * steps, and the static GApp.g_dicDltbBGFWOid map is rebuilt on each run.
 */
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Alter operation over the temporary 地类图斑 layer. Oper reads the inherited dicPar and
    /// mg_contextObj and reports failures by setting strErrorContent and returning false.
    /// </summary>
    public class AO_MG_AddMultiDltbNew : MG_AlterOper
    {
        //合并地类条件
        private string strFilter = "";

        public AO_MG_AddMultiDltbNew()
        {
            // Turns off the progress display inherited from MG_AlterOper for this operation.
            this.m_bShowProgress = false;
        }

        //变更的标识码
        protected string _strDlbm = null;

        //线状地物被变更范围打断产生的新的Oid对应
        private Dictionary<long, List<long>> dicXwSplitOids = new Dictionary<long, List<long>>();


        //执行变更
        public override bool Oper(int iOperCode)
        {

            // A 合并条件 parameter replaces the default filter. UnionDltb later passes strFilter to
            // bridadorGetOidsByExp to choose which features may be dissolved. When the key is
            // missing, TryGetValue leaves strFilter null, and the blank check below catches that.
            dicPar.TryGetValue("合并条件", out strFilter);

            if (string.IsNullOrWhiteSpace(strFilter))
            { 
                // Default filter: a feature takes part in the final dissolve only if its 地类编码 is
                // none of these listed values; features with a listed value are left as they are.
                strFilter = "地类编码!='1001' and 地类编码!='1002' and 地类编码!='1003' and 地类编码!='1004' and 地类编码!='1006' and 地类编码!='1107' and 地类编码!='1107A'  and 地类编码!='1101' and 地类编码!='1203'";
            }

            //返回值
            bool result = false;
            // Without the context object the temporary layer cannot be fetched, so the run stops
            // here before any data is touched.
            if (mg_contextObj == null || dicPar == null)
            {
                this.strErrorContent = "获取变更上下文对象以及变更参数失败!";
                return false;
            }

            MapGIS.GeoDataBase.SFeatureCls sfcls6xBGFW = null;
            MapGIS.GeoMap.Map curMap = null;

            // Two ways to find the change ranges. With a running application they come from
            // GApp.g_bgfwSfcls; otherwise the 变更范围 layer inside the 批量变更范围 group layer of
            // GApp.g_map is used.
            if (GApp.g_app != null)
            {
                curMap = BaseGlobalOper.bridadorGetCurMap(null);
                sfcls6xBGFW = GApp.g_bgfwSfcls;
            }
            else
            {
                // Without an application object the map document must already be set in
                // GApp.g_map, or the run ends.
                curMap = GApp.g_map;
                if (curMap == null)
                {
                    this.strErrorContent = "获取地图文档MAP失败!";
                    return false;
                }

                MapGIS.GeoMap.GroupLayer gp = BaseMapOper.bridadorMapGetGroupLayer(curMap, "批量变更范围");

                if (gp != null)
                {
                    sfcls6xBGFW = BaseMapOper.bridadorMapGetsfcls(gp, "变更范围");
                }
            }
            // Reset on every run. SpUnionDltb fills it with OLDOID to range-feature OID pairs
            // taken from the crossing pieces.
            GApp.g_dicDltbBGFWOid = new Dictionary<long, long>();

            if (sfcls6xBGFW == null && string.IsNullOrWhiteSpace(GApp.g_iaTool._strAlerPrjName))
            {
                this.strErrorContent = string.Format("获取变更图层【{0}】或项目名称失败!", "变更范围");
                return false;
            }

            #region 获取变更范围
            DebugTool.yDebugStrTime("Alter获取变更范围");
            MapGIS.GeoDataBase.SFeatureCls sfcls6x = sfcls6xBGFW;

            // Whichever source was used, a missing or empty range class ends the run here,
            // including when a project name alone let the previous check pass.
            if (sfcls6x == null || sfcls6x.Count == 0)
            {
                strErrorContent = "获取变更范围失败!";
                return false;
            }

            DebugTool.yDebugStrTime("Alter获取变更范围成功");
            #endregion

            #region 获取变更参数
            //本级统一标识码
            string strUniGrpFld = "";
            //面积调平字段
            string strParamFld = "";

            //容差
            double dTolerance = 0.0001;

            // 获取合并分组字段
            if (!dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strUniGrpFld))
            { }
            // 获取面积调平字段
            if (!dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strParamFld))
            { }
            //容差值
            string strEvlMethod = "";

            // 获取容差
            // Without the tolerance parameter the default above stays; when present it must be
            // numeric in the current culture.
            if (dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEvlMethod))
                dTolerance = Convert.ToDouble(strEvlMethod);

            #endregion


            #region 获取变更临时层
            // The temporary 地类图斑 layer is both the overlay input and the place results are written
            // back to, so it must exist with an open feature class.
            MG_LayerInfo  layerInfo= this.mg_contextObj.GetTmpLayerInfo("地类图斑");


            if (layerInfo == null || layerInfo.TmpSFCls == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", "地类图斑");
                return false;
            }

            #endregion


            MapGIS.GeoDataBase.DataBase db = null;
            // Scratch class for the overlay result, created with the temporary layer's geometry
            // type. db receives its temporary database, and the cleanup at FnEnd runs only when db
            // is set.
            MapGIS.GeoDataBase.SFeatureCls sflFinal = BaseClsOper.bridadorOpenTempSFCls(layerInfo.TmpSFCls.GeomType,null,ref db);

            if (sflFinal == null)
            {
                // There is no goto here: result stays false and control falls through to the
                // shared cleanup.
                this.strErrorContent = string.Format("临时层与变更范围线求并失败:无法创建临时结果");
            }
            else  
            {
                DebugTool.yDebugStrTime(string.Format("正在将临时层与变更范围求并"));

                // Pieces are written into sflFinal. On failure SpUnionDltb has already set
                // strErrorContent, so the jump below needs no message of its own.
                bool isSp = SpUnionDltb(layerInfo.TmpSFCls, sfcls6x, sflFinal, dTolerance);

                if (!isSp) goto FnEnd; 

                DebugTool.yDebugStrTime("求并并且维护属性完毕!");

                // The overlay result gets the temporary layer's spatial reference, matched by SRS
                // name in the scratch database, so the ellipsoid area below uses that reference.
                // If no name is found, only a debug line is written and the area step still runs.
                if (layerInfo.TmpSFCls.GDataBase != null && sflFinal.GDataBase != null)
                {
                    string sSrDatarName = "";
                    MapGIS.GeoObjects.SpatialRef.SRefData refData = null;

                    if (layerInfo.TmpSFCls.GDataBase.SpatialRefMng != null)
                    {
                        refData = layerInfo.TmpSFCls.GDataBase.SpatialRefMng.Get(layerInfo.TmpSFCls.SrID);
                    }
                    if (refData != null)
                    {
                        sSrDatarName = refData.SRSName;
                    }


                    if (!string.IsNullOrWhiteSpace(sSrDatarName) && sflFinal.GDataBase.SpatialRefMng != null)
                    {
                        sflFinal.SrID = sflFinal.GDataBase.SpatialRefMng.GetID(sSrDatarName);
                    }
                    else
                    {
                        DebugTool.yDebugStr("计算椭球面积前设置临时层的参考系失败");
                    }
                }

                #region 先算椭球
                DebugTool.yDebugStrTime("AlterCalArea重算椭球面积");
                // Recomputes the ellipsoid area of the scratch pieces into the balance field read
                // from dicPar, which is empty if the parameter is absent. A return of zero or less
                // is treated as failure.
                short cResult = ExCuteTool.BridadorCalcEllipseArea(sflFinal,"",strParamFld, 2);
                if (cResult <= 0)
                {
                    this.strErrorContent = "重算椭球面积失败!";
                    goto FnEnd;
                }

                // Area balancing is keyed on FN_COMM_MG.strOldOID and OLD图斑面积 and writes to the
                // same balance field. A false return stops the run before anything is copied back.
                bool adjustResult = ExCuteTool.BalanceArea(sflFinal, FN_COMM_MG.strOldOID, strParamFld, "OLD图斑面积", 2);

                if (!adjustResult)
                {
                    strErrorContent = "面积调平失败!";
                    goto FnEnd;
                }

                DebugTool.yDebugStrTime("AlterCalArea重算完毕");
                #endregion

                #region 线物处理 对于这种穿过地类图斑但不在变更范围内的线物处理
                // Runs only when SpUnionDltb recorded range groups. The map is cleared after a
                // successful merge, so the next Oper call starts empty; an early exit from this
                // block leaves its entries in place.
                if (dicXwSplitOids != null && dicXwSplitOids.Count > 0)
                {
                    string strXwNoMergeFlds = "";
                    // Default pipe-separated fields for grouping split pieces. A 线物合并字段 parameter
                    // replaces it, and unlike the final dissolve list it leaves out 线状地物宽度.
                    string strFullFlds = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
                    if (dicPar != null && dicPar.TryGetValue("线物合并字段", out strXwNoMergeFlds) && !string.IsNullOrWhiteSpace(strXwNoMergeFlds))
                    {
                        strFullFlds = strXwNoMergeFlds;
                    }

                    //临时图层置空字段值
                    ResetFldValNullZero(sflFinal.URL);

                    // Runs after ResetFldValNullZero, so the pieces' field values are already
                    // normalised when MergeXzdw reads them. This call uses a fixed 0.0001
                    // tolerance, not dTolerance.
                    bool isOk= MergeXzdw(sflFinal, strFullFlds, dicXwSplitOids,0.0001);
                    if (!isOk)
                    {
                        strErrorContent = "合并被打断的线物失败";
                        goto FnEnd;
                    }

                    dicXwSplitOids.Clear();
                }
                #endregion


                DebugTool.yDebugStrTime("正在更新临时层");

                // The processed scratch pieces go back into the temporary layer here, after the
                // area and merge work, so UnionDltb sees the split, re-attributed features.
                bool copyResult = BaseClsOper.bridadorClsCopy(layerInfo.TmpSFCls, sflFinal, "", true, false);

                if (!copyResult)
                {
                    this.strErrorContent = string.Format("将临时层和变更范围求并结果追加到临时层失败!");
                    goto FnEnd;
                }

                DebugTool.yDebugStrTime("更新临时层完毕");
                
                #region 再合并
                //查找
                if (string.IsNullOrWhiteSpace(strUniGrpFld))
                {
                    //实际地类图斑必须存在地类扣除系数
                    strUniGrpFld = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|线状地物宽度|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
                    // Only the built-in default is pipe-separated and converted. A group-field
                    // list given in dicPar must already be comma-separated, because the split
                    // below uses commas only. For example "A|B" becomes "A,B" and splits into two
                    // names.
                    strUniGrpFld = strUniGrpFld.Replace('|', ',');
                }
                DebugTool.yDebugStrTime("当前合并分组字段有:" + strUniGrpFld);

                string[] FldStrArr = strUniGrpFld.Split(',');

                // Dissolves the temporary layer in place: strFilter decides which features take
                // part, and FldStrArr decides which of them merge together.
                bool unResult = UnionDltb(layerInfo.TmpSFCls, FldStrArr, "图斑面积", dTolerance);

                if (!unResult)
                {
                    goto FnEnd;
                }

                #endregion

                result = true;
            }

            // Shared exit. The scratch class is emptied and freed together with its database
            // whenever both exist, both on success and after every goto.
            FnEnd:
            if (sflFinal != null && db!=null)
            {
                sflFinal.Clear();
                BaseClsOper.bridadorFreeTempCls(sflFinal, db);
            }

            return result;
        }


        /// <summary>
        /// 根据变更范围线将图斑叠加打断
        /// </summary>
        /// <param name="sfclsTmp"></param>
        /// <param name="sfcls6xBGFW"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="dTolerance"></param>
        /// <returns></returns>
        private bool SpUnionDltb(SFeatureCls sfclsTmp, SFeatureCls sfcls6xBGFW,SFeatureCls sfclsResult, double dTolerance = 0.0001)
        {
            // Both inputs must hold features; an empty temporary layer or range class is reported
            // as an overlay failure.
            if(sfclsTmp==null|| sfcls6xBGFW==null || sfclsTmp.Count==0 || sfcls6xBGFW.Count==0)
            {
                this.strErrorContent = string.Format("临时层和变更范围叠加失败!");
                return false;
            }

            if(sfclsResult==null)
            {
                this.strErrorContent = string.Format("创建临时结果失败:临时层和变更范围叠加失败!");
                return false;
            }

            DebugTool.yDebugStrTime(string.Format("开始求并:临时层{0}个,变更范围线{1}个", sfclsTmp.Count ,sfcls6xBGFW.Count));

            bool result = false;
            //查询求交的图元
            RecordSet rcdSetCross = null;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption ipOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            // Each overlay result piece carries GIS_FID_Class1 and GIS_FID_Class2. The filters
            // below treat a value above zero as meaning that the piece lies in a temporary-layer
            // feature or in a range feature, respectively.
            ipOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.INHERIT_KEEP;
            //默认INPUT
            ipOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.INPUT;

            // The tolerance from dicPar, 0.0001 by default, is applied to this overlay.
            sa.Tolerance = dTolerance;

            bool isOk = sa.SP_OverLay(sfclsTmp, sfcls6xBGFW, sfclsResult, ipOption);

            DebugTool.yDebugStrTime("求并结束!");

            // An empty overlay result counts as failure, because every later step reads from it.
            if (!isOk || sfclsResult == null || sfclsResult.Count == 0)
            {
                this.strErrorContent = string.Format("临时层和变更范围叠加失败");
                goto FnEnd;
            }

            #region 属性重组
            //求取交集内的OID
            QueryDef qdCross = new QueryDef();

            qdCross.CursorType = SetCursorType.READ_ONLY | SetCursorType.STATIC_CURSOR;
            // Selects pieces that lie both in a temporary-layer feature and in a range. Only these
            // receive range attributes; pieces outside every range keep their own values.
            qdCross.Filter = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");

            rcdSetCross = sfclsResult.Select(qdCross);

            if (rcdSetCross == null || rcdSetCross.Count == 0)
            {
                strErrorContent = string.Format("获取临时层与变更范围叠加结果失败");
                goto FnEnd;
            }

            // 获取变更字段信息
            Dictionary<string, string> dicAlter = this.GetAlterField();
            // A missing XML file gives an empty map and a load error gives null; both stop the
            // step here.
            if (dicAlter == null || dicAlter.Count == 0)
            {
                strErrorContent = "继承原范围线图元属性失败:获取属性继承方式失败,可能因配置文件不存在!";
                goto FnEnd;
            }

            //取得要素列表
            List<string> strFldlst = this.GetFldStrLst(sfclsTmp.Fields);

            if (strFldlst == null || strFldlst.Count == 0)
            {
                strErrorContent = "继承原范围线图元属性失败:无法获取字段";
                goto FnEnd;
            }

            //再取得设置的方式
            dicAlter = dicAlter.Where(x => strFldlst.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value); ;

            // After filtering to the fields the temporary layer has, minus those GetFldStrLst
            // excludes, an empty map means the configuration names no usable field.
            if (dicAlter == null || dicAlter.Count == 0)
            {
                strErrorContent = "继承原范围线图元属性失败:无法获取字段";
                DebugTool.yDebugStr("配置文件中字段填写错误!");
                goto FnEnd;
            }

            // A range is recorded in dicXwSplitOids only when the first crossing piece found for
            // it has one of these 地类编码 values. This list does not match the default strFilter
            // codes.
            List<string> lstDM = new List<string>() { "1001", "1002", "1003", "1101", "1004", "1006", "1009", "1107", "1107A" };

            DebugTool.yDebugStrTime("开始继承变更范围线属性");

            //提升性能
            sfclsResult.BeginBatch();

            rcdSetCross.MoveFirst();

            // Pieces whose attribute record is null are skipped without being updated.
            while (!rcdSetCross.IsBOF && !rcdSetCross.IsEOF)
            {
                Record attStruct = rcdSetCross.Att;

                long curCid = rcdSetCross.CurrentID;

                if (attStruct == null)
                {
                    rcdSetCross.MoveNext();
                    continue;
                }

                //暂时记录变更范围OLDID和线状地物OID对应
                object objOldOid = attStruct.get_FldVal("OLDOID");
                // Records which range each old feature fell into, for pieces carrying a positive
                // OLDOID and a positive range OID. A later piece with the same OLDOID is ignored:
                // pieces (OLDOID 7, range 3) followed by (7, 5) leave 7→3.
                if (objOldOid != null)
                {
                    long lOldOid = -1;
                    // A value that does not parse leaves lOldOid at 0, so it is skipped like a
                    // missing one.
                    long.TryParse(objOldOid.ToString(), out lOldOid);

                    if (lOldOid > 0)
                    {
                        object objBGOID = attStruct.get_FldVal("GIS_FID_Class2");
                        if (objBGOID != null)
                        {
                            long lBGFWOID = -1;
                            long.TryParse(objBGOID.ToString(), out lBGFWOID);
                            //从范围线产生的 GIS2为变更范围OID
                            if (lBGFWOID > 0)
                            {
                                if (GApp.g_dicDltbBGFWOid != null && !GApp.g_dicDltbBGFWOid.ContainsKey(lOldOid))
                                {
                                    GApp.g_dicDltbBGFWOid.Add(lOldOid, lBGFWOID);
                                }
                            }
                        }
                    }
                }


                //字段赋值
                //属性配置： 继承范围线还是保留图斑
                foreach (string pAttName in dicAlter.Keys)
                {
                    //采用Temp图斑属性还是范围线属性更新
                    bool isNewVal = dicAlter[pAttName] == "1"; //1使用范围线上的属性

                    // The value is read from the same field name with a trailing 0, e.g. 地类编码0 for
                    // 地类编码. Mode "1" copies it even when it is null or empty. Any other mode
                    // copies it only when it is non-blank, so the piece's own value survives a
                    // blank one.
                    string sTMPName = string.Format("{0}0", pAttName);

                    if (isNewVal)
                    {
                        attStruct.set_FldVal(pAttName, attStruct.get_FldVal(sTMPName));
                    }
                    else
                    {
                        object objval = attStruct.get_FldVal(sTMPName);

                        if (objval != null && !string.IsNullOrWhiteSpace(objval.ToString()))
                            attStruct.set_FldVal(pAttName, objval);
                    }
                }

                //查询图斑上的Oid
                object objClass2OID = attStruct.get_FldVal("GIS_FID_Class2");
                long clFid2 = -1;

                // Groups crossing pieces by range OID. Once a range OID is in the map, every later
                // piece of that range is appended whatever its 地类编码, and a repeated piece OID is
                // not added twice. The code check applies only when the key is first created.
                if (objClass2OID != null && long.TryParse(objClass2OID.ToString(), out clFid2) && clFid2 > 0)
                {
                    if (dicXwSplitOids.ContainsKey(clFid2))
                    {
                        List<long> lstSplitOids = dicXwSplitOids[clFid2] ?? new List<long>();

                        if (!lstSplitOids.Contains(curCid))
                        {
                            lstSplitOids.Add(curCid);
                        }
                    }
                    else
                    {
                        string sDlbm = attStruct.GetFldToStr("地类编码");

                        if (!string.IsNullOrWhiteSpace(sDlbm) && lstDM.Contains(sDlbm))
                        {
                            dicXwSplitOids.Add(clFid2, new List<long> { curCid });
                        }
                    }
                }

                // Every crossing piece gets these fixed state values before its attributes are
                // written back by OID.
                attStruct.SetFldFromStr("FROM_STATEID", "0");
                attStruct.SetFldFromStr("TO_STATEID", "100000000");

                //赋Fid并入库
                sfclsResult.UpdateAtt(curCid, attStruct);


                rcdSetCross.MoveNext();
            }

            // Ending the batch commits all attribute updates, and its outcome becomes the method
            // result. If no range-only pieces are found later, this value is what the method
            // returns.
            result = sfclsResult.EndBatch();

            DebugTool.yDebugStrTime("执行完毕");

            if (!result)
            {
                this.strErrorContent = string.Format("变更图斑继承变更范围线属性失败");
                goto FnEnd;
            }
            #endregion

            #region 几何重组
            //从小比例尺攻入的处理(小比例尺图斑)
            rcdSetCross.Detach();

            qdCross = new QueryDef();
            qdCross.CursorType = SetCursorType.STATIC_CURSOR | SetCursorType.ATTRIBUTE_QUERY;
            // Pieces that lie in a range but in no temporary-layer feature are removed, so the
            // result covers only the area the temporary layer already had. Finding none is normal
            // and keeps the true result from the batch above.
            qdCross.Filter = string.Format("{0}>0 and {1}<=0", "GIS_FID_Class2", "GIS_FID_Class1");

            rcdSetCross = sfclsResult.Select(qdCross);


            if (rcdSetCross == null || rcdSetCross.Count == 0)
            {
                goto FnEnd;
            }

            DebugTool.yDebugStrTime("正在删除超出地类图斑范围外的图元");

            // OIDs are collected during the cursor pass and deleted only afterwards, so the class
            // is not changed while the record set is still being walked.
            List<long> oidlstNeedDelete = new List<long>();


            rcdSetCross.MoveFirst();

            while (!rcdSetCross.IsBOF && !rcdSetCross.IsEOF)
            {
                Record attStruct = rcdSetCross.Att;

                if (attStruct == null)
                {
                    rcdSetCross.MoveNext();
                    continue;
                }

                oidlstNeedDelete.Add(rcdSetCross.CurrentID);

                rcdSetCross.MoveNext();
            }

            if (oidlstNeedDelete != null && oidlstNeedDelete.Count > 0)
            {
                foreach (long oid in oidlstNeedDelete)
                {
                    sfclsResult.Delete(oid);
                }
            }


            DebugTool.yDebugStrTime("删除完毕");

            #endregion


            // Shared exit. It releases the analysis objects and the current record set on every
            // path after the overlay.
            FnEnd:
            ipOption.Dispose();
            sa.Dispose();
            if(rcdSetCross!=null)
            {
                rcdSetCross.Detach();
                rcdSetCross.Dispose();
            }
            return result;
        }

        /// <summary>
        /// 合并线物 对于被变更范围打断的合并到一起
        /// </summary>
        /// <param name="sfclsTemp"></param>
        /// <param name="strFields"></param>
        /// <param name="dicXzdwSplitOids"></param>
        /// <param name="dTol"></param>
        /// <returns></returns>
        private bool MergeXzdw(SFeatureCls sfclsTemp,string strFields, Dictionary<long, List<long>>  dicXzdwSplitOids,double dTol = 0.0001)
        {
            // Having nothing to merge counts as success, so an empty class, an empty field list or
            // an empty dictionary never fails the run.
            if (sfclsTemp == null || sfclsTemp.Count == 0 || string.IsNullOrWhiteSpace(strFields) || dicXzdwSplitOids == null || dicXzdwSplitOids.Count == 0)
            {
                DebugTool.yDebugStr("不需要合并");
                return true;
            }

            bool result = false;

            // Only range groups with two or more pieces need merging; a single piece is already
            // whole.
            var lstXwOids = dicXzdwSplitOids.Where(x => x.Value.Count > 1).Select(x => x.Value).ToList();

            if (lstXwOids == null || lstXwOids.Count == 0)
            {
                DebugTool.yDebugStr("不需要合并");
                return true;
            }



            //记录合并前图斑存储的面积值
            Dictionary<long, double> dicOldArea = new Dictionary<long, double>();

            // Loads all pieces of those groups at once to read their current 图斑面积 before any merge
            // changes geometry.
            RecordSet rcds = new RecordSet(sfclsTemp);

            using (ObjectIDs ids = new ObjectIDs())
            {
                lstXwOids.ForEach(oidlst => { oidlst.ForEach(oid => { ids.Append(new ObjectID() { Int64Val = oid }); }); });

                rcds.AddSet(ids);
            }

            // An empty set is only logged and returns true, so the run continues without merging.
            if (rcds == null || rcds.Count == 0)
            {
                DebugTool.yDebugStr("合并失败,统计OID列表RECORDSET失败");
                return true;
            }

            rcds.MoveFirst();

            //统计合并前部分
            while (!rcds.IsEOF && !rcds.IsBOF)
            {
                Record curAtt = rcds.Att;

                object objOldArea = curAtt.get_FldVal("图斑面积");

                double dCurArea = 0;

                // Negative and unparsable areas are stored as 0, because TryParse leaves 0 on
                // failure.
                if (objOldArea != null && double.TryParse(objOldArea.ToString(), out dCurArea))
                {
                    if (dCurArea < 0) dCurArea = 0;
                }

                dicOldArea.Add(rcds.CurrentID, dCurArea);

                rcds.MoveNext();
            }

            rcds.Detach();
            rcds.Dispose();



            // One topology editor on the scratch class performs every merge below and is closed at
            // FnEnd.
            SPTopologyEditor tpEditor = new SPTopologyEditor(sfclsTemp);
            tpEditor.Tolerance = dTol;

            foreach (long kyClsId2 in dicXzdwSplitOids.Keys)
            {
                List<long> lstOids = dicXzdwSplitOids[kyClsId2];

                if (lstOids == null || lstOids.Count < 2)
                    continue;

                /*根据线状地物属性分离出来的OID列表*/
                List<List<long>> lststUnionOids = PolyState.StateNeedUnionOids(sfclsTemp, strFields, lstOids);

                // PolyState.StateNeedUnionOids returns sub-lists of the group's OIDs for the given
                // fields. Each sub-list with two or more OIDs is merged into one feature below,
                // and a null or empty return skips the group.
                if (lststUnionOids == null || lststUnionOids.Count == 0)
                    continue;


                // Indexes the sub-lists by position; only the lists themselves are used for
                // merging.
                Dictionary<int, List<long>> dicUnionOids = new Dictionary<int, List<long>>();

                int cnt = lststUnionOids.Count;

                for (int i = 0; i < cnt; i++)
                {
                    //原OID和状态分类图斑OID
                    dicUnionOids.Add(i, lststUnionOids[i]);
                }

                //对需要合并的图元移动结点实现消边操作
                Dictionary<long, double> dicNewArea = new Dictionary<long, double>();

                foreach (int unionKey in dicUnionOids.Keys)
                {
                    List<long> unionOidlst = dicUnionOids[unionKey];

                    //如果列表没有问题了，不需要进行合并操作
                    if (unionOidlst == null || unionOidlst.Count < 2)
                        continue;


                    //记录合并前图斑存储的面积值
                    double dUnionArea = 0;
                    
                    // Builds the ID list for the merge and sums the stored pre-merge areas, with
                    // OIDs missing from dicOldArea adding nothing. Example: pieces 11 (3.2) and 12
                    // (4.8) give 8.0.
                    ObjectIDs unionIDS = new ObjectIDs();
                    foreach (long unOid in unionOidlst)
                    {
                        ObjectID objId = new ObjectID() { Int64Val = unOid };
                        unionIDS.Append(objId);
                        if (dicOldArea.ContainsKey(unOid))
                        {
                            //累计合并前的图斑面积
                            dUnionArea += dicOldArea[unOid];
                        }
                    }

                    ObjectIDs retFid = null;

                    // A merge counts as good only when the editor reports a positive count and
                    // exactly one surviving feature. Anything else aborts all remaining merges
                    // with a message.
                    int nCnt = tpEditor.Merge(unionIDS, ref retFid);

                    unionIDS.Dispose();

                    if (nCnt > 0 && retFid != null && retFid.Count == 1)
                    {
                        if (dicNewArea.ContainsKey(unionKey)) dicNewArea.Remove(unionKey);
                        // The summed area is keyed by the surviving feature's OID, which is what
                        // the attribute pass below looks up.
                        dicNewArea.Add(retFid.GetItem(0).Int64Val, dUnionArea);

                        retFid.Dispose();
                    }
                    else
                    {
                        DebugTool.yDebugStr("临时层中合并失败");
                        strErrorContent = "临时层线物合并失败";
                        result = false;
                        goto FnEnd;
                    }
                }

                //追加面积属性
                if (dicNewArea != null && dicNewArea.Count > 0)
                {
                    // Reopens only the surviving features and writes each one's summed pre-merge
                    // area into 图斑面积, replacing whatever the merge left there.
                    ObjectIDs newids = new ObjectIDs();

                    foreach (long dNewKey in dicNewArea.Keys)
                    {
                        ObjectID objId = new ObjectID() { Int64Val = dNewKey };
                        newids.Append(objId);
                    }
                    
                    RecordSet rcdsSet = new RecordSet(sfclsTemp);

                    rcdsSet.AddSet(newids);

                    sfclsTemp.BeginBatch();

                    rcdsSet.MoveFirst();

                    while (!rcdsSet.IsBOF && !rcdsSet.IsEOF)
                    {
                        Record newAtt = rcdsSet.Att;

                        long newOid = rcdsSet.CurrentID;

                        if (!dicNewArea.ContainsKey(newOid))
                        {
                            rcdsSet.MoveNext();
                            continue;
                        }

                        double dNewArea = dicNewArea[newOid];

                        newAtt.set_FldVal("图斑面积", dNewArea);

                        sfclsTemp.UpdateAtt(newOid, newAtt);

                        rcdsSet.MoveNext();
                    }

                    // A failed batch sets the message, and the check after this block then stops
                    // the loop over range groups.
                    result = sfclsTemp.EndBatch();


                    if (!result)
                    {
                        strErrorContent = "合并临时层线物后更新属性失败";
                        DebugTool.yDebugStr(strErrorContent);
                    }

                    rcdsSet.Detach();
                    rcdsSet.Dispose();
                }
                else
                {
                    //如果没有求交再进行合并,那么影响不大
                    result = true;
                }

                if (!result)
                {
                    strErrorContent = "临时层线物合并失败";
                    DebugTool.yDebugStr(strErrorContent);
                    break;
                }
            }

            // The result is true exactly when strErrorContent is blank at this point; each failure
            // path above sets it.
            if(string.IsNullOrWhiteSpace(strErrorContent))
            {
                result = true;
            }

            // A goto from a failed merge lands here with result false. The editor is closed and
            // disposed on every path after it was created.
            FnEnd:
            tpEditor.Close();
            tpEditor.Dispose();

            return result;
        }



        /// <summary>
        /// 重置临时图层中部分字段的空值
        /// </summary>
        /// <param name="strUrl"></param>
        private void ResetFldValNullZero(string strUrl)
        {
            DebugTool.yDebugStr("开始重置部分属性值");

            if(string.IsNullOrWhiteSpace(strUrl))
            { return; }


            // Opens its own handle on the class by URL, separate from the caller's object, and
            // closes it before returning. A URL that cannot be opened is only logged.
            MapGIS.GeoDataBase.SFeatureCls sfclsTemp = new SFeatureCls();

            if(!sfclsTemp.Open(strUrl))
            {
                DebugTool.yDebugStr("打开地类图斑失败!");
                return;
            }

            // Fields whose blank text is replaced by null in the loop below.
            List<string> lstNulZeroFlds = new List<string>() { "图斑预编号","扣除地类编码","耕地类型"
                ,"耕地坡度级别","图斑细化代码","图斑细化名称","种植属性代码","种植属性名称"
                ,"城镇村属性码","海岛名称","备注"};

            QueryDef qdef = new QueryDef();
            qdef.CursorType = SetCursorType.READ_ONLY | SetCursorType.STATIC_CURSOR;

            // No filter is set on the query, so the loop walks the class's features.
            RecordSet rcds = sfclsTemp.Select(qdef);

            if (rcds != null)
            {
                //提高性能
                sfclsTemp.BeginBatch();

                rcds.MoveFirst();

                while (!rcds.IsEOF && !rcds.IsBOF)
                {
                    bool isUpdate = false;

                    long curOid = rcds.CurrentID;

                    Record attStruct = rcds.Att;
                    if (attStruct == null)
                    {
                        rcds.MoveNext();
                        continue;
                    }

                    // A null 扣除地类系数 or a null 线状地物宽度 becomes 0.
                    object objXskczb = attStruct.get_FldVal("扣除地类系数");
                    if (objXskczb == null)
                    {
                        attStruct.set_FldVal("扣除地类系数",0);
                        isUpdate = true;
                    }

                    objXskczb = attStruct.get_FldVal("线状地物宽度");
                    if (objXskczb == null)
                    {
                        attStruct.set_FldVal("线状地物宽度",0);
                        isUpdate = true;
                    }
                    //等别单独处理
                    object objCl = attStruct.get_FldVal("耕地等别");
                    // 耕地等别 is cleared to null when its text is blank or exactly "0": "0" becomes
                    // null, while "05" is kept.
                    if (objCl != null)
                    {
                        string sKczb = objCl.ToString();

                        if (string.IsNullOrWhiteSpace(sKczb) || sKczb == "0")
                        {
                            attStruct.set_FldVal("耕地等别", null);

                            isUpdate = true;
                        }
                    }


                    // A blank value in a listed field becomes null. isUpdate is set for every
                    // listed field that reads non-null, so any such record is written back even
                    // when nothing changed.
                    foreach (string strFld in lstNulZeroFlds)
                    {
                        objCl = attStruct.get_FldVal(strFld);
                        if (objCl == null)
                            continue;

                        string sKczb = objCl.ToString();

                        if (string.IsNullOrWhiteSpace(sKczb))
                        {
                            attStruct.set_FldVal(strFld,null);
                        }

                        isUpdate = true;
                    }

                    if (isUpdate)
                    {
                        sfclsTemp.UpdateAtt(curOid, attStruct);
                    }

                    rcds.MoveNext();
                }
                // Ending the batch commits the updates; its return value is not checked.
                sfclsTemp.EndBatch();

                rcds.Detach();
                rcds.Dispose();
            }

            qdef.Dispose();

            sfclsTemp.Close();
            sfclsTemp.Dispose();
            DebugTool.yDebugStr("执行完毕!");
        }

        /// <summary>
        /// 按照Grp_Field的值融合SFeatureCls的要素
        /// </summary>
        /// <param name="sfclsDltbtmp"></param>
        /// <param name="arrFields"></param>
        /// <param name="strAreaFldName"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        private bool UnionDltb(SFeatureCls sfclsDltbtmp, string[] arrFields, string strAreaFldName, double dEsp = 0.0001)
        {
            if (sfclsDltbtmp == null || sfclsDltbtmp.Count == 0)
            {
                this.strErrorContent = "根据变更范围合并图斑失败!";
                return false;
            }

            // A blank area-field name falls back to 图斑面积.
            if (string.IsNullOrWhiteSpace(strAreaFldName))
            {
                strAreaFldName = "图斑面积";
            }

            //先克隆参与合并的临时图层,用于后续求重叠部分
            IBasCls ibsclsTmp = BaseClsOper.bridadorGetTempClsFromCls(sfclsDltbtmp);

            // The clone keeps the pre-dissolve geometry and areas. OverlapUnionArea overlays it
            // with the dissolved layer to sum the areas for each merged feature.
            SFeatureCls sfclsSrcTemp = ibsclsTmp as SFeatureCls;

            if (sfclsSrcTemp == null || sfclsSrcTemp.Count == 0)
            {
                strErrorContent = "合并前记录原图斑面积失败";
                return false;
            }

            bool result = false;

            DataBase mpclsDb = null;

            // An empty polygon class with the clone's fields receives the dissolve output; its
            // temporary database is freed at FnEnd.
            SFeatureCls mpMergesfcls = BaseClsOper.bridadorOpenTempSFCls(GeomType.Reg, sfclsSrcTemp.Fields,ref mpclsDb);

            if (mpMergesfcls == null || !sfclsSrcTemp.HasOpen())
            {
                strErrorContent = "创建合并结果失败!";
                goto FnEnd;
            }

            if (arrFields == null || arrFields.Length == 0)
            {
                strErrorContent = "根据变更范围合并图斑失败:合并分组字段为空!";
                goto FnEnd;
            }
            ObjectIDs selID = new ObjectIDs();

            #region  查询出符合合并条件的地类图斑进行合并
            DebugTool.yDebugStr("查询能参与合并的地类条件:" + strFilter);
            // Only features matching strFilter are dissolved. When none match, the layer is left
            // unchanged and the method succeeds.
            List<long> mpOids = BaseClsOper.bridadorGetOidsByExp(sfclsDltbtmp, strFilter);

            //参与合并的图斑Oid
            if (mpOids == null || mpOids.Count == 0)
            {
                result = true;
                selID.Dispose();
                goto FnEnd;
            }

            foreach (long objId in mpOids)
            {
                ObjectID id = new ObjectID() { Int64Val = objId };
                selID.Append(id);
            }

            DebugTool.yDebugStrTime("正在合并临时层");
            


            SPDissolveOption opt = new SPDissolveOption();
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            sa.Tolerance = dEsp;

            // Features are dissolved together only when the listed group fields agree; the names
            // come from Oper's group list.
            opt.FldNames = arrFields;
            bool mpResult = sa.SP_Dissolve(sfclsDltbtmp, mpMergesfcls, opt, selID);

            opt.Dispose();
            sa.Dispose();

            DebugTool.yDebugStrTime("合并结束");

            if (!mpResult)
            {
                this.strErrorContent = "合并图元失败!";
                goto FnEnd;
            }

            // Dissolve inputs are removed from the layer before the merged output is appended, so
            // each area appears once.
            foreach (long objId in mpOids)
            {
                sfclsDltbtmp.Delete(objId);
            }

            #region  合并后结果覆盖Temp层

            DebugTool.yDebugStrTime("正在拷贝合并结果");

            // Appends the dissolve output to the temporary layer; a failed copy ends the step with
            // a message.
            bool copyResult = BaseClsOper.bridadorClsCopy(sfclsDltbtmp, mpMergesfcls, "", false, false);

            if (!copyResult)
            {
                this.strErrorContent = "合并图元失败!";
                goto FnEnd;
            }


            DebugTool.yDebugStrTime("拷贝结果到临时层完毕");
            #endregion

            //合并后计算新图斑图斑面积
            //合并后的面积应当等于合并前的面积进行叠加求交后的面积

            DebugTool.yDebugStrTime("合并后开始更新面积字段");

            // Only 图斑面积 is restored; other fields keep what the copy gave them.
            List<string> strAreaFlds = new List<string>() { "图斑面积" };

            // Map from merged-feature OID to summed source areas. A null or empty map fails the
            // step even though the geometry has already been replaced.
            Dictionary<long, Dictionary<string, double>> dicUnionArea = OverlapUnionArea(sfclsDltbtmp, sfclsSrcTemp, strAreaFlds);

            if (dicUnionArea == null || dicUnionArea.Count == 0)
            {
                this.strErrorContent = "合并图元失败:获取合并前图斑面积失败";
                goto FnEnd;
            }

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.READ_ONLY | SetCursorType.STATIC_CURSOR;

            //修改属性
            //选择数据集校正面积
            RecordSet rfx = sfclsDltbtmp.Select(qd);

            if (rfx == null || rfx.Count == 0)
            {
                result = false;
            }
            else
            {
                sfclsDltbtmp.BeginBatch();

                rfx.MoveFirst();

                // Each feature found in the map gets its summed area written as text, and features
                // not in it are left as copied. Example: OID 40 with pieces of 120.5 and 79.5 gets
                // "200".
                while (!rfx.IsEOF)
                {
                    long curOid = rfx.CurrentID;

                    if (!dicUnionArea.ContainsKey(curOid))
                    {
                        rfx.MoveNext();
                        continue;
                    }

                    Record curAtt = rfx.Att;

                    if (curAtt == null)
                    { 
                        rfx.MoveNext();
                        continue;
                    }


                    Dictionary<string, double> dicAreaVal = dicUnionArea[curOid];
                    if (dicAreaVal == null || dicAreaVal.Count == 0)
                    {
                        rfx.MoveNext();
                        continue;
                    }

                    foreach (string strAreaFld in dicAreaVal.Keys)
                    {
                        double dVal = dicAreaVal[strAreaFld];
                        curAtt.SetFldFromStr(strAreaFld, dVal.ToString());
                    }

                    sfclsDltbtmp.UpdateAtt(curOid, curAtt);

                    rfx.MoveNext();
                }

                // The batch outcome becomes the method result, and a failure sets the message
                // below.
                result = sfclsDltbtmp.EndBatch();

                DebugTool.yDebugStrTime("更新面积字段值完毕");
            }

            qd.Dispose();

            if (rfx != null)
            {
                rfx.Detach();
                rfx.Dispose();
            }

            if (!result)
            {
                this.strErrorContent = "合并后更新图斑面积字段失败";
            }

            selID.Dispose();

            #endregion

            // Shared exit. It frees the clone, the dissolve class and its temporary database on
            // every path after they were created.
            FnEnd:
            if (sfclsSrcTemp != null)
            {
                sfclsSrcTemp.Clear();
                sfclsSrcTemp.Close();
                sfclsSrcTemp.Dispose();
            }
            if (mpclsDb != null)
            {
                DataBase.FreeTempDB(mpclsDb);
            }

            if (mpMergesfcls != null)
            {
                mpMergesfcls.Clear();
                mpMergesfcls.Close();
                mpMergesfcls.Dispose();
            }


            return result;
        }




        /// <summary>
        /// 两个图层叠加求交并做统计
        /// </summary>
        /// <param name="sfclsDltbTemp"></param>
        /// <param name="sfclsSrcTemp"></param>
        /// <param name="strAreaFlds"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<string, double>> OverlapUnionArea(SFeatureCls sfclsDltbTemp, SFeatureCls sfclsSrcTemp, List<string> strAreaFlds)
        {
            // Returns null when either class is empty, which UnionDltb treats as failure.
            if (sfclsDltbTemp == null || sfclsDltbTemp.Count == 0 || sfclsSrcTemp == null || sfclsSrcTemp.Count == 0)
            {
                return null;
            }

            if (strAreaFlds == null || strAreaFlds.Count == 0)
                strAreaFlds = new List<string>() { "图斑面积" };


            Dictionary<long, Dictionary<string, double>> result = null;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();

            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption ipOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            ipOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.INHERIT_KEEP;
            // UNION overlay with the pre-dissolve clone as first input and the dissolved layer as
            // second, so GIS_FID_Class2 on each piece points to the dissolved feature it falls in.
            ipOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.UNION;

            //临时结果保存
            DataBase tempDB = DataBase.OpenTempDB();

            SFeatureCls sflUnion = new SFeatureCls(tempDB);

            //创建字段
            int iKycls = sflUnion.Create(System.Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            // A failed creation skips the overlay and returns null.
            if (iKycls <= 0)
                goto FnEnd;

            bool isAnalysic = sa.SP_OverLay(sfclsSrcTemp, sfclsDltbTemp, sflUnion, ipOption);

            if (isAnalysic && sflUnion != null && sflUnion.Count > 0)
            {
                #region 进行面积统计
                QueryDef unionDef = new QueryDef();
                //查询参与求交的对象
                unionDef.CursorType = SetCursorType.READ_ONLY | SetCursorType.STATIC_CURSOR;

                RecordSet rcdUnion = sflUnion.Select(unionDef);

                if (rcdUnion != null && rcdUnion.Count > 0)
                {
                    result = new Dictionary<long, Dictionary<string, double>>();

                    string strKycls2 = "GIS_FID_Class2";

                    rcdUnion.MoveFirst();

                    while (!rcdUnion.IsBOF && !rcdUnion.IsEOF)
                    {
                        Record defAtt = rcdUnion.Att;
                        if (defAtt == null)
                        {
                            goto FnUnionEnd;
                        }

                        //根据Class2统计
                        object objCls2 = defAtt.get_FldVal(strKycls2);

                        // Pieces without a positive GIS_FID_Class2 are skipped, as are pieces with
                        // a null record.
                        if (objCls2 == null)
                            goto FnUnionEnd;

                        long ccls2 = -1;
                        if (!long.TryParse(objCls2.ToString(), out ccls2) || ccls2 < 1)
                            goto FnUnionEnd;

                        Dictionary<string, double> dicArea = null;

                        if (result.ContainsKey(ccls2))
                        {
                            dicArea = result[ccls2];
                            if (dicArea == null)
                            {
                                dicArea = new Dictionary<string, double>();
                            }
                        }
                        else
                        {
                            dicArea = new Dictionary<string, double>();
                        }

                        // Sums each area field read from the piece, counting negative and
                        // unparsable values as 0. Example: three pieces in feature 9 with 50, 30
                        // and -2 give 9 → 80.
                        foreach (string sAreaName in strAreaFlds)
                        {
                            double dAreaVal = 0;

                            object objArea = defAtt.get_FldVal(sAreaName);

                            if (objArea == null)
                                continue;

                            double.TryParse(objArea.ToString(), out dAreaVal);

                            if (dAreaVal < 0) dAreaVal = 0;

                            if (dicArea.ContainsKey(sAreaName))
                            {
                                dicArea[sAreaName] += dAreaVal;
                            }
                            else
                            {
                                dicArea.Add(sAreaName, dAreaVal);
                            }
                        }

                        // A piece whose area fields are all null adds no entry for a new key.
                        if (dicArea.Count > 0)
                        {
                            if (!result.ContainsKey(ccls2))
                            {
                                result.Add(ccls2, dicArea);
                            }
                            else
                            {
                                result[ccls2] = dicArea;
                            }
                        }

                    FnUnionEnd:
                        rcdUnion.MoveNext();
                    }
                }

                unionDef.Dispose();

                if (rcdUnion != null)
                {
                    rcdUnion.Detach();
                    rcdUnion.Dispose();
                }
                #endregion
            }


        FnEnd:
            ipOption.Dispose();
            sa.Dispose();

            DataBase.FreeTempDB(tempDB);


            return result;
        }

        /// <summary>
        /// 统计变更图层面积和座落单位编码
        /// </summary>
        /// <param name="sfclsTemp"></param>
        /// <param name="oidlst"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<string, object>>  StateTmpClsAreaTb(SFeatureCls sfclsTemp,List<long> oidlst = null)
        {
           

            // Returns null for an empty class. Otherwise it returns one entry per selected OID
            // with its 图斑面积 (0 if negative or unreadable) and its 座落单位代码 (an empty string when
            // null).
            if (sfclsTemp == null || sfclsTemp.Count == 0)
            {
                return null;
            }

            bool useAll = false;

            // An empty or null list selects every feature.
            if (oidlst == null || oidlst.Count == 0)//Alter中传入空时候匹配全部
            {
                useAll = true;
            }


            Dictionary<long, Dictionary<string, object>> result = null;

            QueryDef tmpDef = new QueryDef();
            //查询参与求交的对象
            tmpDef.CursorType = SetCursorType.READ_ONLY | SetCursorType.STATIC_CURSOR;


            RecordSet rcdTemp = sfclsTemp.Select(tmpDef);
            // An empty selection returns null after the cleanup.
            if (rcdTemp == null || rcdTemp.Count == 0)
            {
                goto FnEnd;
            }
            
            result = new Dictionary<long, Dictionary<string, object>>();
            rcdTemp.MoveFirst();


            while (!rcdTemp.IsEOF)
            {
                long curOid = rcdTemp.CurrentID;

                if (!useAll && !oidlst.Contains(curOid))
                {
                    //如果传入   不在传入列表中的对象忽略
                    rcdTemp.MoveNext();
                    continue;
                }

                double dAreaVal = 0;

                string strClsCode = "";

                Record attStruct = rcdTemp.Att;

                if (attStruct != null)
                {
                    object objArea = attStruct.get_FldVal("图斑面积");
                    if (objArea != null)
                    {
                        double.TryParse(objArea.ToString(), out dAreaVal);

                        if (dAreaVal < 0)
                        {
                            dAreaVal = 0;
                        }
                    }

                    object objClsCode = attStruct.get_FldVal("座落单位代码");
                    if (objClsCode != null)
                    {
                        strClsCode = objClsCode.ToString();
                    }
                }

                Dictionary<string, object> curDicAtt = new Dictionary<string, object>()
                                        { 
                                        { "图斑面积", dAreaVal },
                                        { "座落单位代码", strClsCode } 
                                    };

                result.Add(curOid, curDicAtt);

                rcdTemp.MoveNext();
            }

            

         

        FnEnd:
            tmpDef.Dispose();

            if(rcdTemp!=null)
            {
                rcdTemp.Detach();
                rcdTemp.Dispose();
            }

            return result;
        }

        /// <summary>
        /// 获取字段,排除特定字段
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private List<string> GetFldStrLst(Fields fields)
        {
            if (fields == null)
            {
                return null;
            }

            // Exclusions are compared in lower case, so "OLDOID" or "MpArea" are dropped too; the
            // names that are kept keep their original case.
            List<string> exceptFlds = new List<string>() { "mparea", "mpperimeter", "id", "from_stateid", "to_stateid", "prj_lock","oldoid", "old图斑面积" };

            List<string> lstFldName = new List<string>();

            int fldCnt = fields.Count;

            for (int i = 0; i < fldCnt; i++)
            {
                Field nextFld = fields.GetItem(i);

                if (nextFld == null)
                    continue;

                string strFldName = nextFld.FieldName;


                if (string.IsNullOrWhiteSpace(strFldName) || exceptFlds.Contains(strFldName.ToLower()))
                {
                    continue;
                }

                lstFldName.Add(strFldName);

                nextFld.Dispose();
            }

            return lstFldName;
        }

        /// <summary>
        /// 获取字段赋值类型
        /// </summary>
        /// <returns></returns>
        private Dictionary<string,string> GetAlterField()
        {
            Dictionary<string, string> dicResult = new Dictionary<string, string>();

            // The file sits under Alter in the main configuration path. Without it an empty map is
            // returned, which SpUnionDltb reports as a missing configuration.
            string strXmlPath = string.Format(@"{0}\Alter\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());

            if (File.Exists(strXmlPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With XmlResolver set to null, loading does not fetch external resources
                    // referenced by the document.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(strXmlPath);

                    XmlNodeList lstFld = xmlDoc.SelectNodes("Fields/Field");
                    if (lstFld != null)
                    {
                        foreach (XmlNode node in lstFld)
                        {
                            // Each Field element needs Name and Mode attributes; a missing one
                            // throws, and the catch turns that into a null result. For a repeated
                            // Name the first entry wins.
                            string strFld = node.Attributes["Name"].Value;

                            string strMode = node.Attributes["Mode"].Value;

                            if (!dicResult.ContainsKey(strFld))
                            {
                                dicResult.Add(strFld, strMode);
                            } 
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStr(ex.Message);
                    return null;
                }

            }

            return dicResult;
        }
        
    }
}
