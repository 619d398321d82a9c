/*
 * Aligns and groups roughly parallel line features of one line feature class using their numeric
 * 宽度 (width) attribute, and turns the result into buffer polygons. MarkLRLin finds nearby lines on
 * each side of every line within a width-based distance and writes their OIDs, nearest first, into
 * two text fields. LinAdjacencyBat then loads those lists into m_dic_OID_L and m_dic_OID_R and
 * walks outward through LinAdjacency_Recur from every line whose 复合断面中心线物 field is '0', reshaping
 * each neighbour against the line it was reached from. It can afterwards snap line ends through a
 * temporary point class. The SortFHDM overloads offer nearest-neighbour chaining into groups and
 * step-by-step alignment from anchor lines, and BuffFHDM buffers lines from the position, width
 * and class lists they carry; the static distance helpers supply the vertex-to-polyline distances
 * and side votes that the neighbour searches rely on.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Info;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.GisOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.MGBaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// Holds tuning values and per-run state for the line passes. m_mapCtrl and m_mapLyrLin must be
    /// assigned before calling the SortFHDM overload that takes a list of OIDs, since only that
    /// method writes through the map's edit history.
    /// </summary>
    public class FHDMOper
    {
        /// <summary>
        /// Names of the fields BuffFHDM reads. Each holds a comma-separated list, and the position,
        /// width and class lists are matched by index.
        /// </summary>
        private const string FLD_FHDMWZ = @"复合断面位置";     //复合断面位置字段
        private const string FLD_FHDMKD = @"复合断面宽度";     //复合断面宽度字段
        private const string FLD_FHDMDL = @"复合断面地类";     //复合断面地类字段
        /// <summary>
        /// Fields of the temporary endpoint class built in LinAdjacencyBat: the OID of the line a
        /// point came from, and whether the point is that line's first vertex (true) or its last
        /// vertex (false).
        /// </summary>
        private const string FLD_XZDW_OID = @"线状地物OID";    //线状地物的OID
        private const string FLD_SFQSD = @"是否起始点";        //是否起始点
        #region 类成员
        /// <summary>
        /// Added, together with dSlitWidth, to every side of a line's bounding rectangle before the
        /// spatial-index query in SortFHDM and MarkLRLin. With the defaults 20 and 5 the box grows
        /// by 25 on each side, so lines farther away than that are never candidates.
        /// </summary>
        public double dMaxXZDWKD = 20;                  //默认20米

        public MapControl m_mapCtrl = null;             //地图控件
        public MapLayer m_mapLyrLin = null;             //地图线图层

        /// <summary>
        /// Static, so one value is shared by every instance. It is the extra distance allowed
        /// beyond the half-widths in SortFHDM's neighbour test, and the tolerance handed to
        /// LinAjacencyOper.ParallelAja.
        /// </summary>
        public static double dSlitWidth = 5;       //检查数据切除宽度
        /// <summary>
        /// Extra distance allowed in MarkLRLin. A neighbour is kept only when its averaged distance
        /// is at most the mean of the two widths plus this value: widths 4 and 6 give a limit of 5
        /// + 10 = 15.
        /// </summary>
        public double djudgeWidth = 10;            //复合断面判断宽度

        /// <summary>
        /// Built by LinAdjacencyBat from the two text fields that MarkLRLin writes. Each maps a
        /// line OID to its left or right neighbour OIDs in stored order. LinAdjacency_Recur reads
        /// them, so they must be filled first.
        /// </summary>
        private Dictionary<long, List<long>> m_dic_OID_L = null;            //复合断面左线物
        private Dictionary<long, List<long>> m_dic_OID_R = null;            //复合断面右线物
        /// <summary>
        /// Visited list for one recursive walk. LinAdjacencyBat replaces it before each start line,
        /// so a line already reshaped from one start line can be reached again from another.
        /// </summary>
        private List<long> m_lstAdjInGrp = null;                           //一组邻接线中的地物

        private bool m_bDelSharpAngle = true;                               //是否删除尖角
        /// <summary>
        /// Radian value equal to pi/30, passed to SurveyGeomOper.DelSharpAngel when
        /// m_bDelSharpAngle is true.
        /// </summary>
        private double m_dSharpAngleTolo = 0.10471975511965977;             //尖角角度,6度

        /// <summary>
        /// When true, LinAdjacencyBat records both end vertices of every line in m_sfclsPntTmp.
        /// After reshaping, it moves or extends line ends onto mismatched partner endpoints.
        /// </summary>
        private bool m_bCorrectEnd = true;                                  //是否矫正断面线,断面线有时不相连
        /// <summary>
        /// Temporary point class that is assigned only inside LinAdjacencyBat, and only when
        /// m_bCorrectEnd is set.
        /// </summary>
        private SFeatureCls m_sfclsPntTmp = null;
        #endregion

        #region 排序
        //分组排序
        public void SortFHDM(SFeatureCls sfclsLine)
        {
            // Finds, for every line, the closest qualifying neighbour on each side, then chains
            // lines into groups along those links. The spatial index built here is queried once
            // per line.
            LinIndex pIdx = new LinIndex(sfclsLine);
            QueryDef pDef = new QueryDef();
            pDef.CursorType = SetCursorType.CURSOR_ONLY;
            RecordSet pRcd = sfclsLine.Select(pDef);

            IGeometry pGeo = null;
            Record pAtt = null;

            GeoVarLine pVarline = null;
            Dictionary<long, LRLinInfo> dicOID_LRLinInfo = new Dictionary<long, LRLinInfo>();
            Dictionary<long, LRLinInfo> dicOID_LRLinInfo2 = null;                           //以宽度字段建立的字典
            Dictionary<long, FHDMObj> dicFHDMInfo = null;

            int iFld_Width = BaseFldOper.bridadorGetFieldNo(sfclsLine, "宽度", false);
            int iFld_DLBM = BaseFldOper.bridadorGetFieldNo(sfclsLine, "地类编码", false);
            pRcd.MoveFirst();
            while (!pRcd.IsEOF)
            {
                pAtt = pRcd.Att;
                // The width must be stored as a double. The unboxing cast throws for a null or any
                // other boxed type, whereas MarkLRLin parses the text instead.
                double dWidth = (double)pAtt.get_FldVal(iFld_Width);
                string strDLBM = pAtt.GetFldToStr(iFld_DLBM);

                pGeo = pRcd.Geometry;
                // Non-line records are skipped and get no entry, so they never join a group.
                if (!(pGeo is GeoVarLine))
                {
                    pRcd.MoveNext();
                    continue;
                }

                pVarline = pGeo as GeoVarLine;
                Rect pRect = pVarline.CalRect();
                Rect pRect2 = new Rect();
                // The same margin is applied on all four sides. The candidates returned still have
                // to pass the distance test below.
                pRect2.XMin = pRect.XMin - (dMaxXZDWKD + dSlitWidth);
                pRect2.XMax = pRect.XMax + (dMaxXZDWKD + dSlitWidth);
                pRect2.YMin = pRect.YMin - (dMaxXZDWKD + dSlitWidth);
                pRect2.YMax = pRect.YMax + (dMaxXZDWKD + dSlitWidth);

                List<long> lstIDNear = pIdx.RectAskToList(pRect2);
                Record pAtt2 = null;
                IGeometry pGeo2 = null;
                GeomInfo pGeoInfo2 = null;
                double dDisL = 0, dDisR = 0;
                long loidMax = 0;
                long roidMax = 0;
                LRLinInfo pLRLinInfo = new LRLinInfo();
                pLRLinInfo.strDLBM = strDLBM;
                pLRLinInfo.dKD = dWidth;
                foreach (long lOID in lstIDNear)
                {
                    // The query box contains the current line, so the line itself is skipped here
                    // instead of being measured at distance zero.
                    if (lOID == pRcd.CurrentID)
                    {
                        continue;
                    }

                    sfclsLine.Get(lOID, out pGeo2, out pAtt2, out pGeoInfo2);
                    if (!(pGeo2 is GeoVarLine))
                    {
                        continue;
                    }

                    double dWidth2 = (double)pAtt2.get_FldVal(iFld_Width);
                    GeoVarLine pVarLine2 = pGeo2 as GeoVarLine;

                    Lin2LinInfo pLin2Lin = new Lin2LinInfo();
                    // CalLineDis measures the candidate's vertices against the current line, so
                    // iDir and dAvgDis describe where the candidate lies as seen from the current
                    // line.
                    CalLineDis(pVarline, pVarLine2, ref pLin2Lin);

                    // Drops candidates farther than the mean of the two widths plus dSlitWidth.
                    // With widths 6 and 4 and dSlitWidth 5 the limit is 10, so an average distance
                    // of 10.5 is rejected.
                    if (pLin2Lin.dAvgDis > (dWidth + dWidth2) / 2 + dSlitWidth)
                    {
                        continue;
                    }

                    // Only the closest candidate per side survives, and an OID of 0 means none has
                    // been found yet. Candidates whose side vote was a tie (iDir 0) are ignored.
                    if (pLin2Lin.iDir == 1)                 //左边
                    {
                        if (loidMax == 0)
                        {
                            loidMax = lOID;
                            dDisL = pLin2Lin.dAvgDis;
                        }
                        else
                        {

                            if (pLin2Lin.dAvgDis < dDisL)
                            {
                                loidMax = lOID;
                                dDisL = pLin2Lin.dAvgDis;
                            }
                        }
                    }
                    else if (pLin2Lin.iDir == 2)            //右边
                    {
                        if (roidMax == 0)
                        {
                            roidMax = lOID;
                            dDisR = pLin2Lin.dAvgDis;
                        }
                        else
                        {
                            if (pLin2Lin.dAvgDis < dDisR)
                            {
                                roidMax = lOID;
                                dDisR = pLin2Lin.dAvgDis;
                            }
                        }
                    }
                }

                // Lines with no neighbour on either side get no entry, so they never join or start
                // a group.
                if (loidMax > 0 || roidMax > 0)
                {
                    pLRLinInfo.lOid = loidMax;
                    pLRLinInfo.rOid = roidMax;
                    pLRLinInfo.disL = dDisL;
                    pLRLinInfo.disR = dDisR;
                    dicOID_LRLinInfo.Add(pRcd.CurrentID, pLRLinInfo);
                }

                pRcd.MoveNext();
            }

            // Reorders the entries with ComparerDL_KD. The values are the same LRLinInfo objects
            // as in dicOID_LRLinInfo, so a bInFHDM flag set through either dictionary is seen by
            // both.
            dicOID_LRLinInfo2 = dicOID_LRLinInfo.OrderBy(a => a.Value, new ComparerDL_KD()).ToDictionary(b => b.Key, b => b.Value);

            //分组
            dicFHDMInfo = new Dictionary<long, FHDMObj>();
            // Each line not yet claimed by an earlier group starts a new group as its main line.
            // BuildFHDMGrp then claims lines outward along the left link (negative positions) and
            // the right link (positive positions). Because the flags live on the shared objects, a
            // line already taken as a side member is skipped when its own turn comes.
            foreach (System.Collections.Generic.KeyValuePair<long, LRLinInfo> item in dicOID_LRLinInfo2)
            {
                LRLinInfo pLRLinInfo = null;
                // TryGetValue finds the same object as item.Value, so this checks the flag that
                // earlier BuildFHDMGrp calls may have set.
                if (dicOID_LRLinInfo.TryGetValue(item.Key, out pLRLinInfo))
                {
                    if (pLRLinInfo.bInFHDM)
                    {
                        continue;
                    }
                }

                FHDMObj pFHDMObj = new FHDMObj();
                pFHDMObj.strDLBMMain = item.Value.strDLBM;
                pFHDMObj.dMainKD = item.Value.dKD;
                pFHDMObj.lOIDMain = item.Key;
                pFHDMObj.dicRelLine = new Dictionary<int, FHDMLine>();
                item.Value.bInFHDM = true;

                if (item.Value.lOid > 0)
                {
                    BuildFHDMGrp(ref pFHDMObj, item.Value.lOid, dicOID_LRLinInfo, -1);
                }
                if (item.Value.rOid > 0)
                {
                    BuildFHDMGrp(ref pFHDMObj, item.Value.rOid, dicOID_LRLinInfo, 1);
                }

                dicFHDMInfo.Add(item.Key, pFHDMObj);
            }

            // Only the group count is written to the debug log.
            DebugTool.yDebugStr(string.Format("建立复合断面【{0}】组", dicFHDMInfo.Count));
        }

        //分组平行化，大组排小组
        public void SortFHDM(SFeatureCls sfclsLine, List<long> lstOID)
        {
            //平行化近邻线
            DebugTool.yDebugStrTime("吸附宽度：" + dSlitWidth.ToString());

            // Loads every listed line. A line whose 复合断面中心线物 field reads '0' starts as updated and
            // serves as a fixed anchor that other lines are aligned to. OIDs must be unique in
            // lstOID, because Dictionary.Add throws on a repeated key.
            IGeometry pGeo = null;
            Record pAtt = null;
            GeomInfo pGeoInfo = null;
            Dictionary<long, FHDMLine> dicFHDMLine = new Dictionary<long, FHDMLine>();
            foreach (long oid in lstOID)
            {
                FHDMLine pFHDMLine = new FHDMLine();
                sfclsLine.Get(oid, out pGeo, out pAtt, out pGeoInfo);

                string strFHDMZX = pAtt.GetFldToStr(@"复合断面中心线物");
                if (strFHDMZX == "0")
                {
                    pFHDMLine.bUpdated = true;
                }

                // A null text result skips the line entirely. Text that does not parse leaves the
                // width at 0, because TryParse writes 0 on failure.
                object objWidth = pAtt.GetFldToStr("宽度");
                if (objWidth == null)
                {
                    continue;
                }

                Double.TryParse(objWidth.ToString(), out pFHDMLine.dMainKD);
                pFHDMLine.lOID = oid;
                pFHDMLine.varLine = pGeo as GeoVarLine;
                dicFHDMLine.Add(oid, pFHDMLine);
            }

            // Compares every ordered pair, which is a quadratic number of CalLineDis calls. For
            // each line it keeps the other line with the smallest minimum vertex distance on its
            // left and on its right. There is no distance limit, so any other listed line can be
            // chosen, and a tied side vote (iDir 0) records nothing.
            foreach (System.Collections.Generic.KeyValuePair<long, FHDMLine> item in dicFHDMLine)
            {
                foreach (System.Collections.Generic.KeyValuePair<long, FHDMLine> item2 in dicFHDMLine)
                {
                    if (item.Value.lOID == item2.Value.lOID)
                    {
                        continue;

                    }
                    Lin2LinInfo lin2lin1 = new Lin2LinInfo();
                    Lin2LinInfo lin2lin2 = new Lin2LinInfo();

                    // item2 is measured against item, so the side found is where item2 lies as
                    // seen from item.
                    CalLineDis(item.Value.varLine, item2.Value.varLine, ref lin2lin1);

                    switch (lin2lin1.iDir)
                    {
                        case 0:
                            break;
                        case 1:                 //左
                            // lOID_L counts as unset while it is 0 or below. After that, only a
                            // strictly smaller dMinDis replaces it.
                            if (item.Value.lOID_L <= 0)
                            {
                                item.Value.lOID_L = item2.Value.lOID;
                                item.Value.dis_L = lin2lin1.dMinDis;
                            }
                            else if (item.Value.dis_L > lin2lin1.dMinDis)
                            {
                                item.Value.lOID_L = item2.Value.lOID;
                                item.Value.dis_L = lin2lin1.dMinDis;
                            }
                            break;
                        case 2:                 //右                       
                            if (item.Value.lOID_R <= 0)
                            {
                                item.Value.lOID_R = item2.Value.lOID;
                                item.Value.dis_R = lin2lin1.dMinDis;
                            }
                            else if (item.Value.dis_R > lin2lin1.dMinDis)
                            {
                                item.Value.lOID_R = item2.Value.lOID;
                                item.Value.dis_R = lin2lin1.dMinDis;
                            }
                            break;
                    }
                }
            }

            // Spreads alignment outward from the anchors. Each pass aligns every line not yet
            // updated whose left neighbour, or else right neighbour, is already updated and for
            // which ParallelAja succeeds, and a line updated early in a pass can anchor a later
            // one in the same pass. The loop ends once all lines are updated or a pass changes
            // nothing, so lines never linked to an anchor keep their original shape.
            while (true)
            {
                bool bFinish = true;
                bool bModified = false;
                foreach (System.Collections.Generic.KeyValuePair<long, FHDMLine> item in dicFHDMLine)
                {
                    if (item.Value.bUpdated)
                    {
                        continue;
                    }
                    bFinish = false;
                    if (item.Value.lOID_L > 0)
                    {
                        // This lookup cannot fail, because lOID_L is only ever set from keys of
                        // this dictionary.
                        FHDMLine curFLine = dicFHDMLine[item.Value.lOID_L];

                        if (curFLine.bUpdated)
                        {
                            GeoVarLine tagvarLine = null;
                            if (LinAjacencyOper.ParallelAja(item.Value.varLine, curFLine.varLine, ref tagvarLine, item.Value.dMainKD, curFLine.dMainKD, dSlitWidth))
                            {
                                DebugTool.yDebugStr(string.Format("{0}根据{1}平行化", item.Value.lOID, curFLine.lOID));
                                item.Value.varLine = tagvarLine;
                                item.Value.bUpdated = true;
                                bModified = true;
                                // A successful left alignment skips the right-side attempt for
                                // this line.
                                continue;
                            }
                        }
                    }
                    if (item.Value.lOID_R > 0)
                    {
                        FHDMLine curFLine2 = dicFHDMLine[item.Value.lOID_R];
                        if (curFLine2.bUpdated)
                        {
                            GeoVarLine tagvarLine = null;
                            if (LinAjacencyOper.ParallelAja(item.Value.varLine, curFLine2.varLine, ref tagvarLine, item.Value.dMainKD, curFLine2.dMainKD, dSlitWidth))
                            {
                                DebugTool.yDebugStr(string.Format("{0}根据{1}平行化", item.Value.lOID, curFLine2.lOID));
                                item.Value.varLine = tagvarLine;
                                item.Value.bUpdated = true;
                                bModified = true;
                            }
                        }
                    }
                }
                if (bFinish)
                {
                    break;
                }
                if (!bModified)
                {//没有修改的情况下
                    break;
                }
            }

            // Writes every loaded line back, changed or not, inside one edit-history block named
            // UpdateLine, so m_mapCtrl and m_mapLyrLin must be set. Each record is registered with
            // the history before sfclsLine.Update overwrites its geometry.
            Map pMap = m_mapCtrl.ActiveMap;
            m_mapCtrl.EditHistory.Start("UpdateLine");
            m_mapCtrl.EditHistory.AppendDevEnv(pMap.Handle);
            foreach (System.Collections.Generic.KeyValuePair<long, FHDMLine> item in dicFHDMLine)
            {
                VectorAtomOperData pVecAtom = new VectorAtomOperData();
                pVecAtom.OperType = OperationType.Update;
                pVecAtom.OperDataType = OperationDataType.Geometry;
                pVecAtom.SetOperData(m_mapLyrLin, item.Value.lOID, true);
                m_mapCtrl.EditHistory.Append(pVecAtom);

                sfclsLine.Update(item.Value.lOID, item.Value.varLine, null, null);
            }
            m_mapCtrl.EditHistory.End();
            m_mapCtrl.TryRefresh();

        }
        #endregion

        //标记宽度所在左右线物
        public bool MarkLRLin(SFeatureCls sfclsLine)
        {
            // Records every nearby line on each side, not only the closest. Candidates are
            // measured with CalLineDis3, and their OIDs are stored nearest first as
            // comma-separated text in two string fields that LinAdjacencyBat later parses. Returns
            // false only when those fields can be neither found nor created, otherwise true.
            DebugTool.yDebugStr("创建空间索引");
            LinIndex pIdx = new LinIndex(sfclsLine);
            DebugTool.yDebugStr("结束创建空间索引");

            IGeometry pGeo = null;
            Record pAtt = null;

            GeoVarLine pVarline = null;

            int iFld_Width = BaseFldOper.bridadorGetFieldNo(sfclsLine, "宽度", false);
            int iFld_DLBM = BaseFldOper.bridadorGetFieldNo(sfclsLine, "地类编码", false);

            // Missing target fields are appended and then looked up again, because their numbers
            // are needed for the batch update buffer.
            int iFLDL = BaseFldOper.bridadorGetFieldNo(sfclsLine, @"复合断面左线物", false);
            int iFLDR = BaseFldOper.bridadorGetFieldNo(sfclsLine, @"复合断面右线物", false);
            //无字段则新建字段
            if (iFLDL < 0)
            {
                BaseFldOper.bridadorAppendFld(sfclsLine, @"复合断面左线物", FieldType.String, 1, 255, 2);
            }
            if (iFLDR < 0)
            {
                BaseFldOper.bridadorAppendFld(sfclsLine, @"复合断面右线物", FieldType.String, 1, 255, 2);
            }
            iFLDL = BaseFldOper.bridadorGetFieldNo(sfclsLine, @"复合断面左线物", false);
            iFLDR = BaseFldOper.bridadorGetFieldNo(sfclsLine, @"复合断面右线物", false);
            if (iFLDL < 0 || iFLDR < 0)
            {
                return false;
            }
            // The field order here fixes the value order in AddRow below: the left list first,
            // then the right.
            short[] arr = { (short)iFLDL, (short)iFLDR };

            object objWidth = null;

            QueryDef pDef = new QueryDef();
            pDef.CursorType = SetCursorType.CURSOR_UPDATEABLE;
            RecordSet pRcd = sfclsLine.Select(pDef);
            // Rows are collected in this buffer and written only when FlushBuff runs after the
            // loop.
            UpdateBuffer pBuffer = sfclsLine.BatUpdateAtt(arr);
            for (bool br = pRcd.MoveFirst(); br && !pRcd.IsBOF && !pRcd.IsEOF; br = pRcd.MoveNext())
            {
                pAtt = pRcd.Att;
                // Unlike in SortFHDM, the width is read through its text form, so a null or
                // unparsable value counts as width 0 instead of throwing.
                double dWidth = 0;
                objWidth = pAtt.get_FldVal(iFld_Width);
                if (objWidth != null)
                {
                    double.TryParse(objWidth.ToString(), out dWidth);
                }

                string strDLBM = pAtt.GetFldToStr(iFld_DLBM);

                pGeo = pRcd.Geometry;
                if (!(pGeo is GeoVarLine))
                {
                    continue;
                }
                pVarline = pGeo as GeoVarLine;
                Rect pRect = pVarline.CalRect();
                Rect pRect2 = new Rect();
                pRect2.XMin = pRect.XMin - (dMaxXZDWKD + dSlitWidth);
                pRect2.XMax = pRect.XMax + (dMaxXZDWKD + dSlitWidth);
                pRect2.YMin = pRect.YMin - (dMaxXZDWKD + dSlitWidth);
                pRect2.YMax = pRect.YMax + (dMaxXZDWKD + dSlitWidth);

                List<long> lstIDNear = pIdx.RectAskToList(pRect2);
                Record pAtt2 = null;
                IGeometry pGeo2 = null;
                GeomInfo pGeoInfo2 = null;

                long loidMax = 0;
                long roidMax = 0;

                Dictionary<long, double> dicL = new Dictionary<long, double>();
                Dictionary<long, double> dicR = new Dictionary<long, double>();
                Lin2LinInfo pLin2Lin = new Lin2LinInfo();
                GeoVarLine pVarLine2 = null;
                foreach (long lOID in lstIDNear)
                {
                    if (lOID == pRcd.CurrentID)
                    {
                        continue;
                    }

                    sfclsLine.Get(lOID, out pGeo2, out pAtt2, out pGeoInfo2);
                    if (!(pGeo2 is GeoVarLine))
                    {
                        continue;
                    }
                    //宽度约束
                    double dWidth2 = 0;
                    object objWidth2 = pAtt2.get_FldVal(iFld_Width);
                    if (objWidth2 != null)
                    {
                        double.TryParse(objWidth2.ToString(), out dWidth2);
                    }
                    pVarLine2 = pGeo2 as GeoVarLine;
                    // CalLineDis3 lowers the averaged distance to the smallest steady three-vertex
                    // average when that is smaller. This keeps a candidate that runs close over
                    // only part of its length.
                    CalLineDis3(pVarline, pVarLine2, ref pLin2Lin);
                    // A candidate is kept only when that distance is at most the mean of both
                    // widths plus djudgeWidth. With the defaults, widths 4 and 6 give 15.
                    if (pLin2Lin.dAvgDis > (dWidth + dWidth2) / 2 + djudgeWidth)
                    {
                        pVarLine2.Dispose();
                        continue;
                    }

                    // Every accepted candidate is stored with its distance. loidMax and roidMax
                    // end up holding the last accepted OID per side and only serve to tell whether
                    // any candidate was found. A tied side vote (iDir 0) stores nothing.
                    if (pLin2Lin.iDir == 1)                 //左边
                    {
                        if (loidMax == 0)
                        {
                            loidMax = lOID;
                            dicL.Add(loidMax, pLin2Lin.dAvgDis);
                        }
                        else
                        {
                            loidMax = lOID;
                            dicL.Add(loidMax, pLin2Lin.dAvgDis);
                        }


                    }
                    else if (pLin2Lin.iDir == 2)            //右边
                    {
                        if (roidMax == 0)
                        {
                            roidMax = lOID;
                            dicR.Add(roidMax, pLin2Lin.dAvgDis);
                        }
                        else
                        {
                            roidMax = lOID;
                            dicR.Add(roidMax, pLin2Lin.dAvgDis);
                        }
                    }

                    pVarLine2.Dispose();
                }

                // Lines with no accepted candidate get no row, so any lists already in their
                // fields stay as they were.
                if (loidMax > 0 || roidMax > 0)
                {

                    // Sorted by ascending distance before joining. For example, left candidates 12
                    // at 3.5 and 7 at 1.2 become the text 7,12, and a side with no candidate
                    // becomes an empty string.
                    System.Collections.Generic.Dictionary<long, double> pDicSortL = dicL.OrderBy(a => a.Value).ToDictionary(c => c.Key, c => c.Value);
                    System.Collections.Generic.Dictionary<long, double> pDicSortR = dicR.OrderBy(a => a.Value).ToDictionary(c => c.Key, c => c.Value);

                    string strLOIDs = "";
                    foreach (System.Collections.Generic.KeyValuePair<long, double> item in pDicSortL)
                    {
                        strLOIDs += item.Key.ToString();
                        strLOIDs += ",";
                    }
                    strLOIDs = strLOIDs.TrimEnd(',');

                    string strROIDs = "";
                    foreach (System.Collections.Generic.KeyValuePair<long, double> item in pDicSortR)
                    {
                        strROIDs += item.Key.ToString();
                        strROIDs += ",";
                    }
                    strROIDs = strROIDs.TrimEnd(',');

                    pBuffer.AddRow(pRcd.CurrentID, new object[] { strLOIDs, strROIDs });
                }

                pVarline.Dispose();
            }
            pDef.Dispose();
            pRcd.Dispose();
            pBuffer.FlushBuff();
            pBuffer.Dispose();
            return true;
        }

        //邻接分组平行化
        public bool LinAdjacencyBat(SFeatureCls sfclsLine)
        {
            // Reshapes neighbour groups in three steps. It loads the neighbour lists from the two
            // text fields, then starts LinAdjacency_Recur from every line whose 复合断面中心线物 field is
            // '0'. When m_bCorrectEnd is set, it then repairs line ends using a temporary class of
            // the original endpoints. Always returns true.
            DataBase pDBPnt = null;
            //矫正端点
            if (m_bCorrectEnd)
            {
                // Each temporary point carries its source line OID as a double and a start flag,
                // so a topology error can be traced back to one end of one line.
                Fields pFlds = new Fields();
                Field pFld1 = new Field();
                pFld1.FieldName = FLD_XZDW_OID;
                pFld1.FieldType = FieldType.Double;
                pFld1.MskLength = 15;
                pFld1.Editable = 1;
                Field pFld2 = new Field();
                pFld2.FieldName = FLD_SFQSD;
                pFld2.FieldType = FieldType.Bool;
                pFld2.MskLength = 1;
                pFld2.Editable = 1;

                pFlds.AppendField(pFld1);
                pFlds.AppendField(pFld2);

                m_sfclsPntTmp = BaseClsOper.bridadorOpenTempSFCls(GeomType.enumGEOPOINT, pFlds, ref pDBPnt);
            }


            QueryDef pDef = new QueryDef();
            pDef.CursorType = SetCursorType.CURSOR_UPDATEABLE;
            RecordSet pRcd = sfclsLine.Select(pDef);

            m_dic_OID_L = new Dictionary<long, List<long>>();
            m_dic_OID_R = new Dictionary<long, List<long>>();

            Record pAtt = null;
            GeoVarLine pVarline = null;
            pRcd.MoveFirst();
            while (!pRcd.IsEOF)
            {
                pAtt = pRcd.Att;
                if (!(pRcd.Geometry is GeoVarLine))
                {
                    pRcd.MoveNext();
                    continue;
                }
                pVarline = pRcd.Geometry as GeoVarLine;

                #region 从字段获取关联的线物
                // Each field is split on commas. Parts that do not parse as long are dropped, and
                // a line gets a dictionary entry only when at least one OID survives; the lists
                // keep the nearest-first order MarkLRLin wrote.
                string strOIDL = pAtt.GetFldToStr(@"复合断面左线物");
                string strOIDR = pAtt.GetFldToStr(@"复合断面右线物");

                if (strOIDL != null)
                {
                    List<long> key = new List<long>();
                    string[] strOIDs = strOIDL.Split(',');
                    for (int i = 0; i < strOIDs.Length; ++i)
                    {
                        long oid = 0;
                        if (long.TryParse(strOIDs[i], out oid))
                        {
                            key.Add(oid);
                        }
                    }
                    if (key.Count > 0)
                    {
                        m_dic_OID_L.Add(pRcd.CurrentID, key);
                    }
                }
                if (strOIDR != null)
                {
                    List<long> key = new List<long>();
                    string[] strOIDs = strOIDR.Split(',');
                    for (int i = 0; i < strOIDs.Length; ++i)
                    {
                        long oid = 0;
                        if (long.TryParse(strOIDs[i], out oid))
                        {
                            key.Add(oid);
                        }
                    }
                    if (key.Count > 0)
                    {
                        m_dic_OID_R.Add(pRcd.CurrentID, key);
                    }
                }

                #endregion
                //记录进临时图层
                if (m_bCorrectEnd)
                {
                    // Two points per line go into the temporary class before any reshaping: the
                    // first vertex flagged true and the last flagged false. The same Record is
                    // reused, with only the flag changed for the second point.
                    Record pTmpAtt = new Record();
                    pTmpAtt.Fields = m_sfclsPntTmp.Fields;
                    pTmpAtt.set_FldVal(FLD_XZDW_OID, pRcd.CurrentID);
                    pTmpAtt.set_FldVal(FLD_SFQSD, true);
                    Dot3D pPnt3D = pVarline.Get3D(0);
                    GeoPoints pGeoPnts = new GeoPoints();
                    pGeoPnts.Append(pPnt3D);
                    m_sfclsPntTmp.Append(pGeoPnts, pTmpAtt, null);

                    pTmpAtt.set_FldVal(FLD_XZDW_OID, pRcd.CurrentID);
                    pTmpAtt.set_FldVal(FLD_SFQSD, false);
                    Dot3D pPnt3D2 = pVarline.Get3D(pVarline.DotNum - 1);
                    GeoPoints pGeoPnts2 = new GeoPoints();
                    pGeoPnts2.Append(pPnt3D2);
                    m_sfclsPntTmp.Append(pGeoPnts2, pTmpAtt, null);
                }

                pRcd.MoveNext();
            }

            // Closes the batch that received the endpoints and opens an add batch, which stays
            // open through the grouping step until the EndBatch below.
            if (m_sfclsPntTmp != null)
            {
                m_sfclsPntTmp.EndBatch();
                m_sfclsPntTmp.BeginBatch(BatchType.enumBatAdd);
            }

            //建立组
            QueryDef pDef2 = new QueryDef();
            pDef2.CursorType = SetCursorType.CURSOR_UPDATEABLE;
            // Only lines whose 复合断面中心线物 field is '0' start a walk. LinAdjacency_Recur also leaves
            // such lines unreshaped when it meets them as neighbours.
            pDef2.Filter = string.Format("{0}='0'", @"复合断面中心线物");
            RecordSet pRcd2 = sfclsLine.Select(pDef2);
            pRcd2.MoveFirst();
            while (!pRcd2.IsEOF)
            {
                // A fresh visited list per start line keeps one walk from looping back onto lines
                // it has already handled.
                m_lstAdjInGrp = new List<long>();
                LinAdjacency_Recur(sfclsLine, pRcd2.CurrentID);
                pRcd2.MoveNext();
            }

            if (m_sfclsPntTmp != null)
            {
                m_sfclsPntTmp.EndBatch();
            }

            //矫正端点
            if (m_bCorrectEnd)
            {
                //拓扑检查断文线端点
                SPTopologyChecker pTopologyChecker = new SPTopologyChecker();
                // Runs a point-must-coincide-with-point check with tolerance 0.0001 on the
                // endpoint class. Each reported error names two temporary points, and their stored
                // OIDs and start flags identify the two line ends involved.
                pTopologyChecker.SetCheckSfcls(m_sfclsPntTmp, null);
                pTopologyChecker.AddTopologyRule(SPTopologyRuleType.enumSPRULE_POINT_MUST_COINCIDENT_WITH_POINT);

                SPTopologyCheckParameter pTopologyCheckerPara = new SPTopologyCheckParameter();
                pTopologyCheckerPara.Tolerance = 0.0001;

                SPTopologyErrorManager pErrorManager = new SPTopologyErrorManager();

                //检查拓扑错误
                bool bOK = pTopologyChecker.CheckTopology(pTopologyCheckerPara, pErrorManager);
                if (bOK)
                {
                    int iErrorNum = pErrorManager.GetCurrentErrorNum();
                    for (int i = 0; i < iErrorNum; ++i)
                    {
                        SPTopologyErrorInfo pErrorInfo = pErrorManager.GetTopoError(i);

                        Record pPntAtt1 = m_sfclsPntTmp.GetAtt(pErrorInfo.SrcSfclsOid);
                        Record pPntAtt2 = m_sfclsPntTmp.GetAtt(pErrorInfo.ReferSfclsOid);

                        // Pairs whose stored line OID is missing or does not parse are skipped.
                        long lOID1 = 0;
                        object objFld = pPntAtt1.get_FldVal(FLD_XZDW_OID);
                        if (objFld == null || !long.TryParse(objFld.ToString(), out lOID1))
                        {
                            continue;
                        }
                        long lOID2 = 0;
                        objFld = pPntAtt2.get_FldVal(FLD_XZDW_OID);
                        if (objFld == null || !long.TryParse(objFld.ToString(), out lOID2))
                        {
                            continue;
                        }

                        bool bStart1 = (bool)pPntAtt1.get_FldVal(FLD_SFQSD);
                        bool bStart2 = (bool)pPntAtt2.get_FldVal(FLD_SFQSD);

                        //以第一条线物为基础更新
                        GeoVarLine pVarLin1 = sfclsLine.GetGeometry(lOID1) as GeoVarLine;
                        GeoVarLine pVarLin2 = sfclsLine.GetGeometry(lOID2) as GeoVarLine;
                        if (pVarLin1 == null || pVarLin2 == null)
                        {
                            continue;
                        }

                        // Both lines need at least two vertices, because the second line's vertex
                        // next to its end is used in the direction test.
                        if (pVarLin1.DotNum < 2 || pVarLin2.DotNum < 2)
                        {
                            continue;
                        }

                        Dot pDotS = bStart1 ? pVarLin1.Get2D(0) : pVarLin1.Get2D(pVarLin1.DotNum - 1);
                        Dot pDotE = bStart2 ? pVarLin2.Get2D(0) : pVarLin2.Get2D(pVarLin2.DotNum - 1);
                        // Ends already within 0.0001 of each other are left alone.
                        if (!BaseGeometryOper.IsDotEquel(pDotS, pDotE, 0.0001))
                        {
                            // Chooses between moving and extending. vec1 runs from the second
                            // line's end along that line, and vec2 runs from that end to the first
                            // line's end. If they are less than 90 degrees apart, the first line's
                            // end is moved onto the target; otherwise the target is added as a new
                            // vertex. For example, vectors (10,0) and (3,1) are about 18 degrees
                            // apart, so the end is moved.
                            Dot pDotE2 = bStart2 ? pVarLin2.Get2D(1) : pVarLin2.Get2D(pVarLin2.DotNum - 2);
                            Dot pDotVec1 = new Dot(pDotE2.X - pDotE.X, pDotE2.Y - pDotE.Y);
                            Dot pDotVec2 = new Dot(pDotS.X - pDotE.X, pDotS.Y - pDotE.Y);
                            double dAngle = BaseGeometryOper.CalAngleOf2Vec(pDotVec1, pDotVec2);

                            bool bIsEqual = Math.Abs(dAngle) < Math.PI / 2;
                            if (!bIsEqual)
                            {
                                // For a start end the target dot goes in through Insert with index
                                // -1; for a last end it is appended.
                                if (bStart1)
                                {
                                    Dots pDots = new Dots();
                                    pDots.Append(pDotE);
                                    pVarLin1.Insert(-1, pDots);
                                }
                                else
                                {
                                    pVarLin1.Append(pDotE);
                                }
                            }
                            else
                            {
                                if (bStart1)
                                {
                                    pVarLin1.Update(0, pDotE);
                                }
                                else
                                {
                                    pVarLin1.Update(pVarLin1.DotNum - 1, pDotE);
                                }
                            }
                            sfclsLine.Update(lOID1, pVarLin1, null, null);
                        }
                    }
                }
            }

            //删除临时
            if (m_sfclsPntTmp != null)
            {
                // Frees the temporary point class together with the database returned when it was
                // opened.
                BaseClsOper.bridadorFreeTempCls(m_sfclsPntTmp, pDBPnt);
            }
            return true;
        }

        //插入节点
        public bool InsertDot(SFeatureCls sfclsLin, double dMaxInterval)
        {
            // Passes the handle of each line and dMaxInterval to SurveyGeomOper.AddDots2AnyLin,
            // then writes that same geometry object back to its record. Non-line records are
            // skipped, and the method always returns true.
            QueryDef pQue3 = new QueryDef();
            pQue3.CursorType = SetCursorType.CURSOR_DYNASET;
            RecordSet pRcd3 = sfclsLin.Select(pQue3);
            GeoVarLine pVarLine = null;
            IGeometry pGeo = null;
            pRcd3.MoveFirst();
            while (!pRcd3.IsEOF)
            {
                pGeo = pRcd3.Geometry;
                if (!(pGeo is GeoVarLine))
                {
                    pRcd3.MoveNext();
                    continue;
                }
                pVarLine = pGeo as GeoVarLine;
                SurveyGeomOper.AddDots2AnyLin(pVarLine.Handle, dMaxInterval); ;
                sfclsLin.Update(pRcd3.CurrentID, pVarLine, null, null);
                pRcd3.MoveNext();
            }

            return true;
        }

        //邻接一组
        #region
        public bool LinAdjacency_Recur(SFeatureCls sfclsLin, long loid, long lOIDSrc = 0)
        {
            // Reshapes the neighbours of line loid against it, then recurses into each neighbour
            // with loid as the source, so a group spreads outward ring by ring. Each call reads
            // its main line fresh from sfclsLin, so the geometry just written for a neighbour
            // becomes the base for the next ring. m_lstAdjInGrp, m_dic_OID_L and m_dic_OID_R must
            // be set before the first call.
            if (!m_lstAdjInGrp.Contains(loid))
            {
                m_lstAdjInGrp.Add(loid);
            }

            List<long> lstOID_L = null;
            List<long> lstOID_R = null;
            Record pMainAtt = null;
            IGeometry pMainGeo = null;
            GeomInfo pMainGeoInfo = null;

            sfclsLin.Get(loid, out pMainGeo, out pMainAtt, out pMainGeoInfo);

            GeoVarLine pMainLine = pMainGeo as GeoVarLine;
            if (pMainLine == null)
            {
                return false;
            }

            // Returns false when the main geometry is not a line or its width is null. A width
            // that does not parse counts as 0.
            double dWidthMain = 0;
            object objWidth = pMainAtt.get_FldVal("宽度");
            if (objWidth == null)
            {
                return false;
            }
            double.TryParse(objWidth.ToString(), out dWidthMain);

            m_dic_OID_L.TryGetValue(loid, out lstOID_L);
            m_dic_OID_R.TryGetValue(loid, out lstOID_R);
            // A side whose list contains lOIDSrc faces the line this call came from, and that
            // whole side is skipped. For example, with A as the start line and B on A's right, the
            // call for B finds A in B's left list, so only B's right side is followed. The start
            // call passes 0, so both of its sides are followed.
            if (lstOID_L != null && lstOID_L.Count > 0 && !lstOID_L.Contains(lOIDSrc))
            {//如果存在左线物,并且左线物不包含原始线物号
                foreach (long item in lstOID_L)
                {
                    // Neighbours already visited in this walk are skipped. A neighbour joins the
                    // visited list only when its own recursive call starts.
                    if (!m_lstAdjInGrp.Contains(item))
                    {
                        Record pSliceAtt = null;
                        IGeometry pSliceGeo = null;
                        GeomInfo pSliceGeoInfo = null;
                        sfclsLin.Get(item, out pSliceGeo, out pSliceAtt, out pSliceGeoInfo);
                        GeoVarLine pSliceLine = pSliceGeo as GeoVarLine;
                        if (pSliceLine == null)
                        {
                            continue;
                        }
                        double dWidth = 0;
                        object objWidth2 = pSliceAtt.get_FldVal("宽度");
                        // A null neighbour width ends the whole call with false, so the remaining
                        // neighbours, including the entire right side, are not processed.
                        if (objWidth2 == null)
                        {
                            return false;
                        }
                        double.TryParse(objWidth2.ToString(), out dWidth);

                        //断面线不需要平行
                        string strIsFHDMLin = pSliceAtt.GetFldToStr(@"复合断面中心线物");
                        // Lines flagged '0' are start lines of their own walks, so they are
                        // neither reshaped nor followed from here.
                        if (strIsFHDMLin == "0")
                        {
                            continue;
                        }

                        LinInfo pLinInfo = new LinInfo();
                        // The same LinInfo, with OutClr {7,7,7}, is passed to every update of this
                        // neighbour below.
                        pLinInfo.OutClr = new int[] { 7, 7, 7 };

                        GeoVarLine tagVarLin = null;
                        // The neighbour is reshaped against the current main line using both
                        // widths and dSlitWidth, and the result arrives in tagVarLin.
                        LinAjacencyOper.ParallelAja(pSliceLine, pMainLine, ref tagVarLin, dWidth, dWidthMain, dSlitWidth);
                        if (tagVarLin != null)
                        {
                            // With sharp-angle removal on, the simplified line is stored when it
                            // has more than one vertex; otherwise the unsimplified result is
                            // stored if it has more than one vertex. A null result writes nothing.
                            if (m_bDelSharpAngle)
                            {
                                //删除尖角
                                GeoVarLine tagvarline_No_Sharpangle = null;
                                SurveyGeomOper.DelSharpAngel(tagVarLin, ref tagvarline_No_Sharpangle, m_dSharpAngleTolo);
                                if (tagvarline_No_Sharpangle != null && tagvarline_No_Sharpangle.DotNum > 1)
                                {
                                    sfclsLin.Update(item, tagvarline_No_Sharpangle, null, pLinInfo);
                                }
                                else
                                {
                                    if (tagVarLin.DotNum > 1)
                                    {
                                        sfclsLin.Update(item, tagVarLin, null, pLinInfo);
                                    }
                                }
                            }
                            else
                            {
                                if (tagVarLin.DotNum > 1)
                                {
                                    sfclsLin.Update(item, tagVarLin, null, pLinInfo);
                                }
                            }
                        }

                        // Recursion happens even when nothing was written, so this neighbour's own
                        // neighbours are still reached.
                        LinAdjacency_Recur(sfclsLin, item, loid);
                    }
                }
            }

            // The right side follows the same steps as the left side, with the same source-side
            // and visited checks.
            if (lstOID_R != null && lstOID_R.Count > 0 && !lstOID_R.Contains(lOIDSrc))
            {
                foreach (long item in lstOID_R)
                {
                    if (!m_lstAdjInGrp.Contains(item))
                    {
                        Record pSliceAtt = null;
                        IGeometry pSliceGeo = null;
                        GeomInfo pSliceGeoInfo = null;
                        sfclsLin.Get(item, out pSliceGeo, out pSliceAtt, out pSliceGeoInfo);

                        GeoVarLine pSliceLine = pSliceGeo as GeoVarLine;
                        double dWidth2 = 0;
                        object objWidth2 = pSliceAtt.get_FldVal("宽度");
                        if (objWidth2 == null)
                        {
                            return false;
                        }
                        double.TryParse(objWidth2.ToString(), out dWidth2);

                        //断面线不需要平行
                        string strIsFHDMLin = pSliceAtt.GetFldToStr(@"复合断面中心线物");
                        if (strIsFHDMLin == "0")
                        {
                            continue;
                        }

                        LinInfo pLinInfo = new LinInfo();
                        pLinInfo.OutClr = new int[] { 7, 7, 7 };

                        GeoVarLine tagVarLin = null;
                        LinAjacencyOper.ParallelAja(pSliceLine, pMainLine, ref tagVarLin, dWidth2, dWidthMain, dSlitWidth);
                        if (tagVarLin != null)
                        {
                            if (m_bDelSharpAngle)
                            {
                                //删除尖角
                                GeoVarLine tagvarline_No_Sharpangle = null;
                                SurveyGeomOper.DelSharpAngel(tagVarLin, ref tagvarline_No_Sharpangle, m_dSharpAngleTolo);
                                if (tagvarline_No_Sharpangle != null && tagvarline_No_Sharpangle.DotNum > 1)
                                {
                                    sfclsLin.Update(item, tagvarline_No_Sharpangle, null, pLinInfo);
                                }
                                else
                                {
                                    if (tagVarLin.DotNum > 1)
                                    {
                                        sfclsLin.Update(item, tagVarLin, null, pLinInfo);
                                    }
                                }
                            }
                            else
                            {
                                if (tagVarLin.DotNum > 1)
                                {
                                    sfclsLin.Update(item, tagVarLin, null, pLinInfo);
                                }
                            }
                        }

                        LinAdjacency_Recur(sfclsLin, item, loid);
                    }
                }

            }
            // Reached unless an earlier check returned false. The results of the nested calls are
            // not inspected, so a false deeper down does not stop this level.
            return true;
        }


        #endregion

        #region 建立复合断面组
        public bool BuildFHDMGrp(ref FHDMObj fhdmObj, long lOID, Dictionary<long, LRLinInfo> dicOID_LRLinInfo, int iLorR)
        {
            // Adds line lOID to the chain of fhdmObj on one side, then follows its links away from
            // the previous chain member. Returns false for a non-positive OID, a line without an
            // LRLinInfo entry, or a line already claimed by some group. The flag is set before
            // recursing, so a cycle of links cannot loop.
            if (lOID <= 0)
            {
                return false;
            }

            LRLinInfo pLRLinInfo = null;
            if (!dicOID_LRLinInfo.TryGetValue(lOID, out pLRLinInfo))
            {
                return false;
            }

            if (pLRLinInfo.bInFHDM)
            {
                return false;
            }
            pLRLinInfo.bInFHDM = true;

            FHDMLine pLine = new FHDMLine();
            pLine.dMainKD = pLRLinInfo.dKD;
            pLine.strDLBM = pLRLinInfo.strDLBM;
            pLine.lOID = lOID;

            // Positions count outward from the main line at 0: right members get 1, 2, 3 and so
            // on, left members -1, -2, -3, so the keys of dicRelLine never collide within a group.
            if (iLorR > 0)
            {
                pLine.iPos = fhdmObj.iRLinCount + 1;
                fhdmObj.iRLinCount++;
            }
            else
            {
                pLine.iPos = -fhdmObj.iLLinCount - 1;
                fhdmObj.iLLinCount++;
            }
            fhdmObj.dicRelLine.Add(pLine.iPos, pLine);

            // The previous member sits one step closer to 0, and position 0 stands for the main
            // line. For example, take main A with right member B whose links are lOid A and rOid
            // C. B gets position 1 and its previous member is A; B's lOid matches A, so C is tried
            // next at position 2.
            int iPrevPos = iLorR > 0 ? pLine.iPos - 1 : pLine.iPos + 1;
            long lOIDPrev = iPrevPos == 0 ? fhdmObj.lOIDMain : fhdmObj.dicRelLine[iPrevPos].lOID;

            // The chain continues through rOid when lOid is the previous line or unset, otherwise
            // through lOid when rOid is the previous line or unset. When both links are set to
            // other lines, the chain stops here.
            if (pLRLinInfo.lOid == lOIDPrev || pLRLinInfo.lOid <= 0)
            {
                BuildFHDMGrp(ref fhdmObj, pLRLinInfo.rOid, dicOID_LRLinInfo, iLorR);
            }
            else if (pLRLinInfo.rOid == lOIDPrev || pLRLinInfo.rOid <= 0)
            {
                BuildFHDMGrp(ref fhdmObj, pLRLinInfo.lOid, dicOID_LRLinInfo, iLorR);
            }

            return true;
        }

        #endregion

        #region 求线线最短距离

        //求两条线的距离
        public static bool CalLineDis(GeoVarLine varLine1, GeoVarLine varLine2, ref Lin2LinInfo lin2linInfo)
        {
            // Measures every vertex of varLine2 against the polyline of varLine1. It fills
            // dMaxDis, dMinDis, the average dAvgDis, and a side vote iDir: 1 when more vertices
            // count as left, 2 when more count as right, 0 on a tie. Always returns true.
            Dots dots1 = varLine1.Get2Dots();
            lin2linInfo.dMaxDis = 0;
            // 10000 is the start value, so dMinDis stays 10000 if every vertex is at least that
            // far away.
            lin2linInfo.dMinDis = 10000;

            double dDisSum = 0;
            int iDirL = 0;          //左边
            int iDirR = 0;          //右边
            for (int i = 0; i < varLine2.DotNum; ++i)
            {
                Dot dot2 = varLine2.Get2D(i);

                Dot dotNearest = new Dot();
                Dot dotPre = new Dot();
                Dot dotNext = new Dot();

                // DistancePnt2Lin returns -1 when varLine1 has fewer than two vertices, and that
                // -1 then enters the sum and the minimum.
                double dDis = DistancePnt2Lin(dot2, dots1, ref dotNearest, ref dotPre, ref dotNext);
                //和最大点距
                if (dDis > lin2linInfo.dMaxDis)
                {
                    lin2linInfo.dMaxDis = dDis;
                }
                //和最小点距
                if (dDis < lin2linInfo.dMinDis)
                {
                    lin2linInfo.dMinDis = dDis;
                }
                dDisSum += dDis;



                //左右
                double dAngle = BaseGeometryOper.CalAngleOf2Vec(new Dot(dotNext.X - dotPre.X, dotNext.Y - dotPre.Y),
                                            new Dot(dotNearest.X - dot2.X, dotNearest.Y - dot2.Y));
                // The angle is taken between the direction of the nearest segment and the vector
                // from the vertex to its nearest point, and a positive angle counts for iDirL. For
                // example, three positive and two non-positive angles give iDir 1.
                if (dAngle > 0.0)
                {
                    iDirL++;
                }
                else
                {
                    iDirR++;
                }
            }

            if (iDirL > iDirR)
            {
                lin2linInfo.iDir = 1;
            }
            else if (iDirL < iDirR)
            {
                lin2linInfo.iDir = 2;
            }
            else
            {
                lin2linInfo.iDir = 0;
            }

            // For a varLine2 with no vertices this divides 0 by 0 and yields NaN.
            lin2linInfo.dAvgDis = dDisSum / varLine2.DotNum;

            return true;
        }

        //此算法暂时未使用
        public static bool CalLineDis2(GeoVarLine varLine1, GeoVarLine varLine2, ref Lin2LinInfo lin2linInfo)
        {
            // Works like CalLineDis, but prefers to average only the vertices whose connecting
            // vector is nearly perpendicular to the nearest segment. It also disposes the Dot
            // objects it creates.
            Dots dots1 = varLine1.Get2Dots();
            lin2linInfo.dMaxDis = 0;
            lin2linInfo.dMinDis = 10000;
            lin2linInfo.iDir = 0;

            double dDisSum = 0;
            double dDisSumAp = 0;
            int iDirL = 0;          //左边
            int iDirR = 0;          //右边
            int iDirSumAp = 0;          //可用计数

            for (int i = 0; i < varLine2.DotNum; ++i)
            {
                Dot dot2 = varLine2.Get2D(i);

                Dot dotNearest = new Dot();
                Dot dotPre = new Dot();
                Dot dotNext = new Dot();
                double dDis = DistancePnt2Lin(dot2, dots1, ref dotNearest, ref dotPre, ref dotNext);
                //和最大点距
                if (dDis > lin2linInfo.dMaxDis)
                {
                    lin2linInfo.dMaxDis = dDis;
                }
                //和最小点距
                if (dDis < lin2linInfo.dMinDis)
                {
                    lin2linInfo.dMinDis = dDis;
                }
                dDisSum += dDis;

                Dot dotVec1 = new Dot(dotNext.X - dotPre.X, dotNext.Y - dotPre.Y);
                Dot dotVec2 = new Dot(dotNearest.X - dot2.X, dotNearest.Y - dot2.Y);
                double dAngle = BaseGeometryOper.CalAngleOf2Vec(dotVec1, dotVec2);
                dotVec1.Dispose();
                dotVec2.Dispose();

                //筛选可用范围
                if (Math.Abs(Math.PI / 2 - Math.Abs(dAngle)) < Math.PI / 6)
                {
                    dDisSumAp += dDis;
                    iDirSumAp++;
                }

                //左右
                if (dAngle > 0.0)
                {
                    iDirL++;
                }
                else
                {
                    iDirR++;
                }

                dot2.Dispose();
                dotNearest.Dispose();
                dotPre.Dispose();
                dotNext.Dispose();
            }

            if (iDirL > iDirR)
            {
                lin2linInfo.iDir = 1;
            }
            else if (iDirL < iDirR)
            {
                lin2linInfo.iDir = 2;
            }
            else
            {
                lin2linInfo.iDir = 0;
            }

            // The perpendicular-only average is used once at least two vertices qualify; otherwise
            // the plain average over all vertices is used.
            if (iDirSumAp > 1)
                lin2linInfo.dAvgDis = dDisSumAp / iDirSumAp;
            else
                lin2linInfo.dAvgDis = dDisSum / varLine2.DotNum;

            dots1.Dispose();

            return true;
        }

        //此算法目前使用
        public static bool CalLineDis3(GeoVarLine varLine1, GeoVarLine varLine2, ref Lin2LinInfo lin2linInfo)
        {
            // Extends CalLineDis2 with a running window over three consecutive vertex distances.
            // Whenever the window is full and passes IsDisLegal, its mean becomes a candidate, and
            // the smallest candidate replaces the average if it is lower. A line that runs close
            // and steady over part of its length thus counts as near even when other parts drift
            // away.
            Dots dots1 = varLine1.Get2Dots();
            lin2linInfo.dMaxDis = 0;
            lin2linInfo.dMinDis = 10000;
            lin2linInfo.iDir = 0;

            double dDisSum = 0;
            double dDisSumAp = 0;
            int iDirL = 0;          //左边
            int iDirR = 0;          //右边
            int iDirSumAp = 0;          //可用计数

            // Holds the three most recent distances in vertex order, with -1 marking an empty
            // slot.
            double[] arrTop3 = { -1, -1, -1 };                   //距离方向小到大
            double dMinDis = 10000;

            for (int i = 0; i < varLine2.DotNum; ++i)
            {
                Dot dot2 = varLine2.Get2D(i);

                Dot dotNearest = new Dot();
                Dot dotPre = new Dot();
                Dot dotNext = new Dot();
                double dDis = DistancePnt2Lin(dot2, dots1, ref dotNearest, ref dotPre, ref dotNext);
                //和最大点距
                if (dDis > lin2linInfo.dMaxDis)
                {
                    lin2linInfo.dMaxDis = dDis;
                }
                //和最小点距
                if (dDis < lin2linInfo.dMinDis)
                {
                    lin2linInfo.dMinDis = dDis;
                }

                //获取top3
                bool bTop3NotFill = true;
                // Fills the first empty slot. bTop3NotFill stays true only when no slot was empty;
                // the window then shifts left and takes the new distance as its third value.
                for (int j = 0; j < 3; ++j)
                {
                    if (arrTop3[j] < 0)
                    {
                        bTop3NotFill = false;
                        arrTop3[j] = dDis;
                        break;
                    }
                }
                if (bTop3NotFill)
                {
                    arrTop3[0] = arrTop3[1];
                    arrTop3[1] = arrTop3[2];
                    arrTop3[2] = dDis;
                }
                // The window is tested once its third slot is filled and on every shifted step
                // after that. For example, distances 2.0, 2.1 and 2.2 pass and give a candidate
                // mean of 2.1.
                if (bTop3NotFill || arrTop3[2] > 0)
                {
                    bool bIsAvail = IsDisLegal(arrTop3);
                    if (bIsAvail)
                    {
                        double dAvg = (arrTop3[0] + arrTop3[1] + arrTop3[2]) / 3;
                        if (dAvg < dMinDis)
                        {
                            dMinDis = dAvg;
                        }
                    }
                }

                dDisSum += dDis;

                Dot dotVec1 = new Dot(dotNext.X - dotPre.X, dotNext.Y - dotPre.Y);
                Dot dotVec2 = new Dot(dotNearest.X - dot2.X, dotNearest.Y - dot2.Y);
                double dAngle = BaseGeometryOper.CalAngleOf2Vec(dotVec1, dotVec2);
                dotVec1.Dispose();
                dotVec2.Dispose();

                //筛选可用范围
                if (Math.Abs(Math.PI / 2 - Math.Abs(dAngle)) < Math.PI / 6)
                {
                    dDisSumAp += dDis;
                    iDirSumAp++;
                }

                //左右
                if (dAngle > 0.0)
                {
                    iDirL++;
                }
                else
                {
                    iDirR++;
                }

                dot2.Dispose();
                dotNearest.Dispose();
                dotPre.Dispose();
                dotNext.Dispose();
            }

            if (iDirL > iDirR)
            {
                lin2linInfo.iDir = 1;
            }
            else if (iDirL < iDirR)
            {
                lin2linInfo.iDir = 2;
            }
            else
            {
                lin2linInfo.iDir = 0;
            }

            if (iDirSumAp > 1)
                lin2linInfo.dAvgDis = dDisSumAp / iDirSumAp;
            else
                lin2linInfo.dAvgDis = dDisSum / varLine2.DotNum;

            //kill min
            if (dMinDis < lin2linInfo.dAvgDis)
            {
                // With no legal window dMinDis is still 10000, so the earlier average is kept
                // unless it exceeds 10000.
                lin2linInfo.dAvgDis = dMinDis;
            }

            dots1.Dispose();

            return true;
        }

        //此算法目前使用
        private static bool IsDisLegal(double[] arrDis, double dRateTol = 0.3)
        {
            // Accepts three distances only when all are positive and their relative changes are
            // small. The positive check also keeps the divisions below from dividing by zero. Only
            // the first three entries are compared, so the array needs at least three.
            for (int i = 0; i < arrDis.Length; ++i)
            {
                if (arrDis[i] <= 0)
                {
                    return false;
                }
            }
            // Rejects when both neighbouring steps change by more than dRateTol relative to their
            // earlier value, or when the first and third values differ by more than that. With
            // 0.3: 2.0, 5.0, 2.1 gives 1.5 and 0.58, rejected; 2.0, 2.5, 2.9 gives 0.25 and 0.16
            // but 0.45 from first to third, rejected; 2.0, 2.1, 2.2 passes.
            double dRate1 = Math.Abs(arrDis[0] - arrDis[1]) / arrDis[0];
            double dRate2 = Math.Abs(arrDis[1] - arrDis[2]) / arrDis[1];
            double dRate3 = Math.Abs(arrDis[0] - arrDis[2]) / arrDis[0];
            if ((dRate1 > dRateTol && dRate2 > dRateTol) || dRate3 > dRateTol)
            {
                return false;
            }
            return true;
        }

        //点到线距离
        public static double DistancePnt2Lin(Dot dot, Dots dotsLin, ref Dot dotNearest, ref Dot dotPre, ref Dot dotNext)
        {
            // Returns the shortest distance from dot to any segment of dotsLin. It writes that
            // segment's ends into dotPre and dotNext and its closest point into dotNearest. These
            // outputs must already be Dot objects, because only their X and Y are assigned.
            // Returns -1 for null input or fewer than two points, leaving the outputs untouched.
            if (dot == null || dotsLin == null)
            {
                return -1;
            }

            double dDis = 0;                            //距离点最近的距离
            double dDisMin = -1;                        //最短距离
            Dot dot_i = null;                           //第i个点
            Dot dot_i1 = null;                          //第i个点的后一个点
            for (int i = 1; i < dotsLin.Count; ++i)
            {
                dot_i = dotsLin.GetItem(i - 1);
                dot_i1 = dotsLin.GetItem(i);
                if (dot_i == null || dot_i1 == null)
                {
                    continue; ;
                }
                Dot pDotNear = new Dot();

                //求点到线的距离
                dDis = DistancePnt2Segment(dot, dot_i, dot_i1, ref pDotNear);
                if (i == 1)
                {
                    dDisMin = dDis;
                    dotNearest.X = pDotNear.X;
                    dotNearest.Y = pDotNear.Y;
                    dotPre.X = dot_i.X;
                    dotPre.Y = dot_i.Y;
                    dotNext.X = dot_i1.X;
                    dotNext.Y = dot_i1.Y;
                }
                else
                {
                    // Only a strictly smaller distance replaces the best one, so on a tie the
                    // earlier segment wins.
                    if (dDis < dDisMin)
                    {
                        dDisMin = dDis;
                        dotPre.X = dot_i.X;
                        dotPre.Y = dot_i.Y;
                        dotNext.X = dot_i1.X;
                        dotNext.Y = dot_i1.Y;
                        dotNearest.X = pDotNear.X;
                        dotNearest.Y = pDotNear.Y;
                    }
                }

                dot_i.Dispose();
                dot_i1.Dispose();
                pDotNear.Dispose();
            }
            return dDisMin;
        }

        //点到直线垂足扩展(在线外不算垂足)
        #region
        public static double DistancePnt2Segment(Dot dot, Dot dotSegBegin, Dot dotSegEnd, ref Dot dotNearest)
        {
            // Returns the distance from dot to the segment and writes the closest point into
            // dotNearest. That point is the foot from GetAVectDot when the call returns a positive
            // value and the foot lies inside the segment's bounding box; otherwise it is the
            // nearer endpoint, or the end point on a tie. Returns -1 on null input.
            if (dot == null || dotSegBegin == null || dotSegEnd == null)
            {
                return -1;
            }

            Dot dotTemp = new Dot();
            if (BaseGeometryOper.GetAVectDot(dotSegBegin, dotSegEnd, dot, ref dotTemp) > 0)
            {
                // The bounding-box test decides whether the foot lies between the two ends. For
                // segment (0,0) to (10,0), dot (4,3) gives foot (4,0) and distance 3. Dot (12,3)
                // gives foot (12,0), which is outside, so the nearer endpoint (10,0) is used at
                // about 3.61.
                if (dotTemp.X <= Math.Max(dotSegBegin.X, dotSegEnd.X)
                    && dotTemp.X >= Math.Min(dotSegBegin.X, dotSegEnd.X)
                    && dotTemp.Y <= Math.Max(dotSegBegin.Y, dotSegEnd.Y)
                    && dotTemp.Y >= Math.Min(dotSegBegin.Y, dotSegEnd.Y))
                {
                    dotNearest.X = dotTemp.X;
                    dotNearest.Y = dotTemp.Y;
                    return BaseGeometryOper.DistanceOf2Pnt(dot, dotTemp);
                }
            }

            double testDist1 = BaseGeometryOper.DistanceOf2Pnt(dot, dotSegBegin);
            double testDist2 = BaseGeometryOper.DistanceOf2Pnt(dot, dotSegEnd);

            if (testDist1 < testDist2)
            {
                dotNearest.X = dotSegBegin.X;
                dotNearest.Y = dotSegBegin.Y;
                return testDist1;
            }
            else
            {
                dotNearest.X = dotSegEnd.X;
                dotNearest.Y = dotSegEnd.Y;
                return testDist2;
            }
        }
        #endregion
        #endregion

        #region 复合断面缓冲面
        //地形图要素复合断面化缓冲面
        public bool BuffFHDM(SFeatureCls sfclsXZDW, SFeatureCls sfclsBuff)
        {
            // Creates buffer polygons in sfclsBuff from the lines in sfclsXZDW, one polygon per
            // entry of the comma-separated position list. Each polygon uses the matching width,
            // and the matching class code goes into the 地类编码 field of the new record. Lines with
            // empty position text, or whose width or class lists are shorter than the position
            // list, are skipped. Always returns true.
            int iFhdmKD = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, FLD_FHDMKD, false);
            int iFhdmDL = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, FLD_FHDMDL, false);
            int iFhdmWZ = BaseFldOper.bridadorGetFieldNo(sfclsXZDW, FLD_FHDMWZ, false);

            QueryDef pDef = new QueryDef();
            pDef.CursorType = SetCursorType.CURSOR_ONLY;
            Record pRcd = null;
            IGeometry pGeo = null;
            GeoVarLine pVarLine = null;
            RecordSet pRcdSet = sfclsXZDW.Select(pDef);
            // One Record with the fields of sfclsBuff is reused for every appended polygon, and
            // only its 地类编码 value changes.
            Record pRcdBuff = new Record();
            pRcdBuff.Fields = sfclsBuff.Fields;
            pRcdSet.MoveFirst();
            while (!pRcdSet.IsEOF)
            {
                pRcd = pRcdSet.Att;
                pGeo = pRcdSet.Geometry;
                if (!(pGeo is GeoVarLine))
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                pVarLine = pGeo as GeoVarLine;

                string strKD = pRcd.GetFldToStr(FLD_FHDMKD);
                string strDL = pRcd.GetFldToStr(FLD_FHDMDL);
                string strWZ = pRcd.GetFldToStr(FLD_FHDMWZ);
                if (string.IsNullOrEmpty(strWZ))
                {
                    pRcdSet.MoveNext();
                    continue;
                }
                string[] strWZs = strWZ.Split(',');
                string[] strDLs = strDL.Split(',');
                string[] strKDs = strKD.Split(',');
                if (strDLs.Length < strWZs.Length || strKDs.Length < strWZs.Length)
                {
                    pRcdSet.MoveNext();
                    continue;
                }

                for (int i = 0; i < strWZs.Length; ++i)
                {
                    int iPos = Convert.ToInt32(strWZs[i]);
                    double dKD = Convert.ToDouble(strKDs[i]);
                    string strDL1 = strDLs[i];
                    IGeometry pGeoTmp = null;
                    // Position -1 passes the full width as the first side distance and 0 as the
                    // second, position 1 does the reverse, and position 0 splits the width evenly:
                    // width 6 gives 3 on each side. The third argument is 1 in every case.
                    switch (iPos)
                    {
                        //左
                        case -1:
                            pGeoTmp = pVarLine.TwoSidesLinBuffer(dKD, 0, 1);
                            break;
                        //右
                        case 1:
                            pGeoTmp = pVarLine.TwoSidesLinBuffer(0, dKD, 1);
                            break;
                        //中线
                        case 0:
                            pGeoTmp = pVarLine.TwoSidesLinBuffer(dKD / 2, dKD / 2, 1);
                            break;
                    }
                    pRcdBuff.set_FldVal("地类编码", strDL1);
                    sfclsBuff.Append(pGeoTmp, pRcdBuff, null);
                }


                pRcdSet.MoveNext();
            }
            return true;
        }
        #endregion

    }
}
