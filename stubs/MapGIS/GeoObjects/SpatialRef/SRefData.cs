// Stand-in for MapGIS: spatial reference (geographic, or Gauss-Krueger projection) and the coordinate transformation between two.
using System;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;

namespace MapGIS.GeoObjects.SpatialRef
{
    /// <summary>椭球间变换参数：本替身的坐标变换不换椭球，参数只随图层保存</summary>
    public class ElpTransParam
    {
    }

    /// <summary>空间参照系：无投影名为地理坐标（度），否则为高斯-克吕格投影</summary>
    public partial class SRefData : IDisposable
    {
        public string SRSName { get; set; }
        /// <summary>参照系在库中的ID</summary>
        public int SRSID { get; set; }
        public string GCSName { get; set; }
        public string PCSName { get; set; }
        public string ProjName { get; set; }
        /// <summary>椭球：0 为 CGCS2000，1 为 西安80，2 为 北京54</summary>
        public int Spheroid { get; set; }
        public int AngUnit { get; set; }
        /// <summary>中央经线，DDDMMSS 形式</summary>
        public double Lon { get; set; }
        public int Zone { get; set; }
        /// <summary>分带：3 或 6</summary>
        public int ZoneType { get; set; } = 3;
        /// <summary>东向附加常数（带号×1000000）</summary>
        public double X { get; set; }
        public double Y { get; set; }

        public bool IsGeographic
        {
            get { return string.IsNullOrEmpty(ProjName); }
        }

        internal double CentralMeridian
        {
            get
            {
                double d = Math.Abs(Lon);
                double deg = Math.Floor(d / 10000);
                double min = Math.Floor((d - deg * 10000) / 100);
                double sec = d - deg * 10000 - min * 100;
                return Math.Sign(Lon) * (deg + min / 60 + sec / 3600);
            }
        }

        /// <summary>The 3-degree Gauss projection whose zone holds the middle of a geographic range.</summary>
        internal SRefData GaussOf(Rect rc)
        {
            int iZone = (int)Math.Round((rc.XMin + rc.XMax) / 2 / 3);
            return new SRefData { SRSName = "Gauss", ProjName = "Gauss", GCSName = GCSName, Spheroid = Spheroid, Lon = iZone * 3 * 10000, Zone = iZone, ZoneType = 3 };
        }

        public void Dispose()
        {
        }

        #region 高斯投影

        private void Ellipsoid(out double a, out double e2)
        {
            double f;
            switch (Spheroid)
            {
                case 1:
                    a = 6378140;
                    f = 1 / 298.257;
                    break;
                case 2:
                    a = 6378245;
                    f = 1 / 298.3;
                    break;
                default:
                    a = 6378137;
                    f = 1 / 298.257222101;
                    break;
            }
            e2 = f * (2 - f);
        }

        internal void Forward(double lonDeg, double latDeg, out double east, out double north)
        {
            double a, e2;
            Ellipsoid(out a, out e2);
            double ep2 = e2 / (1 - e2), e4 = e2 * e2, e6 = e4 * e2;
            double phi = latDeg * Math.PI / 180;
            double s = Math.Sin(phi), c = Math.Cos(phi), t = Math.Tan(phi);
            double n = a / Math.Sqrt(1 - e2 * s * s), tt = t * t, cc = ep2 * c * c;
            double aa = (lonDeg - CentralMeridian) * Math.PI / 180 * c;
            double m = a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
                + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi) - 35 * e6 / 3072 * Math.Sin(6 * phi));
            north = m + n * t * (aa * aa / 2 + (5 - tt + 9 * cc + 4 * cc * cc) * Math.Pow(aa, 4) / 24
                + (61 - 58 * tt + tt * tt + 600 * cc - 330 * ep2) * Math.Pow(aa, 6) / 720) + Y;
            east = n * (aa + (1 - tt + cc) * Math.Pow(aa, 3) / 6 + (5 - 18 * tt + tt * tt + 72 * cc - 58 * ep2) * Math.Pow(aa, 5) / 120) + 500000 + X;
        }

        internal void Inverse(double east, double north, out double lonDeg, out double latDeg)
        {
            double a, e2;
            Ellipsoid(out a, out e2);
            double ep2 = e2 / (1 - e2), e4 = e2 * e2, e6 = e4 * e2;
            double mu = (north - Y) / (a * (1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu) + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + 151 * Math.Pow(e1, 3) / 96 * Math.Sin(6 * mu) + 1097 * Math.Pow(e1, 4) / 512 * Math.Sin(8 * mu);
            double s = Math.Sin(phi1), c = Math.Cos(phi1), t = Math.Tan(phi1);
            double c1 = ep2 * c * c, t1 = t * t, n1 = a / Math.Sqrt(1 - e2 * s * s), r1 = a * (1 - e2) / Math.Pow(1 - e2 * s * s, 1.5);
            double d = (east - 500000 - X) / n1;
            double phi = phi1 - n1 * t / r1 * (d * d / 2 - (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24
                + (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720);
            double lam = (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6 + (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120) / c;
            latDeg = phi * 180 / Math.PI;
            lonDeg = CentralMeridian + lam * 180 / Math.PI;
        }

        #endregion
    }
}

namespace MapGIS.GeoObjects.Geometry
{
    public static partial class GeomUtil
    {
        /// <summary>Transforms a geometry from one spatial reference to another (geographic and Gauss projections).</summary>
        internal static IGeometry Trans(IGeometry geom, SpatialRef.SRefData src, SpatialRef.SRefData des)
        {
            NetTopologySuite.Geometries.Geometry g = ToNts(geom);
            if (g == null)
            {
                return null;
            }
            g = g.Copy();
            if (src != null && des != null)
            {
                g.Apply(new TransFilter(src, des));
                g.GeometryChanged();
            }
            return FromNts(g);
        }

        private sealed class TransFilter : ICoordinateSequenceFilter
        {
            private readonly SpatialRef.SRefData m_src;
            private readonly SpatialRef.SRefData m_des;

            public TransFilter(SpatialRef.SRefData src, SpatialRef.SRefData des)
            {
                m_src = src;
                m_des = des;
            }

            public bool Done
            {
                get { return false; }
            }

            public bool GeometryChanged
            {
                get { return true; }
            }

            public void Filter(CoordinateSequence seq, int i)
            {
                double x = seq.GetX(i), y = seq.GetY(i);
                if (!m_src.IsGeographic)
                {
                    m_src.Inverse(x, y, out x, out y);
                }
                if (!m_des.IsGeographic)
                {
                    m_des.Forward(x, y, out x, out y);
                }
                seq.SetX(i, x);
                seq.SetY(i, y);
            }
        }
    }
}
