/*
 * Carries out one change-range alteration on the 地类图斑 temporary layer. Oper takes the change-range
 * features from GApp.g_iaTool._sfcls_temp6x and overlays them onto the layer in SpUnionDltb, then
 * copies the result back into the layer. It then recomputes and balances the areas, dissolves
 * parcels by the group fields in UnionDltb, and merges further parcels in MergeRoad. The strFilter
 * field is set at the start of Oper and read again by UnionDltb. Oper also fills sfclsBKHB and
 * sets sfclsTmp just before MergeRoad, which reads both, so these methods depend on Oper calling
 * them in this order. A failing step skips the rest, and Oper returns false with the reason in
 * strErrorContent.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更范围变更
    /// </summary>
    public class AO_MG_BGFWALTER : MG_AlterOper
    {
        //条件
        string strFilter = "";
        /// <summary>
        /// Temporary copy of the change-range features left after removing those whose OIDs match
        /// strFilter. It is built in Oper, used as the second overlay input in MergeRoad, and
        /// closed and disposed at the end of Oper. When nothing is left it stays null, and
        /// MergeRoad then returns true without work.
        /// </summary>
        SFeatureCls sfclsBKHB = null;

        /// <summary>
        /// The 地类图斑 working layer after the dissolve in UnionDltb. Oper assigns it right before
        /// MergeRoad, which overlays and merges parcels on it.
        /// </summary>
        SFeatureCls sfclsTmp = null;

        public AO_MG_BGFWALTER()
        {
            // Progress display is switched off for this operation through the flag inherited from
            // MG_AlterOper.
            this.m_bShowProgress = false;
        }

        /// <summary>
        /// Returns true only when MergeRoad succeeds, because bOper is assigned nowhere else. Every
        /// earlier failure leaves it false and reaches the FMMM cleanup. iOperCode is not read.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            // The condition is kept in a field rather than a local because UnionDltb reads it
            // again to choose the parcels it dissolves.
            this.dicPar.TryGetValue("合并条件", out strFilter);

            if (string.IsNullOrWhiteSpace(strFilter))
            {
                // Default condition when 合并条件 is absent or blank. Change-range features whose 地类编码
                // is in this list do not match it, so their OIDs are not removed from the list
                // that fills sfclsBKHB.
                strFilter = "地类编码!='1001' and 地类编码!='1002' and 地类编码!='1003' and 地类编码!='1004' and 地类编码!='1006' and 地类编码!='1107' and 地类编码!='1107A'  and 地类编码!='1101' and 地类编码!='1203'";
            }

            bool bOper = false;
            if (this.mg_contextObj == null || this.dicPar == null)
            {
                this.strErrorContent = "获取变更上下文对象以及变更参数失败!";
                return false;
            }


            SFeatureCls sfclsBGFWTmp = null;
            // The change range comes from the shared tool object, not from dicPar. It is used in
            // place and is not freed by this method.
            sfclsBGFWTmp = GApp.g_iaTool._sfcls_temp6x;
            if (sfclsBGFWTmp == null)
            {
                this.strErrorContent = string.Format("获取变更前图斑失败!");
                return false;
            }

            string strUniGrpFld = "";
            string strBalFld = "";
            string strEsp = "";
            double dEsp = 0.0001;//综合求并参数


            #region 取出变更参数

            DebugTool.yDebugStrTime("Alter获取变更范围");
            // Alias of sfclsBGFWTmp. Here it must also hold at least one feature, because
            // SpUnionDltb rejects an empty change range.
            SFeatureCls sfcls6xResult = sfclsBGFWTmp;
            if (sfcls6xResult == null || sfcls6xResult.Count == 0)
            {
                this.strErrorContent = "获取变更范围失败!";
                return false;
            }

            DebugTool.yDebugStrTime("Alter获取变更范围成功");

            // strUniGrpFld lists the dissolve group fields and strBalFld names the field that
            // receives the recomputed area. Both stay empty when their parameter is missing.
            this.dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strUniGrpFld);
            this.dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strBalFld);
            if (this.dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp))
                dEsp = System.Convert.ToDouble(strEsp);

            #endregion


            #region 获取图层
            //地类图图层
            MG_LayerInfo dltb_MGLayer = this.mg_contextObj.GetTmpLayerInfo("地类图斑");
            // TmpSFCls is the working copy of the layer that every later step reads and rewrites.
            if (dltb_MGLayer == null || dltb_MGLayer.TmpSFCls == null)
            {
                this.strErrorContent = string.Format("获取图层【{0}】失败!", "地类图斑");
                return false;
            }
            #endregion

            #region 分离需要参加合并的图元

            // strFilter was defaulted above when blank, so this branch runs on every call.
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                List<long> oids = BaseClsOper.bridadorGetOidsByExp(sfclsBGFWTmp, "");
                List<long> oids2 = BaseClsOper.bridadorGetOidsByExp(sfclsBGFWTmp, strFilter);
                // If either OID list is null, sfclsBKHB stays as it was, and MergeRoad has nothing
                // to merge when it is null.
                if (oids != null && oids2 != null)
                {
                    // Except keeps the OIDs of the first list that the filter does not return. For
                    // example, lists {1,2,3,4} and {2,4} leave {1,3}, and features 1 and 3 are
                    // copied into sfclsBKHB.
                    List<long> oidsResult = oids.Except(oids2).ToList();
                    if (oidsResult != null && oidsResult.Count > 0)
                    {
                        // Copies only the listed OIDs into a new temporary class. If the copy
                        // fails, the field is not assigned.
                        IVectorCls tempVectorCls = BaseClsOper.bridadorGetTempClsFromCls(sfclsBGFWTmp, oidsResult);
                        if (tempVectorCls != null)
                        {
                            sfclsBKHB = tempVectorCls as SFeatureCls;
                        }
                    }
                }
            }

            #endregion

            #region 地类图斑中参与求并的图元与变更范围求并


            DataBase opendb = null;
            // Empty temporary class with the layer's geometry type that receives the overlay
            // result. opendb receives its database, and FMMM needs both to free it.
            SFeatureCls sfcls6xResult0 = BaseClsOper.bridadorOpenTempSFCls(dltb_MGLayer.TmpSFCls.GeomType, null, ref opendb);
            if (sfcls6xResult0 == null)
            {
                // Only the message is set here. The rest of the chain is skipped and Oper returns
                // false.
                this.strErrorContent = string.Format("变更前图斑与临时层求并失败:无法创建临时结果");
            }
            else
            {
                DebugTool.yDebugStrTime(string.Format("变更前图斑"));
                // Overlays the layer with the change range into sfcls6xResult0, writes the
                // inherited attributes and removes pieces outside the layer. A failure jumps
                // straight to cleanup.
                bool bSP = SpUnionDltb(dltb_MGLayer.TmpSFCls, sfclsBGFWTmp, sfcls6xResult0, dEsp);
                if (!bSP)
                {
                    goto FMMM;
                }
                DebugTool.yDebugStrTime("求并并且维护属性完毕!");

                #region 地类图图元更新临时层

                DebugTool.yDebugStrTime("正在更新临时层");
                //地类图斑图层此时放在临时层中(后面的属性统一操作地类图图斑)
                bool bResult20 = BaseClsOper.bridadorClsCopy(dltb_MGLayer.TmpSFCls, sfcls6xResult0, "", true, false);
                // The overlay result has just been copied into the working layer, with the last
                // two flags passed as true and false. From here on, the area steps and the
                // dissolve work on the overlaid parcels.
                if (!bResult20)
                {
                    this.strErrorContent = string.Format("将临时层和变更范围求并结果追加到临时层失败!");
                }
                else
                {
                    DebugTool.yDebugStrTime("更新临时层完毕");
                    DebugTool.yDebugStrTime("AlterCalArea重算椭球面积");
                    //按照出矢量成果要求,需要把新地类图斑的面积重算
                    short sRes = ExCuteTool.BridadorCalcEllipseArea(dltb_MGLayer.TmpSFCls, "", strBalFld, 2);

                    // Ellipsoidal area was just recomputed into the strBalFld field. A return
                    // value of zero or less is treated as failure and stops the chain.
                    if (sRes <= 0)
                    {
                        this.strErrorContent = "重算椭球面积失败!";
                    }
                    else
                    {
                        #region 图斑面积处理
                        //图斑面积原始，将改变前的图斑的原面积传给临时图层
                        bool bS = ExCuteTool.BalanceArea(dltb_MGLayer.TmpSFCls, FN_COMM_MG.strOldOID, strBalFld, "OLD图斑面积", 2);
                        #endregion

                        // BalanceArea passes the old parcels' area onto the layer, keyed by the
                        // FN_COMM_MG.strOldOID field, with strBalFld and OLD图斑面积 as its area
                        // fields. Only its boolean result is checked.
                        if (!bS)
                        {
                            this.strErrorContent = "面积调平失败!";
                        }
                        else
                        {
                            DebugTool.yDebugStrTime("AlterCalArea重算完毕");
                            #region 根据变更范围合并图斑

                            //默认将变更范围中的属性都作为合并分组字段
                            if (string.IsNullOrWhiteSpace(strUniGrpFld))
                            {
                                // Default dissolve group fields: neighbouring selected parcels are
                                // dissolved together only where all these values match. The list
                                // is written with '|' and converted to the comma form the split
                                // below expects, so a configured value must be comma separated.
                                strUniGrpFld = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|线状地物宽度|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
                                strUniGrpFld = strUniGrpFld.Replace('|', ',');
                            }
                            DebugTool.yDebugStrTime("当前合并分组字段有:" + strUniGrpFld);
                            // Splits on commas only and keeps spaces, so a configured "A, B"
                            // yields the field names "A" and " B".
                            string[] strFldLst = strUniGrpFld.Split(new char[] { ',' });

                            // Dissolves the parcels matching strFilter and rewrites 图斑面积 from the
                            // pre-dissolve areas. On failure MergeRoad is skipped.
                            bool bResult10 = UnionDltb(dltb_MGLayer.TmpSFCls, strFldLst, "图斑面积", dEsp);
                            if (!bResult10)
                            {
                                goto FMMM;
                            }
                            // Must be set before MergeRoad, which returns false when this class is
                            // null or empty.
                            sfclsTmp = dltb_MGLayer.TmpSFCls;
                            #endregion

                            // This is the only place where Oper's result is decided.
                            bOper = MergeRoad(dEsp);
                            if (!bOper)
                            {
                                this.strErrorContent = "合并道路地类失败";
                            }
                        }
                    }

                }
                #endregion
            }

        #endregion


        // Shared cleanup reached by normal flow and by both gotos. The overlay result is cleared
        // before it and its database are freed, and sfclsBKHB is closed and disposed when it
        // exists.
        FMMM:
            if (sfcls6xResult0 != null && opendb != null)
            {
                sfcls6xResult0.Clear();
                BaseClsOper.bridadorFreeTempCls(sfcls6xResult0, opendb);
            }

            if (sfclsBKHB != null)
            {
                sfclsBKHB.Close();
                sfclsBKHB.Dispose();
            }

            return bOper;
        }


        /// <summary>
        /// 合并道路地类
        /// </summary>
        /// <returns></returns>
        private bool MergeRoad(double dTolerance = 0.0001)
        {
            // Nothing to merge without sfclsBKHB features, so this counts as success. An empty or
            // missing sfclsTmp fails without setting a message.
            if (sfclsBKHB == null || sfclsBKHB.Count == 0)
            {
                return true;
            }
            if (sfclsTmp == null || sfclsTmp.Count == 0)
            {
                return false;
            }
            bool bOper = false;
            // Union overlay with the layer as first input and sfclsBKHB as second. In the output,
            // GIS_FID_Class1 and GIS_FID_Class2 are read as the OIDs of the layer parcel and the
            // sfclsBKHB feature that each piece comes from.
            SpatialAnalysis sp = new SpatialAnalysis();
            SPOverlayOption op = new SPOverlayOption();
            //设置属性继承
            op.AttOptType = OverlayAttOptType.SP_ALLMAINCLASSOPT;
            op.OverlayType = OverlayType.SP_UNION;
            sp.Tolerance = dTolerance;
            DataBase openDB = null;
            // The overlay output goes to a temporary class that is freed with openDB at the end.
            // If it cannot be created, bOper stays false.
            SFeatureCls sfclsBKTemp = BaseClsOper.bridadorOpenTempSFCls(sfclsTmp.GeomType, null, ref openDB);
            if (sfclsBKTemp == null)
            {
                this.strErrorContent = string.Format("变更前图斑与临时层求并失败:无法创建临时结果");
            }
            else
            {
                //临时层与变更范围求并
                bool bOverlay = sp.SP_OverLay(sfclsTmp, sfclsBKHB, sfclsBKTemp, op);
                // An overlay that fails or yields no pieces leaves bOper false with no message.
                if (bOverlay && sfclsBKTemp != null && sfclsBKTemp.Count > 0)
                {
                    //面块oid，参加合并的面图元oid
                    Dictionary<long, List<long>> dicMergeOid = new Dictionary<long, List<long>>();
                    //面块oid,合并后的总面积
                    Dictionary<long, double> dicOIDArea = new Dictionary<long, double>();

                    // dicMergeOid maps each sfclsBKHB OID to the distinct layer OIDs overlapping
                    // it, and dicOIDArea sums the 图斑面积 of those pieces. For example, pieces from
                    // layer parcels 1 and 2 with areas 100 and 50 inside sfclsBKHB feature 9 give
                    // dicMergeOid[9] = {1, 2} and dicOIDArea[9] = 150.
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CONDTABCURSOR;
                    RecordSet selRecordSet = sfclsBKTemp.Select(queryDef);
                    if (selRecordSet != null)
                    {
                        selRecordSet.MoveFirst();
                        while (!selRecordSet.IsBOF && !selRecordSet.IsEOF)
                        {
                            Record tempRecord = selRecordSet.Att;
                            long gis_fid1 = -1;
                            long gis_fid2 = -1;
                            object objGisID1 = tempRecord.get_FldVal("GIS_FID_Class1");
                            // A piece is skipped, and takes part in no group, when it is outside
                            // the layer (Class1 below 1), outside sfclsBKHB (Class2 below 1), or
                            // has a value that does not parse.
                            if (objGisID1 == null || !(long.TryParse(objGisID1.ToString(), out gis_fid1)) || gis_fid1 < 1)
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }
                            objGisID1 = tempRecord.get_FldVal("GIS_FID_Class2");

                            if (objGisID1 == null || !(long.TryParse(objGisID1.ToString(), out gis_fid2)) || gis_fid2 < 1)
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }

                            // A missing or unparsable area counts as 0, negative areas count as 0,
                            // and only positive areas are added. A group whose pieces are all zero
                            // therefore gets no dicOIDArea entry, and no area is written for it
                            // later.
                            object objTbArea = tempRecord.get_FldVal("图斑面积");
                            double dTbArea = 0;
                            if (objTbArea != null)
                            {
                                double.TryParse(objTbArea.ToString(), out dTbArea);
                                if (dTbArea < 0)
                                {
                                    dTbArea = 0;
                                }
                                if (dTbArea > 0)
                                {
                                    if (dicOIDArea.ContainsKey(gis_fid2))
                                    {
                                        double dArea = dicOIDArea[gis_fid2];
                                        dArea += dTbArea;

                                        dicOIDArea[gis_fid2] = dArea;
                                    }
                                    else
                                    {
                                        dicOIDArea.Add(gis_fid2, dTbArea);
                                    }
                                }
                            }

                            if (dicMergeOid.ContainsKey(gis_fid2))//变更范围
                            {
                                List<long> lstOidCls1 = dicMergeOid[gis_fid2];
                                if (lstOidCls1 == null)
                                {
                                    lstOidCls1 = new List<long>();
                                }
                                // Keeps each layer OID once per group even when the overlay splits
                                // a parcel into several pieces, while the areas of all those
                                // pieces are still added above.
                                if (!lstOidCls1.Contains(gis_fid1))
                                {
                                    lstOidCls1.Add(gis_fid1);
                                }
                                dicMergeOid[gis_fid2] = lstOidCls1;
                            }
                            else
                            {
                                dicMergeOid.Add(gis_fid2, new List<long> { gis_fid1 });
                            }

                            selRecordSet.MoveNext();
                        }
                        selRecordSet.Detach();
                        selRecordSet.Dispose();
                    }

                    if (dicMergeOid.Count > 0)
                    {
                        #region 按照映射关系合并临时层
                        // Merges run directly on the layer through a topology editor with the same
                        // tolerance. A merge creates a new OID, so areas are re-keyed from
                        // sfclsBKHB OIDs to layer OIDs in dicNewOIDArea.
                        SPTopologyEditor spEditor = new SPTopologyEditor(sfclsTmp);
                        spEditor.Tolerance = dTolerance;
                        Dictionary<long, double> dicNewOIDArea = new Dictionary<long, double>();

                        foreach (long key1 in dicMergeOid.Keys)
                        {
                            List<long> lstOid1 = dicMergeOid[key1];
                            // A group with one parcel needs no merge. Its summed area is keyed
                            // by that parcel's OID in this layer and is still written below.
                            if (lstOid1 == null || lstOid1.Count < 2)
                            {
                                if (lstOid1 != null && lstOid1.Count == 1 && dicOIDArea.ContainsKey(key1))
                                {
                                    dicNewOIDArea[lstOid1[0]] = dicOIDArea[key1];
                                }
                                continue;
                            }
                            ObjectIDs orgIDs = new ObjectIDs();
                            foreach (long oid1 in lstOid1)
                            {
                                ObjectID objID = new ObjectID();
                                objID.Int64Val = oid1;
                                orgIDs.Append(objID);
                            }

                            ObjectIDs newOids = null;
                            // A merge counts only with a positive return code and exactly one new
                            // OID; the group's summed area is then keyed by that OID. Otherwise
                            // the failure is only logged, the group gets no area, and MergeRoad
                            // does not fail because of it.
                            int iRes = spEditor.Merge(orgIDs, ref newOids);
                            orgIDs.Dispose();
                            if (iRes > 0 && newOids != null && newOids.Count == 1)
                            {
                                if (dicOIDArea.ContainsKey(key1))
                                {
                                    double dArea = dicOIDArea[key1];
                                    dicNewOIDArea[newOids.GetItem(0).Int64Val] = dArea;
                                }

                                newOids.Dispose();
                            }
                            else
                            {
                                DebugTool.yDebugStr("临时层中合并失败");
                            }
                        }

                        spEditor.Close();
                        spEditor.Dispose();
                        // From here dicOIDArea is keyed by layer OIDs, which the update loop below
                        // relies on.
                        dicOIDArea = dicNewOIDArea;
                        #endregion

                        if (dicOIDArea != null && dicOIDArea.Count > 0)
                        {
                            #region 更新合并后的面积
                            // The record set is built from the keyed OIDs only, so the loop visits
                            // just the parcels whose area is written.
                            ObjectIDs upOids = new ObjectIDs();
                            foreach (long oidKey in dicOIDArea.Keys)
                            {
                                ObjectID newObjID = new ObjectID();
                                newObjID.Int64Val = oidKey;
                                upOids.Append(newObjID);
                            }
                            RecordSet recordSet = new RecordSet(sfclsTmp);
                            recordSet.AddSet(upOids);

                            // All updates run in one batch, and MergeRoad's result is the result
                            // of EndBatch, so a failed commit fails the method.
                            sfclsTmp.BeginBatch(BatchType.ALL);

                            recordSet.MoveFirst();
                            while (!recordSet.IsBOF && !recordSet.IsEOF)
                            {
                                Record tmpAtt = recordSet.Att;
                                long oid = recordSet.CurrentID;
                                // Only OIDs of features in this layer are keyed. Groups that
                                // failed to merge have no entry, so any other record is skipped.
                                if (!dicOIDArea.ContainsKey(oid))
                                {
                                    recordSet.MoveNext();
                                    continue;
                                }
                                double dArea = dicOIDArea[oid];
                                tmpAtt.set_FldVal("图斑面积", dArea);
                                sfclsTmp.UpdateAtt(oid, tmpAtt);

                                recordSet.MoveNext();
                            }

                            bOper = sfclsTmp.EndBatch();
                            #endregion
                        }
                        else
                        {
                            // Every group either failed to merge or had no positive area, so
                            // nothing is written and the method still succeeds.
                            bOper = true;
                        }
                    }
                    else
                    {
                        // No piece lay in both inputs, so nothing needs merging.
                        bOper = true;
                    }
                }
            }

            // After creation, the overlay output is closed and freed with its database on every
            // path.
            if (sfclsBKTemp != null)
            {
                sfclsBKTemp.Close();
                BaseClsOper.bridadorFreeTempCls(sfclsBKTemp, openDB);
            }

            op.Dispose();
            sp.Dispose();
            return bOper;

        }
        /// <summary>
        /// 地类图斑图元与变更范围求并
        /// </summary>
        private bool SpUnionDltb(SFeatureCls sfclsTmp, SFeatureCls sfcls6xBGFW, SFeatureCls sfclsResult, double dTolerance = 0.0001)
        {

            // Both inputs must hold features, and the caller must have created the result class,
            // as Oper does with sfcls6xResult0. Returns true only when the attribute batch
            // commits; the deletion step later does not change the result.
            if (sfclsTmp == null || sfcls6xBGFW == null || sfclsTmp.Count == 0 || sfcls6xBGFW.Count == 0)
            {
                this.strErrorContent = string.Format("临时层和变更范围叠加失败!");
                return false;
            }

            if (sfclsResult == null)
            {
                this.strErrorContent = string.Format("创建临时结果失败:临时层和变更范围叠加失败!");
                return false;
            }

            DebugTool.yDebugStrTime(string.Format("开始求并:临时层{0}个,变更范围线{1}个", sfclsTmp.Count, sfcls6xBGFW.Count));
            bool bOper = false;
            RecordSet selRecodSet = null;
            SpatialAnalysis sp = new SpatialAnalysis();
            SPOverlayOption op = new SPOverlayOption();
            op.AttOptType = OverlayAttOptType.SP_ALLMAINCLASSOPT;
            // The layer is the first overlay input and the change range the second. GIS_FID_Class1
            // and GIS_FID_Class2 in the result are read below to decide which pieces are updated
            // or deleted.
            op.OverlayType = OverlayType.SP_HOMO_ARC;

            sp.Tolerance = dTolerance;
            bool bTmpOverlay = sp.SP_OverLay(sfclsTmp, sfcls6xBGFW, sfclsResult, op);
            DebugTool.yDebugStrTime("求并结束!");
            if (bTmpOverlay && sfclsResult != null && sfclsResult.Count > 0)
            {
                QueryDef qFilter = new MapGIS.GeoDataBase.QueryDef();
                qFilter.CursorType = MapGIS.GeoDataBase.SetCursorType.CONDTABCURSOR;
                // Pieces lying in both a layer parcel and a change-range feature are the ones that
                // take on the change range's attributes.
                qFilter.Filter = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");
                selRecodSet = sfclsResult.Select(qFilter);
                if (selRecodSet == null || selRecodSet.Count == 0)
                {
                    this.strErrorContent = string.Format("获取临时层与变更范围叠加结果失败");
                    goto GGX;
                }

                //读取配置文件,继承图元属性
                Dictionary<string, string> dicFldMode = this.GetAlterField();
                // The mode per field comes from the config file. A missing file gives an empty map
                // and an unreadable one gives null; both end the method with an error.
                if (dicFldMode == null || dicFldMode.Count == 0)
                {
                    this.strErrorContent = "继承原范围线图元属性失败:获取属性继承方式失败,可能因配置文件不存在!";
                    goto GGX;
                }

                List<string> strFldlst = this.GetFldStrLst(sfclsTmp.Fields);
                if (strFldlst == null || strFldlst.Count == 0)
                {
                    this.strErrorContent = "继承原范围线图元属性失败:无法获取字段";
                    goto GGX;
                }
                // Keeps only configured fields that exist in the layer and are not reserved. Keys
                // are compared here with exact case, while GetFldStrLst matches reserved names
                // ignoring case.
                dicFldMode = dicFldMode.Where(x => strFldlst.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
                if (dicFldMode == null || dicFldMode.Count == 0)
                {
                    this.strErrorContent = "继承原范围线图元属性失败:无法获取字段";
                    DebugTool.yDebugStr("配置文件中字段填写错误!");
                    goto GGX;
                }

                DebugTool.yDebugStrTime("开始继承变更范围线属性");
                // Every attribute update on the result runs in one batch, committed by EndBatch
                // below.
                sfclsResult.BeginBatch(BatchType.ALL);
                selRecodSet.MoveFirst();
                while (!selRecodSet.IsBOF && !selRecodSet.IsEOF)
                {
                    Record selRec = selRecodSet.Att;
                    long oidTmp = selRecodSet.CurrentID;
                    // A piece whose record cannot be read is skipped and keeps the overlay's own
                    // values.
                    if (selRec == null)
                    {
                        selRecodSet.MoveNext();

                        continue;
                    }

                    //临时层和变更范围叠加结果中，GIS_FID_Class1>0 AND GIS_FID_Class2 > 0，已被地类图斑中的图元取代
                    //         变更范围图元与原地类图斑图元之间关系用字典存储起来

                    object objOldOID = selRec.get_FldVal("OLDOID");
                    // OLDOID and GIS_FID_Class2 link an old layer parcel to the change-range
                    // feature over it. The pair is added to the shared GApp.g_dicDltbBGFWOid only
                    // if that dictionary exists and has no entry for the parcel yet, so when one
                    // parcel has several pieces, the first piece read wins.
                    if (objOldOID != null)
                    {
                        long dltbOid = -1;
                        long.TryParse(objOldOID.ToString(), out dltbOid);
                        if (dltbOid > 0)
                        {
                            object objClass2 = selRec.get_FldVal("GIS_FID_Class2");
                            if (objClass2 != null)
                            {
                                long lBGFWOid = -1;
                                long.TryParse(objClass2.ToString(), out lBGFWOid);
                                if (lBGFWOid > 0)
                                {
                                    if (GApp.g_dicDltbBGFWOid != null && !GApp.g_dicDltbBGFWOid.ContainsKey(dltbOid))
                                    {
                                        GApp.g_dicDltbBGFWOid.Add(dltbOid, lBGFWOid);
                                    }
                                }
                            }
                        }
                    }

                    // Each configured field X takes the value of field X0 on the same piece.
                    foreach (string key in dicFldMode.Keys)//循环继承
                    {
                        // Mode "1" always copies, even a blank value. Any other mode copies only a
                        // non-blank value: with X = A and X0 blank the piece keeps A, while with
                        // mode "1" it becomes blank.
                        string fld0 = string.Format("{0}0", key);
                        if (dicFldMode[key] == "1")
                        {
                            selRec.set_FldVal(key, selRec.get_FldVal(fld0));
                        }
                        else//如果不是直接继承,查看当前属性是否为空
                        {
                            object objValue = selRec.get_FldVal(fld0);
                            if (objValue != null && !string.IsNullOrWhiteSpace(objValue.ToString()))
                            {
                                selRec.set_FldVal(key, objValue);
                            }
                        }
                    }

                    // Every updated piece gets the same FROM_STATEID and TO_STATEID, written from
                    // strings.
                    selRec.SetFldFromStr("FROM_STATEID", "0");
                    selRec.SetFldFromStr("TO_STATEID", "100000000");
                    sfclsResult.UpdateAtt(oidTmp, selRec);

                    selRecodSet.MoveNext();
                }

                bOper = sfclsResult.EndBatch();
                DebugTool.yDebugStrTime("执行完毕");
                if (!bOper)
                {
                    this.strErrorContent = string.Format("变更图斑继承变更范围线属性失败");
                    goto GGX;
                }


                // The first record set is detached before the variable is reused for the delete
                // query.
                selRecodSet.Detach();
                //删除超出变更范围部分
                selRecodSet = sfclsResult.Select(new QueryDef
                {
                    CursorType = SetCursorType.READONLY,
                    Filter = string.Format("{0}>0 and {1}<=0", "GIS_FID_Class2", "GIS_FID_Class1")
                });
                // Pieces with a change-range OID but no layer parcel lie outside the layer and are
                // deleted. Pieces with only a layer OID are left as the overlay made them.
                if (selRecodSet != null && selRecodSet.Count > 0)
                {
                    DebugTool.yDebugStrTime("正在删除超出地类图斑范围外的图元");
                    //获取需要删除的图元的OID列表
                    List<long> lstDelOID = new List<long>();

                    selRecodSet.MoveFirst();
                    while (!selRecodSet.IsBOF && !selRecodSet.IsEOF)
                    {
                        //获取唯一记录
                        Record record = selRecodSet.Att;
                        if (record == null)
                        {
                            selRecodSet.MoveNext();

                            continue;
                        }
                        lstDelOID.Add(selRecodSet.CurrentID);

                        //移动指针到下一条记录
                        selRecodSet.MoveNext();
                    }

                    // OIDs are collected during the scan and deleted after it, not while the
                    // cursor walks the set. The return value of Delete is not checked.
                    if (lstDelOID != null && lstDelOID.Count > 0)//删除结果层多余图元
                    {
                        foreach (long oid in lstDelOID)
                        {
                            sfclsResult.Delete(oid);
                        }
                    }
                    DebugTool.yDebugStrTime("删除完毕");
                }
            }
            else
            {
                this.strErrorContent = string.Format("临时层和变更范围叠加失败");
            }

        // Shared exit for success and every error. The option objects are disposed, and the
        // current record set, if any, is detached and disposed.
        GGX:
            op.Dispose();
            sp.Dispose();
            if (selRecodSet != null)
            {
                selRecodSet.Detach();
                selRecodSet.Dispose();
            }
            return bOper;

        }

        /// <summary>
        /// 合并地类图斑临时层
        /// </summary>
        /// <param name="sfclsDltbtmp"></param>
        /// <param name="arrFields"></param>
        /// <param name="strAreaFldName"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        private bool UnionDltb(SFeatureCls sfclsDltbtmp, string[] arrFields, string strAreaFldName, double dEsp = 0.0001)
        {
            // Dissolves the layer parcels matching strFilter by arrFields and replaces them with
            // the dissolved parcels. Each parcel's 图斑面积 is then set to the sum of the pre-dissolve
            // areas it covers. strFilter must already be set by Oper.
            if (sfclsDltbtmp == null || sfclsDltbtmp.Count == 0)
            {
                this.strErrorContent = "根据变更范围合并图斑失败!";
                return false;
            }

            if (string.IsNullOrWhiteSpace(strAreaFldName))
            {
                strAreaFldName = "图斑面积";
            }
            // Full temporary copy of the layer taken before the dissolve. It keeps the original
            // parcels and their 图斑面积 for OverlapUnionArea.
            SFeatureCls sfclsDltbTemp = (BaseClsOper.bridadorGetTempClsFromCls(sfclsDltbtmp) as SFeatureCls);
            if (sfclsDltbTemp == null || sfclsDltbTemp.Count == 0)
            {
                this.strErrorContent = "合并前记录原图斑面积失败";
                return false;
            }
            // "1=2" matches no feature, so this gives an empty class with the layer's structure to
            // receive the dissolve output.
            SFeatureCls sfclsResult = (BaseClsOper.bridadorGetTempClsFromCls(sfclsDltbtmp, "1=2") as SFeatureCls);
            if (sfclsResult == null)
            {
                //创建临时结果失败
                this.strErrorContent = "创建合并结果失败!";
                return false;
            }

            bool bOper = false;
            if (arrFields == null || arrFields.Length == 0)
            {
                this.strErrorContent = "根据变更范围合并图斑失败:合并分组字段为空!";
                return false;
            }
            ObjectIDs objIdS = new ObjectIDs();

            DebugTool.yDebugStr("查询能参与合并的地类条件:" + strFilter);
            //实际参与合并的图元为查询条件符合的图元
            List<long> accordOIDS = BaseClsOper.bridadorGetOidsByExp(sfclsDltbtmp, strFilter);
            // No parcel matches the filter, so nothing is dissolved. The method succeeds and jumps
            // to FM, which still frees the temporary classes.
            if (accordOIDS == null || accordOIDS.Count == 0)
            {
                bOper = true;
                goto FM;//求并结束
            }
            foreach (long accordOid in accordOIDS)
            {
                ObjectID objOID = new ObjectID();
                objOID.Int64Val = accordOid;
                objIdS.Append(objOID);
            }
            DebugTool.yDebugStrTime("正在合并临时层");

            //将地类图斑按照要求合并
            SPDissolveOption op = new SPDissolveOption();
            SpatialAnalysis sp = new SpatialAnalysis();
            sp.Tolerance = dEsp;
            op.FldNames = arrFields;
            // Only the listed OIDs are dissolved. Neighbouring ones whose arrFields values all
            // match become one region in sfclsResult.
            bool bRess = sp.SP_Dissolve(sfclsDltbtmp, sfclsResult, op, objIdS);
            op.Dispose();
            sp.Dispose();

            DebugTool.yDebugStrTime("合并结束");
            if (bRess == false)
            {
                this.strErrorContent = "合并图元失败!";
                return false;
            }
            else
            {
                //删除要参与合并的图斑
                foreach (long oid in accordOIDS)
                {
                    // The originals are deleted before the dissolved parcels are copied in, so the
                    // layer does not hold both. Both copy flags are false here, unlike the copy in
                    // Oper.
                    sfclsDltbtmp.Delete(oid);
                }

            }

            DebugTool.yDebugStrTime("正在拷贝合并结果");
            // A failed copy jumps to FM444 with bOper still false.
            bool bResult10 = BaseClsOper.bridadorClsCopy(sfclsDltbtmp, sfclsResult, "", false, false);
            if (!bResult10)
            {
                this.strErrorContent = "合并图元失败!";
                goto FM444;
            }
            DebugTool.yDebugStrTime("拷贝结果到临时层完毕");

            DebugTool.yDebugStrTime("合并后开始更新面积字段");

            List<string> strFidsLst = new List<string>();
            strFidsLst.Add("图斑面积");
            // Maps each current layer OID to the summed 图斑面积 of the snapshot pieces inside it. For
            // example, dissolved parcel 90 built from snapshot parcels of 120.5 and 79.5 gets 200,
            // and an untouched parcel gets its own old value back.
            Dictionary<long, Dictionary<string, double>> dicOidAreaTb = OverlapUnionArea(sfclsDltbtmp, sfclsDltbTemp, strFidsLst);
            if (dicOidAreaTb == null || dicOidAreaTb.Count == 0)
            {
                strErrorContent = "合并图元失败:获取合并前图斑面积失败";
                goto FM444;
            }


            QueryDef selQueryDef = new QueryDef();
            selQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CONDTABCURSOR;
            RecordSet selRecordSet = sfclsDltbtmp.Select(selQueryDef);
            if (selRecordSet == null || selRecordSet.Count == 0)
            {
                bOper = false;
                goto FMM22;
            }
            //编辑批量 
            sfclsDltbtmp.BeginBatch(BatchType.ALL);
            selRecordSet.MoveFirst();
            // Only OIDs present in the area map are rewritten; other records are passed over.
            while (!selRecordSet.IsEOF)
            {
                long iOID = selRecordSet.CurrentID;
                if (!dicOidAreaTb.ContainsKey(iOID))
                {
                    selRecordSet.MoveNext();
                    continue;
                }
                Record currentRecord26 = selRecordSet.Att;
                if (currentRecord26 == null)
                {
                    selRecordSet.MoveNext();
                    continue;
                }
                Dictionary<string, double> dicFldName_Area = dicOidAreaTb[iOID];
                if (dicFldName_Area == null || dicFldName_Area.Count == 0)
                {
                    selRecordSet.MoveNext();
                    continue;
                }
                foreach (string strFld in dicFldName_Area.Keys)
                {
                    double dArea = dicFldName_Area[strFld];
                    // The area is stored as the text of double.ToString, so it follows the current
                    // culture's number format.
                    currentRecord26.SetFldFromStr(strFld, dArea.ToString());

                }


                sfclsDltbtmp.UpdateAtt(iOID, currentRecord26);

                selRecordSet.MoveNext();
            }
            // The method's result is the result of EndBatch. A false value also sets the message
            // below.
            bOper = sfclsDltbtmp.EndBatch();
            DebugTool.yDebugStrTime("更新面积字段值完毕");
            //编辑批量
        FMM22:
            selQueryDef.Dispose();
            if (selRecordSet != null)
            {
                selRecordSet.Detach();
                selRecordSet.Dispose();
            }
            if (!bOper)
            {
                this.strErrorContent = "合并后更新图斑面积字段失败";
            }

        // Reached directly when no parcel matched the filter, and by fall-through after the area
        // update.
        FM:
            if (objIdS != null)
            {
                objIdS.Dispose();
            }
        // Both temporary classes are cleared, closed and disposed on every path that reaches this
        // label.
        FM444:
            if (sfclsDltbTemp != null)
            {
                sfclsDltbTemp.Clear();
                sfclsDltbTemp.Close();
                sfclsDltbTemp.Dispose();
            }

            if (sfclsResult != null)
            {
                sfclsResult.Clear();
                sfclsResult.Close();
                sfclsResult.Dispose();
            }
            return bOper;
        }

        /// <summary>
        /// 重叠面求并后再计算面积,外部保证 sfclsDltbTemp和sfclsSrcTemp图元个数大于0
        /// </summary>
        /// <param name="sfclsDltbTemp"></param>
        /// <param name="sfclsSrcTemp"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<string, double>> OverlapUnionArea(SFeatureCls sfclsDltbTemp, SFeatureCls sfclsSrcTemp, List<string> strAreaFlds)
        {
            // Returns null for empty inputs, or when the union class cannot be created, the
            // overlay fails or the union has no rows. UnionDltb treats null and an empty map alike
            // as failure.
            if (sfclsDltbTemp == null || sfclsDltbTemp.Count == 0 || sfclsSrcTemp == null || sfclsSrcTemp.Count == 0)
            {
                return null;
            }

            if (strAreaFlds == null || strAreaFlds.Count == 0)
            {
                strAreaFlds = new List<string> { "图斑面积" };
            }

            Dictionary<long, Dictionary<string, double>> dicOidArea = null;
            SpatialAnalysis sp = new SpatialAnalysis();
            SPOverlayOption op = new SPOverlayOption();
            op.AttOptType = OverlayAttOptType.SP_ALLMAINCLASSOPT;
            op.OverlayType = OverlayType.SP_UNION;//MapGIS裁剪不要选了，选了有问题 

            // The union output is a region class with a GUID name in a temporary database freed at
            // the end. Create must return a positive value before the overlay runs.
            DataBase openDB = DataBase.OpenTempDB();
            SFeatureCls sfclsUnion = new SFeatureCls(openDB);
            if (sfclsUnion.Create(System.Guid.NewGuid().ToString(), GeomType.GeomRegion, 0, 0, null) > 0)
            {
                // The snapshot is the first input and the current layer the second, so
                // GIS_FID_Class2 on each piece is the current layer OID the results are keyed by.
                bool bOverlay = sp.SP_OverLay(sfclsSrcTemp, sfclsDltbTemp, sfclsUnion, op);

                if (bOverlay && sfclsUnion != null && sfclsUnion.Count > 0)
                {
                    QueryDef selQueryDef = new QueryDef();
                    selQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CONDTABCURSOR;
                    RecordSet selRecordSet = sfclsUnion.Select(selQueryDef);
                    if (selRecordSet != null && selRecordSet.Count > 0)
                    {
                        dicOidArea = new Dictionary<long, Dictionary<string, double>>();//OID 地类图斑的OID
                        string gisClass2Name = "GIS_FID_Class2";
                        selRecordSet.MoveFirst();

                        while (!selRecordSet.IsBOF && !selRecordSet.IsEOF)
                        {
                            Record tempRecord = selRecordSet.Att;
                            if (tempRecord == null)
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }

                            // Pieces with no current-layer OID, an unparsable one, or one below 1
                            // are skipped.
                            object objClass2Value = tempRecord.get_FldVal(gisClass2Name);
                            if (objClass2Value == null)
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }
                            long tmpOID = -1;
                            if (!long.TryParse(objClass2Value.ToString(), out tmpOID))
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }
                            if (tmpOID < 1)
                            {
                                selRecordSet.MoveNext();
                                continue;
                            }

                            Dictionary<string, double> dicFldName_Area = null;
                            if (dicOidArea.ContainsKey(tmpOID))
                            {
                                dicFldName_Area = dicOidArea[tmpOID];
                                if (dicFldName_Area == null)
                                {
                                    dicFldName_Area = new Dictionary<string, double>();
                                }
                            }
                            else
                            {
                                dicFldName_Area = new Dictionary<string, double>();
                            }


                            // For each requested field, a null value is skipped, an unparsable one
                            // adds 0 and a negative one counts as 0. Values of pieces sharing an
                            // OID add up, so pieces of 30 and 45 under OID 12 give 75.
                            foreach (string strFld in strAreaFlds)
                            {
                                double dArea = 0;
                                object objFldValue = tempRecord.get_FldVal(strFld);
                                if (objFldValue == null)
                                {
                                    continue;
                                }
                                double.TryParse(objFldValue.ToString(), out dArea);
                                if (dArea < 0)
                                {
                                    dArea = 0;
                                }
                                if (dicFldName_Area.ContainsKey(strFld))
                                {
                                    dicFldName_Area[strFld] += dArea;
                                }
                                else
                                {
                                    dicFldName_Area.Add(strFld, dArea);
                                }
                            }
                            // An OID is stored only when at least one field gave a value, so
                            // pieces whose fields are all null leave no entry.
                            if (dicFldName_Area.Count > 0)
                            {
                                if (!dicOidArea.ContainsKey(tmpOID))
                                {
                                    dicOidArea.Add(tmpOID, dicFldName_Area);
                                }
                                else
                                {
                                    dicOidArea[tmpOID] = dicFldName_Area;
                                }
                            }

                            selRecordSet.MoveNext();
                        }
                    }
                    selQueryDef.Dispose();
                    if (selRecordSet != null)
                    {
                        selRecordSet.Detach();
                        selRecordSet.Dispose();
                    }
                }
            }
            op.Dispose();
            sp.Dispose();
            // The temporary database is freed even when creation or the overlay failed. The
            // returned map holds plain numbers and does not refer to it.
            DataBase.FreeTempDB(openDB);


            return dicOidArea;

        }

        /// <summary>
        /// 将记录到范围线中的信息记录再字典中
        /// </summary>
        /// <param name="sfclsTemp"></param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<string, object>> StateTmpClsAreaTb(SFeatureCls sfclsTemp, List<long> oidlst = null)
        {
            // Builds, per OID, a map holding 图斑面积 (0 when negative or unparsable) and 座落单位代码
            // (empty string when null). A null or empty oidlst takes every record, otherwise only
            // the listed OIDs. Returns null for a null or empty class, or when the selection has
            // no records.
            if (sfclsTemp == null || sfclsTemp.Count == 0)
            {
                return null;
            }
            bool b_oidIsNull = false;//记录传入参数是否有意义
            if (oidlst == null || oidlst.Count == 0)
            {
                b_oidIsNull = true;
            }
            Dictionary<long, Dictionary<string, object>> dicOidArea = null;
            QueryDef selQueryDef = new QueryDef();
            selQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CONDTABCURSOR;
            RecordSet selRecordSet = sfclsTemp.Select(selQueryDef);
            if (selRecordSet != null && selRecordSet.Count > 0)
            {
                dicOidArea = new Dictionary<long, Dictionary<string, object>>();
                selRecordSet.MoveFirst();
                while (!selRecordSet.IsEOF)
                {
                    if (!b_oidIsNull)
                    {
                        // Contains on a List scans it, so each check is linear in the length of
                        // oidlst.
                        if (!oidlst.Contains(selRecordSet.CurrentID))
                        {
                            selRecordSet.MoveNext();
                            continue;//如果传入有效参数,并且和字典中key值不匹配,就继续
                        }
                    }
                    double dArea = 0;
                    string strSpdwdm = "";
                    Record currentRecord = selRecordSet.Att;
                    // A record whose attributes cannot be read is still added, with area 0 and an
                    // empty code.
                    if (currentRecord != null)
                    {
                        object objFldArea = currentRecord.get_FldVal("图斑面积");
                        if (objFldArea != null)
                        {
                            double.TryParse(objFldArea.ToString(), out dArea);
                            if (dArea < 0)
                            {
                                dArea = 0;
                            }
                        }

                        object objFldName = currentRecord.get_FldVal("座落单位代码");
                        if (objFldName != null)
                        {
                            strSpdwdm = objFldName.ToString();
                        }
                    }
                    Dictionary<string, object> dicTemp = new Dictionary<string, object> { 
                    { "图斑面积", dArea }, 
                    { "座落单位代码", strSpdwdm } 
                    };
                    dicOidArea.Add(selRecordSet.CurrentID, dicTemp);

                    selRecordSet.MoveNext();
                }
            }
            selQueryDef.Dispose();
            if (selRecordSet != null)
            {
                selRecordSet.Detach();
                selRecordSet.Dispose();
            }
            return dicOidArea;
        }

        /// <summary>
        /// Returns the class's field names without the reserved and bookkeeping fields in the list
        /// below. Returns null only when fields is null.
        /// </summary>
        private List<string> GetFldStrLst(Fields fields)
        {
            if (fields == null)
            {
                return null;
            }
            List<string> lstNotAddFld = new List<string> { 
            //保留字段
            "mparea","mpperimeter","id","from_stateid","to_stateid",
                //图纸生产
                "prj_lock",
                //231No 范围线新增字段
                "oldoid",
                //237NO 地类图斑新增字段
                "old图斑面积"
            };
            List<string> lstFld = new List<string>();
            int iFldCount = fields.Count;
            for (int i = 0; i < iFldCount; i++)
            {
                Field valField = fields.GetItem(i);
                if (null == valField)
                {
                    continue;
                }
                string strFldName = valField.FieldName;
                // Names are lowered only for the check, so OLDOID and OLD图斑面积 are excluded
                // whatever their case. Returned names keep their original case.
                if (string.IsNullOrWhiteSpace(strFldName) || lstNotAddFld.Contains(strFldName.ToLower()))
                {
                    continue;
                }
                lstFld.Add(strFldName);
                valField.Dispose();
            }
            return lstFld;

        }


        /// <summary>
        /// 获取配置文件中的字段
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetAlterField()
        {

            // Reads Name and Mode from each Field under the Fields root of
            // IA_MultiplyAlterField.xml in the Alter folder of the main config path. A missing
            // file gives an empty map. A load error, or a Field without Name or Mode, is caught
            // and gives null.
            Dictionary<string, string> dicFldMode = new Dictionary<string, string>();

            string strConfigPath = string.Format(@"{0}\Alter\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());

            if (File.Exists(strConfigPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(strConfigPath);
                    XmlNodeList allInfoLayersNodes = xmlDoc.SelectNodes("Fields/Field");
                    if (allInfoLayersNodes != null)
                    {
                        foreach (XmlNode nodeLyrInfos in allInfoLayersNodes)
                        {
                            string strFieldName = nodeLyrInfos.Attributes["Name"].Value;
                            string strFieldMode = nodeLyrInfos.Attributes["Mode"].Value;
                            // For a duplicated name, the first entry is kept and later ones are
                            // ignored.
                            if (!dicFldMode.ContainsKey(strFieldName))
                            {
                                dicFldMode.Add(strFieldName, strFieldMode);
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

            return dicFldMode;
        }

    }
}
