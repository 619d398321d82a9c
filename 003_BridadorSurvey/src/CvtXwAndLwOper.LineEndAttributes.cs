/*
 * Writes land attributes into each polygon of sfcls by finding the reference regions of sfclsRef
 * that contain the polygon's label point and copying one region's cached RefAtt values. Reference
 * regions are indexed once with RegIndex and read into a dictionary by RefAttToDic. Line features
 * of sfclsXZDW are indexed with LinIndex, or the caller's index is reused. When several regions
 * overlap, they are grouped by the line named in their XZDWOID, and the way those lines meet
 * decides which region wins; if no rule decides, ChooseOID ranks the candidates using
 * LST_DLBM_ORDER and overlapAttType. Updates go through delete_update batches, and logging depends
 * on m_para.bWriteLog and m_logPath.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.Survey
{
    /// <summary>
    /// 转化线状地物和流域面图层操作类
    /// </summary>
    public partial class CvtXwAndLwOper
    {
        #region 检查要素对应的参考地块，检查重叠
        /// <summary>
        /// 初使化流域面对应数据
        /// </summary>
        /// <param name="sfcls">面要素图层（流域面）</param>
        /// <param name="sfclsRef">参考要素图层</param>
        /// <param name="sfclsXZDW">线状地物图层</param>
        /// <param name="overlapAttType">重叠时的属性取值方式</param>
        /// <param name="indexXZDW">线状地物空间索引</param>
        public bool EvaAttBetweenLyrs2(SFeatureCls sfcls, SFeatureCls sfclsRef, SFeatureCls sfclsXZDW, OverlapAttType overlapAttType,
            LinIndex indexXZDW = null)
        {
            // 创建空间索引
            // 2.重建拓扑前数据创建空间索引
            DebugTool.yDebugStrTime("拓扑重建前数据创建空间索引");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("拓扑重建前数据创建空间索引", this.m_logPath, true);
            }
            // Region index over the reference layer; SeekRegs later asks it which reference
            // regions contain a polygon's label point.
            RegIndex indexBuff = new RegIndex(sfclsRef);
            DebugTool.yDebugStrTime("结束拓扑重建前数据创建空间索引");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束拓扑重建前数据创建空间索引", this.m_logPath, true);
            }
            DebugTool.yDebugStrTime("线状地物创建空间索引");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("线状地物创建空间索引", this.m_logPath, true);
            }
            // A LinIndex passed by the caller is used as given, and only a null argument builds a
            // new index over sfclsXZDW. Because oids returned by the index are read back through
            // sfclsXZDW.GetGeometry, a passed index must cover that same layer.
            if (indexXZDW == null)
            {
                indexXZDW = new LinIndex(sfclsXZDW);
            }
            DebugTool.yDebugStrTime("结束线状地物创建空间索引");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束线状地物创建空间索引", this.m_logPath, true);
            }
            DebugTool.yDebugStrTime("缓存参考图层属性");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("缓存参考图层属性", this.m_logPath, true);
            }
            // 1.流域面数据角色化
            int iFldDlbm = BaseFldOper.bridadorGetFieldNo(sfcls, "地类编码", false);
            // Field numbers are looked up once by name in the target layer and reused for every
            // record written below.
            int iFldDlmc = BaseFldOper.bridadorGetFieldNo(sfcls, "地类名称", false);
            int iFldQslx = BaseFldOper.bridadorGetFieldNo(sfcls, "权属性质", false);
            int iFldZldwdm = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位代码", false);
            int iFldZldwmc = BaseFldOper.bridadorGetFieldNo(sfcls, "座落单位名称", false);
            int iFldQsdwdm = BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位代码", false);
            int iFldQsdwmc = BaseFldOper.bridadorGetFieldNo(sfcls, "权属单位名称", false);
            int iFldTbbh = BaseFldOper.bridadorGetFieldNo(sfcls, "图斑编号", false);
            int iFldZlxwmj = BaseFldOper.bridadorGetFieldNo(sfcls, "线状地物面积", false);
            int iFldXzdwOid = BaseFldOper.bridadorGetFieldNo(sfcls, FLD_BUFF_XZDWOID, false);
            // 2.缓存参考地块数据
            Dictionary<long, RefAtt> dRefAtts = RefAttToDic(sfclsRef);
            DebugTool.yDebugStrTime("结束缓存参考图层属性");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束缓存参考图层属性", this.m_logPath, true);
            }
            // 批处理方式
            QueryDef pQDef = new QueryDef();
            // A read-only cursor is enough because writes go through UpdateAtt on the feature
            // class, not through this record set.
            pQDef.CursorType = SetCursorType.cr_readonly_cursor;
            RecordSet pSet = sfcls.Select(pQDef);
            // A null record set ends the method with true before any batch is opened.
            if (pSet == null)
                return true;
            long oid = 0;
            IGeometry geom;
            // geom, pDot and pPolygon are reused across iterations; pDot is filled by reference
            // from bridadorSFClsGetLabel for each record.
            Dot pDot = null;
            GeoPolygon pPolygon = null;
            DebugTool.yDebugStrTime(string.Format("开启批量更新属性,共更新{0}个图元", sfcls.Count));
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(string.Format("开启批量更新属性,共更新{0}个图元", sfcls.Count), this.m_logPath, true);
            }
            // Updates made while the batch is open are grouped together; the batch is reopened
            // every 1000 records below and closed once after the loop.
            sfcls.BeginBatch(BatchType.delete_update);
            int i = 0;
            // One Record, laid out with the target layer's fields, is reused for every update. All
            // eight written fields are set each time before UpdateAtt, so no value carries over
            // from an earlier polygon.
            Record pRcd = new Record();
            pRcd.Fields = sfcls.Fields;
            for (pSet.MoveFirst(); !pSet.IsBOF && !pSet.IsEOF; pSet.MoveNext())
            {
                // i counts records from 1, and progress is logged for the first record, when i
                // equals sfcls.Count, and at every multiple of 1000.
                if ((++i) == 1 || i == sfcls.Count || i % 1000 == 0)
                {
                    DebugTool.yDebugStrTime(string.Format("正在对第{0}个图元进行赋值", i));
                    if (this.m_para.bWriteLog)
                    {
                        DebugLog.AddLogByFullPath(string.Format("正在对第{0}个图元进行赋值", i), this.m_logPath, true);
                    }
                }
                // Ends and reopens the batch at records 1000, 2000 and so on. The first batch
                // therefore holds records 1 to 999, and each later batch holds at most 1000.
                if (i % 1000 == 0)
                {
                    sfcls.EndBatch();
                    sfcls.BeginBatch(BatchType.delete_update);
                }
                oid = pSet.CurrentID;
                geom = pSet.Geometry;
                // Only a GeoPolygon replaces pPolygon. Its rings are flattened to 2D into
                // denseDots, which the endpoint test in rule one uses as the polygon's outline.
                if (geom is GeoPolygon)
                {
                    pPolygon = (GeoPolygon)geom;
                }
                Dots3D[] dots3D = pPolygon.Dots;
                Dots[] denseDots = null;
                BaseGeometryOper.Convert3DTo2D(dots3D, ref denseDots);
                // The reference index is asked about the label point, not the whole polygon, so a
                // polygon takes attributes only from the regions that contain that one point.
                BaseGeometryOper.bridadorSFClsGetLabel(sfcls, oid, ref pDot);
                List<long> lstRegOids = indexBuff.SeekRegs(pDot);
                // A null result leaves this polygon's attributes unchanged.
                if (lstRegOids == null)
                {
                    continue;
                }
                // Per-polygon working sets: dDlbms and dKds feed ChooseOID, dRefAttTemps maps a
                // region oid to its attributes, and dRefAttXZDWTemps keeps one region per distinct
                // XZDWOID line.
                RefAtt refAttTemp = new RefAtt();
                Dictionary<long, string> dDlbms = new Dictionary<long, string>();
                Dictionary<long, RefAtt> dRefAttTemps = new Dictionary<long, RefAtt>();
                Dictionary<long, double> dKds = new Dictionary<long, double>();
                Dictionary<long, RefAtt> dRefAttXZDWTemps = new Dictionary<long, RefAtt>();
                // With exactly one containing region, its cached attributes are taken directly and
                // none of the line rules below run.
                if (lstRegOids.Count == 1)
                {
                    dRefAtts.TryGetValue(lstRegOids[0], out refAttTemp);
                }
                else
                {
                    // Each containing region is recorded by its oid. In the by-line map, the first
                    // region seen for a given XZDWOID is kept and later regions with the same line
                    // are ignored. Example: regions 5, 6 and 7 with XZDWOID 10, 10 and 11 give two
                    // line entries, 10→region 5 and 11→region 7.
                    foreach (long regoid in lstRegOids)
                    {
                        RefAtt refAttTemp2 = new RefAtt();
                        dRefAtts.TryGetValue(regoid, out refAttTemp2);
                        string dlbm = refAttTemp2.DLBM;
                        double kd = refAttTemp2.KD;
                        dKds.Add(regoid, kd);
                        long xzdwoid = refAttTemp2.XZDWOID;
                        if (!dRefAttXZDWTemps.ContainsKey(xzdwoid))
                        {
                            dRefAttXZDWTemps.Add(xzdwoid, refAttTemp2);
                        }
                        dDlbms.Add(regoid, dlbm);
                        dRefAttTemps.Add(regoid, refAttTemp2);
                    }
                    bool bChosen = false;
                    // 如果相交地类为两个
                    if (dRefAttXZDWTemps.Count == 2)
                    {
                        // Rule one applies when the regions come from exactly two distinct lines.
                        // It finds a point where the lines meet, then checks whether one line ends
                        // there and the other starts there.
                        Dictionary<long, GeoVarLine> dLinXZDWTemps = new Dictionary<long, GeoVarLine>();
                        Dot pntEqual = null;
                        #region 查找公共点
                        // For each line, an endpoint counts as the meeting point if IsDotInReg0
                        // returns 1 for it against the polygon's 2D rings (called with 0.0001), or
                        // if it lies within 0.0001 of the other line. A hit by the first test
                        // stops the search at once. A hit by the distance test only leaves the
                        // inner loop, so the next line can still replace it.
                        foreach (KeyValuePair<long, RefAtt> item in dRefAttXZDWTemps)
                        {
                            IGeometry geomLin = sfclsXZDW.GetGeometry(item.Key);
                            if (geomLin is GeoVarLine)
                            {
                                GeoVarLine varLin = (GeoVarLine)geomLin;
                                Dots dots2D = varLin.Get2Dots();
                                Dot dotStart = dots2D.GetItem(0);
                                Dot dotEnd = dots2D.GetItem(dots2D.Count - 1);
                                if (BaseGeometryOper.IsDotInReg0(dotStart, denseDots, 0.0001, 0) == 1)
                                {
                                    pntEqual = dotStart;
                                    break;
                                }
                                if (BaseGeometryOper.IsDotInReg0(dotEnd, denseDots, 0.0001, 0) == 1)
                                {
                                    pntEqual = dotEnd;
                                    break;
                                }
                                // Skips the line itself by key, so a line is never measured
                                // against its own geometry.
                                foreach (KeyValuePair<long, RefAtt> ItemInner in dRefAttXZDWTemps)
                                {
                                    if (ItemInner.Key == item.Key)
                                    {
                                        continue;
                                    }
                                    IGeometry geomLinInner = sfclsXZDW.GetGeometry(ItemInner.Key);
                                    if (geomLinInner is GeoVarLine)
                                    {
                                        if (BaseGeometryOper.DistancePnt2Lin(dotStart, ((GeoVarLine)geomLinInner).Get2Dots()) < 0.0001)
                                        {
                                            pntEqual = dotStart;
                                            break;
                                        }
                                        if (BaseGeometryOper.DistancePnt2Lin(dotEnd, ((GeoVarLine)geomLinInner).Get2Dots()) < 0.0001)
                                        {
                                            pntEqual = dotEnd;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion 查找公共点
                        if (pntEqual != null)
                        {
                            #region 在公共点周围搜索两条线
                            // A square of half-width 0.0001 around the meeting point, matching the
                            // distance tolerance, is sent to the line index to gather candidate
                            // lines. These candidates need not be among the two reference lines.
                            Rect rect = new Rect();
                            rect.XMin = pntEqual.X - 0.0001;
                            rect.XMax = pntEqual.X + 0.0001;
                            rect.YMin = pntEqual.Y - 0.0001;
                            rect.YMax = pntEqual.Y + 0.0001;
                            List<long> surLinOidAround = indexXZDW.RectAskToList(rect, false);
                            // Fewer than two candidates cannot form a joint, so the rule is
                            // skipped. Candidates farther than 0.0001 from the point are dropped,
                            // since a rectangle query can return lines that only come near it.
                            if (surLinOidAround.Count >= 2)
                            {
                                foreach (long oidLinAround in surLinOidAround)
                                {
                                    IGeometry geomLinAround = sfclsXZDW.GetGeometry(oidLinAround);
                                    if (geomLinAround is GeoVarLine)
                                    {
                                        if (BaseGeometryOper.DistancePnt2Lin(pntEqual, ((GeoVarLine)geomLinAround).Get2Dots()) > 0.0001)
                                        {
                                            continue;
                                        }
                                        dLinXZDWTemps.Add(oidLinAround, (GeoVarLine)geomLinAround);
                                    }
                                }
                                #region 判断端点位于哪个线上
                                // The joint is decided only when exactly two lines touch the
                                // point; three or more touching lines leave bChosen false.
                                if (dLinXZDWTemps.Count == 2)
                                {
                                    Dictionary<long, int> dJudgeByDot = new Dictionary<long, int>();
                                    foreach (KeyValuePair<long, GeoVarLine> item2 in dLinXZDWTemps)
                                    {
                                        // 1:开始，2：结束，0：中间
                                        int jugResult = JudgePntOnLine(pntEqual, item2.Value);
                                        dJudgeByDot.Add(item2.Key, jugResult);
                                    }
                                    long oidSel = 0;
                                    long oidUnSel = 0;
                                    // Finds the line that ends at the point (result 2) and the one
                                    // that starts there (result 1); a line with result 0 fills
                                    // neither slot.
                                    foreach (KeyValuePair<long, int> item in dJudgeByDot)
                                    {
                                        if (item.Value == 2)
                                        {
                                            oidSel = item.Key;
                                        }
                                        if (item.Value == 1)
                                        {
                                            oidUnSel = item.Key;
                                        }
                                    }
                                    if (oidSel > 0 && oidUnSel > 0)
                                    {
                                        long oidChoose = oidUnSel;
                                        dRefAttXZDWTemps.TryGetValue(oidChoose, out refAttTemp);
                                        bChosen = true;
                                    }
                                } 
                                #endregion 判断端点位于哪个线上
                            }
                            #endregion 在公共点周围搜索两条线
                        }
                    }
                    // 不管地类
                    if (!bChosen && (dRefAttXZDWTemps.Count == 2 || dRefAttXZDWTemps.Count == 3))
                    {
                        // Rule two runs when rule one chose nothing and the regions come from two
                        // or three lines. It first counts how many of those lines' regions share
                        // each DLBM, removing and re-adding the key to raise the count. Example:
                        // DLBMs A, A and B give A→2 and B→1.
                        Dictionary<string, int> dDlbmCount = new Dictionary<string, int>();
                        foreach (KeyValuePair<long, RefAtt> item in dRefAttXZDWTemps)
                        {
                            RefAtt refAttTemp2 = item.Value;
                            string dlbm = refAttTemp2.DLBM;
                            int count = 0;
                            if (dDlbmCount.ContainsKey(dlbm))
                            {
                                dDlbmCount.TryGetValue(dlbm, out count);
                                dDlbmCount.Remove(dlbm);
                            }
                            count++;
                            dDlbmCount.Add(dlbm, count);
                        }
                        // Rule two continues only with exactly two distinct DLBMs. If all lines
                        // share one code, or three lines have three codes, it stops here.
                        if (dDlbmCount.Count == 2)
                        {
                            Dictionary<long, GeoVarLine> dLinXZDWTemps = new Dictionary<long, GeoVarLine>();
                            // 确定端点
                            Dot pntTest = null;
                            List<Dot> lstXZDWDot = null;
                            foreach (KeyValuePair<long, RefAtt> item in dRefAttXZDWTemps)
                            {
                                IGeometry geomLin = sfclsXZDW.GetGeometry(item.Key);
                                if (geomLin is GeoVarLine)
                                {
                                    GeoVarLine varLin = (GeoVarLine)geomLin;
                                    Dots dots2D = varLin.Get2Dots();
                                    Dot dotStart = dots2D.GetItem(0);
                                    Dot dotEnd = dots2D.GetItem(dots2D.Count - 1);
                                    // Seeds the candidate list with the first line's two
                                    // endpoints, then keeps only candidates that match the next
                                    // line's start or end within 0.0001. Example: a line from P to
                                    // Q and a line from Q to R leave just Q.
                                    if (lstXZDWDot == null)
                                    {
                                        lstXZDWDot = new List<Dot>();
                                        lstXZDWDot.Add(dotStart);
                                        lstXZDWDot.Add(dotEnd);
                                    }
                                    else
                                    {
                                        List<Dot> lstNewDot = new List<Dot>();
                                        foreach (Dot dot in lstXZDWDot)
                                        {
                                            if (BaseGeometryOper.IsDotEquel(dotStart, dot, 0.0001))
                                            {
                                                lstNewDot.Add(dot);
                                            }
                                            else if (BaseGeometryOper.IsDotEquel(dotEnd, dot, 0.0001))
                                            {
                                                lstNewDot.Add(dot);
                                            }
                                        }
                                        lstXZDWDot = lstNewDot;
                                    }
                                }
                            }
                            // A shared point is used only when exactly one candidate survives. Two
                            // survivors, as with two lines running between the same endpoints,
                            // leave pntTest null.
                            if (lstXZDWDot != null && lstXZDWDot.Count == 1)
                            {
                                pntTest = lstXZDWDot[0];
                            }
                            if (pntTest != null)
                            {
                                #region 在公共点周围搜索两条线
                                // Same neighbourhood search as in rule one: gathers lines from the
                                // index that lie within 0.0001 of the shared point.
                                Rect rect = new Rect();
                                rect.XMin = pntTest.X - 0.0001;
                                rect.XMax = pntTest.X + 0.0001;
                                rect.YMin = pntTest.Y - 0.0001;
                                rect.YMax = pntTest.Y + 0.0001;
                                List<long> surLinOidAround = indexXZDW.RectAskToList(rect, false);
                                if (surLinOidAround.Count >= 2)
                                {
                                    foreach (long oidLinAround in surLinOidAround)
                                    {
                                        IGeometry geomLinAround = sfclsXZDW.GetGeometry(oidLinAround);
                                        if (geomLinAround is GeoVarLine)
                                        {
                                            if (BaseGeometryOper.DistancePnt2Lin(pntTest, ((GeoVarLine)geomLinAround).Get2Dots()) > 0.0001)
                                            {
                                                continue;
                                            }
                                            dLinXZDWTemps.Add(oidLinAround, (GeoVarLine)geomLinAround);
                                        }
                                    }
                                    #region 情况1 有两条重叠,1条不重叠--新逻辑,等于3条线时
                                    // Only a joint of exactly three touching lines is resolved
                                    // here; any other count leaves refAttTemp as it was.
                                    if (dLinXZDWTemps.Count == 3)
                                    {
                                        // With two reference lines, the third touching line is the
                                        // one not in the by-line map. Its own 地类编码 value selects
                                        // the reference region whose DLBM equals it; if no region
                                        // matches, nothing is chosen here.
                                        if (dRefAttXZDWTemps.Count == 2)
                                        {
                                            long oidLinChose = 0;
                                            Record recordLinChose;
                                            string dlbm = null;
                                            foreach (KeyValuePair<long, GeoVarLine> item in dLinXZDWTemps)
                                            {
                                                if (!dRefAttXZDWTemps.ContainsKey(item.Key))
                                                {
                                                    oidLinChose = item.Key;
                                                    break;
                                                }
                                            }
                                            if (oidLinChose != 0)
                                            {
                                                // Reads the value by field name from the line layer,
                                                // so sfclsXZDW needs a field named 地类编码 for this
                                                // match to work.
                                                recordLinChose = sfclsXZDW.GetAtt(oidLinChose);
                                                dlbm = recordLinChose.GetFldToStr("地类编码");
                                                foreach (KeyValuePair<long, RefAtt> item in dRefAttXZDWTemps)
                                                {
                                                    RefAtt refAttXZDW = item.Value;
                                                    string dlbmOther = refAttXZDW.DLBM;
                                                    if (dlbmOther == dlbm)
                                                    {
                                                        refAttTemp = refAttXZDW;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (dRefAttXZDWTemps.Count == 3)
                                        {
                                            // With three reference lines and two distinct codes,
                                            // one code occurs twice, and the first region carrying
                                            // that code wins. Example: A, A and B select the first
                                            // region with A.
                                            string dlbmChose = null;
                                            foreach (KeyValuePair<string, int> item in dDlbmCount)
                                            {
                                                if (item.Value == 2)
                                                {
                                                    dlbmChose = item.Key;
                                                    break;
                                                }
                                            }
                                            foreach (KeyValuePair<long, RefAtt> item in dRefAttXZDWTemps)
                                            {
                                                RefAtt refAttXZDW = item.Value;
                                                string dlbmOther = refAttXZDW.DLBM;
                                                if (dlbmOther == dlbmChose)
                                                {
                                                    refAttTemp = refAttXZDW;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    #endregion 情况1 有两条重叠,1条不重叠
                                }
                                #endregion 在公共点周围搜索两条线
                            }
                        }
                    }
                }
                // This is the fallback when no rule filled DLBM. ChooseOID picks one region oid
                // from the DLBM and KD maps using LST_DLBM_ORDER and overlapAttType, and that
                // region's attributes come from dRefAttTemps. In the single-region path those maps
                // are empty, so the fallback has no candidates there.
                if (refAttTemp.DLBM == null)
                {
                    long oidChoose = ChooseOID(dDlbms, dKds, LST_DLBM_ORDER, overlapAttType);
                    dRefAttTemps.TryGetValue(oidChoose, out refAttTemp);
                }
                // A polygon is written only when a DLBM was found. The eight fields are copied as
                // strings, and UpdateAtt writes the record for this oid inside the current batch.
                if (refAttTemp.DLBM != null)
                {
                    pRcd.SetFldFromStr(iFldDlbm, refAttTemp.DLBM);
                    pRcd.SetFldFromStr(iFldDlmc, refAttTemp.DLMC);
                    pRcd.SetFldFromStr(iFldQslx, refAttTemp.QSXZ);
                    pRcd.SetFldFromStr(iFldZldwdm, refAttTemp.ZLDWDM);
                    pRcd.SetFldFromStr(iFldZldwmc, refAttTemp.ZLDWMC);
                    pRcd.SetFldFromStr(iFldQsdwdm, refAttTemp.QSDWDM);
                    pRcd.SetFldFromStr(iFldQsdwmc, refAttTemp.QSDWMC);
                    pRcd.SetFldFromStr(iFldTbbh, refAttTemp.TBBH);

                    sfcls.UpdateAtt(oid, pRcd);
                }
            }
            DebugTool.yDebugStrTime("完成批量更新属性");
            if (this.m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("完成批量更新属性", this.m_logPath, true);
            }
            // Closes the last open batch after the loop; the method returns true whether or not
            // any polygon was updated.
            sfcls.EndBatch();
            return true;
        }

        #endregion
    }
}
