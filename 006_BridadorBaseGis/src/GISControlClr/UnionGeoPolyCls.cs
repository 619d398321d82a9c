/*
 * Merges regions in a map layer whose chosen attribute values match. Selected objects are grouped
 * by a key built from those field values. Each group with more than one object is unioned with
 * NetTopologySuite, with gaps up to a tolerance closed by growing and then shrinking the shapes.
 * The result is written back as one region or one region per separate part. The attributes of the
 * group's first object go onto every result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.GISControlClr
{
    /// <summary>
    /// 区合并方式
    /// </summary>
    public enum UnionType
    {
        /// <summary>属性相同且相邻(相交或相接)的区合并，不相连的部分各为一个区</summary>
        Adjacent = 0,
        /// <summary>属性相同的区全部合为一个(可为多区)</summary>
        All
    }

    /// <summary>
    /// 多边形合并的范围
    /// </summary>
    public enum PolygonUnionMode
    {
        /// <summary>全部多边形参与合并</summary>
        emAlLPolygon = 0
    }

    /// <summary>
    /// 按属性合并区图层中的区
    /// </summary>
    public class UnionGeoPolyCls
    {
        /// <summary>
        /// 合并当前地图图层strLyrName中strFlds(以chSep分隔)各字段值都相同的区；容差dTol内的缝隙一并合上；
        /// strWhere不空时只合并满足条件的区；bDelSrc为真时删除原区，否则保留原区另加合并结果
        /// </summary>
        public bool UnionRegLyrGeom(string strLyrName, string strFlds, UnionType type, double dTol, string strWhere, string strReserve, bool bDelSrc, char chSep)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfcls == null)
            {
                DebugTool.yDebugStr(string.Format("图层{0}不存在", strLyrName));
                return false;
            }
            // Field names not in the layer are dropped; if none remain every key is empty, so all
            // selected regions fall into one group.
            string[] arrFld = (strFlds ?? "").Split(new[] { chSep }, StringSplitOptions.RemoveEmptyEntries)
                .Where(f => sfcls.Fields.FindField(f) >= 0).ToArray();
            QueryDef def = new QueryDef();
            if (!string.IsNullOrWhiteSpace(strWhere))
            {
                def.Filter = strWhere;
            }
            Dictionary<string, List<long>> dicGroup = new Dictionary<string, List<long>>();
            RecordSet rs = sfcls.Select(def);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                string strKey = string.Join("\u0001", arrFld.Select(f => rcd.GetFldToStr(f) ?? ""));
                if (!dicGroup.ContainsKey(strKey))
                {
                    dicGroup[strKey] = new List<long>();
                }
                dicGroup[strKey].Add(rs.CurrentID);
            }
            // Groups of one object are left as they are.
            foreach (List<long> lstOid in dicGroup.Values.Where(l => l.Count > 1))
            {
                Record rcd = sfcls.GetAtt(lstOid[0]);
                // Growing each shape by half the tolerance closes gaps up to dTol before the
                // union; Buffer(0) is applied when there is no tolerance.
                Geometry g = UnaryUnionOp.Union(lstOid.Select(o => GeomUtil.ToNts(sfcls.GetGeometry(o)))
                    .Where(x => x != null).Select(x => dTol > 0 ? x.Buffer(dTol / 2) : x.Buffer(0)).ToList());
                if (g == null)
                {
                    continue;
                }
                if (dTol > 0)
                {
                    // Shrinking by the same half-width undoes the growth; example dTol = 0.2: each
                    // shape grows 0.1, a 0.15 gap closes, and the outline then moves back 0.1.
                    g = g.Buffer(-dTol / 2);
                }
                List<Geometry> lstPart = new List<Geometry>();
                if (type == UnionType.All)
                {
                    lstPart.Add(g);
                }
                else
                {
                    // Adjacent mode splits a multi-polygon into its separate parts; a single
                    // polygon has one part.
                    for (int i = 0; i < g.NumGeometries; i++)
                    {
                        lstPart.Add(g.GetGeometryN(i));
                    }
                }
                if (bDelSrc)
                {
                    // Source objects are deleted before the results are appended, and only when
                    // bDelSrc is true.
                    lstOid.ForEach(o => sfcls.Delete(o));
                }
                foreach (Geometry part in lstPart.Where(p => !p.IsEmpty))
                {
                    sfcls.Append(GeomUtil.FromNts(part), rcd, null);
                }
            }
            // True means the layer was found; it does not say whether any group was merged.
            return true;
        }
    }
}
