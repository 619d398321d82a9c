/*
 * Closes the gap between a polygon and the polygons of an adjacent map sheet along the segment
 * dotStart0→dotStart1, by splicing in points from those polygons' boundaries. SorbOneSide first
 * finds dotStart0's ring and index in polygon. For each candidate polygon from regIndexDLTB, it
 * takes the edge just before that vertex (backward pass) and then the edge just after it (forward
 * pass), and extends or follows that edge to where it meets the candidate's boundary. getArcDots
 * picks the stretch of that boundary between the meeting point and dotStart0, and IsArcDotsLegal
 * checks that the stretch stays near the edge. CalDotsExtLine computes the extension ends. The
 * indices lPos, nVCount and nlPos_ are adjusted after every insert and replace, so the steps
 * depend on running in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using Bridador.ToolOper;
using Bridador.BaseOper;
using Bridador.GisOper;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// 为相邻图幅配线下图斑生成新图斑来填补周围缝隙
        /// </summary>
        void SorbOneSide(MapGIS.GeoObjects.Geometry.Dot dotStart0,
            MapGIS.GeoObjects.Geometry.Dot dotStart1,
            RegIndex regIndexDLTB,
            ref GeoPolygon polygon,
            SFeatureCls sfclsDLTB,
            double dTolorence,
            bool bOneSideBuff=false)
        {
            // Start and end are logged only when m_para.bDetailDebug is set, and the early return
            // below writes its own end log so every start has a matching end.
            if (m_para.bDetailDebug)
            {
                DebugTool.yDebugStrTime("SorbOneSide");
            }
            // The full segment is used to break the polygon boundary whenever dotStart0 is not
            // already one of its vertices.
            GeoVarLine geoVarLine = new GeoVarLine();
            geoVarLine.Append(dotStart0);
            geoVarLine.Append(dotStart1);

            // Half segment from dotStart0 to the midpoint. The outside case of the backward pass
            // breaks polygon with it to get a fresh nRing0 and lPos.
            GeoVarLine geoVarLineDebug = new GeoVarLine();
            geoVarLineDebug.Append(dotStart0);
            geoVarLineDebug.Append(getCenterPoint(dotStart0, dotStart1));

            Dots dots = new Dots();
            // The query points lie two thirds and one half of the way from dotStart0. For example,
            // dotStart0 (0,0) and dotStart1 (3,6) give (2,4) and (1.5,3), so the index search uses
            // only a middle stretch of the segment and touches neither end.
            dots.Append((dotStart0.X + dotStart1.X * 2) / 3, (dotStart0.Y + dotStart1.Y * 2) / 3);
            dots.Append(getCenterPoint(dotStart0, dotStart1));
            // A null or empty result from regIndexDLTB.LinAskReg skips all editing and only writes
            // the end log.
            List<long> idxDLTB = regIndexDLTB.LinAskReg(dots, 0, 0.001);
            if (idxDLTB != null && idxDLTB.Count > 0)
            {
                // nRing0 and lPos give the ring and vertex index of dotStart0 on polygon. They
                // stay -1 if neither lookup below finds it.
                long nRing0 = -1, lPos = -1;
                int nVCount = -1; //原始多边形坐标数

                // When dotStart0 is already a vertex, its place comes straight from this lookup.
                // The lookup of dotStart1 inside produces nothing that is used later.
                if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart0, ref nRing0, ref lPos, 0.0001))
                {
                    long nRing1 = -1, lPos1 = -1;
                    if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart1, ref nRing1, ref lPos1, 0.0001))
                    {
                    }
                }
                else
                {
                    // Otherwise, breaking the boundary with the full segment fills nRing0 and lPos
                    // with the break position.
                    BridadorUseExportAPI.LineBreakRegArc(geoVarLine, polygon, ref nRing0, ref lPos);
                }

                // nVCount follows the index of dotStart0 (or its break point) while points are
                // inserted around it.
                nVCount = Convert.ToInt32(lPos);
                // Without a ring and a position there is no vertex to work from, so polygon is
                // left unchanged.
                if (nRing0 < 0 || lPos < 0)
                {
                    if (m_para.bDetailDebug)
                    {
                        DebugTool.yDebugStrTime("SorbOneSide End");
                    }
                    return;
                }

                List<GeoPolygon> lstPoly = new List<GeoPolygon>();
                foreach (long idx in idxDLTB)
                {
                    IGeometry geo = sfclsDLTB.GetGeometry(idx);
                    if (!(geo is GeoPolygon))
                    {
                        continue;
                    }

                    GeoPolygon geoPoly = (GeoPolygon)geo;
                    Dots3D[] ds3ds = geoPoly.Dots;
                    Dots[] ds = null;
                    BaseGeometryOper.Convert3DTo2D(ds3ds, ref ds);
                    // Only polygons for which IsDotInReg0 on dotStart1 (tolerance 0.0001) does not
                    // return 0 become candidates. Non-polygon geometries are skipped first.
                    if (BaseGeometryOper.IsDotInReg0(dotStart1, ds, 0.0001) == 0)
                    {
                        continue;
                    }
                    lstPoly.Add(geoPoly);
                }

                // bExistSorbed records whether dotStart0 has been inserted already. Starting it
                // from bOneSideBuff means a call with bOneSideBuff true never inserts dotStart0.
                bool bExistSorbed = false;
                if (bOneSideBuff)
                {
                    bExistSorbed = true;
                }
                // Each candidate works on polygon as the previous candidate left it. This is why
                // nRing0, lPos and nVCount are looked up again at the end of the loop.
                foreach (GeoPolygon gpolyJZ in lstPoly)
                {
                    // polygon.Dots is read again here because earlier candidates may have inserted
                    // or replaced vertices.
                    Dots3D[] dots1 = polygon.Dots;
                    Dots3D dot3Ds = dots1[nRing0];

                    Dot3D dot3D = dot3Ds.GetItem(Convert.ToInt32(lPos));

                    Dot d2 = null;
                    Dots[] dotsArc = null;

                    BaseGeometryOper.Convert3DTo2D(dot3D, ref d2);

                    // Steps backward from lPos past up to five vertices that coincide with
                    // dotStart0 within 0.001, so d2 is the nearest distinct earlier vertex. Index
                    // 0 wraps to Count - 2, so with Count 10 and lPos 0 the next vertex looked at
                    // is 8.
                    int nMaxKeepOneDot = 5;
                    while (BaseGeometryOper.DistanceOf2Pnt(d2, dotStart0) < 0.001 && nMaxKeepOneDot > 0)
                    {
                        lPos = lPos <= 0 ? dot3Ds.Count - 2 : Convert.ToInt32(lPos) - 1;
                        dot3D = dot3Ds.GetItem(Convert.ToInt32(lPos));
                        d2 = null;
                        BaseGeometryOper.Convert3DTo2D(dot3D, ref d2);
                        nMaxKeepOneDot--;
                    }

                    // dotsArc is the candidate's boundary in 2D, against which the edge end d2 is
                    // classified.
                    Dots3D[] dots2 = gpolyJZ.Dots;
                    BaseGeometryOper.Convert3DTo2D(dots2, ref dotsArc);

                    // When d2 already is dotStart1 within 0.0001, the backward pass adds nothing
                    // for this candidate.
                    if (Math.Abs(d2.X - dotStart1.X) > 0.0001 || Math.Abs(d2.Y - dotStart1.Y) > 0.0001)
                    {
                        //应该只有两种可能性
                        short inReg = BaseGeometryOper.IsDotInReg(d2, dotsArc);
                        // Inside case: the edge d1→d2 is pushed past d2 by dTolorence, and the
                        // first crossing of that short segment with the candidate's boundary
                        // becomes dotIntPnt.
                        if (inReg == 2)
                        {
                            // d1 is the vertex before d2, using the same wrap from 0 to Count - 2.
                            int nlPos = lPos == 0 ? dot3Ds.Count - 2 : Convert.ToInt32(lPos) - 1;

                            Dot3D reg_arc_d1 = dot3Ds.GetItem(nlPos);
                            Dot d1 = null;
                            BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);

                            // Skipping coincident d1 and d2 keeps CalDotsExtLine from being given
                            // a zero-length edge.
                            if (!BaseGeometryOper.IsDotEquel(d1, d2, 0.0001))
                            {
                                Dot extendEndDot = CalDotsExtLine(d1, d2, dTolorence);
                                Dot dotIntPnt = null;
                                long lPosReg = -1, lPosPoly = -1;
                                // lPosPoly receives the crossing's position on the candidate's
                                // boundary, which getArcDots uses as one end of the stretch.
                                if (BridadorUseExportAPI.FindFirstIntDot_Line_Reg(d2, extendEndDot, gpolyJZ, ref lPosReg, ref lPosPoly, ref dotIntPnt))
                                {
                                    if (dotIntPnt != null)
                                    {
                                        //获取圆弧
                                        long ptGid = -1, ptPos = -1;
                                        Dot ptIntEnd = null;
                                        // The stretch's other end is where dotStart0 lies on the
                                        // candidate: dotStart0 itself when it is a vertex there,
                                        // otherwise where dotStart0→dotStart1 crosses the
                                        // candidate's boundary. ptGid and ptPos give the ring and
                                        // position of that end.
                                        if (BridadorUseExportAPI.IsRegContainCoord(gpolyJZ, dotStart0, ref ptGid, ref ptPos, 0.0001))
                                        {
                                            ptIntEnd = dotStart0;
                                        }
                                        else
                                        {
                                            BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, gpolyJZ, ref ptGid, ref ptPos, ref ptIntEnd);
                                        }
                                        // dotIntPnt is passed as the center end and ptIntEnd as
                                        // the inter end, so the stretch is measured from the
                                        // crossing toward dotStart0's place.
                                        List<Dot> lstArc = getArcDots(gpolyJZ, ptGid, lPosPoly, dotIntPnt, ptPos, ptIntEnd);

                                        // With an 80 degree limit, every stretch point must lie
                                        // within dTolorence of the line dotStart0→d2 and within 80
                                        // degrees of its direction. Otherwise this candidate
                                        // inserts nothing here.
                                        bool routeYes = IsArcDotsLegal(dotStart0, d2, lstArc, dTolorence, 80);
                                        if (routeYes)
                                        {
                                            //先插入交点，后删除交点重复正常.
                                            long lPosIns = lPos;
                                            // dotIntPnt goes in at lPos and the stretch points
                                            // follow at rising positions. Each insert adds one to
                                            // nVCount so it moves past the new points.
                                            BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lPos, dotIntPnt);
                                            nVCount++; lPosIns++;
                                            foreach (Dot d in lstArc)
                                            {
                                                BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lPosIns, d);
                                                lPosIns++;
                                                nVCount++;
                                            }

                                            //在此处将外多边形的点插入到里头
                                            if (!bExistSorbed)
                                            {
                                                bExistSorbed = true;
                                                // dotStart0 is added only once per call, at the
                                                // position nVCount has reached after the stretch.
                                                BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, nVCount, dotStart0);
                                                nVCount++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (inReg == 0)//线点在外
                        {
                            // Outside case: d1 is again the vertex before d2, and the search runs
                            // back along the edge instead of past its end.
                            int nlPos = lPos == 0 ? dot3Ds.Count - 2 : Convert.ToInt32(lPos) - 1;
                            Dot3D reg_arc_d1 = dot3Ds.GetItem(nlPos);
                            Dot d1 = null;
                            BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);
                            if (!BaseGeometryOper.IsDotEquel(d1, d2, 0.0001))
                            {
                                //线尾延伸，将线穿过圆弧，拿到点
                                Dot extendEndDot = CalDotsExtLine(d1, d2, -dTolorence);
                                GeoVarLine extendLine = new GeoVarLine();
                                extendLine.Append(d2);
                                // polylineD, the line dotStart0→d2, is the reference that followed
                                // vertices and the final crossing must stay within dTolorence of.
                                Dots polylineD = new Dots();
                                polylineD.Append(dotStart0);
                                polylineD.Append(d2);
                                long lPero = lPos;
                                // When dTolorence is longer than the edge d2→d1, the line follows
                                // the ring backward instead of overshooting d1. It stops once it
                                // holds five points (at most three more vertices after d2 and d1)
                                // or at a vertex farther than dTolorence from polylineD. lPero
                                // trails one vertex behind nlPos.
                                if (BaseGeometryOper.DistanceOf2Pnt(d2, extendEndDot) > BaseGeometryOper.DistanceOf2Pnt(d2, d1))
                                {
                                    extendEndDot = d1;
                                    extendLine.Append(d1);
                                    bool routbol = true;
                                    while (routbol)
                                    {
                                        lPero = nlPos;
                                        nlPos = nlPos == 0 ? dot3Ds.Count - 2 : nlPos - 1;
                                        reg_arc_d1 = dot3Ds.GetItem(nlPos);
                                        d1 = null;
                                        BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);
                                        extendLine.Append(d1);
                                        if (extendLine.DotNum >= 5)
                                        {
                                            break;
                                        }
                                        routbol = BaseGeometryOper.DistancePnt2Lin(d1, polylineD) < dTolorence;
                                    }
                                }
                                else
                                {
                                    extendLine.Append(extendEndDot);
                                }

                                Dot dotIntPnt = null;
                                long lPosReg = -1, lPosPoly = -1;
                                // The first crossing of this line with the candidate's boundary is
                                // kept only if it lies within dTolorence of polylineD.
                                if (BridadorUseExportAPI.LineBreakRegArcForFirstDot(extendLine, gpolyJZ, ref lPosReg, ref lPosPoly, ref dotIntPnt))
                                {
                                    if (dotIntPnt != null)
                                    {
                                        bool routeYesOne = BaseGeometryOper.DistancePnt2Lin(dotIntPnt, polylineD) < dTolorence;
                                        if (routeYesOne)
                                        {
                                            long ptGid = -1, ptPos = -1;
                                            Dot ptIntEnd = null;
                                            if (BridadorUseExportAPI.IsRegContainCoord(gpolyJZ, dotStart0, ref ptGid, ref ptPos, 0.0001))
                                            {
                                                ptIntEnd = dotStart0;
                                            }
                                            else
                                            {
                                                BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, gpolyJZ, ref ptGid, ref ptPos, ref ptIntEnd);
                                            }
                                            List<Dot> lstArc = getArcDots(gpolyJZ, ptGid, lPosPoly, dotIntPnt, ptPos, ptIntEnd);
                                            // If any stretch point coincides with dotStart1 within
                                            // 0.0001, the backward outside case changes nothing
                                            // for this candidate.
                                            bool bArcHitStart1 = false;
                                            foreach (Dot dotA in lstArc)
                                            {
                                                if (BaseGeometryOper.IsDotEquel(dotA, dotStart1, 0.0001))
                                                {
                                                    bArcHitStart1 = true;
                                                    break;
                                                }
                                            }
                                            if (!bArcHitStart1)
                                            {
                                                // Breaking polygon with the half segment refreshes
                                                // nRing0 and lPos before any vertices are replaced.
                                                BridadorUseExportAPI.LineBreakRegArc(geoVarLineDebug, polygon, ref nRing0, ref lPos);

                                                bool havekeped = false;
                                                Dots reginter = new Dots();
                                                reginter.Append(dotIntPnt);
                                                Dot new_idot = null;
                                                //求出交点第二选择是因为存在点不存在线的momete
                                                BridadorUseExportAPI.FindRegArcVertPnt(polygon, dotIntPnt, 0.0001, nRing0, ref lPero, ref new_idot);
                                                //首先保证原图逆时针旋转保留，之后反转过来.这样结果可不变
                                                lPero = (lPero == dot3Ds.Count - 2 ? 0 : lPero + 1);
                                                // FindRegArcVertPnt sets lPero from dotIntPnt's
                                                // place on the ring, and lPero is then moved one
                                                // index forward (Count - 2 wraps to 0). Here the
                                                // vertices from lPero to lPos are replaced by the
                                                // single point dotIntPnt.
                                                BridadorUseExportAPI.ReplaceCoordinates(ref polygon, nRing0, lPero, lPos, reginter);
                                                //这个判曹就是判断是否在起点处打断
                                                if (lPos >= lPero)
                                                {
                                                    // When lPos >= lPero, the new point's index is
                                                    // lPero. Otherwise the formula removes lPos + 1 from
                                                    // lPero; for example, lPero 8 and lPos 2 give 5.
                                                    lPos = lPero;
                                                }
                                                else
                                                {
                                                    lPos = lPero-(lPos+1);
                                                }
                                                // nVCount and lIterp both restart at the index of
                                                // the replaced point.
                                                nVCount = Convert.ToInt32(lPos);
                                                long lIterp = lPos;
                                                //keep()功能
                                                if (!bExistSorbed)
                                                {
                                                    bExistSorbed = true;
                                                    // havekeped marks that dotStart0 was added in this
                                                    // block, so the self-crossing rollback below can
                                                    // delete it again.
                                                    BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lPos, dotStart0);
                                                    nVCount++;
                                                    havekeped = true;
                                                }
                                                //这里有逆时针的顺序除去dotStart0的处理为了反向插入而设置的
                                                if (IsArcDotsLegal(dotStart0, d2, lstArc, dTolorence, 180))
                                                {
                                                    foreach (Dot d in lstArc)
                                                    {
                                                        BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lIterp, d);
                                                        lIterp++;
                                                        // nVCount only advances for inserts at or before its
                                                        // position, so it keeps naming the same vertex.
                                                        if (nVCount >= lIterp - 1)
                                                            nVCount++;
                                                    }
                                                }

                                                Dots3D[] dots_3d = polygon.Dots;
                                                Dots[] dotsPoly = null;
                                                BaseGeometryOper.Convert3DTo2D(dots_3d, ref dotsPoly);
                                                MapGIS.GeoMap.EditUtility.CrossStruct[] cm = null;
                                                // Ring 0 of the edited polygon is tested with
                                                // GisMath.ArcSelfCross, and a positive result
                                                // triggers the rollback.
                                                if (MapGIS.GeoMap.EditUtility.GisMath.ArcSelfCross(dotsPoly[0], ref cm) > 0)
                                                {
                                                    // The rollback puts the original vertex d2 back at
                                                    // lPos and, if this block added dotStart0, deletes
                                                    // the vertex at nVCount.
                                                    BridadorUseExportAPI.ReplaceCoordinate(ref polygon, nRing0, lPos, d2);
                                                    if (havekeped)
                                                    {
                                                        BridadorUseExportAPI.DelCoordinate(ref polygon, nRing0, nVCount);
                                                        nVCount--;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Forward pass: the same steps mirrored, starting from the vertex at nVCount
                    // and moving to higher indices on the re-read ring.
                    dots1 = polygon.Dots;
                    dot3Ds = dots1[nRing0];
                    Dot3D dot3D1 = dot3Ds.GetItem(nVCount);
                    Dot d1_ = null;
                    BaseGeometryOper.Convert3DTo2D(dot3D1, ref d1_);

                    bool routhebol = true;
                    // The next index wraps to 1 once nVCount reaches Count - 1. For example, Count
                    // 10 and nVCount 9 give 1.
                    int nlPos_ = nVCount >= dot3Ds.Count - 1 ? 1 : nVCount + 1;

                    Dot3D reg_arc_d2 = dot3Ds.GetItem(nlPos_);
                    Dot d2_ = null;
                    BaseGeometryOper.Convert3DTo2D(reg_arc_d2, ref d2_);

                    nMaxKeepOneDot = 5;
                    routhebol = BaseGeometryOper.DistanceOf2Pnt(d2_, d1_) < 0.001;
                    // Skips up to five vertices that coincide with d1_ within 0.001, so d2_ is the
                    // first distinct vertex after it. nVCount moves along with the skip.
                    while (routhebol && nMaxKeepOneDot > 0)
                    {
                        nVCount = nlPos_;
                        nlPos_ = nVCount >= dot3Ds.Count - 1 ? 1 : nVCount + 1;
                        reg_arc_d2 = dot3Ds.GetItem(nlPos_);
                        d2_ = null;
                        BaseGeometryOper.Convert3DTo2D(reg_arc_d2, ref d2_);
                        routhebol = BaseGeometryOper.DistanceOf2Pnt(d2_, d1_) < 0.001;
                        nMaxKeepOneDot--;
                    }
                    // When d2_ already is dotStart1 within 0.0001, the forward pass adds nothing.
                    if (Math.Abs(d2_.X - dotStart1.X) > 0.0001 || Math.Abs(d2_.Y - dotStart1.Y) > 0.0001)
                    {
                        //应该只有两种可能性
                        short inReg = BaseGeometryOper.IsDotInReg(d2_, dotsArc);
                        if (inReg == 2)
                        {
                            //线尾为内的情况
                            int nlPos = nlPos_ == dot3Ds.Count - 1 ? 1 : nlPos_ + 1;

                            Dot3D reg_arc_d1 = dot3Ds.GetItem(nlPos);
                            Dot d1 = null;
                            BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);

                            if (!BaseGeometryOper.IsDotEquel(d1, d2_, 0.0001))
                            {
                                Dot extendEndDot = CalDotsExtLine(d1, d2_, dTolorence);
                                Dot dotIntPnt = null;
                                long lPosReg = -1, lPosPoly = -1;
                                if (BridadorUseExportAPI.FindFirstIntDot_Line_Reg(d2_, extendEndDot, gpolyJZ, ref lPosReg, ref lPosPoly, ref dotIntPnt))
                                {
                                    if (dotIntPnt != null)
                                    {
                                        //获取圆弧
                                        long ptGid = -1, ptPos = -1;
                                        Dot ptIntEnd = null;
                                        if (BridadorUseExportAPI.IsRegContainCoord(gpolyJZ, dotStart0, ref ptGid, ref ptPos, 0.0001))
                                        {
                                            ptIntEnd = dotStart0;
                                        }
                                        else
                                        {
                                            BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, gpolyJZ, ref ptGid, ref ptPos, ref ptIntEnd);
                                        }
                                        // The end arguments are swapped compared with the backward
                                        // inside case: ptIntEnd is the center end and dotIntPnt
                                        // the inter end.
                                        List<Dot> lstArc = getArcDots(gpolyJZ, ptGid, ptPos, ptIntEnd, lPosPoly, dotIntPnt);

                                        // The same 80 degree and dTolorence test as the backward
                                        // inside case, measured along dotStart0→d2_.
                                        bool routeYes = IsArcDotsLegal(dotStart0, d2_, lstArc, dTolorence, 80);
                                        if (routeYes)
                                        {
                                            // dotStart0 goes in first at nVCount if it has not
                                            // been added yet. dotIntPnt is then inserted at the
                                            // new nVCount and the stretch points after it.
                                            if (!bExistSorbed)
                                            {
                                                bExistSorbed = true;
                                                BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, nVCount, dotStart0);
                                                nVCount++;
                                            }

                                            //先插入交点，后删除交点重复正常.
                                            long lPosIns = nVCount;
                                            BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, nVCount, dotIntPnt);
                                            // nlPos_ is raised for every insert at or before it,
                                            // so it keeps naming the vertex d2_.
                                            if (nlPos_ >= nVCount)
                                            {
                                                nlPos_++;
                                            }
                                            //在此处将外多边形的点插入到里头
                                            foreach (Dot d in lstArc)
                                            {
                                                BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lPosIns, d);
                                                lPosIns++;
                                                if (nlPos_ >= nVCount)
                                                {
                                                    nlPos_++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (inReg == 0)//线点在外
                        {
                            // The outside case steps forward with Count - 2 wrapping to 0, which
                            // differs from the wrap used by the inside case above.
                            int nlPosNew = nlPos_ == dot3Ds.Count - 2 ? 0 : nlPos_ + 1;
                            Dot3D reg_arc_d1 = dot3Ds.GetItem(nlPosNew);
                            Dot d1 = null;
                            BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);
                            if (!BaseGeometryOper.IsDotEquel(d1, d2_, 0.0001))
                            {
                                // The end lies dTolorence back from d2_ toward d1. When the edge
                                // is shorter than that, the ring is followed forward, stopping at
                                // five points or at a vertex farther than dTolorence from
                                // polylineD.
                                Dot extendEndDot = CalDotsExtLine(d1, d2_, -dTolorence);
                                GeoVarLine extendLine = new GeoVarLine();
                                extendLine.Append(d2_);
                                Dots polylineD = new Dots();
                                polylineD.Append(dotStart0);
                                polylineD.Append(d2_);
                                // lPero starts at nlPos_ and trails the forward walk by one
                                // vertex.
                                long lPero = nlPos_;
                                if (BaseGeometryOper.DistanceOf2Pnt(d2_, extendEndDot) > BaseGeometryOper.DistanceOf2Pnt(d2_, d1))
                                {
                                    extendEndDot = d1;
                                    extendLine.Append(d1);
                                    bool routbol = true;
                                    while (routbol)
                                    {
                                        lPero = nlPosNew;
                                        nlPosNew = nlPosNew == dot3Ds.Count - 2 ? 0 : nlPosNew + 1;
                                        reg_arc_d1 = dot3Ds.GetItem(nlPosNew);
                                        d1 = null;
                                        BaseGeometryOper.Convert3DTo2D(reg_arc_d1, ref d1);
                                        extendLine.Append(d1);
                                        if (extendLine.DotNum >= 5)
                                        {
                                            break;
                                        }
                                        routbol = BaseGeometryOper.DistancePnt2Lin(d1, polylineD) < dTolorence;
                                    }
                                }
                                else
                                {
                                    extendLine.Append(extendEndDot);
                                }

                                Dot dotIntPnt = null;
                                long lPosReg = -1, lPosPoly = -1;
                                // As in the backward pass, the first crossing counts only if it
                                // lies within dTolorence of the line dotStart0→d2_.
                                if (BridadorUseExportAPI.LineBreakRegArcForFirstDot(extendLine, gpolyJZ, ref lPosReg, ref lPosPoly, ref dotIntPnt))
                                {
                                    if (dotIntPnt != null)
                                    {
                                        bool routeYesOne = BaseGeometryOper.DistancePnt2Lin(dotIntPnt, polylineD) < dTolorence;
                                        if (routeYesOne)
                                        {
                                            long ptGid = -1, ptPos = -1;
                                            Dot ptIntEnd = null;
                                            if (BridadorUseExportAPI.IsRegContainCoord(gpolyJZ, dotStart0, ref ptGid, ref ptPos, 0.0001))
                                            {
                                                ptIntEnd = dotStart0;
                                            }
                                            else
                                            {
                                                BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, gpolyJZ, ref ptGid, ref ptPos, ref ptIntEnd);
                                            }
                                            List<Dot> lstArc = getArcDots(gpolyJZ, ptGid, ptPos, ptIntEnd, lPosPoly, dotIntPnt);

                                            bool bArcHitStart1 = false;
                                            foreach (Dot dotA in lstArc)
                                            {
                                                if (BaseGeometryOper.IsDotEquel(dotA, dotStart1, 0.0001))
                                                {
                                                    bArcHitStart1 = true;
                                                    break;
                                                }
                                            }

                                            // A stretch passing through dotStart1 within 0.0001
                                            // leaves polygon unchanged for this candidate.
                                            if (!bArcHitStart1)
                                            {
                                                Dots reginter = new Dots();
                                                reginter.Append(dotIntPnt);
                                                Dot new_idot = null;
                                                BridadorUseExportAPI.FindRegArcVertPnt(polygon, dotIntPnt, 0.0001, nRing0, ref lPero, ref new_idot);
                                                // After FindRegArcVertPnt sets lPero from dotIntPnt,
                                                // the run of vertices from nlPos_ to lPero is
                                                // replaced by dotIntPnt alone.
                                                BridadorUseExportAPI.ReplaceCoordinates(ref polygon, nRing0, nlPos_, lPero, reginter);
                                                //这个判曹就是判断是否在起点处打断
                                                if (lPero < nVCount)
                                                {
                                                    // When lPero is below nVCount, nVCount drops by
                                                    // lPero + 1. For example, lPero 2 and nVCount 7 give
                                                    // 4.
                                                    nVCount -= (int)lPero + 1;
                                                }

                                                //首先保证逆时针旋转保留，之后反转过来.这样结果可不变
                                                //不抑制应该首先保留AddCoordinate的完整性，这里距离很近不构成影响
                                                if (!bExistSorbed)
                                                {
                                                    bExistSorbed = true;
                                                    BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, nVCount, dotStart0);
                                                    nVCount++;
                                                }

                                                // nlPos_ shifts when the dotStart0 insert lands at
                                                // or before it.
                                                if (nlPos_ >= nVCount)
                                                {
                                                    nlPos_++;
                                                }

                                                // The stretch points go in from nVCount onward, but
                                                // only if every point passes the 180 degree test.
                                                long lIterp = nVCount;
                                                //这里有逆时针的顺序除去dotStart0的处理为了反向插入而设置的
                                                if (IsArcDotsLegal(dotStart0, d2_, lstArc, dTolorence, 180))
                                                {
                                                    foreach (Dot d in lstArc)
                                                    {
                                                        BridadorUseExportAPI.AddCoordinate(ref polygon, nRing0, lIterp, d);
                                                        lIterp++;
                                                        if (nlPos_ >= nVCount)
                                                        {
                                                            nlPos_++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //这里有可能遍历多边形没有找到线点所在的环，比如近似闭合的现象
                    if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart0, ref nRing0, ref lPos, 0.0001))
                    {
                        long nRingKeep = -1, lPosKeep = -1;
                        if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart1, ref nRingKeep, ref lPosKeep, 0.0001))
                        {
                        }
                    }
                    else
                    {
                        // If dotStart0 is no longer found as a vertex, breaking the boundary with
                        // the full segment supplies nRing0 and lPos instead.
                        BridadorUseExportAPI.LineBreakRegArc(geoVarLine, polygon, ref nRing0, ref lPos);
                    }
                    // nVCount restarts at dotStart0's current index, so the next candidate starts
                    // from the edited polygon.
                    nVCount = Convert.ToInt32(lPos);
                }//选择的多边形图层里所有可用图形，不考虑抑制多圆弧问题
            }
            // End log for the normal path, matching the start log above.
            if (m_para.bDetailDebug)
            {
                DebugTool.yDebugStrTime("SorbOneSide End");
            }
        }

        /// <summary>
        /// 取多边形环上两个位置之间的两段弧，返回中点离两点连线较近的一段弧上的点
        /// </summary>
        public static List<Dot> getArcDots(GeoPolygon poly, 
            long lNelenIdx, long lNeIdxCenter, Dot dotCenter,
            long lNeIdxInter, Dot dotInter)
        {
            // Stays empty whenever either stretch has no points.
            List<Dot> lstReg = new List<Dot>();

            // GetRegArcDots is called with the two positions in each order, giving the two
            // stretches of ring lNelenIdx between them.
            Dots dots0 = GetRegArcDots(poly, lNelenIdx, lNeIdxCenter, lNeIdxInter);
            Dots dots1 = GetRegArcDots(poly, lNelenIdx, lNeIdxInter, lNeIdxCenter);
            Dots selDots = null;
            // If either stretch is missing or empty, the empty list is returned and callers insert
            // no stretch points.
            if (dots0 == null || dots1 == null || dots0.Count == 0 || dots1.Count == 0)
            {
                return lstReg;
            }
            // A stretch's last point is dropped when it coincides within 0.0001 with its far end
            // (dotInter for dots0, dotCenter for dots1).
            Dot d0 = dots0.GetItem(dots0.Count - 1);
            if (BaseGeometryOper.DistanceOf2Pnt(d0, dotInter) < 0.0001)
            {
                dots0.Remove(dots0.Count - 1);
            }
            Dot d1 = dots1.GetItem(dots1.Count - 1);
            if (BaseGeometryOper.DistanceOf2Pnt(d1, dotCenter) < 0.0001)
            {
                dots1.Remove(dots1.Count - 1);
            }

            // Dropping the end point can empty a one-point stretch, so emptiness is checked again.
            if (dots0 == null || dots1 == null || dots0.Count == 0 || dots1.Count == 0)
            {
                return lstReg;
            }

            // Each stretch is judged by its middle point at index Count / 2 (2 for both 4 and 5
            // points). The one whose middle lies nearer the segment dotCenter–dotInter is chosen,
            // and a tie picks dots1.
            Dot d0Mid = dots0.GetItem(dots0.Count / 2);
            Dot d1Mid = dots1.GetItem(dots1.Count / 2);
            double d0Dsitance = BaseGeometryOper.DistancePnt2Segment(d0Mid, dotCenter, dotInter);
            double d1Dsitance = BaseGeometryOper.DistancePnt2Segment(d1Mid, dotCenter, dotInter);
            bool bReverse = false;
            if (d0Dsitance < d1Dsitance)
            {
                selDots = dots0;
            }
            else
            {
                selDots = dots1;
            }
            // If the segment dotCenter→first point crosses the segment dotInter→last point within
            // 0.0001, the points are returned in reverse order. A single point is never reversed.
            if (selDots.Count > 1)
            {
                Dot dotInt = null;
                if (BaseGeometryOper.GetIntDotOf2Segment(dotCenter, selDots.GetItem(0), dotInter, selDots.GetItem(selDots.Count - 1), 0.0001, ref dotInt) > 0)
                {
                    bReverse = true;
                }
            }
            if (bReverse)
            {
                for (int i = selDots.Count - 1; i >= 0; i--)
                {
                    lstReg.Add(selDots.GetItem(i));
                }
            }
            else
            {
                for (int i = 0; i < selDots.Count; i++)
                {
                    lstReg.Add(selDots.GetItem(i));
                }
            }
            return lstReg;
        }

        /// <summary>
        /// 判断弧上各点到中心点与边界点连线的距离及夹角是否都在容差范围内
        /// </summary>
        public static bool IsArcDotsLegal(Dot dotCenter, Dot dotBoard, List<Dot> lstDots, double dEsp,double dAngleEsp=180)
        {
            // A null center or board point fails the test. A null list passes, and so does an
            // empty one because the loop never runs.
            if (dotCenter == null || dotBoard == null)
            {
                return false;
            }
            else if (lstDots == null)
            {
                return true;
            }
            Dots dd = new Dots();
            dd.Append(dotCenter); dd.Append(dotBoard);
            // baseVec points from dotCenter to dotBoard. Each point must lie within dEsp of the
            // line through them, and its direction from dotCenter must be within dAngleEsp degrees
            // of baseVec.
            Dot baseVec = new Dot(dotBoard.X - dotCenter.X, dotBoard.Y - dotCenter.Y);
            foreach (Dot d in lstDots)
            {
                if (BaseGeometryOper.DistancePnt2Lin(d,dd)>dEsp)
                {
                    return false;
                }

                Dot subVec = new Dot(d.X - dotCenter.X, d.Y - dotCenter.Y);
                double dAngle = BaseGeometryOper.CalAngleOf2Vec(baseVec, subVec);
                // Converts degrees to radians: 80 gives about 1.396, and the default 180 gives π,
                // so 180 only rejects angle values whose magnitude exceeds π.
                if (Math.Abs(dAngle) > dAngleEsp * Math.PI / 180)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 相邻图幅直线延伸
        /// </summary>
        public static Dot CalDotsExtLine(Dot dot1, Dot dot2, double dLen)
        {
            double x = 0, y = 0;
            // With equal X, the point moves dLen along Y away from dot1. For example, dot1 (0,5),
            // dot2 (0,2) and dLen 1 give (0,1). Identical points also land here and move up by
            // dLen.
            if (dot1.X == dot2.X)
            {
                x = dot1.X;
                y = dot1.Y > dot2.Y ? dot2.Y - dLen : dot2.Y + dLen;
            }
            else
            {
                // Otherwise the unit direction dot1→dot2 is scaled by dLen from dot2. For example,
                // dot1 (0,0), dot2 (3,4) and dLen 5 give R 5, cosines 0.6 and 0.8, and the point
                // (6,8); dLen -5 gives (0,0).
                double R = Math.Pow(Math.Pow(dot2.X - dot1.X, 2) + Math.Pow(dot2.Y - dot1.Y, 2), 0.5);
                double cosa = (dot2.X - dot1.X) / R;
                double cosb = (dot2.Y - dot1.Y) / R;
                //dot2 是打断点,在dot2延长
                x = dot2.X + cosa * dLen;
                y = dot2.Y + cosb * dLen;
            }
            Dot dot = new Dot(x, y);
            return dot;
        }
    }
}
