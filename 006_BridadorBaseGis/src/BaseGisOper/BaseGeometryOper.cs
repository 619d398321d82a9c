/*
 * Planar helpers on dots, rings and rectangles, with feature-class operations built on them and on
 * NetTopologySuite. The perpendicular foot from GetAVectDot and point-to-segment distance underlie
 * point-to-line distance, tolerance tests, segment intersection and side offsets. These in turn
 * support region lookup and detecting which regions lie left and right of a line. Feature-class
 * methods select OIDs by rectangle, find a containing region, repeatedly join touching lines,
 * build regions from line topology and run overlays. Tolerances are absolute distances in map
 * units.
 */
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.Analysis.SpatialAnalysis;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Polygonize;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 几何计算：点、线段、区及要素类上的几何操作
    /// </summary>
    public class BaseGeometryOper
    {
        #region 点与线段
        public static double DistanceOf2Pnt(Dot dot1, Dot dot2)
        {
            double dx = dot1.X - dot2.X;
            double dy = dot1.Y - dot2.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static bool IsDotEquel(Dot dot1, Dot dot2, double dTol)
        {
            // Null dots never match, and the test is inclusive: a distance of exactly dTol counts
            // as equal.
            return dot1 != null && dot2 != null && DistanceOf2Pnt(dot1, dot2) <= dTol;
        }

        /// <summary>
        /// 向量1转到向量2的角度(弧度，-PI..PI，逆时针为正)
        /// </summary>
        public static double CalAngleOf2Vec(Dot vec1, Dot vec2)
        {
            double dCross = vec1.X * vec2.Y - vec1.Y * vec2.X;
            double dDot = vec1.X * vec2.X + vec1.Y * vec2.Y;
            // atan2 of the cross and dot products gives the signed angle directly. From (1,0) to
            // (0,1) the cross product is 1 and the dot product 0, giving PI/2.
            return Math.Atan2(dCross, dDot);
        }

        /// <summary>
        /// 点在直线(dotStart,dotEnd)上的垂足；垂足落在线段内返回 1，落在线段外返回 0，线段退化返回 -1
        /// </summary>
        public static int GetAVectDot(Dot dotStart, Dot dotEnd, Dot dot, ref Dot dotVect)
        {
            double dx = dotEnd.X - dotStart.X;
            double dy = dotEnd.Y - dotStart.Y;
            double dLen2 = dx * dx + dy * dy;
            if (dLen2 <= 0)
            {
                return -1;
            }
            // t is the position along the segment, 0 at dotStart and 1 at dotEnd. Example:
            // (0,0)-(10,0) with dot (3,4) gives t 0.3 and foot (3,0). dotVect is set even when the
            // return is 0.
            double t = ((dot.X - dotStart.X) * dx + (dot.Y - dotStart.Y) * dy) / dLen2;
            dotVect = new Dot(dotStart.X + t * dx, dotStart.Y + t * dy);
            return (t >= 0 && t <= 1) ? 1 : 0;
        }

        /// <summary>
        /// 点到线段的距离
        /// </summary>
        public static double DistancePnt2Segment(Dot dot, Dot dotStart, Dot dotEnd)
        {
            Dot dotVect = null;
            int iRes = GetAVectDot(dotStart, dotEnd, dot, ref dotVect);
            if (iRes > 0)
            {
                return DistanceOf2Pnt(dot, dotVect);
            }
            // When the foot lies outside the segment or the segment is degenerate, the nearest
            // endpoint is the closest point.
            return Math.Min(DistanceOf2Pnt(dot, dotStart), DistanceOf2Pnt(dot, dotEnd));
        }

        /// <summary>
        /// 点到折线的最短距离，无线段返回 -1
        /// </summary>
        public static double DistancePnt2Lin(Dot dot, Dots dots)
        {
            if (dots == null || dots.Count == 0)
            {
                return -1;
            }
            // A single dot is treated as a point, so its distance is returned instead of -1.
            if (dots.Count == 1)
            {
                return DistanceOf2Pnt(dot, dots.GetItem(0));
            }
            double dMin = double.MaxValue;
            // Only consecutive pairs are measured, never the closing segment from last back to
            // first; ring callers add that segment themselves.
            for (int i = 0; i < dots.Count - 1; i++)
            {
                dMin = Math.Min(dMin, DistancePnt2Segment(dot, dots.GetItem(i), dots.GetItem(i + 1)));
            }
            return dMin;
        }

        /// <summary>
        /// 点是否在线段上(容差内)；bType：1 在起点，2 在终点，0 在中间
        /// </summary>
        public static bool IsDotAtLin0(Dot dot, Dot dotStart, Dot dotEnd, ref short bType, double dTol = 0.000001)
        {
            bType = 0;
            // Endpoints are tested before the segment, so a dot near an end reports 1 or 2 even
            // though it is also on the segment.
            if (IsDotEquel(dot, dotStart, dTol))
            {
                bType = 1;
                return true;
            }
            if (IsDotEquel(dot, dotEnd, dTol))
            {
                bType = 2;
                return true;
            }
            return DistancePnt2Segment(dot, dotStart, dotEnd) <= dTol;
        }

        /// <summary>
        /// 两线段交点：0 不相交，1 在两线段内部相交，-1 交于端点，2 共线重叠(不给交点)
        /// </summary>
        public static short GetIntDotOf2Segment(Dot dot1, Dot dot2, Dot dot3, Dot dot4, double dTol, ref Dot dotInt)
        {
            double d1x = dot2.X - dot1.X, d1y = dot2.Y - dot1.Y;
            double d2x = dot4.X - dot3.X, d2y = dot4.Y - dot3.Y;
            // dDen is the cross product of the two directions. Near zero means parallel or
            // collinear, and it is also zero when either segment has zero length.
            double dDen = d1x * d2y - d1y * d2x;
            if (Math.Abs(dDen) < 1e-12)
            {
                short sType = 0;
                // Parallel segments return 2 when dot3 or dot4 lies within dTol of the first
                // segment, or dot1 within dTol of the second; otherwise they return 0. In both
                // cases dotInt is left unchanged.
                if (DistancePnt2Segment(dot3, dot1, dot2) <= dTol || DistancePnt2Segment(dot4, dot1, dot2) <= dTol
                    || DistancePnt2Segment(dot1, dot3, dot4) <= dTol)
                {
                    sType = 2;
                }
                return sType;
            }
            // t and u are the crossing positions along each segment by Cramer's rule. Example:
            // (0,0)-(2,0) against (1,-1)-(1,1) gives dDen 4, t 0.5 and u 0.5, crossing at (1,0).
            double t = ((dot3.X - dot1.X) * d2y - (dot3.Y - dot1.Y) * d2x) / dDen;
            double u = ((dot3.X - dot1.X) * d1y - (dot3.Y - dot1.Y) * d1x) / dDen;
            Dot dotCross = new Dot(dot1.X + t * d1x, dot1.Y + t * d1y);
            // Dividing dTol by each segment length turns a distance tolerance into a parameter
            // tolerance, so a crossing just past an end but within dTol still counts. The 1e-12
            // floor avoids dividing by zero.
            double dTol1 = dTol / Math.Max(Math.Sqrt(d1x * d1x + d1y * d1y), 1e-12);
            double dTol2 = dTol / Math.Max(Math.Sqrt(d2x * d2x + d2y * d2y), 1e-12);
            if (t < -dTol1 || t > 1 + dTol1 || u < -dTol2 || u > 1 + dTol2)
            {
                return 0;
            }
            dotInt = dotCross;
            // A crossing within dTol of any of the four endpoints is reported as -1 rather than 1.
            bool bEnd = IsDotEquel(dotCross, dot1, dTol) || IsDotEquel(dotCross, dot2, dTol)
                || IsDotEquel(dotCross, dot3, dTol) || IsDotEquel(dotCross, dot4, dTol);
            return (short)(bEnd ? -1 : 1);
        }

        /// <summary>
        /// 点到折线的垂足(最近且在容差内)与最近节点；无结果时距离为 -1
        /// </summary>
        public static bool CalculVerticalDotofMinDis(Dots dots, Dot dot, ref Dot dotVertical, ref double dVerticalLen, ref Dot dotNear, ref double dNearLen, double dTol)
        {
            // -1 means nothing was found for that output. The ref dots are assigned only when a
            // candidate lies within dTol; otherwise they keep their incoming values.
            dVerticalLen = -1;
            dNearLen = -1;
            if (dots == null || dot == null)
            {
                return false;
            }
            // Each vertex is a nearest-node candidate, and the segment starting at it is a foot
            // candidate; the last vertex has no following segment.
            for (int i = 0; i < dots.Count; i++)
            {
                double d = DistanceOf2Pnt(dot, dots.GetItem(i));
                if (d <= dTol && (dNearLen < 0 || d < dNearLen))
                {
                    dNearLen = d;
                    dotNear = new Dot(dots.GetItem(i).X, dots.GetItem(i).Y);
                }
                if (i == dots.Count - 1)
                {
                    continue;
                }
                Dot dotVect = null;
                if (GetAVectDot(dots.GetItem(i), dots.GetItem(i + 1), dot, ref dotVect) > 0)
                {
                    d = DistanceOf2Pnt(dot, dotVect);
                    if (d <= dTol && (dVerticalLen < 0 || d < dVerticalLen))
                    {
                        dVerticalLen = d;
                        dotVertical = dotVect;
                    }
                }
            }
            return dVerticalLen >= 0 || dNearLen >= 0;
        }

        /// <summary>
        /// 折线第 iSeg 段中点向左、右各偏 dDis 的两点；失败返回 0
        /// </summary>
        public static int CalculLinLRSkewingDot(Dots dots, ref Dot dotLeft, ref Dot dotRight, double dDis, int iSeg)
        {
            if (dots == null || iSeg < 0 || iSeg + 1 >= dots.Count)
            {
                return 0;
            }
            Dot d1 = dots.GetItem(iSeg);
            Dot d2 = dots.GetItem(iSeg + 1);
            double dLen = DistanceOf2Pnt(d1, d2);
            if (dLen <= 0)
            {
                return 0;
            }
            // (nx, ny) is the segment direction turned 90 degrees counter-clockwise and scaled to
            // dDis, so dotLeft lies left when walking from d1 to d2. Example: (0,0)-(2,0) with
            // dDis 1 gives left (1,1) and right (1,-1).
            double mx = (d1.X + d2.X) / 2, my = (d1.Y + d2.Y) / 2;
            double nx = -(d2.Y - d1.Y) / dLen * dDis, ny = (d2.X - d1.X) / dLen * dDis;
            dotLeft = new Dot(mx + nx, my + ny);
            dotRight = new Dot(mx - nx, my - ny);
            return 1;
        }
        #endregion

        #region 矩形
        public static Rect DotExtent2Rect(Dot dot, double dx, double dy)
        {
            // dx and dy are half-sizes, so the rectangle is 2dx by 2dy, centred on the dot.
            return new Rect(dot.X - dx, dot.Y - dy, dot.X + dx, dot.Y + dy);
        }

        /// <summary>
        /// 矩形四边各外扩 dExt
        /// </summary>
        public static Rect ExtentRect(Rect rc, double dExt)
        {
            // A negative dExt shrinks the rectangle, and nothing keeps the minimum below the
            // maximum.
            return new Rect(rc.XMin - dExt, rc.YMin - dExt, rc.XMax + dExt, rc.YMax + dExt);
        }
        #endregion

        #region 三维转二维
        public static void Convert3DTo2D(Dot3D dot3, ref Dot dot)
        {
            // Z is dropped; a null source gives a null dot.
            dot = dot3 == null ? null : new Dot(dot3.X, dot3.Y);
        }

        public static void Convert3DTo2D(Dots3D dots3, ref Dots dots)
        {
            // Always produces a new Dots; a null source gives an empty Dots, not null.
            dots = new Dots();
            for (int i = 0; dots3 != null && i < dots3.Count; i++)
            {
                dots.Append(new Dot(dots3.GetItem(i).X, dots3.GetItem(i).Y));
            }
        }

        public static void Convert3DTo2D(Dots3D[] aryDots3, ref Dots[] aryDots)
        {
            // The array matches the source length, and each slot goes through the single-Dots
            // overload, so null entries become empty Dots.
            aryDots = new Dots[aryDots3 == null ? 0 : aryDots3.Length];
            for (int i = 0; i < aryDots.Length; i++)
            {
                Convert3DTo2D(aryDots3[i], ref aryDots[i]);
            }
        }

        // 调用方也以 out 传结果：同名方法不能只以 ref/out 区分，故 out 版的源参数按 in 传
        public static void Convert3DTo2D(in Dot3D dot3, out Dot dot)
        {
            // An out parameter must be assigned before it can be passed by ref, hence the null
            // first.
            dot = null;
            Convert3DTo2D(dot3, ref dot);
        }

        public static void Convert3DTo2D(in Dots3D dots3, out Dots dots)
        {
            dots = null;
            Convert3DTo2D(dots3, ref dots);
        }

        public static void Convert3DTo2D(in Dots3D[] aryDots3, out Dots[] aryDots)
        {
            aryDots = null;
            Convert3DTo2D(aryDots3, ref aryDots);
        }
        #endregion

        #region 点与区
        private static bool IsDotInRing(Dot dot, Dots ring)
        {
            bool bIn = false;
            int n = ring.Count;
            // Even-odd ray casting toggles bIn for every edge crossed by a ray running right from
            // the dot. Starting j at n-1 includes the closing edge from the last dot back to the
            // first.
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Dot a = ring.GetItem(i), b = ring.GetItem(j);
                // The half-open Y test counts a vertex lying on the ray only once, and it ensures
                // a.Y differs from b.Y before dividing.
                if ((a.Y > dot.Y) != (b.Y > dot.Y)
                    && dot.X < (b.X - a.X) * (dot.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    bIn = !bIn;
                }
            }
            return bIn;
        }

        /// <summary>
        /// 点是否在区(首圈为外圈，其余为洞)内：2 在内，0 在外
        /// </summary>
        public static short IsDotInReg(Dot dot, Dots[] aryRings, int iReserve = 0)
        {
            if (dot == null || aryRings == null || aryRings.Length == 0)
            {
                return 0;
            }
            int iIn = 0;
            foreach (Dots ring in aryRings)
            {
                if (ring != null && IsDotInRing(dot, ring))
                {
                    iIn++;
                }
            }
            // Each ring containing the dot counts once, and an odd total means inside. Inside the
            // outer ring and one hole gives 2, which maps to 0; inside the outer ring alone gives
            // 1, which maps to 2.
            return (short)(iIn % 2 * 2);
        }

        /// <summary>
        /// 点与区的关系：2 在内，1 在边界(容差内)，0 在外
        /// </summary>
        public static short IsDotInReg0(Dot dot, Dots[] aryRings, double dTol, int iReserve = 0)
        {
            if (dot == null || aryRings == null)
            {
                return 0;
            }
            // The boundary is tested first, so a dot within dTol of any ring, outer ring or hole,
            // returns 1 even where ray casting would say inside.
            foreach (Dots ring in aryRings)
            {
                if (ring == null || ring.Count < 2)
                {
                    continue;
                }
                double d = DistancePnt2Lin(dot, ring);
                // DistancePnt2Lin skips the closing segment, so it is measured here. For rings
                // that repeat their first dot, this segment simply has zero length.
                double dClose = DistancePnt2Segment(dot, ring.GetItem(ring.Count - 1), ring.GetItem(0));
                if (Math.Min(d, dClose) <= dTol)
                {
                    return 1;
                }
            }
            return IsDotInReg(dot, aryRings);
        }

        /// <summary>
        /// 线是否闭合
        /// </summary>
        public static bool IsLinClose(GeoVarLine line, double dTol)
        {
            Dots dots = line == null ? null : line.Get2Dots();
            // Fewer than three dots never counts as closed, even when the two ends coincide.
            if (dots == null || dots.Count < 3)
            {
                return false;
            }
            return IsDotEquel(dots.GetItem(0), dots.GetItem(dots.Count - 1), dTol);
        }

        /// <summary>
        /// 两区是否相交(公共部分面积大于 dEsp)
        /// </summary>
        public static bool IsRegInterReg(GeoPolygon reg1, GeoPolygon reg2, double dEsp)
        {
            Geometry g1 = GeomUtil.ToNts(reg1);
            Geometry g2 = GeomUtil.ToNts(reg2);
            // The Intersects test runs before the costly Intersection. A shared area no larger
            // than dEsp, such as touching along an edge, counts as not intersecting.
            if (g1 == null || g2 == null || !g1.Intersects(g2))
            {
                return false;
            }
            return g1.Intersection(g2).Area > dEsp;
        }
        #endregion

        #region 要素类上的几何
        /// <summary>
        /// 矩形范围内的图元 OID
        /// </summary>
        public static List<long> RectAskList(SFeatureCls sfcls, Rect rc, SpaQueryMode mode)
        {
            List<long> lstOid = new List<long>();
            if (sfcls == null || rc == null)
            {
                return lstOid;
            }
            QueryDef qd = new QueryDef();
            qd.SetRect(rc, mode);
            RecordSet rs = sfcls.Select(qd);
            if (rs != null)
            {
                // All matching OIDs are collected before the record set is disposed.
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    lstOid.Add(rs.CurrentID);
                }
                rs.Dispose();
            }
            return lstOid;
        }

        /// <summary>
        /// 点所在的区 OID，无则 0
        /// </summary>
        public static long DotSeekReg(Dot dot, SFeatureCls sfclsReg)
        {
            if (dot == null || sfclsReg == null)
            {
                return 0;
            }
            Point pnt = new Point(dot.X, dot.Y);
            // A tiny rectangle around the dot finds candidates by bounding box, and Covers then
            // tests exactly, counting the boundary as inside. On a shared edge, the first
            // candidate returned wins.
            foreach (long lOid in RectAskList(sfclsReg, DotExtent2Rect(dot, 1e-6, 1e-6), SpaQueryMode.MBRIntersect))
            {
                Geometry g = GeomUtil.ToNts(sfclsReg.GetGeometry(lOid));
                if (g != null && g.Covers(pnt))
                {
                    return lOid;
                }
            }
            return 0;
        }

        /// <summary>
        /// 图元的标注点(区内点)
        /// </summary>
        public static bool bridadorSFClsGetLabel(SFeatureCls sfcls, long lOid, ref Dot dotLabel)
        {
            Geometry g = sfcls == null ? null : GeomUtil.ToNts(sfcls.GetGeometry(lOid));
            if (g == null || g.IsEmpty)
            {
                return false;
            }
            // An interior point always lies on the geometry, whereas a centroid can fall outside a
            // concave or holed region.
            Point pnt = g.InteriorPoint;
            dotLabel = new Dot(pnt.X, pnt.Y);
            return true;
        }

        /// <summary>
        /// 折线左、右两侧的区 OID(中间段两侧偏移点所在区)
        /// </summary>
        public static int GetLinLRReg(Dots dots, SFeatureCls sfclsReg, ref long lLeftOid, ref long lRightOid)
        {
            lLeftOid = 0;
            lRightOid = 0;
            Dot dotL = null, dotR = null;
            // Uses a middle segment: 5 dots give (5-2)/2 = 1, the second segment. The side points
            // are 0.001 map units off the line. Fewer than two dots fail here.
            if (dots == null || CalculLinLRSkewingDot(dots, ref dotL, ref dotR, 0.001, (dots.Count - 2) / 2) <= 0)
            {
                return 0;
            }
            // An OID of 0 means no region covers that side point.
            lLeftOid = DotSeekReg(dotL, sfclsReg);
            lRightOid = DotSeekReg(dotR, sfclsReg);
            return 1;
        }

        /// <summary>
        /// 合并首尾相接的两条线为第一条线，删除第二条
        /// </summary>
        public static bool JoinTwoLine(SFeatureCls sfclsLin, long lOid1, long lOid2, double dTol)
        {
            if (sfclsLin == null)
            {
                return false;
            }
            GeoVarLine lin1 = sfclsLin.GetGeometry(lOid1) as GeoVarLine;
            GeoVarLine lin2 = sfclsLin.GetGeometry(lOid2) as GeoVarLine;
            if (lin1 == null || lin2 == null)
            {
                return false;
            }
            // JoinDots orients both point lists to run end to end; null means no pair of endpoints
            // meets within dTol.
            Dots dots = JoinDots(lin1.Get2Dots(), lin2.Get2Dots(), dTol);
            if (dots == null)
            {
                return false;
            }
            // The first line keeps its own attributes and info, and the second is deleted only
            // after the update succeeds.
            if (!sfclsLin.Update(lOid1, new GeoVarLine(dots), sfclsLin.GetAtt(lOid1), sfclsLin.GetInfo(lOid1)))
            {
                return false;
            }
            return sfclsLin.Delete(lOid2);
        }

        /// <summary>
        /// 两点串端点相接(容差内)时连成一串，否则 null
        /// </summary>
        private static Dots JoinDots(Dots a, Dots b, double dTol)
        {
            if (a == null || b == null || a.Count == 0 || b.Count == 0)
            {
                return null;
            }
            List<Dot> la = ToList(a), lb = ToList(b);
            // The checks orient the lists so la ends where lb begins. Tail to head needs nothing,
            // tail to tail reverses lb, head to tail swaps the lists and head to head reverses la.
            // The first pair that matches, in this order, decides.
            if (IsDotEquel(la[la.Count - 1], lb[0], dTol))
            {
            }
            else if (IsDotEquel(la[la.Count - 1], lb[lb.Count - 1], dTol))
            {
                lb.Reverse();
            }
            else if (IsDotEquel(la[0], lb[lb.Count - 1], dTol))
            {
                List<Dot> t = la;
                la = lb;
                lb = t;
            }
            else if (IsDotEquel(la[0], lb[0], dTol))
            {
                la.Reverse();
            }
            else
            {
                return null;
            }
            Dots dots = new Dots();
            la.ForEach(d => dots.Append(d));
            // lb starts at index 1 because its first dot matches the last dot of la within dTol.
            for (int i = 1; i < lb.Count; i++)
            {
                dots.Append(lb[i]);
            }
            return dots;
        }

        private static List<Dot> ToList(Dots dots)
        {
            List<Dot> lst = new List<Dot>();
            for (int i = 0; i < dots.Count; i++)
            {
                lst.Add(dots.GetItem(i));
            }
            return lst;
        }

        /// <summary>
        /// 自动连接线：属性(strFlds 以逗号分隔，空为不比较)相同且端点相接的线两两合并，直到不能再合并；返回合并次数
        /// </summary>
        public static int AutoLinkLines(SFeatureCls sfclsLin, string strFlds, List<long> lstOid, double dTol, bool bLog)
        {
            if (sfclsLin == null)
            {
                return 0;
            }
            // A null lstOid means all lines. A list that is passed in is shortened in place as
            // joined OIDs are removed.
            List<long> lstLin = lstOid ?? BaseClsOper.bridadorGetOidsByExp(sfclsLin, "");
            // Commas and semicolons both separate field names. With no fields, SameAtt is always
            // true, so endpoint contact alone decides.
            string[] aryFld = (strFlds ?? "").Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            int iJoin = 0;
            bool bJoined = true;
            // After each join the scan restarts from the start, because the joined line has new
            // ends that may meet lines already passed. The loop ends only when a full scan joins
            // nothing.
            while (bJoined)
            {
                bJoined = false;
                for (int i = 0; i < lstLin.Count && !bJoined; i++)
                {
                    for (int j = i + 1; j < lstLin.Count && !bJoined; j++)
                    {
                        if (!SameAtt(sfclsLin.GetAtt(lstLin[i]), sfclsLin.GetAtt(lstLin[j]), aryFld))
                        {
                            continue;
                        }
                        if (JoinTwoLine(sfclsLin, lstLin[i], lstLin[j], dTol))
                        {
                            // Only j leaves the list; the OID at i now holds the joined line and
                            // stays.
                            lstLin.RemoveAt(j);
                            iJoin++;
                            bJoined = true;
                        }
                    }
                }
            }
            if (bLog)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(string.Format("自动连接线{0}次", iJoin));
            }
            return iJoin;
        }

        private static bool SameAtt(Record rcd1, Record rcd2, string[] aryFld)
        {
            foreach (string strFld in aryFld)
            {
                // Values are compared as strings. A null record fails as soon as any field has to
                // be compared.
                if (rcd1 == null || rcd2 == null || rcd1.GetFldToStr(strFld.Trim()) != rcd2.GetFldToStr(strFld.Trim()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 线拓扑造区：线类构成的闭合区写入区类；iClear 为 1 时先清空区类；返回造区个数
        /// </summary>
        public static int bridadorLinTopo2RegCls(SFeatureCls sfclsLin, SFeatureCls sfclsReg, int iClear = 0)
        {
            if (sfclsLin == null || sfclsReg == null)
            {
                return 0;
            }
            if (iClear == 1)
            {
                // Without clearing, new regions are added after whatever the class already holds.
                sfclsReg.Clear();
            }
            List<Geometry> lstLin = new List<Geometry>();
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfclsLin, ""))
            {
                Geometry g = GeomUtil.ToNts(sfclsLin.GetGeometry(lOid));
                if (g != null)
                {
                    lstLin.Add(g);
                }
            }
            if (lstLin.Count == 0)
            {
                return 0;
            }
            // Unioning all lines nodes them at every crossing, which the polygonizer needs to find
            // closed faces. Dangling and cut edges produce no polygons.
            Geometry noded = new GeometryFactory().BuildGeometry(lstLin).Union();
            Polygonizer polygonizer = new Polygonizer();
            polygonizer.Add(noded);
            int iCount = 0;
            foreach (Geometry pg in polygonizer.GetPolygons())
            {
                // Each region gets an empty record with the class's fields and no graphic info.
                // Only appends that return a positive OID are counted.
                Record rcd = new Record();
                rcd.Fields = sfclsReg.Fields;
                if (sfclsReg.Append(GeomUtil.FromNts(pg), rcd, null) > 0)
                {
                    iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// 两区类叠加分析，结果写入 sfclsOut
        /// </summary>
        public static bool bridador_Sf_Ovly(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls sfclsOut, double dTol, OverlayType type)
        {
            if (sfcls1 == null || sfcls2 == null || sfclsOut == null)
            {
                return false;
            }
            SpatialAnalysis sa = new SpatialAnalysis();
            // The overlay runs in the spatial analysis library with dTol as its tolerance; the
            // option and analysis objects are disposed after the call returns.
            sa.Tolerance = dTol;
            SPOverlayOption option = new SPOverlayOption();
            option.OverlayType = type;
            bool bRes = sa.SP_OverLay(sfcls1, sfcls2, sfclsOut, option);
            option.Dispose();
            sa.Dispose();
            return bRes;
        }
        #endregion
    }
}
