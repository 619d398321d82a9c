/*
 * Dissolves selected polygons from one feature class into another, grouping them by the text value
 * of one attribute. Each polygon is converted to an NTS geometry and grown by half the tolerance.
 * The grown polygons are collected per value, unioned per value and shrunk back by the same
 * amount. Each result, whole or split into parts, is appended to the destination with the group
 * value written to the same-named field. The return value is the number of regions appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;

namespace BridadorGeoSqlite3
{
    /// <summary>
    /// 空间分析的扩展
    /// </summary>
    public static class SpatialAnalysisEx
    {
        /// <summary>
        /// 把src中oids所列的区按strFld字段值分组合并，结果写入des(des没有strFld字段时加上)；
        /// nMode为1时每组合成一个区(可为多区)，否则不相连的部分各为一个区；dTol内的缝隙一并合上。
        /// 返回写入的区数，出错返回-1
        /// </summary>
        public static short MergeRegion(SFeatureCls src, ObjectIDs oids, SFeatureCls des, string strFld, int nMode, double dTol)
        {
            // Returns -1 when any input is null or when the source class lacks strFld.
            if (src == null || oids == null || des == null || src.Fields.FindField(strFld) < 0)
            {
                return -1;
            }
            Field fldSrc = src.Fields.GetItem(strFld);
            // Adds a copy of the source field to the destination schema when it is missing, so the
            // SetFldFromStr call further down always has a target field.
            if (des.Fields == null || des.Fields.FindField(strFld) < 0)
            {
                Fields flds = des.Fields == null ? new Fields() : des.Fields.Clone();
                flds.AppendField(fldSrc.Clone());
                des.Fields = flds;
            }
            Dictionary<string, List<Geometry>> dicGroup = new Dictionary<string, List<Geometry>>();
            for (int i = 0; i < oids.Count; i++)
            {
                long lOid = oids.GetItem(i).Int64Val;
                Record rcd = src.GetAtt(lOid);
                Geometry g = GeomUtil.ToNts(src.GetGeometry(lOid));
                if (rcd == null || g == null)
                {
                    continue;
                }
                // A null attribute value is grouped under the empty string, so all such polygons
                // merge together.
                string strKey = rcd.GetFldToStr(strFld) ?? "";
                if (!dicGroup.ContainsKey(strKey))
                {
                    dicGroup[strKey] = new List<Geometry>();
                }
                // Growing by dTol/2 here and shrinking by dTol/2 after the union closes gaps
                // narrower than dTol. For example, with dTol 0.2, two parcels 0.15 apart each grow
                // 0.1, overlap and union, then shrink back as one joined area.
                dicGroup[strKey].Add(g.Buffer(dTol / 2));
            }
            short nCount = 0;
            foreach (KeyValuePair<string, List<Geometry>> kv in dicGroup)
            {
                Geometry g = UnaryUnionOp.Union(kv.Value).Buffer(-dTol / 2);
                // With nMode 1, the whole union is written as one record, even when it is
                // multipart; otherwise each component from GetGeometryN is written separately.
                IEnumerable<Geometry> parts = nMode == 1 ? new[] { g } : Enumerable.Range(0, g.NumGeometries).Select(g.GetGeometryN);
                foreach (Geometry part in parts.Where(p => !p.IsEmpty))
                {
                    Record rcd = new Record { Fields = des.Fields };
                    rcd.SetFldFromStr(strFld, kv.Key);
                    // The count rises only when Append returns a positive id.
                    if (des.Append(GeomUtil.FromNts(part), rcd, null) > 0)
                    {
                        nCount++;
                    }
                }
            }
            return nCount;
        }
    }
}
