/*
 * Flags polygon features whose geometry breaks size or shape limits. Each public check supplies a
 * rule that turns one feature geometry and its parameter element into an error text, or null when
 * there is no error. Check walks the configured layers, applies the rule to every displayed
 * feature and queues an insert for each error, then writes them all once the layers are done.
 * Limits come from attributes of the parameter element, and an absent or unparsable limit reads as
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using Bridador.BaseGisOper;

namespace Bridador.DataCheck
{
    /// <summary>
    /// 图形检查：碎片（面积小于下限）、狭长（整个图斑窄于宽度下限）、狭缝（有窄于缝宽下限的部分或小于角度下限的尖角）。
    /// 参数配置的各项给出图层(tname)、图层代码(tcode)与下限；检查代码不空时只查图层代码与之相同或为空的项；图层有显示条件时只查其显示的图元
    /// </summary>
    public class GraphCheck : BaseCheckData
    {
        public GraphCheck(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode, string strErrLevel)
            : base(lpstrConnection, lpstrFileLog, lpstrCheckCode, strErrLevel)
        {
        }

        public void CheckTinyArea(Map map, string strCfgPath, string strCheckName)
        {
            Check(map, strCfgPath, strCheckName, (g, item) =>
            {
                double dMin = Limit(item, "minarea");
                // With minarea 5, a 4.3-square-metre feature is reported and a 5.0 one is not,
                // since the comparison is strict.
                return g.Area < dMin ? string.Format("图斑面积{0}小于{1}平方米", Math.Round(g.Area, 2), dMin) : null;
            });
        }

        public void CheckNarrow(Map map, string strCfgPath, string strCheckName)
        {
            Check(map, strCfgPath, strCheckName, (g, item) =>
            {
                double dMin = Limit(item, "minwidth");
                // Shrinking by half the width from every side removes the whole polygon only when
                // no part of it is at least that wide. For a 10 m strip, minwidth 12 shrinks it by
                // 6 and empties it (reported), while minwidth 8 shrinks it by 4 and leaves a 2 m
                // strip (not reported).
                return g.Buffer(-dMin / 2).IsEmpty ? string.Format("图斑宽度小于{0}米", dMin) : null;
            });
        }

        public void CheckSlit(Map map, string strCfgPath, string strCheckName)
        {
            Check(map, strCfgPath, strCheckName, (g, item) =>
            {
                double dWidth = Limit(item, "minwidth"), dAngle = Limit(item, "minangle");
                // Visits the outer and inner rings of every polygon part; parts are cast to
                // Polygon, so the geometry is expected to be a polygon or multipolygon.
                foreach (LineString ring in Enumerable.Range(0, g.NumGeometries).Select(i => (Polygon)g.GetGeometryN(i)).SelectMany(p => new[] { p.ExteriorRing }.Concat(p.InteriorRings)))
                {
                    Coordinate[] arrPnt = ring.Coordinates;
                    // Ring coordinates are closed (the last equals the first), so stopping before
                    // the last index visits each vertex once. Vertex 0 takes index Length-2 as its
                    // predecessor rather than the duplicate last point.
                    for (int i = 0; i < arrPnt.Length - 1; i++)
                    {
                        Coordinate prev = arrPnt[i == 0 ? arrPnt.Length - 2 : i - 1], next = arrPnt[i + 1];
                        // The angle is the difference of the directions to the two neighbours; for
                        // a vertex at the origin with neighbours (1,0) and (0,1), this is |0-90| =
                        // 90 degrees.
                        double dDeg = Math.Abs(Math.Atan2(prev.Y - arrPnt[i].Y, prev.X - arrPnt[i].X) - Math.Atan2(next.Y - arrPnt[i].Y, next.X - arrPnt[i].X)) * 180 / Math.PI;
                        // Folds the difference into 0..180, so a raw 350 degrees becomes 10; this
                        // gives the smaller angle between the two edges, whichever side is inside.
                        dDeg = dDeg > 180 ? 360 - dDeg : dDeg;
                        if (dDeg < dAngle)
                        {
                            // The first sharp vertex found ends the rule, so the slit-area test
                            // below only runs on features with no sharp corner.
                            return string.Format("图斑在({0},{1})处的角度{2}度小于{3}度", arrPnt[i].X, arrPnt[i].Y, Math.Round(dDeg, 2), dAngle);
                        }
                    }
                }
                // 图斑去掉按缝宽开运算（内缩再外扩）后剩下的部分中，面积过缝宽平方的是狭缝（角上的余量小于它）
                Geometry gRest = g.Difference(g.Buffer(-dWidth / 2).Buffer(dWidth / 2));
                // Only leftover pieces larger than the width squared count, and their areas are
                // summed; with width 2, pieces of 3 and 5 square metres give a slit area of 5.
                double dSlit = Enumerable.Range(0, gRest.NumGeometries).Select(i => gRest.GetGeometryN(i).Area).Where(a => a > dWidth * dWidth).Sum();
                return dSlit <= 0 ? null : string.Format("图斑有宽度小于{0}米的狭缝，面积{1}平方米", dWidth, Math.Round(dSlit, 2));
            });
        }

        private static double Limit(XmlElement item, string strAtt)
        {
            double dLimit;
            // A missing or non-numeric attribute gives 0, which for the area and angle tests means
            // nothing is ever below the limit.
            return double.TryParse(item.GetAttribute(strAtt), out dLimit) ? dLimit : 0;
        }

        /// <summary>
        /// 按参数配置的各项查图层中的各图元，rule给出错误描述（无错为null），错误写入错误库
        /// </summary>
        private void Check(Map map, string strCfgPath, string strCheckName, Func<Geometry, XmlElement, string> rule)
        {
            XmlNodeList nodeLst = null;
            // Stops without writing anything when the entry check fails; on success nodeLst holds
            // the parameter items.
            if (!CheckEntranceLegality(map, strCfgPath, strCheckName, ref nodeLst))
            {
                return;
            }
            // Clears the field values of the previous run before new ones are collected.
            ClearDicFldValueList();
            foreach (XmlElement item in nodeLst.OfType<XmlElement>())
            {
                string strLyr = item.GetAttribute("tname");
                // An item is skipped when tcheck is exactly "False", or when both a check code and
                // the item's tcode are given and differ; an empty tcode matches any code.
                if (item.GetAttribute("tcheck") == "False" || !string.IsNullOrEmpty(_strCheckCode) && !string.IsNullOrEmpty(item.GetAttribute("tcode")) && item.GetAttribute("tcode") != _strCheckCode)
                {
                    continue;
                }
                VectorLayer lyr = BaseMapOper.bridadorMapGetLayer(map, strLyr, true) as VectorLayer;
                SFeatureCls sfcls = lyr == null ? null : lyr.GetData() as SFeatureCls;
                // Layers that are missing or are not simple feature classes are logged and
                // skipped, and the remaining items still run.
                if (sfcls == null)
                {
                    WriteLog(string.Format("【{0}】没有区图层{1}，未检查", strCheckName, strLyr));
                    continue;
                }
                QueryDef def = lyr.GetDispCondition();
                // Reuses the layer's display filter so only features shown on the map are checked;
                // with no display condition the filter is empty and all features are read.
                RecordSet rs = sfcls.Select(new QueryDef { Filter = def == null ? "" : def.Filter });
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    Geometry g = GeomUtil.ToNts(rs.Geometry);
                    // Null or empty geometries are never passed to the rule.
                    string strErr = g == null || g.IsEmpty ? null : rule(g, item);
                    if (strErr == null)
                    {
                        continue;
                    }
                    // A fresh field set per error records the check name, code, layer, feature id,
                    // message and level; the insert is only queued here.
                    _dicFldValue = new Dictionary<string, object> { { "checkfun", strCheckName }, { "checkcode", _strCheckCode }, { "tname", strLyr },
                        { "oid", rs.CurrentID }, { "tdemo", strErr }, { "errlevel", _strErroLevel }, { "tinn", strCheckName } };
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
                rs.Close();
            }
            // All queued inserts are written in one call after every item has been processed.
            InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
        }
    }
}
