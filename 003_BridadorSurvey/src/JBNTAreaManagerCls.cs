/*
 * Recalculates area attributes on the permanent basic-farmland patch layer of the current map. One
 * CalArea overload updates a given list of object IDs and falls back to the filter overload when
 * the list is null or empty. The filter overload first recomputes the patch area field, then walks
 * an updatable selection. Both overloads zero the scattered-feature and linear-feature area
 * fields, split the patch area by the deduction coefficient into deducted area and net farmland
 * area, and write the results inside one modify batch. Each returns an empty string when nothing
 * failed, otherwise a failure message.
 */
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
namespace Bridador.Survey
{
    /// <summary>
    /// 永久基本农田保护图斑的面积计算
    /// </summary>
    public class JBNTAreaManagerCls
    {
        /// <summary>
        /// Uses the patch area already stored on each record and does not recompute it first; a
        /// null or empty list is delegated to the filter overload with an empty filter string.
        /// </summary>
        public static string CalArea(System.Collections.Generic.List<long> lstOids)
        {
            string rslt = "";
            if (lstOids == null || lstOids.Count == 0)
            {
                rslt = CalArea("");
                return rslt;
            }
            // If the layer cannot be found by name, nothing is modified and only a message is
            // returned.
            SFeatureCls pSFeatureCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("永久基本农田图斑");
            if (pSFeatureCls == null)
            {
                rslt = string.Format("获取[{0}]图层失败!", "永久基本农田图斑");
                DebugTool.yDebugStr(string.Format("计算失败:无法取得{0}图层", "永久基本农田图斑"));
                return rslt;
            }
            // Field indices are looked up by name; a negative index means the field is absent, and
            // each write below checks for >= 0 so missing output fields are skipped.
            int iDkJbntkcfdlxs = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "扣除地类系数", false);
            int iLxdwjbclmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "零星地物面积", false);
            int iXzdwjbclmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "线状地物面积", false);

            int iJbntkcfdlmj1 = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "基本农田图斑面积", false);
            int iJbntkcfdl = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "扣除地类面积", false);
            int iJbntkcfdlmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "基本农田面积", false);
            if (lstOids != null && lstOids.Count > 0)
            {
                int iCount = lstOids.Count;
                //开始批处理
                pSFeatureCls.BeginBatch(BatchType.Modify);
                for (int i = 0; i < iCount; i++)
                {
                    long oid = lstOids[i];
                    // IDs below 1, and IDs for which GetAtt returns null, are skipped without
                    // being written back.
                    if (oid < 1)
                        continue;
                    Record dr = pSFeatureCls.GetAtt(lstOids[i]);
                    if (dr == null)
                        continue;
                    FormProgress.SetTipInfo(string.Format("正在计算,当前OID:{0}", oid));
                    // The scattered-feature and linear-feature area fields are reset to 0 for
                    // every record that gets this far, whether or not the split below succeeds.
                    if(iLxdwjbclmj>=0)
                        dr.set_FldVal(iLxdwjbclmj,0);
                    if(iXzdwjbclmj>=0)
                        dr.set_FldVal(iXzdwjbclmj,0);
                    // The split runs only when both the patch area and the coefficient parse as
                    // non-negative numbers; otherwise the deducted and net fields keep their old
                    // values.
                    if (iDkJbntkcfdlxs >= 0)
                    {
                        double dmj = -1;
                        object tmp = dr.get_FldVal(iJbntkcfdlmj1);
                        if (tmp != null && double.TryParse(tmp.ToString(), out dmj) && dmj >= 0)
                        {
                            object obDkmc = dr.get_FldVal(iDkJbntkcfdlxs);
                            if (obDkmc != null)
                            {
                                double dD = -1;
                                if (double.TryParse(obDkmc.ToString(), out dD) && dD >= 0)
                                {
                                    // A coefficient above 1 is treated as a percentage. For
                                    // example, 15 becomes 0.15, so an area of 2000 gives 300
                                    // deducted and 1700 net. A coefficient of exactly 1 is kept as
                                    // is, so the whole area is deducted and the net area is 0.
                                    if (dD > 1)
                                    {
                                        dD = dD / 100.0;
                                    }
                                    double d = dmj * dD;
                                    double d1 = dmj - d;
                                    if (iJbntkcfdl >= 0)
                                        dr.set_FldVal(iJbntkcfdl, d);
                                    if (iJbntkcfdlmj >= 0)
                                        dr.set_FldVal(iJbntkcfdlmj, d1);
                                }
                            }
                        }
                    }
                    // The record is written back even when only the two zeroed fields changed.
                    pSFeatureCls.UpdateAtt(oid, dr);
                }
                // Only the result of EndBatch decides the returned message; on success rslt stays
                // empty.
                bool b = pSFeatureCls.EndBatch();
                if (!b)
                {
                    rslt = string.Format("计算失败:无法更新{0}图层面积", "永久基本农田图斑");
                    DebugTool.yDebugStr(string.Format("计算失败:无法更新{0}图层面积", "永久基本农田图斑"));
                }
                else
                {
                    DebugTool.yDebugStr(string.Format("计算完成"));
                }
                DebugTool.yDebugStr("计算过程结束");
            }
            return rslt;
        }
        /// <summary>
        /// Unlike the ID overload, this one recomputes the patch area field itself before deriving
        /// the other areas.
        /// </summary>
        public static string CalArea(string strFilter = "")
        {
            SFeatureCls pSFeatureCls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("永久基本农田图斑");
            string strRslt = "";
            if (pSFeatureCls == null)
            {
                strRslt = string.Format("获取[{0}]图层失败!", "永久基本农田图斑");
                DebugTool.yDebugStr(string.Format("计算失败:无法取得{0}图层", "永久基本农田图斑"));
                return strRslt;
            }
            int iIdxDkJbntkcfdlxs = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "扣除地类系数", false);
            int iIdxLxdwjbclmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "零星地物面积", false);
            int iIdxXzdwjbclmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "线状地物面积", false);

            int iIdxJbntkcfdlmj1 = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "基本农田图斑面积", false);
            int iIdxKcfdlmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "扣除地类面积", false);
            int iIdxJbntkcfdlmj = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(pSFeatureCls, "基本农田面积", false);

            bool bCalJbmj = false;
            if (iIdxJbntkcfdlmj1 >= 0)
            {
                // The recomputation counts as successful only when the call returns a positive
                // value. If the field is missing or the call fails, a message is set, but
                // processing continues.
                bCalJbmj = Bridador.ToolOper.ExCuteTool.BridadorCalcEllipseArea(pSFeatureCls, strFilter, "基本农田图斑面积", 2L) > 0;
            }
            // When bCalJbmj is false, the zeroing below still runs, but the coefficient split is
            // skipped, so the deducted and net areas are not derived from a patch area that was
            // not refreshed.
            if (!bCalJbmj)
            {
                strRslt = "基本农田图斑面积字段计算失败,可能原因:参照系错误.";
            }
            // An updatable cursor with the same filter visits exactly the records whose patch area
            // was just recomputed, and it lets each one be written back while iterating.
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.Updatable;
            pQueryDef.Filter = strFilter;
            RecordSet pRecordSet = null;
            pRecordSet = pSFeatureCls.Select(pQueryDef);
            // If the selection fails, no batch is started, and the message replaces any earlier
            // one.
            if (pRecordSet == null)
            {
                DebugTool.yDebugStr("计算失败:从图层中获取图元失败");
                strRslt = ("计算失败:从图层中获取图元失败.");
            }
            else
            {
                //开始批处理
                pSFeatureCls.BeginBatch(BatchType.Modify);
                bool b = pRecordSet.MoveFirst();
                // The loop runs only while the cursor is on a record, so the result of MoveFirst
                // is not needed to stop it.
                while (!pRecordSet.IsBOF && !pRecordSet.IsEOF)
                {
                    Record dr = pRecordSet.Att;
                    // The cursor must still advance when Att is null; without MoveNext, the loop
                    // would never end.
                    if (dr == null)
                    {
                        pRecordSet.MoveNext();
                        continue;
                    }
                    FormProgress.SetTipInfo(string.Format("正在计算,当前OID:{0}", pRecordSet.CurrentID));
                    if (iIdxLxdwjbclmj >= 0)
                        dr.set_FldVal(iIdxLxdwjbclmj, 0);
                    if (iIdxXzdwjbclmj >= 0)
                        dr.set_FldVal(iIdxXzdwjbclmj, 0);
                    if (bCalJbmj && iIdxDkJbntkcfdlxs >= 0)
                    {
                        double dmj = -1;
                        object tmp = dr.get_FldVal(iIdxJbntkcfdlmj1);
                        // Same split rule as in the ID overload: a coefficient above 1 is divided
                        // by 100, and deducted = area × coefficient, net = area − deducted.
                        if (tmp != null && double.TryParse(tmp.ToString(), out dmj) && dmj >= 0)
                        {
                            object obDkmc = dr.get_FldVal(iIdxDkJbntkcfdlxs);
                            if (obDkmc != null)
                            {
                                double dD = -1;
                                if (double.TryParse(obDkmc.ToString(), out dD) && dD >= 0)
                                {
                                    if (dD > 1)
                                    {
                                        dD /= 100.0;
                                    }
                                    double dTmp = dmj * dD;
                                    double dTmp1 = dmj - dTmp;
                                    if (iIdxKcfdlmj >= 0)
                                        dr.set_FldVal(iIdxKcfdlmj, dTmp);
                                    if (iIdxJbntkcfdlmj >= 0)
                                        dr.set_FldVal(iIdxJbntkcfdlmj, dTmp1);
                                }
                            }

                        }
                    }
                    // The record is written by CurrentID before MoveNext, because CurrentID
                    // changes once the cursor moves.
                    pSFeatureCls.UpdateAtt(pRecordSet.CurrentID, dr);
                    pRecordSet.MoveNext();
                }
                bool bBool = pSFeatureCls.EndBatch();
                // A failed EndBatch overwrites any earlier message, such as the area recomputation
                // warning.
                if (!bBool)
                {
                    strRslt = string.Format("计算失败:无法更新{0}图层面积", "永久基本农田图斑");
                    DebugTool.yDebugStr(string.Format("计算失败:无法更新{0}图层面积", "永久基本农田图斑"));
                }
                else
                {
                    DebugTool.yDebugStr(string.Format("计算完成"));
                }
                DebugTool.yDebugStr("计算过程结束");
            }
            // The query definition and any record set are released on every path, including a
            // failed selection; the record set is detached before it is disposed.
            pQueryDef.Dispose();
            if (pRecordSet != null)
            {
                pRecordSet.Detach();
                pRecordSet.Dispose();
            }
            return strRslt;
        }
    }
}
