/*
 * Copies attributes onto each polygon of one layer from one of the reference polygons that its
 * label point falls in, choosing among several hits. Two spatial indexes are built first, one over
 * the reference regions and one over the linear-feature lines. The loop then walks the target
 * layer with a dynamic cursor inside a batch update. Hits whose records point at linear-feature
 * lines are resolved by how those lines meet at an endpoint; otherwise ChooseOID picks one. The
 * batch is opened before the loop and ended after it.
 */
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// Returns true on every path, including when the target layer yields no record set. sfcls
        /// is updated in place, sfclsRef supplies the candidate attribute records, sfclsXZDW
        /// supplies the lines whose OIDs those records carry, and overlapAttType is only passed on
        /// to ChooseOID.
        /// </summary>
        public bool EvaAttBetweenLyrs(SFeatureCls sfcls,SFeatureCls sfclsRef,SFeatureCls sfclsXZDW,OverlapAttType overlapAttType)
        {
            //为了加快速度，将存在的面建立空间索引
            DebugTool.yDebugStrTime("拓扑重建前数据创建空间索引");
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath("拓扑重建前数据创建空间索引", m_logPath, true);
            // Built once before the loop so each label lookup queries the index instead of
            // scanning every reference region.
            RegIndex ndxReg=new RegIndex(sfclsRef);
            DebugTool.yDebugStrTime("结束拓扑重建前数据创建空间索引");
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath("结束拓扑重建前数据创建空间索引", m_logPath, true);

            //线状地物数据建立空间索引
            DebugTool.yDebugStrTime("线状地物创建空间索引");
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath("线状地物创建空间索引", m_logPath, true);
            // Used below to find the lines that pass within 0.0001 of a chosen endpoint.
            LinIndex linNdxxz = new LinIndex(sfclsXZDW);
            DebugTool.yDebugStrTime("结束线状地物创建空间索引");
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath("结束线状地物创建空间索引", m_logPath, true);


            QueryDef qd=new QueryDef();
            qd.CursorType= SetCursorType.CursorDynamic;

            // A null set returns before the batch is opened, so no EndBatch is needed on that
            // path.
            RecordSet rcset=sfcls.Select(qd);
            if (null==rcset)
            {
                return true;
            }
            // These locals are reused for every record; label is refilled for each feature before
            // the index lookup.
            long oid = 0;
            Dot label = null;
            GeoPolygon tmppoly = null;
            DebugTool.yDebugStrTime(String.Format("开启批量更新属性,共更新{0}个图元",sfcls.Count));
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath(String.Format("开启批量更新属性,共更新{0}个图元", sfcls.Count), m_logPath, true);
            // Every UpdateAtt in the loop runs inside this batch, which EndBatch ends after the
            // last record.
            sfcls.BeginBatch(BatchType.New);
            int nCount = 0;
            rcset.MoveFirst();
            while (!rcset.IsBOF && !rcset.IsEOF)
            {
                nCount++;
                // Progress is logged for the first feature, the last one and every hundredth, e.g.
                // with 250 features at 1, 100, 200 and 250.
                if (nCount == 1 || nCount == sfcls.Count || nCount%100==0)
                {
                    DebugTool.yDebugStrTime(String.Format("正在对第{0}个图元进行赋值", nCount));
                    if (m_para.bWriteLog) DebugLog.AddLogByFullPath(String.Format("正在对第{0}个图元进行赋值", nCount), m_logPath, true);
                }

                //获取当前指针上的ID
                oid = rcset.CurrentID;
                //获取当前的图元
                IGeometry ipgeo = rcset.Geometry;
                if (ipgeo is GeoPolygon)
                {
                    tmppoly = (GeoPolygon) ipgeo;
                }

                //将图元转化为扁平区数据，方便快速判断相交关系
                Dots3D[] dots = tmppoly.Dots;
                Dots[] flatRegion = null;
                // The flat 2D outline is what IsDotInReg0 tests line endpoints against below.
                BaseGeometryOper.Convert3DTo2D(dots,ref flatRegion);

                //获取中文证地登记面上的一个内点
                BaseGeometryOper.bridadorSFClsGetLabel(sfcls, oid, ref label);

                //获取内点命中的面
                List<long> ndxs = ndxReg.SeekRegs(label);
                // With no hit or a single hit there is nothing to choose between, and the feature
                // keeps its attributes; MoveNext must run before continue or the loop would
                // revisit the same record.
                if (null==ndxs || ndxs.Count<=1)
                {
                    rcset.MoveNext();
                    continue;
                }
                
                // All four maps hold data per label hit: the first three keyed by reference OID,
                // the last by the line OID stored in the reference record.
                Dictionary<long, string> dicOid2Dlbm=new Dictionary<long, string>();
                Dictionary<long, Record> dicOid2Att=new Dictionary<long, Record>();
                Dictionary<long,double> dicOid2Area=new Dictionary<long, double>();
                Dictionary<long,Record> dicOid2XzdwRec=new Dictionary<long, Record>();
                foreach (long ndx in ndxs)
                {
                    Record rc = sfclsRef.GetAtt(ndx);
                    string dlbm = rc.GetFldToStr("地类编码");

                    // A value that does not parse is stored as area 0 rather than dropped, so
                    // ChooseOID still sees every hit that has the field.
                    object pvalue = rc.GetFldToStr("线状地物面积");
                    if (pvalue!=null)
                    {
                        double xzdwArea = 0;
                        try
                        {
                            xzdwArea = Convert.ToDouble(pvalue);
                        }
                        catch (Exception ex)
                        {

                        }
                        dicOid2Area.Add(ndx,xzdwArea);
                    }

                    // This field holds the OID of a line in sfclsXZDW; a value that does not parse
                    // as an integer leaves the hit out of the line map.
                    pvalue = rc.GetFldToStr(FLD_BUFF_XZDWOID);
                    if (pvalue!=null)
                    {
                        try
                        {
                            long xzdworec = Convert.ToInt64(pvalue);
                            // When two hits point at the same line only the first record is kept,
                            // so the map's count is the number of distinct lines, not of hits.
                            if (!dicOid2XzdwRec.ContainsKey(xzdworec))
                            {
                                dicOid2XzdwRec.Add(xzdworec,rc);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    


                    dicOid2Dlbm.Add(ndx, dlbm);
                    dicOid2Att.Add(ndx,rc);
                }

                // selectRc is the record to copy; bJudged marks that the endpoint rule reached a
                // decision, which suppresses the code-count rule even if the lookup then finds no
                // record.
                Record selectRc = null;
                bool bJudged = false;

                //如果叠加相交的面落上了两个线状地物的多边形，则按照优先关系选择
                if (dicOid2XzdwRec.Count>=2)
                {
                    // With at least two distinct lines, this rule looks for the point where they
                    // meet and lets JudgePntOnLine decide which line owns it.
                    Dictionary<long,GeoVarLine> dicLyrOID2LinVar=new Dictionary<long, GeoVarLine>();

                    Dot selectDot = null;
                    foreach (KeyValuePair<long, Record> pair in dicOid2XzdwRec)
                    {
                        IGeometry ipgeoLin = sfclsXZDW.GetGeometry(pair.Key);
                        if (ipgeoLin is GeoVarLine)
                        {
                            GeoVarLine linVal = (GeoVarLine) ipgeoLin;
                            Dots linDots = linVal.Get2Dots();
                            Dot linDot1 = linDots.GetItem(0);
                            Dot linDot2 = linDots.GetItem(linDots.Count-1);
                            // An endpoint inside this feature's outline ends the scan at once.
                            if (BaseGeometryOper.IsDotInReg0(linDot1,flatRegion,0.0001)==1)
                            {
                                selectDot = linDot1;
                                break;
                            }
                            else if(BaseGeometryOper.IsDotInReg0(linDot2,flatRegion,0.0001)==1)
                            {
                                selectDot = linDot2;
                                break;
                            }

                            // Otherwise an endpoint lying within 0.0001 of another candidate line
                            // is taken; the break leaves only this inner loop, so a later line can
                            // still replace selectDot.
                            foreach (KeyValuePair<long, Record> pair1 in dicOid2XzdwRec)
                            {
                                if (pair1.Key == pair.Key)
                                {
                                    continue;
                                }
                                IGeometry ipgeoLin1 = sfclsXZDW.GetGeometry(pair1.Key);
                                if (ipgeoLin1 is GeoVarLine)
                                {
                                    if (BaseGeometryOper.DistancePnt2Lin(linDot1,((GeoVarLine)ipgeoLin1).Get2Dots())<0.0001)
                                    {
                                        selectDot = linDot1;
                                        break;
                                    }

                                    if (BaseGeometryOper.DistancePnt2Lin(linDot2, ((GeoVarLine)ipgeoLin1).Get2Dots()) < 0.0001)
                                    {
                                        selectDot = linDot2;
                                        break;
                                    }
                                }
                            }


                        }
                    }

                    if (selectDot!=null)
                    {
                        // A square of ±0.0001 around the point is the coarse query, e.g. (10, 20)
                        // gives X 9.9999–10.0001 and Y 19.9999–20.0001; the distance test then
                        // keeps only lines that really pass through the point.
                        Rect rect=new Rect();
                        rect.XMin = selectDot.X - 0.0001;
                        rect.XMax = selectDot.X + 0.0001;
                        rect.YMin = selectDot.Y - 0.0001;
                        rect.YMax = selectDot.Y + 0.0001;

                        List<long> lstLineNdx = linNdxxz.RectAskToList(rect);
                        if (lstLineNdx.Count >= 2)
                        {
                            foreach (long lndx in lstLineNdx)
                            {
                                IGeometry ipgeoLyr = sfclsXZDW.GetGeometry(lndx);
                                if (ipgeoLyr is GeoVarLine)
                                {
                                    // Lines from the rectangle query that lie farther than 0.0001
                                    // from the point are dropped.
                                    if (BaseGeometryOper.DistancePnt2Lin(selectDot,((GeoVarLine)ipgeoLyr).Get2Dots())>0.0001)
                                    {
                                        continue;
                                    }
                                    dicLyrOID2LinVar.Add(lndx, (GeoVarLine) ipgeoLyr);
                                }
                            }

                            // At least two lines must actually meet at the point before their
                            // JudgePntOnLine results are compared.
                            if (dicLyrOID2LinVar.Count>=2)
                            {
                                Dictionary<long,int> dic=new Dictionary<long, int>();
                                foreach (KeyValuePair<long, GeoVarLine> pair in dicLyrOID2LinVar)
                                {
                                    // JudgePntOnLine's result per line is all that is compared
                                    // next; only the results 2 and 1 matter.
                                    int nRes = JudgePntOnLine(selectDot, pair.Value);
                                    dic.Add(pair.Key,nRes);
                                }

                                // If several lines return the same result, the last one in the
                                // dictionary's order wins; 0 stands for not found, which relies on
                                // real OIDs being positive.
                                long lngvar2 = 0;
                                long lngvar3 = 0;
                                foreach (KeyValuePair<long, int> pair in dic)
                                {
                                    if (pair.Value==2)
                                    {
                                        lngvar2 = pair.Key;
                                    }
                                    if (pair.Value==1)
                                    {
                                        lngvar3 = pair.Key;
                                    }
                                }

                                // The 1-result line is chosen only when both kinds are present; if
                                // its OID is not among the hit lines, TryGetValue leaves selectRc
                                // null and ChooseOID decides.
                                if (lngvar2>0 && lngvar3>0)
                                {
                                    long bridadorOID = lngvar3;//2,3默认取3
                                    dicOid2XzdwRec.TryGetValue(bridadorOID,out selectRc);
                                    bJudged = true;
                                }

                            }
                        }
                    }
                }

                // This fallback covers exactly two or three line-backed hits when the endpoint
                // rule made no decision.
                if (!bJudged && (dicOid2XzdwRec.Count==2 || dicOid2XzdwRec.Count==3))
                {
                    Dictionary<string,int> dicDlbm2Num=new Dictionary<string, int>();
                    foreach (KeyValuePair<long, Record> pair in dicOid2XzdwRec)
                    {
                        Record xzdw = pair.Value;
                        string rcdlbm = xzdw.GetFldToStr("地类编码");
                        int num = 0;
                        if (dicDlbm2Num.ContainsKey(rcdlbm))
                        {
                            dicDlbm2Num.TryGetValue(rcdlbm, out num);
                            dicDlbm2Num.Remove(rcdlbm);
                        }

                        // Counts hits per code: codes A, A, B give {A: 2, B: 1}; the
                        // remove-then-add replaces the old count.
                        dicDlbm2Num.Add(rcdlbm,++num);
                    }

                    // Exactly two distinct codes are required, so A, A, B or A, B qualify but A, A
                    // and A, B, C do not.
                    if (dicDlbm2Num.Count == 2)
                    {
                        Dictionary<long, GeoVarLine> dicLyrOID2LinVar = new Dictionary<long, GeoVarLine>();
                        Dot selectDot = null;
                        foreach (KeyValuePair<long, Record> pair in dicOid2XzdwRec)
                        {
                            IGeometry ipgeoLin = sfclsXZDW.GetGeometry(pair.Key);
                            if (ipgeoLin is GeoVarLine)
                            {
                                GeoVarLine linVal = (GeoVarLine)ipgeoLin;
                                Dots linDots = linVal.Get2Dots();
                                Dot linDot1 = linDots.GetItem(0);
                                Dot linDot2 = linDots.GetItem(linDots.Count - 1);
                                // Here only an endpoint inside the outline is accepted; the
                                // touching-line test is not used.
                                if (BaseGeometryOper.IsDotInReg0(linDot1, flatRegion, 0.0001) == 1)
                                {
                                    selectDot = linDot1;
                                    break;
                                }
                                else if (BaseGeometryOper.IsDotInReg0(linDot2, flatRegion, 0.0001) == 1)
                                {
                                    selectDot = linDot2;
                                    break;
                                }
                            }
                        }

                        if (selectDot != null)
                        {
                            Rect rect = new Rect();
                            rect.XMin = selectDot.X - 0.0001;
                            rect.XMax = selectDot.X + 0.0001;
                            rect.YMin = selectDot.Y - 0.0001;
                            rect.YMax = selectDot.Y + 0.0001;

                            List<long> lstLineNdx = linNdxxz.RectAskToList(rect);
                            // Fewer than two lines near the point ends this rule without a choice.
                            if (lstLineNdx.Count >= 2)
                            {
                                foreach (long lndx in lstLineNdx)
                                {
                                    IGeometry ipgeoLyr = sfclsXZDW.GetGeometry(lndx);
                                    if (ipgeoLyr is GeoVarLine)
                                    {
                                        if (BaseGeometryOper.DistancePnt2Lin(selectDot, ((GeoVarLine)ipgeoLyr).Get2Dots()) > 0.0001)
                                        {
                                            continue;
                                        }
                                        dicLyrOID2LinVar.Add(lndx, (GeoVarLine)ipgeoLyr);
                                    }
                                }

                                // The rule applies only where exactly three lines meet at the
                                // point.
                                if (dicLyrOID2LinVar.Count==3)
                                {
                                    if (dicOid2XzdwRec.Count == 2)
                                    {
                                        // With two hit lines, the third line meeting there is the
                                        // one not among the hits; its code picks the hit record
                                        // with the same code, and if none matches selectRc stays
                                        // null.
                                        long lngLinNdx = 0;
                                        foreach (KeyValuePair<long, GeoVarLine> pair in dicLyrOID2LinVar)
                                        {
                                            if (!dicOid2XzdwRec.ContainsKey(pair.Key))
                                            {
                                                lngLinNdx = pair.Key;
                                                break;
                                            }
                                        }

                                        if (lngLinNdx != 0)
                                        {
                                            Record recLwXzdwAtt = sfclsXZDW.GetAtt(lngLinNdx);
                                            string strDlbm = recLwXzdwAtt.GetFldToStr("地类编码");
                                        

                                            //找地类编码一样的那个地块
                                            foreach (KeyValuePair<long, Record> pair in dicOid2XzdwRec)
                                            {
                                                Record rc = pair.Value;
                                                string rcdlbm = rc.GetFldToStr("地类编码");
                                                if (rcdlbm == strDlbm)
                                                {
                                                    selectRc = rc;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if(dicOid2XzdwRec.Count==3)
                                    {
                                        // With three hits and two codes, one code occurs twice (A,
                                        // A, B gives A), and the first record with that code is
                                        // taken.
                                        string strDlbm = null;
                                        foreach (KeyValuePair<string, int> pair in dicDlbm2Num)
                                        {
                                            if (pair.Value==2)
                                            {
                                                strDlbm = pair.Key;
                                                break;
                                            }
                                        }

                                        foreach (KeyValuePair<long, Record> pair in dicOid2XzdwRec)
                                        {
                                            Record rc = pair.Value;
                                            string rcdlbm = rc.GetFldToStr("地类编码");
                                            if (rcdlbm == strDlbm)
                                            {
                                                selectRc = rc;
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                    }
                }
                
                //如果没有相关相交的图斑优先选择，则根据优先地类进行选择
                if (null==selectRc)
                {
                    // Reached whenever neither line rule produced a record; ChooseOID ranks the
                    // hits using LST_DLBM_ORDER, the parsed areas and overlapAttType, and the OID
                    // it returns is looked up among the gathered records.
                    long oid2 = ChooseOID(dicOid2Dlbm,dicOid2Area,LST_DLBM_ORDER,overlapAttType);
                    dicOid2Att.TryGetValue(oid2,out selectRc);
                }

                // The chosen reference record is written onto the current feature; if none was
                // found the feature is left unchanged.
                if (null!=selectRc)
                    sfcls.UpdateAtt(oid, selectRc);

                rcset.MoveNext();
            }
            DebugTool.yDebugStrTime("完成批量更新属性");
            if (m_para.bWriteLog) DebugLog.AddLogByFullPath("完成批量更新属性", m_logPath, true);
            // Ends the batch opened before the loop, after every queued attribute update.
            sfcls.EndBatch();
            return true;




        }

       
    }
}
