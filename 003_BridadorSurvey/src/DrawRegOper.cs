/*
 * Adds region (polygon) features to a chosen map layer, either from a finished polygon or from two
 * sketched lines that bound a strip of a given width. SetRegLyr must succeed first, because the
 * instance methods read the stored layer and feature class directly. Attributes and style come
 * from the map control's legend board when it is set to regions, and otherwise from the
 * environment defaults. Every write goes through AppendReg or AppendRegs. Each cuts the new shape
 * out of the features it overlaps, deletes those features, reinserts their remainders and the new
 * shape, and records the deletes and inserts between Start and End of the control's edit history.
 * The strip variant first splits the strip by administrative areas (the 行政区 class) and by existing
 * features, then lets the user pick the pieces in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.Info;

namespace Bridador.Survey
{
    public class DrawRegOper
    {
        #region 成员变量
        /// <summary>
        /// Factor for the two end pieces in AppendRegByDoubleLinIA. An end piece starts selected
        /// only when its area exceeds the square of the width read back from the new record, times
        /// this factor. With width 2 and factor 1.5 the bar is 2*2*1.5 = 6, so an end piece of 5.5
        /// starts unselected and one of 8 starts selected.
        /// </summary>
        public double dAreaSqureRateForDel = 1.5;
        public MapGIS.GISControl.MapControl m_mapCtrl = null;
        public MapGIS.GeoMap.Map m_map = null;
        /// <summary>
        /// Target layer and its feature class, both set by SetRegLyr. The instance methods use them
        /// without null checks, so SetRegLyr has to be called with a region layer before any
        /// drawing.
        /// </summary>
        private MapGIS.GeoMap.MapLayer m_lyrReg = null;
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsReg = null;
        /// <summary>
        /// When true, AppendRegByDoubleLinIA splits the strip by the 行政区 class and writes the
        /// selected pieces per administrative piece. It can only be set, through BXzqSplit.
        /// </summary>
        private bool m_bXzqSplit = false;
        public bool BXzqSplit
        {
            set
            {
                m_bXzqSplit = value;
            }
        }
        #endregion
        #region 区方法

        /// <summary>
        /// 设置图层
        /// </summary>
        /// <param name="maplyr"></param>
        /// <returns></returns>
        public bool SetRegLyr(MapGIS.GeoMap.MapLayer maplyr)
        {
            // Returns false for a null layer, a layer without data, or data that is not a simple
            // feature class. The layer and class are stored before the geometry type test, so a
            // class of another geometry type stays in the fields even though false is returned.
            if (maplyr == null)
                return false;
            MapGIS.GeoDataBase.IBasCls cls = maplyr.GetData();
            if (cls == null)
                return false;
            if (!(cls is MapGIS.GeoDataBase.SFeatureCls))
                return false;
            m_lyrReg = maplyr;
            m_sfclsReg = cls as MapGIS.GeoDataBase.SFeatureCls;

            if (m_sfclsReg.GeomType != MapGIS.GeoObjects.GeomType.enmRegion)
                return false;
            return true;
        }
        /// <summary>
        /// 通过双线绘制图层
        /// </summary>
        /// <param name="skNode1"></param>
        /// <param name="skNode2"></param>
        /// <param name="dWidth"></param>
        /// <returns></returns>
        public bool AppendRegByDoubleLin(MapGIS.GeoMap.SketchNode skNode1,MapGIS.GeoMap.SketchNode skNode2,double dWidth)
        {
            // Null when either sketch node is null or has no point list. See DoubleLin2Poly for
            // how the strip outline is formed.
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPoly = DoubleLin2Poly(skNode1, skNode2, dWidth);
            if (geoPoly == null)
                return false;
            // The record starts with the target class's field layout. Legend board values are
            // copied by field name, and names the class lacks are skipped, so a legend record with
            // other fields fills only the fields the two share.
            FormatInfo format = GetFormatInfo(m_mapCtrl);
            Record rcd = new Record();
            rcd.Fields = m_sfclsReg.Fields;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            if (format != null)
            {
                for (int i = 0; i < format.Record.Fields.Count; i++)
                {
                    object oVal = format.Record.get_FldVal(i);
                    string strName = format.Record.Fields[i].FieldName;
                    int nIdx = rcd.Fields.IndexOf(strName);
                    if (nIdx < 0)
                        continue;
                    rcd.set_FldVal(nIdx, oVal);
                }
                geomInfo = format.GeoInfo;
            }
            else
            {
                // Without a region legend board, style and attributes come from the environment
                // defaults of the current map control. If there is no current control either,
                // geomInfo stays null and the record keeps its empty values.
                MapGIS.GISControl.MapControl mathCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
                if (mathCtrl != null)
                {
                    geomInfo = new RegInfo();
                    mathCtrl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref rcd);
                }
            }
            // The strip width is written into the 线状地物宽度 field whenever the record has it,
            // replacing any value copied above.
            int nIndex = rcd.Fields.IndexOf("线状地物宽度");
            if (nIndex >= 0)
            {
                rcd.set_FldVal(nIndex, dWidth);
            }
            // The single strip polygon goes through the static AppendReg, which also trims the
            // existing features it overlaps.
            if (!AppendReg(m_lyrReg, geoPoly, rcd, geomInfo, m_mapCtrl))
                return false;
            return true;
        }

        /// <summary>
        /// 智能通过双线绘制图层
        /// </summary>
        /// <param name="skNode1"></param>
        /// <param name="skNode2"></param>
        /// <param name="dWidth"></param>
        /// <returns></returns>
        public bool AppendRegByDoubleLinIA(MapGIS.GeoMap.SketchNode skNode1, MapGIS.GeoMap.SketchNode skNode2, double dWidth)
        {
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPoly = null;
            try
            {
                // Any exception while building the strip outline makes this method return false
                // instead of propagating.
                geoPoly = DoubleLin2Poly(skNode1, skNode2, dWidth);
            }
            catch
            {
                return false;
            }
            if (geoPoly == null)
                return false;
            // The ring built by DoubleLin2Poly lists the first line forward, then the second line
            // backward, then a closing copy of the first point. On that ring, index 0 is the first
            // point of the first line and Count-2 is the first point of the second line, and these
            // two points seed the start and end of the piece ordering below. When DoubleLin2Poly
            // returns a merged result instead, the ring order comes from that result.
            Dot3D pntSt = geoPoly.Dots[0].GetItem(0);
            Dot3D pntEnd = geoPoly.Dots[0].GetItem(geoPoly.Dots[0].Count - 2);
            // With splitting off, this is a one-item collection holding the strip. With splitting
            // on, it holds the strip's pieces per administrative area plus any part outside all of
            // them.
            GeoPolygons polysXzq = SplitPolyByXzq(geoPoly);
            //为绘制的面设置属性
            FormatInfo format = GetFormatInfo(m_mapCtrl);
            Record rcd = new Record();
            rcd.Fields = m_sfclsReg.Fields;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            if (format != null)
            {
                for (int i = 0; i < format.Record.Fields.Count; i++)
                {
                    object oVal = format.Record.get_FldVal(i);
                    string strName = format.Record.Fields[i].FieldName;
                    int nIdx = rcd.Fields.IndexOf(strName);
                    if (nIdx < 0)
                        continue;
                    rcd.set_FldVal(nIdx, oVal);
                }
                geomInfo = format.GeoInfo;
            }
            else
            {
                MapGIS.GISControl.MapControl mathCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
                if (mathCtrl != null)
                {
                    geomInfo = new RegInfo();
                    mathCtrl.GisEnvironment.GetDefObjInfo(ref geomInfo, ref rcd);
                    // If the record comes back from GetDefObjInfo with no fields, the class layout
                    // is put back so the field lookups below still find the class's fields.
                    if (rcd.Fields.Count == 0)
                        rcd.Fields = m_sfclsReg.Fields;
                }
            }
            int nIndex = rcd.Fields.IndexOf("线状地物宽度");
            if (nIndex >= 0)
            {
                rcd.set_FldVal(nIndex, dWidth);
            }
            // Positions of the land class code and name fields (地类编码, 地类名称). Each overlap piece
            // stores the new values from rcd and the old values from the feature it lies on, and
            // all of them are passed to the dialog.
            int nIndexDLBM = rcd.Fields.IndexOf("地类编码");
            int nIndexDLMC = rcd.Fields.IndexOf("地类名称");
            MapGIS.GeoDataBase.SFeatureCls sfcls = m_lyrReg.GetData() as MapGIS.GeoDataBase.SFeatureCls;
            QueryDef qry = new QueryDef();
            qry.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            // Features of the target layer that intersect any piece of the split strip. Each one
            // is cut to the strip below.
            qry.SetSpatial(polysXzq, MapGIS.GeoDataBase.SpaQueryMode.sqmIntersect);
            RecordSet rs = sfcls.Select(qry);
            List<RegEntityObj> regObjLst = new List<RegEntityObj>();
            List<long> VectorID = new List<long>();
            List<OverlapRegInfo> overlapLst = new List<OverlapRegInfo>();
            MapGIS.GeoObjects.Att.Record rcdTmp = null;
            rs.MoveFirst();

            object valTmp = null;

            // Walks every intersecting feature. Non-polygon features and empty intersections are
            // passed over without adding a piece.
            while (!rs.IsEOF)
            {
                rcdTmp = rs.Att;
                MapGIS.GeoObjects.Geometry.IGeometry geomTmp = rs.Geometry;
                if (!(geomTmp is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    rs.MoveNext();
                    continue;
                }
                MapGIS.GeoObjects.Geometry.GeoPolygon polyTmp = geomTmp as MapGIS.GeoObjects.Geometry.GeoPolygon;
                MapGIS.GeoObjects.Geometry.IGeometry geomTmp2 = null;
                //执行相交操作
                geomTmp2 = polyTmp.Intersection(polysXzq);
                if (geomTmp2 == null)
                {
                    rs.MoveNext();
                    continue;
                }
                if(geomTmp2 is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygon geoPolyTmp = geomTmp2 as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    OverlapRegInfo regInfo = new OverlapRegInfo();
                    regInfo.poly = geoPolyTmp;
                    // Areas are rounded to two decimals before the size test against
                    // dAreaSqureRateForDel.
                    regInfo.dArea = System.Math.Round(regInfo.poly.CalArea(), 2);
                    regInfo.lOidOrg = rs.CurrentID;
                    
                    // The new code, name and width are the same for every piece, because they are
                    // read from rcd, the record that will be written.
                    regInfo.strDLBMNew = rcd.GetFldToStr(nIndexDLBM);
                    regInfo.strDLMCNew = rcd.GetFldToStr(nIndexDLMC);
                    valTmp = rcd.get_FldVal(nIndex);
                    if(valTmp != null)
                        double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDNew);

                    // The old values come from the record of the feature under this piece, read at
                    // the field positions found in rcd.
                    regInfo.strDLBMOrg = rcdTmp.GetFldToStr(nIndexDLBM);
                    regInfo.strDLMCOrg = rcdTmp.GetFldToStr(nIndexDLMC);
                    valTmp = rcdTmp.get_FldVal(nIndex);
                    if (valTmp != null)
                        double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDOrg);
                    
                    overlapLst.Add(regInfo);

                }
                else if(geomTmp2 is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons geoPolyTmp = geomTmp2 as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    for(int i = 0; i < geoPolyTmp.Count; i++)
                    {
                        OverlapRegInfo regInfo = new OverlapRegInfo();
                        regInfo.poly = geoPolyTmp[i];
                        regInfo.lOidOrg = rs.CurrentID;

                        regInfo.strDLBMNew = rcd.GetFldToStr(nIndexDLBM);
                        regInfo.strDLMCNew = rcd.GetFldToStr(nIndexDLMC);
                        valTmp = rcd.get_FldVal(nIndex);
                        if (valTmp != null)
                            double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDNew);

                        regInfo.strDLBMOrg = rcdTmp.GetFldToStr(nIndexDLBM);
                        regInfo.strDLMCOrg = rcdTmp.GetFldToStr(nIndexDLMC);
                        valTmp = rcdTmp.get_FldVal(nIndex);
                        if (valTmp != null)
                            double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDOrg);

                        regInfo.dArea = System.Math.Round(regInfo.poly.CalArea(), 2);

                        overlapLst.Add(regInfo);
                    }
                }
                rs.MoveNext();
            }
            BaseOper.DebugTool.yDebugStr("加空白区");
            //计算区减去所有图斑得到的几何
            //添加空白区信息
            MapGIS.GeoObjects.Geometry.GeoPolygons polysExists = new GeoPolygons();
            foreach (OverlapRegInfo region in overlapLst)
            {
                polysExists.Append(region.poly);
            }
            // This is the strip area not covered by any existing feature. These blank pieces get
            // only the new attributes.
            MapGIS.GeoObjects.Geometry.IGeometry polyDiff = polysXzq.Difference(polysExists);
            if (polyDiff is GeoPolygon)
            {
                GeoPolygon polyTmp = polyDiff as GeoPolygon;
                OverlapRegInfo regInfo = new OverlapRegInfo();
                regInfo.poly = polyTmp;
                regInfo.dArea = System.Math.Round(regInfo.poly.CalArea(), 2);
                // lOidOrg 0 marks a blank piece that has no feature underneath.
                regInfo.lOidOrg = 0;
                regInfo.strDLBMNew = rcd.GetFldToStr(nIndexDLBM);
                regInfo.strDLMCNew = rcd.GetFldToStr(nIndexDLMC);
                if (nIndex >= 0)
                {
                    valTmp = rcd.get_FldVal(nIndex);
                    if (valTmp != null)
                        double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDNew);
                }
                overlapLst.Add(regInfo);
            }
            else if (polyDiff is GeoPolygons)
            {
                GeoPolygons polysDiff = polyDiff as GeoPolygons;
                for (int i = 0; i < polysDiff.Count; i++)
                {
                    GeoPolygon polyTmp = polysDiff[i];
                    OverlapRegInfo regInfo = new OverlapRegInfo();
                    regInfo.poly = polyTmp;
                    regInfo.dArea = System.Math.Round(regInfo.poly.CalArea(), 2);
                    regInfo.lOidOrg = 0;
                    regInfo.strDLBMNew = rcd.GetFldToStr(nIndexDLBM);
                    regInfo.strDLMCNew = rcd.GetFldToStr(nIndexDLMC);
                    valTmp = rcd.get_FldVal(nIndex);
                    if (valTmp != null)
                        double.TryParse(valTmp.ToString(), out regInfo.dXXTBKDNew);
                    overlapLst.Add(regInfo);
                }
            }
            // There is nothing to offer when the strip neither overlaps a feature nor leaves any
            // blank area.
            if (overlapLst.Count <= 0)
                return false;
            //判断面的排序顺序
            GeoPolygon polyStart = null;
            GeoPolygon polyEnd = null;
            // nOrder hands out sequence numbers to pieces as they are found, and a non-negative
            // index marks a piece as already placed. The piece that has the start point as a
            // vertex gets 0, and the piece that has the end point gets the next number. Only
            // unplaced pieces are checked, so the end search cannot pick the start piece again.
            int nOrder = 0;
            foreach (OverlapRegInfo orInfo in overlapLst)
            {
                if (orInfo.index >= 0)
                    continue;
                if (IsDotCoordOfPoly(orInfo.poly, new Dot(pntSt.X, pntSt.Y)))
                {
                    orInfo.index = nOrder;
                    polyStart = orInfo.poly;
                    nOrder++;
                    break;
                }
            }

            foreach (OverlapRegInfo orInfo in overlapLst)
            {
                if (orInfo.index >= 0)
                    continue;
                if (IsDotCoordOfPoly(orInfo.poly, new Dot(pntEnd.X, pntEnd.Y)))
                {
                    orInfo.index = nOrder;
                    polyEnd = orInfo.poly;
                    nOrder++;
                    break;
                }
            }

            bool bChangeStart = false;
            bool bChangeEnd = false;
            // Two chains grow in turns, one from the start piece and one from the end piece. A
            // piece joins a chain when it shares at least two vertices with the outer ring of the
            // chain's current head, not counting the closing point. It then takes the next number
            // and becomes the new head. The end chain is skipped once both heads are the same
            // polygon object. Example: pieces A, B, C, D in a row, with the start in A and the end
            // in D, give A=0, D=1, then B=2, C=3, and the next round finds nothing.
            while (true)
            {
                bChangeStart = false;
                bChangeEnd = false;
                //寻找与起始面相接的面
                if (polyStart != null)
                {
                    foreach (OverlapRegInfo orInfo in overlapLst)
                    {
                        if (orInfo.index >= 0)
                            continue;
                        int nEquelDots = 0;
                        // The scan of the head's vertices stops as soon as a second shared vertex
                        // is found.
                        for (int i = 0; i < polyStart.Dots[0].Count-1; i++)
                        {
                            Dot3D pntTmp = polyStart.Dots[0].GetItem(i);
                            if (IsDotCoordOfPoly(orInfo.poly, new Dot(pntTmp.X, pntTmp.Y)))
                            {
                                nEquelDots++;
                            }
                            if (nEquelDots > 1)
                                break;
                        }
                        if (nEquelDots > 1)
                        {
                            polyStart = orInfo.poly;
                            orInfo.index = nOrder;
                            nOrder++;
                            bChangeStart = true;
                            break;
                        }
                    }
                }
                //寻找与结束面相接的面
                if (polyEnd != null && polyEnd != polyStart)
                {
                    foreach (OverlapRegInfo orInfo in overlapLst)
                    {
                        if (orInfo.index >= 0)
                            continue;
                        int nEquelDots = 0;
                        for (int i = 0; i < polyEnd.Dots[0].Count-1; i++)
                        {
                            Dot3D pntTmp = polyEnd.Dots[0].GetItem(i);
                            if (IsDotCoordOfPoly(orInfo.poly, new Dot(pntTmp.X, pntTmp.Y)))
                            {
                                nEquelDots++;
                            }
                            if (nEquelDots > 1)
                                break;
                        }
                        if (nEquelDots > 1)
                        {
                            polyEnd = orInfo.poly;
                            orInfo.index = nOrder;
                            nOrder++;
                            bChangeEnd = true;
                            break;
                        }
                    }
                }

                // Each round that continues has placed at least one more piece, so the loop runs
                // at most as many rounds as there are pieces.
                if (!bChangeStart && !bChangeEnd)
                    break;
            }

            // Placed pieces are sorted by descending number, so the last piece found comes first
            // and the start piece, with 0, comes after the other placed pieces. In the A to D
            // example the order is C, B, D, A.
            List<OverlapRegInfo> overlapLst2 = overlapLst.OrderByDescending(a => a.index).ToList();
            // Every piece except the first and last of the sorted list starts selected. Those two
            // start selected only when their area passes the width-squared threshold.
            for (int i = 0; i < overlapLst2.Count; i++)
            {
                if (i == 0 || i == (overlapLst2.Count - 1))
                {
                    if (overlapLst2[i].dArea > Math.Pow(overlapLst2[i].dXXTBKDNew, 2) * dAreaSqureRateForDel)
                        overlapLst2[i].bCover = true;
                    else
                        overlapLst2[i].bCover = false;
                }
                else
                    overlapLst2[i].bCover = true;
            }


            // Cancelling the dialog returns false with nothing written. After OK, the list the
            // dialog returns decides what is written, through each piece's bCover.
            FormSelOverlapReg frmOverlapSel = new FormSelOverlapReg();
            frmOverlapSel.SetRegInfoLst(overlapLst2);
            if (frmOverlapSel.ShowDialog() != DialogResult.OK)
                return false;

            List<OverlapRegInfo> overlapLstFinish = frmOverlapSel.GetRegInfoLst();


            // With splitting on, each administrative piece is handled on its own, so the written
            // features follow administrative borders. A failed write returns false at once, and
            // writes already done for earlier pieces stay, each recorded in its own edit history
            // step.
            if (m_bXzqSplit)
            {
                for (int i = 0; i < polysXzq.Count; i++)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons polysmerge = new GeoPolygons();
                    MapGIS.GeoObjects.Geometry.GeoPolygon polyXzq = polysXzq[i];

                    MapGIS.GeoObjects.Geometry.IGeometry polyDiff2 = null;
                    foreach (OverlapRegInfo orInfo in overlapLstFinish)
                    {
                        if (!orInfo.bCover)
                            continue;
                        // A null difference is taken to mean the selected piece lies entirely
                        // inside this administrative piece.
                        polyDiff2 = orInfo.poly.Difference(polyXzq);
                        if (polyDiff2 == null)
                            polysmerge.Append(orInfo.poly);
                    }
                    // If no selected piece fell inside this administrative polygon, there is
                    // nothing to merge. This area is skipped and the loop goes on with the areas
                    // still left.
                    MapGIS.GeoObjects.Geometry.IGeometry geomMerge = polysmerge.Count == 0 ? null : polysmerge.Merge();
                    if (geomMerge == null)
                        continue;

                    if (geomMerge is GeoPolygon)
                    {
                        // AppendReg writes mpArea and mpPerimeter into this shared rcd. Later
                        // calls reuse the same record, and the values are overwritten for each new
                        // polygon.
                        if (!AppendReg(m_lyrReg, geomMerge as GeoPolygon, rcd, geomInfo, m_mapCtrl))
                        {
                            return false;
                        }
                    }
                    else if (geomMerge is GeoPolygons)
                    {
                        if (!AppendRegs(m_lyrReg, geomMerge as GeoPolygons, rcd, geomInfo, m_mapCtrl))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Without splitting, all selected pieces are merged in one go and written once.
                MapGIS.GeoObjects.Geometry.GeoPolygons polysmerge = new GeoPolygons();
                foreach (OverlapRegInfo orInfo in overlapLstFinish)
                {
                    if (!orInfo.bCover)
                        continue;
                    polysmerge.Append(orInfo.poly);
                }
                // Selected pieces that touch merge into one polygon. Pieces that do not touch come
                // back as a collection and go through AppendRegs. With no piece selected nothing
                // is written.
                MapGIS.GeoObjects.Geometry.IGeometry geomMerge = polysmerge.Count == 0 ? null : polysmerge.Merge();
                if (geomMerge == null)
                    return false;

                if (geomMerge is GeoPolygon)
                {
                    if (!AppendReg(m_lyrReg, geomMerge as GeoPolygon, rcd, geomInfo, m_mapCtrl))
                    {
                        return false;
                    }
                }
                else if (geomMerge is GeoPolygons)
                {
                    if (!AppendRegs(m_lyrReg, geomMerge as GeoPolygons, rcd, geomInfo, m_mapCtrl))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Cuts a polygon along the administrative areas of the 行政区 class: it makes one piece per
        /// part of each intersection with an area, plus the leftover outside every area. It returns
        /// null for a null polygon. It returns a one-item collection with the polygon itself when
        /// splitting is off, the class is missing, or no area intersects the polygon.
        /// </summary>
        private MapGIS.GeoObjects.Geometry.GeoPolygons SplitPolyByXzq(MapGIS.GeoObjects.Geometry.GeoPolygon poly)
        {
            bool bSplit = false;
            MapGIS.GeoObjects.Geometry.GeoPolygons polys = new GeoPolygons();
            if (poly == null)
                return null;
            QueryDef qry = new QueryDef();
            // With splitting off, the query is skipped and the jump to EndAct returns the polygon
            // alone.
            if (!m_bXzqSplit)
            {
                goto EndAct;
            }

            //查询与绘制的面相交的行政区面状地物，通根据行政区分割绘制的区域
            SFeatureCls sfclsXzq = BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(null), "行政区", true);
            if (sfclsXzq == null)
                goto EndAct;
            qry.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            qry.SetSpatial(poly, MapGIS.GeoDataBase.SpaQueryMode.sqmIntersect);
            RecordSet rs = sfclsXzq.Select(qry);
            if (rs == null || rs.Count <= 0)
                goto EndAct;
            // MoveFirst's result starts the loop, so an empty cursor runs no pass. Non-polygon
            // geometries and empty intersections are skipped.
            for (bool bMove = rs.MoveFirst(); bMove && !rs.IsBOF && !rs.IsEOF; bMove = rs.MoveNext())
            {
                MapGIS.GeoObjects.Geometry.IGeometry geomTmp = rs.Geometry;
                if (!(geomTmp is MapGIS.GeoObjects.Geometry.GeoPolygon))
                    continue;
                MapGIS.GeoObjects.Geometry.GeoPolygon polyXzq = geomTmp as MapGIS.GeoObjects.Geometry.GeoPolygon;
                MapGIS.GeoObjects.Geometry.IGeometry geomTmp2 = null;
                //执行相交操作
                geomTmp2 = polyXzq.Intersection(poly);
                if (geomTmp2 == null)
                    continue;
                //如果相交区域
                if (geomTmp2 is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    polys.Append(geomTmp2 as MapGIS.GeoObjects.Geometry.GeoPolygon);
                }
                else if (geomTmp2 is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons polyTmpXzq = geomTmp2 as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    for (int i = 0; i < polyTmpXzq.Count; i++)
                    {
                        polys.Append(polyTmpXzq[i]);
                    }
                }
            }
            rs.Dispose();
            // Whatever part of the polygon lies outside all administrative pieces is added too, so
            // the collection still covers the whole input.
            MapGIS.GeoObjects.Geometry.IGeometry geom = poly.Difference(polys);
            if (geom is MapGIS.GeoObjects.Geometry.GeoPolygon)
            {
                MapGIS.GeoObjects.Geometry.GeoPolygon polyTmpDiff = geom as GeoPolygon;
                polys.Append(polyTmpDiff);
            }
            else if (geom is MapGIS.GeoObjects.Geometry.GeoPolygons)
            {
                MapGIS.GeoObjects.Geometry.GeoPolygons polysTmpDiff = geom as GeoPolygons;
                for (int i = 0; i < polysTmpDiff.Count; i++)
                {
                    GeoPolygon polyTmpDiff = polysTmpDiff[i];
                    polys.Append(polyTmpDiff);
                }
            }
            bSplit = true;
            // Every path past the null check reaches here. bSplit is set only after a full split,
            // so any early exit falls back to the unsplit polygon.
            EndAct:
            if (!bSplit)
            {
                polys.Append(poly);
            }
            // The query definition is disposed on every path past the null check.
            qry.Dispose();
            return polys;
        }

        /// <summary>
        /// Returns true when any vertex of any ring of the polygon equals the point in X and Y
        /// within 0.0001. Points on an edge between vertices do not count, and Z is ignored.
        /// </summary>
        private bool IsDotCoordOfPoly(MapGIS.GeoObjects.Geometry.GeoPolygon poly,MapGIS.GeoObjects.Geometry.Dot dot)
        {
            for (int i = 0; i < poly.Dots.Length; i++)
            {
                for (int j = 0; j < poly.Dots[i].Count; j++)
                {
                    MapGIS.GeoObjects.Geometry.Dot3D dotTmp = poly.Dots[i].GetItem(j);
                    MapGIS.GeoObjects.Geometry.Dot dotTmp2 = new MapGIS.GeoObjects.Geometry.Dot(dotTmp.X, dotTmp.Y);
                    if (BaseGeometryOper.IsDotEquel(dotTmp2, dot, 0.0001))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 添加区
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        public bool AppendReg(MapGIS.GeoObjects.Geometry.GeoPolygon poly)
        {
            // Adds a ready polygon using legend board attributes only. When the legend board is
            // off, geomInfo stays null and the record has only the class's field layout; the strip
            // methods instead fall back to environment defaults.
            if (poly == null)
                return false;
            FormatInfo format = GetFormatInfo(m_mapCtrl);
            Record rcd = new Record();
            rcd.Fields = m_sfclsReg.Fields;
            MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
            if (format != null)
            {
                for (int i = 0; i < format.Record.Fields.Count; i++)
                {
                    object oVal = format.Record.get_FldVal(i);
                    string strName = format.Record.Fields[i].FieldName;
                    int nIdx = rcd.Fields.IndexOf(strName);
                    if (nIdx < 0)
                        continue;
                    rcd.set_FldVal(nIdx, oVal);
                }
                geomInfo = format.GeoInfo;
            }
            if (!AppendReg(m_lyrReg, poly, rcd, geomInfo, m_mapCtrl))
                return false;
            return true;
        }
        #endregion

        #region 静态方法

        /// <summary>
        /// 通过双线绘制面
        /// </summary>
        /// <param name="skNode1"></param>
        /// <param name="skNode2"></param>
        /// <param name="dWidth"></param>
        /// <returns></returns>
        public static MapGIS.GeoObjects.Geometry.GeoPolygon DoubleLin2Poly(MapGIS.GeoMap.SketchNode skNode1, MapGIS.GeoMap.SketchNode skNode2,double dWidth)
        {
            List<Dots> dotsLst1 = new List<Dots>();
            NodeType nodeType1 = NodeType.ntNull;
            List<Dots> dotsLst2 = new List<Dots>();
            NodeType nodeType2 = NodeType.ntNull;
            // Null when either node is null or yields no point list. Only the first point list of
            // each node is used below.
            if (skNode1 == null || skNode2 == null)
                return null;
            skNode1.GetDots(out dotsLst1, out nodeType1);
            skNode2.GetDots(out dotsLst2, out nodeType2);
            if (dotsLst1 == null || dotsLst1.Count == 0 || dotsLst2 == null || dotsLst2.Count == 0)
                return null;
            Dots dots1 = dotsLst1[0];
            Dots dots2 = dotsLst2[0];
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPoly = new MapGIS.GeoObjects.Geometry.GeoPolygon();
            Dots3D dots3D = new Dots3D();
            // The ring is the first line forward, then the second line backward, then the first
            // point again to close it. Lines drawn in the same direction give a simple outline:
            // (0,0)-(10,0) and (0,2)-(10,2) become (0,0),(10,0),(10,2),(0,2),(0,0). Drawn in
            // opposite directions, (10,2)-(0,2) gives (0,0),(10,0),(0,2),(10,2),(0,0), which
            // crosses itself at (5,1).
            for (int i = 0; i < dots1.Count; i++)
            {
                MapGIS.GeoObjects.Geometry.Dot dotTmp = dots1.GetItem(i);
                dots3D.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dotTmp.X, dotTmp.Y, 0));
            }
            for (int i = dots2.Count - 1; i >= 0; i--)
            {
                MapGIS.GeoObjects.Geometry.Dot dotTmp = dots2.GetItem(i);
                dots3D.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dotTmp.X, dotTmp.Y, 0));
            }
            MapGIS.GeoObjects.Geometry.Dot3D dotStart = dots3D.GetItem(0);
            dots3D.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dotStart.X, dotStart.Y, 0));
            geoPoly.Dots = new MapGIS.GeoObjects.Geometry.Dots3D[] { dots3D };
            MapGIS.GeoObjects.Geometry.GeoPolygons geoPolygons = new MapGIS.GeoObjects.Geometry.GeoPolygons();
            // SP_TopoRebuild_atom fills geoPolygons from the ring's handle with tolerance 0.0001.
            // When it yields exactly one polygon, the ring as built is returned, not the rebuilt
            // polygon.
            Bridador.Survey.CPlusOper.SP_TopoRebuild_atom(geoPoly.Handle, geoPolygons.Handle, 0.0001);
            if (geoPolygons.Count == 1)
                return geoPoly;
            MapGIS.GeoObjects.Geometry.GeoPolygons polysTmp2 = new GeoPolygons();
            for (int i = 0; i < geoPolygons.Count; i++)
            {
                // A piece is kept only when its label point is closer than dWidth to both lines.
                // The kept pieces are merged, and when the merge still has several parts, only the
                // first part is returned. If the merge yields no polygon, the unsplit ring is
                // returned.
                MapGIS.GeoObjects.Geometry.Dot dotLable = geoPolygons[i].CaculateLabel();
                //线1
                double dDistance1 = BaseGeometryOper.DistancePnt2Lin(dotLable, dots1);
                double dDistance2 = BaseGeometryOper.DistancePnt2Lin(dotLable, dots2);
                if (dDistance1 < dWidth && dDistance2 < dWidth)
                    polysTmp2.Append(geoPolygons[i]);
            }
            MapGIS.GeoObjects.Geometry.IGeometry geoTmp = polysTmp2.Merge();
            if (geoTmp is MapGIS.GeoObjects.Geometry.GeoPolygon)
                return geoTmp as MapGIS.GeoObjects.Geometry.GeoPolygon;
            MapGIS.GeoObjects.Geometry.GeoPolygons polysTmp3 = geoTmp as MapGIS.GeoObjects.Geometry.GeoPolygons;
            if (polysTmp3 != null && polysTmp3.Count > 0)
                return polysTmp3[0];
            return geoPoly;
        }

        /// <summary>
        ///  获取区面矢属性和属性结构
        /// </summary>
        /// <returns></returns>
        public static FormatInfo GetFormatInfo(MapGIS.GISControl.MapControl mapControl)
        {
            // Falls back to the current map control. The result is null when there is no control,
            // or when its legend board is off or not set to regions.
            if (mapControl == null)
                mapControl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (mapControl == null)
                return null;
            FormatInfo format = null;
            // format is always null at this point, so the block runs whenever a control was found.
            if (format == null)
            {
                if (mapControl.EnableLegendBoard && mapControl.LegendBoardType == GeomType.enmRegion)
                {
                    MapGIS.GeoObjects.GeomType geoType = mapControl.LegendBoardType;
                    MapGIS.GeoObjects.Info.GeomInfo info = new MapGIS.GeoObjects.Info.PntInfo();
                    if (geoType == GeomType.enmLine)
                        info = new MapGIS.GeoObjects.Info.LinInfo();
                    else if (geoType == GeomType.enmRegion)
                        info = new MapGIS.GeoObjects.Info.RegInfo();
                    else if (geoType == GeomType.enmAnnotation)
                        info = new MapGIS.GeoObjects.Info.TextAnnInfo();
                    Record rcd = new Record();
                    // A RegInfo and an empty record are passed to the environment's
                    // GetDefGeomInfo, and both are wrapped into a FormatInfo whose Record and
                    // GeoInfo the callers read.
                    mapControl.GisEnvironment.GetDefGeomInfo(info, rcd);
                    if (geoType != GeomType.enmAnnotation)
                        format = new FormatInfo(rcd, info, null, -1);
                    else
                    {
                        MapGIS.GeoObjects.Geometry.TextAnno textAno = new MapGIS.GeoObjects.Geometry.TextAnno();
                        textAno.SetAnnInfo(info as MapGIS.GeoObjects.Info.AnnInfo);
                        format = new FormatInfo(rcd, textAno, null, -1);
                    }
                }
            }
            return format;
        }

        #region 添加面工具

        /// <summary>
        /// 添加区
        /// </summary>
        /// <param name="maplyrReg"></param>
        /// <param name="poly"></param>
        /// <param name="rcd"></param>
        /// <param name="mapControl"></param>
        /// <param name="lstNewID">不为空时收到新区的ID</param>
        /// <returns></returns>
        public static bool AppendReg(MapGIS.GeoMap.MapLayer maplyrReg, MapGIS.GeoObjects.Geometry.GeoPolygon poly,
                                          MapGIS.GeoObjects.Att.Record rcd, MapGIS.GeoObjects.Info.GeomInfo geoInfo, MapGIS.GISControl.MapControl mapControl, List<long> lstNewID = null)
        {
            // Returns false for a missing layer, polygon or control, or for a layer without a
            // simple feature class. A null rcd is replaced by an empty record with the layer's
            // fields.
            if (maplyrReg == null || poly == null || mapControl == null)
                return false;
            MapGIS.GeoDataBase.SFeatureCls sfcls = maplyrReg.GetData() as MapGIS.GeoDataBase.SFeatureCls;
            if (sfcls == null)
                return false;
            int nIndexArea = -1;
            int nIndexPerimeter = -1;
            if (rcd == null)
            {
                rcd = new Record();
                rcd.Fields = sfcls.Fields;
            }
            // mpArea and mpPerimeter are refreshed for every written polygon when the record has
            // them. An index of -1 skips the update.
            nIndexArea = rcd.Fields.IndexOf("mpArea");
            nIndexPerimeter = rcd.Fields.IndexOf("mpPerimeter");
            MapGIS.GeoDataBase.QueryDef qry = new QueryDef();
            qry.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            qry.SetSpatial(poly, MapGIS.GeoDataBase.SpaQueryMode.sqmIntersect);
            //查询相交的图斑
            MapGIS.GeoDataBase.RecordSet rs = sfcls.Select(qry);
            List<RegEntityObj> regEntityObjLst = new List<RegEntityObj>();
            List<long> lstID = new List<long>();
            List<MapGIS.GeoObjects.Geometry.GeoPolygon> polyLst = new List<MapGIS.GeoObjects.Geometry.GeoPolygon>();
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                MapGIS.GeoObjects.Geometry.IGeometry geom = rs.Geometry;
                if (!(geom is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    rs.MoveNext();
                    continue;
                }
                // Every intersecting polygon feature is queued for deletion before its difference
                // is checked.
                lstID.Add((long)rs.CurrentID);
                MapGIS.GeoObjects.Geometry.GeoPolygon polyTmp = geom as MapGIS.GeoObjects.Geometry.GeoPolygon;
                //执行差操作
                MapGIS.GeoObjects.Geometry.IGeometry geomNew = polyTmp.Difference(poly);
                // A null difference means the new polygon covers the feature. That feature is
                // deleted but neither written back nor passed to GetGeo.
                if (geomNew == null)
                {
                    rs.MoveNext();
                    continue;
                }
                // The overlapped feature's own outline, not its remainder, is kept for GetGeo.
                // Remainders are written back, one feature per part, with cloned attributes and
                // style.
                polyLst.Add(polyTmp);
                if (geomNew is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    RegEntityObj regEntityObj = new RegEntityObj();
                    regEntityObj.rcd = rs.Att.Clone();
                    regEntityObj.info = rs.Info.Clone();
                    regEntityObj.poly = geomNew as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    //更新属性
                    if (nIndexArea >= 0)
                        regEntityObj.rcd.set_FldVal(nIndexArea, regEntityObj.poly.CalArea());
                    if (nIndexPerimeter >= 0)
                        regEntityObj.rcd.set_FldVal(nIndexPerimeter, regEntityObj.poly.CalPerimeter());
                    regEntityObjLst.Add(regEntityObj);
                }
                else if (geomNew is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons polys = geomNew as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    for (int i = 0; i < polys.Count; i++)
                    {
                        RegEntityObj regEntityObj = new RegEntityObj();
                        regEntityObj.rcd = rs.Att.Clone();
                        regEntityObj.info = rs.Info.Clone();
                        regEntityObj.poly = polys[i];
                        //更新属性
                        if (nIndexArea >= 0)
                            regEntityObj.rcd.set_FldVal(nIndexArea, regEntityObj.poly.CalArea());
                        if (nIndexPerimeter >= 0)
                            regEntityObj.rcd.set_FldVal(nIndexPerimeter, regEntityObj.poly.CalPerimeter());
                        regEntityObjLst.Add(regEntityObj);
                    }
                }
                rs.MoveNext();
            }
            // The new polygon's entry uses rcd itself, not a copy, so the caller's record receives
            // the area and perimeter written below.
            RegEntityObj regSlitObj = new RegEntityObj();
            regSlitObj.info = geoInfo;
            regSlitObj.rcd = rcd;
            // With no overlapped feature, the polygon is written as given. Otherwise GetGeo
            // rebuilds it against the outlines of the overlapped features, and a null result
            // returns false before anything is deleted.
            MapGIS.GeoObjects.Geometry.GeoPolygon geoNew = polyLst.Count == 0 ? poly : GetGeo(poly, polyLst);
            if (geoNew == null)
                return false;
            regSlitObj.poly = geoNew;
            if (nIndexArea >= 0)
                regSlitObj.rcd.set_FldVal(nIndexArea, regSlitObj.poly.CalArea());
            if (nIndexPerimeter >= 0)
                regSlitObj.rcd.set_FldVal(nIndexPerimeter, regSlitObj.poly.CalPerimeter());
            regEntityObjLst.Add(regSlitObj);
            MapGIS.GeoMap.Map map = mapControl.ActiveMap;
            // Deletes come before inserts, and every change is recorded as an atom between Start
            // and End under the name AppendReg. The class data itself is changed directly by
            // Delete and Append alongside the recording.
            mapControl.EditHistory.Start("AppendReg");
            mapControl.EditHistory.AppendDevEnv(map.Handle);
            //从图斑中删除区域
            foreach (long id in lstID)
            {
                // Each deletion is recorded with the layer and ID before the feature is removed
                // from the class.
                MapGIS.GeoMap.VectorAtomOperData atom = new MapGIS.GeoMap.VectorAtomOperData();
                atom.OperType = MapGIS.GeoMap.OperationType.otDelete;
                atom.OperDataType = MapGIS.GeoMap.OperationDataType.ediVector;
                atom.SetOperData(maplyrReg, id, true);
                mapControl.EditHistory.Append(atom);
                sfcls.Delete(id);
            }
            //把区域添加进去
            foreach (RegEntityObj orEntity in regEntityObjLst)
            {
                long id2 = sfcls.Append(orEntity.poly, orEntity.rcd, orEntity.info);
                // Only the ID of the new polygon goes to lstNewID. Remainders of old features are
                // not reported.
                if (lstNewID != null && orEntity == regSlitObj)
                    lstNewID.Add(id2);
                MapGIS.GeoMap.VectorAtomOperData atom = new MapGIS.GeoMap.VectorAtomOperData();
                atom.OperType = MapGIS.GeoMap.OperationType.otInsert;
                atom.OperDataType = MapGIS.GeoMap.OperationDataType.ediVector;
                atom.SetOperData(maplyrReg, id2, true);
                mapControl.EditHistory.Append(atom);
            }
            // The map control is refreshed once, after the edit history step is closed.
            mapControl.EditHistory.End();
            mapControl.TryRefresh();
            return true;
        }

        /// <summary>
        /// Splits a working polygon, which starts as the new polygon, by every line of every ring
        /// of each overlapped feature in turn. After each split the pieces are merged, and the
        /// result is carried into the next split. Each split uses a temporary region class in a
        /// temporary database. Returns null when the inputs are empty or the temporary database or
        /// class can't be made.
        /// </summary>
        private static MapGIS.GeoObjects.Geometry.GeoPolygon GetGeo(MapGIS.GeoObjects.Geometry.GeoPolygon srcGeoPolygon, List<MapGIS.GeoObjects.Geometry.GeoPolygon> slitGeopolyons)
        {
            if (srcGeoPolygon == null || slitGeopolyons == null || slitGeopolyons.Count == 0)
                return null;
            MapGIS.GeoObjects.Geometry.GeoPolygon geoPolyNew = srcGeoPolygon;
            MapGIS.GeoDataBase.DataBase db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (db == null)
                return null;
            MapGIS.GeoDataBase.SFeatureCls sfcls = db.GetXClass(MapGIS.GeoDataBase.XClsType.xc_SFeatureCls) as MapGIS.GeoDataBase.SFeatureCls;
            // The class name gets a new GUID, so repeated calls create distinct temporary classes.
            if (sfcls.Create("tempSFeatureCls_" + Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.enmRegion, 0, 0, new Fields()) <= 0)
            {
                BaseOper.DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                return null;
            }
            long nID = -1;
            // The loops visit each overlapped feature, each of its rings (CircleNum), and each
            // line that Get returns for that ring.
            foreach (MapGIS.GeoObjects.Geometry.GeoPolygon poly in slitGeopolyons)
            {
                int nRings = poly.CircleNum;
                for (int i = 0; i < nRings; i++)
                {
                    MapGIS.GeoObjects.Geometry.GeoLines lines = poly.Get(i);
                    int nCount = lines.Count;
                    for (int j = 0; j < nCount; j++)
                    {
                        // The class is cleared and the current working polygon is stored again
                        // before each split, so the class holds only that polygon and nID points
                        // at it.
                        sfcls.Clear();
                        nID = sfcls.Append(geoPolyNew, new MapGIS.GeoObjects.Att.Record(), null);
                        MapGIS.GeoObjects.Geometry.IGeoLine geoLin = lines[j];
                        MapGIS.GeoObjects.Geometry.ObjectIDs oids = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                        oids.Append(new MapGIS.GeoObjects.Geometry.ObjectID() { Int64Val = nID });
                        MapGIS.GeoObjects.Geometry.ObjectIDs oidsNew = new MapGIS.GeoObjects.Geometry.ObjectIDs();
                        // Topology is built only over the bounding rectangle of the splitting
                        // line, with tolerance 0.001.
                        MapGIS.Analysis.SpatialAnalysis.TopoSFCls topoSfcls = new MapGIS.Analysis.SpatialAnalysis.TopoSFCls(sfcls, geoLin.CalRect());
                        topoSfcls.SetTolerace(0.001);
                        topoSfcls.ReSetConstructTopo();
                        // A non-positive result means this line did not split the polygon. The
                        // working polygon is kept unchanged and the next line is tried.
                        int nRet = topoSfcls.SpliteRegion(oids, geoLin, out oidsNew);
                        if (nRet > 0)
                        {
                            MapGIS.GeoObjects.Geometry.GeoPolygons polys = new MapGIS.GeoObjects.Geometry.GeoPolygons();
                            for (int k = 0; k < oidsNew.Count; k++)
                            {
                                MapGIS.GeoObjects.Geometry.IGeometry geomNew = sfcls.GetGeometry(oidsNew.GetItem(k).Int64Val);
                                polys.Append(geomNew as MapGIS.GeoObjects.Geometry.GeoPolygon);
                            }
                            // The split pieces are merged again, and a multipart merge keeps only
                            // its first part as the new working polygon.
                            MapGIS.GeoObjects.Geometry.IGeometry geomNewTmp = polys.Merge();
                            MapGIS.GeoObjects.GeometryType geomType = geomNewTmp.Type;
                            if (geomType == GeometryType.enmGeoPolygons)
                            {
                                MapGIS.GeoObjects.Geometry.GeoPolygons polysTmp = geomNewTmp as MapGIS.GeoObjects.Geometry.GeoPolygons;
                                if (polysTmp.Count > 0)
                                    geoPolyNew = polysTmp[0];
                            }
                            else if (geomType == GeometryType.enmGeoPolygon)
                            {
                                geoPolyNew = geomNewTmp as MapGIS.GeoObjects.Geometry.GeoPolygon;
                            }
                            oids.Dispose();
                            oidsNew.Dispose();
                            topoSfcls.Close();
                        }
                        else
                        {
                            oids.Dispose();
                            oidsNew.Dispose();
                            topoSfcls.Close();
                            continue;
                        }
                    }
                }
            }
            // On the normal path the class is closed and the temporary database is freed before
            // the result is returned.
            sfcls.Close();
            MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
            return geoPolyNew;
        }
        /// <summary>
        /// 通过面的数组合并成一个面或者面对象
        /// </summary>
        /// <param name="geoPolygonLst"></param>
        /// <returns></returns>
        private static MapGIS.GeoObjects.Geometry.GeoPolygon MergeGeoPolygons(List<IGeometry> geoPolygonLst)
        {
            // Builds a collection from the list and merges it. Returns null for a null or empty
            // list, or when the merge does not yield a single GeoPolygon. The foreach casts each
            // item to GeoPolygon, so any other geometry in the list throws.
            if (geoPolygonLst == null || geoPolygonLst.Count == 0)
                return null;
            GeoPolygons geoPolygons = new GeoPolygons();
            foreach (GeoPolygon geoPolygon in geoPolygonLst)
            {
                geoPolygons.Append(geoPolygon);
            }
            return geoPolygons.Merge() as GeoPolygon;
        }

        /// <summary>
        /// 添加区
        /// </summary>
        /// <param name="maplyrReg"></param>
        /// <param name="geopolys"></param>
        /// <param name="rcd"></param>
        /// <param name="mapControl"></param>
        /// <returns></returns>
        public static bool AppendRegs(MapGIS.GeoMap.MapLayer maplyrReg, MapGIS.GeoObjects.Geometry.GeoPolygons geopolys,
                                         Record rcd, MapGIS.GeoObjects.Info.GeomInfo geoInfo,MapGIS.GISControl.MapControl mapControl)
        {
            // Unlike AppendReg, this method has no null checks, so layer, polygons, rcd and
            // control must all be set. rcd is cloned for each new polygon and is not changed.
            int nIndexArea = rcd.Fields.IndexOf("mpArea");
            int nIndexPerimeter = rcd.Fields.IndexOf("mpPerimeter");

            // An overlapping feature is any polygon feature that intersects the collection.
            // Non-polygon features are skipped.
            MapGIS.GeoDataBase.SFeatureCls sfcls = maplyrReg.GetData() as MapGIS.GeoDataBase.SFeatureCls;
            MapGIS.GeoDataBase.QueryDef qry = new QueryDef();
            qry.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            qry.SetSpatial(geopolys, MapGIS.GeoDataBase.SpaQueryMode.sqmIntersect);
            MapGIS.GeoDataBase.RecordSet rs = sfcls.Select(qry);
            List<RegEntityObj> regEntityObjLst = new List<RegEntityObj>();
            List<long> lstID = new List<long>();
            rs.MoveFirst();
            //由相交的图斑就算差的到的面对象，并保存属性等
            while (!rs.IsEOF)
            {
                MapGIS.GeoObjects.Geometry.IGeometry geom = rs.Geometry;
                if (!(geom is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    rs.MoveNext();
                    continue;
                }
                MapGIS.GeoObjects.Geometry.GeoPolygon polyTmp = geom as MapGIS.GeoObjects.Geometry.GeoPolygon;
                //执行差操作
                MapGIS.GeoObjects.Geometry.IGeometry geomNew = polyTmp.Difference(geopolys);
                if (geomNew == null)
                {
                    lstID.Add((long)rs.CurrentID);
                    rs.MoveNext();
                    continue;
                }
                // Parcels that give a non-null difference are deleted and rewritten. Parcels
                // whose difference is null lie wholly under the new pieces and are only deleted.
                lstID.Add((long)rs.CurrentID);
                if (geomNew is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    RegEntityObj regEntityObj = new RegEntityObj();
                    regEntityObj.rcd = rs.Att.Clone();
                    regEntityObj.info = rs.Info.Clone();
                    regEntityObj.poly = geomNew as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    if (nIndexArea >= 0)
                        regEntityObj.rcd.set_FldVal(nIndexArea, regEntityObj.poly.CalArea());
                    if (nIndexPerimeter >= 0)
                        regEntityObj.rcd.set_FldVal(nIndexPerimeter, regEntityObj.poly.CalPerimeter());
                    regEntityObjLst.Add(regEntityObj);
                }
                else if(geomNew is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons polys = geomNew as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    for (int i = 0; i < polys.Count; i++)
                    {
                        RegEntityObj regEntityObj = new RegEntityObj();
                        regEntityObj.rcd = rs.Att.Clone();
                        regEntityObj.info = rs.Info.Clone();
                        regEntityObj.poly = polys[i];
                        //更新属性
                        if (nIndexArea >= 0)
                            regEntityObj.rcd.set_FldVal(nIndexArea, regEntityObj.poly.CalArea());
                        if (nIndexPerimeter >= 0)
                            regEntityObj.rcd.set_FldVal(nIndexPerimeter, regEntityObj.poly.CalPerimeter());
                        regEntityObjLst.Add(regEntityObj);
                    }
                }
                rs.MoveNext();
            }
            //把新绘制的面加入集合中
            for (int i = 0; i < geopolys.Count; i++)
            {
                // Each new polygon is written as its own feature with a clone of the shared
                // record. Unlike AppendReg, no GetGeo rebuild is done and no new IDs are reported.
                RegEntityObj regEntityObj = new RegEntityObj();
                // A null style stays null. Otherwise each new feature gets its own clone of it.
                regEntityObj.info = geoInfo == null ? null : geoInfo.Clone();
                regEntityObj.rcd = rcd.Clone();
                regEntityObj.poly = geopolys[i];
                if (nIndexArea >= 0)
                    regEntityObj.rcd.set_FldVal(nIndexArea, regEntityObj.poly.CalArea());
                if (nIndexPerimeter >= 0)
                    regEntityObj.rcd.set_FldVal(nIndexPerimeter, regEntityObj.poly.CalPerimeter());
                regEntityObjLst.Add(regEntityObj);
            }

            //添加到对应的图层并进行记录
            MapGIS.GeoMap.Map map = mapControl.ActiveMap;
            // Same recording pattern as AppendReg: deletions of the overlapped features come
            // first, then inserts of the remainders and new polygons, all between Start and End.
            mapControl.EditHistory.Start("AppendReg");
            mapControl.EditHistory.AppendDevEnv(map.Handle);
            //从图斑中删除区域
            foreach (long id in lstID)
            {
                MapGIS.GeoMap.VectorAtomOperData atom = new MapGIS.GeoMap.VectorAtomOperData();
                atom.OperType = MapGIS.GeoMap.OperationType.otDelete;
                atom.OperDataType = MapGIS.GeoMap.OperationDataType.ediVector;
                atom.SetOperData(maplyrReg, id, true);
                mapControl.EditHistory.Append(atom);
                sfcls.Delete(id);
            }
            //把区域添加进去
            foreach (RegEntityObj orEntity in regEntityObjLst)
            {
                long id2 = sfcls.Append(orEntity.poly, orEntity.rcd, orEntity.info);
                MapGIS.GeoMap.VectorAtomOperData atom = new MapGIS.GeoMap.VectorAtomOperData();
                atom.OperType = MapGIS.GeoMap.OperationType.otInsert;
                atom.OperDataType = MapGIS.GeoMap.OperationDataType.ediVector;
                atom.SetOperData(maplyrReg, id2, true);
                mapControl.EditHistory.Append(atom);
            }
            mapControl.EditHistory.End();
            mapControl.TryRefresh();
            return true;
        }

        #endregion

        #endregion
    }
}
