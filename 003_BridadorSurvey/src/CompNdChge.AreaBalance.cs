using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseGisOper;
using Bridador.BaseSurvey;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Bridador.BaseGisOper.GisFileOper;

namespace Bridador.Survey
{
    public partial class CompNdChge
    {
        #region xzdw中计算DLTB和XZDW的流量变-从DLL移到到本类实现

#if false // 与 CompNdChge.cs 的 DllImport 重复，只编译一份
        /// <summary>
        /// Native counterparts of the managed methods below. Overloads with the same names are
        /// resolved by argument types: IntPtr selects these, SFeatureCls selects the managed ones.
        /// </summary>
        [DllImport("BaseToolDll")]
        private static extern long BridadorBalanceXzdw(IntPtr pSfclsXzdwHis, IntPtr pSfclsXzdwGxgc);

        [DllImport("BaseToolDll")]
        private static extern long BridadorComputeFlowChange(IntPtr pSfclsDltbGxgc, IntPtr pSfclsXzdwGxgc,
            IntPtr pSfclsLxdwGxgc, string strDBPath, string strRelationPath);
#endif

        /// <summary>
        /// 调整线状地物的线长度
        /// 因为互相采用自动工作，线长度经常出现不相等的情况
        /// </summary>
        /// <param name="sfclsXzdwHis"></param>
        /// <param name="sfclsXzdwGxgc"></param>
        private static void BridadorBalanceXzdw(SFeatureCls sfclsXzdwHis, SFeatureCls sfclsXzdwGxgc)
        {
            #region 定义变量

            if (sfclsXzdwHis == null || sfclsXzdwGxgc == null)
            {
                return;
            }
            int nHisLengthOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwHis, "线长度", false);
            if (nHisLengthOid < 0)
            {
                return;
            }
            //线长度从矢量图中计算
            int nLengthOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "mpLength", false);
            int nGcLengthOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "线长度", false);
            int nWidthOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "宽度", false);
            //增加“线面积”
            int nXAreaOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "线状地物面积", false);
            int nLrclsIDOid = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "GIS_FID_Class1", false);
            if (nLengthOid < 0 || nGcLengthOid < 0 || nWidthOid < 0 || nXAreaOid < 0 || nLrclsIDOid < 0)
            {
                return;
            }
            Dictionary<long, double> dicHisLength = new Dictionary<long, double>();
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                  MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pRcdHisSet = sfclsXzdwHis.Select(queryDef);
            // An empty history layer ends the method with nothing written, including the line-area
            // recompute.
            if (pRcdHisSet == null || pRcdHisSet.Count <= 0)
            {
                queryDef.Dispose();
                return;
            }

            Record pRcd = null;
            long lXzdwHisOid = 0;
            string strLength = "";
            double dLength = 0.0;
            pRcdHisSet.MoveFirst();
            while (!pRcdHisSet.IsEOF && !pRcdHisSet.IsBOF)
            {
                dLength = 0.0;
                lXzdwHisOid = pRcdHisSet.CurrentID;
                if (lXzdwHisOid <= 0)
                {
                    pRcdHisSet.MoveNext();
                    continue;
                }
                pRcd = pRcdHisSet.Att;
                if (pRcd == null)
                {
                    pRcdHisSet.MoveNext();
                    continue;
                }

                strLength = pRcd.GetFldToStr(nHisLengthOid);
                double.TryParse(strLength, out dLength);
                // Lengths are rounded to one decimal on both sides so that sums and differences
                // compare at the same 0.1 precision the balancing works in. An unparsable value
                // counts as 0.
                dLength = Math.Round(dLength, 1);
                if (!dicHisLength.ContainsKey(lXzdwHisOid))
                {
                    dicHisLength.Add(lXzdwHisOid, dLength);
                }
                pRcdHisSet.MoveNext();
            }

            pRcdHisSet.Detach();
            pRcdHisSet.Dispose();

            Dictionary<long, double> dicLengthOld = new Dictionary<long, double>();
            Dictionary<long, List<long>> dicLRclsRna = new Dictionary<long, List<long>>();

            RecordSet pRcdGcSet = sfclsXzdwGxgc.Select(queryDef);
            if (pRcdGcSet == null || pRcdGcSet.Count <= 0)
            {
                queryDef.Dispose();
                return;
            }

            Record pGcRcd = null;
            string strGcLength = "";
            long lRClassID = 0;
            pRcdGcSet.MoveFirst();
            while (!pRcdGcSet.IsEOF && !pRcdGcSet.IsBOF)
            {
                dLength = 0.0;
                lXzdwHisOid = pRcdGcSet.CurrentID;
                if (lXzdwHisOid <= 0)
                {
                    pRcdGcSet.MoveNext();
                    continue;
                }
                pGcRcd = pRcdGcSet.Att;
                if (pGcRcd == null)
                {
                    pRcdGcSet.MoveNext();
                    continue;
                }
                strLength = pGcRcd.GetFldToStr(nLengthOid);
                double.TryParse(strLength, out dLength);
                dLength = Math.Round(dLength, 1);
                if (!dicLengthOld.ContainsKey(lXzdwHisOid))
                {
                    dicLengthOld.Add(lXzdwHisOid, dLength);
                }
                strGcLength = pGcRcd.GetFldToStr(nLrclsIDOid);
                // An unparsable or empty GIS_FID_Class1 groups the record under 0. No history OID
                // is 0 because non-positive OIDs are skipped, so these records are never balanced.
                long.TryParse(strGcLength, out lRClassID);
                if (dicLRclsRna.ContainsKey(lRClassID))
                {
                    List<long> lst = dicLRclsRna[lRClassID];
                    lst.Add(lXzdwHisOid);
                    dicLRclsRna[lRClassID] = lst;
                }
                else
                {
                    List<long> lst = new List<long>();
                    lst.Add(lXzdwHisOid);
                    dicLRclsRna.Add(lRClassID, lst);
                }
                pRcdGcSet.MoveNext();
            }
            pRcdGcSet.Detach();
            pRcdGcSet.Dispose();
            double dSumArea = 0;
            double dRndArea = 0;
            double dGapArea = 0;
            Dictionary<long, double> dicTemArea = new Dictionary<long, double>();
            foreach (KeyValuePair<long, double> pair in dicHisLength)
            {
                dicTemArea.Clear();
                dSumArea = 0;
                dRndArea = 0;
                dSumArea = pair.Value;
                // History OIDs are matched against the GIS_FID_Class1 values of the update-layer
                // records. A history record with no children pointing at it is left as it is.
                if (!dicLRclsRna.ContainsKey(pair.Key))
                {
                    continue;
                }
                List<long> lstLXzdwOid = dicLRclsRna[pair.Key];
                if (lstLXzdwOid == null)
                {
                    continue;
                }
                int nCount = lstLXzdwOid.Count;
                if (nCount <= 0)
                {
                    continue;
                }


                for (int i = 0; i < nCount; i++)
                {
                    if (dicLengthOld.ContainsKey(lstLXzdwOid[i]))
                    {
                        dRndArea += dicLengthOld[lstLXzdwOid[i]];
                        //从大到小排
                        dicTemArea.Add(lstLXzdwOid[i], dicLengthOld[lstLXzdwOid[i]]);
                    }
                }
                dSumArea = Math.Round(dSumArea, 1);
                dRndArea = Math.Round(dRndArea, 1);
                double dDValue = dSumArea - dRndArea;
                dDValue = Math.Round(dDValue, 1);
                // A difference under 0.1 cannot be split into 0.1 steps, so the children keep
                // their lengths.
                if (Math.Abs(dDValue) < 0.1)
                {
                    continue;
                }
                double dOldDValue = dDValue;

                Dictionary<long, double> dicNewTemArea = dicTemArea.OrderByDescending(p => p.Value)
                    .ThenBy(p => p.Key)
                    .ToDictionary(p => p.Key, p => p.Value);

                // The difference is spread 0.1 at a time over the children, the longest first and
                // ties by lower OID, going round again until it falls below 0.1. Example: history
                // 100.0 and children 60.0 and 39.7 give a difference of 0.3. The 60.0 child gets
                // 0.1, the 39.7 child gets 0.1, then the 60.0 child gets 0.1 more, ending at 60.2
                // and 39.8.
                while (Math.Abs(dDValue) >= 0.1)
                {
                    foreach (KeyValuePair<long, double> temPair in dicNewTemArea)
                    {
                        if (Math.Abs(dDValue) < 0.1)
                        {
                            break;
                        }
                        // Zero-length children are never adjusted, so no length is created from
                        // nothing and a zero length is never pushed below zero.
                        if (dicLengthOld[temPair.Key] == 0)
                        {
                            continue;
                        }
                        if (dDValue > 0.0)
                        {
                            dicLengthOld[temPair.Key] = Math.Round(dicLengthOld[temPair.Key] + 0.1, 1);
                            dDValue = Math.Round(dDValue - 0.1, 1);
                        }
                        else if (dDValue < 0.0)
                        {
                            dicLengthOld[temPair.Key] = Math.Round(dicLengthOld[temPair.Key] - 0.1, 1);
                            dDValue = Math.Round(dDValue + 0.1, 1);
                        }
                        else
                        {
                        }
                    }
                    //没有处理
                    if (dOldDValue == dDValue)
                    {
                        break;
                    }
                }
            }

            #endregion

            #region 数据更新

            RecordSet pRcdUpdateGcSet = sfclsXzdwGxgc.Select(queryDef);
            if (pRcdUpdateGcSet == null || pRcdUpdateGcSet.Count <= 0)
            {
                queryDef.Dispose();
                return;
            }

            Record pRcdUpdateGc = null;
            string strUpdateWidth = "";
            double dWidth = 0.0;
            //面积计算
            double dArea = 0.0;
            short[] shFldIndex = new short[2] { (short)nGcLengthOid, (short)nXAreaOid };
            // The batch buffer columns follow shFldIndex, so AddRow values must come in the same
            // order: length first, then area.
            UpdateBuffer updateBuffer = sfclsXzdwGxgc.BatUpdateAtt(shFldIndex);
            pRcdUpdateGcSet.MoveFirst();
            while (!pRcdUpdateGcSet.IsEOF && !pRcdUpdateGcSet.IsBOF)
            {
                dWidth = 0.0;
                lXzdwHisOid = pRcdUpdateGcSet.CurrentID;
                if (lXzdwHisOid <= 0)
                {
                    pRcdUpdateGcSet.MoveNext();
                    continue;
                }
                pRcdUpdateGc = pRcdUpdateGcSet.Att;
                if (pRcdUpdateGc == null)
                {
                    pRcdUpdateGcSet.MoveNext();
                    continue;
                }

                strUpdateWidth = pRcdUpdateGc.GetFldToStr(nWidthOid);
                double.TryParse(strUpdateWidth, out dWidth);
                dWidth = Math.Round(dWidth, 1);

                // Area is the rounded width times the balanced length, kept to two decimals.
                // Example: width 2.5 and length 40.3 give 100.75. Every record with a positive OID
                // is written, even when its length did not change.
                dArea = Math.Round(dWidth * dicLengthOld[lXzdwHisOid], 2);
                updateBuffer.AddRow(lXzdwHisOid, dicLengthOld[lXzdwHisOid], dArea);
                pRcdUpdateGcSet.MoveNext();
            }
            updateBuffer.FlushBuff();
            queryDef.Dispose();
            pRcdUpdateGcSet.Detach();
            pRcdUpdateGcSet.Dispose();
            updateBuffer.Dispose();
            #endregion
        }

        /// <summary>
        /// Recomputes every parcel's line-feature, scattered-feature, deduction and parcel
        /// land-class areas from the current line and scattered layers, then writes them back in
        /// windows. Null line or scattered layers contribute zero area.
        /// </summary>
        private static void BridadorRecalDltbGxgc(SFeatureCls sfclsDltbGxgc, SFeatureCls sfclsXzdwGxgc, SFeatureCls sfclsLxdwGxgc)
        {
            if (sfclsDltbGxgc == null)
            {
                return;
            }

            #region

            //从线状地物中收集面积

            long lXzdwOID = 0;
            Dictionary<long, List<long>> docLdltb = new Dictionary<long, List<long>>();
            Dictionary<long, EDXwAtt> dicXwAtt = new Dictionary<long, EDXwAtt>();
            if (sfclsXzdwGxgc != null)
            {
                int nLOidNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LOID", false);
                int nLAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LAREA", false);
                int nROidNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "ROID", false);
                int nRAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RAREA", false);

                Record pRcdXzdw = null;
                long lLOid = 0;
                double dLArea = 0.0;
                long lROid = 0;
                double dRArea = 0.0;
                MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();
                pQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                       MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
                RecordSet pRcdSet = sfclsXzdwGxgc.Select(pQueryDef);
                if (pRcdSet != null)
                {
                    // The loop ends when MoveFirst or MoveNext fails or the cursor is at BOF, or
                    // breaks when the move result equals IsEOF. This is the cursor pattern
                    // used throughout this file.
                    for (bool bMove = pRcdSet.MoveFirst(); bMove && !pRcdSet.IsBOF; bMove = pRcdSet.MoveNext())
                    {
                        if (bMove == pRcdSet.IsEOF)
                        {
                            break;
                        }
                        lXzdwOID = pRcdSet.CurrentID;
                        EDXwAtt pXwAtt = new EDXwAtt();
                        pRcdXzdw = pRcdSet.Att;
                        long.TryParse(pRcdXzdw.GetFldToStr(nLOidNo), out lLOid);
                        double.TryParse(pRcdXzdw.GetFldToStr(nLAreaNo), out dLArea);
                        long.TryParse(pRcdXzdw.GetFldToStr(nROidNo), out lROid);
                        double.TryParse(pRcdXzdw.GetFldToStr(nRAreaNo), out dRArea);
                        pXwAtt.lLOid = lLOid;
                        pXwAtt.dLArea = dLArea;
                        pXwAtt.lROid = lROid;
                        pXwAtt.dRArea = dRArea;
                        // Add throws on a repeated OID. This relies on each cursor record having
                        // its own CurrentID.
                        dicXwAtt.Add(lXzdwOID, pXwAtt);
                        // A line feature is indexed under both its left and right parcel. A LOID
                        // or ROID of 0 or less means no parcel on that side.
                        if (lLOid > 0)
                        {
                            if (docLdltb.ContainsKey(lLOid))
                            {
                                List<long> lstLOid = docLdltb[lLOid];
                                if (lstLOid != null)
                                {
                                    if (!lstLOid.Contains(lXzdwOID))
                                    {
                                        lstLOid.Add(lXzdwOID);
                                        docLdltb[lLOid] = lstLOid;
                                    }
                                }
                            }
                            else
                            {
                                List<long> lstLOid = new List<long>();
                                lstLOid.Add(lXzdwOID);
                                docLdltb.Add(lLOid, lstLOid);
                            }
                        }
                        if (lROid > 0)
                        {
                            if (docLdltb.ContainsKey(lROid))
                            {
                                List<long> lstROid = docLdltb[lROid];
                                if (lstROid != null)
                                {
                                    if (!lstROid.Contains(lXzdwOID))
                                    {
                                        lstROid.Add(lXzdwOID);
                                        docLdltb[lROid] = lstROid;
                                    }
                                }
                            }
                            else
                            {
                                List<long> lstROid = new List<long>();
                                lstROid.Add(lXzdwOID);
                                docLdltb.Add(lROid, lstROid);
                            }
                        }
                    }
                    pRcdSet.Detach();
                    pRcdSet.Dispose();
                }
                pQueryDef.Dispose();
            }
            //从零星地物图层收集面积
            Dictionary<long, List<long>> dicLxdwLtdb = new Dictionary<long, List<long>>();
            Dictionary<long, double> dicLxdwAtt = new Dictionary<long, double>();
            if (sfclsLxdwGxgc != null)
            {
                MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();
                pQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                       MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
                RecordSet pRcdSet = sfclsLxdwGxgc.Select(pQueryDef);
                if (pRcdSet != null)
                {
                    int nAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "零星地物面积", false);
                    int nIDNo = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "GIS_FID_Class2", false);
                    Record pPkRcd = null;
                    long lRclassID = 0;
                    double lArea = 0.0;
                    for (bool bMove = pRcdSet.MoveFirst(); bMove && !pRcdSet.IsBOF; bMove = pRcdSet.MoveNext())
                    {
                        if (bMove == pRcdSet.IsEOF)
                        {
                            break;
                        }
                        lXzdwOID = pRcdSet.CurrentID;
                        pPkRcd = pRcdSet.Att;

                        long.TryParse(pPkRcd.GetFldToStr(nIDNo), out lRclassID);
                        double.TryParse(pPkRcd.GetFldToStr(nAreaNo), out lArea);
                        dicLxdwAtt.Add(lXzdwOID, lArea);
                        if (lRclassID > 0)
                        {
                            if (dicLxdwLtdb.ContainsKey(lRclassID))
                            {
                                List<long> lstLtdb = dicLxdwLtdb[lRclassID];
                                if (lstLtdb != null)
                                {
                                    if (!lstLtdb.Contains(lXzdwOID))
                                    {
                                        lstLtdb.Add(lXzdwOID);
                                        dicLxdwLtdb[lRclassID] = lstLtdb;
                                    }
                                }
                            }
                            else
                            {
                                List<long> lstLrcd = new List<long>();
                                lstLrcd.Add(lXzdwOID);
                                dicLxdwLtdb.Add(lRclassID, lstLrcd);
                            }
                        }
                    }
                    pRcdSet.Detach();
                    pRcdSet.Dispose();
                }
                pQueryDef.Dispose();
            }
            //从DLTB图层取得字段值并且计算出地类面积和图斑地类面积
            MapGIS.GeoDataBase.QueryDef qDef = new MapGIS.GeoDataBase.QueryDef();
            qDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                              MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pDltbSet = sfclsDltbGxgc.Select(qDef);
            Dictionary<long, EDDltbAtt> dicDltbAtt = new Dictionary<long, EDDltbAtt>();
            if (pDltbSet != null)
            {
                int nTbmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑面积", false);
                int nXwmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "线状地物面积", false);
                int nLwmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "零星地物面积", false);
                int nKcxs = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类系数", false);
                int nKcmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类面积", false);
                int nTbdlmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑地类面积", false);

                int nTbmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑面积0", false);
                int nKcxs0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类系数0", false);
                int nKcmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类面积0", false);
                int nTbdlmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑地类面积0", false);

                double dTbmj = 0.0;
                double dXwmj = 0.0;
                double dLwmj = 0.0;
                double dKcxs = 0.0;
                double dKcmj = 0.0;
                double dTbdlmj = 0.0;
                double dTbmj0 = 0.0;
                double dKcxs0 = 0.0;
                double dKcmj0 = 0.0;
                double dTbdlmj0 = 0.0;
                Record pRcdDltb = null;
                for (bool bMove = pDltbSet.MoveFirst(); bMove && !pDltbSet.IsBOF; bMove = pDltbSet.MoveNext())
                {
                    if (bMove == pDltbSet.IsEOF)
                    {
                        break;
                    }
                    dTbmj = 0;
                    dXwmj = 0;
                    dLwmj = 0;
                    dKcxs = 0;
                    dKcmj = 0;
                    dTbdlmj = 0;
                    dTbmj0 = 0;
                    dKcxs0 = 0;
                    dKcmj0 = 0;
                    dTbdlmj0 = 0;
                    lXzdwOID = pDltbSet.CurrentID;  //这个值得DLTB图层的OID
                    pRcdDltb = pDltbSet.Att;
                    double.TryParse(pRcdDltb.GetFldToStr(nTbmj), out dTbmj);
                    double.TryParse(pRcdDltb.GetFldToStr(nKcxs), out dKcxs);

                    double.TryParse(pRcdDltb.GetFldToStr(nTbmj0), out dTbmj0);
                    double.TryParse(pRcdDltb.GetFldToStr(nKcxs0), out dKcxs0);

                    if (docLdltb.ContainsKey(lXzdwOID))
                    {
                        List<long> lstXwOid = docLdltb[lXzdwOID];
                        if (lstXwOid != null)
                        {
                            for (int i = 0; i < lstXwOid.Count; i++)
                            {
                                if (dicXwAtt.ContainsKey(lstXwOid[i]))
                                {
                                    // Both sides are checked separately. A line with the same
                                    // parcel on its left and right adds both LAREA and RAREA to
                                    // that parcel.
                                    if (dicXwAtt[lstXwOid[i]].lLOid == lXzdwOID)
                                    {
                                        dXwmj += dicXwAtt[lstXwOid[i]].dLArea;
                                    }
                                    if (dicXwAtt[lstXwOid[i]].lROid == lXzdwOID)
                                    {
                                        dXwmj += dicXwAtt[lstXwOid[i]].dRArea;
                                    }
                                }
                            }
                        }
                    }

                    if (dicLxdwLtdb.ContainsKey(lXzdwOID))
                    {
                        List<long> lstLXOid = dicLxdwLtdb[lXzdwOID];
                        if (lstLXOid != null)
                        {
                            for (int i = 0; i < lstLXOid.Count; i++)
                            {
                                if (dicLxdwAtt.ContainsKey(lstLXOid[i]))
                                {
                                    dLwmj += dicLxdwAtt[lstLXOid[i]];
                                }
                            }
                        }
                    }
                    // A coefficient of 1 or more is taken as a percentage and divided by 100. A
                    // smaller one is used as a fraction. Example: a net area of 1000 with
                    // coefficient 5 gives 50, and with 0.05 it also gives 50.
                    if (dKcxs >= 1.0)
                    {
                        dKcmj = ((dTbmj - dXwmj - dLwmj) * dKcxs) / 100;
                    }
                    else
                    {
                        dKcmj = ((dTbmj - dXwmj - dLwmj) * dKcxs);
                    }
                    dKcmj = BaseMathOper.KeepPoint(dKcmj, 2);
                    // The parcel land-class area is the parcel area minus line, scattered and
                    // deduction areas. It is not rounded here, and only the deduction is cut to
                    // two places by KeepPoint.
                    dTbdlmj = dTbmj - dXwmj - dLwmj - dKcmj;
                    if (dKcxs0 >= 1.0)
                    {
                        // The 0-suffixed values ignore line and scattered areas and deduct only
                        // from the base parcel area.
                        dKcmj0 = ((dTbmj0 - 0.0 - 0.0) * dKcxs0) / 100;
                    }
                    else
                    {
                        dKcmj0 = ((dTbmj0 - 0.0 - 0.0) * dKcxs0);
                    }
                    dKcmj0 = BaseMathOper.KeepPoint(dKcmj0, 2);
                    dTbdlmj0 = dTbmj0 - 0.0 - 0.0 - dKcmj0;
                    EDDltbAtt pDltbAtt = new EDDltbAtt();
                    pDltbAtt.dTbmj = dTbmj;
                    pDltbAtt.dXwmj = dXwmj;
                    pDltbAtt.dLwmj = dLwmj;
                    pDltbAtt.dKcmj = dKcmj;
                    pDltbAtt.dTbdlmj = dTbdlmj;
                    pDltbAtt.dTbmj0 = dTbmj0;
                    pDltbAtt.dKcmj0 = dKcmj0;
                    pDltbAtt.dTbdlmj0 = dTbdlmj0;
                    dicDltbAtt.Add(lXzdwOID, pDltbAtt);
                }
                pDltbSet.Detach();
                pDltbSet.Dispose();
            }
            qDef.Dispose();
            //清空收集的信息
            docLdltb.Clear();
            docLdltb = null;
            dicXwAtt.Clear();
            dicXwAtt = null;
            dicLxdwLtdb.Clear();
            dicLxdwLtdb = null;
            dicLxdwAtt.Clear();
            dicLxdwAtt = null;

            //图斑更新过大，分段更新
            int nTotalCount = sfclsDltbGxgc.Count;
            // Records are updated in fixed windows of 300000 by position in the cursor order, so
            // one batch buffer never holds the whole layer. Example: 650000 records give two full
            // windows, 1 to 300000 and 300001 to 600000, then a remainder window of 600001 to
            // 650000.
            int nStep = 300000;
            int nCount = nTotalCount / nStep;
            int nRemain = nTotalCount % nStep;
            for (int i = 1; i <= nCount; i++)
            {
                UpdateDltbGxgc(sfclsDltbGxgc, dicDltbAtt, (i - 1) * nStep + 1, i * nStep);
            }
            if (nRemain > 0)
            {
                UpdateDltbGxgc(sfclsDltbGxgc, dicDltbAtt, nCount * nStep + 1, nTotalCount);
            }

            #endregion
        }

        /// <summary>
        /// 更新线状地物属性中的左右对象为唯一值
        /// </summary>
        /// <param name="sfclsXzdwGxgc"></param>
        /// <param name="dicXwAtt"></param>
        private static void UpdateXzdwGxgc(SFeatureCls sfclsXzdwGxgc, Dictionary<long, EDXwAtt> dicXwAtt)
        {
            if (sfclsXzdwGxgc == null || dicXwAtt == null)
            {
                return;
            }
            int nLOidNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LOID", false);
            int nLAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LAREA", false);
            int nROidNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "ROID", false);
            int nRAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RAREA", false);
            if (nLOidNo < 0 || nLAreaNo < 0 || nROidNo < 0 || nRAreaNo < 0)
            {
                return;
            }

            MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();
            pQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                   MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pRcdSet = sfclsXzdwGxgc.Select(pQueryDef);
            if (pRcdSet == null)
            {
                pQueryDef.Dispose();
                return;
            }
            //更新字段值
            short[] updateFldNames = new short[] { (short)nLOidNo, (short)nLAreaNo, (short)nROidNo, (short)nRAreaNo };
            long lOID = 0;
            UpdateBuffer updateBuffer = sfclsXzdwGxgc.BatUpdateAtt(updateFldNames);
            pRcdSet.MoveFirst();
            while (!pRcdSet.IsEOF && !pRcdSet.IsBOF)
            {
                lOID = pRcdSet.CurrentID;
                // Only records present in dicXwAtt are written. The values must come in the same
                // order as updateFldNames: LOID, LAREA, ROID, RAREA.
                if (!dicXwAtt.ContainsKey(lOID))
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                updateBuffer.AddRow(lOID, dicXwAtt[lOID].lLOid, dicXwAtt[lOID].dLArea, dicXwAtt[lOID].lROid,
                    dicXwAtt[lOID].dRArea);
                pRcdSet.MoveNext();
            }
            updateBuffer.FlushBuff();
            pQueryDef.Dispose();
            pRcdSet.Detach();
            pRcdSet.Dispose();
            updateBuffer.Dispose();
        }


        /// <summary>
        /// 更新零星地物面积
        /// </summary>
        /// <param name="sfclsLxdwGxgc"></param>
        /// <param name="dicArea"></param>
        private static void UpdateLxdwGxgc(SFeatureCls sfclsLxdwGxgc, Dictionary<long, double> dicArea)
        {
            if (sfclsLxdwGxgc == null || dicArea == null)
            {
                return;
            }
            int nAreaNo = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "零星地物面积", false);
            if (nAreaNo < 0)
            {
                return;
            }

            MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();
            pQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                   MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pRcdSet = sfclsLxdwGxgc.Select(pQueryDef);
            if (pRcdSet == null)
            {
                pQueryDef.Dispose();
                return;
            }

            //更新字段值
            short[] updateFldNames = new short[] { (short)nAreaNo };
            long lOID = 0;
            UpdateBuffer updateBuffer = sfclsLxdwGxgc.BatUpdateAtt(updateFldNames);
            pRcdSet.MoveFirst();
            while (!pRcdSet.IsEOF && !pRcdSet.IsBOF)
            {
                lOID = pRcdSet.CurrentID;
                // Records with no entry in dicArea keep their stored scattered-feature area.
                if (!dicArea.ContainsKey(lOID))
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                updateBuffer.AddRow(lOID, dicArea[lOID]);
                pRcdSet.MoveNext();
            }
            updateBuffer.FlushBuff();
            pQueryDef.Dispose();
            pRcdSet.Detach();
            pRcdSet.Dispose();
            updateBuffer.Dispose();
        }

        /// <summary>
        /// 更新地类图层
        /// </summary>
        /// <param name="sfclsDltbGxgc"></param>
        /// <param name="dicDltbAtt"></param>
        /// <param name="nStat"></param>
        /// <param name="nEnd"></param>
        private static void UpdateDltbGxgc(SFeatureCls sfclsDltbGxgc, Dictionary<long, EDDltbAtt> dicDltbAtt, int nStat, int nEnd)
        {
            if (sfclsDltbGxgc == null || dicDltbAtt == null)
            {
                return;
            }
            int nTbmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑面积", false);
            int nXwmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "线状地物面积", false);
            int nLwmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "零星地物面积", false);
            int nKcmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类面积", false);
            int nTbdlmj = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑地类面积", false);

            int nTbmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑面积0", false);
            int nKcmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "扣除地类面积0", false);
            int nTbdlmj0 = BaseFldOper.bridadorGetFieldNo(sfclsDltbGxgc, "图斑地类面积0", false);
            // All eight fields must exist, because the buffer writes them as one row in this fixed
            // order.
            if (nTbmj < 0 || nXwmj < 0 || nLwmj < 0 || nKcmj < 0 || nTbdlmj < 0 || nTbmj0 < 0 || nKcmj0 < 0 || nTbdlmj0 < 0)
            {
                return;
            }

            MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();
            pQueryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                   MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pRcdSet = sfclsDltbGxgc.Select(pQueryDef);
            if (pRcdSet == null)
            {
                pQueryDef.Dispose();
                return;
            }
            //更新字段值
            short[] updateFldNames = new short[] { (short)nTbmj, (short)nXwmj, (short)nLwmj, (short)nKcmj, (short)nTbdlmj,
            (short)nTbmj0, (short)nKcmj0, (short)nTbdlmj0};
            long lOID = 0;
            UpdateBuffer updateBuffer = sfclsDltbGxgc.BatUpdateAtt(updateFldNames);
            int nCount = 0;
            //按块处理
            pRcdSet.MoveFirst();
            while (!pRcdSet.IsEOF && !pRcdSet.IsBOF)
            {
                nCount++;
                // nStat and nEnd are 1-based positions in the cursor order, not OIDs. Records
                // outside the window are still walked, so every call scans the whole layer and
                // only buffers its own slice.
                if (nCount < nStat || nCount > nEnd)
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                lOID = pRcdSet.CurrentID;
                if (!dicDltbAtt.ContainsKey(lOID))
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                updateBuffer.AddRow(lOID, dicDltbAtt[lOID].dTbmj, dicDltbAtt[lOID].dXwmj, dicDltbAtt[lOID].dLwmj,
                    dicDltbAtt[lOID].dKcmj, dicDltbAtt[lOID].dTbdlmj,
                    dicDltbAtt[lOID].dTbmj0, dicDltbAtt[lOID].dKcmj0, dicDltbAtt[lOID].dTbdlmj0);
                pRcdSet.MoveNext();
            }
            updateBuffer.FlushBuff();
            pQueryDef.Dispose();
            pRcdSet.Detach();
            pRcdSet.Dispose();
            updateBuffer.Dispose();
        }

        /// <summary>
        /// The flow records are appended in this order: parcels, then line features, then scattered
        /// features.
        /// </summary>
        private static void BridadorComputeFlowChange(SFeatureCls sfclsDltbGxgc, ObjectCls objNdchgeCls,
            SFeatureCls sfclsXzdwGxgc, SFeatureCls sfclsLxdwGxgc, Dictionary<string, string> dicDlbm)
        {
            BridadorComputeDltbFlow(sfclsDltbGxgc, objNdchgeCls, dicDlbm);
            BridadorComputeXzdwFlow(sfclsXzdwGxgc, objNdchgeCls, dicDlbm);
            BridadorComputeLxdwFlow(sfclsLxdwGxgc, objNdchgeCls, dicDlbm);
        }

        #region 计算DLTB的流量变

        private static void BridadorComputeDltbFlow(SFeatureCls sfclsDltbGxgc, ObjectCls objNdchgeCls,
            Dictionary<string, string> dicDlbm)
        {
            if (sfclsDltbGxgc == null || objNdchgeCls == null || dicDlbm == null)
            {
                return;
            }
            DltbGxgcFldNo dltbGxgcFldNo = GetDltbGcFldNo(sfclsDltbGxgc.Fields);
            Fields nrkFlds = objNdchgeCls.Fields;
            NdChgeFldNo nrkFldNo = GetNDCHGEFldNo(nrkFlds);
            Record pOClsRcd = new Record();
            pOClsRcd.Fields = nrkFlds;
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeDynamic |
                                  MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            RecordSet pRcdSet = sfclsDltbGxgc.Select(queryDef);
            if (pRcdSet == null)
            {
                pOClsRcd.Dispose();
                queryDef.Dispose();
                return;
            }

            long lOID = 0;
            int nGDNum = 0;
            Record pPkRcd = null;
            DltbGxgcFldValue pDltbGcFldValue = null;
            // All records are appended in a single append batch. EndBatch is reached only when the
            // loop ends without an exception.
            objNdchgeCls.BeginBatch(BatchType.BatchTypeAppend);

            for (bool bMove = pRcdSet.MoveFirst(); bMove && !pRcdSet.IsBOF; bMove = pRcdSet.MoveNext())
            {
                if (bMove == pRcdSet.IsEOF)
                {
                    break;
                }
                lOID = pRcdSet.CurrentID;
                pPkRcd = pRcdSet.Att;
                if (pRcdSet == null)
                {
                    continue;
                }
                //依据图斑类型获取应该记录的流量变数据
                pDltbGcFldValue = GetDltbGcFldValueForCHGRCD(pPkRcd, dltbGxgcFldNo);
                NdChgeFldValue[] pNdChgeFldValue = AddCHGRCDForDltb(pDltbGcFldValue, dicDlbm);
                // A null result means this parcel produces no flow records.
                if (pNdChgeFldValue == null)
                {
                    continue;
                }
                nGDNum = pNdChgeFldValue.Length;
                for (int i = 0; i < nGDNum; ++i)
                {
                    // pOClsRcd is one shared record that is refilled for each entry. It is
                    // appended only when the fill succeeds.
                    if (AppendOClsRcdFromMem(pNdChgeFldValue[i], nrkFldNo, ref pOClsRcd))
                    {
                        objNdchgeCls.Append(null, pOClsRcd);
                    }
                }
            }
            objNdchgeCls.EndBatch();
            queryDef.Dispose();
            pOClsRcd.Dispose();
            pRcdSet.Detach();
            pRcdSet.Dispose();
        }

        #endregion
        #endregion
    }
}
