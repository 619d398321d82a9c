// Stand-in for MapGIS: rotated rectangle (left-bottom corner, width, height, angle in radians).
using System;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>旋转矩形：左下角点起，宽沿 Angle 方向，高在其左侧垂直方向</summary>
    public partial class GeoRect1 : GeomBase
    {
        private Dot m_dotLB = new Dot();

        /// <summary>旋转角（弧度，逆时针）</summary>
        public double Angle { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public override GeometryType Type
        {
            get { return GeometryType.GeoPolygon; }
        }

        public void SetLBDot(Dot dot)
        {
            m_dotLB = new Dot(dot.X, dot.Y);
        }

        public override string ToWkt()
        {
            double c = Math.Cos(Angle), s = Math.Sin(Angle);
            double[] arrW = { 0, Width, Width, 0, 0 };
            double[] arrH = { 0, 0, Height, Height, 0 };
            string[] arrPnt = new string[5];
            for (int i = 0; i < 5; i++)
            {
                arrPnt[i] = GeomUtil.Num(m_dotLB.X + arrW[i] * c - arrH[i] * s) + " " + GeomUtil.Num(m_dotLB.Y + arrW[i] * s + arrH[i] * c);
            }
            return "POLYGON ((" + string.Join(", ", arrPnt) + "))";
        }

        protected override void CopyFrom(GeomBase geom)
        {
            GeoRect1 rect = (GeoRect1)geom;
            m_dotLB = new Dot(rect.m_dotLB.X, rect.m_dotLB.Y);
            Angle = rect.Angle;
            Width = rect.Width;
            Height = rect.Height;
        }
    }
}
