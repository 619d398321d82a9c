/*
 * Merges neighbouring polygons of a region class whose grouping field values match. Input IDs are
 * read from a native array, non-polygons are dropped, and a key string is built for each region.
 * Regions are then clustered by shared edge and equal key. Each cluster of two or more is unioned
 * with NetTopologySuite into one new region, and arcs of an optional arc class that lay between
 * the merged regions are trimmed or deleted. The output array and the return value list the
 * resulting regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Bridador.ToolOper;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;

namespace Bridador.SurveyAlter.NativeFun
{
    /// <summary>
    /// 空间分析库 BaseSpaAnlyDll 的实现：库的导出函数（native/BaseSpaAnlyDll）转到这里的同名方法。
    /// 类以句柄传入；ID数组以指向首元素的指针传入，[0]为个数，其后为ID
    /// </summary>
    public static partial class BaseSpaAnlyDll
    {
        /// <summary>
        /// 合并区类中相邻且分组字段（逗号分隔，空为不分组）值相同的区：参与的区为inOid所列（空指针为全部），
        /// 每组合成一个新区，属性取组中第一个区的，面积字段（逗号分隔）为组内之和，原区删除；
        /// outOid（可为空指针）得合并后的区（新区与未合并的区）。弧段类（可为空）中组内区之间的弧段（在组内区的边界上、不在新区边界上）删去，部分在新区边界上的截为那一部分，节点类不用。返回结果区个数
        /// </summary>
        public static long UnionRegAndArcByAtt(IntPtr pSfclsReg, IntPtr inOid, IntPtr pSfclsArc, IntPtr pSfclsNod, double dEsp, string strFldList, string strAreaFldList, IntPtr outOid)
        {
            SFeatureCls sfcls = HandleTable.Get(pSfclsReg) as SFeatureCls;
            SFeatureCls sfclsArc = HandleTable.Get(pSfclsArc) as SFeatureCls;
            if (sfcls == null)
            {
                return 0;
            }
            List<long> lstOid = new List<long>();
            if (inOid == IntPtr.Zero)
            {
                RecordSet rs = sfcls.Select(new QueryDef());
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    lstOid.Add(rs.CurrentID);
                }
            }
            else
            {
                // The native array holds the count at offset 0, followed by the IDs as 8-byte
                // values.
                long nCount = Marshal.ReadInt64(inOid);
                for (int i = 1; i <= nCount; i++)
                {
                    lstOid.Add(Marshal.ReadInt64(inOid, i * 8));
                }
            }
            char[] arrSep = new char[] { ',', '|' };
            string[] arrFld = (strFldList ?? "").Split(arrSep, StringSplitOptions.RemoveEmptyEntries);
            string[] arrArea = (strAreaFldList ?? "").Split(arrSep, StringSplitOptions.RemoveEmptyEntries);
            // Duplicates are removed, and only IDs whose geometry is a GeoPolygon take part. Other
            // IDs are neither merged nor reported.
            lstOid = lstOid.Distinct().Where(l => sfcls.GetGeometry(l) is GeoPolygon).ToList();
            Dictionary<long, string> dicKey = lstOid.ToDictionary(l => l, l =>
            {
                Record rcd = sfcls.GetAtt(l);
                // The key joins the grouping field values with "|". With no grouping fields every
                // key is empty, so adjacency alone decides.
                return string.Join("|", arrFld.Select(f => rcd == null ? "" : rcd.GetFldToStr(f) ?? ""));
            });
            // 按相邻与分组值把区归成组（组内次序同输入）
            List<List<long>> lstGroup = new List<List<long>>();
            foreach (long lOid in lstOid)
            {
                GeoPolygon poly = (GeoPolygon)sfcls.GetGeometry(lOid);
                // A region joins every existing group that already holds a same-key region sharing
                // an edge with it, and those groups fuse. Example: A and B do not touch, but both
                // touch C. After A and B there are two groups; C fuses them into [A, B, C].
                List<List<long>> lstTouch = lstGroup.Where(g => g.Any(o => dicKey[o] == dicKey[lOid]
                    && CommonOprClass.HasCommonEdgeBetweenTwoGeopolygons(poly, (GeoPolygon)sfcls.GetGeometry(o)))).ToList();
                List<long> lstNew = lstTouch.SelectMany(g => g).Concat(new[] { lOid }).ToList();
                lstGroup.RemoveAll(lstTouch.Contains);
                lstGroup.Add(lstNew);
            }
            List<long> lstOut = new List<long>();
            foreach (List<long> lstMem in lstGroup)
            {
                if (lstMem.Count == 1)
                {
                    lstOut.Add(lstMem[0]);
                    continue;
                }
                // Fusing concatenates groups in list order, which can differ from input order, so
                // members are resorted by input position. The first input region then supplies the
                // attributes of the new region.
                lstMem.Sort((a, b) => lstOid.IndexOf(a).CompareTo(lstOid.IndexOf(b)));
                List<Geometry> lstGeom = lstMem.Select(o => GeomUtil.ToNts(sfcls.GetGeometry(o))).ToList();
                Geometry geom = NetTopologySuite.Operation.Union.CascadedPolygonUnion.Union(lstGeom);
                Record rcd = sfcls.GetAtt(lstMem[0]);
                foreach (string strArea in arrArea)
                {
                    // Each area field gets the sum of the members' values, with a missing value
                    // counting as 0.
                    rcd.SetFldValByName(strArea, lstMem.Sum(o => Convert.ToDouble(sfcls.GetAtt(o).GetFldValByName(strArea) ?? 0.0)));
                }
                // The new region is appended before the members are deleted. Its ID replaces
                // theirs in the output, while single-region groups keep their own ID.
                long lNew = sfcls.Append(GeomUtil.FromNts(geom), rcd, null);
                lstMem.ForEach(o => sfcls.Delete(o));
                lstOut.Add(lNew);
                if (sfclsArc != null)
                {
                    // 组内区之间的弧段随合并删去，新区的外边界线留下：部分在外边界上的弧段截为那一部分
                    Geometry gEdge = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(lstGeom.Select(g => g.Boundary).ToList()).Buffer(dEsp);
                    // An arc counts as interior when it lies within dEsp of some member boundary
                    // but not entirely within dEsp of the new outer boundary.
                    Geometry gBoundary = geom.Boundary;
                    Geometry gOuter = gBoundary.Buffer(dEsp);
                    foreach (KeyValuePair<long, Geometry> p in Select(sfclsArc, null).Where(p => gEdge.Covers(p.Value) && !gOuter.Covers(p.Value)))
                    {
                        LineMerger merger = new LineMerger();
                        // Only the part lying on the new boundary is kept, merged into as few
                        // lines as possible. If that part is no longer than dEsp, the arc is
                        // deleted instead.
                        merger.Add(p.Value.Intersection(gBoundary));
                        Geometry gKeep = geom.Factory.BuildGeometry(merger.GetMergedLineStrings());
                        if (gKeep.Length > dEsp)
                        {
                            sfclsArc.Update(p.Key, GeomUtil.FromNts(gKeep));
                        }
                        else
                        {
                            sfclsArc.Delete(p.Key);
                        }
                    }
                }
            }
            if (outOid != IntPtr.Zero)
            {
                Marshal.WriteInt64(outOid, lstOut.Count);
                for (int i = 0; i < lstOut.Count; i++)
                {
                    Marshal.WriteInt64(outOid, (i + 1) * 8, lstOut[i]);
                }
            }
            return lstOut.Count;
        }
    }
}
