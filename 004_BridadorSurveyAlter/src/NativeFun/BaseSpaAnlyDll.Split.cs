/*
 * Builds and splits region geometry with NetTopologySuite. Polygonize is the shared core: it
 * unions lines, which nodes them at every crossing, and returns the closed faces.
 * BaseSpaRegContainReg uses it to turn lines into an enclosing area. Split cuts each region by the
 * lines that reach it and replaces the region with its faces, optionally recording the cut lines
 * as arcs and their ends as nodes. BaseSpaLinTopo2RegCls turns a whole line class into regions,
 * and BridadorGetLinLRRegExport finds the regions on each side of one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Overlay.Snap;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;

namespace Bridador.SurveyAlter.NativeFun
{
    public static partial class BaseSpaAnlyDll
    {
        /// <summary>
        /// 区类pSfClsB中落在pSfClsA所围范围内（误差dTol）的区：A的区直接为范围，A的线先构成闭合区；
        /// inOid为A中参与的图元（[0]个数，其后为ID；空指针为全部）。outOid得[0]个数与其后B的ID，返回个数
        /// </summary>
        public static long BaseSpaRegContainReg(IntPtr pSfClsA, IntPtr inOid, IntPtr pSfClsB, IntPtr outOid, double dTol)
        {
            SFeatureCls sfclsA = HandleTable.Get(pSfClsA) as SFeatureCls;
            SFeatureCls sfclsB = HandleTable.Get(pSfClsB) as SFeatureCls;
            if (sfclsA == null || sfclsB == null)
            {
                return 0;
            }
            HashSet<long> setIn = null;
            if (inOid != IntPtr.Zero)
            {
                setIn = new HashSet<long>();
                long nCount = Marshal.ReadInt64(inOid);
                for (int i = 1; i <= nCount; i++)
                {
                    setIn.Add(Marshal.ReadInt64(inOid, i * 8));
                }
            }
            List<Geometry> lstArea = new List<Geometry>();
            List<Geometry> lstLin = new List<Geometry>();
            foreach (KeyValuePair<long, Geometry> p in Select(sfclsA, null))
            {
                // A null set means inOid was a null pointer, so every feature of A takes part.
                if (setIn == null || setIn.Contains(p.Key))
                {
                    (p.Value is IPolygonal ? lstArea : lstLin).Add(p.Value);
                }
            }
            // Lines that close no ring add no area. If A yields no area at all, no B region is
            // reported.
            lstArea.AddRange(Polygonize(lstLin));
            List<long> lstID = new List<long>();
            if (lstArea.Count > 0)
            {
                // The area is grown by dTol, so B regions that share or slightly cross its outline
                // still count as covered.
                Geometry gArea = UnaryUnionOp.Union(lstArea).Buffer(dTol);
                lstID = Select(sfclsB, null).Where(p => p.Value is IPolygonal && gArea.Covers(p.Value)).Select(p => p.Key).ToList();
            }
            if (outOid != IntPtr.Zero)
            {
                WriteIDs(lstID, outOid);
            }
            return lstID.Count;
        }

        /// <summary>
        /// 用线类pSfclsJx（区类时用其边界）的线切分区类pSfclsReg的区：线端在误差dEsp内捕捉到区边界，
        /// 被切开的区删除，各块带原区的属性与图形信息加入；bdelReg为false时线所围、不在任何区中的空面也作为区加入。返回新区个数
        /// </summary>
        public static long SplitRegNoArc(IntPtr pSfclsJx, IntPtr pSfclsReg, double dEsp, bool bdelReg)
        {
            return Split(pSfclsJx, pSfclsReg, IntPtr.Zero, IntPtr.Zero, dEsp, bdelReg);
        }

        /// <summary>
        /// 同 SplitRegNoArc 切分区，另把切分线在区内的部分作为弧段加入弧段类pSfclsArc，弧段端点（误差内还没有的）加入节点类pSfclsNod（可为空）
        /// </summary>
        public static long SplitRegAndArc(IntPtr pSfclsSplLine, IntPtr pSfclsReg, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp, bool bdelReg)
        {
            return Split(pSfclsSplLine, pSfclsReg, pSfclsArc, pSfclsNod, dEsp, bdelReg);
        }

        private static long Split(IntPtr pSfclsLin, IntPtr pSfclsReg, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp, bool bdelReg)
        {
            SFeatureCls sfclsLin = HandleTable.Get(pSfclsLin) as SFeatureCls;
            SFeatureCls sfclsReg = HandleTable.Get(pSfclsReg) as SFeatureCls;
            SFeatureCls sfclsArc = HandleTable.Get(pSfclsArc) as SFeatureCls;
            SFeatureCls sfclsNod = HandleTable.Get(pSfclsNod) as SFeatureCls;
            if (sfclsLin == null || sfclsReg == null)
            {
                return 0;
            }
            // Polygonal cutting features contribute only their outlines, which lets a region class
            // act as the cutter.
            List<Geometry> lstLin = Select(sfclsLin, null).Select(p => p.Value is IPolygonal ? p.Value.Boundary : p.Value).ToList();
            List<KeyValuePair<long, Geometry>> lstReg = Select(sfclsReg, null).Where(p => p.Value is IPolygonal).ToList();
            long nNew = 0;
            List<Geometry> lstArc = new List<Geometry>();
            foreach (KeyValuePair<long, Geometry> reg in lstReg)
            {
                Geometry gReg = reg.Value;
                // Only lines coming within dEsp of the region are used. Each is snapped to the
                // region's outline, so endpoints stopping just short of it or just past it meet
                // the boundary.
                Geometry gNear = gReg.Buffer(dEsp);
                List<Geometry> lstCut = lstLin.Where(l => l.Intersects(gNear)).Select(l => new GeometrySnapper(l).SnapTo(gReg.Boundary, dEsp)).ToList();
                if (lstCut.Count == 0)
                {
                    continue;
                }
                // Unioning the cut lines with the boundary nodes them at every crossing, which
                // Polygonize needs in order to close the faces.
                Geometry gNoded = UnaryUnionOp.Union(lstCut.Concat(new[] { gReg.Boundary }).ToList());
                // A face belongs to the region when its interior point lies inside it. This drops
                // faces the cut lines form outside the region.
                List<Geometry> lstFace = Polygonize(new List<Geometry> { gNoded }).Where(f => gReg.Contains(f.InteriorPoint)).ToList();
                // Fewer than two faces means the lines did not cut through the region, so it is
                // left untouched. Example: a rectangle crossed once from side to side gives two
                // faces, while a line ending inside gives one.
                if (lstFace.Count < 2)
                {
                    continue;
                }
                IGeometry geom;
                Record rcd;
                GeomInfo info;
                // Every piece receives the original region's attributes and graphic info. The
                // original is deleted only after all its pieces are appended.
                sfclsReg.Get(reg.Key, out geom, out rcd, out info);
                foreach (Geometry f in lstFace)
                {
                    sfclsReg.Append(GeomUtil.FromNts(f), rcd, info);
                    nNew++;
                }
                sfclsReg.Delete(reg.Key);
                // 区内的切分线（不在原区边界上的）
                Geometry gInner = gReg.Buffer(-dEsp / 2);
                for (int i = 0; i < gNoded.NumGeometries; i++)
                {
                    LineString ls = gNoded.GetGeometryN(i) as LineString;
                    if (ls != null && gInner.Contains(gReg.Factory.CreatePoint(new LengthIndexedLine(ls).ExtractPoint(ls.Length / 2))))
                    {
                        lstArc.Add(ls);
                    }
                }
            }
            if (!bdelReg)
            {
                // Faces are tested against the regions as they were before splitting. A face whose
                // interior point lies in none of them is added with no attributes and counted in
                // the return value.
                Geometry gAll = lstReg.Count == 0 ? null : UnaryUnionOp.Union(lstReg.Select(p => p.Value).ToList());
                foreach (Geometry f in Polygonize(lstLin).Where(f => gAll == null || !gAll.Contains(f.InteriorPoint)))
                {
                    sfclsReg.Append(GeomUtil.FromNts(f), null, null);
                    nNew++;
                }
            }
            if (sfclsArc != null && lstArc.Count > 0)
            {
                NetTopologySuite.Operation.Linemerge.LineMerger merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
                // Cut pieces from all regions are merged into maximal lines before being appended
                // as arcs.
                merger.Add(lstArc);
                List<Coordinate> lstNod = new List<Coordinate>();
                foreach (Geometry arc in merger.GetMergedLineStrings())
                {
                    sfclsArc.Append(GeomUtil.FromNts(arc), null, null);
                    lstNod.Add(arc.Coordinates.First());
                    lstNod.Add(arc.Coordinates.Last());
                }
                if (sfclsNod != null)
                {
                    List<Geometry> lstHave = Select(sfclsNod, null).Select(p => p.Value).ToList();
                    foreach (Coordinate c in lstNod)
                    {
                        Point pt = new GeometryFactory().CreatePoint(c);
                        // A node is added only when no existing node lies within dEsp, including
                        // nodes added earlier in this loop. Shared endpoints therefore yield a
                        // single node.
                        if (!lstHave.Any(h => h.Distance(pt) <= dEsp))
                        {
                            sfclsNod.Append(GeomUtil.FromNts(pt), null, null);
                            lstHave.Add(pt);
                        }
                    }
                }
            }
            return nNew;
        }

        /// <summary>
        /// 线类的线（在交点处打断后）构成的闭合区加入区类pSfclsReg（空属性）；shDelMoreArc不为0时删去不在任何新区边界上的线（悬线）。返回新区个数
        /// </summary>
        public static long BaseSpaLinTopo2RegCls(IntPtr pSfclsLin, IntPtr pSfclsReg, short shDelMoreArc)
        {
            SFeatureCls sfclsLin = HandleTable.Get(pSfclsLin) as SFeatureCls;
            SFeatureCls sfclsReg = HandleTable.Get(pSfclsReg) as SFeatureCls;
            if (sfclsLin == null || sfclsReg == null)
            {
                return 0;
            }
            List<KeyValuePair<long, Geometry>> lstLin = Select(sfclsLin, null);
            // Faces are appended with no attributes or graphic info.
            List<Geometry> lstFace = Polygonize(lstLin.Select(p => p.Value).ToList());
            foreach (Geometry f in lstFace)
            {
                sfclsReg.Append(GeomUtil.FromNts(f), null, null);
            }
            if (shDelMoreArc != 0)
            {
                // The boundary band uses a fixed width of 0.0001 rather than a caller tolerance.
                // With no faces at all, every line of the class is deleted.
                Geometry gEdge = lstFace.Count == 0 ? null : UnaryUnionOp.Union(lstFace.Select(f => f.Boundary).ToList()).Buffer(0.0001);
                foreach (KeyValuePair<long, Geometry> p in lstLin.Where(p => gEdge == null || !gEdge.Covers(p.Value)))
                {
                    sfclsLin.Delete(p.Key);
                }
            }
            return lstFace.Count;
        }

        /// <summary>
        /// 线类pLinCls中线linID左右两侧的区（区类pRegCls）：在线长一半处向左、右各偏CleanRadiu取点，
        /// lAndrRegID[0]得左侧区的ID，[1]得右侧区的ID，没有区的一侧为-1；线不存在时返回false
        /// </summary>
        public static bool BridadorGetLinLRRegExport(IntPtr pRegCls, IntPtr pLinCls, long linID, IntPtr lAndrRegID, double CleanRadiu)
        {
            SFeatureCls sfclsReg = HandleTable.Get(pRegCls) as SFeatureCls;
            SFeatureCls sfclsLin = HandleTable.Get(pLinCls) as SFeatureCls;
            // Only the first part of a multi-part line is used. A missing line, zero length or
            // null output pointer returns false.
            LineString ls = sfclsReg == null || sfclsLin == null ? null : (GeomUtil.ToNts(sfclsLin.GetGeometry(linID)) as Geometry)?.GetGeometryN(0) as LineString;
            if (ls == null || ls.Length <= 0 || lAndrRegID == IntPtr.Zero)
            {
                return false;
            }
            // A non-positive CleanRadiu falls back to 0.001. The step along the line is capped at
            // half its length so both sample points stay on it.
            double dOff = CleanRadiu > 0 ? CleanRadiu : 0.001;
            LengthIndexedLine lil = new LengthIndexedLine(ls);
            double dHalf = ls.Length / 2, dStep = Math.Min(dOff, dHalf);
            Coordinate c0 = lil.ExtractPoint(dHalf - dStep), c1 = lil.ExtractPoint(dHalf + dStep), cm = lil.ExtractPoint(dHalf);
            double dx = c1.X - c0.X, dy = c1.Y - c0.Y, dLen = Math.Sqrt(dx * dx + dy * dy);
            List<KeyValuePair<long, Geometry>> lstReg = Select(sfclsReg, null).Where(p => p.Value is IPolygonal).ToList();
            GeometryFactory fac = new GeometryFactory();
            for (int i = 0; i < 2; i++)
            {
                double dSign = i == 0 ? 1 : -1;
                // The side points lie dOff along the normal to the local direction c0→c1, left
                // first. Example: line (0,0)→(10,0) with CleanRadiu 1 gives c0 (4,0) and c1 (6,0),
                // so the left point is (5,1) and the right point is (5,−1).
                Point pt = fac.CreatePoint(new Coordinate(cm.X - dSign * dy / dLen * dOff, cm.Y + dSign * dx / dLen * dOff));
                // The first region covering the point wins. When no region covers it, the default
                // pair is returned, and its null Value turns into -1.
                KeyValuePair<long, Geometry> reg = lstReg.FirstOrDefault(p => p.Value.Covers(pt));
                Marshal.WriteInt64(lAndrRegID, i * 8, reg.Value == null ? -1 : reg.Key);
            }
            return true;
        }

        /// <summary>
        /// 线（在交点处打断后）构成的闭合区
        /// </summary>
        private static List<Geometry> Polygonize(List<Geometry> lstLin)
        {
            List<Geometry> lstFace = new List<Geometry>();
            if (lstLin.Count == 0)
            {
                return lstFace;
            }
            Polygonizer polygonizer = new Polygonizer();
            // Polygonizer returns only faces bounded by closed rings; dangling and cut edges
            // produce none.
            polygonizer.Add(UnaryUnionOp.Union(lstLin));
            lstFace.AddRange(polygonizer.GetPolygons());
            return lstFace;
        }
    }
}
