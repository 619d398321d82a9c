// Stand-in for MapGIS: the geometry interface and its conversion to NetTopologySuite.
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace MapGIS.GeoObjects.Geometry
{
    /// <summary>几何对象</summary>
    public partial interface IGeometry : System.IDisposable
    {
        GeometryType Type { get; }
        double CalArea();
        double CalLength();
        Rect CalRect();
        double Length { get; }
        bool IsEmpty { get; }
        GeometryDimension Dimension { get; }
        System.IntPtr Handle { get; }
        IGeometry Clone();
        IGeometry TransSRS(SpatialRef.SRefData srefSrc, SpatialRef.SRefData srefDes);
        /// <summary>WKT of the geometry</summary>
        string ToWkt();
    }

    /// <summary>Shared work of the geometry classes: WKT and NetTopologySuite.</summary>
    public static partial class GeomUtil
    {
        internal static readonly GeometryFactory Factory = new GeometryFactory();

        public static NetTopologySuite.Geometries.Geometry ToNts(IGeometry geom)
        {
            if (geom == null)
            {
                return null;
            }
            string strWkt = geom.ToWkt();
            if (string.IsNullOrEmpty(strWkt))
            {
                return null;
            }
            return new WKTReader().Read(strWkt);
        }

        public static IGeometry FromWkt(string strWkt)
        {
            if (string.IsNullOrEmpty(strWkt))
            {
                return null;
            }
            return FromNts(new WKTReader().Read(strWkt));
        }

        public static IGeometry FromNts(NetTopologySuite.Geometries.Geometry g)
        {
            if (g == null)
            {
                return null;
            }
            switch (g)
            {
                case Point p:
                    return new GeoPoint(new Dot3D(p.X, p.Y, double.IsNaN(p.Z) ? 0 : p.Z));
                case MultiPoint mp:
                    {
                        GeoPoints pnts = new GeoPoints();
                        foreach (Point p in mp.Geometries)
                        {
                            pnts.Append(new Dot3D(p.X, p.Y, double.IsNaN(p.Z) ? 0 : p.Z));
                        }
                        return pnts;
                    }
                case LineString ls:
                    return new GeoVarLine(ToDots(ls.Coordinates));
                case MultiLineString mls:
                    {
                        GeoLines lines = new GeoLines();
                        foreach (LineString ls in mls.Geometries)
                        {
                            lines.Append(new GeoVarLine(ToDots(ls.Coordinates)));
                        }
                        return lines;
                    }
                case Polygon pg:
                    return FromPolygon(pg);
                case MultiPolygon mpg:
                    {
                        GeoPolygons regs = new GeoPolygons();
                        foreach (Polygon pg in mpg.Geometries)
                        {
                            regs.Append(FromPolygon(pg));
                        }
                        return regs;
                    }
                case GeometryCollection gc:
                    {
                        GeoPolygons regs = new GeoPolygons();
                        foreach (NetTopologySuite.Geometries.Geometry sub in gc.Geometries)
                        {
                            IGeometry part = FromNts(sub);
                            if (part is GeoPolygon)
                            {
                                regs.Append((GeoPolygon)part);
                            }
                            else if (part is GeoPolygons)
                            {
                                foreach (GeoPolygon reg in ((GeoPolygons)part).m_lstPolygon)
                                {
                                    regs.Append(reg);
                                }
                            }
                        }
                        return regs;
                    }
            }
            return null;
        }

        private static GeoPolygon FromPolygon(Polygon pg)
        {
            GeoPolygon reg = new GeoPolygon();
            reg.Append(new GeoVarLine(ToDots(pg.ExteriorRing.Coordinates)));
            foreach (LinearRing hole in pg.InteriorRings)
            {
                reg.Append(new GeoVarLine(ToDots(hole.Coordinates)));
            }
            return reg;
        }

        internal static Dots3D ToDots(Coordinate[] coords)
        {
            Dots3D dots = new Dots3D();
            foreach (Coordinate c in coords)
            {
                dots.Append(new Dot3D(c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z));
            }
            return dots;
        }

        /// <summary>A valid form of a geometry (self-touching rings mended) for overlay.</summary>
        internal static NetTopologySuite.Geometries.Geometry Valid(NetTopologySuite.Geometries.Geometry g)
        {
            return g.IsValid ? g : NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(g);
        }

        /// <summary>Buffer on the left and right side of a line (flat ends); one side when the other distance is 0.</summary>
        internal static IGeometry SideBuffer(NetTopologySuite.Geometries.Geometry g, double dLeft, double dRight)
        {
            if (g == null)
            {
                return null;
            }
            NetTopologySuite.Geometries.Geometry res = null;
            foreach (double d in new[] { dLeft, -dRight })
            {
                if (d == 0)
                {
                    continue;
                }
                NetTopologySuite.Operation.Buffer.BufferParameters bp = new NetTopologySuite.Operation.Buffer.BufferParameters
                {
                    EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat,
                    IsSingleSided = true
                };
                NetTopologySuite.Geometries.Geometry side = NetTopologySuite.Operation.Buffer.BufferOp.Buffer(g, d, bp);
                res = res == null ? side : res.Union(side);
            }
            return FromNts(res);
        }

        internal static string Num(double d)
        {
            return d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string DotsWkt(Dots3D dots, bool bClose)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("(");
            for (int i = 0; i < dots.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(Num(dots[i].X)).Append(' ').Append(Num(dots[i].Y)).Append(' ').Append(Num(dots[i].Z));
            }
            if (bClose && dots.Count > 0 && (dots[0].X != dots[dots.Count - 1].X || dots[0].Y != dots[dots.Count - 1].Y))
            {
                sb.Append(", ").Append(Num(dots[0].X)).Append(' ').Append(Num(dots[0].Y)).Append(' ').Append(Num(dots[0].Z));
            }
            return sb.Append(')').ToString();
        }

        internal static Rect RectOf(NetTopologySuite.Geometries.Geometry g)
        {
            if (g == null || g.IsEmpty)
            {
                return new Rect();
            }
            Envelope env = g.EnvelopeInternal;
            return new Rect(env.MinX, env.MinY, env.MaxX, env.MaxY);
        }
    }
}
