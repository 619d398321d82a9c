// Stand-in for MapGIS: the geometry classes; area, length, range, predicates and overlay by NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Text;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>几何基类</summary>
    public abstract partial class GeomBase : IGeometry, IGeometryExp, IDisposable
    {
        public abstract GeometryType Type { get; }

        public abstract string ToWkt();

        internal NtsGeometry Nts
        {
            get { return GeomUtil.ToNts(this); }
        }

        public virtual double CalArea()
        {
            NtsGeometry g = Nts;
            return g == null ? 0 : g.Area;
        }

        /// <summary>面积：投影坐标直接计算，地理坐标先投影到高斯平面</summary>
        public double CalArea(SRefData sref)
        {
            if (sref == null || !sref.IsGeographic)
            {
                return CalArea();
            }
            return TransSRS(sref, sref.GaussOf(CalRect())).CalArea();
        }

        public virtual double CalLength()
        {
            NtsGeometry g = Nts;
            return g == null ? 0 : g.Length;
        }

        public double Length
        {
            get { return CalLength(); }
        }

        public virtual Rect CalRect()
        {
            return GeomUtil.RectOf(Nts);
        }

        public bool IsEmpty
        {
            get
            {
                NtsGeometry g = Nts;
                return g == null || g.IsEmpty;
            }
        }

        /// <summary>坐标维数：有非零高程为三维</summary>
        public GeometryDimension Dimension
        {
            get
            {
                NtsGeometry g = Nts;
                if (g == null || g.IsEmpty)
                {
                    return GeometryDimension.DimensionNULL;
                }
                foreach (NetTopologySuite.Geometries.Coordinate c in g.Coordinates)
                {
                    if (!double.IsNaN(c.Z) && c.Z != 0)
                    {
                        return GeometryDimension.Dimension3D;
                    }
                }
                return GeometryDimension.Dimension2D;
            }
        }

        public IntPtr Handle
        {
            get { return HandleTable.Of(this); }
        }

        public virtual IGeometry Clone()
        {
            return GeomUtil.FromWkt(ToWkt());
        }

        public IGeometry TransSRS(SRefData srefSrc, SRefData srefDes)
        {
            return GeomUtil.Trans(this, srefSrc, srefDes);
        }

        #region 空间关系

        public bool Intersects(IGeometry geom)
        {
            return Pred(geom, (a, b) => a.Intersects(b));
        }

        public bool Intersects(IGeometry geom, double dEsp)
        {
            return Pred(geom, (a, b) => a.IsWithinDistance(b, dEsp));
        }

        public bool Contains(IGeometry geom)
        {
            return Pred(geom, (a, b) => a.Covers(b));
        }

        public bool Contains(IGeometry geom, double dEsp)
        {
            return Pred(geom, (a, b) => a.Buffer(dEsp).Covers(b));
        }

        public bool Within(IGeometry geom)
        {
            return Pred(geom, (a, b) => b.Covers(a));
        }

        public bool Within(IGeometry geom, double dEsp)
        {
            return Pred(geom, (a, b) => b.Buffer(dEsp).Covers(a));
        }

        /// <summary>内部相交（叠置）</summary>
        public bool Overlaps(IGeometry geom)
        {
            return Pred(geom, (a, b) => a.Relate(b, "T********"));
        }

        public bool Overlaps(IGeometry geom, double dEsp)
        {
            return Pred(geom, (a, b) => a.Relate(b, "T********") && a.Intersection(b).Dimension >= b.Dimension && !a.Buffer(-dEsp).Disjoint(b));
        }

        public bool Crosses(IGeometry geom)
        {
            return Pred(geom, (a, b) => a.Crosses(b));
        }

        public bool Touches(IGeometry geom)
        {
            return Pred(geom, (a, b) => a.Touches(b));
        }

        private bool Pred(IGeometry geom, Func<NtsGeometry, NtsGeometry, bool> fun)
        {
            NtsGeometry a = Nts;
            NtsGeometry b = GeomUtil.ToNts(geom);
            return a != null && b != null && fun(a, b);
        }

        #endregion

        #region 叠置

        public IGeometry Intersection(IGeometry geom)
        {
            return Overlay(geom, (a, b) => a.Intersection(b));
        }

        public IGeometry Difference(IGeometry geom)
        {
            return Overlay(geom, (a, b) => a.Difference(b));
        }

        public IGeometry SymmetricDifference(IGeometry geom)
        {
            return Overlay(geom, (a, b) => a.SymmetricDifference(b));
        }

        public IGeometry Union(IGeometry geom)
        {
            return Overlay(geom, (a, b) => a.Union(b));
        }

        private IGeometry Overlay(IGeometry geom, Func<NtsGeometry, NtsGeometry, NtsGeometry> fun)
        {
            NtsGeometry a = Nts;
            NtsGeometry b = GeomUtil.ToNts(geom);
            if (a == null || b == null)
            {
                return null;
            }
            // 结果为空（如不相交、差为空）时返回null，调用方以null判断
            NtsGeometry g = Sliverless(fun(GeomUtil.Valid(a), GeomUtil.Valid(b)));
            return g.IsEmpty ? null : GeomUtil.FromNts(g);
        }

        /// <summary>叠置结果中面积不到1e-6平方米的区（斜边上浮点运算留下的细缝）去掉，如 MapGIS 按容差叠置</summary>
        private static NtsGeometry Sliverless(NtsGeometry g)
        {
            if (g.Dimension != NetTopologySuite.Geometries.Dimension.Surface)
            {
                return g;
            }
            var lstReg = NetTopologySuite.Geometries.Utilities.PolygonExtracter.GetPolygons(g);
            var lstKeep = new List<NtsGeometry>();
            foreach (NtsGeometry reg in lstReg)
            {
                if (reg.Area >= 1e-6)
                {
                    lstKeep.Add(reg);
                }
            }
            return lstKeep.Count == lstReg.Count ? g : g.Factory.BuildGeometry(lstKeep);
        }

        /// <summary>缓冲区（左右半径取大者）</summary>
        public IGeometry Buffer(double dLeft, double dRight)
        {
            return Buffer(dLeft, dRight, CapsType.CapsRoud);
        }

        public IGeometry Buffer(double dLeft, double dRight, CapsType caps)
        {
            NtsGeometry g = Nts;
            return g == null ? null : GeomUtil.FromNts(g.Buffer(Math.Max(dLeft, dRight), NetTopologySuite.Operation.Buffer.EndCapStyle.Round));
        }

        #endregion

        public byte[] Save()
        {
            return Encoding.UTF8.GetBytes(ToWkt());
        }

        public bool Load(byte[] bytes)
        {
            IGeometry geom = GeomUtil.FromWkt(Encoding.UTF8.GetString(bytes));
            if (geom == null || geom.GetType() != GetType())
            {
                return false;
            }
            CopyFrom((GeomBase)geom);
            return true;
        }

        /// <summary>Takes the content of a geometry of the same class.</summary>
        protected abstract void CopyFrom(GeomBase geom);

        public void Dispose()
        {
        }
    }

    /// <summary>缓冲区端点样式</summary>
    public enum CapsType
    {
        CapsRoud
    }

    /// <summary>几何扩展接口（缓冲等）</summary>
    public partial interface IGeometryExp
    {
        IGeometry Buffer(double dLeft, double dRight);
    }

    /// <summary>点几何</summary>
    public partial class GeoPoint : GeomBase
    {
        private Dot3D m_dot = new Dot3D();

        public GeoPoint()
        {
        }

        public GeoPoint(Dot3D dot)
        {
            m_dot = dot;
        }

        public GeoPoint(Dot dot)
        {
            m_dot = new Dot3D(dot.X, dot.Y, 0);
        }

        public override GeometryType Type
        {
            get { return GeometryType.GeoPoint; }
        }

        public Dot3D Get()
        {
            return m_dot;
        }

        public void Set(Dot3D dot)
        {
            m_dot = dot;
        }

        public override string ToWkt()
        {
            return "POINT Z (" + GeomUtil.Num(m_dot.X) + " " + GeomUtil.Num(m_dot.Y) + " " + GeomUtil.Num(m_dot.Z) + ")";
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_dot = ((GeoPoint)geom).m_dot;
        }
    }

    /// <summary>多点</summary>
    public partial class GeoPoints : GeomBase
    {
        internal Dots3D m_dots = new Dots3D();

        public override GeometryType Type
        {
            get { return GeometryType.GeoPoints; }
        }

        public int Count
        {
            get { return m_dots.Count; }
        }

        public void Append(Dot3D dot)
        {
            m_dots.Append(dot);
        }

        public void Append(Dot dot)
        {
            m_dots.Append(new Dot3D(dot.X, dot.Y, 0));
        }

        public Dot3D GetItem(int i)
        {
            return m_dots.GetItem(i);
        }

        public Dots3D GetDots()
        {
            return m_dots;
        }

        public void Empty()
        {
            m_dots.Clear();
        }

        public override string ToWkt()
        {
            if (m_dots.Count == 0)
            {
                return "MULTIPOINT EMPTY";
            }
            StringBuilder sb = new StringBuilder("MULTIPOINT Z (");
            for (int i = 0; i < m_dots.Count; i++)
            {
                sb.Append(i > 0 ? ", (" : "(").Append(GeomUtil.Num(m_dots[i].X)).Append(' ').Append(GeomUtil.Num(m_dots[i].Y)).Append(' ').Append(GeomUtil.Num(m_dots[i].Z)).Append(')');
            }
            return sb.Append(')').ToString();
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_dots = ((GeoPoints)geom).m_dots;
        }
    }

    /// <summary>线几何接口</summary>
    public partial interface IGeoLine : IGeometry
    {
        Dots Get2Dots();
        Dots3D Get3Dots();
    }

    /// <summary>折线</summary>
    public partial class GeoVarLine : GeomBase, IGeoLine
    {
        internal Dots3D m_dots = new Dots3D();

        public GeoVarLine()
        {
        }

        public GeoVarLine(Dots dots)
        {
            m_dots = dots == null ? new Dots3D() : dots.To3D();
        }

        public GeoVarLine(Dots3D dots)
        {
            m_dots = dots ?? new Dots3D();
        }

        public override GeometryType Type
        {
            get { return GeometryType.GeoVarLine; }
        }

        public int DotNum
        {
            get { return m_dots.Count; }
        }

        public void Append(Dot dot)
        {
            m_dots.Append(new Dot3D(dot.X, dot.Y, 0));
        }

        public void Append(Dot3D dot)
        {
            m_dots.Append(dot);
        }

        public Dot Get2D(int i)
        {
            Dot3D dot = m_dots.GetItem(i);
            return dot == null ? null : new Dot(dot.X, dot.Y);
        }

        public Dot3D Get3D(int i)
        {
            return m_dots.GetItem(i);
        }

        public Dots Get2Dots()
        {
            return m_dots.To2D();
        }

        public Dots3D Get3Dots()
        {
            return m_dots;
        }

        /// <summary>改第i个点</summary>
        public bool Update(int i, Dot dot)
        {
            return m_dots.SetItem(i, new Dot3D(dot.X, dot.Y, 0));
        }

        public bool Update(int i, Dot3D dot)
        {
            return m_dots.SetItem(i, dot);
        }

        /// <summary>在第i个点前插入点序列（-1 为首点之前，超出点数为末尾）</summary>
        public bool Insert(int i, Dots dots)
        {
            return Insert(i, dots.To3D());
        }

        public bool Insert(int i, Dots3D dots)
        {
            i = Math.Max(0, Math.Min(i, m_dots.Count));
            m_dots.m_lstDot.InsertRange(i, dots.m_lstDot);
            return true;
        }

        public bool Delete(int i)
        {
            return m_dots.Remove(i);
        }

        public void Empty()
        {
            m_dots.Clear();
        }

        /// <summary>双侧缓冲：左、右距离，平头</summary>
        public IGeometry TwoSidesLinBuffer(double dLeft, double dRight, int iType)
        {
            return GeomUtil.SideBuffer(Nts, dLeft, dRight);
        }

        public override string ToWkt()
        {
            return m_dots.Count < 2 ? "LINESTRING EMPTY" : "LINESTRING Z " + GeomUtil.DotsWkt(m_dots, false);
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_dots = ((GeoVarLine)geom).m_dots;
        }
    }

    /// <summary>多线（也是区的一个圈）</summary>
    public partial class GeoLines : GeomBase
    {
        internal List<IGeoLine> m_lstLine = new List<IGeoLine>();

        public override GeometryType Type
        {
            get { return GeometryType.GeoLines; }
        }

        public int Count
        {
            get { return m_lstLine.Count; }
        }

        public new int Length
        {
            get { return m_lstLine.Count; }
        }

        public IGeoLine this[int i]
        {
            get { return m_lstLine[i]; }
        }

        public IGeoLine GetItem(int i)
        {
            return i >= 0 && i < m_lstLine.Count ? m_lstLine[i] : null;
        }

        public void Append(IGeoLine line)
        {
            m_lstLine.Add(line);
        }

        public IGeometry TwoSidesLinBuffer(double dLeft, double dRight, int iType)
        {
            return GeomUtil.SideBuffer(Nts, dLeft, dRight);
        }

        /// <summary>All points of the lines in turn (a ring's outline).</summary>
        internal Dots3D AllDots()
        {
            Dots3D dots = new Dots3D();
            foreach (IGeoLine line in m_lstLine)
            {
                foreach (Dot3D dot in line.Get3Dots())
                {
                    if (dots.Count == 0 || dots[dots.Count - 1].X != dot.X || dots[dots.Count - 1].Y != dot.Y)
                    {
                        dots.Append(dot);
                    }
                }
            }
            return dots;
        }

        public override string ToWkt()
        {
            StringBuilder sb = new StringBuilder();
            foreach (IGeoLine line in m_lstLine)
            {
                Dots3D dots = line.Get3Dots();
                if (dots.Count >= 2)
                {
                    sb.Append(sb.Length > 0 ? ", " : "").Append(GeomUtil.DotsWkt(dots, false));
                }
            }
            return sb.Length == 0 ? "MULTILINESTRING EMPTY" : "MULTILINESTRING Z (" + sb + ")";
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_lstLine = ((GeoLines)geom).m_lstLine;
        }
    }

    /// <summary>区（一个外圈和若干内圈，每圈是一个多线）</summary>
    public partial class GeoPolygon : GeomBase
    {
        internal List<GeoLines> m_lstRing = new List<GeoLines>();

        public override GeometryType Type
        {
            get { return GeometryType.GeoPolygon; }
        }

        /// <summary>圈数</summary>
        public int CircleNum
        {
            get { return m_lstRing.Count; }
        }

        public void Append(GeoLines ring)
        {
            m_lstRing.Add(ring);
        }

        public void Append(IGeoLine line)
        {
            GeoLines ring = new GeoLines();
            ring.Append(line);
            m_lstRing.Add(ring);
        }

        public GeoLines Get(int i)
        {
            return i >= 0 && i < m_lstRing.Count ? m_lstRing[i] : null;
        }

        /// <summary>各圈的点序列</summary>
        public Dots3D[] Dots
        {
            get { return m_lstRing.ConvertAll(r => r.AllDots()).ToArray(); }
            set
            {
                m_lstRing.Clear();
                foreach (Dots3D dots in value ?? new Dots3D[0])
                {
                    Append(new GeoVarLine(dots));
                }
            }
        }

        public double CalPerimeter()
        {
            return CalLength();
        }

        /// <summary>区内的标注点</summary>
        public Dot CaculateLabel()
        {
            NtsGeometry g = Nts;
            if (g == null || g.IsEmpty)
            {
                return null;
            }
            NetTopologySuite.Geometries.Point p = g.InteriorPoint;
            return new Dot(p.X, p.Y);
        }

        internal string RingsWkt()
        {
            StringBuilder sb = new StringBuilder("(");
            foreach (GeoLines ring in m_lstRing)
            {
                Dots3D dots = ring.AllDots();
                if (dots.Count < 3)
                {
                    continue;
                }
                sb.Append(sb.Length > 1 ? ", " : "").Append(GeomUtil.DotsWkt(dots, true));
            }
            return sb.Length == 1 ? null : sb.Append(')').ToString();
        }

        public override string ToWkt()
        {
            string strRings = RingsWkt();
            return strRings == null ? "POLYGON EMPTY" : "POLYGON Z " + strRings;
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_lstRing = ((GeoPolygon)geom).m_lstRing;
        }
    }

    /// <summary>多区</summary>
    public partial class GeoPolygons : GeomBase
    {
        internal List<GeoPolygon> m_lstPolygon = new List<GeoPolygon>();

        public override GeometryType Type
        {
            get { return GeometryType.GeoPolygons; }
        }

        public int Count
        {
            get { return m_lstPolygon.Count; }
        }

        public new int Length
        {
            get { return m_lstPolygon.Count; }
        }

        public GeoPolygon this[int i]
        {
            get { return m_lstPolygon[i]; }
        }

        public GeoPolygon GetItem(int i)
        {
            return i >= 0 && i < m_lstPolygon.Count ? m_lstPolygon[i] : null;
        }

        public void Append(GeoPolygon reg)
        {
            m_lstPolygon.Add(reg);
        }

        /// <summary>合并各区为一个几何</summary>
        public IGeometry Merge()
        {
            NtsGeometry g = Nts;
            return g == null ? null : GeomUtil.FromNts(NetTopologySuite.Operation.Union.UnaryUnionOp.Union(GeomUtil.Valid(g)));
        }

        public override string ToWkt()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GeoPolygon reg in m_lstPolygon)
            {
                string strRings = reg.RingsWkt();
                if (strRings != null)
                {
                    sb.Append(sb.Length > 0 ? ", " : "").Append(strRings);
                }
            }
            return sb.Length == 0 ? "MULTIPOLYGON EMPTY" : "MULTIPOLYGON Z (" + sb + ")";
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_lstPolygon = ((GeoPolygons)geom).m_lstPolygon;
        }
    }

    /// <summary>注记几何</summary>
    public partial class GeoAnno : GeomBase
    {
        public Dot AnchorDot { get; set; } = new Dot();
        protected AnnInfo m_info;

        public override GeometryType Type
        {
            get { return GeometryType.GeoAnno; }
        }

        public void SetAnnInfo(AnnInfo info)
        {
            m_info = info;
        }

        public AnnInfo GetAnnInfo()
        {
            return m_info;
        }

        public override string ToWkt()
        {
            return "POINT (" + GeomUtil.Num(AnchorDot.X) + " " + GeomUtil.Num(AnchorDot.Y) + ")";
        }

        protected override void CopyFrom(GeomBase geom)
        {
            AnchorDot = ((GeoAnno)geom).AnchorDot;
        }

        public override IGeometry Clone()
        {
            GeoAnno anno = (GeoAnno)MemberwiseClone();
            anno.AnchorDot = AnchorDot.Clone();
            return anno;
        }
    }

    /// <summary>文本注记</summary>
    public partial class TextAnno : GeoAnno
    {
        public string Text { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }
}
