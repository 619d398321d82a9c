/*
 * Adds land-parcel features from an edit region. The region outline becomes temporary lines, the
 * 地类图斑 temporary layer is split along them, and selected pieces are merged by attribute. Oper runs
 * the whole sequence. It records a label point per contained piece before the split and re-finds
 * the pieces afterwards. The user then picks pieces in FormGeoUnitFilter, and Oper stamps flag
 * fields, runs the union and opens AttForm_DLTB. On OK, UnionByAtt merges adjacent pieces with
 * matching attributes and sums their 图斑面积, after ResetFldValNullZero normalises empty values.
 * GetGrpFld supplies grouping fields when dicPar has none, and its dialog sets the static
 * FormAlterDl.m_AlterType that Oper passes to the attribute form.
 */
using Bridador.BaseAlter;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.ToolOper;
using DevExpress.XtraTreeList.Nodes;
using System.Data;
using MapGIS.GeoObjects.Att;
using Bridador.Code;
using DevExpress.XtraEditors;
using System.Linq;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
    /*新一代国土地类图斑*/
    public class AO_MG_AddDltbByReg : MG_AlterOper
    {
        /// <summary>
        /// Turns off the inherited progress display for this operation.
        /// </summary>
        public AO_MG_AddDltbByReg()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// Returns true only when the attribute form is confirmed and UnionByAtt then succeeds.
        /// Every failure jumps to l20 so the temporary line class is always released; most failures
        /// also set strErrorContent. iOperCode is not read.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            bool bRes = false;

            // Without the context there is no layer to edit, and without dicPar no parameters;
            // this early return happens before any temporary class is opened.
            if (this.mg_contextObj == null || this.dicPar == null)
            {
                return false;
            }

            #region 参数初始化

            //地块图斑图层 original
            MG_LayerInfo layerInfoDLTB_Origin = null;//原始状态

            // Grouping fields for the union: taken from dicPar, or built by GetGrpFld when the
            // entry is missing or empty.
            string strUniGrpFld = "";
            string strBalFld = "";
            string strEsp = "";
            double dTol = 0.0001;
            int iloop;
            MapGIS.GeoObjects.Geometry.GeoPolygon polyRegion = null;
            // Indexed from 1 to match the OID arrays below; slot 0 is never read.
            Dot[] pdtCenter = null;  //各部分几何中心点
            // Slot 0 is a running count and slots 1..count hold OIDs, the same layout the native
            // calls use for oidsLayerClip and plRePa.
            long[] oidsUnion = null;    //待合并图元
            long[] oidsLayerClip = null;
            List<long> lstNewLayerClipOid = new List<long>();
            List<LyrParm> lstLyrParm = new List<LyrParm>();
            MapGIS.GeoDataBase.SFeatureCls sfclsReg = GApp.g_iaTool._sfclsReg;
            DataBase dbTemp = null;
            // The empty Fields object gives the line class no attributes; dbTemp receives its
            // database so both can be freed together at l20.
            MapGIS.GeoDataBase.SFeatureCls sfLineCls = BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.Lin, new MapGIS.GeoObjects.Att.Fields(), ref dbTemp);
            // The edit region is copied into sfLineCls as lines; every later split and containment
            // test uses these lines.
            if (!BaseClsOper.bridadorGetSFClsLineFromReg(sfclsReg, sfLineCls, null, false))
            {
                strErrorContent = "解析编辑区转弧段失败!";
                goto l20;
            }

            #endregion 

            #region 参数读取

            // On a missing key TryGetValue sets the out string to null, which the check before
            // GetGrpFld treats like an empty value.
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strUniGrpFld);
            dicPar.TryGetValue(OPER_PARNAME.strBalFld, out strBalFld);
            // The tolerance comes from dicPar's strEsp; without that entry the 0.0001 initial
            // value stays. A non-numeric entry makes Convert throw.
            if (dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp))
                dTol = Convert.ToDouble(strEsp);

            #endregion

            // All edits in this operation act on this temporary copy of the layer, not on the
            // source data.
            layerInfoDLTB_Origin = this.mg_contextObj.GetTmpLayerInfo("地类图斑");
            if (layerInfoDLTB_Origin == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", "地类图斑");
                goto l20;
            }

            #region 先切分面 后合并

            // Sized Count+2 so slot 0 can hold the count and every feature of the layer still fits
            // after it. The result is read as a count in [0] followed by OIDs in [1..count].
            oidsLayerClip = new long[layerInfoDLTB_Origin.TmpSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(sfLineCls.Handle, null, layerInfoDLTB_Origin.TmpSFCls.Handle, oidsLayerClip, 0.001);

            //求各分块几何中心坐标
            QueryDef queryDefLayerClip;
            RecordSet recSetLayerClip;
            // When no piece is contained, pdtCenter stays null, and the loops that read it run
            // zero times because oidsLayerClip[0] is 0.
            if (oidsLayerClip[0] > 0)
            {
                pdtCenter = new Dot[oidsLayerClip[0] + 2];
                for (iloop = 1; iloop <= oidsLayerClip[0]; iloop++)
                {
                    polyRegion = layerInfoDLTB_Origin.TmpSFCls.GetGeometry(oidsLayerClip[iloop]) as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    // The label point is stored before splitting so the same spot can be looked up
                    // again once the split has changed the features.
                    pdtCenter[iloop] = polyRegion.CaculateLabel();
                }
            }

            // Splits the layer's regions along the edit-region lines using the tolerance from
            // dicPar (default 0.0001).
            AlterCPlusOper.SplitRegNoArc(sfLineCls.Handle, layerInfoDLTB_Origin.TmpSFCls.Handle, dTol, true);

            #region 平衡图斑外接矩形的图元
            AlterCPlusOper.BalanceEllipseArea(layerInfoDLTB_Origin.TmpSFCls, strBalFld, FN_COMM_MG.strOldOID, "", false);
            #endregion

            #region 重新切割可能造成误属的问题 2009-8-28

            // Each entry is replaced by the OID of the feature found within 0.001 of its stored
            // label point. A null result writes 0, which then acts as an empty slot in the keep
            // list.
            for (iloop = 1; iloop <= oidsLayerClip[0]; iloop++)
            {
                queryDefLayerClip = new QueryDef();
                queryDefLayerClip.SetNear(pdtCenter[iloop], 0.001, 0.001);
                recSetLayerClip = layerInfoDLTB_Origin.TmpSFCls.Select(queryDefLayerClip);
                if (recSetLayerClip != null)
                {
                    recSetLayerClip.MoveFirst();
                    oidsLayerClip[iloop] = recSetLayerClip.CurrentID;
                }
                else
                {
                    oidsLayerClip[iloop] = 0;
                    continue;
                }
            }


            // Keep-list order matches pdtCenter order. The filter dialog and its table rows rely
            // on that order.
            for (iloop = 1; iloop <= oidsLayerClip[0]; iloop++)
            {
                lstNewLayerClipOid.Add(oidsLayerClip[iloop]);
            }
            #endregion

            #region 弹出图元过滤界面

            // The filter dialog only opens when the region contains pieces; otherwise
            // lstNewLayerClipOid stays empty.
            if (oidsLayerClip[0] > 0)
            {
                LyrParm lpDltb = new LyrParm(layerInfoDLTB_Origin.strLayerName,
                                    layerInfoDLTB_Origin.TmpSFCls,
                                    lstNewLayerClipOid, "", "", "", "");

                FormGeoUnitFilter dlgGeoUnitFilter = new FormGeoUnitFilter(lpDltb);
                dlgGeoUnitFilter.ShowDialog();
                // Rows are matched to lstNewLayerClipOid by position, so row i must describe piece
                // i. A ticked row zeroes that OID, which drops it from the keep list so the loop
                // below can add it to oidsUnion. A table without a "选择" column aborts the
                // operation.
                if (lpDltb.m_dt.Columns.IndexOf("选择") >= 0)
                {
                    int ict = lpDltb.m_dt.Rows.Count;
                    for (iloop = 0; iloop < ict; iloop++)
                    {
                        if (Convert.ToBoolean(lpDltb.m_dt.Rows[iloop]["选择"]))
                        {
                            lstNewLayerClipOid[iloop] = 0;
                        }
                    }
                }
                else
                {
                    strErrorContent = "没有选择合并图元!";
                    goto l20;
                }
            }

            #endregion

            #region 选择目标区
            //判断打散区内是否有不属于图斑的图元
            oidsLayerClip = new long[layerInfoDLTB_Origin.TmpSFCls.Count + 2];
            // Containment is recomputed into a new array because the split changed the layer. This
            // second list decides which pieces get flags and which can be unioned.
            AlterCPlusOper.BaseSpaRegContainReg(sfLineCls.Handle, null, layerInfoDLTB_Origin.TmpSFCls.Handle, oidsLayerClip, 0.001);
            Bridador.BaseOper.DebugTool.yDebugStr("BaseSpaRegContainReg");
            QueryDef queryDef;
            queryDef = new QueryDef();
            queryDef.Filter = "";
            // The empty filter selects every feature of the temporary layer.
            RecordSet rs = layerInfoDLTB_Origin.TmpSFCls.Select(queryDef);
            if (rs == null)
            {
                goto l20;
            }
            oidsUnion = new long[layerInfoDLTB_Origin.TmpSFCls.Count + 2];
            oidsUnion[0] = 0;
            rs.MoveFirst();
            while ((rs.Att != null))
            {
                short bIn1 = 0, bIn2 = 0;
                for (iloop = 1; iloop <= oidsLayerClip[0]; iloop++)
                {
                    if (rs.CurrentID == oidsLayerClip[iloop])
                    {
                        bIn1 = 1;
                    }
                }
                for (iloop = 0; iloop <= lstNewLayerClipOid.Count - 1; iloop++)
                {
                    if (rs.CurrentID == lstNewLayerClipOid[iloop])
                    {
                        bIn2 = 1;
                    }
                }
                // A feature joins oidsUnion when it is inside the region (bIn1) and not in the
                // keep list (bIn2). Example: if the region contains 5, 6, 7 and 9 and the keep
                // list is [5, 0, 7] after ticking 6, then oidsUnion holds count 2 and OIDs 6 and
                // 9.
                if (bIn1 == 1 && bIn2 == 0)
                {
                    oidsUnion[++(oidsUnion[0])] = rs.CurrentID;
                }
                rs.MoveNext();
            }

            #endregion 

            string strDlbm;
            string strDlbzEx;
            strDlbzEx = "";
            strDlbm = "";
            List<fldInfo> lstFI_Add = new List<fldInfo>(
                                                                    new fldInfo[]{ 
                                                    new fldInfo(FN_DLTB_MG.strDlbzEx, "string", 50)
                                                    , new fldInfo(FN_DLTB_MG.strSfgd, "string", 5)
                                                    ,new fldInfo(FN_DLTB_MG.strSfjsyd, "string", 5)
                                                    });

            // These three fields must exist before the flag values below can be written to them.
            AlterCommonOper.AddFieldToSfcls(layerInfoDLTB_Origin.TmpSFCls, lstFI_Add);
            // Walks the second containment list, so every piece inside the region gets flags,
            // ticked or not.
            for (iloop = 1; iloop <= oidsLayerClip[0]; iloop++)
            {
                {
                    long lReg = oidsLayerClip[iloop];
                    int bGd = 0, bjsyd = 0;
                    MapGIS.GeoObjects.Att.Record recordAtt = layerInfoDLTB_Origin.TmpSFCls.GetAtt(lReg);

                    object objtemp = recordAtt.get_FldVal(FN_COMM_MG.strDlbm);
                    // Pieces with no strDlbm value are skipped and keep whatever the new flag
                    // fields hold.
                    if (objtemp == null)
                    {
                        continue;
                    }
                    strDlbm = objtemp.ToString().Trim();



                    // Each flag is written as the text "1" or "0", and both can be "1" when both
                    // checks accept the code. strDlbzEx is always written as an empty string here.
                    if (BaseDLBMOper.JudgeIsGD(strDlbm))
                    {
                        bGd = 1;
                    }
                    if (BaseDLBMOper.JudgeIsJSYD(strDlbm))
                    {
                        bjsyd = 1;
                    }

                    recordAtt.set_FldVal(FN_DLTB_MG.strSfgd, bGd.ToString());
                    recordAtt.set_FldVal(FN_DLTB_MG.strSfjsyd, bjsyd.ToString());
                    recordAtt.set_FldVal(FN_DLTB_MG.strDlbzEx, strDlbzEx);
                    layerInfoDLTB_Origin.TmpSFCls.UpdateAtt(lReg, recordAtt);
                }
            }
            #endregion 

            #region 

            // When no grouping fields were given, GetGrpFld shows the type dialog. A null result
            // (cancel or unknown type) ends the operation with bRes false.
            if (strUniGrpFld == null || strUniGrpFld == "")
            {
                strUniGrpFld = GetGrpFld(layerInfoDLTB_Origin.TmpSFCls.Fields);
                if (strUniGrpFld == null)
                {
                    goto l20;
                }
            }


            // Same length as oidsUnion so a count plus every OID fits. A new long array is
            // zero-filled, so plRePa[0] reads 0 when the union is skipped.
            long[] plRePa = new long[oidsUnion.Length];

            // The native union needs at least one OID, so it only runs when oidsUnion has a
            // non-zero count.
            if (oidsUnion[0] > 0)
                AlterCPlusOper.UnionRegAndArcByAtt(layerInfoDLTB_Origin.TmpSFCls.Handle, oidsUnion, IntPtr.Zero, IntPtr.Zero, dTol, strUniGrpFld, strBalFld, plRePa);
            #endregion

            #region 可能存在的属性相同、面相邻的0级图斑
            if (oidsUnion[0] <= 0)
            {
                strErrorContent = "合并结果个数为空!";
                goto l20;
            }

            // moParams collects the union OIDs plus plRePa entries without duplicates. Example:
            // oidsUnion {count 2: 10, 11} and plRePa {count 2: 11, 30} give [10, 11, 30].
            List<long> moParams = new List<long>();
            for (int i = 1; i <= oidsUnion[0]; i++)
            {
                moParams.Add(oidsUnion[i]);
            }
            for (int i = 1; i <= plRePa[0]; i++)
            {
                if (!moParams.Contains(plRePa[i]))
                {
                    moParams.Add(plRePa[i]);
                }
            }
            
            SJNFMaintain.begin(layerInfoDLTB_Origin);

            //2010-11-22添加：添加图斑后进行属性赋值
            LyrParm lyr = new LyrParm(  layerInfoDLTB_Origin.strLayerName,
                                        layerInfoDLTB_Origin.TmpSFCls,
                                        moParams,
                                        "", "", "", "");
            lstLyrParm.Add(lyr);
            AttForm_DLTB af = new AttForm_DLTB(lstLyrParm, true);

            // Passes the type chosen in GetGrpFld's dialog. When dicPar supplied the grouping
            // fields, the dialog never ran and whatever value the static holds is passed.
            af.SetAddDLTBType(FormAlterDl.m_AlterType);

            System.Windows.Forms.DialogResult dr = af.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                bRes = true;
                List<long> lstRes = new List<long>();
                // The empty expression returns all OIDs. Intersecting with moParams keeps only the
                // new pieces that still exist after the form closes. If none are left, bRes stays
                // true and no merge runs.
                List<long> oidLst = BaseClsOper.bridadorGetOidsByExp(layerInfoDLTB_Origin.TmpSFCls, "");
                if (oidLst != null && oidLst.Count != 0)
                {
                    lstRes = oidLst.Intersect(moParams).ToList();
                }
                if (lstRes != null && lstRes.Count > 0)
                {
                    bRes = UnionByAtt(layerInfoDLTB_Origin.TmpSFCls,
                                                         lstRes, 0.0001);
                }

                if (!bRes)
                {
                    strErrorContent = "新增图斑存在属性相同且相邻,但合并失败";
                }

            }
            else
            {
                strErrorContent = "操作取消！";
            }
            #endregion

            // Shared exit for all paths. bRes is still false unless the confirmed-form branch set
            // it.
            l20:
            BaseClsOper.bridadorFreeTempCls(sfLineCls, dbTemp);

            return bRes;
        }

        /// <summary>
        /// Returns true when there is nothing to merge or the input is empty. Returns false when a
        /// group's merge fails or the batch area write fails.
        /// </summary>
        private bool UnionByAtt(MapGIS.GeoDataBase.SFeatureCls sfclsTemp,
                                                            List<long> entityNums, double dTol = 0.0001)
        {
            bool bres = true;
            Bridador.BaseOper.DebugTool.yDebugStr("正在检查新增图斑是否可合并");

            if (sfclsTemp == null ||
                    sfclsTemp.Count == 0 ||
                        entityNums == null ||
                             entityNums.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("传入参数有误:不合并");
                return true;
            }

            #region 检查OID列表有没有可以合并的地类图斑

            string strFld = "";
            // The default list is '|'-separated. Only a non-blank strUniGrpFld in dicPar replaces
            // it; the comma list GetGrpFld builds in Oper is never passed here.
            string strFldDefault = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";

            if (this.dicPar != null)
            {
                if (this.dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strFld) &&
                        !string.IsNullOrWhiteSpace(strFld))
                {
                    strFldDefault = strFld;
                }
            }

            // Normalises empty and zero values across the whole class, opened separately by URL,
            // before StateNeedUnionOids compares the grouping fields.
            ResetFldValNullZero(sfclsTemp.URL);

            //==返回的OID列表,每个列表是需要合并到一起的OIDS(至少有两个OID)
            List<List<long>> mOidValidLst = PolyState.StateNeedUnionOids(sfclsTemp, strFldDefault, entityNums);
            if (mOidValidLst == null || mOidValidLst.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("没有找到需要合并的图元");
                return true;
            }
            int mOidLstCnt = mOidValidLst.Count;
            // Groups are keyed by their position in mOidValidLst, so the merge loop visits them in
            // that order.
            Dictionary<int, List<long>> mDicOidsToMerge = new Dictionary<int, List<long>>();
            for (int i = 0; i < mOidLstCnt; i++)
            {
                mDicOidsToMerge.Add(i, mOidValidLst[i]);
            }
            #endregion

            #region 初始化

            Dictionary<long, double> mDic_oid_mj = new Dictionary<long, double>();
            RecordSet rcrd_fix = new RecordSet(sfclsTemp);

            // All OIDs of all groups are loaded into one record set so every area can be read in a
            // single pass.
            using (MapGIS.GeoObjects.Geometry.ObjectIDs ids = new MapGIS.GeoObjects.Geometry.ObjectIDs())
            {
                mOidValidLst.ForEach(oidlst =>
                {
                    oidlst.ForEach(oid =>
                    {
                        MapGIS.GeoObjects.Geometry.ObjectID g = new MapGIS.GeoObjects.Geometry.ObjectID();
                        g.Int64Val = oid;
                        ids.Append(g);
                    });
                });

                rcrd_fix.AddSet(ids);
            }

            if (rcrd_fix == null || rcrd_fix.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("合并失败,统计OID列表RECORDSET失败");
                return true;
            }

            rcrd_fix.MoveFirst();

            while (!rcrd_fix.IsEOF && !rcrd_fix.IsBOF)
            {
                MapGIS.GeoObjects.Att.Record mAttRcrd = rcrd_fix.Att;
                // A missing or non-numeric area counts as 0, and a negative area is clamped to 0,
                // so sums never decrease.
                object objMj = mAttRcrd.get_FldVal("图斑面积");
                double dSingleMj = 0;
                if (objMj != null && double.TryParse(objMj.ToString(), out dSingleMj))
                {
                    if (dSingleMj < 0)
                    {
                        dSingleMj = 0;
                    }
                }
                mDic_oid_mj.Add(rcrd_fix.CurrentID, dSingleMj);
                rcrd_fix.MoveNext();
            }
            rcrd_fix.Detach();
            rcrd_fix.Dispose();

            Dictionary<long, double> g_oid_mjNew = new Dictionary<long, double>();
            // Merges are done through this topology editor with the caller's tolerance, 0.0001 by
            // default.
            SPTopologyEditor spTool = new SPTopologyEditor(sfclsTemp);
            spTool.Tolerance = dTol;

            #endregion

            #region 遍历
            bool bMergeFailed = false;
            foreach (int idx in mDicOidsToMerge.Keys)
            {
                List<long> oidsLstPerGrp = mDicOidsToMerge[idx];
                // A group with fewer than two OIDs has nothing to merge and is skipped.
                if (oidsLstPerGrp == null || oidsLstPerGrp.Count < 2)
                {
                    continue;
                }

                // Example: pieces with areas 120.5 and 30 give dTempMj 150.5, which becomes the
                // merged feature's 图斑面积.
                double dTempMj = 0;
                MapGIS.GeoObjects.Geometry.ObjectIDs ids = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                foreach (long oid in oidsLstPerGrp)
                {
                    MapGIS.GeoObjects.Geometry.ObjectID idh = new MapGIS.GeoObjects.Geometry.ObjectID();
                    idh.Int64Val = oid;
                    ids.Append(idh);
                    if (mDic_oid_mj.ContainsKey(oid))
                    {
                        dTempMj += mDic_oid_mj[oid];
                    }
                }
                MapGIS.GeoObjects.Geometry.ObjectIDs idsMerge = null;
                // A group counts as merged only when Merge yields exactly one OID. Otherwise the
                // loop stops; groups already merged still get their summed areas, and false is returned.
                int iRes = spTool.Merge(ids, ref idsMerge);
                ids.Dispose();
                if (iRes > 0 && idsMerge != null && idsMerge.Count == 1)
                {
                    // The map is keyed by the new merged OID, not by the group index idx.
                    g_oid_mjNew[idsMerge.GetItem(0).Int64Val] = dTempMj;
                    idsMerge.Dispose();
                }
                else
                {
                    Bridador.BaseOper.DebugTool.yDebugStr("临时层中合并失败");
                    bMergeFailed = true;
                    break;
                }
            }



            // Only successfully merged groups reach this block. When none merged, the result
            // depends only on bMergeFailed.
            if (g_oid_mjNew != null && g_oid_mjNew.Count > 0)
            {
                MapGIS.GeoObjects.Geometry.ObjectIDs idsNew = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                foreach (long oid in g_oid_mjNew.Keys)
                {
                    MapGIS.GeoObjects.Geometry.ObjectID idTemp = new MapGIS.GeoObjects.Geometry.ObjectID();
                    idTemp.Int64Val = oid;
                    idsNew.Append(idTemp);
                }
                // Summed areas are written in one batch. EndBatch's result, together with whether
                // every group merged, becomes this method's return value.
                RecordSet rcrd_fixBackup = new RecordSet(sfclsTemp);

                rcrd_fixBackup.AddSet(idsNew);
                // Area updates go through a branch-type batch, which EndBatch closes.
                sfclsTemp.BeginBatch(BatchType.BranchType);
                rcrd_fixBackup.MoveFirst();
                while (!rcrd_fixBackup.IsBOF && !rcrd_fixBackup.IsEOF)
                {
                    MapGIS.GeoObjects.Att.Record attTemp = rcrd_fixBackup.Att;
                    long lTempOid = rcrd_fixBackup.CurrentID;
                    if (g_oid_mjNew.ContainsKey(lTempOid))
                    {
                        double dMjTemp = g_oid_mjNew[lTempOid];
                        attTemp.set_FldVal("图斑面积", dMjTemp);
                        sfclsTemp.UpdateAtt(lTempOid, attTemp);
                    }
                    rcrd_fixBackup.MoveNext();
                }

                bres = sfclsTemp.EndBatch() && !bMergeFailed;
                rcrd_fixBackup.Detach();
                rcrd_fixBackup.Dispose();
            }
            else
            {
                bres = !bMergeFailed;
            }
            #endregion

            // The editor is closed and disposed after all merges and writes are done.
            spTool.Close();
            spTool.Dispose();
            return bres;
        }


        /// <summary>
        /// Opens its own handle on the class at strUrl and walks every record's attributes without
        /// loading geometry. It writes 0 into null 扣除地类系数 and 线状地物宽度, and nulls 耕地等别 when it is
        /// blank or "0". It also nulls whitespace-only values in the listed text fields. A blank
        /// URL or a failed open returns without changes.
        /// </summary>
        private void ResetFldValNullZero(string strUrl)
        {
            Bridador.BaseOper.DebugTool.yDebugStr("开始重置部分属性值");
            if (string.IsNullOrWhiteSpace(strUrl))
            {
                return;
            }
            MapGIS.GeoDataBase.SFeatureCls sfclsTemp = new MapGIS.GeoDataBase.SFeatureCls();
            if (!sfclsTemp.Open(strUrl))
            {
                Bridador.BaseOper.DebugTool.yDebugStr("打开地类图斑失败!");
                return;
            }
            List<string> lstFldTempCheckToNull = new List<string>()
            {"图斑预编号","扣除地类编码","耕地类型","耕地坡度级别","图斑细化代码","图斑细化名称","种植属性代码","种植属性名称",
                "城镇村属性码","海岛名称","备注"
            };

            MapGIS.GeoDataBase.QueryDef qdTemp = new MapGIS.GeoDataBase.QueryDef();
            // Geometry is not loaded because only attribute values are read and rewritten.
            qdTemp.CursorType = MapGIS.GeoDataBase.SetCursorType.AllWithoutGeomCurType;
            MapGIS.GeoDataBase.RecordSet rdsTemp = sfclsTemp.Select(qdTemp);
            if (rdsTemp != null)
            {
                sfclsTemp.BeginBatch(MapGIS.GeoDataBase.BatchType.BranchType);
                rdsTemp.MoveFirst();
                while (!rdsTemp.IsEOF && !rdsTemp.IsBOF)
                {

                    bool bUpdated = false;
                    long lOid = rdsTemp.CurrentID;
                    MapGIS.GeoObjects.Att.Record attTemp = rdsTemp.Att;
                    // Records with no attribute object are skipped without any update.
                    if (attTemp == null)
                    {
                        rdsTemp.MoveNext();
                        continue;
                    }
                    object objTemp = attTemp.get_FldVal("扣除地类系数");
                    if (objTemp == null)
                    {
                        attTemp.set_FldVal("扣除地类系数", 0);
                        bUpdated = true;
                    }

                    objTemp = attTemp.get_FldVal("线状地物宽度");
                    if (objTemp == null)
                    {
                        attTemp.set_FldVal("线状地物宽度", 0);

                        bUpdated = true;
                    }

                    objTemp = attTemp.get_FldVal("耕地等别");
                    if (objTemp != null)
                    {
                        string strDlbd = objTemp.ToString();
                        // For this field a "0" is treated the same as blank and stored as null.
                        if (string.IsNullOrWhiteSpace(strDlbd) || strDlbd == "0")
                        {
                            attTemp.set_FldVal("耕地等别", null);
                            bUpdated = true;
                        }
                    }

                    foreach (string strTemp in lstFldTempCheckToNull)
                    {
                        objTemp = attTemp.get_FldVal(strTemp);
                        if (objTemp != null)
                        {
                            string strVal = objTemp.ToString();
                            if (string.IsNullOrWhiteSpace(strVal))
                            {
                                attTemp.set_FldVal(strTemp, null);
                            }

                            bUpdated = true;
                        }
                    }

                    // Only records flagged in this pass are written back, all inside the same
                    // batch.
                    if (bUpdated)
                    {
                        sfclsTemp.UpdateAtt(lOid, attTemp);
                    }

                    rdsTemp.MoveNext();
                }
                sfclsTemp.EndBatch();
                rdsTemp.Detach();
                rdsTemp.Dispose();
            }
            qdTemp.Dispose();
            // Only the handle opened here is closed; the caller's SFeatureCls object is not
            // touched.
            sfclsTemp.Close();
            sfclsTemp.Dispose();
            Bridador.BaseOper.DebugTool.yDebugStr("执行完毕!");

            return;
        }

        /// <summary>
        /// Builds a comma-separated grouping field list and shows FormAlterDl, whose choice is read
        /// back from the static FormAlterDl.m_AlterType. Returns null and sets strErrorContent when
        /// the dialog is cancelled. It also returns null when the type is none of GD, JSYD or QT.
        /// </summary>
        public virtual string GetGrpFld(MapGIS.GeoObjects.Att.Fields flds)
        {
            string strRes = null;
            // The zoning-unit and ownership-unit codes are always the first two grouping fields.
            strRes = FN_COMM_MG.strZldwdm + "," + FN_COMM_MG.strQsdwdm;

            FormAlterDl tDl = new FormAlterDl();
            if (System.Windows.Forms.DialogResult.OK != tDl.ShowDialog())
            {
                this.strErrorContent = "未选目的地类类型！";
                return null;
            }


            // The two optional fields are added only when the passed field set contains them.
            if (flds.GetItem("新增建设用地类型") != null)
            {
                strRes += "," + "新增建设用地类型";
            }

            if (flds.GetItem("新增耕地类型") != null)
            {
                strRes += "," + "新增耕地类型";
            }

            // Example: with both optional fields present and type GD the result is
            // strZldwdm,strQsdwdm,新增建设用地类型,新增耕地类型,strDlbzEx,strSfgd, using the constants' values.
            switch (FormAlterDl.m_AlterType)
            {
                case EnumAddDLTBType.GD:
                    strRes += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfgd;
                    break;
                case EnumAddDLTBType.JSYD:
                    strRes += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfjsyd;
                    break;
                case EnumAddDLTBType.QT:
                    strRes += "," + FN_COMM_MG.strQsxz;
                    break;
                default:
                    return null;
            }

            return strRes;
        }


    }
}
