/*
 * Builds generalised geometry from a polygon feature class. Regions become NetTopologySuite
 * geometries and take one of two paths. Merging grows each region, unions them and shrinks the
 * result back. Medial-axis extraction keeps the interior edges of a Voronoi diagram built on the
 * densified boundary. Both paths get their regions from GetRegions and append results to a target
 * class. Merge and Prune turn the raw Voronoi segments into pruned polylines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Densify;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Prepared;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Triangulate;
using Bridador.BaseOper;
using Bridador.GISControlClr;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 综合参数
    /// </summary>
    public class AggregateParamInfo
    {
        /// <summary>三角网加密步长：边界按此长度加密后构网，0为按区周长自定</summary>
        public double Step { get; set; }
        /// <summary>最小距离：聚合时未给距离则用它；提取中轴线时短于它的枝杈去掉</summary>
        public double MinMedgeDis { get; set; }
    }

    /// <summary>
    /// 制图综合：多边形聚合、区的中轴线
    /// </summary>
    public class BaseGenOper
    {
        /// <summary>综合参数所在的节(框架 SysSet.ini)</summary>
        public const string strGenSection = "综合参数";

        /// <summary>
        /// 读综合参数(三角网加密步长、多边形合并的最小间距、边界曲线化简弯曲深度等)；未配置为"0"，由算法自定
        /// </summary>
        public bool GetGenParam(string strName, out string strValue)
        {
            // A missing key or an empty value leaves the builder empty, because the default passed
            // is an empty string.
            StringBuilder sb = new StringBuilder(255);
            BaseOperate.GetPrivateProfileString(strGenSection, strName, "", sb, 255, Path.Combine(BaseOperate.GetFrameIniPath(), "SysSet.ini"));
            // A configured "0" still returns true, so callers can tell it apart from an unset key
            // that only defaults to "0".
            strValue = sb.Length > 0 ? sb.ToString() : "0";
            return sb.Length > 0;
        }

        /// <summary>
        /// 多边形聚合：sfclsSrc中(oids为空时全部)相距不超过dDis的区合成一片(闭运算：外扩dDis/2合并后内缩，斜接保持直角)，各片写入sfclsDes
        /// </summary>
        public static bool GenPolygonsMerge(SFeatureCls sfclsSrc, SFeatureCls sfclsDes, double dDis, PolygonUnionMode mode, AggregateParamInfo info, ObjectIDs oids)
        {
            if (sfclsSrc == null || sfclsDes == null)
            {
                return false;
            }
            List<Geometry> lstReg = GetRegions(sfclsSrc, oids);
            if (lstReg.Count == 0)
            {
                return false;
            }
            // Each region grows by half the gap, so two regions up to dDis apart meet. Example:
            // dDis 0 with MinMedgeDis 10 gives dHalf 5. Negative values clamp to 0, which leaves a
            // plain union.
            double dHalf = Math.Max(dDis > 0 ? dDis : (info == null ? 0 : info.MinMedgeDis), 0) / 2;
            // Mitre joins keep corners sharp, so after shrinking back, right angles come back
            // square instead of rounded.
            BufferParameters par = new BufferParameters { JoinStyle = JoinStyle.Mitre };
            Geometry g = UnaryUnionOp.Union(lstReg.Select(r => r.Buffer(dHalf, par)).ToList());
            if (dHalf > 0)
            {
                // Shrinking by the same amount restores the outer outline, while bridges formed
                // between close regions remain.
                g = g.Buffer(-dHalf, par);
            }
            // The union may be one polygon or a multi-part collection. Each non-empty polygon part
            // becomes its own feature, with no attributes or info.
            for (int i = 0; i < g.NumGeometries; i++)
            {
                Geometry part = g.GetGeometryN(i);
                if (part is Polygon && !part.IsEmpty)
                {
                    sfclsDes.Append(GeomUtil.FromNts(part), null, null);
                }
            }
            return true;
        }

        /// <summary>
        /// 提取区的中轴线：边界按步长加密，取其Voronoi图落在区内部的边，连成线并去掉短于info.MinMedgeDis的枝杈，写入sfclsLin；
        /// 面积小于nDenoiseArea的区不提取。有线写入时返回真
        /// </summary>
        public static bool GenExtractMidAxisOfPolygon(SFeatureCls sfclsReg, SFeatureCls sfclsLin, ref int nDenoiseArea, AggregateParamInfo info, ObjectIDs oids)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return false;
            }
            bool bRtn = false;
            // The ref value is only read; regions with a smaller area are skipped entirely.
            double dMinArea = nDenoiseArea;
            foreach (Geometry reg in GetRegions(sfclsReg, oids).Where(r => r.Area >= dMinArea))
            {
                // Without a configured step, the boundary is cut into about 200 pieces: a
                // perimeter of 1000 gives a step of 5.
                double dStep = info != null && info.Step > 0 ? info.Step : reg.Length / 200;
                VoronoiDiagramBuilder builder = new VoronoiDiagramBuilder();
                builder.SetSites(Densifier.Densify(reg, dStep));
                IPreparedGeometry prep = PreparedGeometryFactory.Prepare(reg);
                HashSet<LineSegment> setSeg = new HashSet<LineSegment>();
                Geometry cells = builder.GetDiagram(reg.Factory);
                for (int i = 0; i < cells.NumGeometries; i++)
                {
                    Coordinate[] coords = cells.GetGeometryN(i).Coordinates;
                    for (int j = 0; j + 1 < coords.Length; j++)
                    {
                        LineSegment seg = new LineSegment(coords[j], coords[j + 1]);
                        // Normalizing orders the endpoints, so an edge shared by two adjacent
                        // cells is stored only once.
                        seg.Normalize();
                        // ContainsProperly rejects edges that touch or cross the boundary, which
                        // leaves only the interior skeleton.
                        if (!setSeg.Contains(seg) && prep.ContainsProperly(seg.ToGeometry(reg.Factory)))
                        {
                            setSeg.Add(seg);
                        }
                    }
                }
                // Segments are fused into lines that run between branch points, and then short
                // dangling branches are cut. A null info means no pruning.
                foreach (LineString line in Prune(Merge(setSeg.Select(s => (Geometry)s.ToGeometry(reg.Factory))), info == null ? 0 : info.MinMedgeDis))
                {
                    sfclsLin.Append(GeomUtil.FromNts(line), null, null);
                    bRtn = true;
                }
            }
            return bRtn;
        }

        /// <summary>
        /// Uses the given oids, or every feature when oids is null. Empty and non-area geometries
        /// are dropped, and invalid ones are repaired by a zero buffer before buffering, union or
        /// Voronoi clipping.
        /// </summary>
        private static List<Geometry> GetRegions(SFeatureCls sfcls, ObjectIDs oids)
        {
            List<long> lstOid = new List<long>();
            if (oids == null)
            {
                lstOid = BaseClsOper.bridadorGetOidsByExp(sfcls, null);
            }
            for (int i = 0; oids != null && i < oids.Count; i++)
            {
                lstOid.Add(oids.GetItem(i).Int64Val);
            }
            return lstOid.Select(o => GeomUtil.ToNts(sfcls.GetGeometry(o)))
                .Where(g => g != null && !g.IsEmpty && g.Dimension == Dimension.Surface)
                .Select(g => g.IsValid ? g : g.Buffer(0)).ToList();
        }

        /// <summary>
        /// LineMerger fuses lines wherever exactly two ends meet, so results break only at
        /// junctions and free ends.
        /// </summary>
        private static List<LineString> Merge(IEnumerable<Geometry> lines)
        {
            LineMerger merger = new LineMerger();
            merger.Add(lines);
            return merger.GetMergedLineStrings().Cast<LineString>().ToList();
        }

        /// <summary>
        /// 反复去掉一端悬空且短于dMin的线，再连接，直到没有可去的
        /// </summary>
        private static List<LineString> Prune(List<LineString> lstLine, double dMin)
        {
            // A non-positive dMin returns the lines unchanged.
            while (dMin > 0)
            {
                // Counts how many line ends share each exact coordinate; a count of 1 marks a free
                // end.
                Dictionary<Coordinate, int> dicDegree = new Dictionary<Coordinate, int>();
                foreach (Coordinate c in lstLine.SelectMany(l => new[] { l.StartPoint.Coordinate, l.EndPoint.Coordinate }))
                {
                    int n;
                    dicDegree[c] = (dicDegree.TryGetValue(c, out n) ? n : 0) + 1;
                }
                // A line is dropped only if it is shorter than dMin and has a free end, so short
                // links between two junctions stay.
                List<LineString> lstKeep = lstLine.Where(l => l.Length >= dMin
                    || (dicDegree[l.StartPoint.Coordinate] > 1 && dicDegree[l.EndPoint.Coordinate] > 1)).ToList();
                // Stops when nothing changed, or when every line would go; in that case the
                // previous set is returned rather than nothing.
                if (lstKeep.Count == lstLine.Count || lstKeep.Count == 0)
                {
                    break;
                }
                // Removing a branch can leave a junction with two lines. Remerging fuses them and
                // may expose new short dangles for the next pass.
                lstLine = Merge(lstKeep);
            }
            return lstLine;
        }
    }
}
