/*
 * Builds a new polygon around a clicked point by tracing a closed ring from the edges of the
 * surrounding polygons of a region class, then appends that polygon to the class. ExcuteGapOper
 * casts a ray to the right of the click and takes the nearest polygon edge it crosses. It copies
 * that polygon and its neighbours into a temporary class, builds arc topology there, and picks the
 * arc through the crossing, read in the direction that passes it toward larger Y.
 * GetPolyFindAndNextDot then recurses arc by arc: at each junction it takes the adjoining arc with
 * the smallest wrapped angle difference, rebuilds topology around the polygon owning that arc, and
 * appends its vertices until an arc ends at the shared dotOrigin field. The ring is kept only if
 * the click lies inside it; Append then cuts out polygons that a containment query returns and
 * stores the result with attributes from the map's format info or the environment defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;

using Bridador.BaseOper;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseGisOper;
using MapGIS.GeoMap.EditUtility;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Holds per-call state (dotOrigin, _mapControl) in fields, so ExcuteGapOper must set them
    /// before the recursive walkers read them.
    /// </summary>
    public class GapOperCls
    {
        /// <summary>
        /// Returns the ID of the appended polygon, or 0 when any step fails or the traced ring does
        /// not enclose the click. Every failure after the temporary class is opened jumps to endFun
        /// so that class is freed.
        /// </summary>
        public long ExcuteGapOper(MapGIS.GISControl.MapControl mapControl, SFeatureCls sfClsReg, Dot dotClick)
        {
            if (mapControl == null || sfClsReg == null)
            {
                return 0;
            }
            // Kept in a field so that the attribute step later in this method can read format info
            // and default object info from it.
            _mapControl = mapControl;
            Rect rectReg = sfClsReg.Range;
            if (rectReg == null)
            {
                return 0;
            }

            long newFid = 0;

            Dots3D dots3DGap = new Dots3D();

            double dX = dotClick.X;
            double dY = dotClick.Y;
            // A click outside the class extent cannot lie between its polygons, so nothing is
            // searched.
            if (dX < rectReg.XMin || dX > rectReg.XMax || dY < rectReg.YMin ||
                dY > rectReg.YMax)
            {
                return 0;
            }

            // A band from the click rightwards to the class XMax, two units tall around the
            // click's Y; only polygons touching this band can be hit by the horizontal ray.
            Rect rectQueryClick = new Rect(dX, dY-1, rectReg.XMax, dY+1);

            QueryDef queryDefClick = new QueryDef();
            // Both selections here use the raw cursor-type constant declared at the end of the
            // class.
            queryDefClick.CursorType = CursorTypeQuery;
            queryDefClick.SetRect(rectQueryClick, SpaQueryMode.sfIntersect);
            RecordSet recordsetClick = sfClsReg.Select(queryDefClick);

            if (recordsetClick == null)
            {
                return 0;
            }

            if (recordsetClick.Count <= 0)
            {
                return 0;
            }

            IGeometry geoTmp = null;
            GeoPolygon geoPoly = null;
            Dot dotTmp = null;
            GeoPolygon geoPolyTmp = null;
            Int64 arcid = -1;
            Int64 posFlag = -1;
            Rect regRect = null;
            Int64 itmpResult = -1;
            Int64 itmpPos = -1;
            Dot dotIntersectTmp = null;

            long oidRegSelect = 0;

            //查找交点最近的区线

            recordsetClick.MoveFirst();
            while (!recordsetClick.IsEOF)
            {
                geoTmp = recordsetClick.Geometry;
                if (geoTmp == null)
                {
                    recordsetClick.MoveNext();
                    continue;
                }
                // Null geometries and non-polygon geometries are skipped; only polygons take part
                // in the ray test.
                if (geoTmp is GeoPolygon)
                {
                    geoPoly = geoTmp as GeoPolygon;
                    if (geoPoly == null)
                    {
                        recordsetClick.MoveNext();
                        continue;
                    }
                    regRect = geoPoly.CalRect();
                    
                    // The ray runs from the click to the polygon's own XMax at the same Y; on
                    // success dotIntersectTmp holds the first crossing with this polygon's
                    // boundary.
                    if (BridadorUseExportAPI.FindFirstIntDot_Line_Reg(dotClick, new Dot(regRect.XMax, dotClick.Y),
                        geoPoly, ref itmpResult, ref itmpPos, ref dotIntersectTmp))
                    {
                        if (dotTmp == null)
                        {
                            dotTmp = dotIntersectTmp;
                            geoPolyTmp = geoPoly;
                            arcid = itmpResult;
                            posFlag = itmpPos;
                            oidRegSelect = recordsetClick.CurrentID;
                        }
                        else
                        {
                            // Keeps the crossing with the smallest X, i.e. the one nearest the
                            // click. Example: click X 100, crossings at 105 and 102, so 102 and
                            // its polygon are kept.
                            if (dotTmp.X > dotIntersectTmp.X)
                            {
                                dotTmp = dotIntersectTmp;
                                geoPolyTmp = geoPoly;
                                arcid = itmpResult;
                                posFlag = itmpPos;
                                oidRegSelect = recordsetClick.CurrentID;
                            }
                        }
                    }
                }

                recordsetClick.MoveNext();
            }
            // Disposed before the variable is reused for the second selection below.
            recordsetClick.Dispose();
            // No polygon edge to the right of the click means there is nothing to trace from.
            if (dotTmp == null || geoPolyTmp == null)
            {
                return 0;
            }
            DebugTool.yDebugStrTime(string.Format("交点最近的区的OID【{0}】",oidRegSelect));
            //初始文件类
            DataBase dbTmp = null;
            IVectorCls vecClsTmp = null;
            // dbTmp is filled by reference and must be passed back together with vecClsTmp when
            // the temporary class is freed at endFun.
            vecClsTmp = BaseClsOper.bridadorOpenTempClsFromCls(sfClsReg, ref dbTmp);
            if (vecClsTmp == null)
            {
                return 0;
            }
            SFeatureCls sfClsTmp = vecClsTmp as SFeatureCls;
            if (sfClsTmp == null)
            {
                goto endFun;
            }
            queryDefClick = new QueryDef();
            queryDefClick.CursorType = CursorTypeQuery;
            // Selects every polygon intersecting the chosen one, itself included, so the topology
            // built next contains the edges it shares with its neighbours.
            queryDefClick.SetSpatial(geoPolyTmp, SpaQueryMode.sfIntersect);
            recordsetClick = sfClsReg.Select(queryDefClick);

            if (recordsetClick == null)
            {
                goto endFun;
            }

            if (recordsetClick.Count <= 0)
            {
                goto endFun;
            }

            if (!sfClsTmp.AddSet(recordsetClick))
            {
                recordsetClick.Dispose();
                goto endFun;
            }
            recordsetClick.Dispose();

            Dot dot0Next = null;
            Dot dot1Next = null;
            DebugTool.yDebugStrTime("start topo...");
            SPTopologyEditor spTopo = new SPTopologyEditor(sfClsTmp);
            // Splits the copied polygons into arcs over the temporary class extent; a result of
            // zero or less is treated as failure.
            if (spTopo.ConstructTopo(sfClsTmp.Range) <= 0)
            {
                DebugTool.yDebugStrTime("区转弧段失败");
                goto endFun;
            }
            DebugTool.yDebugStrTime("end topo...");
            List<Int64> ArclistGapCacheFile = new List<long>();
            ObjectID objID = null;
            int recordCid = 0;
            IGeometry geoPosTmp = null;
            GeoVarLine varlineTmp = null;
            int count = 0;
            int ifindFlag = 0;
            GeoVarLine varlineTmpFind = null;
            bool bfind = false;
            ObjectIDs idList = null;
            // Finds arcs within a 0.002-wide square around the crossing; the exact segment is
            // confirmed by the point-on-segment test below.
            if (spTopo.QueryArc(new Rect(dotTmp.X - 0.001, dotTmp.Y - 0.001,
                dotTmp.X + 0.001, dotTmp.Y + 0.001), ref idList) <= 0)
            {
                goto endFun;
            }
            recordCid = idList.Count;
            // The first arc with a non-horizontal segment through the crossing is used; later arcs
            // are not examined once bfind is set.
            for (int m = 0; m < recordCid; m++)
            {
                objID = idList.GetItem(m);
                if (spTopo.GetLinPos(objID, ref geoPosTmp) <= 0)
                {
                    continue;
                }
                if (!(geoPosTmp is GeoVarLine))
                {
                    continue;
                }
                varlineTmp = geoPosTmp as GeoVarLine;
                if (varlineTmp == null)
                {
                    continue;
                }
                count = varlineTmp.DotNum;
                // dotT0 and dotT1 are the arc's end vertices, one of which becomes the walk's
                // origin depending on direction.
                Dot dotT0= varlineTmp.Get2D(0);
                Dot dotT1 = varlineTmp.Get2D(count - 1);
                for (int i = 0; i < count - 1; i++)
                {
                    Dot dot_s = varlineTmp.Get2D(i);
                    Dot dot_e = varlineTmp.Get2D(i + 1);
                    // Tests whether the crossing lies on this segment within 0.0001.
                    if (GisMath.IsPntOnSegment(dotTmp, dot_s, dot_e, 0.0001))
                    {
                        // Start vertex above the crossing: the arc is read backwards so the walk
                        // passes the crossing moving toward larger Y. Origin is then the arc's
                        // last vertex, the walk continues from vertex 0 (dot1Next), and vertex 1
                        // is the incoming point. Example: arc (5,10)->(5,0) with crossing (5,3) is
                        // read as (5,0)->(5,10), origin (5,0), continuing at (5,10).
                        if (dot_s.Y > dotTmp.Y)
                        {
                            dotOrigin = dotT1;
                            dot0Next = varlineTmp.Get2D(1);
                            dot1Next = varlineTmp.Get2D(0);
                            ifindFlag = 2;
                            varlineTmpFind = varlineTmp.Clone() as GeoVarLine;
                            bfind = true;
                            break;
                        }
                        // End vertex above: the arc is read forwards from its first vertex, ending
                        // at its last vertex, with the second-to-last as the incoming point. A
                        // horizontal segment matches neither test, so the next segment is tried.
                        if (dot_e.Y > dotTmp.Y)
                        {
                            dotOrigin = dotT0;
                            dot0Next = varlineTmp.Get2D(count - 2);
                            dot1Next = varlineTmp.Get2D(count - 1);
                            ifindFlag = 1;
                            varlineTmpFind = varlineTmp.Clone() as GeoVarLine;
                            bfind = true;
                            break;
                        }
                    }
                }
                if (bfind)
                {
                    break;
                }
            }
            

            // Stops when no arc through the crossing could be oriented.
            if (!bfind||ifindFlag==0||varlineTmpFind==null)
            {
                goto endFun;
            }

            // bIsEndGet is set when the arc alone returns to its own origin, i.e. it is a closed
            // loop and the ring is already complete.
            bool bIsEndGet = false;
            count = varlineTmpFind.DotNum;
            // Flag 1 copies the vertices in arc order; flag 2 copies them in reverse, so dots3DGap
            // always starts at dotOrigin.
            if (ifindFlag == 1)
            {
                for (int i = 0; i < count; i++)
                {
                    dots3DGap.Append(varlineTmpFind.Get3D(i));
                }
                Dot dotEnd = varlineTmp.Get2D(count - 1);
                if (Math.Abs(dotOrigin.X - dotEnd.X) < 0.0001 &&
                    Math.Abs(dotOrigin.Y - dotEnd.Y) < 0.0001)
                {
                    bIsEndGet = true;
                }
            }
            else if (ifindFlag == 2)
            {
                // Reverse copy, so the first appended vertex is the arc's last one, which is
                // dotOrigin.
                for (int i = count-1; i >= 0; i--)
                {
                    dots3DGap.Append(varlineTmpFind.Get3D(i));
                }
                Dot dotBegin = varlineTmp.Get2D(0);
                if (Math.Abs(dotOrigin.X - dotBegin.X) < 0.0001 &&
                    Math.Abs(dotOrigin.Y - dotBegin.Y) < 0.0001)
                {
                    bIsEndGet = true;
                }
            }

            DebugTool.yDebugStrTime(string.Format("dotOrigin:{0},{1}", dotOrigin.X, dotOrigin.Y));
            DebugTool.yDebugStrTime(string.Format("dot0:{0},{1}", dot0Next.X, dot0Next.Y));
            DebugTool.yDebugStrTime(string.Format("dot1:{0},{1}", dot1Next.X, dot1Next.Y));
            // For an open arc the walk continues from dot1Next, with dot0Next giving the incoming
            // direction, and appends each following arc to dots3DGap.
            if (!bIsEndGet)
            {
                if (!GetPolyFindAndNextDot(sfClsReg,
                    sfClsTmp,
                    spTopo,
                    dot0Next, dot1Next, ref dots3DGap))
                {
                    DebugTool.yDebugStr("搜索缝隙边界点失败");
                    goto endFun;
                }
            }
            // A ring needs more than three stored dots; with the closing dot repeated, three would
            // describe a degenerate ring.
            if (dots3DGap.Count > 3)
            {
               
                Dot3D dot0 = null;
                Dot3D dot1 = null;
                dot0 = dots3DGap.GetItem(0);
                dot1 = dots3DGap.GetItem(dots3DGap.Count-1);
                // Compares per axis within 0.0001; on a match the last dot is replaced by the
                // first so the ring closes on exactly the same coordinates.
                if (Math.Abs(dot0.X - dot1.X) < 0.0001 &&
                    Math.Abs(dot0.Y - dot1.Y) < 0.0001)
                {
                    if (dots3DGap.Remove(dots3DGap.Count - 1))
                    {
                        dots3DGap.Append(dot0);
                    }
                }
                Dots dots2DBnd = null;
                // Point-in-region testing is done in 2D, so Z values are dropped from a copy of
                // the ring.
                BaseGeometryOper.Convert3DTo2D(dots3DGap, ref dots2DBnd);
                // Only a result of 2 leads to a new polygon; any other result from IsDotInReg
                // rejects the ring and newFid stays 0.
                if (BaseGeometryOper.IsDotInReg(dotClick, new Dots[] { dots2DBnd }) == 2)//限定光标位于缝隙区内
                {
                    // The new polygon has a single ring and no holes until Append cuts any out.
                    GeoPolygon geoPolyNew = new GeoPolygon();
                    geoPolyNew.Dots = new Dots3D[] { dots3DGap };
                    FormatInfo formatRecord = DrawRegOper.GetFormatInfo(_mapControl);
                    Record recordNew = new Record();
                    recordNew.Fields = sfClsReg.Fields;
                    MapGIS.GeoObjects.Info.GeomInfo geomInfoNew = null;
                    if (formatRecord != null)
                    {
                        // Copies values from the format record only into fields of the same name
                        // in the target class; fields the target lacks are skipped.
                        for (int j = 0; j < formatRecord.Record.Fields.Count; j++)
                        {
                            Object objStr = formatRecord.Record.get_FldVal(j);
                            string fieldName = formatRecord.Record.Fields[j].FieldName;
                            int position = recordNew.Fields.IndexOf(fieldName);
                            if (position < 0)
                            {
                                continue;
                            }
                            recordNew.set_FldVal(position, objStr);
                        }
                        geomInfoNew = formatRecord.GeoInfo;
                    }
                    else
                    {
                        // Without format info, the environment's default region info and default
                        // record are used.
                        geomInfoNew = new MapGIS.GeoObjects.Info.RegInfo();
                        _mapControl.GisEnvironment.GetDefObjInfo(ref geomInfoNew, ref recordNew);
                        // If the default record came back with no fields, the class fields are
                        // restored so the record still matches the class.
                        if (recordNew.Fields.Count == 0)
                        {
                            recordNew.Fields = sfClsReg.Fields;
                        }
                    }
                    // newFid becomes whatever Append returns, which is 0 when the cut-out step
                    // fails.
                    newFid = Append(sfClsReg, geoPolyNew, recordNew, geomInfoNew);
                }
                else
                {
                    DebugTool.yDebugStr("找到的缝隙无法构区");
                }
            }
            else
            {
                DebugTool.yDebugStr("没找到闭合边界点");
            }
            // Reached by both success and failure paths after the temporary class was opened, so
            // it is freed exactly once per call.
            endFun:
            if (vecClsTmp != null)
            {
                BaseClsOper.bridadorFreeTempCls(vecClsTmp, dbTmp);
            }
            return newFid;
        }

        /// <summary>
        /// Appends poly to sfClsReg after removing every polygon returned by a containment query
        /// against it, and returns the new feature ID or 0.
        /// </summary>
        private long Append(SFeatureCls sfClsReg, GeoPolygon poly, Record rcd, GeomInfo geoInfo)
        {
            if (sfClsReg == null || poly == null)
            {
                return 0;
            }
            //1、搜索范围内的有区
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = CursorTypeQuery;
            // Queries existing polygons with the new polygon under sfContain mode; these are the
            // ones to cut out.
            queryDef.SetSpatial(poly, SpaQueryMode.sfContain);
            RecordSet record = sfClsReg.Select(queryDef);
            // With no matching polygons the new polygon is appended unchanged.
            if (record == null)
            {
                return sfClsReg.Append(poly, rcd, geoInfo);
            }
            if (record.Count <= 0)
            {
                return sfClsReg.Append(poly, rcd, geoInfo);
            }
            IGeometry geoTmp = null;
            IGeometry geoSym = null;
            GeoPolygon geoPolyTmp = null;
            GeoPolygon geoPolyNew = poly.Clone() as GeoPolygon;

            record.MoveFirst();
            while (!record.IsEOF)
            {
                geoTmp = record.Geometry;
                if (!(geoTmp is GeoPolygon))
                {
                    record.MoveNext();
                    continue;
                }
                geoPolyTmp = geoTmp as GeoPolygon;
                // Each step starts from the previous result. For a polygon lying wholly inside the
                // new one, the symmetric difference is the new polygon with that area removed.
                // Example: new square 0..10 and existing square 2..4 give square 0..10 with a 2..4
                // hole.
                geoSym = geoPolyNew.SymmetricDifference(geoPolyTmp);
                if (geoSym == null)
                {
                    record.MoveNext();
                    continue;
                }
                // A result that is not a GeoPolygon becomes null through the as-cast, which the
                // check after the loop turns into a 0 return.
                geoPolyNew = geoSym as GeoPolygon;
                record.MoveNext();
            }
            if (geoPolyNew == null)
            {
                DebugTool.yDebugStr("构造区内部有区，处理后原始区有问题");
                return 0;
            }
            return sfClsReg.Append(geoPolyNew, rcd, geoInfo);
        }

        /// <summary>
        /// One step of the ring walk. dot1 is the current end of dots3DGap and dot0 the vertex
        /// before it. The method picks the adjoining arc, appends it, and recurses until an arc
        /// ends at dotOrigin. It returns true only when the ring closes; any failed step returns
        /// false through endF.
        /// </summary>
        private bool GetPolyFindAndNextDot(SFeatureCls sfClsReg, SFeatureCls sfClsTmp,SPTopologyEditor spTopo,
            Dot dot0, Dot dot1,ref Dots3D dots3DGap)
        {
            DebugTool.yDebugStrTime("GetPolyFindAndNextDot...");
            bool bRlt = false;
            // An empty temporary class yields false, because there are no arcs to continue along.
            if (sfClsReg == null || sfClsTmp == null || sfClsTmp.Count <= 0 ||
                spTopo == null ||
                dot0 == null || dot1 == null || dots3DGap == null)
            {
                return false;
            }

            Dot dot0Next = null;
            Dot dot1Next = null;
            GeoPolygon geoNext = null;
            QueryDef queryDefGap = new QueryDef();
            queryDefGap.CursorType = CursorTypeQuery;
            // A query with no filter reads every polygon currently in the temporary class.
            RecordSet recordTmpCache = sfClsTmp.Select(queryDefGap);
            if (recordTmpCache == null)
            {
                return false;
            }
            if (recordTmpCache.Count <= 0)
            {
                return false;
            }
            double dAngleNew = 0;
            // Reference direction from the junction dot1 back to the incoming vertex dot0;
            // candidates are ranked by their difference from it.
            GisMath.ComputeAngle(dot1, dot0, out dAngleNew);
            IGeometry geoTmp = null;
            ObjectIDs idList = null;
            ObjectID objID = null;
            int recordCid=0;
            IGeometry geoPosTmp = null;
            GeoVarLine varlineTmp = null;
            Dot dotP0 = null;
            Dot dotP1 = null;
            Dot dotFind = null;
            Dot dotFindMin = null;
            int count = 0;
            // Any wrapped difference smaller than 2π can win, so the first matching candidate is
            // always accepted.
            double dAngleMin = 2 * Math.PI;
            bool bIsLineFind = false;
            long nFlag = 0;
            // Arc IDs already scored; an arc shared by two neighbouring regions shows up in both
            // regions' lists and must count once.
            List<Int64> ArclistGapCacheFile = new List<long>();
            DebugTool.yDebugStrTime("1...");
            recordTmpCache.MoveFirst();
            while (!recordTmpCache.IsEOF)
            {
                geoTmp = recordTmpCache.Geometry;
                // Failing to get the arcs of any single region aborts the whole step, not just
                // that region.
                if (spTopo.GetIDsFromReg(recordTmpCache.CurrentID, ref idList) <= 0)
                {
                    goto endF;
                }
                recordCid = idList.Count;
                for (int m = 0; m < recordCid; m++)
                {
                    bIsLineFind = false;
                    objID = idList.GetItem(m);
                    if (ArclistGapCacheFile.Contains(objID.Int64Val))
                    {
                        continue;
                    }
                    ArclistGapCacheFile.Add(objID.Int64Val);
                    if (spTopo.GetLinPos(objID, ref geoPosTmp) <= 0)
                    {
                        continue;
                    }
                    if (!(geoPosTmp is GeoVarLine))
                    {
                        continue;
                    }
                    varlineTmp = geoPosTmp as GeoVarLine;
                    if (varlineTmp == null)
                    {
                        continue;
                    }
                    count = varlineTmp.DotNum;
                    dotP0 = varlineTmp.Get2D(0);
                    dotP1 = varlineTmp.Get2D(count - 1);
                    // The arc starts at the junction, so it would be walked forwards and its
                    // second vertex sets the direction; bIsLineFind records that.
                    if (Math.Abs(dot1.X - dotP0.X) < 0.0001 && Math.Abs(dot1.Y - dotP0.Y) < 0.0001)
                    {
                        dotFind = varlineTmp.Get2D(1);
                        bIsLineFind = true;
                    }
                    else if (Math.Abs(dot1.X - dotP1.X) < 0.0001 && Math.Abs(dot1.Y - dotP1.Y) < 0.0001)
                    {
                        // The arc ends at the junction, so it would be walked backwards and its
                        // second-to-last vertex sets the direction.
                        dotFind = varlineTmp.Get2D(count - 2);
                    }
                    else
                    {
                        continue;
                    }
                    int iIndex = 0;
                    // Skips any arc that has dot0 as a vertex, which excludes the arc just walked
                    // so the walk never turns back on itself.
                    if (IsDotisCoodOfVarLin(varlineTmp, dot0, 0.0001, out iIndex))
                    {
                        continue;
                    }
                    double dAngle = 0;
                    GisMath.ComputeAngle(dot1, dotFind, out dAngle);
                    double dAngleCache = 0;
                    // Wrapped into the positive range. Example: reference 0.5 against candidates
                    // 2.0 and 0.2 gives -1.5 + 2π ≈ 4.78 and 0.3, so the 0.2 candidate wins.
                    dAngleCache = dAngleNew - dAngle;
                    if (dAngleCache < 0)
                    {
                        dAngleCache += 2 * Math.PI;
                    }
                    // The smallest difference wins; on a tie the candidate seen first is kept
                    // because the comparison is strict.
                    if (dAngleCache < dAngleMin)
                    {
                        dAngleMin = dAngleCache;
                        if (bIsLineFind)
                        {
                            nFlag = 1;
                        }
                        else
                        {
                            nFlag = 2;
                        }
                        // Remembers the region whose arc list held the winner; the next topology
                        // is built around it.
                        geoNext = geoTmp as GeoPolygon;
                        dotFindMin = dotFind;
                    }
                }               
                recordTmpCache.MoveNext();
            }
            // Disposes the topology passed in, including the one built by ExcuteGapOper. Callers
            // must not use it after this call.
            spTopo.Dispose();
            recordTmpCache.Dispose();
            DebugTool.yDebugStrTime("2...");
            if (nFlag <= 0 || geoNext == null)
            {
                goto endF;
            }
            // The temporary class is refilled with the polygons whose extent meets the winning
            // region's bounding rectangle, so the new topology covers the area around that region.
            sfClsTmp.Clear();
            queryDefGap.SetRect(geoNext.CalRect(), SpaQueryMode.sfIntersect);
            recordTmpCache = sfClsReg.Select(queryDefGap);
            if (recordTmpCache == null)
            {
                goto endF;
            }
            if (recordTmpCache.Count <= 0)
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("2-0...");
            if (!sfClsTmp.AddSet(recordTmpCache))
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("2-1...");
            // A fresh topology is built, so arc IDs differ from those scored above; the winning
            // arc is found again by its coordinates.
            SPTopologyEditor spTopoNext = new SPTopologyEditor(sfClsTmp);
            if (spTopoNext.ConstructTopo(sfClsTmp.Range) <= 0)
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("2-2...");
            queryDefGap = new QueryDef();
            // This selection uses the other raw cursor-type constant, unlike the plain selections
            // elsewhere in this method.
            queryDefGap.CursorType = CursorTypeQueryTopo;
            recordTmpCache = sfClsTmp.Select(queryDefGap);
            if (recordTmpCache == null)
            {
                goto endF;
            }
            if (recordTmpCache.Count <= 0)
            {
                goto endF;
            }
            // The cache is cleared because IDs from the old topology mean nothing in the new one.
            ArclistGapCacheFile.Clear();
            DebugTool.yDebugStrTime("2-3...");
            bool bFind = false;
            recordTmpCache.MoveFirst();
            while (!recordTmpCache.IsEOF)
            {
                if (spTopoNext.GetIDsFromReg(recordTmpCache.CurrentID, ref idList) <= 0)
                {
                    goto endF;
                }
                recordCid = idList.Count;
                for (int m = 0; m < recordCid; m++)
                {
                    objID = idList.GetItem(m);
                    if (ArclistGapCacheFile.Contains(objID.Int64Val))
                    {
                        continue;
                    }
                    ArclistGapCacheFile.Add(objID.Int64Val);
                    if (spTopoNext.GetLinPos(objID, ref geoPosTmp) <= 0)
                    {
                        continue;
                    }
                    if (!(geoPosTmp is GeoVarLine))
                    {
                        continue;
                    }
                    varlineTmp = geoPosTmp as GeoVarLine;
                    if (varlineTmp == null)
                    {
                        continue;
                    }
                    count = varlineTmp.DotNum;
                    dotP0 = null;
                    dotP1 = null;
                    dotFind = null;
                    // Flag 1 matches an arc's first two vertices and flag 2 its last two,
                    // mirroring how the winner touched the junction.
                    if (nFlag == 1)
                    {
                        dotP0 = varlineTmp.Get2D(0);
                        dotP1 = varlineTmp.Get2D(1);
                    }
                    else if (nFlag == 2)
                    {
                        dotP0 = varlineTmp.Get2D(count - 1);
                        dotP1 = varlineTmp.Get2D(count - 2);
                    }
                    else
                    {
                        continue;
                    }
                    // An arc matches only if it touches the junction and its neighbouring vertex
                    // equals the scored dotFindMin, which tells apart arcs sharing the junction.
                    if (!(Math.Abs(dot1.X - dotP0.X) < 0.0001 && Math.Abs(dot1.Y - dotP0.Y) < 0.0001 &&
                    Math.Abs(dotFindMin.X - dotP1.X) < 0.0001 && Math.Abs(dotFindMin.Y - dotP1.Y) < 0.0001))
                    {
                        continue;
                    }
                    if (nFlag == 1)
                    {
                        dot0Next = varlineTmp.Get2D(count - 2);
                        dot1Next = varlineTmp.Get2D(count - 1);
                        // Starts at vertex 1 because vertex 0 equals dot1, which is already the
                        // last dot in the ring.
                        for (int i = 1; i < count; i++)
                        {
                            dots3DGap.Append(varlineTmp.Get3D(i));
                        }
                    }
                    else if (nFlag == 2)
                    {
                        // Reversed walk: the arc's vertex 0 becomes the new junction and the copy
                        // skips its last vertex, which equals dot1.
                        dot0Next = varlineTmp.Get2D(1);
                        dot1Next = varlineTmp.Get2D(0);
                        for (int i = count - 2; i >= 0; i--)
                        {
                            dots3DGap.Append(varlineTmp.Get3D(i));
                        }
                    }
                    bFind = true;
                    break;
                }
                if (bFind)
                {
                    break;
                }
                recordTmpCache.MoveNext();
            }
            recordTmpCache.Dispose();
            DebugTool.yDebugStrTime("2-4...");
            // No arc in the rebuilt topology matched the chosen direction, so the walk cannot
            // continue.
            if (dot0Next == null || dot1Next == null)
            {
                DebugTool.yDebugStr("未找到 下一个边界点");
                goto endF;
            }
            DebugTool.yDebugStrTime(string.Format("dot0Next({0},{1}),dot1Next({2},{3})",dot0Next.X,dot0Next.Y,dot1Next.X,dot1Next.Y));
            // The walk ends when the new junction equals dotOrigin within 0.0001 per axis; the
            // ring is then closed.
            if (Math.Abs(dotOrigin.X - dot1Next.X) < 0.0001 && Math.Abs(dotOrigin.Y - dot1Next.Y) < 0.0001)
            {
                bRlt = true;
            }
            else
            {
                // Recurses with the new topology, which the next call disposes. Depth grows by one
                // per arc walked, and the recursion stops only on reaching dotOrigin or on a
                // failed step.
                bRlt = GetPolyFindAndNextDot(sfClsReg, sfClsTmp, spTopoNext, dot0Next, dot1Next, ref dots3DGap);
            }
            endF:
            return bRlt;
        }

        /// <summary>
        /// Variant of the walk step that receives a polygon instead of a topology. Each call loads
        /// the polygons intersecting that polygon, builds and later disposes its own topology, and
        /// selects the next area with the region's geometry rather than its bounding rectangle.
        /// </summary>
        private bool GetPolyFindAndNextDotBak(SFeatureCls sfClsReg, SFeatureCls sfClsTmp, GeoPolygon geoPoly,
            Dot dot0, Dot dot1,ref Dots3D dots3DGap)
        {
            DebugTool.yDebugStrTime("GetPolyFindAndNextDot...");
            bool bRlt = false;
            if (sfClsReg == null || sfClsTmp == null || geoPoly == null ||
                dot0 == null || dot1 == null || dots3DGap == null)
            {
                return false;
            }

            Dot dot0Next = null;
            Dot dot1Next = null;
            GeoPolygon geoNext = null;
            // Starts from an empty temporary class so only polygons intersecting geoPoly are
            // topologised.
            sfClsTmp.Clear();

            QueryDef queryDefGap = new QueryDef();
            queryDefGap.CursorType = CursorTypeQuery;
            queryDefGap.SetSpatial(geoPoly, SpaQueryMode.sfIntersect);
            RecordSet recordTmp = sfClsReg.Select(queryDefGap);
            if (recordTmp == null)
            {
                return false;
            }
            if (recordTmp.Count <= 0)
            {
                return false;
            }
            if (!sfClsTmp.AddSet(recordTmp))
            {
                goto endF;
            }
            // Increments the call counter once per call that got its polygons into the temporary
            // class.
            n++;
            DebugTool.yDebugStrTime("0...");
            SPTopologyEditor spTopo = new SPTopologyEditor(sfClsTmp);
            if (spTopo.ConstructTopo(sfClsTmp.Range) <= 0)
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("0-1...");
            queryDefGap = new QueryDef();
            queryDefGap.CursorType = CursorTypeQuery;
            recordTmp = sfClsTmp.Select(queryDefGap);
            if (recordTmp == null)
            {
                goto endF;
            }
            if (recordTmp.Count <= 0)
            {
                goto endF;
            }

            double dAngleNew = 0;
            GisMath.ComputeAngle(dot1, dot0, out dAngleNew);

            IGeometry geoTmp = null;
            ObjectIDs idList = null;
            ObjectID objID = null;
            int recordCid = 0;
            IGeometry geoPosTmp = null;
            GeoVarLine varlineTmp = null;
            Dot dotP0 = null;
            Dot dotP1 = null;
            Dot dotFind = null;
            Dot dotFindMin = null;
            int count = 0;
            double dAngleMin = 2 * Math.PI;
            bool bIsLineFind = false;
            long nFlag = 0;
            List<Int64> ArclistGapCacheFile = new List<long>();
            DebugTool.yDebugStrTime("1...");
            recordTmp.MoveFirst();
            while (!recordTmp.IsEOF)
            {
                geoTmp = recordTmp.Geometry;
                if (spTopo.GetIDsFromReg(recordTmp.CurrentID, ref idList) <= 0)
                {
                    goto endF;
                }
                recordCid = idList.Count;
                for (int m = 0; m < recordCid; m++)
                {
                    bIsLineFind = false;
                    objID = idList.GetItem(m);
                    if (ArclistGapCacheFile.Contains(objID.Int64Val))
                    {
                        continue;
                    }
                    ArclistGapCacheFile.Add(objID.Int64Val);
                    if (spTopo.GetLinPos(objID, ref geoPosTmp) <= 0)
                    {
                        continue;
                    }
                    if (!(geoPosTmp is GeoVarLine))
                    {
                        continue;
                    }
                    varlineTmp = geoPosTmp as GeoVarLine;
                    if (varlineTmp == null)
                    {
                        continue;
                    }
                    count = varlineTmp.DotNum;
                    dotP0 = varlineTmp.Get2D(0);
                    dotP1 = varlineTmp.Get2D(count - 1);
                    if (Math.Abs(dot1.X - dotP0.X) < 0.0001 && Math.Abs(dot1.Y - dotP0.Y) < 0.0001)
                    {
                        dotFind = varlineTmp.Get2D(1);
                        bIsLineFind = true;
                    }
                    else if (Math.Abs(dot1.X - dotP1.X) < 0.0001 && Math.Abs(dot1.Y - dotP1.Y) < 0.0001)
                    {
                        dotFind = varlineTmp.Get2D(count - 2);
                    }
                    else
                    {
                        continue;
                    }
                    int iIndex = 0;
                    if (IsDotisCoodOfVarLin(varlineTmp, dot0, 0.0001, out iIndex))
                    {
                        continue;
                    }
                    double dAngle = 0;
                    GisMath.ComputeAngle(dot1, dotFind, out dAngle);
                    double dAngleCache = 0;
                    dAngleCache = dAngleNew - dAngle;
                    if (dAngleCache < 0)
                    {
                        dAngleCache += 2 * Math.PI;
                    }
                    if (dAngleCache < dAngleMin)
                    {
                        dAngleMin = dAngleCache;
                        if (bIsLineFind)
                        {
                            nFlag = 1;
                        }
                        else
                        {
                            nFlag = 2;
                        }
                        geoNext = geoTmp as GeoPolygon;
                        dotFindMin = dotFind;
                    }
                }
                recordTmp.MoveNext();
            }
            spTopo.Dispose();
            recordTmp.Dispose();
            DebugTool.yDebugStrTime("2...");
            if (nFlag <= 0||geoNext==null)
            {
                goto endF;
            }
            sfClsTmp.Clear();
            // The next area is chosen by intersection with the winning region itself, not with its
            // extent.
            queryDefGap.SetSpatial(geoNext, SpaQueryMode.sfIntersect);
            recordTmp = sfClsReg.Select(queryDefGap);
            if (recordTmp == null)
            {
                goto endF;
            }
            if (recordTmp.Count <= 0)
            {
                goto endF;
            }
            if (!sfClsTmp.AddSet(recordTmp))
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("2-1...");
            // The variable is reassigned to the topology for the next area, and this call disposes
            // it after the matching arc is appended.
            spTopo = new SPTopologyEditor(sfClsTmp);
            if (spTopo.ConstructTopo(sfClsTmp.Range) <= 0)
            {
                goto endF;
            }
            DebugTool.yDebugStrTime("2-2...");
            queryDefGap = new QueryDef();
            queryDefGap.CursorType = CursorTypeQueryTopo;
            recordTmp = sfClsTmp.Select(queryDefGap);
            if (recordTmp == null)
            {
                goto endF;
            }
            if (recordTmp.Count <= 0)
            {
                goto endF;
            }
            ArclistGapCacheFile.Clear();
            DebugTool.yDebugStrTime("2-3...");
            recordTmp.MoveFirst();

            while (!recordTmp.IsEOF)
            {
                if (spTopo.GetIDsFromReg(recordTmp.CurrentID, ref idList) <= 0)
                {
                    goto endF;
                }
                recordCid = idList.Count;
                for (int m = 0; m < recordCid; m++)
                {
                    objID = idList.GetItem(m);
                    if (ArclistGapCacheFile.Contains(objID.Int64Val))
                    {
                        continue;
                    }
                    ArclistGapCacheFile.Add(objID.Int64Val);
                    if (spTopo.GetLinPos(objID, ref geoPosTmp) <= 0)
                    {
                        continue;
                    }
                    if (!(geoPosTmp is GeoVarLine))
                    {
                        continue;
                    }
                    varlineTmp = geoPosTmp as GeoVarLine;
                    if (varlineTmp == null)
                    {
                        continue;
                    }
                    count = varlineTmp.DotNum;
                    dotP0 = null;
                    dotP1 = null;
                    dotFind = null;
                    if (nFlag == 1)
                    {
                        dotP0 = varlineTmp.Get2D(0);
                        dotP1 = varlineTmp.Get2D(1);
                    }
                    else if (nFlag == 2)
                    {
                        dotP0 = varlineTmp.Get2D(count - 1);
                        dotP1 = varlineTmp.Get2D(count - 2);
                    }
                    else
                    {
                        continue;
                    }
                    if (!(Math.Abs(dot1.X - dotP0.X) < 0.0001 && Math.Abs(dot1.Y - dotP0.Y) < 0.0001 && 
                        Math.Abs(dotFindMin.X - dotP1.X) < 0.0001 && Math.Abs(dotFindMin.Y - dotP1.Y) < 0.0001))
                    {
                        continue;
                    }
                    if (nFlag == 1)
                    {
                        dot0Next = varlineTmp.Get2D(count - 2);
                        dot1Next = varlineTmp.Get2D(count - 1);
                        for (int i = 1; i < count; i++)
                        {
                            dots3DGap.Append(varlineTmp.Get3D(i));
                        }
                    }
                    else if (nFlag == 2)
                    {
                        dot0Next = varlineTmp.Get2D(1);
                        dot1Next = varlineTmp.Get2D(0);
                        for (int i = count - 2; i >= 0; i--)
                        {
                            dots3DGap.Append(varlineTmp.Get3D(i));
                        }                        
                    }
                    break;
                }
                recordTmp.MoveNext();
            }
            recordTmp.Dispose();
            spTopo.Dispose();
            DebugTool.yDebugStrTime("2-4...");
            DebugTool.yDebugStrTime(string.Format("dot0Next({0},{1}),dot1Next({2},{3})", dot0Next.X, dot0Next.Y, dot1Next.X, dot1Next.Y));
            // Same termination rule as GetPolyFindAndNextDot: stops when the new junction equals
            // dotOrigin.
            if (Math.Abs(dotOrigin.X - dot1Next.X) < 0.0001 && Math.Abs(dotOrigin.Y - dot1Next.Y) < 0.0001)
            {
                bRlt = true;
            }
            else
            {
                // Recurses with the winning region, which the next call uses to reload and rebuild
                // topology.
                bRlt = GetPolyFindAndNextDotBak(sfClsReg, sfClsTmp, geoNext, dot0Next, dot1Next,ref dots3DGap);
            }
            endF:
            return bRlt;
        }
        /// <summary>
        /// Reports whether any vertex of the line matches dot within dEsp on both axes, and returns
        /// the index of the first such vertex, or -1.
        /// </summary>
        private bool IsDotisCoodOfVarLin(GeoVarLine geoVarLine, Dot dot,
            double dEsp, out int dotIndex)
        {
            dotIndex = -1;
            if (geoVarLine == null || dot == null)
            {
                return false;
            }
            bool bFind = false;
            Dot dotTmp = null;
            Dots dots2D = geoVarLine.Get2Dots();
            int itmpCount = dots2D.Count;
            for (int i = 0; i < itmpCount; i++)
            {
                dotTmp = dots2D.GetItem(i);
                // The tolerance is a square, not a radius. Example: with dEsp 0.0001, offsets of
                // 0.00009 on both axes match even though the distance is about 0.000127.
                if (Math.Abs(dotTmp.X - dot.X) < dEsp && Math.Abs(dotTmp.Y - dot.Y) < dEsp)
                {
                    dotIndex = i;
                    bFind = true;
                    break;
                }
            }
            return bFind;
        }
        /// <summary>
        /// Cursor type built from a raw integer; used for the plain selections in this class.
        /// </summary>
        private const SetCursorType CursorTypeQuery = (SetCursorType)17;

        /// <summary>
        /// Cursor type built from a raw integer; used for the selection made after topology is
        /// rebuilt around the next region.
        /// </summary>
        private const SetCursorType CursorTypeQueryTopo = (SetCursorType)8193;

        /// <summary>
        /// Call counter incremented by GetPolyFindAndNextDotBak.
        /// </summary>
        private int n = 0;

        /// <summary>
        /// Start of the ring being traced. ExcuteGapOper sets it before the walk, and both walkers
        /// compare each new junction against it to decide when the ring is closed.
        /// </summary>
        Dot dotOrigin = null;

        /// <summary>
        /// Set at the start of each ExcuteGapOper call and read when filling the new polygon's
        /// attributes.
        /// </summary>
        private MapGIS.GISControl.MapControl _mapControl = null;
    }
}
