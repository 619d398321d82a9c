/*
 * Builds in-memory spatial indexes over a MapGIS feature class with NetTopologySuite. ClsIndex
 * reads every feature once in its constructor, keeps the converted geometry by OID and puts its
 * envelope into an STR-tree. Each query takes the tree's envelope hits as candidates, sorted by
 * OID, and tests them exactly against the stored geometry. RegIndex, LinIndex and PntIndex add
 * region, line and point queries on top of this. The index is a snapshot, so features changed
 * after construction are not seen.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 要素类的内存空间索引：建立时读入全部图元几何
    /// </summary>
    public abstract class ClsIndex
    {
        /// <summary>
        /// The tree holds envelopes only and m_dicGeom holds the geometry for the exact test; both
        /// are filled for the same OIDs, so every candidate has a geometry.
        /// </summary>
        protected readonly STRtree<long> m_tree = new STRtree<long>();
        protected readonly Dictionary<long, Geometry> m_dicGeom = new Dictionary<long, Geometry>();

        protected ClsIndex(SFeatureCls sfcls)
        {
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfcls, ""))
            {
                Geometry g = GeomUtil.ToNts(sfcls.GetGeometry(lOid));
                // Features whose geometry does not convert or is empty are left out of both
                // structures.
                if (g == null || g.IsEmpty)
                {
                    continue;
                }
                m_dicGeom[lOid] = g;
                m_tree.Insert(g.EnvelopeInternal, lOid);
            }
            // Build runs after all inserts, because an STRtree takes no more items once it is
            // built.
            m_tree.Build();
        }

        protected List<long> Candidates(Envelope env)
        {
            List<long> lstOid = new List<long>(m_tree.Query(env));
            // Sorting makes results and tie-breaks follow ascending OID instead of tree order.
            lstOid.Sort();
            return lstOid;
        }

        /// <summary>
        /// 与矩形相交的图元；bMbr 为真时只比较外包矩形
        /// </summary>
        public List<long> RectAskToList(Rect rc, bool bMbr = false)
        {
            Envelope env = new Envelope(rc.XMin, rc.XMax, rc.YMin, rc.YMax);
            List<long> lstOid = Candidates(env);
            if (!bMbr)
            {
                Geometry gRect = new GeometryFactory().ToGeometry(env);
                // Without bMbr, envelope hits whose real geometry misses the rectangle are
                // dropped.
                lstOid.RemoveAll(lOid => !m_dicGeom[lOid].Intersects(gRect));
            }
            return lstOid;
        }

        protected static LineString ToLine(Dots dots)
        {
            Coordinate[] coords = new Coordinate[dots.Count];
            for (int i = 0; i < dots.Count; i++)
            {
                coords[i] = new Coordinate(dots.GetItem(i).X, dots.GetItem(i).Y);
            }
            return new GeometryFactory().CreateLineString(coords);
        }
    }

    /// <summary>
    /// 区索引
    /// </summary>
    public class RegIndex : ClsIndex
    {
        public RegIndex(SFeatureCls sfclsReg) : base(sfclsReg)
        {
        }

        /// <summary>
        /// 包含点的全部区(含边界上)
        /// </summary>
        public List<long> SeekRegs(Dot dot)
        {
            Point pnt = new Point(dot.X, dot.Y);
            List<long> lstOid = Candidates(pnt.EnvelopeInternal);
            // Covers, unlike Contains, also accepts a point that lies on the boundary.
            lstOid.RemoveAll(lOid => !m_dicGeom[lOid].Covers(pnt));
            return lstOid;
        }

        /// <summary>
        /// 包含点的区，无则 0
        /// </summary>
        public long SeekReg(Dot dot)
        {
            List<long> lstOid = SeekRegs(dot);
            // When regions overlap this is the lowest OID; 0 means none was found.
            return lstOid.Count > 0 ? lstOid[0] : 0;
        }

        /// <summary>
        /// 与线(外扩 dTol)相交的区
        /// </summary>
        public List<long> LinAskReg(Dots dots, int iReserve, double dTol)
        {
            if (dots == null || dots.Count < 2)
            {
                return new List<long>();
            }
            // A positive dTol turns the line into a polygon of width 2*dTol, so regions within
            // dTol of the line also match.
            Geometry gLin = dTol > 0 ? ToLine(dots).Buffer(dTol) : (Geometry)ToLine(dots);
            List<long> lstOid = Candidates(gLin.EnvelopeInternal);
            lstOid.RemoveAll(lOid => !m_dicGeom[lOid].Intersects(gLin));
            return lstOid;
        }

        /// <summary>
        /// 线第 iSeg 段左、右两侧(偏 dDis)的区；返回找到的侧数
        /// </summary>
        public int GetLinLRReg(Dots dots, ref long lLeftOid, ref long lRightOid, int iSeg, double dDis)
        {
            // Both outputs are reset first, so every early return leaves 0 in each.
            lLeftOid = 0;
            lRightOid = 0;
            Dot dotL = null, dotR = null;
            // A non-positive result from CalculLinLRSkewingDot means there are no offset points,
            // so no side is looked up.
            if (BaseGeometryOper.CalculLinLRSkewingDot(dots, ref dotL, ref dotR, dDis, iSeg) <= 0)
            {
                return 0;
            }
            lLeftOid = SeekReg(dotL);
            lRightOid = SeekReg(dotR);
            // e.g. a region found only on the left gives 1, and regions on both sides give 2.
            return (lLeftOid > 0 ? 1 : 0) + (lRightOid > 0 ? 1 : 0);
        }

        public int GetLinLRReg(SFeatureCls sfclsLin, long lLinOid, ref long lLeftOid, ref long lRightOid, int iSeg, double dDis)
        {
            // A feature whose geometry is not a GeoVarLine counts as no line.
            GeoVarLine lin = sfclsLin == null ? null : sfclsLin.GetGeometry(lLinOid) as GeoVarLine;
            if (lin == null)
            {
                lLeftOid = 0;
                lRightOid = 0;
                return 0;
            }
            return GetLinLRReg(lin.Get2Dots(), ref lLeftOid, ref lRightOid, iSeg, dDis);
        }
    }

    /// <summary>
    /// 线索引
    /// </summary>
    public class LinIndex : ClsIndex
    {
        public LinIndex(SFeatureCls sfclsLin) : base(sfclsLin)
        {
        }

        /// <summary>
        /// 与另一类中某条线相同(容差内重合)的线，无则 0
        /// </summary>
        public long LinAskSameLin(SFeatureCls sfclsOther, long lOid, double dTol)
        {
            Geometry g = sfclsOther == null ? null : GeomUtil.ToNts(sfclsOther.GetGeometry(lOid));
            if (g == null || g.IsEmpty)
            {
                return 0;
            }
            // The search box is the envelope grown by dTol on every side, since a matching line
            // may lie up to dTol away.
            Envelope env = new Envelope(g.EnvelopeInternal);
            env.ExpandBy(dTol);
            foreach (long lCand in Candidates(env))
            {
                Geometry gCand = m_dicGeom[lCand];
                // Each line must lie inside the other's dTol buffer, so a line that overlaps only
                // part of the other does not count; the first passing candidate by OID is
                // returned.
                if (gCand.Buffer(dTol).Covers(g) && g.Buffer(dTol).Covers(gCand))
                {
                    return lCand;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// 点索引
    /// </summary>
    public class PntIndex : ClsIndex
    {
        public PntIndex(SFeatureCls sfclsPnt) : base(sfclsPnt)
        {
        }

        /// <summary>
        /// 距 (x,y) 不超过 dTol 的最近点(排除 lstExclude 中的图元)，返回其 OID 与坐标，无则 0
        /// </summary>
        public long GetNearestDot(double x, double y, ref double dx, ref double dy, double dTol, List<long> lstExclude)
        {
            // Candidates come from a square of side 2*dTol, and the distance test then keeps only
            // those within dTol.
            Envelope env = new Envelope(x - dTol, x + dTol, y - dTol, y + dTol);
            Point pnt = new Point(x, y);
            long lBest = 0;
            double dBest = double.MaxValue;
            foreach (long lOid in Candidates(env))
            {
                if (lstExclude != null && lstExclude.Contains(lOid))
                {
                    continue;
                }
                Geometry g = m_dicGeom[lOid];
                double d = g.Distance(pnt);
                // Strict less-than keeps the lower OID when distances are equal; dx and dy change
                // only when a better point is found, so they keep the caller's values when 0 is
                // returned.
                if (d <= dTol && d < dBest)
                {
                    dBest = d;
                    lBest = lOid;
                    Coordinate c = g.Coordinate;
                    dx = c.X;
                    dy = c.Y;
                }
            }
            return lBest;
        }
    }
}
