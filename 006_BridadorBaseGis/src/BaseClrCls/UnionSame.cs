/*
 * Merges the listed polygons, one OID at a time, into neighbours with the same key-field values,
 * writing each merge to the class at once. For each OID it reads the geometry and queries for
 * intersecting features. It keeps neighbours with an equal Key that share a boundary of line
 * dimension or higher, scores them, unions the polygon into the best one and deletes the polygon.
 * Geometry work runs in NetTopologySuite through GeomUtil.ToNts and FromNts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// 把碎小区并入相邻的同属性区
    /// </summary>
    public static class UnionSame
    {
        /// <summary>
        /// 按lstOid的顺序，把每个区并入与它共边、且arrFld各字段值都相同的相邻区：hmFld中值为1的字段取该字段值最大的
        /// 相邻区，没有时取共边最长的；bOnlyBigger时只并入面积更大的区。被并入的区删除。
        /// 返回接收合并的区的OID(不重复)，句柄无效时为null
        /// </summary>
        public static List<object> CLR_UnionSame(System.IntPtr hSfcls, List<long> lstOid, string[] arrFld, Hashtable hmFld, bool bOnlyBigger)
        {
            SFeatureCls sfcls = HandleTable.Get(hSfcls) as SFeatureCls;
            if (sfcls == null || lstOid == null)
            {
                return null;
            }
            // Key fields the class lacks are dropped; if none remain, every Key is "" and any
            // touching polygon qualifies.
            string[] arrKey = (arrFld ?? new string[0]).Where(f => sfcls.Fields.FindField(f) >= 0).ToArray();
            // Only one ranking field is used: the first Hashtable key whose value converts to 1
            // and that exists in the class. Hashtable order is not defined, so with several such
            // keys the choice is not fixed.
            string strMaxFld = hmFld == null ? null : hmFld.Keys.Cast<object>().Select(k => k.ToString())
                .FirstOrDefault(k => System.Convert.ToInt32(hmFld[k]) == 1 && sfcls.Fields.FindField(k) >= 0);
            List<object> lstTarget = new List<object>();
            foreach (long lOid in lstOid)
            {
                IGeometry geom = sfcls.GetGeometry(lOid);
                // An OID whose geometry or attributes cannot be read is skipped.
                Record rcd = geom == null ? null : sfcls.GetAtt(lOid);
                if (rcd == null)
                {
                    continue;
                }
                Geometry g = GeomUtil.ToNts(geom);
                string strKey = Key(rcd, arrKey);
                QueryDef def = new QueryDef();
                def.SetSpatial(geom, SpaQueryMode.Intersect);
                RecordSet rs = sfcls.Select(def);
                long lBest = -1;
                // Starting at MinValue lets the first qualifying neighbour win whatever its score.
                double dBest = double.MinValue;
                Geometry gBest = null;
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    if (rs.CurrentID == lOid || Key(rs.Att, arrKey) != strKey)
                    {
                        continue;
                    }
                    Geometry g2 = GeomUtil.ToNts(rs.Geometry);
                    Geometry gCommon = g2 == null ? null : g.Intersection(g2);
                    // A dimension below Curve means the shapes meet only at points, not along an
                    // edge. With bOnlyBigger set, a neighbour of equal or smaller area is
                    // rejected.
                    if (gCommon == null || gCommon.Dimension < Dimension.Curve || (bOnlyBigger && g2.Area <= g.Area))
                    {
                        continue;
                    }
                    // Without a ranking field, the score is shared length plus shared area, so a
                    // 30-unit common edge scores 30. With a ranking field, a value that does not
                    // parse as a number scores 0.
                    double dVal = strMaxFld == null ? gCommon.Length + gCommon.Area : ToDouble(rs.Att.get_FldVal(strMaxFld));
                    // Strict > keeps the first of equal scores in query order.
                    if (dVal > dBest)
                    {
                        dBest = dVal;
                        lBest = rs.CurrentID;
                        gBest = g2;
                    }
                }
                if (lBest < 0)
                {
                    continue;
                }
                // The receiver keeps its own attributes and takes the unioned shape. Because the
                // update is written at once, later OIDs see the enlarged receiver in their
                // queries.
                sfcls.Update(lBest, GeomUtil.FromNts(gBest.Union(g)), sfcls.GetAtt(lBest), null);
                sfcls.Delete(lOid);
                if (!lstTarget.Contains(lBest))
                {
                    lstTarget.Add(lBest);
                }
            }
            return lstTarget;
        }

        private static string Key(Record rcd, string[] arrKey)
        {
            return string.Join("\u0001", arrKey.Select(f => rcd.GetFldToStr(f) ?? ""));
        }

        private static double ToDouble(object val)
        {
            double d;
            return val != null && double.TryParse(val.ToString(), out d) ? d : 0;
        }
    }
}
