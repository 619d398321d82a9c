// Stand-in for MapGIS: analytic geometries (circle, ellipse, arc) as lines of many points; coordinate dimension.
using System;

namespace MapGIS.GeoObjects
{
    /// <summary>坐标维数</summary>
    public enum GeometryDimension
    {
        DimensionNULL,
        Dimension2D,
        Dimension3D,
        dimension3 = Dimension3D
    }
}

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>解析几何基类：按中心、半径与角度离散成折线</summary>
    public abstract partial class GeoAnlyarc : GeomBase
    {
        protected const int Segments = 72;
        protected Dot m_dotCenter = new Dot();

        public void SetCenter(Dot dot)
        {
            m_dotCenter = dot;
        }

        public override GeometryType Type
        {
            get { return GeometryType.GeoVarLine; }
        }

        /// <summary>The line through the points of the curve.</summary>
        protected string LineWkt(double ra, double rb, double dRot, double a0, double a1)
        {
            Dots3D dots = new Dots3D();
            for (int i = 0; i <= Segments; i++)
            {
                double t = a0 + (a1 - a0) * i / Segments;
                double x = ra * Math.Cos(t), y = rb * Math.Sin(t);
                dots.Append(new Dot3D(m_dotCenter.X + x * Math.Cos(dRot) - y * Math.Sin(dRot), m_dotCenter.Y + x * Math.Sin(dRot) + y * Math.Cos(dRot), 0));
            }
            return "LINESTRING Z " + GeomUtil.DotsWkt(dots, false);
        }

        protected override void CopyFrom(GeomBase geom)
        {
            m_dotCenter = ((GeoAnlyarc)geom).m_dotCenter;
        }
    }

    /// <summary>圆</summary>
    public partial class GeoCir : GeoAnlyarc
    {
        public double Radius { get; set; }

        public override string ToWkt()
        {
            return LineWkt(Radius, Radius, 0, 0, 2 * Math.PI);
        }
    }

    /// <summary>椭圆（Angle 为长轴方向，弧度）</summary>
    public partial class GeoEllipse : GeoAnlyarc
    {
        public double Ra { get; set; }
        public double Rb { get; set; }
        public double Angle { get; set; }

        public override string ToWkt()
        {
            return LineWkt(Ra, Rb, Angle, 0, 2 * Math.PI);
        }
    }

    /// <summary>圆弧（起止角 Angle0、Angle1，弧度，逆时针）</summary>
    public partial class GeoArc : GeoAnlyarc
    {
        public double Radius { get; set; }
        public double Angle0 { get; set; }
        public double Angle1 { get; set; }

        public override string ToWkt()
        {
            double a1 = Angle1 < Angle0 ? Angle1 + 2 * Math.PI : Angle1;
            return LineWkt(Radius, Radius, 0, Angle0, a1);
        }
    }
}
