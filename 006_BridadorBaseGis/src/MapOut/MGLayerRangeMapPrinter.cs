/*
 * Writes label classes for a chosen output type. SetParam and SetMap must be called first. DoPrint
 * then takes the layer, field and label-layer rows for the type, collects the range geometries,
 * and for each layer it finds, creates an annotation class beside the layer's data. It fills that
 * class through LabelLayer and LabelDot and adds it to a new map, which is saved as a map
 * document. The document path is exposed through CurMGMapOutObj only after the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using Bridador.BaseOper;

namespace Bridador.MapOut
{
    /// <summary>
    /// 一次出图的图集
    /// </summary>
    public class MGAtlas
    {
        /// <summary>
        /// 出图生成的地图文档
        /// </summary>
        public string MapFile { get; set; }
    }

    /// <summary>
    /// 一次出图的结果
    /// </summary>
    public class MGMapOutObj
    {
        public MGAtlas CurAtlas { get; set; }
    }

    /// <summary>
    /// 按范围类出图：为地图中按出图类型配了标注字段的图层，在范围内的要素标注该字段值
    /// (锚点为要素的标注点)，注记类建在图层数据所在库，写成新的地图文档
    /// </summary>
    public class MGLayerRangeMapPrinter
    {
        /// <summary>
        /// 出图类型 -> (图层名, 标注字段, 注记图层名)
        /// </summary>
        private static readonly Dictionary<string, string[,]> s_dicLabel = new Dictionary<string, string[,]>
        {
            { "生成县级接合图表注记", new[,] { { "接合图表", "图幅号", "接合图表注记" }, { "界内面积", "控制面积", "界内面积注记" },
                { "界外面积", "控制面积", "界外面积注记" }, { "县级行政区", "行政区名称", "行政区注记" } } },
            { "生成省级接合图表注记", new[,] { { "接合图表", "图幅号", "接合图表注记" }, { "界内面积", "按下发调平后面积", "界内面积注记" },
                { "界外面积", "按下发调平后面积", "界外面积注记" }, { "县级行政区", "行政区名称", "行政区注记" } } },
        };

        /// <summary>
        /// A type that is not a key of s_dicLabel makes DoPrint return false.
        /// </summary>
        private string m_strMapType = null;
        private long m_lRangeOid = 0;
        /// <summary>
        /// False turns range filtering off, even when a range class is given.
        /// </summary>
        private bool m_bInRange = true;
        private string m_strOutDir = null;
        private SFeatureCls m_sfclsRange = null;
        private string m_strRangeFilter = null;
        private Map m_map = null;

        /// <summary>
        /// 本次出图的结果
        /// </summary>
        public MGMapOutObj CurMGMapOutObj { get; private set; }

        /// <summary>
        /// 出图参数
        /// </summary>
        /// <param name="strMapType">出图类型(定各图层的标注字段)</param>
        /// <param name="lRangeOid">范围要素OID，0为范围类中全部(或strRangeFilter选中的)要素</param>
        /// <param name="bInRange">只标注与范围相交的要素</param>
        /// <param name="strOutDir">地图文档的目录，空时为框架配置目录下temp</param>
        /// <param name="sfclsRange">范围类</param>
        /// <param name="strRangeFilter">范围要素的条件</param>
        public void SetParam(string strMapType, long lRangeOid, bool bInRange, string strOutDir, SFeatureCls sfclsRange, string strRangeFilter)
        {
            m_strMapType = strMapType;
            m_lRangeOid = lRangeOid;
            m_bInRange = bInRange;
            m_strOutDir = strOutDir;
            m_sfclsRange = sfclsRange;
            m_strRangeFilter = strRangeFilter;
        }

        public void SetMap(Map map)
        {
            m_map = map;
        }

        /// <summary>
        /// 出图；成功时CurMGMapOutObj.CurAtlas.MapFile为生成的地图文档
        /// </summary>
        public bool DoPrint()
        {
            string[,] arrLabel;
            // Both the map and a known output type are required, and nothing is created if either
            // is missing.
            if (null == m_map || null == m_strMapType || !s_dicLabel.TryGetValue(m_strMapType, out arrLabel))
            {
                return false;
            }
            List<IGeometry> lstRange = GetRange();
            // One stamp serves every class name and the file name, so the outputs of a run belong
            // together.
            string strTime = BridadorLog.GetCurTime(4);
            Map mapOut = new Map { Name = m_map.Name };
            for (int i = 0; i < arrLabel.GetLength(0); i++)
            {
                MapLayer layer = BaseGisOper.BaseMapOper.bridadorMapGetLayer(m_map, arrLabel[i, 0], true);
                SFeatureCls sfcls = null == layer ? null : layer.GetData() as SFeatureCls;
                // A configured layer that is missing from the map, or whose data is not open, is
                // skipped silently.
                if (null == sfcls || !sfcls.HasOpen())
                {
                    continue;
                }
                AnnotationCls acls = new AnnotationCls(sfcls.GDataBase);
                // The class is created in the layer's own database with the layer's SrID, so
                // labels share its coordinates. Its name is the label-layer name, '_' and the
                // stamp, which JHTBMapOut.ResetAnn later cuts back at the '_'.
                if (acls.Create(arrLabel[i, 2] + "_" + strTime, AnnType.Simple, 0, sfcls.SrID, null) <= 0)
                {
                    continue;
                }
                LabelLayer(sfcls, arrLabel[i, 1], acls, lstRange);
                // The layer in the new map uses the name without the stamp.
                mapOut.Append(new VectorLayer { Name = arrLabel[i, 2], URL = acls.URL });
                acls.Close();
            }

            // Only a null directory falls back to temp under the framework configuration
            // directory.
            string strDir = m_strOutDir ?? Path.Combine(BaseOperate.GetFrameConfigPath(), "temp");
            Directory.CreateDirectory(strDir);
            Document doc = new Document();
            doc.GetMaps().Append(mapOut);
            // Example: type 生成县级接合图表注记 gives that name plus the stamp plus ".mapx".
            string strFile = Path.Combine(strDir, m_strMapType + strTime + ".mapx");
            if (!doc.SaveAs(strFile))
            {
                return false;
            }
            // The result is set only here. A failed run leaves any earlier value in place.
            CurMGMapOutObj = new MGMapOutObj { CurAtlas = new MGAtlas { MapFile = strFile } };
            return true;
        }

        /// <summary>
        /// 范围要素的图形；无范围类或不限范围时为null
        /// </summary>
        private List<IGeometry> GetRange()
        {
            // Null tells LabelLayer to label every feature and to size text from the layer itself.
            if (null == m_sfclsRange || !m_bInRange)
            {
                return null;
            }
            List<IGeometry> lstRange = new List<IGeometry>();
            if (m_lRangeOid > 0)
            {
                // A positive OID uses that single feature and ignores strRangeFilter.
                lstRange.Add(m_sfclsRange.GetGeometry(m_lRangeOid));
                return lstRange;
            }
            QueryDef def = new QueryDef();
            def.Filter = m_strRangeFilter;
            RecordSet rs = m_sfclsRange.Select(def);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRange.Add(rs.Geometry);
            }
            return lstRange;
        }

        /// <summary>
        /// 字号：范围要素(无范围时为本类要素)外包高的最小值的1/8
        /// </summary>
        private static void LabelLayer(SFeatureCls sfcls, string strFld, AnnotationCls acls, List<IGeometry> lstRange)
        {
            // Example: range boxes 0.4 and 0.16 high give a size of 0.02, because the smallest
            // height wins.
            double dSize = double.MaxValue;
            RecordSet rs = sfcls.Select(new QueryDef());
            List<IGeometry> lstSize = lstRange;
            if (null == lstSize)
            {
                lstSize = new List<IGeometry>();
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    lstSize.Add(rs.Geometry);
                }
            }
            foreach (IGeometry geom in lstSize)
            {
                Rect rc = null == geom ? null : geom.CalRect();
                if (null != rc && rc.YMax > rc.YMin)
                {
                    dSize = Math.Min(dSize, (rc.YMax - rc.YMin) / 8);
                }
            }
            TextAnnInfo info = new TextAnnInfo();
            // When no box has a positive height, the size falls back to 1. One info object serves
            // every label in the layer.
            info.Height = info.Width = (float)(dSize == double.MaxValue ? 1 : dSize);

            // Appends are wrapped in BeginBatch and EndBatch, and EndBatch runs after the loop.
            acls.BeginBatch();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                string strText = rs.Att.GetFldToStr(strFld);
                // Features with no geometry or empty text are skipped. With a range, a feature is
                // skipped unless some range geometry intersects it; range entries that are not
                // GeomBase never match.
                if (null == geom || string.IsNullOrEmpty(strText) ||
                    (null != lstRange && !lstRange.Exists(g => g is GeomBase && ((GeomBase)g).Intersects(geom))))
                {
                    continue;
                }
                TextAnno ta = new TextAnno();
                ta.Text = strText;
                ta.SetAnnInfo(info);
                ta.AnchorDot = LabelDot(geom);
                acls.Append(ta, null, info);
            }
            acls.EndBatch();
        }

        /// <summary>
        /// 标注点：区取区内点(多区取最大的)，其余取外包中心
        /// </summary>
        private static Dot LabelDot(IGeometry geom)
        {
            GeoPolygon reg = geom as GeoPolygon;
            GeoPolygons regs = geom as GeoPolygons;
            if (null != regs)
            {
                // For a multi-part area, the part with the largest CalArea is kept, and the first
                // part wins a tie.
                for (int i = 0; i < regs.Count; i++)
                {
                    if (null == reg || regs[i].CalArea() > reg.CalArea())
                    {
                        reg = regs[i];
                    }
                }
            }
            Dot dot = null == reg ? null : reg.CaculateLabel();
            if (null != dot)
            {
                return dot;
            }
            // Non-area geometry, or an area whose CaculateLabel gives null, falls back to the
            // centre of its bounding box.
            Rect rc = geom.CalRect();
            return new Dot((rc.XMin + rc.XMax) / 2, (rc.YMin + rc.YMax) / 2);
        }
    }
}
