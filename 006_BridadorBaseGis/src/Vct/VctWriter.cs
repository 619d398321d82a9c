/*
 * Writes the map layers that a VCT configuration marks for export into one VCT text file. Write
 * picks the layers, and Prepare fixes each layer's geometry kind and its field list, with BSM
 * first. Body walks the records to write the geometry sections and collects each feature's code
 * and record, then replays those rows as the attribute section. The head, feature codes and table
 * structure are built from the same layer list and placed in front of the body. One writer owns
 * the body buffer and the running BSM counter, so all layers of a file share one numbering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using NetTopologySuite.Geometries;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// 把地图中配置为导出的图层写成VCT文本：文件头、要素代码、表结构、点/线/面/注记图元、属性
    /// </summary>
    internal class VctWriter
    {
        /// <summary>要写出的一个图层</summary>
        private class OutLayer
        {
            public VctLayerCfg cfg;
            public ClsStore cls;
            /// <summary>
            /// One of Point, Line, Polygon or Annotation; Body uses it to place the layer's
            /// features in the matching section.
            /// </summary>
            public string strKind;
            /// <summary>
            /// Output columns in table order; index 0 is always the BSM column, which Body writes
            /// from the row key rather than from the record.
            /// </summary>
            public List<Field> lstFld = new List<Field>();
            public string strBsmFld;
            /// <summary>
            /// Filled by WriteObjects in feature order, pairing each feature's BSM with its record,
            /// so the attribute section lists the same features under the same codes.
            /// </summary>
            public List<KeyValuePair<string, Record>> lstRow = new List<KeyValuePair<string, Record>>();
        }

        private readonly StruMapGis2VCT m_stru;
        /// <summary>
        /// Offset added to every X written; for example, zone 38 gives 38000000, so X 500123.4
        /// becomes 38500123.4, and zone 0 leaves X unchanged.
        /// </summary>
        private readonly double m_dZoneX;
        private readonly StringBuilder m_sb = new StringBuilder();
        /// <summary>
        /// Shared by all layers, so fallback codes keep counting across layers instead of
        /// restarting at 1.
        /// </summary>
        private long m_lNextBsm = 1;

        private VctWriter(StruMapGis2VCT stru)
        {
            m_stru = stru;
            m_dZoneX = stru.nZone * 1000000.0;
        }

        /// <summary>
        /// 写VCT文件；strVersion为"2.0"或"3.0"。无配置、无可导出图层或写文件失败为false
        /// </summary>
        public static bool Write(string strPath, Map map, StruMapGis2VCT stru, string strVersion)
        {
            VctConfig cfg = VctConfig.Load(stru.szVctConv, stru.szCategory);
            if (map == null || cfg == null || string.IsNullOrEmpty(strPath))
            {
                DebugTool.yDebugStr("导出VCT：无地图或配置文件{0}中无类别{1}", stru.szVctConv, stru.szCategory);
                return false;
            }
            VctWriter writer = new VctWriter(stru);
            List<OutLayer> lstOut = new List<OutLayer>();
            foreach (VctLayerCfg lyrCfg in cfg.lstLayer)
            {
                // A layer is skipped when it is not marked for export or no map layer or class
                // matches its feature name; an empty class is kept only when nEmptyLayer is
                // nonzero.
                ClsStore cls = lyrCfg.bExport ? FindCls(map, lyrCfg.strFeature) : null;
                if (cls == null || (cls.Count == 0 && stru.nEmptyLayer == 0))
                {
                    continue;
                }
                lstOut.Add(writer.Prepare(lyrCfg, cls));
            }
            if (lstOut.Count == 0)
            {
                DebugTool.yDebugStr("导出VCT：地图中没有配置为导出的图层");
                return false;
            }
            // The body is built first, but the head reads only what Prepare set and the class
            // ranges, so the order matters only in the file, where the head comes first.
            string strBody = writer.Body(lstOut);
            StringBuilder sbHead = new StringBuilder();
            writer.WriteHead(sbHead, cfg.strDataMark, strVersion, lstOut);
            // 按系统代码页写；为UTF-8时不写字节序标记
            Encoding enc = Encoding.Default.CodePage == 65001 ? new UTF8Encoding(false) : Encoding.Default;
            // Backslashes become the platform separator, so a Windows-style path also resolves
            // where the separator differs.
            File.WriteAllText(strPath.Replace('\\', Path.DirectorySeparatorChar), sbHead + strBody, enc);
            return true;
        }

        /// <summary>图层名或类名为strName的要素类、注记类</summary>
        private static ClsStore FindCls(Map map, string strName)
        {
            foreach (MapLayer layer in map.GetAllLayers())
            {
                // Every layer without data gets ConnectData before it is tested, including layers
                // that turn out not to match.
                if (layer.GetData() == null)
                {
                    layer.ConnectData();
                }
                ClsStore cls = layer.GetData() as ClsStore;
                // Either the map layer name or the class name may match; the first match in
                // GetAllLayers order wins.
                if ((cls is SFeatureCls || cls is AnnotationCls) && (layer.Name == strName || cls.Name == strName))
                {
                    return cls;
                }
            }
            return null;
        }

        private OutLayer Prepare(VctLayerCfg cfg, ClsStore cls)
        {
            OutLayer lyr = new OutLayer { cfg = cfg, cls = cls };
            // Annotation classes are classified by their type first; any geometry type other than
            // point, line or region also falls to Annotation.
            switch (cls is AnnotationCls ? MapGIS.GeoObjects.GeomType.Ann : cls.GeomType)
            {
                case MapGIS.GeoObjects.GeomType.Pnt:
                    lyr.strKind = "Point";
                    break;
                case MapGIS.GeoObjects.GeomType.Lin:
                    lyr.strKind = "Line";
                    break;
                case MapGIS.GeoObjects.GeomType.Reg:
                    lyr.strKind = "Polygon";
                    break;
                default:
                    lyr.strKind = "Annotation";
                    break;
            }
            Field fldBsm = null;
            for (int i = 0; i < cls.Fields.Count; i++)
            {
                Field fld = cls.Fields.GetItem(i);
                // System fields listed in arySysFld are never exported.
                if (Array.IndexOf(VctFormat.arySysFld, fld.FieldName) >= 0)
                {
                    continue;
                }
                // A BSM field, matched case-insensitively, is held back so it can go first; if
                // several match, the last one is used.
                if (string.Equals(fld.FieldName, "BSM", StringComparison.OrdinalIgnoreCase))
                {
                    fldBsm = fld;
                    continue;
                }
                // A field named 标识码 becomes the code source only when no BSM field exists, and it
                // still stays an ordinary output column.
                if (fld.FieldName == "标识码" && lyr.strBsmFld == null)
                {
                    lyr.strBsmFld = fld.FieldName;
                }
                lyr.lstFld.Add(fld);
            }
            // 表的第一个字段为标识码BSM：类有BSM字段时用它
            lyr.lstFld.Insert(0, fldBsm ?? new Field { FieldName = "BSM", FieldType = FieldType.Int64, MskLength = 19 });
            // A BSM field overrides any 标识码 field chosen above as the source of inner codes.
            if (fldBsm != null)
            {
                lyr.strBsmFld = fldBsm.FieldName;
            }
            return lyr;
        }

        /// <summary>每个图元的标识码：用内部标识码时取类的BSM(标识码)字段的整数值，否则顺序编号</summary>
        private string Bsm(OutLayer lyr, Record rcd)
        {
            long lBsm;
            // Example: with nUseInnerBSM 1 and a BSM value of 1024, the feature is coded 1024. An
            // empty or non-numeric value, or nUseInnerBSM 0, takes the counter instead, which
            // advances only in that case.
            if (m_stru.nUseInnerBSM == 1 && lyr.strBsmFld != null && rcd != null
                && long.TryParse(rcd.GetFldToStr(lyr.strBsmFld), out lBsm))
            {
                return lBsm.ToString();
            }
            return (m_lNextBsm++).ToString();
        }

        #region 文件头、要素代码、表结构

        private void WriteHead(StringBuilder sb, string strDataMark, string strVersion, List<OutLayer> lstOut)
        {
            SRefData sref = null;
            Envelope env = new Envelope();
            foreach (OutLayer lyr in lstOut)
            {
                // The spatial reference comes from the first layer with a positive SrID; later
                // layers are not checked against it.
                if (sref == null && lyr.cls.SrID > 0)
                {
                    sref = lyr.cls.GDataBase.SpatialRefMng.Get(lyr.cls.SrID);
                }
                Rect rc = lyr.cls.Range;
                // Only non-empty classes widen the extent; when none has features, the extent
                // stays null and 0,0 is written.
                if (lyr.cls.Count > 0)
                {
                    env.ExpandToInclude(rc.XMin + m_dZoneX, rc.YMin);
                    env.ExpandToInclude(rc.XMax + m_dZoneX, rc.YMax);
                }
            }
            // C means no spatial reference, D geographic and P projected; D also switches the unit
            // to degrees.
            string strType = sref == null ? "C" : (sref.IsGeographic ? "D" : "P");
            sb.AppendLine("HeadBegin");
            sb.AppendLine("DataMark:" + (string.IsNullOrEmpty(strDataMark) ? "LANDUSE-VCT" : strDataMark.Replace('.', '-')));
            sb.AppendLine("Version:" + strVersion);
            sb.AppendLine("CoordinateSystemType:" + strType);
            sb.AppendLine("Dim:2");
            sb.AppendLine("XAxisDirection:E");
            sb.AppendLine("YAxisDirection:N");
            sb.AppendLine("XYUnit:" + (strType == "D" ? "D" : "M"));
            string strSpheroid = "", strProj = "", strParas = "";
            if (sref != null)
            {
                // A spheroid code outside the table falls back to entry 0.
                strSpheroid = VctFormat.arySpheroid[sref.Spheroid >= 0 && sref.Spheroid < VctFormat.arySpheroid.Length ? sref.Spheroid : 0];
                if (!sref.IsGeographic)
                {
                    strProj = "高斯-克吕格投影";
                    // 中央经线(度)、原点纬度、比例因子、东偏、北偏
                    strParas = string.Format("{0},0,1,{1},{2}", VctFormat.Num(VctFormat.DmsToDeg(sref.Lon)), VctFormat.Num(500000 + sref.X + m_dZoneX), VctFormat.Num(sref.Y));
                }
            }
            sb.AppendLine("Spheroid:" + strSpheroid);
            sb.AppendLine("PrimeMeridian:Greenwich");
            sb.AppendLine("Projection:" + strProj);
            sb.AppendLine("Parameters:" + strParas);
            sb.AppendLine("VerticalDatum:");
            sb.AppendLine("TemporalReferenceSystem:公元纪年");
            sb.AppendLine("ExtentMin:" + (env.IsNull ? "0,0" : VctFormat.Num(env.MinX) + "," + VctFormat.Num(env.MinY)));
            sb.AppendLine("ExtentMax:" + (env.IsNull ? "0,0" : VctFormat.Num(env.MaxX) + "," + VctFormat.Num(env.MaxY)));
            sb.AppendLine("MapScale:" + m_stru.lScaleM);
            sb.AppendLine("Offset:0,0");
            sb.AppendLine("Date:" + DateTime.Now.ToString("yyyyMMdd"));
            sb.AppendLine("Separator:,");
            sb.AppendLine("HeadEnd");
            sb.AppendLine();
            sb.AppendLine("FeatureCodeBegin");
            foreach (OutLayer lyr in lstOut)
            {
                // 要素代码,要素名称,几何类型,颜色,表名
                sb.AppendLine(string.Join(",", lyr.cfg.strCode, lyr.cfg.strFeature, lyr.strKind, "0", lyr.cfg.strTableName));
            }
            sb.AppendLine("FeatureCodeEnd");
            sb.AppendLine();
            sb.AppendLine("TableStructureBegin");
            foreach (OutLayer lyr in lstOut)
            {
                // The count includes the BSM column at index 0.
                sb.AppendLine(lyr.cfg.strTableName + "," + lyr.lstFld.Count);
                foreach (Field fld in lyr.lstFld)
                {
                    string strType2 = VctFormat.TypeName(fld.FieldType);
                    sb.Append(fld.FieldName).Append(',').Append(strType2);
                    // Width is written only for Char, Int and Float, and Float also gets its
                    // decimal places; other types give just name and type.
                    if (strType2 == "Char" || strType2 == "Int" || strType2 == "Float")
                    {
                        sb.Append(',').Append(VctFormat.Width(fld));
                    }
                    if (strType2 == "Float")
                    {
                        sb.Append(',').Append(fld.PointLength);
                    }
                    sb.AppendLine();
                }
            }
            sb.AppendLine("TableStructureEnd");
            sb.AppendLine();
        }

        #endregion

        #region 图元和属性

        /// <summary>图元段(点、线、面、注记)和属性段</summary>
        private string Body(List<OutLayer> lstOut)
        {
            // All four geometry sections are always written, empty ones as a bare Begin/End pair;
            // within each section, layers keep configuration order.
            foreach (string strKind in new[] { "Point", "Line", "Polygon", "Annotation" })
            {
                m_sb.AppendLine(strKind + "Begin");
                foreach (OutLayer lyr in lstOut)
                {
                    if (lyr.strKind == strKind)
                    {
                        WriteObjects(lyr);
                    }
                }
                m_sb.AppendLine(strKind + "End");
                m_sb.AppendLine();
            }
            m_sb.AppendLine("AttributeBegin");
            // Each table is written even with no rows, so every layer listed in the head gets a
            // TableEnd.
            foreach (OutLayer lyr in lstOut)
            {
                m_sb.AppendLine(lyr.cfg.strTableName);
                foreach (KeyValuePair<string, Record> row in lyr.lstRow)
                {
                    m_sb.Append(row.Key);
                    // Starts at 1 because column 0 is BSM, already written as the row key; a null
                    // record passes a null value for every column to FormatValue.
                    for (int i = 1; i < lyr.lstFld.Count; i++)
                    {
                        Field fld = lyr.lstFld[i];
                        m_sb.Append(',').Append(VctFormat.FormatValue(fld.FieldType, row.Value == null ? null : row.Value.get_FldVal(fld.FieldName)));
                    }
                    m_sb.AppendLine();
                }
                m_sb.AppendLine("TableEnd");
            }
            m_sb.AppendLine("AttributeEnd");
            return m_sb.ToString();
        }

        /// <summary>
        /// 一个图层的图元，每个一段：标识码、要素代码、表名、几何特征，坐标，以0结束。
        /// 点：1、点数、各点；线：1、线段数、每段点数及各点；面：100、标识点、区数、每区圈数、每圈点数及各点；
        /// 注记：注记文本、定位点、高,宽,角度
        /// </summary>
        private void WriteObjects(OutLayer lyr)
        {
            // With no record set, the layer contributes no features and no attribute rows.
            RecordSet rs = lyr.cls.Select(null);
            if (rs == null)
            {
                return;
            }
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                IGeometry geom = rs.Geometry;
                // Bsm runs before anything is written, so the same code appears in the geometry
                // and attribute sections.
                string strBsm = Bsm(lyr, rcd);
                lyr.lstRow.Add(new KeyValuePair<string, Record>(strBsm, rcd));
                m_sb.AppendLine(strBsm);
                m_sb.AppendLine(lyr.cfg.strCode);
                m_sb.AppendLine(lyr.cfg.strTableName);
                if (lyr.strKind == "Annotation")
                {
                    TextAnno anno = geom as TextAnno;
                    TextAnnInfo info = anno == null ? null : anno.GetAnnInfo() as TextAnnInfo;
                    // Line breaks become spaces, so the text stays on one line of the file.
                    m_sb.AppendLine(anno == null || anno.Text == null ? "" : anno.Text.Replace("\r", " ").Replace("\n", " "));
                    m_sb.AppendLine(anno == null ? "0,0" : Xy(anno.AnchorDot.X, anno.AnchorDot.Y));
                    m_sb.AppendLine(anno == null ? "0,0,0" : string.Join(",", VctFormat.Num(anno.Height), VctFormat.Num(anno.Width), VctFormat.Num(info == null ? 0 : info.Angle)));
                    m_sb.AppendLine("0");
                    continue;
                }
                Geometry g = GeomUtil.ToNts(geom);
                if (lyr.strKind == "Polygon")
                {
                    m_sb.AppendLine("100");
                    // The label point is an interior point of the whole geometry, so for a
                    // multi-part region it lies in one of the parts.
                    Point pLabel = g == null || g.IsEmpty ? null : g.InteriorPoint;
                    m_sb.AppendLine(pLabel == null ? "0,0" : Xy(pLabel.X, pLabel.Y));
                    List<Polygon> lstPoly = new List<Polygon>();
                    // Only non-empty polygon parts are kept, and the count line reports those
                    // parts, not NumGeometries.
                    for (int i = 0; g != null && i < g.NumGeometries; i++)
                    {
                        if (g.GetGeometryN(i) is Polygon && !g.GetGeometryN(i).IsEmpty)
                        {
                            lstPoly.Add((Polygon)g.GetGeometryN(i));
                        }
                    }
                    m_sb.AppendLine(lstPoly.Count.ToString());
                    foreach (Polygon poly in lstPoly)
                    {
                        // The ring count is the holes plus the outer ring; for example, two holes
                        // write 3, then the outer ring followed by each hole.
                        m_sb.AppendLine((poly.NumInteriorRings + 1).ToString());
                        WriteDots(poly.ExteriorRing.Coordinates);
                        foreach (LineString hole in poly.InteriorRings)
                        {
                            WriteDots(hole.Coordinates);
                        }
                    }
                }
                else
                {
                    m_sb.AppendLine("1");
                    List<Coordinate[]> lstPart = new List<Coordinate[]>();
                    for (int i = 0; g != null && i < g.NumGeometries; i++)
                    {
                        if (!g.GetGeometryN(i).IsEmpty)
                        {
                            lstPart.Add(g.GetGeometryN(i).Coordinates);
                        }
                    }
                    // Points write only the first coordinate of each part, one line each; lines
                    // write every part as a point count followed by its points.
                    if (lyr.strKind == "Point")
                    {
                        m_sb.AppendLine(lstPart.Count.ToString());
                        lstPart.ForEach(x => m_sb.AppendLine(Xy(x[0].X, x[0].Y)));
                    }
                    else
                    {
                        m_sb.AppendLine(lstPart.Count.ToString());
                        lstPart.ForEach(WriteDots);
                    }
                }
                // Every point, line and polygon feature ends with a 0 line, as annotations do
                // above.
                m_sb.AppendLine("0");
            }
        }

        private void WriteDots(Coordinate[] coords)
        {
            m_sb.AppendLine(coords.Length.ToString());
            foreach (Coordinate c in coords)
            {
                m_sb.AppendLine(Xy(c.X, c.Y));
            }
        }

        private string Xy(double x, double y)
        {
            // Only X gets the zone offset; Y is written as is.
            return VctFormat.Num(x + m_dZoneX) + "," + VctFormat.Num(y);
        }

        #endregion
    }
}
