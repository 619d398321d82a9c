/*
 * Edits the point rings of a GeoPolygon and finds where lines meet its edges. Each edit reads one
 * ring into a List<Dot3D> through Ring, changes the list, and writes it back through SetRing.
 * SetRing recloses the ring and reassigns the whole Dots array. The search methods treat each pair
 * of consecutive points as an edge, and the closing entry supplies the last edge back to the
 * start. LineBreakRegArc chains the line-to-edge search with an insertion into the ring that was
 * hit. Points created here from Dot values get Z 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 区的坐标编辑与线、区求交点。圈号为 GeoPolygon.Dots 的下标，位置为圈中点的下标(圈首尾点相同)
    /// </summary>
    public class BridadorUseExportAPI
    {
        #region 圈的读写
        private static List<Dot3D> Ring(GeoPolygon poly, long lRing)
        {
            Dots3D[] arr = poly == null ? null : poly.Dots;
            // A null polygon or an out-of-range ring number gives null, which every caller treats
            // as failure. The new list can be grown or shrunk freely; the polygon only changes
            // when SetRing stores it.
            return arr == null || lRing < 0 || lRing >= arr.Length ? null : arr[lRing].ToList();
        }

        private static void SetRing(GeoPolygon poly, long lRing, List<Dot3D> lst)
        {
            // SetRing does not check poly or lRing itself; every caller has already validated them
            // by getting a non-null list from Ring.
            Dots3D[] arr = poly.Dots;
            // Recloses the ring when the first and last points differ in X or Y by appending a
            // copy of the first. For example, A,B,C becomes A,B,C,A, while a one-point list is
            // left alone.
            if (lst.Count > 1 && (lst[0].X != lst[lst.Count - 1].X || lst[0].Y != lst[lst.Count - 1].Y))
            {
                lst.Add(lst[0].Clone());
            }
            Dots3D dots = new Dots3D();
            foreach (Dot3D d in lst)
            {
                dots.Append(d);
            }
            arr[lRing] = dots;
            poly.Dots = arr;
        }

        private static Dot3D D3(Dot dot)
        {
            return new Dot3D(dot.X, dot.Y, 0);
        }
        #endregion

        #region 坐标编辑
        /// <summary>
        /// 在圈的 lPos 处插入点
        /// </summary>
        public static bool AddCoordinate(ref GeoPolygon poly, long lRing, long lPos, Dot dot)
        {
            List<Dot3D> lst = Ring(poly, lRing);
            // lPos may equal the count, which appends after the closing point. Then SetRing closes
            // again: A,B,C,A with D at 4 gives A,B,C,A,D,A.
            if (lst == null || dot == null || lPos < 0 || lPos > lst.Count)
            {
                return false;
            }
            lst.Insert((int)lPos, D3(dot));
            // Inserting at 0 changes the start point, so the old closing entry is overwritten to
            // match. For example, A,B,C,A with D at 0 becomes D,A,B,C,D.
            if (lPos == 0 && lst.Count > 1)
            {
                lst[lst.Count - 1] = D3(dot);
            }
            SetRing(poly, lRing, lst);
            return true;
        }

        /// <summary>
        /// 删圈的第 nPos 点(删首点时闭合点随之改)
        /// </summary>
        public static bool DelCoordinate(ref GeoPolygon poly, long lRing, int nPos)
        {
            List<Dot3D> lst = Ring(poly, lRing);
            // Rings of four entries or fewer (a triangle plus its closing point) are refused. A
            // deletion therefore always leaves at least three distinct points.
            if (lst == null || nPos < 0 || nPos >= lst.Count || lst.Count <= 4)
            {
                return false;
            }
            // Deleting either end removes both the first point and its closing copy, and SetRing
            // then closes on the new first point. For example, A,B,C,D,A with position 0 deleted
            // gives B,C,D,B.
            if (nPos == 0 || nPos == lst.Count - 1)
            {
                lst.RemoveAt(lst.Count - 1);
                lst.RemoveAt(0);
            }
            else
            {
                lst.RemoveAt(nPos);
            }
            SetRing(poly, lRing, lst);
            return true;
        }

        /// <summary>
        /// 改圈的第 lPos 点(首点与闭合点一起改)
        /// </summary>
        public static bool ReplaceCoordinate(ref GeoPolygon poly, long lRing, long lPos, Dot dot)
        {
            List<Dot3D> lst = Ring(poly, lRing);
            if (lst == null || dot == null || lPos < 0 || lPos >= lst.Count)
            {
                return false;
            }
            lst[(int)lPos] = D3(dot);
            // Either end position rewrites both the first and the closing entry, so the ring stays
            // closed and SetRing has nothing to append.
            if (lPos == 0 || lPos == lst.Count - 1)
            {
                lst[0] = D3(dot);
                lst[lst.Count - 1] = D3(dot);
            }
            SetRing(poly, lRing, lst);
            return true;
        }

        /// <summary>
        /// 圈中自 lStart 至 lEnd 的点换为 dots；lStart 大于 lEnd 时跨过首点
        /// </summary>
        public static bool ReplaceCoordinates(ref GeoPolygon poly, long lRing, long lStart, long lEnd, Dots dots)
        {
            List<Dot3D> lst = Ring(poly, lRing);
            if (lst == null || dots == null || lStart < 0 || lEnd < 0 || lStart >= lst.Count || lEnd >= lst.Count)
            {
                return false;
            }
            List<Dot3D> lstNew = dots.Select(d => D3(d)).ToList();
            // For an ordinary range, the inclusive span is swapped for the new points. For
            // example, A,B,C,D,A with start 1, end 2 and dots X,Y gives A,X,Y,D,A.
            if (lStart <= lEnd)
            {
                lst.RemoveRange((int)lStart, (int)(lEnd - lStart + 1));
                lst.InsertRange((int)lStart, lstNew);
                // When the span starts at 0 the first point may have changed, so the closing entry
                // is reset to a copy of it.
                if (lStart == 0 && lst.Count > 0)
                {
                    lst[lst.Count - 1] = lst[0].Clone();
                }
            }
            else
            {
                // For a wrapping range, the closing entry is dropped, only the points strictly
                // between lEnd and lStart are kept, and the new points go in front. For example,
                // A,B,C,D,E,A with start 4, end 1 and dots X,Y keeps C,D and gives X,Y,C,D,X after
                // SetRing, so the ring now begins at the new points.
                List<Dot3D> lstOpen = lst.Take(lst.Count - 1).ToList();
                List<Dot3D> lstKeep = lstOpen.Skip((int)lEnd + 1).Take((int)(lStart - lEnd - 1)).ToList();
                lst = lstNew.Concat(lstKeep).ToList();
            }
            SetRing(poly, lRing, lst);
            return true;
        }

        public static double DistanceOf2Dot(Dot dot1, Dot dot2)
        {
            // A missing point gives double.MaxValue, so it never wins a nearest-distance
            // comparison.
            return dot1 == null || dot2 == null ? double.MaxValue : Math.Sqrt(Math.Pow(dot1.X - dot2.X, 2) + Math.Pow(dot1.Y - dot2.Y, 2));
        }
        #endregion

        #region 查找
        /// <summary>
        /// 点是否为区的节点(容差内)，是则给出圈号与位置
        /// </summary>
        public static bool IsRegContainCoord(GeoPolygon poly, Dot dot, ref long lRing, ref long lPos, double dTolerance = 1e-6)
        {
            // Rings and points are scanned in order, and the first point inside the tolerance box
            // wins; X and Y are checked separately, so the box is a square, not a circle. On a
            // closed ring the start point is reported at position 0, because it is met before its
            // closing copy.
            Dots3D[] arr = poly == null || dot == null ? null : poly.Dots;
            for (int r = 0; arr != null && r < arr.Length; r++)
            {
                for (int i = 0; i < arr[r].Count; i++)
                {
                    if (Math.Abs(arr[r][i].X - dot.X) <= dTolerance && Math.Abs(arr[r][i].Y - dot.Y) <= dTolerance)
                    {
                        lRing = r;
                        lPos = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 圈中离点最近且在容差内的边：lPos 为边的起点位置，dotOut 为点在边上的垂足
        /// </summary>
        public static bool FindRegArcVertPnt(GeoPolygon poly, Dot dot, double dTolerance, long lRing, ref long lPos, ref Dot dotOut)
        {
            List<Dot3D> lst = Ring(poly, lRing);
            if (lst == null || dot == null)
            {
                return false;
            }
            // lPos and dotOut are written only when an edge qualifies; dBest staying at MaxValue
            // means no edge was within tolerance.
            double dBest = double.MaxValue;
            for (int i = 0; i + 1 < lst.Count; i++)
            {
                Dot foot = Foot(lst[i], lst[i + 1], dot);
                double d = DistanceOf2Dot(foot, dot);
                // Strict less-than keeps the earlier edge on ties, so near a vertex shared by two
                // edges the first of them is reported.
                if (d <= dTolerance && d < dBest)
                {
                    dBest = d;
                    lPos = i;
                    dotOut = foot;
                }
            }
            return dBest < double.MaxValue;
        }

        private static Dot Foot(Dot3D a, Dot3D b, Dot p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
            // t is the projection of p onto a→b, clamped to [0,1] so the foot stays on the
            // segment, and a zero-length edge gives a itself. For example, a(0,0), b(10,0) and
            // p(3,4) give t 0.3 and foot (3,0), while p(12,1) clamps to b.
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2));
            return new Dot(a.X + t * dx, a.Y + t * dy);
        }

        /// <summary>
        /// 两线段交点；t 为交点在第一段上的比例
        /// </summary>
        private static bool Cross(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy, out double t)
        {
            t = 0;
            // den is the cross product of the two directions. Near zero means parallel or
            // collinear segments, which report no crossing even where they overlap.
            double den = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
            if (Math.Abs(den) < 1e-15)
            {
                return false;
            }
            // Solves a + t(b−a) = c + u(d−c) for both parameters. The crossing counts only when
            // both lie in [0,1], that is, on both segments.
            t = ((cx - ax) * (dy - cy) - (cy - ay) * (dx - cx)) / den;
            double u = ((cx - ax) * (by - ay) - (cy - ay) * (bx - ax)) / den;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }

        /// <summary>
        /// 线段 a→b 与区边界离 a 最近的交点
        /// </summary>
        public static bool FindFirstIntDot_Line_Reg(Dot dotA, Dot dotB, GeoPolygon poly, ref long lRing, ref long lPos, ref Dot dotInt)
        {
            Dots3D[] arr = poly == null || dotA == null || dotB == null ? null : poly.Dots;
            // dBest holds the smallest t so far, which is the crossing nearest a over all rings.
            // On ties the earlier ring and edge are kept.
            double dBest = double.MaxValue;
            for (int r = 0; arr != null && r < arr.Length; r++)
            {
                for (int i = 0; i + 1 < arr[r].Count; i++)
                {
                    double t;
                    if (Cross(dotA.X, dotA.Y, dotB.X, dotB.Y, arr[r][i].X, arr[r][i].Y, arr[r][i + 1].X, arr[r][i + 1].Y, out t) && t < dBest)
                    {
                        dBest = t;
                        lRing = r;
                        lPos = i;
                        dotInt = new Dot(dotA.X + t * (dotB.X - dotA.X), dotA.Y + t * (dotB.Y - dotA.Y));
                    }
                }
            }
            return dBest < double.MaxValue;
        }

        /// <summary>
        /// 线段 a→b 与区边界的交点(离 a 最近者)
        /// </summary>
        public static bool FindIntDot_Line_Reg(Dot dotA, Dot dotB, GeoPolygon poly, ref long lRing, ref long lPos, ref Dot dotInt)
        {
            return FindFirstIntDot_Line_Reg(dotA, dotB, poly, ref lRing, ref lPos, ref dotInt);
        }

        /// <summary>
        /// 沿线找与区边界的第一个交点
        /// </summary>
        public static bool LineBreakRegArcForFirstDot(GeoVarLine line, GeoPolygon poly, ref long lRing, ref long lPos, ref Dot dotInt)
        {
            Dots dots = line == null ? null : line.Get2Dots();
            // Segments are tried in line order and the first one with any crossing decides. The
            // result is therefore the first crossing met walking along the line.
            for (int i = 0; dots != null && i + 1 < dots.Count; i++)
            {
                if (FindFirstIntDot_Line_Reg(dots[i], dots[i + 1], poly, ref lRing, ref lPos, ref dotInt))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 在线与区边界的第一个交点处打断区的边(插入该点)，给出插入点的圈号与位置
        /// </summary>
        public static bool LineBreakRegArc(GeoVarLine line, GeoPolygon poly, ref long lRing, ref long lPos)
        {
            Dot dotInt = null;
            long lSeg = -1;
            // lSeg receives the start position of the crossed edge; lPos is written only when the
            // call succeeds.
            if (!LineBreakRegArcForFirstDot(line, poly, ref lRing, ref lSeg, ref dotInt))
            {
                return false;
            }
            List<Dot3D> lst = Ring(poly, lRing);
            Dot3D a = lst[(int)lSeg], b = lst[(int)lSeg + 1];
            // A crossing that lands on an existing vertex (within 1e-9 on each axis) inserts
            // nothing and returns that vertex's position, which avoids a duplicate point.
            if (Math.Abs(a.X - dotInt.X) < 1e-9 && Math.Abs(a.Y - dotInt.Y) < 1e-9)
            {
                lPos = lSeg;
                return true;
            }
            if (Math.Abs(b.X - dotInt.X) < 1e-9 && Math.Abs(b.Y - dotInt.Y) < 1e-9)
            {
                lPos = lSeg + 1;
                return true;
            }
            // Otherwise the point goes between the edge's ends; for example, a crossing on edge
            // 2→3 becomes the new point 3. The insertion is never at 0, so the closing entry stays
            // valid.
            lst.Insert((int)lSeg + 1, D3(dotInt));
            SetRing(poly, lRing, lst);
            lPos = lSeg + 1;
            return true;
        }
        #endregion
    }
}
