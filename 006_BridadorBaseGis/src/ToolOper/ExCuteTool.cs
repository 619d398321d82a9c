/*
 * Computes ellipsoidal areas of polygon features and writes them to an attribute field, copies
 * features or annotations from one class into another with a change of spatial reference, sums up
 * attributes of source features lying in each target feature, and rescales grouped areas so each
 * group sums to a control value. Area work takes a MapGIS geometry, transforms it to a geographic
 * reference where needed, converts it with GeomUtil.ToNts and integrates it edge by edge in
 * EllipseArea and RingArea, on the ellipsoid picked by Ellipsoid. Per-record writing goes through
 * SurveyAttOper.ForEach. Each callback here returns true when it wrote a field value and false
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using NetTopologySuite.Geometries;
using Bridador.MGBaseSurvey;

namespace Bridador.ToolOper
{
    /// <summary>
    /// 面积计算与调平
    /// </summary>
    public class ExCuteTool
    {
        #region 椭球面积
        /// <summary>
        /// 计算满足条件的对象的椭球面积(平方米)写入字段，保留 nDigit 位；返回 1 已写入，0 无对象写入，-1 失败
        /// </summary>
        public static short BridadorCalcEllipseArea(SFeatureCls sfcls, string strWhere, string strFld, long nDigit = 2)
        {
            // The field must exist before anything is read; a missing class, field list or field
            // name yields -1.
            if (sfcls == null || sfcls.Fields == null || sfcls.Fields.FindField(strFld) < 0)
            {
                return -1;
            }
            short shFld = sfcls.Fields.FindField(strFld);
            // With no database the reference stays null. The geometry is then used untransformed,
            // and Ellipsoid falls back to its default (code 0) parameters.
            SRefData sref = sfcls.GDataBase == null ? null : sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID);
            // Builds a geographic reference from the reference's own datum and spheroid.
            // Transforming into it yields longitude and latitude in degrees, which RingArea
            // expects as X and Y.
            SRefData srefGeo = sref == null ? null : new SRefData { SRSName = sref.GCSName, GCSName = sref.GCSName, Spheroid = sref.Spheroid };
            double a, e2;
            Ellipsoid(sref == null ? 0 : sref.Spheroid, out a, out e2);
            // The callback returns true only after a write, so the sign of ForEach's result gives
            // the documented 1, 0 or -1; an empty where clause is passed as null.
            return (short)Math.Sign(SurveyAttOper.ForEach(sfcls, string.IsNullOrEmpty(strWhere) ? null : strWhere, (oid, rcd) =>
            {
                IGeometry geom = sfcls.GetGeometry(oid);
                if (geom == null)
                {
                    // Objects without geometry are skipped and their field keeps its old value.
                    return false;
                }
                if (sref != null && !sref.IsGeographic)
                {
                    geom = geom.TransSRS(sref, srefGeo);
                }
                double dArea = EllipseArea(GeomUtil.ToNts(geom), a, e2);
                // Digits are clamped to 0..15, the range Math.Round accepts; for example nDigit 20
                // becomes 15 and -1 becomes 0. AwayFromZero rounds 12.5 with 0 digits to 13 rather
                // than the default banker's 12.
                rcd.set_FldVal(shFld, Math.Round(dArea, (int)Math.Max(0, Math.Min(nDigit, 15)), MidpointRounding.AwayFromZero));
                return true;
            }));
        }

        /// <summary>
        /// 椭球：0 CGCS2000，1 西安80，2 北京54
        /// </summary>
        private static void Ellipsoid(int nSpheroid, out double a, out double e2)
        {
            double f;
            // Any code other than 1 or 2, including the 0 used when no reference is available,
            // takes the default branch.
            switch (nSpheroid)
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
            // Squared first eccentricity e² = 2f − f²; for the default flattening 1/298.257222101
            // it is about 0.00669438.
            e2 = f * (2 - f);
        }

        /// <summary>
        /// 经纬度(度)多边形的椭球面积：各边对 b²·g(B)dL 积分，边按 1 分加密
        /// </summary>
        internal static double EllipseArea(NetTopologySuite.Geometries.Geometry g, double a, double e2)
        {
            // A null geometry, such as one ToNts could not convert, counts as zero area.
            if (g == null)
            {
                return 0;
            }
            double dArea = 0;
            for (int i = 0; i < g.NumGeometries; i++)
            {
                // Only Polygon parts count: each member of a MultiPolygon is added, and lines or
                // points in a collection are ignored.
                Polygon poly = g.GetGeometryN(i) as Polygon;
                if (poly == null)
                {
                    continue;
                }
                // Absolute values make ring winding irrelevant, so the shell is always added and
                // every hole always subtracted.
                dArea += Math.Abs(RingArea(poly.ExteriorRing.Coordinates, a, e2));
                foreach (LineString hole in poly.InteriorRings)
                {
                    dArea -= Math.Abs(RingArea(hole.Coordinates, a, e2));
                }
            }
            return dArea;
        }

        /// <summary>
        /// Integrates b²·g(B) over longitude along each ring edge, using the trapezoid rule on
        /// pieces no longer than one arc-minute. The result is signed by the ring's direction.
        /// Coordinates are in degrees, with X as longitude and Y as latitude.
        /// </summary>
        private static double RingArea(Coordinate[] coords, double a, double e2)
        {
            double e = Math.Sqrt(e2);
            double b2 = a * a * (1 - e2);
            Func<double, double> gB = B =>
            {
                double s = Math.Sin(B);
                // g(B) = sinB/(2(1−e²sin²B)) + ln((1+e·sinB)/(1−e·sinB))/(4e); times b² it is the
                // area from the equator to latitude B per radian of longitude.
                return s / (2 * (1 - e2 * s * s)) + Math.Log((1 + e * s) / (1 - e * s)) / (4 * e);
            };
            const double dStep = 1.0 / 60;
            double dSum = 0;
            // Rings are closed, with the last point repeating the first, so pairing each point
            // with the next also covers the closing edge; a ring with fewer than two points adds
            // nothing.
            for (int i = 0; i + 1 < coords.Length; i++)
            {
                double L1 = coords[i].X, B1 = coords[i].Y, L2 = coords[i + 1].X, B2 = coords[i + 1].Y;
                // The piece count follows the larger of the longitude and latitude spans in
                // arc-minutes, with a minimum of one. An edge spanning 0.5° is cut into about 30
                // pieces, and a zero-length edge gives one piece with dL = 0.
                int n = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(L2 - L1), Math.Abs(B2 - B1)) / dStep));
                for (int k = 0; k < n; k++)
                {
                    double la = L1 + (L2 - L1) * k / n, lb = L1 + (L2 - L1) * (k + 1) / n;
                    double ba = B1 + (B2 - B1) * k / n, bb = B1 + (B2 - B1) * (k + 1) / n;
                    // dL is converted to radians and multiplied by the mean of g at the piece's
                    // two end latitudes.
                    dSum += (lb - la) * Math.PI / 180 * (gB(ba * Math.PI / 180) + gB(bb * Math.PI / 180)) / 2;
                }
            }
            return b2 * dSum;
        }
        #endregion

        #region 投影与按位置赋值(类以句柄传入)
        /// <summary>
        /// 源要素类的对象投影到目标类的参照系后追加到目标类；返回追加个数，失败为 -1
        /// </summary>
        public static long BridadorPrjSfcls2000(IntPtr hSrc, IntPtr hDes)
        {
            // Handles are resolved through MapGIS.HandleTable; a handle that is not a ClsStore
            // becomes null, and PrjCopy then returns -1.
            return PrjCopy(MapGIS.HandleTable.Get(hSrc) as ClsStore, MapGIS.HandleTable.Get(hDes) as ClsStore);
        }

        /// <summary>
        /// 注记类投影，同上
        /// </summary>
        public static long BridadorPrjAfcls2000(IntPtr hSrc, IntPtr hDes)
        {
            // Same path as the feature version; PrjCopy picks the Append overload from the
            // destination's runtime type.
            return PrjCopy(MapGIS.HandleTable.Get(hSrc) as ClsStore, MapGIS.HandleTable.Get(hDes) as ClsStore);
        }

        private static long PrjCopy(ClsStore clsSrc, ClsStore clsDes)
        {
            if (clsSrc == null || clsDes == null || clsSrc.GDataBase == null || clsDes.GDataBase == null)
            {
                return -1;
            }
            // Both classes need a resolvable spatial reference, otherwise -1 is returned before
            // any record is read.
            SRefData srefSrc = clsSrc.GDataBase.SpatialRefMng.Get(clsSrc.SrID);
            SRefData srefDes = clsDes.GDataBase.SpatialRefMng.Get(clsDes.SrID);
            if (srefSrc == null || srefDes == null)
            {
                return -1;
            }
            long lCount = 0;
            // An empty QueryDef is used to walk the source class's records one by one.
            RecordSet rs = clsSrc.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                // A record without geometry passes null to Append instead of being skipped.
                IGeometry geom = rs.Geometry == null ? null : rs.Geometry.TransSRS(srefSrc, srefDes);
                // Destinations that are neither feature nor annotation classes get 0. The count
                // only includes appends that returned a positive object ID.
                long lOid = clsDes is SFeatureCls ? ((SFeatureCls)clsDes).Append(geom, rs.Att, rs.GeomInfo)
                    : clsDes is AnnotationCls ? ((AnnotationCls)clsDes).Append(geom, rs.Att, rs.GeomInfo) : 0;
                if (lOid > 0)
                {
                    lCount++;
                }
            }
            rs.Close();
            return lCount;
        }

        /// <summary>
        /// 按位置汇总源类属性到目标类字段：取内点落在目标对象中的源对象(shMethod 为 1)或与之相交的源对象，
        /// 表达式为 sum/max/min/avg/count(字段) 或字段名，结果保留 nDigit 位
        /// </summary>
        public static long BridadorInputAccdPos(IntPtr hDes, short shFld, string strSqlDes, IntPtr hSrc, string strSqlSrc, short shMethod, string strExp, int nDigit, double dTolerance)
        {
            // Both handles must resolve to feature classes, the target field index must be
            // non-negative, and an expression is required; otherwise -1.
            SFeatureCls sfclsDes = MapGIS.HandleTable.Get(hDes) as SFeatureCls;
            SFeatureCls sfclsSrc = MapGIS.HandleTable.Get(hSrc) as SFeatureCls;
            if (sfclsDes == null || sfclsSrc == null || shFld < 0 || string.IsNullOrEmpty(strExp))
            {
                return -1;
            }
            string strFunc = "", strSrcFld = strExp.Trim();
            int nOpen = strSrcFld.IndexOf('(');
            // Splits "func(field)": "sum(AREA)" gives function "sum" and field "AREA". nOpen > 0
            // requires a name before the bracket, so "(AREA)" or plain "AREA" keep the whole text
            // as the field name with no function.
            if (nOpen > 0 && strSrcFld.EndsWith(")"))
            {
                strFunc = strSrcFld.Substring(0, nOpen).Trim().ToLowerInvariant();
                strSrcFld = strSrcFld.Substring(nOpen + 1, strSrcFld.Length - nOpen - 2).Trim();
            }
            return SurveyAttOper.ForEach(sfclsDes, string.IsNullOrEmpty(strSqlDes) ? null : strSqlDes, (oid, rcd) =>
            {
                NetTopologySuite.Geometries.Geometry gDes = GeomUtil.ToNts(sfclsDes.GetGeometry(oid));
                if (gDes == null)
                {
                    return false;
                }
                // Source candidates are first narrowed by the source filter and a spatial
                // intersect with the target geometry; the exact hit test follows for each record.
                QueryDef def = new QueryDef();
                def.Filter = string.IsNullOrEmpty(strSqlSrc) ? null : strSqlSrc;
                def.SetSpatial(sfclsDes.GetGeometry(oid), SpaQueryMode.Intersect);
                List<double> lstVal = new List<double>();
                RecordSet rs = sfclsSrc.Select(def);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    NetTopologySuite.Geometries.Geometry gSrc = GeomUtil.ToNts(rs.Geometry);
                    // With method 1, a source hits when its interior point lies inside the target
                    // grown by the tolerance. Otherwise the overlap area must exceed tolerance
                    // squared: tolerance 0.1 needs more than 0.01 square units, and tolerance 0
                    // accepts any positive overlap.
                    bool bHit = gSrc != null && (shMethod == 1 ? gDes.Buffer(dTolerance).Contains(gSrc.InteriorPoint) : gDes.Intersection(gSrc).Area > dTolerance * dTolerance);
                    if (bHit)
                    {
                        lstVal.Add(SurveyAttOper.ToDouble(rs.Att.GetFldValByName(strSrcFld)));
                    }
                }
                rs.Close();
                // Targets with no hit return false and keep their field value.
                if (lstVal.Count == 0)
                {
                    return false;
                }
                // Function names are compared in lower case, and count gives the number of hits.
                // No function, or an unknown one, takes the value of the first hit in record
                // order.
                double dVal = strFunc == "max" ? lstVal.Max() : strFunc == "min" ? lstVal.Min() : strFunc == "avg" ? lstVal.Average()
                    : strFunc == "count" ? lstVal.Count : strFunc == "sum" ? lstVal.Sum() : lstVal[0];
                // Uses the same clamping to 0..15 digits and away-from-zero rounding as the area
                // writer.
                return rcd.set_FldVal(shFld, Math.Round(dVal, Math.Max(0, Math.Min(nDigit, 15)), MidpointRounding.AwayFromZero));
            });
        }
        #endregion

        #region 调平
        /// <summary>
        /// 面积调平：按分组字段(原对象号)分组，各组按比例缩放使面积和等于控制字段之值，保留 nDigit 位，尾差加在最大的一块上
        /// </summary>
        public static bool BalanceArea(SFeatureCls sfcls, string strGroupFld, string strAreaFld, string strCtrlFld, int nDigit)
        {
            if (sfcls == null || sfcls.Fields == null)
            {
                return false;
            }
            short shGrp = sfcls.Fields.FindField(strGroupFld);
            short shArea = sfcls.Fields.FindField(strAreaFld);
            short shCtrl = sfcls.Fields.FindField(strCtrlFld);
            if (shGrp < 0 || shArea < 0 || shCtrl < 0)
            {
                return false;
            }
            // Each group key maps to (object ID, current area, control value) tuples; a null group
            // value joins the empty-string group.
            Dictionary<string, List<Tuple<long, double, double>>> dicGrp = new Dictionary<string, List<Tuple<long, double, double>>>();
            // The first pass only reads, returning false so no record counts as written.
            SurveyAttOper.ForEach(sfcls, null, (oid, rcd) =>
            {
                string strKey = rcd.GetFldToStr(shGrp) ?? "";
                List<Tuple<long, double, double>> lst;
                if (!dicGrp.TryGetValue(strKey, out lst))
                {
                    lst = new List<Tuple<long, double, double>>();
                    dicGrp.Add(strKey, lst);
                }
                lst.Add(Tuple.Create(oid, SurveyAttOper.ToDouble(rcd.get_FldVal(shArea)), SurveyAttOper.ToDouble(rcd.get_FldVal(shCtrl))));
                return false;
            });
            Dictionary<long, double> dicNew = new Dictionary<long, double>();
            foreach (List<Tuple<long, double, double>> lst in dicGrp.Values)
            {
                // The control value comes from the group's first record only, so all members of a
                // group must carry the same one.
                double dCtrl = Math.Round(lst[0].Item3, nDigit, MidpointRounding.AwayFromZero);
                double dSum = lst.Sum(t => t.Item2);
                // Groups with zero or negative total area are skipped and keep their areas.
                if (dSum <= 0)
                {
                    continue;
                }
                foreach (Tuple<long, double, double> t in lst)
                {
                    // Each area is scaled by control/sum and rounded. For example, three areas of
                    // 1 with control 10 and 2 digits each become 3.33.
                    dicNew[t.Item1] = Math.Round(t.Item2 * dCtrl / dSum, nDigit, MidpointRounding.AwayFromZero);
                }
                // The rounding remainder, 10 − 9.99 = 0.01 in that example, goes to the largest
                // original area, giving 3.34, 3.33, 3.33. Among equal areas the first in read
                // order is chosen, since the sort is stable.
                double dDiff = dCtrl - lst.Sum(t => dicNew[t.Item1]);
                long lMax = lst.OrderByDescending(t => t.Item2).First().Item1;
                dicNew[lMax] = Math.Round(dicNew[lMax] + dDiff, nDigit, MidpointRounding.AwayFromZero);
            }
            // The second pass writes only objects that got a new value, leaving skipped groups
            // untouched.
            SurveyAttOper.ForEach(sfcls, null, (oid, rcd) =>
            {
                double dVal;
                return dicNew.TryGetValue(oid, out dVal) && rcd.set_FldVal(shArea, dVal);
            });
            // True means the three fields existed, not that any value was written.
            return true;
        }
        #endregion
    }
}
