/*
 * Two polyline edits on MapGIS lines, each working on a copied dot list. AddDots2AnyLin finds a
 * line through the handle table and densifies it in place. DelSharpAngel repeatedly drops the
 * first vertex with too small an angle and writes the survivors to a new line, leaving the input
 * unchanged.
 */
using System;
using System.Collections.Generic;
using MapGIS;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.GisOper
{
    /// <summary>
    /// 调查用的线几何处理：加密节点、删除尖角
    /// </summary>
    public static class SurveyGeomOper
    {
        /// <summary>
        /// 给句柄所指的线加密：相邻两点距离超过dMaxInterval时等分插点
        /// </summary>
        public static bool AddDots2AnyLin(IntPtr hLine, double dMaxInterval)
        {
            GeoVarLine line = HandleTable.Get(hLine) as GeoVarLine;
            if (line == null || dMaxInterval <= 0)
            {
                // A handle that does not resolve to a GeoVarLine, or an interval of zero or less,
                // returns false and leaves the line untouched.
                return false;
            }
            Dots dots = line.Get2Dots();
            Dots dotsNew = new Dots();
            for (int i = 0; i < dots.Count; i++)
            {
                Dot dot = dots.GetItem(i);
                if (i > 0)
                {
                    Dot prev = dots.GetItem(i - 1);
                    double dLen = Math.Sqrt((dot.X - prev.X) * (dot.X - prev.X) + (dot.Y - prev.Y) * (dot.Y - prev.Y));
                    // Each segment is split into n equal parts by inserting n-1 points. For length
                    // 25 and interval 10, n=3 and points go at 1/3 and 2/3, about 8.33 apart.
                    // Segments no longer than the interval, including zero-length ones, get no new
                    // points.
                    int n = (int)Math.Ceiling(dLen / dMaxInterval);
                    for (int k = 1; k < n; k++)
                    {
                        dotsNew.Append(new Dot(prev.X + (dot.X - prev.X) * k / n, prev.Y + (dot.Y - prev.Y) * k / n));
                    }
                }
                // The original vertex follows its inserted points, so every original point is kept
                // and order is preserved.
                dotsNew.Append(dot.Clone());
            }
            // The line is cleared only after the whole new dot list is built.
            line.Empty();
            foreach (Dot dot in dotsNew)
            {
                line.Append(dot);
            }
            return true;
        }

        /// <summary>
        /// 删除尖角：内角小于dAngle(度)的中间节点去掉，反复至没有尖角；结果放入lineOut
        /// </summary>
        public static bool DelSharpAngel(GeoVarLine lineIn, ref GeoVarLine lineOut, double dAngle)
        {
            if (lineIn == null)
            {
                return false;
            }
            List<Dot> lstDot = new List<Dot>(lineIn.Get2Dots());
            bool bDel = true;
            // After each removal the scan restarts, because removing a vertex changes its
            // neighbours' angles. The loop ends when a full pass removes nothing or only two dots
            // remain.
            while (bDel && lstDot.Count > 2)
            {
                bDel = false;
                // The loop starts at 1 and stops before the last index, so the endpoints are never
                // removed.
                for (int i = 1; i < lstDot.Count - 1; i++)
                {
                    if (Angle(lstDot[i - 1], lstDot[i], lstDot[i + 1]) < dAngle)
                    {
                        lstDot.RemoveAt(i);
                        bDel = true;
                        break;
                    }
                }
            }
            // lineOut is always a fresh line, even when no vertex was removed.
            lineOut = new GeoVarLine();
            foreach (Dot dot in lstDot)
            {
                lineOut.Append(dot.Clone());
            }
            return true;
        }

        /// <summary>
        /// b点处a-b-c的夹角(度)，有重合点时为180
        /// </summary>
        private static double Angle(Dot a, Dot b, Dot c)
        {
            double x1 = a.X - b.X, y1 = a.Y - b.Y, x2 = c.X - b.X, y2 = c.Y - b.Y;
            double d = Math.Sqrt(x1 * x1 + y1 * y1) * Math.Sqrt(x2 * x2 + y2 * y2);
            // Coincident points give 180, so they are never treated as sharp.
            if (d == 0)
            {
                return 180;
            }
            // Clamping keeps rounding from pushing the cosine outside [-1,1], which would make
            // Acos return NaN. For a=(0,1), b=(0,0), c=(1,0), the cosine is 0 and the angle is 90.
            double dCos = Math.Max(-1, Math.Min(1, (x1 * x2 + y1 * y2) / d));
            return Math.Acos(dCos) * 180 / Math.PI;
        }
    }
}
