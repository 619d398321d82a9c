/*
 * Provides two GIS helpers. The first writes one string value into a given field of every record
 * of an annotation or object class found by handle. The second measures a feature's area on the
 * class's ellipsoid. For the area, it reads the geometry and converts it to longitude/latitude if
 * the class is projected. EqualAreaFilter then maps every vertex onto an ellipsoidal equal-area
 * cylindrical plane, and the planar area there is returned in square metres.
 */
using System;
using System.Collections.Generic;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using NetTopologySuite.Geometries;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// GIS 计算：椭球面积、按句柄批量赋值
    /// </summary>
    public class BaseGisFun
    {
        #region 批量赋值
        /// <summary>
        /// Shared by both handle entry points. It fails before any write if the class is null or
        /// the field index is outside 0..Count-1. A null class includes a handle whose object is of
        /// another type, because the callers use an as cast.
        /// </summary>
        private static bool AttSetBat(IVectorCls cls, short nFldNo, string strVal)
        {
            if (cls == null || nFldNo < 0 || nFldNo >= cls.Fields.Count)
            {
                return false;
            }
            // Walks every OID returned for an empty expression and stops at the first record that
            // cannot be read, converted or updated. Records already written keep their new value,
            // so false can mean a partial update.
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(cls, ""))
            {
                Record rcd = cls.GetAtt(lOid);
                if (rcd == null || !rcd.SetFldFromStr((int)nFldNo, strVal) || !cls.UpdateAtt(lOid, rcd))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 注记类(句柄)全部记录的第 nFldNo 个字段赋同一值
        /// </summary>
        public static bool bridadorAnnClsAttSetBat(IntPtr hCls, short nFldNo, string strVal)
        {
            return AttSetBat(HandleTable.Get(hCls) as AnnotationCls, nFldNo, strVal);
        }

        /// <summary>
        /// 对象类(句柄)全部记录的第 nFldNo 个字段赋同一值
        /// </summary>
        public static bool bridadorOClsAttSetBat(IntPtr hCls, short nFldNo, string strVal)
        {
            return AttSetBat(HandleTable.Get(hCls) as ObjectCls, nFldNo, strVal);
        }
        #endregion

        #region 椭球面积
        /// <summary>
        /// 图元的椭球面积(平方米)：投影坐标反算为经纬度后在类的椭球上计算(等积圆柱投影下的面积)；
        /// 类无空间参照时按平面坐标计算
        /// </summary>
        public static double bridadorAreaCalcEllipseArea(SFeatureCls sfcls, long lOid)
        {
            // A null class or a missing geometry yields 0 rather than an error.
            GeomBase geom = sfcls == null ? null : sfcls.GetGeometry(lOid) as GeomBase;
            if (geom == null)
            {
                return 0;
            }
            // With no database or no spatial reference for SrID, the result is the planar area in
            // the class's own coordinate units.
            SRefData sref = sfcls.GDataBase == null ? null : sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID);
            if (sref == null)
            {
                return geom.CalArea();
            }
            IGeometry geomGeo = geom;
            if (!sref.IsGeographic)
            {
                // Builds a geographic reference with the same datum name and spheroid as the
                // projection, so TransSRS only inverts the projection.
                SRefData srefGeo = new SRefData();
                srefGeo.GCSName = sref.GCSName;
                srefGeo.Spheroid = sref.Spheroid;
                geomGeo = geom.TransSRS(sref, srefGeo);
            }
            Geometry g = GeomUtil.ToNts(geomGeo);
            if (g == null)
            {
                return 0;
            }
            double a, f;
            // a is the semi-major axis and f the flattening; e2 = f(2-f) is the squared
            // eccentricity.
            Ellipsoid(sref.Spheroid, out a, out f);
            double e2 = f * (2 - f);
            double e = Math.Sqrt(e2);
            g.Apply(new EqualAreaFilter(a, e2, e));
            // The filter rewrote coordinates in place, so the geometry is marked changed before
            // Area is read.
            g.GeometryChanged();
            return g.Area;
        }

        /// <summary>
        /// 椭球参数：1 西安80，2 北京54，其余 CGCS2000
        /// </summary>
        private static void Ellipsoid(int iSpheroid, out double a, out double f)
        {
            // Any code other than 1 or 2, including 0, takes the default branch.
            switch (iSpheroid)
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
        }

        /// <summary>
        /// 经纬度(度)到椭球等积圆柱投影：x = a·λ，y = a·q/2，q 为椭球的 authalic 量
        /// </summary>
        private class EqualAreaFilter : IEntireCoordinateSequenceFilter
        {
            private readonly double m_a, m_e2, m_e;

            public EqualAreaFilter(double a, double e2, double e)
            {
                m_a = a;
                m_e2 = e2;
                m_e = e;
            }

            /// <summary>
            /// Returning false makes NTS pass every coordinate sequence of the geometry to Filter.
            /// </summary>
            public bool Done
            {
                get { return false; }
            }

            public bool GeometryChanged
            {
                get { return true; }
            }

            public void Filter(CoordinateSequence seq)
            {
                for (int i = 0; i < seq.Count; i++)
                {
                    // Expects x as longitude and y as latitude, both in degrees. Example with the
                    // default ellipsoid: 1° of longitude gives x = 6378137·π/180 ≈ 111319.5 m. At
                    // the equator s = 0, so q = 0 and y = 0.
                    double lam = seq.GetX(i) * Math.PI / 180;
                    double s = Math.Sin(seq.GetY(i) * Math.PI / 180);
                    // Computes the authalic quantity q = (1−e²)[s/(1−e²s²) −
                    // ln((1−es)/(1+es))/(2e)]. It requires e > 0, which holds for all three
                    // ellipsoids. With y = a·q/2, areas in the plane equal areas on the ellipsoid.
                    double q = (1 - m_e2) * (s / (1 - m_e2 * s * s) - Math.Log((1 - m_e * s) / (1 + m_e * s)) / (2 * m_e));
                    seq.SetX(i, m_a * lam);
                    seq.SetY(i, m_a * q / 2);
                }
            }
        }
        #endregion
    }
}
