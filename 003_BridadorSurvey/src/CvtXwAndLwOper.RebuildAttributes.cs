/*
 * Assigns land attributes to rebuilt topology polygons by looking up the line features each
 * polygon was built from, and can delete records that match an expression. EvaAttBetweenLyrs3
 * caches the reference layer's attributes by OID, then walks every polygon in sfcls inside an
 * overwrite batch and reads its source OIDs from the pre-rebuild OID field. A single source copies
 * its attributes directly. Several sources go through a crossing-point rule on sfclsXZDW
 * geometries and the indexXZDW spatial index, then a class-code majority rule, and finally
 * ChooseOID under overlapAttType. When m_para.bOutputOverlapReg is set, polygons whose sources
 * disagree on class code are also copied to a "_重叠" class. JudgePntOnLine and the ChooseOID
 * helpers only serve that selection.
 */
using System;
using Bridador.BaseClrCls;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.DataCheck;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using System.Collections.Generic;
using MapGIS.GeoObjects.Geometry;
using Bridador.GeoSqlite3;
using System.Linq;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 线状地物/现状线状地物转拓扑图斑（线状地物数据，现状线状地物数据）
    /// </summary>
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// Fills each rebuilt polygon in sfcls from the source line features listed in its
        /// pre-rebuild OID field. One source gives its attributes directly; several are resolved by
        /// the crossing point, then by overlapAttType. Always returns true, even when the select
        /// yields nothing.
        /// </summary>
        public bool EvaAttBetweenLyrs3(SFeatureCls sfcls, SFeatureCls sfclsRef, SFeatureCls sfclsXZDW, OverlapAttType overlapAttType, LinIndex indexXZDW = null)
        {
            // Each stage is marked twice: once on the debug timer, and once in the log file at
            // m_logPath, but only when m_para.bWriteLog is on.
            DebugTool.yDebugStrTime("EvaAttBetweenLyrs3");
            //创建线状地物空间索引
            DebugTool.yDebugStrTime("线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("线状地物创建空间索引", m_logPath, true);
            }
            // A caller that already holds an index over sfclsXZDW can pass it in, which skips the
            // rebuild. Its OIDs must then be sfclsXZDW OIDs, because every hit is read back with
            // sfclsXZDW.GetGeometry.
            if (indexXZDW == null)
            {
                indexXZDW = new LinIndex(sfclsXZDW);
            }
            DebugTool.yDebugStrTime("结束线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("结束线状地物创建空间索引", m_logPath, true);
            }

            //缓存属性
            DebugTool.yDebugStrTime("缓存参考图层属性");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("缓存参考图层属性", m_logPath, true);
            }
            // Field positions are resolved once, before the loop, so that each polygon is written
            // by index rather than looked up by name again.
            int fldidxDLBM = BaseFldOper.bridadorGetFieldNo(sfcls, "地类编码", false);
            int fldidxDLMC = BaseFldOper.bridadorGetFieldNo(sfcls, "地类名称", false);
            int fldidxZLDWDM = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
            int fldidxZLDWMC = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位名称", false);
            int fldidxQSDWDM = BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位代码", false);
            int fldidxQSDWMC = BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位名称", false);
            int fldidxTBBH = BaseFldOper.bridadorGetFieldNo(sfcls, "图斑编号", false);
            int fldidxTBMJ = BaseFldOper.bridadorGetFieldNo(sfcls, "线状地物面积", false);
            int fldidxQSXZ = BaseFldOper.bridadorGetFieldNo(sfcls, "权属性质", false);
            int fldidxTBKD = BaseFldOper.bridadorGetFieldNo(sfcls, "线状地物宽度", false);
            int fldidxBufferXZDWOid = BaseFldOper.bridadorGetFieldNo(sfcls, FLD_BUFF_XZDWOID, false);
            int fldidxOIDBefore = BaseFldOper.bridadorGetFieldNo(sfcls, FLD_OID_BEFORE_REBUILD, false);

            // Keys are reference-layer OIDs. The OIDs parsed from each polygon's pre-rebuild field
            // are looked up here, so they must come from the same numbering as sfclsRef.
            Dictionary<long, RefAtt> dicGeo = RefAttToDic(sfclsRef);

            DebugTool.yDebugStrTime("结束缓存参考图层属性");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("结束缓存参考图层属性", m_logPath, true);
            }
            //开始为拓扑图斑赋属性
            QueryDef queryDef = new QueryDef();

            // A full cursor over every record. The progress messages compare their counter with
            // sfcls.Count to spot the last record.
            queryDef.CursorType = SetCursorType.SetCursorAll;
            RecordSet rs = sfcls.Select(queryDef);
            // With no record set nothing is updated, and the call still reports success.
            if (rs == null)
            {
                return true;
            }

            // oid is the ID of the current record. It is the target of UpdateAtt at the end of
            // each iteration.
            long oid = 0;
            GeoPolygon poly = null;

            DebugTool.yDebugStrTime(string.Format("开启批量更新属性,共更新{0}个图元", sfcls.Count));
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath(string.Format("开启批量更新属性,共更新{0}个图元", sfcls.Count), m_logPath, true);
            }
            // Overwrite batch. It is closed and reopened every 10000 records to flush pending
            // updates, and closed once after the loop.
            sfcls.BeginBatch(BatchType.OverWrite);
            int num = 0;
            // One record is reused for every update. All nine fields are set each time, so no
            // value carries over from the previous polygon.
            Record attUpdate = new Record();
            // Sharing sfcls's field layout lets the fldidx values found above address the same
            // columns in this record.
            attUpdate.Fields = sfcls.Fields;
            Record attNew = null;

            SFeatureCls sfclsOut = null;
            if (m_para.bOutputOverlapReg)
            {
                // The overlap output class is named after the input with "_重叠" appended. A failed
                // creation is only logged.
                if (BaseClsOper.bridadorNewCls(sfcls.URL + "_重叠", sfcls, ref sfclsOut, true) <= 0)
                {
                    DebugTool.yDebugStr(string.Format("新建简单要素类失败:{0}", sfcls.URL + "_重叠"));
                    sfclsOut = null;
                }
                // Holds the comma-separated class codes covered by the chosen one.
                if (sfclsOut != null)
                {
                    BaseFldOper.bridadorAppendFld(sfclsOut, "被覆盖地类", FieldType.String, 2, 255);
                }
            }

            rs.MoveFirst();
            // The loop ends at either end of the cursor. It visits each polygon once, in the
            // record set's order.
            for (; !rs.IsBOF && !rs.IsEOF; rs.MoveNext())
            {
                num++;
                // Progress is reported for the first record, the last record and every 1000th
                // record. For example, with 2500 records that is records 1, 1000, 2000 and 2500.
                if ((num == 1 || num == sfcls.Count) || (num % 1000 == 0))
                {
                    DebugTool.yDebugStrTime(string.Format("正在对第{0}个图元进行赋值", num));
                    if (m_para.bWriteLog)
                    {
                        Bridador.BaseOper.DebugLog.AddLogByFullPath(string.Format("正在对第{0}个图元进行赋值", num), m_logPath, true);
                    }
                }
                // num is incremented before any skip, so skipped records also count toward the
                // 10000 flush interval.
                if (num % 10000 == 0)
                {
                    sfcls.EndBatch();
                    sfcls.BeginBatch(BatchType.OverWrite);
                }
                oid = rs.CurrentID;
                attNew = rs.Att;
                // This field holds comma-separated source OIDs, e.g. "12,abc,40" gives [12, 40].
                // Tokens that fail to parse are dropped silently. Records with an empty value keep
                // their attributes.
                string strXXOID = attNew.GetFldToStr(fldidxOIDBefore);
                if (string.IsNullOrEmpty(strXXOID))
                {
                    continue;
                }

                List<long> lstXZDWOID = new List<long>();

                // Convert.ToInt64 accepts surrounding whitespace, so "12, 40" still yields 12 and
                // 40. An empty token, such as the one after a trailing comma, throws and is
                // dropped.
                string[] vals = strXXOID.Split(',');
                for (int rowIdx = 0; rowIdx < vals.Length; rowIdx++)
                {
                    try
                    {
                        long iOID = Convert.ToInt64(vals[rowIdx]);
                        lstXZDWOID.Add(iOID);
                    }
                    catch
                    {

                    }
                }
                // The polygon rings are flattened to 2D so that the endpoint-in-polygon tests
                // below can run against them.
                IGeometry pGeo = rs.Geometry;
                if (pGeo is GeoPolygon)
                {
                    poly = (GeoPolygon)pGeo;
                }
                Dots3D[] dots3D = poly.Dots;
                Dots[] dotsPolyReg = null;

                BaseGeometryOper.Convert3DTo2D(dots3D, ref dotsPolyReg);
                if (lstXZDWOID == null)
                {
                    continue;
                }

                #region 第一步:取权属单位

                // att starts out empty. A null DLBM later on means no rule picked a source, and
                // the order-based choice is then used.
                RefAtt att = new RefAtt();
                Dictionary<long, string> dicDLBM = new Dictionary<long, string>();
                Dictionary<long, RefAtt> dicGeoID = new Dictionary<long, RefAtt>();
                Dictionary<long, double> dicKD = new Dictionary<long, double>();
                Dictionary<long, RefAtt> dicXZDW = new Dictionary<long, RefAtt>();

                // With one source, dicDLBM, dicKD and dicGeoID stay empty. If this lookup gives no
                // class code, the later ChooseOID call finds nothing either, and the polygon is
                // skipped.
                if (lstXZDWOID.Count == 1)
                {
                    dicGeo.TryGetValue(lstXZDWOID[0], out att);
                }
                else
                {
                    // For several sources, four maps are built. Class code, width and attributes
                    // are keyed by source OID, and dicXZDW is keyed by the line each source came
                    // from.
                    foreach (long rowIdx in lstXZDWOID)
                    {
                        RefAtt retAtt = new RefAtt();
                        dicGeo.TryGetValue(rowIdx, out retAtt);
                        string dlbm = retAtt.DLBM;
                        double dKD = retAtt.KD;

                        // Adding to these dictionaries throws on a repeated OID, so the OID list
                        // of one polygon must hold distinct values.
                        dicKD.Add(rowIdx, dKD);
                        long XZDW = retAtt.XZDWOID;
                        // Keyed by the source line OID, not the piece OID. Pieces cut from the
                        // same line count once, and the first piece's attributes stand for that
                        // line.
                        if (!dicXZDW.ContainsKey(XZDW))
                        {
                            dicXZDW.Add(XZDW, retAtt);
                        }
                        dicDLBM.Add(rowIdx, dlbm);
                        dicGeoID.Add(rowIdx, retAtt);
                    }
                    bool bCatched = false;
                    //如果是有两应该线状地物，而两个线状地物对应的线状地物地类不一致，则取两个地类的交点处对应的线状地物地类编码等属性（2016年11月15日 09:02:27）
                    if (dicXZDW.Count == 2)
                    {
                        Dictionary<long, GeoVarLine> dicXZDWGeos = new Dictionary<long, GeoVarLine>();
                        Dot dotCross = null;
                        foreach (KeyValuePair<long, RefAtt> kvp in dicXZDW)
                        {
                            //取线状地物几何
                            IGeometry geoXZDW = sfclsXZDW.GetGeometry(kvp.Key);
                            if (geoXZDW is GeoVarLine)
                            {
                                GeoVarLine geoVarLineXZDW = (GeoVarLine)geoXZDW;
                                Dots dotsVarLine = geoVarLineXZDW.Get2Dots();
                                Dot dotStart = dotsVarLine.GetItem(0);
                                Dot dotEnd = dotsVarLine.GetItem(dotsVarLine.Count - 1);

                                // An endpoint lying inside the polygon (IsDotInReg0 returning 1)
                                // is taken as the crossing at once, and the scan over the lines
                                // stops.
                                if (BaseGeometryOper.IsDotInReg0(dotStart, dotsPolyReg, 0.0001, 0) == 1)
                                {
                                    dotCross = dotStart;
                                    break;
                                }
                                if (BaseGeometryOper.IsDotInReg0(dotEnd, dotsPolyReg, 0.0001, 0) == 1)
                                {
                                    dotCross = dotEnd;
                                    break;
                                }

                                // Otherwise the rule checks whether either endpoint of this line
                                // touches the other line within 0.0001, which covers a line ending
                                // on the side of another. A match here leaves only the inner loop,
                                // so the outer loop still visits the other line, and its own
                                // endpoint tests can set dotCross again.
                                foreach (KeyValuePair<long, RefAtt> kvp2 in dicXZDW)
                                {
                                    if (kvp2.Key == kvp.Key)
                                    {
                                        continue;
                                    }
                                    IGeometry geoXZDW2 = sfclsXZDW.GetGeometry(kvp2.Key);
                                    if (geoXZDW2 is GeoVarLine)
                                    {
                                        if (BaseGeometryOper.DistancePnt2Lin(dotStart, ((GeoVarLine)geoXZDW2).Get2Dots()) < 0.0001)
                                        {
                                            dotCross = dotStart;
                                            break;
                                        }
                                        if (BaseGeometryOper.DistancePnt2Lin(dotEnd, ((GeoVarLine)geoXZDW2).Get2Dots()) < 0.0001)
                                        {
                                            dotCross = dotEnd;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                        if (dotCross != null)
                        {
                            // The 0.0001 box around the crossing only narrows the index query. The
                            // distance test below then keeps only lines that really pass within
                            // 0.0001 of the point.
                            Rect rect = new Rect();
                            rect.XMin = dotCross.X - 0.0001;
                            rect.XMax = dotCross.X + 0.0001;
                            rect.YMin = dotCross.Y - 0.0001;
                            rect.YMax = dotCross.Y + 0.0001;
                            List<long> lst = indexXZDW.RectAskToList(rect, false);
                            // At least two indexed lines must meet the crossing box. Fewer than
                            // two means no junction, and the rule gives up.
                            if (lst.Count >= 2)
                            {
                                foreach (long item in lst)
                                {
                                    IGeometry geoXZDW = sfclsXZDW.GetGeometry(item);
                                    if (geoXZDW is GeoVarLine)
                                    {
                                        double dDis = BaseGeometryOper.DistancePnt2Lin(dotCross, ((GeoVarLine)geoXZDW).Get2Dots());
                                        if (dDis > 0.0001)
                                        {
                                            continue;
                                        }
                                        dicXZDWGeos.Add(item, (GeoVarLine)geoXZDW);
                                    }
                                }
                                //如果有相应的线状地物，则需要判断线状地物和参考的线状地物之间的关系，假设有五个线状地物，而lstXZDW中只有了两个，则需要在五个线状地物中判定出哪一个线状地物是不符合要求的（2016年11月15日 11:11:57）
                                if (dicXZDWGeos.Count == 2)
                                {
                                    Dictionary<long, int> dicTypeXZDW = new Dictionary<long, int>();
                                    //数值越大，则线状地物:0-外部线状地物,1-边界,2-链接地物
                                    foreach (KeyValuePair<long, GeoVarLine> kvp2 in dicXZDWGeos)
                                    {
                                        // Each line is rated 2 if the crossing is one of its
                                        // endpoints, 1 if the crossing lies on its interior, and 0
                                        // otherwise.
                                        int iValue = JudgePntOnLine(dotCross, kvp2.Value);
                                        dicTypeXZDW.Add(kvp2.Key, iValue);
                                    }

                                    long keyValueUsedForJudge = 0;
                                    long keyValueAbort = 0;
                                    // If both lines get the same rating, the later one overwrites
                                    // the key and the other key stays 0, so the rule declines. For
                                    // example, A ending at the crossing (2) and B passing through
                                    // it (1) gives B's attributes.
                                    foreach (KeyValuePair<long, int> kvp3 in dicTypeXZDW)
                                    {
                                        if (kvp3.Value == 2)
                                        {
                                            keyValueAbort = kvp3.Key;
                                        }
                                        if (kvp3.Value == 1)
                                        {
                                            keyValueUsedForJudge = kvp3.Key;
                                        }
                                    }
                                    // OIDs above zero serve as "found" flags here, so a line with
                                    // OID 0 can never be picked by this rule.
                                    if (keyValueAbort > 0 && keyValueUsedForJudge > 0)
                                    {
                                        long catchKey = keyValueUsedForJudge;
                                        // att is overwritten by this lookup whether or not
                                        // catchKey is one of this polygon's sources. bCatched is
                                        // set either way, which also skips the class-code fallback
                                        // below.
                                        dicXZDW.TryGetValue(catchKey, out att);
                                        bCatched = true;
                                    }
                                }
                            }

                        }
                    }
                    // Fallback for two or three source lines when the crossing rule picked
                    // nothing. It only acts when the lines carry exactly two distinct class codes.
                    if (!bCatched && (dicXZDW.Count == 2 || dicXZDW.Count == 3))
                    {
                        //两个线状地物，三个或者两个线状地物地类，则判断交点处的线状地方地类，如果不一致则，就查找对应的权属单位（2016年11月15日 12:19:05）
                        Dictionary<string, int> dicDLBMKeyCount = new Dictionary<string, int>();
                        // Counts how many distinct source lines carry each class code. Remove
                        // followed by Add acts as an increment, so codes 1003, 1003 and 1101 give
                        // {1003: 2, 1101: 1}.
                        foreach (KeyValuePair<long, RefAtt> kvp in dicXZDW)
                        {
                            RefAtt attGeo = kvp.Value;
                            string dlbm = attGeo.DLBM;
                            int keyValue = 0;
                            if (dicDLBMKeyCount.ContainsKey(dlbm))
                            {
                                dicDLBMKeyCount.TryGetValue(dlbm, out keyValue);
                                dicDLBMKeyCount.Remove(dlbm);
                            }
                            keyValue += 1;
                            dicDLBMKeyCount.Add(dlbm, keyValue);
                        }
                        // Exactly two distinct codes are required. With two lines this means they
                        // differ, and with three lines one code is shared by two of them.
                        if (dicDLBMKeyCount.Count == 2)
                        {
                            Dictionary<long, GeoVarLine> dicXZDWGeos = new Dictionary<long, GeoVarLine>();
                            Dot dotCross = null;
                            List<Dot> lstDotCross = null;
                            // Lines whose geometry is not a GeoVarLine are skipped, so they
                            // neither narrow the shared-endpoint set nor start it.
                            foreach (KeyValuePair<long, RefAtt> kvp in dicXZDW)
                            {
                                //取线状地物几何
                                IGeometry geoXZDW = sfclsXZDW.GetGeometry(kvp.Key);
                                if (geoXZDW is GeoVarLine)
                                {
                                    GeoVarLine geoVarLineXZDW = (GeoVarLine)geoXZDW;
                                    Dots dotsVarLine = geoVarLineXZDW.Get2Dots();
                                    Dot dotStart = dotsVarLine.GetItem(0);
                                    Dot dotEnd = dotsVarLine.GetItem(dotsVarLine.Count - 1);
                                    // Keeps only the endpoints shared by every line seen so far.
                                    // For example, if A ends at P and B starts at P, the set
                                    // becomes {P}. A single shared endpoint is taken as the
                                    // crossing.
                                    if (lstDotCross == null)
                                    {
                                        lstDotCross = new List<Dot>();
                                        lstDotCross.Add(dotStart);
                                        lstDotCross.Add(dotEnd);
                                    }
                                    else
                                    {
                                        List<Dot> retDot = new List<Dot>();
                                        foreach (Dot dot in lstDotCross)
                                        {
                                            if (BaseGeometryOper.IsDotEquel(dotStart, dot, 0.0001))
                                            {
                                                retDot.Add(dot);
                                                continue;
                                            }
                                            if (BaseGeometryOper.IsDotEquel(dotEnd, dot, 0.0001))
                                            {
                                                retDot.Add(dot);
                                                continue;
                                            }
                                        }
                                        lstDotCross = retDot;
                                    }
                                }
                            }
                            // The rule needs exactly one endpoint shared by all the lines. Two
                            // lines that share both ends leave two points, and lines that share
                            // none leave an empty list, so no crossing is set in either case.
                            if (lstDotCross != null && lstDotCross.Count == 1)
                            {
                                dotCross = lstDotCross[0];
                            }
                            if (dotCross != null)
                            {
                                Rect rect = new Rect();
                                rect.XMin = dotCross.X - 0.0001;
                                rect.XMax = dotCross.X + 0.0001;
                                rect.YMin = dotCross.Y - 0.0001;
                                rect.YMax = dotCross.Y + 0.0001;
                                List<long> lst = indexXZDW.RectAskToList(rect, false);
                                if (lst.Count >= 2)
                                {
                                    foreach (long item in lst)
                                    {
                                        IGeometry geoXZDW = sfclsXZDW.GetGeometry(item);
                                        if (geoXZDW is GeoVarLine)
                                        {
                                            double dDis = BaseGeometryOper.DistancePnt2Lin(dotCross, ((GeoVarLine)geoXZDW).Get2Dots());
                                            if (dDis > 0.0001)
                                            {
                                                continue;
                                            }
                                            dicXZDWGeos.Add(item, (GeoVarLine)geoXZDW);
                                        }
                                    }
                                    //如果有相应的线状地物，则需要判断线状地物和参考的线状地物之间的关系，假设有五个线状地物，而lstXZDW中只有了两个，则需要在五个线状地物中判定出哪一个线状地物是不符合要求的（2016年11月15日 11:11:57）
                                    if (dicXZDWGeos.Count == 3)
                                    {
                                        //两个线状地物
                                        if (dicXZDW.Count == 2)
                                        {
                                            long catchOID = 0;
                                            foreach (KeyValuePair<long, GeoVarLine> kvp in dicXZDWGeos)
                                            {
                                                if (!dicXZDW.ContainsKey(kvp.Key))
                                                {
                                                    catchOID = kvp.Key;
                                                    break;
                                                }
                                            }
                                            // A catchOID of 0 means every line at the crossing was
                                            // already a source, and att is left as it was.
                                            if (catchOID != 0)
                                            {
                                                // The third line's attributes are read from
                                                // sfclsXZDW by OID, and its code is taken from the
                                                // field named "地类编码".
                                                Record att2 = sfclsXZDW.GetAtt(catchOID);
                                                string dlbm = att2.GetFldToStr("地类编码");
                                                foreach (KeyValuePair<long, RefAtt> kvp in dicXZDW)
                                                {
                                                    RefAtt att3 = kvp.Value;
                                                    string dlbm2 = att3.DLBM;
                                                    if (dlbm2 == dlbm)
                                                    {
                                                        att = att3;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (dicXZDW.Count == 3)
                                        {
                                            string dlbmKeyValueOne = null;
                                            foreach (KeyValuePair<string, int> kvp in dicDLBMKeyCount)
                                            {
                                                if (kvp.Value == 2)
                                                {
                                                    dlbmKeyValueOne = kvp.Key;
                                                    break;
                                                }
                                            }
                                            foreach (KeyValuePair<long, RefAtt> kvp in dicXZDW)
                                            {
                                                RefAtt att3 = kvp.Value;
                                                string dlbm2 = att3.DLBM;
                                                if (dlbm2 == dlbmKeyValueOne)
                                                {
                                                    att = att3;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                // When no rule above set a class code, overlapAttType decides among all sources:
                // class order first, or width first.
                long oidCatch = 0;
                // oidCatch stays 0 whenever an earlier rule chose att. This matters for the
                // overlap output, which then leaves out sources only by code, never by OID.
                if (att.DLBM == null)
                {
                    oidCatch = ChooseOID(dicDLBM, dicKD, LST_DLBM_ORDER, overlapAttType);
                    // ChooseOID returns 0 when dicDLBM is empty or overlapAttType is not handled.
                    // The lookup then finds nothing, and the check below skips the polygon.
                    dicGeoID.TryGetValue(oidCatch, out att);
                }
                #endregion
                // Polygons whose sources give no class code are left unchanged.
                if (att.DLBM == null)
                {
                    continue;
                }

                // All nine target fields come from the single chosen source. The width field takes
                // XXTBKD, not the KD value that was used in the selection.
                attUpdate.SetFldFromStr(fldidxDLBM, att.DLBM);
                attUpdate.SetFldFromStr(fldidxDLMC, att.DLMC);
                attUpdate.SetFldFromStr(fldidxQSXZ, att.QSXZ);
                attUpdate.SetFldFromStr(fldidxZLDWDM, att.ZLDWDM);
                attUpdate.SetFldFromStr(fldidxZLDWMC, att.ZLDWMC);
                attUpdate.SetFldFromStr(fldidxQSDWDM, att.QSDWDM);
                attUpdate.SetFldFromStr(fldidxQSDWMC, att.QSDWMC);
                attUpdate.SetFldFromStr(fldidxTBBH, att.TBBH);
                // The width is written as a raw field value, while the other eight fields are
                // written from strings.
                attUpdate.set_FldVal(fldidxTBKD, att.XXTBKD);
                // The update goes into the open overwrite batch. It is committed at the next
                // 10000-record flush or at the final EndBatch.
                sfcls.UpdateAtt(oid, attUpdate);

                //如果需要输出覆盖信息
                if (m_para.bOutputOverlapReg && sfclsOut != null)
                {
                    string catchs = "";
                    // The geometry is read again from the record set, rather than reusing poly, so
                    // only a true GeoPolygon is measured and copied.
                    IGeometry geo = rs.Geometry;
                    if (geo is GeoPolygon)
                    {
                        GeoPolygon geoPoly = geo as GeoPolygon;
                        // Only polygons larger than dOverlapRegArea are written. Listed codes
                        // exclude the chosen source and its own code, and each appears once. For
                        // example, chosen 1003 with others 1004, 1004 and 1101 gives "1004,1101".
                        if (geoPoly.CalArea() > m_para.dOverlapRegArea)
                        {
                            foreach (KeyValuePair<long, string> kvp in dicDLBM)
                            {
                                // The source picked by ChooseOID is left out by OID. Sources that
                                // share the chosen class code are left out by the next test.
                                if (kvp.Key == oidCatch)
                                {
                                    continue;
                                }
                                if (kvp.Value == att.DLBM)
                                {
                                    continue;
                                }
                                if (catchs.Contains(kvp.Value))
                                {
                                    continue;
                                }
                                catchs += kvp.Value;
                                catchs += ",";
                            }
                            // Nothing is written when every other source shares the chosen code.
                            if (catchs != "")
                            {
                                // The trailing comma added after each code is removed here, so
                                // "1004,1101," becomes "1004,1101".
                                catchs = catchs.TrimEnd(',');
                                Record attOut = new Record();
                                attOut.Fields = sfclsOut.Fields;
                                attOut.SetFldFromStr("地类编码", att.DLBM);
                                attOut.SetFldFromStr("被覆盖地类", catchs);
                                // Only the chosen code and the covered-codes list are set on the
                                // output record. Any other fields of sfclsOut keep whatever values
                                // a new Record gives them.
                                sfclsOut.Append(geo, attOut, null);
                            }
                        }
                    }
                }
            }

            DebugTool.yDebugStrTime("完成批量更新属性");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("完成批量更新属性", m_logPath, true);
            }
            // Commits the updates made since the last flush. It must run before sfcls is used by
            // later steps.
            sfcls.EndBatch();

            // Recalculates the overlap class's defaults before closing it, after the main batch
            // has ended.
            if (sfclsOut != null)
            {
                BaseToolOper.bridadorClsRecalcDefault(sfclsOut, false);
                sfclsOut.Close();
            }

            // The result is always true. Skipped polygons and a failed overlap class do not change
            // it.
            return true;
        }

        /// <summary>
        /// Walks the reference layer forward once and parses each record's width and source line
        /// OID into a RefAtt.
        /// </summary>
        Dictionary<long, RefAtt> RefAtt2Dic(SFeatureCls sfclsRef)
        {
            Dictionary<long, RefAtt> dic = new Dictionary<long, RefAtt>();
            QueryDef queryDef = new QueryDef();

            // A read-only forward cursor is enough because each record is visited once.
            queryDef.CursorType = SetCursorType.SetCursorReadOnly | SetCursorType.SetCursorForward;
            RecordSet rsRef = sfclsRef.Select(queryDef);
            rsRef.MoveFirst();
            for (; !rsRef.IsEOF; rsRef.MoveNext())
            {
                // Each attribute record is cloned because the record set reuses its current record
                // as the cursor moves forward.
                Record attRef = rsRef.Att.Clone();
                RefAtt att = new RefAtt();
                string dlbm = attRef.GetFldToStr("地类编码");
                // The width KD is parsed from the field named "线状地物面积". A missing field value
                // leaves KD at its default.
                object gj = attRef.GetFldToStr("线状地物面积");
                if (gj != null)
                {
                    double dkd = 0;
                    try
                    {
                        // Values that fail to parse leave a width of 0.
                        dkd = Convert.ToDouble(gj);
                    }
                    catch
                    {
                    }
                    att.KD = dkd;
                }
                gj = attRef.GetFldToStr(FLD_BUFF_XZDWOID);
                if (gj != null)
                {
                    try
                    {
                        // The source line OID comes from the FLD_BUFF_XZDWOID field. A value that
                        // fails to parse leaves XZDWOID at its default.
                        long dkd = Convert.ToInt64(gj);
                        att.XZDWOID = dkd;
                    }
                    catch
                    {
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Returns 2 if the first or last vertex of the line lies in the polygon, which happens at
        /// once. It returns 1 if only inner vertices do, and 0 if none do.
        /// </summary>
        int JudgePolyPntOnLine(GeoPolygon poly, GeoVarLine varLine)
        {
            int iValue = 0;
            Dots3D[] dots3D = poly.Dots;
            Dots[] dotsPolyReg = null;

            // The polygon is flattened to 2D on every call. Callers that test many lines against
            // one polygon pay for that conversion each time.
            BaseGeometryOper.Convert3DTo2D(dots3D, ref dotsPolyReg);
            Dots dots = varLine.Get2Dots();
            for (int rowIdx = 0; rowIdx < dots.Count; rowIdx++)
            {
                Dot dot = dots.GetItem(rowIdx);
                // The same 0.0001 tolerance and the same inside result (1) are used as in
                // EvaAttBetweenLyrs3. An interior hit keeps the loop going in case an endpoint
                // hits later.
                if (BaseGeometryOper.IsDotInReg0(dot, dotsPolyReg, 0.0001, 0) == 1)
                {
                    if (rowIdx == 0 || rowIdx == dots.Count - 1)
                    {
                        iValue = 2;
                        return iValue;
                    }
                    else
                    {
                        iValue = 1;
                    }
                }
            }
            return iValue;
        }

        //数值越大，则线状地物:0-外部线状地物,1-边界,2-链接地物
        int JudgePntOnLine(Dot dotCross, GeoVarLine varLine)
        {
            int iValue = 0;
            Dots dots = varLine.Get2Dots();
            Dot dotStart = dots.GetItem(0);
            Dot dotEnd = dots.GetItem(dots.Count - 1);

            // The endpoint tests come first, so an endpoint that also lies on the line rates 2,
            // not 1. For example, a crossing 0.00005 from the start point returns 2.
            if (BaseGeometryOper.DistanceOf2Pnt(dotCross, dotStart) < 0.0001)
            {
                return 2;
            }
            else if (BaseGeometryOper.DistanceOf2Pnt(dotCross, dotEnd) < 0.0001)
            {
                return 2;
            }
            else if (BaseGeometryOper.DistancePnt2Lin(dotCross, dots) < 0.0001)
            {
                return 1;
            }
            // 0 means the crossing is farther than 0.0001 from the whole line.
            return iValue;
        }

        /// <summary>
        /// Any other overlapAttType returns 0, which matches no source, so the polygon is skipped.
        /// </summary>
        private long ChooseOID(Dictionary<long, string> dicOID_DLBM, Dictionary<long, double> dicOID_KD, List<string> lstDLBMOrder, OverlapAttType overlapAttType)
        {
            long oid = 0;
            // Dispatches on overlapAttType. Both helpers get the same three maps, but each one
            // iterates a different map first.
            switch (overlapAttType)
            {
                case OverlapAttType.DLBM_FIRST:
                    oid = ChooseOID_DLBMfirst(dicOID_DLBM, dicOID_KD, lstDLBMOrder);
                    break;
                case OverlapAttType.KD_FIRST:
                    oid = ChooseOID_KDfirst(dicOID_DLBM, dicOID_KD, lstDLBMOrder);
                    break;
                default:
                    break;
            }
            return oid;
        }

        /// <summary>
        /// The lowest position in lstDLBMOrder wins, and ties go to the greater width. The 100000
        /// start lets the first listed code win. Until then the first entry serves as the default.
        /// </summary>
        private long ChooseOID_DLBMfirst(Dictionary<long, string> dicOID_DLBM, Dictionary<long, double> dicOID_KD, List<string> lstDLBMOrder)
        {
            // For example, OIDs {10: "1101", 11: "1003"} with order ["1003", "1101"] give 11.
            // Codes missing from the order list are ignored, unless no listed code appears at all.
            int minIndex = 100000;
            long findOID = 0;
            double maxKD = 0;
            foreach (KeyValuePair<long, string> item in dicOID_DLBM)
            {
                // The first entry becomes the default answer, so a polygon whose codes are all
                // unlisted still gets its first source.
                if (findOID == 0)
                {
                    findOID = (long)item.Key;
                }
                string dlbm = (string)item.Value;
                int tmpIndex = lstDLBMOrder.IndexOf(dlbm);
                if (tmpIndex == -1)
                {
                    continue;
                }
                if (tmpIndex < minIndex)
                {
                    minIndex = tmpIndex;
                    findOID = item.Key;
                    // maxKD is reset to the new winner's width, so that later ties on this code
                    // are compared against it.
                    dicOID_KD.TryGetValue(findOID, out maxKD);
                }
                else if (tmpIndex == minIndex)
                {
                    double dKD = 0;
                    dicOID_KD.TryGetValue(item.Key, out dKD);
                    if (dKD > maxKD)
                    {
                        minIndex = tmpIndex;
                        findOID = item.Key;
                        maxKD = dKD;
                    }
                }
            }
            return findOID;
        }

        /// <summary>
        /// The greatest width wins, and ties go to the lower position in lstDLBMOrder. BinarySearch
        /// assumes that list is sorted. With all widths 0 or less, the first entry is returned.
        /// </summary>
        private long ChooseOID_KDfirst(Dictionary<long, string> dicOID_DLBM, Dictionary<long, double> dicOID_KD, List<string> lstDLBMOrder)
        {
            // minIndex holds the current winner's BinarySearch position. A code missing from the
            // list gives a negative position, so it beats listed codes in a width tie.
            int minIndex = 100000;
            long findOID = 0;
            double maxKD = 0;
            foreach (KeyValuePair<long, double> item in dicOID_KD)
            {
                if (findOID == 0)
                {
                    findOID = (long)item.Key;
                }
                double dblKD = (double)item.Value;
                // Only widths strictly greater than the best so far replace the winner. Because
                // maxKD starts at 0, a zero or negative width can only win as the first-entry
                // default.
                if (dblKD > maxKD)
                {
                    findOID = item.Key;
                    maxKD = dblKD;
                    string dlbm = null;
                    dicOID_DLBM.TryGetValue(findOID, out dlbm);
                    minIndex = lstDLBMOrder.BinarySearch(dlbm);
                }
                else if (dblKD == maxKD)
                {
                    string dlbm = null;
                    dicOID_DLBM.TryGetValue(item.Key, out dlbm);
                    int tmpIndex = lstDLBMOrder.BinarySearch(dlbm);
                    if (tmpIndex < minIndex)
                    {
                        minIndex = tmpIndex;
                        findOID = item.Key;
                    }
                }
            }
            return findOID;
        }


        /// <summary>
        /// 符合正则表达式的元素将会被删除
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strExp"></param>
        public long DelRcdsByExp(SFeatureCls sfcls, string strExp)
        {
            // A null feature class deletes nothing and returns 0.
            if (sfcls == null)
            {
                return 0;
            }
            long num = 0;
            DebugTool.yDebugStrTime("开始获取需要删除的图元列表");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("开始获取需要删除的图元列表", m_logPath, true);
            }
            // The OIDs are gathered before any deletion, so deleting does not disturb the query.
            List<long> lstDeleteOids = BaseClsOper.bridadorGetOidsByExp(sfcls, strExp);
            // A null OID list from the expression query also returns 0, with nothing deleted.
            if (lstDeleteOids == null)
            {
                return 0;
            }
            DebugTool.yDebugStrTime(string.Format("完成获取需要删除的图元列表,需要删除的图元个数:{0}", lstDeleteOids.Count));
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath(string.Format("完成获取需要删除的图元列表,需要删除的图元个数:{0}", lstDeleteOids.Count), m_logPath, true);
            }
            DebugTool.yDebugStrTime("开始逐个删除无效图元");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("开始逐个删除无效图元", m_logPath, true);
            }
            // OIDs are deleted one at a time, outside any batch. A failed delete is neither
            // retried nor reported, and is simply left out of the count.
            foreach (long item in lstDeleteOids)
            {
                if (sfcls.Delete(item))
                {
                    num += 1;
                }
            }
            DebugTool.yDebugStrTime("结束逐个删除无效图元");
            if (m_para.bWriteLog)
            {
                Bridador.BaseOper.DebugLog.AddLogByFullPath("结束逐个删除无效图元", m_logPath, true);
            }
            // The result counts only successful deletions, so it can be lower than the number of
            // matched OIDs.
            return num;
        }

    }
}
