/*
 * Finds features of a named map layer whose overlap with the "地类图斑" layer has a change state set,
 * and reports them as rows in a result table and as OIDs per layer name in a dictionary. Check
 * intersects the two layers into a temporary class, reads the piece-level source OIDs, and applies
 * layer-specific rules for "临时用地", "拆除未尽区" and "推土区". For "推土区" it calls GetDldmAlteredDltb, which
 * rebuilds the affected "地类图斑" features, overlays them with their pre-change versions and returns
 * those whose "地类编码" differs. Every temporary object is created in a temp database and released at
 * a shared cleanup label before returning.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using System.Data;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Holds no state between calls, so each Check call stands alone and only reads layers from the
    /// current map.
    /// </summary>
    public class OtherAlterChecker
    {
        /// <summary>
        /// 获取指定图层图斑的变更状态
        /// </summary>
        /// <param name="strCheckLyrName">需检查的图层名称</param>
        /// <param name="checkResDt">检查结果表</param>
        /// <param name="dic">按图层名称记录的涉及变更的要素OID</param>
        /// <param name="dCheckEsp">比较的灵敏度</param>
        /// <returns>1：存在变更图斑，2：不存在变更图斑，0：操作过程失败</returns>
        public int Check(string strCheckLyrName, ref DataTable checkResDt, ref Dictionary<string, List<long>> dic, double dCheckEsp = 0.0001)
        {
            DebugTool.yDebugStrTime("进入其他要素变更检查");
            if (string.IsNullOrWhiteSpace(strCheckLyrName))
            {
                DebugTool.yDebugStrTime("失败:检查图层名参数为空");
                return (int)OperationState.Fail;
            }
            // Both layers must exist in the current map and be non-empty; otherwise the method
            // returns Fail before anything is allocated.
            SFeatureCls srcCheckSfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strCheckLyrName);
            if (srcCheckSfcls == null || srcCheckSfcls.Count == 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层不存在或者为空", strCheckLyrName));
                return (int)OperationState.Fail;
            }
            SFeatureCls dltbSfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (dltbSfcls == null || dltbSfcls.Count == 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层不存在或者为空", "地类图斑"));
                return (int)OperationState.Fail;
            }
            int iReturn = (int)OperationState.Fail;
            QueryDef qyDef = null;
            RecordSet rdSet = null;
            SpatialAnalysis sAnalysis = null;
            SPOverlayOption spOpt = null;
            // The temp database and every object below are released at the finished label, which
            // all paths after this point reach.
            DataBase db = DataBase.OpenTempDB();
            SFeatureCls TempSfcls = new SFeatureCls(db);
            // The GUID suffix keeps temporary class names unique between calls; no field list is
            // given, so the overlay supplies the fields.
            int iTep = TempSfcls.Create("Temp" + Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);
            if (iTep < 1)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层不存在或者为空", "地类图斑"));
                goto finished;
            }
            // dCheckEsp, 0.0001 by default, sets the overlay tolerance. Intersect with the first
            // layer as main gives one piece per overlapping pair, carrying the checked layer's
            // attributes plus the GIS_FID_Class1 and GIS_FID_Class2 source OIDs read below.
            sAnalysis = new SpatialAnalysis { Tolerance = dCheckEsp };
            spOpt = new SPOverlayOption { AttOptType = OverlayAttOptType.enumFirstAsMain, OverlayType = OverlayType.enumIntersect };
            bool bRes = sAnalysis.SP_OverLay(srcCheckSfcls, dltbSfcls, TempSfcls, spOpt);
            // An overlay failure or an empty intersection leaves iReturn at Fail.
            if (!(bRes && TempSfcls != null) || TempSfcls.Count == 0)
            {
                DebugTool.yDebugStrTime(string.Format("两个图层叠加失败:{0},{1}", strCheckLyrName, "地类图斑"));
                goto finished;
            }
            qyDef = new QueryDef();
            // The format yields the filter TO_STATEID0!=100000000, so only pieces whose
            // TO_STATEID0 differs from that constant are read.
            qyDef.Filter = string.Format("{0}0!=100000000", "TO_STATEID");
            rdSet = TempSfcls.Select(qyDef);//筛选具有变更属性的要素
            if (rdSet == null || rdSet.Count == 0)
            {              //不存在变更要素
                // On this path dic and checkResDt keep whatever the caller passed in.
                iReturn = (int)OperationState.NoExist;
            }
            else
            {
                // Both ref outputs are replaced with new objects, so the caller's previous
                // contents are dropped. Column order must match the seven values of every Rows.Add
                // call below.
                dic = new Dictionary<string, List<long>>();
                checkResDt = new DataTable();
                checkResDt.Columns.Add("图层名称");
                checkResDt.Columns.Add("图元标识码");
                checkResDt.Columns.Add("检查结果");
                checkResDt.Columns.Add("OID", typeof(long));
                checkResDt.Columns.Add("地类图斑OID", typeof(long));
                checkResDt.Columns.Add("图斑归属", typeof(string));
                checkResDt.Columns.Add("归属状态", typeof(string));
                // OIDs of expired "临时用地" features; the overlay loop skips them so each gets only
                // the expiry row.
                List<long> lstLimit = new List<long>();

                if (strCheckLyrName == "临时用地")
                {
                    QueryDef tydQueryDef = new QueryDef()
                    {
                        CursorType = SetCursorType.DynamicReadOnly,
                    };
                    // This pass scans every feature of the source layer, not just the overlay
                    // pieces, so expired features are reported even without a change.
                    var tydRecordSet = srcCheckSfcls.Select(tydQueryDef);
                    if (tydRecordSet != null)
                    {
                        tydRecordSet.MoveFirst();
                        while (!tydRecordSet.IsBOF && !tydRecordSet.IsEOF)
                        {
                            var tydAtt = tydRecordSet.Att;
                            if (tydAtt == null)
                                goto nextLoop;
                            DateTime ydDate = new DateTime();
                            var ydValue = tydAtt.get_FldVal("批准日期");
                            if (ydValue == null || !DateTime.TryParse(ydValue.ToString(), out ydDate))
                                goto nextLoop;
                            // The test is inclusive: a date exactly two years before now
                            // qualifies. A date that does not parse, or a missing value, skips the
                            // feature.
                            if (ydDate.AddYears(2) <= DateTime.Now)
                            {
                                //已超过两年，标记为可删除
                                lstLimit.Add(tydRecordSet.CurrentID);
                                var ydBSM = tydAtt.GetFldToStr("标识码");
                                if (ydBSM == null) ydBSM = "";
                                var ydCheckRes = "当前临时用地的批准日期距今已超过两年,可删除!";
                                // -1 marks that no "地类图斑" feature is linked to this row.
                                checkResDt.Rows.Add(strCheckLyrName, ydBSM, ydCheckRes, tydRecordSet.CurrentID, -1, "", "");
                                // Appends the OID only if it is not already listed, so each list
                                // holds unique OIDs.
                                if (dic.ContainsKey(strCheckLyrName))
                                {
                                    var grafid = dic[strCheckLyrName];
                                    if (grafid == null) grafid = new List<long>();
                                    if (!grafid.Contains(tydRecordSet.CurrentID))
                                        grafid.Add(tydRecordSet.CurrentID);
                                    dic[strCheckLyrName] = grafid;
                                }
                                else
                                {
                                    dic.Add(strCheckLyrName, new List<long> { tydRecordSet.CurrentID });
                                }

                            }
                        nextLoop:
                            tydRecordSet.MoveNext();
                        }
                        tydRecordSet.Detach();
                        tydRecordSet.Dispose();
                    }
                    tydQueryDef.Dispose();
                }
                // One result row is produced for each remaining overlay piece, so a feature
                // crossing several "地类图斑" features yields several rows.
                rdSet.MoveFirst();
                while (!rdSet.IsBOF && !rdSet.IsEOF)
                {
                    var att = rdSet.Att;
                     
                    if (att == null)
                        goto nextLoop;
                     
                    long srcOid = -1, dltbFid = -1;
                    string strBSM = "", strBSM0 = "", chkRes = "", tbgs = "", gszt = "", PropertyCode = "";
                    bool isLandUsed = false;
                    // A piece is used only when both source OIDs parse to values of at least 1.
                    var tmpSrcOid = att.get_FldVal("GIS_FID_Class1");//判断是否是图层内的图斑  读检查图层OID   必有
                    if (tmpSrcOid == null || !long.TryParse(tmpSrcOid.ToString(), out srcOid) || srcOid < 1)
                        goto nextLoop;
                    // Expired "临时用地" features were already reported in the pass above.
                    if(lstLimit!=null&&lstLimit.Contains(srcOid))
                        goto nextLoop;

                    var tmpDltbFid = att.get_FldVal("GIS_FID_Class2");//判断是否是图层内的图斑  读比对图层OID    必有
                    if (tmpDltbFid == null || !long.TryParse(tmpDltbFid.ToString(), out dltbFid) || dltbFid < 1)
                        goto nextLoop;

                    // For "临时用地", pieces whose "地类编码" passes JudgeIsJSYD are dropped; only the
                    // others are reported.
                    if (strCheckLyrName == "临时用地")
                    {
                        PropertyCode = att.GetFldToStr("地类编码");
                        if (!BaseDLBMOper.JudgeIsJSYD(PropertyCode))
                        {
                            isLandUsed = false;
                        }
                        else
                            goto nextLoop;
                    }
                    else if (strCheckLyrName == "拆除未尽区")
                    {
                        PropertyCode = att.GetFldToStr("地类编码");
                        // For "拆除未尽区", pieces are dropped when the code passes JudgeIsJSYD or
                        // equals "1202".
                        if (!BaseDLBMOper.JudgeIsJSYD(PropertyCode) && PropertyCode != "1202")
                        {
                            isLandUsed = false;
                        }
                        else
                            goto nextLoop;
                    }
                    tbgs = att.GetFldToStr("图斑归属");
                    gszt = att.GetFldToStr("归属状态");
                    strBSM = att.GetFldToStr("标识码");
                    // The row stores "标识码" as the feature code, while the message below quotes
                    // "标识码0".
                    strBSM0 = att.GetFldToStr(string.Format("{0}0", "标识码"));
                    if (strBSM == null) strBSM = "";
                    if (strBSM0 == null) strBSM0 = "";
                    // The checked layer's OID and the "地类图斑" OID are both recorded, each without
                    // duplicates.
                    if (dic.ContainsKey(strCheckLyrName))
                    {
                        var olFid = dic[strCheckLyrName];
                        if (olFid == null) olFid = new List<long>();
                        if (!olFid.Contains(srcOid))
                            olFid.Add(srcOid);
                        dic[strCheckLyrName] = olFid;
                    }
                    else
                    {
                        dic.Add(strCheckLyrName, new List<long> { srcOid });
                    }

                    if (dic.ContainsKey("地类图斑"))
                    {
                        var olFid0 = dic["地类图斑"];
                        if (olFid0 == null) olFid0 = new List<long>();
                        if (!olFid0.Contains(dltbFid))
                            olFid0.Add(dltbFid);
                        dic["地类图斑"] = olFid0;
                    }
                    else
                    {
                        dic.Add("地类图斑", new List<long> { dltbFid });
                    }
                    chkRes = string.Format("范围内标识码为{0}的地类图斑发生变更", strBSM0);
                    // Pieces reaching this point for these two layers have passed the code filter
                    // above, so each of their messages gets the matching suffix.
                    if (strCheckLyrName == "临时用地" && !isLandUsed)
                    {
                        chkRes = string.Format("{0},并且当前地类不为建设用地", chkRes);
                    }
                    else if (strCheckLyrName == "拆除未尽区" && !isLandUsed)
                    {
                        chkRes = string.Format("{0},并且当前地类非建设用地非农用地", chkRes);
                    }
                    checkResDt.Rows.Add(strCheckLyrName, strBSM, chkRes, srcOid, dltbFid, tbgs, gszt);
                nextLoop:
                    rdSet.MoveNext();
                }
                // For "推土区", only rows whose "地类图斑" feature changed its "地类编码" are kept; any
                // missing input or empty result clears every row, which makes the return NoExist.
                // dic is left unpruned.
                if (strCheckLyrName == "推土区")
                {
                    if (dic != null && dic.ContainsKey("地类图斑") && checkResDt != null && checkResDt.Rows.Count > 0)
                    {
                        var dltbOIDlst = dic["地类图斑"];
                        if (dltbOIDlst != null && dltbOIDlst.Count > 0)
                        {
                            // May return null or an empty list; both lead to clearing the table.
                            var changedDLTB = GetDldmAlteredDltb(dltbOIDlst);//地类编码发生变更的图斑OID
                            if (changedDLTB != null && changedDLTB.Count > 0)
                            {
                                // Rows are collected first and removed afterwards, because
                                // removing from DataRowCollection inside its own foreach throws
                                // InvalidOperationException.
                                List<DataRow> removeLst = new List<DataRow>();
                                //设置检查结果
                                foreach (DataRow rwrs in checkResDt.Rows)
                                {
                                    // The column is typed long, and every row here came from the
                                    // overlay loop with a parsed OID, so the unboxing cast
                                    // matches.
                                    long dltbOID = (long)rwrs["地类图斑OID"];
                                    if (!changedDLTB.Contains(dltbOID))
                                    {
                                        removeLst.Add(rwrs);
                                    }
                                    else
                                    {
                                        string strRes = rwrs["检查结果"].ToString();
                                        strRes = string.Format("{0},且地类编码发生了变化", strRes);
                                        rwrs["检查结果"] = strRes;
                                    }
                                }
                                foreach (var rw in removeLst)
                                {
                                    checkResDt.Rows.Remove(rw);
                                }
                            }
                            else
                            {
                                checkResDt.Rows.Clear();
                            }
                        }
                        else
                        {
                            checkResDt.Rows.Clear();
                        }
                    }
                    else
                    {
                        checkResDt.Rows.Clear();
                    }
                }
                //设置返回值
                if (checkResDt == null || checkResDt.Rows.Count == 0)
                {
                    // The result depends on rows surviving the layer rules, not on the filtered
                    // record set being non-empty.
                    iReturn = (int)OperationState.NoExist;
                }
                else
                {
                    iReturn = (int)OperationState.Exist;
                }
            }
        // Cleanup runs in reverse order of use. Record sets are detached before disposal, and the
        // temp database is freed only after its class is cleared and closed.
        finished:
            if (qyDef != null)
            {
                qyDef.Dispose();
            }
            if (spOpt != null)
            {
                spOpt.Dispose();
            }
            if (rdSet != null)
            {
                rdSet.Detach();
                rdSet.Dispose();
            }
            if (sAnalysis != null)
            {
                sAnalysis.Dispose();
            }
            if (TempSfcls != null)
            {
                TempSfcls.Clear();
                TempSfcls.Close();
                TempSfcls.Dispose();
            }
            if (db != null)
            {
                DataBase.FreeTempDB(db);
            }
            return iReturn;
        }
        /// <summary>
        /// 检查图层 Oid 对应的地类图斑变更前后地类编码是否发生了变化
        /// </summary>
        /// <param name="alterOidlst">需检查的地类图斑OID</param>
        /// <returns>地类编码发生变化的地类图斑OID</returns>
        private List<long> GetDldmAlteredDltb(List<long> alterOidlst)
        {
            // Null is returned on the early exits; an empty list is returned on failures after the
            // temp database opens.
            if (alterOidlst == null || alterOidlst.Count == 0)
                return null;
            //获取变更图斑信息
            var dltbSfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (dltbSfcls == null || dltbSfcls.Count == 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层不存在或者为空", "地类图斑"));
                return null;
            }
            // A second handle is opened on the same data by URL and closed at the end, keeping the
            // map's own class object separate.
            SFeatureCls dltbCopySfcls = new SFeatureCls();
            if (!dltbCopySfcls.Open(dltbSfcls.URL))
            {
                DebugTool.yDebugStrTime(string.Format("打开{0}图层失败", "地类图斑"));
                dltbCopySfcls.Dispose();
                return null;
            }

            // Builds a temporary class of the pre-change "地类图斑" features selected by this state
            // filter; the overlay below uses it as the first layer.
            IVectorCls ivcBfAlter = dltbCopySfcls.bridadorGetTempClsFromCls("FROM_STATEID!=0 and TO_STATEID=100000000");
            if (ivcBfAlter == null || ivcBfAlter.Count == 0)
            {
                DebugTool.yDebugStr("不存在变更前图斑!");
                dltbCopySfcls.Close();
                dltbCopySfcls.Dispose();
                return null;
            }

            SFeatureCls retSfcls = null;
            SpatialAnalysis sp = new SpatialAnalysis { Tolerance = 0.0001 };
            SPOverlayOption opt = new SPOverlayOption { AttOptType = OverlayAttOptType.enumFirstAsMain, OverlayType = OverlayType.enumIntersect };

            // Maps each OID in the temporary copy back to the original "地类图斑" OID, because the
            // overlay reports copy OIDs.
            Dictionary<long, long> dConvRef = new Dictionary<long, long>();
            SFeatureCls srclyr = null;
            var lstResDltb = new List<long>();
            var ws = DataBase.OpenTempDB();
            SFeatureCls cpylyr = new SFeatureCls(ws);
            // The copy uses the "地类图斑" field list so Append can take the original attribute
            // records.
            if (cpylyr.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, dltbSfcls.Fields) < 1)
            {
                DebugTool.yDebugStr(string.Format("创建{0}临时数据图层失败", "变更后"));
                goto finished;
            }
            srclyr = ivcBfAlter as SFeatureCls;
            int cnt = alterOidlst.Count;
            // Inserts run inside one batch; only EndBatch reports whether the batch as a whole
            // succeeded.
            cpylyr.BeginBatch(BatchType.enumInsert);
            for (int i = 0; i < cnt; ++i)
            {
                long tepOid = alterOidlst[i];
                if (tepOid < 1)
                    continue;
                IGeometry geom = null;
                GeomInfo geomInfo = null;
                Record att = null;
                // OIDs below 1, or features that cannot be read, are skipped rather than failing
                // the whole call.
                bool bSt = dltbSfcls.Get(tepOid, out geom, out att, out geomInfo);
                if (!(bSt && geom != null) || att == null)
                {
                    continue;
                }
                // A positive return is treated as the new feature's OID. For example, copying OIDs
                // 12 and 40 as 1 and 2 gives the map {1→12, 2→40}.
                long sst = cpylyr.Append(geom, att, geomInfo);
                if (sst > 0 && (!dConvRef.ContainsKey(sst)))
                    dConvRef.Add(sst, tepOid);
            }
            bool bFinAppend = cpylyr.EndBatch();
            if (!bFinAppend)
            {
                DebugTool.yDebugStr("获取变更图斑失败");
                goto finished;
            }
            retSfcls = new SFeatureCls(ws);
            // The result class takes the pre-change layer's geometry type.
            int iTep = retSfcls.Create("Temp-" + Guid.NewGuid().ToString(), srclyr.GeomType, 0, 0, null);
            if (iTep < 1)
            {
                DebugTool.yDebugStr("创建结果数据失败");
                goto finished;
            }
            // Intersects pre-change pieces with the copied features; GIS_FID_Class2 in the result
            // is the copy's OID.
            bool bRes = sp.SP_OverLay(srclyr, cpylyr, retSfcls, opt);
            if (!bRes)
            {
                DebugTool.yDebugStr("年初被变更部分与当前变更叠加失败");
                goto finished;
            }
            //查找变更前后地类编码发生了变化的要素
            var lstDLBMAlteredDltb = new List<long>();
            QueryDef qydef = new QueryDef();
            qydef.CursorType = SetCursorType.DynamicReadOnly;
            // Only pieces linked to a copied feature are read.
            qydef.Filter = string.Format("{0}>0", "GIS_FID_Class2");
            RecordSet rdalt = null;
            rdalt = retSfcls.Select(qydef);
            if (rdalt != null)
            {
                rdalt.MoveFirst();
                while (!rdalt.IsBOF && !rdalt.IsEOF)
                {
                    var att = rdalt.Att;
                    if (att == null)
                        goto nextLoop;
                    long gisFid_0 = -1;
                    // A value that does not parse leaves gisFid_0 at -1, and the piece is skipped.
                    var tmpFid_0 = att.get_FldVal("GIS_FID_Class2");
                    if (tmpFid_0 != null)
                        long.TryParse(tmpFid_0.ToString(), out gisFid_0);
                    if (gisFid_0 < 1)
                        goto nextLoop;
                    var dldm = att.GetFldToStr("地类编码");
                    var dldm0 = att.GetFldToStr(string.Format("{0}0", "地类编码"));

                    //不相等则说明，不相等则地类编码发生了变化
                    if (dldm0 != dldm)
                    {
                        // A feature counts once, even if several of its pieces differ. "地类编码" and
                        // "地类编码0" are compared as strings, so null against a value also counts as
                        // a difference.
                        if (!lstDLBMAlteredDltb.Contains(gisFid_0))
                            lstDLBMAlteredDltb.Add(gisFid_0);
                    }
                nextLoop:
                    rdalt.MoveNext();
                }
                rdalt.Detach();
                rdalt.Dispose();
            }
            qydef.Dispose();
            // Translates copy OIDs back through dConvRef. With the map above, a differing piece on
            // copy 2 adds 40 to the result.
            if (lstDLBMAlteredDltb != null && dConvRef != null)
            {
                foreach (var fid in lstDLBMAlteredDltb)
                {
                    if (dConvRef.ContainsKey(fid))
                    {
                        long key = dConvRef[fid];
                        if (key > 0 && (!lstResDltb.Contains(key)))
                        {
                            lstResDltb.Add(key);
                        }
                    }
                }
            }


        // Reached on success and on every failure after the temp database opens; srclyr is closed
        // here only if it was assigned.
        finished:
            if (srclyr != null)
            {
                srclyr.Close();
                srclyr.Dispose();
            }
            if (cpylyr != null)
            {
                cpylyr.Close();
                cpylyr.Dispose();
            }
            if (retSfcls != null)
            {
                retSfcls.Close();
                retSfcls.Dispose();
            }
            dltbCopySfcls.Close();
            dltbCopySfcls.Dispose();
            sp.Dispose();
            opt.Dispose();
            DataBase.FreeTempDB(ws);
            // The list holds original "地类图斑" OIDs, without duplicates, and is empty when no code
            // changed or a step failed.
            return lstResDltb;
        }
    }
}
